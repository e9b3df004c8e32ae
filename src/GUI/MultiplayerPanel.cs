/*
 * Starts a two-player game in bow or grenade mode by setting the GameData flags before loading the
 * matching scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class MultiplayerPanel : MonoBehaviour
    {
        public void BowModeClick()
        {
            Game.GameData.Instance.GrenadeMode = false;
            Game.GameData.Instance.MultiplayerMode = true;
            SceneManager.LoadScene("MultiplayerBowMode");
        }

        public void GrenadesModeClick()
        {
            Game.GameData.Instance.GrenadeMode = true;
            Game.GameData.Instance.MultiplayerMode = true;
            SceneManager.LoadScene("MultiplayerGrenadesMode");
        }

        public void BackClick()
        {
            // GetComponentInParent also checks this object, so it closes the UIPanel that sits
            // beside this script.
            GetComponentInParent<UIPanel>().Close();
        }
    }

}
