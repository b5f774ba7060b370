/*
 * Poker hand categories numbered by strength, from NONE at 0 and high card at 1 up to royal flush
 * at 10.
 */
namespace com.dalneVex.valvaNix.client.utility.handRankUtility {
    public enum HandRankType {       
        HAND_RANK_NONE = 0, 
        HAND_RANK_HIGH_CARD = 1,
        HAND_RANK_ONE_PAIR = 2,
        HAND_RANK_TWO_PAIRS = 3,
        HAND_RANK_THREE_OF_A_KIND = 4,
        HAND_RANK_STRAIGHT = 5,
        HAND_RANK_FLUSH = 6,
        HAND_RANK_FULL_HOUSE = 7,
        HAND_RANK_FOUR_OF_A_KIND = 8,
        HAND_RANK_STRAIGHT_FLUSH = 9,
        HAND_RANK_ROYAL_FLUSH = 10, 
    };
}
