/*
 * Outcome of an activation. The bool constructor reports success or not without an error. The
 * error constructor marks a failure, with IsActive false, and stores its reason and message.
 */
namespace Sysabex.Licensing.Server.Entities
{
    public class LicenseActivationResult
    {
        public LicenseActivationResult(bool isActive)
        {
            IsActive = isActive;
        }

        public LicenseActivationResult(LicenseActivationError error, string errorMsg)
        {
            IsActive = false;
            IsActivationError = true;
            Error = error;
            ErrorMsg = errorMsg;
        }

        public bool? IsActive { get; private set; }

        public bool IsActivationError { get; private set; }

        public LicenseActivationError Error { get; private set; }

        public string ErrorMsg { get; private set; }
    }
}
