/*
 * Runs a two-item pickup sequence for a shopper with a cart. Entering a "rightWali" or "LeftWali"
 * trigger parks the body beside the shelf, freezes physics and controls, switches cameras and
 * enables the current item. Once GameManager.isPicked is set, Update plays the item's pick
 * animation with IK hands. Two seconds later, backControls puts the item on the cart and either
 * advances to the next item or restores normal driving. Entering "Destination" completes the level
 * after one second.
 */
using UnityEngine;

public class buyerControlcart2 : MonoBehaviour
{
    public GameObject[] cartHand;
    public GameObject[] camera;
    public GameObject cart;
    public GameObject[] places;
    public bool right;
    public bool left;
    public GameObject[] things;
    public GameObject[] OnCart;
    public GameObject[] OnHand;
    public GameObject[] arrow;
    /// <summary>
    /// Indexes things, places and OnCart. It only reaches 0 and 1, because backControls stops
    /// advancing once it is 1.
    /// </summary>
    private int thingNumber;
    private Vector3 temp;
    /// <summary>
    /// 1 means the code is waiting for a pick and 2 means a pick is playing. Value 2 keeps Update
    /// from restarting the pick on later frames while isPicked stays true.
    /// </summary>
    private int pickState = 1;

    void Start()
    {
        thingNumber = 0;
        places[thingNumber].SetActive(true);
        things[thingNumber].SetActive(true);
        GameManager.obj.setMainCamera(this.gameObject);

    }

    void Update()
    {
        if (GameManager.isPicked && pickState == 1 && right)
        {
            things[thingNumber].GetComponent<MeshRenderer>().enabled = false;

            // On the right side, the head looks at the item and the right hand reaches for it,
            // while the left hand stays on cartHand[1].
            setIkTarget(things[thingNumber].transform, things[thingNumber].transform, cartHand[1].transform);

            // The clip name comes from the index, so the second item plays "obj1".
            things[thingNumber].GetComponent<Animation>().Play("obj"+ thingNumber);
            things[thingNumber].GetComponent<fadeColor>().enabled = false;
            OnHand[thingNumber].SetActive(true);
            Invoke("backControls", 2.0f);
            pickState = 2;
        }
        if (GameManager.isPicked && pickState == 1 && left)
        {
            things[thingNumber].GetComponent<MeshRenderer>().enabled = false;

            // This mirrors the right side: the left hand reaches for the item and the right hand
            // stays on cartHand[0].
            setIkTarget(things[thingNumber].transform, cartHand[0].transform, things[thingNumber].transform);
            things[thingNumber].GetComponent<Animation>().Play("obj" + thingNumber);
            things[thingNumber].GetComponent<fadeColor>().enabled = false;
            // Left-side picks show OnHand[2] then OnHand[3].
            OnHand[thingNumber + 2].SetActive(true);


            Invoke("backControls", 2.0f);
            pickState = 2;
        }
    }
    void backControls()
    {
        arrow[0].SetActive(false);
        // Clears the look target and returns both hands to the cart handles.
        setIkTarget(null, cartHand[0].transform, cartHand[1].transform);
        for (int i=0;i< OnHand.Length; i++)
        {
            OnHand[i].SetActive(false);
        }
        things[thingNumber].SetActive(false);
        OnCart[thingNumber].SetActive(true);
        // Item 1 is the last one. This branch restores physics, cameras and controls but leaves
        // isPicked and pickState as they are, so no further pick starts.
        if (thingNumber == 1)
        {
            this.GetComponent<Rigidbody>().isKinematic = false;
            GameManager.obj.fadeIn(0.3f);
            for (int i = 0; i < camera.Length; i++)
            {
                camera[i].SetActive(false);
            }
            GameManager.obj.controls(true, true);
            places[thingNumber].SetActive(true);

            GameManager.obj.mainCameraOnoff(true);
            GameManager.obj.miniMapOff(true);
        }
        else
        {
            GameManager.isPicked = false;
            pickState = 1;
            // Moves on to the next item and makes it selectable.
            thingNumber= thingNumber + 1;
            things[thingNumber].GetComponent<BoxCollider>().enabled = true;
            things[thingNumber].GetComponent<itwana>().enabled = true;
        }
    }

    void OnTriggerEnter(Collider col)
    {

        if (col.gameObject.name == "rightWali")
        {
            arrow[0].SetActive(true);
            GameManager.obj.miniMapOff(false);
            GameManager.obj.mainCameraOnoff(false);
            camera[0].SetActive(true);
            GetComponent<selectObjects>().enabled = true;
            // Right-side selection cameras use even slots and left-side ones use odd slots. For
            // example, the second item on the left uses camera[3].
            GameManager.obj.cameraSetSelectionObj(camera[thingNumber * 2]);
            Destroy(places[thingNumber]);
            GameManager.obj.fadeIn(0.3f);

            GameManager.obj.controls(false, false); right = true; left = false;
            // The body is snapped to the trigger's parent, shifted 1.8 on x and turned to 90
            // degrees. The left side shifts +1.5 and turns to 270.
            transform.position = col.gameObject.transform.parent.transform.position;
            temp = gameObject.transform.position;
            temp.x -= 1.800f;
            transform.position = temp;
            transform.eulerAngles = new Vector3(0, 90, 0);
            GetComponent<Rigidbody>().isKinematic = true;
            things[thingNumber].GetComponent<BoxCollider>().enabled = true;
            things[thingNumber].GetComponent<itwana>().enabled = true;
        }
        if (col.gameObject.name == "LeftWali")
        {
            arrow[0].SetActive(true);
            GameManager.obj.mainCameraOnoff(false);
            camera[1].SetActive(true);
            GetComponent<selectObjects>().enabled = true;
            GameManager.obj.cameraSetSelectionObj(camera[thingNumber * 2 + 1]);
            Destroy(places[thingNumber]);
            GameManager.obj.fadeIn(0.3f);
            GameManager.obj.controls(false, false); right = false; left = true;
            transform.position = col.gameObject.transform.parent.transform.position;
            temp = gameObject.transform.position;
            temp.x += 1.500f;
            transform.position = temp;
            transform.eulerAngles = new Vector3(0, 270, 0);
            GetComponent<Rigidbody>().isKinematic = true;

            things[thingNumber].GetComponent<BoxCollider>().enabled = true;
            things[thingNumber].GetComponent<itwana>().enabled = true;

        }
        if (col.gameObject.name == "Destination")
        {
            GameManager.obj.fadeIn(0.3f);
            GameManager.obj.controls(false, false);
            this.GetComponent<Rigidbody>().isKinematic = true;
            #region level checker

            // Controls stay off and physics stays frozen for the one-second delay before
            // LevelComplete.
            Invoke("CompleteDelay",1.0f);
            #endregion

        }
    }

    void CompleteDelay()
    {
        GameManager.obj.LevelComplete(true);
    }

    /// <summary>
    /// Arguments are ordered head, right, left, and passing null as head clears the look target.
    /// </summary>
    void setIkTarget(Transform head, Transform right, Transform left)
    {
        GetComponent<IKControl>().leftHandObj = left;
        GetComponent<IKControl>().rightHandObj = right;
        GetComponent<IKControl>().lookObj = head;
    }





}
