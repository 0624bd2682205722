using System;

namespace SelvoVan.AWPI.AWPIServer
{
    /// <summary>
    /// Marks a plug-in assembly, and each server factory class in it, for discovery.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public sealed class AWPIServerObjectFactoryAttribute : Attribute
    {
    }
}
