/*
 * Keeps one music player alive across scenes, picking its clip from the scene's build index and
 * applying the saved music mute setting. Instance returns the MusicManager already in the scene,
 * or creates a GameObject carrying one with an AudioSource and two empty clip slots. Start marks
 * the object to survive scene loads and destroys its GameObject when another copy exists. After
 * each later scene load, OnLevelWasLoaded picks clip 0 for build indexes 0 and 1 and clip 1 for
 * all later scenes, then plays it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    public class MusicManager : MonoBehaviour
    {
        public AudioClip[] musicClip;

        private static MusicManager instance = null;
        private AudioSource source;
        private int curClip;
        private int level;

        public static MusicManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(MusicManager)) as MusicManager;
                }

                if (instance == null)
                {
                    var obj = new GameObject("MusicManager", typeof(AudioSource));
                    instance = obj.AddComponent(typeof(MusicManager)) as MusicManager;
                    instance.source = obj.GetComponent<AudioSource>();
                    instance.musicClip = new AudioClip[2];
                    Debug.Log("Could not locate an MusicManager object. MusicManager was generated automatically.");
                }

                return instance;
            }

            private set { }
        }

        void OnLevelWasLoaded()
        {
            source = GetComponent<AudioSource>();
            level = SceneManager.GetActiveScene().buildIndex;
            if (level < 2)
            {
                curClip = 0;
            }
            else
            {
                curClip = 1;
            }

            SetVolume();
            PlayAudio();
        }

        void Start()
        {
            DontDestroyOnLoad(this);

            if (FindObjectsOfType(GetType()).Length > 1)
            {
                Destroy(gameObject);
                return;
            }

            source = GetComponent<AudioSource>();
            SetVolume();
			PlayAudio();
        }

        public void PlayAudio()
        {
            // musicClip must hold at least two clips, because curClip is set to 0 or 1.
            source.clip = musicClip[curClip];
            source.Play();
        }

        public void SetVolume()
        {
            source.mute = !GameData.Instance.Music;
        }
    }
}
