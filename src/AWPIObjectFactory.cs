/*
 * Plug-in factory contract: build an object from a configuration or with defaults, and report the
 * configuration type it takes.
 */
using System;
using SelvoVan.AWPIConfiguration.AWPIBaseConfiguration;

using SelvoVan.AWPI.AWPIBase;

namespace SelvoVan.AWPI.AWPICommon
{
    public abstract class AWPIObjectFactory
    {
        public abstract AWPIBase.AWPIBase CreateObject(AWPIBaseConfiguration awpiBaseConfiguration);
        public abstract AWPIBase.AWPIBase CreateObject();
        public abstract Type GetConfigurationType();
    }
}
