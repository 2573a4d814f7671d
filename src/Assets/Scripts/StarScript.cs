/*
 * A spinning pickup. When either dog comes within 2 units, it gives that dog a random weapon,
 * plays the pickup sound and moves to another spawn point.
 */
using UnityEngine;

public class StarScript : MonoBehaviour {

	public GameObject[] spawnPoints;
	public GameObject dogA, dogB;

	void Start () {
	
	}

	void Update () {
		transform.Rotate(0,150*Time.deltaTime,0);
		if (Vector3.Distance(dogA.transform.position, transform.position) < 2.0f){
			dogA.GetComponent<DogControl>().AddWeapon();
			dogA.GetComponent<DogControl>().PlaySound("pickup");
			Replace();
		}
		if (Vector3.Distance(dogB.transform.position, transform.position) < 2.0f){
			dogB.GetComponent<DogControl>().AddWeapon();
			dogB.GetComponent<DogControl>().PlaySound("pickup");
			Replace();
		}
	}

	void Replace(){
		bool found = false;
		// Keeps drawing random spawn points until one sits at a different position from the
		// current one.
		while (!found){
			int ran = Random.Range(0, spawnPoints.Length);
			if (transform.position != spawnPoints[ran].transform.position){
				found = true;
				transform.position = spawnPoints[ran].transform.position;
			}
		}
	}
}
