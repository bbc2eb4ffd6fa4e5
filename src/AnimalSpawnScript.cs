/*
 * On start, picks at most one of three animal prefabs at random and spawns it at this object's x
 * and z, but at the prefab's own height.
 */
using UnityEngine;

public class AnimalSpawnScript : MonoBehaviour {

	public GameObject[] animals;

	// Use this for initialization
	void Start () {
		// The range is 0 to 99: below 40 gives animal 0 (40%), 40 to 69 gives animal 1 (30%), 80
		// to 89 gives animal 2 (10%), and 70 to 79 or 90 to 99 spawn nothing.
		int spawn = Random.Range (0, 100);

		if (spawn < 40) {
			Instantiate (animals [0], new Vector3 (transform.position.x, animals [0].transform.position.y, transform.position.z), transform.rotation);
		} else if (spawn >= 40 && spawn < 70) {
			Instantiate (animals [1], new Vector3 (transform.position.x, animals [1].transform.position.y, transform.position.z), transform.rotation);
		} else if (spawn >= 80 && spawn < 90) {
			Instantiate (animals [2], new Vector3 (transform.position.x, animals [2].transform.position.y, transform.position.z), transform.rotation);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
