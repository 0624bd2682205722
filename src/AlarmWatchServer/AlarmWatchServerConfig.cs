/*
 * Top-level configuration listing the client and server configurations that discovery builds
 * objects from.
 */
using System.Collections.Generic;
using SelvoVan.AWPIConfiguration.AWPIClientConfiguration;
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;

namespace SelvoVan.AlarmWatchServer.AlarmWatchServerConfiguration
{
    public class AlarmWatchServerConfig
    {
        /// <summary>
        /// Typed as the base configurations so derived ones, such as the example's, can be added;
        /// each list starts empty.
        /// </summary>
        private List<AWPIClientConfiguration> awpiClients = new List<AWPIClientConfiguration>();
        private List<AWPIServerConfiguration> awpiServers = new List<AWPIServerConfiguration>();

        public List<AWPIClientConfiguration> AWPIClients
        {
            get { return awpiClients; }
            set { awpiClients = value; }
        }

        public List<AWPIServerConfiguration> AWPIServers
        {
            get { return awpiServers; }
            set { awpiServers = value; }
        }
    }
}
