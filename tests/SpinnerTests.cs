/*
 * Tests the spinner scene and the tap-screen message of the wasp game. With seed 4, the spinner
 * starts at 354 degrees and clicks within 16 steps. It is then stepped until it picks a critter,
 * and must stop on a multiple of 90 whose index names that critter. The message must fall until
 * below 2.4, then rise by 0.12 in one step.
 */
using UnityEngine;
using Xunit;

/// <summary>The spinner's scene, and the tap-screen message of the wasp game's scene.</summary>
public class SpinnerTests
{
	[Fact]
	public void theSpinnerSlowsAndStopsOnTheCritterAtItsAngle ()
	{
		// This seed fixes the starting angle that the next assertion checks.
		Random.InitState (4);
		Spinner spinner = Program.buildSpinner ();
		Engine.step ();
		Assert.Equal (354, spinner.transform.eulerAngles.y);
		// Turning down past the 270 mark clicks.
		for (int i = 0; i < 15; i++) {
			Engine.step ();
		}
		Assert.Contains (AudioSource.played, clip => clip.name == "click");
		float angle = 0, turn = 0;
		// turn holds the last step's change of angle, so a stopped spinner gives a turn near 0.
		for (int i = 0; (i < 3000) && (spinner.CurrentCritter == Spinner.Critter.NONE); i++) {
			angle = spinner.transform.eulerAngles.y;
			Engine.step ();
			turn = spinner.transform.eulerAngles.y - angle;
		}
		Assert.InRange (turn, -1, 1);
		angle = spinner.transform.eulerAngles.y;
		Spinner.Critter[] critters = { Spinner.Critter.FLAPPY, Spinner.Critter.WASP, Spinner.Critter.PIG, Spinner.Critter.TWEETY };
		Assert.Equal (0, angle % 90);
		// For example, 180 degrees gives index 2, which is PIG.
		Assert.Equal (critters [(int)angle / 90], spinner.CurrentCritter);
		Assert.Contains (AudioSource.played, clip => clip.name == "picked");
		// One more step checks that the spinner stays where it stopped.
		Engine.step ();
		Assert.Equal (angle, spinner.transform.eulerAngles.y);
	}

	[Fact]
	public void theTapScreenMessageFallsAndIsKickedUpBelow2point4 ()
	{
		Program.buildGame ();
		Transform message = GameObject.Find ("TapScreenMessage").transform;
		float y = message.position.y;
		// Each step must keep the message level or lower while it is still at or above 2.4.
		while (y >= 2.4f) {
			Engine.step ();
			Assert.True (message.position.y <= y);
			y = message.position.y;
		}
		Engine.step ();
		Assert.Equal (y + 0.12f, message.position.y, 4);
	}
}
