/*
 * Holds the controller's shared parts: one static logger, a RunMode set to WarmApp by the
 * constructor, and RequestOperationInit, which configures the licensing server with that RunMode.
 */
using System.ServiceModel;

using Sysabex.Licensing.Server.Core;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class Controller : IController
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public Controller()
        {
            RunMode = RunMode.WarmApp;
        }

        public RunMode RunMode { get; set; }

        protected void RequestOperationInit()
        {
            Services.LicensingServer.Configure(RunMode);
        }
    }
}
