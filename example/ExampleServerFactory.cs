/*
 * Factory marked for discovery that builds example servers from a given or an empty configuration.
 * It reports ExampleServerConfiguration as the configuration type it expects.
 */
using System;
using SelvoVan.AWPI.AWPICommon;
using SelvoVan.AWPI.AWPIServer;
using SelvoVan.AWPIConfiguration.AWPIBaseConfiguration;

namespace SelvoVan.AWPI.AWPIExample
{
    [AWPIServerObjectFactory]
    public class ExampleServerFactory : AWPIObjectFactory
    {
        public override AWPIBase.AWPIBase CreateObject(AWPIBaseConfiguration awpiBaseConfiguration)
        {
            // Throws InvalidCastException for any other configuration type; a null configuration
            // passes the cast.
            return new ExampleServer((ExampleServerConfiguration)awpiBaseConfiguration);
        }

        public override AWPIBase.AWPIBase CreateObject()
        {
            // The server gets no Name and an empty Listeners list.
            return new ExampleServer(new ExampleServerConfiguration());
        }

        public override Type GetConfigurationType()
        {
            return typeof(ExampleServerConfiguration);
        }
    }
}
