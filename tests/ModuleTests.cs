/*
 * Checks loading: that OnSubModuleLoad reads the shipped config and patches both save methods with
 * postfixes, that OnGameStart prints its line and hooks the events a hero tick and the daily
 * report need, and that a malformed config throws.
 */
using System;
using System.Linq;
using HarmonyLib;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using Xunit;

namespace IndependentHero.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void LoadReadsConfigAndPatchesSavesAndGameStartHooksTheCampaignEvents()
        {
            Host.Start();
            // These are the values of the shipped config.json, which Host.Start restores after
            // every load.
            Assert.True(SubModule.Config.ExcludePlayerClan);
            Assert.Equal(10, SubModule.Config.ReduceRelationWithRuler);
            foreach (string method in new[] { "SaveGame", "LoadSaveGameData" })
                Assert.Equal("independent_hero", Harmony.GetPatchInfo(AccessTools.Method(typeof(MBSaveLoad), method)).Postfixes.Single().owner);
            Assert.Contains("IndependentHero OnGameStart", Host.Log.ToString());

            Host.World();
            Host.Launch();
            Host.Days(1, Host.Get("h"));
            CampaignEvents.DailyTickEvent.Invoke();
            Assert.Contains("Max Clan Disatisfation Rate Among Hero: 0.2", Host.Log.ToString());
        }

        [Fact]
        public void MalformedConfigThrows()
        {
            // The JSON is cut off. Assert.Throws needs the exact type Exception, which reaches the
            // test only because Host.Call does not wrap exceptions.
            Exception error = Assert.Throws<Exception>(() => Host.Start("{ \"excludePlayerClan\": "));
            Assert.Equal("Config Encounter Errors.", error.Message);
        }
    }
}
