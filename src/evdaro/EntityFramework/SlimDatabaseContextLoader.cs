/*
 * Holds at most one context of type T for a database file. It opens the context on demand and
 * saves before closing or switching files. Load closes any open context, records the filename and
 * optionally opens it. It then raises DatabaseLoaded with the context, which is null when not
 * opened, and the filename.
 */
using evdaro.Wpf;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;

namespace evdaro.EntityFramework
{
    public class SlimDatabaseContextLoader<T> : NotifyPropertyChanged where T : CompetitionDbContext
    {
        // Database Context reference
        private T _Context;
        /// <summary>
        /// The setter raises change notification. GetContext fills the field first and sets the
        /// property only after migration, so listeners see a ready context.
        /// </summary>
        public T Context { get => _Context; set { _Context = value; OnPropertyChanged(nameof(Context)); } }

        // File current database filename
        private string _Filename;
        /// <summary>
        /// Unlike Context, changing this raises no notification.
        /// </summary>
        public string Filename { get => _Filename; set => _Filename = value; }

        // Notification / event handler in case a Database is loaded/created
        private event EventHandler<ContextEventArgs> _databaseLoaded;
        public event EventHandler<ContextEventArgs> DatabaseLoaded { add => _databaseLoaded += value; remove => _databaseLoaded -= value; }

        public void Load(string filename, bool loadContext)
        {
            // Closing first saves pending changes to the old file before Filename is replaced.
            if (Context is not null)
                CloseContext();
            Filename = filename;
            if (loadContext)
                GetContext();
            _databaseLoaded?.Invoke(this, new ContextEventArgs { Context = Context, Text = filename });
        }


        public T GetContext()
        {
            if (Context is not null)
                return Context;
            // T needs a public constructor taking the filename string, or Activator throws.
            _Context = (T)Activator.CreateInstance(typeof(T), Filename);
            if (_Context.Database.GetPendingMigrations().Any())
                _Context.Database.Migrate();
            _Context.EnsureCreated();
            Context = _Context;
            return Context;
        }

        public void SaveChanges()
        {
            if (Context is null)
                return;
            Context.SaveChanges();
        }

        public void CloseContext()
        {
            if (Context is null)
                return;
            // Changes are saved before disposal, and nulling the property notifies listeners.
            SaveChanges();
            Context.Dispose();
            Context = null;
        }

    }
}
