/*
 * Shows a teacher's speech bubble beside a jaw bone and types text into it. Awake swaps each
 * assigned mouth transform for its bn_jaw_01 descendant, and Update keeps this object at a fixed
 * offset from the current mouth. DisplayBubbleText chooses the mouth by teacher name, sets the
 * text, and starts coroutines by string name so the Stop calls can cancel them: DisplayTheBubble
 * pops and sizes the bubble, and DisplayTheText reveals letters. CHANGING_TEXT stays true while a
 * text coroutine runs, and WRITING_TEXT while letters are being typed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeacherSpeaks : MonoBehaviour
{
    /// <summary>
    /// Padding added to the scaled text size when DisplayTheBubble computes the bubble's target
    /// height and width.
    /// </summary>
    private const float BUBBLE_SIZE_OFFSET_Y = 3.3f;
    private const float BUBBLE_SIZE_OFFSET_X = 3.7f;
    /// <summary>
    /// Set by SetText and read by DisplayTheBubble for the bubble's target width, so SetText must
    /// run first.
    /// </summary>
    private float m_textPreferredWidth;

    public Transform Mouth_Position_DD;
    public Transform Mouth_Position_PP;
    public Transform Mouth_Position_CC0;
    public Transform Current_Mouth_Position;
    public Text m_Text;
    public RectTransform m_Bubble;
    public CanvasGroup m_BubbleCanvasGroup;
    public GameObject m_SkipToggle;

    public float Alpha_Value_TEXT = 0;
    public float Alpha_Value_BUBBLE = 0;
    public bool CHANGING_TEXT = false;
    public bool WRITING_TEXT = false;
    /// <summary>
    /// Whichever of CC0, DD and PP is resolved last here becomes Current_Mouth_Position. A field
    /// already pointing at a jaw bone is kept but does not set it.
    /// </summary>
    private void Awake()
    {
        if(Mouth_Position_CC0 != null && Mouth_Position_CC0.name != "bn_jaw_01")
        {
            Transform target = Mouth_Position_CC0;
            // The field is cleared first because FindJaw_CC0 stops at once while it is non-null.
            Mouth_Position_CC0 = null;
            FindJaw_CC0(target);
            Current_Mouth_Position = Mouth_Position_CC0;
        }
        if(Mouth_Position_DD != null &&Mouth_Position_DD.name != "bn_jaw_01")
        {
            Transform target = Mouth_Position_DD;
            Mouth_Position_DD = null;
            FindJaw_DD(target);
            Current_Mouth_Position = Mouth_Position_DD;
        }
        if(Mouth_Position_PP != null && Mouth_Position_PP.name != "bn_jaw_01")
        {
            Transform target = Mouth_Position_PP;
            Mouth_Position_PP = null;
            FindJaw_PP(target);
            Current_Mouth_Position = Mouth_Position_PP;
        }
    }

    /// <summary>
    /// Depth-first search that stores the first bn_jaw_01 found and skips the remaining subtrees
    /// once the field is set; the PP and CC0 finders work the same for their own fields.
    /// </summary>
    void FindJaw_DD(Transform cur_t)
    {
        if(Mouth_Position_DD != null)
        {
            return;
        }

        if(cur_t.name == "bn_jaw_01")
        {
            Mouth_Position_DD = cur_t;
            return;
        }
        foreach(Transform sub in cur_t)
        {
            FindJaw_DD(sub);
        }

    }

    void FindJaw_PP(Transform cur_t)
    {
        if (Mouth_Position_PP != null)
        {
            return;
        }

        if (cur_t.name == "bn_jaw_01")
        {
            Mouth_Position_PP = cur_t;
            return;
        }
        foreach (Transform sub in cur_t)
        {
            FindJaw_PP(sub);
        }

    }

    void FindJaw_CC0(Transform cur_t)
    {
        if (Mouth_Position_CC0 != null)
        {
            return;
        }

        if (cur_t.name == "bn_jaw_01")
        {
            Mouth_Position_CC0 = cur_t;
            return;
        }
        foreach (Transform sub in cur_t)
        {
            FindJaw_CC0(sub);
        }

    }


    void Start ()
    {
        // Clearing the text also resets its measured width and position.
        SetText(string.Empty);
        SetAlphaTEXT(0);
        SetAlphaBUBBLE(0);
        if(m_SkipToggle != null)
        {
            m_SkipToggle.SetActive(false);
        }
    }
	
	void Update ()
    {
        // The offset is in world space, so it does not turn with the head.
        transform.position = Current_Mouth_Position.position + new Vector3(-0.9445963f, 0.4074119f, -0.3890152f);
    }

    public void DisplayBubbleText(string last_teacher_name, string text)
    {
        // Unknown names leave the current mouth unchanged.
        switch(last_teacher_name)
        {
            case "CC":
                Current_Mouth_Position = Mouth_Position_CC0;
                break;
            case "DD":
                Current_Mouth_Position = Mouth_Position_DD;
                break;
            case "PP":
                Current_Mouth_Position = Mouth_Position_PP;
                break;
            default:
                break;
        }

        // Stopping by name works because every coroutine here is started with a string, so an
        // interrupted reveal or fade is dropped before the new one begins; HideTheBubble is not
        // stopped.
        if(CHANGING_TEXT)
        {
            Debug.LogError("DISPLAY TEXT BUT ALREADY CHANGING");
            StopCoroutine("DisplayTheBubble");
            StopCoroutine("DisplayTheText");
            StopCoroutine("HideTheText");
        }
        SetAlphaTEXT(1);
        // Curly apostrophes become plain ones before the text is uppercased and laid out.
        text = text.Replace("’", "'");
        SetText(text);
        // The text ends hidden; DisplayTheText sets alpha back to 1 when it starts revealing.
        SetAlphaTEXT(0);

        // The bubble is regrown only while Alpha_Value_BUBBLE is 0; SetAlphaBUBBLE changes the
        // canvas group's alpha, not this field.
        if (Alpha_Value_BUBBLE == 0)
        {
            StartCoroutine("DisplayTheBubble");
        }
        CHANGING_TEXT = true;
        StartCoroutine("DisplayTheText");

    }

    /// <summary>
    /// Does not touch the bubble; HideBubble shrinks it separately.
    /// </summary>
    public void HideText(bool FORCE_HIDE_NOW = false)
    {
        if(CHANGING_TEXT)
        {
            Debug.LogError("HIDE TEXT BUT ALREADY CHANGING");
            StopCoroutine("DisplayTheBubble");
            StopCoroutine("DisplayTheText");
            StopCoroutine("HideTheText");
        }
        
        if(FORCE_HIDE_NOW)
        {
            Alpha_Value_TEXT = 0;
            SetAlphaTEXT(Alpha_Value_TEXT);
            CHANGING_TEXT = false;
            WRITING_TEXT = false;
        }
        else
        {
            CHANGING_TEXT = true;
            // The fade runs at 1.25 per second, so fully shown text takes 0.8 s to vanish.
            StartCoroutine("HideTheText");
        }
    }

    /// <summary>
    /// Reveals m_Text's current text one character per 0.02 s; an empty text finishes at once and
    /// clears both flags.
    /// </summary>
    IEnumerator DisplayTheText()
    {
        WRITING_TEXT = true;
        
        SetAlphaTEXT(1);

        List<char> punctuation = new List<char>(new char[] { ',', ':', ';', '!', '?', '.' });
        string originalString = m_Text.text;
        m_Text.text = string.Empty; // start empty

        for (int i = 0; i < originalString.Length; ++i)
        {
            // write the original string in its entirety, but with empty characters filling
            // the places of characters yet to be displayed, so the layout is calculated correctly.

            int firstInvisibleCharacterIndex = i + 1;
            string visibleText = originalString.Substring(0, firstInvisibleCharacterIndex);
            string invisibleText = "<color=#ffffff00>" + originalString.Substring(firstInvisibleCharacterIndex, originalString.Length - firstInvisibleCharacterIndex) + "</color>";
            m_Text.text = visibleText + invisibleText;

            // The 0.35 s pause follows a punctuation mark only when a non-punctuation character
            // comes next. In HELLO, THERE?! the comma pauses, the ? does not because ! follows,
            // and the final ! does not because nothing follows.
            if (punctuation.IndexOf(originalString[i]) != -1)
            {
                // it's a punctuation mark - lets wait a bit before displaying the next character.
                if (originalString.Length > i + 1 && punctuation.IndexOf(originalString[i + 1]) == -1)
                {
                    yield return new WaitForSeconds(0.35f);
                }
            }

            yield return new WaitForSeconds(0.02f);
        }
        WRITING_TEXT = false;
        CHANGING_TEXT = false;
    }

    /// <summary>
    /// Fades from the current Alpha_Value_TEXT; Mathf.Max makes it land on exactly 0, which ends
    /// the loop and makes IsTextHidden true.
    /// </summary>
    IEnumerator HideTheText()
    {
        while(Alpha_Value_TEXT != 0)
        {
            Alpha_Value_TEXT = Mathf.Max(Alpha_Value_TEXT - Time.deltaTime * 1.25f, 0);
            SetAlphaTEXT(Alpha_Value_TEXT);
            yield return null;
        }
        CHANGING_TEXT = false;
        WRITING_TEXT = false;
    }

    /// <summary>
    /// First, if the canvas group is not fully opaque, the bubble scales from 0 to 1 at 5 per
    /// second (0.2 s) with its size zeroed. Then it resizes from its current size to fit the text
    /// at 10 per second (0.1 s).
    /// </summary>
    IEnumerator DisplayTheBubble()
    {
        float endWidth = m_Bubble.sizeDelta.x;
        float displaySpeed = 5;
        if (m_BubbleCanvasGroup.alpha != 1)
        {
            // it looks like bubble hasn't been displayed yet - display it first!
            SetBubbleSize(0, 0);
            float scale = 0;
            while (scale != 1)
            {
                scale = Mathf.Min(scale + Time.deltaTime * displaySpeed, 1);
                m_Bubble.localScale = Vector3.one * scale;
                yield return null;
            }
        }
		// Alpha is set to 1 only after the pop-in, so later calls skip the pop-in until
		// HideTheBubble sets alpha to 0.
		SetAlphaBUBBLE(1);

        displaySpeed += 5;
        float time = 0;
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Text.rectTransform);
        // Layout is rebuilt so the preferred height reflects the text just set; the text's size is
        // scaled into the bubble's units and padded.
        float endHeight = LayoutUtility.GetPreferredHeight(m_Text.rectTransform) * m_Text.rectTransform.localScale.y + BUBBLE_SIZE_OFFSET_Y;

        // Example: a preferred width of 200 with text scale 0.01 gives 200 × 0.01 + 3.7 = 5.7.
        endWidth = m_textPreferredWidth * m_Text.rectTransform.localScale.x + BUBBLE_SIZE_OFFSET_X;
        
        Vector2 startValue = m_Bubble.sizeDelta;
        Vector2 endValue = new Vector2(endWidth, endHeight);
		while (time < 1)
        {
            time = Mathf.Min(time + Time.deltaTime * displaySpeed, 1);
            Vector2 value = Vector2.Lerp(startValue, endValue, time);
            SetBubbleSize(value.x, value.y);
            yield return null;
        }
    }

    public void HideBubble()
    {
        StartCoroutine("HideTheBubble");
    }

    /// <summary>
    /// Shrinks from scale 1 at 5 per second whatever the current scale, then sets alpha 0 so the
    /// next DisplayTheBubble pops in again.
    /// </summary>
    IEnumerator HideTheBubble()
    {
        float displaySpeed = 5;
        float scale = 1;
        while (scale != 0)
        {
            scale = Mathf.Max(scale - Time.deltaTime * displaySpeed, 0);
            m_Bubble.localScale = Vector3.one * scale;
            yield return null;
        }
        SetAlphaBUBBLE(0);
    }

    /// <summary>
    /// Text is stored uppercased; the layout rebuild comes before the width query so the width
    /// matches the new text.
    /// </summary>
    public void SetText(string text)
    {
        m_Text.text = text.ToUpper();
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Text.rectTransform);
        m_textPreferredWidth = m_Text.GetWrappedTextPreferredWidth(m_Text.rectTransform.sizeDelta.x);
        Vector2 position = m_Text.rectTransform.anchoredPosition;
        // Shifts the text right by half its unused width, scaled: a rect 300 wide with preferred
        // width 200 and scale 1 gives x = 50.
        position.x = (m_Text.rectTransform.sizeDelta.x - m_textPreferredWidth) * m_Text.rectTransform.localScale.x / 2;
        m_Text.rectTransform.anchoredPosition = position;
    }

    public bool IsTextHidden()
    {
        // Exact zero comes from the force-hide path, SetAlphaTEXT(0) or the end of HideTheText.
        return m_Text.color.a == 0;
    }

    public void SetAlphaTEXT(float new_alpha)
    {
        Alpha_Value_TEXT = new_alpha;
        // Text colour is always black; only alpha varies, and Alpha_Value_TEXT mirrors it for
        // HideTheText.
        m_Text.color = new Color(0, 0, 0, new_alpha);
    }
    public void SetAlphaBUBBLE(float new_alpha)
    {
        m_BubbleCanvasGroup.alpha = new_alpha;
    }
    public void SetBubbleSize(float width, float heigth)
    {
        m_Bubble.sizeDelta = new Vector2(width, heigth);
    }

    public void TurnOnSkipToggle()
    {
        if(m_SkipToggle != null)
        {
            m_SkipToggle.SetActive(true);
        }
    }
    public void TurnOffSkipToggle()
    {
        if(m_SkipToggle != null)
        {
            m_SkipToggle.SetActive(false);
        }
    }
}
