/*
 * Moves the thief between random targets: each change call enables its AI movement, picks one of
 * the first fourteen target objects, activates only that one and sets it as the AI destination.
 * change runs at start, every twenty seconds, and whenever the thief enters a trigger tagged
 * "Reach".
 */
using System;
using UnityEngine;

public class thiefController : MonoBehaviour {
    public GameObject[] target;
    int targetIndex=0;
	void Start () {
        targetIndex = UnityEngine.Random.Range(0,15);
        change();
        InvokeRepeating("change",20,20);

    }

    void change()
    {
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl>().enabled = true;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        targetIndex = UnityEngine.Random.Range(0, 14);
        target[targetIndex].SetActive(true);
        for (int a = 0; a < target.Length; a++)
        {
            if (a == targetIndex)
            {
                target[a].SetActive(true);
            }
            else
            {
				target[a].SetActive(false);
            }

        }
        GetComponent<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl>().SetTarget(target[targetIndex].transform);
    }
	void Update () {
		
	}
	void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Reach")
        {
            change();
        }
    }
}
