/*
 * Shared static tuning values for the client: timings for pot results, moving bets and rake, and
 * dealing cards, a phase-two feature switch, and the lucky-spin cooldown and reward list.
 */
using System.Collections;

namespace com.dalneVex.valvaNix.client
{
    public class GameConstant
    {
        #region ConstantData

        public static float ONE_POT_SHOW_RESULT_TIME = 2f;
        public static float MULTI_POT_SHOW_RESULT_TIME = 1f;

        public static float MOVE_BET_TO_POT_TIME = 0.5f;
        public static float MOVE_RAKE_FROM_POT_TIME = 1f;

        public static float DEAL_CARD_TIME = 0.5f;

        public static bool SHOW_PHASE_2_FUNCTION = false;

        public static int LUCKY_SPIN_TIME = 1*60*60*4; // 4 hrs
        public static ArrayList LUCK_SPIN_REWARDS = new ArrayList { 1, 10, 5, 30, 3, 2, 100};

        #endregion
    }
}
