// Replacement of the maker's Sysabex.Common.LinqToSql.Session.Core (not available here): hands on to EF Core.
using System;
using Microsoft.EntityFrameworkCore;

namespace Sysabex.Common.LinqToSql.Session.Core
{
    public interface ISession : IDisposable
    {
        DbSet<T> GetDataSource<T>() where T : class;

        void SubmitChanges();
    }
}
