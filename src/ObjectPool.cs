/*
 * Creates 100 hidden copies of birdPrefab on Start for MainWasp to reuse, and a disabled renderer
 * marks a slot as free.
 */
using UnityEngine;

public class ObjectPool : MonoBehaviour {
	
	public GameObject birdPrefab;
	
	public GameObject[] BirdPool= new GameObject[100];
	void Awake () {

	}
	// Use this for initialization
	void Start () {
		for (int i=0;i<100;i++) {
			BirdPool[i] = (GameObject) Instantiate(birdPrefab);
			BirdPool[i].renderer.enabled=false;
			// Any Bird or Wasp component on the copy starts with isEnabled false.
			if (BirdPool[i].GetComponent(typeof(Bird))!=null) {
				Bird bird;
				bird = (Bird)BirdPool[i].GetComponent(typeof(Bird));
				bird.isEnabled=false;

			}
			if (BirdPool[i].GetComponent(typeof(Wasp))!=null) {
				Wasp bird;
				bird = (Wasp)BirdPool[i].GetComponent(typeof(Wasp));
				bird.isEnabled=false;
				
			}
		}
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
