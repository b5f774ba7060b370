/*
 * Drives the local player's seat at a poker table: hole cards, the turn countdown ring, the action
 * buttons, the raise slider, pre-action choices and the bet markers that fly to the pot. Each
 * frame, Update watches the game state held by GameManager and runs the turn timer. setActiveTurn
 * and checkUnactiveTurnButton choose which buttons appear from the room variables currentBet,
 * pots, stake and fastPlay and from the player's stack and bet. During the turn, the button
 * handlers send a call, check, fold, raise or bet through the player object. Outside the turn they
 * record or cancel a pre-action in currentPredictAction, which setActiveTurn carries out later.
 * findMinRaise and findMaxRaise bound the raise slider; club rooms keep amounts in hundredths,
 * divide by 100 for display and multiply back when sending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.tutorial;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.common.networkObject;

namespace com.dalneVex.valvaNix.gameCore.gameUi
{
    /// <summary>
    /// Public fields are not assigned anywhere in this code and must be set before use, for example
    /// in the Unity inspector. The private marker fields are filled in Start, so any method that
    /// touches them relies on Start having run.
    /// </summary>
    public class PlayerUi : MonoBehaviour
    {
        /// <summary>
        /// Name of the action marker now shown. setAction hides that marker before it shows the
        /// next one, and the empty start value skips that cleanup on the first call.
        /// </summary>
        private string lastAction = string.Empty;
        /// <summary>
        /// Length in seconds of the last stretch of a turn in which a clock tick plays. With
        /// turnTime 16, ticking starts once the timer passes 13.
        /// </summary>
        private float alertClockTime = 3.0f;
        /// <summary>
        /// Seconds between clock ticks inside the alert stretch.
        /// </summary>
        private float alertClockInterval = 1f;
#region Object
        public GameObject background;
        public GameObject profilePic;
        public UIWidget profileWidget;
        public UISprite showCard1;
        public UISprite showCard2;
        /// <summary>
        /// Number of face-down hole cards shown, from 0 to 2. onGetCardOnHand counts it up and
        /// hideResult sets it back to 0.
        /// </summary>
        private int cardOnHandCount;
        public GameObject activeIcon;
        public UISprite activeEffect;
        public GameObject activeEffectThumb;
        
        public GameObject activeButtonWidget;
        public GameObject riseButton;
        public TweenPosition riseWidgetTween;
        public GameObject confirmButton;
        public GameObject callButton;
        public GameObject foldButton;
        public GameObject checkButton;
        public GameObject unActiveAllInButton;
        public GameObject activeAllInButton;
        public GameObject activeFullPotButton;
        public GameObject unActiveFullPotButton;
        public GameObject unActiveHalfPotButton;
        public GameObject activeHalfPotButton;
        public UISlider raise;
        public UILabel raiseLabelValue;
        public GameObject slideButton;
        public UISprite resultCard1;
        public UISprite disableCard1;
        public UISprite resultCard2;
        public UISprite disableCard2;
        public GameObject paticleEffect;
        public UILabel potWinnerLabel;
        public GameObject actionWidget;
        public GameObject waitingTextWidget;
        public GameObject dealerIcon;
        public UILabel instructionLabel;
        public GameObject gameplayTutorial1;
        public GameObject gameplayTutorial2;
        public GameObject backBetObj;
        /// <summary>
        /// The action markers and their value labels are found by child name in Start, not assigned
        /// from outside.
        /// </summary>
        private GameObject actionCall;
        private UILabel callValueLabel;
        private GameObject actionCheck;
        private UILabel checkValueLabel;
        private GameObject actionFold;
        private GameObject actionRaise;
        private UILabel raiseValueLabel;
        /// <summary>
        /// Seconds elapsed in the current turn. A value of -1 marks a stopped timer, and Update
        /// skips the countdown while it is negative.
        /// </summary>
        private float currentTurnTimer;
        /// <summary>
        /// Turn length in seconds: 9 when the room has fastPlay, 16 otherwise. It is set each time
        /// a normal turn starts.
        /// </summary>
        private float turnTime;
        /// <summary>
        /// Time gathered since the last clock tick inside the alert stretch. It is zeroed on
        /// timeout.
        /// </summary>
        private float currentAlertClockTime;
        private bool isActiveTurn;
        /// <summary>
        /// True while the raise slider panel is open. On timeout an open panel submits the amount
        /// it shows, and closeRaiseWidget reverses the tween only when this is set.
        /// </summary>
        private bool isRaiseWidgetOpen;
        /// <summary>
        /// Amount of the last pot in the room's pots array. isCanRaiseAction and
        /// onRaiseButtonClicked refresh it, and the full-pot and half-pot logic reads it.
        /// </summary>
        private int currenPotsValue;
        /// <summary>
        /// Last game state seen by Update, so the work for a state change runs once per change.
        /// </summary>
        private GameManager.GAMESTATE currentState;
        public UILabel preActiveCallText;
        public UILabel preActiveFoldText;
        public UILabel preActiveCheckText;
        public UILabel preActiveRaiseText;
        /// <summary>
        /// Pre-action chosen while waiting for this player's turn. setActiveTurn carries it out,
        /// and hidePreActiveButton or a cancel click resets it to NONE.
        /// </summary>
        private PREDICT_ACTION currentPredictAction;
        /// <summary>
        /// Room currentBet at the moment a pre-call was chosen. onUpdatePreAction cancels the
        /// pre-call once the bet rises above it.
        /// </summary>
        private int preCallValue;
#endregion

        /// <summary>
        /// Pre-actions a waiting player can queue. When the turn arrives, CALL_ANY checks, calls or
        /// raises to the maximum, whichever the bets allow.
        /// </summary>
        private enum PREDICT_ACTION{NONE,CALL,FOLD,CHECK,CALL_ANY};
#region Overrided Method
        /// <summary>
        /// Hides the hole cards and the raise panel. It then scans actionWidget's sprites by object
        /// name to cache the call, check, fold and raise markers and their labels, and hides each
        /// one.
        /// </summary>
        void Start()
        {
            this.cardOnHandCount = 0;
            NGUITools.SetActive(this.showCard1.gameObject, false);
            NGUITools.SetActive(this.showCard2.gameObject, false);
            NGUITools.SetActive(this.riseWidgetTween.gameObject, false);

            // GetComponentsInChildren without the include-inactive flag returns only active
            // objects, so a marker that is inactive here stays null; resetActionPos checks for
            // null on each marker.
            foreach (UISprite button in this.actionWidget.GetComponentsInChildren<UISprite>())
            {
                switch (button.gameObject.name)
                {
                    case "call":
                        this.actionCall = button.gameObject;
                        this.callValueLabel = this.actionCall.GetComponentInChildren<UILabel>();
                        NGUITools.SetActive(this.actionCall, false);
                        break;
                    case "check":
                        this.actionCheck = button.gameObject;
                        this.checkValueLabel = this.actionCheck.GetComponentInChildren<UILabel>();
                        NGUITools.SetActive(this.actionCheck, false);
                        break;
                    case "fold":
                        this.actionFold = button.gameObject;
                        NGUITools.SetActive(this.actionFold, false);
                        break;
                    case "raise":
                        this.actionRaise = button.gameObject;
                        this.raiseValueLabel = this.actionRaise.GetComponentInChildren<UILabel>();
                        NGUITools.SetActive(this.actionRaise, false);
                        break;
                }
            }
        }

        void Update()
        {
            // Acts only when the game state changes. Each new betting round refreshes the
            // pre-action choices, because the bet to match has changed.
            if (this.currentState != GameManager.getSingleton().getCurrentGameState())
            {
                this.currentState = GameManager.getSingleton().getCurrentGameState();
                switch (currentState)
                {
                    case GameManager.GAMESTATE.PREFLOP:
                        this.checkUnactiveTurnButton();
                        break;
                    case GameManager.GAMESTATE.FLOP:
                        this.checkUnactiveTurnButton();
                        break;
                    case GameManager.GAMESTATE.TURN:
                        this.checkUnactiveTurnButton();
                        break;
                    case GameManager.GAMESTATE.RIVER:
                        this.checkUnactiveTurnButton();
                        break;
                    case GameManager.GAMESTATE.ENDED:
                        // Spectators have no turn to end, so only a seated player is switched to
                        // the waiting layout.
                        if (!GameManager.getSingleton().getPlayer().isSpectator())
                            this.setUnActiveTurn();
                        break;
                }
            }
            // Runs the countdown only during this player's turn. The -1 value set on timeout or by
            // setUnActiveTurn stops it.
            if (this.isActiveTurn && this.currentTurnTimer >= 0)
            {
                this.currentTurnTimer += Time.deltaTime;
                if (this.currentTurnTimer >= this.turnTime)
                {
                    // On timeout the timer stops at -1 and the ring is drawn full. A raise still
                    // open on the slider is then submitted with the amount on its label; otherwise
                    // nothing is sent from here.
                    this.currentAlertClockTime = 0;
                    this.isActiveTurn = false;
                    this.currentTurnTimer = -1;
                    this.activeEffect.fillAmount = 1f;
                    this.setPosActiveEffect(this.activeEffect.fillAmount);
                    this.checkOnTimeRaiseAction();
                }
                else
                {
                    // Within the last alertClockTime seconds a tick sounds each time another
                    // alertClockInterval has gathered. Subtracting the interval instead of zeroing
                    // keeps the leftover fraction, so the ticks stay evenly spaced.
                    if (this.currentTurnTimer > (this.turnTime - this.alertClockTime))
                    {
                        this.currentAlertClockTime += Time.deltaTime;
                        if (this.currentAlertClockTime > this.alertClockInterval)
                        {
                            this.currentAlertClockTime -= this.alertClockInterval;
                            SoundManager.getSingleton().playSoundEffect("clockTickSfx");
                        }

                    }
                    // The fill goes from 0 at turn start to 1 at timeout. For example, 4 seconds
                    // into a 16-second turn the ring is a quarter full.
                    this.activeEffect.fillAmount = this.currentTurnTimer / this.turnTime;
                    this.setPosActiveEffect(this.activeEffect.fillAmount);
                }
            }
        }
#endregion



#region Event
        /// <summary>
        /// Hides the seat visuals when the player stands up. The card count, action markers and
        /// timer are left as they are.
        /// </summary>
        public void onStandup()
        {
            NGUITools.SetActive(this.activeIcon, false);
            NGUITools.SetActive(this.background, false);
            NGUITools.SetActive(this.profilePic, false);
            NGUITools.SetActive(this.showCard1.gameObject, false);
            NGUITools.SetActive(this.showCard2.gameObject, false);

           
        }

        /// <summary>
        /// Shows the seat for a seated player. If the player joined mid-hand or is alone at the
        /// table, the profile is dimmed and a waiting message is shown.
        /// </summary>
        public void onSit()
        {
            if (!GameManager.getSingleton().getPlayer().isSpectator())
            {
                NGUITools.SetActive(this.profilePic, true);
                NGUITools.SetActive(this.background, true);

                // A status of waiting means the player sat down during a hand and joins the next
                // one.
                if (GameManager.getSingleton().getPlayer().getStatus() == "waiting")
                {
                    this.setWaitToPlayText(true, Localization.Get("waitNextHand"));
                }
                else if (GameManager.getSingleton().getActiveRoom().PlayerList.Count == 1)
                {
                    this.setWaitToPlayText(true, Localization.Get("waitOtherPlayers"));
                }
            }
        }

        /// <summary>
        /// Dims the profile to half alpha and shows the message, or restores full alpha and hides
        /// the message. The text is written in both cases.
        /// </summary>
        private void setWaitToPlayText(bool enable, string text)
        {
            if (enable)
            {
                this.profileWidget.alpha = 0.5f;
                NGUITools.SetActive(this.waitingTextWidget, true);
            }
            else
            {
                this.profileWidget.alpha = 1f;
                NGUITools.SetActive(this.waitingTextWidget, false);
            }
            if (this.waitingTextWidget != null)
            {
                this.waitingTextWidget.GetComponentInChildren<UILabel>().text = text;
            }

        }

        /// <summary>
        /// Called once per dealt hole card. It shows card 1, then card 2, and ignores any further
        /// calls until hideResult resets the count. While the waiting message is visible no card is
        /// shown, since that player is not in the hand.
        /// </summary>
        public void onGetCardOnHand()
        {
            if (!NGUITools.GetActive(this.waitingTextWidget))
            {
                if (this.cardOnHandCount < 2)
                {
                    this.cardOnHandCount++;
                    if (this.cardOnHandCount == 1)
                    {
                        NGUITools.SetActive(this.showCard1.gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(this.showCard2.gameObject, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the face sprite names by joining the suit and rank strings of each card, so
        /// holdCards needs at least two entries. showResult later copies these names onto the
        /// result cards.
        /// </summary>
        public void onKnowCardOnHand(Card[] holdCards)
        {
            this.showCard1.spriteName = Card.getSuitString(holdCards[0].getSuit()) + Card.getRankString(holdCards[0].getRank());
            this.showCard2.spriteName = Card.getSuitString(holdCards[1].getSuit()) + Card.getRankString(holdCards[1].getRank());
        }

        /// <summary>
        /// Places the thumb on a circle of radius 140 at the tip of the fill, starting at the top
        /// and moving clockwise. Fill 0 gives (0, 140), fill 0.25 gives (140, 0) and fill 0.5 gives
        /// (0, -140).
        /// </summary>
        private void setPosActiveEffect(float activeEffectFillAmount)
        {
                float value = activeEffectFillAmount * Mathf.PI * 2;
                var pos = new Vector3(Mathf.Sin(value) * 140f, (Mathf.Cos(value) * 140f), 0);
                this.activeEffectThumb.transform.localPosition = pos;
        }

        /// <summary>
        /// Checks a queued pre-action against the current bets when the turn arrives. False makes
        /// setActiveTurn drop the pre-action and lay out the normal buttons instead.
        /// </summary>
        private bool isCanDoPreAction()
        {
            switch (this.currentPredictAction)
            {
                case PREDICT_ACTION.CALL:
                    // Compares the stack with the whole currentBet. For example, currentBet 200
                    // and stack 150 fail, whatever the player has already bet.
                    if (GameManager.getSingleton().getPlayer().getStack() >= GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue())
                        return true;
                    else
                        return false;
                case PREDICT_ACTION.CHECK:
                    // A pre-check holds only while nobody has bet more than this player.
                    if (GameManager.getSingleton().getPlayer().getBet() >= GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue())
                        return true;
                    else
                        return false;
                // A FOLD pre-action is always valid; setActiveTurn sends it.
                case PREDICT_ACTION.FOLD:
                    return true;
                // CALL_ANY is always accepted, because setActiveTurn picks check, call or raise
                // for it from the bets.
                case PREDICT_ACTION.CALL_ANY:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Starts this player's turn. It shows the one-time tutorial, then either carries out a
        /// queued pre-action or lays out the action buttons and starts the countdown.
        /// </summary>
        public void setActiveTurn()
        {
            //begin tutorial MAIN_GAME
            if (!TutorialManager.getSingleton().isPassTutorialStep(TutorialManager.TUTORIALSTEP.MAIN_GAME))
            {
                NGUITools.SetActive(this.gameplayTutorial1, true);
                TutorialManager.getSingleton().setPassTutorialStep(TutorialManager.TUTORIALSTEP.MAIN_GAME);
            }

            // Set before a pre-action runs, so the button handlers send the action instead of
            // treating the call as a click that cancels a pre-action.
            this.isActiveTurn = true;
            if (this.currentPredictAction != PREDICT_ACTION.NONE)
            {
                if (this.isCanDoPreAction())
                {
                    switch (this.currentPredictAction)
                    {
                        case PREDICT_ACTION.CALL:
                            this.onCallButtonClicked();
                            break;
                        case PREDICT_ACTION.CHECK:
                            this.onCheckButtonClicked();
                            break;
                        case PREDICT_ACTION.FOLD:
                            this.onFoldButtonClicked();
                            break;
                        case PREDICT_ACTION.CALL_ANY:
                            // CALL_ANY resolves by the bets. Equal bets check, and a stack that
                            // covers the difference calls. Otherwise the largest allowed raise is
                            // sent, which findMaxRaise caps at the stack; for example, currentBet
                            // 300, bet 100 and stack 150 fall through to that raise.
                            if (GameManager.getSingleton().getPlayer().getBet() == GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue())
                            {
                                this.onCheckButtonClicked();
                            }
                            else if (GameManager.getSingleton().getPlayer().getStack() + GameManager.getSingleton().getPlayer().getBet() >= GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue())
                            {
                                this.onCallButtonClicked();
                            }
                            else
                            {
                                // findMaxRaise already counts in server units, in club rooms too.
                                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                                { 
                                    GameManager.getSingleton().getPlayer().raise(Mathf.RoundToInt(this.findMaxRaise()));
                                }
                                else
                                {
                                    GameManager.getSingleton().getPlayer().raise(Mathf.RoundToInt(this.findMaxRaise()));
                                }
                            }
                            break;
                    }
                    // Cleared after acting, so the next turn starts with nothing queued.
                    this.currentPredictAction = PREDICT_ACTION.NONE;
                }
                else
                {
                    // An invalid pre-action is dropped and the method runs again. Because the
                    // action is now NONE, the second run takes the normal branch that shows the
                    // buttons, so the recursion is one level deep.
                    this.currentPredictAction = PREDICT_ACTION.NONE;
                    this.setActiveTurn();
                }
            }
            else
            {
                // Normal turn: hide the pre-action choices, show the active icon, and reset the
                // ring and timer so Update starts counting from zero.
                this.hidePreActiveButton();
                NGUITools.SetActive(this.activeIcon, true);
                NGUITools.SetActive(this.background, false);
                var room = GameManager.getSingleton().getActiveRoom();
                if (room.GetVariable("fastPlay").GetBoolValue())
                {
                    this.turnTime = 9f;
                }
                else
                {
                    this.turnTime = 16f;
                }
                this.activeEffect.fillAmount = 0f;
                this.currentTurnTimer = 0;
                int currentBet = room.GetVariable("currentBet").GetIntValue();
                int bet = GameManager.getSingleton().getPlayer().getBet();
                // All four buttons start hidden and are turned back on below, according to the bet
                // situation.
                NGUITools.SetActive(this.callButton, false);
                NGUITools.SetActive(this.foldButton, false);
                NGUITools.SetActive(this.checkButton, false);
                NGUITools.SetActive(this.riseButton, false);

                // With no bet on the table the raise button reads BET. Since its label then
                // differs from the raise text, onConfirmRaiseButtonClicked sends a bet instead of
                // a raise.
                if (currentBet == 0)
                {
                    this.instructionLabel.text = "[i] " + Localization.Get("checkOrBet") + "  [/i]";
                    this.riseButton.GetComponentInChildren<UILabel>().text = Localization.Get("BET");
                }
                else
                {
                    this.riseButton.GetComponentInChildren<UILabel>().text = Localization.Get("raise");
                }

                // Facing a bet: fold and call are offered, and the call amount is capped at the
                // stack.
                if (currentBet > bet)
                {
                    NGUITools.SetActive(this.foldButton, true);
                    NGUITools.SetActive(this.callButton, true);

                    // For example, currentBet 200, bet 50 and stack 100 give a calling amount of
                    // 150, which is capped to 100.
                    int calling = currentBet - bet;

                    if (calling > GameManager.getSingleton().getPlayer().getStack())
                    {
                        calling = GameManager.getSingleton().getPlayer().getStack();
                    }
                    // A zero or negative amount falls back to the absolute size of the stack.
                    if (calling < 1)
                    {
                        calling = Math.Abs(GameManager.getSingleton().getPlayer().getStack());
                    }

                    UILabel callLabel = null;
                    foreach (UILabel label in this.callButton.GetComponentsInChildren<UILabel>())
                    {
                        // Only the value label gets the amount, in hundredths for club rooms. The
                        // text of the other label depends on whether a raise is possible.
                        if (label.gameObject.name == "callValueLabel")
                        {
                            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                            {
                                label.text = ConverterUtility.centiCreditToCreditShortString(calling);
                            }
                            else
                            {
                                label.text = ConverterUtility.getChipShortString(calling);
                            }
                            this.instructionLabel.text = "[i] " + Localization.Get("callFor") + " " + label.text + " ? [/i]";
                        }
                        else if (label.gameObject.name == "callLabel")
                        {
                            callLabel = label;
                        }
                    }
                    // isCanRaiseAction also resets the raise label and currenPotsValue. When no
                    // raise is possible, the call button becomes all-in and the instruction names
                    // the amount, divided by 100 in club rooms.
                    if (isCanRaiseAction())
                    {
                        callLabel.text = Localization.Get("call");
                        NGUITools.SetActive(this.riseButton, true);
                    }
                    else
                    {
                        callLabel.text = Localization.Get("allin");
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            this.instructionLabel.text = "[i] " + Localization.Get("allinFor") + " " + (calling*0.01f).ToString() + " ? [/i]";
                        }
                        else
                        {
                            this.instructionLabel.text = "[i] " + Localization.Get("allinFor") + " " + calling.ToString() + " ? [/i]";
                        }
                    }
                }
                else if (bet >= currentBet)
                {
                    // Not facing a bet: check, fold and raise are offered. The zero-bet
                    // instruction set above is kept, and a matched nonzero bet asks for check or
                    // raise.
                    if (currentBet != 0)
                    {
                        this.instructionLabel.text = "[i] " + Localization.Get("checkOrRaise") + "  [/i]";
                    }
                    NGUITools.SetActive(this.foldButton, true);
                    NGUITools.SetActive(this.riseButton, true);
                    NGUITools.SetActive(this.checkButton, true);
                    
                }

                //not enought stack for tournament
                if (GameManager.getSingleton().getSubscribeRoomGroup().Equals("tournament_cash") ||
                    GameManager.getSingleton().getSubscribeRoomGroup().Equals("tournament_club"))
                {
                    // In tournament rooms, a player with no chips left acts at once with a call.
                    if (GameManager.getSingleton().getPlayer().getStack() < 1)
                    {
                        this.onCallButtonClicked();
                    }
                }

                NGUITools.SetActive(this.instructionLabel.gameObject, true);
            }

        }

        /// <summary>
        /// Ends the turn. It stops the timer, restores the seat background and offers pre-actions
        /// through checkUnactiveTurnButton.
        /// </summary>
        public void setUnActiveTurn()
        {
            this.isActiveTurn = false;
            NGUITools.SetActive(this.activeIcon, false);
            NGUITools.SetActive(this.background, true);
            this.checkUnactiveTurnButton();
            this.currentTurnTimer = -1;
        }

        /// <summary>
        /// Rebuilds the pre-action choices for a player who is waiting on others. It does nothing
        /// while the room's active seat is this player's, so the buttons of a running turn are left
        /// alone.
        /// </summary>
        private void checkUnactiveTurnButton()
        {
            var activeSeat = GameManager.getSingleton().getActiveRoom().GetVariable("activeSeat").GetIntValue();
            if (activeSeat == GameManager.getSingleton().getPlayer().getSeatId())
            {
                return;
            }

            // Clearing first means that any status other than playing ends with no buttons at all.
            this.hideAllActiveButton();
            this.hidePreActiveButton();


            // Only a player whose status is exactly playing gets pre-actions.
            if (GameManager.getSingleton().getPlayer().getStatus().Equals("playing"))
            {
             
                int currentBet = GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue();
                int bet = GameManager.getSingleton().getPlayer().getBet();
                
                // Facing a bet: pre-call with the capped amount, pre-fold, and call-any or all-in
                // depending on whether a raise is possible.
                if (currentBet > bet)
                {
                    int calling = currentBet - bet;

                    if (calling > GameManager.getSingleton().getPlayer().getStack())
                    {
                        calling = GameManager.getSingleton().getPlayer().getStack();
                    }

                    UILabel callLabel = null;
                    // The call button was just hidden, so its labels are looked up inactive too; a
                    // pre-call shows it with this amount.
                    foreach (UILabel label in this.callButton.GetComponentsInChildren<UILabel>(true))
                    {
                        if (label.gameObject.name == "callValueLabel")
                        {
                            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                            {
                                label.text = ConverterUtility.centiCreditToCreditShortString(calling);
                            }
                            else
                            {
                                label.text = ConverterUtility.getChipShortString(calling);
                            }
                        }
                        else if (label.gameObject.name == "callLabel")
                        {
                            callLabel = label;
                        }
                    }
                    // The raise slot doubles as the call-any slot. When chosen, its text is copied
                    // onto the raise button.
                    if (isCanRaiseAction())
                    {
                        this.preActiveRaiseText.text = Localization.Get("callAny");
                    }
                    else
                    {
                        this.preActiveRaiseText.text = Localization.Get("all_in");
                    }

                    NGUITools.SetActive(this.preActiveCallText.gameObject, true);
                    NGUITools.SetActive(this.preActiveFoldText.gameObject, true);
                    NGUITools.SetActive(this.preActiveRaiseText.gameObject, true);

                }
                else if (bet >= currentBet)
                {
                    NGUITools.SetActive(this.preActiveFoldText.gameObject, true);
                    NGUITools.SetActive(this.preActiveCheckText.gameObject, true);
                    
                    if (isCanRaiseAction())
                    {
                        this.preActiveRaiseText.text = Localization.Get("callAny");
                    }
                    else
                    {
                        // Not facing a bet, call-any checks, so an earlier all-in text is not kept.
                        this.preActiveRaiseText.text = Localization.Get("callAny");
                    }
                    NGUITools.SetActive(this.preActiveRaiseText.gameObject, true);
                    
                }
            }
        }

        /// <summary>
        /// Decides whether the raise button is offered. As side effects it resets the raise label
        /// to the minimum raise and refreshes currenPotsValue, and setActiveTurn and
        /// checkUnactiveTurnButton rely on both.
        /// </summary>
        private bool isCanRaiseAction()
        {
            currenPotsValue = 0;
            float minRiseValue = this.findMinRaise();
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
            {
                // Club amounts are in hundredths, so a minimum of 250 shows as 2.5. A minimum
                // above the stack shows the stack instead.
                if ((minRiseValue * 0.01f) > (GameManager.getSingleton().getPlayer().getStack()*0.01f))
                {
                    this.raiseLabelValue.text = (GameManager.getSingleton().getPlayer().getStack() * 0.01f).ToString("##.##");
                }
                else
                {
                    this.raiseLabelValue.text = (minRiseValue * 0.01f).ToString("0.##");
                }
            }
            else
            {
                this.raiseLabelValue.text = Mathf.RoundToInt(minRiseValue).ToString();
            }
            // Each pass overwrites the value, so the last pot in the array is the one kept.
            var potsSFSArray = GameManager.getSingleton().getActiveRoom().GetVariable("pots").GetSFSArrayValue();
            for (int i = 0; i < potsSFSArray.Size(); i++)
            {
                Pot pot = (Pot)potsSFSArray.GetClass(i);
                currenPotsValue = pot.getPotAmount();
            }

            float minRaise = this.findMinRaise();
            // Equal bounds mean the slider has no range to choose from.
            bool isNotEnoughStack = (this.findMaxRaise() == minRaise);
            int currentBet = GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue();

            var playerList = GameManager.getSingleton().getActiveRoom().PlayerList;
            bool noOpponentCanRespond = true;
            // An opponent can respond only if it has a status that is not allIn, folded or
            // waiting. With no such opponent, no raise is offered.
            foreach (Sfs2X.Entities.User player in playerList)
            {
                if (player.GetVariable("status") != null &&
                    !player.IsItMe &&
                    player.GetVariable("status").GetStringValue() != "allIn" &&
                    player.GetVariable("status").GetStringValue() != "folded" &&
                    player.GetVariable("status").GetStringValue() != "waiting")
                {
                    noOpponentCanRespond = false;
                }
            }
            if (noOpponentCanRespond)
            {
                return false;
            }
            int myStack = GameManager.getSingleton().getPlayer().getStack();
            int myBet = GameManager.getSingleton().getPlayer().getBet();
            //I dont have enough stack.
            if (myStack + myBet < currentBet)
            {
                // A player who cannot even match currentBet is limited to calling for the whole
                // stack.
                return false;
            }
            // A minimum raise equal to currentBet adds nothing, so no raise is offered. For
            // example, currentBet 100 with own bet 100 gives a minimum of 2 × 100 − 100 = 100.
            if (minRaise <= GameManager.getSingleton().getPlayer().getStack())
            {
                if (currentBet == minRaise)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
           else
            {
                // When the minimum exceeds the stack, a raise is offered unless both bounds are
                // the same.
                if (isNotEnoughStack)
                {
                    return false;
                }
                else if (currentBet < GameManager.getSingleton().getPlayer().getStack())
                {
                    return true;
                }
                else
                {
                    return true;
                }
            }
        }

#region Action Event

        /// <summary>
        /// During the turn it sends the call. Otherwise the click lands on the highlighted call
        /// button of a queued pre-call, which cancels it and restores the pre-action choices.
        /// </summary>
        public void onCallButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("chipSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            this.preCallValue = 0;
            if (this.isActiveTurn)
            {
                // Closing first brings back the raise button and hides confirm, in case the slider
                // was open.
                this.closeRaiseWidget();
                GameManager.getSingleton().getPlayer().call();
            }
            else
            {
                this.currentPredictAction = PREDICT_ACTION.NONE;
                NGUITools.SetActive(this.callButton, false);
                this.checkUnactiveTurnButton();
            }
        }

        /// <summary>
        /// Sends the fold during the turn. Outside the turn it cancels a queued pre-fold and shows
        /// the choices again.
        /// </summary>
        public void onFoldButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("foldSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            if (this.isActiveTurn)
            {
                this.closeRaiseWidget();
                GameManager.getSingleton().getPlayer().fold();
            }
            else
            {
                this.currentPredictAction = PREDICT_ACTION.NONE;
                NGUITools.SetActive(this.foldButton, false);
                this.checkUnactiveTurnButton();
            }
        }

        /// <summary>
        /// Sends the check during the turn. Outside the turn it cancels a queued pre-check and
        /// shows the choices again.
        /// </summary>
        public void onCheckButtonClicked()
        {
           SoundManager.getSingleton().playSoundEffect("checkSfx");
           VibrationManager.getSingleton().vibrate(0.5f);
            if (this.isActiveTurn)
            {
                this.closeRaiseWidget();
                GameManager.getSingleton().getPlayer().check();
            }
            else
            {
                this.currentPredictAction = PREDICT_ACTION.NONE;
                NGUITools.SetActive(this.checkButton, false);
                this.checkUnactiveTurnButton();
            }
        }

        /// <summary>
        /// During the turn it opens and prepares the raise panel: the label at the minimum raise,
        /// the pot toggles off, the pot buttons enabled only where their amount fits the slider,
        /// and the slider pinned at the maximum when it has no range. Outside the turn it cancels a
        /// queued call-any.
        /// </summary>
        public void onRaiseButtonClicked()
        {
            if (this.isActiveTurn)
            {
                //begin tutorial MAIN_GAME_RAISE_WIDGET
                if (!TutorialManager.getSingleton().isPassTutorialStep(TutorialManager.TUTORIALSTEP.MAIN_GAME_RAISE_WIDGET))
                {
                    NGUITools.SetActive(this.gameplayTutorial2, true);
                    TutorialManager.getSingleton().setPassTutorialStep(TutorialManager.TUTORIALSTEP.MAIN_GAME_RAISE_WIDGET);
                }
                if (!NGUITools.GetActive(this.riseWidgetTween.gameObject))
                {
                    NGUITools.SetActive(this.riseWidgetTween.gameObject, true);
                }

                this.riseWidgetTween.PlayForward();

                this.currenPotsValue = 0;
                float minRiseValue = this.findMinRaise();
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    if ((minRiseValue * 0.01f) > (GameManager.getSingleton().getPlayer().getStack() * 0.01f))
                    {
                        this.raiseLabelValue.text = (GameManager.getSingleton().getPlayer().getStack() * 0.01f).ToString("##.##");
                    }
                    else
                    {
                        this.raiseLabelValue.text = (minRiseValue * 0.01f).ToString("0.##");
                    }
                }
                else
                {
                    this.raiseLabelValue.text = Mathf.RoundToInt(minRiseValue).ToString();
                }
                var potsSFSArray = GameManager.getSingleton().getActiveRoom().GetVariable("pots").GetSFSArrayValue();
                for (int i = 0; i < potsSFSArray.Size(); i++)
                {
                    Pot pot = (Pot)potsSFSArray.GetClass(i);
                    currenPotsValue = pot.getPotAmount();
                }
                // All three toggles start in their off state. Each of these calls also plays the
                // switch sound.
                this.onUnActiveAllInButtonClicked();
                this.onUnActiveFullPotButtonClicked();
                this.onUnActiveHalfPotButtonClicked();
                
                // Equal bounds mean a single possible amount.
                bool isNotEnoughStack = (this.findMaxRaise() == this.findMinRaise());
                //disable FP button
                if (GameManager.getSingleton().getPlayer().getStack() < currenPotsValue || currenPotsValue == 0 || isNotEnoughStack || this.findMinRaise() > currenPotsValue)
                {
                    // Reached when the stack is below the pot, the pot is 0, the slider has no
                    // range, or the minimum raise exceeds the pot. The full-pot button is then
                    // disabled and greyed.
                    this.unActiveFullPotButton.GetComponent<UIButton>().enabled = false;
                    this.unActiveFullPotButton.GetComponent<UISprite>().applyGradient = true;
                }
                else
                {
                    this.unActiveFullPotButton.GetComponent<UIButton>().enabled = true;
                    this.unActiveFullPotButton.GetComponent<UISprite>().applyGradient = false;
                }
                //disable HP button
                if (GameManager.getSingleton().getPlayer().getStack() < (currenPotsValue / 2) || currenPotsValue == 0 || isNotEnoughStack || this.findMinRaise() > (currenPotsValue / 2))
                {
                    // The same test against half the pot, using integer division, so a pot of 401
                    // gives 200.
                    this.unActiveHalfPotButton.GetComponent<UIButton>().enabled = false;
                    this.unActiveHalfPotButton.GetComponent<UISprite>().applyGradient = true;
                }
                else
                {
                    this.unActiveHalfPotButton.GetComponent<UIButton>().enabled = true;
                    this.unActiveHalfPotButton.GetComponent<UISprite>().applyGradient = false;
                }

                // With no range, the slider is pinned at the maximum and its handle stops taking
                // input.
                if (isNotEnoughStack)
                {
                    this.slideButton.GetComponent<BoxCollider>().enabled = false;
                    this.raise.value = 1f;
                    minRiseValue = this.findMinRaise();
                    if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                    {
                        if ((minRiseValue * 0.01f) > (GameManager.getSingleton().getPlayer().getStack() * 0.01f))
                        {
                            this.raiseLabelValue.text = (GameManager.getSingleton().getPlayer().getStack() * 0.01f).ToString("##.##");
                        }
                        else
                        {
                            this.raiseLabelValue.text = (minRiseValue*0.01f).ToString("##.##");
                        }
                    }
                    else
                    {
                        this.raiseLabelValue.text = Mathf.RoundToInt(minRiseValue).ToString();
                    }
                }
                else
                {
                    // Otherwise the slider starts at the minimum raise.
                    this.raise.value = 0f;
                    NGUITools.SetActive(this.slideButton, true);
                    this.slideButton.GetComponent<BoxCollider>().enabled = true;
                }
                // The raise button is swapped for confirm; closeRaiseWidget swaps them back.
                this.isRaiseWidgetOpen = true;
                NGUITools.SetActive(this.riseButton, false);
                NGUITools.SetActive(this.confirmButton, true);
            }
            else
            {
                // Outside the turn the highlighted raise button stands for a queued call-any, so
                // clicking it cancels that choice.
                this.currentPredictAction = PREDICT_ACTION.NONE;
                NGUITools.SetActive(this.riseButton, false);
                this.checkUnactiveTurnButton();
            }

        }

        /// <summary>
        /// Sends the amount shown on the raise label, so the label must hold a number that
        /// float.Parse accepts.
        /// </summary>
        public void onConfirmRaiseButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("chipSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            float value = float.Parse(this.raiseLabelValue.text);
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
            {
                // Club labels show whole credits, so the value is scaled back to hundredths. The
                // added 0.5 makes the int cast round to the nearest value, so 2.35 becomes 235
                // even if the float product lands just below.
                value = value *100.0f+0.5f;
            }
            // The raise button's label, set in setActiveTurn, decides between a raise and an
            // opening bet.
            if (this.riseButton.GetComponentInChildren<UILabel>().text == Localization.Get("raise"))
            {
                GameManager.getSingleton().getPlayer().raise((int)value);
            }
            else
            {
                GameManager.getSingleton().getPlayer().bet((int)value);
            }
            this.closeRaiseWidget();
        }

        /// <summary>
        /// Turns the all-in toggle on and the others off, and moves the slider to its maximum,
        /// which is the largest raise findMaxRaise allows.
        /// </summary>
        public void onAllInButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(this.activeAllInButton, true);
            NGUITools.SetActive(this.unActiveAllInButton, false);
            this.onUnActiveFullPotButtonClicked();
            this.onUnActiveHalfPotButtonClicked();
            this.raise.value = 1;
        }

        public void onUnActiveAllInButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(this.activeAllInButton, false);
            NGUITools.SetActive(this.unActiveAllInButton, true);
        }

        /// <summary>
        /// Moves the slider to the ratio that yields the pot amount. With minimum 200, maximum 1000
        /// and pot 600 the slider goes to 0.5.
        /// </summary>
        public void onFullPotButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(this.activeFullPotButton, true);
            NGUITools.SetActive(this.unActiveFullPotButton, false);
            this.onUnActiveHalfPotButtonClicked();
            this.onUnActiveAllInButtonClicked();
			
			float minVal = this.findMinRaise();
			float maxVal = this.findMaxRaise();
			float xRatio = (currenPotsValue-minVal)/(maxVal-minVal);
			
            this.raise.value = xRatio;
        }

        public void onUnActiveFullPotButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(this.activeFullPotButton, false);
            NGUITools.SetActive(this.unActiveFullPotButton, true);
        }

        /// <summary>
        /// Same for half the pot, using integer division, so a pot of 601 targets 300. With minimum
        /// 200 and maximum 1000 that gives 0.125.
        /// </summary>
        public void onHalfPotButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(this.activeHalfPotButton, true);
            NGUITools.SetActive(this.unActiveHalfPotButton, false);
            this.onUnActiveFullPotButtonClicked();
            this.onUnActiveAllInButtonClicked();
			
			float minVal = this.findMinRaise();
			float maxVal = this.findMaxRaise();
			float xRatio = (currenPotsValue/2-minVal)/(maxVal-minVal);
			
            this.raise.value = xRatio;
        }

        public void onUnActiveHalfPotButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            NGUITools.SetActive(this.activeHalfPotButton, false);
            NGUITools.SetActive(this.unActiveHalfPotButton, true);
        }

        /// <summary>
        /// Plays the panel tween backwards only when the panel was opened, then brings back the
        /// raise button in place of confirm.
        /// </summary>
        private void closeRaiseWidget()
        {
            if (this.isRaiseWidgetOpen)
            {
                this.riseWidgetTween.PlayReverse();
            }
            this.isRaiseWidgetOpen = false;
            NGUITools.SetActive(this.confirmButton, false);
            NGUITools.SetActive(this.riseButton, true);
        }

        #endregion
        /// <summary>
        /// Shows this player's cards face up, the effect and the reward. Hole cards found in
        /// winCard lose their dimming overlay; with an empty winCard both overlays are removed.
        /// </summary>
        public void showResult(Winner winner, List<Card> winCard)
        {
            this.resultCard1.spriteName = this.showCard1.spriteName;
            this.resultCard2.spriteName = this.showCard2.spriteName;
            NGUITools.SetActive(this.resultCard1.gameObject, true);
            NGUITools.SetActive(this.resultCard2.gameObject, true);
            NGUITools.SetActive(this.paticleEffect, true);

            // Club rewards are in hundredths and are shown divided by 100.
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
            {
                this.potWinnerLabel.text = "[i] " + Localization.Get("you") + " " + Localization.Get("win") + (winner.getReward()*0.01f).ToString() + " [/i]";
            }
            else
            {
                this.potWinnerLabel.text = "[i] " + Localization.Get("you") + " " + Localization.Get("win") + winner.getReward().ToString() + " [/i]";
            }

            if (winCard.Count > 0)
            {
                foreach (Card card in winCard)
                {
                    // Each winning card is compared with both hole cards by rank and suit, so
                    // getHoldCards must return at least two cards.
                    Card holdCard = GameManager.getSingleton().getPlayer().getHoldCards()[0];
                    if (holdCard.getRank() == card.getRank() && holdCard.getSuit() == card.getSuit())
                    {
                        NGUITools.SetActive(this.disableCard1.gameObject, false);
                    }
                    holdCard = GameManager.getSingleton().getPlayer().getHoldCards()[1];
                    if (holdCard.getRank() == card.getRank() && holdCard.getSuit() == card.getSuit())
                    {
                        NGUITools.SetActive(this.disableCard2.gameObject, false);
                    }
                }
            }
            else
            {
                NGUITools.SetActive(this.disableCard1.gameObject, false);
                NGUITools.SetActive(this.disableCard2.gameObject, false);
            }
			
			//hide action
			this.setAction("none",0);
        }

        /// <summary>
        /// Clears the result display and the face-down cards and resets the card count, so the next
        /// deal shows cards again. When fewer than two players remain, a seated player sees the
        /// waiting message and the timer stops.
        /// </summary>
        public void hideResult()
        {
            NGUITools.SetActive(this.showCard1.gameObject, false);
            NGUITools.SetActive(this.showCard2.gameObject, false);
            this.cardOnHandCount = 0;
            NGUITools.SetActive(this.disableCard1.gameObject, true);
            NGUITools.SetActive(this.resultCard1.gameObject, false);
            NGUITools.SetActive(this.disableCard2.gameObject, true);
            NGUITools.SetActive(this.resultCard2.gameObject, false);
            NGUITools.SetActive(this.paticleEffect, false);
            NGUITools.SetActive(this.actionFold, false);
            if (GameManager.getSingleton().getActiveRoom().PlayerList.Count < 2 && !GameManager.getSingleton().getPlayer().isSpectator())
            {
                this.setWaitToPlayText(true, Localization.Get("waitOtherPlayers"));
                this.currentTurnTimer = -1;
            }
        }

        /// <summary>
        /// Maps the slider value linearly from the minimum to the maximum raise; for example,
        /// minimum 200, maximum 1000 and value 0.25 give 400. The result is written to the raise
        /// label that confirm later parses.
        /// </summary>
        public void onRaiseSlideValueChange()
        {
            float ratio = this.raise.value;
            float minVal = this.findMinRaise();
            float maxVal = this.findMaxRaise();
            float raiseValue = (maxVal - minVal) * ratio + minVal;

            // At the end of the slider the exact maximum is shown, without the stake snapping used
            // below.
            if (ratio == 1.0f)
            {
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    // "N" formats with two decimals. ".00" is removed, and a final zero after a
                    // decimal point is cut, so 12.50 becomes "12.5" and 12.00 becomes "12".
                    string text = (raiseValue * 0.01f).ToString("N");
                    text = text.Replace(".00", string.Empty);
                    if (text.IndexOf(".") > 0 && text.Substring(text.Length - 1) == "0")
                    {
                        text = text.Substring(0, text.Length - 1);
                    }
                    this.raiseLabelValue.text = text;
                }
                else
                {
                    this.raiseLabelValue.text = Mathf.RoundToInt(raiseValue).ToString();
                }
            }
            else
            {
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    // With no range the minimum is shown. Otherwise the snapped amount is clamped
                    // to the stack above and to the minimum below, both in display units.
                    if (minVal == maxVal)
                    {
                        this.raiseLabelValue.text = (minVal * 0.01f).ToString("N");
                    }
                    else
                    {
                        // getSlideStakeIntValue receives whole credits: the amount divided by 100
                        // and rounded.
                        int value = ConverterUtility.getSlideStakeIntValue(GameManager.getSingleton().getSubscribeRoomGroup(), Mathf.RoundToInt(raiseValue * 0.01f));
                        if (value >= GameManager.getSingleton().getPlayer().getStack() * 0.01f)
                        {
                            this.raiseLabelValue.text = (GameManager.getSingleton().getPlayer().getStack() * 0.01f).ToString("N");
                        }
                        else if (value < minVal * 0.01f)
                        {
                            this.raiseLabelValue.text = (minVal * 0.01f).ToString("N");
                        }
                        else
                        {
                            this.raiseLabelValue.text = value.ToString("N");
                        }
                    }
                }
                else
                {
                    this.raiseLabelValue.text = ConverterUtility.getSlideStakeIntValue(GameManager.getSingleton().getSubscribeRoomGroup(), Mathf.RoundToInt(raiseValue)).ToString("N");
                }
                // Same trimming of ".00" and of a final zero as at the maximum.
                this.raiseLabelValue.text = this.raiseLabelValue.text.Replace(".00", string.Empty);
                if (this.raiseLabelValue.text.IndexOf(".") > 0 && this.raiseLabelValue.text.Substring(this.raiseLabelValue.text.Length - 1) == "0")
                {
                    this.raiseLabelValue.text = this.raiseLabelValue.text.Substring(0, this.raiseLabelValue.text.Length - 1);
                }
            }

            // Every toggle is reset first, then lit again only where the amount exactly equals the
            // maximum, the pot or half the pot.
            NGUITools.SetActive(this.activeAllInButton, false);
            NGUITools.SetActive(this.unActiveAllInButton, true);
            NGUITools.SetActive(this.activeFullPotButton, false);
            NGUITools.SetActive(this.unActiveFullPotButton, true);
            NGUITools.SetActive(this.activeHalfPotButton, false);
            NGUITools.SetActive(this.unActiveHalfPotButton, true);

            if (raiseValue == maxVal)
            {
                NGUITools.SetActive(this.activeAllInButton, true);
                NGUITools.SetActive(this.unActiveAllInButton, false);
            }
            if (raiseValue == currenPotsValue)
            {
                NGUITools.SetActive(this.activeFullPotButton, true);
                NGUITools.SetActive(this.unActiveFullPotButton, false);
            }
            if (raiseValue == (currenPotsValue/2))
            {
                NGUITools.SetActive(this.activeHalfPotButton, true);
                NGUITools.SetActive(this.unActiveHalfPotButton, false);
            }
        }

        /// <summary>
        /// The minimum raise is twice currentBet minus this player's bet; currentBet 100 and bet 20
        /// give 180. A zero result falls back to the room stake. The value is capped at the stack,
        /// replaced by currentBet when no opponent can respond, and finally capped at findMaxRaise,
        /// so the minimum never exceeds the maximum.
        /// </summary>
        private float findMinRaise()
        {
            float raiseValue = (GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue() * 2) - GameManager.getSingleton().getPlayer().getBet();
            if (raiseValue==0)
            {
                raiseValue = GameManager.getSingleton().getActiveRoom().GetVariable("stake").GetIntValue();
            }
            if (raiseValue > GameManager.getSingleton().getPlayer().getStack())
            {
                raiseValue = GameManager.getSingleton().getPlayer().getStack();
            }

            var playerList = GameManager.getSingleton().getActiveRoom().PlayerList;
            bool noOpponentCanRespond = true;
            // Here, unlike in isCanRaiseAction, a player with the waiting status still counts as
            // able to respond.
            foreach (Sfs2X.Entities.User player in playerList)
            {
                if (player.GetVariable("status") != null &&
                    !player.IsItMe &&
                    player.GetVariable("status").GetStringValue() != "allIn" &&
                    player.GetVariable("status").GetStringValue() != "folded")
                {
                    noOpponentCanRespond = false;
                }
            }
            if (noOpponentCanRespond)
            {
                raiseValue = GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue();
                if (raiseValue > GameManager.getSingleton().getPlayer().getStack())
                {
                    raiseValue = GameManager.getSingleton().getPlayer().getStack();
                }
            }
            if (raiseValue > findMaxRaise())
            {
                raiseValue = findMaxRaise();
            }
            return raiseValue;
        }

        /// <summary>
        /// Returns the largest amount any opponent in the hand can match. Each other player with
        /// status playing or allIn offers stack plus bet minus this player's bet, and the highest
        /// is capped at this player's stack. For example, opponent stack 500, opponent bet 100 and
        /// own bet 50 give 550, and an own stack of 300 caps that to 300. With no such opponent the
        /// result is 0.
        /// </summary>
        private float findMaxRaise()
        {
            float maxVal = 0;
            var userList = GameManager.getSingleton().getActiveRoom().UserList;
            foreach (Sfs2X.Entities.User player in userList)
            {
                if (!player.IsItMe && player.IsPlayer)
                {
                    if (player.GetVariable("status").GetStringValue() == "playing" || 
                        player.GetVariable("status").GetStringValue() == "allIn")
                    {
                        int stack = player.GetVariable("stack").GetIntValue() + player.GetVariable("bet").GetIntValue() - GameManager.getSingleton().getPlayer().getBet();
                        if (stack > maxVal)
                        {
                            maxVal = stack;
                        }
                    }
                }
            }
            if (maxVal > GameManager.getSingleton().getPlayer().getStack())
            {
                maxVal = GameManager.getSingleton().getPlayer().getStack();
            }
            return maxVal;
        }
#endregion

#region Action

        /// <summary>
        /// Returns the bet markers to their origin after moveBetToPot has tweened them to the pot.
        /// Markers not found in Start are skipped, and the fold marker is not moved.
        /// </summary>
        public void resetActionPos()
        {
            Vector3 pos = new Vector3(0f, 0f);
            if (this.actionCall != null)
            {
                this.actionCall.transform.localPosition = pos;
            }
            if (this.actionCheck != null)
            {
                this.actionCheck.transform.localPosition = pos;
            }
            if (this.actionRaise != null)
            {
                this.actionRaise.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// Shows one action marker for this seat. It hides the previous marker and zeroes its
        /// label, then shows the new one with its amount. bet and allIn reuse the raise marker, and
        /// "none" only hides the previous marker.
        /// </summary>
        public void setAction(string action, int actionValue)
        {
            if (this.lastAction != string.Empty)
            {
                switch (this.lastAction)
                {
                    case "none":
                        break;
                    case "call":
                        NGUITools.SetActive(this.actionCall, false);
                        this.callValueLabel.text = ConverterUtility.getChipShortString(0);
                        break;
                    case "check":
                        NGUITools.SetActive(this.actionCheck, false);
                        break;
                    case "fold":
                        NGUITools.SetActive(this.actionFold, false);
                        break;
                    case "raise":
                        NGUITools.SetActive(this.actionRaise, false);
                        this.raiseValueLabel.text = ConverterUtility.getChipShortString(0);
                        break;
                    case "bet":
                        NGUITools.SetActive(this.actionRaise, false);
                        this.raiseValueLabel.text = ConverterUtility.getChipShortString(0);
                        break;
                    case "allIn":
                        NGUITools.SetActive(this.actionRaise, false);
                        this.raiseValueLabel.text = ConverterUtility.getChipShortString(0);
                        break;
                }
            }

            switch (action)
            {
                case "none":
                    break;
                case "call":
                    // The tween is stopped and rewound, so the marker appears at its start
                    // position and stays there until moveBetToPot plays it.
                    TweenPosition tweenPosition = this.actionCall.GetComponent<TweenPosition>();
                    tweenPosition.enabled = false;
                    tweenPosition.ResetToBeginning();
                    NGUITools.SetActive(this.actionCall, true);
                    if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                    {
                        this.callValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                    }
                    else
                    {
                        this.callValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                    }
                    break;
                case "check":
                    // A check with a positive value shows that amount in white. A plain check
                    // shows the word check in a yellow-orange tint, and moveBetToPot reads that
                    // text to tell whether there are chips to move.
                    if (actionValue > 0)
                    {
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            this.checkValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                        }
                        else
                        {
                            this.checkValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                        }
                        this.checkValueLabel.color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        this.checkValueLabel.text = "check";
                        this.checkValueLabel.color = new Color(1f, 0.7f, 0f);
                    }
                    tweenPosition = this.actionCheck.GetComponent<TweenPosition>();
                    tweenPosition.enabled = false;
                    tweenPosition.ResetToBeginning();
                    NGUITools.SetActive(this.actionCheck, true);
                    break;
                case "fold":
                    NGUITools.SetActive(this.actionFold, true);
                    // A fold also greys the seat through setfoldEffect.
                    this.setfoldEffect(true);
                    break;
                case "raise":
                    tweenPosition = this.actionRaise.GetComponent<TweenPosition>();
                    tweenPosition.ResetToBeginning();
                    tweenPosition.enabled = false;
                    NGUITools.SetActive(this.actionRaise, true);
                    if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                    {
                        this.raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                    }
                    else
                    {
                        this.raiseValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                    }
                    break;
                case "bet":
                    TweenPosition betTweenPosition = this.actionRaise.GetComponent<TweenPosition>();
                    betTweenPosition.ResetToBeginning();
                    NGUITools.SetActive(this.actionRaise, true);
                    betTweenPosition.enabled = false;
                    if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                    {
                        this.raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                    }
                    else
                    {
                        this.raiseValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                    }
                    break;
                case "allIn":
                    TweenPosition allInTweenPosition = this.actionRaise.GetComponent<TweenPosition>();
                    allInTweenPosition.ResetToBeginning();
                    allInTweenPosition.enabled = false;
                    NGUITools.SetActive(this.actionRaise, true);
                    if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                    {
                        this.raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                    }
                    else
                    {
                        this.raiseValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                    }
                    break;
            }
            this.lastAction = action;
        }

        /// <summary>
        /// Tweens whichever visible marker carries chips toward the pot: call first, then raise,
        /// then a check that shows an amount.
        /// </summary>
        public void moveBetToPot(Vector3 mainPotPosition)
        {
            GameObject betObj = null;
            if (NGUITools.GetActive(this.actionCall))
            {
                betObj = this.actionCall;
            }
            else if (NGUITools.GetActive(this.actionRaise))
            {
                betObj = this.actionRaise;
            }
            else if (NGUITools.GetActive(this.actionCheck) && this.checkValueLabel.text != "check")
            {
                betObj = this.actionCheck;
            }
            if (betObj != null)
            {
#region Move to pot action
                // Subtracting this seat's and the action widget's local offsets turns the pot
                // position into the marker's parent space, assuming no scaling between them. For
                // example, pot (0, 100), widget (50, 20) and seat (-200, -300) give (200, 380).
                float xMove = mainPotPosition.x - this.actionWidget.transform.localPosition.x - this.gameObject.transform.localPosition.x;
                float yMove = mainPotPosition.y - this.actionWidget.transform.localPosition.y - this.gameObject.transform.localPosition.y;

                TweenPosition tweenPosition = betObj.GetComponent<TweenPosition>();

                // The tween starts from wherever the marker is now and is rewound before it plays.
                tweenPosition.from = betObj.transform.localPosition;
                tweenPosition.to = new Vector3(xMove, yMove);

                NGUITools.SetActive(tweenPosition.gameObject, true);
                tweenPosition.enabled = true;
                tweenPosition.ResetToBeginning();
                tweenPosition.PlayForward();
#endregion
            }
        }

        /// <summary>
        /// A new hand removes the waiting message and restores full profile alpha.
        /// </summary>
        public void onStartGame()
        {
            this.setWaitToPlayText(false, string.Empty);
        }

        /// <summary>
        /// Called on turn timeout. An open raise panel submits its current amount; otherwise
        /// nothing is sent from here.
        /// </summary>
        private void checkOnTimeRaiseAction()
        {
            if (isRaiseWidgetOpen)
            {
                this.onConfirmRaiseButtonClicked();
            }
        }

        public void setDealer(bool enable)
        {
            NGUITools.SetActive(this.dealerIcon, enable);
        }

        /// <summary>
        /// Clears everything tied to a turn for a seat being left: the marker, buttons, pre-actions
        /// and timer. Unlike setUnActiveTurn, it shows no pre-action choices afterwards.
        /// </summary>
        public void setStandUnActiveTurn()
        {
            NGUITools.SetActive(this.activeIcon, false);
            NGUITools.SetActive(this.background, false);
            this.setAction("none", 0);
            this.hideAllActiveButton();
            this.hidePreActiveButton();
            this.currentTurnTimer = -1;
        }

#region PreAction
        /// <summary>
        /// Each pre-action click counts only while its text is visible. hidePreActiveButton resets
        /// currentPredictAction to NONE, so the choice is stored after that call. The matching real
        /// button is then shown as the selected marker, and clicking it cancels the choice.
        /// </summary>
        public void onPreActiveCallButtonClicked()
        {
            if (NGUITools.GetActive(this.preActiveCallText.gameObject))
            {
                this.hidePreActiveButton();
                this.currentPredictAction = PREDICT_ACTION.CALL;
                NGUITools.SetActive(this.callButton, true);
                // Keeps the currentBet at the moment of choosing, so a later rise can cancel the
                // pre-call.
                this.preCallValue = GameManager.getSingleton().getActiveRoom().GetVariable("currentBet").GetIntValue();
            }
        }

        public void onPreActiveFoldButtonClicked()
        {
            if (NGUITools.GetActive(this.preActiveFoldText.gameObject))
            {
                this.hidePreActiveButton();
                this.currentPredictAction = PREDICT_ACTION.FOLD;
                NGUITools.SetActive(this.foldButton, true);
            }
        }

        public void onPreActiveCheckButtonClicked()
        {
            if (NGUITools.GetActive(this.preActiveCheckText.gameObject))
            {
                this.hidePreActiveButton();
                this.currentPredictAction = PREDICT_ACTION.CHECK;
                NGUITools.SetActive(this.checkButton, true);
            }
        }

        public void onPreActiveCallAnyButtonClicked()
        {
            if (NGUITools.GetActive(this.preActiveRaiseText.gameObject))
            {
                this.hidePreActiveButton();
                this.currentPredictAction = PREDICT_ACTION.CALL_ANY;
                NGUITools.SetActive(this.riseButton, true);
                // The raise button takes the call-any or all-in text, so it shows what was chosen.
                this.riseButton.GetComponentInChildren<UILabel>().text = this.preActiveRaiseText.text;
            }
        }

        private void hidePreActiveButton()
        {
            this.currentPredictAction = PREDICT_ACTION.NONE;
            NGUITools.SetActive(this.preActiveCallText.gameObject, false);
            NGUITools.SetActive(this.preActiveFoldText.gameObject, false);
            NGUITools.SetActive(this.preActiveCheckText.gameObject, false);
            NGUITools.SetActive(this.preActiveRaiseText.gameObject, false);
        }
#endregion

        private void hideAllActiveButton()
        {
            NGUITools.SetActive(this.riseButton, false);
            NGUITools.SetActive(this.confirmButton, false);
            NGUITools.SetActive(this.callButton, false);
            NGUITools.SetActive(this.foldButton, false);
            NGUITools.SetActive(this.checkButton, false);
        }

        /// <summary>
        /// Given the current bet, cancels a queued call if the bet rose above the one it was chosen
        /// for, or a queued check once it exceeds this player's bet, and then shows the choices
        /// again. For example, a pre-call chosen at 100 is cancelled by a bet of 300. Fold and
        /// call-any stay queued.
        /// </summary>
        public void onUpdatePreAction(int currentBet)
        {
            bool isNeedReset = false;
            if (this.currentPredictAction != PREDICT_ACTION.NONE && this.currentPredictAction != PREDICT_ACTION.FOLD && this.currentPredictAction != PREDICT_ACTION.CALL_ANY)
            {
                switch (this.currentPredictAction)
                {
                    case PREDICT_ACTION.CALL:
                        if (currentBet > preCallValue)
                        {
                            isNeedReset = true;
                        }
                        break;
                    case PREDICT_ACTION.CHECK:
                        if (currentBet > GameManager.getSingleton().getPlayer().getBet())
                        {
                            isNeedReset = true;
                        }
                        break;
                }
            }
            if (isNeedReset)
            {
                this.currentPredictAction = PREDICT_ACTION.NONE;
                this.checkUnactiveTurnButton();
            }
        }

        public void onTipTheDealerButton()
        {
            SoundManager.getSingleton().playSoundEffect("chipSfx");
            VibrationManager.getSingleton().vibrate(0.5f);
            GameManager.getSingleton().getPlayer().tipTheDealer();
        }

        /// <summary>
        /// Greys the background, profile and hole cards to half brightness when enabled, and sets
        /// them back to white otherwise.
        /// </summary>
        public void setfoldEffect(bool enable)
        {
            Color color = new Color(1f, 1f, 1f);
            if (enable)
            {
                color = new Color(0.5f, 0.5f, 0.5f);
            }
            this.background.GetComponent<UISprite>().color = color;
            this.profilePic.GetComponent<UISprite>().color = color;
            this.showCard1.color = color;
            this.showCard2.color = color;
        }

        /// <summary>
        /// Shows a "+" amount label and replays its move and fade tweens from the start. Zero or
        /// negative amounts show nothing.
        /// </summary>
        public void playBackBetAnim(int backBetValue)
        {
            if (backBetValue > 0)
            {
                NGUITools.SetActive(this.backBetObj, true);
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    this.backBetObj.GetComponent<UILabel>().text = "+" + ConverterUtility.centiCreditToCreditShortString(backBetValue);
                }
                else
                {
                    this.backBetObj.GetComponent<UILabel>().text = "+" + ConverterUtility.getChipShortString(backBetValue);
                }
                TweenPosition animPosition = this.backBetObj.gameObject.GetComponent<TweenPosition>();
                TweenAlpha animAlpha = this.backBetObj.gameObject.GetComponent<TweenAlpha>();
                animPosition.ResetToBeginning();
                animAlpha.ResetToBeginning();
                animPosition.PlayForward();
                animAlpha.PlayForward();
            }
        }
#endregion
    }
}
