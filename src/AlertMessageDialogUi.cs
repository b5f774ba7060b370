using UnityEngine;
using com.dalneVex.valvaNix.client.gameSettings;

/// <summary>
/// A single dialog used both for plain alerts with one OK button and for yes/no questions. Callers
/// subscribe to afterClickedEvent to get the answer.
/// </summary>
public class AlertMessageDialogUi : MonoBehaviour
{

	public UILabel alertMessageLabel;
	public GameObject yesButton;
	public GameObject noButton;
	public GameObject okButton;	

	public delegate void AfterClickedEvent(bool isYesButtonClicked);
	public event AfterClickedEvent afterClickedEvent;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void hide() {
		NGUITools.SetActive(this.gameObject, false);
	}

	/// <summary>
	/// Shows only the OK button. When localize is true, the message is used as a localization key.
	/// </summary>
	public void showConfirmDialog(string message, bool localize = true) {
		SoundManager.getSingleton().playSoundEffect("alertDialogSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		this.alertMessageLabel.text = localize ? Localization.Get(message, true) : message;
		NGUITools.SetActive(this.gameObject, true);
		NGUITools.SetActive(this.okButton, true);
		NGUITools.SetActive(this.yesButton, false);
		NGUITools.SetActive(this.noButton, false);
	} 

	public void showYesNoDialog(string message, bool localize = true) {
		SoundManager.getSingleton().playSoundEffect("alertDialogSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		this.alertMessageLabel.text = localize ? Localization.Get(message, true) : message;
		NGUITools.SetActive(this.gameObject, true);
		NGUITools.SetActive(this.okButton, false);
		NGUITools.SetActive(this.yesButton, true);
		NGUITools.SetActive(this.noButton, true);
	}

	/// <summary>
	/// OK reports true, as Yes does, but leaves the listeners in place, so they fire again on the
	/// next dialog.
	/// </summary>
	public void onOkButtonClicked() {
		SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		NGUITools.SetActive(this.gameObject, false);
		if(afterClickedEvent != null) {
			afterClickedEvent(true);
		}
	}
	
	/// <summary>
	/// The dialog is hidden before the callback runs, so the handler can open the dialog again.
	/// Clearing afterwards, though, also drops any listener the handler just added.
	/// </summary>
	public void onYesButtonClicked() {
		SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		NGUITools.SetActive(this.gameObject, false);
		if(afterClickedEvent != null) {
			afterClickedEvent(true);
		}
		clearAfterClickedEvent();
	}

	public void onNoButtonClicked() {
		SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		NGUITools.SetActive(this.gameObject, false);
		if(afterClickedEvent != null) {
			afterClickedEvent(false);
		}
		clearAfterClickedEvent();
	}

	public void clearAfterClickedEvent() {
		afterClickedEvent = null;
	}

}
