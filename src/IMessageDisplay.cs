/*
 * Contract for something that shows a text message and exposes the Precision it displays with.
 */
using evdaro.Competition;

internal interface IMessageDisplay
{
    Precision DisplayPrecision { get; }

    void ShowMessage(string message);
}
