/*
 * Declares the WCF activation contract: a client sends a product key, and for activation or
 * listing a raw farm key, to activate a license, fetch its key, or list available licenses.
 */
using System.ServiceModel;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.ActivatorServ.Dto;

namespace Sysabex.Licensing.Server.WebServices.ActivatorServ
{
	[ServiceContract]
	public interface IActivator
	{
		[OperationContract]
		ActivationResp ActivateLicense(string productKey, string farmKeyRaw, LicenseId licenseId,
		                                  string comment);


		[OperationContract]
		LicenseKeyResp GetLicenseKey(string productKey, LicenseId licenseId);

		[OperationContract]
		LicenseListResp GetAvailableLicenses(string productKey, string farmKeyRaw);
	}
}
