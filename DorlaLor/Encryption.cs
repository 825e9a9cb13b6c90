using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DorlaLor
{
    /// <summary>
    /// RSA-versleuteling met sleutels in XML-vorm (RSAParameters): de hardwaregegevens gaan
    /// versleuteld met de publieke sleutel van de licentieserver naar de server; een licentie
    /// wordt ontsleuteld met de sleutel (Decryptor) die de server bij die licentie meegeeft.
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// De publieke sleutel van de licentieserver staat niet in de code: die hoort als pk1.xml
        /// in de licentiemap (StorageHelper.SlPad).
        /// </summary>
        public static string GetPK1()
        {
            string pad = Path.Combine(StorageHelper.SlPad(), "pk1.xml");
            if (!File.Exists(pad))
            {
                throw new InvalidOperationException("De publieke sleutel van de licentieserver ontbreekt: " + pad);
            }
            return File.ReadAllText(pad);
        }

        public static string EncryptString(string tekst, string sleutelXml)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(sleutelXml);
                int blok = rsa.KeySize / 8 - 11;
                byte[] data = Encoding.UTF8.GetBytes(tekst);
                var uit = new List<byte>();
                for (int i = 0; i < data.Length; i += blok)
                {
                    uit.AddRange(rsa.Encrypt(data.Skip(i).Take(blok).ToArray(), false));
                }
                return Convert.ToBase64String(uit.ToArray());
            }
        }

        public static string DecryptString(string versleuteld, string sleutelXml)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(sleutelXml);
                int blok = rsa.KeySize / 8;
                byte[] data = Convert.FromBase64String(versleuteld);
                var uit = new List<byte>();
                for (int i = 0; i < data.Length; i += blok)
                {
                    uit.AddRange(rsa.Decrypt(data.Skip(i).Take(blok).ToArray(), false));
                }
                return Encoding.UTF8.GetString(uit.ToArray());
            }
        }
    }
}
