// Stand-in for BestHTTP over System.Net.Http: the request runs in the background and its callback
// is delivered on the game loop in a later frame, as BestHTTP does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Post }
	/// <summary>
	/// There are four states only, so any failure, a timeout included, ends as Error here, whereas
	/// BestHTTP also has states such as Aborted and TimedOut.
	/// </summary>
	public enum HTTPRequestStates { Initial, Processing, Finished, Error }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPResponse
	{
		public int StatusCode;
		public string DataAsText;
	}

	public class HTTPRequest
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Uri uri;
		private readonly HTTPMethods method;
		private readonly OnRequestFinishedDelegate callback;
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		public HTTPRequestStates State = HTTPRequestStates.Initial;

		/// <summary>Requests sent whose callback has not yet been queued for the game loop.</summary>
		public static int pending;

		public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			this.method = method;
			this.callback = callback;
		}

		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void SetHeader(string name, string value) { headers[name] = value; }

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Processing;
			Interlocked.Increment(ref pending);
			Task.Run(async () =>
			{
				HTTPResponse response = null;
				try
				{
					HttpRequestMessage message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
					if (method == HTTPMethods.Post) message.Content = new FormUrlEncodedContent(fields);
					foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
					HttpResponseMessage answer = await client.SendAsync(message);
					response = new HTTPResponse { StatusCode = (int)answer.StatusCode, DataAsText = await answer.Content.ReadAsStringAsync() };
					State = HTTPRequestStates.Finished;
				}
				catch (Exception)
				{
					State = HTTPRequestStates.Error;
				}
				Engine.Post(() => callback(this, response));
				Interlocked.Decrement(ref pending);
			});
			return this;
		}
	}
}
