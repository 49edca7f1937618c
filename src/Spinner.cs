/*
 * Spins an object about its vertical axis and settles it on one of four quarter turns to pick a
 * critter. It spins fast for a random 1 to 2 seconds, then starts slowing at the next angle whose
 * whole degrees are a multiple of 90. Once nearly stopped, it waits for such an angle again, snaps
 * there and maps 0, 90, 180 or 270 degrees to a critter.
 */
using UnityEngine;
public class Spinner : MonoBehaviour
{

                private enum State {STOPPED, SPINNING, SLOWING, END};
                public enum Critter {NONE,FLAPPY,PIG,TWEETY,WASP};
		private State spinMode;
		private float spinSpeed;
		private float slowTimer;
        public Critter CurrentCritter;
        
        public AudioClip click;
		public AudioClip picked;

        private int lastYRot;

	// Use this for initialization
	void Start ()
	{
		spinMode = State.STOPPED;
		// Degrees turned per physics step; it is negative, and slowing raises it by 0.02 each
		// step.
		spinSpeed = -6;
		slowTimer=Time.time+Random.Range(1.0f,2.0f);
		spinMode = State.SPINNING;
        CurrentCritter = Critter.NONE;
        
    }
	
	void FixedUpdate ()
	{
		transform.Rotate (Vector3.up * spinSpeed);
		int rot;
		if (spinMode == State.SLOWING) {
						spinSpeed += 0.02f;
						// Near rest, it stops only on a whole-degree multiple of 90. The rotation
						// is snapped to the truncated angle so that it matches the chosen critter.
						if (spinSpeed > -0.01) {
								rot = (int)Mathf.Abs(transform.localRotation.eulerAngles.y);
								if (rot%90 == 0) {
										spinSpeed = 0;
										Vector3 fixedRot=new Vector3(transform.localRotation.eulerAngles.x,(int)transform.localRotation.eulerAngles.y,transform.localRotation.eulerAngles.z);
										transform.eulerAngles=fixedRot;

										spinMode = State.END;
										if (rot==0) {
											CurrentCritter=Critter.FLAPPY;
										}
										if (rot==90) {
											CurrentCritter=Critter.WASP;
										}
										if (rot==180) {
											CurrentCritter=Critter.PIG;
										}
										if (rot==270) {
											CurrentCritter=Critter.TWEETY;
										}
				AudioSource.PlayClipAtPoint(picked, Camera.main.transform.position);
								}
						}
				}
		rot = (int) Mathf.Abs(transform.localRotation.eulerAngles.y);		
		// rot is truncated to whole degrees, so an angle such as 90.7 reads as 90 and passes the
		// multiple-of-90 test.
		if ((spinMode==State.SPINNING)&&(Time.time>slowTimer)&&(rot%90 == 0)) {
				spinMode = State.SLOWING;			
		}
        
		// Clicks when the angle within the quarter turn jumps by more than 45, that is when a 90 degree
		// mark is passed either way. For example, 92 becoming 86 gives 2 minus 86, which is -84.
		if (Mathf.Abs(lastYRot%90-rot%90)>45) {
			AudioSource.PlayClipAtPoint(click, Camera.main.transform.position);
		}
        lastYRot=rot;
	}

}
