/*
 * Shows the background of the chosen style (0 classic, 1 white, 2 colour) and hides the others,
 * at Start and whenever SetBackground is called.
 */
using UnityEngine;

namespace Game
{
    public class BackgroundManager : MonoBehaviour
    {
        public GameObject[] backgrounds;

        private static BackgroundManager instance = null;

        public static BackgroundManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(BackgroundManager)) as BackgroundManager;
                }

                return instance;
            }

            private set { }
        }

        void Start()
        {
            SetBackground();
        }

        public void SetBackground()
        {
            for (int i = 0; i < backgrounds.Length; i++)
            {
                backgrounds[i].SetActive(i == GameData.Instance.backgroundStyle);
            }
        }
    }
}
