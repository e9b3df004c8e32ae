/*
 * Adds blood to a dead figure's parts when they strike a border. While the owning StickMan is
 * alive, collisions are ignored. After death, a hit on an object tagged Border above 2.5 units per
 * second spawns a random blood prefab at the contact, turned along the contact normal and
 * destroyed after two seconds. It also turns off this part's hinge joint.
 */
using UnityEngine;

namespace Game
{
    public class StickPart : MonoBehaviour
    {
        public GameObject[] bloodParticlesPrefabs;

        StickMan stickman;
        HingeJoint2D joint;

        void Start()
        {
            stickman = transform.root.GetComponent<StickMan>();
            joint = GetComponent<HingeJoint2D>();
        }

        void Update()
        {

        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (!stickman.dead)
                return;
            Vector2 pt = coll.contacts[0].point;
            if (coll.transform.CompareTag("Border") && coll.relativeVelocity.magnitude > 2.5f)
            {
                int r = Random.Range(0, bloodParticlesPrefabs.Length);
                GameObject blood = Instantiate(bloodParticlesPrefabs[r], (Vector3)pt + new Vector3(0, 0, -1), Quaternion.FromToRotation(Vector3.up, coll.contacts[0].normal));
                blood.transform.SetParent(transform);
                Destroy(blood, 2.0f);

                if (joint != null)
                {
                    joint.enabled = false;
                }
            }
        }
    }
}
