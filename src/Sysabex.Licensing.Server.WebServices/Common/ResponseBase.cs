/*
 * Common base for service responses. Construction records a UTC start time. Ok() or
 * AddErrorException() then sets the outcome, stamps the end time and computes ExecutionTime. IsOk
 * stays false until Ok() runs, so a response that is returned without either call reports failure.
 * Server and web service versions are copied into every response.
 */
using System;
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services;
using Sysabex.Licensing.Server.Services.Base;
using Sysabex.Licensing.Server.Services.Dto.Common;
using ErrorEx = Sysabex.Licensing.Server.WebServices.Common.ErrorException;

namespace Sysabex.Licensing.Server.WebServices.Common
{
	[DataContract]
	public class ResponseBase
	{
		/// <summary>
		/// The setter is private, but subclasses can still change the protected m_IsOk field
		/// directly.
		/// </summary>
		[DataMember]
		public bool IsOk
		{
			get { return this.m_IsOk; }
			private set { this.m_IsOk = value; }
		}

		[DataMember]
		public ErrorEx ErrorEx = null;

		[DataMember]
		public bool IsErrorEx = false;

		[DataMember]
		public String ServerVersion = LicensingServer.ServerVersion;

		[DataMember]
		public String WsVersion = LicensingServerWebService.WsVersion;

		/// <summary>
		/// Remains zero until Ok or AddErrorException runs.
		/// </summary>
		[DataMember]
		public TimeSpan ExecutionTime;

		private readonly DateTime m_ProcessingStartTime;

		private DateTime m_ProcessingEndTime;

		/// <summary>
		/// Ok() sets this to null when it holds no results, so clients must expect null here on
		/// success.
		/// </summary>
		[DataMember]
		public ValidationResult ValidationResult = new ValidationResult("Head");

		public ResponseBase()
		{
			m_ProcessingStartTime = DateTime.UtcNow;
		}

		public void Ok()
		{
			IsOk = true;
			m_ProcessingEndTime = DateTime.UtcNow;
			ExecutionTime = m_ProcessingEndTime - m_ProcessingStartTime;

			// kdyz vraci OK, asi neni treba posilat ValidationResult
			if (!ValidationResult.AnyResult())
			ValidationResult = null;
		}

		public void AddErrorException(Exception ex)
		{
			IsErrorEx = true;
			ErrorEx = new ErrorEx(ex);
			IsOk = false;
			// If Ok() ran earlier, this replaces its end time and ExecutionTime and turns IsOk
			// back to false.
			m_ProcessingEndTime = DateTime.UtcNow;
			ExecutionTime = m_ProcessingEndTime - m_ProcessingStartTime;
		}

		protected bool m_IsOk = false;
	}
}
