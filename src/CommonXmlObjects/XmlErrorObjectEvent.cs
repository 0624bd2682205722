/*
 * Handler type for XML errors a server reports, raised by AWPIServer.
 */
using System;

namespace SelvoVan.CommonXmlObjects
{
    public delegate void XmlErrorObjectEvent(Exception xmlError);
}
