// Stand-in for the game's API (TaleWorlds.Core), written from the mod's calls; not the game's code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TaleWorlds.Core
{
    public class GameType { }

    public interface IGameStarter { }

    public class Game
    {
        public GameType GameType { get; }

        public Game(GameType gameType) { GameType = gameType; }
    }

    /// <summary>The game's save and load; the mod patches both with Harmony postfixes.</summary>
    public static class MBSaveLoad
    {
        /// <summary>
        /// Empty in this stub, unlike the game's, which writes the save; only the postfixes patched
        /// onto it do any work here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveGame(string saveName) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadSaveGameData(string saveName) { }
    }

    public class BannerData
    {
        public int ColorId { get; set; }
        public int ColorId2 { get; set; }
    }

    public class Banner
    {
        private static readonly Random Random = new Random();

        public List<BannerData> BannerDataList { get; } = new List<BannerData>();

        public static Banner CreateRandomClanBanner(int seed)
        {
            Random random = seed == -1 ? Random : new Random(seed);
            Banner banner = new Banner();
            banner.BannerDataList.Add(new BannerData { ColorId = random.Next(BannerManager.Colors.Length), ColorId2 = random.Next(BannerManager.Colors.Length) });
            return banner;
        }

        public uint GetPrimaryColor() => BannerManager.GetColor(BannerDataList[0].ColorId);
    }

    public static class BannerManager
    {
        internal static readonly uint[] Colors = { 0xFF8B1A1A, 0xFF1A3A8B, 0xFF2E6B1F, 0xFFC9A227, 0xFF5B2C6F, 0xFFE0E0E0, 0xFF202020 };

        public static uint GetColor(int id) => Colors[id];
    }

    public class SkillObject { }

    public static class DefaultSkills
    {
        public static readonly SkillObject Charm = new SkillObject();
    }
}
