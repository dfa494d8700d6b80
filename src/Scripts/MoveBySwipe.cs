/*
 * Moves this object up and down in local space from four inputs: a one-finger vertical swipe that
 * starts on the left half of the screen, the gamepad right stick, and, off iPhone and Android,
 * mouse drag or W/S keys. Input is ignored unless JAManager.I exists and allows camera movement
 * and use. Each step is scaled by a factor from the first child's local z, and the result is
 * clamped to a band scaled the same way.
 */
using UnityEngine;
using InControl;
public class MoveBySwipe : MonoBehaviour
{
	Rect rect;
	/// <summary>
	/// -1 means no finger is being tracked for the swipe.
	/// </summary>
	private int swipeTouchFingerId = -1;
	
	Transform cameraTransform;
	Vector3 m_stFirstVec;
		
	void Start () 
	{
		int width = Screen.width;
		int height = Screen.height;
		
		// The left half of the screen, in pixels, where a swipe must start.
		rect = new Rect(0,0,width*0.5f,height);
		cameraTransform = transform.GetChild(0);
		
		m_stFirstVec = transform.localPosition;
	}

	void Update ()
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
	
		Vector3 newPos = transform.localPosition;
		// A child z of -1 gives 1; a child z of 1 gives 1 − (−2 × 0.5) = 2. The second case
		// doubles every step size and the clamp band.
		float height = 1.0f - (-1.0f - cameraTransform.localPosition.z)*0.5f;
		
		if(swipeTouchFingerId == -1)
		{
			for(int i = 0; i<Input.touchCount; i++)
			{
				Touch touch = Input.touches[i];
				// A finger is claimed only once it moves inside the rect. Its later movement is
				// followed wherever it goes.
				if(touch.phase != TouchPhase.Moved)continue;
		              
				if(rect.Contains(touch.position))
				{
					swipeTouchFingerId = touch.fingerId;
					break;
				}
			}
		}
		else
		{
			for(var i = 0; i<Input.touchCount; i++)
			{
				Touch touch = Input.touches[i];
				
				if(touch.fingerId == swipeTouchFingerId)
				{
					if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
					{
						swipeTouchFingerId = -1;
					}
					else
					{
						// Only a lone finger pans, so a two-finger pinch does not also move the
						// object.
						if(Input.touchCount == 1)
						{
							// An upward swipe lowers y. For example, a 10-pixel delta on a
							// 1000-pixel-wide screen with factor 1 gives −0.04.
							float temp = touch.deltaPosition.y*-0.000004f*Screen.width * height;
							newPos.y += temp;
						}
					}
					break;
				}
			}
		}
		
		// The ×100 here and the ×0.01 below cancel, so the step is stick × deltaTime × factor.
		float PadValue = InputManager.ActiveDevice.RightStickY * Time.deltaTime *100.0f;
        if (PadValue != 0 )
        {
			newPos.y += height*PadValue*0.01f;
        }
		
		
		if( Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android )
		{
			if(Input.GetMouseButton(0))
			{
				float moveVal = Input.GetAxis("Mouse Y");
				if(moveVal != 0.0f)
				{
					newPos.y -= height*moveVal * 0.1f;
				}
			}
			if( Input.GetKey(KeyCode.S) )
			{
				newPos.y -= height*0.001f;
			}
			else if( Input.GetKey(KeyCode.W) )
			{
				newPos.y += height*0.001f;
			}
		}
		
		// With a factor of 1, y stays within −0.4 to 0.7.
		newPos.y = Mathf.Clamp(newPos.y, -0.4f*height, 0.7f*height);
		
		transform.localPosition = newPos;
	}
}
