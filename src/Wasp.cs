using UnityEngine;

/// <summary>
/// A wasp from the pool. It flies right at speedX, which rises back toward maxSpeed after a
/// knock-back. Once squashed it stops; when the pipes no longer hold it, it falls off the screen and
/// frees its pool slot.
/// </summary>
public class Wasp : Bird
{
	// 0 is flying, 2 is squashed.
	public int mode;
	private float fallTime;
	private float fallSpeed;

	// MainWasp calls this after it has moved the wasp to the spawn spot.
	public void Init ()
	{
		currentPos = transform.position;
		// Anywhere in the open gap between the pipes' faces, from -5.5 to 7.
		currentPos.y = Random.Range (-5f, 6.5f);
		// From x -25 this reaches the pipes in 2 to 4.5 seconds.
		speedX = Random.Range (0.1f, 0.2f);
		maxSpeed = speedX;
		fallSpeed = 0;
		mode = 0;
	}

	// MainWasp calls this each step that the shut pipes hold the wasp.
	public void Splat ()
	{
		mode = 2;
		// The pipes reopen and carry it for about 0.36 seconds after the last call.
		fallTime = Time.time + 0.4f;
	}

	void FixedUpdate ()
	{
		if (!isEnabled) {
			return;
		}
		if (mode != 2) {
			currentPos.x += speedX;
			speedX = Mathf.Min (speedX + 0.01f, maxSpeed);
		} else if (Time.time > fallTime) {
			fallSpeed += 0.02f;
			currentPos.y -= fallSpeed;
			// Off the screen, it is hidden and moved back to the spawn spot, outside the pipes.
			if (currentPos.y < -15) {
				renderer.enabled = false;
				isEnabled = false;
				currentPos = new Vector3 (-25, 0, 6);
			}
		}
		transform.position = currentPos;
	}
}
