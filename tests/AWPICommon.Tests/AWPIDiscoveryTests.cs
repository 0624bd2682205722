/*
 * Tests of plug-in discovery and wiring, using this test assembly as the plug-in found in the
 * output folder. Each test calls FindAWPITypes on some folder, then PopulateAWPIs with a
 * configuration, and checks the returned clients and servers along with the Trace messages
 * captured in log. The tests depend on each FindAWPITypes call replacing what earlier calls found,
 * since factories found by one test remain for the next. EmitServerPlugIn writes throwaway
 * assemblies to a temp folder to exercise signature checking.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Xml;
using SelvoVan.AlarmWatchServer.AlarmWatchServerConfiguration;
using SelvoVan.AWPI.AWPIClient;
using SelvoVan.AWPI.AWPIServer;
using SelvoVan.AWPIConfiguration.AWPIClientConfiguration;
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;
using Xunit;

// This test assembly is itself the plug-in that discovery finds in the test output folder.
[assembly: AWPIServerObjectFactory]
[assembly: AWPIClientObjectFactory]
// The discovered factories are static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvoVan.AWPI.AWPICommon.Tests
{
    public class AWPIDiscoveryTests : IDisposable
    {
        /// <summary>
        /// Collects every Trace message written during one test; xUnit makes a new instance, and so
        /// a new log, for each test.
        /// </summary>
        private StringWriter log = new StringWriter();
        private TextWriterTraceListener listener;
        private List<AWPIClient.AWPIClient> clients = new List<AWPIClient.AWPIClient>();
        private List<AWPIServer.AWPIServer> servers = new List<AWPIServer.AWPIServer>();

        public AWPIDiscoveryTests()
        {
            listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
        }

        /// <summary>
        /// Trace.Listeners is shared by the whole process, so without this removal each finished
        /// test's writer would keep receiving later tests' messages.
        /// </summary>
        public void Dispose()
        {
            Trace.Listeners.Remove(listener);
        }

        [Fact]
        public void PopulateAWPIs_WiresEachServerToTheClientItsListenerNames()
        {
            // Found twice: the second call must replace what the first found, not add to it.
            AWPIDiscovery.FindAWPITypes(AppDomain.CurrentDomain.BaseDirectory);
            AWPIDiscovery.FindAWPITypes(AppDomain.CurrentDomain.BaseDirectory);
            AlarmWatchServerConfig config = new AlarmWatchServerConfig();
            config.AWPIClients.Add(ClientConfiguration("Client A", "a"));
            config.AWPIServers.Add(ServerConfiguration("Matched", "a"));
            // The listener id "nobody" matches no client, so this server is expected to be logged
            // and left out.
            config.AWPIServers.Add(ServerConfiguration("Unmatched", "nobody"));

            AWPIDiscovery.PopulateAWPIs(config, clients, servers);

            // Assert.Single also fails if discovering twice had produced a second factory and
            // therefore a second client.
            TestClient client = Assert.IsType<TestClient>(Assert.Single(clients));
            TestServer server = Assert.IsType<TestServer>(Assert.Single(servers));
            Assert.Equal("Matched", server.Configuration.Name);
            Assert.Contains("No listeners found for AWPI Server: \"Unmatched\"", log.ToString());
            object received = new object();
            XmlException xmlError = new XmlException("bad XML");
            // Receive raises both events. Each client list must hold exactly this same instance
            // once, showing the server was wired to the client a single time.
            server.Receive(received, xmlError);
            Assert.Same(received, Assert.Single(client.ReceivedObjects));
            Assert.Same(xmlError, Assert.Single(client.XmlErrors));
        }

        [Fact]
        public void PopulateAWPIs_AddsADefaultClientForAFactoryWhoseTypeIsNotConfigured()
        {
            AWPIDiscovery.FindAWPITypes(AppDomain.CurrentDomain.BaseDirectory);

            // An empty configuration has no client entry, so the client factory's parameterless
            // CreateObject is expected to supply one named "Default". No server is expected,
            // although TestServerFactory could also make one without configuration.
            AWPIDiscovery.PopulateAWPIs(new AlarmWatchServerConfig(), clients, servers);

            Assert.Equal("Default", Assert.Single(clients).Configuration.Name);
            Assert.Empty(servers);
        }

        [Fact]
        public void FindAWPITypes_RefusesPlugInsNotSignedWithTheKeyAndSkipsFilesThatAreNotAssemblies()
        {
            // A fresh folder per run keeps assemblies saved by earlier runs from being found.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // A text file with a .dll name; FindAWPITypes must not throw on it, or the test fails.
            File.WriteAllText(Path.Combine(folder, "NotAnAssembly.dll"), "not an assembly");
            // A null key pair leaves this plug-in unsigned.
            EmitServerPlugIn(folder, "UnsignedPlugIn", null);
            RSACryptoServiceProvider otherKey = new RSACryptoServiceProvider(1024);
            // ExportCspBlob(true) includes the private key, which StrongNameKeyPair needs in order
            // to sign. The key is freshly made, and the test expects discovery to refuse it.
            EmitServerPlugIn(folder, "OtherKeyPlugIn", new StrongNameKeyPair(otherKey.ExportCspBlob(true)));
            AlarmWatchServerConfig config = new AlarmWatchServerConfig();
            config.AWPIServers.Add(ServerConfiguration("Server", "a"));

            AWPIDiscovery.FindAWPITypes(folder);
            AWPIDiscovery.PopulateAWPIs(config, clients, servers);

            Assert.Empty(servers);
            Assert.Contains("Code signing verification failed on: UnsignedPlugIn", log.ToString());
            Assert.Contains("Code signing verification failed on: OtherKeyPlugIn", log.ToString());
            // Refused plug-ins must be rejected before any load is logged.
            Assert.DoesNotContain("Loading assembly", log.ToString());
            // With both plug-ins refused, no server factory remains, so the configured server gets
            // none.
            Assert.Contains("No server object factories found", log.ToString());
        }

        [Fact]
        public void FindAWPITypes_MissingFolderLeavesNoClientsAndNoServers()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Discovery first succeeds in the output folder, so the test can show that the missing
            // folder clears those factories.
            AWPIDiscovery.FindAWPITypes(AppDomain.CurrentDomain.BaseDirectory);
            AlarmWatchServerConfig config = new AlarmWatchServerConfig();
            config.AWPIClients.Add(ClientConfiguration("Client A", "a"));
            config.AWPIServers.Add(ServerConfiguration("Server", "a"));

            // This folder was never created.
            AWPIDiscovery.FindAWPITypes(folder);
            AWPIDiscovery.PopulateAWPIs(config, clients, servers);

            // Empty lists, even with a client and a server configured, show that nothing from the
            // first call survived.
            Assert.Empty(clients);
            Assert.Empty(servers);
            Assert.Contains("Directory Not Found: " + folder, log.ToString());
        }

        private static AWPIClientConfiguration ClientConfiguration(string name, string uniqueId)
        {
            AWPIClientConfiguration configuration = new AWPIClientConfiguration();
            configuration.Name = name;
            configuration.UniqueId = uniqueId;
            return configuration;
        }

        private static AWPIServerConfiguration ServerConfiguration(string name, string listenerUniqueId)
        {
            AWPIServerConfiguration configuration = new AWPIServerConfiguration();
            configuration.Name = name;
            Listener serverListener = new Listener();
            serverListener.UniqueId = listenerUniqueId;
            configuration.Listeners.Add(serverListener);
            return configuration;
        }

        /// <summary>
        /// Saves an assembly marked, with one class of it, as a server plug-in.
        /// </summary>
        private static void EmitServerPlugIn(string folder, string name, StrongNameKeyPair keyPair)
        {
            // This name also becomes the saved file name, which the expected failure messages
            // quote.
            AssemblyName assemblyName = new AssemblyName(name);
            assemblyName.KeyPair = keyPair;
            // Save access writes the assembly into folder rather than keeping it only in memory.
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, folder);
            // One attribute instance, built from the parameterless constructor, marks both targets
            // the attribute allows: the assembly and the factory class.
            CustomAttributeBuilder mark = new CustomAttributeBuilder(typeof(AWPIServerObjectFactoryAttribute).GetConstructor(Type.EmptyTypes), new object[0]);
            assembly.SetCustomAttribute(mark);
            // The factory type gets no base class and no members.
            TypeBuilder factory = assembly.DefineDynamicModule(name, name + ".dll").DefineType(name + "Factory", TypeAttributes.Public);
            factory.SetCustomAttribute(mark);
            factory.CreateType();
            assembly.Save(name + ".dll");
        }
    }
}
