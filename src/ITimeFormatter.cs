/*
 * Contract for formatting either a raw string, or a position, number, Time and Precision, into
 * display text.
 */
using evdaro.Competition;

internal interface ITimeFormatter
{
    string Format(string value);
    string Format(int position, int number, Time time, Precision precision);
}
