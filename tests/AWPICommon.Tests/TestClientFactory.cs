/*
 * Client factory found in the test assembly. It builds a TestClient from a client configuration,
 * or, without one, from a configuration named "Default", which the default-client test checks for.
 */
using System;
using SelvoVan.AWPI.AWPIClient;
using SelvoVan.AWPIConfiguration.AWPIBaseConfiguration;
using SelvoVan.AWPIConfiguration.AWPIClientConfiguration;

namespace SelvoVan.AWPI.AWPICommon.Tests
{
    [AWPIClientObjectFactory]
    public class TestClientFactory : AWPIObjectFactory
    {
        public override AWPIBase.AWPIBase CreateObject(AWPIBaseConfiguration awpiBaseConfiguration)
        {
            // Any client configuration type passes the cast; other types throw
            // InvalidCastException.
            return new TestClient((AWPIClientConfiguration)awpiBaseConfiguration);
        }

        public override AWPIBase.AWPIBase CreateObject()
        {
            AWPIClientConfiguration defaultConfiguration = new AWPIClientConfiguration();
            defaultConfiguration.Name = "Default";
            return new TestClient(defaultConfiguration);
        }

        public override Type GetConfigurationType()
        {
            // The tests configure clients as this exact type.
            return typeof(AWPIClientConfiguration);
        }
    }
}
