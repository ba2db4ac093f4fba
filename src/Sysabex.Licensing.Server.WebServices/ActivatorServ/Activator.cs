/*
 * Exposes license activation, license key lookup and the listing of available licenses as web
 * service operations, each wrapping one ActivationServ call. Every operation first calls
 * LicensingServer.Configure(), then makes the service call inside an activation BiSession, and
 * copies the result into a response derived from ResponseBase. Success is marked with Ok(). Any
 * exception is caught, stored in the response through AddErrorException and logged, and the
 * response is still returned. Farm keys pass through NormalizeFarmKeyRaw before they reach the
 * service.
 */
using System;
using NLog;
using Sysabex.Common.TM.Ext;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Dto.Activation;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.ActivatorServ.Dto;
using Sysabex.Licensing.Server.Services;

namespace Sysabex.Licensing.Server.WebServices.ActivatorServ
{
    public class Activator : IActivator
    {
        /// <summary>
        /// One NLog logger shared by all instances; it is only written to from the catch blocks.
        /// </summary>
        static Logger logger = LogManager.GetCurrentClassLogger();

        #region ACTIVATION SERVICES

        public ActivationResp ActivateLicense(string productKey, string farmKeyRaw, LicenseId licenseId, string comment)
        {
            var res = new ActivationResp();
            // Declared outside the using block so the result can still be read after the session
            // is disposed.
            LicenseActivationResult actRes = null;
            try
            {
                LicensingServer.Configure();
                farmKeyRaw = NormalizeFarmKeyRaw(farmKeyRaw);
                // The session variable is never referenced inside the block; the session stays
                // open for the service call and is disposed when the block ends.
                using (BiSession session = BiSessionFactory.OpenSessionForActivation())
                {
                    var services = new ActivationServ();
                    actRes = services.ActivateLicense(productKey, farmKeyRaw, licenseId, comment);
                }
                // IsActive is a nullable bool, and null counts as not activated: null gives false,
                // and so does false.
                res.IsActivated = (actRes.IsActive.HasValue && actRes.IsActive.Value);
                if (actRes.IsActivationError)
                {
                    // The error goes out both as its integer value and as the enum, so clients can
                    // read either form.
                    res.ActivationErrorCode = Convert.ToInt32(actRes.Error);
                    res.ActivationErrorEnum = actRes.Error;
                    // do not call .Ok() as res.IsOk = false
                }
                else
                    res.Ok();
            }
            catch (Exception ex)
            {
                res.AddErrorException(ex);
                
                string logLicId;
                // A missing license id, or one with an empty Identifier, is logged as the literal
                // NULL instead of calling ToString on it.
                if (licenseId == null || licenseId.Identifier.IsNullOrEmpty())
                    logLicId = "NULL";
                else
                    logLicId = licenseId.ToString();

                logger.ErrorException("Activator.ActivateLicense(.), LicenseId='{0}'".StrFormat(logLicId), ex);
            }
            return res;
        }

        public LicenseKeyResp GetLicenseKey(string productKey, LicenseId licenseId)
        {
            var res = new LicenseKeyResp();
            try
            {
                LicensingServer.Configure();
                using (BiSession session = BiSessionFactory.OpenSessionForActivation())
                {
                    var services = new ActivationServ();
                    res.LicenseKey = services.GetLicenseKey(productKey, licenseId);
                }
                res.Ok();
            }
            catch (Exception ex)
            {
                res.AddErrorException(ex);

                string logLicId;
                if (licenseId == null || licenseId.Identifier.IsNullOrEmpty())
                    logLicId = "NULL";
                else
                    logLicId = licenseId.ToString();

                logger.ErrorException("Activator.GetLicenseKey(.), LicenseId='{0}'".StrFormat(logLicId), ex);
            }
            return res;
        }

        public LicenseListResp GetAvailableLicenses(string productKey, string farmKeyRaw)
        {
            var res = new LicenseListResp();
            try
            {
                LicensingServer.Configure();
                farmKeyRaw = NormalizeFarmKeyRaw(farmKeyRaw);
                using (BiSession session = BiSessionFactory.OpenSessionForActivation())
                {
                    var services = new ActivationServ();
                    res.Licenses = services.GetAvailableLicenses(productKey, farmKeyRaw);
                }
                res.Ok();
            }
            catch (Exception ex)
            {
                logger.ErrorException("GetAvailableLicenses(..) prodKey='{0}'".StrFormat(productKey), ex);
                res.AddErrorException(ex);
            }
            return res;
        }

        /// <summary>
        /// Returns the key unchanged. ActivateLicense and GetAvailableLicenses both route the raw
        /// farm key through here before it reaches ActivationServ.
        /// </summary>
        protected string NormalizeFarmKeyRaw(string fkRaw)
        {
            return fkRaw;
        }
        #endregion
    }
}
