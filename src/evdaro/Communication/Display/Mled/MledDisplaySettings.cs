/*
 * Holds serializable Mled display settings: mode, brightness, colors, text lines and module
 * counts, from which row and column counts are derived, with serial line defaults set in the
 * constructor.
 */
using System.Collections.Generic;
using System;

namespace evdaro.Communication.Display.Mled
{
    [Serializable]
    public class MledDisplaySettings : DisplaySettings
    {
        public MledMode Mode { get; set; }
        public int BigRows => ModulesVertical;
        /// <summary>
        /// Three horizontal modules make eight big columns, and the result is truncated: the
        /// default 3 gives 8 (16 small columns), while 4 gives 10.67, cut to 10.
        /// </summary>
        public int BigColumns => (int)(ModulesHorizontal / 3f * 8);
        public int SmallColumns => BigColumns * 2;

        public MledBrightness Brightness { get; set; } = MledBrightness.Bright;
        public MledColor DefaultColor { get; set; } = MledColor.White;
        public MledColor StandbyColor { get; set; } = MledColor.Orange;

        public List<string> TextLines { get; set; } = new List<string>();

        public int ModulesHorizontal { get; set; } = 3;
        public int ModulesVertical { get; set; } = 1;

        public MledDisplaySettings()
        {
            Layer = Layer.Serial;
            Serialization = Serialization.Lines;
            LineBegin = new byte[] { 2 };
            LineEnd = new byte[] { 10 };
        }
    }
}
