/*
 * Pickup that heals the player. When an Arrow-tagged collider on layer 10 enters its trigger, it
 * spawns hit particles and, if the player's StickMan was found at Start, calls Cure and removes
 * itself.
 */
using UnityEngine;

namespace Game {
    public class Heart : MonoBehaviour {

        public GameObject hitParticlesPrefab;
        private StickMan playerStickman;

        void Start() {
            if (FindObjectOfType<PlayerController>() != null) {
                playerStickman = FindObjectOfType<PlayerController>().transform.root.GetComponent<StickMan>();
            } 
        }

        void OnTriggerEnter2D(Collider2D coll) {
            if (!coll.transform.CompareTag("Arrow")) {
                return;
            }

            if (coll.gameObject.layer == 10) {
                var particles = Instantiate(hitParticlesPrefab, transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
                Destroy(particles, 2f);

                // If no player stickman was found at Start, the particles still play but the heart
                // stays in place.
                if (playerStickman != null) {
                    playerStickman.Cure();
                    Destroy(gameObject);
                }
            }
        }
    }
}
