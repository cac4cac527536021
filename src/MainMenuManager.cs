/*
 * Runs the main menu. On start it forces quality level 4, keeps the screen awake and applies the
 * saved volume to the camera's audio and the slider. Most buttons play a sound and act after a
 * short Invoke delay. Play shows a loading bar and loads the Selection scene. The settings dialog
 * freezes time, and while it is open Update copies the slider value into the audio each frame;
 * closing it saves that volume. The three quality buttons set levels 4, 2 and 0 and color the
 * matching Qbtns entry red, all others white.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour {

	public GameObject Background;
	public AudioClip ButtonSound,dialogeSound;
	public GameObject ExitButton;
	public GameObject PlayButton;
	public GameObject MoreAppsButton;
	public GameObject RateUsButton;
	public GameObject NoTouch;
	public GameObject loading;
	public GameObject quality;
	public GameObject volumeSlider;
	public GameObject btn;
	public GameObject exit;
	public Sprite red,white;
	public GameObject[] Qbtns;


	private bool Filler;
	private int a = 1;
	private bool checkQuality;
	private int q;
	// Use this for initialization
	void Start ()
	{
		// Quality is reset to 4 on every menu load, which is why Qbtns[0] starts highlighted. The
		// level picked in settings is not saved.
		QualitySettings.SetQualityLevel(4);
		q = QualitySettings.GetQualityLevel();
		Qbtns[0].GetComponent<Image>().color = Color.red;
		a = 1;
		Time.timeScale = 1;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Filler = false;
		float volu = PlayerPrefs.GetFloat ("volume");
		int chn = PlayerPrefs.GetInt ("Changevolume");
		// Both values at 0 mean volume was never set, so it defaults to 1. After the settings
		// dialog has opened, Changevolume is 1 and a saved volume of 0 stays muted.
		if (volu == 0 && chn == 0) 
		{
			PlayerPrefs.SetFloat ("volume", 1);
			volu = 1;
		} 
		Camera.main.GetComponent<AudioSource> ().volume = volu;
		volumeSlider.GetComponent<Slider> ().value = volu;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Unlike OnExit, this path leaves time running and NoTouch inactive.
		if (Input.GetKey (KeyCode.Escape)&&a==1) 
		{
			anim (exit,"dialogIn");
			exit.SetActive (true);
		}
		if(Filler)
		{
			loading.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount += 0.01f;
		}

		// checkQuality is true only from OnSetting until setGraphics, so the slider drives the
		// volume only while settings are open.
		if(checkQuality)
		{
			PlayerPrefs.SetInt ("Changevolume", 1);
			Camera.main.GetComponent<AudioSource> ().volume = volumeSlider.GetComponent<Slider> ().value;
		}
	}

	/// <summary>
	/// With the 0.5 s delay and the 2 s load delay, the scene changes about 2.5 scaled seconds
	/// after the tap.
	/// </summary>
	public void OnPlay()
	{
		Camera.main.GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		Invoke("PlayDelay",0.5f);
	}

	public void PlayDelay()
	{
		Filler = true;
		loading.SetActive(true);

		Invoke("NextSceneLoadDelay",2);
	}

	public void NextSceneLoadDelay()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene ("Selection");
	}
	public void OnMoreApps()
	{
		Camera.main.GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		Invoke("MoreAppsDelay",0.3f);
	}

	public void MoreAppsDelay()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Dev+Team");
	}
	public void OnRateUs()
	{
		Camera.main.GetComponent <AudioSource>().PlayOneShot (ButtonSound);
		Invoke("RateUsDelay",0.3f);
	}

	public void RateUsDelay()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.supermarket.shopping.mall.cashier");
	}

	public void OnExit()
	{
		NoTouch.SetActive (true);
		// Freezing time also stalls any pending scaled-time Invoke until OnNo restores timeScale.
		Time.timeScale = 0;
		exit.SetActive (true);
		Camera.main.GetComponent <AudioSource>().PlayOneShot (dialogeSound);
		anim (exit,"dialogIn");
		Invoke ("ExitDialogueDelay",.1f);
	}

	public void OnSetting()
	{
		NoTouch.SetActive (true);
		Time.timeScale = 0;
		quality.SetActive (true);
		Camera.main.GetComponent <AudioSource>().PlayOneShot (dialogeSound);
		anim (quality,"dialogIn");
		checkQuality = true;
	}

	/// <summary>
	/// Index 0 is the High button. OnMedium and OnLow mark indices 1 and 2 the same way.
	/// </summary>
	public void OnHigh()
	{
		QualitySettings.SetQualityLevel(4);
		Camera.main.GetComponent <AudioSource>().PlayOneShot (dialogeSound);
		for (int i = 0; i < Qbtns.Length; i++)
		{
			if(i != 0)
			{
				Qbtns[i].GetComponent<Image>().color = Color.white;
			}
			else
			{
				Qbtns[i].GetComponent<Image>().color = Color.red;

			}
		}

	}
	public void OnMedium()
	{
		QualitySettings.SetQualityLevel(2);
		Camera.main.GetComponent <AudioSource>().PlayOneShot (dialogeSound);
		for (int i = 0; i < Qbtns.Length; i++)
		{
			if(i != 1)
			{
				Qbtns[i].GetComponent<Image>().color = Color.white;
			}
			else
			{
				Qbtns[i].GetComponent<Image>().color = Color.red;

			}
		}
	}

	public void OnLow()
	{
		QualitySettings.SetQualityLevel(0);
		Camera.main.GetComponent <AudioSource>().PlayOneShot (dialogeSound);
		for (int i = 0; i < Qbtns.Length; i++)
		{
			if(i != 2)
			{
				Qbtns[i].GetComponent<Image>().color = Color.white;
			}
			else
			{
				Qbtns[i].GetComponent<Image>().color = Color.red;

			}
		}
	}

	/// <summary>
	/// timeScale goes back to 1 so that setGraphics, invoked on scaled time, runs 1.5 s later after
	/// the out animation.
	/// </summary>
	public void OnQualityExit()
	{
		NoTouch.SetActive (false);
		Time.timeScale = 1;
		anim (quality,"dialogOut");
		Invoke("setGraphics",1.5f);
	}

	void setGraphics()
	{
		quality.SetActive (false);
		checkQuality = false;
		// Saves the camera volume, which Update kept equal to the slider while the dialog was
		// open. GamePlay reads it back in its Start.
		PlayerPrefs.SetFloat ("volume", Camera.main.GetComponent<AudioSource> ().volume);
	}
	public void OnYes()
	{
		Time.timeScale = 1;
		Application.Quit();
	}

	public void YesDelay()
	{
		
	}
	public void OnNo()
	{
		NoTouch.SetActive (false);
		Time.timeScale = 1;
		a = 1;
		anim (exit,"dialogOut");
		Invoke("ExitDialogueDefaultDelay",1f);
	}

	public void ExitDialogueDefaultDelay()
	{
		exit.SetActive (false);
	}

	private void anim(GameObject g,string s)
	{
		g.GetComponent<Animator>().Play(s);
	}
}
