/*
 * Builds the end-of-level results sheet. SetupFinalSheet shows one digit child per number group
 * for the score and time, and for the player character it plays a result sound and starts
 * AnimateWriting. That coroutine notes which digits are shown and hides every animated piece. It
 * types the grade, then reveals each ToggleSprite's strokes child by child in a fixed order, and
 * ShowButtons finally brings back Menu and PlayAgain. HIDE_BUTTONS and Button_Index link the two
 * phases: SetFinalSheetButton always records the selection but only draws it once the buttons are
 * shown, so a choice made during the animation appears when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FinalSheet : MonoBehaviour
{
    public Text GradeLabel;
    public Text GradeValue;
    public GameObject Time, TimeColon, Score, ScoreSlash, ScoreTotal, Menu, PlayAgain;
    public GameObject Menu_Arrow, PlayAgain_Arrow;

    public GameObject Correct, Minutes, Seconds_Tens, Seconds_Ones;
    /// <summary>
    /// Children of Correct, Minutes, Seconds_Tens and Seconds_Ones in hierarchy order; the child at
    /// position n is shown when that group's value is n.
    /// </summary>
    public List<GameObject> Correct_h, Minutes_h, Seconds_Tens_h, Seconds_Ones_h;

    /// <summary>
    /// Score kept between SetupFinalSheet and AnimateWriting, which reads it for the grade text and
    /// colour.
    /// </summary>
    private int NumCorrect;
    /// <summary>
    /// Last selection passed to SetFinalSheetButton: 0 marks Menu, 1 marks PlayAgain, and any other
    /// value marks neither.
    /// </summary>
    private int Button_Index;

    /// <summary>
    /// Set on the first SetupFinalSheet call so the child lists are gathered once.
    /// </summary>
    private bool SETUP;
    /// <summary>
    /// True while the buttons are hidden; SetFinalSheetButton then only records the index.
    /// </summary>
    public bool HIDE_BUTTONS;

    /// <summary>
    /// The lists are built only once, so children added to these groups later are not included.
    /// </summary>
    private void FindChildren()
    {
        Correct_h = new List<GameObject>();
        foreach (Transform child in Correct.transform)
        {
            Correct_h.Add(child.gameObject);
        }

        Minutes_h = new List<GameObject>();
        foreach (Transform child in Minutes.transform)
        {
            Minutes_h.Add(child.gameObject);
        }

        Seconds_Tens_h = new List<GameObject>();
        foreach (Transform child in Seconds_Tens.transform)
        {
            Seconds_Tens_h.Add(child.gameObject);
        }

        Seconds_Ones_h = new List<GameObject>();
        foreach (Transform child in Seconds_Ones.transform)
        {
            Seconds_Ones_h.Add(child.gameObject);
        }
    }

    /// <summary>
    /// Maps the correct count to a letter: 10 gives "A+" and 5 gives "F", and anything outside 5 to
    /// 10, such as 0 or 11, gives "F-".
    /// </summary>
    private string GetGradeForScore(int correct)
    {
        switch (correct)
        {
            case 10: return "A+";
            case 9: return "A";
            case 8: return "B";
            case 7: return "C";
            case 6: return "D";
            case 5: return "F";
            default: return "F-";
        }
    }

    /// <summary>
    /// Scores above 5 get the fixed blue colour and 5 or below get red; for example, 6 is blue and
    /// 5 is red.
    /// </summary>
    private Color GetColorForScore(int correct)
    {
        return (correct > 5)
            ? new Color(0.27450982f, 0.6f, 0.827451f)
            : Color.red;
    }

    /// <summary>
    /// A value with no matching child, such as a negative number, leaves that whole group hidden.
    /// </summary>
    public void SetupFinalSheet(int correct, int minutes, int seconds_tens, int seconds_ones, bool player_character)
    {
        // FindChildren runs only on the first call, and later calls reuse its lists.
        if (!SETUP)
        {
			SETUP = true;
			FindChildren();
        }
        // The buttons are hidden first and return only through ShowButtons after the animation, so
        // with player_character false they stay hidden.
        HIDE_BUTTONS = true;
        Menu.SetActive(false);
        Menu_Arrow.SetActive(false);
        PlayAgain.SetActive(false);
        PlayAgain_Arrow.SetActive(false);

        // remember the score so the writing animation can show the grade for it
        NumCorrect = correct;

        // Each group shows the one child whose index equals its value and hides the rest.
        for (int i = 0; i < Correct_h.Count; i++)
        {
            Correct_h[i].SetActive(correct == i);
        }
        
        for(int i = 0; i < Minutes_h.Count; i++)
        {
            Minutes_h[i].SetActive(minutes == i);
        }
        
        for(int i = 0; i < Seconds_Tens_h.Count; i++)
        {
            Seconds_Tens_h[i].SetActive(seconds_tens == i);
        }
        
        for(int i = 0; i < Seconds_Ones_h.Count; i++)
        {
            Seconds_Ones_h[i].SetActive(seconds_ones == i);
        }

        // Only the player character gets sound, animation and buttons; in other cases only the
        // digits are set.
        if (!player_character) { return; }

        // play sound
        if(correct < 10) { LINKER.m._AUDIO.PlayAudioClip("Failure", false, false); }
		else { LINKER.m._AUDIO.PlayAudioClip("Victory", true, true); }

        // Stops a still-running animation from an earlier call so two sequences don't reveal the
        // same objects at once.
        StopAllCoroutines();
        StartCoroutine(AnimateWriting(() =>
        {
            ShowButtons();
        }));
    }

    /// <summary>
    /// Ends the writing animation when the sheet is disabled; ShowButtons then never runs, so
    /// HIDE_BUTTONS stays true until the next setup.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Reapplies the stored Button_Index so a selection made during the animation shows up now.
    /// </summary>
    void ShowButtons()
    {
        HIDE_BUTTONS = false;
        Menu.SetActive(true);
        PlayAgain.SetActive(true);
        SetFinalSheetButton(Button_Index);
    }

    /// <summary>
    /// Index 0 highlights Menu and 1 highlights PlayAgain, through each object's ToggleFrame if it
    /// has one and through its arrow.
    /// </summary>
    public void SetFinalSheetButton(int index)
    {
        Button_Index = index;
        // While the buttons are hidden, the index is only stored and ShowButtons applies it later.
        if(HIDE_BUTTONS) { return; }

        ToggleFrame selector = Menu.GetComponent<ToggleFrame>();
        if (selector != null)
        {
            selector.ENABLED = (index == 0);
        }
        Menu_Arrow.SetActive(index == 0);

        selector = PlayAgain.GetComponent<ToggleFrame>();
        if (selector != null)
        {
            selector.ENABLED = (index == 1);
        }
        PlayAgain_Arrow.SetActive(index == 1);
    }

    /// <summary>
    /// Each step yields on the one before, so pieces appear strictly one after another and
    /// onComplete runs only after Menu is written.
    /// </summary>
    IEnumerator AnimateWriting(System.Action onComplete = null)
    {
        // Captures the digit children SetupFinalSheet left active before the deactivation below
        // hides them; each group must have one active child, since GetFirstActiveChild returns
        // null otherwise.
        GameObject activeMinutes = GetFirstActiveChild(Minutes.transform).gameObject;
        GameObject activeSecondsTens = GetFirstActiveChild(Seconds_Tens.transform).gameObject;
        GameObject activeSecondsOnes = GetFirstActiveChild(Seconds_Ones.transform).gameObject;
        GameObject activeScore = GetFirstActiveChild(Correct.transform).gameObject;
        
        // Clear out the initial setup state of anything that will be animated
        DeactivateToggleSpriteAndChildren(new GameObject[] { Time, activeMinutes, TimeColon, activeSecondsTens, activeSecondsOnes, Score, activeScore, ScoreSlash, ScoreTotal, PlayAgain, Menu });
        // Both labels start empty, and the grade colour is set before the grade value is written.
        GradeLabel.text = string.Empty;
        GradeValue.text = string.Empty;
        GradeValue.color = GetColorForScore(NumCorrect);

        // Animate the "GRADE: X"
        yield return StartCoroutine(GradeLabel.AnimateText("GRADE:", 0.1f));
        yield return new WaitForSeconds(0.35f); // give the player time to take a breath
        yield return StartCoroutine(GradeValue.AnimateText(GetGradeForScore(NumCorrect), 0.02f));

        // Write in the time number
        yield return StartCoroutine(WriteInToggleSprite(Time, 0.2f));
        yield return StartCoroutine(WriteInToggleSprite(activeMinutes));
        yield return StartCoroutine(WriteInToggleSprite(TimeColon));
        yield return StartCoroutine(WriteInToggleSprite(activeSecondsTens));
        yield return StartCoroutine(WriteInToggleSprite(activeSecondsOnes));

        //Write in the score
        yield return StartCoroutine(WriteInToggleSprite(Score, 0.2f));
        yield return StartCoroutine(WriteInToggleSprite(activeScore));
        yield return StartCoroutine(WriteInToggleSprite(ScoreSlash));
        yield return StartCoroutine(WriteInToggleSprite(ScoreTotal));

        // Write in the buttons
        yield return StartCoroutine(WriteInToggleSprite(PlayAgain, 0.2f));
        yield return StartCoroutine(WriteInToggleSprite(Menu));

        // Trigger the onComplete delegate
        if(onComplete != null) { onComplete(); }
    }

    /// <summary>
    /// Checks each child's own active flag, ignoring its parents, and returns null when no child is
    /// active.
    /// </summary>
    private Transform GetFirstActiveChild(Transform transform)
    {
        int numChildren = transform.childCount;
        for (int i = 0; i < numChildren; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf) return child;
        }

        return null;
    }

    /// <summary>
    /// Hides each listed object and the children of its sprites so WriteInToggleSprite can reveal
    /// them piece by piece.
    /// </summary>
    private void DeactivateToggleSpriteAndChildren(GameObject[] gameObjects)
    {
        int numGameObjects = gameObjects.Length;
        for(int i = 0; i < numGameObjects; i++)
        {
            DeactivateToggleSpriteAndChildren(gameObjects[i]);
        }
    }

    /// <summary>
    /// Objects without a ToggleSprite are logged and left as they are.
    /// </summary>
    private void DeactivateToggleSpriteAndChildren(GameObject gameObject)
    {
        ToggleSprite toggleSprite = gameObject.GetComponent<ToggleSprite>();
        if(toggleSprite != null)
        {
            DeactivateToggleSpriteAndChildren(toggleSprite);
        }
        else
        {
            Debug.LogError("Couldn't animate writing of Toggle Sprite since the component doesn't exist on " + gameObject.name + "!");
        }
    }

    /// <summary>
    /// Hides the children of every entry in m_Sprites and then the ToggleSprite's own object; the
    /// sprite objects themselves keep their state.
    /// </summary>
    private void DeactivateToggleSpriteAndChildren(ToggleSprite toggleSprite)
    {
        int numSprites = toggleSprite.m_Sprites.Length;
        for(int spriteIndex = 0; spriteIndex < numSprites; spriteIndex++)
        {
            Transform spriteTransform = toggleSprite.m_Sprites[spriteIndex].transform;
            DeactivateAllChildren(spriteTransform);
        }

        toggleSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only direct children are hidden; grandchildren keep their state.
    /// </summary>
    private void DeactivateAllChildren(Transform transform)
    {
        int numChildren = transform.childCount;
        for (int i = 0; i < numChildren; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A missing component logs an error and ends after one frame.
    /// </summary>
    IEnumerator WriteInToggleSprite(GameObject gameObject, float delay = 0)
    {
        ToggleSprite toggleSprite = gameObject.GetComponent<ToggleSprite>();
        if (toggleSprite != null)
        {
            yield return WriteInToggleSprite(toggleSprite, delay);
        }
        else
        {
            Debug.LogError("Couldn't animate writing of Toggle Sprite since the component doesn't exist on " + gameObject.name + "!");
            yield return null;
        }
    }

    /// <summary>
    /// After the delay, activates the object and starts one reveal per sprite in parallel.
    /// </summary>
    IEnumerator WriteInToggleSprite(ToggleSprite toggleSprite, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        toggleSprite.gameObject.SetActive(true);

        List<Coroutine> coroutines = new List<Coroutine>();

        int numSprites = toggleSprite.m_Sprites.Length;
        for (int i = 0; i < numSprites; i++)
        {
            coroutines.Add(StartCoroutine(WriteInChildren(toggleSprite.m_Sprites[i].transform, 0.075f)));
        }
        // Waits on each started reveal in turn, so this step ends only after the slowest one has
        // finished.
        while (coroutines.Count > 0)
        {
            yield return coroutines[0];
            coroutines.RemoveAt(0);
        }
    }

    /// <summary>
    /// Turns children on one at a time, waiting waitTime after each; for example, 4 children at
    /// 0.075 take about 0.3 seconds.
    /// </summary>
    IEnumerator WriteInChildren(Transform transform, float waitTime = 0.075f)
    {
        int numChildren = transform.childCount;
        for (int i = 0; i < numChildren; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
            yield return new WaitForSeconds(waitTime);
        }

        // A sprite without children still takes one wait, which keeps empty pieces in the same
        // pacing.
        if (numChildren == 0) { yield return new WaitForSeconds(waitTime); }
    }
}
