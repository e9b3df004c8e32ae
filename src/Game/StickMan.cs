/*
 * Holds a stick figure's health and turns it into a ragdoll when it dies. Start fills HP, puts a
 * health bar on the UI canvas and a platform below the figure, and freezes every body part as
 * kinematic. GetDamage and Cure keep curHP between 0 and maxHP and send it to the bar. At 0,
 * onDeath lets the parts fall, disables the controller, updates two-player scores and asks
 * LevelManager to check for a loss or a new wave, then removes the figure, platform and bar after
 * a delay.
 */
using UnityEngine;
using GUI;

namespace Game
{
    public class StickMan : MonoBehaviour
    {
        public int maxHP;
        public GameObject HPBarPrefab;
        public GameObject platformPrefab;
        public GameObject cureEffectPrefab;
        public AudioClip[] deathSounds;
        public AudioClip cureSound;

        internal int curHP;
        internal bool dead;
        Rigidbody2D[] parts;
        Vector3 barPoint;
        Vector3 screenPoint;

        Camera cam;

        private GameObject healthBar;
        private GameObject platform;
        private Canvas canvas;
        private AudioSource source;

        void Start()
        {
            // A GameObject named "Camera" must exist; its screen projection places the bar.
            cam = GameObject.Find("Camera").GetComponent<Camera>();
            canvas = FindObjectOfType<Canvas>();
            source = GetComponent<AudioSource>();
            if (source != null) source.mute = !GameData.Instance.Sound;

            curHP = maxHP;

            // The bar and platform sit 3 units below the figure in grenade mode and 2.65 units
            // below otherwise.
            float offsetY = (GameData.Instance.GrenadeMode) ? -3.0f : -2.65f;

            barPoint = transform.position + new Vector3(0, offsetY, 0);
            // The screen position is computed only once, so the bar stays where it was placed.
            screenPoint = cam.WorldToScreenPoint(barPoint);

            if (HPBarPrefab != null)
            {
                healthBar = Instantiate(HPBarPrefab, screenPoint, HPBarPrefab.transform.rotation);
                healthBar.transform.SetParent(canvas.transform);
                // Making the bar the first child draws it behind the canvas's other UI.
                healthBar.transform.SetAsFirstSibling();
                healthBar.GetComponent<HPBar>().MaxHP = maxHP;
                healthBar.GetComponent<HPBar>().hpvalue = maxHP;
            }

            if (platformPrefab != null)
            {
                platform = Instantiate(platformPrefab, barPoint, platformPrefab.transform.rotation);
            }

            // Kinematic parts with zero velocity hold the figure in its pose until onDeath sets
            // them dynamic.
            parts = GetComponentsInChildren<Rigidbody2D>();
            foreach (Rigidbody2D part in parts)
            {
                part.bodyType = RigidbodyType2D.Kinematic;
                part.velocity = Vector2.zero;
            }

            if (GameData.Instance.MultiplayerMode)
            {
                LevelManager.Instance.scorePanel.RefreshPanel();
            }
        }

        public void GetDamage(int damage)
        {
            // Example: curHP 3 and damage 5 gives -2, which is clamped to 0, and onDeath runs
            // before the bar is updated.
            curHP -= damage;
            if (curHP <= 0)
            {
                curHP = 0;
                onDeath();
            }

            if (healthBar != null)
            {
                healthBar.GetComponent<HPBar>().hpvalue = curHP;
            }

            if (GameData.Instance.MultiplayerMode)
            {
                LevelManager.Instance.scorePanel.RefreshPanel();
            }
        }

        public void Cure()
        {
            if (!dead)
            {
                if (source != null)
                {
                    source.PlayOneShot(cureSound);
                }

                // A cure heals one point, capped at maxHP; the effect object is destroyed after
                // two seconds.
                curHP++;
                if (curHP > maxHP) curHP = maxHP;

                GameObject cureEffect = Instantiate(cureEffectPrefab, transform.position, Quaternion.identity);
                Destroy(cureEffect, 2.0f);
                healthBar.GetComponent<HPBar>().hpvalue = curHP;

                if (GameData.Instance.MultiplayerMode)
                {
                    LevelManager.Instance.scorePanel.RefreshPanel();
                }
            }
        }

        void onDeath()
        {
            if (source != null)
            {
                int r = Random.Range(0, deathSounds.Length);
                source.PlayOneShot(deathSounds[r]);
            }

            parts = GetComponentsInChildren<Rigidbody2D>();
            foreach (Rigidbody2D bodypart in parts)
            {
                // Bodies tagged Arrow keep their body type; every other part becomes dynamic and
                // falls as a ragdoll.
                if (bodypart.transform.tag != "Arrow")
                    bodypart.bodyType = RigidbodyType2D.Dynamic;
            }

            // PlayerController and StickPart read dead to stop aiming and to start blood effects.
            dead = true;
            // A Player death gives the opponent a point in two-player mode and asks for a loss
            // check; an Enemy death gives the player a point and asks whether the next wave should
            // spawn.
            if (transform.CompareTag("Player"))
            {
                if (GetComponentInChildren<PlayerController>() != null)
                {
                    GetComponentInChildren<PlayerController>().active = false;
                }
                if (GameData.Instance.MultiplayerMode)
                {
                    LevelManager.Instance.enemyScore++;
                    LevelManager.Instance.scorePanel.RefreshPanel();
                }

                // The scene is searched first, so LevelManager.Instance is used only when a
                // LevelManager exists.
                if (FindObjectOfType(typeof(LevelManager)) != null)
                {
                    LevelManager.Instance.CheckForLose();
                }
            }

            if (transform.CompareTag("Enemy"))
            {
                if (GetComponentInChildren<EnemyController>() != null)
                {
                    GetComponentInChildren<EnemyController>().active = false;
                }
                if (GameData.Instance.MultiplayerMode)
                {
                    LevelManager.Instance.playerScore++;
                    LevelManager.Instance.scorePanel.RefreshPanel();
                }

                if (FindObjectOfType(typeof(LevelManager)) != null)
                {
                    LevelManager.Instance.CheckForSpawn();
                }
            }

            if (FindObjectOfType(typeof(LevelManager)) != null)
            {
                // The body stays 3.5 seconds in two-player mode and 5 seconds otherwise before the
                // figure, platform and bar are destroyed.
                float wait = (GameData.Instance.MultiplayerMode) ? 3.5f : 5.0f;
                Destroy(gameObject, wait);
                Destroy(platform, wait);
                Destroy(healthBar, wait);
            }
        }
    }
}
