/*
 * Handler type for objects a server received, raised by AWPIServer.
 */
namespace SelvoVan.CommonXmlObjects
{
    public delegate void ReceivedObjectEvent(object receivedObject);
}
