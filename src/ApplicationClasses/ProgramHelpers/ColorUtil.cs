using System;
using System.Drawing;

namespace MultiDocWebView.ApplicationClasses.ProgramHelpers
{
    /// <summary>
    /// Centralized color-palette and blending helpers for the whole app.
    /// Colors can be given as "#RRGGBB"/"#AARRGGBB" hex strings and parsed
    /// with <see cref="Hex"/> here.
    /// </summary>
    internal static class ColorUtil
    {
        /// <summary>
        /// Parses a "#RRGGBB" or "#AARRGGBB" hex string into a Color.
        /// Empty input or input of another length falls back to black.
        /// </summary>
        public static Color Hex(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex)) return Color.Black;
            hex = hex.Trim();
            if (hex[0] == '#') hex = hex.Substring(1);

            if (hex.Length == 6)
            {
                int r = Convert.ToInt32(hex.Substring(0, 2), 16);
                int g = Convert.ToInt32(hex.Substring(2, 2), 16);
                int b = Convert.ToInt32(hex.Substring(4, 2), 16);
                return Color.FromArgb(255, r, g, b);
            }
            if (hex.Length == 8)
            {
                int a = Convert.ToInt32(hex.Substring(0, 2), 16);
                int r = Convert.ToInt32(hex.Substring(2, 2), 16);
                int g = Convert.ToInt32(hex.Substring(4, 2), 16);
                int b = Convert.ToInt32(hex.Substring(6, 2), 16);
                return Color.FromArgb(a, r, g, b);
            }
            return Color.Black;
        }

        /// <summary>Clamps a value to the 0-255 byte range.</summary>
        public static int Clamp255(double value)
        {
            if (value < 0) return 0;
            if (value > 255) return 255;
            return (int)Math.Round(value);
        }

        /// <summary>Clamps a double to the given inclusive [min, max] range.</summary>
        public static double Clamp(double value, double min, double max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        /// <summary>Returns a copy of c with the given alpha (0-255).</summary>
        public static Color WithAlpha(Color c, int alpha)
        {
            return Color.FromArgb(Clamp255(alpha), c.R, c.G, c.B);
        }

        /// <summary>Lightens toward white by amount (0..1). Alpha preserved.</summary>
        public static Color Lighten(Color c, double amount)
        {
            amount = Clamp(amount, 0.0, 1.0);
            return Color.FromArgb(
                c.A,
                Clamp255(c.R + (255 - c.R) * amount),
                Clamp255(c.G + (255 - c.G) * amount),
                Clamp255(c.B + (255 - c.B) * amount));
        }

        /// <summary>Darkens toward black by amount (0..1). Alpha preserved.</summary>
        public static Color Darken(Color c, double amount)
        {
            amount = Clamp(amount, 0.0, 1.0);
            return Color.FromArgb(
                c.A,
                Clamp255(c.R * (1.0 - amount)),
                Clamp255(c.G * (1.0 - amount)),
                Clamp255(c.B * (1.0 - amount)));
        }

        /// <summary>Linear interpolation between two colors (alpha also interpolated).</summary>
        public static Color Mix(Color a, Color b, double t)
        {
            t = Clamp(t, 0.0, 1.0);
            return Color.FromArgb(
                Clamp255(a.A + (b.A - a.A) * t),
                Clamp255(a.R + (b.R - a.R) * t),
                Clamp255(a.G + (b.G - a.G) * t),
                Clamp255(a.B + (b.B - a.B) * t));
        }

        /// <summary>
        /// Builds a fully opaque color from HSL (hue 0-360, sat 0-1, light 0-1).
        /// </summary>
        public static Color FromHsl(double hue, double sat, double light)
        {
            hue = ((hue % 360.0) + 360.0) % 360.0;
            sat = Clamp(sat, 0.0, 1.0);
            light = Clamp(light, 0.0, 1.0);

            double c = (1 - Math.Abs(2 * light - 1)) * sat;
            double x = c * (1 - Math.Abs((hue / 60.0) % 2 - 1));
            double m = light - c / 2.0;

            double r1, g1, b1;
            double hh = hue / 60.0;
            if (hh >= 0 && hh < 1) { r1 = c; g1 = x; b1 = 0; }
            else if (hh < 2) { r1 = x; g1 = c; b1 = 0; }
            else if (hh < 3) { r1 = 0; g1 = c; b1 = x; }
            else if (hh < 4) { r1 = 0; g1 = x; b1 = c; }
            else if (hh < 5) { r1 = x; g1 = 0; b1 = c; }
            else { r1 = c; g1 = 0; b1 = x; }

            return Color.FromArgb(
                255,
                Clamp255((r1 + m) * 255.0),
                Clamp255((g1 + m) * 255.0),
                Clamp255((b1 + m) * 255.0));
        }

        /// <summary>Picks a legible ink color (dark#3A2E2E or white) for a background.</summary>
        public static Color ContrastInk(Color background)
        {
            // Rec. 601 luma
            double lum = (0.299 * background.R + 0.587 * background.G + 0.114 * background.B) / 255.0;
            return lum > 0.6 ? Color.FromArgb(58, 46, 46) : Color.White;
        }
    }

    /// <summary>
    /// Per-animal color palette. Keys:
    /// Background, BackgroundEdge, Fur, FurShade, FurLight, InnerEar, Cheek,
    /// Nose, Eye, Outline, Accent. Defaults derive from a single Fur seed.
    /// </summary>
    public sealed class AnimalPalette
    {
        public Color Background { get; set; }
        public Color BackgroundEdge { get; set; }
        public Color Fur { get; set; }
        public Color FurShade { get; set; }
        public Color FurLight { get; set; }
        public Color InnerEar { get; set; }
        public Color Cheek { get; set; }
        public Color Nose { get; set; }
        public Color Eye { get; set; }
        public Color Outline { get; set; }
        public Color Accent { get; set; }

        public AnimalPalette() { }

        public AnimalPalette Clone()
        {
            return new AnimalPalette
            {
                Background = Background,
                BackgroundEdge = BackgroundEdge,
                Fur = Fur,
                FurShade = FurShade,
                FurLight = FurLight,
                InnerEar = InnerEar,
                Cheek = Cheek,
                Nose = Nose,
                Eye = Eye,
                Outline = Outline,
                Accent = Accent
            };
        }

        /// <summary>
        /// Derives a full shade/light/nose/eye/outline set from a single fur color.
        /// </summary>
        public static AnimalPalette FromFur(Color fur)
        {
            return new AnimalPalette
            {
                Fur = fur,
                FurShade = ColorUtil.Darken(fur, 0.18),
                FurLight = ColorUtil.Lighten(fur, 0.42),
                InnerEar = ColorUtil.Hex("#F7B8C6"),
                Cheek = ColorUtil.Hex("#FF9FB0"),
                Nose = ColorUtil.Darken(fur, 0.45),
                Eye = ColorUtil.Hex("#3A2E2E"),
                Outline = ColorUtil.Darken(fur, 0.30),
                Accent = ColorUtil.Hex("#FF8FA3"),
                Background = ColorUtil.Lighten(fur, 0.78),
                BackgroundEdge = ColorUtil.Lighten(fur, 0.60)
            };
        }
    }
}
