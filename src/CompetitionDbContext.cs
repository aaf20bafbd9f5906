/*
 * An Entity Framework Core context over a SQLite file whose path is given per instance, with
 * lazy-loading proxies and Time mapped as an owned type.
 */
using evdaro.Competition;
using Microsoft.EntityFrameworkCore;

/// <summary>
/// Each context keeps the path it was constructed with, and OnConfiguring uses it.
/// </summary>
public class CompetitionDbContext : DbContext
{
    private readonly string _filename;

    public CompetitionDbContext(string filename)
    {
        _filename = filename;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseSqlite(@"Data Source=" + _filename + "", b =>
        {
        });
        // Messages at Information level and above go to an empty delegate, so they are discarded.
        optionsBuilder.UseLazyLoadingProxies().LogTo(message => { }, Microsoft.Extensions.Logging.LogLevel.Information);
        base.OnConfiguring(optionsBuilder);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Time values are stored inside the tables of the entities holding them, not as separate
        // entities.
        modelBuilder.Owned<Time>();
        base.OnModelCreating(modelBuilder);
    }

    /// <summary>
    /// This does nothing here. SlimDatabaseContextLoader calls it after migrating, so a subclass
    /// can override it.
    /// </summary>
    public virtual void EnsureCreated()
    {
    }

}
