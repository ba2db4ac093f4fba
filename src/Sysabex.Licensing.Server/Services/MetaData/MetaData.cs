using System.Configuration;
using System.Linq;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Base;

namespace Sysabex.Licensing.Server.Services.MetaData
{
    public class MetaData : ServiceBase
    {
        public static readonly string[] LicenseParameterTypes = { "Edition", "MaxUsers", "ExpirationDate" };

        /// <summary>
        /// Adds the license parameter types and the first administrator (from the settings) to the current session.
        /// </summary>
        public void FillMetaData()
        {
            Source<LicParamType>().AddRange(LicenseParameterTypes.Select(n => new LicParamType { Name = n }));
            Source<Credential>().Add(new Credential
            {
                UserName = ConfigurationManager.AppSettings["AdminUserName"],
                PasswordHash = UserServ.HashPassword(ConfigurationManager.AppSettings["AdminPassword"])
            });
        }
    }
}
