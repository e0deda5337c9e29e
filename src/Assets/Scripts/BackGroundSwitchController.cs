using UnityEngine;

public class BackGroundSwitchController : MonoBehaviour {

	public Main gameManager;

	//one background a zone: Dirt, Lava, Toxic, Castle, Crystal, Pipe
	public GameObject[] zoneBackgrounds;

	private int zone;

	public void initiateBackGroundTransition() {
		if (zone < zoneBackgrounds.Length - 1) {
			showZone(zone + 1);
		}
	}

	public void resetBackGroundTransitions() {
		showZone(0);
	}

	void showZone(int index) {
		zone = index;
		for (int i = 0; i < zoneBackgrounds.Length; i++) {
			zoneBackgrounds[i].SetActive(i == zone);
		}
		//bumps of the zone
		gameManager.bumpIndex = zone;
	}
}
