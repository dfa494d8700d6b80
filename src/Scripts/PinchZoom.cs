/*
 * Places this object on the line from inPosition to outPosition by a zoomFactor between 0 and 1.
 * The factor comes from a two-finger pinch, the gamepad triggers and, off iPhone and Android, the
 * mouse wheel. Input is ignored unless JAManager.I exists and allows camera movement and use.
 * Position is rewritten only on frames where isChanged is set. DoubleTouch separately watches the
 * first touch for short taps.
 */
using UnityEngine;
using System.Collections;
using InControl;
public class PinchZoom : MonoBehaviour {
	
	public Vector3 inPosition;
	public Vector3 outPosition;

	/// <summary>
	/// Starts at 1, which is outPosition. Because isChanged also starts true, the first active
	/// frame applies it.
	/// </summary>
	private float zoomFactor = 1.0f;
	
	private float distance;
	
	/// <summary>
	/// -1 marks that no pinch is active. During a pinch these hold 0 and 1, and the first two
	/// touches by index are read rather than by finger id.
	/// </summary>
	private int aFingerId = -1;
	private int bFingerId = -1;
	
	private bool isChanged = true;
	
	float m_fTouchTime;
	Touch m_pTouch;
	
	void DoubleTouch()
	{
		if( Input.touchCount > 0 )
		{
			m_fTouchTime += Time.deltaTime;
			
			m_pTouch = Input.GetTouch(0);
			// A touch that ends within 0.2 s of accumulated touch time starts the tap check.
			if( m_pTouch.phase == TouchPhase.Ended && m_fTouchTime < 0.2f )
			{
				StartCoroutine("TouchCheck");
			}
		}
	}
	
	IEnumerator TouchCheck()
	{
		// Waits 0.3 s before reading the stored touch's tap count. On a count of 2 it starts the
		// check again.
		yield return new WaitForSeconds(0.3f);
		
		if( m_pTouch.tapCount == 1 )
		{
			// 터치
			JAManager.I.m_bCamMove = false;
			JAManager.I.m_bCamMove = true;
		}
		else if( m_pTouch.tapCount == 2 )
		{
			// 더블터치
			JAManager.I.m_bCamMove = false;
			JAManager.I.m_bCamMove = true;
			
			StartCoroutine("TouchCheck");
		}
	}
	
	void Update()
	{
		if( JAManager.I == null )
		{
			return;
		}
		
		if( JAManager.I.m_bCamMove == false )
		{
			return;
		}
		
		if( JAManager.I.m_bUseCam == false )
		{
			return;
		}
		
		DoubleTouch();
		
		if (Input.touchCount == 2)
        {
			if (aFingerId == -1 && bFingerId == -1)
			{
				aFingerId = 0;
				bFingerId = 1;
				// The first two-finger frame only records the baseline distance.
				distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
			}
			else
			{
				float newDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				if (newDistance != distance)
				{
					// Moving fingers closer raises zoomFactor. For example, going from 300 to 200
					// pixels apart on a 1000-pixel-wide screen adds 100 × 2 / 1000 = 0.2.
					float zoomValue = distance-newDistance;
					distance = newDistance;
					
					zoomValue *= 2.0f;
					zoomValue /= Screen.width;
					
					zoomFactor += zoomValue;
					
					zoomFactor = Mathf.Clamp(zoomFactor, 0.0f, 1.0f);
					isChanged = true;
				}
			}
        }
		else
		{
			aFingerId = -1;
			bFingerId = -1;
		}
		
		float PadValue = 0.0f;
		
		if (InputManager.ActiveDevice.RightTrigger.IsPressed) PadValue = Time.deltaTime*20.0f;
		// The left trigger is checked second, so it wins when both triggers are held.
		if (InputManager.ActiveDevice.LeftTrigger.IsPressed) PadValue = -Time.deltaTime*20.0f;
		
        if (PadValue != 0 )
        {
			// Example: a 0.02 s frame gives PadValue 0.4, so padValue is −4 and zoomFactor drops
			// by 0.008. The right trigger moves toward inPosition.
			float padValue = -10.0f * PadValue;
			distance += padValue;
			padValue *= 2.0f;
			padValue /= 1000;
			
			zoomFactor += padValue;
			
			zoomFactor = Mathf.Clamp(zoomFactor, 0.0f, 1.0f);
			isChanged = true;
        }
		
		if( Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android )
		{
			var scrolling = Input.GetAxisRaw ("Mouse ScrollWheel");
			if( scrolling > 0.0f )
			{
				// Each frame of upward scrolling adds 10 × 2 / 1000 = 0.02 to zoomFactor.
				float temp = 10;
				distance += temp;
				temp *= 2.0f;
				temp /= 1000;
				
				zoomFactor += temp;
				zoomFactor = Mathf.Clamp(zoomFactor, 0.0f, 1.0f);
				isChanged = true;
			}
			else if( scrolling < 0.0f )
			{
				float temp = -10;
				distance += temp;
				temp *= 2.0f;
				temp /= 1000;
				
				zoomFactor += temp;
				zoomFactor = Mathf.Clamp(zoomFactor, 0.0f, 1.0f);
				isChanged = true;
			}
		}
		
		if (isChanged)
		{
			// A factor of 0 gives inPosition and a factor of 1 gives outPosition.
			transform.localPosition = Vector3.Lerp(inPosition, outPosition, zoomFactor);
			isChanged = false;
		}
	}
}
