/*
 * Classifies poker hands into a HandRankType by checking patterns on five cards from strongest to
 * weakest, picks the best five of six or seven cards, breaks ties within a type, and estimates
 * hand strength against every possible two-card opponent holding. Card lists pass through
 * sortCard, whose order by rank then suit is reversed in getBestHand, and the five-card checks
 * rely on that descending order. calcurateHandStrenght builds opponent pairs from a static deck
 * (allCard), filled on first use, then scores them with either the two-card byte score or
 * getBestHand plus compareSameHandRankCards. Comparison methods return a positive number when the
 * first set is stronger, zero on a tie and a negative number otherwise.
 */
using System;
using System.Collections.Generic;
using com.dalneVex.valvaNix.common.networkObject;

namespace com.dalneVex.valvaNix.client.utility.handRankUtility
{
public static class HandRank
{
	/// <summary>
	/// Deck shared by every caller because it is static: initialAllCard fills it once when
	/// getAllOppCardList first finds it empty, and after that it is only read.
	/// </summary>
	private static List<Card> allCard = new List<Card> ();
	
	/// <summary>
	/// Straights compare by their top card alone, since the top card fixes the whole run, so suits
	/// and lower cards never matter; the result is -1, 0 or 1.
	/// </summary>
	static int compareStraight (List<Card> firstSet, List<Card> secondSet)
	{
		if (getStraightCardsMaxRank (firstSet) < getStraightCardsMaxRank (secondSet)) {
			return -1;
		} else if (getStraightCardsMaxRank (firstSet) == getStraightCardsMaxRank (secondSet)) {
			return 0;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// Expects descending order. An ace followed by a king means ace-high (14). An ace followed by
	/// anything else is the wheel A,5,4,3,2, where the ace plays low, so the second card (5) is the
	/// top. After getBestHand moves that ace to the end (5,4,3,2,A), cards[0] is the 5 and the
	/// result is still 5.
	/// </summary>
	static byte getStraightCardsMaxRank (List<Card> cards)
	{
		if (cards [0].isAce ()) {
			if (cards [1].isKing ()) {
				return cards [0].getRank ();
			} else {
				return cards [1].getRank ();
			}
		} else {
			return cards [0].getRank ();
		}
	}
	
	/// <summary>
	/// Collects each distinct rank once, grouped by count: quads first, then trips, pairs and
	/// singles. compareSameHandRankCards sorts the list afterwards, so that grouping is lost there.
	/// </summary>
	static List<byte> getRepeatedCardRank (List<Card> cards)
	{
		Dictionary<byte, int> rankCountMap = splitCardRank (cards); 
		List<byte> ranks = new List<byte> ();

		getRepeatedCardRank (4, rankCountMap, ranks);
		getRepeatedCardRank (3, rankCountMap, ranks);
		getRepeatedCardRank (2, rankCountMap, ranks);
		getRepeatedCardRank (1, rankCountMap, ranks);
		
		return ranks;
	}

	/// <summary>
	/// Compares distinct ranks from high to low. For high-card and flush hands this checks card by
	/// card, e.g. K,J,9,5,3 against K,J,8,7,2 gives 9-8 = 1 at the third position. Because the
	/// paired rank gets no priority, the pair and trips comparators call this only after their made
	/// ranks are equal. Indexing the second list assumes it has at least as many distinct ranks as
	/// the first.
	/// </summary>
	static int compareSameHandRankCards (List<Card> firstSet, List<Card> secondSet)
	{
		List<byte> firstValues = getRepeatedCardRank (firstSet);
		List<byte> secondValues = getRepeatedCardRank (secondSet);
		firstValues.Sort ();
		firstValues.Reverse ();
		secondValues.Sort ();
		secondValues.Reverse ();

		for (int i = 0; i<firstValues.Count; i++) {
			if (firstValues [i] - secondValues [i] != 0) {
				return firstValues [i] - secondValues [i];
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Finds a card whose rank appears again in another suit and compares those pair ranks first,
	/// because the fallback comparison ignores which rank is paired.
	/// </summary>
	static int compareOnePairCard (List<Card> firstSet, List<Card> secondSet)
	{
		Card firstDoubleCard = new Card ();
		foreach (Card firstCard in firstSet) {
			foreach (Card secondCard in firstSet) {
				if (firstCard.getRank () == secondCard.getRank () && firstCard.getSuit () != secondCard.getSuit ()) {
					firstDoubleCard = firstCard;
					break;
				}
			}
		}
		
		Card secondDoubleCard = new Card ();
		foreach (Card firstCard in secondSet) {
			foreach (Card secondCard in secondSet) {
				if (firstCard.getRank () == secondCard.getRank () && firstCard.getSuit () != secondCard.getSuit ()) {
					secondDoubleCard = firstCard;
				}
			}
		}
		// The pair decides before kickers, e.g. 8,8,A,K,Q against 9,9,4,3,2 gives 8-9 = -1.
		if (firstDoubleCard.getRank () != secondDoubleCard.getRank ()) {
			return firstDoubleCard.getRank () - secondDoubleCard.getRank ();
		}
		return compareSameHandRankCards (firstSet, secondSet);
	}
	
	/// <summary>
	/// Collects one card for each card that has a same-rank partner of a different suit, then
	/// compares the distinct pair ranks from high to low. When both pairs match, the kicker
	/// decides.
	/// </summary>
	static int compareTwoPairCard (List<Card> firstSet, List<Card> secondSet)
	{
		List<Card> firstDoubleCard = new List<Card> ();
		foreach (Card firstCard in firstSet) {
			foreach (Card secondCard in firstSet) {
				if (firstCard.getRank () == secondCard.getRank () && firstCard.getSuit () != secondCard.getSuit ()) {
					firstDoubleCard.Add (firstCard);
					break;
				}
			}
		}
		
		List<Card> secondDoubleCard = new List<Card> ();
		foreach (Card firstCard in secondSet) {
			foreach (Card secondCard in secondSet) {
				if (firstCard.getRank () == secondCard.getRank () && firstCard.getSuit () != secondCard.getSuit ()) {
					secondDoubleCard.Add (firstCard);
				}
			}
		}
		
		// Reducing the pair cards to distinct ranks and sorting from high to low puts the higher
		// pair first, e.g. J,J,4,4 gives [11,4].
		List<byte> firstDoubleCardValues = getRepeatedCardRank (firstDoubleCard);
		List<byte> secondDoubleCardValues = getRepeatedCardRank (secondDoubleCard);
		firstDoubleCardValues.Sort ();
		firstDoubleCardValues.Reverse ();
		secondDoubleCardValues.Sort ();
		secondDoubleCardValues.Reverse ();
		
		// Exactly two pair ranks are compared, high pair then low pair, e.g. J,J,4,4,A against
		// J,J,6,6,2 gives 4-6 = -2.
		for (int i=0; i<2; i++) {
			if (firstDoubleCardValues [i] != secondDoubleCardValues [i]) {
				return firstDoubleCardValues [i] - secondDoubleCardValues [i];
			}
		}
		return compareSameHandRankCards (firstSet, secondSet);
	}
	
	/// <summary>
	/// Marks later indices that share a rank so each group is counted once, then keeps the ranks
	/// that appear exactly three times. When the triples match, the side cards decide.
	/// </summary>
	static int compareThreeOfKindCard (List<Card> firstSet, List<Card> secondSet)
	{
		List<Card> threeFirstCard = new List<Card> ();
		List<int> firstIndex = new List<int> ();
		// Stops two short of the end, because a card in one of the last two positions cannot start
		// a group of three.
		for (int i = 0; i<firstSet.Count - 2; i++) {
			if (!firstIndex.Contains (i)) {
				int repeatNum = 0;
				for (int j = i + 1; j<firstSet.Count; j++) {
					if (firstSet [i].getRank () == firstSet [j].getRank ()) {
						// Recording j keeps later passes of the outer loop from starting at a card
						// that is already counted in this group.
						firstIndex.Add (j);
						repeatNum++;
					}
				}
				// repeatNum counts the other cards of the same rank, so 2 means exactly three of a
				// kind.
				if (repeatNum == 2) {
					threeFirstCard.Add (firstSet [i]);
				}
			}
		}
		
		List<Card> threeSecondCard = new List<Card> ();
		firstIndex.Clear ();
		for (int i = 0; i<secondSet.Count - 2; i++) {
			if (!firstIndex.Contains (i)) {
				int repeatNum = 0;
				for (int j = i + 1; j<secondSet.Count; j++) {
					if (secondSet [i].getRank () == secondSet [j].getRank ()) {
						firstIndex.Add (j);
						repeatNum++;
					}
				}
				if (repeatNum == 2) {
					threeSecondCard.Add (secondSet [i]);
				}
			}
		}
		
		List<byte> threeFirstValues = getRepeatedCardRank (threeFirstCard);
		List<byte> threeSecondValues = getRepeatedCardRank (threeSecondCard);
		threeFirstValues.Sort ();
		threeFirstValues.Reverse ();
		threeSecondValues.Sort ();
		threeSecondValues.Reverse ();
		
		for (int i=0; i<threeFirstValues.Count; i++) {
			if (threeFirstValues [i] != threeSecondValues [i]) {
				return threeFirstValues [i] - threeSecondValues [i];
			}
		}
		return compareSameHandRankCards (firstSet, secondSet);
	}
	
	/// <summary>
	/// Finds the quad rank with the same grouping scan as three of a kind, where three matches
	/// after the first card mean four of a kind, and stops at the first quad found. Equal quads
	/// fall through to the distinct-rank comparison, where the kicker decides.
	/// </summary>
	static int compareFourOfKindCard (List<Card> firstSet, List<Card> secondSet)
	{
		List<Card> fourFirstCard = new List<Card> ();
		List<int> firstIndex = new List<int> ();
		for (int i = 0; i<firstSet.Count - 2; i++) {
			if (!firstIndex.Contains (i)) {
				int repeatNum = 0;
				for (int j = i + 1; j<firstSet.Count; j++) {
					if (firstSet [i].getRank () == firstSet [j].getRank ()) {
						firstIndex.Add (j);
						repeatNum++;
					}
				}
				if (repeatNum == 3) {
					fourFirstCard.Add (firstSet [i]);
					break;
				}
			}
		}
		
		List<Card> fourSecondCard = new List<Card> ();
		firstIndex.Clear ();
		for (int i = 0; i<secondSet.Count - 2; i++) {
			if (!firstIndex.Contains (i)) {
				int repeatNum = 0;
				for (int j = i + 1; j<secondSet.Count; j++) {
					if (secondSet [i].getRank () == secondSet [j].getRank ()) {
						firstIndex.Add (j);
						repeatNum++;
					}
				}
				if (repeatNum == 3) {
					fourSecondCard.Add (secondSet [i]);
					break;
				}
			}
		}
		
		List<byte> fourFirstValues = getRepeatedCardRank (fourFirstCard);
		List<byte> fourSecondValues = getRepeatedCardRank (fourSecondCard);
		fourFirstValues.Sort ();
		fourFirstValues.Reverse ();
		fourSecondValues.Sort ();
		fourSecondValues.Reverse ();
		
		for (int i=0; i<fourFirstValues.Count; i++) {
			if (fourFirstValues [i] != fourSecondValues [i]) {
				return fourFirstValues [i] - fourSecondValues [i];
			}
		}
		return compareSameHandRankCards (firstSet, secondSet);
	}
	
	/// <summary>
	/// Finds the trips card with the grouping scan and compares trips ranks first. On a tie, the
	/// first card of any other rank is compared, which in a five-card full house is the pair, e.g.
	/// 7,7,7,K,K against 7,7,7,Q,Q gives 13-12 = 1.
	/// </summary>
	static int compareFullHouse (List<Card> firstSet, List<Card> secondSet)
	{
		Card threeFirstCard = new Card ();
		List<int> firstIndex = new List<int> ();
		for (int i = 0; i<firstSet.Count - 2; i++) {
			if (!firstIndex.Contains (i)) {
				int repeatNum = 0;
				for (int j = i + 1; j<firstSet.Count; j++) {
					if (firstSet [i].getRank () == firstSet [j].getRank ()) {
						firstIndex.Add (j);
						repeatNum++;
					}
				}
				if (repeatNum == 2) {
					threeFirstCard = firstSet [i];
				}
			}
		}
		
		Card threeSecondCard = new Card ();
		firstIndex.Clear ();
		for (int i = 0; i<secondSet.Count - 2; i++) {
			if (!firstIndex.Contains (i)) {
				int repeatNum = 0;
				for (int j = i + 1; j<secondSet.Count; j++) {
					if (secondSet [i].getRank () == secondSet [j].getRank ()) {
						firstIndex.Add (j);
						repeatNum++;
					}
				}
				if (repeatNum == 2) {
					threeSecondCard = secondSet [i];
				}
			}
		}
		if (threeFirstCard.getRank () != threeSecondCard.getRank ()) {
			return threeFirstCard.getRank () - threeSecondCard.getRank ();
		} else {
			byte firstOtherRank = 0;
			for (int i=0; i<firstSet.Count; i++) {
				if (firstSet [i].getRank () != threeFirstCard.getRank ()) {
					firstOtherRank = firstSet [i].getRank ();
					break;
				}
			}
			
			byte secondOtherRank = 0;
			for (int i=0; i<secondSet.Count; i++) {
				if (secondSet [i].getRank () != threeSecondCard.getRank ()) {
					secondOtherRank = secondSet [i].getRank ();
					break;
				}
			}
			return firstOtherRank - secondOtherRank;
		}
	}
	
	/// <summary>
	/// Counts cards per rank. An existing count is updated by removing the key and adding it again
	/// with the new value, e.g. K,K,7,7,2 gives {13:2, 7:2, 2:1}.
	/// </summary>
	static Dictionary<byte, int> splitCardRank (List<Card> cards)
	{
		Dictionary<byte, int> rankCountMap = new Dictionary<byte, int> ();
		foreach (Card card in cards) {
			if (rankCountMap.Count == 0) {
				rankCountMap.Add (card.getRank (), 1);
			} else {
				bool hasRank = false;
				int currentRankCount = 0;
				foreach (byte currentRank in rankCountMap.Keys) {
					if (currentRank == card.getRank ()) {
						currentRankCount = rankCountMap [currentRank];
						hasRank = true;
						break;
					}
				}
				if (hasRank) {
					currentRankCount++;
					rankCountMap.Remove (card.getRank ());
					rankCountMap.Add (card.getRank (), currentRankCount);
				} else {
					rankCountMap.Add (card.getRank (), 1);
				}
			}
		}
		
		return rankCountMap;
	}
	
	/// <summary>
	/// Appends each rank whose count is exactly numberOfRepeat, walking the keys from last to
	/// first. It returns the same list it was given, so repeated calls collect into one list.
	/// </summary>
	static List<byte> getRepeatedCardRank (int numberOfRepeat, Dictionary<byte, int> rankCountMap, List<byte> ranks)
	{
		List<byte> rankKeys = new List<byte> (rankCountMap.Keys);
		for (int i = rankKeys.Count - 1; i >= 0; i--) {
			if (rankCountMap [rankKeys [i]] == numberOfRepeat) {
				ranks.Add (rankKeys [i]);
			}
		}
		return ranks;
	}
	
	/// <summary>
	/// Enumerates every opponent hole-card pair not already in play and scores the player's hand
	/// against each one on the current board. The result is (wins + draws / 2) / total, so each
	/// draw counts half a win. With no cards it returns 0 before any division.
	/// </summary>
	public static float calcurateHandStrenght (List<Card> holdCards, List<Card> boardCards)
	{
		int winCount = 0, loseCount = 0, drawCount = 0;
		List<Card> allCards = new List<Card> ();
		foreach (Card card in holdCards) {
			allCards.Add (card);
		}
		foreach (Card card in boardCards) {
			allCards.Add (card);
		}

		// Each pair list is new, so adding the board to it below changes nothing the caller holds.
		List<List<Card>> allOppCards = getAllOppCardList (holdCards, boardCards);

		if (allCards.Count == 0) {
			return 0;
		} else if (allCards.Count == 2) {
			byte rank = getRankTwoCard (allCards);
			foreach (List<Card> cards in allOppCards) {
				foreach (Card card in boardCards) {
					cards.Add (card);
				}
				byte oppRank = getRankTwoCard (cards);
				if (rank > oppRank) {
					winCount++;
				} else if (rank == oppRank) {
					drawCount++;
				} else if (rank < oppRank) {
					loseCount++;
				}
			}
		} else {
			// This branch expects five to seven cards in all, the counts getBestHand handles.
			HandRankCard ownerBestHand = getBestHand (allCards);
			foreach (List<Card> cards in allOppCards) {
				foreach (Card card in boardCards) {
					cards.Add (card);
				}
				HandRankCard oppBestHand = getBestHand (cards);
				if (ownerBestHand.getHandRankType () > oppBestHand.getHandRankType ()) {
					winCount++;
				} else if (ownerBestHand.getHandRankType () == oppBestHand.getHandRankType ()) {
					// For the same hand type, the type-specific comparator decides on the five
					// cards each side chose.
					int ret = compareSameHandRankCards (ownerBestHand.getHandRankType(), ownerBestHand.getCards(), oppBestHand.getCards());
                    if (ret > 0)
                    {
                        winCount++;
                    }
                    else if (ret == 0)
                    {
                        drawCount++;
                    }
                    else
                    {
                        loseCount++;
                    }
				} else {
					loseCount++;
				}
			}
		}
		// Dividing by 2f keeps the half win from each draw. With five known cards there are 1081
		// opponent pairs, so for example 800 wins, 81 draws and 200 losses give (800+40.5)/1081,
		// about 0.778.
		return (winCount + drawCount / 2f) / (winCount + drawCount + loseCount);
	}
	
	/// <summary>
	/// Builds every unordered two-card pair from the deck that includes neither hole nor board
	/// cards. Each first card is added to excludedCards before the inner loop, so the inner loop
	/// skips it and every earlier first card, and each pair appears once. With 47 unseen cards that
	/// is 47*46/2 = 1081 pairs.
	/// </summary>
	static List<List<Card>> getAllOppCardList (List<Card> holdCards, List<Card> boardCards)
	{
		List<Card> excludedCards = new List<Card> ();
		List<List<Card>> allOppCards = new List<List<Card>> ();
		for (int i=0; i<holdCards.Count; i++) {
			excludedCards.Add (holdCards [i]);
		}
		for (int i=0; i<boardCards.Count; i++) {
			excludedCards.Add (boardCards [i]);
		}

		if (HandRank.allCard.Count == 0) {
			initialAllCard ();
		}
		foreach (Card card in HandRank.allCard) {
			bool isInCards = false;
			foreach (Card card2 in excludedCards) {
				if (isSameCard (card, card2)) {
					isInCards = true;
				}
			}
			if (isInCards) {
				continue;
			}
			excludedCards.Add (card);
			foreach (Card card1 in HandRank.allCard) {
				bool isInCards1 = false;
				foreach (Card card2 in excludedCards) {
					if (isSameCard (card1, card2)) {
						isInCards1 = true;
					}
				}
				if (isInCards1) {
					continue;
				}
				List<Card> oppCards = new List<Card> ();
				oppCards.Add (card);
				oppCards.Add (card1);
				allOppCards.Add (oppCards);
			}
		}
		return allOppCards;
	}

	/// <summary>
	/// Fills 52 cards: ranks 2 to 14 (getCardRankByte maps 14 to the ace) for each suit value from
	/// 1 to 4, one suit after another.
	/// </summary>
	static void initialAllCard ()
	{
		allCard.Add (new Card ((byte)2, (byte)1));
		allCard.Add (new Card ((byte)3, (byte)1));
		allCard.Add (new Card ((byte)4, (byte)1));
		allCard.Add (new Card ((byte)5, (byte)1));
		allCard.Add (new Card ((byte)6, (byte)1));
		allCard.Add (new Card ((byte)7, (byte)1));
		allCard.Add (new Card ((byte)8, (byte)1));
		allCard.Add (new Card ((byte)9, (byte)1));
		allCard.Add (new Card ((byte)10, (byte)1));
		allCard.Add (new Card ((byte)11, (byte)1));
		allCard.Add (new Card ((byte)12, (byte)1));
		allCard.Add (new Card ((byte)13, (byte)1));
		allCard.Add (new Card ((byte)14, (byte)1));
		
		allCard.Add (new Card ((byte)2, (byte)2));
		allCard.Add (new Card ((byte)3, (byte)2));
		allCard.Add (new Card ((byte)4, (byte)2));
		allCard.Add (new Card ((byte)5, (byte)2));
		allCard.Add (new Card ((byte)6, (byte)2));
		allCard.Add (new Card ((byte)7, (byte)2));
		allCard.Add (new Card ((byte)8, (byte)2));
		allCard.Add (new Card ((byte)9, (byte)2));
		allCard.Add (new Card ((byte)10, (byte)2));
		allCard.Add (new Card ((byte)11, (byte)2));
		allCard.Add (new Card ((byte)12, (byte)2));
		allCard.Add (new Card ((byte)13, (byte)2));
		allCard.Add (new Card ((byte)14, (byte)2));
		
		allCard.Add (new Card ((byte)2, (byte)3));
		allCard.Add (new Card ((byte)3, (byte)3));
		allCard.Add (new Card ((byte)4, (byte)3));
		allCard.Add (new Card ((byte)5, (byte)3));
		allCard.Add (new Card ((byte)6, (byte)3));
		allCard.Add (new Card ((byte)7, (byte)3));
		allCard.Add (new Card ((byte)8, (byte)3));
		allCard.Add (new Card ((byte)9, (byte)3));
		allCard.Add (new Card ((byte)10, (byte)3));
		allCard.Add (new Card ((byte)11, (byte)3));
		allCard.Add (new Card ((byte)12, (byte)3));
		allCard.Add (new Card ((byte)13, (byte)3));
		allCard.Add (new Card ((byte)14, (byte)3));

		allCard.Add (new Card ((byte)2, (byte)4));
		allCard.Add (new Card ((byte)3, (byte)4));
		allCard.Add (new Card ((byte)4, (byte)4));
		allCard.Add (new Card ((byte)5, (byte)4));
		allCard.Add (new Card ((byte)6, (byte)4));
		allCard.Add (new Card ((byte)7, (byte)4));
		allCard.Add (new Card ((byte)8, (byte)4));
		allCard.Add (new Card ((byte)9, (byte)4));
		allCard.Add (new Card ((byte)10, (byte)4));
		allCard.Add (new Card ((byte)11, (byte)4));
		allCard.Add (new Card ((byte)12, (byte)4));
		allCard.Add (new Card ((byte)13, (byte)4));
		allCard.Add (new Card ((byte)14, (byte)4));
	}

	/// <summary>
	/// Matches cards by rank and suit instead of by reference, so deck cards match equal cards
	/// passed in by callers.
	/// </summary>
	static bool isSameCard (Card card1, Card card2)
	{
		if (card1.getRank () == card2.getRank () && card1.getSuit () == card2.getSuit ()) {
			return true;
		} else {
			return false;
		}
	}
	/// <summary>
	/// Copies both lists into a new one, so neither input changes.
	/// </summary>
	public static HandRankCard getBestHand (List<Card> cards, List<Card> holdCards)
	{
		List<Card> allCards = new List<Card> ();
		for (int i=0; i<cards.Count; i++) {
			allCards.Add (cards [i]);
		}
		for (int i=0; i<holdCards.Count; i++) {
			allCards.Add (holdCards [i]);
		}
		
		return getBestHand (allCards);
	}

	/// <summary>
	/// For five cards the hand is classified directly. For six, each of the 6 subsets that leave
	/// one card out is tried; otherwise each of the 21 subsets that leave two cards out, which
	/// assumes exactly seven cards. Subsets keep the descending order the five-card checks need.
	/// </summary>
	public static HandRankCard getBestHand (List<Card> allCards)
	{
		// Reassigning to sortCard's new list leaves the caller's list in its original order;
		// reversing gives descending order by rank, then suit.
		allCards = sortCard (allCards);
		allCards.Reverse ();
		HandRankType rank = HandRankType.HAND_RANK_NONE;
		List<Card> cards = null;
		if (allCards.Count == 5) {
			rank = getFiveCardsBestHand (allCards);
			cards = allCards;
		} else if (allCards.Count == 6) {
			for (int i=0; i<6; i++) {
				List<Card> newAllCard = new List<Card> ();
				for (int j=0; j<6; j++) {
					if (i != j) {
						newAllCard.Add (allCards [j]);
					}
				}
				HandRankType subsetRank = getFiveCardsBestHand (newAllCard);
				if (subsetRank > rank) {
					rank = subsetRank;
					cards = newAllCard;
				} else if (subsetRank == rank && compareSameHandRankCards (subsetRank, newAllCard, cards) > 0) {
					cards = newAllCard;
				}
			}
		} else {
			for (int i=0; i<7; i++) {
				for (int j=i+1; j<7; j++) {
					List<Card> newAllCard = new List<Card> ();
					for (int k=0; k<7; k++) {
						if (k == i || k == j) {
							continue;
						}
						newAllCard.Add (allCards [k]);
					}
					HandRankType subsetRank = getFiveCardsBestHand (newAllCard);
					if (subsetRank > rank) {
						rank = subsetRank;
						cards = newAllCard;
					} else if (subsetRank == rank && compareSameHandRankCards (subsetRank, newAllCard, cards) > 0) {
						cards = newAllCard;
					}
				}
			}
		}
		// For a five-high straight the ace, sorted first, moves to the end: A,5,4,3,2 becomes
		// 5,4,3,2,A.
		if (rank == HandRankType.HAND_RANK_STRAIGHT || rank == HandRankType.HAND_RANK_STRAIGHT_FLUSH) {
			if (getStraightCardsMaxRank (cards) == 5) {
				Card lastCard = cards [0];
				cards.RemoveAt (0);
				cards.Add (lastCard);
			}
		}
		return new HandRankCard (rank, cards);
	}
    
	/// <summary>
	/// Chooses the tie-break for two hands of the given type. Royal flushes always tie, and flush
	/// and high card both use the plain distinct-rank comparison.
	/// </summary>
	public static int compareSameHandRankCards (HandRankType handRank, List<Card> firstSet, List<Card> secondSet)
	{
		switch (handRank) {
			case HandRankType.HAND_RANK_ROYAL_FLUSH:
				return 0;
			case HandRankType.HAND_RANK_STRAIGHT_FLUSH:
				return compareStraight (firstSet, secondSet);
			case HandRankType.HAND_RANK_FOUR_OF_A_KIND:
				return compareFourOfKindCard (firstSet, secondSet);
			case HandRankType.HAND_RANK_FULL_HOUSE:
				return compareFullHouse (firstSet, secondSet);
			case HandRankType.HAND_RANK_FLUSH:
				return compareSameHandRankCards (firstSet, secondSet);
			case HandRankType.HAND_RANK_STRAIGHT:
				return compareStraight (firstSet, secondSet);
			case HandRankType.HAND_RANK_THREE_OF_A_KIND:
				return compareThreeOfKindCard (firstSet, secondSet);
			case HandRankType.HAND_RANK_TWO_PAIRS:
				return compareTwoPairCard (firstSet, secondSet);
			case HandRankType.HAND_RANK_ONE_PAIR:
				return compareOnePairCard (firstSet, secondSet);
			case HandRankType.HAND_RANK_HIGH_CARD:
				return compareSameHandRankCards (firstSet, secondSet);
			default:
				return 0;
		}
	}

	public static List<byte> getRepeatedCardRank (List<Card> cards, int numberOfRepeat)
	{
		Dictionary<byte, int> rankCountMap = splitCardRank (cards); 
		List<byte> ranks = new List<byte> ();
		
		getRepeatedCardRank (numberOfRepeat, rankCountMap, ranks);
		
		return ranks;
	}

	/// <summary>
	/// Checks run from strongest to weakest because weaker patterns also match stronger hands, for
	/// example a pair inside a full house, so the first match is the type. The cards must be five
	/// in descending order.
	/// </summary>
	public static HandRankType getFiveCardsBestHand (List<Card> cards)
	{
		if (isFiveCardsRoyalFlush (cards)) {
			return HandRankType.HAND_RANK_ROYAL_FLUSH;
		} else if (isFiveCardsStraightFlush (cards)) {
			return HandRankType.HAND_RANK_STRAIGHT_FLUSH;
		} else if (isFiveCardsFourOfaKind (cards)) {
			return HandRankType.HAND_RANK_FOUR_OF_A_KIND;
		} else if (isFiveCardsFullHouse (cards)) {
			return HandRankType.HAND_RANK_FULL_HOUSE;
		} else if (isFiveCardsFlush (cards)) {
			return HandRankType.HAND_RANK_FLUSH;
		} else if (isFiveCardsStraight (cards)) {
			return HandRankType.HAND_RANK_STRAIGHT;
		} else if (isFiveCardsThreeOfaKind (cards)) {
			return HandRankType.HAND_RANK_THREE_OF_A_KIND;
		} else if (isFiveCardsTwoPairs (cards)) {
			return HandRankType.HAND_RANK_TWO_PAIRS;
		} else if (isFiveCardsOnePair (cards)) {
			return HandRankType.HAND_RANK_ONE_PAIR;
		} else {
			return HandRankType.HAND_RANK_HIGH_CARD;
		}
	}

	/// <summary>
	/// Maps the enum to the numeric ranks that Card uses, 2 to 14; any other value gives 0.
	/// </summary>
	public static byte getCardRankByte (CardRankType rank)
	{
		switch (rank) {
			case CardRankType.CARD_RANK_TWO:
				return 2;
			case CardRankType.CARD_RANK_THREE:
				return 3;
			case CardRankType.CARD_RANK_FOUR:
				return 4;
			case CardRankType.CARD_RANK_FIVE:
				return 5;
			case CardRankType.CARD_RANK_SIX:
				return 6;
			case CardRankType.CARD_RANK_SEVEN:
				return 7;
			case CardRankType.CARD_RANK_EIGHT:
				return 8;
			case CardRankType.CARD_RANK_NINE:
				return 9;
			case CardRankType.CARD_RANK_TEN:
				return 10;
			case CardRankType.CARD_RANK_JACK:
				return 11;
			case CardRankType.CARD_RANK_QUEEN:
				return 12;
			case CardRankType.CARD_RANK_KING:
				return 13;
			case CardRankType.CARD_RANK_ACE:
				return 14;
			default:
				return 0;
		}
	}

	/// <summary>
	/// A straight flush running A-K-Q-J-10: in descending order an ace first and a king second, so
	/// A,5,4,3,2 stays a plain straight flush. This relies on descending order.
	/// </summary>
	public static bool isFiveCardsRoyalFlush (List<Card> cards)
	{
		if (isFiveCardsStraightFlush (cards)) {
			if (cards [0].getRank () == getCardRankByte (CardRankType.CARD_RANK_ACE) && cards [1].getRank () == getCardRankByte (CardRankType.CARD_RANK_KING)) {
				return true;
			}
		}
		return false;
	}

	public static bool isFiveCardsStraightFlush (List<Card> cards)
	{	
		if (isFiveCardsStraight (cards) && isFiveCardsFlush (cards)) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// A normal straight needs neighbours one rank apart in descending order. When the first card
	/// is an ace, a second pass runs from index 1 and wraps the last card back to index 0 with
	/// getAlternateRank, e.g. for A,5,4,3,2 it checks (5,4), (4,3), (3,2) and (2,A).
	/// </summary>
	public static bool isFiveCardsStraight (List<Card> cards)
	{
		bool aceStraight = false;
		if (cards [0].isAce ()) {
			aceStraight = true;
			for (int i=1; i<cards.Count; i++) {
				int index = i + 1;
				if (index > cards.Count - 1) {
					index -= cards.Count;
				}
				if (Math.Abs (cards [i].getAlternateRank () - cards [index].getAlternateRank ()) != 1) {
					aceStraight = false;
					break;
				}
			}
		}
		bool normalStraight = true;
		for (int i=0; i<cards.Count - 1; i++) {
			if (Math.Abs (cards [i].getRank () - cards [i + 1].getRank ()) != 1) {
				normalStraight = false;
				break;
			}
		}
		return aceStraight || normalStraight;
	}
	
	/// <summary>
	/// A flush means every card shares the first card's suit.
	/// </summary>
	public static bool isFiveCardsFlush (List<Card> cards)
	{
		for (int i=1; i<cards.Count; i++) {
			if (cards [0].getSuit () != cards [i].getSuit ()) {
				return false;
			}
		}
		return true;
		
	}

	/// <summary>
	/// Drops each of the five cards in turn; if the other four share one rank, it is four of a
	/// kind. This needs exactly five cards.
	/// </summary>
	public static bool isFiveCardsFourOfaKind (List<Card> cards)
	{
		for (int i=0; i<5; i++) {
			List<Card> cardsTemp = new List<Card> (cards);
			cardsTemp.RemoveAt (i);
			if (isAllSameRank (cardsTemp)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True for an empty or one-card list, since there is nothing to differ.
	/// </summary>
	public static bool isAllSameRank (List<Card> cards)
	{
		for (int i=1; i<cards.Count; i++) {
			if (cards [0].getRank () != cards [i].getRank ()) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// In sorted order the trips fill three positions in a row starting at 0, 1 or 2, and the pair
	/// fills the next two, wrapping past index 4. Start 0 checks trips 0-2 and pair 3,4; start 2
	/// checks trips 2-4 and pair 0,1, which matches K,K,7,7,7.
	/// </summary>
	public static bool isFiveCardsFullHouse (List<Card> cards)
	{
		for (int i=0; i<3; i++) {
			List<Card> threeCard = new List<Card> ();
			List<Card> twoCard = new List<Card> ();
			for (int j=0; j<3; j++) {
				threeCard.Add (cards [i + j]);
			}
			for (int j=0; j<2; j++) {
				int index = 3 + i + j;
				if (index > 4) {
					index -= 5;
				}
				twoCard.Add (cards [index]);
			}
			if (isAllSameRank (threeCard) && isAllSameRank (twoCard)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// In sorted order, trips fill three positions in a row; only starts 0 to 2 fit in five cards.
	/// </summary>
	public static bool isFiveCardsThreeOfaKind (List<Card> cards)
	{
		for (int i=0; i<3; i++) {
			List<Card> threeCard = new List<Card> ();
			for (int j=0; j<3; j++) {
				threeCard.Add (cards [i + j]);
			}
			if (isAllSameRank (threeCard)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Each i places the odd card at position i and checks the pairs at (i+1,i+2) and (i+3,i+4),
	/// wrapping modulo 5, e.g. 9,9,5,5,2 matches at i=4 with pairs at (0,1) and (2,3).
	/// </summary>
	public static bool isFiveCardsTwoPairs (List<Card> cards)
	{
		for (int i=0; i<5; i++) {
			List<Card> twoCard1 = new List<Card> ();
			List<Card> twoCard2 = new List<Card> ();
			for (int j=0; j<2; j++) {
				int index = 1 + i + j;
				if (index > 4) {
					index -= 5;
				}
				twoCard1.Add (cards [index]);
			}
			for (int j=0; j<2; j++) {
				int index = 3 + i + j;
				if (index > 4) {
					index -= 5;
				}
				twoCard2.Add (cards [index]);
			}
			if (isAllSameRank (twoCard1) && isAllSameRank (twoCard2)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// In sorted order a pair sits at two neighbouring positions.
	/// </summary>
	public static bool isFiveCardsOnePair (List<Card> cards)
	{
		for (int i=0; i<4; i++) {
			List<Card> twoCard = new List<Card> ();
			for (int j=0; j<2; j++) {
				twoCard.Add (cards [i + j]);
			}
			if (isAllSameRank (twoCard)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Scores two hole cards as one byte. Any pair scores 52..64, above every unpaired score of
	/// 0..51, from 2s at 52 up to aces at 64. Unpaired hands score by the higher card's rank and
	/// suit through getOneCardRank.
	/// </summary>
	public static byte getRankTwoCard (List<Card> cards)
	{
		Card card1 = cards [0];
		Card card2 = cards [1];
		if (card1.getRank () == card2.getRank ()) {
			return getDoubleCardRank (card1.getRank ());
		} else {
			// An unpaired hand is scored by its higher card alone, so the lower card never counts,
			// e.g. an ace of suit 1 with a king scores 48.
			if (card1.getRank () > card2.getRank ()) {
				return getOneCardRank (card1.getRank (), card1.getSuit ());
			} else {
				return getOneCardRank (card2.getRank (), card2.getSuit ());
			}
		}
	}
	
	/// <summary>
	/// Pair score is 50 plus the rank for ranks 2 to 14, e.g. nines give 59; any other rank gives
	/// 0.
	/// </summary>
	static byte getDoubleCardRank (byte rank)
	{
		switch (rank) {
			case 3:
				return 53;
			case 4:
				return 54;
			case 5:
				return 55;
			case 6:
				return 56;
			case 7:
				return 57;
			case 8:
				return 58;
			case 9:
				return 59;
			case 10:
				return 60;
			case 11:
				return 61;
			case 12:
				return 62;
			case 13:
				return 63;
			case 14:
				return 64;
			case 2:
				return 52;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Gives 4*(rank-2) plus the suit offset from getOneCardRankBySuit, so ranks 2 to 14 and suits
	/// 1 to 4 map to distinct values from 0 to 51, e.g. a 10 of suit 3 gives 32+2 = 34. A rank
	/// outside 2 to 14 gives 0.
	/// </summary>
	static byte getOneCardRank (byte rank, byte suit)
	{
		switch (rank) {
			case 2:
				return getOneCardRankBySuit (0, suit);
			case 3:
				return getOneCardRankBySuit (4, suit);
			case 4:
				return getOneCardRankBySuit (8, suit);
			case 5:
				return getOneCardRankBySuit (12, suit);
			case 6:
				return getOneCardRankBySuit (16, suit);
			case 7:
				return getOneCardRankBySuit (20, suit);
			case 8:
				return getOneCardRankBySuit (24, suit);
			case 9:
				return getOneCardRankBySuit (28, suit);
			case 10:
				return getOneCardRankBySuit (32, suit);
			case 11:
				return getOneCardRankBySuit (36, suit);
			case 12:
				return getOneCardRankBySuit (40, suit);
			case 13:
				return getOneCardRankBySuit (44, suit);
			case 14:
				return getOneCardRankBySuit (48, suit);
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Adds suit-1 to the rank base; a suit outside 1 to 4 gives 0.
	/// </summary>
	static byte getOneCardRankBySuit (byte oneCardRank, byte suit)
	{
		switch (suit) {
			case 1:
				return oneCardRank;
			case 2:
				return (byte)(oneCardRank + 1);
			case 3:
				return (byte)(oneCardRank + 2);
			case 4:
				return (byte)(oneCardRank + 3);
			default:
				return 0;
		}
	}

	/// <summary>
	/// Orders cards ascending by the per-card key from getOneCardRank, so cards of equal rank are
	/// ordered by suit value. Two cards with the same rank and suit produce the same key, and
	/// SortedDictionary.Add throws on a duplicate key.
	/// </summary>
	static List<Card> sortCard (List<Card> cards)
	{
		List<Card> sortedCards = new List<Card> ();
		SortedDictionary<byte, Card> rankAndCard = new SortedDictionary<byte, Card> ();
		foreach (Card card in cards) {
			rankAndCard.Add (getOneCardRank (card.getRank (), card.getSuit ()), card);
		}
		foreach (byte r in rankAndCard.Keys) {
			sortedCards.Add (rankAndCard [r]);
		}
		return sortedCards;
	}
}
}
