/*
 * Fills the option screen labels on Start and again every frame through UpdateTextures. Each pass
 * writes the current texture limit and quality level back into the shared shooterRoot. It then
 * picks localized strings by index from the MainText string store. The Google and online-save rows
 * dim to 20% alpha whenever OnlineService is not 1.
 */
using UnityEngine;

public class UIOptionPanel : MonoBehaviour {
	
	public UILabel OptionTitle;
	public UILabel Version;
	
	public UILabel TextureTitle;
	public UILabel Texture;
	
	public UILabel LanguageTitle;
	public UILabel Language;
	
	public UILabel UseGoogleTitle;
	public UILabel UseGoogle;
	
	public UILabel OnlineSaveTitle;
	public UILabel OnlineSave;
	public UISprite OnlineSaveBox;
	
	public UILabel ResetTitle;
	public UILabel Reset;
	public UILabel OK;
	
	public UILabel Cheat;
	
	public UILabel QualityTitle;
	public UILabel Quality;
	
	public GameObject ResetCheck;
	
	protected shooterRoot shrt;
	private StringStore_Google mainText;
	
	
	// Use this for initialization
	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		// Expects an object at TextDatas/MainText with a StringStore_Google component; if Find
		// returns null, the GetComponent call throws.
		mainText = GameObject.Find("TextDatas/MainText").GetComponent<StringStore_Google>();
		
		UpdateTextures();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateTextures();
	}
	
	
	
	private void UpdateTextures()
	{
		Version.text = shrt.VersionNumber;
		
		shrt.TextureSize = (int)QualitySettings.masterTextureLimit;
		shrt.GraphicOption = (int)QualitySettings.GetQualityLevel();
		string[] Megabytes = mainText.strings();
		
		
		// The string index falls as the value rises: texture limit 0 (full-size textures) shows
		// string 46 and limit 3 shows string 43. Any other value shows "Error".
		if(shrt.TextureSize ==0)
		{
			Texture.text = Megabytes[46];
		}else if(shrt.TextureSize ==1)
		{
			Texture.text = Megabytes[45];
		}else if(shrt.TextureSize ==2)
		{
			Texture.text = Megabytes[44];
		}else if(shrt.TextureSize ==3)
		{
			Texture.text = Megabytes[43];
		}else{
			Texture.text = "Error";
		}
		
		// Quality levels 0 to 3 reuse strings 46 down to 43, so any quality level above 3 shows
		// "Error".
		if(shrt.GraphicOption ==0)
		{
			Quality.text = Megabytes[46];
		}else if(shrt.GraphicOption ==1)
		{
			Quality.text = Megabytes[45];
		}else if(shrt.GraphicOption ==2)
		{
			Quality.text = Megabytes[44];
		}else if(shrt.GraphicOption ==3)
		{
			Quality.text = Megabytes[43];
		}else{
			Quality.text = "Error";
		}
		
		
		
		if(shrt.LanguageCode == 0)
		{
			Language.text = "Korean";
		}else if(shrt.LanguageCode == 1)
		{
			Language.text = "English";
		}else if(shrt.LanguageCode == 2)
		{
			Language.text = "Japanese";
		}else if(shrt.LanguageCode == 3)
		{
			Language.text = "Russian";
		}else{
			Language.text = "Klingon";
		}
		
		
		if(shrt.OnlineService == 1)
		{
			if(shrt.GoogleLoggedIn)
			{
				UseGoogle.text = Megabytes[49];
			}else{
				UseGoogle.text = Megabytes[50];
			}
			OnlineSaveTitle.color = new Color(1,1,1,1);
			OnlineSaveBox.color = new Color(1,1,1,1);
		}else{
			UseGoogle.text = Megabytes[51];
			OnlineSaveTitle.color = new Color(1,1,1,0.2f);
			OnlineSaveBox.color = new Color(1,1,1,0.2f);
		}
		
		if(shrt.UseOnlineSave)
		{
			OnlineSave.text = Megabytes[53];
		}else{
			OnlineSave.text = Megabytes[54];
		}
	}
}
