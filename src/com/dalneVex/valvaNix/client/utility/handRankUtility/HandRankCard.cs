/*
 * Pairs a hand rank type with the cards that make it up, as a plain holder with getters and
 * setters.
 */
using System.Collections.Generic;
using com.dalneVex.valvaNix.common.networkObject;

// @Date: 11/10/2013
// @Des:  Class to keep hand rank type with it's card collection.
namespace com.dalneVex.valvaNix.client.utility.handRankUtility 
{
    public class HandRankCard 
    {
        // Member
        private HandRankType handRankType;
        /// <summary>
        /// Stored as given, so getCards returns the same list and changes through it reach this
        /// object; it is null after the parameterless constructor.
        /// </summary>
        private List<Card> cards;

        // Constructor
        public HandRankCard() {}
        public HandRankCard(HandRankType handRankType, List<Card> cards) 
            { this.handRankType = handRankType; this.cards = cards; }

        // Getter/Setter
        public HandRankType getHandRankType() { return this.handRankType; }
        public void setHandRankType(HandRankType handRankType) { this.handRankType = handRankType; }

        public List<Card> getCards() { return this.cards; }
        public void setCards(List<Card> cards) { this.cards = cards; }

      }
}
