/*
 * Exercises two generic file-backed settings providers, one built on System.Text.Json and one on
 * Newtonsoft.Json, against a small options class. Each test uses its own temporary folder. A
 * missing, empty or null-only file loads as the class's defaults, while a broken file leaves
 * defaults in Value and records ExceptionOnLoading. The JSON tests also cover the change event
 * raised on each save and the pre-parse fix hook, and the Newtonsoft test covers derived types
 * kept through a save and a foreign type refused on load.
 */
using evdaro.Settings;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// The property initializers are the defaults the tests expect back when a file cannot be used;
    /// Tag is an object, so a file can name any type for it.
    /// </summary>
    public class Options
    {
        public string Name { get; set; } = "default";
        public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(5);
        public Shape Shape { get; set; } = new Shape();
        public object Tag { get; set; }
    }

    public class Shape
    {
        public int Corners { get; set; }
    }

    public class Square : Shape
    {
        public int Side { get; set; }
    }

    /// <summary>
    /// Each call creates a new temporary folder, so tests never share a settings file; the file
    /// itself is not created here.
    /// </summary>
    private static string TempFile() => Path.Combine(Directory.CreateTempSubdirectory().FullName, "settings.json");

    [Fact]
    public async Task JsonProviderLoadsSavesAndReportsTheChange()
    {
        var path = TempFile();
        var provider = await new JsonSettingsProvider<Options>().LoadAsync(path);
        Assert.Equal("default", provider.Value.Name);
        Assert.Null(provider.ExceptionOnLoading);

        // Snapshot of the temp files present before saving, so the check below only looks at files
        // that appear later.
        var tempFiles = Directory.GetFiles(Path.GetTempPath(), "*.tmp");
        var changes = new List<(string, string)>();
        provider.SettingsSerialized += (s, e) => changes.Add((e.OldValue.Name, e.NewValue.Name));
        provider.Value.Name = "first";
        provider.Value.Interval = TimeSpan.FromSeconds(90);
        await provider.SerializeAsync();
        provider.Value.Name = "second";
        provider.Serialize();

        // Each save reports the value of the previous save as OldValue, so the async save and the
        // sync save together give two pairs.
        Assert.Equal(new[] { ("default", "first"), ("first", "second") }, changes);
        var loaded = new JsonSettingsProvider<Options>().Load(path).Value;
        Assert.Equal(("second", TimeSpan.FromSeconds(90)), (loaded.Name, loaded.Interval));
        Assert.Null(provider.ExceptionOnSerializing);

        // The saves leave no temporary file behind (another test's may come and go meanwhile).
        Assert.DoesNotContain(Directory.GetFiles(Path.GetTempPath(), "*.tmp").Except(tempFiles), f =>
        {
            // Only new files whose text holds one of the saved names count; a file that vanishes
            // or is locked while being read raises IOException and is ignored.
            try { return File.ReadAllText(f) is var text && (text.Contains("\"first\"") || text.Contains("\"second\"")); }
            catch (IOException) { return false; }
        });

        // A file that holds only null loads as defaults.
        File.WriteAllText(path, "null");
        Assert.Equal("default", (await new JsonSettingsProvider<Options>().LoadAsync(path)).Value.Name);
    }

    [Fact]
    public void JsonProviderRunsTheFixOnceThenFallsBackToDefaults()
    {
        var path = TempFile();
        File.WriteAllText(path, "{ broken");
        var fixes = 0;
        // The file cannot be parsed, so the fix hook runs; after one call that leaves the file
        // broken, loading stops and returns defaults.
        var provider = new JsonSettingsProvider<Options>(preJsonFix: _ => fixes++).Load(path);

        Assert.Equal(1, fixes);
        Assert.Equal("default", provider.Value.Name);
        Assert.NotNull(provider.ExceptionOnLoading);

        // Here the hook rewrites the file at the path it is given, and the load then reads the
        // repaired content.
        var fixedProvider = new JsonSettingsProvider<Options>(preJsonFix: p => File.WriteAllText(p, "{\"Name\":\"fixed\"}")).Load(path);
        Assert.Equal("fixed", fixedProvider.Value.Name);
    }

    [Fact]
    public async Task NewtonsoftProviderKeepsDerivedTypesAndFallsBackOnBrokenFiles()
    {
        var path = TempFile();
        var provider = await new NewtonsoftSettingsProvider<Options>().LoadAsync(path);
        provider.Value.Shape = new Square { Corners = 4, Side = 3 };
        await provider.SaveAsync();

        // A fresh provider gets a Square back, so the saved JSON carries the derived type and not
        // just Shape.
        var square = Assert.IsType<Square>((await new NewtonsoftSettingsProvider<Options>().LoadAsync(path)).Value.Shape);
        Assert.Equal((4, 3), (square.Corners, square.Side));

        File.WriteAllText(path, "{ broken");
        var broken = await new NewtonsoftSettingsProvider<Options>().LoadAsync(path);
        Assert.Equal("default", broken.Value.Name);
        Assert.NotNull(broken.ExceptionOnLoading);

        // A type from outside the settings' and the library's assemblies is not created.
        File.WriteAllText(path, "{\"Tag\":{\"$type\":\"System.Text.StringBuilder, System.Private.CoreLib\"}}");
        var foreign = await new NewtonsoftSettingsProvider<Options>().LoadAsync(path);
        Assert.Null(foreign.Value.Tag);
        Assert.NotNull(foreign.ExceptionOnLoading);

        // An empty file loads as defaults.
        File.WriteAllText(path, "");
        Assert.Equal("default", (await new NewtonsoftSettingsProvider<Options>().LoadAsync(path)).Value.Name);
    }
}
