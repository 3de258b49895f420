// The game's part, and no more, on the stand-in of its API: loads the module as Bannerlord does
// and runs a small campaign through it, then saves it and loads it back.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.ObjectSystem;

// The default of 110 days runs past day 100, when BuildWorld sets Cador to break away, and leaves
// ten days after it.
int days = args.Length > 0 ? int.Parse(args[0]) : 110;
string dir = AppContext.BaseDirectory;
// Single() throws unless SubModule.xml holds exactly one SubModule element.
XElement subModule = XDocument.Load(Path.Combine(dir, "SubModule.xml")).Descendants("SubModule").Single();
Assembly dll = Assembly.LoadFrom(Path.Combine(dir, subModule.Element("DLLName").Attribute("value").Value));
MBSubModuleBase module = (MBSubModuleBase)Activator.CreateInstance(dll.GetType(subModule.Element("SubModuleClassType").Attribute("value").Value));

// OnSubModuleLoad must run before any campaign exists, as the game calls it.
Call("OnSubModuleLoad");
// Passing null gives the campaign a new id, so this run starts as a new game.
Campaign campaign = StartCampaign(null);
for (int day = 1; day <= days; day++)
{
    Console.WriteLine("Day " + day);
    // Every hero is ticked before the day's DailyTickEvent, so the daily report includes that
    // day's changes.
    foreach (Hero hero in Hero.All)
        CampaignEvents.DailyTickHeroEvent.Invoke(hero);
    CampaignEvents.DailyTickEvent.Invoke();
}

MBSaveLoad.SaveGame("example");
Console.WriteLine("Saved as \"example\"; loading it back");
// The same UniqueGameId is passed on, so the mod finds what it saved under that id. A new id would
// start every record from zero.
MBSaveLoad.LoadSaveGameData("example");
StartCampaign(campaign.UniqueGameId);
// One tick after loading prints the report from the restored values.
CampaignEvents.DailyTickEvent.Invoke();

// The hooks are protected internal, so they can only be reached by reflection with NonPublic.
// Invoking the base MethodInfo still runs the module's override.
void Call(string method, params object[] arguments) =>
    typeof(MBSubModuleBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(module, arguments);

Campaign StartCampaign(string uniqueGameId)
{
    // A new Campaign replaces the object manager and the event lists. OnGameStart and BuildWorld
    // must come after it, or their objects and listeners would be lost.
    Campaign started = new Campaign(uniqueGameId);
    Call("OnGameStart", new Game(started), new CampaignGameStarter());
    // The world must exist before the session launches, because the mod records its heroes at
    // launch.
    BuildWorld();
    CampaignEvents.OnSessionLaunchedEvent.Invoke(new CampaignGameStarter());
    return started;
}

// Three kingdoms; each line is a clan: kingdom, clan, fiefs, heroes (the first leads). A kingdom's first clan rules it.
void BuildWorld()
{
    string[] clans =
    {
        "Northmark Ardent 3 Aldric Anwen", "Northmark Brask 0 Berin Cador Dalla",
        "Sunreach Sorrel 2 Saren Sela", "Sunreach Tamsin 1 Tovar", "Westvale Wren 2 Wystan Yrsa",
    };
    MBObjectManager objects = MBObjectManager.Instance;
    foreach (string[] line in clans.Select(x => x.Split(' ')))
    {
        // A kingdom spans several lines, so it is created only on its first line.
        Kingdom kingdom = objects.GetObject<Kingdom>(line[0]) ?? objects.CreateObject<Kingdom>(line[0]);
        kingdom.Name = new TextObject(line[0]);
        Clan clan = objects.CreateObject<Clan>(line[1]);
        clan.Name = new TextObject(line[1]);
        clan.Kingdom = kingdom;
        clan.NumFiefs = int.Parse(line[2]);
        clan.Tier = 3;
        clan.AddRenown(400, false);
        kingdom.RulingClan ??= clan;
        // Each clan gets one keep, which is the home of all its heroes.
        Settlement keep = objects.CreateObject<Settlement>(line[1] + "_keep");
        foreach (string name in line.Skip(3))
        {
            Hero hero = objects.CreateObject<Hero>(name);
            hero.Name = new TextObject(name);
            hero.IsNoble = true;
            hero.HomeSettlement = keep;
            // The first name leads the clan, and SetLeader also makes that hero a member.
            if (clan.Leader == null) clan.SetLeader(hero);
            else hero.Clan = clan;
        }
    }
    Hero Get(string name) => objects.GetObject<Hero>(name);
    // Cador hates his clan leader and his ruler: he breaks away on day 100 and takes Sunreach, whose ruler he likes best.
    Get("Cador").SetTraitLevel(DefaultTraits.Calculating, 2);
    Get("Cador").SetTraitLevel(DefaultTraits.Honor, -1);
    Get("Cador").SetSkillValue(DefaultSkills.Charm, 50);
    // SetPersonalRelation sets both directions, so Berin's relation with Cador is -60 too.
    Get("Cador").SetPersonalRelation(Get("Berin"), -60);
    Get("Cador").SetPersonalRelation(Get("Aldric"), -70);
    Get("Cador").SetPersonalRelation(Get("Saren"), 30);
    // Dalla, his sister, and Anwen are unhappy too: the two may follow him.
    Get("Dalla").SetTraitLevel(DefaultTraits.Valor, -1);
    Get("Dalla").SetPersonalRelation(Get("Berin"), -40);
    Get("Dalla").SetPersonalRelation(Get("Aldric"), -30);
    Get("Dalla").SetPersonalRelation(Get("Cador"), 100);
    Get("Anwen").SetTraitLevel(DefaultTraits.Calculating, 2);
    Get("Anwen").SetPersonalRelation(Get("Aldric"), -80);
    Get("Sela").SetTraitLevel(DefaultTraits.Honor, 2);
    Get("Sela").SetPersonalRelation(Get("Saren"), 40);
    Get("Yrsa").SetTraitLevel(DefaultTraits.Mercy, 1);
}
