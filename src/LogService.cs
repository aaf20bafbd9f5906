/*
 * Appends log entries to one text file per day in a folder, starting each new file with a
 * system-information line, and raises EntryAdded after each write. The constructor creates the
 * folder and makes the instance the static Notifier.
 */
using System;
using System.IO;

/// <summary>
/// Writes the program's log into a file per day in its folder and tells listeners of each entry.
/// </summary>
public class LogService
{
    private readonly string folder;
    private readonly string systemInformations;

    /// <summary>
    /// The log the program created last.
    /// </summary>
    public static LogService Notifier { get; private set; }

    public event EventHandler<LogEventArgs> EntryAdded;

    public LogService(string folder, string systemInformations)
    {
        this.folder = folder;
        this.systemInformations = systemInformations;
        Directory.CreateDirectory(folder);
        Notifier = this;
    }

    public void Error(Exception exception, string message)
    {
        Write(new LogEventArgs(LogLevel.SystemError, message + Environment.NewLine + exception));
    }

    private void Write(LogEventArgs entry)
    {
        lock (this)
        {
            // The file name comes from the entry's own creation time, so an entry made just before
            // midnight lands in that day's file even if it is written after midnight.
            var path = Path.Combine(folder, $"{entry.Time:yyyy-MM-dd}.log");
            if (!File.Exists(path))
            {
                File.AppendAllText(path, systemInformations + Environment.NewLine);
            }
            File.AppendAllText(path, entry + Environment.NewLine);
        }

        // Listeners are called outside the lock, on the writing thread.
        EntryAdded?.Invoke(this, entry);
    }
}

public class LogEventArgs : EventArgs
{
    public DateTime Time { get; } = DateTime.Now;
    public LogLevel Level { get; }
    public string Message { get; }

    public LogEventArgs(LogLevel level, string message)
    {
        Level = level;
        Message = message;
    }

    public override string ToString()
    {
        return $"{Time:yyyy-MM-dd HH:mm:ss.fff} {Level}: {Message}";
    }
}
