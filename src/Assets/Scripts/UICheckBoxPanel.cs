/*
 * A yes/no popup. SetUp fills the title and text. The buttons store 1 for yes or 2 for no, and a
 * caller polls GetResult, which returns 0 while the popup is unanswered. Showing sets the shared
 * MenuDepth to 1, and answering or hiding sets it back to 0.
 */
using UnityEngine;

public class UICheckBoxPanel : MonoBehaviour {
	
	public UILabel Title;
	
	public UILabel MainText;
	
	public UILabel ButtonYes;
	public UILabel ButtonNo;
	
	
	protected shooterRoot shrt;
	private int PopResult;
	
	// Use this for initialization
	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		PopResult = 0;
		
		
	}

	void OnEnable()
	{
		theOne.oneThis.oneShooterRoot.MenuDepth = 1;
	}
	
	public void SetUp(string title, string text, bool Active)
	{
		Title.text = title;
		MainText.text = text;		
		PopResult = 0;
		
		gameObject.SetActive(Active);
	}
	
	public void Button_Yes()
	{
		Debug.Log("Button Yes");
		PopResult = 1;
		shrt.MenuDepth = 0;
	}
	
	public void Button_No()
	{
		Debug.Log("Button No");
		PopResult = 2;
		theOne.oneThis.oneShooterRoot.MenuDepth = 0;
	}
	
	public void Reset()
	{
		PopResult = 0;
		theOne.oneThis.oneShooterRoot.MenuDepth = 0;
	}
	
	public int GetResult()
	{
		int returnValue = PopResult;
		Debug.Log("Check Result = "+PopResult);
		
		// The popup hides itself only once it has an answer, so polling while it is still open
		// leaves it visible.
		if(returnValue>0)
		{
			gameObject.SetActive(false);
		}
		
		
		return returnValue;
	}
	
	public void Show()
	{
		theOne.oneThis.oneShooterRoot.MenuDepth = 1;
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		theOne.oneThis.oneShooterRoot.MenuDepth = 0;
		gameObject.SetActive(false);
	}
}
