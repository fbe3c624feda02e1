/*
 * Waits one frame after the scene starts and then quits the application.
 */
using UnityEngine;
using System.Collections;

public class QuitingScene : MonoBehaviour {
	private void Start() {
		StartCoroutine(QuitingCoroutine());
	}

	private IEnumerator QuitingCoroutine() {
		yield return null;
		Application.Quit();
	}
}
