/*
 * Runs the licensing web services as a console process. After LicensingServer.Configure it opens
 * one WCF ServiceHost each for the Controller, Activator and DevService types and prints every
 * endpoint address. It then blocks until Ctrl+C and closes the hosts. The Ctrl+C handler and Main
 * share a ManualResetEvent, which the handler sets to release the wait.
 */
using System;
using System.ServiceModel;
using System.Threading;
using Sysabex.Licensing.Server.Services;

namespace Sysabex.Licensing.Server.WebServices
{
    public static class Program
    {
        public static void Main()
        {
            LicensingServer.Configure();

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancelling the default Ctrl+C handling keeps the process alive, so Main can
                // leave WaitOne and close the hosts itself.
                e.Cancel = true;
                stop.Set();
            };

            ServiceHost[] hosts = OpenHosts();
            foreach (var host in hosts)
                foreach (var endpoint in host.Description.Endpoints)
                    Console.WriteLine("Listening on " + endpoint.Address);
            Console.WriteLine("Press Ctrl+C to stop.");

            stop.WaitOne();
            foreach (var host in hosts)
                host.Close();
        }

        /// <summary>
        /// Opens the Controller, Activator and DevService hosts, endpoints from App.config.
        /// </summary>
        public static ServiceHost[] OpenHosts()
        {
            var hosts = new[]
            {
                new ServiceHost(typeof(ControllerServ.Controller)),
                new ServiceHost(typeof(ActivatorServ.Activator)),
                new ServiceHost(typeof(DevServ.DevService))
            };
            foreach (var host in hosts)
                host.Open();
            return hosts;
        }
    }
}
