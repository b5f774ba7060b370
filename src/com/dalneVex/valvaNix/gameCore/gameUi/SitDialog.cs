/*
 * Drives the buy-in dialog shown before taking a seat: it reads the min and max buy-in and the
 * blind stake from the active room's variables, caps the range by the local user's balance, and
 * turns the slider position into a stake. Club rooms use the user's credit, and their labels scale
 * values by 0.01; other rooms use chips. Each time the dialog is enabled it runs setup again,
 * shows the tutorial once and restores the saved auto-rebuy choice. The seat id must be set before
 * the sit button is pressed; that button then either sends a sit request or reports too small a
 * balance, and hides the dialog.
 */
using UnityEngine;
using System;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.client.tutorial;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.client.gameSettings;

namespace com.dalneVex.valvaNix.gameCore.gameUi
{
	public class SitDialog : MonoBehaviour {

		public UILabel bigBlindSmallBlindLabel;
		public UILabel minMaxBuyInLabel;
		public UILabel stakeLabel;
		public GameObject buyInMaxButton;
		public GameObject unBuyInMaxButton;
		public GameObject autoRebuyWidget;
		public GameObject unAutoReBuyWidget;
		public UISlider slideBarAdjustBuyIn;
		public GameObject slideButton;
		public UILabel accountBalanceLabel;
		public GameObject sitDialogTutorial;
		public com.dalneVex.valvaNix.client.testScript.MainGameInterface mainGameInterface;
        /// <summary>
        /// Current auto-rebuy choice; the auto-rebuy handlers set it and the sit and cancel
        /// handlers save it to game settings.
        /// </summary>
        private bool autoRebuy;
		/// <summary>
		/// Buy-in amount in the same units as the room's buy-in variables. The slider handler
		/// writes it, and so does tournamentInitialStake.
		/// </summary>
		private int stake;
		/// <summary>
		/// Stays -1 until setSeatId is called, and that value is what sit receives if it never is.
		/// </summary>
		private int seatId = -1;

		// Use this for initialization
		void Start () {
			// Unity calls OnEnable before Start on first activation, so setup runs twice the first
			// time the dialog appears.
			initial ();
		}
		// Update is called once per frame
		void Update () {}
		private void initial(){
			long minBuyIn = Convert.ToInt64(GameManager.getSingleton().getActiveRoom().GetVariable("minBuyIn").GetIntValue());
			Sfs2X.Entities.Variables.RoomVariable bigBlindSmallBlind = GameManager.getSingleton().getActiveRoom().GetVariable("stake");
			long maxBuyIn = Convert.ToInt64(GameManager.getSingleton().getActiveRoom().GetVariable("maxBuyIn").GetIntValue());		
			long maxBuyInTemp = maxBuyIn;

            // In club rooms the slider's upper end is capped at the user's credit but never drops
            // below minBuyIn.
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
            {
                if (UserProfileManager.getSingleton().getLocalUserData().getCredit() < maxBuyInTemp)
					maxBuyInTemp = UserProfileManager.getSingleton().getLocalUserData().getCredit();
				if (maxBuyInTemp < minBuyIn)
					maxBuyInTemp = minBuyIn;
				// With no room to move between min and max, the slider is pinned to the minimum
				// and its collider is switched off. onMaxBuyInButtonClicked reads that same
				// collider.
				if (UserProfileManager.getSingleton().getLocalUserData().getCredit() <= minBuyIn || maxBuyInTemp == minBuyIn) {
					slideBarAdjustBuyIn.value = 0;
					slideButton.GetComponent<BoxCollider> ().enabled = false;
				} else {
					slideButton.GetComponent<BoxCollider> ().enabled = true;
				}
                // Only the displayed labels are scaled by 0.01; the values used for the stake stay
                // unscaled.
                minMaxBuyInLabel.text = ConverterUtility.getFullChipString(minBuyIn * 0.01f) + "/" + ConverterUtility.getFullChipString(maxBuyIn * 0.01f);
                // Small blind is taken as half the room's "stake" variable, using integer
                // division.
                bigBlindSmallBlindLabel.text = ConverterUtility.getFullChipString((bigBlindSmallBlind.GetIntValue() / 2) * 0.01f) + "/" + ConverterUtility.getFullChipString(bigBlindSmallBlind.GetIntValue() * 0.01f);
                accountBalanceLabel.text = ConverterUtility.getFullChipString(UserProfileManager.getSingleton().getLocalUserData().getCredit() * 0.01f);
            }
            else
            {
                // Here the cap is the user's chip count, with no floor at minBuyIn as in the club
                // branch.
                if (UserProfileManager.getSingleton().getLocalUserData().getChip() < maxBuyInTemp)
					maxBuyInTemp = UserProfileManager.getSingleton().getLocalUserData().getChip();
						
				if (UserProfileManager.getSingleton().getLocalUserData().getChip() <= minBuyIn || maxBuyInTemp == minBuyIn) {
					slideBarAdjustBuyIn.value = 0;
					slideButton.GetComponent<BoxCollider> ().enabled = false;
				} else {
					slideButton.GetComponent<BoxCollider> ().enabled = true;
				}

                minMaxBuyInLabel.text = ConverterUtility.getFullChipString(minBuyIn) + "/" + ConverterUtility.getFullChipString(maxBuyIn);
                bigBlindSmallBlindLabel.text = ConverterUtility.getFullChipString(bigBlindSmallBlind.GetIntValue() / 2) + "/" + ConverterUtility.getFullChipString(bigBlindSmallBlind.GetIntValue());
                accountBalanceLabel.text = ConverterUtility.getFullChipString(UserProfileManager.getSingleton().getLocalUserData().getChip());
            }
            // Computes the stake from the current slider value. The call after it then resets the
            // max toggle to off and plays its switch sound.
            onSlideBarAdjustBuyInValueChange();
            onUnMaxBuyInButtonClicked();

        }
		private void OnEnable()
		{
			initial();
			// The tutorial overlay is shown only until the SIT_DIALOG step is marked passed, which
			// happens on its first display.
			if (!TutorialManager.getSingleton().isPassTutorialStep(TutorialManager.TUTORIALSTEP.SIT_DIALOG))
			{
				NGUITools.SetActive(sitDialogTutorial, true);
				TutorialManager.getSingleton().setPassTutorialStep(TutorialManager.TUTORIALSTEP.SIT_DIALOG);
			}

			// Going through the button handlers updates both widgets and the field, and plays
			// their sound.
			if (GameSettingsManager.getSingleton ().getAutoRebuySetting ()) {
					onAutoRebuyButtonClicked ();
			} else {
					onUnAutoRebuyButtonClicked ();
			}

		}

		public void onMaxBuyInButtonClicked(){
			// Does nothing while the slider is locked because min and max coincide.
			if (slideButton.GetComponent<BoxCollider> ().enabled) {
					SoundManager.getSingleton ().playSoundEffect("onOffSwitchSfx");
                    VibrationManager.getSingleton().vibrate(0.5f);

                    slideBarAdjustBuyIn.value = 1.0f;
					onSlideBarAdjustBuyInValueChange ();
					NGUITools.SetActive (unBuyInMaxButton, true);
					NGUITools.SetActive (buyInMaxButton, false);
			}

		}

		public void onUnMaxBuyInButtonClicked(){
			SoundManager.getSingleton ().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);

            NGUITools.SetActive (unBuyInMaxButton, false);
			NGUITools.SetActive (buyInMaxButton, true);
		}

		/// <summary>
		/// Convert.ToInt32 throws on a non-numeric string and returns 0 for null.
		/// </summary>
		public void setSeatId(string id){
			seatId  = Convert.ToInt32 (id);
		}

        public void onAutoRebuyButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(unAutoReBuyWidget, true);
            NGUITools.SetActive(autoRebuyWidget, false);
            autoRebuy = true;
        }

        public void onUnAutoRebuyButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(unAutoReBuyWidget, false);
            NGUITools.SetActive(autoRebuyWidget, true);
            autoRebuy = false;
        }

        public void onSitButtonClicked(){
		
			SoundManager.getSingleton ().playSoundEffect("lightButtonSfx");
            VibrationManager.getSingleton().vibrate(0.5f);

            bool checkStack = true;
			// Only club and cash rooms are checked against the balance; other groups, such as
			// tournaments, skip the check.
			if (com.dalneVex.valvaNix.gameCore.mainGame.GameManager.getSingleton().getSubscribeRoomGroup().Equals ("club") || com.dalneVex.valvaNix.gameCore.mainGame.GameManager.getSingleton().getSubscribeRoomGroup().Equals ("cash")) {
				if (GameManager.getSingleton ().getSubscribeRoomGroup () == "club") {
					if (stake > UserProfileManager.getSingleton ().getLocalUserData ().getCredit ()) {
						checkStack = false;
					}
				} else if (stake > UserProfileManager.getSingleton ().getLocalUserData ().getChip ()) {
					checkStack = false;
				}
			} else {
				checkStack = true;
			}

			if (checkStack) {
				string currencySetting =  string.Empty;
				bool isTournament = false;
				
				Sfs2X.Entities.Variables.RoomVariable currency = GameManager.getSingleton().getActiveRoom().GetVariable("currency");
				currencySetting = currency.GetStringValue();
				// Tournaments always save auto-rebuy as off, and the sit request below sends it off.
				if (GameManager.getSingleton().getSubscribeRoomGroup().Equals ("tournament_club") || GameManager.getSingleton().getSubscribeRoomGroup().Equals ("tournament_cash")) {
					// force to disable AutoRebuy if it is a tournament
					autoRebuy = false;
					GameSettingsManager.getSingleton().setAutorebuy(false);
					isTournament = true;
				} else {
					GameSettingsManager.getSingleton().setAutorebuy(autoRebuy);
					isTournament = false;
				}
					
				// Stake is passed twice, in the positions shown here.
				GameManager.getSingleton().getPlayer().sit(seatId, currencySetting, stake, autoRebuy, stake, isTournament);
			} else {
				// The failure is reported through the same callback a server sit response would
				// use, with the "notEnoughStack" reason.
				mainGameInterface.onSitDownRs(false, "notEnoughStack", 0L, -1);
			}
			// The dialog hides whether or not the sit request was sent.
			NGUITools.SetActive(base.gameObject, false);
			
		}

        public void onCancelButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            // The auto-rebuy choice is saved even when the user cancels.
            GameSettingsManager.getSingleton().setAutorebuy(autoRebuy);

            NGUITools.SetActive(base.gameObject, false);
        }

		/// <summary>
		/// Maps slider value v (0 to 1) onto [minBuyIn, cap], where cap is maxBuyIn lowered to the
		/// balance and raised back to minBuyIn. Example: min 1000, max 5000, balance 3000 gives cap
		/// 3000, and v 0.5 yields 2000*0.5+1000 = 2000.
		/// </summary>
		public void onSlideBarAdjustBuyInValueChange(){
			long accountBalance = UserProfileManager.getSingleton().getLocalUserData().getChip();
			if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
				accountBalance = UserProfileManager.getSingleton ().getLocalUserData ().getCredit ();

			float stakePercent = slideBarAdjustBuyIn.value;
			int minBuyIn = GameManager.getSingleton ().getActiveRoom ().GetVariable ("minBuyIn").GetIntValue ();
			long maxBuyIn = Convert.ToInt64(GameManager.getSingleton ().getActiveRoom ().GetVariable ("maxBuyIn").GetIntValue ());
			if (accountBalance < maxBuyIn)
				maxBuyIn = accountBalance;
			if (maxBuyIn < minBuyIn)
				maxBuyIn = minBuyIn;
			float tempStake = ((maxBuyIn - minBuyIn) * stakePercent) + minBuyIn;
			// At v 1.0 the stake equals the cap, so the max toggle shows as on, unless min and max
			// are equal.
			if (tempStake == maxBuyIn && maxBuyIn != minBuyIn) {
				NGUITools.SetActive (unBuyInMaxButton, true);
				NGUITools.SetActive (buyInMaxButton, false);
			}else {
				NGUITools.SetActive (unBuyInMaxButton, false);
				NGUITools.SetActive (buyInMaxButton, true);
			}	
			this.stake = Mathf.RoundToInt (tempStake);		
			// The rounded stake is then passed through getSlideStakeIntValue for the room group
			// before it is stored and shown.
			this.stake = ConverterUtility.getSlideStakeIntValue(com.dalneVex.valvaNix.gameCore.mainGame.GameManager.getSingleton().getSubscribeRoomGroup(), this.stake);
          
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
               stakeLabel.text = ConverterUtility.centiCreditToCreditString(this.stake);
            else
               stakeLabel.text = ConverterUtility.getFullChipString(this.stake);
          
        }
		/// <summary>
		/// OnEnable recomputes stake from the slider. A value set here therefore lasts only if set
		/// after the dialog is enabled and before the slider changes again.
		/// </summary>
		public void tournamentInitialStake(int startChip){
			stake = startChip;
		}

	}
}
