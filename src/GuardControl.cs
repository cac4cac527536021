/*
 * Runs a chase: seven seconds after start it hands control to the player and switches on the
 * thief's AI movement. Touching an object named "thief" plays a capture scene from the first child
 * and reports the level complete seven seconds later.
 */
using UnityEngine;
using SWS;

public class GuardControl : MonoBehaviour {
    public GameObject victom;
    public GameObject thief;
	void Start () {
        Invoke("delay", 7);
    }

	void delay()
	{
		GameManager.obj.fadeIn (0.3f);
		GameManager.obj.controls (true, true);
		GameManager.obj.setDistanceRuntime (2);
		thief.GetComponent<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl>().enabled = true;
		thief.GetComponent<thiefController>().enabled = true;
		thief.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
	}
	void Update () {
    }

    void OnCollisionEnter(Collision col)
    {
     
		if (col.gameObject.name == "thief")
        {
			GameManager.obj.fadeIn (0.5f);
			transform.GetChild (0).gameObject.SetActive (true);
			thief. SetActive (false);
			GameManager.obj.mainCameraOnoff (false);

			transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Animator> ().Play ("1a");
			transform.GetChild(0).transform.GetChild(1).gameObject.GetComponent<Animator> ().Play ("1b");
			// The child is unparented before this object is deactivated on the next line;
			// otherwise it would go inactive with it and its two animations would stop.
			transform.GetChild (0).transform.parent = null;
			gameObject.SetActive (false);
			Invoke ("complete", 7f);
        }
    }
	void complete()
	{
		GameManager.obj.LevelComplete (true);
	}
}
