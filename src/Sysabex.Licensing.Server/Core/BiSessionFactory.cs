/*
 * Opens BiSessions. OpenSession opens a data session, then looks up the credential for the user
 * name and password through UserServ.GetUser. OpenSessionForActivation opens one with no user.
 * CurrentUser reads the credential of the thread's current BiSession and gives null when there is
 * none.
 */
using Sysabex.Common.TM.Ext;
using Sysabex.Licensing.Server.Core.Exceptions;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Services;

namespace Sysabex.Licensing.Server.Core
{
    public static class BiSessionFactory
    {
        public static Credential CurrentUser
        {
            get { return BiSession.Current == null ? null : BiSession.Current.User; }
        }

        public static BiSession OpenSession(string userName, string passwordRaw)
        {
            var session = SessionFactory.OpenSession();
            Credential user = new UserServ().GetUser(userName, passwordRaw);
            if (user == null)
            {
                // No BiSession will own this data session, so it is disposed here before the
                // exception leaves.
                session.Dispose();
                throw new AccessDeniedEx("Access denied for user '{0}'".StrFormat(userName));
            }
            return new BiSession(session, user);
        }

        public static BiSession OpenSessionForActivation()
        {
            return new BiSession(SessionFactory.OpenSession(), null);
        }
    }
}
