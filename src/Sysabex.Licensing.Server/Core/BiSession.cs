/*
 * Ties a data session to the credential of one request and keeps a per-thread chain of such
 * sessions. Construction makes the new session the thread's current one and remembers the one it
 * replaced. Dispose restores that previous session and disposes the data session.
 */
using System;
using Sysabex.Common.LinqToSql.Session.Core;
using Sysabex.Licensing.Server.Entities;

namespace Sysabex.Licensing.Server.Core
{
    /// <summary>
    /// Session of one request together with the signed-in credential (null for activation).
    /// </summary>
    public class BiSession : IDisposable
    {
        /// <summary>
        /// Each thread has its own value, so nested sessions must be disposed on the thread that
        /// made them and in reverse order of creation, because Dispose restores whatever was
        /// current when this one was built.
        /// </summary>
        [ThreadStatic]
        private static BiSession s_Current;

        private readonly BiSession m_Previous;

        private readonly ISession m_Session;

        internal BiSession(ISession session, Credential user)
        {
            m_Session = session;
            User = user;
            m_Previous = s_Current;
            s_Current = this;
        }

        internal static BiSession Current
        {
            get { return s_Current; }
        }

        public Credential User { get; private set; }

        public void Dispose()
        {
            s_Current = m_Previous;
            m_Session.Dispose();
        }
    }
}
