namespace SelvoVan.AWPIConfiguration.AWPIClientConfiguration
{
    public class AWPIClientConfiguration : AWPIBaseConfiguration.AWPIBaseConfiguration
    {
        private string uniqueId;

        /// <summary>
        /// The id that a server's listener names to receive that server's events.
        /// </summary>
        public string UniqueId
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
    }
}
