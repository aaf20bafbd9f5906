/*
 * Turns text lines from a timing device into race events on an IRaceEventSource, and sends
 * commands prefixed and encapsulated. Each received line is parsed first and then passed to the
 * base class. The static parser chooses the record type by line length: 10 characters is a
 * heartbeat, 25 is a channel state, and any other line of 5 or more is read by its first letter.
 * Channel flags live in one static array that all instances share and that is handed to every
 * channel-state event.
 */
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Alge;
using evdaro.Competition;

internal class AlgeTimyPcTimerTiming : evdaro.Communication.Timing.Timing
{
    #region "Local variables"
    /// <summary>
    /// Holds flags for channels 0–9. Every 25-character line overwrites it, including arrays
    /// already passed to earlier events.
    /// </summary>
    private static bool[] _channelState = new bool[10];

    private readonly AlgeTimyPcTimerTimingSettings _settings;
    #endregion

    public AlgeTimyPcTimerTimingSettings Settings => _settings;

    /// <summary>
    /// Initializes a new instance of the <see cref="AlgeTimyPcTimerTiming"/> class. 
    /// </summary>
    /// <param name="settings">The settings of the session</param>
    public AlgeTimyPcTimerTiming(AlgeTimyPcTimerTimingSettings settings) : base(settings)
    {
        _settings = settings;
    }

    public override void ReceiveLine(LineReceivedEventArgs args)
    {
        ParseLine(args.Line);
        base.ReceiveLine(args);
    }

    /// <summary>
    /// Sends a command to the timing device.
    /// </summary>
    /// <param name="line">The command</param>
    public override void PrintLine(string line)
    {
        SendEncapsulated(LineFormatter.PrefixLine(line));
    }

    public override bool ParseLine(string line)
    {
        return ParseAlgeTimyPcLine(this, line);
    }

    public static bool ParseAlgeTimyPcLine(IRaceEventSource timing, string line)
    {
        if (line.Length == 10) //heartbeat
        {
            var time = Time.ParseTimeOfDay(line[..10]);
            timing.OnHeartbeatReceived(new TimeEventArgs(time));
        }
        else if (line.Length == 25) //channel state
        {
            // Each flag character is an offset from '@'. For example, 'E' (69) minus '@' (64) is
            // 5, binary 101, so channels 0 and 2 are set.
            var firstFlags = line[23] - '@';
            var secondFlags = line[24] - '@';

            // Bits 0–5 of the first character map to channels 0–5, and bits 0–3 of the second map
            // to channels 6–9.
            for (var bit = 0; bit <= 5; ++bit)
            {
                var mask = (int)Math.Pow(2, bit);
                _channelState[bit] = (firstFlags & mask) == mask;
            }

            for (var bit = 6; bit <= 9; ++bit)
            {
                int mask = (int)Math.Pow(2, bit - 6);
                _channelState[bit] = (secondFlags & mask) == mask;
            }

            timing.OnChannelStatesReceived(new TimeFlagsEventArgs(
                Time.ParseTimeOfDay(line[..10]), _channelState));
        }
        else if (line.Length >= 5)
        {
            var id = line.Substring(1, 4).Trim();
            // Characters 1–4, trimmed, give the id. "A" is a start and "a" is a finish.
            if (line[..1] is "A" or "a")
            {
                timing.OnStageReceived(new StageEventArgs(id, line[..1] == "A" ? StageTypes.Start : StageTypes.Finish));
                return true;
            }

            if (line[..1] is "P" or "C" or "T" or "c" or "t" or "D" or "d")
            {
                if (line.Length < 9)
                {
                    return false;
                }

                if (line[..1] is "C" or "c")
                {
                    // "C" and "c" impulses use this fixed id instead of characters 1–4.
                    id = "memy";
                }

                // The bib starts at position 6 and is three characters when the setting is on and
                // the source is this class, otherwise two. The earlier length check of at least 9
                // keeps the three-character read in range.
                var bib = line.Substring(6, (timing as AlgeTimyPcTimerTiming)?.Settings.UseChannelWithThreeLetters ?? false ? 3 : 2).Trim();
                if (line.Length < 23)
                {
                    return false;
                }

                // A "0" at position 8 marks the impulse active. The time comes from positions
                // 10–22 with trailing spaces trimmed.
                var isFirstRunInAssembly = line[8..9] == "0";
                var time = Time.ParseTimeOfDay(line[10..23].TrimEnd());
                timing.OnImpulseReceived(new ChannelEventArgs(id, time) { Name = bib, Channel = ChannelTypes.Regular, IsActive = isFirstRunInAssembly });
                return true;
            }
        }

        // Heartbeat and channel-state lines also end here and return false even though they raised
        // events.
        return false;
    }
}
