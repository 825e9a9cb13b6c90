using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using DhDocument;

namespace DhGebouwModel
{
    /// <summary>
    /// Een klasse die in een bestand bijhoudt welke gebruikers belangstelling hebben
    /// voor een projectmagazijn. Toegang tot dat bestand wordt beschermd door
    /// een bestandslocking-mechanisme.
    /// </summary>
    [ComVisible(false)]
    public class DhProjectMagazijnBelangstellenden
    {
        /// <summary>
        /// De unieke gebruikersnaam.
        /// Combinatie van gebruikersnaam en guid.
        /// </summary>
        private string mGebruikersNaam;

        /// <summary>
        /// Het pad naar het directory van het magazijn.
        /// </summary>
        private string mProjectPad;

        /// <summary>
        /// Bestand voor de opslag van belangstellenden.
        /// </summary>
        private const string mAchtervoegsel = "Opslag_Belangstellende";

        /// <summary>
        /// Bestand voor het lock-mechanisme bij het opslaan van belangstellenden.
        /// </summary>
        private const string mLockAchtervoegsel = "_LOCK";

        /// <summary>
        /// Constructor DhProjectMagazijnBelangstellenden,
        /// maakt een standaard DhProjectMagazijnBelangstellenden aan.
        /// </summary>
        public DhProjectMagazijnBelangstellenden()
        {
            mProjectPad = "";
            // A new GUID is made for each object, so two objects of the same user count as
            // different participants.
            MaakGebruikersNaam();
        }

        /// <summary>
        /// Constructor DhProjectMagazijnBelangstellenden,
        /// maakt een DhProjectMagazijnBelangstellenden aan met de opgegeven parameters.
        /// </summary>
        /// <param name="_ProjectPad">Het pad van het project.</param>
        public DhProjectMagazijnBelangstellenden(string _ProjectPad)
        {
            mProjectPad = _ProjectPad;
            MaakGebruikersNaam();
        }

        /// <summary>
        /// De gebruikersnaam van de gebruiker.
        /// </summary>
        public string GebruikersNaam
        {
            get
            {
                return mGebruikersNaam;
            }
        }

        /// <summary>
        /// Functie MeldAan, meld de gebruiker aan bij het project.
        /// </summary>
        /// <returns>True als gelukt, false als niet gelukt.</returns>
        public bool MeldAan()
        {
            // A separate lock file guards the participant file, so reading and writing it happen
            // as one step.
            string lockBestand = Path.Combine(mProjectPad, mAchtervoegsel + mLockAchtervoegsel + ".txt");
            DhBestandsLock vlag = new DhBestandsLock(lockBestand, GebruikersNaam);

            // Lock het bestand
            bool geLockt = vlag.Lock();
            // Niet gelukt
            if (geLockt == false)
            {
                // When the lock cannot be taken nothing is changed and false is returned.
                return false;
            }
            try
            {
                // Lees het bestand
                List<string> belangstellenden = Lees();
                // Gebruiker blijkt al aangemeld
                if (belangstellenden.Contains(mGebruikersNaam))
                {
                }
                else
                {
                    // Voeg gegevens toe en schrijf het bestand terug
                    belangstellenden.Add(mGebruikersNaam);
                    Schrijf(belangstellenden);
                }
            }
            finally
            {
                // Unlock het bestand.
                vlag.Unlock();
            }

            return true; 
        }

        /// <summary>
        /// Functie MeldAf, meld de gebruiker af bij het project.
        /// </summary>
        public void MeldAf(DhProjectMagazijnLog Log)
        {
            string lockBestand = Path.Combine(mProjectPad, mAchtervoegsel + mLockAchtervoegsel + ".txt");
            DhBestandsLock vlag = new DhBestandsLock(lockBestand, GebruikersNaam);

            // Lock het bestand
            bool geLockt = vlag.Lock();
            // Niet gelukt
            if (geLockt == false)
            {
                // When the lock cannot be taken the user stays in the file and the log is not
                // cleaned up.
                return;
            }

            try
            {
                // Lees het bestand
                List<string> belangstellenden = Lees();
                // Verwijder gegevens en schrijf het bestand terug
                belangstellenden.Remove(mGebruikersNaam);
                Schrijf(belangstellenden);

                // Opruim van het log indien geen belangstellenden meer over
                if (belangstellenden.Count == 0)
                {
                    Log.RuimOp();
                }
            }
            finally
            {
                // Unlock het bestand.
                vlag.Unlock();
            }
        }

        /// <summary>
        /// Genereer de gebruikersnaam.
        /// </summary>
        private void MaakGebruikersNaam()
        {
            // Gebruikersnaam is Gebruikersnaam + GUID
            mGebruikersNaam = Environment.UserName + "|" + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Functie Lees, lees de belangstellenden voor het project in.
        /// </summary>
        /// <returns>De belangstellenden van het project.</returns>
        private List<string> Lees()
        {
            List<string> belangstellenden = new List<string>();

            string hulpBestand = Path.Combine(mProjectPad, mAchtervoegsel + ".txt");
            // OpenOrCreate makes an empty file on first use, so a new project gives an empty list.
            FileStream fs = new FileStream(hulpBestand, FileMode.OpenOrCreate);
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(fs);
                while (sr.EndOfStream == false)
                {
                    string regel = sr.ReadLine();
                    belangstellenden.Add(regel);
                }
            }
            finally
            {
                // Closing the reader also closes the file stream.
                if (sr != null) sr.Close();
            }

            return belangstellenden;
        }

        /// <summary>
        /// Functie Schrijf, schrijf de belangstellenden voor het project weg.
        /// </summary>
        /// <param name="Belangstellenden">De belangstellenden van het project, in schrijfvorm.</param>
        private void Schrijf(List<string> Belangstellenden)
        {
            string hulpBestand = Path.Combine(mProjectPad, mAchtervoegsel + ".txt");
            // Create truncates the file, so the whole list is written again each time.
            FileStream fs = new FileStream(hulpBestand, FileMode.Create);
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fs);
                for (int i = 0; i < Belangstellenden.Count; i++)
                {
                    sw.WriteLine(Belangstellenden[i]);
                }
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }
    }
}
