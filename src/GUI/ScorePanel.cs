/*
 * Refreshes the score panel on demand. It looks up the scene's player and enemy controllers, reads
 * max and current HP from the StickMan on the root of each, and copies names and scores from
 * LevelManager into the text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace GUI
{
	public class ScorePanel : MonoBehaviour 
    {
        public Text playerNameText;
        public Text enemyNameText;
        public Text playerScoreText;
        public Text enemyScoreText;
        public Text turnText;
        public HPBar playerHPBar;
        public HPBar enemyHPBar;
        public ReloadingTimer playerTimer;
        public ReloadingTimer enemyTimer;

        internal PlayerController player;
        internal EnemyController enemy;

        StickMan playerStickman;
        StickMan enemyStickman;

	    public void RefreshPanel () 
        {
            //------------RefreshHpPanel---------------------------------
            player = FindObjectOfType<PlayerController>();
            // If no player controller is found, its HP bar keeps its previous values, and likewise
            // for the enemy below. Names and scores are written whether or not either fighter was
            // found.
            if (player != null)
            {
                playerStickman = player.transform.root.GetComponent<StickMan>();
                playerHPBar.MaxHP = playerStickman.maxHP; 
                playerHPBar.hpvalue = playerStickman.curHP;
            }

            enemy = FindObjectOfType<EnemyController>();
            if (enemy != null)
            {
                enemyStickman = enemy.transform.root.GetComponent<StickMan>();
                enemyHPBar.MaxHP = enemyStickman.maxHP;
                enemyHPBar.hpvalue = enemyStickman.curHP;
            }
            //------------RefreshScoresPanel---------------------------------
            playerNameText.text = LevelManager.Instance.playerName;
            enemyNameText.text = LevelManager.Instance.enemyName;
            playerScoreText.text = LevelManager.Instance.playerScore.ToString();
            enemyScoreText.text = LevelManager.Instance.enemyScore.ToString();
        }
	}
}
