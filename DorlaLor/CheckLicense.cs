using System;
using System.Collections.Generic;

namespace DorlaLor
{
    /// <summary>
    /// Controleert de licentie van een product. Online wordt eerst met de licentieserver
    /// gesynchroniseerd (ClientLogic.SyncWithServer, met de opgeslagen inloggegevens); lokaal geldt
    /// alleen de opgeslagen licentie: de licentiesleutel, ontsleuteld met de opgeslagen Decryptor,
    /// moet bij de hardware van deze PC horen (HardwareGegevens.LicenseValid), niet verlopen zijn en
    /// de datum tot wanneer zonder server gewerkt mag worden (grace time) mag niet voorbij zijn.
    /// </summary>
    public class CheckLicense
    {
        private const string ServerContactNodig = "De licentie moet opnieuw met de licentieserver worden gecontroleerd (offline toegestaan tot {0})";

        /// <summary>
        /// Geslaagde controles per product in dit proces; resetantiseed laat een product opnieuw controleren.
        /// </summary>
        private static readonly Dictionary<string, CheckLicense> GeslaagdeControles = new Dictionary<string, CheckLicense>();

        public string Product { get; private set; }
        public bool Deactivated { get; private set; }
        public bool BackOfficeApproved { get; private set; } = true;
        public bool? PositiveValidation { get; private set; }
        public DateTime ValidUntil { get; private set; } = DateTime.MinValue;
        public DateTime GraceTimeExpirationDate { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Productnaam, resterende dagen en of het een trial is, wanneer een geldige licentie binnen
        /// Registratie.ReminderDays verloopt en er vandaag nog niet aan herinnerd is; anders null.
        /// </summary>
        public string[] LicenceCheckResult { get; private set; }

        public bool LicenseCheck(string product, bool lokaal, out string message, out bool deactivated)
        {
            return LicenseCheckSilent(product, lokaal, out message, out deactivated, false, true);
        }

        public bool LicenseCheckSilent(string product, out string message, out bool deactivated, bool silent, bool resetantiseed)
        {
            return LicenseCheckSilent(product, false, out message, out deactivated, silent, resetantiseed);
        }

        public bool LicenseCheckSilent(string product, bool lokaal, out string message, out bool deactivated, bool silent, bool resetantiseed)
        {
            Product = product;
            LicenceCheckResult = null;
            CheckLicense eerder;
            if (resetantiseed)
            {
                GeslaagdeControles.Remove(product);
            }
            else if (GeslaagdeControles.TryGetValue(product, out eerder) && eerder.GraceTimeExpirationDate >= DateTime.Now)
            {
                ValidUntil = eerder.ValidUntil;
                GraceTimeExpirationDate = eerder.GraceTimeExpirationDate;
                PositiveValidation = true;
                message = String.Format(Meldingen.LicenseValidUntil, ValidUntil.ToString("dd-MM-yyyy"));
                deactivated = Deactivated = false;
                return true;
            }

            bool geldig;
            if (lokaal)
            {
                deactivated = false;
                geldig = LocalStoredLicenseCheck(product, out message);
                if (geldig && GraceTimeExpirationDate < DateTime.Now)
                {
                    geldig = false;
                    message = String.Format(ServerContactNodig, GraceTimeExpirationDate.ToString("dd-MM-yyyy"));
                }
            }
            else
            {
                var client = new ClientLogic(product, silent);
                geldig = client.SyncWithServer(product, out message, out deactivated);
                BackOfficeApproved = client.BackOfficeApproved;
                if (!geldig && String.IsNullOrEmpty(message))
                {
                    message = String.IsNullOrEmpty(client.WSMessage) ? Meldingen.NoLicense : client.WSMessage;
                }
            }
            Deactivated = deactivated;
            if (geldig)
            {
                GeslaagdeControles[product] = this;
            }
            return geldig;
        }

        /// <summary>
        /// Controleert de op deze PC opgeslagen licentie van het product, zonder de server.
        /// </summary>
        public bool LocalStoredLicenseCheck(string product, out string message)
        {
            Product = product;
            PositiveValidation = false;
            ValidUntil = DateTime.MinValue;
            GraceTimeExpirationDate = DateTime.MinValue;
            string sleutel = StorageHelper.LoadData(StorageSetting.lk, product);
            string ontsleutelaar = StorageHelper.LoadData(StorageSetting.prk, product);
            if (String.IsNullOrEmpty(sleutel) || String.IsNullOrEmpty(ontsleutelaar))
            {
                message = Meldingen.NoLicense;
                return false;
            }
            string[] licentie;
            try
            {
                licentie = Encryption.DecryptString(sleutel, ontsleutelaar).Split(',');
            }
            catch (Exception)
            {
                message = Meldingen.LicenseError;
                return false;
            }
            ValidUntil = HardwareGegevens.LicenseValid(licentie, out message);
            GraceTimeExpirationDate = HardwareGegevens.GraceTimeExpirationDate;
            int resterendeDagen = (ValidUntil - DateTime.Now).Days;
            PositiveValidation = ValidUntil != DateTime.MinValue && resterendeDagen >= 0;
            if (PositiveValidation.Value && resterendeDagen <= Registratie.Default.ReminderDays && StorageHelper.NeedReminding(product))
            {
                string naam;
                StorageHelper.GetPossibleProducts().TryGetValue(product, out naam);
                LicenceCheckResult = new[] { naam ?? product, resterendeDagen.ToString(), licentie.Length > 5 ? licentie[5] : bool.FalseString };
            }
            return PositiveValidation.Value;
        }
    }
}
