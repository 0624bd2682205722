namespace SelvoVan.AWPIConfiguration.AWPIServerConfiguration
{
    /// <summary>
    /// Names, by its UniqueId, a client that receives the events of the server it belongs to.
    /// </summary>
    public class Listener
    {
        private string uniqueId;

        public string UniqueId
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
    }
}
