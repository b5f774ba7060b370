/*
 * Fetches the local user's game statistics from the server and prints each figure to the console.
 * Start calls initialize, which takes the profile handler and listener from the network manager
 * singleton, registers onGetUserStatisticsDataRs as the statistics reply callback, and stores the
 * local user's id in profileNum. RequestStatisticData sends a request for profileNum, so it has to
 * run after Start, because profileHdl is only assigned there. The server's answer arrives
 * asynchronously through the callback, which logs the counts, percentages, stake figures and the
 * cards of the best hand.
 */
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.profileSystem;
using com.dalneVex.valvaNix.common.networkObject;
using UnityEngine;
using Sfs2X.Util;
using Sfs2X.Requests;
using System.Collections.Generic;

namespace com.dalneVex.valvaNix.client.GetStatistic
{
    public class GetStatisticController : MonoBehaviour
    {

        /// <summary>
        /// Public, but initialize replaces any Inspector value with the local user's id on Start;
        /// setting it afterwards changes which user RequestStatisticData asks about.
        /// </summary>
        public int profileNum;
        private UserProfileManager userProfileMgr;

        // Message Handler
        private ProfileSystemHandler profileHdl;
        private ProfileSystemListener profileLtn;

        // System
        private NetworkManager nwMgr;
        private CommonSystemHandler commonHdl;

        private void Start()
        {
            initialize();
        }

        private void initialize()
        {
            nwMgr = NetworkManager.getSingleton();
            commonHdl = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
            profileHdl = (ProfileSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.PROFILE_SYSTEM_HANDLER);
            profileLtn = (ProfileSystemListener)nwMgr.getSystemListener(SystemListenerType.PROFILE_SYSTEM_LISTENER);

            // The callback is registered before this component can send any request, so a reply to
            // its own request has a handler waiting.
            profileLtn.setOnGetUserStatisticsDataRs(onGetUserStatisticsDataRs);
            
            
            userProfileMgr = UserProfileManager.getSingleton();
            UserData userData = userProfileMgr.getLocalUserData();
            profileNum = userData.getUserId();
        }

        //LINKED
        private void onGetUserStatisticsDataRs(bool result, string description, UserStatisticsData userStatisticsData)
        {
            print("result : " + result);
            print("userId : " + userStatisticsData.getUserId());
            print("handPlayed : " + userStatisticsData.getHandPlayed());
            print("handWon : " + userStatisticsData.getHandWon());
            print("preFlopFoldPercent : " + userStatisticsData.getPreFlopFoldCountPercent());
            print("flopFoldPercent : " + userStatisticsData.getFlopFoldPercent());
            print("turnFoldPercent : " + userStatisticsData.getTurnFoldPercent());
            print("riverFoldPercent : " + userStatisticsData.getRiverFoldPercent());
            print("raisePercent : " + userStatisticsData.getRaisePercent());

            print("avgWonPerHand : " + userStatisticsData.getAvgWonPerHand());
            print("biggestPotWon : " + userStatisticsData.getBiggestPotWon());
            print("highestStakeTable : " + userStatisticsData.getHighestStakeTable());
            print("favouriteStakeTable : " + userStatisticsData.getFavouriteStakeTable());

            print("tourWon : " + userStatisticsData.getTourWon());
            print("tourInTheMoney : " + userStatisticsData.getTourInTheMoney());
            

            // The best hand can be absent, so a null list is skipped and nothing is printed for
            // it; each card's numeric rank and suit are turned into text by Card's static helpers.
            List<Card> bestHand = userStatisticsData.getBestHand();
            if (bestHand != null)
            {
                for(int i = 0; i < bestHand.Count; i++)
                    print("bestHand No." + i + " / RANK IS : " + Card.getRankString(bestHand[i].getRank()) + " / SUIT IS   " + Card.getSuitString(bestHand[i].getSuit()));
            }
            
        }

        public void RequestStatisticData() {
            // The id comes from the stored profileNum rather than an argument; a false return only
            // prints a message and nothing is retried.
            bool result = profileHdl.sendGetUserStatisticsData(profileNum);
            if (!result)
            {
                print("CANNOT CONNECT TO SERVER");
            }
        }

        private void Update()
        {

        }
    }
}
