/*
 * Builds the court for the selected level and hands it to GameGUI. Awake applies the level's
 * physic material to the "campo" collider, instantiates the level props under this object, records
 * their starting transforms and applies the skin. Start then publishes the object in goinstance
 * and deactivates it until GameGUI.initAll turns it back on.
 */
using UnityEngine;

public class Escenario : MonoBehaviour {
	public Level level;

	private GameObject props;
	private Vector3[] initialPositions;
	private Quaternion[] initialRotations;	

	public static GameObject goinstance;

	// Use this for initialization
	void Start () {
		goinstance = gameObject;
		goinstance.SetActive (false);
	}

	void Awake(){
		level = Global.levels[Global.level-1];

		transform.FindChild("campo").GetComponent<Collider>().material = level.loadMaterial();
		props = (GameObject)Instantiate(level.loadProps());
		props.transform.parent = transform;

		initialPositions = new Vector3[props.transform.childCount];
		initialRotations = new Quaternion[props.transform.childCount];

		for(int i=0; i<props.transform.childCount; i++){
			Transform child = props.transform.GetChild(i);
			initialPositions[i]=child.position;
			initialRotations[i]=child.rotation;
		}
		setLevelSkin();
	}

	/// <summary>
	/// Props are restored by child index, so their count and order must stay as recorded in Awake.
	/// </summary>
	public void resetProps(){
		for(int i=0; i<props.transform.childCount; i++){
			Transform child = props.transform.GetChild(i);
			child.position = initialPositions[i];
			child.rotation = initialRotations[i];
		}
	}
	
	private void setLevelSkin(){
		Texture skin = level.loadSkin();

		foreach(Transform t in transform){
			Renderer r = t.GetComponent<Renderer>();
			if(r != null && t.name != "Net" && t.name != "Tennis_Speedtracker"){
				// Only direct children are skinned. sharedMaterial changes every renderer that
				// uses the same material.
				r.sharedMaterial.mainTexture = skin;
			}
		}
	}
}
