/*
 * Derives a name-based version 5 GUID from a string. The UTF-8 bytes of the name are hashed with
 * SHA-1 after a fixed namespace GUID, so the same name always yields the same Guid.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace DorreRel.Utilities
{
    class GuidGenerator
    {
        //https://en.wikipedia.org/wiki/Universally_unique_identifier#Versions_3_and_5_.28namespace_name-based.29
        public static Guid Create(string name) {
            Guid nsAndOidNamespace = new Guid("6ba7b812-9dad-11d1-80b4-00c04fd430c8"); // ns:OID
            var nameArray = Encoding.UTF8.GetBytes(name);
            var namespaceArray = nsAndOidNamespace.ToByteArray();
            // Guid.ToByteArray stores its first three fields little-endian, and this swap gives
            // the big-endian order that the hash is defined on. The second swap at the end
            // converts back.
            SwapByteOrder(namespaceArray);
            byte[] hashValue;
            using (HashAlgorithm hash = SHA1.Create()) {
                hash.TransformBlock(namespaceArray, 0, namespaceArray.Length, null, 0);
                hash.TransformFinalBlock(nameArray, 0, nameArray.Length);
                hashValue = hash.Hash;
            }
            byte[] newguid = new byte[16];
            Array.Copy(hashValue, 0, newguid, 0, 16);
            // Sets the version nibble to 5 and the variant bits to 10. For example, a byte 6 of
            // 0xAB becomes 0x5B, and a byte 8 of 0xFF becomes 0xBF.
            newguid[6] = (byte)((newguid[6] & 0x0F) | 0x50);
            newguid[8] = (byte)((newguid[8] & 0x3F) | 0x80);
            SwapByteOrder(newguid);
            return new Guid(newguid);
        }

        private static void SwapByteOrder(byte[] guid) {
            Swap(guid, 0, 3);
            Swap(guid, 1, 2);
            Swap(guid, 4, 5);
            Swap(guid, 6, 7);
        }

        private static void Swap(byte[] guid, int left, int right) {
            byte temp = guid[left];
            guid[left] = guid[right];
            guid[right] = temp;
        }
    }

}
