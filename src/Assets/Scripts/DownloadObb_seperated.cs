using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Same timed gate as DownloadObb, but it ends by loading the scene named in Stage asynchronously.
/// </summary>
public class DownloadObb_seperated : MonoBehaviour
{
	
	private string expPath;                                        // this is the path where our obbs are saved
	private ObscuredString logtxt;                                    // this is part of the diagnostics
	public string Stage;
	public string Result;
	
	private ObscuredBool alreadyLogged = false;            // this is part of the diagnostics
	public string nextScene = string.Empty;
	private ObscuredBool exit = false;                            // flagged when scene loading can continue
	private ObscuredBool loadStarted = false;                        // flagged when loading has started so GUI stuff can stop drawing
	
	private ObscuredFloat timer = 0;
	public float waitDelayTime = 8;	//지연시간
	public ObscuredBool RealBuild;

	ObscuredBool RunOK = false;

	public ObscuredBool StartPatch = false;
	public string text1, text2, text3;

	void Start()
	{
		//delay Time을 주자
		timer = Time.time + waitDelayTime;
		
		exit = false;
		loadStarted = false;

		// nextScene comes from Stage; if Stage is empty the gate opens but no scene ever loads.
		nextScene = Stage;
		StartPatch = true;
	}
	void OnGUI()
	{

		if(exit)                                                        // when we have all obbs or no obbs needed
		{
			if(Input.anyKeyDown)
				timer = Time.time;
			
			if(Time.time>=timer){	//delay Time / anyKey Return
				if((bool)(!loadStarted) && RunOK && nextScene!=string.Empty){
					Application.LoadLevelAsync(nextScene);                // so lets load in our next scene by name.
					// Set right after starting the load so later OnGUI calls don't start it again;
					// this object is not destroyed.
					loadStarted = true;
				}
			}
			return;
		}
		
		if(Application.platform!=RuntimePlatform.Android)
		{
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
