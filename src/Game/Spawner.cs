/*
 * Spawns each wave's enemies, healing hearts and, in two-player mode, the two opposing figures. In
 * single-player, Start runs the first wave, and each SpawnEnemies call advances curWave and adds
 * one enemy every ten waves, up to three. Positions are random grid points at least 4.5 units from
 * every existing enemy, and higher-wave enemies can come from later prefabs. In two-player mode
 * one enemy appears at the spawner and a player at the mirrored x, and the score panel is
 * refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class Spawner : MonoBehaviour
    {
        public GameObject[] enemiesPrefabs;
        public GameObject heartPrefab;
        public GameObject playerPrefab;

        private GameObject enemyObj;
        private GameObject heartObj;
        private int qEnemies = 1;
        private EnemyController[] enemies;

        internal int curWave;
        public Text enemyNumText;

        private Vector2 spawnPoint;
        private Vector2 prevPoint;

        void Start()
        {
            if (!GameData.Instance.MultiplayerMode)
            {
                SpawnEnemies();
            }
        }

        public void SpawnEnemies()
        {
            if (!GameData.Instance.MultiplayerMode)
            {
                int maxEnemies = 3;
                // qEnemies uses curWave before the increment: waves 1 to 10 have one enemy, 11 to
                // 20 have two, and 21 on have three.
                qEnemies = curWave / 10 + 1; //увеличения параметра qEnemies
                if (qEnemies > maxEnemies) qEnemies = maxEnemies;
                curWave++;
                //Запуск события в Google на 10, 15, 20 и 30 волне.
                switch (curWave)
                {
                    case (10):
                        LevelManager.Instance.GA.LogScreen("Level10");
                        break;
                    case (15):
                        LevelManager.Instance.GA.LogScreen("Level15");
                        break;
                    case (20):
                        LevelManager.Instance.GA.LogScreen("Level20");
                        break;
                    case (30):
                        LevelManager.Instance.GA.LogScreen("Level30");
                        break;
                }

                // LevelManager is given the wave size before any enemy is created.
                LevelManager.Instance.enemiesAlive = qEnemies;
                // Enemies already in the scene count toward qEnemies, so only the shortfall is
                // spawned; random points are drawn until the count is reached.
                enemies = FindObjectsOfType<EnemyController>();
                while (enemies.Length < qEnemies)
                {
                    bool available = true;
                    spawnPoint = GenerateSpawnPos();
                    foreach (EnemyController ec in enemies)
                    {
                        // A point closer than 4.5 units to any enemy is rejected, and the loop
                        // draws another.
                        if (Vector2.Distance(ec.transform.position, spawnPoint) < 4.5f) available = false;
                    }

                    if (available)
                    {

                        int i = 0;
                        if (curWave > 10)
                        {
                            i = curWave - 10;
                        }
                        // Example: at wave 13, i is 3 and Random.Range(0, 3) picks prefab 0, 1 or
                        // 2; i is capped at the number of prefabs, so the last one can be picked.
                        if (i > enemiesPrefabs.Length) i = enemiesPrefabs.Length;
                        int r = Random.Range(0, i); //Определение типа врага
                        enemyObj = Instantiate(enemiesPrefabs[r], spawnPoint, Quaternion.identity);
                        if (GameData.Instance.GrenadeMode)
                        {
                            enemyObj.transform.localScale = new Vector3(1.15f, 1.15f, 1);
                        }
                    }
                    // The list is read again after each try, so a new enemy counts and also blocks
                    // nearby points.
                    enemies = FindObjectsOfType<EnemyController>();
                }

                if (enemyNumText != null)
                {
                    enemyNumText.text = (curWave).ToString();
                }
            }
            else
            {
                qEnemies = 1;
                LevelManager.Instance.enemiesAlive = qEnemies;
                enemyObj = Instantiate(enemiesPrefabs[0], transform.position, Quaternion.identity);
                LevelManager.Instance.scorePanel.RefreshPanel();
            }
        }

        public void SpawnHeart()
        {
            // Hearts use the same 4.5 unit spacing from enemies and retry until one is placed.
            enemies = FindObjectsOfType<EnemyController>();
            heartObj = null;
            while (heartObj == null)
            {
                bool available = true;
                spawnPoint = GenerateSpawnPos();
                foreach (EnemyController ec in enemies)
                {
                    if (Vector2.Distance(ec.transform.position, spawnPoint) < 4.5f) available = false;
                }

                if (available)
                {
                    heartObj = Instantiate(heartPrefab, spawnPoint, Quaternion.identity);
                }
            }
        }

        public void SpawnPlayer()
        {
            // The player appears at the spawner's mirrored x: a spawner at x 8 puts it at -8.
            Instantiate(playerPrefab, new Vector3(-transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);
            LevelManager.Instance.scorePanel.RefreshPanel();
        }

        private Vector2 GenerateSpawnPos()
        {
            Vector2 spawn;
            // With int arguments the upper bounds are excluded, so x is a whole number from 1 to
            // 13 and y from -7 to 4.
            spawn.x = Random.Range(1, 14);
            spawn.y = Random.Range(-7, 5);
            return (spawn);
        }
    }
}
