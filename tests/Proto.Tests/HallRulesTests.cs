using System.Collections.Generic;
using System.Linq;
using Proto;
using UnityEngine;
using Xunit;

/// The rules the hall's jobs rest on, through the client's own managers: DataMgr's containers (what a warehouse view
/// shows after a move) and its cheat-card strength (what the cheat bag sorts and filters by), with the shipped config.
[Collection("Engine")]
public class HallRulesTests
{
    static ContainerDetail Container(string guid, int configId, params ItemDetail[] items)
    {
        return new ContainerDetail { Guid = guid, ConfigId = configId, Items = items.ToList() };
    }

    static ItemDetail Item(string guid, int itemId, int count, int x)
    {
        return new ItemDetail { Guid = guid, ItemId = itemId, Count = count, Grid = new GridPosition { X = x } };
    }

    [Fact]
    public void Containers_MoveAnItem_CountOnlyTheWarehouse_AndIgnoreUnknownMoves()
    {
        DataMgr dm = ClientSetup.NewDataMgr();
        var seen = new List<string>();
        dm.AddContainerAction((guid, _) => seen.Add(guid));
        dm.ModifyContainer("w", Container("w", 1, Item("a", 3001, 1, 0), Item("b", 2001, 5, 1)));   // warehouse page
        dm.ModifyContainer("bag", Container("bag", 12));                                           // bag
        Assert.Equal(1, dm.GetItemCount(3001));

        dm.OperateContainer("w", "bag", "a", new GridPosition { X = 2, Y = 1 });
        Assert.Equal(new[] { "w", "bag", "w", "bag" }, seen);
        Assert.Equal("b", Assert.Single(dm.ContainerDic["w"].Items).Guid);
        ItemDetail moved = Assert.Single(dm.ContainerDic["bag"].Items);
        Assert.Equal((2, 1), (moved.Grid.X, moved.Grid.Y));
        Assert.Equal("bag", dm.ItemDataDic["a"].Container.Guid);
        Assert.Equal(0, dm.GetItemCount(3001));            // a bag is not the warehouse
        Assert.Equal(1, dm.GetItemCountByGUID("a"));

        // an unknown item or container changes nothing and tells no one
        dm.OperateContainer("w", "bag", "nope", new GridPosition());
        dm.OperateContainer("w", "gone", "b", new GridPosition());
        Assert.Equal(4, seen.Count);
        Assert.Single(dm.ContainerDic["w"].Items);
        Assert.Equal(5, dm.GetItemCount(2001));
    }

    [Fact]
    public void CheatCards_StrengthIsTheWeightedEffects_AndTheQualityColourFollowsIt()
    {
        DataMgr dm = ClientSetup.NewDataMgr();
        // CheatingAttributeConfig 1-3: params 0..50, power 100 each (the server's starter cards)
        CheatDetail Card(float a, float b, float c) => new CheatDetail
        {
            EffectMax = 3, ExEffectConfId1 = 1, ExEffectParams1 = new List<float> { a }, ExEffectConfId2 = 2, ExEffectParams2 = new List<float> { b },
            ExEffectConfId3 = 3, ExEffectParams3 = new List<float> { c },
        };
        var powers = new[] { Card(20, 20, 30), Card(15, 15, 10), Card(10, 15, 50), Card(5, 5, 5) }.Select(dm.GetCheatPower).ToList();
        Assert.Equal(new[] { 140, 80, 150, 30 }, powers);
        Assert.Equal(0, dm.GetCheatPower(new CheatDetail { EffectMax = 1 }));   // empty slots count nothing

        // the bag's quality filter: an effect's share of its attribute's power, in six bands
        Assert.Equal(ColorUtility.GetQualityColor(EColorQualityType.CheatColor, 1), ColorUtility.GetCheatColor(0.29f));
        Assert.Equal(ColorUtility.GetQualityColor(EColorQualityType.CheatColor, 3), ColorUtility.GetCheatColor(0.6f));
        Assert.Equal(ColorUtility.GetQualityColor(EColorQualityType.CheatColor, 6), ColorUtility.GetCheatColor(1f));
    }
}
