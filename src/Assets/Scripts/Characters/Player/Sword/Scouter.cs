/*
 * Drags a marker across the ground plane from a screen gesture, limited to a square around myRect.
 * Activate records a screen anchor and a world anchor and shows the object. While it is active,
 * Update turns the mouse or tracked finger's offset from the screen anchor into a world offset
 * from the world anchor. It hides the object when the gesture ends. Hitting a side of the square
 * starts that side's widget alpha tween through the shooter root.
 */
using UnityEngine;

public class Scouter : MonoBehaviour
{
	public bool isTester = false;
	private shooterRoot shrt;
	
	private Vector2 anchor;
	private Vector3 anchorB;
	
	public Transform myRect;
	
	internal int scoutTouchFingerId = -1;
	
	System.Collections.IEnumerator Start()
	{
		// Waits one frame before reading the shooter root, then registers and hides itself; tester
		// instances skip this.
		yield return null;
		if (!isTester)
		{
			shrt = theOne.oneThis.oneShooterRoot;
			shrt.myScouter = this;
			gameObject.SetActive (false);
		}
	}
	
	void Update () 
	{
		if (!isTester && shrt == null)
		{
			return;
		}
		
		
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if (Input.GetMouseButton(0))
			{
				Vector2 mousePositionInverse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				
				Vector2 dragVector = anchor - mousePositionInverse;
				// Screen x maps to world x and screen y to world z, opposite to the drag, at 20
				// units per screen width. For example, on a 1000 px screen a 100 px drag to the
				// right gives x = -2.
				Vector3 dragVecter3 = new Vector3(dragVector.x, 0f, dragVector.y) * 20 / Screen.width;
				Vector3 latchPosition = anchorB + dragVecter3;
				
				// Keeps the point within 7 units of myRect on each axis, and each clamped side
				// flashes its own widget.
				if (latchPosition.x < myRect.position.x - 7f)
				{
					latchPosition.x = myRect.position.x - 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[1].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				else if (latchPosition.x > myRect.position.x + 7f)
				{
					latchPosition.x = myRect.position.x + 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[2].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				if (latchPosition.z < myRect.position.z - 7f)
				{
					latchPosition.z = myRect.position.z - 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[0].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				else if (latchPosition.z > myRect.position.z + 7f)
				{
					latchPosition.z = myRect.position.z + 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[3].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				
				transform.position = latchPosition;
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		
		// A value of -1 means no finger is tracked; this class only ever clears it.
		if (scoutTouchFingerId != -1)
		{
			Touch touch;
			if (!TryGetTouchByFingerId(scoutTouchFingerId, out touch) || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				scoutTouchFingerId = -1;
				gameObject.SetActive (false);
			}
			else
			{
				Vector2 dragVector = anchor - touch.position;
				Vector3 dragVecter3 = new Vector3(dragVector.x, 0f, dragVector.y) * 20 / Screen.width;
				Vector3 latchPosition = anchorB + dragVecter3;
				
				if (latchPosition.x < myRect.position.x - 7f)
				{
					latchPosition.x = myRect.position.x - 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[1].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				else if (latchPosition.x > myRect.position.x + 7f)
				{
					latchPosition.x = myRect.position.x + 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[2].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				if (latchPosition.z < myRect.position.z - 7f)
				{
					latchPosition.z = myRect.position.z - 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[0].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				else if (latchPosition.z > myRect.position.z + 7f)
				{
					latchPosition.z = myRect.position.z + 7f;
					shrt.SetTweenAlpha(shrt.jtjPanel.wigets[3].GetComponent<TweenAlpha>(), 1f, 0f, 1f);
				}
				
				transform.position = latchPosition;
			}
		}
	}
	
	
	private bool TryGetTouchByFingerId(int fingerId, out Touch result)
	{
		// Searches by fingerId because a touch's index in Input can change between frames while
		// its id stays the same.
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			if (t.fingerId == fingerId)
			{
				result = t;
				return true;
			}
		}
		result = default(Touch);
		return false;
	}
	
	public bool Activate (Vector2 screenPoint, Vector3 position)
	{
		// Refuses a second activation while a drag is in progress, so the anchors are not
		// overwritten.
		if (gameObject.activeSelf == true)
		{
			return false;
		}
		anchor = screenPoint;
		anchorB = position;
		transform.position = position;
		gameObject.SetActive(true);
		return true;
	}
}
