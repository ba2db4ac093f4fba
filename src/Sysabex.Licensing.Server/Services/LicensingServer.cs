/*
 * Exposes the server assembly's version string and configures the session factory; the
 * parameterless Configure delegates with RunMode.WarmApp.
 */
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Repository;

namespace Sysabex.Licensing.Server.Services
{
    public static class LicensingServer
    {
        public static readonly string ServerVersion = typeof(LicensingServer).Assembly.GetName().Version.ToString();

        public static void Configure()
        {
            Configure(RunMode.WarmApp);
        }

        public static void Configure(RunMode runMode)
        {
            SessionFactory.Configure();
        }
    }
}
