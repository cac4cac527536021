/*
 * Runs a cash-machine minigame: walking into the object named atmTag locks the body in place,
 * switches to the machine camera and shows the keypad. Input arrives through public button
 * handlers that share one StringBuilder, the code string and digitCount, so each stage is cleared
 * with nulling before the next begins. Enter checks the four-digit PIN first. In the amount stage
 * it accepts 500 to 3000, takes that off balance and starts a count-up that Update plays out. Once
 * the shown cash reaches 500 the mission completes two seconds later, with the amount stored in
 * PlayerPrefs under the key cash.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BuyerController : MonoBehaviour
{
    /// <summary>
    /// Starting balance; Enter subtracts each accepted withdrawal and rewrites balanceField.
    /// </summary>
    private int balance = 80000;


    /// <summary>
    /// Start overwrites this with a random PIN before any input, so only the generated value is
    /// compared in Enter.
    /// </summary>
    private string password = "4556";

    public GameObject camera;
    public GameObject atmPanel;
    public GameObject codeField;
    public GameObject amountField;
    public GameObject balanceField;
    public GameObject hint;
    public GameObject digits;
    public GameObject amounts;
    public GameObject msg;
    public GameObject cash;
    public GameObject money;
    public GameObject range;

    /// <summary>
    /// Characters typed in the current stage; entry stops at 4 for the PIN and 5 for the amount,
    /// and ClearCode stops at 0.
    /// </summary>
    private int digitCount = 0;
    /// <summary>
    /// Cash shown so far in the count-up, and the value written to PlayerPrefs.
    /// </summary>
    private int cashAmount = 0;

    private string code = string.Empty;
    /// <summary>
    /// Single builder shared by both stages; code is always rebuilt from it, so the two hold the
    /// same text.
    /// </summary>
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    /// <summary>
    /// False during PIN entry, true once the PIN matches; every input handler branches on it.
    /// </summary>
    bool amountSection;
    /// <summary>
    /// Set by an accepted withdrawal; starts the count-up in Update.
    /// </summary>
    bool increase;
    int withdrawal;
    int hintPresses;
    public AudioClip inc;

    /// <summary>
    /// 1 lets the next atmTag entry move the player into the machine; set to 2 while there and back
    /// to 1 on trigger exit.
    /// </summary>
    int once = 1;
    /// <summary>
    /// Guards the completion step in Update so completeMission is scheduled once.
    /// </summary>
    bool completing;
    // Start is called before the first frame update
    void Start()
    {

        balanceField.GetComponent<Text>().text = "Balance" + balance;
        // Each Random.Range(0, 10) call gives 0 to 9 because the int maximum is exclusive; four
        // are joined, e.g. 0, 4, 7, 2 gives "0472". Leading zeros stay, which matters because
        // Enter compares strings.
        password = UnityEngine.Random.Range(0, 10) + string.Empty + UnityEngine.Random.Range(0, 10) + string.Empty + UnityEngine.Random.Range(0, 10) + string.Empty + UnityEngine.Random.Range(0, 10);
        // The hint text is the PIN itself, shown on ATM entry and toggled by passwordHint.
        hint.GetComponent<Text>().text = password;
        cash.GetComponent<Text>().text = string.Empty + cashAmount + "$";
    }

    // Update is called once per frame
    void Update()
    {
        // Counts up 100 per frame until cashAmount reaches withdrawal, e.g. withdrawal = 500 shows
        // 0, 100 ... 500 and stops at 500.
        if (increase == true)
        {
            if (cashAmount < withdrawal)
            {
                GameManager.obj.GetComponent<AudioSource>().PlayOneShot(inc);
                // Math.Min stops the last step at withdrawal, e.g. withdrawal 750 counts 700 then
                // 750 rather than 800.
                cashAmount = Math.Min(cashAmount + 100, withdrawal);
                cash.GetComponent<Text>().text = string.Empty + cashAmount + " $";
                increase = true;
            }
        }
        // Fires once, when the count reaches 500; completeMission saves the amount withdrawn once
        // the count ends.
        if (cashAmount >= 500 && !completing)
        {
            completing = true;
            // Saved the moment the count reaches 500; completeMission writes again after the delay
            // with the count reached by then.
            PlayerPrefs.SetInt("cash", cashAmount);
            Invoke("completeMission", 2.0f);
        }
    }
    void completeMission()
    {
        PlayerPrefs.SetInt("cash", cashAmount);
        GameManager.obj.LevelComplete(true);
    }
    private void OnTriggerExit(Collider col)
    {
        // Runs for any collider leaving, not only atmTag, and re-enables whatever object left.
        GameManager.obj.EnablerDisabler(col.gameObject, true);
        once = 1;
    }
    private void OnTriggerEnter(Collider col)
    {
        // Matched by object name, not by tag.
        if (col.gameObject.name == "atmTag")
        {
            // Called on every atmTag entry, outside the once check.
            GameManager.obj.miniMapOff(false);
            if (once == 1)
            {
                // Snaps position and rotation to the ATM marker, then freezes every position and
                // rotation axis so physics cannot move the player off it.
                transform.position = col.gameObject.transform.position;
                transform.eulerAngles = col.gameObject.transform.eulerAngles;
                gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                GameManager.obj.mainCameraOnoff(false);
                GameManager.obj.EnablerDisabler(camera, true);
                GameManager.obj.fadeIn(0.5f);
                GameManager.obj.controls(false, false);

                GameManager.obj.EnablerDisabler(atmPanel, true);
                GameManager.obj.EnablerDisabler(hint, true);
                once = 2;
            }
        }
    }

    /// <summary>
    /// Returns from the machine to free movement: restores controls, frees position with rotation
    /// still frozen, and resets the panels to the PIN stage with the keypad showing; code and
    /// digitCount are left as they are.
    /// </summary>
    void controlBack()
    {
        GameManager.obj.miniMapOff(true);
        GameManager.obj.EnablerDisabler(atmPanel, false);
        GameManager.obj.controls(true, true);

        // Constraints are a flags value, so the second assignment replaces the first; the net
        // result frees position and keeps the three rotation axes frozen.
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

        GameManager.obj.EnablerDisabler(codeField, true);
        GameManager.obj.EnablerDisabler(amountField, false);
        GameManager.obj.EnablerDisabler(hint, false);
        GameManager.obj.EnablerDisabler(digits, true);
        GameManager.obj.EnablerDisabler(amounts, false);

        GameManager.obj.fadeIn(0.5f);
        amountSection = false;
    }
    /// <summary>
    /// Shared digit entry: up to 4 digits for the PIN, up to 5 for the amount; digitCount counts
    /// typed characters and gates both limits.
    /// </summary>
    public void enterCode(string digit)
    {

        GameManager.obj.EnablerDisabler(msg, false);
        animationPlayer(gameObject, "codeEntering");
        if (amountSection == false)
        {
            if (digitCount < 4)
            {
                digitCount++;
                // Append returns the same builder, so code always mirrors sb.
                code = sb.Append(digit).ToString();
                codeField.GetComponent<Text>().text = string.Empty + code;
            }
        }
        // enterCode never changes amountSection, so only one of the two branches runs per call.
        if (amountSection == true)
        {
            if (digitCount < 5)
            {
                digitCount++;
                code = sb.Append(digit).ToString();

                amountField.GetComponent<Text>().text = string.Empty + code;
            }
        }
    }


    public void ClearCode()
    {
        GameManager.obj.EnablerDisabler(msg, false);
        animationPlayer(gameObject, "codeEntering");
        if (amountSection == true)
        {

            // Guarding on digitCount keeps Remove off an empty string; e.g. "750" becomes "75" and
            // digitCount drops from 3 to 2.
            if (digitCount > 0)
            {
                // Replaces the whole builder text with the string minus its last character,
                // keeping sb and code in step.
                code = sb.Replace(sb.ToString(), code.Remove(code.Length - 1, 1)).ToString();
                amountField.GetComponent<Text>().text = string.Empty + code;
                digitCount--;
            }
        }

        if (amountSection == false)
        {
            if (digitCount > 0)
            {
                code = sb.Replace(sb.ToString(), code.Remove(code.Length - 1, 1)).ToString();
                codeField.GetComponent<Text>().text = string.Empty + code;
                digitCount--;
            }
        }
    }

    /// <summary>
    /// In the amount stage an empty entry counts as out of range, so Enter with no digits takes
    /// nothing off the balance.
    /// </summary>
    public void Enter()
    {
        GameManager.obj.EnablerDisabler(msg, false);
        animationPlayer(gameObject, "codeEntering");
        if (amountSection == true)
        {

            if (code.Length > 0)
            {
                // At most five digits reach here, so int.Parse cannot overflow; with no digits,
                // withdrawal keeps its old value, which the length check below ignores.
                withdrawal = int.Parse(code);
            }

            // Accepted amounts 500 to 3000 inclusive; the count-up in Update then runs up to
            // withdrawal.
            if (code.Length > 0 && withdrawal <= 3000 && withdrawal >= 500)
            {
                // Balance drops at acceptance, before the count-up shows the cash.
                balance -= withdrawal;
                GameManager.obj.EnablerDisabler(money, true);
                GetComponent<IKControl>().enabled = true;
                increase = true;
                // Clears the entry so the next amount starts fresh; the field then shows the empty
                // code.
                nulling();
                amountField.GetComponent<Text>().text = string.Empty + code;
            }
            else
            {
                // Shows the out-of-range message; EnterAmount hides it again.
                GameManager.obj.EnablerDisabler(range, true);
                if (digitCount > 0)
                {
                    nulling();
                    amountField.GetComponent<Text>().text = string.Empty + code;
                }
            }
            balanceField.GetComponent<Text>().text = "Balance" + balance;
        }
        if (amountSection == false)
        {
            // String comparison, so all four characters including leading zeros must match; e.g.
            // "047" fails against "0472".
            if (password == code)
            {
                GameManager.obj.EnablerDisabler(codeField, false);
                GameManager.obj.EnablerDisabler(amountField, true);
                GameManager.obj.EnablerDisabler(hint, false);
                GameManager.obj.EnablerDisabler(amounts, true);

                // nulling resets digitCount, so the amount stage starts with its full five-digit
                // allowance.
                nulling();
                codeField.GetComponent<Text>().text = string.Empty + code;
                amountSection = true;
            }
            else
            {
                if (digitCount > 0)
                {
                    // A wrong PIN shows msg and clears the entry; Enter with nothing typed does
                    // nothing in this stage.
                    GameManager.obj.EnablerDisabler(msg, true);
                    nulling();
                    codeField.GetComponent<Text>().text = string.Empty + code;

                }
            }
        }
    }

    public void Exit()
    {
        animationPlayer(gameObject, "codeEntering");
        // Only clears the current entry; the machine stays open.
        if (code.Length != 0)
        {
            nulling();
        }
    }
    public void otherAmount()
    {
        animationPlayer(gameObject, "codeEntering");
        if (code.Length != 0)
        {
            nulling();
        }
        // Switches from the preset amount buttons to the digit keypad for a typed amount.
        GameManager.obj.EnablerDisabler(amounts, false);
        GameManager.obj.EnablerDisabler(digits, true);
    }
    public void EnterAmount(string value)
    {
        animationPlayer(gameObject, "codeEntering");
        GameManager.obj.EnablerDisabler(range, false);

        // Any partial entry is discarded, so a preset replaces rather than appends.
        if (code.Length != 0)
        {
            nulling();
        }
        code = sb.Append(value).ToString();
        amountField.GetComponent<Text>().text = string.Empty + code;
        // Preset amounts set digitCount to their length so ClearCode and the 5-digit limit act on
        // them like typed digits.
        digitCount = value.Length;
    }
    /// <summary>
    /// Each call flips the hint's visibility; hintPresses parity holds the state.
    /// </summary>
    public void passwordHint()
    {
        if (hintPresses % 2 == 0)
        {
            GameManager.obj.EnablerDisabler(hint, true);
            hintPresses++;
        }
        else
        {
            GameManager.obj.EnablerDisabler(hint, false);
            hintPresses++;
        }
    }

    /// <summary>
    /// Empties code and the builder, and sets digitCount back to 0; code ends as an empty string,
    /// not null.
    /// </summary>
    void nulling()
    {
        digitCount = 0;
        // StringBuilder.Replace throws on an empty search string, so this needs non-empty text;
        // each caller reaches it only after checking code, digitCount or a PIN match.
        code = sb.Replace(sb.ToString(), null).ToString();
    }
    void animationPlayer(GameObject gb, string name)
    {
        gb.GetComponent<Animator>().Play(name);
    }
}
