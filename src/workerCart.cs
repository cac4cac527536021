/*
 * Walks the worker through fetching and parking three carts in turn, with thingNumber indexing
 * carts, arrangeCart, places and Dropplaces in parallel. A "pick" trigger snaps the worker to it,
 * attaches the current cart in front with both hands on its grips, and slows movement. A "Drop"
 * trigger removes the cart and shows its arranged copy. It then either moves on to the next cart
 * or, after index 2, completes the level 1.5 s later.
 */
using UnityEngine;

public class workerCart : MonoBehaviour
{
    public GameObject[] carts; // 카트 배열
    public GameObject[] arrangeCart;
    public GameObject[] places;
    public GameObject[] Dropplaces;
    private int thingNumber; // 카트번호

    private Vector3 temp;

    // Use this for initialization
    void Start()
    {
        thingNumber = 0;
        start();
    }


    /// <summary>
    /// Shows the current cart and its pickup place. It is called again after each drop with the
    /// increased index.
    /// </summary>
    private void start()
    {
        carts[thingNumber].SetActive(true);
        places[thingNumber].SetActive(true);
    }



    void Update()
    {

    }

    // 트리거로 들어오는물건 체크
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "pick") // 카트를 가져오면
        {
            Destroy(col.gameObject); // 카트와 칼람 제거
            GameManager.obj.fadeIn(0.3f);
            GetComponent<IKControl>().enabled = true;
            // The collider's transform is still readable here because Unity defers Destroy until
            // the end of the frame.
            gameObject.transform.position = col.gameObject.transform.position;
            gameObject.transform.eulerAngles = col.gameObject.transform.eulerAngles;
            // Child 0 of the cart is the right-hand grip and child 1 the left.
            setIkTarget(null, carts[thingNumber].transform.GetChild(0).transform, carts[thingNumber].transform.GetChild(1).transform);
            carts[thingNumber].transform.SetParent(transform); // 캐릭터에 붙히기

            //카트위치 잡아주기
            carts[thingNumber].transform.localPosition = new Vector3(0f, 0f, 1);
            GameManager.obj.setMove(20, 20); // 이동속도로어보기

            Dropplaces[thingNumber].SetActive(true);
        }

        if (col.gameObject.tag == "Drop") // 카트 놔두는 곳에 오면  
        {
            GameManager.obj.fadeIn(0.3f);
            GetComponent<IKControl>().enabled = false;
            GameManager.obj.setMove(360, 180);
            Destroy(carts[thingNumber]); // 카트 파괴
            Destroy(Dropplaces[thingNumber]);
            arrangeCart[thingNumber].SetActive(true);

            // Indexes 0, 1 and 2 are used, so every array needs at least three elements. The last
            // drop does not increment.
            if (thingNumber == 2)
            {
                Invoke("complete", 1.5f);
            }
            else
            {
                thingNumber++;
                start();
            }
        }
    }

    private void complete()
    {
        GameManager.obj.LevelComplete(true);
    }

    private void setIkTarget(Transform head, Transform right, Transform left)
    {
        GetComponent<IKControl>().leftHandObj = left;
        GetComponent<IKControl>().rightHandObj = right;
        GetComponent<IKControl>().lookObj = head;
    }


}
