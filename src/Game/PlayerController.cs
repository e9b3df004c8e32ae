/*
 * Turns the on-screen joystick into aiming and shooting with a bow or a grenade. Awake finds the
 * spawn points and the bow by name and sets the mode from the saved grenade setting. Each Update
 * runs the reload timer, then reads the horizontal axis as pull strength and the vertical axis as
 * aim angle, and poses the string, projectile and hands to match. Reload must first place a
 * kinematic projectile at the spawn point; Fire then detaches it, makes it dynamic and pushes it,
 * and the timer starts again.
 */
using UnityEngine;

namespace Game
{
    public class PlayerController : MonoBehaviour
    {
        public enum ShootMode
        {
            bow,
            grenade
        };

        public GameObject arrowPrefab;
        public GameObject grenadePrefab;
        public Transform L_Hand;
        public Transform R_Hand;
        public float reloadingTime;
        public AudioClip[] shotSounds;

        private Bowstring bowstring;
        private Transform arrowSpawn;
        private Transform grenadeSpawn;
        private UnityStandardAssets.CrossPlatformInput.Joystick joystick;
        private ShootMode Mode;
        private Rigidbody2D shotBody;
        private float hAxis;
        private float vAxis;
        private float angle;
        private float force;
        private float prevShotTime;
        private Transform tform;
        private Transform l_hand_tform;
        private Transform bow_tform;
        private GameObject shotObj;
        private bool reloaded;
        private AudioSource source;
        private Transform[] trs;

        /// <summary>
        /// Update sets this false while reloading and StickMan clears it on death; input is read
        /// only while it is true.
        /// </summary>
        public bool active = true;

        /// <summary>
        /// Setting the mode also shows the bow only in bow mode, so bow_tform must already be
        /// found, which is why Awake searches before assigning mode.
        /// </summary>
        public ShootMode mode
        {
            get { return Mode; }

            set
            {
                Mode = value;

                if (Mode == ShootMode.bow)
                {
                    bow_tform.gameObject.SetActive(true);
                }
                else
                {
                    bow_tform.gameObject.SetActive(false);
                }
            }
        }

        void Awake()
        {
            // Every transform under the root is checked by name; if a name appears twice, the last
            // match wins.
            trs = transform.root.GetComponentsInChildren<Transform>();
            foreach (Transform tr in trs)
            {
                if (tr.name == "ArrowSpawn")
                {
                    arrowSpawn = tr;
                }

                if (tr.name == "GrenadeSpawn")
                {
                    grenadeSpawn = tr;
                }

                if (tr.name == "Bow")
                {
                    bow_tform = tr;
                }
            }

            tform = GetComponent<Transform>();
            bowstring = GetComponentInChildren<Bowstring>();
            joystick = FindObjectOfType<UnityStandardAssets.CrossPlatformInput.Joystick>();
            // L_Hand needs a child named "Hand"; moving its local position pulls the string or
            // holds the grenade.
            l_hand_tform = L_Hand.Find("Hand");
            mode = GameData.Instance.GrenadeMode ? ShootMode.grenade : ShootMode.bow;
            source = GetComponent<AudioSource>();
            if (source != null) source.mute = !GameData.Instance.Sound;
        }

        void Start()
        {
            // In two-player mode the score panel timer gets the reload length and starts at zero;
            // Update then feeds it prevShotTime.
            if (GameData.Instance.MultiplayerMode && LevelManager.Instance.scorePanel.playerTimer)
            {
                LevelManager.Instance.scorePanel.playerTimer.reloadTime = reloadingTime;
                LevelManager.Instance.scorePanel.playerTimer.curTime = 0;
            }
        }

        void Update()
        {
            if (!LevelManager.Instance.active || transform.root.GetComponent<StickMan>().dead)
            {
                return;
            }

            // reloaded starts false, so even the first shot waits a full reloadingTime;
            // prevShotTime counts up from 0 and is capped at reloadingTime, for example 0 to 1.5
            // over about 1.5 seconds.
            if (!reloaded)
            {
                active = false;
                prevShotTime += Time.deltaTime;
                if (prevShotTime >= reloadingTime)
                {
                    prevShotTime = reloadingTime;
                    active = true;
                    reloaded = true;
                }

                if (GameData.Instance.MultiplayerMode && LevelManager.Instance.scorePanel.playerTimer)
                {
                    LevelManager.Instance.scorePanel.playerTimer.curTime = prevShotTime;
                }
            }

            if (active)
            {
                if (joystick)
                {
                    // The test uses hAxis from the previous frame, so the stick must already be
                    // pulled left of -0.05; otherwise the fire request stays set for a later
                    // frame. With no projectile loaded the request fires nothing.
                    if (joystick.fire && hAxis < -0.05f)
                    {
                        if (shotObj) Fire();
                        joystick.fire = false;
                    }

                    // A projectile is made only once the timer has finished and the mode's spawn
                    // point is empty, so two projectiles are never loaded at once.
                    if (joystick.reload && reloaded && (mode == ShootMode.bow ? arrowSpawn : grenadeSpawn).childCount == 0)
                    {
                        Reload();
                        joystick.reload = false;
                    }
                }

                hAxis = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
                vAxis = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");

                // Only a leftward pull changes force and pose; at centre or to the right the last
                // values stay.
                if (hAxis < 0)
                {
                    hAxis = Mathf.Clamp(hAxis, -1, -0.05f);
                    if (mode == ShootMode.bow)
                    {
                        // Example: hAxis -0.5 gives force 225 here and 500 for a grenade; a pull
                        // of -0.05 gives 22.5 and 50, which are raised to the floors of 25 and
                        // 100.
                        force = Mathf.Clamp(-hAxis * 450, 25, 450);
                        // The string centre sits 0.25 behind the pull and the arrow 0.25 ahead, so
                        // hAxis -1 puts them at local x -1.25 and -0.75.
                        bowstring.CenterBind.localPosition = new Vector3(hAxis - 0.25f, 0, 0);
                        if (shotObj)
                        {
                            shotObj.transform.localPosition = new Vector3(hAxis + 0.25f, 0, 0);
                        }

                        // The hand follows the pull: hAxis -1 puts it at 0 with the bow, or at
                        // -0.5 in the grenade branch.
                        l_hand_tform.localPosition = new Vector3(0, hAxis * 0.4f + 0.40f, 0);
                    }
                    else
                    {
                        force = Mathf.Clamp(-hAxis * 1000, 100, 1000);
                        l_hand_tform.localPosition = new Vector3(0, hAxis * 0.4f - 0.1f, 0);
                    }
                }

                if (vAxis != 0)
                {
                    // Full vertical deflection maps to 60 degrees with the sign flipped, so vAxis
                    // 0.5 gives -30. When vAxis is exactly 0, the last angle stays.
                    angle = -vAxis * 60;
                    angle = Mathf.Clamp(angle, -60f, 60f);
                    if (mode == ShootMode.bow)
                    {
                        tform.eulerAngles = new Vector3(0, 0, angle);
                        // Each hand turns by a fraction of the aim angle from a base of -90; at
                        // angle 30 the left hand is near -70 and the right hand -50 with the bow,
                        // or -80 with a grenade.
                        L_Hand.eulerAngles = new Vector3(0, 0, -90 + angle * 0.667f);
                        R_Hand.eulerAngles = new Vector3(0, 0, -90 + angle * 1.333f);
                    }
                    else
                    {
                        tform.eulerAngles = new Vector3(0, 0, angle);
                        L_Hand.eulerAngles = new Vector3(0, 0, -90 + angle * 0.667f);

                        R_Hand.eulerAngles = new Vector3(0, 0, -90 + angle * 0.333f);
                    }
                }
            }
        }

        public void Fire()
        {
            if (mode == ShootMode.bow)
            {
                if (source != null)
                {
                    // Random.Range with ints excludes the upper bound, so any clip in shotSounds
                    // can be picked; the array must not be empty while an AudioSource exists.
                    int randomShotIndex = Random.Range(0, shotSounds.Length);
                    source.PlayOneShot(shotSounds[randomShotIndex]);
                }

                bowstring.CenterBind.localPosition = new Vector3(-0.25f, 0, 0);
            }

            // Detaching frees the projectile from the aiming hand. The push is scaled by
            // gravityScale, so force 450 with gravityScale 2 adds 900 along the projectile's
            // right.
            shotObj.transform.parent = null;
            shotBody.bodyType = RigidbodyType2D.Dynamic;
            shotBody.AddForce(shotObj.transform.right * force * shotBody.gravityScale);
            shotObj = null;
            l_hand_tform.localPosition = new Vector3(0, 0.3f, 0);
            LevelManager.Instance.shots++;
            // Resetting the timer and reloaded makes Update block input until the next reload
            // period ends.
            prevShotTime = 0;
            reloaded = false;
        }

        void Reload()
        {
            if (mode == ShootMode.bow)
            {
                // Parenting to the spawn point makes the projectile follow the aim until Fire;
                // rootTag marks it as the player's.
                shotObj = Instantiate(arrowPrefab, arrowSpawn.position, arrowSpawn.rotation);
                shotObj.transform.SetParent(arrowSpawn.transform);
                shotObj.GetComponent<Arrow>().rootTag = "Player";
            }
            else
            {
                shotObj = Instantiate(grenadePrefab, grenadeSpawn.position, grenadeSpawn.rotation);
                shotObj.transform.SetParent(grenadeSpawn.transform);
                shotObj.GetComponent<Grenade>().rootTag = "Player";
            }

            shotObj.layer = 10;

            // Collisions between the new projectile and every part of the shooter are turned off,
            // so it does not hit its own body.
            trs = transform.root.GetComponentsInChildren<Transform>();
            foreach (Transform tr in trs)
            {
                Collider2D coll = tr.GetComponent<Collider2D>();
                if (coll != null)
                    Physics2D.IgnoreCollision(coll, shotObj.GetComponent<Collider2D>());
            }

            shotBody = shotObj.GetComponent<Rigidbody2D>();
            // Kinematic keeps the held projectile from falling or being pushed; Fire switches it
            // to dynamic.
            shotBody.bodyType = RigidbodyType2D.Kinematic;
        }
    }
}
