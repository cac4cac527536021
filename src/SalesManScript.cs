/*
 * Drives a two-item checkout scene. Start and the Invoke chain next, next2, next3 and next4, two
 * seconds apart, play greetings and walk-ins, then switch to the checkout camera, calculator and
 * cart. The calculator buttons call onDigitEnter, onClear, onOperatorEnter and onEqual, which
 * share the StringBuilder sb, its mirror code, the digit count and the parsed number1. onEqual
 * compares the typed number with price for item objNum; once both prices are right, billed is set,
 * Update shows the OK button and onOk charges the cash.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class SalesManScript : MonoBehaviour
{
	public GameObject[] things;
	public GameObject camera;
	public GameObject trafficPerson;
	public GameObject buyer;
	public GameObject cashCounterDoor;
	public GameObject calculator;
	public GameObject[] okCancel;
	public GameObject cart;
	private string s;
	int totalOnce = 1;
	/// <summary>
	/// Elements 0 and 1 are the two items that next4 animates in, and element 2 is the text that
	/// shows the current price.
	/// </summary>
	public GameObject[] cartThings;
	int price;
	int objNum ;
	StringBuilder sb = new StringBuilder();
	Vector3 temp;
	string code;
	int number1;
	int sum;
	int equal;
	string opp;
	int i = 1;
	int count;
	bool billed;
	void Start()
	{
		objNum = 0;
		price = 100;


		GameManager.obj.topBarCash (PlayerPrefs.GetInt("cash"));
		setIkTarget (trafficPerson, transform.GetChild (0).transform, null, null);
		trafficPerson.GetComponent<Animator> ().Play ("Standing Greeting");
		Invoke ("next", 2f);
	}
	void next()
	{
		cashCounterDoor.GetComponent<Animation>().Play("cashCounterDoorOpen");
		setIkTarget (gameObject, transform.GetChild (0).transform, null, null);

		gameObject.GetComponent<Animator> ().Play ("Standing Greeting");	
		Invoke ("next2", 2f);

	}
	void next2()
	{
		trafficPerson.GetComponent<SWS.splineMove> ().enabled = true;
		trafficPerson.GetComponent<Animator> ().Play ("Walk");
		setIkTarget (trafficPerson, null, trafficPerson.transform.GetChild (0).transform.GetChild (0).transform, trafficPerson.transform.GetChild (0).transform.GetChild (1).transform);
		setIkTarget (buyer, transform.GetChild (0).transform, buyer.transform.GetChild (0).transform.GetChild (0).transform, buyer.transform.GetChild (0).transform.GetChild (1).transform);
		buyer.GetComponent<Animator> ().Play ("Walk");
		Invoke ("next3",2f);
	}
	void next3()
	{


		cashCounterDoor.GetComponent<Animation>().Play("cashCounterDoorClose");
		buyer.GetComponent<Animator>().Play("Idle");
		GameManager.obj.fadeIn (0.3f);
		GameManager.obj.mainCameraOnoff (false);
		GameManager.obj.controls (false, false);
		camera.SetActive (true);
		things [0].SetActive (false);
		things[1].SetActive(true);
		calculator.SetActive (true);
		cart.SetActive (true);
		Invoke ("next4", 2f);
	}
	/// <summary>
	/// Called from next3 for the first item and again from onEqual for the second, using objNum and
	/// price as they stand at that moment.
	/// </summary>
	void next4()
	{
		cartThings [objNum].GetComponent<Animation> ().Play ("ObjectMoveIn");
		cartThings [2].GetComponent<Text> ().text = price + "$";

	}
	/// <summary>
	/// Each argument is written straight into IKControl, so passing null, as for the hands in Start
	/// or the head in next2, sets that target to null.
	/// </summary>
	void setIkTarget(GameObject g,Transform head,Transform right,Transform left)
	{
		g.GetComponent<IKControl>().leftHandObj = left;
		g.GetComponent<IKControl>().rightHandObj= right;
		g.GetComponent<IKControl>().lookObj = head;
	}

	void Update ()
	{
		// The flag totalOnce makes this block run once, on the first frame after both items are
		// paid.
		if (sum == 250&&billed&&totalOnce==1)
		{
			okCancel [0].SetActive (true);
			okCancel [1].SetActive (false);
			okCancel [2].SetActive (false);
			calculator.transform.GetChild(2).transform.GetChild(2).gameObject.SetActive(true);
			calculator.transform.GetChild(2).GetComponent<Text>().text = sum + "$";
			cart.GetComponent<Animation> ().Play ("cartout");
			totalOnce++;
		}
	}
	void complete()
	{
		GameManager.obj.LevelComplete (true);
	}


	public void onDigitEnter(string digit)
	{
		animationPlayer (gameObject,"codeEntering");
			// count caps the buffer at seven appends, so with single-digit input number1 stays at
			// most 9,999,999, inside int range.
			if (count < 7 ) {
				count++;
				code = sb.Append (digit).ToString ();
				calculator.transform.GetChild (0).gameObject.GetComponent<Text> ().text = string.Empty + code;
				number1 = int.Parse(code);
			}
	}
	public void onOperatorEnter(string op)
	{
		// Clears the digit buffer and its count so the next number starts fresh. number1 keeps its
		// value unless the operator is "+".
		nulling ();
		switch (op) {
		case "+":
			sum += number1;
			number1 = 0;
			break;
		}
	}
	public void onClear()
	{
		if (count > 0) {
			// Drops the last typed digit. When count is above zero, code holds at least one
			// character.
			code = sb.Replace (sb.ToString (), code.Remove (code.Length - 1)).ToString ();
			calculator.transform.GetChild (0).gameObject.GetComponent<Text> ().text = string.Empty + code;
			number1 = code.Length > 0 ? int.Parse (code) : 0;
			count--;
		}
	}
	public void onEqual()
	{
		calculator.transform.GetChild (0).gameObject.GetComponent<Text> ().text = string.Empty + code;
		animationPlayer (gameObject, "codeEntering");
		if (!string.IsNullOrEmpty (code)) {
			nulling ();
			// Example: with price 100, typing 100 hides the first item and shows its mark, then
			// the last block moves to objNum 1 and price 150; typing 150 next sets sum and billed.
			// Any other number fails the level.
			if (price == number1 && objNum <= 1) {
				cartThings [objNum].SetActive (false);
				calculator.transform.GetChild (2).transform.GetChild (objNum).gameObject.SetActive (true);
				calculator.transform.GetChild (0).gameObject.GetComponent<Text> ().text = string.Empty;
				nulling ();
				if (objNum == 1) {
					// sum is assigned the total of 100 and 150 directly, whatever onOperatorEnter
					// had added.
					sum = 250;
					billed = true;
				}
			}
			if (price != number1 && objNum <= 1) {
				print ("failder");
				GameManager.obj.LevelFailed (true);
			}
			// This block has to come last: run earlier, its change of price to 150 would make both
			// checks above see a mismatch and fail the level.
			if (price == number1 && objNum < 1) {

				objNum++;
				price = 150;
				next4 ();
			}
			print (objNum);
		}
	}
	private void nulling()
	{
		// The guard is needed because StringBuilder.Replace throws when its old value is empty,
		// which is the case when sb holds nothing.
		if (!string.IsNullOrEmpty (code)) {
			count = 0;
			code = sb.Replace (sb.ToString (), null).ToString ();
		}

	}
	private void animationPlayer(GameObject gb,string name)
	{
		gb.GetComponent<Animator> ().Play (name);

	}
	public void onOk()
	{
		if (sum == 250 && billed)
		{
			cart.SetActive (false);
			iTween.ScaleTo (calculator, iTween.Hash ("x",0,"y",0,"time",0.5f));
			GameManager.obj.fadeIn (0.2f);
			// Takes the 250 total from the stored cash, so 1000 becomes 750.
			PlayerPrefs.SetInt ("cash", PlayerPrefs.GetInt ("cash") - sum);
			GameManager.obj.topBarCash (PlayerPrefs.GetInt ("cash"));
			GameManager.obj.controls (false, true);
			GameManager.obj.mainCameraOnoff (true);
			cashCounterDoor.GetComponent<Animation> ().Play ("cashCounterDoorOpen");
			calculator.SetActive (false);
			camera.SetActive (false);
			buyer.GetComponent<Animator> ().Play ("Walk");
			things [1].SetActive (false);
			things [0].SetActive (true);
			setIkTarget(buyer,null, buyer.transform.GetChild (0).transform.GetChild (0).transform, buyer.transform.GetChild (0).transform.GetChild (1).transform);
			gameObject.GetComponent<Animator> ().Play ("Standing Greeting");
			Invoke ("complete", 3.5f);
		}

	}
	public void onCancel()
	{
		GameManager.obj.LevelFailed (true);
	}
}
