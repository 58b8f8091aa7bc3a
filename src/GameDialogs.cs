/*
 * Shows the success, failure, pause, game-over and time-up panels and hides the vehicle controls.
 * Dia_Success and Dia_Failed share diaCalled, so only the first of them to run in a scene takes
 * effect. After that Dia_Paused does nothing either. They set the static isGameOver and
 * TimeController.isGamePaused. Success also saves level progress and a cash floor. The Btn methods
 * load scenes, and Btn_Resume undoes pausing, including the joystick it hid.
 */
using UnityEngine;
using ChartboostSDK;




public class GameDialogs : MonoBehaviour {
	
	public GameObject success, failed, timesup,gameover,paused,allBG;
	public GameObject gearpad,breakpad,racepad,joystickpad;
	public static bool isGameOver;
	public GameObject jstick;
	public  GameObject btn_Paused;


    private AudioClip levelcomplete;
    private AudioClip levelfail;
    private bool diaCalled;
    private bool joystickstatus;
	
	
	void Start () 
    {
		// Static fields and the time scale survive a scene load, so each load resets them here; a
		// reload after time-up would otherwise stay frozen.
		Time.timeScale=1;
		isGameOver=false;
        diaCalled = false;
        joystickstatus = false;
		// Replaces any inspector value; ShowAdd hides this object.
		btn_Paused = GameObject.Find ("UILayer/pause");
        levelcomplete = Resources.Load<AudioClip>("complete");
        levelfail = Resources.Load<AudioClip>("fail");
        
	}
	
	void Update () {
		
	}

	public void ShowAdd()
	{
		btn_Paused.SetActive (false);
	}

    public void Dia_Success()
    {
        if (!diaCalled)
        {
            diaCalled = true;
            isGameOver=true;
            TimeController.isGamePaused = true;
            if (Application.platform == RuntimePlatform.Android)
            {
                CBExternal.showInterstitial(CBLocation.Default);
                Debug.Log("*** Chartboost Interstitial() Called  ");
            }
            audio.PlayOneShot(levelcomplete);
            success.SetActive(true);
            allBG.SetActive(true);
            DisableVehControls(false);
            joystickpad.SetActive(false);
			ShowAdd ();
			
		
            // Records the current build index as the highest unlocked level only if it is larger.
            if (PlayerPrefs.GetInt("LevelOpen") < Application.loadedLevel)
                PlayerPrefs.SetInt("LevelOpen",Application.loadedLevel);

            // Cash is raised to at least 1000 per level past index 2, so at index 5 it becomes at
            // least 3000. It is never lowered, and at index 2 or below the floor has no effect.
            int cash = PlayerPrefs.GetInt("Cash");
            int floor = (Application.loadedLevel-2) * 1000;
            if (cash < floor)
            {
                PlayerPrefs.SetInt("Cash",floor);
            }
        }
    }
	
	public void Dia_Failed()
	{
        if (!diaCalled)
        {
            diaCalled = true;
			isGameOver=true;
            TimeController.isGamePaused = true;
            audio.PlayOneShot(levelfail);
            failed.SetActive(true);
            allBG.SetActive(true);
            DisableVehControls(false);
            joystickpad.SetActive(false);
			ShowAdd ();
            if (Application.platform == RuntimePlatform.Android)
            {
                CBExternal.showInterstitial(CBLocation.Default);
                Debug.Log("*** Chartboost Interstitial() Called  ");
            }
			
		}
	}
	public void Dia_Paused(bool show)
	{
        if (!diaCalled)
        {
            paused.SetActive(show);
            allBG.SetActive(show);
            // If the joystick is showing, pausing only hides it and remembers that in
            // joystickstatus; otherwise the pedal pads are toggled.
            if(joystickpad.activeSelf)
            {
                joystickpad.SetActive(false);
                joystickstatus = true;
            }
            else
            DisableVehControls(!show);
        }
    }
    public void Dia_GameOver()
    {
        TimeController.isGamePaused = true;
        gameover.SetActive(true);
        allBG.SetActive(true);
        DisableVehControls(false);
		ShowAdd ();
    }
    public void Dia_TimesUp()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            CBExternal.showInterstitial(CBLocation.Default);
            Debug.Log("*** Chartboost Interstitial() Called  ");
        }
        audio.PlayOneShot(levelfail);
        TimeController.isGamePaused = true;
        // Time-up alone among the dialogs freezes time; Btn_Resume or the next scene's Start sets
        // it back to 1.
        Time.timeScale = 0;
        timesup.SetActive(true);
        allBG.SetActive(true);
        DisableVehControls(false);
         joystickpad.SetActive(false);
		ShowAdd ();
    }
    /// <summary>
    /// Passing true shows the pads only while Rotation.stopsteer is true; when it is false all
    /// three are hidden.
    /// </summary>
    public void DisableVehControls(bool active)
    {
        gearpad.SetActive(active); 
        breakpad.SetActive(active);
        racepad.SetActive(active);   
        if(!(Rotation.stopsteer)){
			gearpad.SetActive(false);
			breakpad.SetActive(false);
			racepad.SetActive(false); 
		}

    }
    public void Btn_Main()
    {
        Application.LoadLevel(0);

    }
    public void Btn_Restart()
    {
		// Alternates on each restart: when GamePlayAd is 0 an interstitial is requested on mobile
		// and the flag becomes 1, and otherwise it goes back to 0, so an ad is tried on every
		// second restart.
		if(PlayerPrefs.GetInt("GamePlayAd")==0)
		{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
		{
			HeyzapAds.start(AdNetworkID_Android.HEYZAP_PUBLISHER_ID, HeyzapAds.FLAG_NO_OPTIONS);
			HZInterstitialAd.fetch("default");
			HZInterstitialAd.show("default");
			
			
		}
		Debug.Log("Showing heyzap int gameplay");
		PlayerPrefs.SetInt("GamePlayAd",1);			
			
		}
		else
		{
			PlayerPrefs.SetInt("GamePlayAd",0);
		}
		Application.LoadLevel(Application.loadedLevel);
    }
    public void Btn_Next()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }
    public void Btn_Resume()
    {
        Dia_Paused(false);
        if (joystickstatus)
        {
            joystickpad.SetActive(true);
            joystickstatus = false;
        }

        TimeController.isGamePaused = false;
        Time.timeScale = 1;
    }
}
