/*
 * Card ranks from two to ace, numbered 0 to 12, so a higher value means a higher rank and ace is
 * highest.
 */
namespace com.dalneVex.valvaNix.client.utility.handRankUtility {
    public enum CardRankType {
        CARD_RANK_TWO = 0,
        CARD_RANK_THREE = 1,
        CARD_RANK_FOUR = 2,
        CARD_RANK_FIVE = 3,
        CARD_RANK_SIX = 4,
        CARD_RANK_SEVEN = 5,
        CARD_RANK_EIGHT = 6,
        CARD_RANK_NINE = 7,
        CARD_RANK_TEN = 8,
        CARD_RANK_JACK = 9,
        CARD_RANK_QUEEN = 10,
        CARD_RANK_KING = 11,
        CARD_RANK_ACE = 12,
    };
}
