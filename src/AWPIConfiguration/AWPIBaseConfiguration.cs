/*
 * Holds the Name shared by client and server configurations; it stays null until set.
 */
namespace SelvoVan.AWPIConfiguration.AWPIBaseConfiguration
{
    public class AWPIBaseConfiguration
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
