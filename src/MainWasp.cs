/*
 * Runs one round of a game in which two pipes slam together to crush birds taken from ObjectPool.
 * A mouse press is caught in Update and consumed in FixedUpdate. It starts a three-phase pipe
 * cycle: the pipes close with acceleration, shake while scoring every bird caught between them,
 * then reopen. Each physics step also places the pipes, refreshes the score text, spawns pooled
 * birds once play has begun, and ends the round when any bird passes x = 18. The round-over branch
 * saves the high score in PlayerPrefs, may post it when logged in to Facebook, and later loads
 * another scene.
 */
using UnityEngine;
public class MainWasp : MonoBehaviour
{
        public AudioClip clang;
		public GameObject birdPrefab;
		public GameObject multiplerTextPrefab;
		public GameObject PipeTop;
		public GameObject PipeBottom;

		public GameObject scoreObject;
		public GameObject scoreOuterObject;
		public GameObject bestscoreObject;
		public GameObject bestscoreOuterObject;
		public GameObject gameOverPrefab;
		public GameObject highscorePrefab;
		public GameObject handObject;
		public GameObject birdsMessageObject;
		public GameObject tapScreenMessageObject;

		private GameObject gameOverObject;
		private GameObject highscoreObject;
		private float gameoverTimer;
				
		/// <summary>
		/// Pipe phase: 0 open and waiting for a tap, 1 closing, 2 shut and shaking, 3 reopening.
		/// </summary>
		private int pipeMode;
		/// <summary>
		/// Set to 1 by the first tap, and bird spawning only runs while it is 1.
		/// </summary>
		public int gameMode;
		/// <summary>
		/// Per-step change applied to pipeYOffset; it grows while closing and is negative while
		/// reopening.
		/// </summary>
		private float pipeDy;
		/// <summary>
		/// How far each pipe has moved toward the other from its start position.
		/// </summary>
		private float pipeYOffset;
		private float pipeXOffset;
		/// <summary>
		/// Steps left in the shaking phase.
		/// </summary>
		private int counter;
		private Vector3 pipeTopTemp;
		private Vector3 pipeBottomTemp;
		private float pipeSpeed=1.5f;
		public float startSpeed=0.02f;
		public float accelerate=0.04f;
		
		/// <summary>
		/// Captured once in Start, and every pipe placement is an offset from these.
		/// </summary>
		private Vector3 pipeTopPos;
		private Vector3 pipeBottomPos;

		public int score;
		private float nextSpawn;
		/// <summary>
		/// Seconds between spawns; it drops by 0.02 per spawn down to a floor of 0.2.
		/// </summary>
		private float spawnSpeed=1;
		private bool gameIsOver;
		public int currentHighscore;
		/// <summary>
		/// Cleared on a new high score, which blanks both the score and the best labels.
		/// </summary>
		private bool renderBestScore;
		private bool highScorePosted;
		
		/// <summary>
		/// Set by Update and cleared only when a tap starts a pipe cycle, so a press made during a
		/// cycle waits until the pipes are open again.
		/// </summary>
		private bool buttonDown;
		
		private Vector3 lastSplatPosition;

		private ObjectPool objectPoolScript;

		// Use this for initialization
		void Start ()
		{
				
				PipeTop = GameObject.Find ("Pipetop");
				PipeBottom = GameObject.Find ("Pipebottom");
				
				handObject = GameObject.Find("Hand");
				tapScreenMessageObject = GameObject.Find("TapScreenMessage");
				birdsMessageObject = GameObject.Find("BirdsMessage");
				
				pipeTopPos = PipeTop.transform.position;
				pipeBottomPos = PipeBottom.transform.position;
				score = 0;
				
				gameIsOver = false;
				gameMode=0;
				highScorePosted=false;
				renderBestScore=true;
				getHighscore();
				// The prefab asset is given birdPrefab before Instantiate, so the clone carries it
				// and fills its pool in its own Start.
				GameObject objectPool = Resources.Load ("ObjectPool") as GameObject;
				ObjectPool objectPoolScript=(ObjectPool) objectPool.GetComponent(typeof(ObjectPool));
				objectPoolScript.birdPrefab=birdPrefab;
				
				Instantiate(objectPool);
				
				highscoreObject=null;
				gameOverObject = null;
		}
		
		void Update () {
		// Presses are sampled every frame, and the flag carries them to the next physics step.
		if (Input.GetMouseButtonDown(0)) {
			buttonDown=true;
		}
		}

	void FixedUpdate ()
		{
		
		// A tap only starts a cycle while the pipes are open and the round is still running.
		if ((buttonDown)
		    && (pipeMode == 0)
		    && (!gameIsOver)) {
			buttonDown=false;
			gameMode = 1;

			// The intro hand and messages are destroyed on the first tap only, and the nulled
			// handObject marks that this has happened.
			if (handObject!=null) {
				Destroy(handObject);
				Destroy(tapScreenMessageObject);
				Destroy(birdsMessageObject);
				handObject=null;
			}
				
			pipeMode = 1;
			pipeDy = startSpeed*pipeSpeed;
			pipeYOffset = 0;
			pipeXOffset = 0;
		}
		
		GameObject[] birdArray;
		birdArray = GameObject.FindGameObjectsWithTag ("Bird");
		if (pipeMode == 1) {
						// With the default values pipeDy starts at 0.03 and grows by 0.06 each
						// step, so the offset runs 0.03, 0.12, 0.27 and so on (0.03 times n
						// squared), passing 5.5 after 14 steps.
						pipeYOffset += pipeDy;
						pipeDy += accelerate*pipeSpeed;
			
						// Once closed, the offset snaps to 6.25 and the clang plays. The shaking
						// phase then lasts 21 steps, because counter goes from 20 down to -1.
						if (pipeYOffset >= 5.5) {
								pipeYOffset = 6.25f;
								pipeMode = 2;
								pipeDy = 0;
								counter = 20;
				AudioSource.PlayClipAtPoint(clang, Camera.main.transform.position);
						}
			
						//move birds towards 2 inner walls and set speeds
						foreach(GameObject birdObject in birdArray) {
								// Birds just left of the pipes that reach within 8 units of a
								// pipe's position are pushed back to x = -4. Their horizontal
								// speed is reversed and scaled by 1.5: speedX 2 becomes -3, and
								// maxSpeed becomes 4.5.
								if ((birdObject.transform.position.x > -4)
								    && (birdObject.transform.position.x < -2.4)) {
									 	Wasp bird;
									  bird = (Wasp)birdObject.GetComponent(typeof(Wasp));
										// Birds above y = 1 are tested against the top pipe, and
										// the rest against the bottom pipe.
										if (bird.currentPos.y > 1) {
												if ((pipeTopPos.y - pipeYOffset - 8) < bird.currentPos.y) {												
														bird.speedX = -(bird.speedX*1.5f);
														bird.currentPos.x = -4f;
														bird.maxSpeed = Mathf.Abs(bird.speedX*1.5f);

												}
										} else {
												if ((pipeBottomPos.y + pipeYOffset + 8) > bird.currentPos.y) {
														bird.speedX = -(bird.speedX*1.5f);
														bird.currentPos.x = -4f;
														bird.maxSpeed = Mathf.Abs(bird.speedX*1.5f);
												}
										}
								}
				
								// Birds between the pipes are clamped to the closing pipe's edge,
								// so they are carried with it.
								if ((birdObject.transform.position.x > -2.4) && (birdObject.transform.position.x < 2.4)) {
										Wasp bird;
										bird = (Wasp)birdObject.GetComponent(typeof(Wasp));
									
										if (bird.currentPos.y > 1) {
												if ((pipeTopPos.y - pipeYOffset - 8) < bird.currentPos.y) {
														bird.currentPos.y = pipeTopPos.y - pipeYOffset - 8;
												}
										} else {
												if ((pipeBottomPos.y + pipeYOffset + 8) > bird.currentPos.y) {
														bird.currentPos.y = pipeBottomPos.y + pipeYOffset + 8;
												}
										}
								}
						}
				
				}
		
		
		
				if (pipeMode == 2) {
						// Random.Range with int bounds returns -1 or 0, giving an x jitter of -1/3
						// or 0.
						pipeXOffset=Random.Range(-1,1)/3f;
						counter--;
						if (counter < 0) {
								pipeMode = 3;
								// Reopening starts at -startSpeed, without the pipeSpeed factor.
								pipeDy = -startSpeed;
								pipeXOffset=0;
			
						}
						int passBirds=0;
						int i=0;
			//move birds towards 2 inner walls and set speeds
						foreach(GameObject birdObject in birdArray) {
								if ((birdObject.transform.position.x > -4)
								    && (birdObject.transform.position.x < -2.4)) {
										Bird bird;
										bird = (Bird)birdObject.GetComponent(typeof(Bird));
										if (bird.currentPos.y > 1) {
												if ((pipeTopPos.y - pipeYOffset - 8) < bird.currentPos.y) {
														bird.speedX = -(bird.speedX*1.5f);
														bird.currentPos.x = -4f;
														bird.maxSpeed = Mathf.Abs(bird.speedX*1.5f);
			
												}
										} else {
												if ((pipeBottomPos.y + pipeYOffset + 8) > bird.currentPos.y) {
														bird.speedX = -(bird.speedX*1.5f);
														bird.currentPos.x = -4f;
														bird.maxSpeed = Mathf.Abs(bird.speedX*1.5f);
												}
										}
								}
			
								// On every shaking step, each bird between the pipes is splatted
								// and pinned to y = 0.75, but only birds whose mode is not 2 are
								// counted.
								if ((birdObject.transform.position.x > -2.4)
								    && (birdObject.transform.position.x < 2.4)) {
						
										Wasp bird;
					
										bird = (Wasp)birdObject.GetComponent(typeof(Wasp));
										if (bird.mode!=2) {
												i++;
												passBirds++;
											}
									bird.Splat();
										bird.currentPos.y = 0.75f;
										lastSplatPosition=bird.currentPos;
					
								}
						}
						// i always equals passBirds, so a step adds the square of the count: 3
						// counted birds score 9.
						score += (i * passBirds);
						// When more than one bird is counted, a multiplier label such as x3 is
						// spawned at the last splatted bird.
						if (passBirds>1) {
							GameObject birdtext = (GameObject) Instantiate(multiplerTextPrefab);
							TextMesh tm = (TextMesh) birdtext.GetComponent("TextMesh");								
							tm.text="x"+passBirds;
							birdtext.transform.position=lastSplatPosition;
						}
				
				}
		
		
				if (pipeMode == 3) {
						// pipeDy falls by accelerate each step, so with the default values the
						// offset shrinks from 6.25 in steps of 0.02, 0.06, 0.10 and so on. Once it
						// drops below 0 the pipes reset to open.
						pipeYOffset += pipeDy;
						pipeDy -= accelerate;
						if (pipeYOffset < 0) {
								pipeMode = 0;
								pipeDy = 0;
								pipeYOffset = 0;
						}
						// Birds between the pipes are held 7.1 units above the retracting bottom
						// pipe.
						foreach(GameObject birdObject in birdArray) {
								if ((birdObject.transform.position.x > -2.4)
								    && (birdObject.transform.position.x < 2.4)) {
										Wasp bird;
					
										bird = (Wasp)birdObject.GetComponent(typeof(Wasp));
										bird.currentPos.y = pipeBottomPos.y + pipeYOffset + 7.1f;
					
								}
						}
				}
		
				// Both pipes are placed from their start positions on every step, with the top
				// shifted down and the bottom shifted up by the same offset.
				pipeTopTemp.x = pipeTopPos.x + pipeXOffset;
				pipeTopTemp.y = pipeTopPos.y - pipeYOffset;
				pipeTopTemp.z = pipeTopPos.z;
				pipeBottomTemp.x = pipeBottomPos.x + pipeXOffset;

				pipeBottomTemp.y = pipeBottomPos.y + pipeYOffset;
				pipeBottomTemp.z = pipeBottomPos.z;
				PipeTop.transform.position = pipeTopTemp;
				PipeBottom.transform.position = pipeBottomTemp;
		
		
		
				renderScore ();
		
		
		
		
				if (gameMode == 1) {
						spawnNewBird ();
				}
		
				// A bird past x = 18 ends the round, and nothing in this class clears the flag
				// again.
				foreach(GameObject birdObject in birdArray) {
						if (birdObject.transform.position.x > 18) {
								gameIsOver = true;
						}
				}
		
				if (gameIsOver) {
						// Every round-over step lowers pipeYOffset by 0.03 and tells MainGui to
						// show its GUI and interstitial.
						pipeYOffset -= 0.03f;
						MainGui mainGui = (MainGui) GameObject.Find("MainScript").GetComponent(typeof(MainGui));
						mainGui.RenderGui=true;
						mainGui.ShowInterstitial=true;
						// Runs once per round: it creates the game-over object, schedules the
						// scene change 5 seconds later and reloads the stored high score.
						if (gameOverObject==null) {
								
								gameoverTimer=Time.time+5;
								gameOverObject = (GameObject)Instantiate (gameOverPrefab);
								gameOverObject.transform.position = new Vector3 (0, 6.5f, 3f);
								currentHighscore=PlayerPrefs.GetInt("high");
						}
						// A new best blanks the score labels, saves the score under "high" and
						// creates the result text once.
						if (score>currentHighscore) {
							renderBestScore=false;
							currentHighscore=score;
							
							PlayerPrefs.SetInt("high",score);
							if (highscoreObject==null) {
								highscoreObject = (GameObject)Instantiate(highscorePrefab);
								TextMesh tm = (TextMesh) highscoreObject.GetComponent("TextMesh");				 
								tm.text="You scored " + score.ToString() + " points!";
								
								TextMesh tm2 = (TextMesh) GameObject.Find("NewHighScoreOuter").GetComponent ("TextMesh");								
								tm2.text="You scored " + score.ToString() + " points!";							
							}
							highscoreObject.transform.position = new Vector3 (0, 2, 3f);
								// Posting happens at most once and only when logged in, and it
								// pushes the scene change 1160 seconds later.
								if (!(highScorePosted)&&(FB.IsLoggedIn)) {
									mainGui.ShareFB=true;
										Highscore.postScore(Globals.name,Globals.id, score, 0, 0);
										highScorePosted=true;
										gameoverTimer=Time.time+1160;
								}
								
						}
						// When the timer runs out, non-Amazon builds go to RatingScene with a 1 in
						// 4 chance while "rated" is 0, and to PromoScene otherwise. Amazon builds
						// go to TitleScene.
						if (Time.time>gameoverTimer) {
							if (!Globals.AMAZON) {
								if ((PlayerPrefs.GetInt("rated")==0)&&(Random.Range(0,4)==1)) {
									Application.LoadLevel ("RatingScene");
								} else {
									Application.LoadLevel ("PromoScene");	
								}
							}
							if (Globals.AMAZON) {
								Application.LoadLevel("TitleScene");
							}
						}
				}
		}
		private void renderScore() {
				//renderScore
				if (scoreObject==null) {
					scoreObject=GameObject.Find("Score");
					scoreOuterObject=GameObject.Find("ScoreOuter");
				}
				TextMesh tm = (TextMesh) scoreObject.GetComponent("TextMesh");				 
				TextMesh tm2 = (TextMesh) scoreOuterObject.GetComponent("TextMesh");				 
				
				if (renderBestScore) {
					tm.text="Score: " + score.ToString();
					tm2.text="Score: " + score.ToString();
				} else {
					tm.text=string.Empty;
					tm2.text=string.Empty;
				}
				if (bestscoreObject==null) {
					bestscoreObject=GameObject.Find("BestScore");
					bestscoreOuterObject=GameObject.Find("BestScoreOuter");
				}
				tm = (TextMesh) bestscoreObject.GetComponent("TextMesh");
				if (renderBestScore) {
					tm.text="Best: " + currentHighscore.ToString();
					tm2 = (TextMesh) bestscoreOuterObject.GetComponent("TextMesh");				 
					tm2.text="Best: " + currentHighscore.ToString();
				} else {
					tm.text=string.Empty;
					tm2 = (TextMesh) bestscoreOuterObject.GetComponent("TextMesh");				 
					tm2.text=string.Empty;
				}
		}
		private void spawnNewBird() {
			if (objectPoolScript==null) {
				// The pool is found by the clone's name, since Instantiate appends "(Clone)".
				GameObject objectPool = GameObject.Find("ObjectPool(Clone)");
				objectPoolScript=(ObjectPool) objectPool.GetComponent(typeof(ObjectPool));		
			}
				if (Time.time > nextSpawn) {
						// Takes the first hidden bird among the first 99 slots, moves it to x =
						// -25, shows it and re-initialises it. If no bird is hidden, nothing
						// spawns and nextSpawn stays unchanged.
						for (int i=0; i<99; i++) {
								if (objectPoolScript.BirdPool[i].renderer.enabled==false) {
									objectPoolScript.BirdPool[i].transform.position = new Vector3 (-25, 0, 6);
									objectPoolScript.BirdPool [i].renderer.enabled = true;
									Wasp bird;
									bird = (Wasp)objectPoolScript.BirdPool [i].GetComponent (typeof(Wasp));
									bird.Init ();
									bird.isEnabled=true;
									nextSpawn = Time.time + spawnSpeed;
									// The interval goes 1, 0.98, 0.96 and so on, reaching the 0.2
									// floor after 40 spawns.
									spawnSpeed=Mathf.Max((spawnSpeed-0.02f),0.2f);
									break;
								}
						}
		
				}
		
		}
		private void getHighscore() {
			currentHighscore=PlayerPrefs.GetInt("high");
		}
}
