/*
 * Plays Idle on every listed Animation at start or reset, and Hit when an eraser hit fires it. The
 * first hit latches TRIGGERED unless CAN_REPEAT_HIT is true, after which Trigger returns false
 * until Setup clears it.
 */
using UnityEngine;

public class IfHitPlayAnimation : RespawnEraserTriggers
{
  // using animation
  public Animation[] m_Animations;

  public bool CAN_REPEAT_HIT = false;

  void Start()
  {
    AnimationPlay( "Idle" );
  }

  public override void Setup()
  {
    TRIGGERED = false;

    AnimationPlay( "Idle" );
  }

  public override bool Trigger()
  {
    if( TRIGGERED ) return false;

    if( !CAN_REPEAT_HIT )
      TRIGGERED = true;

    AnimationPlay( "Hit" );

    return true;
  }

  void AnimationPlay( string animation_name )
  {
    foreach( var m_anim in m_Animations )
    {
      // Empty slots are logged and skipped, so the remaining animations still play.
      if( m_anim == null )
      {
        Debug.Log( "MISSING ANIMATION FOR " + gameObject.name );

        continue;
      }

      m_anim.Play( animation_name );
    }
  }
}
