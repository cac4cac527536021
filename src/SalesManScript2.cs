/*
 * Drives a shop checkout. Start and next through next4 form a chain of two-second Invoke calls
 * that greets, walks the buyer to the counter, swaps to the counter camera and slides in the first
 * cart item with its price. Calculator buttons build code in a StringBuilder and keep number1 as
 * its parsed value. onEqual checks number1 against prices[objNum], fails the level on a mismatch,
 * and on a match hides the item, marks it on the calculator and moves to the next. After the
 * second match Update shows the total, and onOk returns control and completes the level after 3.5
 * seconds.
 */
using System.Collections.Generic;
using System.Text;
using SWS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Checkout scene: two cart items priced by prices are typed in turn on the calculator, and a
/// correct pair totals 240.
/// </summary>
public class SalesManScript2 : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject[] things;
    public GameObject camera;
    public GameObject trafficPerson;
    public GameObject buyer;
    public GameObject cashCounterDoor;
    public GameObject calculator;
    /// <summary>
    /// Indices 0 to 2 are used: 0 is shown and 1 and 2 hidden once the total appears.
    /// </summary>
    public GameObject[] okCancel;
    public GameObject cart;
    string s;
    /// <summary>
    /// Elements 0 and 1 are the items checked in turn; element 4 carries the price label.
    /// </summary>
    public GameObject[] cartThings;
    /// <summary>
    /// Index of the item being priced; stays at 0 or 1.
    /// </summary>
    int objNum;
    Vector3 temp;
    string code;
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Last parsed calculator value; nulling does not reset it, so onEqual still compares it after
    /// clearing code.
    /// </summary>
    int number1;
    int i = 1;
    int sum;
    /// <summary>
    /// 1 until Update has shown the total, then 2.
    /// </summary>
    int totalOnce = 1;
    int equal;
    string opp;
    int count;
    /// <summary>
    /// Only indices 0 and 1 are read, since objNum never exceeds 1; 140 + 100 gives the 240 set in
    /// onEqual.
    /// </summary>
    int[] prices = { 140, 100, 2, 5 };
    /// <summary>
    /// Set with sum only after the second item matches; onOk and Update both require it.
    /// </summary>
    bool billed;

    void Start()
    {
        objNum = 0;
        // Top bar starts at 1500; onOk later shows 1500 minus sum.
        GameManager.obj.topBarCash(1500);
        setIkTarget(trafficPerson, gameObject.transform.GetChild(0).transform, null, null);
        trafficPerson.GetComponent<Animator>().Play("Standing Greeting");
        // Starts the chain: each step schedules the following one two seconds later, through next,
        // next2, next3 and next4.
        Invoke("next", 2.0f);
    }
    void next()
    {

        cashCounterDoor.GetComponent<Animation>().Play("cashCounterDoorOpen");
        setIkTarget(gameObject, gameObject.transform.GetChild(0).transform, null, null);
        gameObject.GetComponent<Animator>().Play("Standing Greeting");
        Invoke("next2", 2.0f);
    }
    void next2()
    {
        trafficPerson.GetComponent<splineMove>().enabled = true;
        trafficPerson.GetComponent<Animator>().Play("Walk");
        // A null head clears the look target; the hands follow the first and second children of
        // its first child.
        setIkTarget(trafficPerson, null, trafficPerson.transform.GetChild(0).transform.GetChild(0).transform, trafficPerson.transform.GetChild(0).transform.GetChild(1).transform);
        setIkTarget(buyer, gameObject.transform.GetChild(0).transform, buyer.transform.GetChild(0).transform.GetChild(0).transform, buyer.transform.GetChild(0).transform.GetChild(1).transform);
        buyer.GetComponent<Animator>().Play("Walk");

        Invoke("next3", 2.0f);
    }
    void next3()
    {
        cashCounterDoor.GetComponent<Animation>().Play("cashCounterDoorClose");
        buyer.GetComponent<Animator>().Play("Idle");
        GameManager.obj.fadeIn(0.3f);
        GameManager.obj.mainCameraOnoff(false);
        GameManager.obj.controls(false, false);
        camera.SetActive(true);
        // Swaps the two things objects for the counter view; onOk swaps them back.
        things[0].SetActive(false);
        things[1].SetActive(true);
        calculator.SetActive(true);
        cart.SetActive(true);
        Invoke("next4", 2.0f);
    }
    void next4()
    {
        cartThings[objNum].GetComponent<Animation>().Play("ObjectMoveIn");
        // Called again from onEqual after objNum advances, so the label then reads 100$.
        cartThings[4].GetComponent<Text>().text = prices[objNum] + "$";
    }
    /// <summary>
    /// Writes the three IKControl targets together; passing null clears that target.
    /// </summary>
    void setIkTarget(GameObject g, Transform head, Transform right, Transform left)
    {
        g.GetComponent<IKControl>().leftHandObj = left;
        g.GetComponent<IKControl>().rightHandObj = right;
        g.GetComponent<IKControl>().lookObj = head;
    }
    // Update is called once per frame
    void Update()
    {
        // totalOnce makes the total display and cart exit run only once.
        if (sum == 240 && billed == true)
        {
            if (totalOnce == 1)
            {
                okCancel[0].SetActive(true);
                okCancel[1].SetActive(false);
                okCancel[2].SetActive(false);
                calculator.transform.GetChild(5).transform.GetChild(4).gameObject.SetActive(true);
                calculator.transform.GetChild(5).GetComponent<Text>().text = sum + "$";
                cart.GetComponent<Animation>().Play("cartout");
                totalOnce++;
            }
        }
    }
    public void onDigitEnter(string digit)
    {
        animationPlayer(gameObject, "codeEntering");
        // Seven digits at most, so int.Parse fits an int; e.g. typing 1, 4, 0 leaves code "140"
        // and number1 140.
        if (count < 7)
        {
            count++;
            code = sb.Append(digit).ToString();
            calculator.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Empty + code;
            // onClear parses number1 again from what is left, and onEqual compares against it.
            number1 = int.Parse(code);
        }
    }
    public void onEqual()
    {
        print(objNum);
        {
            try
            {
                animationPlayer(gameObject, "codeEntering");
                calculator.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Empty + code;
                print(code);
                // code is null or empty until a digit is typed, so Equal with nothing typed does
                // nothing.
                if (!string.IsNullOrEmpty(code))
                {
                    // Clears code and count before the comparison, which uses number1 instead.
                    nulling();
                    // With objNum 0 and 140 typed, item 0 hides and the first mark under
                    // calculator child 5 appears; with objNum 1 and 100 typed, the total is set.
                    if (prices[objNum] == number1 && objNum <= 1)
                    {
                        cartThings[objNum].SetActive(false);
                        calculator.transform.GetChild(5).transform.GetChild(objNum).gameObject.SetActive(true);
                        calculator.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Empty;
                        if (objNum == 1)
                        {
                            sum = 240;
                            billed = true;
                        }
                    }
                    // Tested against the same objNum as above because the increment comes last;
                    // moving it earlier would check the next price.
                    if (prices[objNum] != number1 && objNum <= 1)
                    {
                        print("failed");
                        GameManager.obj.LevelFailed(true);
                    }

                    // Advances only from item 0, and next4 brings in item 1 with its price.
                    if (prices[objNum] == number1 && objNum < 1)
                    {
                        objNum++;
                        next4();
                    }
                }
            }
            catch (System.Exception)
            {
                // Any exception in the check is printed and dropped, leaving state as far as it
                // got.
                print("errr");
            }
        }
    }
    public void onClear()
    {
        try
        {
            if (count > 0)
            {
                // Same last-character removal as the cash machine; the catch covers code being
                // null or empty.
                code = sb.Replace(sb.ToString(), code.Remove(code.Length - 1, 1)).ToString();
                calculator.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Empty + code;
                // E.g. "140" becomes "14" and number1 14; clearing the last digit gives 0.
                number1 = code.Length > 0 ? int.Parse(code) : 0;
                count--;
            }
        }
        catch (System.Exception)
        {
            print("errr");
        }
    }
    void complete()
    {
        GameManager.obj.LevelComplete(true);
    }
    public void onOk()
    {
        // Ignored until both items have matched.
        if (sum == 240 && billed == true)
        {
            cart.SetActive(false);
            iTween.ScaleTo(calculator, iTween.Hash("x", 0, "y", 0, "time", 0.5f));
            GameManager.obj.fadeIn(0.2f);
            // 1500 - 240 shows 1260.
            GameManager.obj.topBarCash(1500 - sum);
            GameManager.obj.controls(false, true);

            GameManager.obj.mainCameraOnoff(true);
            cashCounterDoor.GetComponent<Animation>().Play("cashCounterDoorOpen");

            calculator.SetActive(false);
            camera.SetActive(false);
            buyer.GetComponent<Animator>().Play("Walk");
            things[1].SetActive(false);
            things[0].SetActive(true);
            setIkTarget(buyer, null, buyer.transform.GetChild(0).transform.GetChild(0).transform, buyer.transform.GetChild(0).transform.GetChild(1).transform);
            gameObject.GetComponent<Animator>().Play("Standing Greeting");
            // The level completes 3.5 seconds after the walk-out starts.
            Invoke("complete", 3.5f);
        }

    }
    public void onCancel()
    {
        // Cancel ends the level as failed at any stage.
        GameManager.obj.LevelFailed(true);
    }
    void nulling()
    {
        // Throws when code is null; callers check or catch first.
        if (code.Length != 0)
        {
            count = 0;
            // Replace rejects an empty search string, so the length check above keeps this off
            // empty text.
            code = sb.Replace(sb.ToString(), null).ToString();
        }
    }
    void animationPlayer(GameObject gb, string name)
    {
        gb.GetComponent<Animator>().Play(name);
    }
}
