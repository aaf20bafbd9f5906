/*
 * An Entity Framework context backed by an SQLite file named at construction. It registers Time as
 * an owned type and offers a Time-to-int converter to derived contexts. It raises PropertyChanged
 * for subclasses and locks on itself around saves, so synchronous saves on one instance run one at
 * a time.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using evdaro.Competition;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace evdaro.EntityFramework
{
    public class DatabaseContext : DbContext, INotifyPropertyChanged
    {
        private readonly string _filename;

        /// <summary>
        /// Stores a Time as its int Value and rebuilds it with new Time(v).
        /// </summary>
        protected ValueConverter<Time, int> _timeValueConverter = new(
            v => v.Value,
            v => new Time(v), null);

        public DatabaseContext()
        {
        }

        public DatabaseContext(string filename) : this()
        {
            _filename = filename;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The builder quotes the filename, so paths with spaces, semicolons or quotes stay one
            // value.
            var connectionstring = new SqliteConnectionStringBuilder { DataSource = _filename }.ToString();

            optionsBuilder.UseSqlite(connectionstring);
            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Time is mapped as an owned type, so its data is stored with the owning entity
            // instead of in a table of its own.
            modelBuilder.Owned<Time>();
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// A virtual hook with no behaviour here; derived contexts may override it.
        /// </summary>
        public virtual void Initialize()
        {
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region execution serializer

        public override Task<int> SaveChangesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The lock covers only the synchronous start of the save. The returned task may
            // complete after the lock is released.
            lock (this)
            {
                return base.SaveChangesAsync(cancellationToken);
            }
        }

        #endregion

        #region execution serializer

        public override int SaveChanges()
        {
            lock (this)
            {
                return base.SaveChanges();
            }
        }

        #endregion
    }
}
