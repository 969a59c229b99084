/*
 * Makes one UI element navigable by voice. Initialize works out whether the element is a label,
 * button, toggle, input field or slider, from the component attached to it. OnSelect moves the
 * shared outline onto the element and reads it aloud through Voice, and OnInvoke performs its
 * action. Each spoken phrase is started from the previous phrase's completion callback, so the
 * phrases play in order, and GetTextString supplies the text that is read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public class AccesibilityItem: MonoBehaviour
{
	//SETTINGS
	public bool isNumber;
	public string overrideTextString = "";
	public Text label;
	public Text overrideText;

	/// <summary>
	/// Stays None when none of the checked components is present; such items are read with no
	/// prefix and do nothing on invoke.
	/// </summary>
	public AccessibilityItemType itemType{ get; private set; }
	public enum AccessibilityItemType{
		None,
		Label,
		Button,
		Toggle,
		Input,
		Slider
	}

	private AccesibilityScreen parent;

	public void Initialize(AccesibilityScreen parent){
		this.parent = parent;
		//Find item type
		if (GetComponent<Text>()) {
			itemType = AccessibilityItemType.Label;
		} else if (GetComponent<Button>()) {
			itemType = AccessibilityItemType.Button;
		} else if (GetComponent<Toggle>()) {
			itemType = AccessibilityItemType.Toggle;
		}else if (GetComponent<InputField>()) {
			itemType = AccessibilityItemType.Input;
		}else if (GetComponent<Slider>()) {
			itemType = AccessibilityItemType.Slider;
		}

		// Disables the input's label item so that AccesibilityScreen.SelectItem rejects it and
		// navigation skips it; its text is spoken as part of this input instead.
		if (label != null && itemType == AccessibilityItemType.Input) {
			var item = label.gameObject.GetComponent<AccesibilityItem> ();
			if (item) {
				item.enabled = false;
			}
		}
	}

	public void OnSelect(){
		//Move outline	
		var outlineTransform = Accesibility.Instance.outline.transform as RectTransform;
		// Reparents the single shared outline and stretches it over this item, with zero offsets
		// and unit scale.
		outlineTransform.SetParent(this.transform as RectTransform);
		outlineTransform.anchorMin = Vector2.zero;
		outlineTransform.anchorMax = Vector2.one;
		outlineTransform.offsetMax = Vector2.zero;
		outlineTransform.offsetMin = Vector2.zero;
		outlineTransform.localScale = Vector3.one;

		if (itemType == AccessibilityItemType.Input) {
			var field = GetComponent<InputField> ();
			SelectInputField (field);
		}

		//Read
		var itemText = GetTextString ();
		// PlayString calls back only when its clip was found and not interrupted, so a missing
		// prefix clip silences the rest of the chain.
		if (itemType == AccessibilityItemType.Input) {
			Voice.Instance.PlayString ("Pole tekstowe:", delegate {
				if(label != null){
					Voice.Instance.PlayString (label.text, delegate {
						if (this.isNumber) {
							Voice.Instance.PlaySpelling (itemText);
						} else {
							Voice.Instance.PlayString (itemText);
						}
					});
				}else{
					if (this.isNumber) {
						Voice.Instance.PlaySpelling (itemText);
					} else {
						Voice.Instance.PlayString (itemText);
					}
				}
			});
		} else if (itemType == AccessibilityItemType.Toggle) {
			Voice.Instance.PlayString ("Pole wyboru:", delegate {
				var toggle = GetComponent<Toggle> ();
				var isOn = toggle.isOn;
				Voice.Instance.PlayString (isOn ? "Zaznaczone" : "Odznaczone", delegate {
					if (this.isNumber) {
						Voice.Instance.PlaySpelling (itemText);
					} else {
						Voice.Instance.PlayString (itemText);
					}
				});
			});
		} else if (itemType == AccessibilityItemType.Button) {
			Voice.Instance.PlayString ("Przycisk:", delegate {
				if (this.isNumber) {
					Voice.Instance.PlaySpelling (itemText);
				} else {
					Voice.Instance.PlayString (itemText);
				}
			});
		}else if (itemType == AccessibilityItemType.Slider) {
			Voice.Instance.PlayString ("Suwak:", delegate {
				Voice.Instance.PlayString (itemText, delegate {
					Voice.Instance.PlayString ("Wartość:", delegate {
						var slider = GetComponent<Slider>();
						// Truncates the 0–1 position to a whole percent, e.g. 0.456 becomes 45 and
						// is spelled as "45%".
						var value = (int)(slider.normalizedValue * 100);
						Voice.Instance.PlaySpelling (value + "%");
					});
				});
			});
		} else {
			if (this.isNumber) {
				Voice.Instance.PlaySpelling (itemText);
			} else {
				Voice.Instance.PlayString (itemText);
			}
		}
	}

	/// <summary>
	/// The change argument is used only by sliders.
	/// </summary>
	public void OnInvoke(float change){
		if (itemType == AccessibilityItemType.Button) {
			var button = GetComponent<Button>();
			button.onClick.Invoke();
		}
		else if (itemType == AccessibilityItemType.Toggle) {
			var toggle = GetComponent<Toggle>();
			toggle.isOn = !toggle.isOn;
		}
		else if (itemType == AccessibilityItemType.Input) {
			// Spells the current text, then returns focus to the field.
			Voice.Instance.PlaySpelling(GetTextString (), delegate {
				SelectInputField(GetComponent<InputField>());
			});
		}else if (itemType == AccessibilityItemType.Slider) {
			var slider = GetComponent<Slider>();
			// Each unit of change moves the slider 5% of its range, e.g. 0.40 with change 1
			// becomes 0.45 and is spoken as 45%.
			slider.normalizedValue += change * 0.05f;
			var value = (int)(slider.normalizedValue * 100);
			Voice.Instance.PlaySpelling (value + "%");
		}
	}

	private void SelectInputField(InputField field){
		field.ActivateInputField();
		field.Select();
		// Puts the caret at the end and selects the whole text, so typing replaces the existing
		// value.
		field.caretPosition = field.text.Length;
		field.selectionAnchorPosition = 0;
		field.selectionFocusPosition = field.text.Length;
	}

	public string GetTextString(){
		// Precedence is the override Text component, then a non-empty override string, then the
		// first Text on this object or its children, and otherwise an empty string.
		if (overrideText != null)
			return overrideText.text;
		if (overrideTextString.Length > 0)
			return overrideTextString;

		var text = GetComponentInChildren<Text> ();
		if (text != null)
			return text.text;
		return "";
	}


}
