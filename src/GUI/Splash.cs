/*
 * Loads the main menu scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class Splash : MonoBehaviour
    {
        void Start()
        {
            SceneManager.LoadScene("MainMenu");
        }

        void Update()
        {
        }
    }
}
