/*
 * Base class for servers. It exposes a received-object event and an XML-error event, and derived
 * classes raise them through the two protected methods.
 */
using System;
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;
using SelvoVan.CommonXmlObjects;

namespace SelvoVan.AWPI.AWPIServer
{
    public abstract class AWPIServer : AWPIBase.AWPIBase
    {
        public event ReceivedObjectEvent OnReceivedObjectEvent;
        public event XmlErrorObjectEvent OnXmlErrorObjectEvent;

        protected AWPIServer(AWPIServerConfiguration configuration)
            : base(configuration)
        {
        }

        /// <summary>
        /// Hands what the server received to every client its listeners matched.
        /// </summary>
        protected void RaiseReceivedObjectEvent(object receivedObject)
        {
            // With no subscriber the event is null, so raising it does nothing. Handlers run in
            // subscription order, and an exception from one stops the handlers after it.
            if (OnReceivedObjectEvent != null)
            {
                OnReceivedObjectEvent(receivedObject);
            }
        }

        protected void RaiseXmlErrorObjectEvent(Exception xmlError)
        {
            // Same null check: an XML error with no subscriber is dropped silently.
            if (OnXmlErrorObjectEvent != null)
            {
                OnXmlErrorObjectEvent(xmlError);
            }
        }
    }
}
