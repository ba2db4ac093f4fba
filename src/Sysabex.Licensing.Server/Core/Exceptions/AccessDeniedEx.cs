/*
 * Exception thrown when a user name and password match no credential.
 */
using System;

namespace Sysabex.Licensing.Server.Core.Exceptions
{
    public class AccessDeniedEx : Exception
    {
        public AccessDeniedEx(string message) : base(message)
        {
        }
    }
}
