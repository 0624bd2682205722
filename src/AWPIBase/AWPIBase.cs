/*
 * Common base of clients and servers. It holds the configuration passed at construction and
 * exposes it read-only as the base configuration type.
 */
using SelvoVan.AWPIConfiguration.AWPIBaseConfiguration;

namespace SelvoVan.AWPI.AWPIBase
{
    public abstract class AWPIBase
    {
        private AWPIBaseConfiguration configuration;

        protected AWPIBase(AWPIBaseConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public AWPIBaseConfiguration Configuration
        {
            get { return configuration; }
        }
    }
}
