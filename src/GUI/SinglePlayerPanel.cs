/*
 * Starts single-player games: each mode button sets the grenade and multiplayer flags in GameData
 * before loading that mode's scene, so the loaded scene can read them. Back closes the parent
 * panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class SinglePlayerPanel : MonoBehaviour
    {
        public void BowModeClick()
        {
            Game.GameData.Instance.GrenadeMode = false;
            Game.GameData.Instance.MultiplayerMode = false;
            SceneManager.LoadScene("BowMode");
        }

        public void GrenadesModeClick()
        {
            Game.GameData.Instance.GrenadeMode = true;
            Game.GameData.Instance.MultiplayerMode = false;
            SceneManager.LoadScene("GrenadesMode");
        }

        public void BackClick()
        {
            GetComponentInParent<UIPanel>().Close();
        }
    }

}
