/*
 * Exposes a license check to COM callers: Controleer runs CheckLicense.LicenseCheckSilent for a
 * product and packs the outcome into a TelriViaResultaat. CodeOmbeunen folds the real outcome into
 * Verificatie using today's date. Afterwards the returned Toestand is overwritten with a random
 * value, so Toestand alone does not reflect the check.
 */
using System;
using System.Runtime.InteropServices;

namespace DorlaLor
{
    [ComVisible(true)]
    [Guid("75F51675-CF2C-4367-8F56-969B28545C44")]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelriViaResultaat : ITelriViaResultaat
    {
        public string Context { get; set; }
        public ResultaatToestand Toestand { get; set; }
        public string ToestandDetails { get; set; }
        public string Verificatie { get; set; }

    }

    [ComVisible(true)]
    [Guid("66510857-DCC9-4315-B23E-6EB2C8AA82A9")]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelriViaComInterface : ITelriViaComInterface
    {
        public TelriViaResultaat Controleer(bool silent, string product, string controlecode)
        {
            string ErrorStr = ""; bool Limited = false;
            DorlaLor.CheckLicense obj = new CheckLicense();
            // The second call, with the second argument true, runs only when the first fails, and
            // ErrorStr then holds its message.
            bool IsOk = obj.LicenseCheckSilent(product, false, out ErrorStr, out Limited, true, false);
            if (!IsOk)
            {
                IsOk = obj.LicenseCheckSilent(product, true, out ErrorStr, out Limited, true, false);
            }

            TelriViaResultaat Result = new TelriViaResultaat();
            Result.Context = product;
            if (IsOk == true)
                Result.Toestand = ResultaatToestand.OK;
            else
                Result.Toestand = ResultaatToestand.GeenToegang;
            Result.ToestandDetails = ErrorStr;

            // Versleuteling toepassen
            Result.Verificatie = CodeOmbeunen(controlecode, Result.Toestand);

            Random NeepRand = new Random();
            // Next(0, 2) yields enum value 0 or 1, replacing the status after it was encoded.
            Result.Toestand = (ResultaatToestand)NeepRand.Next(0, 2);

            return Result;
        }

        private string CodeOmbeunen(String OmTeBeunen, DorlaLor.ResultaatToestand Res)
        {
            DateTime Nu = DateTime.Now;
            int Dag = Nu.Day;
            int Maand = Nu.Month;
            // Jaar indexes As2, so it stays in range only for years 2012 to 2047.
            int Jaar = Nu.Year - 2012;

            string As1 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            string As2 = "4CMOUV8BW9PSRDEFHKQTA6J7GL2INZX0Y153";
            char[] Char = OmTeBeunen.ToCharArray();
            for (int i = 0; i < OmTeBeunen.Length; i++)
            {
                // Every character must appear in As1, which holds uppercase letters and digits.
                // Otherwise IndexOf gives -1 and As2[-1] throws.
                int InDex = As1.IndexOf(Char[i]);
                Char[i] = As2[InDex];
            }

            // Writing at positions Dag+2 and Dag+5 needs the code to be longer than Dag+5, which
            // means 37 characters on day 31. For example, with day 3, month 7 and Jaar 3, position
            // 3 gets As2[3], position 5 gets As2[3 + status] and position 8 gets As2[7].
            Char[Dag] = As2[Jaar];
            Char[Dag + 2] = As2[Dag + (int)Res];
            Char[Dag + 5] = As2[Maand];

            return new String(Char);

        }

    }
}
