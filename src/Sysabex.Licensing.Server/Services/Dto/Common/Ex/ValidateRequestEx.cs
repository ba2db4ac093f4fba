/*
 * Exception that ValidationResult.ThrowOnAnyResult raises, with the result's text in its message.
 */
using System;

namespace Sysabex.Licensing.Server.Services.Dto.Common.Ex
{
    public class ValidateRequestEx : Exception
    {
        public ValidateRequestEx(string message) : base(message)
        {
        }
    }
}
