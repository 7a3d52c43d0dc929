/*
 * Each frame, Update copies the button, connection and shooting state from the GoogleWrapper on
 * the same object into public flags, ORing each button with its DEBUG_ twin. It then keeps AIMING
 * latched, rebuilds CHARACTER_LEAN from the wrapper's lean position when the CFF.m configuration
 * exists, runs the wrapper's own update and clears the debug flags. CamRotation and CursorValue
 * are public and not called from this code. They read mouse, keyboard and gamepad axes directly:
 * CamRotation accumulates into CAM_ROTATION, and CursorValue turns held directions into
 * single-frame cursor presses through CursorCalculate.
 */
using UnityEngine;

public class ConvertInput : WAITFORME
{

	[HideInInspector]
	public bool CURSOR_RIGHT; // The right button for the game.
	[HideInInspector]
	public bool CURSOR_LEFT; // The left button for the game.
	[HideInInspector]
	public bool CURSOR_UP; // The up button for the game.
	[HideInInspector]
	public bool CURSOR_DOWN; // The down button for the game.
	[HideInInspector]
	public bool CURSOR_WAS_DOWN; // This is used to end downs being continuos.
	[HideInInspector]
	public bool CURSOR_WAS_UP; // This is used to end ups being continuos.
	[HideInInspector]
	public bool CURSOR_WAS_LEFT; // This is used to end lefts being continuos.
	[HideInInspector]
	public bool CURSOR_WAS_RIGHT; // This is used to end rights being continuos.
	[HideInInspector]
	public bool PAGE_LEFT; // The page left button for the game.
	[HideInInspector]
	public bool PAGE_RIGHT; // The page right button for the game.
	[HideInInspector]
	public bool SUBMIT; // The submit button for the game.
	[HideInInspector]
	public bool SHOOT; // The shoot button for the game.
	[HideInInspector]
	public bool AIM; // The aim button for the game.
	[HideInInspector]
	public bool BACK; // The back button for the game.
	/// <summary>
	/// This is latched: AIM sets it, and only SHOOT while already aiming clears it (see Update).
	/// </summary>
	[HideInInspector]
	public bool AIMING;
	[HideInInspector]
	public bool PLAYING;
	public GoogleWrapper gw;
	[HideInInspector]
	public bool RECENTER;
	[HideInInspector]
	public bool CURRENT_STATE = true;
	[HideInInspector]
	public bool CAN_SHOOT;

	/// <summary>
	/// Each debug flag is ORed into its public flag in Update and reset by ClearDebug at the end of
	/// that same Update, so setting one from outside gives a press lasting one frame.
	/// </summary>
	[HideInInspector]
	public bool DEBUG_CURSOR_RIGHT;
	[HideInInspector]
	public bool DEBUG_CURSOR_LEFT;
	[HideInInspector]
	public bool DEBUG_CURSOR_UP;
	[HideInInspector]
	public bool DEBUG_CURSOR_DOWN;
	[HideInInspector]
	public bool DEBUG_CURSOR_WAS_DOWN;
	[HideInInspector]
	public bool DEBUG_CURSOR_WAS_UP;
	[HideInInspector]
	public bool DEBUG_CURSOR_WAS_LEFT;
	[HideInInspector]
	public bool DEBUG_CURSOR_WAS_RIGHT;
	[HideInInspector]
	public bool DEBUG_PAGE_LEFT;
	[HideInInspector]
	public bool DEBUG_PAGE_RIGHT;
	[HideInInspector]
	public bool DEBUG_SUBMIT;
	[HideInInspector]
	public bool DEBUG_SHOOT;
	[HideInInspector]
	public bool DEBUG_AIM;
	[HideInInspector]
	public bool DEBUG_BACK;
	[HideInInspector]
	public bool DEBUG_AIMING;
	[HideInInspector]
	public bool DEBUG_PLAYING;
	[HideInInspector]
	public bool DEBUG_RECENTER;

	/// <summary>
	/// This is rebuilt from zero by CalculateLean; in frames where CFF.m is null it keeps its last
	/// value.
	/// </summary>
	public Vector3 CHARACTER_LEAN = Vector3.zero;
	/// <summary>
	/// Neither component is clamped or reset here. CamRotation adds vertical input to x and
	/// horizontal input to y.
	/// </summary>
	public Vector3 CAM_ROTATION = Vector3.zero;
	public Vector3 DK2_Lean_Input = Vector3.zero;

	public float Left_Lean = 3; // This is the left input button lean distance.
	public float Right_Lean = 3; // This is the right input button lean distance.
	public float Front_Lean = 2; // This is the front input button lean distance.
	public float Back_Lean = 1; // This is the back input button lean distance.
	public bool AIMING_ERASER = false;
	public bool ALLOCATED_ERASER;
	private bool LAST_LEFT_TRIGGER;
	private bool LAST_RIGHT_TRIGGER;

	[HideInInspector]
	public GvrConnectionState CONNECTION_STATE;

	void Start()
	{
		// GoogleWrapper must be on the same GameObject, because Update dereferences gw every
		// frame.
		gw = this.GetComponent<GoogleWrapper>();
		I_AM_READY = true;
	}

	void Update()
	{
		CURRENT_STATE = gw.CURRENT_STATE;
		PAGE_LEFT = DEBUG_PAGE_LEFT || gw.PAGE_LEFT;
		PAGE_RIGHT = DEBUG_PAGE_RIGHT || gw.PAGE_RIGHT;
		CURSOR_UP = DEBUG_CURSOR_UP || gw.TOUCH_UP;
		CURSOR_DOWN = DEBUG_CURSOR_DOWN || gw.TOUCH_DOWN;
		CURSOR_LEFT = DEBUG_CURSOR_LEFT || gw.TOUCH_LEFT;
		CURSOR_RIGHT = DEBUG_CURSOR_RIGHT || gw.TOUCH_RIGHT;
		BACK = DEBUG_BACK || gw.BACK;
		SUBMIT = DEBUG_SUBMIT || gw.SUBMIT;
		AIM = DEBUG_AIM || gw.AIM;
		SHOOT = DEBUG_SHOOT || gw.SHOOT;
		RECENTER = DEBUG_RECENTER || gw.RECENTER;
		CAN_SHOOT = gw.CAN_SHOOT;
		CONNECTION_STATE = gw.CONNECTION_STATE;
		// For example, AIM on frame 1 sets AIMING. With no input on frame 2 it stays set, and
		// SHOOT on frame 3 clears it. If AIM and SHOOT arrive together, AIM wins.
		if(AIM)
		{
			AIMING = true;
		}
		else if(AIMING && SHOOT)
		{
			AIMING = false;
		}
		if(CFF.m != null)
		{
			CalculateLean();
		}
		// The wrapper's fields are read above, before WrapperUpdate runs this frame.
		gw.WrapperUpdate();
		// This must come last, so a debug flag set before this Update counts for exactly one
		// frame.
		ClearDebug();
	}

	/// <summary>
	/// The configured scale is chosen by the sign of each axis. For example, LEAN_POS.x = 0.5 with
	/// oculus_right_lean at 2 gives x = 1. At zero the left or back branch runs but adds nothing.
	/// </summary>
	public void CalculateLean()
	{
		CHARACTER_LEAN = Vector3.zero;
		string side = "DD";
		if(gw.LEAN_POS.x > 0)
		{
			CHARACTER_LEAN += Vector3.right * gw.LEAN_POS.x * CFF.m.F("oculus_right_lean^" + side);
		}
		else
		{
			CHARACTER_LEAN += Vector3.right * gw.LEAN_POS.x * CFF.m.F("oculus_left_lean^" + side);
		}
		if(gw.LEAN_POS.y > 0)
		{
			CHARACTER_LEAN += Vector3.forward * gw.LEAN_POS.y * CFF.m.F("oculus_front_lean^" + side);
		}
		else
		{
			CHARACTER_LEAN += Vector3.forward * gw.LEAN_POS.y * CFF.m.F("oculus_back_lean^" + side);
		}
	}

	void OnGUI()
	{
	}

	public void CamRotation()
	{
		float x_value = Input.GetAxis("Mouse X") * Time.deltaTime * 100;
		// Mouse Y is negated, so upward movement lowers x unless mouse_y_invert is 1.
		float y_value = (-Input.GetAxis("Mouse Y")) * Time.deltaTime * 100;
		if(CFF.m.I("mouse_x_invert") == 1)
		{
			x_value = -x_value;
		}
		if(CFF.m.I("mouse_y_invert") == 1)
		{
			y_value = -y_value;
		}
		// Setting 6 gives 1.0, 10 gives 1.4 and 1 gives 0.5.
		float sensitivity = 1 + (CFF.m.I("mouse_sensitivity") - 6) * 0.1f;
		x_value *= sensitivity;
		y_value *= sensitivity;
		CAM_ROTATION.y += x_value;
		CAM_ROTATION.x += y_value;
		// The J/L/I/K keys turn at a fixed 100 per second, ignoring sensitivity and inversion.
		if(Input.GetKey(KeyCode.J))
		{
			CAM_ROTATION.y += (-Time.deltaTime * 100);
		}
		if(Input.GetKey(KeyCode.L))
		{
			CAM_ROTATION.y += (Time.deltaTime * 100);
		}
		if(Input.GetKey(KeyCode.I))
		{
			CAM_ROTATION.x += (-Time.deltaTime * 100);
		}
		if(Input.GetKey(KeyCode.K))
		{
			CAM_ROTATION.x += (Time.deltaTime * 100);
		}
		// The right stick is added only in monitor mode, also without sensitivity or inversion.
		if(CFF.m.I("monitor_not_oculus") == 1)
		{
			CAM_ROTATION.x += Input.GetAxis("R_YAxis_1") * Time.deltaTime * 100;
			CAM_ROTATION.y += Input.GetAxis("R_XAxis_1") * Time.deltaTime * 100;
		}
	}

	public void CursorValue()
	{
		// This acts as a dead zone on every analog axis.
		float limit = 0.2f;
		if(Input.GetAxis("Triggers_1") != 0)
		{
			Debug.Log(Input.GetAxis("Triggers_1"));
		}
		// Arrow keys use GetKeyDown, but the axes report while held, and CursorCalculate reduces
		// both to one press. The D-pad counts positive Y as up, while both sticks count positive Y
		// as down.
		bool down = Input.GetKeyDown(KeyCode.DownArrow) || DEBUG_CURSOR_DOWN || Input.GetAxis("DPad_YAxis_1") < -limit;
		bool up = Input.GetKeyDown(KeyCode.UpArrow) || DEBUG_CURSOR_UP || Input.GetAxis("DPad_YAxis_1") > limit;
		bool left = Input.GetKeyDown(KeyCode.LeftArrow) || DEBUG_CURSOR_LEFT || Input.GetAxis("DPad_XAxis_1") < -limit;
		bool right = Input.GetKeyDown(KeyCode.RightArrow) || DEBUG_CURSOR_RIGHT || Input.GetAxis("DPad_XAxis_1") > limit;
		down = down || Input.GetAxis("L_YAxis_1") > limit;
		up = up || Input.GetAxis("L_YAxis_1") < -limit;
		left = left || Input.GetAxis("L_XAxis_1") < -limit;
		right = right || Input.GetAxis("L_XAxis_1") > limit;
		down = down || Input.GetAxis("R_YAxis_1") > limit;
		up = up || Input.GetAxis("R_YAxis_1") < -limit;
		left = left || Input.GetAxis("R_XAxis_1") < -limit;
		right = right || Input.GetAxis("R_XAxis_1") > limit;
		CursorCalculate(
			right, 
			left, 
			up, 
			down
		);
	}

	/// <summary>
	/// For each direction, a press fires on its first frame only. For example, holding down for
	/// three frames gives CURSOR_DOWN true, false, false. The WAS flag resets on release, so the
	/// next press fires again.
	/// </summary>
	private void CursorCalculate(bool cursor_right, bool cursor_left, bool cursor_up, bool cursor_down)
	{
		if(cursor_down && !CURSOR_WAS_DOWN)
		{
			CURSOR_DOWN = true;
			CURSOR_WAS_DOWN = true;
		}
		else
		{
			CURSOR_DOWN = false;
			if(CURSOR_WAS_DOWN && !cursor_down)
			{
				CURSOR_WAS_DOWN = false;
			}
		}
		if(cursor_up && !CURSOR_WAS_UP)
		{
			CURSOR_UP = true;
			CURSOR_WAS_UP = true;
		}
		else
		{
			CURSOR_UP = false;
			if(CURSOR_WAS_UP && !cursor_up)
			{
				CURSOR_WAS_UP = false;
			}
		}
		if(cursor_left && !CURSOR_WAS_LEFT)
		{
			CURSOR_LEFT = true;
			CURSOR_WAS_LEFT = true;
		}
		else
		{
			CURSOR_LEFT = false;
			if(CURSOR_WAS_LEFT && !cursor_left)
			{
				CURSOR_WAS_LEFT = false;
			}
		}
		if(cursor_right && !CURSOR_WAS_RIGHT)
		{
			CURSOR_RIGHT = true;
			CURSOR_WAS_RIGHT = true;
		}
		else
		{
			CURSOR_RIGHT = false;
			if(CURSOR_WAS_RIGHT && !cursor_right)
			{
				CURSOR_WAS_RIGHT = false;
			}
		}
	}

	public void ResetCurrentState()
	{
		// This forwards to the wrapper, whose CURRENT_STATE Update copies back on the next frame.
		gw.ResetCurrentState();
	}

	/// <summary>
	/// Only the eleven button debug flags are reset; the DEBUG_CURSOR_WAS_ flags, DEBUG_AIMING and
	/// DEBUG_PLAYING keep their values.
	/// </summary>
	public void ClearDebug()
	{
		DEBUG_PAGE_LEFT = false;
		DEBUG_PAGE_RIGHT = false;
		DEBUG_CURSOR_UP = false;
		DEBUG_CURSOR_DOWN = false;
		DEBUG_CURSOR_LEFT = false;
		DEBUG_CURSOR_RIGHT = false;
		DEBUG_BACK = false;
		DEBUG_SUBMIT = false;
		DEBUG_AIM = false;
		DEBUG_SHOOT = false;
		DEBUG_RECENTER = false;
	}

}
