/*
 * Runs a shopping-cart sequence for the player object. Touching "cartPick" attaches the cart and
 * reveals the first place and item. Touching "rightWali" or "LeftWali" freezes the body, switches
 * to that item's side camera and shows its arrow. Once GameManager.isPicked is set, the item
 * animates into the cart while the IK hands are retargeted. Three seconds later backControls
 * restores play, advances thingNumber and reveals the next place. Reaching "Destination" completes
 * the level after one second.
 */
using UnityEngine;

public class buyerControlcart : MonoBehaviour
{


    /// <summary>
    /// backControls passes element 0 as the right-hand IK target and element 1 as the left-hand
    /// target.
    /// </summary>
    public GameObject[] cartHand;
    /// <summary>
    /// Two cameras per item: index thingNumber*2 for the right side and thingNumber*2+1 for the
    /// left, so item 1 uses cameras 2 and 3.
    /// </summary>
    public GameObject[] camera;
    public GameObject cart;
    public GameObject[] places;
    public bool right;
    public bool left;
    public GameObject[] things;
    /// <summary>
    /// Shared index into things, arrow, places and camera; only backControls advances it.
    /// </summary>
    private int thingNumber;
    public GameObject[] arrow;
    Vector3 temp;
    /// <summary>
    /// 1 means a pick may start; 2 means a pick is running until backControls sets it back to 1.
    /// </summary>
    private int pickState = 1;
    // Use this for initialization
    void Start()
    {
        thingNumber = 0;

        GameManager.obj.setMainCamera(gameObject);

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh save shows 250, as does any
        // stored value up to 250.
        if (PlayerPrefs.GetInt("cash") <= 250)
        {
            GameManager.obj.topBarCash(250);
        }
        else
        {
            GameManager.obj.topBarCash(PlayerPrefs.GetInt("cash"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.isPicked)
        {
            // Without the pickState check this block would restart the pick every frame, because
            // isPicked stays true until backControls clears it.
            if (pickState == 1)
            {
                if (right)
                {
                    // Head and right hand aim at the item while the left hand stays on the cart
                    // grip.
                    setIkTarget(things[thingNumber].transform, things[thingNumber].transform, cartHand[1].transform);
                    // The clip name is built from a 1-based number, so thingNumber 0 plays
                    // "things1MovetoCart".
                    things[thingNumber].GetComponent<Animation>().Play("things" + (thingNumber + 1) + "MovetoCart");
                    things[thingNumber].GetComponent<fadeColor>().enabled = false;
                    arrow[thingNumber].SetActive(false);

                    GetComponent<Rigidbody>().isKinematic = false;
                    Invoke("backControls", 3f);
                    pickState = 2;
                }
            }
        }


        if (GameManager.isPicked)
        {
            if (pickState == 1)
            {
                if (left)
                {
                    things[thingNumber].transform.eulerAngles = new Vector3(0f, 0f, 0f);
                    // Mirror of the right-side pick: the left hand reaches for the item and the
                    // right hand stays on its cart grip.
                    setIkTarget(things[thingNumber].transform, cartHand[0].transform, things[thingNumber].transform);
                    things[thingNumber].GetComponent<Animation>().Play("things" + (thingNumber + 1) + "MovetoCart");
                    arrow[thingNumber].SetActive(false);
                    things[thingNumber].GetComponent<fadeColor>().enabled = false;

                    GetComponent<Rigidbody>().isKinematic = false;
                    Invoke("backControls", 3f);
                    pickState = 2;
                }
            }
        }
    }
    void backControls()
    {

        arrow[thingNumber].SetActive(false);
        GameManager.obj.miniMapOff(true);
        GameManager.isPicked = false;
        pickState = 1;
        GameManager.obj.mainCameraOnoff(true);
        // A null head clears the look target, and both hands return to the cart grips.
        setIkTarget(null, cartHand[0].transform, cartHand[1].transform);
        GameManager.obj.controls(true, true);
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<selectObjects>().enabled = false;
        right = true;
        left = false;

        for (int i = 0; i < camera.Length; i++)
        {
            camera[i].SetActive(false);
        }

        thingNumber++;
        // When thingNumber reaches 2, only places[2] is activated and no item is shown.
        if (thingNumber == 2)
        {
            places[thingNumber].SetActive(true);
        }
        else
        {
            if (thingNumber < places.Length)
            {
                places[thingNumber].SetActive(true);
                things[thingNumber].SetActive(true);
            }
        }

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "cartPick")
        {
            GameManager.obj.setMove(20f, 20f);
            GameManager.obj.fadeIn(0.3f);
            // Destroy takes effect at the end of the frame, so the lines below can still read
            // col's transform.
            Destroy(col.gameObject);
            gameObject.transform.position = col.gameObject.transform.position;
            gameObject.transform.eulerAngles = col.gameObject.transform.eulerAngles;
            // Parenting makes the cart follow the player's movement.
            cart.transform.SetParent(gameObject.transform);
            GetComponent<IKControl>().enabled = true;
            places[thingNumber].SetActive(true);
            things[thingNumber].SetActive(true);
        }

        if (col.gameObject.name == "rightWali")
        {
            arrow[thingNumber].SetActive(true);
            GameManager.obj.miniMapOff(false);
            GameManager.obj.mainCameraOnoff(false);
            camera[thingNumber * 2].SetActive(true);
            GetComponent<selectObjects>().enabled = true;
            GameManager.obj.cameraSetSelectionObj(camera[thingNumber * 2]);
            // Removing the place stops this trigger from firing again for the same item.
            Destroy(places[thingNumber]);
            GameManager.obj.fadeIn(0.3f);
            GameManager.obj.controls(false, false);
            right = true;
            left = false;
            // The player snaps to the trigger's parent and is then offset by one unit and turned
            // per item. For example, item 0 moves +1 on z and faces 180 degrees. Any other item
            // keeps the parent position unchanged.
            transform.position = col.gameObject.transform.parent.transform.position;
            switch (thingNumber)
            {
                case 0:
                    temp = gameObject.transform.position;
                    temp.z = temp.z + 1;
                    transform.position = temp;
                    transform.eulerAngles = new Vector3(0, 180, 0);

                    break;
                case 1:
                    temp = gameObject.transform.position;
                    temp.x = temp.x - 1;
                    transform.position = temp;
                    transform.eulerAngles = new Vector3(0, 90, 0);
                    break;

            }
            // Making the body kinematic holds the player still during selection. The pick step in
            // Update turns physics back on.
            GetComponent<Rigidbody>().isKinematic = true;


        }
        if (col.gameObject.name == "LeftWali")
        {
            arrow[thingNumber].SetActive(true);
            GameManager.obj.mainCameraOnoff(false);
            camera[(thingNumber * 2) + 1].SetActive(true);
            GetComponent<selectObjects>().enabled = true;
            GameManager.obj.cameraSetSelectionObj(camera[(thingNumber * 2) + 1]);
            Destroy(places[thingNumber]);
            GameManager.obj.fadeIn(0.3f);
            GameManager.obj.controls(false, false);
            right = false;
            left = true;
            transform.position = col.gameObject.transform.parent.transform.position;
            switch (thingNumber)
            {
                case 0:
                    temp = gameObject.transform.position;
                    temp.z = temp.z - 1;
                    transform.position = temp;
                    transform.eulerAngles = new Vector3(0, 0, 0);
                    break;
                case 1:
                    temp = gameObject.transform.position;
                    temp.x = temp.x + 1;
                    transform.position = temp;
                    transform.eulerAngles = new Vector3(0, 270, 0);
                    break;

            }
            GetComponent<Rigidbody>().isKinematic = true;

        }

        if (col.gameObject.name == "Destination")
        {
            GameManager.obj.fadeIn(0.3f);
            GameManager.obj.controls(false, false);
            GetComponent<Rigidbody>().isKinematic = true;

            // The one-second delay lets the fade play before LevelComplete is called.
            Invoke("CompleteDelay", 1);
        }

    }
    void CompleteDelay()
    {
        GameManager.obj.LevelComplete(true);

    }
    /// <summary>
    /// The argument order is head, right hand, then left hand, which callers must match.
    /// </summary>
    void setIkTarget(Transform head, Transform right, Transform left)
    {

        GetComponent<IKControl>().leftHandObj = left;
        GetComponent<IKControl>().rightHandObj = right;
        GetComponent<IKControl>().lookObj = head;
    }
}
