/*
 * Reloads the current scene by build index and clears the level's paused and completed flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GUI
{
	public class Restart : MonoBehaviour 
    {
        public void RestartLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            Game.LevelManager.Instance.paused = false;
            Game.LevelManager.Instance.completed = false;
            // Time scale is global and outlives a scene load, so it is put back to normal speed.
            Time.timeScale = 1.0f;
        }
	}
}
