/*
 * Runs the example end to end. It discovers plug-in factories in a folder, describes two clients
 * and two servers in a configuration, lets discovery build and wire them, and pushes one alarm
 * string and one XML error through every server returned. FindAWPITypes has to run before
 * PopulateAWPIs, which builds from the factories it found. A server's listener names a client by
 * UniqueId, so "Server For Client One" reaches Client One, while Client Two and "Server For
 * Nobody" are matched by no listener.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using SelvoVan.AlarmWatchServer.AlarmWatchServerConfiguration;
using SelvoVan.AWPI.AWPIClient;
using SelvoVan.AWPI.AWPICommon;
using SelvoVan.AWPI.AWPIServer;
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;

// The example is its own plug-in: discovery reads *.exe files as well as *.dll files.
[assembly: AWPIServerObjectFactory]
[assembly: AWPIClientObjectFactory]

namespace SelvoVan.AWPI.AWPIExample
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Sends Trace output, where discovery writes its messages, to the console.
            Trace.Listeners.Add(new ConsoleTraceListener());

            // An optional first argument names the plug-in folder; without it, the folder of the
            // running program is searched.
            string awpiDirectory = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;
            AWPIDiscovery.FindAWPITypes(awpiDirectory);

            AlarmWatchServerConfig config = new AlarmWatchServerConfig();
            config.AWPIClients.Add(NewClientConfiguration("Client One", "one"));
            config.AWPIClients.Add(NewClientConfiguration("Client Two", "two"));
            config.AWPIServers.Add(NewServerConfiguration("Server For Client One", "one"));
            // Per the discovery tests, a server whose listeners match no client is logged and left
            // out of the returned list.
            config.AWPIServers.Add(NewServerConfiguration("Server For Nobody", "nobody"));

            List<AWPIClient.AWPIClient> awpiClients = new List<AWPIClient.AWPIClient>();
            List<AWPIServer.AWPIServer> awpiServers = new List<AWPIServer.AWPIServer>();
            AWPIDiscovery.PopulateAWPIs(config, awpiClients, awpiServers);
            Console.WriteLine("Clients: {0}, servers: {1}", awpiClients.Count, awpiServers.Count);

            foreach (AWPIServer.AWPIServer awpiServer in awpiServers)
            {
                ((ExampleServer)awpiServer).Receive("<alarm>Door open</alarm>", new XmlException("Unexpected end of file."));
            }
        }

        private static ExampleClientConfiguration NewClientConfiguration(string name, string uniqueId)
        {
            ExampleClientConfiguration configuration = new ExampleClientConfiguration();
            configuration.Name = name;
            configuration.UniqueId = uniqueId;
            return configuration;
        }

        private static ExampleServerConfiguration NewServerConfiguration(string name, string listenerUniqueId)
        {
            ExampleServerConfiguration configuration = new ExampleServerConfiguration();
            configuration.Name = name;
            Listener listener = new Listener();
            listener.UniqueId = listenerUniqueId;
            configuration.Listeners.Add(listener);
            return configuration;
        }
    }
}
