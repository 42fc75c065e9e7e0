/*
 * Maps ANSI SGR colour codes to System.Drawing colours through a fixed sixteen-colour palette. The
 * private fields hold the palette, the read-only properties expose it, and FromCode picks an entry
 * by code. Foreground and background codes of the same hue share one entry.
 */
using System;
using System.Drawing;

namespace SerialCompanion
{
    class ConsoleColorProfile
    {
        public Color Black => m_black;
        public Color Red => m_red;
        public Color Green => m_green;
        public Color Yellow => m_yellow;
        public Color Blue => m_blue;
        public Color Magenta => m_magenta;
        public Color Cyan => m_cyan;
        public Color White => m_white;

        public Color BrightBlack => m_brightBlack;
        public Color BrightRed => m_brightRed;
        public Color BrightGreen => m_brightGreen;
        public Color BrightYellow => m_brightYellow;
        public Color BrightBlue => m_brightBlue;
        public Color BrightMagenta => m_brightMagenta;
        public Color BrightCyan => m_brightCyan;
        public Color BrightWhite => m_brightWhite;

        /// <summary>
        /// Codes 30–37 and 40–47 pick the normal colours, and codes 90–97 and 100–107 pick the
        /// bright ones. For example, both 31 and 41 return Red, and both 91 and 101 return
        /// BrightRed. Any other code throws, including 0, 38 and 39, so a caller must range-check
        /// the code first, as ConsoleHelper.SetColor does.
        /// </summary>
        public Color FromCode(int code)
        {
            switch (code)
            {
                case 30: case 40: return Black;
                case 31: case 41: return Red;
                case 32: case 42: return Green;
                case 33: case 43: return Yellow;
                case 34: case 44: return Blue;
                case 35: case 45: return Magenta;
                case 36: case 46: return Cyan;
                case 37: case 47: return White;

                case 90: case 100: return BrightBlack;
                case 91: case 101: return BrightRed;
                case 92: case 102: return BrightGreen;
                case 93: case 103: return BrightYellow;
                case 94: case 104: return BrightBlue;
                case 95: case 105: return BrightMagenta;
                case 96: case 106: return BrightCyan;
                case 97: case 107: return BrightWhite;

                default: throw new ArgumentOutOfRangeException(nameof(code), "Unknown color code.");
            }
        }

        /// <summary>
        /// These are the palette's defaults. Nothing in this class changes them after construction,
        /// so every instance maps codes the same way. Normal white is LightGray, so that it stays
        /// distinct from BrightWhite.
        /// </summary>
        private Color m_black = Color.Black;
        private Color m_red = Color.DarkRed;
        private Color m_green = Color.Green;
        private Color m_yellow = Color.Yellow;
        private Color m_blue = Color.Blue;
        private Color m_magenta = Color.Purple;
        private Color m_cyan = Color.Cyan;
        private Color m_white = Color.LightGray;

        private Color m_brightBlack = Color.DarkGray;
        private Color m_brightRed = Color.Red;
        private Color m_brightGreen = Color.Lime;
        private Color m_brightYellow = Color.LightYellow;
        private Color m_brightBlue = Color.LightBlue;
        private Color m_brightMagenta = Color.Magenta;
        private Color m_brightCyan = Color.LightCyan;
        private Color m_brightWhite = Color.White;
    }
}
