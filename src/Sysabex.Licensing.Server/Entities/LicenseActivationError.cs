/*
 * Activation failure reasons, numbered from 1, so the default 0 names none.
 */
namespace Sysabex.Licensing.Server.Entities
{
    public enum LicenseActivationError
    {
        UnknownProduct = 1,
        UnknownLicense,
        InvalidFarmKey,
        ActivatedOnAnotherFarm
    }
}
