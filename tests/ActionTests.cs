/*
 * Tests what the module does once a hero's dissatisfaction reaches 100: he forms a new clan in his
 * own kingdom or another, a clan leader moves his clan to another kingdom, or a member lowers his
 * leader's relation with the ruler. They also check that nothing happens below 100 or to the
 * player's clan, and what the daily report prints. Each test builds the same world with Setup and
 * writes the hero's record fields directly with Dissatisfy. Act then fires a single hero tick, and
 * the test reads the outcome from the objects and from Host.Log.
 */
using IndependentHero.CustomClass;
using TaleWorlds.CampaignSystem;
using TaleWorlds.ObjectSystem;
using Xunit;

namespace IndependentHero.Tests
{
    public class ActionTests
    {
        /// <summary>
        /// The world of Host.World, with clan "d" in kingdom A. f (of followerClan) and x (of otherClan) like h best; g, of h's clan, likes his leader better.
        /// f, g and x are unhappy with their clan and kingdom. h likes the ruler of B better than the ruler of C.
        /// </summary>
        static Hero Setup(string followerClan, string otherClan)
        {
            Host.Start();
            Host.World();
            // Clan "d" gives kingdom A a second clan, so a test can place the follower and the
            // bystander either in h's own clan "c" or in another clan of the same kingdom.
            Host.NewClan("d", MBObjectManager.Instance.GetObject<Kingdom>("A"));
            Hero h = Host.Get("h");
            Hero f = Host.NewHero("f", MBObjectManager.Instance.GetObject<Clan>(followerClan));
            Hero g = Host.NewHero("g", h.Clan);
            Hero x = Host.NewHero("x", MBObjectManager.Instance.GetObject<Clan>(otherClan));
            h.SetPersonalRelation(f, 100);
            h.SetPersonalRelation(x, 100);
            // g's relation with h stays at 0, so the 10 with his leader is the better one, and he
            // is expected to stay behind in both new-clan tests.
            g.SetPersonalRelation(h.Clan.Leader, 10);
            // h has 20 with B's ruler and 0 with the rulers of A and C, and c's leader also has 20
            // with B's ruler. B is therefore the kingdom both h and his leader are expected to
            // move to.
            h.SetPersonalRelation(Host.Get("B_rulers_leader"), 20);
            h.Clan.Leader.SetPersonalRelation(Host.Get("B_rulers_leader"), 20);
            // The first test expects a clan formed from this one to start at tier 3 with 150
            // renown, given tier 4 and the 300 renown added here.
            h.Clan.Tier = 4;
            h.Clan.AddRenown(300, false);
            // Records exist only after the session launches (RecordTests shows GetRecord null
            // before that), so Dissatisfy must come after Launch.
            Host.Launch();
            foreach (Hero hero in new[] { f, g, x })
                Dissatisfy(hero, 60, 60);
            return h;
        }

        static HeroLoyalty Dissatisfy(Hero hero, double clan, double kingdom)
        {
            // GetRecord gives null for a hero without a record, so this throws for heroes that
            // were not recorded at launch.
            HeroLoyalty record = HeroIndependence.GetRecord(hero);
            record.dissatisfactionWithClan = clan;
            record.dissatisfactionWithKingdom = kingdom;
            return record;
        }

        /// <summary>
        /// Set the hero's dissatisfaction and let a day pass for him
        /// </summary>
        static HeroLoyalty Act(Hero hero, double clan, double kingdom)
        {
            HeroLoyalty record = Dissatisfy(hero, clan, kingdom);
            // Only the hero tick for this one hero is fired; the daily report event is not, and
            // the other heroes are not ticked.
            Host.Days(1, hero);
            return record;
        }

        [Fact]
        public void UnhappyWithBothFormsANewClanInTheKingdomWhoseRulerHeLikesBestWithFollowersOfHisOldKingdom()
        {
            Hero h = Setup("d", "B_rulers");
            Clan oldClan = h.Clan;
            // The spouse is in the old clan, and the asserts below expect the marriage to end when
            // h leaves.
            Hero spouse = Host.NewHero("s", oldClan);
            h.Spouse = spouse;
            HeroLoyalty record = Act(h, 100, 100);

            Clan newClan = h.Clan;
            Assert.Same(h, newClan.Leader);
            Assert.Equal(3, newClan.Tier);
            Assert.Equal(150, newClan.Renown);
            Assert.Equal("B", newClan.Kingdom.StringId);
            // x, who belongs to B's ruling clan and not to h's old kingdom, is left out although
            // he likes h as much as f does.
            Assert.Equal(new[] { h, Host.Get("f") }, newClan.Heroes);
            Assert.Null(spouse.Spouse);
            Assert.Contains("h had divorced with s", Host.Log.ToString());
            Assert.Contains("h and 1 other heros has formed new clan " + newClan.Name + " and joined B from A", Host.Log.ToString());
            Assert.Equal(-0.8, record.dissatisfactionWithClan, 6);//Reset, then a day as leader of a clan without fiefs
            Assert.Equal(0, record.dissatisfactionWithKingdom, 6);
        }

        [Fact]
        public void UnhappyWithHisKingdomALeaderTakesHisClanToAnotherKingdom()
        {
            Hero leader = Setup("c", "d").Clan.Leader;
            Act(leader, 0, 100);
            Assert.Equal("B", leader.Clan.Kingdom.StringId);
            Assert.Contains("c has joined B from A", Host.Log.ToString());
        }

        [Fact]
        public void UnhappyWithHisKingdomAMemberCostsHisLeaderRelationWithTheRuler()
        {
            Hero h = Setup("c", "d");
            Hero ruler = Host.Get("A_rulers_leader");
            // With the configured reduction of 10, a relation of 5 ends at -5, and the clan stays
            // in A.
            h.Clan.Leader.SetPersonalRelation(ruler, 5);
            Act(h, 0, 100);
            Assert.Equal(-5, h.Clan.Leader.GetRelation(ruler));
            Assert.Equal("A", h.Clan.Kingdom.StringId);
            Assert.Contains("Relation between c_leader and A_rulers_leader has been reduced due to h", Host.Log.ToString());
        }

        [Fact]
        public void UnhappyWithHisClanFormsANewClanInTheSameKingdomWithFollowersOfHisOldClan()
        {
            Hero h = Setup("c", "d");
            Act(h, 100, 0);
            Assert.Equal("A", h.Clan.Kingdom.StringId);
            Assert.Same(h, h.Clan.Leader);
            Assert.Equal(new[] { h, Host.Get("f") }, h.Clan.Heroes);
            Assert.Contains("h and 1 other heros has formed new clan " + h.Clan.Name + " divided from c", Host.Log.ToString());
        }

        [Fact]
        public void NothingHappensBelowOneHundredNorToThePlayersClan()
        {
            Hero h = Setup("c", "d");
            // At 99 nothing may happen. The player's clan is then set, so even a full 100 must
            // leave h in "c" with his record still at 100.
            Act(h, 99, 99);
            Clan.PlayerClan = h.Clan;
            HeroLoyalty record = Act(h, 100, 100);
            Assert.Equal("c", h.Clan.StringId);
            Assert.Equal(100, record.dissatisfactionWithClan);
            // The only line expected in the log is the one printed by OnGameStart.
            Assert.Equal("", Host.Log.ToString().Replace("IndependentHero OnGameStart\n", ""));
        }

        [Fact]
        public void DailyReportGivesTheHighestDissatisfactionAmongRecords()
        {
            // Every other record is at 60 or lower, so the maximum is 61.237 for the clan, printed
            // rounded to 61.24, and 80 for the kingdom, printed as 80.
            Dissatisfy(Setup("c", "d"), 61.237, 80);
            CampaignEvents.DailyTickEvent.Invoke();
            Assert.Contains("Max Clan Disatisfation Rate Among Hero: 61.24\nMax Kingdom Disatisfation Rate Among Hero: 80\n", Host.Log.ToString());
        }
    }
}
