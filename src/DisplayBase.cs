using evdaro.Communication.Display;
using evdaro.Competition;

/// <summary>
/// A display board on a communication layer: it formats times into its own line format and shows
/// messages.
/// </summary>
internal abstract class DisplayBase : evdaro.Communication.Communication, ITimeFormatter, IMessageDisplay
{
    protected DisplayBase(DisplaySettings settings) : base(settings)
    {
    }

    public virtual Precision Precision => Precision.Hundredths;

    public virtual Precision DisplayPrecision => Precision;

    public abstract void ShowMessage(string line);

    /// <summary>
    /// Passes the line on unchanged.
    /// </summary>
    public virtual string Format(string line)
    {
        return line;
    }

    /// <summary>
    /// The time alone, as the board shows it; without a time the line is empty.
    /// </summary>
    public virtual string Format(int position, int number, Time time, Precision precision)
    {
        return time?.ToAlgeDisplayString(precision) ?? "";
    }
}
