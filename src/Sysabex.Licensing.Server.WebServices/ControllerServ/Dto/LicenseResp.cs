/*
 * Response returning one full license with the ResponseBase result; License stays null until set.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto {
	[DataContract]
	public class LicenseResp : ResponseBase {
		[DataMember]
		public LicenseInfo License;
	}
}
