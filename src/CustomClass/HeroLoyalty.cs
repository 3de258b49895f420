/*
 * Tracks one hero's loyalty toward their clan and kingdom, and a running dissatisfaction total
 * that drifts on each update. UpdateHeroInfo runs the steps in a fixed order: role flags, then
 * relations with the leaders, then loyalty from traits, fiefs and relations, then a daily rate
 * derived from loyalty, then adding that rate scaled by config multipliers. Each step reads fields
 * the previous step wrote, so calling them in another order works on stale values. Dissatisfaction
 * carries over between updates until ResetDissatisfaction sets it back to zero.
 */
namespace IndependentHero.CustomClass
{
    internal class HeroLoyalty
    {
        internal TaleWorlds.CampaignSystem.Hero hero;
        internal float loyaltyWithClan = 0;
        internal float loyaltyWithKingdom = 0;
        internal float relationWithClanLeader = 0;
        internal float relationWithKingdomLeader = 0;
        internal double dailyClanDissatisfactionRate = 0;
        internal double dailyKingdomDissatisfactionRate = 0;
        internal double dissatisfactionWithClan = 0;
        internal double dissatisfactionWithKingdom = 0;
        internal bool isClanLeader = false;
        internal bool isKingdomLeader = false;
        /// <summary>
        /// Human-readable breakdown of the last loyalty calculation, rebuilt by each
        /// CalculateLoyalty call.
        /// </summary>
        internal string formula = "";

        public HeroLoyalty(TaleWorlds.CampaignSystem.Hero hero)
        {
            this.hero = hero;
        }

        internal void UpdateHeroInfo()
        {
            SetRole();
            SetRelation();
            CalculateLoyalty();
            SetDailyDissatisfaction();
            UpdateDissatisfaction();
        }

        internal void SetRole()
        {
            //Clan Leader
            if (this.hero == this.hero.Clan.Leader)
            {
                this.isClanLeader = true;
            }

            //Kingdom Leader
            if (this.hero.Clan.Kingdom != null)
            {
                // Being kingdom leader requires both that the clan rules the kingdom and that this
                // hero leads the clan, so the clan-leader check above must run first.
                if (this.hero.Clan == this.hero.Clan.Kingdom.RulingClan)
                {
                    if (this.isClanLeader)
                    {
                        this.isKingdomLeader = true;
                    }
                }
            }
        }

        internal void SetRelation()
        {
            //Relation With Clan
            if (this.isClanLeader)
            {
                this.relationWithClanLeader = 100;
            }
            else
            {
                // Other members take their actual relation with the clan leader, which feeds
                // directly into clan loyalty.
                this.relationWithClanLeader = this.hero.GetRelation(this.hero.Clan.Leader);
            }

            //Relation With Kingdom
            if (this.hero.Clan.Kingdom != null)
            { 
                if (this.isKingdomLeader)
                {
                    this.relationWithKingdomLeader = 100;
                }
                else
                {
                    this.relationWithKingdomLeader = this.hero.GetRelation(this.hero.Clan.Kingdom.Leader);
                }
            }
            else
            {
                // A hero whose clan has no kingdom counts as fully related, giving kingdom loyalty
                // the same +100 a ruler gets.
                this.relationWithKingdomLeader = 100;
            }
        }

        internal void CalculateLoyalty()
        {
            //Personality
            float mercy = this.hero.GetTraitLevel(TaleWorlds.CampaignSystem.DefaultTraits.Mercy) * 10;
            float honor = this.hero.GetTraitLevel(TaleWorlds.CampaignSystem.DefaultTraits.Honor) * 10;
            float generosity = this.hero.GetTraitLevel(TaleWorlds.CampaignSystem.DefaultTraits.Generosity) * 10;
            float valor = this.hero.GetTraitLevel(TaleWorlds.CampaignSystem.DefaultTraits.Valor) * 10;
            float calculating = this.hero.GetTraitLevel(TaleWorlds.CampaignSystem.DefaultTraits.Calculating) * 10;
            // Each trait level is scaled by 10 and Calculating counts against loyalty, e.g. Mercy
            // 1, Honor 2, Calculating 1 gives 10 + 20 - 10 = 20.
            float loyaltyFromPersonality = mercy + honor + generosity + valor - calculating;

            //Fief
            int fiefPoints = this.hero.Clan.NumFiefs * 10;
            // A clan with no fiefs gets a flat -20; otherwise each fief adds 10, e.g. 3 fiefs give
            // 30.
            int loyaltyFromFief = -20;
            if (fiefPoints > 0)
            {
                loyaltyFromFief = fiefPoints;
            }

            float personalityAndFief = loyaltyFromPersonality + loyaltyFromFief;
            // Leaders substitute a fixed 100 for the relation term of whatever they lead.
            if (this.isKingdomLeader)
            {
                this.loyaltyWithKingdom = personalityAndFief + 100;
                this.loyaltyWithClan = personalityAndFief + 100;
            }
            else if (this.isClanLeader)
            {
                this.loyaltyWithKingdom = personalityAndFief + this.relationWithKingdomLeader;
                this.loyaltyWithClan = personalityAndFief + 100;
            }
            else
            {
                this.loyaltyWithKingdom = personalityAndFief + this.relationWithKingdomLeader;
                this.loyaltyWithClan = personalityAndFief + this.relationWithClanLeader;
            }

            // Both loyalties are clamped to -100..100, e.g. 20 personality + 30 fief + 100
            // relation = 150 becomes 100.
            if(this.loyaltyWithClan < -100)
            {
                this.loyaltyWithClan = -100;
            }
            if (this.loyaltyWithClan > 100)
            {
                this.loyaltyWithClan = 100;
            }
            if (this.loyaltyWithKingdom < -100)
            {
                this.loyaltyWithKingdom = -100;
            }
            if (this.loyaltyWithKingdom > 100)
            {
                this.loyaltyWithKingdom = 100;
            }

            this.formula = "Personality: " + loyaltyFromPersonality.ToString() + " Fief: " + loyaltyFromFief.ToString();
            this.formula += " loyaltyWithKingdom: " + this.loyaltyWithKingdom.ToString() + " loyaltyWithClan: " + this.loyaltyWithClan.ToString();
        }

        internal void SetDailyDissatisfaction()
        {
            // Positive loyalty yields a negative daily rate that lowers dissatisfaction, e.g.
            // loyalty 100 gives -1 and loyalty -50 gives +0.5.
            this.dailyClanDissatisfactionRate = -(this.loyaltyWithClan / 100);
            this.dailyKingdomDissatisfactionRate = -(this.loyaltyWithKingdom / 100);
        }

        internal void UpdateDissatisfaction()
        {
            // Accumulates on every call, so the number of UpdateHeroInfo calls sets how far
            // dissatisfaction moves, e.g. a rate of 0.5 with multiplier 2 adds 1 per call.
            this.dissatisfactionWithClan += (this.dailyClanDissatisfactionRate * SubModule.Config.DailyClanDissatisfactionRateMultiplier);
            this.dissatisfactionWithKingdom += (this.dailyKingdomDissatisfactionRate * SubModule.Config.DailyKingdomDissatisfactionRateMultiplier);

            // Totals are kept within -100..100, so a very loyal hero's stored goodwill cannot grow
            // without bound.
            if (this.dissatisfactionWithClan < -100)
            {
                this.dissatisfactionWithClan = -100;
            }
            if (this.dissatisfactionWithClan > 100)
            {
                this.dissatisfactionWithClan = 100;
            }
            if (this.dissatisfactionWithKingdom < -100)
            {
                this.dissatisfactionWithKingdom = -100;
            }
            if (this.dissatisfactionWithKingdom > 100)
            {
                this.dissatisfactionWithKingdom = 100;
            }
        }

        /// <summary>
        /// Clears only the accumulated totals; loyalty, relations and rates keep their values until
        /// the next UpdateHeroInfo.
        /// </summary>
        internal void ResetDissatisfaction()
        {
            this.dissatisfactionWithClan = 0;
            this.dissatisfactionWithKingdom = 0;
        }
    }
}
