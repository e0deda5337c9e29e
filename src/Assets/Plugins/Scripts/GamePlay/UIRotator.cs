using UnityEngine;

public class UIRotator : MonoBehaviour {

	private RectTransform userInterfaceItem;
	public float rotationSpeed;
	// Use this for initialization
	void Start () {
		userInterfaceItem = GetComponent<RectTransform> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Rotates about Z at rotationSpeed degrees per second, independent of frame rate.
		userInterfaceItem.Rotate (new Vector3 (0, 0, Time.deltaTime * rotationSpeed));
	}
}
