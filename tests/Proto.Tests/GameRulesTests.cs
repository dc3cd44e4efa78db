using System;
using System.Collections.Generic;
using System.Linq;
using Proto;
using UnityEngine;
using Xunit;

/// The rules the Game scene's jobs rest on, through the client's classes: CardUtility's hand evaluation with the
/// preview's scoring (PokerScoreConfig chip + each scoring card's PokerConfig chip, x Mulpty, as
/// GameControlStableBase.ShowSelectCardCalc adds them), the buff lookup every cost check reads (buff 20050 keeps its
/// first parameter back from the money: `money - value >= cost`), and DataMgr's
/// container moves in a match.
[Collection("Engine")]
public class GameRulesTests
{
    static List<CardInfo> Cards(params int[] ids) => ids.Select((id, i) => new CardInfo { Guid = i + 1, CardId = id }).ToList();

    [Theory]
    [InlineData(new[] { 100414, 100314, 100413, 100313, 100412 }, ECardCalType.TwoPair, 4, 57, 3)]      // 15 + 11 + 11 + 10 + 10
    [InlineData(new[] { 100412, 100312 }, ECardCalType.OnePair, 2, 30, 2)]                             // 10 + 10 + 10
    [InlineData(new[] { 100402, 100404, 100410, 100412, 100414 }, ECardCalType.Flush, 5, 67, 6)]       // 30 + 2 + 4 + 10 + 10 + 11
    [InlineData(new[] { 100410, 100411, 100412, 100413, 100414 }, ECardCalType.StraightFlush, 5, 96, 9)]
    [InlineData(new[] { 100402, 100313 }, ECardCalType.HighCard, 1, 15, 1)]                            // the king alone scores
    public void HandEvaluation_TypeScoringCardsAndPreviewScore(int[] ids, ECardCalType type, int scoring, long chip, long mulpty)
    {
        ClientSetup.NewDataMgr();
        ECardCalType got = CardUtility.CheckCardCalType(Cards(ids), out List<CardInfo> effective);
        Assert.Equal(type, got);
        Assert.Equal(scoring, effective.Count);

        PokerScoreConfig score = MgrSingleton<ConfigMgr>.Instance.GetCardScoreConfig((int)got, 1);
        long sum = score.Chip + effective.Sum(c => (long)MgrSingleton<ConfigMgr>.Instance.GetCardConfig(c.CardId).EffectParams[0][0]);
        Assert.Equal(chip, sum);
        Assert.Equal(mulpty, score.Mulpty);
    }

    [Fact]
    public void CostReserve_Buff20050_IsSeenOnceTheServerListsIt_AndIsWorthItsFirstParameter()
    {
        DataMgr data = ClientSetup.NewDataMgr();
        data.ModifyGameBuff(new F2C_NotifyBuffList { Buffs = new List<BuffInfo>() });
        Assert.False(data.GameHasBuff(new List<int> { 20050 }));
        data.ModifyGameBuff(new F2C_NotifyBuffList { Buffs = new List<BuffInfo> { new BuffInfo { Guid = 7, BuffId = 20050, bCanDelete = 1 } } });
        Assert.True(data.GameHasBuff(new List<int> { 20050 }));
        Assert.Equal(1, MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(20050).EffectParams[0][0]);
        data.RemoveGameBuff(new F2C_BuffRemoved { Guid = new List<long> { 7 } });
        Assert.False(data.GameHasBuff(new List<int> { 20050 }));
    }

    [Fact]
    public void ContainerMove_InAMatch_LootFromTheTemporaryBoxToThePack_KeepsTheIndexAndGridOrder()
    {
        DataMgr data = ClientSetup.NewDataMgr();
        var pack = new ContainerDetail { Guid = "pack", ConfigId = 3, Items = new List<ItemDetail> { new ItemDetail { Guid = "a", ItemId = 2001, Count = 1, Grid = new GridPosition { X = 2, Y = 0 } } } };
        var temp = new ContainerDetail { Guid = "temp", ConfigId = 4, Items = new List<ItemDetail> { new ItemDetail { Guid = "b", ItemId = 2001, Count = 1, Grid = new GridPosition { X = 0, Y = 0 } } } };
        data.ModifyContainer(pack.Guid, pack);
        data.ModifyContainer(temp.Guid, temp);
        var seen = new List<string>();
        Action<string, ContainerDetail> listener = (guid, _) => seen.Add(guid);
        data.AddContainerAction(listener);

        data.OperateContainer("temp", "pack", "b", new GridPosition { X = 0, Y = 0 });
        data.RemoveContainerAction(listener);

        Assert.Empty(data.ContainerDic["temp"].Items);
        Assert.Equal(new[] { "b", "a" }, data.ContainerDic["pack"].Items.Select(i => i.Guid));   // sorted by grid
        Assert.Same(data.ContainerDic["pack"], data.ItemDataDic["b"].Container);
        Assert.Equal(new[] { "temp", "pack" }, seen);

        data.OperateContainer("temp", "pack", "b", new GridPosition { X = 1, Y = 1 });        // no longer there: nothing changes
        Assert.Equal(0, data.ContainerDic["pack"].Items.First(i => i.Guid == "b").Grid.X);
    }
}
