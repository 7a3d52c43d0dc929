/*
 * Each frame after normal updates, reads what the player's laser pointer is hitting and acts on
 * that object's name and the level's menu state. This drives the main-menu entry, confirmation and
 * final-sheet buttons, and answer selection on the level object. The pointer comes from LINKER in
 * Awake, and LateUpdate does nothing until the level reports it is ready.
 */
using UnityEngine;


public class EraserAimer : MonoBehaviour
{
    /// <summary>
    /// Unselected at the start of every LateUpdate before anything is looked at.
    /// </summary>
    public EraserSubTarget Current_Selected_Target;
    public bool Aimed_At_Answer;

    float Max_View_Distance = 500;
    string current_answer;
    PlayerControllerParent m_Pointer;


    int answer_layer;
    int navigation_layer;



    int final_layer;
    int eraser_targets;

    private void Awake()
    {
        // Cached once; LateUpdate reads its laser pointer every frame.
        m_Pointer = LINKER.m._PlayerControllerParent;
        if (m_Pointer == null)
        {
            Debug.LogWarning("No GvrLaserGazePointer found");
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Skips all pointer handling until the level is ready.
        if (!LINKER.m._GAMELEVEL.GAMELEVEL_READY) { return; }

        if (Current_Selected_Target != null) { Current_Selected_Target.EraserSubTarget_Unselected(); }

        RaycastHit view_hit;
        view_hit = new RaycastHit();
        Ray currentRay = new Ray(transform.position, transform.forward);

        bool currentlyLookingAtSomething = false;

        // Objects are told apart by GameObject name, so scene objects must carry these exact
        // names.
        GameObject pointed_object = m_Pointer.m_LaserPointer.Current_GameObject;
        if (pointed_object != null)
        {
            string current_object_name = pointed_object.name;

            // In play, submit on MainMenu opens the submit-answers screen; otherwise that menu
            // item is flagged as highlighted. Any other target clears the flag.
            if (current_object_name == "MainMenu" && LINKER.m._GAMELEVEL.Menu_Index == GameStates.PLAYING)
            {
                currentlyLookingAtSomething = true;
                if (LINKER.m._GAMELEVEL.m_ConvertInput.SUBMIT) { LINKER.m._GAMELEVEL.SwapToSubmitAnswers(); }
                else { LINKER.m._GAMELEVEL.SELECTING_MENU_ITEM = true; }
            }
            else
            {
                LINKER.m._GAMELEVEL.SELECTING_MENU_ITEM = false;

                // Yes and No only switch from the other confirmation state, so looking at the
                // option already chosen changes nothing.
                if (current_object_name == "Yes" && LINKER.m._GAMELEVEL.Menu_Index == GameStates.AreYouSureNo)
                {
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.AreYouSureYes;
                }
                else if (current_object_name == "No" && LINKER.m._GAMELEVEL.Menu_Index == GameStates.AreYouSureYes)
                {
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.AreYouSureNo;
                }
                else if (current_object_name == "PlayAgain" && LINKER.m._GAMELEVEL.Menu_Index == GameStates.FinalSheet_Menu)
                {
                    // Final-sheet buttons map PlayAgain to button 1 and Menu to button 0,
                    // mirroring the menu state.
                    LINKER.m._GAMELEVEL.Player_Character.Final_Sheet.SetFinalSheetButton(1);
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.FinalSheet_PlayAgain;
                }
                else if (current_object_name == "Menu" && LINKER.m._GAMELEVEL.Menu_Index == GameStates.FinalSheet_PlayAgain)
                {
                    LINKER.m._GAMELEVEL.Player_Character.Final_Sheet.SetFinalSheetButton(0);
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.FinalSheet_Menu;
                }
                else if (current_object_name.Length == 1 && LINKER.m._GAMELEVEL.Menu_Index == GameStates.PLAYING)
                {
                    if (current_object_name == LINKER.m._GAMELEVEL.selection)
                    {
                        if (LINKER.m._GAMELEVEL.m_ConvertInput.SUBMIT)
                        {
                            LINKER.m._GAMELEVEL.SetOrResetAnswerSelection();
                        }
                    }
                    else if (current_object_name == "a")
                    {
                        LINKER.m._GAMELEVEL.selection = "a";
                        LINKER.m._GAMELEVEL.Player_Character.Pencil_Controller.SetPencil(LINKER.m._GAMELEVEL.selection);
                    }
                    else if (current_object_name == "b")
                    {
                        LINKER.m._GAMELEVEL.selection = "b";
                        LINKER.m._GAMELEVEL.Player_Character.Pencil_Controller.SetPencil(LINKER.m._GAMELEVEL.selection);
                    }
                    else if (current_object_name == "c")
                    {
                        LINKER.m._GAMELEVEL.selection = "c";
                        LINKER.m._GAMELEVEL.Player_Character.Pencil_Controller.SetPencil(LINKER.m._GAMELEVEL.selection);
                    }
                    else if (current_object_name == "d")
                    {
                        LINKER.m._GAMELEVEL.selection = "d";
                        LINKER.m._GAMELEVEL.Player_Character.Pencil_Controller.SetPencil(LINKER.m._GAMELEVEL.selection);
                    }
                }
            }
        }
        else
        {
            // Nothing under the pointer leaves the menu flag and selection as they were.
            currentlyLookingAtSomething = false;
        }
    }
}
