/*
 * Server configuration whose listeners each name, by UniqueId, a client that receives the server's
 * events.
 */
using System.Collections.Generic;

namespace SelvoVan.AWPIConfiguration.AWPIServerConfiguration
{
    public class AWPIServerConfiguration : AWPIBaseConfiguration.AWPIBaseConfiguration
    {
        /// <summary>
        /// Starts empty; the setter may replace it with any list, null included.
        /// </summary>
        private List<Listener> listeners = new List<Listener>();

        public List<Listener> Listeners
        {
            get { return listeners; }
            set { listeners = value; }
        }
    }
}
