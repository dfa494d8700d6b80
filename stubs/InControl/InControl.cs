// Stand-in for InControl (Gallant Games): written from the game's calls, not from the maker's sources. The one
// device reads the first pad through the engine's Input, so a host drives it with UnityEngine.InputState:
// sticks "Joy1 Axis 1"/"Joy1 Axis 2" (left X/Y) and "Joy1 Axis 4"/"Joy1 Axis 5" (right X/Y), d-pad "Joy1 Axis 6"/
// "Joy1 Axis 7" (X/Y), triggers "Joy1 Axis 9"/"Joy1 Axis 10" (left/right, 0..1), all with up and right positive;
// buttons KeyCode.JoystickButton0 + n as an Xbox pad numbers them (Command = Start = button 7).
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		static readonly InputDevice device = new InputDevice();

		public static InputDevice ActiveDevice { get { return device; } }
	}

	public class InputDevice
	{
		public InputControl LeftStickX { get; } = new InputControl("Joy1 Axis 1");
		public InputControl LeftStickY { get; } = new InputControl("Joy1 Axis 2");
		public InputControl RightStickX { get; } = new InputControl("Joy1 Axis 4");
		public InputControl RightStickY { get; } = new InputControl("Joy1 Axis 5");
		public InputControl DPadX { get; } = new InputControl("Joy1 Axis 6");
		public InputControl DPadY { get; } = new InputControl("Joy1 Axis 7");
		public InputControl LeftTrigger { get; } = new InputControl("Joy1 Axis 9");
		public InputControl RightTrigger { get; } = new InputControl("Joy1 Axis 10");
		public InputControl Command { get; } = new InputControl(KeyCode.JoystickButton7);
	}

	// A button reads its key; an analog control reads its axis and counts as pressed from 0.5 (either way for a
	// stick). Pressed and released on an axis compare with its value in the last earlier frame it was read.
	public class InputControl
	{
		const float threshold = 0.5f;
		readonly string axis;
		readonly KeyCode button;
		int frame;
		float current, previous;

		internal InputControl(string axis) { this.axis = axis; }
		internal InputControl(KeyCode button) { this.button = button; }

		public float Value { get { return axis != null ? Input.GetAxisRaw(axis) : (Input.GetKey(button) ? 1f : 0f); } }
		public bool IsPressed { get { return axis != null ? Mathf.Abs(Value) >= threshold : Input.GetKey(button); } }
		public bool WasPressed
		{
			get
			{
				if (axis == null) return Input.GetKeyDown(button);
				Track();
				return Mathf.Abs(current) >= threshold && Mathf.Abs(previous) < threshold;
			}
		}
		public bool WasReleased
		{
			get
			{
				if (axis == null) return Input.GetKeyUp(button);
				Track();
				return Mathf.Abs(current) < threshold && Mathf.Abs(previous) >= threshold;
			}
		}

		void Track()
		{
			int f = Time.frameCount;
			if (f < frame) current = 0f;
			if (f != frame) { previous = current; frame = f; }
			current = Value;
		}

		public static implicit operator float(InputControl control) { return control.Value; }
		public static implicit operator bool(InputControl control) { return control.IsPressed; }
	}
}
