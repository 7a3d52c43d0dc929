/*
 * Tracks the player's eraser ammunition as a row of renderers, plus an aiming flag. Used_Erasers
 * counts spent slots from the start of the array, so renderers at that index and above are the
 * visible ones. SetupErasers sets the count, UseEraser spends one, and GrantEraser returns one.
 * SHOT_RECENTLY blocks a second shot until GrantEraser clears it.
 */
using UnityEngine;

public class EraserManager : MonoBehaviour
{
  public MeshRenderer[] Erasers;

  public int Used_Erasers = 0;

  public bool SHOT_RECENTLY;

  public bool AIMING;

    void Awake()
    {
        HideErasers();
    }

    public void HideErasers()
    {
        for( int i = 0; i < Erasers.Length; i++ )
        {
            Erasers[i].enabled = false;
        }
    }

    void Update()
	{
		if( LINKER.m._GAMELEVEL == null )
			return;

		// Aiming is cleared whenever no game is in progress. Otherwise AIM sets it, and SHOOT
		// while aiming ends it.
		if( !LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS )
		{
			AIMING = false;

			return;
		}

		if( LINKER.m._GAMELEVEL.m_ConvertInput.AIM )
		{
			AIMING = true;

			Debug.LogWarning( "AIMING true" );
		}
		else if( AIMING && LINKER.m._GAMELEVEL.m_ConvertInput.SHOOT )
		{
			AIMING = false;
		}
	}

    public void SetupErasers( bool player )
    {
		if( player )
		{
			// With six renderers and max_erasers 4, Used_Erasers becomes 2 and slots 2 to 5 are
			// shown. For a non-player every slot counts as used and none is shown.
			Used_Erasers = 6 - CFF.m.I( "max_erasers" );
		}
        else
        {
            Used_Erasers = Erasers.Length;
        }

        for (int i = 0; i < Erasers.Length; i++)
        {
			Erasers[i].enabled = player && !( i < Used_Erasers );
        }
    }

	// Show erasers
	public bool GrantEraser()
	{
		SHOT_RECENTLY = false;

		if( Used_Erasers == 0 )
			return false;

		Used_Erasers--;

		Erasers[Used_Erasers].enabled = true;

		return true;
	}

    public bool UseEraser()
    {
		if( SHOT_RECENTLY )
			return false;

		if( !GameTesting.m.INFINITE_ERASERS )
		{
			if( Used_Erasers == Erasers.Length )
				return false;

			Erasers[Used_Erasers].enabled = false;

			Used_Erasers++;
		}

		SHOT_RECENTLY = true;

		return true;
    }
}
