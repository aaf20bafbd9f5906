/*
 * Turns fixed-column stopwatch lines into race events: X/Y lines raise start or finish stage
 * events, and the impulse codes raise timed impulses carrying a start number and reserve flag.
 * Received lines go through the static ParseTimyLine before the base Timing handler sees them, and
 * PrintLine sends outgoing text with a "FW;" prefix.
 */
using System;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Alge;
using evdaro.Competition;



/// <summary>
/// Reads fixed-column backup stopwatch lines. The first character (X, Y) or the first two select
/// the record type.
/// </summary>
internal class AlgeTimyBackupTiming:Timing
    {
        public AlgeTimyBackupTimingSettings Settings { get; }
        public AlgeTimyBackupTiming(AlgeTimyBackupTimingSettings settings) : base(settings)
        {
            Settings = settings;
        }
        public override void HandleReceivedLine(LineReceivedEventArgs data)
        {
            ParseLine(data.Line);

            base.HandleReceivedLine(data);
        }
        public override bool ParseLine(string line)
        {
            return ParseTimyLine(this, line);
        }
        public static bool ParseTimyLine(IRaceEventSource receivingTiming, string line)
        {

            // At least five characters are needed so that the unit id slice at index 1 to 4 and
            // the two-character code stay in range; shorter lines return false.
            if (line.Length > 4)
            {
                // For two-letter codes this slice starts at the code's second letter.
                string unitId = line.Substring(1, 4).Trim();

                switch (line[..1] is "X" or "Y" ? line[..1] : line[..2])
                {
                    case "X":
                    case "Y":
                        receivingTiming.OnStageReceived(new StageEventArgs(unitId,
                            line.Substring(0, 1) == "X" ? StageTypes.Start : StageTypes.Finish));
                        return true;
                    case "M3":
                    case "U1":
                    case "TU":
                    case "S@":
                    case "SU":
                    case "MU":
                    case "WU":
                        bool reserve;
                        // Length is checked in two steps, so a 15-character "TU" line passes here,
                        // reads its start number, then returns false at the 23 check without
                        // raising an event.
                        if (line.Length < 10) return false;


                        if (line[..2] == "M3" || line[..2] == "WU")
                            unitId = "MISSING";

                        string startNumber = line.Substring(6, 2).Trim();

                        if (line.Length < 23) return false;

                        // An asterisk at index 8 marks a reserve impulse, which is stored in
                        // IsActive.
                        reserve = line.Substring(8, 1) == "*";
                        var time = Time.ParseTimeOfDay(line.Substring(10, 13).TrimEnd());
                        

                        var newImpulse = new ChannelEventArgs(unitId, time)
                        {
                            Name = startNumber,
                            Channel = ChannelTypes.Regular,
                            IsActive = reserve

                        };

                        receivingTiming.OnImpulseReceived(newImpulse);
                        break;
                    default:
                        return false;
                }

                return true;
            }

            return false;
        }

        public override void PrintLine(string line)
        {
            base.SendEncapsulated(LineFormatter.PrefixLine(line));
        }
    }
