/*
 * Menu decoration arrow. After each scene load it restores normal time, waits startWait seconds
 * and launches itself along its right axis with a random force of 480-539. Any collision then
 * slows the whole game's time scale to 0.035.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class MenuArrow : MonoBehaviour {

	public float startWait;
	private Rigidbody2D body;

	void OnEnable() {
		SceneManager.sceneLoaded += SceneLoaded;
	}

	void OnDisable() {
		SceneManager.sceneLoaded -= SceneLoaded;
	}

	void OnCollisionEnter2D(Collision2D coll) {
		Time.timeScale = 0.035f;
	}

	void SceneLoaded(Scene scene, LoadSceneMode mode) {
		// WaitForSeconds runs on scaled time, so the time scale must go back to 1 before the wait
		// begins, or a slowdown left from the previous collision would stretch the delay.
		Time.timeScale = 1;
		body = GetComponent<Rigidbody2D>();
		StartCoroutine("Wait");
	}

	IEnumerator Wait() {
		yield return new WaitForSeconds(startWait);
		var force = Random.Range(480, 540);
		body.AddForce(transform.right * force * body.gravityScale);
	}
}
