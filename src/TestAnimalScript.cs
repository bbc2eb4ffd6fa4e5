using UnityEngine;

public class TestAnimalScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Moves a fixed 0.05 units per frame, so its speed depends on frame rate.
		transform.position = new Vector3 (transform.position.x + 0.05f, transform.position.y, transform.position.z);
	}
}
