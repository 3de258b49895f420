// Stand-in for the game's API (TaleWorlds.Localization), written from the mod's calls; not the game's code.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TaleWorlds.Localization
{
    public class TextObject
    {
        public static readonly TextObject Empty = new TextObject("");
        private readonly string _value;
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        public TextObject(string value) { _value = value; }

        public void SetTextVariable(string tag, TextObject variable) => _variables[tag] = variable;
        public void SetTextVariable(string tag, string variable) => _variables[tag] = variable;
        public void SetTextVariable(string tag, int variable) => _variables[tag] = variable;

        /// <summary>The text without its leading {=id}, each {tag} replaced by its variable.</summary>
        public override string ToString()
        {
            // The id is stripped here without looking up any translation, unlike the game.
            string text = Regex.Replace(_value, @"^\{=[^}]*\}", "");
            foreach (KeyValuePair<string, object> variable in _variables)
                text = text.Replace("{" + variable.Key + "}", variable.Value.ToString());
            return text;
        }
    }
}
