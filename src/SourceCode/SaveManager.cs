using IndependentHero.CustomClass;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.ObjectSystem;

namespace IndependentHero
{
    class SaveManager
    {
        /// <summary>
        /// Record files live in a folder next to the mod assembly, not alongside the game saves.
        /// </summary>
        internal static string folderPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CampaignSaves");
        internal static string loadedSave = "";

        /// <summary>
        /// Save data to independent xml file
        /// </summary>
        /// <param name="saveName"></param>
        public static void SaveFile(string saveName)
        {
            CreateFolderIfNeeded();   // check for the CampaignSaves, create it if needed        

            // Campaign id plus save name, e.g. id "abc" and save "save1" give
            // "abc_save1_HeroLoyaltyRecord.xml". LoadFile must build the same name.
            string filePathAndName = Path.Combine(folderPath, Campaign.Current.UniqueGameId + "_" + saveName + "_HeroLoyaltyRecord.xml");

            // Each save replaces any earlier file of the same name.
            if (File.Exists(filePathAndName))//Delete file if exist
            {
                File.Delete(filePathAndName);
            }
            XDocument xDoc = new XDocument();
            xDoc.Add(new XElement("root"));                                     // Create a new XML document with a root element named "root".

            XElement root = xDoc.Element("root");

            // Requires the record list to exist. XAttribute writes the floats in invariant format,
            // which matches the parsing in LoadFile.
            foreach (HeroLoyalty heroLoyalty in HeroIndependence.heroLoyalties)
            {
                root.Add(new XElement("hero",
                    new XAttribute("stringId", heroLoyalty.hero.StringId),
                    new XAttribute("clanDissatisfaction", heroLoyalty.dissatisfactionWithClan),
                    new XAttribute("kingdomDissatisfaction",  heroLoyalty.dissatisfactionWithKingdom))
                    );
            }

            // Save the XML document to a file.
            xDoc.Save(filePathAndName);
        }
        /// <summary>
        /// Load data on game start
        /// </summary>
        public static void LoadFile()
        {
            CreateFolderIfNeeded();    // check for the CampaignSaves, create it if needed     

            // Must match the name built in SaveFile, or the records are not found.
            string filePathAndName = Path.Combine(folderPath, Campaign.Current.UniqueGameId + "_" + loadedSave + "_HeroLoyaltyRecord.xml");
            
            // load the content
            if (!File.Exists(filePathAndName))
                return;

            // Load the XML document.
            XDocument xDoc = XDocument.Load(filePathAndName);

            // Retrieve the value of an element in the XML document.
            XElement node = xDoc.Element("root");

            foreach (XElement hero_element in node.Elements("hero"))
            {
                // Heroes that no longer exist are skipped.
                Hero hero = MBObjectManager.Instance.GetObject<Hero>(hero_element.Attribute("stringId").Value);
                if (hero != null)
                {
                    // CreateRecord adds only valid heroes, so GetRecord can return null here.
                    HeroIndependence.CreateRecord(hero);
                    HeroLoyalty loyalty = HeroIndependence.GetRecord(hero);
                    if (loyalty != null)
                    {
                        float clan=0;
                        float kingdom = 0;
                        // A value that fails to parse leaves the dissatisfaction at 0.
                        float.TryParse(hero_element.Attribute("clanDissatisfaction").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out clan);
                        float.TryParse(hero_element.Attribute("kingdomDissatisfaction").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out kingdom);
                        loyalty.dissatisfactionWithClan = clan;
                        loyalty.dissatisfactionWithKingdom = kingdom;
                    }
                }
                
            }
        }
        //If there is no folder, create it!
        private static void CreateFolderIfNeeded()
        {
            // File.Exists is false for a directory, so CreateDirectory runs every time. It does
            // nothing when the folder already exists.
            if (!File.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }
    }
}
