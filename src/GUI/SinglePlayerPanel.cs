using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class SinglePlayerPanel : MonoBehaviour
    {
        public void BowModeClick()
        {
            Game.GameData.Instance.GrenadeMode = false;
            SceneManager.LoadScene("BowMode");
        }

        public void GrenadesModeClick()
        {
            Game.GameData.Instance.GrenadeMode = true;
            SceneManager.LoadScene("GrenadesMode");
        }

        public void BackClick()
        {
            GetComponentInParent<UIPanel>().Close();
        }
    }

}
