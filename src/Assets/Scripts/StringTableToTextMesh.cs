/*
 * Looks up a string by id and key from StringTable, optionally word-wraps it to maxCharWidth,
 * stores it in CurrentValue and writes it to a TextMesh. It fires onStringTableIdSet after the id
 * changes and onTextLoaded after text is applied.
 */
using UnityEngine;

using System;

public class StringTableToTextMesh : MonoBehaviour
{
	public TextMesh target;

	// lookup into string table
	public string id;
	public string key;

	// show debug string error
	public bool showErrorStrings = true;
	

	public int maxCharWidth  = -1;
	public bool applyToTextMesh = true;
	
	private string currentValue = string.Empty;
	public string CurrentValue { get { return currentValue; } }

	public bool stripNewlines = false;
	
	public PKEvent onStringTableIdSet;
	public PKEvent onTextLoaded;

	public void SetStringTableId(string newId)
	{
		id = newId;
		UpdateTextFromStringTable();

		onStringTableIdSet.Exec(this);
	}


	public void Start()
	{
		UpdateTextFromStringTable();
	}

	public void UpdateTextFromStringTable()
	{
		string newText = string.Empty;
		// On a failed lookup the error message is shown only if showErrorStrings is set; otherwise
		// the text and the event are left untouched.
		if (StringTable.Lookup(id, key, out newText) || showErrorStrings)
		{
			SetText(newText);
			
			onTextLoaded.Exec(this);
		}		
	}

	private void SetText(string newText)
	{
		string totalText = string.Empty;
		if (maxCharWidth > 0)
		{
			int linewidth = 0;

			if (stripNewlines)
			{
				newText = newText.Replace("\n", string.Empty);
			}
			else
			{
				// Padding with spaces makes each newline a separate word after the split, so a
				// blank line survives wrapping and resets the width.
				newText = newText.Replace("\n\n", " \n \n");
			}

			string[] words = newText.Split(' ');
			//automatically put enter after words
			for (int i = 0; i < words.Length; i++)
			{
				if (words[i].Length > 0)
				{
					totalText += words[i] + " ";
					linewidth += words[i].Length + 1;

					if (words[i].Contains("~c~"))
					{
						linewidth = 0;
					}

					// The break comes after the word that reaches the limit, so lines can overrun.
					// With a width of 10, "hello " counts 6 and "world " brings it to 12, then a
					// newline follows.
					if (linewidth >= maxCharWidth)
					{
						totalText += "\n";
						linewidth = 0;
					}
					
					if (words[i].Contains("\n"))
					{
						linewidth = 0;
					}
				}
			}
		}
		else
		{
			totalText = newText;
		}
		
		currentValue = totalText;		
		if (target != null && applyToTextMesh)
		{
			target.text = totalText;
		}
		else
		{
			// Falls back to this object's own TextMesh when target is unset.
			TextMesh tm = GetComponent<TextMesh>();
			if (tm != null && applyToTextMesh)
			{
				tm.text = totalText;
			}
		}
	}
}
