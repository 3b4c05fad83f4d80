/*
 * Sends any scene opened before app initialization to the Initialize scene and keeps the scene's
 * name in returnScene.
 */
using UnityEngine;

public class SceneInitializer : MonoBehaviour {
	public static string returnScene = null;
	
	void Awake () {
		// When the app is already initialized, this clears returnScene and removes the object
		// instead of redirecting.
		if(AppInitialize.isInitialize) {
			returnScene = null;
			Destroy(gameObject);
			return;
		}
	}
		
	void Start () {
		returnScene = Application.loadedLevelName;
		Application.LoadLevel("Initialize");
	}
}
