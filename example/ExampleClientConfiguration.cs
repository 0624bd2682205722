/*
 * Client configuration type for the example, adding nothing to the inherited Name and UniqueId.
 */
using SelvoVan.AWPIConfiguration.AWPIClientConfiguration;

namespace SelvoVan.AWPI.AWPIExample
{
    public class ExampleClientConfiguration : AWPIClientConfiguration
    {
    }
}
