/*
 * Server configuration type for the example, adding nothing to the inherited Name and Listeners.
 */
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;

namespace SelvoVan.AWPI.AWPIExample
{
    public class ExampleServerConfiguration : AWPIServerConfiguration
    {
    }
}
