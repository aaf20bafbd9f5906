/*
 * Splits a name into a non-digit prefix, a number and a non-digit suffix, and flags names that fit
 * neither a plain integer nor that shape.
 */
using System.Text.RegularExpressions;

internal class ParsedName
{
    /// <summary>
    /// Nine digits at most always fit in an int. For example, "A12b" gives "A", 12 and "b", while
    /// "A1B2" fails because its digits form two runs.
    /// </summary>
    private static Regex _pattern = new Regex("^(\\D*)(\\d{1,9})(\\D*)$");

    public string Original { get; internal set; }
    public string Prefix { get; internal set; }
    public int Number { get; set; }
    public string Suffix { get; internal set; }
    public bool IsValid { get; private set; }

    private ParsedName()
    {

    }

    public static ParsedName Parse(string address)
    {
        // Plain integers, including signed ones such as "-5", skip the regex and leave Prefix and
        // Suffix null.
        if (int.TryParse(address, out var n))
        {
            return new ParsedName
            {
                Original = address,
                IsValid = true,
                Number = n,
            };
        }
        else
        {
            Match m = _pattern.Match(address);
            if (m.Success)
            {
                return new ParsedName
                {
                    Original = address,
                    IsValid = true,
                    Prefix = m.Groups[1].Value,
                    Number = int.Parse(m.Groups[2].Value),
                    Suffix = m.Groups[3].Value,
                };
            }
        }
        return new ParsedName { 
            Original = address,
            IsValid = false,
        };
    }

    public override string ToString()
    {
        // For invalid input this yields "0", because Number keeps its default.
        return $"{Prefix ?? ""}{Number}{Suffix}";
    }
}
