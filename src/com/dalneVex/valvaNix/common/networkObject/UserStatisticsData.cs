/*
 * Holds one player's poker statistics as an object the Sfs2X serializer can carry. Values arrive
 * either through the full constructor, which stores every argument exactly as given, or through
 * the setters. The fold and raise setters take raw counts and turn them into percents of
 * handPlayed, so handPlayed must be set before any of them is called. The best hand is kept as a
 * single string and is parsed into a list of Card only when getBestHand is called. ToString hands
 * off to the Java-style toString, which builds a text line for logging.
 */
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol.Serialization;
using System.Collections.Generic;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.common.networkObject
{
    /// <summary>
    /// Implementing SerializableSFSType marks the class for Sfs2X serialization, and the
    /// parameterless constructor lets a deserializer create an empty instance before it fills the
    /// fields.
    /// </summary>
    public class UserStatisticsData : SerializableSFSType
    {

        private Int32 userId;
        private Int32 handPlayed;
        private Int32 handWon;
        /// <summary>
        /// Each value is a percent of handPlayed, between 0 and 100 while the counts given to the
        /// setters do not exceed handPlayed. The constructor stores these values without any
        /// conversion.
        /// </summary>
        private float preFlopFoldPercent, flopFoldPercent, turnFoldPercent, riverFoldPercent, raisePercent;
        /// <summary>
        /// Kept as text and passed through unchanged; no arithmetic is done on it here.
        /// </summary>
        private string avgWonPerHand;
        private Int64 biggestPotWon;
        private String highestStakeTable, favouriteStakeTable;
        private Int32 tourWon, tourInTheMoney;
        private string bestHand; //combination of 5 cards

        public UserStatisticsData() { }

        /// <summary>
        /// Unlike the setters, this constructor expects the five percent arguments to be already
        /// computed, so pass percents here and not counts.
        /// </summary>
        public UserStatisticsData(Int32 userId, Int32 handPlayed, Int32 handWon, float preFlopFoldPercent, float flopFoldPercent, float turnFoldPercent, float riverFoldPercent,
            float raisePercent, string avgWonPerHand, Int64 biggestPotWon, string highestStakeTable, string favouriteStakeTable,
            Int32 tourWon, Int32 tourInTheMoney, string bestHand)
        {
            this.userId = userId;
            this.handPlayed = handPlayed;
            this.handWon = handWon;
            this.preFlopFoldPercent = preFlopFoldPercent;
            this.flopFoldPercent = flopFoldPercent;
            this.turnFoldPercent = turnFoldPercent;
            this.riverFoldPercent = riverFoldPercent;
            this.raisePercent = raisePercent;
            this.avgWonPerHand = avgWonPerHand;
            this.biggestPotWon = biggestPotWon;
            this.highestStakeTable = highestStakeTable;
            this.favouriteStakeTable = favouriteStakeTable;
            this.tourWon = tourWon;
            this.tourInTheMoney = tourInTheMoney;
            this.bestHand = bestHand;
        }

        public Int32 getUserId()
        {
            return userId;
        }

        public void setUserId(Int32 userId)
        {
            this.userId = userId;
        }

        public Int32 getHandPlayed()
        {
            return handPlayed;
        }

        public void setHandPlayed(Int32 handPlayed)
        {
            this.handPlayed = handPlayed;
        }

        public Int32 getHandWon()
        {
            return handWon;
        }

        public void setHandWon(Int32 handWon)
        {
            this.handWon = handWon;
        }

        public float getPreFlopFoldCountPercent()
        {
            return preFlopFoldPercent;
        }

        /// <summary>
        /// Takes a count, not a percent, and stores it as a percent of handPlayed, 0 while no hand
        /// is played. For example, handPlayed 40 and count 13 give 32.5. Set handPlayed first,
        /// because the result depends on its current value.
        /// </summary>
        public void setPreFlopFoldPercent(Int32 preFlopFoldCount)
        {
            this.preFlopFoldPercent = handPlayed == 0 ? 0 : preFlopFoldCount * 100f / handPlayed;
        }

        public float getFlopFoldPercent()
        {
            return this.flopFoldPercent;
        }

        /// <summary>
        /// Same percent of handPlayed as setPreFlopFoldPercent: count * 100 / handPlayed.
        /// </summary>
        public void setFlopFoldPercent(Int32 flopFoldCount)
        {
            this.flopFoldPercent = handPlayed == 0 ? 0 : flopFoldCount * 100f / handPlayed;
        }

        public float getTurnFoldPercent()
        {
            return this.turnFoldPercent;
        }

        /// <summary>
        /// Same percent of handPlayed as setPreFlopFoldPercent; it depends on handPlayed being set
        /// first.
        /// </summary>
        public void setTurnFoldPercent(Int32 turnFoldCount)
        {
            this.turnFoldPercent = handPlayed == 0 ? 0 : turnFoldCount * 100f / handPlayed;
        }

        public float getRiverFoldPercent()
        {
            return this.riverFoldPercent;
        }

        /// <summary>
        /// Same percent of handPlayed as setPreFlopFoldPercent; it depends on handPlayed being set
        /// first.
        /// </summary>
        public void setRiverFoldPercent(Int32 riverFoldCount)
        {
            this.riverFoldPercent = handPlayed == 0 ? 0 : riverFoldCount * 100f / handPlayed;
        }
    
        public float getRaisePercent()
        {
            return this.raisePercent;
        }

        /// <summary>
        /// Same percent of handPlayed as setPreFlopFoldPercent, applied to the raise count.
        /// </summary>
        public void setRaisePercent(Int32 raiseCount)
        {
            this.raisePercent = handPlayed == 0 ? 0 : raiseCount * 100f / handPlayed;
        }

        public string getAvgWonPerHand()
        {
            return this.avgWonPerHand;
        }

        public void setAvgWonPerHand(string wonPerHandAmount)
        {
            this.avgWonPerHand = wonPerHandAmount;
        }

        public Int64 getBiggestPotWon()
        {
            return this.biggestPotWon;
        }

        public void setBiggestPotWon(Int64 biggestPot)
        {
            this.biggestPotWon = biggestPot;
        }

        public string getHighestStakeTable()
        {
            return this.highestStakeTable;
        }

        public void setHighestStakeTable(string highestStakeTable)
        {
            this.highestStakeTable = highestStakeTable;
        }

        public string getFavouriteStakeTable()
        {
            return this.favouriteStakeTable;
        }

        /// <summary>
        /// Takes no argument and always stores the fixed value "1000/2000", replacing whatever the
        /// constructor set.
        /// </summary>
        public void setFavouriteStakeTable()
        {
            this.favouriteStakeTable = "1000/2000";
        }

        public Int32 getTourWon()
        {
            return this.tourWon;
        }

        public void setTourWon(Int32 tourWonCount)
        {
            this.tourWon = tourWonCount;
        }

        public Int32 getTourInTheMoney()
        {
            return this.tourInTheMoney;
        }

        public void setTourInTheMoney(Int32 tourInTheMoneyCount)
        {
            this.tourInTheMoney = tourInTheMoneyCount;
        }

        /// <summary>
        /// Expects bestHand as comma-separated entries such as "[1:2],[3:4]", where each entry
        /// holds two byte numbers joined by a colon. Each entry becomes one Card built from those
        /// two numbers in order, so that example yields Card(1,2) and then Card(3,4). A new list is
        /// built on every call.
        /// </summary>
        public List<Card> getBestHand()
        {
            List<Card> bestHandList = new List<Card>();
            string[] cards;
            UnityEngine.Debug.Log("166 : " + bestHand);
            // When bestHand is null, Split throws inside this try, and the method then returns
            // null instead of a list, so callers must handle a null result.
            try
            {
                cards = this.bestHand.Split(',');
            }
            catch
            {
                UnityEngine.Debug.Log("cant decode best hand array");
                return null;
            }
            for (int i = 0; i < cards.Length; i++)
            {
                // Brackets are removed from every entry, not only from the first and last, so
                // "[1:2]" and "1:2" parse the same way.
                cards[i] = cards[i].Replace("[", string.Empty);
                cards[i] = cards[i].Replace("]", string.Empty);

                string[] cardsPlace = cards[i].Split(':');

                // Convert.ToByte throws for a part that is not numeric or is above 255, and an
                // entry with no colon throws IndexOutOfRangeException. Neither error is caught, so
                // both reach the caller.
                Card cardToAdd = new Card(Convert.ToByte(cardsPlace[0]), Convert.ToByte(cardsPlace[1]));
                bestHandList.Add(cardToAdd);
            }
            return bestHandList;
        }

        public void setBestHand(string bestHand)
        {
            this.bestHand = bestHand;
        }
       
        /// <summary>
        /// Builds a one-line summary for logging; bestHand appears in its raw string form, not as
        /// parsed cards.
        /// </summary>
        public string toString()
        {
            return "UserData [userId=" + userId + 
                   ", handPlayed=" + handPlayed +
                   ", handWon=" + handWon +
                   ", preFlopFoldCount=, raiseCount=" + raisePercent +
                   ", avgWonPerHand=" + avgWonPerHand +
                   ", biggestPotWon=" + biggestPotWon +
                   ", highestStakeTable=" + highestStakeTable +
                   ", favouriteStakeTable=" + favouriteStakeTable +
                   ", tourWon=" + tourWon +
                   ", tourInTheMoney=" + tourInTheMoney +
                   ", bestHand=" + bestHand +
                   "]";
        }

        /// <summary>
        /// Routes .NET ToString to toString, so string concatenation and Debug.Log print the same
        /// text.
        /// </summary>
        public override string ToString()
        {
            return toString();
        }
    }
}
