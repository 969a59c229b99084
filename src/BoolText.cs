/*
 * Shows one of two configured text and colour pairs on the same object's Text component, chosen by
 * the bool passed to Set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoolText: MonoBehaviour
{
	public Color trueColor;
	[TextArea]
	public string trueText;
	public Color falseColor;
	[TextArea]
	public string falseText;

	/// <summary>
	/// Looks up the Text component once and caches it.
	/// </summary>
	Text _text; Text text{
		get {
			if (_text == null) {
				_text = GetComponent<Text> ();
			}
			return _text;
		}
	}

	public void Set(bool value){
		text.text = value ? trueText : falseText;
		text.color = value ? trueColor : falseColor;
	}
}
