/*
 * Steps a renderer's main texture through a timed sequence when an eraser hit fires it. Trigger
 * refuses once TRIGGERED is set, which happens on the first hit unless CAN_REPEAT_HIT is true.
 * Setup clears the flag and restores the first texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IfHitFlickerTexture : RespawnEraserTriggers
{
  public MeshRenderer m_MeshRenderer;

  public Texture2D[] m_Textures;

  public float[] Texture_Timers;

  public bool CAN_REPEAT_HIT;

  void Start()
  {
    StopCoroutine( "FlickerABit" );

    m_MeshRenderer.material.SetTexture( "_MainTex", m_Textures[0] );
  }

  public override void Setup()
  {
    TRIGGERED = false;

    StopCoroutine( "FlickerABit" );

    m_MeshRenderer.material.SetTexture( "_MainTex", m_Textures[0] );
  }

  public override bool Trigger()
  {
    if( TRIGGERED ) return false;

    if( !CAN_REPEAT_HIT )
      TRIGGERED = true;

    StartCoroutine( "FlickerABit" );

    return true;
  }

  IEnumerator FlickerABit()
  {
    // Texture_Timers needs as many entries as m_Textures. With three textures and timers 0.1, 0.2
    // and 0.3, texture 1 appears at 0.1 s and texture 2 at 0.3 s, and then stays.
    float next_time = Time.time + Texture_Timers[0];

    for( int i = 1; i < m_Textures.Length; i++ )
    {
      while( Time.time < next_time )
        yield return null;

      m_MeshRenderer.material.SetTexture( "_MainTex", m_Textures[i] );

      next_time = Time.time + Texture_Timers[i];
    }
  }
}
