/*
 * Drives the dealer's Animator through its animType integer and tells TableUi when a deal
 * finishes. dealCardToPos and dealCardOnTable record the deal in currentAnimType, clear isIdle and
 * set the integer. onEndDealerDealAnim then marks the dealer idle and reports the receiving seat
 * or table card. It sets the integer back to NONE while keeping the record, and a following
 * onEndIdleAnim sends a second report once and clears the record. setIsHas5Pos should be set
 * before dealing, because it decides how seat numbers map onto the enum.
 */
using UnityEngine;
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.common.networkObject;
using Sfs2X.Entities;

namespace com.dalneVex.valvaNix.gameCore.gameUi
{
	public class DealerUi : MonoBehaviour
	{

	public Animator dealerAnimator;
	public TableUi tableUi;
	public enum DEALER_ANIM_TYPE {
		NONE 			= 0
		, FIVE_P_TO_POS_1	= 1
		, FIVE_P_TO_POS_2	= 2
		, FIVE_P_TO_POS_3	= 3
		, FIVE_P_TO_POS_4	= 4
		, FIVE_P_TO_POS_5	= 5
		, NINE_P_TO_POS_1	= 6
		, NINE_P_TO_POS_2	= 7
		, NINE_P_TO_POS_3	= 8
		, NINE_P_TO_POS_4	= 9
		, NINE_P_TO_POS_5	= 10
		, NINE_P_TO_POS_6	= 11
		, NINE_P_TO_POS_7	= 12
		, NINE_P_TO_POS_8	= 13
		, NINE_P_TO_POS_9	= 14
		, TEMP_CARD		= 15
		, TABLE_CARD_POS_1	= 16
		, TABLE_CARD_POS_2	= 17
		, TABLE_CARD_POS_3	= 18
		, TABLE_CARD_POS_4	= 19
		, TABLE_CARD_POS_5	= 20
		};
		
	private bool isIdle = true;
	private DEALER_ANIM_TYPE currentAnimType;
	/// <summary>
	/// False shifts seat numbers by five into the NINE_P values.
	/// </summary>
	private bool has5Pos;
	public GameObject thankyouPic;
	// Use this for initialization
	void Start () {
			dealerAnimator.SetInteger("animType", (int)DEALER_ANIM_TYPE.NONE);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void dealCardToPos(int pos) {
		#region Change animation
		SoundManager.getSingleton().playSoundEffect("sitStandSfx");
		// With has5Pos false, seat 3 becomes 8, NINE_P_TO_POS_3; with it true, seat 3 stays
		// FIVE_P_TO_POS_3.
		if(pos > 0 && pos <= 14 && !has5Pos) {
			pos += 5;
		}
			this.currentAnimType = (DEALER_ANIM_TYPE)pos;//5P Using TempPos
		this.isIdle = false;
			dealerAnimator.SetInteger("animType", (int)this.currentAnimType);
		#endregion
	}
	
	public void onEndIdleAnim() {
		if(this.isIdle && this.currentAnimType != DEALER_ANIM_TYPE.NONE) {
			// Values 1 to 14 are seat deals and anything else is a table card. Clearing
			// currentAnimType first makes repeat calls do nothing until the next deal.
			if((int)this.currentAnimType > 0 && (int)this.currentAnimType <= 14) {
				this.currentAnimType = DEALER_ANIM_TYPE.NONE;
				tableUi.onEndDealerDealAnim();
			} else {
				this.currentAnimType = DEALER_ANIM_TYPE.NONE;
				tableUi.onEndDealerDealCardOnTable();
			}
		}
	}
	
	public void onEndDealerDealAnim() {
		this.isIdle = true;
		if((int)this.currentAnimType > 0 && (int)this.currentAnimType <= 14) {
			int pos = (int)this.currentAnimType;
			if(!has5Pos) {
				// Undoes the shift made when dealing, so NINE_P_TO_POS_3 reports seat 3.
				pos -= 5;
			}
			tableUi.onPlayerGetCard(pos);
		} else {
			tableUi.onGetCardOnTable(this.currentAnimType);
		}
		dealerAnimator.SetInteger("animType", (int)DEALER_ANIM_TYPE.NONE);
	}
	
	public void setIsHas5Pos(bool ishas5pos) {
		this.has5Pos = ishas5pos;
	}

	/// <summary>
	/// Table card n maps to TEMP_CARD + n, so card 1 gives TABLE_CARD_POS_1 (16) and card 0 gives
	/// TEMP_CARD. Like dealing to a seat, this clears isIdle until the deal clip ends.
	/// </summary>
	public void dealCardOnTable(int cardOnTablepos) {
		this.currentAnimType = (DEALER_ANIM_TYPE)(cardOnTablepos + (int)(DEALER_ANIM_TYPE.TEMP_CARD));//Temp card is 15
		this.isIdle = false;
		dealerAnimator.SetInteger("animType", (int)this.currentAnimType);
	}

	public void playThankyouAnim() {
		NGUITools.SetActive(thankyouPic, true);
		TweenAlpha tween = thankyouPic.GetComponent<TweenAlpha>();
		// Rewinding first restarts the fade on every call, even after an earlier play.
		tween.ResetToBeginning();
		tween.PlayForward();
	}
 
	}
}
