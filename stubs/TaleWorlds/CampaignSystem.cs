// Stand-in for the game's API (TaleWorlds.CampaignSystem), written from the mod's calls; not the game's code.
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.ObjectSystem;

namespace TaleWorlds.CampaignSystem
{
    public class Campaign : GameType
    {
        public static Campaign Current { get; private set; }
        public string UniqueGameId { get; }

        /// <summary>A new game gets a new id; a loaded game is given the id of the game it was saved from.</summary>
        public Campaign(string uniqueGameId = null)
        {
            UniqueGameId = uniqueGameId ?? Guid.NewGuid().ToString("N");
            MBObjectManager.Instance = new MBObjectManager();
            CampaignEvents.Clear();
            Clan.PlayerClan = null;
            Current = this;
        }
    }

    public class CampaignGameStarter : IGameStarter
    {
        public void AddBehavior(CampaignBehaviorBase campaignBehavior) => campaignBehavior.RegisterEvents();
    }

    public interface IDataStore { }

    public abstract class CampaignBehaviorBase
    {
        public abstract void RegisterEvents();
        public abstract void SyncData(IDataStore dataStore);
    }

    public class MbEvent<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();

        /// <summary>
        /// The owner is dropped in this stub, so listeners cannot be removed by owner, unlike the
        /// game's MbEvent, which keeps it for ClearListeners.
        /// </summary>
        public void AddNonSerializedListener(object owner, Action<T> action) => _listeners.Add(action);

        public void Invoke(T arg)
        {
            foreach (Action<T> listener in _listeners.ToList())
                listener(arg);
        }
    }

    public class MbEvent : MbEvent<object>
    {
        public void AddNonSerializedListener(object owner, Action action) => AddNonSerializedListener(owner, _ => action());

        public void Invoke() => Invoke(null);
    }

    public static class CampaignEvents
    {
        public static MbEvent<CampaignGameStarter> OnSessionLaunchedEvent { get; private set; }
        public static MbEvent<Hero> HeroComesOfAgeEvent { get; private set; }
        public static MbEvent<Hero> DailyTickHeroEvent { get; private set; }
        public static MbEvent DailyTickEvent { get; private set; }

        internal static void Clear()
        {
            OnSessionLaunchedEvent = new MbEvent<CampaignGameStarter>();
            HeroComesOfAgeEvent = new MbEvent<Hero>();
            DailyTickHeroEvent = new MbEvent<Hero>();
            DailyTickEvent = new MbEvent();
        }
    }

    public class Hero : MBObjectBase
    {
        private readonly Dictionary<object, int> _traitsAndSkills = new Dictionary<object, int>();
        private readonly Dictionary<Hero, int> _relations = new Dictionary<Hero, int>();
        private Hero _spouse;

        public static List<Hero> All => MBObjectManager.Instance.GetObjectTypeList<Hero>();
        public TextObject Name { get; set; }
        public Clan Clan { get; set; }
        public CultureObject Culture { get; set; }
        public bool IsActive { get; set; } = true;
        public bool IsAlive { get; set; } = true;
        public bool IsChild { get; set; }
        public bool IsNoble { get; set; }
        public Settlement HomeSettlement { get; set; }
        public Settlement BornSettlement { get; set; }
        public Settlement CurrentSettlement { get; set; }
        public Hero Father { get; set; }
        public Hero Mother { get; set; }

        /// <summary>A marriage holds for both heroes.</summary>
        public Hero Spouse
        {
            get => _spouse;
            set
            {
                if (_spouse != null) _spouse._spouse = null;
                _spouse = value;
                if (value != null) value._spouse = this;
            }
        }

        public int GetRelation(Hero otherHero) => _relations.TryGetValue(otherHero, out int value) ? value : 0;

        public void SetPersonalRelation(Hero otherHero, int value)
        {
            _relations[otherHero] = value;
            otherHero._relations[this] = value;
        }

        public int GetTraitLevel(TraitObject trait) => _traitsAndSkills.TryGetValue(trait, out int value) ? value : 0;
        public void SetTraitLevel(TraitObject trait, int value) => _traitsAndSkills[trait] = value;
        public int GetSkillValue(SkillObject skill) => _traitsAndSkills.TryGetValue(skill, out int value) ? value : 0;
        public void SetSkillValue(SkillObject skill, int value) => _traitsAndSkills[skill] = value;
    }

    public class Clan : MBObjectBase
    {
        private int _tier;

        public static Clan PlayerClan { get; set; }
        public TextObject Name { get; set; }
        public Hero Leader { get; private set; }
        public Kingdom Kingdom { get; set; }
        public int NumFiefs { get; set; }
        public bool IsClanTypeMercenary { get; set; }
        public List<Hero> Heroes => Hero.All.Where(x => x.Clan == this).ToList();
        public float Renown { get; private set; }
        public int Tier { get => _tier; set => _tier = value; }
        public uint Color { get; set; }
        public uint Color2 { get; set; }
        public uint AlternativeColor { get; set; }
        public uint AlternativeColor2 { get; set; }

        public void AddRenown(float value, bool shouldNotify) => Renown += value;

        /// <summary>
        /// This stub sets only the name and ignores the informal name, culture, banner and
        /// position, which the game's InitializeClan applies.
        /// </summary>
        public void InitializeClan(TextObject name, TextObject informalName, CultureObject culture, Banner banner, Vec2 initialPosition) => Name = name;

        /// <summary>The leader also becomes a member of the clan.</summary>
        public void SetLeader(Hero leader)
        {
            Leader = leader;
            leader.Clan = this;
        }

        public void ClanLeaveKingdom(bool giveBackFiefs) => Kingdom = null;
    }

    public class Kingdom : MBObjectBase
    {
        public static List<Kingdom> All => MBObjectManager.Instance.GetObjectTypeList<Kingdom>();
        public TextObject Name { get; set; }
        public Clan RulingClan { get; set; }
        public Hero Leader => RulingClan.Leader;
        public Hero Ruler => RulingClan.Leader;
    }

    public class CultureObject : MBObjectBase { }

    public class Settlement : MBObjectBase
    {
        public static List<Settlement> All => MBObjectManager.Instance.GetObjectTypeList<Settlement>();
        public CultureObject Culture { get; set; }
    }

    public class TraitObject { }

    public static class DefaultTraits
    {
        public static readonly TraitObject Mercy = new TraitObject();
        public static readonly TraitObject Honor = new TraitObject();
        public static readonly TraitObject Generosity = new TraitObject();
        public static readonly TraitObject Valor = new TraitObject();
        public static readonly TraitObject Calculating = new TraitObject();
    }

    public class NameGenerator
    {
        private int _count;

        public static NameGenerator Current { get; } = new NameGenerator();

        /// <summary>A new clan name at each call, after the settlement it is founded at.</summary>
        public TextObject GenerateClanName(CultureObject culture, Settlement settlement) => new TextObject("House " + ++_count + " of " + settlement.StringId);
    }
}
