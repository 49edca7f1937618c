using UnityEngine;

/// <summary>
/// A pooled flier. MainWasp moves it by writing currentPos and knocks it back through speedX and
/// maxSpeed; isEnabled is false while its pool slot is free.
/// </summary>
public class Bird : MonoBehaviour
{
	public Vector3 currentPos;
	public float speedX;
	public float maxSpeed;
	public bool isEnabled;
}
