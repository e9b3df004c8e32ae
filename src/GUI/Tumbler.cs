/*
 * Cycles a settings switch through the labels named in localeStrings, wrapping at either end.
 * Music and sound switches also write the new state to GameData, treating option 1 as off and any
 * other as on. Saving is left to the settings panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace GUI
{
    public class Tumbler : MonoBehaviour
    {
        public Text text;
        public string[] localeStrings;
        public TumblerTypes tumblerType;

        private int CurOption;

        public enum TumblerTypes
        {
            musicTumbler = 0,
            soundTumbler = 1,
            joystickTumbler = 2
        }

        public int curOption
        {
            get
            {
                return CurOption;
            }
            set
            {
            // Out-of-range values are fixed by assigning the property again, which reruns this
            // setter: with two labels, -1 becomes 1 and 2 becomes 0.
            CurOption = value;
                if (curOption < 0)
                    curOption = localeStrings.Length - 1;

                if (curOption > localeStrings.Length - 1)
                    curOption = 0;

                // Each entry of localeStrings is passed to LocalizationManager.GetWord to get the
                // label shown.
                text.text = LocalizationManager.instance.GetWord(localeStrings[curOption]);
            }
        }

        public void Start()
        {
            text.text = LocalizationManager.instance.GetWord(localeStrings[curOption]);
        }

        public void OnLeftClick()
        {
            SoundManager.Instance.PlayClick();
            --curOption;

            if (tumblerType == TumblerTypes.musicTumbler)
            {
                GameData.Instance.Music = curOption == 1 ? false : true;
                // The music state is applied at once through MusicManager, not only stored.
                MusicManager.Instance.SetVolume();
                MusicManager.Instance.PlayAudio();
            }
            if (tumblerType == TumblerTypes.soundTumbler)
            {
                GameData.Instance.Sound = curOption == 1 ? false : true;
            }
        }

        public void OnRightClick()
        {
            SoundManager.Instance.PlayClick();
            ++curOption;

            if (tumblerType == TumblerTypes.musicTumbler)
            {
                GameData.Instance.Music = curOption == 1 ? false : true;
                MusicManager.Instance.SetVolume();
                MusicManager.Instance.PlayAudio();
            }
            if (tumblerType == TumblerTypes.soundTumbler)
            {
                GameData.Instance.Sound = curOption == 1 ? false : true;
            }
        }
    }
}
