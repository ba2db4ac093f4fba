/*
 * Response carrying a credential id, as a long, alongside the ResponseBase fields.
 */
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
	[DataContract]
	public class AddCredentialResp : Common.ResponseBase
	{
		[DataMember]
		public long CredentialId;
	}
}
