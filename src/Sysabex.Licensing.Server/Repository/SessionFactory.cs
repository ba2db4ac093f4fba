/*
 * Creates data sessions over the licensing SQLite store. Configure must run before OpenSession. It
 * initialises the SQLite provider, reads the "Licensing" connection string and creates the schema
 * if missing. Only then does it store the string, which also marks the work as done. Each
 * OpenSession call wraps a new LicensingDataContext in a Session, while CurrentSession, TxScope
 * and TruncateAll act on Session.Current.
 */
using System.Configuration;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Sysabex.Common.LinqToSql.Session.Core;
using Sysabex.Licensing.Server.Entities.Generated;

namespace Sysabex.Licensing.Server.Repository
{
    public class SessionFactory
    {
        private static readonly object s_Lock = new object();

        private static string s_ConnectionString;

        public static readonly SessionFactory Instance = new SessionFactory();

        public static ISession CurrentSession
        {
            get { return Session.Current; }
        }

        /// <summary>
        /// Reads the connection string and creates the schema, once per process.
        /// </summary>
        public static void Configure()
        {
            // The lock keeps two threads from configuring at the same time.
            lock (s_Lock)
            {
                if (s_ConnectionString != null)
                    return;

                SQLitePCL.Batteries_V2.Init();
                string connectionString = ConfigurationManager.ConnectionStrings["Licensing"].ConnectionString;
                using (var context = new LicensingDataContext(connectionString))
                    context.Database.EnsureCreated();
                // The string is stored last, so an exception in EnsureCreated leaves it null and
                // the next Configure call tries again.
                s_ConnectionString = connectionString;
            }
        }

        public static ISession OpenSession()
        {
            return new Session(new LicensingDataContext(s_ConnectionString));
        }

        public static SessionTxScope TxScope()
        {
            return new SessionTxScope(Session.Current);
        }

        /// <summary>
        /// Empties every table through the current session.
        /// </summary>
        public void TruncateAll()
        {
            DbContext context = Session.Current.Context;
            context.Database.OpenConnection();
            try
            {
                // With foreign keys off, the tables can be emptied in any order.
                context.Database.ExecuteSqlRaw("PRAGMA foreign_keys = OFF");
                // Distinct empties a table only once when several entity types map to it.
                foreach (string table in context.Model.GetEntityTypes().Select(t => t.GetTableName()).Distinct())
                    context.Database.ExecuteSqlRaw("DELETE FROM \"" + table + "\"");
                context.Database.ExecuteSqlRaw("PRAGMA foreign_keys = ON");
            }
            finally
            {
                context.Database.CloseConnection();
            }
        }
    }
}
