/*
 * Round-trips the program's settings through a JSON file, then checks that the log service writes
 * its header and an error to a file in its own folder. The settings test loads defaults from a
 * path that does not exist yet, changes nested values including the polymorphic timing block,
 * saves, and loads again with the same converter list. The log test subscribes to EntryAdded
 * before logging, so the one raised entry is captured.
 */
using System.Text.Json.Serialization;
using evdaro.Communication.Timing.Raceresult;
using evdaro.Competition;
using ValdeRix;
using Xunit;

public class ProgramSettingsTests
{
    [Fact]
    public async Task SettingsComeBackWithTheirTimingClassAndValues()
    {
        var options = new SettingsOptions(Path.Combine(Directory.CreateTempSubdirectory().FullName, "Settings", "settings.json"));
        // The same converter list goes to both loads, and the concrete timing settings type is
        // expected back from the saved file.
        var converters = new List<JsonConverter> { new CustomJsonConverter() };
        var provider = await options.DeserializeFileAsync<ValdeRix.Settings>(null, converters, null);
        var timing = (RaceresultDecoderTimingSettings)RaceresultDecoderTimingSettings.GetDefaultSettings();
        timing.TcpClient.RemotePort = 3999;
        timing.MarkerBib = 42;
        provider.Value.Timing.Timing = timing;
        provider.Value.LanraNia.ApiKey = "secret";
        provider.Value.Timing.Precision = Precision.Thousandths;
        provider.Serialize();

        var loaded = await options.DeserializeFileAsync<ValdeRix.Settings>(null, converters, null);

        Assert.Null(loaded.ExceptionOnLoading);
        var loadedTiming = Assert.IsType<RaceresultDecoderTimingSettings>(loaded.Value.Timing.Timing);
        Assert.Equal((3999, 42), (loadedTiming.TcpClient.RemotePort, loadedTiming.MarkerBib));
        // LineEnd is never set here, so this checks that a default from GetDefaultSettings
        // survives the save and the load.
        Assert.Equal(new byte[] { 13, 10 }, loadedTiming.LineEnd);
        Assert.Equal(("secret", Precision.Thousandths), (loaded.Value.LanraNia.ApiKey, loaded.Value.Timing.Precision));
        // Compares the object that was saved with the one just loaded, so a value lost on the way
        // fails here.
        Assert.True(provider.Value.HasNoDifferences(loaded.Value));
    }

    [Fact]
    public void LogKeepsTheSystemInformationAndEachErrorInItsFolder()
    {
        var folder = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Logs");
        var log = new LogService(folder, "machine and program");
        var entries = new List<LogEventArgs>();
        log.EntryAdded += (s, e) => entries.Add(e);

        log.Error(new InvalidOperationException("port busy"), "Could not open");

        // Constructing a LogService makes it the static Notifier.
        Assert.Same(log, LogService.Notifier);
        Assert.Equal(LogLevel.SystemError, entries.Single().Level);
        // Single() requires the one error to land in exactly one file, whose first line is the
        // header text given to the constructor.
        var lines = File.ReadAllLines(Directory.GetFiles(folder).Single());
        Assert.Equal("machine and program", lines[0]);
        Assert.Contains("Could not open", lines[1]);
        Assert.Contains(lines, l => l.Contains("port busy"));
    }
}
