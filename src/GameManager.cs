/*
 * Runs one gameplay scene. At start it reads the saved level index, turns on that level's object
 * and player, and points the follow camera and minimap at the player. It then freezes time while
 * the level's objective is typed into a dialog. Closing the objective restores time, shows the
 * level's controls and starts the countdown. Update watches the countdown: on time-up it shows the
 * watch-video dialog, whose bar drains to a fail unless a button ends it first. Restart, next and
 * home show a loading bar, then load a scene 2 seconds later.
 */
using System.Collections;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	public GameObject levels;
	[HideInInspector]
	public GameObject mainCamera;
	public GameObject joyStick;
	public GameObject touchPad;
	[HideInInspector]
	public GameObject fade;
	[HideInInspector]
	public GameObject objectives;
	[HideInInspector]
	public GameObject cameraScript;
	public GameObject loading;
	public GameObject miniMap;
	public GameObject timerObj;
	public GameObject[] Players;
	public GameObject LevelCompleteDialouge;
	public GameObject LevelCompleteDialougeFinal;
	public GameObject LevelFailedDialouge;
	public GameObject ExitDialouge;
	public GameObject PauseDialouge;
	public GameObject topBar;
	public AudioClip ButtonSound;
	public AudioClip DialougePopup;
	public GameObject watchVideoDialouge;
	public GameObject noVideoDialouge;
	public GameObject Dialog_Background;

	private int levelNo;
	private int unlockedLevels;
	private timeReverse time;
	private int b;
	private bool timerWatch;
	private bool Filler;
	private int a = 1;
	private int timeUpOnce = 1;
	private int outcomeOnce = 1;

	public static bool isDemoPick = false;
	public static bool isPicked = false;
	private selectObjects selection;
	public bl_MiniMap map;
	public static GameManager obj;

	/// <summary>
	/// Returns obj if set. Otherwise it uses the first GameManager found in the scene, and if there
	/// is none it creates a new GameObject carrying one. A created instance has none of the
	/// inspector references set.
	/// </summary>
	public static GameManager instance 
	{ 
		get
		{ 
			if(obj == null)
			{
				obj = FindObjectOfType(typeof(GameManager)) as GameManager;
				if(obj == null)
				{
					GameObject newgm = new GameObject("GameManager");
					obj = newgm.AddComponent<GameManager>();
				}
			}
			return obj; 
		}
	
	}
	/// <summary>
	/// The first instance to wake claims obj. A later duplicate destroys its own GameObject, so obj
	/// keeps pointing at the first.
	/// </summary>
	void Awake() 
	{
		if (obj == null) 
		{
			obj = gameObject.GetComponent<GameManager>();
		} 

		else if (this != obj) 
		{
			Destroy(gameObject);    
		}
	}
	void Start()
	{
		// GetInt returns 0 for a missing key, so 0 is treated as unset. A saved balance of exactly
		// 0 is therefore also replaced with 250.
		if(PlayerPrefs.GetInt("cash") == 0)
		{
			PlayerPrefs.SetInt("cash",250);
			
		}
		timerWatch = false;
		// Time is frozen while the objective shows. typeObjective waits with
		// WaitForSecondsRealtime, so the typing still advances.
		Time.timeScale = 0;
		isPicked = false;
		isDemoPick = false;
		time = FindObjectOfType<timeReverse>();
		// Both controls stay hidden until onCloseObjective picks the set for this level.
		controls(false,false);
		// levelNo indexes Players, the children of levels and the switches below, so it must lie
		// within 0..9 and within those arrays.
		levelNo = PlayerPrefs.GetInt("LevelNo");
		unlockedLevels = PlayerPrefs.GetInt("UnlockedLevels");
		setMainCamera(Players[levelNo]);
		setTargetmap(Players[levelNo]);
		levels.transform.GetChild(levelNo).gameObject.SetActive(true);
		EnablerDisabler(objectives,true);
		anim(objectives,"dialogIn");
		Dialog_Background.SetActive(true);
		// Starts the objective typing, which enables the dialog's close button only when it
		// finishes.
		setTime(levelNo);
		selection = FindObjectOfType<selectObjects>();
		// GetFloat returns 0 when no volume has been saved. In that case this scene's audio is
		// silent until the main menu stores a value.
		float vol = PlayerPrefs.GetFloat("volume");
		GetComponent<AudioSource>().volume = vol;
	}
	void Update()
	{
		// timeUpOnce gates this so the time-up dialog opens once. It is set to 2 here and in onOk,
		// and only watchVideoButton("time") sets it back to 1.
		if(timerObj.GetComponent<timeReverse>().isEnd() && timeUpOnce == 1)
		{
			
			controls(false,false);
			GetComponent <AudioSource>().PlayOneShot (DialougePopup);
			watchVideoDialouge.SetActive(true);
			anim(watchVideoDialouge,"dialogIn");
			timerWatch = true;
			timeUpOnce = 2;
		}

		// Adds 0.01 per frame, not per second. The bar is full after 100 frames, and the scene
		// load comes 2 scaled seconds after Filler is set.
		if(Filler)
		{
			loading.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount += 0.01f;
		}

		if(timerWatch)
		{
			// Drains 0.003 per frame, so a full bar empties in about 334 frames. Image clamps
			// fillAmount at 0, which lets the exact == 0 test below succeed.
			watchVideoDialouge.transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount -= 0.003f;
		}
		if(watchVideoDialouge.transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount == 0 && timerWatch)
		{
			timerWatch = false;
			watchVideoDialouge.SetActive(false);
			LevelFailed(true);

		}
	}

	void vidWatchDelay()
	{
		watchVideoDialouge.SetActive(true);
	}

	/// <summary>
	/// Plays the dialog's out animation and fails the level. The dialog is not deactivated here.
	/// </summary>
	public void onLaterVid()
	{
		anim(watchVideoDialouge,"dialogOut");
		LevelFailed(true);
	}

	void vidWatchDelayoff()
	{
		watchVideoDialouge.SetActive(false);
	}

	public void onvidNotOk()
	{
		watchVideoDialouge.SetActive(false);
		anim(noVideoDialouge,"dialogOut");
		LevelFailed(true);
	}

	/// <summary>
	/// Appends one character every 0.07 s of real time to the Text on child 0, so a 30-character
	/// objective takes 2.1 s. Child 2's button becomes interactable only after the last character.
	/// </summary>
	IEnumerator typeObjective(string objectiveText)
	{
		for(int i = 0; i < objectiveText.Length; i++)
		{
			yield return new WaitForSecondsRealtime(0.07f);
			objectives.transform.GetChild(0).gameObject.GetComponent<Text>().text = objectives.transform.GetChild(0).gameObject.GetComponent<Text>().text + objectiveText[i];
		}
		objectives.transform.GetChild(2).gameObject.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// fadeOut and objclose are scheduled with Invoke, which counts scaled time. They fire only
	/// because timeScale is set to 1 here.
	/// </summary>
	public void onCloseObjective()
	{
		Dialog_Background.SetActive(false);
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		fadeIn(0.3f);
		Time.timeScale = 1;
		// Levels 2, 5 and 9 get the touch pad only. The others also get the joystick. Any other
		// levelNo leaves both controls hidden.
		switch(levelNo)
		{
			case 0:
			case 1:
			case 3:
			case 4:
			case 6:
			case 7:
			case 8:
				controls(true,true);
				break;
			case 2:
			case 5:
			case 9:
				controls(false,true);
				break;
		}
		timerObj.GetComponent<timeReverse>().start();
		anim(objectives,"dialogOut");
		Invoke("objclose",2);
	}
	void objclose()
	{
		EnablerDisabler(objectives,false);
	}

	public void cameraSetSelectionObj(GameObject gb)
	{
		selection.getCamera(gb);
	}

	public void setMainCamera(GameObject gb)
	{
		cameraScript.GetComponent<VehicleCameraController>().setting(gb.transform);
	}

	public void setDistanceRuntime(float d)
	{
		cameraScript.GetComponent<VehicleCameraController>().smoothFollowSettings.distance = d;
	}

	public void setHeightRuntime(float d)
	{
		cameraScript.GetComponent<VehicleCameraController>().smoothFollowSettings.height = d;
	}

	/// <summary>
	/// Setting timeUpOnce here keeps the time-up dialog from opening again during the 0.5 s before
	/// the fail.
	/// </summary>
	public void onOk()
	{
		timeUpOnce = 2;
		Invoke("onOkDelay",0.5f);
	}

	void onOkDelay()
	{
		watchVideoDialouge.SetActive(false);
		noVideoDialouge.SetActive(false);
		LevelFailed(true);
	}
	/// <summary>
	/// timeScale is set to 1 because restartdelay is invoked on scaled time, and this is called
	/// from dialogs shown while time is frozen.
	/// </summary>
	public void reStart()
	{
		Time.timeScale = 1;
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		controls(false,false);
		miniMapOff(false);
		loading.SetActive(true);
		Filler = true;
		Invoke("restartdelay",2);

	}

	void restartdelay()
	{
		Application.LoadLevel("GamePlay");
	}

	public void miniMapOff(bool value)
	{
		miniMap.SetActive(value);
	}

	public void topBarOnOff(bool v)
	{
		topBar.SetActive(v);
	}

	public void topBarCash(int v)
	{
		topBar.transform.GetChild(1).gameObject.GetComponent<Text>().text =  v + "$";
	}

	/// <summary>
	/// value is passed to EnablerDisabler, so the dialog is activated only when value is true.
	/// </summary>
	public void LevelFailed(bool value)
	{
		Dialog_Background.SetActive(true);
		// outcomeOnce lets only the first outcome show. After a fail or completion, later
		// LevelFailed or LevelComplete calls change nothing but the background. Loading the scene
		// again creates a new instance with outcomeOnce back at 1.
		if(outcomeOnce == 1)
		{
			
			// Goes through the static obj, which is this component whenever this is the registered
			// instance.
			GameManager.obj.miniMapOff(false);
			
			outcomeOnce++;
			GetComponent <AudioSource>().PlayOneShot (DialougePopup);
			Time.timeScale = 0;
			EnablerDisabler(LevelFailedDialouge,value);
			anim(LevelFailedDialouge,"dialogIn");
			controls(false,false);
		}
	}

	public void LevelComplete(bool value)
	{
		Dialog_Background.SetActive(true);
		if(outcomeOnce == 1)
		{
			GameManager.obj.miniMapOff(false);
			GetComponent <AudioSource>().PlayOneShot (DialougePopup);
			Time.timeScale = 0;
			outcomeOnce++;
			// Level index 9 gets the final completion dialog; every other index gets the regular
			// one.
			if(levelNo == 9)
			{
				EnablerDisabler(LevelCompleteDialougeFinal,value);
				anim(LevelCompleteDialougeFinal,"dialogIn");
			}
			else
			{
				EnablerDisabler(LevelCompleteDialouge,value);
				anim(LevelCompleteDialouge,"dialogIn");
			}
			// Unlocks only when the level just finished is the highest unlocked one. Replaying an
			// earlier level leaves UnlockedLevels and stars unchanged. Finishing level 3 with
			// unlockedLevels 3 stores 4.
			if(unlockedLevels == levelNo)
			{
				PlayerPrefs.SetInt("UnlockedLevels",unlockedLevels + 1);
				PlayerPrefs.SetInt("stars",unlockedLevels + 1);

			}
			controls(false,false);
		}
	}

	/// <summary>
	/// The saved LevelNo is incremented before the reload, so Start in the next GamePlay scene
	/// opens the following level.
	/// </summary>
	public void OnNext()
	{
		Time.timeScale = 1;
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		PlayerPrefs.SetInt("LevelNo",PlayerPrefs.GetInt("LevelNo") + 1);
		controls(false,false);
		miniMapOff(false);
		loading.SetActive(true);
		Filler = true;
		Invoke("nextDelay",2);
	}

	void nextDelay()
	{
		Application.LoadLevel("GamePlay");
	}
	/// <summary>
	/// Same sequence as reStart, but the delayed load goes to MainMenu.
	/// </summary>
	public void OnHome()
	{
		Time.timeScale = 1;
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		print("sada");
		controls(false,false);
		miniMapOff(false);
		loading.SetActive(true);
		Filler = true;
		Invoke("homedelay",2);
	}
	void homedelay()
	{
		Application.LoadLevel("MainMenu");
	}
	/// <summary>
	/// Freezes time and labels the pause dialog. OnResume undoes both.
	/// </summary>
	public void OnPause()
	{
		Dialog_Background.SetActive(true);
		Time.timeScale = 0;
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		// levelNo is zero-based, so index 0 shows as "Level 1".
		PauseDialouge.transform.GetChild(0).GetComponent<Text>().text = "Level " + (levelNo + 1);
		PauseDialouge.SetActive(true);
		anim(PauseDialouge,"dialogIn");
		GetComponent <AudioSource>().PlayOneShot (DialougePopup);
	}
	/// <summary>
	/// Freezes time behind the exit dialog. OnNo restores time and hides the dialog after a 1 s
	/// scaled delay.
	/// </summary>
	public void OnExit()
	{
		Time.timeScale = 0;
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		ExitDialouge.SetActive(true);
		GetComponent <AudioSource>().PlayOneShot (DialougePopup);
	}
	public void OnYes()
	{
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		Application.Quit();
	}

	public void OnNo()
	{
		a = 1;
		Time.timeScale = 1;
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		anim(ExitDialouge,"dialogOut");
		Invoke("exitdelay",1);
	}
	void exitdelay()
	{
		ExitDialouge.SetActive(false);
	}
	/// <summary>
	/// Clears the background and restores time. Controls are not changed by pausing, so they need
	/// no restore here.
	/// </summary>
	public void OnResume()
	{
		Dialog_Background.SetActive(false);
		Time.timeScale = 1;
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		PauseDialouge.SetActive(false);
		anim(PauseDialouge,"dialogOut");
	}

	public void OnMoreApps()
	{
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Dev+Team");
	}

	public void OnRateUs()
	{
		GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.supermarket.shopping.mall.cashier");
	}

	/// <summary>
	/// stick toggles the joystick and touch toggles the touch pad.
	/// </summary>
	public void controls(bool stick,bool touch)
	{
		joyStick.SetActive(stick);
		touchPad.SetActive(touch);
	}

	public void mainCameraOnoff(bool value)
	{
		EnablerDisabler(mainCamera,value);
	}

	public void EnablerDisabler(GameObject gb,bool value)
	{
		gb.SetActive(value);
	}
	/// <summary>
	/// Shows the fade overlay for t scaled seconds. While timeScale is 0 the overlay stays up.
	/// </summary>
	public void fadeIn(float t)
	{
		fade.SetActive(true);
		Invoke("fadeOut",t);
	}
	public void fadeOut()
	{
		fade.SetActive(false);
	}
	/// <summary>
	/// Each level sets its timer, its minimap state and its objective text. Levels 0, 1, 2, 8 and 9
	/// also show the top bar's cash text. For any levelNo outside 0..9, no timer or text is set and
	/// the objective close button never becomes clickable.
	/// </summary>
	void setTime(int levelNo)
	{
		switch (levelNo)
		{
			case 0:
				topBar.transform.GetChild(1).gameObject.SetActive(true);
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(2,59);
				StartCoroutine(typeObjective("Widthdraw some money from Atm"));
				break;
			case 1:
				topBar.transform.GetChild(1).gameObject.SetActive(true);
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(2,59);
				StartCoroutine(typeObjective("Pick cart and purchase two items ( Juice & Fish Meat )."));
				break;
			case 2:
				topBar.transform.GetChild(1).gameObject.SetActive(true);
				miniMapOff(false);
				timerObj.GetComponent<timeReverse>().setTime(1,30);
				StartCoroutine(typeObjective("Make the bill of purchased items."));
				break;
			case 3:
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(3,59);
				StartCoroutine(typeObjective("pick items from floor and place them to reck."));
				break;
			case 4:
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(3,30);
				StartCoroutine(typeObjective("Pick juice bottles and place these bottle into frige."));
				break;
			case 5:
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(1,30);
				StartCoroutine(typeObjective("Lady needs some help,Arrest the thief"));
				break;
			case 6:
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(2,30);
				StartCoroutine(typeObjective("Pick the carts from different points, place them to right position."));
				break;
			case 7:
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(2,30);
				StartCoroutine(typeObjective("Pick garbage from floor and put into this trash box."));
				break;
			case 8:
				topBar.transform.GetChild(1).gameObject.SetActive(true);
				miniMapOff(true);
				timerObj.GetComponent<timeReverse>().setTime(1,30);
				StartCoroutine(typeObjective("Pick cart and purchase two pizzas"));
				break;
			case 9:
				topBar.transform.GetChild(1).gameObject.SetActive(true);
				miniMapOff(false);
				timerObj.GetComponent<timeReverse>().setTime(1,30);
				StartCoroutine(typeObjective("Make the bill of purchased items"));
				break;
		}
	}

	/// <summary>
	/// Forwards both turn speeds to the ThirdPersonCharacter on the current level's player.
	/// </summary>
	public void setMove(float m_MovingTurnSpeed,float m_StationaryTurnSpeed)
	{
		Players[levelNo].GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().setMoment(m_MovingTurnSpeed,m_StationaryTurnSpeed);
	}

	public void setTargetmap(GameObject g)
	{
		map.GetComponent<bl_MiniMap>().SetTarget(g);
	}
	/// <summary>
	/// Plays the named Animator state on g. The callers use "dialogIn" and "dialogOut".
	/// </summary>
	private void anim(GameObject g,string s)
	{
		g.GetComponent<Animator>().Play(s);
	}

	/// <summary>
	/// Only "time" is handled; any other value just prints. It resets the countdown bar to full so
	/// the next time-up dialog drains from 1, restarts the timer and sets timeUpOnce to 1 again.
	/// </summary>
	public void watchVideoButton(string value)
	{
		print("select->>>>>>>>>>>>>>>>>>>>>>>>>>gameobject");
		switch (value)
		{
			case "time":
				print("select->>>>>>>>>>>>>>>>>>>>>>>>>>gameobject");
				watchVideoDialouge.SetActive(false);
				watchVideoDialouge.transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 1;
				timerWatch = false;
				// These times repeat the ones in setTime, and the control sets repeat
				// onCloseObjective, so the resumed attempt matches a fresh start. Keep the three
				// switches in step.
				switch (levelNo)
				{
					case 0:
						timerObj.GetComponent<timeReverse>().setTime(2, 59);
						controls (true, true);
						break;
					case 1:
						timerObj.GetComponent<timeReverse>().setTime(2, 59);
						controls (true, true);

						break;
					case 2:
					print ("s");
						timerObj.GetComponent<timeReverse>().setTime(1, 30);
						controls (false, true);

						break;
					case 3:
						timerObj.GetComponent<timeReverse>().setTime(3, 59);
						controls (true, true);

						break;
					case 4:
						timerObj.GetComponent<timeReverse>().setTime(3, 30);
						controls (true, true);

						break;
					case 5:
						timerObj.GetComponent<timeReverse>().setTime(1, 30);
						controls (false, true);

						break;
					case 6:
						timerObj.GetComponent<timeReverse>().setTime(2, 30);
						controls (true, true);

						break;
					case 7:
						timerObj.GetComponent<timeReverse>().setTime(2, 30);
						controls (true, true);

						break;
					case 8:
						timerObj.GetComponent<timeReverse>().setTime(1, 30);
						controls (true, true);

						break;
					case 9:
						timerObj.GetComponent<timeReverse>().setTime(1, 30);
						controls (false, true);

						break;
				}
				// Restarting the timer before timeUpOnce returns to 1 lets the next isEnd check in
				// Update see the new countdown.
				timerObj.GetComponent<timeReverse>().start();
				timeUpOnce = 1;
				break;
		}
	}
}
