/*
 * When the level button calls LoadLevel, plays a click and loads the scene whose build index is
 * stored in sceneIndex.
 */
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GUI
{
    public class lvlButton : MonoBehaviour
    {
        public Image[] starImages;
        public Image lockedImage;
        internal int sceneIndex;

        public void LoadLevel()
        {
            SoundManager.Instance.PlayClick();
            SceneManager.LoadScene(sceneIndex);
        }
    }
}
