/*
 * Holds the settings that SubModule.LoadConfig reads from config.json.
 * HeroIndependence.CheckHeroTakeAction checks these values before a hero acts. Each property maps
 * to the JSON key named in its attribute.
 */
namespace IndependentHero.Config
{
    internal class Config
    {
        [Newtonsoft.Json.JsonProperty("excludePlayerClan")]
        public bool ExcludePlayerClan { get; set; }
        [Newtonsoft.Json.JsonProperty("excludePlayerKingdom")]
        public bool ExcludePlayerKingdom { get; set; }

        [Newtonsoft.Json.JsonProperty("dailyClanDissatisfactionRateMultiplier")]
        public float DailyClanDissatisfactionRateMultiplier { get; set; }
        [Newtonsoft.Json.JsonProperty("dailyKingdomDissatisfactionRateMultiplier")]
        public float DailyKingdomDissatisfactionRateMultiplier { get; set; }
        /// <summary>
        /// Points subtracted from the clan leader's relation with the old kingdom's ruler. This
        /// happens when a hero who does not lead a clan rolls a kingdom switch.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("reduceRelationWithRuler")]
        public int ReduceRelationWithRuler { get; set; }
    }
}
