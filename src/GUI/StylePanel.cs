/*
 * Lets the player pick one of three background styles and tints the chosen button's label as a
 * pointer. GameData.backgroundStyle indexes the buttons array, so the buttons must be ordered
 * classic, white, color.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;

namespace GUI
{
    public class StylePanel : MonoBehaviour 
    {
        public Button[] buttons;
        private GoogleAnalyticsV4 GA;

        void Start()
        {
            GA = FindObjectOfType<GoogleAnalyticsV4>();
            SetPointer();
        }

        void OnLevelWasLoaded()
        {
            SetPointer();
        }

        void SetPointer()
        {
            buttons[GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = new Color32(120, 150, 180, 255);
        }

        public void OnClassicThemeClick()
        {
            SoundManager.Instance.PlayClick();
            // Each theme click resets the old button's label to black before changing the index,
            // so only one label stays highlighted.
            buttons[GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = Color.black;
            GameData.Instance.backgroundStyle = 0;
            SetPointer();
        }

        public void OnWhiteThemeClick()
        {
            SoundManager.Instance.PlayClick();
            buttons[GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = Color.black;
            GameData.Instance.backgroundStyle = 1;
            SetPointer();
            // Picking the white style also logs an event to the analytics component found in
            // Start.
            GA.LogEvent("Style", "WhiteStyleSelected", "Игрок выбрал белый стиль", 0);
        }

        public void OnColorThemeClick()
        {
            buttons[GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = Color.black;
            GameData.Instance.backgroundStyle = 2;
            SetPointer();
        }

        public void OnBackClick()
        {
            // The chosen style is only written to storage here, on Back.
            GameData.Instance.SaveGame();
            SoundManager.Instance.PlayClick();
            GetComponentInParent<UIPanel>().Close();
        }
    }
}
