/*
 * Keeps small encrypted settings as one file per key in an "Sl" folder under the roaming
 * application data folder. The public SaveData and LoadData check the product code against a
 * lazily built list and derive a file name from the setting and product. They then hand off to
 * private overloads that encrypt or decrypt through PWEncrypt. NeedReminding reads two such
 * settings to decide whether today's reminder was already given.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DorlaLor
{
    public static class StorageHelper
    {

        static string lokAppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sl");

        static Dictionary<string, string> possibleProducts;

        public static void SaveData(StorageSetting key, string product, string data)
        {
            InitProductsIfNeeded();
            // Settings li and pw skip the product check; any other setting with a product code not
            // in the list throws.
            if (key != StorageSetting.li && key != StorageSetting.pw && !possibleProducts.ContainsKey(product))
            {
                throw new Exception("Onbekende product key");
            }
            // Settings ordered before prk in the enum share one file for all products; from prk on
            // the product code is appended, e.g. prk with "EPG" is stored in the file prkEPG.
            if (key < StorageSetting.prk)
            {
                SaveData(key.ToString(), data);
            }
            else
            {
                SaveData(key.ToString() + product, data);
            }
        }

        public static Dictionary<string, string> GetPossibleProducts()
        {
            InitProductsIfNeeded();
            // Returns the live dictionary, so a caller that adds or removes entries changes which
            // product codes SaveData and LoadData accept.
            return possibleProducts;
        }

        public static string LoadData(StorageSetting key, string product)
        {

            InitProductsIfNeeded();
            if (key != StorageSetting.li && key != StorageSetting.pw && !possibleProducts.ContainsKey(product))
            {
                throw new Exception("Onbekende product key");
            }
            if (key < StorageSetting.prk)
            {
                return LoadData(key.ToString());
            }
            else
            {
                return LoadData(key.ToString() + product);
            }
        }

        public static bool NeedReminding(string product)
        {
            bool NeedReminding = true;
            string dateString = LoadData(StorageSetting.drm, product);
            // A missing file loads as an empty string, so the comparison is false and the split
            // below yields one part.
            bool reminded = LoadData(StorageSetting.lrm, product).ToUpper() == "TRUE";
            string[] splittedDate = dateString.Split('-');
            // Reminding is skipped only when the flag reads true in any letter case, the stored
            // date has three dash-separated parts and it falls on today.
            if (reminded && splittedDate.Length == 3)
            {
                DateTime lrm = HardwareGegevens.GetDateFromString(splittedDate);
                if (lrm.Date == DateTime.Now.Date)
                {
                    NeedReminding = false;
                }
            }
            return NeedReminding;
        }

        public static bool BestaatSlPad()
        {
            if (!Directory.Exists(lokAppData))
            {
                return false;
            }
            return true;
        }

        public static string SlPad()
        {
            return lokAppData;
        }
            

        private static void SaveData(string dataKey, string data)
        {
            try
            {
                string path = BepaalPad(dataKey);
                if (!Directory.Exists(lokAppData))
                {
                    Directory.CreateDirectory(lokAppData);
                }
                // StreamWriter replaces any existing file, so each key holds only its latest value
                // on one line; exceptions are caught and dropped, so callers get no result from a
                // write.
                using (TextWriter tw = new StreamWriter(path))
                {
                    data = PWEncrypt.Encrypt(data);
                    tw.WriteLine(data);
                }
            }
            catch (Exception)
            {
            }
        }
        private static string LoadData(string dataKey)
        {
            try
            {
                string tempstring = "";
                string path = BepaalPad(dataKey);
                if (File.Exists(path))
                {

                    using (TextReader tr = new StreamReader(path))
                    {
                        // Only the first line is read; an empty file gives null, which Decrypt
                        // cannot take, so that and any decrypt error end in the catch with an
                        // empty string.
                        tempstring = tr.ReadLine();
                        tempstring = PWEncrypt.Decrypt(tempstring);
                    }
                }
                return tempstring;
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string BepaalPad(string dataKey)
        {
            return Path.Combine(lokAppData, dataKey);
        }

        private static void InitProductsIfNeeded()
        {
            // Filled once on first use; keys are the product codes callers pass, values the
            // display names.
            if (possibleProducts == null)
            {
                possibleProducts = new Dictionary<string, string>();
                possibleProducts.Add("BELNELOR", "BELNELOR Pro");
                possibleProducts.Add("BPBASIS", "SyveNex Basismodel (voor losse modules)");
                possibleProducts.Add("BBSBOUWFYSICA", "SyveNex Toetsingsmodule 1: Gebieden en Bouwfysica");
                possibleProducts.Add("BCBBESTEK", "SellaVel bestek module");
                possibleProducts.Add("EPG", "SyveNex Toetsingsmodule 2: EPG");
                possibleProducts.Add("BRAND", "SyveNex Toetsingsmodule 3: Brandveiligheid");
                possibleProducts.Add("SOLRADEX", "SOLRADEX voor Adomi/OBLERO");
                possibleProducts.Add("TREVI", "SOLRADEX voor Revit");
                possibleProducts.Add("WCTREVIT", "WoonConnect met Revit");
            }
        }
    }
}
