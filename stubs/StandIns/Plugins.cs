// Stand-ins for Unity plug-ins the game uses: EnhancedScroller (EnhancedUI), the Advanced Pooling
// System, and the ad service's AdController (logs only).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour { }

	public class EnhancedScroller : MonoBehaviour
	{
		private readonly List<(EnhancedScrollerCellView prefab, EnhancedScrollerCellView cell)> recycled = new List<(EnhancedScrollerCellView, EnhancedScrollerCellView)>();
		private readonly List<(EnhancedScrollerCellView prefab, EnhancedScrollerCellView cell)> shown = new List<(EnhancedScrollerCellView, EnhancedScrollerCellView)>();
		private EnhancedScrollerCellView requested;
		public IEnhancedScrollerDelegate Delegate;

		/// <summary>The cells shown now, in order.</summary>
		public List<EnhancedScrollerCellView> shownCells { get { return shown.Select(s => s.cell).ToList(); } }

		/// <summary>
		/// Builds a cell for every data index at once, whereas EnhancedScroller creates only the
		/// cells in view and recycles them as the list scrolls.
		/// </summary>
		public void ReloadData()
		{
			foreach (var s in shown) s.cell.gameObject.SetActive(false);
			recycled.AddRange(shown);
			shown.Clear();
			if (Delegate == null) return;
			int count = Delegate.GetNumberOfCells(this);
			for (int i = 0; i < count; i++)
			{
				Delegate.GetCellViewSize(this, i);
				EnhancedScrollerCellView cell = Delegate.GetCellView(this, i, i);
				shown.Add((requested, cell));
				cell.gameObject.SetActive(true);
			}
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			requested = cellPrefab;
			int i = recycled.FindIndex(r => r.prefab == cellPrefab);
			if (i >= 0)
			{
				EnhancedScrollerCellView cell = recycled[i].cell;
				recycled.RemoveAt(i);
				return cell;
			}
			EnhancedScrollerCellView copy = Instantiate(cellPrefab);
			copy.transform.SetParent(transform);
			return copy;
		}

		/// <summary>Snaps to the nearest cell; the cells here have no scroll offset.</summary>
		public void Snap() { }
	}
}

public class PoolingSystem : MonoBehaviour
{
	public static PoolingSystem Instance;
	/// <summary>The prefabs the scene lists, one pool each.</summary>
	public GameObject[] prefabs = new GameObject[0];
	public List<GameObject>[] pooledItems;

	void Awake()
	{
		Instance = this;
		pooledItems = prefabs.Select(p => new List<GameObject>()).ToArray();
	}

	public GameObject InstantiateAPS(string itemName, Vector3 position, Quaternion rotation)
	{
		int index = Array.FindIndex(prefabs, p => p.name == itemName);
		if (index < 0) return null;
		GameObject item = pooledItems[index].FirstOrDefault(g => !g.activeSelf);
		if (item == null)
		{
			item = Instantiate(prefabs[index]);
			item.SetActive(false);
			pooledItems[index].Add(item);
		}
		item.transform.position = position;
		item.transform.rotation = rotation;
		item.SetActive(true);
		return item;
	}
}

public static class PoolingSystemExtensions
{
	public static void DestroyAPS(this GameObject item) { item.SetActive(false); }
}

/// <summary>Stand-in for the ad service: logs what it would show.</summary>
public class AdController
{
	public static readonly AdController Instance = new AdController();
	public void showBannerAd(bool show) { Debug.Log("Ads > banner " + (show ? "shown" : "hidden")); }
	public void loadInterstitial() { Debug.Log("Ads > interstitial loaded"); }
	public void showInterstitial() { Debug.Log("Ads > interstitial shown"); }
}
