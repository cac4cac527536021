/*
 * Runs a level as a chain of phases held in step, with actionState 1 meaning input is accepted and
 * 2 meaning an Invoke callback is pending. Standing on frigeDoorStep locks the worker under
 * cameras[0], and a GameManager.isDemoPick signal plays the door animation for the current step.
 * The lowercase "right"/"left" triggers then detach the cart. Bumping the cart at step 2 shows its
 * pulsing item, GameManager.isPicked picks the item up, and bringing it back to frigeDoorStep with
 * another isDemoPick places it. step returns to 2 after each item until the third, which ends the
 * level.
 */
using UnityEngine;

/// <summary>
/// The level runs in this order: open door 0 (step 0), then door 1 (step 1). From step 2, each of
/// three items is taken from the cart, carried to frigeDoorStep and placed. thingNumber counts the
/// items from 0 to 2.
/// </summary>
public class workerSetting : MonoBehaviour
{
    public GameObject cart;
    public GameObject frige;
    public GameObject frigeDoorStep;
    public GameObject[] frigeDoorDemo;
    public GameObject[] cameras;
    public GameObject[] thingOnFrige;
    public GameObject[] thingForDemo;
    public GameObject[] thingOnCart;
    public GameObject thingOnHand;
    /// <summary>
    /// step values: 0 and 1 select a door phase, 10 blocks everything while a door animation runs,
    /// 2 waits for the cart collision, and 3 covers pick and placing.
    /// </summary>
    int step;
    int thingNumber;
    int actionState = 1;

    /// <summary>
    /// cartPickReady lets an isPicked signal start the pick; carrying marks that an item is in
    /// hand.
    /// </summary>
    bool cartPickReady;
    bool carrying;

    Vector3 temp;
    void Start () {
        // Clears any placing signal already set on GameManager, so the first door phase needs a
        // fresh one.
        GameManager.isDemoPick = false; GameManager.obj.setDistanceRuntime (1.2f);
    }

    void Update () {
        frigekholo ();
        if (GameManager.isPicked && actionState == 1 && cartPickReady){
            GetComponent<selectObjects>().enabled = false; GameManager.isPicked = false;
            actionState = 2; cartPickReady = false;
            // Head and right hand both target the cart item; passing null clears the left-hand
            // target.
            setIkTarget(thingOnCart[thingNumber].transform, thingOnCart[thingNumber].transform, null);
            GetComponent<Animator>().Play("Picking UpHalf");
            // actionState 2 and cartPickReady false keep this branch from repeating before
            // controlsBackByCart runs.
            Invoke ("controlsBackByCart", 1.0f);
            GetComponent<selectObjects>().enabled = false;
        }
        // actionState is not changed here; clearing carrying is what stops this branch from firing
        // again during the one-second place animation.
        if (GameManager.isDemoPick && actionState == 1 && carrying) {
            GetComponent<selectObjects>().enabled = false; GameManager.isDemoPick = false;
            carrying = false;
            GetComponent<Animator>().Play ("place");
            Invoke ("controlsBackByDoor", 1.0f);
        }
    }

    void controlsBackByCart() {
        GameManager.obj.fadeIn(0.3f);
        GameManager.obj.controls(true, true);
        GameManager.obj.mainCameraOnoff(true);
        cameras[1].SetActive(false);
        thingOnCart[thingNumber].SetActive(false);
        // The cart item is hidden and then destroyed, while the single thingOnHand object is
        // reused for all three items.
        Destroy(thingOnCart[thingNumber]);
        thingOnHand.SetActive(true);
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<selectObjects>().enabled = true;
        GameManager.obj.cameraSetSelectionObj(cameras[0]);
		thingForDemo [thingNumber].SetActive(true);
		// carrying gates both the frigeDoorStep trigger and the place branch in Update.
		carrying = true;
        actionState = 1;
    }
    void controlsBackByDoor() {
        GetComponent<selectObjects>().enabled = true;
        GameManager.obj.fadeIn(0.3f);
        GameManager.obj.controls(true, true);
        GameManager.obj.mainCameraOnoff(true);
        cameras[0].SetActive(false);
        thingOnFrige[thingNumber].SetActive(true);
		thingForDemo [thingNumber].SetActive (false);
        thingOnHand.SetActive (false);
        GetComponent<Rigidbody>().isKinematic = false;
        cartPickReady = true;
        // step goes back to 2 so that the next cart collision starts the next item's pickup.
        actionState = 1; step = 2;
        // thingNumber 2 is the last item, so both frige children play their animations and the
        // level completes 3 s later. Otherwise the next cart item's minimap marker is enabled.
        if (thingNumber == 2) {
            frige.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("frige00");
            frige.transform.GetChild(1).gameObject.GetComponent<Animation>().Play("frige11");
            Invoke("complete", 3.0f);
        }
        else {
            thingNumber++;
            thingOnCart[thingNumber].GetComponent<bl_MiniMapItem>().enabled = true;
        }
    }

    void complete () {
        GameManager.obj.LevelComplete (true);
    }

    void OnCollisionEnter (Collision col) {
        // Setting step to 3 keeps repeat collisions out of this setup until controlsBackByDoor
        // sets it back to 2.
        if (col.gameObject.name == "cart" && step == 2) {
            step = 3;
            cartPickReady = true;
            GameManager.obj.controls(false, false);
            GameManager.obj.fadeIn(0.3f);
            GameManager.obj.mainCameraOnoff(false);
            cameras[1].SetActive(true);
            GetComponent<selectObjects>().enabled = true;
            GameManager.obj.cameraSetSelectionObj(cameras[1]);
            thingOnCart[thingNumber].GetComponent<CapsuleCollider>().enabled = true;
            // The item pulses between its current scale and 1.2 on each axis, taking one second
            // each way.
            iTween.ScaleTo(thingOnCart[thingNumber], iTween.Hash("x", 1.2, "y", 1.2, "z", 1.2, "time", 1, "LoopType", "pingPong", "EaseType", "linear"));
            GetComponent<Rigidbody>().isKinematic = true;
            transform.position = col.gameObject.transform.position;
            temp = gameObject.transform.position;
            // The worker stands one unit along +x from the cart and faces 270 degrees; a cart at x
            // = 10 puts it at x = 11.
            temp.x++;
            transform.position = temp;
            transform.eulerAngles = (new Vector3 (0, 270, 0));
        }
    }

    void OnTriggerEnter (Collider col) {
        // Fires only while carrying, so passing the step empty-handed does nothing here; door
        // phases use OnTriggerStay instead.
        if (col.gameObject.name == "frigeDoorStep" && carrying) {
            GameManager.obj.controls(false, false);
            GameManager.obj.fadeIn(0.3f);
            transform.position = col.gameObject.transform.position;
            transform.eulerAngles = col.gameObject.transform.eulerAngles;
            GameManager.obj.mainCameraOnoff(false);
            cameras[0].SetActive(true);
           GameManager.obj.cameraSetSelectionObj(cameras[0]);
            GetComponent<selectObjects>().enabled = true;
            GetComponent<Rigidbody>().isKinematic = true;
        }
        if (col.gameObject.name == "right") {
            GameManager.obj.fadeIn(0.3f);
            GetComponent<IKControl>().enabled = false;
            transform.position = col.gameObject.transform.parent.transform.position;
            temp = gameObject.transform.position;
            temp.z++;
            transform.position = temp;
            transform.eulerAngles = (new Vector3 (0, 180, 0));
            // Each side trigger detaches the cart, destroys the trigger's parent so it cannot fire
            // again, shows frigeDoorStep, and raises the runtime distance from the 1.2 set in
            // Start to 1.5.
            cart.transform.SetParent(null);
            Destroy(col.gameObject.transform.parent.gameObject);
            frigeDoorStep.SetActive(true);
            GameManager.obj.setDistanceRuntime(1.5f);
            GameManager.obj.setMove(360, 180);
        }
        if (col.gameObject.name == "left") {
            GameManager.obj.fadeIn(0.3f);
            GetComponent<IKControl>().enabled = false;
            transform.position = col.gameObject.transform.parent.transform.position;
            temp = gameObject.transform.position;
            // Mirror of the right side: the worker moves one unit toward -z and faces 0 degrees,
            // instead of +z and 180.
            temp.z--;
            transform.position = temp;
            transform.eulerAngles = (new Vector3(0, 0, 0));
            cart.transform.SetParent(null);
            Destroy(col.gameObject.transform.parent.gameObject);
            frigeDoorStep.SetActive(true);
            GameManager.obj.setDistanceRuntime(1.5f);
            GameManager.obj.setMove(360, 180);
        }
    }

    void frigedoorOpenR() {
        // Runs 4 s after the first door phase and sets step to 1, so the next isDemoPick plays the
        // second door.
        step = 1;
        actionState = 1;
    }
    void frigedoorOpenL() {
        step = 2;
        actionState = 1;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<selectObjects>().enabled = false;
        GameManager.obj.mainCameraOnoff(true);
        cameras[0].SetActive(false);
        GameManager.obj.controls(true, true);
        // Control returns to the player and the first cart item gets its minimap marker; step 2
        // now waits for the cart collision.
        thingOnCart[thingNumber].GetComponent<bl_MiniMapItem>().enabled = true;
    }

    void frigekholo() {
        // step 10 and actionState 2 block both branches and OnTriggerStay until the 4-second
        // callback runs; at step 0 the names built are "frige0" and "Opening0".
        if (GameManager.isDemoPick && step == 0 && actionState == 1) {
            GameManager.isDemoPick = false;
            frige.transform.GetChild(step).gameObject.SetActive(true); frigeDoorDemo[step].SetActive(false);
            frige.transform.GetChild(step).gameObject.GetComponent<Animation>().Play("frige" + step);
            GetComponent<Animator>().Play("Opening" + step);
            Invoke("frigedoorOpenR", 4.0f); actionState = 2; step = 10;
        }
        if (GameManager.isDemoPick && step == 1 && actionState == 1) {
            GameManager.isDemoPick = false;
            frige.transform.GetChild(step).gameObject.SetActive(true); frigeDoorDemo[step].SetActive(false);
            frige.transform.GetChild(step).gameObject.GetComponent<Animation>().Play("frige" + step);
            GetComponent<Animator>().Play("Opening" + step);
            Invoke("frigedoorOpenL", 4.0f);actionState = 2; step = 10;
        }
    }

    void OnTriggerStay (Collider col) {
        // Runs on every physics step while the worker overlaps the trigger at step 0 or 1,
        // snapping it again each time. (step + 1) % 2 swaps the children: step 0 hides child 0 and
        // shows child 1, and step 1 hides child 1 and shows child 0.
        if (col.gameObject.name == "frigeDoorStep" && step <= 1) {
            GameManager.obj.controls(false, false);
            GameManager.obj.fadeIn(0.3f);
            transform.position = col.gameObject.transform.position;
            transform.eulerAngles = col.gameObject.transform.eulerAngles;
            GameManager.obj.mainCameraOnoff(false);
            cameras[0].SetActive(true);
            GameManager.obj.cameraSetSelectionObj(cameras[0]);
            GetComponent<selectObjects>().enabled = true;
            frigeDoorDemo [step].SetActive(true);
            print(step);
            frige.transform.GetChild(step).gameObject.SetActive(false);
            frige.transform.GetChild((step + 1) % 2).gameObject.SetActive(true);
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// Any target may be null, as the pick passes for the left hand.
    /// </summary>
    void setIkTarget(Transform head, Transform right, Transform left) {
        GetComponent<IKControl>().leftHandObj = left;
        GetComponent<IKControl>().rightHandObj = right;
        GetComponent<IKControl>().lookObj = head;

    }
}
