/*
 * Defines the empty VoidResp for operations with no payload, and the web service assembly version
 * that ResponseBase copies into each response.
 */
using System;
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.WebServices.Common
{
	/// <summary>
	/// Default service response
	/// </summary>
	[DataContract]
	public class VoidResp : ResponseBase
	{
	}

	public class LicensingServerWebService
	{
		/// <summary>
		/// Read once from the version of the executing assembly when the class is first used.
		/// </summary>
		public static readonly string WsVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
	}
}
