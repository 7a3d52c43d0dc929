/*
 * Turns Google VR controller input into flags for paging, tapping, aiming, shooting, submitting,
 * recentering and leaning. Nothing here calls WrapperUpdate, so some other script has to call it
 * once per frame. Each call first clears every flag, so a flag holds for one call only.
 * CalculateSwipe runs only when CFF.m is not null. It keeps the swipe direction and the movement
 * sums in private fields across calls, and when the finger lifts it turns a swipe into a page flag
 * and a plain tap into a TOUCH flag.
 */
using UnityEngine;

public class GoogleWrapper : MonoBehaviour {

  public bool RECENTER;
  public bool PAGE_LEFT;
  public bool PAGE_RIGHT;
  public bool BACK;
  public bool SUBMIT;
  public bool TOUCH_LEFT;
  public bool TOUCH_RIGHT;
  public bool TOUCH_UP;
  public bool TOUCH_DOWN;
  public bool CAN_SHOOT;
  public GvrConnectionState CONNECTION_STATE;

  private bool is_swipe = false;
  private float distance_x_traveled = 0.0f;

  /// <summary>
  /// Horizontal touch travel summed per direction since the last ResetMovement.
  /// </summary>
  private float Movement_Left = 0.0f;
  private float Movement_Right = 0.0f;
  /// <summary>
  /// Touch x from the previous call, so each call adds only the change since then.
  /// </summary>
  private float Last_Touch_Pos = 0.0f;
  private bool Swiping_Right = false;
  private bool Swiping_Left = false;

  private Vector2 start_pos;
  private Vector2 end_pos;
  private float timer_start;
  private float timer_end;

  public bool AIM;
  public bool SHOOT;

  public Vector2 LEAN_POS;




  /// <summary>
  /// Set true in Start and in ResetCurrentState, and this class never sets it false.
  /// </summary>
  public bool CURRENT_STATE = true;


  private void Awake() {

  }

  private void Start() {
    CURRENT_STATE = true;
  }



  public void WrapperUpdate() {
    PAGE_LEFT = false;
    PAGE_RIGHT = false;
    BACK = false;
    SUBMIT = false;
    AIM = false;
    SHOOT = false;
    LEAN_POS = Vector2.zero;
    TOUCH_UP = false;
    TOUCH_DOWN = false;
    TOUCH_LEFT = false;
    TOUCH_RIGHT = false;
    RECENTER = false;
    CAN_SHOOT = false;

    CONNECTION_STATE = GvrConnectionState.Disconnected;

    RECENTER = GvrController.Recentered;

    if(GvrController.AppButton) {
      if(GvrController.Orientation.eulerAngles.z < 180.0f) {
        // A roll below 180 degrees maps to a lean from 0 to -1: z of 25 gives -0.5, and anything
        // from 50 to 180 gives -1.
        LEAN_POS.x = Mathf.Clamp(GvrController.Orientation.eulerAngles.z, 0.0f, 50.0f ) / 50.0f * -1.0f;
      } else {
        // A roll past 180 maps to a lean from 0 to about +1: z of 335 gives (335 - 359.9) / 50 *
        // -1, about 0.5, and anything from 180 to 310 clamps to about 1.
        LEAN_POS.x = (Mathf.Clamp(GvrController.Orientation.eulerAngles.z, 310.0f, 359.9f ) - 359.9f) / 50.0f * -1.0f;
      }
      if(GvrController.Orientation.eulerAngles.x < 180.0f) {
        // A pitch below 180 saturates after 9 degrees, so x of 4.5 gives 0.5. A pitch past 180
        // gives negative values, for example 340 gives about -0.4.
        LEAN_POS.y = Mathf.Clamp(GvrController.Orientation.eulerAngles.x, 0.0f, 9.0f ) / 9.0f;
      } else {
        LEAN_POS.y = (Mathf.Clamp(GvrController.Orientation.eulerAngles.x, 310.0f, 359.9f ) - 359.9f) / 50.0f;
      }

      // Holding the app button means the player is leaning, so shooting is blocked for that call.
      CAN_SHOOT = false;
    } else {
      CAN_SHOOT = true;
    }

    // AIM and SUBMIT both fire when the click button is pressed, and SHOOT fires when it is
    // released.
    AIM = GvrController.ClickButtonDown;
    SHOOT = GvrController.ClickButtonUp;


    SUBMIT = GvrController.ClickButtonDown;

    //Check for Swiping
    if(CFF.m != null) {
      CalculateSwipe();
    }



    CONNECTION_STATE = GvrController.State;
  }



  private void CalculateSwipe() {
    if(GvrController.TouchDown) {
      ResetMovement();
      Swiping_Left = false;
      Swiping_Right = false;
      Last_Touch_Pos = GvrController.TouchPos.x;
    } else if(GvrController.IsTouching) {

      // Both thresholds come from CFF.m on every touching call. One applies to the first
      // direction, and the other to any later reversal.
      float start_swipe_threshold = CFF.m.F("android_start_swipe_threshold");
      float minimum_swipe_threshold = CFF.m.F("android_swipe_threshold");
      float movement = GvrController.TouchPos.x - Last_Touch_Pos;


      if(movement < 0.0f) {
        Movement_Left += Mathf.Abs(movement);
      } else {
        Movement_Right += movement;
      }

      // While swiping, travel against the current direction beyond the threshold flips the
      // direction. Travel along it beyond the threshold only clears the sums, so a reversal is
      // judged on recent movement. With a threshold of 0.1, drifting right by 0.12 during a left
      // swipe switches it to a right swipe.
      if(Swiping_Left) {
        if(Movement_Right > minimum_swipe_threshold) {
          Swiping_Left = false;
          ResetMovement();
          Swiping_Right = true;
        } else if(Movement_Left > minimum_swipe_threshold) {
          ResetMovement();
        }
      } else if(Swiping_Right) {
        if(Movement_Left > minimum_swipe_threshold) {
          Swiping_Right = false;
          ResetMovement();
          Swiping_Left = true;
        } else if(Movement_Right > minimum_swipe_threshold) {
          ResetMovement();
        }
      } else {

        // With no direction set yet, the first side to pass the start threshold wins, and right is
        // checked first.
        if(Movement_Right > start_swipe_threshold) {
          Swiping_Left = false;
          ResetMovement();
          Swiping_Right = true;
        } else if(Movement_Left > start_swipe_threshold) {
          Swiping_Right = false;
          ResetMovement();
          Swiping_Left = true;
        }
      }



      Last_Touch_Pos = GvrController.TouchPos.x;
    } else if(GvrController.TouchUp) {
      //if we touch the screen and were swiping, and we let go we know.
      if(Swiping_Left) {
        // The direction held at lift-off becomes a page flag for one call.
        PAGE_LEFT = true;
      } else if(Swiping_Right) {
        PAGE_RIGHT = true;
      } else {
        //if we just touched it without swiping, then we touch

        //Corners
        float x = GvrController.TouchPos.x;
        float y = GvrController.TouchPos.y;



        // Larger y counts as down. A tap at (0.8, 0.5) sets TOUCH_RIGHT and one at (0.5, 0.8) sets
        // TOUCH_DOWN. The corners, such as (0.8, 0.9), and the centre set nothing.
        if(x > 0.7f) {
          if(y > 0.75f) {

          } else if(y < 0.25f) {

          } else {
            TOUCH_RIGHT = true;
          }
        } else if(x < 0.3f) {
          if(y > 0.75f) {

          } else if(y < 0.25f) {

          } else {
            TOUCH_LEFT = true;
          }
        } else if(y > 0.7f) {
          TOUCH_DOWN = true;
        } else if(y < 0.3f) {
          TOUCH_UP = true;
        } else {

        }




      }
    }
  }



  /// <summary>
  /// Clears both sums but leaves the swipe direction unchanged.
  /// </summary>
  private void ResetMovement() {
    Movement_Left = 0.0f;
    Movement_Right = 0.0f;
  }

  public void ResetCurrentState() {
    CURRENT_STATE = true;
  }


}
