// Stand-in for UnityEngine.Font: a named font asset; no glyphs are rendered.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; }
        public int lineHeight { get { return fontSize > 0 ? fontSize : 16; } }
        public Material material { get; set; }

        /// <summary>
        /// Always true here; Unity checks the font's own characters.
        /// </summary>
        public bool HasCharacter(char c) { return true; }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        public static string[] GetOSInstalledFontNames() { return new[] { "Arial" }; }
    }
}
