/*
 * Grows a multiplier label while fading it out, then destroys it.
 */
using UnityEngine;

public class Multiplier : MonoBehaviour
{
		
		Vector3 thisScale = new Vector3 ();
		
		float counter = 1.0f;

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
				// counter goes from 1 to 2 in about 100 frames, so the scale goes from 0.25 to 0.5
				// and the alpha from 1 to 0.
				counter += 0.01f;
				thisScale.x = counter / 4.0f;
				thisScale.y = counter / 4.0f;
				thisScale.z = transform.position.z;
				transform.localScale = thisScale;
				TextMesh tm = (TextMesh)gameObject.GetComponent ("TextMesh");				 
				Color col = tm.color;
				col.a = 2 - counter;
				tm.color = col;
		
				if (counter >= 2) {
						Destroy (gameObject);
				}
		}
}
