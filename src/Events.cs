/*
 * Event argument types that carry a Time stamp together with channel, stage or flag data for
 * timing and competition events. Each constructor that takes a text or a name keeps it as given
 * and also tries to read it as a whole number into Number, so subscribers can use either form. The
 * ToString overrides build display text from StringResources fragments placed around the name or
 * text, the time and, for channel events, the active state.
 */
using System;
using evdaro.Communication.Timing;
using evdaro.Competition;

public class TimeEventArgs : EventArgs
{
    public Time EventTime { get; set; }

    public TimeEventArgs(Time time)
    {
        EventTime = time;
    }
}

public class TimeFlagsEventArgs : EventArgs
{
    public Time EventTime { get; set; }
    /// <summary>
    /// Flags holds the caller's array reference, so later changes to that array show through these
    /// event args.
    /// </summary>
    public bool[] Flags { get; set; }

    public TimeFlagsEventArgs(Time time, bool[] flags)
    {
        EventTime = time;
        Flags = flags;
    }
}

public class ChannelEventArgs : EventArgs
{
    public Time EventTime { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
    public int Number { get; set; }
    public bool IsActive { get; set; }
    public ChannelTypes Channel { get; set; }

    /// <summary>
    /// The parameterless constructor leaves every property at its default: Number is 0, and Text
    /// and Name are null until set.
    /// </summary>
    public ChannelEventArgs()
    {
    }

    public ChannelEventArgs(string text, Time time)
    {
        Text = text;
        // int.TryParse accepts only a whole number. Text "12" gives Number 12, while "12a" or null
        // leaves Number at 0, the same value a parsed "0" gives.
        if (int.TryParse(Text, out var number))
        {
            Number = number;
        }

        EventTime = time;
    }

    public override string ToString()
    {
        // The active flag picks one of two StringResources fragments. Channel, Text and Number are
        // not part of this text.
        return $"{Name}{StringResources.blj(10243)}{EventTime}{StringResources.blj(10255)}{(IsActive ? StringResources.blj(10250) : StringResources.blj(10249))}";
    }
}

public class ChannelStateEventArgs : EventArgs
{
    public Time EventTime { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
    public int Number { get; set; }
    public ChannelTypes Channel { get; set; }
    public bool IsActive { get; set; }

    public ChannelStateEventArgs(string text, Time time)
    {
        Text = text;
        if (int.TryParse(Text, out var number))
        {
            Number = number;
        }

        EventTime = time;
    }
}

public class StageEventArgs : EventArgs
{
    public StageTypes Type { get; set; }
    public string Name { get; set; }
    public int Number { get; set; }

    public StageEventArgs(string name, StageTypes type)
    {
        Name = name;
        // The stage name follows the same parse rule as the channel text.
        if (int.TryParse(Name, out var number))
        {
            Number = number;
        }

        Type = type;
    }
}

public class ChannelTimeEventArgs : EventArgs
{
    public Time EventTime { get; set; }
    public string Text { get; set; }
    public int Number { get; set; }
    public ChannelTypes Type { get; set; }

    public ChannelTimeEventArgs()
    {
    }

    public ChannelTimeEventArgs(string text, Time time, ChannelTypes type)
    {
        Text = text;
        if (int.TryParse(Text, out var number))
        {
            Number = number;
        }

        EventTime = time;
        Type = type;
    }

    public override string ToString()
    {
        return $"{StringResources.blj(10262)}{Text}{StringResources.blj(10265)}{EventTime}";
    }
}

public class ChannelTimeInfoEventArgs : EventArgs
{
    public Time EventTime { get; set; }
    public string Text { get; set; }
    public int Number { get; set; }
    public ChannelTypes Type { get; set; }

    public ChannelTimeInfoEventArgs()
    {
    }

    public ChannelTimeInfoEventArgs(string text, Time time, ChannelTypes type)
    {
        Text = text;
        if (int.TryParse(Text, out var number))
        {
            Number = number;
        }

        EventTime = time;
        Type = type;
    }

    public override string ToString()
    {
        return $"{StringResources.blj(10277)}{Text}{StringResources.blj(10286)}{EventTime}";
    }
}
