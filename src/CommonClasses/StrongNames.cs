using System.Reflection;
using System.Security.Permissions;
using System.Security.Policy;

namespace SelvoVan.CommonClasses
{
    public static class StrongNames
    {
        public static StrongName GetStrongName(Assembly assembly)
        {
            AssemblyName assemblyName = assembly.GetName();
            StrongNamePublicKeyBlob publicKeyBlob = new StrongNamePublicKeyBlob(assemblyName.GetPublicKey());
            return new StrongName(publicKeyBlob, assemblyName.Name, assemblyName.Version);
        }

        /// <summary>
        /// True when the assembly is signed with the key of the strong name; the name and the
        /// version are not compared, since they differ from one assembly to another.
        /// </summary>
        public static bool DoStrongNamesMatch(StrongName strongName, Assembly assembly)
        {
            byte[] publicKey = assembly.GetName().GetPublicKey();
            if (publicKey == null || publicKey.Length == 0)
            {
                return false;
            }
            return strongName.PublicKey.Equals(new StrongNamePublicKeyBlob(publicKey));
        }
    }
}
