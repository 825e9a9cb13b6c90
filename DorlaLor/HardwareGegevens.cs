using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace DorlaLor
{
    /// <summary>
    /// Verkrijgt de  gegevens van het PC apparaat waarop het programma wordt uitgevoerd
    /// </summary>
    public class HardwareGegevens
    {
        /// <summary>
        /// Hardware values are cached in static fields for the lifetime of the process. An empty
        /// value counts as not cached, so it is queried again on the next access.
        /// </summary>
        private static String _cpu;
        private static String _macaddress;
        private static String _hddserial;

        /// <summary>
        /// Deze waarde geeft aan tot wanneer de applicatie licentie geldig mag zijn
        /// na verlopen van deze datum, is een check op de server verplicht
        /// </summary>
        private static DateTime needsServerContact;

        public static String CPU
        {
            get {return GetCPUInfo();}
        }
        public static String MacAdress
        {
            get { return GetMACAddress(); }
        }

        public static String HDDSerial
        {
            get { return GetHDDSerialNumber(); }
        }

        public static DateTime GraceTimeExpirationDate
        {
            get { return needsServerContact; }
        }
        /// <summary>
        /// Haalt de CPU id op
        /// </summary>
        /// <returns>Processor ID van het betreffende apparaat</returns>
        public static string GetCPUInfo()
        {
            if (String.IsNullOrEmpty(_cpu))
            {
                _cpu = String.Empty;
                //Create an object for processor class
                ManagementClass managClass = new ManagementClass("win32_processor");
                //Collecting instances of the specified managemen class
                ManagementObjectCollection managCollec = managClass.GetInstances();
                foreach (ManagementObject managObj in managCollec)
                {
                    // Only the first processor that yields a value is used. Later instances are
                    // skipped.
                    if (String.IsNullOrEmpty(_cpu))
                    {
                        if (managObj.Properties["processorID"].Value != null)
                        {
                            _cpu = managObj.Properties["processorID"].Value.ToString();
                        }
                        else
                        {
                            // This fallback runs a second WMI query and returns the ID of the last
                            // processor found, or an empty string if there is none.
                            _cpu = GetProcessorID();
                        }
                    }
                }
            }
            return _cpu;
        }
        public static string GetEncryptedHostID(string MyIP)
        {

            // The text encrypted here is "CPU,MAC,HDD,IP". Its first three fields are in the same
            // order as LicenseString.
            return Encryption.EncryptString(CPU + "," + MacAdress + "," + HDDSerial + "," + MyIP, Encryption.GetPK1());
        }
        /// <summary>
        /// Haalt het MAC adres op van de aanwezige network interfaces waar IP enabled is
        /// </summary>
        /// <returns>MAC jes</returns>
        public static String GetMACAddress()
        {
            if (String.IsNullOrEmpty(_macaddress))
            {
                //Create class instance for network config
                ManagementClass mgmt = new ManagementClass("Win32_NetworkAdapterConfiguration");
                //Initialize the ManagementObjectCollection class with
                // all the instances of network configuration class
                ManagementObjectCollection objCol = mgmt.GetInstances();
                _macaddress = String.Empty;
                foreach (ManagementObject obj in objCol)
                {
                    if (String.IsNullOrEmpty(_macaddress))
                    {

                        // Takes the first IP-enabled adapter in WMI enumeration order. Colons are
                        // stripped, so "00:11:22:33:44:55" becomes "001122334455".
                        if ((bool)obj["IPEnabled"] == true)
                        {
                            _macaddress = obj["MacAddress"].ToString();
                        }
                    }
                    //Dispose the instance
                    obj.Dispose();
                }
                _macaddress = _macaddress.Replace(":", "");
            }
            return _macaddress;
        }
        /// <summary>
        /// Verkrijgt het volumeserienummer van schijf C
        /// </summary>
        /// <returns>Serienummer</returns>
        public static String GetHDDSerialNumber()
        {
            // Always reads the volume serial of drive C:, which changes when that volume is
            // formatted.
            if (String.IsNullOrEmpty(_hddserial))
            {
                //This operation will search the drive C
                string sDriveLetter = "C";

                //Instance of management object for searching the drive with id as C: this is a static link
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + sDriveLetter + ":\"");
                disk.Get();
                //Parsing the volume serial number from the above instance
                _hddserial = disk["VolumeSerialNumber"].ToString();
            }
            return _hddserial;
        }

        /// <summary>
        /// String die het licentie representeert
        /// </summary>
        /// <returns>licentie code</returns>
        public static String LicenseString()
        {
            return HardwareGegevens.GetCPUInfo() + "," + HardwareGegevens.GetMACAddress() + "," + HardwareGegevens.GetHDDSerialNumber();
        }

        /// <summary>
        /// Field 0 is compared with the CPU and field 2 with the volume serial. Field 3 is the
        /// valid-until date and field 4 the server-contact date, while field 1 is never compared.
        /// needsServerContact is reset to MinValue first, so any failed check leaves the grace date
        /// at MinValue. Fewer than 5 fields, or any exception, returns the date parsed so far.
        /// </summary>
        public static DateTime LicenseValid(String[] license, out String message)
        {
            message = Meldingen.LicenseError;
            DateTime geldigtot = DateTime.MinValue;
            needsServerContact = geldigtot;
            try
            {
                HardwareInfo = new List<string>();
                HardwareInfo.Add("CPU licence " + license[0] + " , CPU local " + HardwareGegevens.CPU);
                HardwareInfo.Add("HDD licence " + license[2] + " , HDD local " + HardwareGegevens.HDDSerial);

                if (license.Length >= 5)
                {
                    if (license[0] == HardwareGegevens.CPU)
                    {
                        if (license[2] == HardwareGegevens.HDDSerial)
                        {
                            //tot wanneer is applicatie geldig
                            geldigtot = GetDateFromString(license[3].Split('-'));
                            needsServerContact = GetDateFromString(license[4].Split('-'));
                            TimeSpan datediff = geldigtot - DateTime.Now;
                            // TimeSpan.Days truncates toward zero, so the expiry day itself still
                            // counts as valid. For example, expiry at midnight and a check at
                            // 15:00 that day gives -15 hours, and Days is 0.
                            if (datediff.Days < 0)
                            {
                                datediff = DateTime.Now - geldigtot;
                                message = String.Format(Meldingen.LicenseExpired, datediff.Days);
                            }

                            HardwareInfo.Add(String.Format(Meldingen.LicenseValidUntil, geldigtot.ToString("dd-MM-yyyy")));

                            if (datediff.Days >= 0)
                            {
                                // DateTime.MaxValue is treated as an unlimited license.
                                if (geldigtot != DateTime.MaxValue)
                                {
                                    message = String.Format(Meldingen.LicenseValidUntil, geldigtot.ToString("dd-MM-yyyy"));
                                }
                                else
                                {
                                    message = String.Format(Meldingen.LicenseUnlimited, datediff.Days);
                                }
                            }
                        }
                    }
                }
                return geldigtot;
            }
            catch (Exception)
            {
                return geldigtot;
            }
        }

        /// <summary>
        /// The parts must be in day, month, year order, as split from "dd-MM-yyyy". The array
        /// passed in is modified in place, and int.Parse throws on text that is not a number.
        /// </summary>
        public static DateTime GetDateFromString(String[] dtparts)
        {
            if (dtparts[0].StartsWith("0"))
            {
                dtparts[0] = dtparts[0].Replace("0", "");
            }

            if (dtparts[1].StartsWith("0"))
            {
                dtparts[1] = dtparts[1].Replace("0", "");
            }

            return new DateTime(int.Parse(dtparts[2]), int.Parse(dtparts[1]), int.Parse(dtparts[0]));
        }

        /// <summary>
        /// Verkrijgt de Processor ID
        /// </summary>
        /// <returns>ID</returns>
        public static string GetProcessorID()
        {
            string ID = "";

            ManagementObjectSearcher query = new ManagementObjectSearcher(
                                       "SELECT ProcessorId FROM Win32_Processor");

            foreach (ManagementBaseObject wmic in query.Get())
            {
                ID = (string)((ManagementObject)wmic)["ProcessorID"];
            }
            return ID;
        }

        /// <summary>
        /// Filled by LicenseValid for display purposes. It stays null until that method has run.
        /// </summary>
        public static List<String> HardwareInfo { get; private set; }
    }
}
