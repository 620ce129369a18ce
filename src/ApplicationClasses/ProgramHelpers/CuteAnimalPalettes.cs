/*
 * Supplies colour palettes for animal icons and the option set used to request one. A static
 * table, keyed by CuteAnimal, is filled once in the static constructor. ForAnimal reads from that
 * table and hands back a clone of the entry. RandomPastel instead derives every colour from one
 * random hue through ColorUtil.FromHsl. IconGenerationOptions carries the chosen animal, palette,
 * seed and drawing switches, and its Clone copies them so that one request can be varied without
 * changing another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MultiDocWebView.ApplicationClasses.ProgramHelpers
{
    /// <summary>
    /// Curated palettes that match each animal's classic look.
    /// </summary>
    public static class CuteAnimalPalettes
    {
        /// <summary>
        /// Keyed by animal and written only inside the static constructor, so it is read-only for
        /// all later callers. It holds fifteen entries; looking up any CuteAnimal value not
        /// assigned below throws KeyNotFoundException in ForAnimal.
        /// </summary>
        private static readonly Dictionary<CuteAnimal, AnimalPalette> Map = new Dictionary<CuteAnimal, AnimalPalette>();

        /// <summary>
        /// The runtime runs this once, before the first use of any member of the class. It uses
        /// indexer assignment rather than Add, so assigning the same animal twice would silently
        /// keep the later palette instead of throwing.
        /// </summary>
        static CuteAnimalPalettes()
        {
            // Every entry sets all eleven AnimalPalette colours, so no palette leaves a property
            // at its default.
            Map[CuteAnimal.Cat] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FFF1DC"),
                BackgroundEdge = ColorUtil.Hex("#FBE2BD"),
                Fur          = ColorUtil.Hex("#F4B26A"),
                FurShade     = ColorUtil.Hex("#E0934A"),
                FurLight     = ColorUtil.Hex("#FBE3C4"),
                InnerEar     = ColorUtil.Hex("#F7A8B8"),
                Cheek        = ColorUtil.Hex("#FF9FB0"),
                Nose         = ColorUtil.Hex("#E27D8B"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#B97534"),
                Accent       = ColorUtil.Hex("#FF8FA3")
            };

            Map[CuteAnimal.Dog] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FBEFE2"),
                BackgroundEdge = ColorUtil.Hex("#F2DDC6"),
                Fur          = ColorUtil.Hex("#CB9A6F"),
                FurShade     = ColorUtil.Hex("#A9744B"),
                FurLight     = ColorUtil.Hex("#F0D6BC"),
                InnerEar     = ColorUtil.Hex("#8A5A3A"),
                Cheek        = ColorUtil.Hex("#FFB0A0"),
                Nose         = ColorUtil.Hex("#4A3B33"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#8A5A3A"),
                Accent       = ColorUtil.Hex("#FF8FA3")
            };

            // FurLight and InnerEar share one value here, and Accent, Nose and Eye share another,
            // so changing one of these alone breaks that match.
            Map[CuteAnimal.Fox] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FFF0E2"),
                BackgroundEdge = ColorUtil.Hex("#FBDCC4"),
                Fur          = ColorUtil.Hex("#F08A4B"),
                FurShade     = ColorUtil.Hex("#D86E2E"),
                FurLight     = ColorUtil.Hex("#FFFFFF"),
                InnerEar     = ColorUtil.Hex("#FFFFFF"),
                Cheek        = ColorUtil.Hex("#FFB0A0"),
                Nose         = ColorUtil.Hex("#3A2E2E"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#C75E26"),
                Accent       = ColorUtil.Hex("#3A2E2E")
            };

            Map[CuteAnimal.Bear] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#F6ECDD"),
                BackgroundEdge = ColorUtil.Hex("#E9D6BC"),
                Fur          = ColorUtil.Hex("#B98A5E"),
                FurShade     = ColorUtil.Hex("#9A6E45"),
                FurLight     = ColorUtil.Hex("#E6CDB0"),
                InnerEar     = ColorUtil.Hex("#9A6E45"),
                Cheek        = ColorUtil.Hex("#F4A3A0"),
                Nose         = ColorUtil.Hex("#4A3B33"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#7E5836"),
                Accent       = ColorUtil.Hex("#FF8FA3")
            };

            // Fur and FurLight are identical in this entry, and Eye, Nose, InnerEar and Accent all
            // use one value.
            Map[CuteAnimal.Panda] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#EAF4F4"),
                BackgroundEdge = ColorUtil.Hex("#D4E9E9"),
                Fur          = ColorUtil.Hex("#FFFFFF"),
                FurShade     = ColorUtil.Hex("#E9E9E9"),
                FurLight     = ColorUtil.Hex("#FFFFFF"),
                InnerEar     = ColorUtil.Hex("#2B2B2B"),
                Cheek        = ColorUtil.Hex("#FFB6B0"),
                Nose         = ColorUtil.Hex("#2B2B2B"),
                Eye          = ColorUtil.Hex("#2B2B2B"),
                Outline      = ColorUtil.Hex("#C9C9C9"),
                Accent       = ColorUtil.Hex("#2B2B2B")
            };

            Map[CuteAnimal.Bunny] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FBEFF2"),
                BackgroundEdge = ColorUtil.Hex("#F4DCE4"),
                Fur          = ColorUtil.Hex("#FFF4F0"),
                FurShade     = ColorUtil.Hex("#EAD9D2"),
                FurLight     = ColorUtil.Hex("#FFFFFF"),
                InnerEar     = ColorUtil.Hex("#F7B8C6"),
                Cheek        = ColorUtil.Hex("#FFB6C6"),
                Nose         = ColorUtil.Hex("#F08AA0"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#D9C6BE"),
                Accent       = ColorUtil.Hex("#F7B8C6")
            };

            // Nose and Accent share one value, and Eye and Outline share another.
            Map[CuteAnimal.Penguin] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#E7F1F5"),
                BackgroundEdge = ColorUtil.Hex("#CFE4EC"),
                Fur          = ColorUtil.Hex("#2E3A45"),
                FurShade     = ColorUtil.Hex("#222B33"),
                FurLight     = ColorUtil.Hex("#FFFFFF"),
                InnerEar     = ColorUtil.Hex("#FFFFFF"),
                Cheek        = ColorUtil.Hex("#FFB6B0"),
                Nose         = ColorUtil.Hex("#F2A03D"),
                Eye          = ColorUtil.Hex("#1E2730"),
                Outline      = ColorUtil.Hex("#1E2730"),
                Accent       = ColorUtil.Hex("#F2A03D")
            };

            Map[CuteAnimal.Frog] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#EAF6E6"),
                BackgroundEdge = ColorUtil.Hex("#D6ECCE"),
                Fur          = ColorUtil.Hex("#7BC86C"),
                FurShade     = ColorUtil.Hex("#5FA84F"),
                FurLight     = ColorUtil.Hex("#CDEBBF"),
                InnerEar     = ColorUtil.Hex("#5FA84F"),
                Cheek        = ColorUtil.Hex("#FF9FB0"),
                Nose         = ColorUtil.Hex("#3E6E33"),
                Eye          = ColorUtil.Hex("#2B2B2B"),
                Outline      = ColorUtil.Hex("#4F8C41"),
                Accent       = ColorUtil.Hex("#3E6E33")
            };

            Map[CuteAnimal.Pig] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FCEAF1"),
                BackgroundEdge = ColorUtil.Hex("#F6D4E1"),
                Fur          = ColorUtil.Hex("#F7A8C4"),
                FurShade     = ColorUtil.Hex("#E78AAC"),
                FurLight     = ColorUtil.Hex("#FFC9DC"),
                InnerEar     = ColorUtil.Hex("#E78AAC"),
                Cheek        = ColorUtil.Hex("#F47BA0"),
                Nose         = ColorUtil.Hex("#D96A92"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#D96A92"),
                Accent       = ColorUtil.Hex("#FFC9DC")
            };

            Map[CuteAnimal.Koala] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#EDF1F4"),
                BackgroundEdge = ColorUtil.Hex("#DCE5EB"),
                Fur          = ColorUtil.Hex("#A8B2BC"),
                FurShade     = ColorUtil.Hex("#8B97A3"),
                FurLight     = ColorUtil.Hex("#E4E9ED"),
                InnerEar     = ColorUtil.Hex("#F2B8C6"),
                Cheek        = ColorUtil.Hex("#F4A3A0"),
                Nose         = ColorUtil.Hex("#4A4A4A"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#7C8893"),
                Accent       = ColorUtil.Hex("#E4E9ED")
            };

            Map[CuteAnimal.Hamster] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FBF3E6"),
                BackgroundEdge = ColorUtil.Hex("#F1E2C9"),
                Fur          = ColorUtil.Hex("#E6C79A"),
                FurShade     = ColorUtil.Hex("#D2AE7C"),
                FurLight     = ColorUtil.Hex("#FBF2E2"),
                InnerEar     = ColorUtil.Hex("#E8A8A8"),
                Cheek        = ColorUtil.Hex("#FFB0A8"),
                Nose         = ColorUtil.Hex("#C98A6A"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#C9A877"),
                Accent       = ColorUtil.Hex("#FBF2E2")
            };

            Map[CuteAnimal.Chick] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FFF7DC"),
                BackgroundEdge = ColorUtil.Hex("#FBEBB5"),
                Fur          = ColorUtil.Hex("#FFD24A"),
                FurShade     = ColorUtil.Hex("#F2B81E"),
                FurLight     = ColorUtil.Hex("#FFE9A0"),
                InnerEar     = ColorUtil.Hex("#F2913D"),
                Cheek        = ColorUtil.Hex("#FFB0A0"),
                Nose         = ColorUtil.Hex("#F2913D"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#E8B021"),
                Accent       = ColorUtil.Hex("#F2913D")
            };

            Map[CuteAnimal.Owl] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#F3ECDD"),
                BackgroundEdge = ColorUtil.Hex("#E6D6BC"),
                Fur          = ColorUtil.Hex("#A57C52"),
                FurShade     = ColorUtil.Hex("#856037"),
                FurLight     = ColorUtil.Hex("#EAD6B8"),
                InnerEar     = ColorUtil.Hex("#856037"),
                Cheek        = ColorUtil.Hex("#F4A3A0"),
                Nose         = ColorUtil.Hex("#F2A03D"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#6E4F2E"),
                Accent       = ColorUtil.Hex("#F2A03D")
            };

            Map[CuteAnimal.Lion] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#FBF0D8"),
                BackgroundEdge = ColorUtil.Hex("#F4E0B5"),
                Fur          = ColorUtil.Hex("#F2C66A"),
                FurShade     = ColorUtil.Hex("#E0A93E"),
                FurLight     = ColorUtil.Hex("#FBE6B8"),
                InnerEar     = ColorUtil.Hex("#E0934A"),
                Cheek        = ColorUtil.Hex("#F4A3A0"),
                Nose         = ColorUtil.Hex("#7A4A2A"),
                Eye          = ColorUtil.Hex("#3A2E2E"),
                Outline      = ColorUtil.Hex("#C2872B"),
                Accent       = ColorUtil.Hex("#D98A2B")
            };

            // Eye here differs from the value shared by eleven of the fifteen entries and by
            // RandomPastel. FurLight and Accent also share one value.
            Map[CuteAnimal.Sheep] = new AnimalPalette
            {
                Background   = ColorUtil.Hex("#F1EEF6"),
                BackgroundEdge = ColorUtil.Hex("#E2DCEE"),
                Fur          = ColorUtil.Hex("#6B6470"),
                FurShade     = ColorUtil.Hex("#544E59"),
                FurLight     = ColorUtil.Hex("#FBF7F2"),
                InnerEar     = ColorUtil.Hex("#544E59"),
                Cheek        = ColorUtil.Hex("#F4A3A0"),
                Nose         = ColorUtil.Hex("#2B2B2B"),
                Eye          = ColorUtil.Hex("#FFFFFF"),
                Outline      = ColorUtil.Hex("#4A4550"),
                Accent       = ColorUtil.Hex("#FBF7F2")
            };
        }

        /// <summary>Return the curated palette for <paramref name="animal"/>.</summary>
        public static AnimalPalette ForAnimal(CuteAnimal animal)
        {
            // Returns the result of Clone() rather than the stored instance, so callers are not
            // handed the object kept in the shared table.
            return Map[animal].Clone();
        }

        /// <summary>Build a random pastel palette derived from a random hue on the HSL wheel.</summary>
        public static AnimalPalette RandomPastel(Random rnd)
        {
            // A null argument falls back to a fresh Random, so the result is not repeatable.
            // Passing a Random built from a fixed seed makes the palette repeatable for that seed
            // on the same runtime.
            if (rnd == null) rnd = new Random();

            // Next(0, 360) excludes the upper bound, so the hue is a whole number from 0 to 359.
            double hue = rnd.Next(0, 360);
            // The upper bounds are exclusive, because NextDouble returns values in [0, 1).
            double sat = 0.45 + rnd.NextDouble() * 0.25;      // 45% .. 70%
            double lig = 0.62 + rnd.NextDouble() * 0.12;      // 62% .. 74%

            Color fur        = ColorUtil.FromHsl(hue, sat, lig);
            // Shade, light and outline keep the base hue and only move saturation and lightness.
            // Each offset stays within 0..1: sat+0.05 is at most 0.75, sat-0.20 is at least 0.25,
            // and lig-0.26 is at least 0.36. For example, hue 200, sat 0.50 and lig 0.70 give a
            // shade of (200, 0.55, 0.54).
            Color furShade   = ColorUtil.FromHsl(hue, sat + 0.05, lig - 0.16);
            // The 0.94 cap only takes effect when lig is above 0.72, because lig+0.22 can reach up
            // to 0.96. With lig 0.70 the light colour gets 0.92, and with lig 0.73 it is capped at
            // 0.94.
            Color furLight   = ColorUtil.FromHsl(hue, sat - 0.20, Math.Min(0.94, lig + 0.22));
            // Adding 330 and taking the result modulo 360 turns the hue back by 30 degrees without
            // going negative. For example, hue 10 gives 340, and hue 200 gives 170.
            Color innerEar   = ColorUtil.FromHsl((hue + 330.0) % 360.0, 0.55, 0.80);
            // Uses a fixed hue, saturation and lightness, so every random palette gets the same
            // cheek colour whatever hue was drawn.
            Color cheek      = ColorUtil.FromHsl(350.0, 0.78, 0.78);
            // Turns the hue forward by 40 degrees with wrap-around; hue 350 gives 30. The fixed
            // saturation and lightness make the accent independent of the random sat and lig.
            Color accent     = ColorUtil.FromHsl((hue + 40.0) % 360.0, 0.68, 0.62);
            // Background and edge share the base hue and saturation and differ only in lightness,
            // with the edge 0.07 darker.
            Color bg         = ColorUtil.FromHsl(hue, 0.40, 0.95);
            Color bgEdge     = ColorUtil.FromHsl(hue, 0.40, 0.88);
            // Fixed to the eye value that most curated palettes also use, rather than derived from
            // the hue.
            Color eye        = ColorUtil.Hex("#3A2E2E");
            // Same hue and saturation as furShade but 0.10 darker. With the example hue 200, sat
            // 0.50 and lig 0.70, this gives (200, 0.55, 0.44).
            Color outline    = ColorUtil.FromHsl(hue, sat + 0.05, lig - 0.26);
            // Depends only on the hue, so two palettes with the same hue get the same nose colour
            // whatever sat and lig were drawn.
            Color nose       = ColorUtil.FromHsl(hue, 0.35, 0.30);

            // Sets all eleven properties, the same set each curated entry fills, so a random
            // palette can stand in wherever a curated one is used.
            return new AnimalPalette
            {
                Fur      = fur,
                FurShade = furShade,
                FurLight = furLight,
                InnerEar = innerEar,
                Cheek    = cheek,
                Nose     = nose,
                Eye      = eye,
                Outline  = outline,
                Accent   = accent,
                Background = bg,
                BackgroundEdge = bgEdge
            };
        }
    }

    /// <summary>
    /// A mutable set of settings for one icon request. Palette starts as null and Seed starts with
    /// no value, so the code that reads these options must handle those cases.
    /// </summary>
    public sealed class IconGenerationOptions
    {
        /// <summary>
        /// Defaults to 256. This class applies no range check, so zero or negative sizes are passed
        /// through unchanged.
        /// </summary>
        public int Size { get; set; } = 256;
        /// <summary>
        /// Has no initializer, so it defaults to the enum's zero value.
        /// </summary>
        public CuteAnimal Animal { get; set; }
        public EyeStyle EyeStyle { get; set; } = EyeStyle.Auto;
        public IconBackgroundStyle Background { get; set; } = IconBackgroundStyle.GradientCircle;
        public bool RandomizeColors { get; set; }
        public AnimalPalette Palette { get; set; }
        public int? Seed { get; set; }
        public bool ShowBlush { get; set; } = true;
        public bool ShowShine { get; set; } = true;
        /// <summary>
        /// Stored as given, with no check against Size; any scaling or limit is left to whatever
        /// draws the icon.
        /// </summary>
        public float OutlineWidth { get; set; } = 5f;

        public IconGenerationOptions Clone()
        {
            // Copies all ten properties. Palette goes through Palette?.Clone(), so a null palette
            // stays null instead of throwing, and a set palette is replaced by the result of its
            // Clone rather than the same instance.
            return new IconGenerationOptions
            {
                Animal = Animal,
                Size = Size,
                EyeStyle = EyeStyle,
                Background = Background,
                RandomizeColors = RandomizeColors,
                Palette = Palette?.Clone(),
                Seed = Seed,
                ShowBlush = ShowBlush,
                ShowShine = ShowShine,
                OutlineWidth = OutlineWidth
            };
        }
    }
}
