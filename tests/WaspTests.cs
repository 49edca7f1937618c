/*
 * Plays MainWasp in the scene from Program.buildGame, and checks these jobs through what the scene
 * shows: pipes, squash scoring, knock-back, spawning, labels and the end of the game. wasp() shows
 * a pooled wasp where a test wants it, and slam() shuts the pipes on it. Engine.reset clears the
 * scene and PlayerPrefs, but not Highscore.posted, Globals or FB. Tests that use those clear or
 * restore them themselves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>The wasp game's jobs, played through MainWasp in the example's scene.</summary>
public class WaspTests
{
	// The scene after its first step, when MainWasp and the pool have started.
	static MainWasp started ()
	{
		MainWasp game = Program.buildGame ();
		// This step runs Start on every behaviour, including the pool's.
		Engine.step ();
		return game;
	}

	static GameObject slot (int i)
	{
		return ((ObjectPool)GameObject.Find ("ObjectPool(Clone)").GetComponent (typeof(ObjectPool))).BirdPool [i];
	}

	// Shows a pooled wasp at (x, y), flying at speed.
	static Wasp wasp (int i, float x, float y, float speed)
	{
		// Both currentPos and the transform are set, because Wasp.FixedUpdate writes currentPos
		// over the position. A speed of 0 keeps the wasp still.
		Wasp wasp = (Wasp)slot (i).GetComponent (typeof(Wasp));
		wasp.renderer.enabled = true;
		wasp.isEnabled = true;
		wasp.currentPos = new Vector3 (x, y, 6);
		wasp.transform.position = wasp.currentPos;
		wasp.speedX = speed;
		wasp.maxSpeed = speed;
		return wasp;
	}

	// Taps, then steps until the pipes shut with a clang.
	static void slam ()
	{
		// At most 31 steps are taken. The method returns quietly even if no clang came.
		int clangs = AudioSource.played.Count;
		Engine.step (true);
		for (int i = 0; (i < 30) && (AudioSource.played.Count == clangs); i++) {
			Engine.step ();
		}
	}

	static string text (string name)
	{
		return ((TextMesh)GameObject.Find (name).GetComponent ("TextMesh")).text;
	}

	[Fact]
	public void aTapSlamsThePipesShutAndOpensThemBeforeTheNextTap ()
	{
		MainWasp game = started ();
		Transform top = GameObject.Find ("Pipetop").transform;
		// The tap clears the messages and the hand and sets gameMode to 1, and the next step has
		// the top pipe moving down.
		Engine.step (true);
		Engine.step ();
		Assert.True (top.position.y < 15);
		Assert.Null (GameObject.Find ("Hand"));
		Assert.Null (GameObject.Find ("TapScreenMessage"));
		Assert.Null (GameObject.Find ("BirdsMessage"));
		Assert.Equal (1, game.gameMode);
		// A tap while they close waits until they are open again.
		Engine.step (true);
		// Only one clang comes in all, even with the second tap. The assertion at the end of the
		// test checks this.
		while (AudioSource.played.Count == 0) {
			Engine.step ();
		}
		Assert.Equal ("clang", AudioSource.played.Single ().name);
		// For 20 steps the pipes stay shut at 8.75 and shake in x between -1/3 and 0.
		for (int i = 0; i < 20; i++) {
			Assert.Equal (8.75f, top.position.y, 3);
			Assert.Contains (top.position.x, new[] { -1 / 3f, 0 });
			Engine.step ();
		}
		while (top.position.y < 15) {
			float y = top.position.y;
			Engine.step ();
			Assert.True (top.position.y > y);
		}
		Assert.Equal (0, top.position.x);
		// The tap held from before now starts a new close, with no clang yet.
		Engine.step ();
		Assert.True (top.position.y < 15);
		Assert.Single (AudioSource.played);
	}

	[Fact]
	public void waspsShutBetweenThePipesScoreNSquaredOnceThenFallAway ()
	{
		MainWasp game = started ();
		// Two wasps squashed in one slam score 2 squared, which is 4, and show an "x2" label.
		Wasp first = wasp (50, 0, 3, 0);
		wasp (51, 1, -2, 0);
		slam ();
		Assert.Equal (4, game.score);
		GameObject label = GameObject.Find ("Multiplier(Clone)");
		Assert.Equal ("x2", text ("Multiplier(Clone)"));
		Assert.Equal (1, label.transform.position.x);
		Assert.Equal (0.75f, label.transform.position.y);
		Assert.Equal (0.75f, first.transform.position.y);
		// A second slam on wasps already squashed adds nothing. The label grows and fades.
		slam ();
		Assert.Equal (4, game.score);
		Assert.True (label.transform.localScale.x > 0.3f);
		Assert.True (((TextMesh)label.GetComponent ("TextMesh")).color.a < 0.8f);
		// There is a cap of 300 steps. A fallen wasp is hidden, freed and sent back to x -25.
		for (int i = 0; (i < 300) && first.renderer.enabled; i++) {
			Engine.step ();
		}
		Assert.False (first.renderer.enabled);
		Assert.False (first.isEnabled);
		Assert.Equal (-25, first.transform.position.x);
		Assert.Null (GameObject.Find ("Multiplier(Clone)"));
	}

	[Fact]
	public void aWaspAtThePipesEdgeIsKnockedBackAndReturnsFaster ()
	{
		started ();
		// The wasp sits near the pipes' edge. The loop runs until the knock-back turns its speed
		// to 0 or below.
		Wasp edge = wasp (50, -3.5f, 5, 0.1f);
		Engine.step (true);
		for (int i = 0; (i < 20) && (edge.speedX > 0); i++) {
			Engine.step ();
		}
		// Sent back from x -4 at -1.5 times its speed, which then rises toward the new maxSpeed.
		Assert.Equal (-4.15f, edge.transform.position.x, 4);
		Assert.Equal (0.225f, edge.maxSpeed, 5);
		// Speed rises by 0.01 a step, and these 40 steps bring it back up to the 0.225 cap.
		for (int i = 0; i < 40; i++) {
			Engine.step ();
		}
		Assert.Equal (0.225f, edge.speedX, 5);
		Assert.True (edge.transform.position.x > -4);
	}

	[Fact]
	public void theFirstTapSpawnsAWaspAndTheGapsShrink ()
	{
		started ();
		// All 100 slots are hidden before the first tap.
		Assert.All (Enumerable.Range (0, 100), i => Assert.False (slot (i).renderer.enabled));
		Engine.step (true);
		Engine.step ();
		Assert.True (slot (0).renderer.enabled);
		// The first spawn has moved at most a little from x -25.
		Assert.InRange (slot (0).transform.position.x, -25, -24.7f);
		Assert.False (slot (1).renderer.enabled);
		int[] spawned = new int[7];
		// This records the step at which each of slots 1 to 6 first shows.
		for (int step = 0, n = 1; n < 7; step++) {
			Engine.step ();
			if (slot (n).renderer.enabled) {
				spawned [n++] = step;
			}
		}
		// The gap between early spawns must be longer than the gap between later ones.
		Assert.True (spawned [2] - spawned [1] > spawned [6] - spawned [5]);
	}

	[Fact]
	public void labelsShowScoreAndBestUntilANewBest ()
	{
		Program.buildGame ();
		// This is set after buildGame, whose reset would clear it, but before the first step.
		PlayerPrefs.SetInt ("high", 3);
		Engine.step ();
		wasp (50, 0, 0, 0);
		wasp (51, 0, 2, 0);
		slam ();
		foreach (string label in new[] { "Score", "ScoreOuter" }) {
			Assert.Equal ("Score: 4", text (label));
			Assert.Equal ("Best: 3", text ("Best" + label));
		}
		// A wasp at x 19 ends the game, and two steps later all four labels are empty.
		wasp (52, 19, 0, 0);
		Engine.step ();
		Engine.step ();
		Assert.All (new[] { "Score", "ScoreOuter", "BestScore", "BestScoreOuter" }, label => Assert.Empty (text (label)));
	}

	// Ends a game with one wasp squashed, then steps until a level is loaded, some seconds later.
	static MainGui endGame (out float seconds)
	{
		// Squashing one wasp scores 1, and the wasp at x 19 then ends the game. The loop's 300
		// steps cover 6 s.
		started ();
		wasp (50, 0, 0, 0);
		slam ();
		wasp (51, 19, 0, 0);
		Engine.step ();
		seconds = Time.time;
		for (int i = 0; (i < 300) && (Application.loadedLevelName == null); i++) {
			Engine.step ();
		}
		seconds = Time.time - seconds;
		return (MainGui)GameObject.Find ("MainScript").GetComponent (typeof(MainGui));
	}

	[Fact]
	public void aWaspPastX18EndsTheGameWithANewBest ()
	{
		Highscore.posted.Clear ();
		MainGui gui = endGame (out float seconds);
		// The level loads 5 to 5.1 s after the game ends.
		Assert.InRange (seconds, 5, 5.1f);
		Assert.Contains (Application.loadedLevelName, new[] { "RatingScene", "PromoScene" });
		Assert.NotNull (GameObject.Find ("GameOver(Clone)"));
		Assert.True (gui.RenderGui);
		Assert.True (gui.ShowInterstitial);
		Assert.False (gui.ShareFB);
		// PlayerPrefs starts empty, so the score of 1 is a new best.
		Assert.Equal (1, PlayerPrefs.GetInt ("high"));
		Assert.Equal ("You scored 1 points!", text ("Highscore(Clone)"));
		Assert.Equal ("You scored 1 points!", text ("NewHighScoreOuter"));
		// The player is signed out, so nothing is posted.
		Assert.Empty (Highscore.posted);
	}

	[Fact]
	public void theStoreBuildPicksTheSceneAndASignedInBestIsPosted ()
	{
		Highscore.posted.Clear ();
		// The finally restores the static flags that Engine.reset leaves alone.
		try {
			Globals.AMAZON = true;
			endGame (out _);
			// With AMAZON set, the first game, still signed out, loads TitleScene.
			Assert.Equal ("TitleScene", Application.loadedLevelName);
			FB.IsLoggedIn = true;
			Globals.name = "Ann";
			Globals.id = "7";
			Assert.True (endGame (out _).ShareFB);
			// Single also shows that the first, signed-out game posted nothing.
			Assert.Equal (("Ann", "7", 1, 0, 0), Highscore.posted.Single ());
		} finally {
			Globals.AMAZON = false;
			FB.IsLoggedIn = false;
		}
	}
}
