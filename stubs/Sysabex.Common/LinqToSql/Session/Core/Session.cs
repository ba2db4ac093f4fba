// Replacement of the maker's Sysabex.Common.LinqToSql.Session.Core (not available here): a session over an EF Core
// DbContext; the newest open session is the thread's current one until it is disposed.
using System;
using Microsoft.EntityFrameworkCore;

namespace Sysabex.Common.LinqToSql.Session.Core
{
    public class Session : ISession
    {
        [ThreadStatic]
        private static Session s_Current;

        private readonly Session m_Previous;

        public Session(DbContext context)
        {
            Context = context;
            m_Previous = s_Current;
            s_Current = this;
        }

        public static Session Current
        {
            get { return s_Current; }
        }

        public DbContext Context { get; private set; }

        public DbSet<T> GetDataSource<T>() where T : class
        {
            return Context.Set<T>();
        }

        public void SubmitChanges()
        {
            Context.SaveChanges();
        }

        public void Dispose()
        {
            s_Current = m_Previous;
            Context.Dispose();
        }
    }
}
