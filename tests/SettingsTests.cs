using evdaro.Settings;
using Xunit;

public class SettingsTests
{
    public class Options
    {
        public string Name { get; set; } = "default";
        public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(5);
        public Shape Shape { get; set; } = new Shape();
    }

    public class Shape
    {
        public int Corners { get; set; }
    }

    public class Square : Shape
    {
        public int Side { get; set; }
    }

    private static string TempFile() => Path.Combine(Directory.CreateTempSubdirectory().FullName, "settings.json");

    [Fact]
    public async Task JsonProviderLoadsSavesAndReportsTheChange()
    {
        var path = TempFile();
        var provider = await new JsonSettingsProvider<Options>().LoadAsync(path);
        Assert.Equal("default", provider.Value.Name);
        Assert.Null(provider.ExceptionOnLoading);

        var changes = new List<(string, string)>();
        provider.SettingsSerialized += (s, e) => changes.Add((e.OldValue.Name, e.NewValue.Name));
        provider.Value.Name = "first";
        provider.Value.Interval = TimeSpan.FromSeconds(90);
        await provider.SerializeAsync();
        provider.Value.Name = "second";
        provider.Serialize();

        Assert.Equal(new[] { ("default", "first"), ("first", "second") }, changes);
        var loaded = new JsonSettingsProvider<Options>().Load(path).Value;
        Assert.Equal(("second", TimeSpan.FromSeconds(90)), (loaded.Name, loaded.Interval));
        Assert.Null(provider.ExceptionOnSerializing);
    }

    [Fact]
    public void JsonProviderRunsTheFixOnceThenFallsBackToDefaults()
    {
        var path = TempFile();
        File.WriteAllText(path, "{ broken");
        var fixes = 0;
        var provider = new JsonSettingsProvider<Options>(preJsonFix: _ => fixes++).Load(path);

        Assert.Equal(1, fixes);
        Assert.Equal("default", provider.Value.Name);
        Assert.NotNull(provider.ExceptionOnLoading);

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

        var square = Assert.IsType<Square>((await new NewtonsoftSettingsProvider<Options>().LoadAsync(path)).Value.Shape);
        Assert.Equal((4, 3), (square.Corners, square.Side));

        File.WriteAllText(path, "{ broken");
        var broken = await new NewtonsoftSettingsProvider<Options>().LoadAsync(path);
        Assert.Equal("default", broken.Value.Name);
        Assert.NotNull(broken.ExceptionOnLoading);
    }
}
