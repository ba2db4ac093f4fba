/*
 * Kind of request a validation is for; None is the default 0.
 */
namespace Sysabex.Licensing.Server.Services.Dto.Common
{
    public enum ValidationType
    {
        None,
        LicenseDef_Add,
        LicenseDef_Update
    }
}
