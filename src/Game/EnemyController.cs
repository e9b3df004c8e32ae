/*
 * Drives an enemy archer or grenadier. Each frame it counts down reloadingTime. Once reloaded and
 * a player exists, Aiming spawns a projectile through Reload, picks a random angle and force from
 * the height gap and distance to the player, and schedules Fire with Invoke. Until Fire runs,
 * Update eases the body rotation, hands, arrow and bowstring toward the chosen pose. Fire releases
 * the held projectile as a dynamic body and restarts the countdown. The reloaded, aiming and
 * active flags gate this cycle, and in multiplayer the score panel's enemy timer mirrors the
 * reload progress.
 */
using UnityEngine;

namespace Game {
	
	public class EnemyController : MonoBehaviour {

        public GameObject arrowPrefab;
        public GameObject grenadePrefab;
        public Transform L_Hand;
        public Transform R_Hand;
        public float reloadingTime;
        public AudioClip[] shotSounds;

        private Bowstring bowstring;
        private Transform arrowSpawn;
        private Transform grenadeSpawn;
        private ShootMode Mode;

        public bool active = true;
        private Rigidbody2D shotBody;
        private float hAxis;
        private float vAxis;

        private float l_hand_angle;
        private float r_hand_angle;
        private float angle;
        private float distance;
        private float force;
        private float pos_koef;
        private float prevShotTime;

        private Transform tform;
        private Transform bow_tform;
        private Transform r_hand_tform;
        private Transform player_tform;

        private GameObject shotObj;

        private bool reloaded;
        private bool aiming;

        private Transform[] trs;
        private AudioSource source;

        /// <summary>
        /// Setting the mode also shows the bow only in bow mode. bow_tform must already be found,
        /// which is why Awake sets the mode only after its child scan.
        /// </summary>
        public ShootMode mode {
            get {
                return Mode;
            }

            set {
                Mode = value;

                if (Mode == ShootMode.grenade) {
                    bow_tform.gameObject.SetActive(false);
                } else {
                    bow_tform.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Scans every transform under the root for children named ArrowSpawn, GrenadeSpawn and
        /// Bow; a name that isn't found leaves its field null. The initial mode comes from
        /// GameData, and the sound mute follows GameData's Sound flag.
        /// </summary>
        void Awake() {
            trs = transform.root.GetComponentsInChildren<Transform>();

            foreach (Transform tr in trs) {
                if (tr.name == "ArrowSpawn") {
                    arrowSpawn = tr;
                }
                if (tr.name == "GrenadeSpawn") {
                    grenadeSpawn = tr;
                }
                if (tr.name == "Bow") {
                    bow_tform = tr;
                }
            }
            tform = GetComponent<Transform>();
            bowstring = GetComponentInChildren<Bowstring>();
            r_hand_tform = R_Hand.Find("Hand");
            mode = (GameData.Instance.GrenadeMode) ? ShootMode.grenade : ShootMode.bow;

            source = GetComponent<AudioSource>();
            if (source != null) {
                source.mute = !GameData.Instance.Sound;
            }
        }

        /// <summary>
        /// In multiplayer, primes the score panel's enemy timer with this enemy's reload time and
        /// zero progress.
        /// </summary>
        void Start() {
            if (GameData.Instance.MultiplayerMode && LevelManager.Instance.scorePanel.enemyTimer) {
                LevelManager.Instance.scorePanel.enemyTimer.reloadTime = reloadingTime;
                LevelManager.Instance.scorePanel.enemyTimer.curTime = 0;
            }
        }

        void Update() {
            // Looks the player up again every frame, so a player spawned later is picked up as the
            // aiming target.
            if (FindObjectOfType<PlayerController>() != null) {
                player_tform = FindObjectOfType<PlayerController>().transform;
            } 

            // Reload countdown: prevShotTime grows by frame time and is capped at reloadingTime.
            // For example, with reloadingTime 3 the enemy stays inactive for about three seconds
            // after Fire resets the timer to zero.
            if (!reloaded) {
                active = false;
                prevShotTime += Time.deltaTime;
                if (prevShotTime >= reloadingTime) {
                    prevShotTime = reloadingTime;
                    active = true;
                    reloaded = true;
                }
                if (GameData.Instance.MultiplayerMode && LevelManager.Instance.scorePanel.enemyTimer) {
                    LevelManager.Instance.scorePanel.enemyTimer.curTime = prevShotTime;
                }
            }

            // The first active frame with a player calls Aiming. Later frames ease toward the
            // targets chosen there, closing part of the gap each frame at rate deltaTime*2.
            if (active && LevelManager.Instance.active) {
                if (!aiming && player_tform != null) {
                    Aiming();
                } else {
                    if (mode == ShootMode.bow) {

                        tform.eulerAngles = new Vector3(0, 0, Mathf.Lerp(bow_tform.eulerAngles.z, angle, Time.deltaTime * 2));
                        if (shotObj != null) {
                            // Pulls the arrow back further for stronger shots: force 500 gives a
                            // target x of 0.25 - 1 = -0.75, and force 100 gives 0.05.
                            shotObj.transform.localPosition = new Vector3(Mathf.Lerp(shotObj.transform.localPosition.x, 0.25f - force * 0.002f, Time.deltaTime * 2), 0, 0);
                        }
                        // Bowstring draw target: at the maximum bow force of 500 it is -0.25 -
                        // 500/450 ≈ -1.36.
                        bowstring.CenterBind.localPosition = new Vector3(Mathf.Lerp(bowstring.CenterBind.localPosition.x, -0.25f - force / 450, Time.deltaTime * 2), 0, 0);
                    }
                    L_Hand.eulerAngles = new Vector3(0, 0, Mathf.Lerp(L_Hand.eulerAngles.z, l_hand_angle, Time.deltaTime * 2));
                    R_Hand.eulerAngles = new Vector3(0, 0, Mathf.Lerp(R_Hand.eulerAngles.z, r_hand_angle, Time.deltaTime * 2));
                }
            }
        }

        /// <summary>
        /// Returns early while reloading, while the level is inactive, or once this stickman is
        /// dead. Otherwise it relies on shotObj and shotBody from the Reload call made in Aiming.
        /// </summary>
        public void Fire() {
            if (!active || !LevelManager.Instance.active || transform.root.GetComponent<StickMan>().dead) {
                return;
            }

            if (mode == ShootMode.bow) {
                // Snaps the string back to rest and plays a random clip. shotSounds must be
                // non-empty whenever an AudioSource is present.
                bowstring.CenterBind.localPosition = new Vector3(-0.25f, 0, 0);
                if (source != null) {
                    var i = Random.Range(0, shotSounds.Length);
                    source.PlayOneShot(shotSounds[i]);
                }
            } else {
                // Negating the force makes AddForce push the grenade opposite to its spawn's right
                // axis.
                force = -force;
            }
            
            // Clearing reloaded restarts the countdown in Update, and clearing aiming lets the
            // next cycle call Aiming again.
            reloaded = false;
            aiming = false;
            // Unparenting before switching to Dynamic stops the projectile from following the hand
            // once physics takes over.
            shotObj.transform.parent = null;
            shotBody.bodyType = RigidbodyType2D.Dynamic;
            shotBody.AddForce(shotObj.transform.right * force * shotBody.gravityScale);
            prevShotTime = 0;
        }

        /// <summary>
        /// Spawns the projectile for the current mode at its spawn point and parents it there, so
        /// it moves with the hand while aiming. It also marks the owner tag as Enemy and puts the
        /// projectile on layer 12.
        /// </summary>
        private void Reload() {
            if (mode == ShootMode.bow) {
                shotObj = Instantiate(arrowPrefab, arrowSpawn.position, arrowSpawn.rotation);
                shotObj.transform.SetParent(arrowSpawn.transform);
                shotObj.GetComponent<Arrow>().rootTag = "Enemy";
            } else {
                shotObj = Instantiate(grenadePrefab, grenadeSpawn.position, grenadeSpawn.rotation);
                shotObj.transform.SetParent(grenadeSpawn.transform);
                shotObj.GetComponent<Grenade>().rootTag = "Enemy";
            }
            shotObj.layer = 12;

            // Disables collisions between the projectile and every collider on this stickman, so
            // it cannot hit its own body while held or at launch.
            trs = transform.root.GetComponentsInChildren<Transform>();
            foreach (Transform tr in trs) {
                Collider2D coll = tr.GetComponent<Collider2D>();
                if (coll != null)
                    Physics2D.IgnoreCollision(coll, shotObj.GetComponent<Collider2D>(), true);
            }

            // The projectile stays kinematic until Fire, so gravity and contacts do not move it
            // while it sits in the hand.
            shotBody = shotObj.GetComponent<Rigidbody2D>();
            shotBody.bodyType = RigidbodyType2D.Kinematic;
        }

        /// <summary>
        /// Runs once per shot cycle: it marks aiming, creates the projectile and picks the aim.
        /// </summary>
        private void Aiming() {

            aiming = true;


            Reload();
            
            Vector2 selfPos = transform.position;
            Vector2 playerPos = player_tform.position;

            // The angle range depends on height, using the integer Random.Range, which excludes
            // its upper bound. A player above gives 140-169, a player below gives 160-179, and the
            // same height gives 155-174.
            if (selfPos.y < playerPos.y) {
                angle = Random.Range(140, 170);
            } else if (selfPos.y > playerPos.y) {
                angle = Random.Range(160, 180);
            } else {
                angle = Random.Range(155, 175);
            }

            distance = Vector2.Distance(selfPos, playerPos);
            // pos_koef raises the force when the enemy stands lower than the player. Standing 10
            // units below gives 1.4 + 0.5 = 1.9; standing 10 units above gives 0.9.
            pos_koef = 1.4f - (selfPos.y - playerPos.y) * 0.05f;

            if (mode == ShootMode.bow) {
                // Example: distance 10 with pos_koef 1.4 gives a random force between 168 and 336,
                // which is then clamped to 100-500.
                force = Random.Range(distance * 12, distance * 24) * pos_koef;
                force = Mathf.Clamp(force, 100, 500);
                // The hand angles follow the aim. At angle 150, l_hand_angle is 90 - 30*1.333 ≈ 50
                // and r_hand_angle is 90 - 30*0.667 ≈ 70.
                l_hand_angle = 90 - (180 - angle) * 1.333f;
                r_hand_angle = 90 - (180 - angle) * 0.667f;
            } else {
                // Grenade example: distance 10 with pos_koef 1.4 gives 280-700, which is then
                // clamped to 300-1500.
                force = Random.Range(distance * 20, distance * 50) * pos_koef;
                force = Mathf.Clamp(force, 300, 1500);
                l_hand_angle = 90 - (180 - angle) * 0.333f;
                r_hand_angle = 90 - (180 - angle) * 0.667f;
            }

            // The delay before Fire is 2 seconds. In multiplayer it is instead a random quarter to
            // half of reloadingTime.
            var time = 2f;
            if (GameData.Instance.MultiplayerMode) {
                time = Random.Range(reloadingTime * 0.25f, reloadingTime * 0.5f);
            }

            // Fire is invoked by its name as a string, so renaming the method breaks shooting
            // without a compile error.
            Invoke("Fire", time);
        }

        public enum ShootMode { bow, grenade }
    }
}
