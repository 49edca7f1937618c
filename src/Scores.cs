using UnityEngine;

/// <summary>
/// Has no state or behaviour of its own.
/// </summary>
public class Scores : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
