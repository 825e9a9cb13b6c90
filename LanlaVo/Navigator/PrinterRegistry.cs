/*
 * Reads and writes the printSpooling value of the ASDPDFPrinter DsSpooler key under
 * HKEY_LOCAL_MACHINE, exposing it as a bool. The setter maps the flag to a string and passes it to
 * SchrijfNaarRegister, which writes only if the key and value already exist. The getter compares
 * what LeesUitRegister returns against "PrintAfterSpooled".
 */
using System;
using System.Management;
using System.Printing;
using Microsoft.Win32;
using PrinterKeys = Microsoft.Win32.RegistryKey;

namespace LanlaVo.Navigator
{
    public class PrinterRegistry
    {
        // {HKEY_LOCAL_MACHINE\System\CurrentControlSet\Control\Print\Printers\ASDPDFPrinter\DsSpooler} "printSpooling"="PrintAfterSpooled"

        public static void SetDocumentenInDeWachtrijAlsEersteAfdrukken(bool Value)
        {
            string Waarde = "PrintWhileSpooling";
            // True selects "PrintAfterSpooled"; false keeps "PrintWhileSpooling".
            if (Value)
                Waarde = "PrintAfterSpooled";
            SchrijfNaarRegister("ASDPDFPrinter\\DsSpooler", Waarde);
        }

        public static bool GetDocumentenInDeWachtrijAlsEersteAfdrukken ()
        {
            string Waarde = LeesUitRegister("ASDPDFPrinter\\DsSpooler");

            // Any other string, including the empty string returned when the key or value is
            // missing, gives false.
            if (Waarde == "PrintAfterSpooled")
                return true;
            
            return false;
        }

        private static void SchrijfNaarRegister(string key, string waarde)
        {
            string skey = @"SYSTEM\CurrentControlSet\Control\Print\Printers\\" + key;
            string setWaarde = waarde;
            string setName = "printSpooling";

            // The key is opened read-only just to confirm that it and its printSpooling value
            // exist, so this method never creates either.
            RegistryKey platformKey = Registry.LocalMachine.OpenSubKey(skey);
            if (platformKey == null)
                return;

            Object Value = platformKey.GetValue("printSpooling");
            platformKey.Close();

            if (Value == null)
                return;

            try
            {

                string KClassKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Print\Printers\\" + key;
                object setValue = setWaarde;
                // Registry.SetValue needs the full path including the hive name, and writing under
                // HKLM usually requires administrator rights.
                Registry.SetValue(KClassKey, setName, setValue);

            }
            catch (Exception ex)
            {

                // The message is stored but never reported, so a failed write is invisible to the
                // caller.
                string str = ex.Message;
            }
        }

        private static string LeesUitRegister(string key)
        {
            string Waarde = string.Empty;

            string skey = @"SYSTEM\CurrentControlSet\Control\Print\Printers\" + key;

            RegistryKey platformKey = Registry.LocalMachine.OpenSubKey(skey);
            if (platformKey == null) 
                return string.Empty;           
            Object Value = platformKey.GetValue("printSpooling");

            if (Value is null)
                return string.Empty;

            Waarde = Value.ToString();
            platformKey.Close();

            return Waarde;
        }

    }
}
