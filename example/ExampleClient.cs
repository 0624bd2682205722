/*
 * Example client that writes each object and each XML error a server hands it to the console,
 * prefixed with the Name from its configuration.
 */
using System;

namespace SelvoVan.AWPI.AWPIExample
{
    public class ExampleClient : AWPIClient.AWPIClient
    {
        public ExampleClient(ExampleClientConfiguration configuration)
            : base(configuration)
        {
        }

        public override void OnReceivedObjectEventSink(object receivedObject)
        {
            Console.WriteLine("{0} received: {1}", Configuration.Name, receivedObject);
        }

        public override void OnXmlErrorObjectEventSink(Exception xmlError)
        {
            // Only the exception's message is printed, not its type or stack trace.
            Console.WriteLine("{0} received XML error: {1}", Configuration.Name, xmlError.Message);
        }
    }
}
