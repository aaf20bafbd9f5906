/// <summary>
/// Contract to parse either a line or a byte array, each returning a bool, and to print a line.
/// </summary>
internal interface ILineParser
{
    bool ParseLine(string line);
    bool ParseBytes(byte[] data);
    void PrintLine(string line);
}
