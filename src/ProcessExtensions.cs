/*
 * Opens a path or URL with the operating system's default handler through shell execution.
 */
using System.Diagnostics;

internal static class ProcessExtensions
{
    public static void Open(this string path)
    {
        //Compatible with chrome: https://github.com/dotnet/corefx/issues/10361
        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
    }
}
