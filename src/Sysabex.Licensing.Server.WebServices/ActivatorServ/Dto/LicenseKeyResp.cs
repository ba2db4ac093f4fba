/*
 * Response for GetLicenseKey, holding the LicenseKeyInfo from ActivationServ; it stays null when
 * the call throws.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Activation;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ActivatorServ.Dto
{
    [DataContract]
    public class LicenseKeyResp : ResponseBase
    {
        [DataMember]
        public LicenseKeyInfo LicenseKey;
    }
}
