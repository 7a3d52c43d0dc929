/*
 * Fades mark and box renderers in by raising their material alpha to 1 over about one second; a
 * mark with alpha 0 counts as a free slot. Used_Marks counts finished mark fades up to 2. HideMark
 * lowers it, and Setup and ResetBoxes set it to zero.
 */
using UnityEngine;
using System.Collections;

public class MarkBoxes : MonoBehaviour
{
    public MeshRenderer[] Mark_Sprite;
    public MeshRenderer[] Boxes;
    public int Used_Marks;

    void Awake()
    {
        Setup();
    }

    /// <summary>
    /// Makes every box and mark fully transparent and clears the count.
    /// </summary>
    public void Setup()
    {
        for (int i = 0; i < Boxes.Length; i++)
        {
            SetAlphaBox(i, 0);
        }
        for (int i = 0; i < Mark_Sprite.Length; i++)
        {
            SetAlphaMark(i, 0);
        }
        Used_Marks = 0;
    }

    public void MakeBox(int index)
    {
        StartCoroutine(MakeTheBox(index));
    }

    /// <summary>
    /// Waits a quarter second, then adds deltaTime to alpha each frame; Min clamps it to exactly 1,
    /// so the loop ends after about one second.
    /// </summary>
    IEnumerator MakeTheBox(int index)
    {
        float alpha_value = 0;
        yield return new WaitForSeconds(.25f);
        while (alpha_value != 1)
        {
            alpha_value = Mathf.Min(1, alpha_value + Time.deltaTime);
            SetAlphaBox(index, alpha_value);
            yield return null;
        }
    }

    /// <summary>
    /// Uses the first mark whose alpha is zero and returns false when none is free.
    /// </summary>
    public bool MakeMark(float animation_length)
    {
        int i = 0;
        int index = -1;
        foreach (MeshRenderer render in Mark_Sprite)
        {
            if (render.material.color.a == 0)
            {
                index = i;
                break;
            }
            i++;
        }
        if (index == -1) { return false; }

        StartCoroutine(Fade_In_X(i, animation_length));

        // The new fade has not been counted yet, so true means two marks had already finished when
        // this one started.
        if (Used_Marks == 2) { return true; }
        else { return false; }
    }

    /// <summary>
    /// Lowering the count lets a later fade be counted again.
    /// </summary>
    public void HideMark(int index)
    {
        Debug.Log("hiding mark " + index);
        SetAlphaMark(index, 0);
        Used_Marks--;
    }

    void SetAlphaMark(int index, float alpha_value)
    {
        Mark_Sprite[index].material.color = new Color(1, 1, 1, alpha_value);
    }

    void SetAlphaBox(int index, float alpha_value)
    {
        Boxes[index].material.color = new Color(1, 1, 1, alpha_value);
    }

    /// <summary>
    /// Raises alpha the same way as MakeTheBox but without the initial wait, then counts the mark
    /// unless two are already counted.
    /// </summary>
    IEnumerator Fade_In_X(int index, float animation_length)
    {
        float alpha_value = 0;
        while (alpha_value != 1)
        {
            alpha_value = Mathf.Min(1, alpha_value + Time.deltaTime);
            SetAlphaMark(index, alpha_value);
            yield return null;
        }
        if (Used_Marks == 2)
        {
        }
        else
        {
            Used_Marks++;
        }
    }

    public void ResetBoxes()
    {
        Used_Marks = 0;
    }
}
