/*
 * Runs the data update. Start refuses to run twice by checking for and then holding a named mutex,
 * and asks CheckDataUpdate whether the server has newer data. It keeps asking the user to close
 * dependent applications, each of which is detected through its own named mutex. It then hands the
 * remote data versions that are not older than the local one to UpdaterForm and turns the dialog's
 * outcome into an UpdaterResultaat. CheckDataUpdate and CheckSoftwareUpdate share one -1/0/1
 * convention for error, nothing to do and newer version available.
 */
using LorsaLin;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace CYMELIA.Updater
{
    public static class Updater
    {
        /// <summary>
        /// Outcome of Start: Bezig when another updater is active, Onuitgevoerd when the check or
        /// version list fails, Onnodig when no newer data exists, Afgezien when the user cancels
        /// the close-applications prompt, Gestaakt when the update dialog is cancelled, and
        /// Geslaagd otherwise.
        /// </summary>
        public enum UpdaterResultaat
        {
            Geen,
            Geslaagd,
            Afgezien,
            Gestaakt,
            Onnodig,
            Bezig,
            Onuitgevoerd
        }

        #region Const
        /// <summary>
        /// Mutex names by which running instances of the dependent applications and of the updater
        /// itself are recognised; IsApplicationRunning only tests whether a mutex with that name
        /// already exists.
        /// </summary>
        private const string cDBBMutexName = @"Mutex_DBB";
        private const string cSOLRADEXMutexName = @"Mutex_SOLRADEX";
        private const string cAlfaMutexName = @"Mutex_Alfa";
        private const string cAcadKaalMutexName = @"Mutex_AcadKaal";
        private const string cRevitMutexName = @"Mutex_Revit";
        private const string cUpdaterMutexName = @"Mutex_Updater";
        private const string cLocalVersionFile = "Versie.dat";
        #endregion
        public static UpdaterResultaat Start()
        {
            //controle dat updater niet al draait
            if (IsApplicationRunning(cUpdaterMutexName))
            {
                return UpdaterResultaat.Bezig;
            }
            //Plaats Mutex zodat Updater niet dubbel net opgestart kan worden
            using (Mutex lMutex = new Mutex(false, cUpdaterMutexName))
            {
                // The mutex is created without ownership; its existence under this name alone
                // makes a second Start return Bezig, and leaving the using block disposes it
                // again.
                try
                {
                    int lResultaatDataCheck = CheckDataUpdate();
                    if (lResultaatDataCheck == -1)
                    {
                        return UpdaterResultaat.Onuitgevoerd;
                    }
                    if (lResultaatDataCheck == 0)
                    {
                        return UpdaterResultaat.Onnodig;
                    }
                    if (lResultaatDataCheck == 1)
                    {
                        List<string> lActiveApps;
                        // Loops until no dependent application is running; each pass rebuilds the
                        // list and offers Retry, while Cancel ends the update with Afgezien.
                        while (IsAnyDependentApplicationRunning(out lActiveApps))
                        {
                            string lMededeling = "De data-update kan niet beginnen voordat de volgende   "
                                + Environment.NewLine + "afhankelijke applicaties gesloten zijn:   " + Environment.NewLine
                                + Environment.NewLine;
                            foreach (string App in lActiveApps)
                            {
                                lMededeling += "•   " + App + Environment.NewLine;
                            }
                            if (MessageBox.Show(lMededeling, "SellaVel Bibliotheek Data-Update", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            {
                                return UpdaterResultaat.Afgezien;
                            }
                        }
                        Version lLocalVersie = BepaalLocalDataversie();
                        List<Version> lVersies = UpdateServer.BepaalRemoteAlleDataversies();
                        if (lVersies == null)
                        {
                            return UpdaterResultaat.Onuitgevoerd;
                        }
                        // Only strictly older versions are removed, so the local version stays in
                        // the list; e.g. with local 2.1, the list 2.0, 2.1, 2.2 becomes 2.1, 2.2.
                        lVersies.RemoveAll(Versie => Versie < lLocalVersie);

                        using (UpdaterForm frmUpdater = new UpdaterForm(lVersies))
                        {
                            frmUpdater.ShowDialog();
                            // An error reported by the form takes precedence over its
                            // DialogResult.
                            if (frmUpdater.UpdateError != null)
                            {
                                throw new UpdaterException("De data-update is afgebroken.", frmUpdater.UpdateError);
                            }
                            if (frmUpdater.DialogResult == DialogResult.Cancel)
                            {
                                return UpdaterResultaat.Gestaakt;
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // Every exception is wrapped here, including the UpdaterException thrown for a
                    // form error, which then becomes the inner exception.
                    throw new UpdaterException("De data-update is niet geslaagd.", e);
                }
            }
            return UpdaterResultaat.Geslaagd;
        }

        private static bool IsApplicationRunning(string ApplicationMutexName)
        {
            try
            {
                bool lOwnership;
                using (Mutex lMutex = new Mutex(false, ApplicationMutexName, out lOwnership))
                {
                    // lOwnership receives the createdNew flag: false means a mutex of this name
                    // already exists, so the application counts as running.
                    return !lOwnership;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("De aanwezigheid van de applicatie kon niet getest worden." + Environment.NewLine + "Het programma wordt afgesloten." + Environment.NewLine + "Neem contact op met support.",
                "Opstartfout", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The process ends here after the message; the return after it only satisfies the
                // method's bool result.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                return true;
            }
        }

        private static bool IsAnyDependentApplicationRunning(out List<string> ActiveApps)
        {
            ActiveApps = new System.Collections.Generic.List<string>();
            if (IsApplicationRunning(cDBBMutexName))
            {
                ActiveApps.Add("SellaVel Bibliotheek");
            }
            if (IsApplicationRunning(cSOLRADEXMutexName))
            {
                ActiveApps.Add("ADOMI/OBLERO-SOLRADEX");
            }
            if (IsApplicationRunning(cAlfaMutexName))
            {
                ActiveApps.Add("AutoCAD met Alfa");
            }
            if (IsApplicationRunning(cAcadKaalMutexName))
            {
                ActiveApps.Add("AutoCAD");
            }
            if (IsApplicationRunning(cRevitMutexName))
            {
                ActiveApps.Add("Revit");
            }
            return ActiveApps.Count > 0;
        }

        private static Version BepaalLocalDataversie()
        {
            string lDummy;
            return DataExtractor.GeefDataVersie(out lDummy);
        }

        /// <summary>
        /// Returns -1 when the server query fails or reports an error, when the local version is
        /// unknown, or when anything throws. Returns 1 when the server version is higher. Returns 0
        /// when the versions are equal, when the server answers "X" (case and surrounding spaces
        /// ignored), and when the server version is lower, which falls through to the final return.
        /// </summary>
        public static int CheckDataUpdate()
        {
            string lFoutmelding;
            Version lServerVersie;
            try
            {
                lServerVersie = UpdateServer.BepaalRemoteLaatsteDataversie(out lFoutmelding);
                if (lServerVersie == null)
                {
                    if ((lFoutmelding != null) && (lFoutmelding.ToUpper().Trim() == "X"))
                    {
                        return 0;//OK - leeg 'X' terug = OK, systeem in onderhoud
                    }
                    return -1;
                }
                Version LocalVersie = BepaalLocalDataversie();
                if (LocalVersie == null)
                {
                    return -1;
                }
                if (lServerVersie > LocalVersie)
                {
                    return 1;
                }
                if (lServerVersie == LocalVersie)
                {
                    return 0;
                }
            }
            catch
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Same -1/0/1 result as CheckDataUpdate, but compared against the running application's
        /// ProductVersion; a ProductVersion that Version cannot parse throws and yields -1.
        /// </summary>
        public static int CheckSoftwareUpdate(bool webPlaatser=false)
        {
            string lFoutmelding;
            Version lServerVersie;
            try
            {
                lServerVersie = UpdateServer.BepaalRemoteLaatsteSoftwareversie(out lFoutmelding,webPlaatser);
                if (lServerVersie == null)
                {
                    if ((lFoutmelding != null) && (lFoutmelding.ToUpper().Trim() == "X"))
                    {
                        return 0;//OK - leeg 'X' terug = OK, systeem in onderhoud
                    }
                    return -1;
                }
                Version LocalVersie = new Version(Application.ProductVersion);
                if (LocalVersie == null)
                {
                    return -1;
                }
                if (lServerVersie > LocalVersie)
                {
                    return 1;
                }
                if (lServerVersie == LocalVersie)
                {
                    return 0;
                }
            }
            catch
            {
                return -1;
            }
            return 0;
        }
        #region Publieke methoden

        /// <summary>
        /// Expects at least twelve digits laid out as year (4), then month, day, hour and minute (2
        /// each); seconds are set to zero. Shorter input makes Substring throw, and out-of-range
        /// parts make the DateTime constructor throw.
        /// </summary>
        internal static DateTime StringNaarDateTime(string s)
        {
            int lJaar = Convert.ToInt32(s.Substring(0, 4));
            int lMaand = Convert.ToInt32(s.Substring(4, 2));
            int lDag = Convert.ToInt32(s.Substring(6, 2));
            int lUur = Convert.ToInt32(s.Substring(8, 2));
            int lMin = Convert.ToInt32(s.Substring(10, 2));

            DateTime lTijd = new DateTime(lJaar, lMaand, lDag, lUur, lMin, 0);
            return lTijd;
        }


        #endregion
    }

    /// <summary>
    /// Exception type Start raises for a failed or aborted data update; its three constructors pass
    /// their arguments straight to DhException.
    /// </summary>
    class UpdaterException : DhException
    {
        public UpdaterException()
            : base()
        {

        }
        public UpdaterException(string Mededeling)
            : base(Mededeling)
        {

        }
        public UpdaterException(string Mededeling, Exception InnerException)
            : base(Mededeling, InnerException)
        {

        }
    }
}
