// Stand-in for the outside SpriteFontX library (TrueType text for XNA, Chinese included), which
// cannot be had here. It keeps the members the game calls and hands the rendering on to the
// FontStashSharp.MonoGame package, with DejaVu Sans and the Droid Sans Fallback font (Chinese)
// from the Debian packages fonts-dejavu-core and fonts-droid-fallback.
using System.IO;
using FontStashSharp;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class SpriteFontX
    {
        static readonly string[] fontFiles =
        {
            "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
            "/usr/share/fonts/truetype/droid/DroidSansFallbackFull.ttf"
        };
        static FontSystem fontSystem;

        internal readonly DynamicSpriteFont font;

        /// <summary>
        /// fontName is not used: every instance draws with the same font files, at size pixels.
        /// </summary>
        public SpriteFontX(string fontName, float size, GraphicsDeviceManager graphics)
        {
            if (fontSystem == null)
            {
                fontSystem = new FontSystem();
                foreach (string file in fontFiles)
                    fontSystem.AddFont(File.ReadAllBytes(file));
            }
            font = fontSystem.GetFont(size);
        }

        /// <summary>
        /// Prepares the glyphs of text before it is drawn.
        /// </summary>
        public void AddText(string text)
        {
            font.MeasureString(text);
        }
    }

    public static class SpriteFontXExtensions
    {
        public static void DrawStringX(this SpriteBatch spriteBatch, SpriteFontX spriteFont, string text, Vector2 position, Color color)
        {
            spriteFont.font.DrawText(spriteBatch, text, position, color);
        }
    }
}
