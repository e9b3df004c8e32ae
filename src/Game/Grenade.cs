/*
 * Grenade projectile. While flying it turns to face its velocity. Hitting a Player, or an Enemy
 * whose tag differs from rootTag, explodes it at once; any other hit starts a one-second fuse.
 * Explode acts only once. It spawns the effect, damages living stickmen parts within 4 units or
 * blasts loose the parts of dead ones, then destroys the grenade. AddExplosionForce supplies a
 * push that falls off linearly with distance.
 */
using UnityEngine;

namespace Game {
    public class Grenade : MonoBehaviour {

        private Transform coll_tform;
        public GameObject bloodParticlesPrefab;
        public GameObject explosionPrefab;

        public float explosionPower = 10F;
        public float explosionRadius = 2F;
        /// <summary>
        /// Tag of the thrower. The blast skips bodies with this tag, and Enemy-tagged hits with
        /// this tag do not set off an impact explosion.
        /// </summary>
        internal string rootTag;
        internal bool activated;

        private float timeToExplode = 1;
        private Rigidbody2D body;
        private Rigidbody2D coll_rbody;
        private GameObject explosion;
        private Vector2 hitPoint;
        private bool exploded;

        void Start() {
            body = GetComponent<Rigidbody2D>();
        }

        void FixedUpdate() {
            // Only applies while physics moves the body. MoveRotation aligns the grenade with its
            // flight direction and is skipped at zero speed, where Atan2 gives no direction.
            if (!body.isKinematic) {
                if (body.velocity.magnitude > 0) {
                    body.MoveRotation(Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg);
                }
            }

            // The fuse counts down in fixed steps. Explode's own guard makes repeated calls after
            // it reaches zero do nothing.
            if (activated) {
                timeToExplode -= Time.fixedDeltaTime;
                if (timeToExplode <= 0) {
                    Explode(transform.position, explosionRadius);
                }
            }
        }

        void OnCollisionEnter2D(Collision2D coll) {
            hitPoint = coll.contacts[0].point;
            coll_tform = coll.transform;
            coll_rbody = coll_tform.GetComponent<Rigidbody2D>();

            if (coll_tform.CompareTag("Player") || (coll_tform.CompareTag("Enemy") && coll_tform.tag != rootTag)) {
                Explode(transform.position, explosionRadius);
                activated = false;
            } else {
                // Only the first non-target bounce starts the fuse; later bounces don't reset it.
                if (!activated) {
                    timeToExplode = 1;
                    activated = true;
                }
            }
        }

        void Explode(Vector3 center, float radius) {
            // The exploded flag stops a second detonation when the fuse and an impact both trigger
            // before Destroy takes effect.
            if (exploded) {
                return;
            }
            exploded = true;

            GameObject explosion = Instantiate(explosionPrefab, transform.position + new Vector3(0, 0, -0.1f), bloodParticlesPrefab.transform.rotation);
            Destroy(explosion, 1f);

            // Scans every Rigidbody2D in the scene. The fixed 4-unit reach is separate from
            // explosionRadius, which only scales the push in AddExplosionForce.
            var bodies = FindObjectsOfType(typeof(Rigidbody2D)) as Rigidbody2D[];


            foreach (Rigidbody2D b in bodies) {
                if (b == body) {
                    continue;
                }

                if (Vector2.Distance(b.transform.position, transform.position) < 4F && b.transform.tag != rootTag && b.transform.GetComponent<StickPart>() != null) {
                    GameObject blood = Instantiate(bloodParticlesPrefab, b.transform.position + new Vector3(0, 0, -0.1f), bloodParticlesPrefab.transform.rotation);
                    blood.transform.SetParent(b.transform);
                    Destroy(blood, 2f);

                    // A living stickman takes 3 damage for each affected part, so one blast can
                    // damage it several times; hits on Enemy parts also raise LevelManager.hits. A
                    // dead stickman's parts are made non-kinematic, freed from their hinge and
                    // pushed away.
                    if (!b.transform.root.GetComponent<StickMan>().dead) {
                        if (b.transform.CompareTag("Enemy")) {
                            LevelManager.Instance.hits++;
                        }
                        b.transform.root.GetComponent<StickMan>().GetDamage(3);
                    } else {
                        b.isKinematic = false;

                        if (b.transform.GetComponent<HingeJoint2D>() != null) {
                            b.transform.GetComponent<HingeJoint2D>().enabled = false;
                        }

                        AddExplosionForce(b, explosionPower, center, radius);
                    }
                }
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// The push scales linearly from full strength at the center to zero at expRadius. With
        /// radius 2, a body at distance 1 gets calc 0.5 and half of expForce; at distance 2 or more
        /// it gets nothing.
        /// </summary>
        public static void AddExplosionForce(Rigidbody2D body, float expForce, Vector3 expPosition, float expRadius) {
            var dir = (body.transform.position - expPosition);
            float calc = 1 - (dir.magnitude / expRadius);
            if (calc <= 0) {
                calc = 0;
            }

            body.AddForce((dir.normalized * expForce * calc));
        }
    }
}
