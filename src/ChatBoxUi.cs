/*
 * Keeps an NGUI chat text list and lets the player resize the chat box in three steps by dragging
 * a handle. A press stores the pointer height. The release compares the new height against it,
 * moves one step up or down within 1 to 3, and plays the position and height tweens found under
 * chatBox. When the height tween ends, onEndTweenHeight resizes and re-anchors the text label for
 * the new step and refreshes the scroll bar, so the press handler must run before the release
 * handler.
 */
using UnityEngine;
using com.dalneVex.valvaNix.client.utility.logger;

public class ChatBoxUi : MonoBehaviour
{
	public GameObject chatBox;
	public UITextList chatTextList;
	public UILabel textLabel;
	public UIScrollBar scrollBar;
	public UILabel inputTextLabel;
	/// <summary>
	/// Pointer height saved on press; only the next release reads it.
	/// </summary>
	private float tempDragMessageButtonPosY;
	/*
	 * 1 = close
	 * 2 = half
	 * 3 = full
	 */
	private int currentMessageBoxStep = 2;
	
	void Start()
	{
		this.chatTextList.Clear();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void onPressScreenLoggerButtonClicked() {
		// Reads touch 0, or the mouse when no touch is active.
		this.tempDragMessageButtonPosY = Input.touchCount > 0 ? Input.GetTouch(0).position.y : Input.mousePosition.y;
	}
	
	public void onReleaseScreenLoggerButtonClicked() {
		float newPosY = Input.touchCount > 0 ? Input.GetTouch(0).position.y : Input.mousePosition.y;
		bool isOutOfStep = false;
		bool isMovingUp = true;
		// Equal heights count as a downward drag, and dragging past step 3 or below step 1 plays
		// no tween.
		if(this.tempDragMessageButtonPosY < newPosY) {
			if(this.currentMessageBoxStep < 3) {
				this.currentMessageBoxStep++;
				isMovingUp = true;
			} else {
				isOutOfStep = true;
			}
		} else {
			if(this.currentMessageBoxStep > 1) {
				this.currentMessageBoxStep--;
				isMovingUp = false;
			} else {
				isOutOfStep = true;
			}
		}
		if(!isOutOfStep) {
			//set tween position
			TweenPosition tweenPosition = chatBox.GetComponentInChildren<TweenPosition>();
			//set tween height
			TweenHeight tweenHeight = chatBox.GetComponentInChildren<TweenHeight>();
			//set text area height
			switch (this.currentMessageBoxStep) {
				case 1: tweenPosition.from = new Vector3(0, 0, 0);
						tweenPosition.to = new Vector3(0, -300, 0);
						tweenPosition.PlayForward();
						break;
				case 2: //show small window quicky;
						// Rising from step 1 reverses only the slide, while falling from step 3
						// also shrinks the height back.
						if(isMovingUp) {
							tweenPosition.PlayReverse();
						} else {
							tweenPosition.PlayReverse();
							tweenHeight.PlayReverse();
						}
						break;
				case 3: //make window height longer quicky;
						tweenHeight.from = 300;
						tweenHeight.to = 1000;
						tweenHeight.PlayForward();
						//show window
						tweenPosition.from = new Vector3(0, 0, 0);
						tweenPosition.to = new Vector3(0, 342, 0);
						tweenPosition.PlayForward();
						break;
				default: break;
			}
		}
	}
	
	public void addMessageChatBox(string message) {
		this.chatTextList.Add(message);
	}

	public void onEndTweenHeight() {
		if(this.currentMessageBoxStep == 3) {
			this.textLabel.height = 1100;
			this.textLabel.SetAnchor(chatBox, 63, 55, -57, 5 + 167);
		} else if(this.currentMessageBoxStep == 2) {
			this.textLabel.height = 250;
			this.textLabel.SetAnchor(chatBox, 63, 55, -57, 5);
		}
		this.scrollBar.ForceUpdate();
	}  

}
