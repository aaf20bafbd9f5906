/*
 * Opens a SQLite-backed Entity Framework context of type T from a file name and keeps it as the
 * bindable Value, raising property-change notifications for the file name and context. LoadAsync
 * saves and disposes any context already open, builds the new one, migrates the schema and pulls
 * every queryable property's rows into memory. It then runs the context's own Initialize step,
 * saves and raises Loaded. The save methods act on whatever context Value holds at the time.
 */
using Microsoft.EntityFrameworkCore;
using SQLitePCL;
using System;
using System.Linq;
using System.Threading.Tasks;
using evdaro.Wpf;

namespace evdaro.EntityFramework;

public class DatabaseProvider<T>
        : NotifyPropertyChanged
        where T : DatabaseContext
{
    private string filename;
    private T? databaseContext;

    public string Filename
    {
        get => filename;
        private set
        {
            filename = value;
            OnPropertyChanged(nameof(Filename));
        }
    }
    public T? Value
    {
        get => databaseContext;
        set
        {
            databaseContext = value;
            OnPropertyChanged(nameof(Value));
        }
    }

    public DatabaseProvider()
    {
    }

    public event EventHandler<ContextEventArgs>? Loaded;

    /// <summary>
    /// The context is built by reflection, so T needs a public constructor taking the file name as
    /// a single string.
    /// </summary>
    public async Task<DatabaseProvider<T>> LoadAsync(string filename)
    {
        if (Value is not null)
            await DisposeAsync();

        Filename = filename;
        var databaseContext = (T)Activator.CreateInstance(typeof(T), filename);

        SQLitePCL.Batteries.Init();

        await databaseContext.Database.MigrateAsync();

        LoadDatabase(databaseContext);

        databaseContext.Initialize();

        // Value must be set before saving, because SaveChangesAsync returns 0 without saving while
        // Value is null, which would drop anything Initialize added.
        Value = databaseContext;

        await SaveChangesAsync();

        Loaded?.Invoke(this, new ContextEventArgs { Text = filename, Context = databaseContext });

        return this;
    }
    /// <summary>
    /// Same sequence as LoadAsync, but builds the subtype U while Value and the Loaded event still
    /// carry it as T.
    /// </summary>
    public async Task<DatabaseProvider<T>> LoadAsync<U>(string filename)
        where U : T
    {
        if (Value is not null)
            await DisposeAsync();

        Filename = filename;
        var databaseContext = (U)Activator.CreateInstance(typeof(U), filename);

        SQLitePCL.Batteries.Init();

        await databaseContext.Database.MigrateAsync();

        LoadDatabase(databaseContext);

        databaseContext.Initialize();

        Value = databaseContext;

        await SaveChangesAsync();

        Loaded?.Invoke(this, new ContextEventArgs { Text = filename, Context = databaseContext });

        return this;
    }
    /// <summary>
    /// Every public property whose type implements IQueryable&lt;&gt; is queried in full and its
    /// rows become tracked by the context.
    /// </summary>
    private void LoadDatabase(DatabaseContext databaseContext)
    {
        foreach (var property in databaseContext.GetType().GetProperties())
        {
            foreach (var iface in property.PropertyType.GetInterfaces())
            {
                if (iface.IsGenericType && iface.GetGenericTypeDefinition() == typeof(IQueryable<>))
                {
                    EntityFrameworkQueryableExtensions.Load(property.GetValue(databaseContext) as IQueryable<object>);
                }
            }
        }
    }
    /// <summary>
    /// Pending changes are written before disposal, and Value is then cleared so later saves return
    /// 0.
    /// </summary>
    private async Task DisposeAsync()
    {
        if (Value != null)
        {
            await SaveChangesAsync();
            await Value!.DisposeAsync();
            Value = null;
        }
    }
    /// <summary>
    /// Returns the number of entries written, or 0 when no context is loaded.
    /// </summary>
    public int SaveChanges()
    {
        if (Value is null)
            return 0;

        return Value!.SaveChanges();
    }
    public async Task<int> SaveChangesAsync()
    {
        if (Value is null)
            return 0;

        return await Value!.SaveChangesAsync();
    }

}
