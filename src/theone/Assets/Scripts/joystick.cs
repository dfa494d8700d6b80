/*
 * Implements on-screen virtual joysticks. Each frame, every joystickCS latches one finger whose
 * touch lands in its rect or zone, skipping fingers shooterRoot already claims and zones other
 * than 1, 2 and 4. It turns the finger's offset into a position clamped to ±0.99. Latching a
 * finger makes every other joystick release it, through a static list of all instances. The object
 * named joyR writes its position to joyRposition, and any other instance writes joyLposition.
 * Gamepad or keyboard input overrides the touch value on either stick.
 */
using UnityEngine;

/// <summary>
/// Holds the limits that the stick rect's corner is clamped to in stick (non-touchpad) mode.
/// </summary>
public class Boundary {
    public Vector2 min = Vector2.zero;
    public Vector2 max = Vector2.zero;
} 

public class joystickCS : MonoBehaviour {

	/// <summary>
	/// The window, in seconds, after a first latch during which further latches count as extra
	/// taps.
	/// </summary>
	static private float tapTimeDelta = 0.1f;
	
	/// <summary>
	/// Shared by all instances and filled on the first Update after enumeratedJoysticks is false.
	/// </summary>
	static private joystickCS[]	joysticks;					
	static private bool			enumeratedJoysticks = false;
	
	public bool				touchPad;

    public Rect				touchZone;
    public Vector2			deadZone = Vector2.zero;

	public bool				normalize = false;

    public Vector2			position;
    public int				tapCount;
	
    /// <summary>
    /// A value of -1 means no finger is latched; IsFingerDown relies on this.
    /// </summary>
    private int             lastFingerId = -1;
    private float			tapTimeWindow;

    private Vector2			fingerDownPos;
	
	
    /// <summary>
    /// The stick's screen rect. Start replaces it with a square sized from joyLSize, which both
    /// branches read.
    /// </summary>
    private Rect            FingerRect = new Rect(0,-16,256,256);
    
	private Rect            defaultRect;
    private Boundary        guiBoundary = new Boundary();
    private Vector2         guiTouchOffset;    
    private Vector2         guiCenter;
	
	shooterRoot shRt;
	
	void  Start(){
		
		shRt = GameObject.Find("theOne").GetComponent<theOne>().oneShooterRoot;
		
		int screenWidth = Screen.height - Screen.height%10; //10(mod)
		
		if(gameObject.name=="joyL"){
			float size = shRt.joyLSize;
			// The side is Screen.width*size*2. For example, width 1000 and size 0.1 give a 200 px
			// square at the left edge with y = -20; the else branch right-aligns the same square.
			FingerRect = new Rect(0, -Screen.width*size*0.2f, Screen.width*size*2, Screen.width*size*2);
		}else{
			float size = shRt.joyLSize;
			FingerRect = new Rect(Screen.width-(Screen.width*size*2), -Screen.width*size*0.2f, Screen.width*size*2, Screen.width*size*2);
		}

		defaultRect = FingerRect;
		// The transform's position is read as a screen-fraction offset and then zeroed.
		defaultRect.x += transform.position.x * Screen.width;
		defaultRect.y += transform.position.y * Screen.height;
		
		transform.position = new Vector3(0,0,0);
		
		
		
		if(touchPad)
			touchZone = defaultRect;
		else
		{
			// The bounds let the rect's corner move half a width or height either side of its
			// default corner. guiCenter is the default center that Update measures against.
			guiTouchOffset.x = defaultRect.width * 0.5f;
			guiTouchOffset.y = defaultRect.height * 0.5f;
			
			 //The valid screen position for the rect is going to be calculated inside these bounds
			guiCenter.x  = defaultRect.x + guiTouchOffset.x;
			guiCenter.y  = defaultRect.y + guiTouchOffset.y;
			
			guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
			guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
			guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
			guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
		}
	}

	void  Disable(){
		gameObject.SetActive(false);
		// Clearing the flag makes the next Update rebuild the joystick list.
		enumeratedJoysticks = false;
	}
	
	void  ResetJoystick(){
		// Release the finger control and set the joystick back to the default position
		FingerRect = defaultRect;
		lastFingerId = -1;
		position = Vector2.zero;
		fingerDownPos = Vector2.zero;
	}
	
	bool IsFingerDown()
	{
		return (lastFingerId != -1);
	}
	
	/// <summary>
	/// Called by another joystick that has just latched _fingerId.
	/// </summary>
	void LatchedFinger(int _fingerId){
		// If another joystick has latched this finger, then we must release it
		if(lastFingerId == _fingerId)
			ResetJoystick();
	}
	

	
    void Update()
    {
        // The list is built once and rebuilt only after Disable clears the flag.
        if(!enumeratedJoysticks)
        {
            // Collect all joysticks in the game, so we can relay finger latching messages
            joysticks = UnityEngine.Object.FindObjectsOfType(typeof(joystickCS)) as joystickCS[];
            enumeratedJoysticks = true;
        }

        int count = Input.touchCount;
		
		// Once the tap window runs out, tapCount drops to 0.
		if(tapTimeWindow > 0)
			tapTimeWindow -= Time.deltaTime;
		else
			tapCount = 0;
		
        if(count == 0)
            ResetJoystick();
        else
        {
            for(int i = 0; i < count; i++)
            {
                Touch touch = Input.GetTouch(i);
				// Shifting by half the rect's size turns the touch point into a corner that would
				// center the rect on the finger.
				Vector2 guiTouchPos = touch.position - guiTouchOffset;
				
                bool shouldLatchFinger = false;
                if(touchPad)
                {
                    if(touchZone.Contains(touch.position))
						shouldLatchFinger = true;
				}
                else if(FingerRect.Contains( touch.position ))
					shouldLatchFinger = true;
				
				//끌린 손가락이면 패스해
				if(touch.fingerId == shRt.latchingFingerL || touch.fingerId == shRt.latchingFingerR || touch.fingerId == shRt.latchingFingerGrenade)
					shouldLatchFinger = false;
				
				// Zone codes come from shooterRoot, and only zones 1, 2 and 4 may latch.
				byte tsp_pad = shRt.WhatZoneInTouchScreen(touch.position);
				if(tsp_pad!=4 && tsp_pad!=1 && tsp_pad!=2){
					shouldLatchFinger = false;									
				}
				
				
				
				
				
				
				if(shouldLatchFinger ) {
                    // Latches when no finger is held or when a different finger lands in range, so
                    // a second finger takes over from the first.
                    if(lastFingerId == -1 || lastFingerId != touch.fingerId) {
						
						if(touchPad)
						{
							lastFingerId = touch.fingerId;
							fingerDownPos = touch.position;
						}
						
						lastFingerId = touch.fingerId;

						// A latch inside the window adds a tap. Otherwise tapCount restarts at 1
						// and a new 0.1 s window opens.
						if(tapTimeWindow>0)
							tapCount++;
						else
						{
							tapCount = 1;
							tapTimeWindow = tapTimeDelta;
						}
						
						// Each other joystick releases this finger if it holds it, so one finger
						// drives at most one stick.
						for(int j = 0; j < joysticks.Length; j++)
						{
                            if(joysticks[j]!=this) {
								joysticks[j].LatchedFinger(touch.fingerId);	
							}
						}
					}
                }

                if (lastFingerId == touch.fingerId)
                {
					
					// Override the tap count with what the iPhone SDK reports if it is greater
					// This is a workaround, since the iPhone SDK does not currently track taps
					// for multiple touches
					if(touch.tapCount > tapCount)
						tapCount = touch.tapCount;
					
					if(touchPad) 
                    {
                        // Position is the offset from where the finger went down, divided by half
                        // the zone. With a zone width of 400, a finger 100 px right gives 0.5 and
                        // 300 px right clamps to 1.
                        position.x = Mathf.Clamp((touch.position.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1);
                        position.y = Mathf.Clamp((touch.position.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1);
                    }
                    else
                    {
						// In stick mode the rect follows the finger, clamped to guiBoundary, and
						// position is derived from the rect afterward.
						FingerRect = new Rect(Mathf.Clamp(guiTouchPos.x, guiBoundary.min.x, guiBoundary.max.x),
                                              Mathf.Clamp(guiTouchPos.y, guiBoundary.min.y, guiBoundary.max.y),
						                      FingerRect.width, FingerRect.height);
                    }
                
                    // An ended or cancelled touch releases the latch and recenters the stick.
                    if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        ResetJoystick();
                }
            }
        }
        if (!touchPad)
        {
            // This works out to the rect's corner offset from its default over half the size. With
            // a width of 200, a 50 px move right gives 0.5.
            position.x = ((FingerRect.x + guiTouchOffset.x) - guiCenter.x) / guiTouchOffset.x;
            position.y = ((FingerRect.y + guiTouchOffset.y) - guiCenter.y) / guiTouchOffset.y;
        }
		
		float absoluteX = Mathf.Abs(position.x);
		float absoluteY = Mathf.Abs(position.y);

		// With deadZone.x 0.2 and normalize on, 0.6 becomes (0.6-0.2)/0.8 = 0.5, and anything
		// below 0.2 becomes 0.
		if (absoluteX < deadZone.x)
		{
			// Report the joystick as being at the center if it is within the dead zone
			position.x = 0;
		}
		else if (normalize)
		{
			// Rescale the output after taking the dead zone into account
			position.x = Mathf.Sign(position.x) * (absoluteX - deadZone.x) / (1 - deadZone.x);
		}
		
		if (absoluteY < deadZone.y)
		{
			// Report the joystick as being at the center if it is within the dead zone
			position.y = 0;
		}
		else if (normalize)
		{
			// Rescale the output after taking the dead zone into account
			position.y = Mathf.Sign(position.y) * (absoluteY - deadZone.y) / (1 - deadZone.y);
		}
		// Both branches double the value and clamp it to ±0.99, so 0.3 becomes 0.6 and 0.6 becomes
		// 0.99.
		if(gameObject.name == "joyR")
		{
			position.x *= 2.0f;
			position.y *= 2.0f;
			if(position.x>0.99f) position.x=0.99f;
			if(position.x<-0.99f) position.x=-0.99f;
			if(position.y>0.99f) position.y=0.99f;
			if(position.y<-0.99f) position.y=-0.99f;
			
			// A nonzero right stick replaces the touch value and sets isJoyStickPadding, which
			// resets to false when the stick is at rest.
			float absRightX = (float)InControl.InputManager.ActiveDevice.RightStickX;
			float absRightY = (float)InControl.InputManager.ActiveDevice.RightStickY;
			if(absRightX!=0 || absRightY!=0)
			{
				position.x = absRightX;
				position.y = absRightY;
				shRt.isJoyStickPadding = true;
			}else{
				shRt.isJoyStickPadding = false;
			}
			shRt.joyRposition = position;
		}else{
			position.x *= 2.0f;
			position.y *= 2.0f;
			if(position.x>0.99f) position.x=0.99f;
			if(position.x<-0.99f) position.x=-0.99f;
			if(position.y>0.99f) position.y=0.99f;
			if(position.y<-0.99f) position.y=-0.99f;
			
			// Left stick and D-pad values are added together, and a nonzero sum replaces the touch
			// value.
			float absLeftX = (float)InControl.InputManager.ActiveDevice.LeftStickX + (float)InControl.InputManager.ActiveDevice.DPadX;
			float absLeftY = (float)InControl.InputManager.ActiveDevice.LeftStickY + (float)InControl.InputManager.ActiveDevice.DPadY;
			if(absLeftX!=0 || absLeftY!=0)
			{
				position.x = absLeftX;
				position.y = absLeftY;
			}
			
			// Keys override everything else: W or S sets y to ±0.99 with A or D setting x, and A
			// or D alone leaves y as computed.
			if(Input.GetKey(KeyCode.W)){
				if(Input.GetKey(KeyCode.A))
					position.x = -0.99f;
				else if(Input.GetKey(KeyCode.D))
					position.x = 0.99f;
				position.y = 0.99f;
			}else if(Input.GetKey(KeyCode.S)){
				if(Input.GetKey(KeyCode.A))
					position.x = -0.99f;
				else if(Input.GetKey(KeyCode.D))
					position.x = 0.99f;
				position.y = -0.99f;
			}else if(Input.GetKey(KeyCode.A)){
				position.x = -0.99f;
			}else if(Input.GetKey(KeyCode.D)){
				position.x = 0.99f;
			}
			// When isInputable is false, the left output is zeroed while the right stick still
			// reports its position.
			if(shRt.isInputable)
				shRt.joyLposition = position;
			else
				shRt.joyLposition = Vector2.zero;
		}
		
    }
}
