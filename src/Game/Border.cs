using UnityEngine;

namespace Game
{
    public class Border : MonoBehaviour
    {

        void Start()
        {

        }

        void Update()
        {

        }

        void OnCollisionEnter2D(Collision2D coll)
        {

            if (coll.transform.CompareTag("Arrow")) //Если предмет который в нас попал - стрела
            {
                coll.transform.GetComponent<Collider2D>().enabled = false; //Отключаем коллайдер чтобы другие объекты не зделали коллизию о свою хитбоксу стрелы
                coll.transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero; //Зануляем все силы у стрелы.
                coll.transform.GetComponent<Rigidbody2D>().isKinematic = true; //Делаем её кинетически не активной для физики
                coll.transform.GetComponent<SpriteRenderer>().sortingOrder = -2; //Меняем слой на ниже арены
                coll.transform.SetParent(transform); //И уже делаем её наследником объекта, в который попала стрела
                Destroy(coll.gameObject, 3f);
            }
        }


   }
}
