/*
 * Exception thrown by activation queries for an unknown product, an invalid farm key or a license
 * that is not activated.
 */
using System;

namespace Sysabex.Licensing.Server.Core.Exceptions
{
    public class LicenseActivationEx : Exception
    {
        public LicenseActivationEx(string message) : base(message)
        {
        }
    }
}
