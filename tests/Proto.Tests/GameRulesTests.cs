using System.Collections.Generic;
using System.Linq;
using Proto;
using UnityEngine;
using Xunit;

/// The rules the Game scene's jobs rest on, through the client's classes: CardUtility's hand evaluation with the
/// preview's scoring (PokerScoreConfig chip + each scoring card's PokerConfig chip, x Mulpty, as
/// GameControlStableBase.ShowSelectCardCalc adds them).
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

    /// A straight shot tilts toward its target on either side (art facing its side, z counter-clockwise).
    [Theory]
    [InlineData(-10f, -10f, 45f)]
    [InlineData(-10f, 10f, 315f)]
    [InlineData(10f, -10f, 315f)]
    [InlineData(10f, 10f, 45f)]
    public void StraightShot_TiltsTowardItsTarget(float x, float y, float z)
    {
        var origin = new GameObject("origin").transform;
        var target = new GameObject("target").transform;
        target.position = new Vector3(x, y, 0);
        var shot = new GameObject("shot");
        shot.AddComponent<ParticleSystem>();
        float tilt = float.NaN;
        shot.AddComponent<ShootEffectHelper>().SetShoot(origin, target, null, h => tilt = h.transform.localEulerAngles.z, null);
        for (int i = 0; i < 5 && float.IsNaN(tilt); i++)
            PlayerLoop.RunFrame(0.02f);
        Assert.Equal(z, (tilt + 360f) % 360f, 1);
    }
}
