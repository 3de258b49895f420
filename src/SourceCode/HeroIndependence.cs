using IndependentHero.CustomClass;
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.ObjectSystem;

namespace IndependentHero
{
    /// <summary>
    /// Holds one HeroLoyalty per valid hero in a static list shared with the behaviour and
    /// SaveManager. It is not part of the campaign save.
    /// </summary>
    class HeroIndependence
    {
        internal static List<HeroLoyalty> heroLoyalties;

        /// <summary>
        /// Init list
        /// </summary>
        internal static void InitList()
        {
            // Created on demand so that CreateRecord also works when called from
            // SaveManager.LoadFile before InitRecord has run.
            if (heroLoyalties == null)            
                heroLoyalties = new List<HeroLoyalty>();
        }
        /// <summary>
        /// Automatically create a record for every valid hero in game
        /// </summary>
        public static void InitRecord()
        {
            InitList();//Init list
            List<Hero> Heroes = Hero.All.Where(x => IsValidHero(x)).ToList();//Get all hero
           
            foreach (Hero hero in Heroes){
                CreateRecord(hero);//Create one record for one hero
            }
        }
        /// <summary>
        /// Create a record for one hero
        /// </summary>
        /// <param name="hero"></param>
        public static void CreateRecord(Hero hero)
        {
            InitList();//Init list
            if (IsValidHero(hero)) //Check if the hero is valid
            {   
                // Keeps at most one record per hero. HadRecord scans the list linearly, so
                // InitRecord costs grow with the square of the hero count.
                if (!HadRecord(hero))//Check if current hero had record
                    heroLoyalties.Add(new HeroLoyalty(hero));//Add one record for current hero
            }
        }
        /// <summary>
        /// Check if current hero had record
        /// </summary>
        /// <param name="hero"></param>
        /// <returns></returns>
        internal static bool HadRecord(Hero hero)
        {
            if (heroLoyalties != null && heroLoyalties.Count > 0)
            {
                HeroLoyalty handler = heroLoyalties.FirstOrDefault(x => x.hero == hero);
                if (handler != null)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Update data for one hero
        /// </summary>
        /// <param name="hero"></param>
        public static void HeroDataUpdate(Hero hero)
        {
            // The list must already exist. A hero without a record is skipped.
            HeroLoyalty handler = heroLoyalties.FirstOrDefault(x => x.hero == hero);
            if (handler != null)
                handler.UpdateHeroInfo();
        }
        /// <summary>
        /// Check if current hero valid
        /// </summary>
        /// <param name="hero"></param>
        /// <returns></returns>
        internal static bool IsValidHero(Hero hero)
        {
            // Only active, living, adult nobles outside mercenary clans get records. The clan is
            // read only after the other checks pass.
            if (hero.IsActive && hero.IsAlive && !hero.IsChild && hero.IsNoble && !hero.Clan.IsClanTypeMercenary)
                return true;
            else 
                return false;
        }
        /// <summary>
        /// Get Loyalty record with given hero
        /// </summary>
        /// <param name="hero"></param>
        /// <returns></returns>
        internal static HeroLoyalty GetRecord(Hero hero)
        {
            HeroLoyalty heroLoyalty = heroLoyalties.FirstOrDefault(x => x.hero == hero);
            return heroLoyalty;
        }
        /// <summary>
        /// Dynamically check if hero will take action due to high level of disatisfation 
        /// </summary>
        /// <param name="hero"></param>
        public static void CheckHeroTakeAction(Hero hero)
        {
            HeroLoyalty heroLoyalty = heroLoyalties.FirstOrDefault(x => x.hero == hero);
            // Heroes that failed IsValidHero when records were made never act.
            if (heroLoyalty == null) return;//Check if target hero have record 

            if (SubModule.Config.ExcludePlayerClan)//Check config
            {
                if (hero.Clan == Clan.PlayerClan)
                    return;
            }

            if (SubModule.Config.ExcludePlayerKingdom)//Check config
            {
                if (hero.Clan.Kingdom != null && hero.Clan.Kingdom.RulingClan == Clan.PlayerClan)
                    return;
            }

            bool formNewClanFlag = false;
            bool switchKingdomFlag = false;
            Random random = new Random();
            // The cast truncates, e.g. 99.7 becomes 99. Random.Next throws if this lower bound is
            // above 100.
            int n = random.Next((int)heroLoyalty.dissatisfactionWithClan, 100); // Generate a random integer between heroLoyalty.dissatisfactionWithClan and 100
            if (n >= 100)//100% reach 100 will trigger event 
                formNewClanFlag = true;

            n = random.Next((int)heroLoyalty.dissatisfactionWithKingdom, 100); // Generate a random integer between heroLoyalty.dissatisfactionWithKingdom and 100
            if (n >= 100)//100% reach 100 will trigger event 
                switchKingdomFlag = true;

            // Captured before any change, because the messages and the relation penalty need the
            // kingdom being left. Heroes without a kingdom stop here, and their rolled flags are
            // discarded without a reset.
            Kingdom oldKingdom = hero.Clan.Kingdom;
            if (oldKingdom == null) return;

            // Needs the hero's current kingdom and at least one other kingdom.
            Kingdom kingdomToJoin = GetKingdomToJoin(hero);

            TextObject displayText = TextObject.Empty;
            Color displayColor = default(Color);

            if (formNewClanFlag && switchKingdomFlag)//Form new clan and switch kingdom
            {
                // Followers are collected before the new clan is created, so the filter compares
                // against the hero's present kingdom.
                List<Hero> potentialHeroes = GetPotentialHero(hero, true);//Chosen from the kingdom he leaves
                Clan newClan = CreateClan(hero);

                hero.Clan.Kingdom = kingdomToJoin;
                HeroDivorce(hero);//Force divorce between hero and spouse

                GatherHeroJoinNewClan(newClan, potentialHeroes);

                displayText = new TextObject("{=independent_hero_new_clan_kingdom}{hero} and {heroCount} other heros has formed new clan {clan} and joined {kingdom} from {oldKingdom}");
                displayText.SetTextVariable("hero", hero.Name);
                displayText.SetTextVariable("clan", hero.Clan.Name);
                // For example, a new clan of 4 heroes reports 3 others.
                displayText.SetTextVariable("heroCount", newClan.Heroes.ToList().Count - 1);//Others than the hero
                displayText.SetTextVariable("kingdom", hero.Clan.Kingdom.Name);
                displayText.SetTextVariable("oldKingdom", oldKingdom.Name);

                displayColor = Color.FromUint(0xFF1419);
            }
            else if (!formNewClanFlag && switchKingdomFlag)//Switch kingdom only
            {
                // isClanLeader comes from the record, which HeroDataUpdate refreshes just before
                // this check on the daily tick.
                if (heroLoyalty.isClanLeader)//if current hero is a clan leader
                {
                    hero.Clan.ClanLeaveKingdom(false);//Leave oldKingdom
                    hero.Clan.Kingdom = kingdomToJoin;

                    displayText = new TextObject("{=independent_hero_new_kingdom}{clan} has joined {kingdom} from {oldKingdom}");
                    displayText.SetTextVariable("clan", hero.Clan.Name);
                    displayText.SetTextVariable("kingdom", kingdomToJoin.Name);
                    displayText.SetTextVariable("oldKingdom", oldKingdom.Name);
                    displayColor = Color.FromUint(0xFF4414);
                }
                else//Reduce relation with ruler because he is fault
                {
                    // A non-leader cannot move the clan, so the clan leader's relation with the
                    // old ruler pays instead. For example, 20 with a penalty of 5 becomes 15.
                    int relation = hero.Clan.Leader.GetRelation(oldKingdom.Ruler);
                    hero.Clan.Leader.SetPersonalRelation(oldKingdom.Ruler, relation - SubModule.Config.ReduceRelationWithRuler);
                    displayText = new TextObject("{=independent_hero_reduce_relation_with_ruler}Relation between {clanLeader} and {ruler} has been reduced due to {hero}");
                    displayText.SetTextVariable("clanLeader", hero.Clan.Leader.Name);
                    displayText.SetTextVariable("ruler", oldKingdom.Ruler.Name);
                    displayText.SetTextVariable("hero", hero.Name);
                    displayColor = new Color(0f, 1f, 0f, 1f);// Normal green color
                }
            }
            else if (formNewClanFlag && !switchKingdomFlag)//Form new clan with same kingdom
            {
                // Kept for the message, since the hero is about to lead a different clan.
                Clan oldClan = hero.Clan;
                List<Hero> potentialHeroes = GetPotentialHero(hero, false);//Chosen from the clan he leaves
                Clan newClan = CreateClan(hero);
                newClan.Kingdom = oldKingdom;

                HeroDivorce(hero);//Force divorce between hero and spouse

                GatherHeroJoinNewClan(newClan, potentialHeroes);

                displayText = new TextObject("{=independent_hero_new_clan}{hero} and {heroCount} other heros has formed new clan {clan} divided from {oldClan}");
                displayText.SetTextVariable("hero", hero.Name);
                displayText.SetTextVariable("heroCount", newClan.Heroes.ToList().Count - 1);//Others than the hero
                displayText.SetTextVariable("clan", hero.Clan.Name);
                displayText.SetTextVariable("oldClan", oldClan.Name);
                displayColor = new Color(0f, 1f, 0f, 1f);// Normal green color
            }

            // Dissatisfaction resets only when an action ran, so the same hero does not act again
            // the next day.
            if (formNewClanFlag || switchKingdomFlag)//Reset and update after 
            {
                heroLoyalty.ResetDissatisfaction();
                heroLoyalty.UpdateHeroInfo();

                // Every branch above assigns new text, so this compares by reference against the
                // initial empty text.
                if (displayText != TextObject.Empty)
                    InformationManager.DisplayMessage(new InformationMessage(displayText.ToString(), displayColor));
            }
        }
        /// <summary>
        /// Create new clan with clan name same as leader
        /// Current change: Same culture & Same settlement   
        /// </summary>
        /// <param name="hero"></param>
        /// <returns></returns>
        internal static Clan CreateClan(Hero hero)
        {
            CultureObject cultureObject = hero.Culture;
            Settlement settlement;
            // Tries the home, birth and current settlements in turn, then the first settlement of
            // the hero's culture.
            if (hero.HomeSettlement != null)
                settlement = hero.HomeSettlement;
            else if (hero.BornSettlement != null)
                settlement = hero.BornSettlement;
            else if (hero.CurrentSettlement != null)
                settlement = hero.CurrentSettlement;
            else
                settlement = Settlement.All.FirstOrDefault(x => x.Culture == cultureObject);
            // Falls back to the first settlement of all, which assumes at least one exists.
            if (settlement == null)
                settlement = Settlement.All.ToList()[0];

            string clanName = NameGenerator.Current.GenerateClanName(cultureObject, settlement) + "";
            TextObject name = new TextObject(clanName);//Clan real name
            TextObject noneLocalizeName = new TextObject(name+"");//Clan name without localization supports
            // The object id is taken from the generated name. For example, "Two Words" gives
            // "independent_clan_two_words".
            string founderId = "independent_clan_" + name.ToString().ToLower().Replace(" ", "_");

            Clan clan = MBObjectManager.Instance.CreateObject<Clan>(founderId);//Create a new clan

            // The first random banner supplies the primary colors. The second supplies the
            // alternative colors and becomes the clan's banner.
            Banner banner = Banner.CreateRandomClanBanner(-1);
            clan.Color = banner.GetPrimaryColor();
            clan.Color2 = BannerManager.GetColor(banner.BannerDataList[0].ColorId2);
            banner = Banner.CreateRandomClanBanner(-1);
            clan.AlternativeColor = banner.GetPrimaryColor();
            clan.AlternativeColor2 = BannerManager.GetColor(banner.BannerDataList[0].ColorId2);
            clan.InitializeClan(noneLocalizeName, name, cultureObject, banner, Vec2.Zero);

            // The tier is written through reflection into the private field "_tier". It is set one
            // below the old clan's tier, e.g. 3 becomes 2.
            System.Reflection.FieldInfo tierField = Util.GetInstanceField<Clan>(clan, "_tier");
            tierField.SetValue(clan, hero.Clan.Tier - 1);//Set clan tier

            // The new clan starts with half the old clan's renown, e.g. 900 gives 450.
            clan.AddRenown(hero.Clan.Renown / 2, true);//Set renown

            // Tier and renown above read hero.Clan, so SetLeader must stay after them.
            clan.SetLeader(hero);//Leader should be at last
            return clan;
        }
        /// <summary>
        /// Get kingdom to join for target hero
        /// Current change: The kingdom with highest relation between hero and his ruler will be chose
        /// </summary>
        /// <param name="hero"></param>
        /// <returns></returns>
        internal static Kingdom GetKingdomToJoin(Hero hero)
        {
            Kingdom currentKingdom = hero.Clan.Kingdom;
            // Excludes the current kingdom by StringId. kingdoms[0] below requires at least one
            // other kingdom.
            List<Kingdom> kingdoms = Kingdom.All.Where(x => x.StringId != currentKingdom.StringId).ToList();

            int maxRelation = hero.GetRelation(kingdoms[0].RulingClan.Leader);
            Kingdom maxRelationKingdom = kingdoms[0];
            foreach (Kingdom kingdom in kingdoms)
            {
                // Strict comparison, so on a tie the kingdom listed earlier wins.
                if (maxRelation < hero.GetRelation(kingdom.RulingClan.Leader))
                {
                    maxRelation = hero.GetRelation(kingdom.RulingClan.Leader);
                    maxRelationKingdom = kingdom;
                }
            }
            return maxRelationKingdom;
        }
        /// <summary>
        /// Divock X and X's spouse because they are not int a same clan
        /// </summary>
        /// <param name="hero"></param>
        internal static void HeroDivorce(Hero hero)
        {
            // Clears the spouse only from this hero's side, and shows one message for each
            // divorce.
            if (hero.Spouse != null)
            {
                Hero spouse = hero.Spouse;
                hero.Spouse = null;
                TextObject popupText = new TextObject("{=independent_hero_new_clan_divorce}{hero} had divorced with {spouse}");
                popupText.SetTextVariable("hero", hero.Name);
                popupText.SetTextVariable("spouse", spouse.Name);
                InformationManager.DisplayMessage(new InformationMessage(popupText.ToString(), Color.FromUint(0xFA7161)));
            }
        }
        /// <summary>
        /// Get hero list who will follow X and leave their current clan to new clan
        /// </summary>
        /// <param name="hero"></param>
        /// <param name="newKingdom"></param>
        /// <returns></returns>
        internal static List<Hero>GetPotentialHero(Hero hero, bool newKingdom)
        {
            List <HeroLoyalty> validHeroLoyalties;
            List<Hero> potentialHeroes = new List<Hero>();
            Random random = new Random();

            if (newKingdom)//If form new kingdom here
            {
                // Both thresholds are strict, so a value of exactly 50 does not qualify.
                validHeroLoyalties = heroLoyalties.Where(x => x.hero != hero).Where(x => x.hero.Clan.Kingdom == hero.Clan.Kingdom).Where(x => x.dissatisfactionWithClan > 50 && x.dissatisfactionWithKingdom > 50).ToList();
            }
            else//If form new clan with same kingdom
            {
                validHeroLoyalties = heroLoyalties.Where(x => x.hero != hero).Where(x => x.hero.Clan == hero.Clan).Where(x => x.dissatisfactionWithClan > 50).ToList();
            }

            
            
            // With a single candidate the list stays empty. Only two or more candidates are
            // rolled.
            if (validHeroLoyalties.Count > 1)
            {
                foreach (HeroLoyalty validHeroLoyalty in validHeroLoyalties)
                {
                    int relationWithHero = hero.GetRelation(validHeroLoyalty.hero);
                    int relationWithClanLeader = validHeroLoyalty.hero.GetRelation(validHeroLoyalty.hero.Clan.Leader);

                    // A tie in relation still lets the candidate roll.
                    if (relationWithClanLeader > relationWithHero)//Skip potential hero if relation between leader is higher than hero
                        continue;

                    int familyBonus = 0;
                    if (validHeroLoyalty.hero.Father == hero)//He has force to follow his son
                    {
                        familyBonus = 10;
                    }
                    // Both parent checks assign the same 10, so the bonus never exceeds 10.
                    if (validHeroLoyalty.hero.Mother == hero)//He has force to follow his son
                    {
                        familyBonus = 10;
                    }
                    // Random.Next throws if relationWithHero exceeds 100. Example: relation 30,
                    // Charm 120 (bonus 12) and a parent bonus of 10 give n in 30..99, accepted
                    // when n is 78 or more.
                    int n = random.Next(relationWithHero, 100); // relation between clanLeader & validHeroLoyalty.hero
                    // Integer division, e.g. Charm 85 gives 8.
                    int charmBonus = hero.GetSkillValue(DefaultSkills.Charm) / 10;//Hero charm skill increasement
                    int sum = n + charmBonus + familyBonus;
                    if (sum >= 100)//Accept
                    {
                        potentialHeroes.Add(validHeroLoyalty.hero);
                    }
                }
            }
            return potentialHeroes;
        }
        /// <summary>
        /// Let X and potential heroes join new clan
        /// </summary>
        /// <param name="clan"></param>
        /// <param name="potentialHeroes"></param>
        internal static void GatherHeroJoinNewClan(Clan clan, List<Hero> potentialHeroes)
        {
            if (potentialHeroes.Count > 0)
                foreach (Hero joinedHero in  potentialHeroes)//Loop through all potential hero to form a new clan with X hero
                {
                    // Each follower is divorced before changing clan, just like the leader.
                    HeroDivorce(joinedHero);
                    joinedHero.Clan = clan;
                }
        }
    }
}
