/*
 * Handles a fixed-column line protocol. ParseLine reads impulse records of at least 29 characters
 * that start with 'T' and raises each one as an impulse. PrintLine sends text padded to 24
 * characters behind a prefix from ToAsciiChar. FormatPassing builds a 'T' record from a number, a
 * type, a time and a channel type, mapping channel types back to marker characters.
 */
using System;
using evdaro.Competition;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.TagHeuer;
using evdaro.Extensions;

class TagHeuerTHCOM08Timing : Timing
{
    readonly TagHeuerTHCOM08TimingSettings _settings;

    public TagHeuerTHCOM08TimingSettings Settings
    {
        get
        {
            return _settings;
        }
    }

    public TagHeuerTHCOM08Timing(TagHeuerTHCOM08TimingSettings settings)
        : base(settings)
    {
        _settings = settings;
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ParseLine(e.Line);
        base.OnLineReceived(e);
    }

    public override void PrintLine(string line)
    {
        SendEncapsulated(0x0a28.ToAsciiChar() + MessageFormatter.Pad(line, 24, TextAlignment.Left, ' '));
    }

    public override bool ParseLine(string line)
    {
        int length = line.Length;
        // Line lengths that are supported
        if (length >= 29)
        {
            // Lines shorter than 29 characters or not starting with 'T' are rejected with false.
            if (line[0] == 'T')
            {
                ChannelTypes channelType;
                // The character at index 1 picks the channel type: 'N', '-', '*' and '+' are
                // regular, '=' is duplicated and 'C' is deleted. Any other character rejects the
                // line.
                switch (line[1])
                {
                    case 'N':
                        // A regular imppulse on channel 
                        channelType = ChannelTypes.Regular;
                        break;
                    case '-':
                        // A regular imppulse on channel 
                        channelType = ChannelTypes.Regular;
                        break;
                    case '*':
                        // A regular imppulse on channel 
                        channelType = ChannelTypes.Regular;
                        break;
                    case '+':
                        // A regular imppulse on channel 
                        channelType = ChannelTypes.Regular;
                        break;

                    case '=':
                        // A duplicated imppulse on channel 
                        channelType = ChannelTypes.Duplicated;
                        break;

                    case 'C':
                        // A deleted imppulse on channel;
                        channelType = ChannelTypes.Deleted;
                        break;

                    default:
                        // Unknown Type
                        return false;

                }

                // Columns 3-6 hold the order and columns 8-11 the channel number; a failed
                // TryParse leaves 0.
                Int32.TryParse(line.Substring(3, 4), out Int32 order);

                Int32.TryParse(line.Substring(8, 4), out Int32 channel);

                // Columns 13-14 hold the trimmed type and columns 16-28 the time of day, so 29 is
                // the minimum length.
                string type = line.Substring(13, 2).Trim();
                
                var impulseTime = Time.ParseTimeOfDay(line.Substring(16, 13));
                // The order number supplies both Text and Number of the event.
                OnImpulseReceived(new ChannelEventArgs()
                {
                    Text = order.ToString(),
                    Number = order, 
                    EventTime = impulseTime,
                    Name = type,
                    Channel = channelType
                });

                return true;
            }
        }
        return false;               
    }

    public static string FormatPassing(int regnr, string type, Time t, ChannelTypes channelType)
    {
       
        string marker;
        // Unknown types fall back to "- ", and Blocked shares "=" with Duplicated, so the two
        // cannot be told apart in the output.
        switch (channelType)
        {
            case ChannelTypes.Regular:
                marker = "- ";
                break;
            case ChannelTypes.Duplicated:
                marker = "= ";
                break;
            case ChannelTypes.Deleted:
                marker = "C ";
                break;
            case ChannelTypes.Blocked:
                    marker = "= ";
                break;

            default:
                marker = "- ";
                break;
        }

        int order = 0;
        int count = 0;
                                  
        // order and count are 0 here, so their columns read 0. regnr fills 4 right-aligned columns
        // and type fills 2, and the time uses ToAlgeString at ten-thousandths precision.
        return "T" + marker + "  " + MessageFormatter.Pad(regnr.ToString(), 4, TextAlignment.Right, ' ') + "  " + MessageFormatter.Pad(order.ToString(), 4, TextAlignment.Right, ' ') + "  " + MessageFormatter.Pad(type, 2, TextAlignment.Right, ' ') + "  " + t.ToAlgeString(Precision.Tenthousandths) + " CH R" + MessageFormatter.Pad(count.ToString(), 5, TextAlignment.Right, ' ');
       
    }
}
