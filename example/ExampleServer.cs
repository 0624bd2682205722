/*
 * Example server whose Receive lets the program push an object and an XML error through both of
 * its events.
 */
using System;

namespace SelvoVan.AWPI.AWPIExample
{
    public class ExampleServer : AWPIServer.AWPIServer
    {
        public ExampleServer(ExampleServerConfiguration configuration)
            : base(configuration)
        {
        }

        public void Receive(object receivedObject, Exception xmlError)
        {
            RaiseReceivedObjectEvent(receivedObject);
            // Raised second, after every received-object handler has returned.
            RaiseXmlErrorObjectEvent(xmlError);
        }
    }
}
