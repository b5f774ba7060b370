/*
 * Checks the hand-rank helpers on cards given as short strings: classing five-card hands, choosing
 * the best five of seven, comparing two hands of the same rank, estimating hand strength, and
 * ranking two-card starting hands. cards parses each token as rank text followed by a one-letter
 * suit, and best feeds that list to getBestHand.
 */
using System.Collections.Generic;
using System.Linq;
using com.dalneVex.valvaNix.client.utility.handRankUtility;
using com.dalneVex.valvaNix.common.networkObject;
using Xunit;

public class HandRankTests
{
	static List<Card> cards(string s)
	{
		// The suit is the last character and the rank is everything before it, so "10S" gives rank
		// "10" and suit "S".
		return s.Split(' ').Select(c => new Card(c.Substring(0, c.Length - 1), c.Substring(c.Length - 1))).ToList();
	}

	static HandRankCard best(string s) { return HandRank.getBestHand(cards(s)); }

	[Theory]
	[InlineData("AS KS QS JS 10S", HandRankType.HAND_RANK_ROYAL_FLUSH)]
	[InlineData("AS 5S 4S 3S 2S", HandRankType.HAND_RANK_STRAIGHT_FLUSH)]
	[InlineData("9H 9S 9D 9C 2S", HandRankType.HAND_RANK_FOUR_OF_A_KIND)]
	[InlineData("9H 9S 9D 2C 2S", HandRankType.HAND_RANK_FULL_HOUSE)]
	[InlineData("AH 9H 7H 4H 2H", HandRankType.HAND_RANK_FLUSH)]
	[InlineData("AH 5S 4D 3C 2S", HandRankType.HAND_RANK_STRAIGHT)]
	[InlineData("9H 9S 9D 5C 2S", HandRankType.HAND_RANK_THREE_OF_A_KIND)]
	[InlineData("9H 9S 5D 5C 2S", HandRankType.HAND_RANK_TWO_PAIRS)]
	[InlineData("9H 9S 7D 5C 2S", HandRankType.HAND_RANK_ONE_PAIR)]
	[InlineData("KH 9S 7D 5C 2S", HandRankType.HAND_RANK_HIGH_CARD)]
	public void fiveCardsAreClassed(string hand, HandRankType type)
	{
		Assert.Equal(type, best(hand).getHandRankType());
	}

	[Fact]
	public void sevenCardsKeepTheBestFiveAndAWheelRunsFromTheFive()
	{
		// From seven cards the wheel straight flush is kept and the king pair is dropped; the ace
		// is listed last because it counts low.
		HandRankCard h = best("AS 5S 4S 3S 2S KD KC");
		Assert.Equal(HandRankType.HAND_RANK_STRAIGHT_FLUSH, h.getHandRankType());
		Assert.Equal("5S 4S 3S 2S AS", string.Join(" ", h.getCards().Select(c => c.toShortString())));
		// The best hand is the nine pair with the ace kept as top kicker.
		Assert.Contains("AD", best("AD 9H 9S 7C 5C 3D 2S").getCards().Select(c => c.toShortString()));
	}

	[Theory]
	[InlineData(HandRankType.HAND_RANK_STRAIGHT, "6H 5S 4D 3C 2S", "AH 5S 4D 3C 2S", 1)]
	[InlineData(HandRankType.HAND_RANK_FULL_HOUSE, "9H 9S 9D 2C 2S", "8H 8S 8D AC AS", 1)]
	[InlineData(HandRankType.HAND_RANK_FULL_HOUSE, "9H 9S 9D 2C 2S", "9H 9S 9D 3C 3S", -1)]
	[InlineData(HandRankType.HAND_RANK_FLUSH, "AH 9H 7H 4H 2H", "AS 9S 7S 4S 3S", -1)]
	[InlineData(HandRankType.HAND_RANK_TWO_PAIRS, "9H 9S 5D 5C 2S", "9D 9C 5H 5S AS", -1)]
	[InlineData(HandRankType.HAND_RANK_ONE_PAIR, "9H 9S 7D 5C 2S", "9D 9C 7H 6S 2C", -1)]
	[InlineData(HandRankType.HAND_RANK_THREE_OF_A_KIND, "9H 9S 9D 5C 2S", "9H 9S 9D KC 2S", -1)]
	[InlineData(HandRankType.HAND_RANK_FOUR_OF_A_KIND, "9H 9S 9D 9C KS", "9H 9S 9D 9C 2S", 1)]
	[InlineData(HandRankType.HAND_RANK_ROYAL_FLUSH, "AS KS QS JS 10S", "AH KH QH JH 10H", 0)]
	public void sameRankHandsCompare(HandRankType type, string first, string second, int sign)
	{
		Assert.Equal(sign, System.Math.Sign(HandRank.compareSameHandRankCards(type, best(first).getCards(), best(second).getCards())));
	}

	[Fact]
	public void strengthCountsEachDrawAsHalfAWin()
	{
		// Both players play the royal flush on the board, a draw, which counts as half a win: 0.5.
		Assert.Equal(0.5f, HandRank.calcurateHandStrenght(cards("2C 3D"), cards("AS KS QS JS 10S")));
		// 50 unseen cards give 50 × 49 / 2 = 1225 opposing hands; only the last two aces tie, so
		// the result is (1224 + 0.5) / 1225.
		Assert.Equal(1224.5f / 1225, HandRank.calcurateHandStrenght(cards("AS AH"), new List<Card>()));
		Assert.Equal(1f, HandRank.calcurateHandStrenght(cards("AS KS"), cards("QS JS 10S 2C 3D")));
		// With no cards at all the strength is 0.
		Assert.Equal(0f, HandRank.calcurateHandStrenght(new List<Card>(), new List<Card>()));
	}

	[Fact]
	public void twoCardStrengthRanksPairsAboveHighCards()
	{
		// A low pair outranks AK; between unpaired hands, the higher top card decides, so even 2-K
		// beats Q-J.
		Assert.True(HandRank.getRankTwoCard(cards("3C 3D")) > HandRank.getRankTwoCard(cards("AS KD")));
		Assert.True(HandRank.getRankTwoCard(cards("AS KD")) > HandRank.getRankTwoCard(cards("QS JD")));
		Assert.True(HandRank.getRankTwoCard(cards("AS AD")) > HandRank.getRankTwoCard(cards("2S 2D")));
		Assert.True(HandRank.getRankTwoCard(cards("2S KD")) > HandRank.getRankTwoCard(cards("QS JD")));
	}
}
