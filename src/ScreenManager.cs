/*
 * Moves between scenes. changeLevel sets the time scale back to 1, logs the screen name to
 * Global.analytics and loads the scene. The overload first lets each given async load activate and
 * waits for it in order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class ScreenManager : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		ScreenManager[] screenManagers = FindObjectsOfType<ScreenManager>();
		
		if (screenManagers.Length > 1)
		{
			// A ScreenManager carried over from an earlier scene would give two instances, so the
			// first one found is destroyed.
			Destroy (screenManagers[0].gameObject);
		}
		EventSystem ev = GetComponent<EventSystem>();
		ev.enabled = false;
		ev.enabled = true;
	}
	
    public void changeLevel(string name)
    {	
    	Time.timeScale = 1f;
    	
		// Reportamos al servicio de estadisticas
		Global.analytics.LogScreen (name);
		
        Application.LoadLevel(name);
    }
    
	public void changeLevel(string level, AsyncOperation[] asyncOps)
	{
		StartCoroutine (waitChangeLevel ( level, asyncOps ));
	}
	
	IEnumerator waitChangeLevel(string level, AsyncOperation[] asyncOps)
	{
		foreach (AsyncOperation asyncOp in asyncOps) {
			asyncOp.allowSceneActivation = true;
			// Each operation is allowed to activate and then awaited before the next one.
			yield return asyncOp;
		}
		
		changeLevel (level); 
	}
    
    public void loadWebpage(string webpage)
    {
        Application.OpenURL(webpage);
    }

		

	// Update is called once per frame
	void Update () {
	}
}
