/*
 * Frees unused assets, then loads the scene whose name CanvasManager.SceneNames holds at
 * SceneIndex.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnloadUnusedAssets : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets ();
	    SceneManager.LoadScene(CanvasManager.SceneNames[CanvasManager.SceneIndex]);
	}
}
