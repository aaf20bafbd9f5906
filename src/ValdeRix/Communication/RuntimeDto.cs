/*
 * Wraps a timing device event as bib, time and a cancelled flag for the runtime list, next to
 * LineDto for raw device lines.
 */
using System;
using System.Windows;
using evdaro.Communication.Timing;
using evdaro.Competition;

namespace ValdeRix.Communication;

public class LineDto
{
    public string Line { get; set; }
    public LineDto(string line)
    {
        Line = line;
    }
}

public class RuntimeDto
{
    public int Bib { get; set; }
    public Time Runtime { get; set; }

    public bool IsCancelled { get; set; }

    public RuntimeDto(ChannelTimeEventArgs e)
    {
        Bib = e.Number;
        Runtime= e.EventTime;
        IsCancelled = e.Type == ChannelTypes.Deleted;
    }
    public override string ToString()
    {
        // Precision is read from the application settings on each call, so the shown text follows
        // later changes.
        return $"Bib {Bib}: {Runtime.ToRuntimeString((Application.Current as App).Settings.Value.Timing.Precision)}{(IsCancelled ? " [Cancelled]" : "")}";
    }
}
