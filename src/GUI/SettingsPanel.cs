/*
 * Keeps the music and sound tumblers in step with saved settings, where option 0 means on and
 * option 1 means off. The tumblers are synced after each scene load, and their state is written
 * back and saved when Back is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace GUI
{
    public class SettingsPanel : MonoBehaviour 
    {
        public Tumbler musicTumbler;
        public Tumbler soundTumbler;

        public Button backButton;

        void OnLevelWasLoaded()
        {
            musicTumbler.curOption = GameData.Instance.Music == false ? 1 : 0;
            soundTumbler.curOption = GameData.Instance.Sound == false ? 1 : 0;
        }

        public void OnBackClick()
        {

            GameData.Instance.Music = musicTumbler.curOption == 1 ? false : true;
            GameData.Instance.Sound = soundTumbler.curOption == 1 ? false : true;
            GameData.Instance.SaveGame();
            SoundManager.Instance.PlayClick();
            GetComponentInParent<UIPanel>().Close();
        }
    }
}
