/*
 * Response listing license parameter types; it has no DataContract attribute, so its public
 * members follow the serializer's default rules.
 */
using System.Collections.Generic;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
	public class LicenseParamTypesResp : ResponseBase
	{
		public IList<LicParamTypeInfo> ParameterTypes = new List<LicParamTypeInfo>();
	}
}
