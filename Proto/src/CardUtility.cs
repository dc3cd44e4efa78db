/*
 * Classifies a set of poker-style cards into a hand rank, picks the cards that make up that rank,
 * and provides sort comparators for cards. CheckCardCalType is the entry point: it strips empty
 * cards, then tries each rank from strongest to weakest, gated by how many cards remain. It does
 * this through private predicates that each hand back the chosen cards in an out list. Three buff
 * checks against DataMgr change the rules for a whole game: fewer cards needed for straights and
 * flushes, wider gaps allowed in straights, and merged suit codes. Card ids encode suit and number
 * arithmetically, while the CardInfo comparators read point and suit from ConfigMgr instead.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public static class CardUtility {
    /// <summary>
    /// Comparator for sorting, where a negative result puts a first. Empty cards (id 0) go before
    /// any real card, then the higher config Point, then the higher Suits, then the smaller Guid.
    /// Example: points 12 vs 9 give -1, so the 12 leads the sort.
    /// </summary>
    public static int CardCompareByNum(Proto.CardInfo a, Proto.CardInfo b) {
        //计算指定牌是否为空牌
        if (a.CardId == 0 && b.CardId != 0) { return -1; }
        if (a.CardId != 0 && b.CardId == 0) { return 1; }
        if (a.CardId == 0 && b.CardId == 0) {
            return 0;
        }
        // Point and suit come from the card config here, not from the id arithmetic used by
        // GetCardNum and GetCardSign.
        var ai = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(a.CardId);
        var bi = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(b.CardId);
        if (ai.Point > bi.Point) {
            return -1;
        }
        if (ai.Point < bi.Point) {
            return 1;
        }
        if (ai.Suits > bi.Suits) {
            return -1;
        }
        if (ai.Suits < bi.Suits) {
            return 1;
        }
        // Guid is ordered ascending, unlike point and suit, so among otherwise equal cards the
        // smaller Guid sorts first.
        if (a.Guid > b.Guid) {
            return 1;
        }
        if (a.Guid < b.Guid) {
            return -1;
        }
        // Two entries sharing a Guid are logged as an error and treated as equal.
        Log.Error("CardInfo中的Guid相同:" + a.Guid, Array.Empty<object>());
        return 0;
    }

    /// <summary>
    /// 按照数字比大小（传入的牌是需要物理强度的牌，即SP黑桃需要转化为NS）
    /// </summary>
    public static int CardCompareByNum(int a, int b) {
        // Works on raw ids: the number is id % 100 and the suit is id / 100, so no config lookup
        // is made. Higher number first, then higher suit code; equal ids give 0.
        int numa = GetCardNum(a);
        int numb = GetCardNum(b);
        int signa = GetCardSign(a);
        int signb = GetCardSign(b);
        if (numa > numb)
            return -1;
        if (numa < numb)
            return 1;
        if (signa > signb)
            return -1;
        if (signa < signb)
            return 1;
        return 0;
    }


    /// <summary>
    /// Same contract as the CardInfo overload of CardCompareByNum, but suit is the primary key and
    /// point the secondary.
    /// </summary>
    public static int CardCompareBySign(Proto.CardInfo a, Proto.CardInfo b) {
        //计算指定牌是否为空牌
        if (a.CardId == 0 && b.CardId != 0) { return -1; }
        if (a.CardId != 0 && b.CardId == 0) { return 1; }
        if (a.CardId == 0 && b.CardId == 0) {
            return 0;
        }
        var ai = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(a.CardId);
        var bi = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(b.CardId);
        if (ai.Suits > bi.Suits) {
            return -1;
        }
        if (ai.Suits < bi.Suits) {
            return 1;
        }
        if (ai.Point > bi.Point) {
            return -1;
        }
        if (ai.Point < bi.Point) {
            return 1;
        }
        if (a.Guid > b.Guid) {
            return 1;
        }
        if (a.Guid < b.Guid) {
            return -1;
        }
        Log.Error("CardInfo中的Guid相同:" + a.Guid, Array.Empty<object>());
        return 0;
    }

    /// <summary>
    /// 按照花色比大小（传入的牌是需要物理强度的牌，即SP黑桃需要转化为NS）
    /// </summary>
    public static int CardCompareBySign(int a, int b) {
        // Example: ids 100312 and 100214 give suits 1003 and 1002, so the first sorts ahead
        // despite its lower number.
        int numa = GetCardNum(a);
        int numb = GetCardNum(b);
        int signa = GetCardSign(a);
        int signb = GetCardSign(b);
        if (signa > signb)
            return -1;
        if (signa < signb)
            return 1;
        if (numa > numb)
            return -1;
        if (numa < numb)
            return 1;
        return 0;
    }

    /// <summary>
    /// 数字为大
    /// </summary>
    public static bool IsNumSpacial() {
        // Feeds requiredCards in IsStraightFlush, IsFlush and IsStraight: when true, those hands
        // need 4 cards instead of 5. DataMgr is queried again on every call.
        var dataMgr = MgrSingleton<DataMgr>.Instance;
        return dataMgr.GameHasBuff(new List<int> { 2001, 20056 });
    }

    /// <summary>
    /// 比大顺
    /// </summary>
    public static bool IsStraightSpecial() {
        // When true, GetMaxStraightFromCards and IsStraight accept a gap of 2 between neighbouring
        // numbers, so 13, 11, 9, 7, 5 counts as a straight.
        var dataMgr = MgrSingleton<DataMgr>.Instance;
        return dataMgr.GameHasBuff(
            new List<int> { 2002, 20057 });
    }

    /// <summary>
    /// 花色为大
    /// </summary>
    public static bool IsSignSpecial() {
        // When true, suit code 1001 is counted as 1003 and 1002 as 1004 in every suit grouping
        // below, so those suits merge.
        var dataMgr = MgrSingleton<DataMgr>.Instance;
        return dataMgr.GameHasBuff(new List<int> { 2003, 20058 });
    }

    /// <summary>
    /// 比较时考虑效果（效果牌优先），其余按数字比较
    /// </summary>
    private static int CompareCardInfoWithEffect(Proto.CardInfo a, Proto.CardInfo b) {
        // Acts as the tie-break order throughout the file. Cards with any nonzero ExEffectId come
        // before plain cards, and within each side the numeric order applies. So when choosing
        // which copies fill a hand, an effect card with a low point is picked before a plain high
        // card.
        bool hasEffectA = a.ExEffectId != 0;
        bool hasEffectB = b.ExEffectId != 0;
        if (hasEffectA && !hasEffectB) {
            return -1; // a效果牌排在b前面
        }
        if (!hasEffectA && hasEffectB) {
            return 1; // b效果牌排在a前面
        }

        return CardCompareByNum(a, b);
    }

    /// <summary>
    /// 检查牌型
    /// </summary>
    /// <param name="cardIds">传入的牌堆</param>
    /// <param name="effective">有效组成牌（大小已排好）</param>
    public static ECardCalType CheckCardCalType(List<Proto.CardInfo> cardIds, out List<Proto.CardInfo> effective) {
        // Each predicate that is tried replaces the out list, so on return it holds only the cards
        // of the rank that matched.
        effective = new List<Proto.CardInfo>();
        // RemoveAll mutates the caller's list: empty cards are removed from it, not just skipped.
        cardIds.RemoveAll(c => c.CardId == 0);
        if (cardIds.Count == 0) {
            return ECardCalType.None;
        }

        // Flush five, flush full house, five of a kind and full house are tested only on exactly
        // five cards. With fewer cards, checking falls through to the four-card block, and the
        // block order sets which rank wins.
        if (cardIds.Count == 5) {
            // 从牌型5的情况开始，依次比较，找出最大的牌型
            // 花色五条
            if (IsFlushFive(cardIds, IsSignSpecial(), out effective)) {
                return ECardCalType.FlushFive;
            }

            // 花色葫芦
            if (IsFlushFullHouse(cardIds, IsSignSpecial(), out effective)) {
                return ECardCalType.FlushFullHouse;
            }

            // 五条
            if (IsFiveOfAKind(cardIds, out effective)) {
                return ECardCalType.FiveOfAKind;
            }

            // 葫芦
            if (IsFullHouse(cardIds, out effective)) {
                return ECardCalType.FullHouse;
            }
        }

        if (cardIds.Count >= 4) {
            // 同花顺
            if (IsStraightFlush(cardIds, IsNumSpacial(), IsStraightSpecial(), IsSignSpecial(), out effective)) {
                return ECardCalType.StraightFlush;
            }

            // 四条
            if (IsFourOfAKind(cardIds, out effective)) {
                return ECardCalType.FourOfAKind;
            }

            // 同花
            if (IsFlush(cardIds, IsNumSpacial(), IsSignSpecial(), out effective)) {
                return ECardCalType.Flush;
            }

            // 顺子
            if (IsStraight(cardIds, IsNumSpacial(), IsStraightSpecial(), out effective)) {
                return ECardCalType.Straight;
            }

            // 两对
            if (CheckPairCount(cardIds, out effective) == 2) {
                return ECardCalType.TwoPair;
            }
        }

        if (cardIds.Count >= 3) {
            // 三条
            if (IsThreeOfAKind(cardIds, out effective)) {
                return ECardCalType.ThreeOfAKind;
            }
        }

        if (cardIds.Count >= 2) {
            // 一对
            if (CheckPairCount(cardIds, out effective) == 1) {
                return ECardCalType.OnePair;
            }
        }

        // 高牌
        var tempEffective = new List<Proto.CardInfo>();
        // High card is the single best card in effect-first order. cardIds is non-empty here, so
        // First has an element to return.
        tempEffective.Add(cardIds
            .OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect))
            .First());
        effective = tempEffective;
        return ECardCalType.HighCard;
    }

    #region 牌型判断函数

    private static bool IsFlushFive(List<Proto.CardInfo> cards, bool isSignSpecial,
        out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        var cardIds = cards.Select(c => c.CardId).ToList();

        // Needs five cards of one number and five of one suit after folding; with exactly five
        // cards, both counts mean every card matches.
        if (CheckSameNumCount(cardIds) == 5 && CheckSameSignCount(cardIds, isSignSpecial) == 5) {
            effective = new List<Proto.CardInfo>(cards);
            return true;
        }

        return false;
    }

    private static bool IsFlushFullHouse(List<Proto.CardInfo> cards, bool isSignSpecial,
        out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        var cardIds = cards.Select(c => c.CardId).ToList();

        // All five cards must share a suit after folding; IsFullHouse then supplies the ordered
        // three-plus-two list.
        if (CheckSameSignCount(cardIds, isSignSpecial) == 5) {
            if (IsFullHouse(cards, out effective)) {
                return true;
            }
        }

        return false;
    }

    private static bool IsFiveOfAKind(List<Proto.CardInfo> cards, out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        var cardIds = cards.Select(c => c.CardId).ToList();

        // All five cards share one number, and they are returned in input order.
        if (CheckSameNumCount(cardIds) == 5) {
            effective = new List<Proto.CardInfo>(cards);
            return true;
        }

        return false;
    }

    private static bool IsFullHouse(List<Proto.CardInfo> cards, out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        // Only numbers with at least two cards count. Example: 9,9,9,4,4 gives two groups, of
        // sizes 3 and 2. By contrast, 9,9,4,4,7 also gives two groups but none of three, so it
        // fails below.
        var groups = cards.GroupBy(c => GetCardNum(c.CardId)).Where(g => g.Count() >= 2).ToList();

        if (groups.Count != 2) {
            return false;
        }

        // 找出三条部分和对子部分
        var threeGroup = groups.FirstOrDefault(g => g.Count() >= 3);
        // The pair is whichever other group has two or more cards. Both parts are trimmed to 3 and
        // 2 cards in effect-first order, with the triple first.
        var twoGroup = groups.FirstOrDefault(g => g != threeGroup && g.Count() >= 2);
        if (threeGroup == null || twoGroup == null) {
            return false;
        }

        // 葫芦比较时考虑效果（按优先排序）
        var threeCards = threeGroup.OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect)).Take(3).ToList();
        var twoCards = twoGroup.OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect)).Take(2).ToList();
        effective = threeCards.Concat(twoCards).ToList();
        return true;
    }

    private static bool IsStraightFlush(List<Proto.CardInfo> cards, bool isNumSpecial, bool isStraightSpecial,
        bool isSignSpecial, out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        // With the number buff, four cards suffice; otherwise five are needed.
        int requiredCards = isNumSpecial ? 4 : 5;

        // 相同ID的卡牌只保留一张（取优先排序后的）
        var uniqueByNum = new Dictionary<int, Proto.CardInfo>();
        // Deduplication is by full CardId, so cards of the same number but a different suit all
        // stay. For a repeated id, the effect-first winner is kept.
        foreach (var card in cards) {
            if (!uniqueByNum.ContainsKey(card.CardId) || CompareCardInfoWithEffect(card, uniqueByNum[card.CardId]) < 0) {
                // 当前卡牌优先级更高（优先排序结果为负），保留当前卡牌
                uniqueByNum[card.CardId] = card;
            }
        }

        var uniqueCards = uniqueByNum.Values.ToList();

        if (uniqueCards.Count < requiredCards) {
            return false;
        }

        // 按花色分组
        var grouped = new Dictionary<int, List<Proto.CardInfo>>();
        foreach (var card in uniqueCards) {
            // Suit comes from the id arithmetic and is folded when the suit buff is on, matching
            // CheckSameSignCount.
            int signToUse = GetCardSign(card.CardId);

            if (isSignSpecial) {
                if (signToUse == 1001) {
                    signToUse = 1003;
                }
                else if (signToUse == 1002) {
                    signToUse = 1004;
                }
            }

            if (!grouped.ContainsKey(signToUse)) {
                grouped.Add(signToUse, new List<Proto.CardInfo>());
            }

            grouped[signToUse].Add(card);
        }

        // 在每个花色分组中查找顺子，找到最大的顺子
        List<Proto.CardInfo> bestStraight = null;
        foreach (var group in grouped) {
            if (group.Value.Count >= requiredCards) {
                // Sorted by descending number, then effect-first within a number, so the bucket
                // built in GetMaxStraightFromCards starts from the preferred copy.
                var grouped_sorted = group.Value
                    .OrderByDescending(c => GetCardNum(c.CardId))
                    .ThenBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect))
                    .ToList();
                // A five-card straight is tried first. A shorter one is tried only when the number
                // buff has lowered requiredCards.
                var currentStraight = GetMaxStraightFromCards(grouped_sorted, isStraightSpecial, 5);

                // 如果找不到5张的顺子，尝试找4张的顺子
                if (currentStraight == null && requiredCards < 5) {
                    currentStraight = GetMaxStraightFromCards(grouped_sorted, isStraightSpecial, requiredCards);
                }

                // 选择数字和最大的
                if (currentStraight != null) {
                    // Across suits, a longer straight wins. At equal length, the one with higher
                    // numbers from the top down wins, per CompareStraightLists.
                    if (bestStraight == null || currentStraight.Count > bestStraight.Count || (currentStraight.Count == bestStraight.Count && CompareStraightLists(currentStraight, bestStraight) > 0)) {
                        bestStraight = currentStraight;
                    }
                }
            }
        }

        if (bestStraight != null) {
            effective = bestStraight;
            return true;
        }

        return false;
    }

    // 从排序好的卡牌中找出最长的顺子
    private static List<Proto.CardInfo> GetMaxStraightFromCards(List<Proto.CardInfo> sortedCards, bool isStraightSpecial,
        int needCount) {
        // 按数字分组并找出唯一的数值
        var numGroups = new Dictionary<int, List<Proto.CardInfo>>();
        // Buckets cards by number, keeping the input order within each bucket.
        foreach (var card in sortedCards) {
            int num = GetCardNum(card.CardId);
            if (!numGroups.ContainsKey(num)) {
                numGroups.Add(num, new List<Proto.CardInfo>());
            }

            numGroups[num].Add(card);
        }

        // 对每个数字的卡牌按优先级排序（取优先级最高的卡牌）
        foreach (var group in numGroups) {
            // After this sort, index 0 of each bucket is the effect-first card that the result
            // loop takes.
            group.Value.Sort(CompareCardInfoWithEffect);
        }

        // 获取所有不同的数字值
        var uniqueNums = numGroups.Keys.OrderByDescending(n => n).ToList();

        // Fewer distinct numbers than needCount cannot form a straight; null tells the caller
        // there is no match.
        if (uniqueNums.Count < needCount) {
            return null;
        }

        // 特殊处理A和10-A顺子（A可以作为14或1）
        // 为方便处理，将A转换为14和1
        var nums = new List<int>(uniqueNums);
        // Ace (14) is also offered as 1 so that a low run ending in it can match. The result loop
        // maps 1 back to the card stored under 14.
        if (nums.Contains(14) && !nums.Contains(1)) {
            nums.Add(1);
        }

        nums.Sort((a, b) => b.CompareTo(a));

        // 寻找顺子（使用滑动窗口）
        List<int> bestStraightNums = null;
        // Tests each window of needCount neighbours in the descending list. Example with needCount
        // 5 and no gap buff: nums 14,13,12,11,10,9,1 accept i=0 and i=1, reject i=2 on the gap 9
        // to 1, and keep i=0 as the greater window.
        for (int i = 0; i <= nums.Count - needCount; i++) {
            // 从i开始尝试构建顺子（降序排列时，前一个数字减去当前数字等于1）
            int consecutiveCount = 1;
            for (int j = i; j < i + needCount - 1; j++) {
                // The list is descending with distinct values, so the gap is positive. The limit
                // is 1 normally and 2 with the straight buff; a break leaves consecutiveCount
                // short of needCount.
                int gap = nums[j] - nums[j + 1];
                if (gap > (isStraightSpecial ? 2 : 1)) {
                    break;
                }

                consecutiveCount++;
            }

            // 如果找到足够长度的顺子
            if (consecutiveCount >= needCount) {
                var currentNums = nums.GetRange(i, needCount);
                // 如果这是目前找到的最大顺子，则更新最佳顺子
                if (bestStraightNums == null || CompareNumLists(currentNums, bestStraightNums) > 0) {
                    bestStraightNums = currentNums;
                }
            }
        }

        if (bestStraightNums == null) {
            return null;
        }

        // 将数字转换为卡片（数字1对应A，即14的卡牌）
        var resultCards = new List<Proto.CardInfo>();
        foreach (int num in bestStraightNums) {
            int actualNum = num == 1 ? 14 : num;
            if (numGroups.ContainsKey(actualNum)) {
                resultCards.Add(numGroups[actualNum][0]); // 每个数字只取一张牌
            }
        }

        // 确保找到的顺子长度等于所需卡牌数量
        if (resultCards.Count != needCount) {
            return null;
        }

        return resultCards;
    }

    private static bool IsFourOfAKind(List<Proto.CardInfo> cards, out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        // Keeps the highest number that has four or more cards; only four of its cards are
        // returned, chosen effect-first.
        var groups = cards.GroupBy(c => GetCardNum(c.CardId)).Where(g => g.Count() >= 4).OrderByDescending(g => g.Key);

        if (!groups.Any()) {
            return false;
        }

        var group = groups.First();
        // 四条部分按优先排序
        effective = group.OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect)).Take(4).ToList();
        return true;
    }

    private static bool IsFlush(List<Proto.CardInfo> cards, bool isNumSpecial, bool isSignSpecial,
        out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        // Same threshold as IsStraightFlush: 4 with the number buff, otherwise 5.
        int requiredCards = isNumSpecial ? 4 : 5;

        // 按花色分组
        var grouped = new Dictionary<int, List<Proto.CardInfo>>();
        foreach (var card in cards) {
            int signToUse = GetCardSign(card.CardId);

            if (isSignSpecial) {
                if (signToUse == 1001) {
                    signToUse = 1003;
                }
                else if (signToUse == 1002) {
                    signToUse = 1004;
                }
            }

            if (!grouped.ContainsKey(signToUse)) {
                grouped.Add(signToUse, new List<Proto.CardInfo>());
            }

            grouped[signToUse].Add(card);
        }

        // 找出最大的同花
        List<Proto.CardInfo> bestFlush = null;
        foreach (var group in grouped) {
            if (group.Value.Count >= requiredCards) {
                // 如果同花牌张数大于等于5（非特殊情况）或等于4（特殊情况）
                // 按优先排序后取卡牌
                int takeCount = group.Value.Count >= 5 ? 5 : requiredCards;
                var currentFlush = group.Value
                    .OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect))
                    .Take(takeCount)
                    .ToList();

                // Between suits, more cards wins. At equal count, CompareCardLists picks the
                // stronger set card by card.
                if (bestFlush == null || currentFlush.Count > bestFlush.Count ||
                    (currentFlush.Count == bestFlush.Count && CompareCardLists(currentFlush, bestFlush) > 0)) {
                    bestFlush = currentFlush;
                }
            }
        }
        if (bestFlush != null) {
            effective = bestFlush;
            return true;
        }

        return false;
    }

    private static bool IsStraight(List<Proto.CardInfo> cards, bool isNumSpecial, bool isStraightSpecial,
        out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        int requiredCards = isNumSpecial ? 4 : 5;

        // 将相同数字的卡牌分组，每个数字只保留一张卡牌（取优先级最高的）
        var uniqueByNum = new Dictionary<int, Proto.CardInfo>();
        // Unlike IsStraightFlush, deduplication here is by number, keeping one card per number
        // regardless of suit, chosen effect-first.
        foreach (var card in cards) {
            int num = GetCardNum(card.CardId);
            if (!uniqueByNum.ContainsKey(num) || CompareCardInfoWithEffect(card, uniqueByNum[num]) < 0) {
                // 当前卡牌优先级更高（优先排序结果为负），或者还没有保存该数字的卡牌
                uniqueByNum[num] = card;
            }
        }

        // 获取所有不重复的数字值
        var uniqueNums = new List<int>(uniqueByNum.Keys.OrderByDescending(n => n));

        if (uniqueNums.Count < requiredCards) {
            return false;
        }

        // 特殊处理A和10-A顺子（A可以作为14或1）
        var nums = new List<int>(uniqueNums);
        if (nums.Contains(14) && !nums.Contains(1)) {
            nums.Add(1);
        }

        nums.Sort((a, b) => b.CompareTo(a));

        // 寻找最长的顺子
        List<int> bestStraightNums = null;
        // Lengths are tried from 5 down to requiredCards, and the loop stops at the first length
        // that yields any straight, so within this method a five-card straight beats a four-card
        // one.
        for (int length = 5; length >= requiredCards && bestStraightNums == null; length--) {
            for (int i = 0; i <= nums.Count - length; i++) {
                // 从i开始尝试构建length张牌的顺子
                int consecutiveCount = 1;
                for (int j = i; j < i + length - 1; j++) {
                    int gap = nums[j] - nums[j + 1];
                    // 排序后的数字是降序排列，前一个数字减去当前数字等于1
                    if (gap > (isStraightSpecial ? 2 : 1)) {
                        break;
                    }

                    consecutiveCount++;
                }

                // 如果找到足够长度的顺子
                if (consecutiveCount >= length) {
                    var currentNums = nums.GetRange(i, length);
                    // 如果这是目前找到的最大顺子，则更新最佳顺子
                    if (bestStraightNums == null || CompareNumLists(currentNums, bestStraightNums) > 0) {
                        bestStraightNums = currentNums;
                    }
                }
            }
        }

        if (bestStraightNums == null) {
            return false;
        }

        // 将数字转换为卡片（每个数字只有一张卡牌）
        var resultCards = new List<Proto.CardInfo>();
        // Value 1 stands for the ace and maps back to the card stored under 14.
        foreach (int num in bestStraightNums) {
            int actualNum = num == 1 ? 14 : num;
            if (uniqueByNum.ContainsKey(actualNum)) {
                resultCards.Add(uniqueByNum[actualNum]);
            }
        }

        effective = resultCards;
        return true;
    }

    private static bool IsThreeOfAKind(List<Proto.CardInfo> cards, out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();
        // The highest number with three or more cards wins, and three of its cards are returned
        // effect-first.
        var groups = cards.GroupBy(c => GetCardNum(c.CardId)).Where(g => g.Count() >= 3).OrderByDescending(g => g.Key);

        if (!groups.Any()) {
            return false;
        }

        var group = groups.First();
        // 三条部分按优先排序
        effective = group.OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect)).Take(3).ToList();
        return true;
    }

    private static int CheckPairCount(List<Proto.CardInfo> cards, out List<Proto.CardInfo> effective) {
        effective = new List<Proto.CardInfo>();

        // Each qualifying number contributes its two effect-first cards, and groups are ordered by
        // descending number, so index 0 is the highest pair.
        var grouped = cards.GroupBy(c => GetCardNum(c.CardId))
            .Where(g => g.Count() >= 2)
            .OrderByDescending(g => g.Key)
            .Select(g => g.OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect)).Take(2).ToList())
            .ToList();

        if (grouped.Count >= 2) {
            // 有两对，按从大到小顺序排列
            effective = grouped[0].Concat(grouped[1]).ToList();
            return 2;
        }

        if (grouped.Count == 1) {
            // 只有一对
            effective = grouped[0];
            return 1;
        }

        return 0;
    }

    #endregion

    #region 辅助方法

    /// <summary>
    /// Returns the size of the largest same-number group among raw ids, or 0 for null or empty
    /// input. Example: numbers 7,7,7,2,9 give 3.
    /// </summary>
    private static int CheckSameNumCount(List<int> cardIds) {
        if (cardIds == null || cardIds.Count == 0) {
            return 0;
        }

        var counts = cardIds
            .Select(c => GetCardNum(c))
            .GroupBy(v => v)
            .Select(g => g.Count());

        if (!counts.Any()) {
            return 0;
        }

        return counts.Max();
    }

    // 增加参数isSignSpecial判断是否使用大花色特效
    private static int CheckSameSignCount(List<int> cardIds, bool isSignSpecial = false) {
        // Returns the largest count of cards sharing a suit code, after the same folding of 1001
        // into 1003 and 1002 into 1004 used elsewhere. Null or empty input gives 0.
        if (cardIds == null || cardIds.Count == 0) {
            return 0;
        }

        var signCounts = new Dictionary<int, int>();
        for (int i = 0; i < cardIds.Count; i++) {
            var card = cardIds[i];
            int sign = GetCardSign(card);

            // 如果有大花色特效，1001与1003视为相同，1002与1004视为相同
            if (isSignSpecial) {
                if (sign == 1001) {
                    sign = 1003;
                }
                else if (sign == 1002) {
                    sign = 1004;
                }
            }

            if (!signCounts.ContainsKey(sign)) {
                signCounts.Add(sign, 0);
            }

            signCounts[sign]++;
        }

        int maxCount = 0;
        foreach (var count in signCounts) {
            if (count.Value > maxCount) {
                maxCount = count.Value;
            }
        }

        return maxCount;
    }

    /// <summary>
    /// 比较两个数字列表大小，先比较大数，如果相同则比较下一位
    /// </summary>
    /// <param name="a">第一个数字列表</param>
    /// <param name="b">第二个数字列表</param>
    /// <returns>1表示a更大，-1表示b更大，0表示相同</returns>
    private static int CompareNumLists(List<int> a, List<int> b) {
        // Only the common prefix is compared, so lists of different length that agree on it return
        // 0. Example: [13,12,11] vs [13,12,10] returns 1 at the third position.
        for (int i = 0; i < a.Count && i < b.Count; i++) {
            if (a[i] != b[i]) {
                return a[i] > b[i] ? 1 : -1;
            }
        }

        // 如果前面的数字都相同，则视为相同
        return 0;
    }

    /// <summary>
    /// 比较两个卡牌列表大小（按数字和花色），考虑效果
    /// </summary>
    /// <param name="a">第一个卡牌列表</param>
    /// <param name="b">第二个卡牌列表</param>
    /// <returns>在考虑效果和数字后，按花色顺序比较</returns>
    private static int CompareCardLists(List<Proto.CardInfo> a, List<Proto.CardInfo> b) {
        // 先按通用的优先排序规则对列表排序
        var sortedA = a.OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect)).ToList();
        // Both lists are sorted effect-first before the positional comparison, so their input
        // order does not affect the result.
        var sortedB = b.OrderBy(c => c, Comparer<Proto.CardInfo>.Create(CompareCardInfoWithEffect)).ToList();

        // 逐个比较卡牌
        for (int i = 0; i < sortedA.Count && i < sortedB.Count; i++) {
            // Example: top cards with points 13 and 12 make the comparator return -1, which is
            // negated to 1, meaning a is stronger.
            int comparison = CompareCardInfoWithEffect(sortedA[i], sortedB[i]);
            if (comparison != 0) {
                return -comparison; // 因为优先排序是按优先级降序，需要取反
            }
        }

        return 0;
    }


    /// <summary>
    /// 比较两个顺子列表的大小（不考虑花色）
    /// </summary>
    /// <param name="a">第一个顺子牌列表</param>
    /// <param name="b">第二个顺子牌列表</param>
    /// <returns>1表示a更大，-1表示b更大，0表示相同</returns>
    private static int CompareStraightLists(List<Proto.CardInfo> a, List<Proto.CardInfo> b) {
        // 首先将卡牌映射到数字值
        var aNumbers = a.Select(c => GetCardNum(c.CardId)).ToList();
        // Numbers come from id arithmetic, so an ace used low in a straight is compared as 14 in
        // its position, not as 1.
        var bNumbers = b.Select(c => GetCardNum(c.CardId)).ToList();

        // 比较数字列表大小
        return CompareNumLists(aNumbers, bNumbers);
    }

    /// <summary>
    /// 获取牌面对应的花色
    /// </summary>
    public static int GetCardSign(int cardId) {
        // The suit is the id divided by 100; example: 100312 gives 1003.
        return cardId / 100;
    }

    /// <summary>
    /// 获取牌面对应的数字
    /// </summary>
    public static int GetCardNum(int cardId) {
        // The number is the last two decimal digits of the id; example: 100312 gives 12.
        return cardId % 100;
    }

    /// <summary>
    /// 根据卡牌ID返回卡牌的类型
    /// </summary>
    public static ECardType GetCardType(int cardID) {
        // Config Type values 1 and 4 both map to PackCard, 2 and 3 map to their own types, and any
        // other value yields None.
        var type = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(cardID).Type;
        switch (type) {
            case 1:
                return ECardType.PackCard;
            case 2:
                return ECardType.FuncCard;
            case 3:
                return ECardType.LevelCard;
            case 4:
                return ECardType.PackCard;
        }

        return ECardType.None;
    }

    #endregion
}
