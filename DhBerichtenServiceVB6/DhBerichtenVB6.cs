/*
 * Lets a VB6 client talk to the DBB through DhBerichtenService over COM: sign on and off, check
 * whether it runs or is installed, start it, read incoming messages and send search requests.
 * Woordpoort or Knaakbaak sets the shared role field mWie. Aanmelden registers under that role,
 * and LeesBericht accepts only messages meant for it. LeesBericht copies content, search history
 * and WUID into fields that the properties expose. ZoekopdrachtNaarDBB builds its request from the
 * keyword, GUID, history and WUID fields, so set those before sending.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using DhBerichtenService;

namespace DhBerichtenServiceVB6
{
    
    [Guid("1F3D1BA5-A29A-4862-9F90-221D87E969D4")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtenVB6
    {
        /// <summary>
        /// The numeric values are passed on as they stand: DhIedereen is 0, DhKnaakBaak 2 and
        /// DhWoordPoort 3. Aanmelden casts them to int and ZoekopdrachtNaarDBB casts them to
        /// DhBerichtenService.ePostAdres.
        /// </summary>
        private enum ePostAdres { DhIedereen, DhKnaakBaak = 2, DhWoordPoort };

        private bool mZoekOpdrachtViaNlSfb;
        private bool mZoektermAlleenTonen;

        private string mInhoud = "";
        private byte[] mZoekgeschiedenis = new byte[0];
        private byte[] mWUID = new byte[0];
        private string[] mGuids = new string[0];
        private System.Collections.ArrayList mTrefwoorden = new System.Collections.ArrayList(0);

        private ePostAdres mWie;

        private DhBerichtenService.DhBerichtenService pBerichtenService = new DhBerichtenService.DhBerichtenService();

        /// <summary>
        /// Both flags share mWie, so at most one is true. Setting either to false falls back to
        /// DhIedereen, even if the other role was the one set.
        /// </summary>
        public bool Woordpoort { get { return mWie == ePostAdres.DhWoordPoort; }  set { mWie = value ? ePostAdres.DhWoordPoort : ePostAdres.DhIedereen; } }

        public bool Knaakbaak { get { return mWie == ePostAdres.DhKnaakBaak; }  set { mWie = value ? ePostAdres.DhKnaakBaak : ePostAdres.DhIedereen; } }

        public bool Aanmelden(int Handle)
        {
            // The window handle arrives as an int from VB6 and is widened to IntPtr. The role goes
            // as its number, for example 3 for Woordpoort.
            return pBerichtenService.MeldJeAanBijDBB((IntPtr)Handle, (int)mWie);
        }

        public bool Afmelden(int Handle)
        {
            return pBerichtenService.MeldJeAfBijDBB((IntPtr)Handle);
        }

        public bool DraaitDBB
        {
            get
            {
                return pBerichtenService.DraaitDBB();
            }
        }

        public bool StartDBB()
        {
            return pBerichtenService.StartDBB();
        }

        public bool IsDBBGeinstalleerd()
        {
            // Counts as installed only when a non-empty path comes back and a file exists there.
            string Pad = DhConfiguratie.GeefDBBPad(true);
            if (!string.IsNullOrEmpty(Pad) && System.IO.File.Exists(Pad))
            {
                return true;
            }
            return false;
        }

        public bool LeesBericht(int Param)
        {
            try
            {
                // Earlier results are cleared first, so a failed or mismatched read leaves no old
                // content behind. mWUID becomes null here, not an empty array, until a matching
                // message is read.
                mInhoud = "";
                mZoekgeschiedenis = new byte[0];
                mWUID = null;
                mTrefwoorden.Clear();

                DhBerichtenService.DhBericht MijnBericht = pBerichtenService.LeesDitBericht((IntPtr)Param);
                // The message type must match the current role, otherwise the result is false.
                // With role DhIedereen the method always returns false.
                if (mWie == ePostAdres.DhWoordPoort)
                {
                    DhBerichtPlaatsingNaarWoordpoort Plaatsing = MijnBericht as DhBerichtenService.DhBerichtPlaatsingNaarWoordpoort;
                    if (Plaatsing == null)
                    {
                        return false;
                    }

                    mInhoud = Plaatsing.Inhoud;
                    mZoekgeschiedenis = Plaatsing.Zoekgeschiedenis;
                    mWUID = Plaatsing.WUID;

                    return true;
                }
                else if (mWie == ePostAdres.DhKnaakBaak)
                {
                    DhBerichtenService.DhBerichtPlaatsingNaarKnaakbaak Plaatsing = MijnBericht as DhBerichtenService.DhBerichtPlaatsingNaarKnaakbaak;
                    if (Plaatsing == null)
                    {
                        return false;
                    }

                    mInhoud = Plaatsing.Inhoud;
                    mZoekgeschiedenis = Plaatsing.Zoekgeschiedenis;
                    mWUID = Plaatsing.WUID;

                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool ZoekopdrachtNaarDBB()
        {
            try
            {
                // The request holds one kind of content, in this order: keywords if there are any;
                // otherwise the search history plus the GUIDs; or, with no GUIDs, the history plus
                // the WUID. For example, Trefwoord "a;b" sends two search terms, and the history
                // and WUID are ignored.
                DhBerichtZoekOpdrachtNaarDBB MijnBericht = new DhBerichtenService.DhBerichtZoekOpdrachtNaarDBB();
                MijnBericht.Ontvanger = DhBerichtenService.ePostAdres.DhDBB;
                // This cast works only because this class's role numbers match the service's
                // address numbers.
                MijnBericht.Afzender = (DhBerichtenService.ePostAdres)mWie;
                MijnBericht.ZoekOpdrachtViaNlSfb = mZoekOpdrachtViaNlSfb;
                MijnBericht.ZoektermAlleenTonen = mZoektermAlleenTonen;
                if (mTrefwoorden.Count > 0)
                {
                    for (int i = 0; i < mTrefwoorden.Count; i++)
                    {
                        MijnBericht.VoegZoektermToe(mTrefwoorden[i].ToString());
                    }
                }
                else
                {
                    MijnBericht.Zoekgeschiedenis = mZoekgeschiedenis;
                    // mGuids can be null, because the Guids setter stores whatever it is given.
                    if (mGuids != null && mGuids.Length > 0)
                    {
                        for (int i = 0; i < mGuids.Length; i++)
                        {
                            MijnBericht.VoegDeelObjectGuidToe(mGuids[i]);
                        }
                    }
                    else
                    {
                        MijnBericht.WUID = mWUID;
                    }
                }
                return MijnBericht.Verstuur();
            }
            catch
            {
                return false;
            }
        }

        public string Inhoud
        {
            get
            {
                return mInhoud;
            }
        }

        public byte[] ZoekGeschiedenis
        {
            get
            {
                return mZoekgeschiedenis;
            }
            set
            {
                mZoekgeschiedenis = value != null ? value : new byte[0];
            }
        }

        public byte[] WUID
        {
            get
            {
                return mWUID;
            }
            set
            {
                mWUID = value != null ? value : new byte[0];
            }
        }

        public string WUIDAlsString
        {
            get
            {
                // Converts the compact byte form to text through DhWaarde. WUIDAlsString's setter
                // does the reverse.
                return DhWaarde.WuidCompactNaarString(mWUID);
            }
            set
            {
                mWUID = value != null ? DhWaarde.WuidStringNaarCompact(value) : new byte[0];
            }
        }

        public string[] Guids
        {
            get
            {
                return mGuids;
            }
            set
            {
                mGuids = value;
            }
        }

        public string Trefwoord
        {
            get
            {
                // Joins the keywords with ";", so ["a","b"] gives "a;b".
                string Waarde = "";
                for (int i = 0; i < mTrefwoorden.Count; i++)
                {
                    if (Waarde.Length > 0)
                    {
                        Waarde += ";";
                    }
                    Waarde += mTrefwoorden[i].ToString();
                }
                return Waarde;
            }
            set
            {
                mTrefwoorden.Clear();
                string Waarde = value;
                if (!string.IsNullOrEmpty(Waarde))
                {
                    // Splitting continues only while a ";" appears after the first character.
                    // "a;b" gives "a" and "b". "a;;b" gives "a" and ";b". ";a" stays one keyword.
                    // "a;" gives "a" and an empty string.
                    while (Waarde.IndexOf(";") > 0)
                    {
                        mTrefwoorden.Add(Waarde.Substring(0, Waarde.IndexOf(";")));
                        Waarde = Waarde.Substring(Waarde.IndexOf(";") + 1);
                    }
                    mTrefwoorden.Add(Waarde);
                }
            }
        }

        public void TrefwoordToevoegen(string Trefwoord)
        {
            // Adds to the list that the Trefwoord setter built, without clearing it.
            mTrefwoorden.Add(Trefwoord);
        }

        public bool ZoekOpdrachtViaNlSfb
        {
            get
            {
                return mZoekOpdrachtViaNlSfb;
            }
            set
            {
                // Copied into the search request by ZoekopdrachtNaarDBB.
                mZoekOpdrachtViaNlSfb = value;
            }
        }

        public bool ZoektermAlleenTonen
        {
            get
            {
                return mZoektermAlleenTonen;
            }
            set
            {
                mZoektermAlleenTonen = value;
            }
        }
    }
}
