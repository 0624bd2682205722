/*
 * Server that lets a test push an object and an XML error through both events on demand.
 */
using System;
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;

namespace SelvoVan.AWPI.AWPICommon.Tests
{
    public class TestServer : AWPIServer.AWPIServer
    {
        public TestServer(AWPIServerConfiguration configuration)
            : base(configuration)
        {
        }

        public void Receive(object receivedObject, Exception xmlError)
        {
            RaiseReceivedObjectEvent(receivedObject);
            // Raised after the received-object event, so both reach subscribed clients in that
            // order.
            RaiseXmlErrorObjectEvent(xmlError);
        }
    }
}
