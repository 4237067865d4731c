using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public GameObject targetObject;
	private float distanceToTarget;

	// Use this for initialization
	void Start () {
		// The horizontal offset is captured once, so the target must be assigned before Start.
		distanceToTarget = transform.position.x - targetObject.transform.position.x;

	}
	
	// Update is called once per frame
	void Update () {

		// Only x tracks the target. The camera's y and z stay where they are.
		float targetObjectX = targetObject.transform.position.x;
		Vector3 newCameraPosition = transform.position;
		newCameraPosition.x = targetObjectX + distanceToTarget;
		transform.position = newCameraPosition;

	}
}
