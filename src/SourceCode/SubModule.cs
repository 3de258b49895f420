/*
 * Entry point of the mod. When the module loads, it reads config.json into the static Config and
 * then applies every Harmony patch in this assembly. When a game starts, it adds
 * IndependentHeroBehaviour, but only if the game is a campaign.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using Newtonsoft.Json;
using HarmonyLib;
using IndependentHero.Config;
using TaleWorlds.ObjectSystem;

namespace IndependentHero
{
    class SubModule: MBSubModuleBase
    {
        public static Config.Config Config
        {
            get;
            private set;
        }
        private static readonly string ConfigFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "config.json");
        protected override void OnSubModuleLoad()
        {
            base.OnSubModuleLoad();           
            LoadConfig();
            //Apply harmony patch
            Harmony harmony = new Harmony("independent_hero");
            // PatchAll applies the save and load postfixes in this assembly. SaveManager relies on
            // them to name and find the record file for each save.
            harmony.PatchAll();
        }
        protected override void OnGameStart(Game game, IGameStarter gameStarterObject)
        {
            InformationManager.DisplayMessage(new InformationMessage("IndependentHero OnGameStart"));
            // The cast to CampaignGameStarter is made only when the game type is a campaign.
            if (game.GameType is Campaign)
            {
                CampaignGameStarter campaignGameStarter = (CampaignGameStarter)gameStarterObject;
                campaignGameStarter.AddBehavior(new IndependentHeroBehaviour());
            }
        }
        /// <summary>
        /// Load config from json file
        /// </summary>
        private static void LoadConfig()
        {
            // When the file is missing, the method returns and Config is not set.
            if (!System.IO.File.Exists(ConfigFilePath))
            {
                return;
            }
            try
            {
                // With Newtonsoft, keys missing from the JSON leave their properties at the
                // defaults, false or 0. Any read or parse error is replaced by a plain exception
                // without the original message.
                Config = JsonConvert.DeserializeObject<Config.Config>(System.IO.File.ReadAllText(ConfigFilePath));
            }
            catch
            {
                throw new Exception("Config Encounter Errors.");
            }
        }
    }
}
