/*
 * Response for ActivateLicense: whether the license ended up active and, on an activation error,
 * that error as a number and as a LicenseActivationError.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Dto.Activation;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ActivatorServ.Dto
{
	[DataContract]
	public class ActivationResp : ResponseBase
	{
		[DataMember]
		public bool IsActivated;

		/// <summary>
		/// Stays null unless the activation result reported an error.
		/// </summary>
		[DataMember]
		public int? ActivationErrorCode;

		[DataMember]
		public LicenseActivationError? ActivationErrorEnum;
	}
}
