/*
 * Carries one winner of a hand as an Sfs2X-serializable object: the seat, the hand rank as text,
 * the reward and the winning cards. The fields are filled by the constructor or the setters and
 * read back through the getters. toString formats them for logs and uses LogUtility to render the
 * card list.
 */
using System;
using System.Collections;
using com.dalneVex.valvaNix.client.utility.logger;
using Sfs2X.Protocol.Serialization;

namespace com.dalneVex.valvaNix.common.networkObject
{
    public class Winner : SerializableSFSType
    {
        private Int32 seatId;
        private string handRank;
        private Int32 reward;
        /// <summary>
        /// An untyped ArrayList. getWinCards returns this same list object, so changes a caller
        /// makes to it show up in this Winner.
        /// </summary>
        private ArrayList winCards;

        public Winner()
        {
        }

        public Winner(Int32 seatId, string handRank, Int32 reward, ArrayList winCards)
        {
            this.seatId = seatId;
            this.handRank = handRank;
            this.reward = reward;
            this.winCards = winCards;
        }

        public Int32 getSeatId()
        {
            return seatId;
        }

        public void setSeatId(Int32 seatId)
        {
            this.seatId = seatId;
        }

        public string getHandRank()
        {
            return handRank;
        }

        public void setHandRank(string handRank)
        {
            this.handRank = handRank;
        }

        public Int32 getReward()
        {
            return reward;
        }

        public void setReward(Int32 reward)
        {
            this.reward = reward;
        }

        public ArrayList getWinCards()
        {
            return winCards;
        }

        public void setWinCards(ArrayList winCards)
        {
            this.winCards = winCards;
        }
        public string toString()
        {
            return "Winner [seatId=" + seatId + ", handRank=" + handRank + ", reward=" + reward + ", winCards=" + LogUtility.arrayListToString(winCards) + "]";
        }

        /// <summary>
        /// Routes .NET ToString to toString, so logs and string concatenation show the same text.
        /// </summary>
        public override string ToString()
        {
            return toString();
        }
    }
}
