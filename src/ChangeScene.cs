/*
 * Waits five seconds, then starts loading NewScene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class ChangeScene : MonoBehaviour {
	
	public string NewScene;
	
	private float Counter = 5.0f;
	
	// Use this for initialization
	void Start () { 
	}
	
	// Update is called once per frame
	void Update () {
		Counter -= Time.deltaTime;
		if(Counter <= 0.0f) {
			SceneManager.LoadSceneAsync(NewScene);
			
			// Pushing the counter far ahead keeps the load from being requested again on every
			// frame.
			Counter = 100000.0f;
		}
	}
}
