/*
 * Walks the worker through three items in turn. Touching a "Right" or "Left" trigger locks the
 * worker beside the current item under that item's camera. A GameManager.isPicked signal then
 * plays the pick animation and hands control back. Coming within 1.86 units of the demo target
 * while GameManager.isDemoPick is set places the item on the rack. thingNumber indexes every array
 * and rises by one per placed item; actionState 1 means input is accepted and 2 means an Invoke
 * callback is pending.
 */
using UnityEngine;

public class WorkerPickup : MonoBehaviour
{
    public GameObject[] thingsOnFloor;
    public GameObject[] thingsOnRightHand;
    public GameObject[] thingsOnReck;
    public GameObject[] thingsForDemo;
    public GameObject[] places;
    public GameObject[] cameras;
    public GameObject msg;

    /// <summary>
    /// actionState starts at 1 so the first pick can be accepted; each step that starts an
    /// animation sets it to 2, and the delayed callback sets it back.
    /// </summary>
    int thingNumber; int actionState = 1;
    bool right;
    bool left;
    bool demo;
    /// <summary>
    /// distance keeps its last measured value while demo is false; it starts at 0.
    /// </summary>
    float distance;

    Vector3 temp;
    /// <summary>
    /// Only the first marker and floor item are shown; controlBack2 shows each later one after the
    /// previous item is placed.
    /// </summary>
    void Start () {
        thingNumber = 0; right = false; left = false; demo = false;
        places[thingNumber].SetActive(true);
        thingsOnFloor[thingNumber].SetActive(true);
    }

    void Update () {
        // Only OnTriggerEnter sets right or left, so a pick counts only after the worker is locked
        // at a side trigger; setting actionState to 2 stops this branch from repeating during the
        // 2-second wait.
        if (GameManager.isPicked && actionState == 1 && right) {
            GameManager.obj.cameraSetSelectionObj(GameManager.obj.mainCamera.transform.GetChild(0).transform.GetChild(0).gameObject);
            cameras[thingNumber].SetActive(false); GameManager.obj.mainCameraOnoff(true); GetComponent<Animator>().Play("R");
            GetComponent<Rigidbody>().isKinematic = false;
            Invoke("controlBack", 2.0f);
            actionState = 2; 
        }
        if (GameManager.isPicked && actionState == 1 && left) {
           // Same sequence as the right-side branch; only the flag that enables it differs.
           GameManager.obj.cameraSetSelectionObj(GameManager.obj.mainCamera.transform.GetChild(0).transform.GetChild(0).gameObject);
            cameras[thingNumber].SetActive(false);GameManager.obj.mainCameraOnoff(true);
            GetComponent<Animator>().Play("R");
            GetComponent<Rigidbody>().isKinematic = false;
            Invoke("controlBack", 2.0f);
            actionState = 2; 
        }
        if (demo) {
            // thingsForDemo[thingNumber] is shown by controlBack, the same call that sets demo.
            distance = Vector3.Distance (gameObject.transform.position, thingsForDemo[thingNumber].transform.position);
            print (distance);
        }
        // When the placing signal arrives while the worker is too far away, the message fades in
        // over 0.5 s and fadeout then hides it.
        if (distance > 1.86f && GameManager.isDemoPick) {
            GameManager.isDemoPick = false; msg.SetActive(true);
            iTween.FadeTo(msg, iTween.Hash("alpha", 1, "time", 0.5));
            Invoke("fadeout", 0.5f);
        }
        if (distance < 1.86f && demo) {
            if (GameManager.isDemoPick && actionState == 1) {
                msg.SetActive(false); GameManager.obj.fadeIn (0.1f);
                switch (thingNumber) {
                    case 0 :
                        // Each item has a fixed placing pose in local coordinates; for a
                        // thingNumber outside 0 to 2 the worker is neither moved nor turned.
                        transform.eulerAngles = (new Vector3 (0, 270, 0));
                        transform.localPosition = (new Vector3 (-103.55f,-519.2986f,-38.63f));
                        break;
                    case 1 :
                        transform.eulerAngles = (new Vector3 (0, 90, 0));
                        transform.localPosition = (new Vector3 (-96.83f,-519.2986f,-33.32f));
                        break;
                    case 2 :
                        transform.eulerAngles = (new Vector3 (0, 90, 0));
                        transform.localPosition = (new Vector3 (-107.11f,-519.2986f,-30.89f));
                        break;
                }
                // FreezeAll holds the pose during the one-second place animation; controlBack2
                // releases it.
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                GetComponent<Animator>().Play ("place"); actionState = 2;
                demo = false;
                Invoke ("controlBack2", 1.0f);
            }
        } else {
            // A placing signal that arrives out of range or outside demo mode is dropped in the
            // same frame, so it cannot fire later when the worker walks into range.
            GameManager.isDemoPick = false;
        }
    }

    void fadeout () {
        iTween.FadeTo(msg, iTween.Hash("alpha", 0, "time", 0.3));
        // msgOff runs when the 0.3-second fade ends.
        Invoke("msgOff", 0.3f);
    }

    void msgOff () {
        msg.SetActive(false);
    }

    /// <summary>
    /// Runs 2 s after a pick. It moves the item from the floor to the right hand, shows its demo
    /// target, restores controls and enters demo mode.
    /// </summary>
    void controlBack () {
        GameManager.isPicked = false;
        GameManager.obj.setDistanceRuntime (1.5f);
        thingsOnRightHand[thingNumber].SetActive (true);
        thingsOnFloor [thingNumber].SetActive (false);
		thingsForDemo [thingNumber].SetActive(true);
       GameManager.obj.fadeIn (0.3f);
        GameManager.obj.controls (true, true);
		right = false; left = false;
        demo = true;
        actionState = 1;
    }
    void controlBack2 () {
        print("sad");
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // The second assignment replaces the first and leaves only rotation frozen, so the worker
        // can move again after the FreezeAll set while placing.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        GameManager.obj.fadeIn (0.3f);
        thingsOnRightHand[thingNumber].SetActive (false);
        thingsForDemo [thingNumber].SetActive(false);
        thingsOnReck [thingNumber].SetActive(true);
        GetComponent<selectObjects>().enabled = false;
        // After the third item thingNumber becomes 3, so complete is scheduled and no next marker
        // is indexed; actionState stays 2, which blocks any further pick or placing.
        thingNumber++;
        if (thingNumber == 3) {
            Invoke ("complete", 2.0f);
            return;
        }
        places[thingNumber].SetActive(true);
        thingsOnFloor[thingNumber].SetActive(true);
        actionState = 1;
    }

    void complete() {
        GameManager.obj.LevelComplete (true);
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.name == "Right") {
            Destroy (places[thingNumber]);
             GameManager.obj.fadeIn (0.3f);
            GameManager.obj.controls(false, false);
            GameManager.obj.mainCameraOnoff(false);
            // Kinematic while the worker is locked in place; the pick branch in Update turns it
            // off again.
            GetComponent<Rigidbody>().isKinematic = true;
            right = true; left = false;
            cameras[thingNumber].SetActive(true);
            GetComponent<selectObjects>().enabled = true;
            GameManager.obj.cameraSetSelectionObj(cameras[thingNumber]);
            // The worker snaps to the trigger's parent, shifts 0.7 along z and turns to face 180
            // degrees; a parent at z = 5 puts it at z = 5.7. The Left branch below uses z = 4.3
            // and 0 degrees instead.
            transform.position = col.gameObject.transform.parent.transform.position;
            switch(thingNumber) {
                case 0 :
                case 1 :
                case 2 :
                    temp = gameObject.transform.position;
                    temp.z += 0.7f;
                    transform.position = temp;
                    transform.eulerAngles = (new Vector3 (0, 180, 0));
                break;
            }
        }
        if (col.gameObject.name == "Left") {
            Destroy(places[thingNumber]);
            GameManager.obj.fadeIn(0.3f);
            GameManager.obj.controls(false, false);
            GameManager.obj.mainCameraOnoff(false);
            GetComponent<Rigidbody>().isKinematic = true;
            right = false; left = true;
            cameras[thingNumber].SetActive(true);
            GetComponent<selectObjects>().enabled = true;
            GameManager.obj.cameraSetSelectionObj(cameras[thingNumber]);
		    transform.position = col.gameObject.transform.parent.transform.position;
            switch (thingNumber) {
                case 0:
                case 1:
                case 2:
                    temp = gameObject.transform.position;
                    temp.z -= 0.7f;
                    transform.position = temp;
                    transform.eulerAngles = (new Vector3(0, 0, 0));
                    break;
            }
        }
    }
}
