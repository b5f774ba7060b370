/*
 * Drives one poker-table seat in the NGUI interface: it shows an empty, sit-able, opponent or
 * handed-over seat, the hole-card backs, the last betting action badge, a circular turn timer and
 * the showdown result. The game code calls the public methods, and most of them read the room
 * group from the GameManager singleton to choose between credit formatting for "club" rooms and
 * raw chip numbers elsewhere. Update watches the global game state each frame and advances the
 * turn timer. Seat rotation moves the seat one position per call of startAnimMoveSeatToPos, and
 * when it reaches its target it can hand the seat's display over to the linked PlayerUi.
 */
using System;
using System.Collections.Generic;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.gameCore.mainGame;

namespace com.dalneVex.valvaNix.gameCore.gameUi
{
    /// <summary>
    /// Unity component. The public fields are scene references, and they must all be assigned
    /// before the methods that use them run.
    /// </summary>
    public class SeatUi : UnityEngine.MonoBehaviour
    {
        public UILabel positionLabel;
        public UnityEngine.GameObject sitButton;
        public UILabel nameLabel;
        public UILabel stackLabel;
        public UnityEngine.GameObject background;
        public UnityEngine.GameObject profilePic;
        /// <summary>
        /// Set by setCompetitorSeat and cleared by every path that empties or hands over the seat.
        /// setAction shows a badge only while it is true, and resetSeat hides the profile picture
        /// while it is false.
        /// </summary>
        private Boolean havePlayerOnSeat;
        public UISprite dummyCard1;
        public UISprite dummyCard2;
        public UnityEngine.GameObject activeIcon;
        public UnityEngine.GameObject actionWidget;
        public UnityEngine.GameObject showCardWidget;
        public UnityEngine.GameObject profilePicResult;
        public UILabel potWinnerLabel;
        public UISprite card1;
        public UISprite card2;
        public UnityEngine.GameObject disableResultCard1;
        public UnityEngine.GameObject disableResultCard2;
        public UISprite activeEffect;
        public UnityEngine.GameObject activeEffectThumb;
        public UnityEngine.GameObject dealerIcon;
        public PlayerUi playerUi;
        public UnityEngine.GameObject backBetObj;

        /// <summary>
        /// Number of dealt hole cards shown as backs. It is capped at 2 by onGetCardOnHand and
        /// reset to 0 by resetSeat.
        /// </summary>
        private Int32 cardOnHandCount;
        /// <summary>
        /// Name of the badge currently shown, so that clearLastAction knows which child to hide. It
        /// is empty until the first setAction call.
        /// </summary>
        private String lastAction = String.Empty;
        /// <summary>
        /// Seconds elapsed in the current turn. Update counts only while it is 0 or more, and -1
        /// marks an expired turn.
        /// </summary>
        private float currentTurnTimer;
        /// <summary>
        /// Turn length in seconds, set by setActiveTurn to 9 for fast-play rooms or 16 otherwise.
        /// </summary>
        private float turnTime;
        /// <summary>
        /// Winning cards from the last showCard call, kept so that onKnowCard can un-dim matching
        /// hole cards when their faces arrive later.
        /// </summary>
        List<Card> tempWinnerCards = new List<Card>();

        private Boolean isActiveTurn;
        /// <summary>
        /// When set, the end of a seat rotation onto the local player's own seat moves the
        /// active-turn display to PlayerUi.
        /// </summary>
        private Boolean isNeedSetActiveSeatAfterCloseScreen;
        /// <summary>
        /// Last game state seen by Update. It is compared each frame with the GameManager state to
        /// detect changes.
        /// </summary>
        private GameManager.GAMESTATE currentState;

        /// <summary>
        /// Badge children of actionWidget, looked up by GameObject name in Start. clearLastAction,
        /// setAction, resetActionPos and moveBetToPot all depend on them.
        /// </summary>
        UnityEngine.GameObject actionCall;
        UILabel callValueLabel;
        UnityEngine.GameObject actionCheck;
        UILabel checkValueLabel;
        UnityEngine.GameObject actionFold;
        UnityEngine.GameObject actionRaise;
        UILabel raiseValueLabel;

        void Start()
        {
            // Unity's parameterless GetComponentsInChildren returns only active components, so
            // these badges must be active when Start runs. Each one is cached and then hidden at
            // once, so no badge shows until setAction.
            foreach (UISprite uiSprite in actionWidget.GetComponentsInChildren<UISprite>())
            switch (uiSprite.gameObject.name)
            {
                case "call":
                    actionCall = uiSprite.gameObject;
                    callValueLabel = actionCall.GetComponentInChildren<UILabel>();
                    NGUITools.SetActive(actionCall, false);
                    break;
                case "check":
                    actionCheck = uiSprite.gameObject;
                    checkValueLabel = actionCheck.GetComponentInChildren<UILabel>();
                    NGUITools.SetActive(actionCheck, false);
                    break;
                case "fold":
                    actionFold = uiSprite.gameObject;
                    NGUITools.SetActive(actionFold, false);
                    break;
                case "raise":
                    actionRaise = uiSprite.gameObject;
                    raiseValueLabel = actionRaise.GetComponentInChildren<UILabel>();
                    NGUITools.SetActive(actionRaise, false);
                    break;
            }
        }
        // Update is called once per frame
        void Update()
        {
            // Polls the singleton's game state rather than being notified, and calls onChangeState
            // once per transition.
            if (currentState != GameManager.getSingleton().getCurrentGameState())
            {
                currentState = GameManager.getSingleton().getCurrentGameState();
                onChangeState();
            }

            // The timer runs only during an active turn with a non-negative count. setActiveTurn
            // starts it at 0, and expiry sets it to -1, which stops the loop.
            if (isActiveTurn && currentTurnTimer >= 0)
            {
                // deltaTime is in seconds, so the count is compared against turnTime in seconds.
                currentTurnTimer += UnityEngine.Time.deltaTime;
                if (currentTurnTimer >= turnTime)
                {
                    // On expiry the ring is drawn full and the thumb is put back at the top,
                    // because a fill of 1 gives an angle of 2π.
                    currentTurnTimer = turnTime;
                    isActiveTurn = false;
                    currentTurnTimer = -1;
                    activeEffect.fillAmount = 1;
                    setPosActiveEffect(activeEffect.fillAmount);
                }
                else
                {
                    // Fraction of the turn used. For example, 4 seconds into a 16-second turn
                    // gives 0.25, and setPosActiveEffect puts the thumb at the right side of the
                    // ring.
                    activeEffect.fillAmount = currentTurnTimer / turnTime;
                    setPosActiveEffect(activeEffect.fillAmount);
                }
            }
        }
        private void onChangeState()
        {
            switch (currentState)
            {
                case GameManager.GAMESTATE.PREFLOP:
                    break;
                case GameManager.GAMESTATE.FLOP:
                    break;
                case GameManager.GAMESTATE.TURN:
                    break;
                case GameManager.GAMESTATE.RIVER:
                    break;
                case GameManager.GAMESTATE.ENDED:
                    break;
            }
        }
        /// <summary>
        /// Shows both card backs at once, but only if the second one is hidden. The check avoids
        /// re-activating backs that are already shown.
        /// </summary>
        public void showDummyCard()
        {
            if (!NGUITools.GetActive(dummyCard2.gameObject))
            {
                NGUITools.SetActive(dummyCard1.gameObject, true);
                NGUITools.SetActive(dummyCard2.gameObject, true);
            }
        }
        /// <summary>
        /// "club" rooms store stacks in centi-credits and show them as credit strings through
        /// ConverterUtility. Other groups print the raw number.
        /// </summary>
        public void setStack(long stack)
        {
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
            {
                stackLabel.text = ConverterUtility.centiCreditToCreditString(stack);
            }
            else
            {
                stackLabel.text = stack.ToString();
            }
        }
        /// <summary>
        /// The seat number is read back from its label, so setPositionId must have written numeric
        /// text first. Convert.ToInt32 throws on text that is not a number.
        /// </summary>
        public int getSeatId()
        {
            return Convert.ToInt32(positionLabel.text);
        }
        /// <summary>
        /// Keeps the rotation's starting position in step with the label.
        /// </summary>
        public void setPositionId(int posId)
        {
            currentSeatPos = posId;
            positionLabel.text = posId.ToString();
        }
        /// <summary>
        /// Offers the seat to the local player: visible "Empty" labels and the sit button.
        /// clearCompetitorSeat then resets the rest of the seat, and it also rewrites the name to
        /// "Empty" and the stack to "0".
        /// </summary>
        public void setSitAble()
        {

            nameLabel.text = "Empty";
            NGUITools.SetActive(nameLabel.gameObject, true);
            NGUITools.SetActive(stackLabel.gameObject, true);
            NGUITools.SetActive(sitButton, true);
            clearCompetitorSeat();
        }
        /// <summary>
        /// With isNeedAnimate true, the seat shows the local player's name and stack, with the
        /// stack formatted by room group. With false, the seat's display is handed over to
        /// PlayerUi, as below.
        /// </summary>
        public void setPlayerSeat(Boolean isNeedAnimate)
        {
            NGUITools.SetActive(sitButton, false);
            if (isNeedAnimate)
            {
                nameLabel.text = "[i]" + GameManager.getSingleton().getPlayer().getName() + "[/i]";
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    stackLabel.text = ConverterUtility.centiCreditToCreditString(GameManager.getSingleton().getPlayer().getStack());
                }
                else
                {
                    stackLabel.text = GameManager.getSingleton().getPlayer().getStack().ToString();
                }
            }
            else
            {
                // Hides the seat's own visuals and marks it unoccupied. Because havePlayerOnSeat
                // is already false, setAction("none", 0) only clears the shown badge and records
                // "none".
                NGUITools.SetActive(nameLabel.gameObject, false);
                NGUITools.SetActive(stackLabel.gameObject, false);
                NGUITools.SetActive(background, false);
                NGUITools.SetActive(profilePic, false);
                NGUITools.SetActive(dummyCard1.gameObject, false);
                NGUITools.SetActive(dummyCard2.gameObject, false);
                havePlayerOnSeat = false;
                setAction("none", 0);

                // Any status other than "waiting" is treated as holding cards, so PlayerUi shows
                // its two card slots.
                if (GameManager.getSingleton().getPlayer().getStatus() != "waiting")
                {
                    NGUITools.SetActive(playerUi.showCard1.gameObject, true);
                    NGUITools.SetActive(playerUi.showCard2.gameObject, true);
                }

                // A bet already placed is moved to PlayerUi as a "call" badge with the same
                // amount.
                if (GameManager.getSingleton().getPlayer().getBet() > 0)
                {
                    playerUi.setAction("call", GameManager.getSingleton().getPlayer().getBet());
                }

                // The dealer marker moves from this seat to PlayerUi, and only if the seat
                // currently shows it.
                if (NGUITools.GetActive(dealerIcon)) 
                {
                    NGUITools.SetActive(dealerIcon, false);
                    playerUi.setDealer(true);
                }
            }
        }
        /// <summary>
        /// Unlike setSitAble, this hides the labels and the sit button, so the seat shows no
        /// invitation to sit.
        /// </summary>
        public void setEmptySeat()
        {
            nameLabel.text = "Empty";
            NGUITools.SetActive(nameLabel.gameObject, false);
            NGUITools.SetActive(stackLabel.gameObject, false);
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "tournament_club" || GameManager.getSingleton().getSubscribeRoomGroup() == "tournament_cash")
            {
                NGUITools.SetActive(profilePic.gameObject, false);
            }
            NGUITools.SetActive(sitButton, false);
            clearCompetitorSeat();
        }
        /// <summary>
        /// Fills the seat with another player. The name is wrapped in NGUI italic tags and the
        /// stake is formatted by room group as in setStack. Setting havePlayerOnSeat lets later
        /// setAction calls show badges.
        /// </summary>
        public void setCompetitorSeat(String name, int stake)
        {
            NGUITools.SetActive(sitButton, false);
            nameLabel.text = "[i]" + name + "[/i]";
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
            {
                stackLabel.text = ConverterUtility.centiCreditToCreditString(stake);
            }
            else
            {
                stackLabel.text = stake.ToString();
            }
            havePlayerOnSeat = true;
            NGUITools.SetActive(nameLabel.gameObject, true);
            NGUITools.SetActive(stackLabel.gameObject, true);
            NGUITools.SetActive(profilePic, true);
        }
        public Boolean isHavePlayerOnSeat()
        {
            return havePlayerOnSeat;
        }
        public String getName()
        {
            return nameLabel.text;
        }
        /// <summary>
        /// Picks the localization key by the displayed name: a seat named "You" or "you" gets the
        /// "win" text and any other name gets "wins". showCard appends the result to the winner
        /// line.
        /// </summary>
        public String getWinText()
        {
            if (nameLabel.text == "You" || nameLabel.text == "you")
            {
                return Localization.Get(("win"), true);
            }
            else
            {
                return Localization.Get(("wins"), true);
            }

        }
        /// <summary>
        /// Full visual reset of an opponent seat, including the current action badge. lastAction
        /// itself is not reset here, and setAction overwrites it later.
        /// </summary>
        private void clearCompetitorSeat()
        {
            NGUITools.SetActive(activeIcon, false);
            NGUITools.SetActive(profilePic, false);
            NGUITools.SetActive(background, true);
            havePlayerOnSeat = false;
            NGUITools.SetActive(showCardWidget, false);
            NGUITools.SetActive(dummyCard1.gameObject, false);
            NGUITools.SetActive(dummyCard2.gameObject, false);
            nameLabel.text = "Empty";
            stackLabel.text = "0";
            clearLastAction();
        }
        /// <summary>
        /// Each dealt card reveals one back. The first call shows dummyCard1 and the second shows
        /// dummyCard2, and further calls do nothing until resetSeat sets the count back to 0.
        /// </summary>
        public void onGetCardOnHand()
        {
            if (cardOnHandCount < 2)
            {
                cardOnHandCount++;
                if (cardOnHandCount == 1)
                {
                    NGUITools.SetActive(dummyCard1.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(dummyCard2.gameObject, true);
                }
            }
        }
        /// <summary>
        /// Places the timer thumb on a circle of radius 81 around the seat. The angle is measured
        /// from the top and runs clockwise. For example, a fill of 0 gives (0, 81), a fill of 0.25
        /// gives (81, 0) and a fill of 0.5 gives (0, -81).
        /// </summary>
        private void setPosActiveEffect(float activeEffectFillAmount)
        {
            float angle = activeEffectFillAmount * UnityEngine.Mathf.PI * 2;
            UnityEngine.Vector3 newPos = new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angle) * 81, UnityEngine.Mathf.Cos(angle) * 81);
            activeEffectThumb.transform.localPosition = newPos;
        }

        /// <summary>
        /// Starts this seat's turn display and timer. The room variable "fastPlay" chooses a
        /// 9-second or 16-second turn. Update then fills activeEffect from 0 toward 1.
        /// </summary>
        public void setActiveTurn()
        {
            NGUITools.SetActive(activeIcon, true);
            NGUITools.SetActive(background, false);
            NGUITools.SetActive(profilePic, true);
            activeEffect.fillAmount = 0;
            currentTurnTimer = 0;
            isActiveTurn = true;
            if (GameManager.getSingleton().getActiveRoom().GetVariable("fastPlay").GetBoolValue())
            {
                turnTime = 9;
            }
            else
            {
                turnTime = 16;
            }
        }
        /// <summary>
        /// Stops the timer without touching the ring's fill amount, and shows the normal background
        /// and profile picture again.
        /// </summary>
        public void setUnActiveTurn()
        {
            NGUITools.SetActive(activeIcon, false);
            NGUITools.SetActive(background, true);
            NGUITools.SetActive(profilePic, true);
            currentTurnTimer = 0;
            isActiveTurn = false;
        }

        /// <summary>
        /// Hides only the badge named by lastAction and sets its value label to the zero
        /// formatting. "raise", "bet" and "allIn" share the raise badge. An empty or "none" action
        /// changes nothing.
        /// </summary>
        private void clearLastAction()
        {
            if (lastAction != String.Empty)
            {
                switch (lastAction)
                {
                    case "none":
                        break;
                    case "call":
                        NGUITools.SetActive(actionCall, false);
                        callValueLabel.text = ConverterUtility.centiCreditToCreditShortString(0f);
                        break;
                    case "check":
                        NGUITools.SetActive(actionCheck, false);
                        checkValueLabel.text = ConverterUtility.centiCreditToCreditShortString(0f);
                        break;
                    case "fold":
                        NGUITools.SetActive(actionFold, false);
                        break;
                    case "raise":
                        NGUITools.SetActive(actionRaise, false);
                        raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(0f);
                        break;
                    case "bet":
                        NGUITools.SetActive(actionRaise, false);
                        raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(0f);
                        break;
                    case "allIn":
                        NGUITools.SetActive(actionRaise, false);
                        raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(0f);
                        break;
                }
            }
        }
        /// <summary>
        /// Returns the call, check and raise badges to their local origin, which moveBetToPot's
        /// tweens move away from. The fold badge is never moved, so it is not reset.
        /// </summary>
        public void resetActionPos()
        {
            UnityEngine.Vector3 localPosZero = new UnityEngine.Vector3(0, 0);
            actionCall.transform.localPosition = localPosZero;
            actionCheck.transform.localPosition = localPosZero;
            actionRaise.transform.localPosition = localPosZero;
        }
        /// <summary>
        /// Always clears the previous badge first, then shows the new one only if a player sits
        /// here. lastAction is recorded even when nothing is shown, so the next clear looks at the
        /// right badge.
        /// </summary>
        public void setAction(String action, int actionValue)
        {
            clearLastAction();
            if (havePlayerOnSeat)
            {
                switch (action)
                {
                    case "none":
                        break;
                    case "call":
                        NGUITools.SetActive(actionCall, true);
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            callValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                        }
                        else
                        {
                            callValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                        }
                        break;
                    case "check":
                        // A check with a positive value shows that amount in white. A zero check
                        // shows the literal text "check" in an orange tint. moveBetToPot relies on
                        // that literal text to skip zero checks.
                        if (actionValue > 0)
                        {
                            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                            {
                                checkValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                            }
                            else
                            {
                                checkValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                            }
                            checkValueLabel.color = new UnityEngine.Color(1, 1, 1);
                        }
                        else
                        {
                            checkValueLabel.text = "check";
                            checkValueLabel.color = new UnityEngine.Color(1, 0.7f, 0);
                        }
                        NGUITools.SetActive(actionCheck, true);

                        break;
                    case "fold":
                        // Folding hides the card backs and dims the background and profile picture
                        // to half brightness. resetSeat restores full white.
                        NGUITools.SetActive(actionFold, true);
                        NGUITools.SetActive(dummyCard1.gameObject, false);
                        NGUITools.SetActive(dummyCard2.gameObject, false);
                        background.GetComponent<UISprite>().color = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
                        profilePic.GetComponent<UISprite>().color = new UnityEngine.Color(0.5f, 0.5f, 0.5f);
                        break;
                    case "raise":
                        NGUITools.SetActive(actionRaise, true);
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                        }
                        else
                        {
                            raiseValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                        }
                        break;
                    // "bet" and "allIn" reuse the raise badge and its label, with the same
                    // formatting by room group.
                    case "bet":
                        NGUITools.SetActive(actionRaise, true);
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                        }
                        else
                        {
                            raiseValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                        }
                        break;
                    case "allIn":
                        NGUITools.SetActive(actionRaise, true);
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            raiseValueLabel.text = ConverterUtility.centiCreditToCreditShortString(actionValue);
                        }
                        else
                        {
                            raiseValueLabel.text = ConverterUtility.getChipShortString(actionValue);
                        }
                        break;
                }
            }
            lastAction = action;
        }
        /// <summary>
        /// Shows two revealed hole cards, so the array needs at least two entries. Sprite names are
        /// built as suit string plus rank string. Dim overlays are removed for cards found in
        /// tempWinnerCards, which covers showCard running before the faces are known.
        /// </summary>
        public void onKnowCard(Card[] cards)
        {
            card1.spriteName = Card.getSuitString(cards[0].getSuit()) + Card.getRankString(cards[0].getRank());
            card2.spriteName = Card.getSuitString(cards[1].getSuit()) + Card.getRankString(cards[1].getRank());
            foreach (Card cardData in tempWinnerCards)
            {
                String card = Card.getSuitString(cardData.getSuit()) + Card.getRankString(cardData.getRank());
                if (card1.spriteName == card)
                {
                    NGUITools.SetActive(disableResultCard1, false);
                }
                if (card2.spriteName == card)
                {
                    NGUITools.SetActive(disableResultCard2, false);
                }
            }
        }

        /// <summary>
        /// Hides the whole result display, including the dim overlays.
        /// </summary>
        public void hideResultCard()
        {
            NGUITools.SetActive(showCardWidget, false);
            NGUITools.SetActive(profilePicResult, false);

            NGUITools.SetActive(card1.gameObject, false);
            NGUITools.SetActive(card2.gameObject, false);
            NGUITools.SetActive(disableResultCard1, false);
            NGUITools.SetActive(disableResultCard2, false);
        }

        /// <summary>
        /// Stores the winner list by reference for onKnowCard and replays the fade-in from the
        /// start. A non-empty list shows the hole cards, dims both, then un-dims those whose sprite
        /// names match a winning card. An empty list shows the result profile picture instead of
        /// cards.
        /// </summary>
        public void showCard(List<Card> winnerCards, int reward)
        {
            tempWinnerCards = winnerCards;
            if (tempWinnerCards.Count > 0)
            {
                NGUITools.SetActive(showCardWidget, true);
                NGUITools.SetActive(profilePicResult, false);

                NGUITools.SetActive(card1.gameObject, true);
                NGUITools.SetActive(card2.gameObject, true);
                NGUITools.SetActive(disableResultCard1, true);
                NGUITools.SetActive(disableResultCard2, true);
                showCardWidget.GetComponent<TweenAlpha>().ResetToBeginning();
                showCardWidget.GetComponent<TweenAlpha>().PlayForward();
                // In "club" rooms the amount is formatted as credits with any "$" removed. Other
                // rooms use the raw number. The text is name, localized win word, then amount,
                // inside italic tags.
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    potWinnerLabel.text = "[i] " + getName() + " " + getWinText() + ConverterUtility.centiCreditToCreditString(reward).Replace("$", string.Empty) + "[/i]";
                }
                else
                {
                    potWinnerLabel.text = "[i] " + getName() + " " + getWinText() + reward.ToString() + "[/i]";
                }

                // This match uses the current sprite names. If the faces are still "backFace",
                // nothing matches here, and onKnowCard does the matching later.
                foreach (Card cardData in winnerCards)
                {
                    String card = Card.getSuitString(cardData.getSuit()) + Card.getRankString(cardData.getRank());
                    if (card1.spriteName == card)
                    {
                        NGUITools.SetActive(disableResultCard1, false);
                    }
                    if (card2.spriteName == card)
                    {
                        NGUITools.SetActive(disableResultCard2, false);
                    }
                }
            }
            else
            {
                // No winning cards were given, so the result shows the profile picture with the
                // win line and no cards.
                NGUITools.SetActive(showCardWidget, true);
                NGUITools.SetActive(profilePicResult, true);
                NGUITools.SetActive(card1.gameObject, false);
                NGUITools.SetActive(card2.gameObject, false);
                NGUITools.SetActive(disableResultCard1, false);
                NGUITools.SetActive(disableResultCard2, false);
                showCardWidget.GetComponent<TweenAlpha>().ResetToBeginning();
                showCardWidget.GetComponent<TweenAlpha>().PlayForward();
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    potWinnerLabel.text = "[i]" + getName() + " " + getWinText() + ConverterUtility.centiCreditToCreditString(reward).Replace("$", string.Empty) + "[/i]";
                }
                else
                {
                    potWinnerLabel.text = "[i]" + getName() + " " + getWinText() + reward.ToString() + "[/i]";
                }
            }
        }
        /// <summary>
        /// Prepares the seat for a new hand: card faces go back to "backFace" with overlays on, the
        /// fold dimming and fold badge are removed, and the dealt-card count returns to 0 so that
        /// onGetCardOnHand can show backs again.
        /// </summary>
        public void resetSeat()
        {
            NGUITools.SetActive(showCardWidget, false);
            card1.spriteName = "backFace";
            card2.spriteName = "backFace";
            NGUITools.SetActive(disableResultCard1, true);
            NGUITools.SetActive(disableResultCard2, true);

            NGUITools.SetActive(dummyCard1.gameObject, false);
            NGUITools.SetActive(dummyCard2.gameObject, false);
            background.GetComponent<UISprite>().color = new UnityEngine.Color(1, 1, 1);
            profilePic.GetComponent<UISprite>().color = new UnityEngine.Color(1, 1, 1);
            if (!isHavePlayerOnSeat())
            {
                NGUITools.SetActive(profilePic, false);
            }
            NGUITools.SetActive(actionFold, false);
            cardOnHandCount = 0;
        }
        /// <summary>
        /// Moves the container of all badges. moveBetToPot subtracts this offset when it aims at
        /// the pot.
        /// </summary>
        public void setActionPos(UnityEngine.Vector3 position)
        {
            actionWidget.transform.localPosition = position;
        }

        /// <summary>
        /// Slides the visible bet badge toward the pot. Call is checked first, then raise, then a
        /// check that carries an amount. A zero check or no visible badge starts no animation.
        /// </summary>
        public void moveBetToPot(UnityEngine.Vector3 mainPotPosition)
        {
            // This local variable hides the field of the same name. Below, this.actionWidget means
            // the badge container, and the plain name means the chosen badge.
            UnityEngine.GameObject actionWidget = null;
            if (NGUITools.GetActive(actionCall))
            {
                actionWidget = actionCall;
            }
            else if (NGUITools.GetActive(actionRaise))
            {
                actionWidget = actionRaise;
            }
            else if (NGUITools.GetActive(actionCheck))
            {
                if (checkValueLabel.text != "check")
                {
                    actionWidget = actionCheck;
                }
            }
            if (actionWidget != null)
            {
                // Converts the pot position into the badge's local space by subtracting the
                // container and seat offsets. For example, a pot at (0, 100), a container at (30,
                // -20) and a seat at (-200, 50) give a target of (170, 70).
                float posX = mainPotPosition.x - (this.actionWidget.transform.localPosition.x) - this.gameObject.transform.localPosition.x;
                float posY = mainPotPosition.y - (this.actionWidget.transform.localPosition.y) - this.gameObject.transform.localPosition.y;

                TweenPosition tp = actionWidget.GetComponent<TweenPosition>();
                tp.from = actionWidget.transform.localPosition;
                tp.to = new UnityEngine.Vector3(posX, posY);
                // The tween component is on the badge itself, so activating its GameObject makes
                // sure the badge is visible while it moves.
                NGUITools.SetActive(tp.gameObject, true);
                tp.ResetToBeginning();
                tp.PlayForward();
            }
        }

        public void setDealer(Boolean enable) 
        {
            NGUITools.SetActive(dealerIcon, enable);
        }

        /// <summary>
        /// Rotation state: the position the seat is at now, the one it is heading to, the step
        /// direction and the duration of each step tween.
        /// </summary>
        private int currentSeatPos = 0;
        private int targetSeatPos = 0;
        private Boolean isDirectionUp = false;
        private float stepDuration = 0;

        /// <summary>
        /// Starts a rotation from the number shown on the label. Each call of
        /// startAnimMoveSeatToPos advances only one position, so the rotation reaches its target
        /// after repeated calls.
        /// </summary>
        public void moveSeat(int targetPos, Boolean isDirectionUp, float stepDuration) 
        {
            currentSeatPos = getSeatId();
            this.targetSeatPos = targetPos;
            this.isDirectionUp = isDirectionUp;
            this.stepDuration = stepDuration;
            startAnimMoveSeatToPos();
        }

        /// <summary>
        /// Positions run from 1 to MaxUsers and wrap around. Going up past MaxUsers gives 1, and
        /// going down from 1 gives MaxUsers: in a 9-seat room, seat 9 going up becomes 1. Each step
        /// tweens from the current spot to TableUi's coordinates for the next position.
        /// </summary>
        public void startAnimMoveSeatToPos() 
        {
            Int32 MaxUser = GameManager.getSingleton().getActiveRoom().MaxUsers;
            // Once the current position equals the target, the call runs the end branch instead of
            // another step.
            if (currentSeatPos != targetSeatPos) //rotate next Pos
            {
                if (isDirectionUp == true)
                {
                    currentSeatPos += 1;
                    if (currentSeatPos > MaxUser)
                    {
                        currentSeatPos = 1;
                    }
                }
                else
                {
                    currentSeatPos -= 1;
                    if (currentSeatPos == 0) 
                    {
                        currentSeatPos = MaxUser;
                    }
                }
                TweenPosition tp = this.gameObject.GetComponent<TweenPosition>();
                tp.from = gameObject.transform.localPosition;
                int[] pos = TableUi.getSeatPosition(currentSeatPos);
                tp.duration = stepDuration;
                tp.to = new UnityEngine.Vector3(pos[0], pos[1]);
                tp.ResetToBeginning();
                tp.PlayForward();
            }
            else //end animation
            {
                // Arriving at seat 3 in a five-seat room, or at seat 5 in any other room size,
                // hands the seat's display to PlayerUi and tells it the player has sat.
                if (MaxUser == 5)
                {
                    if (targetSeatPos == 3)
                    {
                        setPlayerSeat(false);
                        playerUi.onSit();
                    }                        
                }
                else
                {
                    if (targetSeatPos == 5)
                    {
                        setPlayerSeat(false);
                        playerUi.onSit();
                    }                        
                }
                // The target is cleared once the rotation ends.
                targetSeatPos = 0;

                // Uses the label's seat number. If this is the local player's seat and the flag
                // was set, the active turn moves to PlayerUi, this seat's own turn visuals are
                // hidden and the flag is cleared so it applies only once.
                if ((GameManager.getSingleton().getPlayer().getSeatId() == getSeatId()) &&
                    isNeedSetActiveSeatAfterCloseScreen) 
                {
                    playerUi.setActiveTurn();
                    setUnActiveTurn();
                    NGUITools.SetActive(profilePic, false);
                    NGUITools.SetActive(background, false);
                    setActiveSeatAfterCloseScreen(false);
                }
            }
        }

        public void setActiveSeatAfterCloseScreen(Boolean enable) 
        {
            isNeedSetActiveSeatAfterCloseScreen = enable;
        }

        /// <summary>
        /// Shows a "+amount" label for a returned bet, but only for positive values. Both its move
        /// and fade tweens are reset before playing, so a repeated call restarts the animation from
        /// the beginning.
        /// </summary>
        public void playBackBetAnim(int backBetValue)
        {
            if (backBetValue > 0)
            {
                NGUITools.SetActive(backBetObj, true);
                if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                {
                    backBetObj.GetComponent<UILabel>().text = "+" + ConverterUtility.centiCreditToCreditShortString(backBetValue);
                }
                else
                {
                    backBetObj.GetComponent<UILabel>().text = "+" + ConverterUtility.getChipShortString(backBetValue);
                }
                var move = backBetObj.gameObject.GetComponent<TweenPosition>();
                var alpha = backBetObj.gameObject.GetComponent<TweenAlpha>();
                move.ResetToBeginning();
                alpha.ResetToBeginning();
                move.PlayForward();
                alpha.PlayForward();
            }
        }
    }
}
