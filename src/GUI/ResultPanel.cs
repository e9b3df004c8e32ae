/*
 * Fills the pause or end-of-round panel each time it is enabled, reading accuracy, win state and
 * completion from LevelManager. Its buttons go to the next wave, the main menu or a scene reload.
 * Leaving the scene first shows an interstitial ad unless ads were removed.
 */
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GUI
{
    public class ResultPanel : MonoBehaviour
    {

        public Button menuButton;
        public Button resumeButton;
        public Button restartButton;

        public Text AccText;
        public Text ResultText;

        UIPanel parentPanel;

        void Start()
        {
            parentPanel = transform.parent.GetComponent<UIPanel>();
            menuButton.gameObject.SetActive(true);
        }

        void OnEnable()
        {
            if (AccText)
            {
                float result;

                // The float cast avoids integer division: 3 hits of 4 shots gives 75, shown as
                // "75%"; with no shots it shows 0%.
                if (LevelManager.Instance.shots > 0)
                    result = (float) LevelManager.Instance.hits/LevelManager.Instance.shots*100;
                else
                    result = 0;

                AccText.text = result.ToString("0") + "%";
            }

            if (ResultText)
            {
                ResultText.text = LevelManager.Instance.isWin
                    ? LocalizationManager.instance.GetWord("Win")
                    : LocalizationManager.instance.GetWord("Fail");
                // The win/fail line is only shown once the level is completed, not while merely
                // paused.
                ResultText.gameObject.SetActive(LevelManager.Instance.completed);
            }

            // A finished level offers resume after a win and restart after a loss; an unfinished,
            // paused one offers only resume.
            if (LevelManager.Instance.completed)
            {

                resumeButton.gameObject.SetActive(LevelManager.Instance.isWin);

                restartButton.gameObject.SetActive(!LevelManager.Instance.isWin);
            }
            else
            {
                resumeButton.gameObject.SetActive(true);

                restartButton.gameObject.SetActive(false);
            }

            // Moves the panel to the end of its parent's children so it draws over its siblings.
            transform.SetAsLastSibling();
        }

        public void onNextClick()
        {
            SoundManager.Instance.PlayClick();

            // A wave is started only when LevelManager flags a next one; the panel closes either
            // way.
            if (LevelManager.Instance.nextWave)
            {
                LevelManager.Instance.StartNextWave();
            }

            parentPanel.Close();
        }

        public void onLevelsClick()
        {
            SoundManager.Instance.PlayClick();
            if (!GameData.Instance.AdsRemoved)
            {
                Ads.Instance.ShowInterstitial();
            }
            SceneManager.LoadScene("MainMenu");
        }

        public void onMenuClick()
        {
            SoundManager.Instance.PlayClick();
            if (!GameData.Instance.AdsRemoved)
            {
                Ads.Instance.ShowInterstitial();
            }
            SceneManager.LoadScene("MainMenu");
        }

        public void onRestartClick()
        {
            SoundManager.Instance.PlayClick();
            if (!GameData.Instance.AdsRemoved)
            {
                Ads.Instance.ShowInterstitial();
            }
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
