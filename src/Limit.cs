using UnityEngine;

public class Limit : MonoBehaviour {
	public Referee referee;
	public Transform limited;

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerExit(Collider collider){
		// The body is matched by name. It is sent back at half speed when it leaves the trigger.
		if (collider.name == limited.name) {
			Rigidbody rigidbody = collider.GetComponent<Rigidbody> ();
			rigidbody.velocity = -0.5f * rigidbody.velocity;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
