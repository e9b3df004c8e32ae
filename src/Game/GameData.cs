/*
 * Keeps the persistent settings and record in a singleton that survives scene loads. Awake loads
 * them from PlayerPrefs, or resets the record and saves when no save exists. Saving turns the
 * instance into JSON, encrypts it with Crypto and stores it under the GameData key. A separate
 * Saved key is what LoadGame checks first.
 */
using UnityEngine;
using Assets.Scripts.Common;

namespace Game {

    [System.Serializable]
    public class GameData : MonoBehaviour {

        public int backgroundStyle;
        public int record;
        public bool GrenadeMode;
        public bool MultiplayerMode;
        public bool AdsRemoved;
        public bool AdsOnScreen;
        public bool Music = true;
        public bool Sound = true;

        private static GameData instance = null;
        /// <summary>
        /// Returns the existing GameData in the scene, or adds one to a new GameObject when none is
        /// found.
        /// </summary>
        public static GameData Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType(typeof(GameData)) as GameData;
                }

                if (instance == null) {
                    var newInstance = new GameObject("GameData");
                    instance = newInstance.AddComponent(typeof(GameData)) as GameData;
                }

                return instance;
            }
            private set {

            }
        }

        void Awake() {
            DontDestroyOnLoad(this);
            // A duplicate destroys its GameObject but still runs the load below, which writes into
            // Instance rather than into the duplicate.
            if (FindObjectsOfType(GetType()).Length > 1) {
                Destroy(gameObject);
            }

            if (!LoadGame()) {
                StartNewGame();
            }
        }

        public void StartNewGame() {
            record = 0;
            SaveGame();
        }

        public bool LoadGame() {
            if (!PlayerPrefs.HasKey("Saved")) {
                return false;
            } else {
                var sgd = PlayerPrefs.GetString("GameData");
                var json = Crypto.Decrypt(sgd, "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", "SHA1", 2, "IV_PLACEHOLDER16", 256);

                // FromJsonOverwrite fills the fields of the existing Instance instead of creating
                // a new object, so references to it stay valid.
                JsonUtility.FromJsonOverwrite(json, Instance);
                return true;
            }
        }

        public void SaveGame() {
            string json = JsonUtility.ToJson(Instance);
            var encoded = Crypto.Encrypt(json, "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", "SHA1", 2, "IV_PLACEHOLDER16", 256);
            PlayerPrefs.SetString("GameData", encoded);
            PlayerPrefs.SetString("Saved", "True");
            PlayerPrefs.Save();
        }
    }
}
