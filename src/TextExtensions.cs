/*
 * Extension helpers for Unity UI Text. GetWrappedTextPreferredWidth sets the field to maxWidth and
 * forces a rebuild so the generator wraps the text, then measures each wrapped line alone and
 * returns the widest, restoring the text but leaving the new width in place. AnimateText is a
 * coroutine that reveals a string one letter at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class TextExtensions
{
	public static float GetWrappedTextPreferredWidth( this Text text, float maxWidth )
	{
		string tempString = text.text;
		
		// Set the width of the text field to the max width
		text.rectTransform.sizeDelta = new Vector2( maxWidth, text.rectTransform.sizeDelta.y );
		
		// Force the canvas to update.
		UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate( text.rectTransform );
		Canvas.ForceUpdateCanvases();
		
		// Cycle through the lines and figure out which one is the widest.
		UILineInfo[] lines = text.cachedTextGenerator.GetLinesArray();
		int lineCount = lines.Length;
        float preferredWidth = 0;
		for( int i = 0; i < lineCount; i++ )
		{
			int startIndex = lines[i].startCharIdx;
			// Each line runs up to the next line's start index, and the last one runs to the end
			// of the string; for "ab cd" wrapped after "ab ", the lines are "ab " and "cd".
			int endIndex = ( i == lineCount - 1 ) ? tempString.Length : lines[i + 1].startCharIdx;
			int length = endIndex - startIndex;
			text.text = tempString.Substring( startIndex, length );

			// Force the text to update.
			UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate( text.rectTransform );
			
			// Get the preferred width and compare it to the widest width so far.

			preferredWidth = Mathf.Max( preferredWidth, UnityEngine.UI.LayoutUtility.GetPreferredWidth( text.rectTransform ) );
		}
		
		// Reset the text
		text.text = tempString;
		
		// Return the preferred width so it can be used
		return preferredWidth;
	}

	public static IEnumerator AnimateText(this Text text, string textString, float timeBetweenLetters = 0.02f)
	{
		text.text = string.Empty;

		for (int index = 0; index < textString.Length; index++)
		{
			var length = index + 1;
			string visibleText = textString.Substring(0, length);
			// The hidden remainder is drawn fully transparent so the layout keeps its final size
			// while letters appear. An empty string leaves the text empty and ends at once.
			string invisibleText = "<color=#ffffff00>" + textString.Substring(length, textString.Length - length) + "</color>";

			text.text = visibleText + invisibleText;

			yield return new WaitForSeconds(timeBetweenLetters);
		}
	}
}
