using UnityEngine;
using System.Collections;

public partial class shooterRoot {

	// about screen fades and messages (a newer call supersedes an older one still running)
	private UISprite blackScreen;
	/// <summary>
	/// Each counter goes up when its coroutine starts; a running one that finds a higher value
	/// stops and leaves the widget alone.
	/// </summary>
	private int count_ScreenCover;
	private int count_FlashScreen;
	private int count_StageStartComment;
	private int count_PopUpMessage;
	private int count_Quest;
	private StringLabel keysStringLabel;

	// A part of the HUD by its path under root; made blank (with a T on it) where the scene has none, as in a headless run.
	T HUDPart<T>(Transform root, string path) where T : Component
	{
		Transform t = root;
		foreach(string partName in path.Split('/'))
		{
			Transform child = t.Find(partName);
			if(child == null)
			{
				// A part made here takes its parent's layer, so it is drawn by the same UI camera
				// as its siblings.
				child = new GameObject(partName).transform;
				child.parent = t;
				child.localPosition = Vector3.zero;
				child.localScale = Vector3.one;
				child.gameObject.layer = t.gameObject.layer;
			}
			t = child;
		}
		T part = t.GetComponent<T>();
		// A component already there is reused, so calling this again adds no second one.
		return part != null ? part : t.gameObject.AddComponent<T>();
	}

	StringLabel HUDStringLabel(Transform root, string path)
	{
		GameObject go = HUDPart<UILabel>(root, path).gameObject;
		StringLabel label = go.GetComponent<StringLabel>();
		return label != null ? label : go.AddComponent<StringLabel>();
	}

	/// <summary>
	/// Alpha is dropped: Color(1, 0, 0) gives "[ff0000]". The text is closed with NGUI's "[-]".
	/// </summary>
	static string ColorCode(Color color)
	{
		Color32 c = color;
		return "[" + c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2") + "]";
	}

	public void UpdateKeyUI()
	{
		if(keysStringLabel == null)
			keysStringLabel = HUDStringLabel(panel__Play.transform, "Keys");

		// Shown only on stages that need keys or once one is held; the text is still kept current.
		keysStringLabel.gameObject.SetActive(mustHaveKeysCount > 0 || haveKeysCount > 0);
		keysStringLabel.SetText(haveKeysCount + "/" + mustHaveKeysCount, 0);
	}

	public void SetTweenAlpha(TweenAlpha tween, float from, float to, float duration)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		// Reset after Play rewinds the tween, so one that already ran starts again from `from`
		// instead of staying at its end.
		tween.Play(true);
		tween.Reset();
	}

	// One line of dialogue, typed letter by letter in the chat label. wait 0: the line stays until a tap (or, on auto play,
	// for a reading time); wait > 0: it stays that many seconds after typing. The skip flags pass the lines at once.
	public IEnumerator Chat(string text, float wait = 0f)
	{
		// Only the newest chat may hide the label; an older one still running sees a lower count
		// and leaves it.
		int myChat = ++chatCount;

		// "Name: words" names its speaker by its index in texts (0 is the agent, the others the operator); else the last one speaks on.
		chatterNumber = RecentChatterNumer;
		int colon = text.IndexOf(':');
		// A colon at index 0 names no one, and an unknown name keeps the last speaker.
		if(colon > 0 && texts != null)
		{
			int found = System.Array.IndexOf(texts, text.Substring(0, colon).Trim());
			if(found >= 0)
				chatterNumber = found;
		}
		RecentChatterNumer = chatterNumber;

		Debug.Log("Chat: " + text);

		// Skipping comes after the speaker is recorded, so lines after a skip still get the right
		// colour.
		if(isAllSkipping || isAutoPlayVerySkipping)
			yield break;

		if(talkLabelEffect == null)
		{
			TypewriterEffectB[] typers = panel__Public.GetComponentsInChildren<TypewriterEffectB>(true);
			if(typers.Length > 0)
				talkLabelEffect = typers[0];
			else
				talkLabelEffect = HUDPart<UILabel>(panel__Public.transform, "Chat/Label").gameObject.AddComponent<TypewriterEffectB>();
		}

		talkLabelEffect.gameObject.SetActive(true);
		talkLabelEffect.StartTyping(ColorCode(chatterNumber == 0 ? color_agentChatColor : color_operaterChatColor) + text + "[-]");
		yield return null;

		while(talkLabelEffect.isTyping && myChat == chatCount)
		{
			// With wait > 0 a tap does not cut the typing short; only auto-play skipping does.
			if(isAutoPlaySkipping || (wait <= 0f && IsTapForAutoPlay()))
			{
				talkLabelEffect.Finish();
				// One frame passes before the next loop reads taps, so the tap that finished the
				// typing does not also end the line.
				yield return null;
				break;
			}
			yield return null;
		}

		// Reading time on auto play with wait 0: a 40-letter line stays 1 + 0.05 * 40 = 3 s.
		float timeToEnd = Time.time + (wait > 0f ? wait : 1f + 0.05f * text.Length);
		while(myChat == chatCount && !isAutoPlaySkipping && !isAllSkipping && !isAutoPlayVerySkipping)
		{
			if(wait <= 0f && IsTapForAutoPlay())
				break;
			if((wait > 0f || isAutoPlayAuto) && Time.time >= timeToEnd)
				break;
			yield return null;
		}

		// A newer chat already owns the label, so it is left shown.
		if(myChat == chatCount)
			talkLabelEffect.gameObject.SetActive(false);
	}

	// The stage (or boss) title and subtitle fade in, stay and fade out; a stage title also starts the mission clock.
	public IEnumerator StageStartComment(string title, string subtitle, bool isBoss = false, float fadeInTime = 1f, float showTime = 1f, float fadeOutTime = 2f)
	{
		int myComment = ++count_StageStartComment;
		// A boss title leaves StartTime alone, so the mission time counts from the stage title.
		if(!isBoss)
			StartTime = Time.time;

		// wigets[7] and [8] are the title and subtitle labels, each with a TweenAlpha.
		GameObject titleObject = panel__Public.wigets[7];
		GameObject subtitleObject = panel__Public.wigets[8];
		titleObject.SetActive(true);
		subtitleObject.SetActive(true);
		titleObject.GetComponent<UILabel>().text = title;
		subtitleObject.GetComponent<UILabel>().text = subtitle;
		Debug.Log((isBoss ? "Boss: " : "Stage: ") + title + " / " + subtitle);

		SetTweenAlpha(titleObject.GetComponent<TweenAlpha>(), 0f, 1f, fadeInTime);
		SetTweenAlpha(subtitleObject.GetComponent<TweenAlpha>(), 0f, 1f, fadeInTime);
		yield return new WaitForSeconds(fadeInTime + showTime);

		// A newer title shown meanwhile keeps its labels; this one does not fade them out.
		if(myComment != count_StageStartComment)
			yield break;
		SetTweenAlpha(titleObject.GetComponent<TweenAlpha>(), 1f, 0f, fadeOutTime);
		SetTweenAlpha(subtitleObject.GetComponent<TweenAlpha>(), 1f, 0f, fadeOutTime);
		yield return new WaitForSeconds(fadeOutTime);
	}

	// The tutorial text (panel__Public.wigets[0] "Label") after delay, for duration. isHolding: it holds the game
	// (IsPausedByTutorial) and a tap or the skip button ends it early; isClosingAtEnd: the text goes away at the end.
	public IEnumerator TutorialMessageOn(string text, float delay, float duration, bool isHolding = true, bool isClosingAtEnd = true)
	{
		if(delay > 0f)
			yield return new WaitForSeconds(delay);

		panel__Public.wigets[0].SetActive(true);
		GameObject label = panel__Public.wigets[0].transform.Find("Label").gameObject;
		label.SetActive(true);
		label.GetComponent<UILabel>().text = text;
		Debug.Log("Tutorial: " + text);

		if(isHolding)
			onTutorial = true;

		float timeToEnd = Time.time + duration;
		// With duration 0 or less the message is shown and the loop never runs.
		while(Time.time < timeToEnd)
		{
			yield return null;
			// The frame passes before the check, so a tap in the frame the message appears does
			// not end it. Without isHolding, taps and skips are ignored.
			if(isHolding && (isSkipTutorialMessage || IsTapForAutoPlay()))
				break;
		}

		if(isHolding)
			onTutorial = false;
		if(isClosingAtEnd)
			label.SetActive(false);
	}

	// After a tutorial message: wait until the taught action is done (3 lock-on, 4 grenade, 6 sneak) or the message is skipped.
	public IEnumerator PauseWhile(int code)
	{
		onTutorial = true;
		// A thrown grenade lowers the count, which ends the grenade test even while isFragTesting
		// is still set.
		int grenadesAtStart = grenadesCount;
		switch(code)
		{
		case 3: isLockOnTesting = true; break;
		case 4: isFragTesting = true; break;
		case 6: isSneakTesting = true; break;
		}

		// Codes other than 3, 4 and 6 end only on a skip.
		while(!isSkipTutorialMessage)
		{
			if(code == 3 && !isLockOnTesting) break;
			if(code == 4 && (!isFragTesting || grenadesCount < grenadesAtStart)) break;
			if(code == 6 && (!isSneakTesting || isSneakMode)) break;
			yield return null;
		}

		// All test flags are cleared whichever way the wait ended.
		isLockOnTesting = false;
		isFragTesting = false;
		isSneakTesting = false;
		onTutorial = false;
	}

	// A short message in the middle of the screen: shown for showTime, then fading out in a second; level 0 plain, 1 notice, 2 alarm.
	public void StartPopUpMessage(string text, float showTime, int level)
	{
		if(popupMessage == null)
			popupMessage = HUDPart<UILabel>(panel__Public.transform, "PopUpMessage");
		StartCoroutine(PopUpMessage(text, showTime, level));
	}

	IEnumerator PopUpMessage(string text, float showTime, int level)
	{
		int myPopUp = ++count_PopUpMessage;
		popupMessage.gameObject.SetActive(true);
		popupMessage.text = text;
		// Setting the colour also sets alpha back to 1, which undoes the fade of an earlier
		// message.
		popupMessage.color = level >= 2 ? Color.red : (level == 1 ? Color.yellow : Color.white);
		Debug.Log("PopUp: " + text);

		yield return new WaitForSeconds(showTime);
		// The fade always lasts one second, whatever showTime is.
		for(float t = 0f; t < 1f; t += Time.deltaTime)
		{
			if(myPopUp != count_PopUpMessage)
				yield break;
			popupMessage.alpha = 1f - t;
			yield return null;
		}
		if(myPopUp == count_PopUpMessage)
			popupMessage.gameObject.SetActive(false);
	}

	// Quest texts by index are in the main text data.
	public void SetQuest(int questIndex)
	{
		// questIndex must be within the strings of "TextDatas/MainText".
		SetQuest(GameObject.Find("TextDatas/MainText").GetComponent<StringStore_Google>().strings()[questIndex]);
	}

	public void SetQuest(string text)
	{
		// Raising the count cancels a pending ClearQuestLater, so the new quest is not blanked two
		// seconds later.
		count_Quest++;
		if(Quest == null)
			Quest = HUDStringLabel(panel__Play.transform, "Quest");
		Quest.gameObject.SetActive(true);
		Quest.SetText(text, 0);
		Debug.Log("Quest: " + text);
	}

	// The quest line ends: accomplished, it shows as done for a moment; bonusPoint > 0 is paid as experience.
	public void ClearQuest(int bonusPoint = 0, bool isAccomplished = false)
	{
		int myQuest = ++count_Quest;
		if(Quest == null)
			Quest = HUDStringLabel(panel__Play.transform, "Quest");
		Debug.Log("Quest " + (isAccomplished ? "accomplished" : "over") + (bonusPoint > 0 ? " +" + bonusPoint : ""));

		if(bonusPoint > 0)
			GetExperiencePoint(bonusPoint);

		// An empty quest line is not turned green; it just stays empty.
		if(isAccomplished && Quest.text != string.Empty)
		{
			Quest.SetText("[00ff00]" + Quest.text + "[-]", 0);
			StartCoroutine(ClearQuestLater(myQuest, 2f));
		}
		else
		{
			Quest.SetText(string.Empty, 0);
		}
	}

	IEnumerator ClearQuestLater(int myQuest, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(myQuest == count_Quest)
			Quest.SetText(string.Empty, 0);
	}

	// The boss HP set of the play HUD with the boss name; callers fill "Top/SpriteFill" and "Top/Label_hitPoint" (its UILabel,
	// or for Leviathan its StringLabel).
	public GameObject SetUISet_Boss(string bossName)
	{
		UISprite fill = HUDPart<UISprite>(panel__Play.transform, "UISet_Boss/Top/SpriteFill");
		// The set is the object two levels above SpriteFill, that is "UISet_Boss".
		GameObject uiSet = fill.transform.parent.parent.gameObject;
		fill.fillAmount = 1f;
		// Made now so callers always find the StringLabel on the hit point label.
		HUDStringLabel(uiSet.transform, "Top/Label_hitPoint");
		HUDPart<UILabel>(uiSet.transform, "Top/Label_name").text = bossName;
		uiSet.SetActive(true);
		Debug.Log("Boss HP: " + bossName);
		return uiSet;
	}

	// A black overlay fades to toAlpha at speed (alpha per second); mode 0 uses the screen cover instead.
	public void StartBlackScreen(int mode, float toAlpha, float speed)
	{
		// speed must be above zero; otherwise the alpha never reaches toAlpha and the fade runs
		// until the next call.
		toAlpha_BlackScreen = Mathf.Clamp01(toAlpha);
		speed_BlackScreen = speed;

		if(blackScreen == null)
		{
			blackScreen = HUDPart<UISprite>(panel__Public.transform, "BlackScreen");
			blackScreen.color = new Color(0f, 0f, 0f, 0f);
		}

		// Only one fade runs. Stopping by name works only on coroutines started by name, hence the
		// string form on the next line. The new fade goes on from the current alpha.
		StopCoroutine("FadeBlackScreen");
		StartCoroutine("FadeBlackScreen", mode == 0 ? screenCover : blackScreen);
	}

	IEnumerator FadeBlackScreen(UISprite cover)
	{
		cover.gameObject.SetActive(true);
		while(cover.alpha != toAlpha_BlackScreen)
		{
			cover.alpha = Mathf.MoveTowards(cover.alpha, toAlpha_BlackScreen, speed_BlackScreen * Time.deltaTime);
			yield return null;
		}
		// The cover is hidden only when fully clear.
		if(cover.alpha == 0f)
			cover.gameObject.SetActive(false);
	}

	// Stage start: the screen cover fades out in a second.
	public IEnumerator OffScreenOff()
	{
		int myCover = ++count_ScreenCover;
		// Starts from the current alpha, so an interrupted OffScreenOn does not make it jump.
		float fromAlpha = screenCover.alpha;
		for(float t = 0f; t < 1f; t += Time.deltaTime)
		{
			if(myCover != count_ScreenCover)
				yield break;
			screenCover.alpha = Mathf.Lerp(fromAlpha, 0f, t);
			yield return null;
		}
		if(myCover != count_ScreenCover)
			yield break;
		screenCover.alpha = 0f;
		screenCover.gameObject.SetActive(false);
	}

	// Stage end: the screen cover fades in over duration, then the next level loads.
	public void StartOffScreenOn(float duration)
	{
		StartCoroutine(OffScreenOn(duration));
	}

	IEnumerator OffScreenOn(float duration)
	{
		int myCover = ++count_ScreenCover;
		screenCover.gameObject.SetActive(true);
		float fromAlpha = screenCover.alpha;
		// With duration 0 the loop is skipped and the cover goes to 1 at once, without dividing by
		// zero.
		for(float t = 0f; t < duration; t += Time.deltaTime)
		{
			if(myCover != count_ScreenCover)
				yield break;
			screenCover.alpha = Mathf.Lerp(fromAlpha, 1f, t / duration);
			yield return null;
		}
		if(myCover != count_ScreenCover)
			yield break;
		screenCover.alpha = 1f;

		// The clear menu's choice: the same level again, the title, or else the next level in build order
		// (the abyss goes on in its own level, a level higher).
		isOnStage = false;
		// The abyss always reloads its own level.
		if(isPlayAgain || GameMode == ENUMgameMode.Abyss)
		{
			Debug.Log("Stage end: again " + Application.loadedLevelName);
			Application.LoadLevel(Application.loadedLevelName);
		}
		else if(ClearMenuEnd && !isQuickNext)
		{
			Debug.Log("Stage end: to " + titleSceneName);
			Application.LoadLevel(titleSceneName);
		}
		else
		{
			Debug.Log("Stage end: next level " + (Application.loadedLevel + 1));
			Application.LoadLevel(Application.loadedLevel + 1);
		}
		// Application.LoadLevel takes effect at the end of the frame, so these resets still run
		// and the next clear menu starts clean.
		ClearMenuEnd = false;
		isQuickNext = false;
		isPlayAgain = false;
	}

	public IEnumerator FlashScreen()
	{
		// 0.1 s at full, then 0.5 s fading.
		return FlashScreenFade(0.1f, 0.5f);
	}

	public IEnumerator FlashScreenB(float duration)
	{
		return FlashScreenFade(0f, duration);
	}

	public void StartFlashScreenC(float showTime, float fadeTime)
	{
		StartCoroutine(FlashScreenFade(showTime, fadeTime));
	}

	// A white flash over the screen: full for showTime, then fading out over fadeTime (a GUITexture's full colour is 0.5).
	IEnumerator FlashScreenFade(float showTime, float fadeTime)
	{
		int myFlash = ++count_FlashScreen;
		if(flashScreen == null)
		{
			flashScreen = new GameObject("FlashScreen").AddComponent<GUITexture>();
			flashScreen.transform.parent = myTransform;
		}
		flashScreen.enabled = true;
		flashScreen.color = new Color(1f, 1f, 1f, 0.5f);

		if(showTime > 0f)
			yield return new WaitForSeconds(showTime);
		// With fadeTime 0 the flash goes clear as soon as showTime is over.
		for(float t = 0f; t < fadeTime; t += Time.deltaTime)
		{
			if(myFlash != count_FlashScreen)
				yield break;
			flashScreen.color = new Color(1f, 1f, 1f, Mathf.Lerp(0.5f, 0f, t / fadeTime));
			yield return null;
		}
		if(myFlash != count_FlashScreen)
			yield break;
		flashScreen.color = new Color(1f, 1f, 1f, 0f);
		flashScreen.enabled = false;
	}

	// The stage-clear menu with the mission time: a tap goes on to the next level (at a chapter end, back to the title),
	// R plays the stage again. StartOffScreenOn then loads the choice.
	public IEnumerator ClearMenuWait(bool isChapterEnd = false)
	{
		// StartTime is set by StageStartComment for a stage (not a boss) title.
		MissionPlayTime = Time.time - StartTime;
		ClearMenuEnd = false;
		isQuickNext = false;
		isPlayAgain = false;

		UILabel menuLabel = HUDPart<UILabel>(panel__Public.transform, "ClearMenu/Label");
		GameObject menu = menuLabel.transform.parent.gameObject;
		int seconds = (int)MissionPlayTime;
		// 125 s shows as "2:05".
		menuLabel.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
		menu.SetActive(true);
		Debug.Log("Clear menu: mission time " + menuLabel.text);

		while(!ClearMenuEnd)
		{
			// The frame passes before input is read, so the tap that opened the menu does not
			// close it. R is checked before a tap and wins when both come together.
			yield return null;
			if(Input.GetKeyDown(KeyCode.R))
			{
				isPlayAgain = true;
				ClearMenuEnd = true;
			}
			else if(IsTapForAutoPlay())
			{
				isQuickNext = !isChapterEnd;
				ClearMenuEnd = true;
			}
		}

		menu.SetActive(false);
	}
}
