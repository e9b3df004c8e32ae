using System.Collections;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class Counter : MonoBehaviour
    {
        public int countFrom = 3;

        private Text countText;

        void OnEnable()
        {
            countText = GetComponent<Text>();
            StartCoroutine(Count());
        }

        // Holds play while it counts countFrom ... 1, a second each, then lets play go on, shows the
        // score panel in two-player mode and hides itself.
        IEnumerator Count()
        {
            LevelManager.Instance.active = false;

            for (int i = countFrom; i > 0; i--)
            {
                countText.text = i.ToString();
                yield return new WaitForSeconds(1f);
            }

            LevelManager.Instance.active = true;

            if (GameData.Instance.MultiplayerMode && LevelManager.Instance.scorePanel)
            {
                LevelManager.Instance.scorePanel.gameObject.SetActive(true);
            }

            gameObject.SetActive(false);
        }
    }
}
