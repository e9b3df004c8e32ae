/*
 * Keeps one persistent AudioSource for UI click sounds that follows the saved sound setting.
 * Instance returns the SoundManager in the scene, or creates one with its AudioSource. Awake keeps
 * the object across scene loads and destroys its GameObject when another copy exists.
 */
using UnityEngine;

namespace Game
{
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance = null;

        public static SoundManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                }

                if (instance == null)
                {
                    var obj = new GameObject("SoundManager", typeof(AudioSource));
                    instance = obj.AddComponent(typeof(SoundManager)) as SoundManager;
                    Debug.Log("Could not locate an SoundManager object. SoundManager was generated automatically.");
                }

                return instance;
            }

            private set { }
        }

        public AudioClip clickSound;

        private AudioSource source;

        void Awake()
        {
            DontDestroyOnLoad(this);

            if (FindObjectsOfType(GetType()).Length > 1)
            {
                Destroy(gameObject);
            }

            source = GetComponent<AudioSource>();
            // Mute is set only here, so PlayClick checks GameData.Instance.Sound again to follow
            // later changes.
            source.mute = !GameData.Instance.Sound;
        }

        public void PlayClick()
        {
            if (GameData.Instance.Sound)
            {
                source.PlayOneShot(clickSound);
            }
        }
    }
}
