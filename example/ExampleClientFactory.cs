/*
 * Factory that the example marks for discovery to build its clients, either from a given
 * configuration or from a new empty one. It reports ExampleClientConfiguration as the
 * configuration type it expects.
 */
using System;
using SelvoVan.AWPI.AWPIClient;
using SelvoVan.AWPI.AWPICommon;
using SelvoVan.AWPIConfiguration.AWPIBaseConfiguration;

namespace SelvoVan.AWPI.AWPIExample
{
    [AWPIClientObjectFactory]
    public class ExampleClientFactory : AWPIObjectFactory
    {
        public override AWPIBase.AWPIBase CreateObject(AWPIBaseConfiguration awpiBaseConfiguration)
        {
            // The explicit cast throws InvalidCastException for any other configuration type; a
            // null configuration passes through the cast.
            return new ExampleClient((ExampleClientConfiguration)awpiBaseConfiguration);
        }

        public override AWPIBase.AWPIBase CreateObject()
        {
            // The new configuration has no Name or UniqueId set.
            return new ExampleClient(new ExampleClientConfiguration());
        }

        public override Type GetConfigurationType()
        {
            return typeof(ExampleClientConfiguration);
        }
    }
}
