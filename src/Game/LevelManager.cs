/*
 * Controls one round in a scene. It caches the stickmen, players and enemies, holds the active,
 * paused, completed, win and next-wave flags, and counts shots, hits and scores. CheckForLose and
 * CheckForSpawn count living Player and Enemy stickmen. When one side is gone they start StopGame,
 * which ends the game after a delay or, in multiplayer, starts another wave until a side reaches 5
 * points. Pausing stores Time.timeScale and sets it to zero, and resuming restores it.
 */
using UnityEngine;
using System.Collections;
using GUI;
using GoogleMobileAds.Api;
using System;

namespace Game {
	
	public class LevelManager : MonoBehaviour {
        public UIPanel pausePanel;
        public ScorePanel scorePanel;
        public GameObject endTextPrefab;
        public Camera mainCamera;
        public Counter counter;
        public string[] enemyNames;
		public bool active {
			get {
				return Active;
			}
			set {
				Active = value;
			}
		}

        /// <summary>
        /// Setting paused calls PauseGame or ResumeGame, even when the value has not changed.
        /// </summary>
        public bool paused {
            get {
                return Paused;
            }

            set {
                Paused = value;
                if (Paused) {
                    PauseGame();
                } else {
                    ResumeGame();
                }
            }
        }

		public bool completed {
			get {
				return Completed;
			}
			set {
				Completed = value;
			}
		}

        public bool isWin {
			get {
				return IsWin;
			}
			set {
				IsWin = value;
			}
		}

        public bool nextWave {
			get {
				return NextWave;
			}
			set {
				NextWave = value;
			}
		}

		public GoogleAnalyticsV4 GA;

		private static LevelManager instance = null;
		/// <summary>
		/// Unlike GameData, this returns null when no LevelManager exists in the scene.
		/// </summary>
		public static LevelManager Instance {
            get {
                if(instance == null)
                    instance = FindObjectOfType (typeof(LevelManager)) as LevelManager;
                return instance;
            }
			private set {

			}
        }

        internal int playersAlive;
        internal int enemiesAlive;
        internal int shots;
        internal int hits;
        internal int playerScore;
        internal int enemyScore;
        internal string playerName;
        internal string enemyName;
        private bool Active;
        private bool Paused;
        private bool Completed;
        private bool IsWin;
        private bool NextWave;

        private Spawner spawner;
        private float curTimeScale = 1f;
        internal StickMan[] stickmen;
        internal PlayerController[] playerObj;
        internal EnemyController[] enemies;

        void Awake () {
            if (FindObjectsOfType(GetType()).Length > 1) {
                Destroy(gameObject);
            }

            // Sets normal speed on load, so a scene loaded after a freeze doesn't start stopped.
            Time.timeScale = 1f;

            stickmen = FindObjectsOfType<StickMan>();
            playerObj = FindObjectsOfType<PlayerController>();
            enemies = FindObjectsOfType<EnemyController>();
            
            GA = FindObjectOfType<GoogleAnalyticsV4>();
            spawner = FindObjectOfType<Spawner>();

            if (enemyNames.Length > 0) {
                enemyName = enemyNames[UnityEngine.Random.Range(0, enemyNames.Length)];
            }

            active = true;
            // Assigning paused here calls ResumeGame, which restores curTimeScale's initial value
            // of 1.
            paused = false;
            completed = false;
            NextWave = false;

            if (scorePanel) {
                scorePanel.gameObject.SetActive(false);
            }
            if (counter) {
                counter.gameObject.SetActive(true);
            }
        }

		/// <summary>
		/// curTimeScale remembers the scale before pausing, so ResumeGame can restore it.
		/// </summary>
		private void PauseGame () {
            curTimeScale = Time.timeScale;
			Time.timeScale = 0;
            pausePanel.Show();
		}

		private void ResumeGame () {
			Time.timeScale = curTimeScale;	
		}

		/// <summary>
		/// Single player: after 5 seconds the game freezes and the pause panel appears as the end
		/// screen. Multiplayer: after 3.6 seconds, a score of 5 on either side ends the match, with
		/// isWin set when the player has 5; otherwise the next wave starts.
		/// </summary>
		private IEnumerator StopGame() {

            if (!GameData.Instance.MultiplayerMode) {
                yield return new WaitForSeconds (5f);
                curTimeScale = Time.timeScale;
                Time.timeScale = 0;
                completed = true;
                active = false;
				pausePanel.Show();
            } else {
                yield return new WaitForSeconds(3.6f);
                if (playerScore == 5 || enemyScore == 5) {
                    isWin = (playerScore == 5);
                    completed = true;
                    nextWave = false;
                    active = false;
                    Time.timeScale = 0;
                    pausePanel.Show();
                } else {
                    StartNextWave();
                }
            }		
		}

        /// <summary>
        /// Counts living Player stickmen. With none left, single player ends as a loss. Multiplayer
        /// finishes if the enemy already has 5 points, and otherwise respawns the player after 3.6
        /// seconds.
        /// </summary>
        public void CheckForLose() {
            playersAlive = 0;
            stickmen = FindObjectsOfType<StickMan>();

            foreach(StickMan man in stickmen) {
                if (man.transform.CompareTag("Player") && !man.dead) {
                    playersAlive++;
                }
            }

            if (playersAlive == 0) {
                if (!GameData.Instance.MultiplayerMode) {
                    isWin = false;
                    completed = true;
                    nextWave = false;
                    active = false;
                    StartCoroutine("StopGame");
                } else {
                    if (enemyScore == 5) {
                        StartCoroutine("StopGame");
                        return;
                    }
                    // RespawnPlayer is invoked by its name after the same 3.6-second delay that
                    // StopGame uses in multiplayer.
                    Invoke("RespawnPlayer", 3.6f);
                }
            }
        }

        public void CheckForSpawn() {
            enemiesAlive = 0;
            stickmen = FindObjectsOfType<StickMan>();

            foreach (StickMan man in stickmen) {
                if (man.transform.CompareTag("Enemy") && !man.dead) {
                    enemiesAlive++;
                }
            }

            // The completed flag stops StopGame from starting again if further checks run after
            // the last enemy falls.
            if (enemiesAlive == 0 && !completed) {
                isWin = true;
                nextWave = true;
                completed = true;
                StartCoroutine("StopGame");
            }
        }

        /// <summary>
        /// Spawns new enemies. In single player it then clears any heart and arrows still moving,
        /// may spawn a heart, and restarts the countdown counter. The background is set for every
        /// mode.
        /// </summary>
        public void StartNextWave() {
            completed = false;
            spawner.SpawnEnemies();

            if (!GameData.Instance.MultiplayerMode) {
                playerObj = FindObjectsOfType<PlayerController>();
                StickMan curStickman = null;

                if (playerObj != null) {
                    curStickman = playerObj[0].transform.root.GetComponent<StickMan>();
                }
                
                var heart = FindObjectOfType<Heart>();
                if (heart != null) {
                    Destroy(heart.gameObject);
                }
                

                var arrows = FindObjectsOfType<Arrow>();
                if (arrows.Length > 0) {
                    foreach (Arrow arrow in arrows) {
                        // Only arrows that are still moving are removed; arrows at rest stay in
                        // the scene.
                        if (arrow.GetComponent<Rigidbody2D>().velocity.magnitude > 0) {
                            Destroy(arrow.gameObject);
                        }
                    }
                }

                if (curStickman != null) {
                    // Range(1, 100) returns 1-99, so chance > 50 holds for 49 of the 99 values. A
                    // heart also needs a wave above 2 and the player below max HP.
                    var chance = UnityEngine.Random.Range(1, 100);
                    if(spawner.curWave > 2 && curStickman.curHP < curStickman.maxHP && chance > 50) {
                        spawner.SpawnHeart();
                    }
                }
                
                if (counter) {
                    counter.countFrom = 3;
                    counter.gameObject.SetActive(true);
                }
            }

            BackgroundManager.Instance.SetBackground();
            nextWave = false;
        }

        private void RespawnPlayer() {
            spawner.SpawnPlayer();
        }
    }
}
