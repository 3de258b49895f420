/*
 * Stands in for the game during the tests. Start loads the module named in SubModule.xml, swaps in
 * a given config only while it loads, and starts a campaign. The stub Campaign constructor resets
 * the object manager, the events and PlayerClan, so World, NewClan and NewHero must run after
 * Start. Launch fires the session launch, and Days fires hero ticks. Log, the config file, the
 * console and the stub statics are shared by every test, which is why parallel runs are disabled.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using HarmonyLib;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.ObjectSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IndependentHero.Tests
{
    /// <summary>
    /// Does the game's part for the tests: loads the module, starts a campaign, builds its world and fires its events
    /// </summary>
    static class Host
    {
        /// <summary>
        /// Start overwrites this file with the test's config for the load and writes the shipped
        /// text back afterwards.
        /// </summary>
        public static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, "config.json");
        /// <summary>
        /// Replaced on each Start, so it holds only the console output of the current test from
        /// OnGameStart on.
        /// </summary>
        public static StringWriter Log;

        /// <summary>
        /// Load the module with the given config.json (else the shipped one) and start a campaign, new or with the id of a saved game
        /// </summary>
        public static void Start(string config = null, string uniqueGameId = null)
        {
            XElement subModule = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml")).Descendants("SubModule").Single();
            Assembly dll = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, subModule.Element("DLLName").Attribute("value").Value));
            object module = Activator.CreateInstance(dll.GetType(subModule.Element("SubModuleClassType").Attribute("value").Value));
            // The shipped text is read before anything is written, so the finally block can
            // restore it even when a malformed config makes the load throw.
            string shipped = File.ReadAllText(ConfigPath);
            // Removes patches left by an earlier Start in the same process, so each save method
            // carries a single postfix from this id, as ModuleTests checks.
            new Harmony("independent_hero").UnpatchAll("independent_hero");
            try
            {
                if (config != null)
                    File.WriteAllText(ConfigPath, config);
                Call(module, "OnSubModuleLoad");
            }
            finally
            {
                File.WriteAllText(ConfigPath, shipped);
            }
            Log = new StringWriter();
            Console.SetOut(Log);
            // The campaign is created here, before the module hooks its events, because the
            // constructor replaces every event object.
            Call(module, "OnGameStart", new Game(new Campaign(uniqueGameId)), new CampaignGameStarter());
        }

        /// <summary>
        /// The hooks are non-public instance methods. DoNotWrapExceptions lets an exception from
        /// the module reach the caller as itself, not inside a TargetInvocationException, which
        /// MalformedConfigThrows relies on.
        /// </summary>
        static void Call(object module, string method, params object[] args) =>
            typeof(SubModule).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(module, BindingFlags.DoNotWrapExceptions, null, args, null);

        /// <summary>
        /// Kingdoms A, B and C, each ruled by its clan "A_rulers"...; clan "c" of kingdom A, led by "c_leader", with member "h"
        /// </summary>
        public static void World()
        {
            MBObjectManager.Instance.CreateObject<Settlement>("town");
            Kingdom a = NewKingdom("A");
            NewKingdom("B");
            NewKingdom("C");
            NewHero("h", NewClan("c", a));
        }

        public static Kingdom NewKingdom(string id)
        {
            Kingdom kingdom = MBObjectManager.Instance.CreateObject<Kingdom>(id);
            kingdom.Name = new TextObject(id);
            // The ruling clan's leader gets the id "A_rulers_leader" and so on, which the tests
            // look up by name.
            kingdom.RulingClan = NewClan(id + "_rulers", kingdom);
            return kingdom;
        }

        public static Clan NewClan(string id, Kingdom kingdom)
        {
            Clan clan = MBObjectManager.Instance.CreateObject<Clan>(id);
            clan.Name = new TextObject(id);
            clan.Kingdom = kingdom;
            // NewHero already sets the clan, and SetLeader sets it again, so the leader is also
            // one of the clan's heroes.
            clan.SetLeader(NewHero(id + "_leader", clan));
            return clan;
        }

        public static Hero NewHero(string id, Clan clan)
        {
            Hero hero = MBObjectManager.Instance.CreateObject<Hero>(id);
            hero.Name = new TextObject(id);
            hero.Clan = clan;
            hero.IsNoble = true;
            return hero;
        }

        /// <summary>
        /// Gives null for an id that was never created.
        /// </summary>
        public static Hero Get(string id) => MBObjectManager.Instance.GetObject<Hero>(id);

        /// <summary>
        /// RecordTests shows records are created at this point, so heroes added after Launch get
        /// none until they come of age.
        /// </summary>
        public static void Launch() => CampaignEvents.OnSessionLaunchedEvent.Invoke(new CampaignGameStarter());

        public static void Days(int days, params Hero[] heroes)
        {
            // Only the hero tick is fired, for each listed hero on each day; DailyTickEvent, which
            // prints the report, is left to the tests.
            for (int day = 0; day < days; day++)
                foreach (Hero hero in heroes)
                    CampaignEvents.DailyTickHeroEvent.Invoke(hero);
        }
    }
}
