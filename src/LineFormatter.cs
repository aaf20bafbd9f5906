/*
 * Builds outgoing protocol text by plain string formatting, with no state; PrefixLine supplies the
 * "FW;" prefix that AlgeTimyBackupTiming.PrintLine sends.
 */
using evdaro.Competition;
using evdaro.Extensions;

    internal static class LineFormatter
    {
        public static string FormatCounterLine(int number,string transponderId)
        {
            return $"ZS;{number}{transponderId}";
        }
        public static string FormatResultLine(int number, string transponderId, Time time)
        {
            // The number is left-aligned in four columns, so 7 becomes "7   ".
            return $"ZS;{number.ToString(),-4}-{MessageFormatter.Pad(transponderId, 3, TextAlignment.Left, ' ')}-{time.ToAlgeString(Precision.Tenthousandths)}";
        }
        public static string PrefixLine(string command)
        {
            return "FW;" + command;
        }
        public static string FormatFlag(bool isStart)
        {
            return $"Z6;{(isStart ? 1 : 0)}";
        }
        public static string FormatSplitLine(int number, string transponderId, string output, Time time)
        {
            // An output marker longer or shorter than one character is dropped entirely rather
            // than truncated.
            if (output.Length != 1)
                output = "";

            return $"{output}{MessageFormatter.Pad(number.ToString(), 4, TextAlignment.Right, ' ')}-{MessageFormatter.Pad(transponderId, 3, TextAlignment.Left, ' ')}-{time.ToAlgeString(Precision.Tenthousandths)}>";
        }
    }
