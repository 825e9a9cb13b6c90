/*
 * Runs a chain of data updates on a background worker and shows their progress in this dialog. The
 * caller passes a list of versions whose first entry is the current one. OnShown wraps the list in
 * a WerkerData and starts the worker. DoWork takes each pair of neighbouring versions, first
 * downloading that update's files and then installing them. Every text and progress change goes
 * through setters that hand the call to the UI thread. When the worker ends, the completion
 * handler sets DialogResult and UpdateError, waits two seconds and closes the form, so the caller
 * reads both after the dialog returns.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System.Threading;


namespace CYMELIA.Updater
{
    internal partial class UpdaterForm : Form
    {
        #region Private declaraties

        /// <summary>
        /// Has the same signature as SetProgress, so that method can call itself again on the UI
        /// thread through Invoke.
        /// </summary>
        private delegate void SetProgressDelegate(int PrimaireVoortgang, int SecundaireVoortgang);
        /// <summary>
        /// Shared by SetActieText and SetStatusText when either one has to re-run itself on the UI
        /// thread.
        /// </summary>
        private delegate void SetTextDelegate(String Tekst);

        /// <summary>
        /// Matches the designer's caption. SetProgress puts a percentage in front of the title, and
        /// the completion handler puts this plain text back.
        /// </summary>
        private const String cTitel = " SellaVel Bibliotheek Data-Update";

        /// <summary>
        /// For each version, this file holds the name of the warehouse delta file. UpdateDownloaden
        /// downloads and reads it, and UpdateInstalleren reads it again and then deletes it.
        /// </summary>
        private const String cBinFileNaamBestandsnaam = "BinFileNaam.txt";
        /// <summary>
        /// Each line of this file names one storage file for the version. It is read again and
        /// deleted during installation.
        /// </summary>
        private const String cStorageFileLijstBestandsnaam = "StorageFileLijst.txt";
        /// <summary>
        /// Fetched only at the end of a successful install, after every storage file has been
        /// changed.
        /// </summary>
        private const String cDataVersieInfoBestandsnaam = "versie.dat";
        /// <summary>
        /// A storage file's name is its data kind plus this suffix. For example, "abc.merge.st"
        /// becomes data kind "abc", and the file it acts on is "abc.st".
        /// </summary>
        private const String cStorageFileExt = ".st";
        /// <summary>
        /// The suffixes below each select one install phase. UpdateInstalleren runs the phases in
        /// the order merge, replace, add, remove, extract.
        /// </summary>
        private const String cAddStorageFileExt = ".add.st";
        private const String cReplaceStorageFileExt = ".replace.st";
        private const String cRemoveStorageFileExt = ".remove.st";
        private const String cExtractStorageFileExt = ".extract.st";
        private const String cMergeStorageFileExt = ".merge.st";
        
        // Deze kan leeg zijn.
        private List<Version> mHuidigeEnNieuwereVersies = new List<Version>();
        
        // Bevat null tot de werker is voltooid.
        private Exception mUpdateError = null;

        #endregion

        #region Publieke eigenschappen

        /// <summary>
        /// Stays null unless the worker failed. In that case it holds the UpdaterException from
        /// DoWork, which the completion handler stores here.
        /// </summary>
        public Exception UpdateError
        {
            get { return this.mUpdateError; }
        }

        #endregion

        #region Eigen implementatie van standaard eigenschappen
        // Deze override ontdoet de form van de sluitknop.
        protected override CreateParams CreateParams
        {
            // The base class style is kept, and 0x200 (the Win32 CS_NOCLOSE style) is OR-ed into
            // it.
            get
            {
                CreateParams lResult = base.CreateParams;
                lResult.ClassStyle = lResult.ClassStyle | 0x200;
                return lResult;
            }
        }

        #endregion

        #region Constructor

        // Constructor.
        public UpdaterForm(List<Version> HuidigeEnNieuwereVersies)
        {
            // Only null is rejected. An empty or one-item list is accepted, and the update loop in
            // DoWork then runs zero times.
            if (HuidigeEnNieuwereVersies == null)
            {
                throw new UpdaterException("Geen lijst met versies aangeleverd.");
            }

            // Kept only until OnShown hands the list to WerkerData and clears this field.
            this.mHuidigeEnNieuwereVersies = HuidigeEnNieuwereVersies;

            // Must run before the title is set, because it writes its own caption into Text.
            InitializeComponent();

            this.Text = cTitel;
        }

        #endregion

        #region Private methodes

        // Voer de updates uit.
        private void bgwWerker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the WerkerData that OnShown passes to RunWorkerAsync. Any other type
            // gives null here, which then fails inside the try and is reported as an update error.
            WerkerData lWerkData = e.Argument as WerkerData;
            
            try
            {
                // Both bars and both labels are reset through the marshalled setters, since this
                // code runs on the worker thread.
                this.SetProgress(0, 0);
                this.SetActieText("Bezig met updaten");
                this.SetStatusText("Starten...");
                
                // Index 0 is the current version, so the number of updates is one less than the
                // count. For example, [1.0, 1.1, 1.2] gives two updates.
                Int32 lAantalUpdates = (lWerkData.HuidigeEnNieuwereVersies.Count - 1);
                // Ten is the number of VolgendeTaak calls one update makes: three in
                // UpdateDownloaden and seven in UpdateInstalleren.
                Int32 lMaxAantalStappen  = 10;

                lWerkData.InitVoortgang(lAantalUpdates * lMaxAantalStappen);

                // Opened once for the whole run. The finally block closes it whether the run
                // succeeds, is cancelled or throws.
                DhDbData.DhDbDataManager.ApplicatieInit(DhDbData.DhDbDataManager.DhDbApplicatieType.DataUpdateApplicatie);
                
                // Starting at 1 pairs each version with the one before it, so updates are applied
                // strictly in list order and each one starts from the result of the previous one.
                for(Int32 lVersieIndex = 1; lVersieIndex < lWerkData.HuidigeEnNieuwereVersies.Count; lVersieIndex++)
                {
                    String lActieTekst = "Bezig met updaten";
                    // The counter text appears only when there is more than one update, e.g.
                    // "Bezig met updaten: update 2 van 3".
                    if(lAantalUpdates > 1)
                    {
                        lActieTekst = String.Format("{0}: update {1} van {2}", lActieTekst, lVersieIndex.ToString(), lAantalUpdates.ToString());
                    }
                    this.SetActieText(lActieTekst);
                    LogUpdateVoortgang("BELNELOR_DATA_UPDATE_BGWORK1", lActieTekst);

                    Boolean lUpdateGedownload = false;
                    try
                    {
                        // The previous version is the "from" version and this entry is the "to"
                        // version of this step.
                        lUpdateGedownload = UpdateDownloaden(lWerkData.HuidigeEnNieuwereVersies[lVersieIndex - 1], lWerkData.HuidigeEnNieuwereVersies[lVersieIndex], lWerkData);
                    }
                    catch(Exception dle)
                    {
                        // The message carries the update number and the cause. The outer catch
                        // wraps it again, so the final error text nests both messages.
                        String lFoutTekst = String.Format("Downloaden van update {0} van {1} is niet geslaagd: [{2}]", lVersieIndex.ToString(), lAantalUpdates.ToString(), dle.Message);
                        LogUpdateVoortgang("BELNELOR_DATA_UPDATE_BGWORK2", lFoutTekst);
                        throw new UpdaterException(lFoutTekst, dle);
                    }

                    // UpdateDownloaden returns false only when free disk space is too small.
                    // Setting Cancel makes the completion handler take the cancelled branch.
                    if (lUpdateGedownload == false)
                    {
                        // Later updates build on this version, so the run stops here.
                        e.Cancel = true;
                        break;
                    }
                    
                    try
                    {
                        if(lUpdateGedownload == true)
                        {
                            // Runs only after this version's files are fully downloaded, since
                            // installing reads the list files the download left behind.
                            UpdateInstalleren(lWerkData.HuidigeEnNieuwereVersies[lVersieIndex - 1], lWerkData.HuidigeEnNieuwereVersies[lVersieIndex], lWerkData);
                        }
                    }
                    catch(Exception u)
                    {
                        // Installation failures get the same nested wrapping as download failures,
                        // with their own log tag.
                        String lFoutTekst = String.Format("Installeren van update {0} van {1} is niet geslaagd: [{2}]", lVersieIndex.ToString(), lAantalUpdates.ToString(), u.Message);
                        LogUpdateVoortgang("BELNELOR_DATA_UPDATE_BGWORK3", lFoutTekst);
                        throw new UpdaterException(lFoutTekst, u);
                    }
                }
                
                // Geef werkdata terug.
                e.Result = lWerkData;
            }
            catch (Exception e2)
            {
                // Every failure, including the wrapped ones above, leaves DoWork as an
                // UpdaterException. BackgroundWorker catches it and passes it as e.Error to the
                // completion handler.
                throw new UpdaterException(String.Format("Updating is niet geslaagd: [{0}]", e2.Message), e2);
            }
            finally
            {
                // Runs on success, on cancel and on failure, so ApplicatieInit and ApplicatieClose
                // always come in pairs.
                DhDbData.DhDbDataManager.ApplicatieClose();
            }
        }

        /// <summary>
        /// Error is checked before Cancelled, so a thrown failure always ends as Abort even if
        /// Cancel had been set.
        /// </summary>
        private void bgwWerker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // This is the exception that UpdateError hands to the caller.
                this.mUpdateError = e.Error;
                this.DialogResult = DialogResult.Abort;
                this.SetActieText("Het updaten is afgebroken");
                this.SetStatusText("Er is een fout opgetreden bij het updaten");
            }
            else if (e.Cancelled == true)
            {
                // The action label keeps its last text. Only the status line shows the
                // cancellation.
                this.DialogResult = DialogResult.Cancel;
                this.SetStatusText("Geannuleerd");
            }
            else
            {
                // Only a run with no error and no cancel reports OK.
                this.DialogResult = DialogResult.OK;
                this.SetActieText("Het updaten is voltooid");
                this.SetStatusText("Gereed");
            }

            // Forceer invalidate.
            this.Text = cTitel;
            // Forces a repaint of the final texts now. Without it, the Sleep below would block the
            // UI thread before they are drawn.
            this.Update();
            // Blocks the UI thread for two seconds so the user can read the end state before the
            // form closes.
            Thread.Sleep(2000);
            
            this.Close();
        }

        // Overschrijf de onshown methode.
        protected override void OnShown(EventArgs e)
        {
            // Geef de base forward.
            base.OnShown(e);

            // Bepaal de mappen voor de werkdata.
            String lDataMap = LorsaLin.DhConfiguratie.GeefDataPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis);
            // The warehouse folder is the "Magazijn" subfolder of the models path, while the
            // storage files go to the data path.
            String lMagazijnMap = System.IO.Path.Combine(LorsaLin.DhConfiguratie.GeefModellenPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis), "Magazijn");

            // Werkerdata.
            WerkerData lWerkData = new WerkerData(this.mHuidigeEnNieuwereVersies, lDataMap, lMagazijnMap);
            // After this point the version list can be reached only through WerkerData. Starting
            // in OnShown means the form's handle exists before the worker's Invoke calls reach it.
            this.mHuidigeEnNieuwereVersies = null;
                        
            // Start de werker.
            this.bgwWerker.RunWorkerAsync(lWerkData);
        }

        /// <summary>
        /// Divides by 1024 while the value is at least 1024, keeping the last quotient as a double.
        /// For example, 1,572,864 gives 1536.0 and then 1.5, which prints as "1.5 MB". Earlier
        /// divisions are integer, so only the last step keeps its fraction.
        /// </summary>
        private static String FormatBytes(Int64 bytes)
        {
            String[] Suffix = { "B", "KB", "MB", "GB", "TB" };
            int i;
            double dblSByte = bytes;
            for (i = 0; i < Suffix.Length && bytes >= 1024; i++, bytes /= 1024)
            {
                dblSByte = bytes / 1024.0;
            }
            return String.Format("{0:0.##} {1}", dblSByte, Suffix[i]);
        }

        /// <summary>
        /// Returns true once every file for VersieNaar is on disk, and false only when the
        /// disk-space check fails. Any download or path error is thrown. The version is sent to the
        /// server as major.minor text.
        /// </summary>
        private Boolean UpdateDownloaden(Version VersieVan, Version VersieNaar, WerkerData WerkData)
        {
            String lVersieVanTekst = VersieVan.ToString(2);
            String lVersieNaarTekst = VersieNaar.ToString(2);
            String lBasisStatusTekst = "Downloaden van database update (versie " + lVersieNaarTekst + ")... ";
            
            // Update status.
            this.SetStatusText(lBasisStatusTekst);
            LogUpdateVoortgang("BELNELOR_DATA_UPDATEDOWNLOADEN1", lBasisStatusTekst);

            // The name file stays in the warehouse folder so that UpdateInstalleren can read it
            // again.
            UpdateServer.DownloadFile(lVersieNaarTekst, cBinFileNaamBestandsnaam, WerkData.Magazijnmap, null);
            String lDeltaMagazijnBestandsnaam = File.ReadAllText(Path.Combine(WerkData.Magazijnmap, cBinFileNaamBestandsnaam));

            UpdateServer.DownloadFile(lVersieNaarTekst, cStorageFileLijstBestandsnaam, WerkData.Datamap, null);
            // Each line is one storage file name. The list file stays in the data folder for the
            // install step.
            String[] lStorageBestandsNamen = File.ReadAllLines(Path.Combine(WerkData.Datamap, cStorageFileLijstBestandsnaam));

            // De bestandsnamen moeten binnen de eigen map blijven.
            PadBinnenMap(WerkData.Magazijnmap, lDeltaMagazijnBestandsnaam);
            // Every name from the server is checked before any download, so a name that resolves
            // outside its folder stops the update early.
            foreach (String bestandNaam in lStorageBestandsNamen)
            {
                PadBinnenMap(WerkData.Datamap, bestandNaam);
            }

            // A failure while sizing the download is only logged, and the update continues without
            // the space check.
            try
            {
                // The total covers the delta warehouse file and every listed storage name.
                Int64 downloadFileSize = UpdateServer.BepaaldDownloadFileAfmeting(lVersieNaarTekst, lDeltaMagazijnBestandsnaam);
                foreach (String bestandNaam in lStorageBestandsNamen)
                {
                    downloadFileSize += UpdateServer.BepaaldDownloadFileAfmeting(lVersieNaarTekst, bestandNaam);
                }

                // Free space is measured on the root of the warehouse folder's drive.
                String pathToFree = System.IO.Path.GetPathRoot(WerkData.Magazijnmap);
                System.IO.DriveInfo di = new System.IO.DriveInfo(pathToFree);
                // IsReady is checked first because reading AvailableFreeSpace on a drive that is
                // not ready throws. In that case the check is skipped.
                if (di != null && di.IsReady && di.AvailableFreeSpace < downloadFileSize)
                {
                    // The dialog is modal, so the worker waits here until the user dismisses it.
                    using (OnvoldoendeSchijfRuimteVoorUpdate OnvoldoendeSchijfRuimteDialog = new OnvoldoendeSchijfRuimteVoorUpdate())
                    {
                        string infoMessage = String.Format("De data update kan niet worden uitgevoerd, omdat u onvoldoende vrije schijfruimte heeft op {0}\nVoor de download van de update is {1} nodig.", pathToFree, FormatBytes(downloadFileSize));
                        OnvoldoendeSchijfRuimteDialog.lStatus.Text = infoMessage;
                        OnvoldoendeSchijfRuimteDialog.ShowDialog();
                    }
                    // Leads DoWork to set Cancel and stop the remaining updates.
                    return false;
                }
            }
            catch(Exception lDownloadException)
            {
                // Uses the same log tag as the opening status message.
                LogUpdateVoortgang("BELNELOR_DATA_UPDATEDOWNLOADEN1", String.Format("Exceptie bij bepalen afmetingen download '{0}'...", lDownloadException.ToString()));
            }

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            // The primary bar moves one step and the secondary bar goes back to zero before the
            // large download.
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);

            LogUpdateVoortgang("BELNELOR_DATA_UPDATEDOWNLOADEN2", String.Format("UpdateDownloaden, 1: Downloaden verschilmagazijn '{0}'...", lDeltaMagazijnBestandsnaam));

            // Downloaden magazijn.
            UpdateServer.DownloadFile(lVersieNaarTekst, lDeltaMagazijnBestandsnaam, WerkData.Magazijnmap,
                delegate(Int64 AantalBytesBinnen, Int64 AantalBytesTotaal)
                {
                    // BerekenPercentage throws when the total is zero or less or when the received
                    // count is above it, so the callback needs consistent byte counts.
                    Int32 lVoortgang = this.BerekenPercentage(AantalBytesBinnen, AantalBytesTotaal);
                    this.SetProgress(WerkData.AlgeheleVoortgang, lVoortgang);
                    // The status line shows the version text plus the bytes received so far, for
                    // example "0.50 van 3.00 MB".
                    this.SetStatusText(lBasisStatusTekst + this.MaakDownloadTekst(AantalBytesBinnen, AantalBytesTotaal));
                });
            
            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);
            LogUpdateVoortgang("BELNELOR_DATA_UPDATEDOWNLOADEN3", "UpdateDownloaden, 2: Downloading storage files (*.*.st)...");

            // Downloaden storage files.
            foreach (String bestandNaam in lStorageBestandsNamen)
            {
                // Remove bestanden worden niet gedownload.
                if (bestandNaam.EndsWith(cRemoveStorageFileExt) == false)
                {
                    // Voor het tonen van de statustekst bepalen we hier nog even de data-soort.
                    String dataSoort = bestandNaam.Substring(0, bestandNaam.IndexOf("."));
                    // The data kind is the text before the first dot. A name with no dot makes
                    // IndexOf return -1, and Substring then throws. The callback below reads
                    // lBasisStatusTekst when it runs, so it shows the current file's text.
                    lBasisStatusTekst = "Downloaden van update voor '" + dataSoort + "' (versie " + lVersieNaarTekst + ")... ";
                    this.SetStatusText(lBasisStatusTekst);
                    this.SetProgress(WerkData.AlgeheleVoortgang, 0);

                    LogUpdateVoortgang("BELNELOR_DATA_UPDATEDOWNLOADEN4", String.Format("UpdateDownloaden, 2: Downloading storage file '{0}'...", bestandNaam));

                    // Storage files go to the data folder. Entries ending in .remove.st were
                    // skipped above and never downloaded.
                    UpdateServer.DownloadFile(lVersieNaarTekst, bestandNaam, WerkData.Datamap,
                        delegate(Int64 AantalBytesBinnen, Int64 AantalBytesTotaal)
                        {
                            Int32 lVoortgang = this.BerekenPercentage(AantalBytesBinnen, AantalBytesTotaal);
                            this.SetProgress(WerkData.AlgeheleVoortgang, lVoortgang);
                            this.SetStatusText(lBasisStatusTekst + this.MaakDownloadTekst(AantalBytesBinnen, AantalBytesTotaal));
                        });
                }
            }

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();            
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);
            LogUpdateVoortgang("BELNELOR_DATA_UPDATEDOWNLOADEN5", "UpdateDownloaden, succesvol verlopen");
            // Three VolgendeTaak steps have now been taken for this update.
            return true;
        }

        /// <summary>
        /// Every progress and failure message is traced at severity "hoog" under the given tag.
        /// </summary>
        private static void LogUpdateVoortgang (string tag, string tekst)
        {
            DorviNo.DhDbLog.LogTrace(tag, DorviNo.DhDbLogSeverity.hoog, tekst);
        }

        /// <summary>
        /// Turns the folder into a full path with exactly one trailing separator, so that "C:\d2\x"
        /// does not count as inside "C:\d". For example, "..\e\f.st" under "C:\d" resolves to
        /// "C:\e\f.st" and throws. A rooted name is checked the same way. The comparison ignores
        /// case. The return value is the plain combination, not the normalized path.
        /// </summary>
        private static String PadBinnenMap(String Map, String Bestandsnaam)
        {
            String lMap = Path.GetFullPath(String.IsNullOrEmpty(Map) ? "." : Map).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            String lVolledigPad = Path.GetFullPath(Path.Combine(lMap, Bestandsnaam));
            if (lVolledigPad.StartsWith(lMap, StringComparison.OrdinalIgnoreCase) == false)
            {
                throw new UpdaterException(String.Format("Ongeldige bestandsnaam '{0}'.", Bestandsnaam));
            }
            return Path.Combine(Map, Bestandsnaam);
        }

        /// <summary>
        /// Applies the files that UpdateDownloaden left behind, in a fixed order: warehouse delta,
        /// merge, replace, add, remove, extract, then the version file. Each phase ends with one
        /// VolgendeTaak, seven in all. Both list files are deleted here, so installing the same
        /// version again needs a fresh download.
        /// </summary>
        private void UpdateInstalleren(Version VersieVan, Version VersieNaar, WerkerData WerkData)
        {
            String lVersieVanTekst = VersieVan.ToString(2);
            String lVersieNaarTekst = VersieNaar.ToString(2);
            String lBasisStatusTekst = "Magazijn bijwerken (versie " + lVersieNaarTekst + ")... ";

            // Update status.
            this.SetStatusText(lBasisStatusTekst);
            LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN1", lBasisStatusTekst);

            // Passing -1 switches the secondary bar to marquee, since the warehouse update reports
            // no progress.
            this.SetProgress(WerkData.AlgeheleVoortgang, -1);

            // Installeren deltabibliotheek.
            String lDeltaMagazijnBestandsnaam = Path.Combine(WerkData.Magazijnmap, cBinFileNaamBestandsnaam);
            String lDeltaDatabase = File.ReadAllText(lDeltaMagazijnBestandsnaam);
            // The name is checked again because the file was read back from disk.
            PadBinnenMap(WerkData.Magazijnmap, lDeltaDatabase);

            // Verwijder het bestand met de magazijnnaam
            File.Delete(lDeltaMagazijnBestandsnaam);

            // Update de (aan te koppelen) transactiemagazijnen op basis van de eerder gedownloadde deltafiles. 
            this.UpdateMagazijn(lDeltaDatabase, WerkData);

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);
            
            // Pak de lijst met storage files weer uit.
            String lStorageLijstBestandsnaam = Path.Combine(WerkData.Datamap, cStorageFileLijstBestandsnaam);
            // Read before the delete below. Every phase filters this one array.
            String[] lStorageBestandsNamen = File.ReadAllLines(lStorageLijstBestandsnaam);

            // Verwijder het bestand met de storagebestandsnamen.
            File.Delete(lStorageLijstBestandsnaam);

            // *.merge.st bestanden samenvoegen met het storagebestand.
            foreach (String bestandNaam in Array.FindAll(lStorageBestandsNamen, delegate(String Bestand) { return (Bestand.EndsWith(cMergeStorageFileExt)); }))
            {
                // Here the data kind is the name minus the whole suffix, not the text before the
                // first dot. For example, "abc.merge.st" gives "abc", and the target is "abc.st".
                String lDataSoort = bestandNaam.Substring(0, bestandNaam.Length - cMergeStorageFileExt.Length);
                lBasisStatusTekst = "Data '" + lDataSoort + "' bijwerken (versie " + lVersieNaarTekst + ")... ";

                // Update status.
                this.SetStatusText(lBasisStatusTekst);
                LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN2", lBasisStatusTekst);

                this.SetProgress(WerkData.AlgeheleVoortgang, 0);

                // Storage bestand naam.
                String lStorageBestandNaam = PadBinnenMap(WerkData.Datamap, bestandNaam);

                // Voeg het te mergen storagebestand samen.
                StorageBeheer.Samenvoegen(PadBinnenMap(WerkData.Datamap, lDataSoort + cStorageFileExt),
                                          lStorageBestandNaam,
                                          delegate(Int32 Gedaan, Int32 Totaal)
                                          {
                                              // Samenvoegen reports Int32 counts, so this calls
                                              // the Int32 overload of BerekenPercentage, which
                                              // widens them.
                                              Int32 lVoortgang = this.BerekenPercentage(Gedaan, Totaal);
                                              this.SetProgress(WerkData.AlgeheleVoortgang, lVoortgang);
                                          });

                // Geef de user weer inzicht in de statustekst...
                lBasisStatusTekst = "Update voor '" + lDataSoort + "' verwijderen (versie " + lVersieNaarTekst + ")... ";

                // Update status.
                this.SetStatusText(lBasisStatusTekst);
                LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN3", lBasisStatusTekst);

                // Verwijder het merge bestand.
                File.Delete(lStorageBestandNaam);
            }

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);

            // *.replace.st bestanden vervangen het bestaande bestand.
            foreach (String bestandNaam in Array.FindAll(lStorageBestandsNamen, delegate(String Bestand) { return (Bestand.EndsWith(cReplaceStorageFileExt)); }))
            {
                String lDataSoort = bestandNaam.Substring(0, bestandNaam.Length - cReplaceStorageFileExt.Length);
                lBasisStatusTekst = "Data '" + lDataSoort + "' bijwerken (versie " + lVersieNaarTekst + ")... ";

                // Update status.
                this.SetStatusText(lBasisStatusTekst);
                LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN4", lBasisStatusTekst);

                this.SetProgress(WerkData.AlgeheleVoortgang, 0);

                // The original is deleted first because the two-argument File.Move throws when the
                // target already exists. File.Delete does not throw for a missing file.
                String lTempBestandNaam = PadBinnenMap(WerkData.Datamap, bestandNaam);
                String lStorageBestandNaam = PadBinnenMap(WerkData.Datamap, lDataSoort + cStorageFileExt);

                // Verwijder het originele bestand.
                File.Delete(lStorageBestandNaam);

                // Hernoem het replace bestand zodat het het originele bestand wordt.
                File.Move(lTempBestandNaam, lStorageBestandNaam);
            }

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);

            // *.add.st bestanden worden omgedoopt tot nieuw storagebestand.
            foreach (String bestandNaam in Array.FindAll(lStorageBestandsNamen, delegate(String Bestand) { return (Bestand.EndsWith(cAddStorageFileExt)); }))
            {
                // Unlike the replace phase, nothing is deleted first, so File.Move throws if
                // "abc.st" already exists.
                String lDataSoort = bestandNaam.Substring(0, bestandNaam.Length - cAddStorageFileExt.Length);
                lBasisStatusTekst = "Data '" + lDataSoort + "' bijwerken (versie " + lVersieNaarTekst + ")... ";

                // Update status.
                this.SetStatusText(lBasisStatusTekst);
                LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN5", lBasisStatusTekst);

                this.SetProgress(WerkData.AlgeheleVoortgang, 0);

                String lTempBestandNaam = PadBinnenMap(WerkData.Datamap, bestandNaam);
                String lStorageBestandNaam = PadBinnenMap(WerkData.Datamap, lDataSoort + cStorageFileExt);

                // Hernoem het add bestand zodat het nieuwe bestand wordt.
                File.Move(lTempBestandNaam, lStorageBestandNaam);
            }

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);
            
            // *.remove.st bestanden worden verwijderd.
            foreach (String bestandNaam in Array.FindAll(lStorageBestandsNamen, delegate(String Bestand) { return (Bestand.EndsWith(cRemoveStorageFileExt)); }))
            {
                // Only the existing storage file is removed. The .remove.st entry itself never
                // exists locally.
                String lDataSoort = bestandNaam.Substring(0, bestandNaam.Length - cRemoveStorageFileExt.Length);
                lBasisStatusTekst = "Data '" + lDataSoort + "' bijwerken (versie " + lVersieNaarTekst + ")... ";

                // Update status.
                this.SetStatusText(lBasisStatusTekst);
                LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN6", lBasisStatusTekst);
                
                this.SetProgress(WerkData.AlgeheleVoortgang, 0);

                // Verwijder het storagebestand.
                File.Delete(PadBinnenMap(WerkData.Datamap, lDataSoort + cStorageFileExt));
            }

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);

            // *.extract.st bestanden worden uitgepakt en het storagebestand verwijderd.
            foreach (String bestandNaam in Array.FindAll(lStorageBestandsNamen, delegate(String Bestand) { return (Bestand.EndsWith(cExtractStorageFileExt)); }))
            {
                String lDataSoort = bestandNaam.Substring(0, bestandNaam.Length - cExtractStorageFileExt.Length);
                lBasisStatusTekst = "Data '" + lDataSoort + "' bijwerken (versie " + lVersieNaarTekst + ")... ";
                
                // Update status.
                this.SetStatusText(lBasisStatusTekst);
                LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN7", lBasisStatusTekst);
                
                // Marquee, because Uitpakken reports no progress.
                this.SetProgress(WerkData.AlgeheleVoortgang, -1);
                
                String lTempBestandNaam = PadBinnenMap(WerkData.Datamap, bestandNaam);
                // The target is a subfolder of the data folder named after the data kind. It is
                // created if it does not exist.
                String lStorageDir = PadBinnenMap(WerkData.Datamap, lDataSoort);
                
                // Maak de map aan als deze nog niet bestaat.
                if (Directory.Exists(lStorageDir) == false)
                {
                    Directory.CreateDirectory(lStorageDir);
                }
                
                // Uitpakken.
                StorageBeheer.Uitpakken(lTempBestandNaam, lStorageDir);
                
                // Verwijder het bestand.
                File.Delete(lTempBestandNaam);
            }

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();            
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);

            // Downloaden versieinformatie.
            lBasisStatusTekst = "Downloaden van versieinformatie (versie " + lVersieNaarTekst + ")... ";

            // Update status.
            this.SetStatusText(lBasisStatusTekst);
            LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN8", lBasisStatusTekst);

            // Fetched after all file changes, with no progress callback.
            UpdateServer.DownloadFile(lVersieNaarTekst, cDataVersieInfoBestandsnaam, WerkData.Datamap, null);
            LogUpdateVoortgang("BELNELOR_DATA_UPDATEINSTALLEREN9", "UpdateInstalleren, succesvol verlopen");

            // Update de primaire voortgang indicator.
            WerkData.VolgendeTaak();
            this.SetProgress(WerkData.AlgeheleVoortgang, 0);
        }

        /// <summary>
        /// Logs the current Windows user in, opens the warehouse, applies the delta file, then
        /// closes the database and logs out even on failure. The close comes before the logout.
        /// </summary>
        private void UpdateMagazijn(String DeltaMagazijnBestandsnaam, WerkerData WerkData)
        {
            // De database in gebruik id, wordt door OpenBestaandeSinglePartitieDatabaseEnPartitie ingevuld. 
            Guid lDatabaseInGebruikId = Guid.Empty;
            
            // Because the id starts as Guid.Empty, a failed open skips the close in finally but
            // still logs out.
            try
            {
                // Log de user in voordat de database wordt geopend.
                DhDbData.DhDbKluis2Manager.LoginUser(System.Environment.UserName);
                                
                // Open de database en de partitie.
                Boolean lVersieVerschilInCHSettings; // Dit parameter wordt nu niet gebruikt.
                // Both out values are required by the call but are not read afterwards.
                Boolean lPartitieKanWordenGeupgrade; // Dit parameter wordt nu niet gebruikt.
                lDatabaseInGebruikId = DhDbData.DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("Updater", 
                                                                                                                 WerkData.Magazijnmap, 
                                                                                                                 true, 
                                                                                                                 true, 
                                                                                                                 true, 
                                                                                                                 false, 
                                                                                                                 DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, 
                                                                                                                 false,
                                                                                                                 DhGebouwModel.DhDbUpgradeAction.GetUpgradeStatus(
                                                                                                                     WerkData.Magazijnmap, 
                                                                                                                     DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden), 
                                                                                                                     -1, 
                                                                                                                     out lVersieVerschilInCHSettings, 
                                                                                                                     out lPartitieKanWordenGeupgrade);

                // Update het magazijn.
                DhDbData.DhDbDataManager.UpdateBinFile(DeltaMagazijnBestandsnaam, true, lDatabaseInGebruikId, (Byte)0);
            }
            catch (Exception)
            {
                // Gooi de exceptie naar boven.
                throw;
            }
            finally
            {
                // Als we een database in gebruik id ingevuld hebben gekregen, sluiten we deze.
                if (lDatabaseInGebruikId != Guid.Empty)
                {
                    // Closes only a database that was actually opened. The catch above uses
                    // "throw;", which keeps the original stack trace.
                    DhDbData.DhDbKluis2Manager.CloseDatabase(lDatabaseInGebruikId);
                }

                // Log de user weer uit.
                DhDbData.DhDbKluis2Manager.LogUitUser();
            }   
        }

        /// <summary>
        /// When called from the worker, Invoke re-runs this method on the UI thread and waits for
        /// it to finish. The worker passes -1 as the secondary value to mean marquee mode.
        /// </summary>
        private void SetProgress(Int32 PrimaireVoortgang, Int32 SecundaireVoortgang)
        {
            if (this.pbPrimVoortgang.InvokeRequired || this.pbSecVoortgang.InvokeRequired)
            {
                SetProgressDelegate lDelegate = this.SetProgress;
                this.Invoke(lDelegate, new Object[] { PrimaireVoortgang, SecundaireVoortgang });
            }
            else
            {
                // Values below Maximum are used as given, with negative values raised to 0.
                if (PrimaireVoortgang < this.pbPrimVoortgang.Maximum)
                {
                    this.pbPrimVoortgang.Value = Math.Max(0, PrimaireVoortgang);
                }
                else
                {
                    // Tis een whacky manier maar wel de enige.
                    this.pbPrimVoortgang.Maximum++;
                    // Pins the bar at full. With Maximum 100 and a request of 120, the steps are
                    // Maximum 101, Value 101, Value 100, Maximum 100, which leaves Value equal to
                    // Maximum.
                    this.pbPrimVoortgang.Value = this.pbPrimVoortgang.Maximum;
                    this.pbPrimVoortgang.Value--;
                    this.pbPrimVoortgang.Maximum--;
                }

                // -1 turns on marquee mode, using the designer's animation speed of 25. Any other
                // value returns the bar to Blocks before the value is set.
                if (SecundaireVoortgang == -1)
                {
                    if ((this.pbSecVoortgang.Style) != ProgressBarStyle.Marquee)
                    {
                        this.pbSecVoortgang.Style = ProgressBarStyle.Marquee;
                    }
                }
                else
                {
                    if ((this.pbSecVoortgang.Style) == ProgressBarStyle.Marquee)
                    {
                        this.pbSecVoortgang.Style = ProgressBarStyle.Blocks;
                    }

                    // Out-of-range values are handled the same way as on the primary bar.
                    if (SecundaireVoortgang < this.pbSecVoortgang.Maximum)
                    {
                        this.pbSecVoortgang.Value = Math.Max(0, SecundaireVoortgang);
                    }
                    else
                    {
                        // Tis een whacky manier maar wel de enige.
                        this.pbSecVoortgang.Maximum++;
                        this.pbSecVoortgang.Value = this.pbSecVoortgang.Maximum;
                        this.pbSecVoortgang.Value--;
                        this.pbSecVoortgang.Maximum--;
                    }
                }

                // Titel updaten i.v.m. taakbalk.
                this.Text = String.Format("{0}% - {1}", PrimaireVoortgang.ToString("F0"), cTitel);
            }
        }

        /// <summary>
        /// Marshals to the UI thread the same way as SetProgress. Invoke is synchronous, so the
        /// worker waits until the label has changed.
        /// </summary>
        private void SetActieText(String Actie)
        {
            if (this.lActie.InvokeRequired)
            {
                SetTextDelegate lDelegate = this.SetActieText;
                this.Invoke(lDelegate, new Object[] { Actie });
            }
            else
            {
                this.lActie.Text = Actie;
            }
        }

        /// <summary>
        /// Same pattern as SetActieText, but for the status line.
        /// </summary>
        private void SetStatusText(String Status)
        {
            if (this.lStatus.InvokeRequired)
            {
                SetTextDelegate lDelegate = this.SetStatusText;
                this.Invoke(lDelegate, new Object[] { Status });
            }
            else
            {
                this.lStatus.Text = Status;
            }
        }

        /// <summary>
        /// Widens both values to Int64 and reuses the checks of the Int64 overload.
        /// </summary>
        private Int32 BerekenPercentage(Int32 Waarde, Int32 Bereik)
        {
            return BerekenPercentage((Int64)Waarde, (Int64)Bereik);
        }

        private Int32 BerekenPercentage(Int64 Waarde, Int64 Bereik)
        {
            // Accepts 0 ≤ Waarde ≤ Bereik with Bereik above zero. Anything else throws, which
            // stops the operation that is reporting progress.
            if ((Bereik <= 0) || (Waarde < 0) || (Waarde > Bereik))
            {
                throw new UpdaterException("Ongeldige waarde of ongeldig bereik.");
            }
            // Rounds half away from zero. For example, 512 of 2048 gives 25, and 1 of 8 (12.5)
            // gives 13.
            return Convert.ToInt32(Math.Round(100.0 * Waarde / Bereik, 0, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// The unit is chosen from the total alone, and both numbers are shown in that unit with
        /// two decimals. For example, 524,288 of 3,145,728 falls in the MB range and gives "0.50
        /// van 3.00 MB", using the current culture's decimal separator.
        /// </summary>
        private String MaakDownloadTekst(Int64 AantalBytesBinnen, Int64 AantalBytesTotaal)
        {
            String lAantalBytesTotaalTekst = String.Empty;
            Int32 lEenheidsMacht = 0;

            if (AantalBytesTotaal < 1024)
            {
                lAantalBytesTotaalTekst = "bytes";
                lEenheidsMacht = 0;
            }
            else if (AantalBytesTotaal < 1048576) // Aantal binnenbytes tot 1024*1024 = 1,048,576 bytes = eenheid kiloByte.
            {
                lAantalBytesTotaalTekst = "kB";
                lEenheidsMacht = 1;
            }
            else if (AantalBytesTotaal < 1073741824) // Aantal binnenbytes tot 1024*1024*1024 = 1,073,741,824  bytes = eenheid megaByte.
            {
                lAantalBytesTotaalTekst = "MB";
                lEenheidsMacht = 2;
            }
            else
            {
                lAantalBytesTotaalTekst = "GB";
                lEenheidsMacht = 3;
            }

            return ((Double)AantalBytesBinnen / Math.Pow(1024, lEenheidsMacht)).ToString("F2") +
                   " van " +
                   ((Double)AantalBytesTotaal / Math.Pow(1024, lEenheidsMacht)).ToString("F2") +
                   " " +
                   lAantalBytesTotaalTekst;
        }
        #endregion
    }
}
