/*
 * Starts the Grow Highway, Grow Sync, Soomla Store and Soomla Profile services as soon as the
 * loading scene starts.
 */
using UnityEngine;
using NorraFen.MeldeNia;
using NorraFen.MeldeNia.Models;
using UnityEngine.SceneManagement;

using Newtonsoft.Json.Linq;
using Grow.Highway;
using Grow.Sync;
using Soomla.Store;
using Soomla.Profile;

public class LoadingScreenScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		beginLoad();
	}

	public void beginLoad() {

		//initialize GrowHighway
		GrowHighway.Initialize();

		bool isLocalFile = true;
		bool disabledOnLoad = true;

		GrowSync.Initialize(isLocalFile, disabledOnLoad);

		SoomlaStore.Initialize(new StoreAssets());
		SoomlaProfile.Initialize();

		// Loads by build index, so reordering scenes in the build settings changes which scene
		// follows the loading screen.
		SceneManager.LoadScene(1);
	}
}
