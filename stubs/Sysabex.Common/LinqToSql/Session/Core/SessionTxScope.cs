// Replacement of the maker's Sysabex.Common.LinqToSql.Session.Core (not available here): a transaction on a session;
// Complete submits the pending changes and commits, Dispose without Complete rolls back.
using System;
using Microsoft.EntityFrameworkCore.Storage;

namespace Sysabex.Common.LinqToSql.Session.Core
{
    public class SessionTxScope : IDisposable
    {
        private readonly IDbContextTransaction m_Transaction;

        public SessionTxScope(Session session)
        {
            Session = session;
            m_Transaction = session.Context.Database.BeginTransaction();
        }

        public ISession Session { get; private set; }

        public void Complete()
        {
            Session.SubmitChanges();
            m_Transaction.Commit();
        }

        public void Dispose()
        {
            m_Transaction.Dispose();
        }
    }
}
