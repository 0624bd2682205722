/*
 * Base class for clients. The two abstract sinks match the ReceivedObjectEvent and
 * XmlErrorObjectEvent delegate signatures, so they can be subscribed to a server's events.
 */
using System;
using SelvoVan.AWPIConfiguration.AWPIClientConfiguration;

namespace SelvoVan.AWPI.AWPIClient
{
    public abstract class AWPIClient : AWPIBase.AWPIBase
    {
        protected AWPIClient(AWPIClientConfiguration configuration)
            : base(configuration)
        {
        }

        public abstract void OnReceivedObjectEventSink(object receivedObject);
        public abstract void OnXmlErrorObjectEventSink(Exception xmlError);
    }
}
