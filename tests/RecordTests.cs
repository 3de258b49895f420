/*
 * Checks which heroes get loyalty records and how records are saved. At session launch, children
 * and heroes of a mercenary clan without a kingdom are left out, and a hero coming of age is added
 * once. A record saved with the game is stored under CampaignSaves, named by game id and save
 * name, and it comes back only when a campaign with the same id starts after loading.
 */
using System;
using System.IO;
using IndependentHero.CustomClass;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using Xunit;

namespace IndependentHero.Tests
{
    public class RecordTests
    {
        [Fact]
        public void SessionLaunchRecordsValidHeroesOnceAndAHeroComingOfAge()
        {
            Host.Start();
            Host.World();
            Hero child = Host.NewHero("child", Host.Get("h").Clan);
            child.IsChild = true;
            // The mercenary clan has no kingdom, and its leader must not get a record.
            Host.NewClan("sellswords", null).IsClanTypeMercenary = true;
            Host.Launch();
            Assert.Equal(5, HeroIndependence.heroLoyalties.Count);//Three rulers, c_leader and h
            Assert.Null(HeroIndependence.GetRecord(child));
            Assert.Null(HeroIndependence.GetRecord(Host.Get("sellswords_leader")));

            child.IsChild = false;
            CampaignEvents.HeroComesOfAgeEvent.Invoke(child);
            // Firing the event twice for the same hero must still leave one record.
            CampaignEvents.HeroComesOfAgeEvent.Invoke(child);
            Assert.Single(HeroIndependence.heroLoyalties, x => x.hero == child);
            Assert.Equal(6, HeroIndependence.heroLoyalties.Count);
        }

        [Fact]
        public void SavedDissatisfactionComesBackInANewSessionOfTheSameGameOnly()
        {
            Host.Start();
            Host.World();
            Host.Launch();
            HeroIndependence.GetRecord(Host.Get("h")).dissatisfactionWithClan = 42.5;
            HeroIndependence.GetRecord(Host.Get("h")).dissatisfactionWithKingdom = -7;
            string gameId = Campaign.Current.UniqueGameId;
            MBSaveLoad.SaveGame("test");
            // The save postfix writes the records to a file named by the campaign's id, the save
            // name and "HeroLoyaltyRecord.xml".
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "CampaignSaves", gameId + "_test_HeroLoyaltyRecord.xml")));

            MBSaveLoad.LoadSaveGameData("test");
            // The same id is given back, as a loaded game would have, so the saved values are read
            // into the new session's records at launch.
            Host.Start(uniqueGameId: gameId);
            Host.World();
            Host.Launch();
            HeroLoyalty loaded = HeroIndependence.GetRecord(Host.Get("h"));
            Assert.Equal(42.5, loaded.dissatisfactionWithClan);
            Assert.Equal(-7, loaded.dissatisfactionWithKingdom);

            Host.Start();//A new game in the same process
            Host.World();
            Host.Launch();
            // A new id gives fresh records, one per hero and in the same order as Hero.All, with
            // nothing kept from the saved game.
            Assert.Equal(Hero.All, HeroIndependence.heroLoyalties.ConvertAll(x => x.hero));
            Assert.Equal(0, HeroIndependence.GetRecord(Host.Get("h")).dissatisfactionWithClan);
        }
    }
}
