/*
 * On Enter or keypad Enter with a non-empty input, appends the message prefixed by the red-tagged
 * username to the chat text, clears and refocuses the input, then scrolls to the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class TTest : MonoBehaviour {
	public InputField chatInput;
	public string username;
	public Text chatText;
	public ScrollRect scrollRect;
	void Update () {
		if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)){

			if (chatInput.text != "") {
				// s2 adds a leading newline, so only the first message in an empty chat lacks one.
				string s1 = "<color=red>"+username+"</color>: " + chatInput.text, s2 = "\n<color=red>"+username+"</color>: " + chatInput.text;
				if (chatText.text == "") {
					chatText.text += s1;
				} else {
					chatText.text += s2;
				}
				chatInput.text = "";
				// Refocus 
				chatInput.ActivateInputField();
				// Forces layout to update so the new text's size is known before the scroll is
				// set; 0 then reaches the real bottom.
				Canvas.ForceUpdateCanvases();
				scrollRect.verticalNormalizedPosition = 0f;
			}

		}
	}
}
