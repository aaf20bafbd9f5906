/*
 * Parses semicolon-separated lines from a transponder tool: "ZS" lines become passing events whose
 * channel is derived from a passing-type number, and "Z7" lines become impulses whose channel
 * number is cast directly. Each received line is parsed before the base Timing handler gets it;
 * other record codes return false.
 */
using System;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Evdaro;
using evdaro.Competition;

    internal class TransponderToolTiming:Timing
    {
        public EvdaroTransponderToolTimingSettings Settings { get; }
        public TransponderToolTiming(EvdaroTransponderToolTimingSettings settings) : base(settings)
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

            // StringSplitOptions.None keeps empty fields, so "ZS;;" still yields three parts and
            // field positions stay fixed.
            var parts = line.Split(new string[] {";"}, StringSplitOptions.None);
            if (parts.Length < 2) return false;

            switch (parts[0])
            {
                    case "ZS":
                        // Five fields are needed: name, the id passed to the constructor, time of
                        // day, and the type number.
                        if (parts.Length < 5) return false;

                        ChannelStateEventArgs newPassing = new ChannelStateEventArgs(parts[2],Time.ParseTimeOfDay(parts[3]))
                        {
                            Name = parts[1]
                        };

                        // int.Parse throws on non-numeric text, so a malformed type field ends
                        // parsing with an exception rather than false, and HandleReceivedLine then
                        // never reaches the base handler.
                        PassingType passingType = (PassingType)int.Parse(parts[4]);

                        // Types not listed here leave Channel at whatever the constructor set.
                        switch (passingType)
                        {
                            case PassingType.New:
                            case PassingType.ManualRetransmission:
                            case PassingType.Manual:
                                newPassing.Channel = ChannelTypes.Regular;
                                break;
                            case PassingType.DecoderRetransmission:
                                newPassing.Channel = ChannelTypes.Duplicated;
                                break;
                            case PassingType.Totzeit:
                                newPassing.Channel = ChannelTypes.Totzeit;
                                break;
                            case PassingType.NotLastContact:
                                newPassing.Channel = ChannelTypes.Deleted;
                                break;
                        }


                        OnPassingReceived(newPassing);
                        return true;
                    case "Z7":
                        if (parts.Length < 5) return false;

                        ChannelEventArgs newImpulse = new ChannelEventArgs(parts[2],Time.ParseTimeOfDay(parts[3]))
                        {
                            Name = parts[1],
                            Channel = (ChannelTypes)int.Parse(parts[4])
                        };

                        OnImpulseReceived(newImpulse);
                        return true;
            }

            return false;
        }
    }
