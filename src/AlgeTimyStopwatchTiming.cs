/*
 * Turns stopwatch text lines into stage, impulse, run-time and total-time events on an
 * IRaceEventSource. Each received line is parsed first and then passed to the base class. Lines
 * under 5 characters are ignored. "A" and "a" lines raise a stage event and return true. Other
 * lines need at least 22 characters and a known first letter, and then raise an impulse plus, for
 * some bibs, a time.
 */
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Alge;
using evdaro.Competition;

internal class AlgeTimyStopwatchTiming : evdaro.Communication.Timing.Timing
{
    #region "Local variables"
    private readonly AlgeTimyStopwatchTimingSettings _settings;
    #endregion

    public AlgeTimyStopwatchTimingSettings Settings => _settings;

    /// <summary>
    /// Initializes a new instance of the <see cref="AlgeTimyStopwatchTiming"/> class. 
    /// </summary>
    /// <param name="settings">The settings of the session</param>
    public AlgeTimyStopwatchTiming(AlgeTimyStopwatchTimingSettings settings) : base(settings)
    {
        _settings = settings;
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ParseLine(e.Line);
        base.OnLineReceived(e);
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
        return ParseStopwatchLine(this, line);
    }

    public static bool ParseStopwatchLine(IRaceEventSource timing, string line)
    {
        if (line.Length < 5)
            return false;

        var id = line.Substring(1, 4).Trim();

        // Here "A" marks a finish and "a" a start.
        var isFinish = line.StartsWith("A");

        if (isFinish)
        {
            timing.OnStageReceived(new StageEventArgs(id, StageTypes.Finish));
            return true;
        }

        if (line.StartsWith("a"))
        {
            timing.OnStageReceived(new StageEventArgs(id, StageTypes.Start));
            return true;
        }
        else
        {
            // Record lines need 22 characters so that the two-character bib at position 6 and the
            // time at position 10 can be read.
            if (line.Length < 22)
                return false;

            var bib = line.Substring(6, 2).Trim();

            if (line[..1] != "P" &&
                line[..1] != "C" &&
                line[..1] != "T" &&
                line[..1] != "c" &&
                line[..1] != "d" &&
                line[..1] != "L" &&
                line[..1] != "A" &&
                line[..1] != "a"
                )
                return false;

            if (line[..1] == "a")
            {
                id = "memy";
            }

            // The first letter sets the channel type: C, P and T are regular, L is manual, c is
            // deleted and d is duplicated.
            var channelType = ChannelTypes.Regular;

            var firstLetter = line[..1];

            if (firstLetter == "C" || firstLetter == "P" || firstLetter == "T")
            {
                channelType = ChannelTypes.Regular;
            }
            else if (firstLetter == "a")
            {
                channelType = ChannelTypes.Memory;
            }
            else if (firstLetter == "L")
            {
                channelType = ChannelTypes.Manually;
            }
            else if (firstLetter == "c")
            {
                channelType = ChannelTypes.Deleted;
            }
            else if (firstLetter == "d")
            {
                channelType = ChannelTypes.Duplicated;
            }

            // The time is read from position 10 for at most 13 characters. For a 22-character
            // line, Math.Min(13, 12) gives 12.
            timing.OnImpulseReceived(new ChannelEventArgs(id, Time.ParseTimeOfDay(line.Substring(10, Math.Min(13, line.Length - 10))))
            {
                Name = bib,
                Channel = channelType
            });

            // Bibs "tn" and "tm" also carry a run time, and "ct" a total time, read from at most 13
            // characters at position 10. Duplicated impulses never raise either.
            if (bib == "tn" || bib == "tm")
            {
                if (channelType != ChannelTypes.Duplicated)
                {
                    timing.OnRuntimeReceived(new ChannelTimeEventArgs(id, Time.ParseRuntime(line.Substring(10, Math.Min(13, line.Length - 10))), channelType));
                }
            }

            if (bib == "ct" && channelType != ChannelTypes.Duplicated)
                timing.OnTotaltimeReceived(new ChannelTimeInfoEventArgs(id, Time.ParseRuntime(line.Substring(10, Math.Min(13, line.Length - 10))), channelType));
        }

        // Impulse lines return false even after they have raised events.
        return false;
    }
}
