using HarmonyLib;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;

namespace IndependentHero.Patch
{
    /// <summary>
    /// This class is used to save the hero records with the save name
    /// </summary>
    [HarmonyPatch(typeof(MBSaveLoad), "SaveGame")]
    class SavePatch
    {
        /// <summary>
        /// Harmony binds this parameter by its name, saveName. The record file is written after
        /// every game save under that name.
        /// </summary>
        public static void Postfix(string saveName)
        {
            SaveManager.SaveFile(saveName);
        }
    }
    /// <summary>
    /// This class is used to get load time save name
    /// </summary>
    [HarmonyPatch(typeof(MBSaveLoad), "LoadSaveGameData")]
    class LoadPatch
    {
        /// <summary>
        /// Remembers the save name so LoadFile can build the same file name at session launch.
        /// </summary>
        public static void Postfix(string saveName)
        {
            SaveManager.loadedSave = saveName;
        }
    }
}
