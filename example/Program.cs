/*
 * Builds the game's scenes in code, by object name, keeping prefabs out of the scene with the
 * second GameObject argument, then drives the engine's fixed steps from the command line. Main
 * seeds Random before building, so one seed always repeats the same run. run steps at most 3000
 * times and prints every clip played. For the wasp game, Main also prints label changes, each new
 * multiplier label, and the shown wasps every 25 steps. The engine's state is static, so each
 * build starts with Engine.reset through emptyScene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the Unity editor's part through the stand-in: builds a scene and its prefabs, then runs fixed
/// steps and taps.
///   dotnet run --project example -- SEED STEP...   the wasp game, tapping at each STEP (from 0)
///   dotnet run --project example -- spinner SEED   the critter spinner
/// </summary>
public static class Program
{
	/// <summary>The wasp game's scene, from an empty one.</summary>
	public static MainWasp buildGame ()
	{
		// Engine.reset clears PlayerPrefs, Resources and the played clips, so a caller that wants
		// a stored value must set it after this build.
		emptyScene ();
		// The tests treat y 15 as the top pipe's open position and wait for it to climb back
		// there.
		new GameObject ("Pipetop").transform.position = new Vector3 (0, 15, 0);
		new GameObject ("Pipebottom").transform.position = new Vector3 (0, -13.5f, 0);
		// The tests expect Hand, BirdsMessage and TapScreenMessage to leave the scene after the
		// first tap.
		new GameObject ("Hand");
		new GameObject ("BirdsMessage");
		GameObject tapScreen = new GameObject ("TapScreenMessage");
		tapScreen.transform.position = new Vector3 (0, 3.5f, 0);
		tapScreen.AddComponent<TapScreen> ();
		// Main and the tests read these labels by name, so the names must stay as they are.
		foreach (string label in new[] { "Score", "ScoreOuter", "BestScore", "BestScoreOuter", "NewHighScoreOuter" }) {
			new GameObject (label).AddComponent<TextMesh> ();
		}
		GameObject script = new GameObject ("MainScript");
		script.AddComponent<MainGui> ();
		MainWasp game = script.AddComponent<MainWasp> ();
		game.clang = new AudioClip { name = "clang" };
		// Because of the prefab flag, only clones reach the scene. Instantiate copies the tag, and
		// Main's FindGameObjectsWithTag ("Bird") relies on that.
		game.birdPrefab = new GameObject ("Bird", true) { tag = "Bird" };
		// This is the spot that Wasp also moves a fallen wasp back to.
		game.birdPrefab.transform.position = new Vector3 (-25, 0, 6);
		game.birdPrefab.AddComponent<Renderer> ();
		game.birdPrefab.AddComponent<Wasp> ();
		game.multiplerTextPrefab = new GameObject ("Multiplier", true);
		game.multiplerTextPrefab.AddComponent<TextMesh> ();
		game.multiplerTextPrefab.AddComponent<Multiplier> ();
		game.gameOverPrefab = new GameObject ("GameOver", true);
		game.highscorePrefab = new GameObject ("Highscore", true);
		game.highscorePrefab.AddComponent<TextMesh> ();
		// The pool is reached only through Resources. The tests find its clone in the scene as
		// "ObjectPool(Clone)".
		GameObject pool = new GameObject ("ObjectPool", true);
		pool.AddComponent<ObjectPool> ();
		Resources.assets ["ObjectPool"] = pool;
		return game;
	}

	/// <summary>The spinner's scene, from an empty one.</summary>
	public static Spinner buildSpinner ()
	{
		emptyScene ();
		Spinner spinner = new GameObject ("Spinner").AddComponent<Spinner> ();
		spinner.click = new AudioClip { name = "click" };
		spinner.picked = new AudioClip { name = "picked" };
		return spinner;
	}

	/// <summary>
	/// Camera.main looks the camera up by its "MainCamera" tag.
	/// </summary>
	static void emptyScene ()
	{
		Engine.reset ();
		new GameObject ("Main Camera") { tag = "MainCamera" }.AddComponent<Camera> ();
	}

	public static void Main (string[] args)
	{
		if (args [0] == "spinner") {
			// The seed must be set before building, as Random is used from the first step on.
			Random.InitState (int.Parse (args [1]));
			Spinner spinner = buildSpinner ();
			// The run ends once a critter is picked and never taps. Each clip line gets the
			// current angle.
			run (() => spinner.CurrentCritter != Spinner.Critter.NONE, step => false, () => " at " + spinner.transform.eulerAngles.y, step => { });
			System.Console.WriteLine ("picked " + spinner.CurrentCritter + " at " + spinner.transform.eulerAngles.y);
			return;
		}
		Random.InitState (int.Parse (args [0]));
		// Skip (1) drops the seed, and the set merges repeated step numbers.
		HashSet<int> taps = args.Skip (1).Select (int.Parse).ToHashSet ();
		buildGame ();
		TextMesh score = (TextMesh)GameObject.Find ("Score").GetComponent ("TextMesh");
		TextMesh best = (TextMesh)GameObject.Find ("BestScore").GetComponent ("TextMesh");
		string labels = null;
		HashSet<Object> multipliers = new HashSet<Object> ();
		// The run ends when a level is loaded, which happens when the game ends.
		run (() => Application.loadedLevelName != null, taps.Contains, () => "", step => {
			// A line is printed only when the joined text of the two labels changes.
			if (score.text + best.text != labels) {
				labels = score.text + best.text;
				System.Console.WriteLine (step + ": \"" + score.text + "\" \"" + best.text + "\"");
			}
			// The set holds each label by reference, so each one is printed once, at the step it
			// first appears.
			foreach (Multiplier multiplier in Object.FindObjectsOfType (typeof(Multiplier))) {
				if (multipliers.Add (multiplier)) {
					System.Console.WriteLine (step + ": label " + ((TextMesh)multiplier.gameObject.GetComponent ("TextMesh")).text);
				}
			}
			// Shown wasps are printed on steps 0, 25, 50 and so on, as x,y with one decimal each.
			if (step % 25 == 0) {
				IEnumerable<string> shown = GameObject.FindGameObjectsWithTag ("Bird").Where (wasp => wasp.renderer.enabled)
					.Select (wasp => wasp.transform.position.x.ToString ("0.0") + "," + wasp.transform.position.y.ToString ("0.0"));
				System.Console.WriteLine (step + ": wasps " + string.Join (" ", shown));
			}
		});
		// GetInt gives 0 if "high" was never stored.
		System.Console.WriteLine ("level " + Application.loadedLevelName + ", high " + PlayerPrefs.GetInt ("high"));
	}

	// Runs fixed steps until done, at most 3000, and prints each clip played.
	static void run (System.Func<bool> done, System.Func<int, bool> tap, System.Func<string> where, System.Action<int> each)
	{
		// done is checked before each step, so a run that is already done takes no step. The cap
		// of 3000 steps is 60 s of game time.
		for (int step = 0; (step < 3000) && !done (); step++) {
			// The count is taken before the step, so only this step's clips are printed.
			int played = AudioSource.played.Count;
			Engine.step (tap (step));
			for (int i = played; i < AudioSource.played.Count; i++) {
				System.Console.WriteLine (step + ": clip " + AudioSource.played [i].name + where ());
			}
			each (step);
		}
	}
}
