using UnityEngine;
using System.Collections;

/// <summary>
/// Script of the "MessageWindow" object that Level sends its messages to; shows them with the
/// object's TextMesh and hides it again.
/// </summary>
public class MessageWindow : MonoBehaviour {
	
	public float MessageSeconds = 3.0f;
	// Level waits 4.8 s after the unlocks before its permanent message.
	public float UnlocksSeconds = 4.8f;
	
	TextMesh textMesh;
	
	void Awake () {
		textMesh = GetComponent<TextMesh>();
		renderer.enabled = false;
	}
	
	void ShowMessage (string text) {
		Show(text, MessageSeconds);
	}
	
	void ShowMessageUnlocks (string text) {
		Show(text, UnlocksSeconds);
	}
	
	// Stays until the scene ends.
	void ShowPermanentMessage (string text) {
		Show(text, 0);
	}
	
	void Show (string text, float seconds) {
		// A new message drops the timer of the one before.
		StopAllCoroutines();
		textMesh.text = text;
		renderer.enabled = true;
		if (seconds > 0) {
			StartCoroutine(HideAfter(seconds));
		}
	}
	
	IEnumerator HideAfter (float seconds) {
		yield return new WaitForSeconds(seconds);
		renderer.enabled = false;
	}
}
