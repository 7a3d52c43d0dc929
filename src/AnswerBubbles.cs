/*
 * Shows only the bubble matching the lowercase letter passed in; any other string hides all four
 * bubbles.
 */
using UnityEngine;

public class AnswerBubbles : MonoBehaviour
{
    public GameObject Answer_A, Answer_B, Answer_C, Answer_D;

    public void SetAnswerBubble(string index)
    {
        Answer_A.SetActive(index == "a");
        Answer_B.SetActive(index == "b");
        Answer_C.SetActive(index == "c");
        Answer_D.SetActive(index == "d");
    }
}
