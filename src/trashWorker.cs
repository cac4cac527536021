/*
 * Runs one pick-up-and-deposit sequence for the item at index thingNumber, which stays 0 here.
 * Touching a "pick" trigger detaches the box, shows the floor item and starts measuring the
 * distance to it. Update then waits for GameManager.isPicked or isDemoPick to be set elsewhere and
 * compares the last measured distance with 1.2. Within range, an animation plays and a delayed
 * callback advances the sequence: controlBack switches to carrying the item, and controlBack2 puts
 * it in the box and completes the level. Out of range, both flags are cleared and msg fades in and
 * out.
 */
using UnityEngine;

public class trashWorker : MonoBehaviour
{
    /// <summary>
    /// These arrays are indexed in parallel by thingNumber, so each needs at least one element
    /// because Start uses index 0.
    /// </summary>
    public GameObject[] onFloor;
    public GameObject[] onBox;
    public GameObject[] onDemo;
    public GameObject[] places;
    public GameObject onHand;
    public GameObject box;
    public GameObject msg;
    public GameObject repos; // 실제 정리할 트래쉬이

    /// <summary>
    /// Nothing here changes it from 0, so only the first element of each array is ever used.
    /// </summary>
    private int thingNumber;

    private bool measureToFloor;
    private bool measureToDemo;
    private bool check3;


    private float distance;
    // Use this for initialization
    void Start()
    {
        GameManager.isPicked = false;
        GameManager.isDemoPick = false;
        thingNumber = 0;
        places[thingNumber].SetActive(true);
        onFloor[thingNumber].SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        if (measureToFloor)
        {
            // Distance is only refreshed while a measure flag is set; otherwise the last value
            // stays and is reused for the tests below.
            distance = Vector3.Distance(gameObject.transform.position, onFloor[thingNumber].transform.position);
            print(distance);
        }

        if (measureToDemo)
        {
            distance = Vector3.Distance(gameObject.transform.position, onDemo[thingNumber].transform.position);
            print(distance);
        }

        // Clearing isPicked stops this branch from repeating next frame. It also stops the
        // out-of-range test below from firing in the same frame. Because distance starts at 0, a
        // request made before any measuring counts as in range.
        if(distance <= 1.2f && GameManager.isPicked)
        {
            measureToFloor = false;
            GameManager.isPicked = false;
            GetComponent<Animator>().Play("R");
            Invoke("controlBack", 1.5f);
        }

        // Same pattern for the second pick. Clearing isDemoPick keeps the out-of-range branch at
        // the bottom from firing too.
        if (distance <= 1.2f && GameManager.isDemoPick)
        {
            measureToDemo = false;
            GameManager.isDemoPick = false;
            GetComponent<Animator>().Play("Picking UpHalf");
            Invoke("controlBack2", 1f);
        }

        // Both flags are cleared, so the request is dropped and the user must pick again. msg
        // fades to full alpha over 0.5 s, and fadeout starts just as that ends.
        if(distance > 1.2f && GameManager.isPicked)
        {
            GameManager.isPicked = false;
            GameManager.isDemoPick = false;
            msg.SetActive(true);
            iTween.FadeTo(msg, iTween.Hash("alpha", 1, "time", 0.5));
            Invoke("fadeout", 0.5f);
        }

        if (distance > 1.2f && GameManager.isDemoPick)
        {
            GameManager.isPicked = false;
            GameManager.isDemoPick = false;
            msg.SetActive(true);
            iTween.FadeTo(msg, iTween.Hash("alpha", 1, "time", 0.5));
            Invoke("fadeout", 0.5f);
        }
    }

    /// <summary>
    /// Runs 1.5 s after the "R" animation. It puts the hands on the onHand grips, removes the floor
    /// item, shows the demo item and moves measuring to the demo position for the second pick.
    /// </summary>
    private void controlBack()
    {
        GetComponent<IKControl>().enabled = true;
        // Arguments run head, right, left, so child 0 is the right-hand grip and child 1 the left.
        setIkTarget(null, onHand.transform.GetChild(0).transform, onHand.transform.GetChild(1).transform);
        GameManager.obj.fadeIn(0.5f);
        Destroy(onFloor[thingNumber]); //올리기전 사라지기
        onHand.SetActive(true);
        onDemo[thingNumber].SetActive(true);
        measureToDemo = true;
        GameManager.obj.setDistanceRuntime(2.5f);
        GameManager.obj.setHeightRuntime(1.5f);
    }

    /// <summary>
    /// Runs 1 s after an in-range demo pick. It turns IK off, shows the item in the box, hides the
    /// carried and demo copies, and schedules LevelComplete 2 s later.
    /// </summary>
    private void controlBack2()
    {
        GetComponent<Animator>().Play("Picking UpHalf");
        GetComponent<IKControl>().enabled = false;
        GameManager.obj.fadeIn(1);
        onBox[thingNumber].SetActive(true);
        onHand.SetActive(false);
        onDemo[thingNumber].SetActive(false); // 시연 튀어나온거 끄기
        Invoke("complete", 2f);
    }



    private void complete()
    {
        GameManager.obj.LevelComplete(true);
    }

    private void fadeout()
    {
        iTween.FadeTo(msg, iTween.Hash("alpha", 0, "time", 0.3));
        // The object is hidden once the 0.3 s fade-out has played.
        Invoke("msgOff", 0.3f);
    }

    private void msgOff()
    {
        msg.SetActive(false);
    }



    private void OnTriggerEnter(Collider col)
    {
        // The touched pickup object is removed, and the box is unparented so it stays where it is.
        // The floor item is then shown and becomes the measuring target.
        if (col.gameObject.tag == "pick") // 오른쪽 팔까지 움직이기
        {
            Destroy(col.gameObject);// 칼퇴사 제거
            GameManager.obj.fadeIn(0.3f);
            box.transform.SetParent(null);
            GameManager.obj.setDistanceRuntime(1f);
            GameManager.obj.setHeightRuntime(2f);
            GetComponent<selectObjects>().enabled = true;
            GetComponent<IKControl>().enabled = false;
            onFloor[thingNumber].SetActive(true);
            onFloor[thingNumber].GetComponent<bl_MiniMapItem>().enabled = true;
            GameManager.obj.setMove(360, 180);
            measureToFloor = true;
        }

        if (col.gameObject.tag == "trashBox" && check3)
        {
        }
    }

    private void setIkTarget(Transform head, Transform right, Transform left)
    {
        GetComponent<IKControl>().leftHandObj = left;
        GetComponent<IKControl>().rightHandObj = right;
        GetComponent<IKControl>().lookObj = head;
    }
}
