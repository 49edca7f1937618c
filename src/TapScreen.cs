/*
 * Bounces the object vertically from its start position: it falls under a constant pull and is
 * kicked back up whenever it drops below y = 2.4.
 */
using UnityEngine;

public class TapScreen : MonoBehaviour
{

                private Vector3 startPosition;
                private Vector3 currentPosition;
                private float dY = 0.5f;
		// Use this for initialization
		void Start ()
		{
                        startPosition = transform.position;
		        currentPosition = startPosition;
		        // The fall starts from rest, overriding the 0.5 initializer.
		        dY = 0;
		}
		
		void FixedUpdate ()
		{
		currentPosition.y=currentPosition.y+dY;
		// Each step, 0.003 is taken from dY, and any drop below 2.4 resets it to an upward 0.12.
		dY-=0.003f;
		if (currentPosition.y<2.4f) {
			dY=0.12f;
		}
        transform.position = currentPosition;
		}
}
