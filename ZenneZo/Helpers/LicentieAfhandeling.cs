/*
 * Checks activation through the DorlaLor CheckLicense class and turns the outcome into two
 * three-way flags plus a message. The SOLRADEX check tries one check when a network is reported,
 * falls back to a second check otherwise or on failure, and on failure sorts the result into
 * licensed-elsewhere or unlicensed. The CYLEBEX variant sets its outputs without calling any
 * check.
 */
using Autodesk.Revit.Attributes;
using DorlaLor;
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace ZenneZo.Helpers
{
	///-----------------------------------------------------------------------------------------------------------------------------
	/// <summary>	Helper om te controleren of de software is geactiveerd. </summary>
	///-----------------------------------------------------------------------------------------------------------------------------
	public class LicentieAfhandeling
	{
		/// <summary>
		/// Quatano is 0, so it is the default of an unset field of this type; the shown methods
		/// only ever set Ja or Nee.
		/// </summary>
		public enum JaNeeQuatano
		{
			Quatano = 0,
			Ja = 1,
			Nee = 2
		}

		public const string LicentieNaamCYLEBEX = "WCTREVIT";

		public const string LicentieNaamSOLRADEX = "TREVI";

		/// <summary>
		/// Sets both flags to Nee and an empty message, and returns false in every case.
		/// </summary>
		public static bool ControleerCYLEBEXVoorRevitLicentie(out JaNeeQuatano HeeftLicentie, out JaNeeQuatano LicentieBeschikbaarOpDezePC, out string Bericht)
		{
			Bericht = string.Empty;
			HeeftLicentie = JaNeeQuatano.Nee;
			LicentieBeschikbaarOpDezePC = JaNeeQuatano.Nee;
			return false;
		}

		public static bool ControleerSolradexVoorRevitLicentie(out JaNeeQuatano HeeftLicentie, out JaNeeQuatano LicentieBeschikbaarOpDezePC, out string Bericht)
		{
            Bericht = System.String.Empty;
            bool retval = true;
            //SOLRADEX
            CheckLicense licCheck = new CheckLicense(); // gebruik DorlaLor
            string result = string.Empty;
            bool isActivatedOtherCpu = false;
            // hasNetWork first holds network availability and is then reused to hold whether a
            // licence check succeeded.
            bool hasNetWork = NetworkInterface.GetIsNetworkAvailable();
            if (hasNetWork)
			{
                hasNetWork = licCheck.LicenseCheckSilent(LicentieAfhandeling.LicentieNaamSOLRADEX, out result, out isActivatedOtherCpu, true, true);
            }
            if (!hasNetWork) // niet geconnectet, probeer bestaande activatie te checken
            {
                // Runs when no network was reported or the first check failed, using the overload
                // that takes an extra leading true.
                hasNetWork = licCheck.LicenseCheckSilent(LicentieAfhandeling.LicentieNaamSOLRADEX, true, out result, out isActivatedOtherCpu, true, false);
            }
            if (hasNetWork) // Licentie succesvol gechecked
            {
                HeeftLicentie = LicentieAfhandeling.JaNeeQuatano.Ja;
                LicentieBeschikbaarOpDezePC = LicentieAfhandeling.JaNeeQuatano.Ja;

                return retval;
            }
            // With no text from the check but another CPU reported, a default message is supplied
            // so Bericht is not left empty.
            if (String.IsNullOrEmpty(result))
            {
                if (isActivatedOtherCpu)
                {
                    result = "Licentie niet geactiveerd";
                }
            }
            Bericht = result;
            retval = false;
            if (isActivatedOtherCpu) // gebruikersfoutmelding, bestaande activatie op andere PC
            {
                HeeftLicentie = LicentieAfhandeling.JaNeeQuatano.Ja;
                LicentieBeschikbaarOpDezePC = LicentieAfhandeling.JaNeeQuatano.Nee;
            }
			else
			{
                // Without the other-CPU flag, the message is searched for the phrase that also
                // means licensed elsewhere; any other failure counts as no licence.
                if (!String.IsNullOrEmpty(result) && result.Contains("Licentie wordt op andere PC gebruikt"))
				{
					HeeftLicentie = LicentieAfhandeling.JaNeeQuatano.Ja;
					LicentieBeschikbaarOpDezePC = LicentieAfhandeling.JaNeeQuatano.Nee;
				}
				else
				{
					HeeftLicentie = LicentieAfhandeling.JaNeeQuatano.Nee;
					LicentieBeschikbaarOpDezePC = LicentieAfhandeling.JaNeeQuatano.Nee;
				}
            }
            return retval;
		}
	}
}
