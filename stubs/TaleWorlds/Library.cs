// Stand-in for the game's API (TaleWorlds.Library), written from the mod's calls; not the game's code.
using System;

namespace TaleWorlds.Library
{
    public struct Color
    {
        public float Red, Green, Blue, Alpha;

        public Color(float red, float green, float blue, float alpha)
        {
            Red = red; Green = green; Blue = blue; Alpha = alpha;
        }

        public static Color FromUint(uint rgb) => new Color((rgb >> 16 & 0xFF) / 255f, (rgb >> 8 & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }

    public struct Vec2
    {
        public static readonly Vec2 Zero = new Vec2();
    }

    public class InformationMessage
    {
        public string Information { get; }
        public Color Color { get; }

        public InformationMessage(string information) : this(information, new Color(1f, 1f, 1f, 1f)) { }

        public InformationMessage(string information, Color color)
        {
            Information = information;
            Color = color;
        }
    }

    /// <summary>The game's message log: here, standard output.</summary>
    public static class InformationManager
    {
        /// <summary>
        /// The colour is dropped here, while the game shows it in its log.
        /// </summary>
        public static void DisplayMessage(InformationMessage message) => Console.WriteLine(message.Information);
    }
}
