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
	/// OK reports true, as Yes does. Each answer goes to the listeners of this dialog only: they
	/// are cleared before the callback runs, so a handler may open the dialog again and subscribe.
	/// </summary>
	public void onOkButtonClicked() {
		SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		NGUITools.SetActive(this.gameObject, false);
		answer(true);
	}
	
	/// <summary>
	/// The dialog is hidden before the callback runs, so the handler can open the dialog again
	/// with a listener of its own.
	/// </summary>
	public void onYesButtonClicked() {
		SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		NGUITools.SetActive(this.gameObject, false);
		answer(true);
	}

	public void onNoButtonClicked() {
		SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
		VibrationManager.getSingleton().vibrate(0.5f);
		NGUITools.SetActive(this.gameObject, false);
		answer(false);
	}

	/// <summary>
	/// Takes this dialog's listeners and clears them before calling them, so a listener added
	/// during the call waits for the next answer.
	/// </summary>
	private void answer(bool yes) {
		AfterClickedEvent listeners = afterClickedEvent;
		clearAfterClickedEvent();
		if(listeners != null) {
			listeners(yes);
		}
	}

	public void clearAfterClickedEvent() {
		afterClickedEvent = null;
	}

}
