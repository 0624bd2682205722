/*
 * Finds plug-in assemblies in a directory, turns their marked types into object factories, and
 * then uses those factories to build client and server objects from configuration. FindAWPITypes
 * must run before PopulateAWPIs, because the two static factory lists it fills are the only source
 * GetAWPIClients and GetAWPIServers draw from. Each candidate assembly is first inspected in the
 * reflection-only context, and it is loaded for execution only if it carries the wanted assembly
 * attribute and matches the executing assembly's strong name. Clients are built before servers so
 * that each server can be wired to the clients whose unique id matches one of its listeners. Most
 * failures are written to Trace and skipped rather than thrown.
 */
using SelvoVan.CommonClasses;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using SelvoVan.AWPIConfiguration.AWPIServerConfiguration;
using SelvoVan.AWPIConfiguration.AWPIClientConfiguration;

using SelvoVan.AWPI.AWPIServer;
using SelvoVan.AWPI.AWPIClient;
using SelvoVan.AWPI.AWPIBase;

using SelvoVan.AWPI.AWPICommon.Properties;
using SelvoVan.CommonXmlObjects;

namespace SelvoVan.AWPI.AWPICommon
{
    public class AWPIDiscovery
    {
        /// <summary>
        /// Static, so every caller shares these lists, and each FindAWPITypes call replaces their
        /// contents.
        /// </summary>
        private static List<AWPIObjectFactory> awpiServerObjectFactories = new List<AWPIObjectFactory>();
        private static List<AWPIObjectFactory> awpiClientObjectFactories = new List<AWPIObjectFactory>();

        /// <summary>
        /// The handler is needed because the reflection-only context does not resolve referenced
        /// assemblies by itself, so reading attributes whose types live in other assemblies would
        /// fail without it.
        /// </summary>
        static AWPIDiscovery()
        {
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(CurrentDomain_ReflectionOnlyAssemblyResolve);
        }

        private static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Resolves the requested dependency by its display name into the reflection-only
            // context as well.
            return Assembly.ReflectionOnlyLoad(args.Name);
        }

        public static void FindAWPITypes(string awpiDirectory)
        {
            // Clearing first makes a repeated scan start from nothing instead of appending
            // duplicate factories; a missing directory therefore leaves both lists empty.
            awpiServerObjectFactories.Clear();
            awpiClientObjectFactories.Clear();

            if (!Directory.Exists(awpiDirectory))
            {
                Trace.WriteLine(
                    string.Format(ResourcesAWPICommon.AWPIDirectoryNotFoundMessage, awpiDirectory)
                );
                return;
            }

            //
            // Find DLL objects with the object factory attributes
            //

            string[] fileNames;
            // Each file list is scanned once per attribute type, so a single assembly can supply
            // both server and client factories.
            fileNames = Directory.GetFiles(awpiDirectory, ResourcesAWPICommon.DLLSearchPattern);

            FindAWPIObjectFactories(fileNames, awpiServerObjectFactories, typeof(AWPIServerObjectFactoryAttribute));
            FindAWPIObjectFactories(fileNames, awpiClientObjectFactories, typeof(AWPIClientObjectFactoryAttribute));

            //
            // Find EXE objects with the object factory attributes
            //

            fileNames = Directory.GetFiles(awpiDirectory, ResourcesAWPICommon.EXESearchPattern);

            // Executables get the same two passes as the DLLs above and add to the same lists.
            FindAWPIObjectFactories(fileNames, awpiServerObjectFactories, typeof(AWPIServerObjectFactoryAttribute));
            FindAWPIObjectFactories(fileNames, awpiClientObjectFactories, typeof(AWPIClientObjectFactoryAttribute));
        }

        private static void FindAWPIObjectFactories(string[] fileNames, List<AWPIObjectFactory> awpiObjectFactories, Type awpiObjectFactoryAttribute)
        {
            // The executing assembly's strong name is read once per scan and is the reference
            // every candidate must match before it is loaded for execution.
            StrongName currentStrongName = StrongNames.GetStrongName(Assembly.GetExecutingAssembly());

            foreach (string fileName in fileNames)
            {
                try
                {
                    // This loads the assembly with limited privileges.
                    Assembly assemblyToEvaluate = Assembly.ReflectionOnlyLoadFrom(fileName);

                    // We're looking for a certain type of attribute on the assembly...
                    IList<CustomAttributeData> attributesData = CustomAttributeData.GetCustomAttributes(assemblyToEvaluate);

                    // Only assembly-level attributes are checked here; the types inside are
                    // examined after the full load.
                    if (DoAttributesMatch(attributesData, awpiObjectFactoryAttribute))
                    {
                        // Before we load this assembly to use it, we need to verify
                        // that it has the same strong name as us...
                        if (!StrongNames.DoStrongNamesMatch(currentStrongName, assemblyToEvaluate))
                        {
                            Trace.WriteLine(
                                string.Format(ResourcesAWPICommon.AWPIFailedSecurityCheck, assemblyToEvaluate.FullName)
                            );
                            continue;
                        }

                        Trace.WriteLine(
                            string.Format(ResourcesAWPICommon.AWPILoadingAssemblyMessage, fileName)
                        );

                        // The assembly is reloaded with LoadFile because code in a reflection-only
                        // assembly cannot be executed, so no instances could be created from the
                        // first copy.
                        assemblyToEvaluate = Assembly.LoadFile(fileName);

                        CreateObjectFactories(assemblyToEvaluate, awpiObjectFactories, awpiObjectFactoryAttribute);
                    }
                }
                catch (Exception e)
                {
                    // Any failure for a file, such as a non-managed DLL or a type that cannot be
                    // created, is logged, and the scan moves on to the next file.
                    Trace.WriteLine(e.Message);
                    // Move on to the next file name...
                    continue;
                }
            }
        }

        /// <summary>
        /// Types are compared by their full-name strings rather than by Type identity, because
        /// attribute data from the reflection-only context refers to types distinct from the
        /// executable attribute Type; the first match returns true, and an empty list returns
        /// false.
        /// </summary>
        private static bool DoAttributesMatch(IList<CustomAttributeData> attributes, Type attributeType)
        {
            foreach (CustomAttributeData customAttributeData in attributes)
            {
                if (customAttributeData.Constructor.DeclaringType.ToString() == attributeType.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        private static void CreateObjectFactories(Assembly assembly, List<AWPIObjectFactory> awpiObjectFactories, Type attributeType)
        {
            bool awpiObjectFactoryFound = false;

            // If any type in the assembly fails to load, GetTypes throws, and the caller's catch
            // skips the whole file.
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                IList<CustomAttributeData> attributes = CustomAttributeData.GetCustomAttributes(type);

                if (DoAttributesMatch(attributes, attributeType))
                {
                    // Each marked type is created through its public parameterless constructor by
                    // full name and cast to AWPIObjectFactory; a marked type that is not a factory
                    // makes the cast throw, which ends this assembly's scan in the caller's catch.
                    Trace.WriteLine(
                        string.Format(ResourcesAWPICommon.AWPIObjectFactoryFoundMessage, attributeType.ToString(), type.ToString())
                    );

                    // Create an object factory...
                    awpiObjectFactories.Add((AWPIObjectFactory)assembly.CreateInstance(type.FullName));
                    // The flag only drives the trace message below; an assembly with no marked
                    // type adds nothing.
                    awpiObjectFactoryFound = true;
                }
            }

            if (!awpiObjectFactoryFound)
            {
                Trace.WriteLine(
                    string.Format(ResourcesAWPICommon.AWPIObjectFactoryNotFoundMessage, attributeType.ToString())
                );
            }
        }

        /// <summary>
        /// Both output lists belong to the caller and are cleared first; clients are built before
        /// servers because server wiring looks up clients by unique id.
        /// </summary>
        public static void PopulateAWPIs(AlarmWatchServer.AlarmWatchServerConfiguration.AlarmWatchServerConfig alarmWatchServerConfig, List<AWPIClient.AWPIClient> awpiClients, List<AWPIServer.AWPIServer> awpiServers)
        {
            awpiClients.Clear();
            awpiServers.Clear();

            GetAWPIClients(alarmWatchServerConfig.AWPIClients, awpiClients);
            GetAWPIServers(alarmWatchServerConfig.AWPIServers, awpiServers, awpiClients);

            // An empty server list is only logged, not treated as an error.
            if (awpiServers.Count <= 0)
            {
                Trace.WriteLine(ResourcesAWPICommon.AWPINoServersCreatedMessage);
            }
        }

        private static void GetAWPIServers(List<AWPIServerConfiguration> awpiServerConfiguration, List<AWPIServer.AWPIServer> awpiServers, List<AWPIClient.AWPIClient> awpiClients)
        {
            if (awpiServerConfiguration.Count <= 0)
            {
                Trace.WriteLine(ResourcesAWPICommon.AWPINoServersConfiguredMessage);
                return;
            }

            // Without discovered server factories nothing can be built, so configured servers are
            // reported and skipped.
            if (awpiServerObjectFactories.Count <= 0)
            {
                Trace.WriteLine(ResourcesAWPICommon.AWPINoServerObjectFactoriesFoundMessage);
                return;
            }

            // Every configuration is offered to every server factory, so one configuration can
            // yield several servers if more than one factory returns an object.
            foreach (AWPIServerConfiguration awpiServerConfig in awpiServerConfiguration)
            {
                foreach (AWPIObjectFactory awpiServerObjectFactory in awpiServerObjectFactories)
                {
                    AWPIBase.AWPIBase awpiServer = null;
                    try
                    {
                        awpiServer = awpiServerObjectFactory.CreateObject(awpiServerConfig);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                        continue;
                    }
                    finally
                    {
                        // The finally also runs after the catch's continue, so a throwing factory
                        // logs both the exception message and the creation failure message.
                        if (awpiServer == null)
                        {
                            Trace.WriteLine(
                                string.Format(ResourcesAWPICommon.AWPIObjectCreationFailureMessage, awpiServerConfig.Name)
                            );
                        }
                    }

                    // A returned object that is not an AWPIServer is dropped without a message.
                    if (awpiServer != null && awpiServer is AWPIServer.AWPIServer)
                    {
                        AWPIServer.AWPIServer newAWPIServer = (AWPIServer.AWPIServer)(awpiServer);
                        bool listenerMatch = false;

                        // Only the first client with a listener's UniqueId is wired, because of
                        // the break, but different listeners can wire different clients; with
                        // listeners A and B and clients A, A, B, the server feeds the first A
                        // client and the B client.
                        foreach (Listener serverListener in ((AWPIServerConfiguration)newAWPIServer.Configuration).Listeners)
                        {
                            bool listenerFound = false;

                            foreach (AWPIClient.AWPIClient awpiClient in awpiClients)
                            {
                                AWPIClientConfiguration awpiClientConfig = awpiClient.Configuration as AWPIClientConfiguration;
                                if (awpiClientConfig != null && serverListener.UniqueId == awpiClientConfig.UniqueId)
                                {
                                    listenerFound = listenerMatch = true;

                                    // Subscribing the client's sinks routes the objects and XML
                                    // errors the server raises to this client.
                                    newAWPIServer.OnReceivedObjectEvent += new ReceivedObjectEvent(awpiClient.OnReceivedObjectEventSink);
                                    newAWPIServer.OnXmlErrorObjectEvent += new XmlErrorObjectEvent(awpiClient.OnXmlErrorObjectEventSink);

                                    Trace.WriteLine(
                                        string.Format(ResourcesAWPICommon.AWPIClientMatchedToServerMessage, awpiClientConfig.Name, awpiServerConfig.Name)
                                    );
                                }

                                if (listenerFound == true)
                                {
                                    break;
                                }
                            }
                        }

                        // A created server with no listener matching any client is discarded, so
                        // it never reaches the caller's list.
                        if (listenerMatch)
                        {
                            awpiServers.Add(newAWPIServer);
                            Trace.WriteLine(
                                string.Format(ResourcesAWPICommon.AWPIServerAddedMessages, newAWPIServer.Configuration.Name)
                            );
                        }
                        else
                        {
                            Trace.WriteLine(
                                string.Format(ResourcesAWPICommon.AWPINoListenersFoundMessage, awpiServerConfig.Name)
                            );
                        }
                    }
                }
            }
        }

        private static void GetAWPIClients(List<AWPIClientConfiguration> awpiClientConfiguration, List<AWPIClient.AWPIClient> awpiClients)
        {
            // With no client factories this returns before the list is cleared here, leaving it as
            // PopulateAWPIs cleared it.
            if (awpiClientObjectFactories.Count <= 0)
            {
                Trace.WriteLine(ResourcesAWPICommon.AWPINoClientObjectFactoriesFoundMessage);
                return;
            }

            awpiClients.Clear();

            // A null configuration list skips creation from configuration; the pass below then
            // gives every factory a default client.
            if (awpiClientConfiguration != null)
            {
                foreach (AWPIClientConfiguration awpiClientConfig in awpiClientConfiguration)
                {
                    // As with servers, each configuration goes to every client factory, so several
                    // clients can come from one configuration.
                    foreach (AWPIObjectFactory awpiClientObjectFactory in awpiClientObjectFactories)
                    {
                        AWPIBase.AWPIBase awpiClient = null;
                        try
                        {
                            awpiClient = awpiClientObjectFactory.CreateObject(awpiClientConfig);
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine(e.Message);
                            continue;
                        }

                        if (awpiClient != null && awpiClient is AWPIClient.AWPIClient)
                        {
                            awpiClients.Add((AWPIClient.AWPIClient)awpiClient);

                            Trace.WriteLine(
                                string.Format(ResourcesAWPICommon.AWPIClientAddedMessage, awpiClientConfig.Name)
                            );
                        }
                    }
                }
            }

            // This pass makes each client factory contribute at least one client: if no
            // configuration has exactly the factory's configuration type, a default object is
            // created and its configuration appended, so with factories X and Y and only X-type
            // configurations, Y gets one default client.
            foreach (AWPIObjectFactory awpiClientObjectFactory in awpiClientObjectFactories)
            {
                bool configFound = false;

                if (awpiClientConfiguration != null)
                {
                    foreach (AWPIClientConfiguration awpiClientConfig in awpiClientConfiguration)
                    {
                        // The exact type comparison means a configuration whose type derives from
                        // the factory's configuration type does not count as found.
                        if (awpiClientObjectFactory.GetConfigurationType() == awpiClientConfig.GetType())
                        {
                            configFound = true;
                            break;
                        }
                    }
                }
                else
                {
                    // The new list is local, so defaults created after a null list are not stored
                    // back into the server configuration, whereas a non-null list is the caller's
                    // and receives them.
                    awpiClientConfiguration = new List<AWPIClientConfiguration>();
                }

                if (!configFound)
                {
                    // Exceptions from this call are not caught here and propagate to the caller of
                    // PopulateAWPIs.
                    AWPIBase.AWPIBase awpiClient = awpiClientObjectFactory.CreateObject();

                    awpiClientConfiguration.Add(
                        (AWPIClientConfiguration)awpiClient.Configuration
                    );
                    awpiClients.Add((AWPIClient.AWPIClient)awpiClient);
                }
            }
        }
    }
}
