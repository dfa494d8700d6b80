using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// OnGUI gate: once exit and RunOK are set, it waits waitDelayTime seconds or for any key, then
/// calls PatchData and StartCheckLicense once and destroys itself.
/// </summary>
public class DownloadObb : MonoBehaviour
{
	
	private string expPath;                                        // this is the path where our obbs are saved
	private ObscuredString logtxt;                                    // this is part of the diagnostics
	
	public GameObject theOne;
	public GameObject splashScreen;
	public GameObject gameUI;
	public shooterRoot shrt;
	
	private ObscuredBool alreadyLogged = false;            // this is part of the diagnostics
	private string nextScene = "Stage0";
	private ObscuredBool exit = false;                            // flagged when scene loading can continue
	private ObscuredBool loadStarted = false;                        // flagged when loading has started so GUI stuff can stop drawing

	private ObscuredFloat timer = 0;
	public float waitDelayTime = 8;	//지연시간
	public ObscuredBool RealBuild;

	ObscuredBool RunOK = false;


	void log(string t)                                        // this just logs data to logbox and the unity console. useful for ingame diagnostics (on devices without a console)
	{
		logtxt += t + "\n";
		print ("MYLOG " + t);
	}

	// Use this for initialization
	void Start()
	{
		//delay Time을 주자
		timer = Time.time + waitDelayTime;
			
		exit = false;
		loadStarted = false;
	}


	void OnGUI()
	{
		if(exit)                                                        // when we have all obbs or no obbs needed
		{
			// A key press pulls the deadline to now, skipping the rest of the delay.
			if(Input.anyKeyDown)
				timer = Time.time;
			
			if(Time.time>=timer){	//delay Time / anyKey Return
				if((bool)!loadStarted && RunOK){
					shrt.PatchData();	//Load Option Data	
					shrt.StartCheckLicense();	//This is OK as Screen is "HIDED"

					// OnGUI can run several times per frame, so loadStarted and Destroy keep
					// PatchData from running twice.
					loadStarted = true;
					Destroy(gameObject);
				}
			}
			return;
		}

		// exit is only set on this branch and the RealBuild branch below; until then OnGUI returns
		// with nothing done.
		if(Application.platform!=RuntimePlatform.Android)
		{
			GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "Use GooglePlayDownloader only on Android device!");
			exit = true;
			RunOK = true;

			return;
		}

		if(!RealBuild)
		{
			exit = true;
			RunOK = true;
			return;
		}

	}
}
