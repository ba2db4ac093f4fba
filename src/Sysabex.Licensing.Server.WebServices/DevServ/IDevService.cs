/*
 * WCF contract of the DevService operations: emptying the store, emptying and reseeding metadata,
 * and adding a license with the same signature as the controller's License_Add.
 */
using System.ServiceModel;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.ControllerServ;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.WebServices.InfoObjs;

namespace Sysabex.Licensing.Server.WebServices.DevServ
{
	[ServiceContract]
	public interface IDevService
	{
		[OperationContract]
		VoidResp MetadataEnsureExists();

		[OperationContract]
		VoidResp TruncateRepository();


    [OperationContract]
    LicenseResp License_Add(MethodCred cred, LicenseInfo licenseInfo);
	}
}
