/*
 * Server factory found in the test assembly, building a TestServer from a server configuration or
 * from an empty one.
 */
using System;
using SelvoVan.AWPI.AWPIServer;
using SelvoVan.AWPIConfiguration.AWPIBaseConfiguration;
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;

namespace SelvoVan.AWPI.AWPICommon.Tests
{
    [AWPIServerObjectFactory]
    public class TestServerFactory : AWPIObjectFactory
    {
        public override AWPIBase.AWPIBase CreateObject(AWPIBaseConfiguration awpiBaseConfiguration)
        {
            // Any server configuration type passes the cast; other types throw
            // InvalidCastException.
            return new TestServer((AWPIServerConfiguration)awpiBaseConfiguration);
        }

        public override AWPIBase.AWPIBase CreateObject()
        {
            // Unnamed and with no listeners, so such a server could match no client.
            return new TestServer(new AWPIServerConfiguration());
        }

        public override Type GetConfigurationType()
        {
            // Matches the exact type the tests use for server configurations.
            return typeof(AWPIServerConfiguration);
        }
    }
}
