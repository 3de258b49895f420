/*
 * Checks the daily loyalty and dissatisfaction arithmetic. One test uses a config with multipliers
 * of 2 for the clan and 0.5 for the kingdom; the other uses the shipped config to show how clan
 * leaders and rulers count themselves and how fiefs count. Values are read from the hero's record
 * after a number of hero ticks.
 */
using IndependentHero.CustomClass;
using TaleWorlds.CampaignSystem;
using Xunit;

namespace IndependentHero.Tests
{
    public class LoyaltyTests
    {
        [Fact]
        public void DailyTicksAddDissatisfactionFromTraitsFiefsAndRelationsTimesTheMultipliers()
        {
            // The config is written with unquoted keys, and the module accepts it.
            Host.Start("{excludePlayerClan: true, dailyClanDissatisfactionRateMultiplier: 2, dailyKingdomDissatisfactionRateMultiplier: 0.5, reduceRelationWithRuler: 10}");
            Host.World();
            Hero h = Host.Get("h");
            h.SetTraitLevel(DefaultTraits.Honor, 1);
            h.SetTraitLevel(DefaultTraits.Calculating, 2);
            h.SetPersonalRelation(h.Clan.Leader, -100);
            Clan.PlayerClan = h.Clan;//Kept out of any action, so that the clamp at 100 shows
            Host.Launch();

            Host.Days(10, h);
            HeroLoyalty record = HeroIndependence.GetRecord(h);
            Assert.Equal(-100, record.loyaltyWithClan);//10 - 20 - 20 (no fief) - 100, clamped
            Assert.Equal(-30, record.loyaltyWithKingdom);//10 - 20 - 20 + 0 with the ruler
            Assert.Equal(20, record.dissatisfactionWithClan, 6);//1 a day, times 2
            Assert.Equal(1.5, record.dissatisfactionWithKingdom, 6);//0.3 a day, times 0.5

            // After 60 days the clan value would be 20 + 50 × 2 = 120, clamped to 100. The kingdom
            // value is 1.5 + 50 × 0.3 × 0.5 = 9.
            Host.Days(50, h);
            Assert.Equal(100, record.dissatisfactionWithClan, 6);
            Assert.Equal(9, record.dissatisfactionWithKingdom, 6);
        }

        [Fact]
        public void LeadersCountFullRelationWithThemselvesAndFiefsRaiseLoyalty()
        {
            Host.Start();
            Host.World();
            Hero leader = Host.Get("c_leader");
            Hero ruler = Host.Get("A_rulers_leader");
            leader.Clan.NumFiefs = 2;
            leader.SetPersonalRelation(ruler, -50);
            Host.Launch();

            // The ruler is ticked as well, so his own record is updated and can be checked below.
            Host.Days(1, leader, ruler);
            HeroLoyalty leaderRecord = HeroIndependence.GetRecord(leader);
            Assert.True(leaderRecord.isClanLeader && !leaderRecord.isKingdomLeader);
            Assert.Equal(100, leaderRecord.loyaltyWithClan);//20 + 100, clamped
            Assert.Equal(-30, leaderRecord.loyaltyWithKingdom);//20 - 50
            // A loyalty of 100 gives -1 a day, against the +1 a day that h gets at -100 in the
            // test above.
            Assert.Equal(-1, leaderRecord.dissatisfactionWithClan, 6);
            HeroLoyalty rulerRecord = HeroIndependence.GetRecord(ruler);
            Assert.True(rulerRecord.isKingdomLeader);
            Assert.Equal(80, rulerRecord.loyaltyWithKingdom);//-20 + 100
        }
    }
}
