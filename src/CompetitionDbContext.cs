using evdaro.Competition;
using Microsoft.EntityFrameworkCore;

/// <summary>
/// Every constructor overwrites the shared static path, so OnConfiguring uses the path from the
/// most recently constructed context.
/// </summary>
public class CompetitionDbContext : DbContext
{
    private static string _filename;

    public CompetitionDbContext(string connectionString)
    {
        _filename = connectionString;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseSqlite(@"Data Source=" + _filename + "", b =>
        {
        });
        // Lazy-loading proxies need virtual navigation properties, and the empty logging delegate
        // discards EF Core's messages.
        optionsBuilder.UseLazyLoadingProxies().LogTo(message => { }, Microsoft.Extensions.Logging.LogLevel.Information);
        base.OnConfiguring(optionsBuilder);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Time is owned, so its columns are stored in each owning entity's table and it has no key
        // of its own.
        modelBuilder.Owned<Time>();
        base.OnModelCreating(modelBuilder);
    }

    public virtual void EnsureCreated()
    {
    }

}
