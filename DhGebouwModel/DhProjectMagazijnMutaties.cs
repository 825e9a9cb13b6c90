/*
 * Keeps a shared text log of project store changes in the project folder, and lets each log object
 * read only the lines added after its own byte offset. LeesLogPositie moves that offset to the
 * current end of the file. VoegMutatieToe appends one line, LeesMutaties parses every line after
 * the offset and then advances it, and RuimOp empties the file. Each line is one change, written
 * by ToString as a type tag, the compact Wuid text and space-separated Guids, and read back by
 * FromString, which rejects lines it cannot parse. MaakLogLock makes a separate lock file next to
 * the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using LorsaLin;
using DhDocument;

namespace DhGebouwModel
{
    #region DhProjectMagazijnLog

    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhProjectMagazijnLog
    {
        private String mProjectPad;
        /// <summary>
        /// Byte offset up to which this object has already read the log. It starts at 0, so a new
        /// object's first LeesMutaties returns every line in the file.
        /// </summary>
        private long mLaatsteLogPositie;

        // voor opslag log op File
        private const String mLogAchtervoegsel = "Opslag_Log";
        private const String mLockAchtervoegsel = "_LOCK";

        public DhProjectMagazijnLog()
        {
            mProjectPad = "";
            mLaatsteLogPositie = 0;
        }

        public DhProjectMagazijnLog(String ProjectPad)
        {
            mProjectPad = ProjectPad;
            mLaatsteLogPositie = 0;
        }


        /// <summary>
        /// The lock file is "Opslag_Log_LOCK.txt" in the project folder. When Lock() reports
        /// failure the method returns null instead of a lock, so callers must check for null.
        /// </summary>
        public DhBestandsLock MaakLogLock(String GebruikersNaam)
        {
            String LockPad = Path.Combine(mProjectPad, mLogAchtervoegsel + mLockAchtervoegsel + ".txt");
            DhBestandsLock BestandsLock = new DhBestandsLock(LockPad, GebruikersNaam);

            bool Gelukt = BestandsLock.Lock();

            if (!Gelukt)
            {
                return null;
            }

            return BestandsLock;
        }


        /// <summary>
        /// Skips all existing lines by setting the offset to the current file length without
        /// reading. OpenOrCreate creates an empty log when none exists, which gives offset 0.
        /// </summary>
        public void LeesLogPositie()
        {
            String FilePad = Path.Combine(mProjectPad, mLogAchtervoegsel + ".txt");

            // Open Lees lijn
            FileStream LeesLijn = new FileStream(FilePad, FileMode.OpenOrCreate);

            try
            {
                LeesLijn.Seek(0, SeekOrigin.End);
                mLaatsteLogPositie = LeesLijn.Position;
            }
            finally
            {
                // File afsluiten
                LeesLijn.Close();
            }

        }


        public void RuimOp()
        {
            String FilePad = Path.Combine(mProjectPad, mLogAchtervoegsel + ".txt");
            // Truncate throws when the log file does not exist; it keeps the file, empties it, and
            // resets mLaatsteLogPositie to the start.
            FileStream LeesLijn = new FileStream(FilePad, FileMode.Truncate);
            LeesLijn.Close();
            mLaatsteLogPositie = 0;
        }

        public void VoegMutatieToe(DhProjectMagazijnMutatie Mutatie)
        {
            String FilePad = Path.Combine(mProjectPad, mLogAchtervoegsel + ".txt");

            // Open schrijf lijn
            FileStream SchrijfLijn = new FileStream(FilePad, FileMode.Append);

            try
            {
                // In Append mode the stream starts at the end, so BeginPositie is the file length
                // before this write. Example: offset 120 and a 120-byte file, then a 40-byte line
                // moves the offset to 160. If others had already grown the file to 150 bytes, the
                // offset stays at 120.
                long BeginPositie = SchrijfLijn.Position;
                // The writer itself is never closed; only SchrijfLijn is closed in finally. Flush
                // is what moves the buffered text into the file before the position is taken and
                // before the stream closes.
                StreamWriter SchrijfStroom = new StreamWriter(SchrijfLijn);
                String MutatieString = Mutatie.ToString();
                SchrijfStroom.WriteLine(MutatieString);
                SchrijfStroom.Flush();
                // When nothing unread precedes our line, the read position moves past it, so
                // LeesMutaties will not return the change this user just appended; otherwise it
                // stays so lines appended by others are still read.
                if (mLaatsteLogPositie == BeginPositie)
                {
                    SchrijfLijn.Seek(0, SeekOrigin.End);
                    mLaatsteLogPositie = SchrijfLijn.Position;
                }
            }
            finally
            {
                // File afsluiten, opslaan
                SchrijfLijn.Close();
            }

        }

        public List<DhProjectMagazijnMutatie> LeesMutaties()
        {
            List<DhProjectMagazijnMutatie> Mutaties = new List<DhProjectMagazijnMutatie>();
            String FilePad = Path.Combine(mProjectPad, mLogAchtervoegsel + ".txt");

            // Open lees lijn
            FileStream LeesLijn = new FileStream(FilePad, FileMode.OpenOrCreate);

            try
            {

                // Reads only what was appended since the last read, append or LeesLogPositie;
                // after RuimOp reading starts again from the beginning.
                LeesLijn.Seek(mLaatsteLogPositie, SeekOrigin.Begin);

                StreamReader LeesStroom = new StreamReader(LeesLijn);
                // Every line is parsed on its own. Lines that FromString rejects are dropped, but
                // the offset still moves past them, so they are never read again.
                while (!LeesStroom.EndOfStream)
                {
                    String MutatieString = LeesStroom.ReadLine();

                    DhProjectMagazijnMutatie Mutatie = new DhProjectMagazijnMutatie();
                    bool Gelukt = Mutatie.FromString(MutatieString);
                    if (Gelukt)
                    {
                        Mutaties.Add(Mutatie);
                    }
                }

                // The loop runs until EndOfStream, so the stream position here is the end of the
                // file, and the next call starts after the last line read.
                mLaatsteLogPositie = LeesLijn.Position;

            }
            finally
            {
                // File afsluiten
                LeesLijn.Close();
            }

            return Mutaties;

        }

    }

    #endregion

    #region DhProjectMagazijnMutatie

    // De mutatie is wijzigen of toevoegen

    [System.Runtime.InteropServices.ComVisible(false)]
    public enum eProjectMagazijnMutatieType
    {
        /// <summary>
        /// ToString writes Toevoegen as "T:" and Wijzigen as "W:", and FromString maps those tags
        /// back. A new member needs a case in both methods, or ToString throws for it.
        /// </summary>
        Toevoegen,
        Wijzigen
    };


    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhProjectMagazijnMutatie
    {
        /// <summary>
        /// Guids of the instances the change concerns. They come after the Wuid in the text form.
        /// </summary>
        private DhBasisGuidLijst mInstantieIds;
        private byte[] mWuid;
        private eProjectMagazijnMutatieType mMutatieType;

        public DhProjectMagazijnMutatie()
        {
            mInstantieIds = new DhBasisGuidLijst();
            mWuid = new byte[0];
            mMutatieType = eProjectMagazijnMutatieType.Toevoegen;
        }

        /// <summary>
        /// Stores the caller's array and list references as they are.
        /// </summary>
        public DhProjectMagazijnMutatie(eProjectMagazijnMutatieType _Type,
                                        byte[] _Wuid,
                                        DhBasisGuidLijst _InstantieIds)
        {
            mMutatieType = _Type;
            mWuid = _Wuid;
            mInstantieIds = _InstantieIds;
        }

        public eProjectMagazijnMutatieType MutatieType
        {
            get { return mMutatieType; }
        }


        public byte[] Wuid
        {
            get { return mWuid; }
        }

        public DhBasisGuidLijst InstantieIds
        {
            get { return mInstantieIds; }
        }

        /// <summary>
        /// Example: Wijzigen with two ids gives "W: &lt;wuid&gt; &lt;guid1&gt; &lt;guid2&gt;".
        /// Values outside the two enum members reach the default case and throw.
        /// </summary>
        public override String ToString()
        {
            StringBuilder MutatieTekst = new StringBuilder();

            switch (mMutatieType)
            {
                case eProjectMagazijnMutatieType.Toevoegen:
                    MutatieTekst.Append("T: ");
                    break;
                case eProjectMagazijnMutatieType.Wijzigen:
                    MutatieTekst.Append("W: ");
                    break;
                default:
                    throw new DhException("Mutatietype vergeten bij DhProjectMagazijnMutatie.ToString()");
            }

            MutatieTekst.Append(DhWaarde.WuidCompactNaarString(mWuid));

            for (int i = 0; i < mInstantieIds.Count; i++)
            {
                MutatieTekst.Append(" ");
                MutatieTekst.Append(mInstantieIds[i].ToString());
            }

            return MutatieTekst.ToString();
        }

        #region IDhOpslag

        /// <summary>
        /// A line needs at least three space-separated parts, so a change saved with an empty
        /// InstantieIds ("T: &lt;wuid&gt;") returns false here and is not returned by LeesMutaties.
        /// </summary>
        public bool FromString(String MutatieTekst)
        {
            // split tekst in woorden bij spatie
            char[] kar = new char[] { ' ' };
            // Splitting on single spaces gives empty parts wherever spaces are doubled. Empty
            // parts after the Wuid fail TryParse and are skipped.
            String[] Argumenten = MutatieTekst.Split(kar);

            if (Argumenten.Length < 3)
            {
                return false;
            }

            switch (Argumenten[0])
            {
                case "T:":
                    mMutatieType = eProjectMagazijnMutatieType.Toevoegen;
                    break;
                case "W:":
                    mMutatieType = eProjectMagazijnMutatieType.Wijzigen;
                    break;
                default:
                    return false;
            }

            mWuid = DhWaarde.WuidStringNaarCompact(Argumenten[1]);

            mInstantieIds = new DhBasisGuidLijst();

            // Parts that are not Guids are skipped and the result is still true. For example, "T:
            // x y" gives an empty id list and returns true.
            for (int i = 2; i < Argumenten.Length; i++)
            {
                Guid Id;
                bool Gelukt = Guid.TryParse(Argumenten[i], out Id);
                if (Gelukt)
                {
                    mInstantieIds.Add(Id);
                }
            }

            return true;
        }

        #endregion


    }

    #endregion


}
