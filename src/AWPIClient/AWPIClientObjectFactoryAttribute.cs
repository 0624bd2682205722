using System;

namespace SelvoVan.AWPI.AWPIClient
{
    /// <summary>
    /// Marks a plug-in assembly, and each client factory class in it, for discovery.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public sealed class AWPIClientObjectFactoryAttribute : Attribute
    {
    }
}
