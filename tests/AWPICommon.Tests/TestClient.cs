/*
 * Client that records, in call order, every object and XML error it is handed, so tests can check
 * exactly what was delivered and how often.
 */
using System;
using System.Collections.Generic;
using SelvoVan.AWPIConfiguration.AWPIClientConfiguration;

namespace SelvoVan.AWPI.AWPICommon.Tests
{
    public class TestClient : AWPIClient.AWPIClient
    {
        /// <summary>
        /// Public fields the tests read directly; both start empty for each new client.
        /// </summary>
        public List<object> ReceivedObjects = new List<object>();
        public List<Exception> XmlErrors = new List<Exception>();

        public TestClient(AWPIClientConfiguration configuration)
            : base(configuration)
        {
        }

        public override void OnReceivedObjectEventSink(object receivedObject)
        {
            ReceivedObjects.Add(receivedObject);
        }

        public override void OnXmlErrorObjectEventSink(Exception xmlError)
        {
            XmlErrors.Add(xmlError);
        }
    }
}
