/*
 * A campaign behavior that ties game events to the static loyalty records in HeroIndependence. At
 * session launch it drops the records held in memory and asks SaveManager to load the file for the
 * save that LoadPatch recorded. If nothing is loaded, it builds a fresh record for every valid
 * hero. Heroes who come of age get their own record, and each daily hero tick updates that hero's
 * record and then rolls for an action. A daily tick also shows the highest dissatisfaction values.
 * Records are kept in a separate file, so SyncData stores nothing.
 */
using System;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;

namespace IndependentHero
{
    class IndependentHeroBehaviour : CampaignBehaviorBase
    {
        public override void RegisterEvents()
        {
            try
            {
                CampaignEvents.OnSessionLaunchedEvent.AddNonSerializedListener(this, CreateOrLoadHeroLoyaltyRecord);
                CampaignEvents.HeroComesOfAgeEvent.AddNonSerializedListener(this, CreateNewRecord);
                CampaignEvents.DailyTickHeroEvent.AddNonSerializedListener(this, DailyTickEventCheck);
                CampaignEvents.DailyTickEvent.AddNonSerializedListener(this, Displaying);
            }
            catch (Exception ex)
            {
                throw new Exception("IndependentHeroBehaviour Error: " + ex.Message + ex.InnerException?.Message);
            }
        }
        public void CreateOrLoadHeroLoyaltyRecord(CampaignGameStarter campaignGameStarter)
        {         
            HeroIndependence.heroLoyalties = null;//Records of an earlier campaign don't carry into this one
            SaveManager.LoadFile();//Load data from xml file                    
            // LoadFile creates the list as soon as the file names a hero found by id. So the list
            // is still null only when there was no file or no listed hero was found. Only then is
            // every valid hero given a new record.
            if (HeroIndependence.heroLoyalties == null)
                HeroIndependence.InitRecord();//Init all hero record            
        }
        public void CreateNewRecord(Hero hero)
        {
            HeroIndependence.CreateRecord(hero);
        }
        public void DailyTickEventCheck(Hero hero)
        {
            // Heroes that fail IsValidHero are skipped, so their records are neither updated nor
            // rolled. The update runs first, so the roll in CheckHeroTakeAction sees the record
            // after that day's change.
            if (HeroIndependence.IsValidHero(hero))
            {
                HeroIndependence.HeroDataUpdate(hero);
                HeroIndependence.CheckHeroTakeAction(hero);
            }
        }
        public void Displaying()
        {           
            // The maximum is taken over all records, clan and kingdom separately. Math.Round to
            // two places turns 37.456 into "37.46" for the message.
            double maxClanPoint = HeroIndependence.heroLoyalties.Max(x => x.dissatisfactionWithClan);
            double maxKingdomPoint = HeroIndependence.heroLoyalties.Max(x => x.dissatisfactionWithKingdom);
            TextObject popupText1 = new TextObject("{=independent_hero_max_clan_dissatisfaction}Max Clan Disatisfation Rate Among Hero: {max_clan_point}");
            popupText1.SetTextVariable("max_clan_point", Math.Round(maxClanPoint, 2).ToString());
            TextObject popupText2 = new TextObject("{=independent_hero_max_kingdom_dissatisfaction}Max Kingdom Disatisfation Rate Among Hero: {max_kingdom_point}");
            popupText2.SetTextVariable("max_kingdom_point", Math.Round(maxKingdomPoint, 2).ToString());
            InformationManager.DisplayMessage(new InformationMessage(popupText1.ToString(), Color.FromUint(0xE814FF)));
            InformationManager.DisplayMessage(new InformationMessage(popupText2.ToString(), Color.FromUint(0xE814FF)));
        }
        /// <summary>
        /// Saving is done by SavePatch calling SaveManager.SaveFile after the game saves.
        /// </summary>
        public override void SyncData(IDataStore dataStore)
        {
            //No need to do anything, data was saved in SaveManager class patched with harmony
        }
    }
}
