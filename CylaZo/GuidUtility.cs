using System;
using System.Security.Cryptography;
using System.Text;

namespace CylaZo
{
    /// <summary>
    /// Name-based GUIDs (RFC 4122, version 5: SHA-1 of namespace and name), so the same name
    /// always gives the same GUID.
    /// </summary>
    public static class GuidUtility
    {
        public static readonly Guid UrlNamespace = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");

        public static Guid Create(Guid namespaceId, string name)
        {
            var namespaceBytes = namespaceId.ToByteArray();
            WisselNaarNetwerkVolgorde(namespaceBytes);
            var nameBytes = Encoding.UTF8.GetBytes(name);
            byte[] hash;
            using (var sha1 = SHA1.Create())
            {
                var invoer = new byte[namespaceBytes.Length + nameBytes.Length];
                Buffer.BlockCopy(namespaceBytes, 0, invoer, 0, namespaceBytes.Length);
                Buffer.BlockCopy(nameBytes, 0, invoer, namespaceBytes.Length, nameBytes.Length);
                hash = sha1.ComputeHash(invoer);
            }
            var guid = new byte[16];
            Array.Copy(hash, guid, 16);
            guid[6] = (byte)((guid[6] & 0x0F) | 0x50);
            guid[8] = (byte)((guid[8] & 0x3F) | 0x80);
            WisselNaarNetwerkVolgorde(guid);
            return new Guid(guid);
        }

        /// <summary>
        /// Guid.ToByteArray keeps its first three fields little-endian; RFC 4122 orders them
        /// big-endian. The swap is its own inverse.
        /// </summary>
        private static void WisselNaarNetwerkVolgorde(byte[] guid)
        {
            Array.Reverse(guid, 0, 4);
            Array.Reverse(guid, 4, 2);
            Array.Reverse(guid, 6, 2);
        }
    }
}
