/*
 * Exercises the database layer through two paths on temporary SQLite files: DatabaseProvider
 * drives RaceDatabase, which builds its table from RunsMigration and seeds one run, while
 * SlimDatabaseContextLoader opens RaceCompetition, which builds its table with EnsureCreated. Each
 * test makes its files in fresh temporary directories, so reloading a path finds only what an
 * earlier step of the same test saved. A Time is held as whole units of one ten-thousandth of a
 * second, so 61.5 s reads back as 615000.
 */
using evdaro.Competition;
using evdaro.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

public class Run
{
    public int Id { get; set; }
    public int Bib { get; set; }
    /// <summary>
    /// Maps to the nullable Runtime_Value column that RunsMigration creates.
    /// </summary>
    public virtual Time Runtime { get; set; }
}

/// <summary>
/// A caller's database: one table, made by its migration; a new database starts with one run.
/// </summary>
public class RaceDatabase : DatabaseContext
{
    /// <summary>
    /// The filename is handed on unchanged; the base class decides how it becomes a connection.
    /// </summary>
    public RaceDatabase(string filename) : base(filename)
    {
    }

    public DbSet<Run> Runs { get; set; }

    /// <summary>
    /// The base configuration runs first, and the warning rule is added to it afterwards.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
        // Without this, the difference between the model and the hand-written migration raises the
        // pending-model-changes warning when the migration is applied.
        optionsBuilder.ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning));
    }

    public override void Initialize()
    {
        // Looks only at runs already tracked in memory, so a file whose runs are loaded gets no
        // second seed run, and an empty one gets exactly one.
        if (!Runs.Local.Any())
            Runs.Add(new Run { Bib = 1, Runtime = Time.FromSeconds(61.5m) });
    }
}

[DbContext(typeof(RaceDatabase))]
[Migration("20260101000000_Runs")]
public class RunsMigration : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Runtime is stored as one nullable integer, Runtime_Value; Id is an autoincrement primary
        // key.
        migrationBuilder.CreateTable("Runs", table => new
        {
            Id = table.Column<int>(nullable: false).Annotation("Sqlite:Autoincrement", true),
            Bib = table.Column<int>(nullable: false),
            Runtime_Value = table.Column<int>(nullable: true)
        }, constraints: table => table.PrimaryKey("PK_Runs", x => x.Id));
    }
}

public class RaceCompetition : CompetitionDbContext
{
    public RaceCompetition(string filename) : base(filename)
    {
    }

    public virtual DbSet<Run> Runs { get; set; }

    /// <summary>
    /// Builds the schema straight from the model, with no migrations involved.
    /// </summary>
    public override void EnsureCreated() => Database.EnsureCreated();
}

public class DatabaseTests
{
    /// <summary>
    /// Each call makes its own temporary subdirectory, so two calls with the same name never share
    /// a file.
    /// </summary>
    private static string TempFile(string name) => Path.Combine(Directory.CreateTempSubdirectory().FullName, name);

    [Fact]
    public async Task ProviderMigratesLoadsSavesAndSwitchesFiles()
    {
        var provider = new DatabaseProvider<RaceDatabase>();
        var loaded = new List<string>();
        provider.Loaded += (s, e) => loaded.Add(e.Text);
        var first = TempFile("first.db");

        // A new file is migrated and seeded, so exactly one run is tracked; 61.5 s becomes 615000.
        await provider.LoadAsync(first);
        var run = provider.Value.Runs.Local.Single();
        Assert.Equal(615000, run.Runtime.Value);
        run.Bib = 7;

        // Switching to another file and back is expected to keep the unsaved bib change, so
        // loading a different file must first save the current one.
        await provider.LoadAsync(TempFile("second.db"));
        await provider.LoadAsync(first);

        Assert.Equal(7, provider.Value.Runs.Local.Single().Bib);
        // Loaded fires once per LoadAsync call, giving three.
        Assert.Equal(3, loaded.Count);
        Assert.Equal(first, provider.Filename);
    }

    [Fact]
    public void SlimLoaderOpensSavesAndClosesACompetition()
    {
        var loader = new SlimDatabaseContextLoader<RaceCompetition>();
        var loaded = new List<ContextEventArgs>();
        loader.DatabaseLoaded += (s, e) => loaded.Add(e);
        var file = TempFile("competition.db");

        // The second argument is passed as true for a file that does not exist yet.
        loader.Load(file, true);
        // The event hands out the very context instance that the loader exposes.
        Assert.Same(loader.Context, loaded.Single().Context);
        loader.Context.Runs.Add(new Run { Bib = 3, Runtime = new Time(12345) });
        // Closing is expected to save the added run and to clear Context.
        loader.CloseContext();
        Assert.Null(loader.Context);

        // GetContext opens the same file again, so the run written before the close is read back.
        var run = loader.GetContext().Runs.Single();
        Assert.Equal((3, 12345), (run.Bib, run.Runtime.Value));
        loader.CloseContext();

        // Two competitions made before either is used each keep their own file.
        using var first = new RaceCompetition(TempFile("first.db"));
        // Both contexts are constructed before either touches its database, so any connection
        // setting held in common would let the second overwrite the first.
        using var second = new RaceCompetition(TempFile("second.db"));
        first.EnsureCreated();
        second.EnsureCreated();
        first.Runs.Add(new Run { Bib = 4 });
        first.SaveChanges();
        // Only the first file receives the saved run.
        Assert.Empty(second.Runs);
    }
}
