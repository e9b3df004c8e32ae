using System;
using GUI;
using UnityEngine;

namespace Game
{
    public class Arrow : MonoBehaviour
    {
        public GameObject[] bloodParticlesPrefabs;
        public GameObject hitTextPrefab;
        public AudioClip[] hitSounds;
        internal string rootTag;
        private Rigidbody2D body;
        private Rigidbody2D coll_rbody;
        private Transform coll_tform;
        private SpriteRenderer sprite;
        private Vector2 HitVelocity;
        private AudioSource source;

        void Start()
        {
            body = GetComponent<Rigidbody2D>();
            sprite = GetComponent<SpriteRenderer>();
            source = GetComponent<AudioSource>();
            if (source != null)
            {
                source.mute = !GameData.Instance.Sound;
            }
        }

        void FixedUpdate()
        {
            if (!body.isKinematic)
            {
                if (body.velocity.magnitude > 0)
                {
                    body.MoveRotation(Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg);
                }
            }
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            Vector2 hitPoint = coll.contacts[0].point; //Кладем в временнную переменную точку контакта

            float coll_rbody_mass = 1; //Масса рэбаддика объекта, но в основном это просто значение по умолчанию

            coll_tform = coll.transform; //Получаем Transform объекта в который мы попали для дальнейшего использования

            coll_rbody = coll_tform.GetComponent<Rigidbody2D>();

            if ((coll_tform.CompareTag("Player")) ||
                (coll_tform.CompareTag("Enemy") && coll_tform.tag != rootTag))
            //Проверяем являеться ли объект в который мы попали врагом, если да - выполняем следующий код.
            //Также проверяем если тэг родительского объекта объекта который выпустил стрелу отличен с объектом на который попала стрела, нужно для того чтоб не попадать во врагов/себя
            {
                if (source != null)
                {
                    int index = UnityEngine.Random.Range(0, hitSounds.Length);
                    source.PlayOneShot(hitSounds[index]);
                }
                if (!coll_tform.root.GetComponent<StickMan>().dead)
                {
                    if (coll_tform.CompareTag("Enemy"))
                    {
                        LevelManager.Instance.hits++;
                    }
                    if (coll_tform.name == "Head")
                        //Проверяем меняем для вычитания здоровья, при попадания в объект под именем Head объекту отнимается HP бОльше чем при попадании в другие части тела
                    {
                        coll_tform.root.GetComponent<StickMan>().GetDamage(3);
                        int rnd = UnityEngine.Random.Range(1, 100);
                        if (rnd > 50)
                        {
                            coll_tform.GetComponent<HingeJoint2D>().enabled = false;
                        }
                        if (hitTextPrefab)
                        {
                            ShowHitText(hitPoint, "Headshot");
                        }
                    }
                    else
                    {
                        coll_tform.root.GetComponent<StickMan>().GetDamage(1);
                    }
                }
                int i = UnityEngine.Random.Range(0, bloodParticlesPrefabs.Length);
                GameObject partickle = Instantiate(bloodParticlesPrefabs[i],
                    (Vector3)hitPoint + new Vector3(0, 0, -0.1f),
                    Quaternion.FromToRotation(Vector3.up, coll.contacts[0].normal));
                //Спанавим случайный объект кровавого партикла.
                partickle.transform.SetParent(coll_tform);
                Destroy(partickle, 2);
                GetComponent<Collider2D>().enabled = false;
                body.velocity = Vector2.zero;
                body.isKinematic = true;
                GetComponent<TrailRenderer>().enabled = false;
                sprite.sortingOrder = -1;
                transform.SetParent(coll_tform);
                if (coll_rbody != null) //Если родительский объект имеет компонент rigidbody - добавим ему силу
                {
                    coll_rbody_mass = coll.transform.GetComponent<Rigidbody2D>().mass;
                    HitVelocity =
                        (coll.transform.GetComponent<Rigidbody2D>().position - hitPoint).normalized;
                    coll_rbody.AddForceAtPosition(HitVelocity * coll_rbody_mass, hitPoint,
                        ForceMode2D.Impulse); //Длягания синтетических особей как мы знаем нужен импульс.
                }
            }
        }

        private void ShowHitText(Vector2 Pos, string Text)
        {
            GameObject hitText = Instantiate(hitTextPrefab);
            hitText.GetComponent<Popup>().collisionPoint = Pos;
            hitText.GetComponent<Popup>().popupString = Text;
        }
    }
}
