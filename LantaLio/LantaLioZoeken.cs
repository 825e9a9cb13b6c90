/*
 * Gathers layered building-part entries from a CYMELIA search once and sorts their objects into
 * brand, feature, kind, pattern and build-up options, which a caller can then use to narrow the
 * entries. The constructor fills the full entry list and the option lists, then closes the search
 * session. The property setters accept only values found in those lists, and Zoek rebuilds the
 * filtered list that EBOs exposes. GeefSchil turns the first remaining entry into a new project
 * instance wrapped as a shell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CYMELIA;
using DorviNo;
using DhGebouwModel;

namespace LantaLio
{
    public class LantaLioZoeken
    {
        /// <summary>
        /// These hold the current filter values, and null means no filter for that option. They
        /// change only through the property setters.
        /// </summary>
        private string mMerkSerie;
        private string mSoort;
        private string mOpbouw;
        private string mPatroon;
        private string mKenmerk;

        public static void ToonDialoog()
        {
            var d = new Form1();
            d.ShowDialog();
        }


        /// <summary>
        /// These hold the distinct option values found by the constructor, and each setter checks
        /// its value against one of these lists.
        /// </summary>
        private List<CYMELIA.DOInfo> mMerken = new List<DOInfo>();
        private List<CYMELIA.DOInfo> mSoorten = new List<DOInfo>();
        private List<CYMELIA.DOInfo> mPatronen = new List<DOInfo>();
        private List<CYMELIA.DOInfo> mOpbouwen = new List<DOInfo>();
        private List<CYMELIA.DOInfo> mKenmerken = new List<DOInfo>();
        /// <summary>
        /// mEBOVerzs keeps every entry from the constructor. mRestEBOs holds the entries that
        /// passed the latest Zoek and starts as a copy of all of them.
        /// </summary>
        private List<EBOVerzInfo> mEBOVerzs = new List<EBOVerzInfo>();
        private List<EBOVerzInfo> mRestEBOs = new List<EBOVerzInfo>();

        public LantaLioZoeken()
        {
            // The constructor depends on this lookup finding an object, because a null result
            // fails at DO.SysNaam below.
            var DO = ZoekDOInfo("lagen stapelen", "Bouwdeel");
            zt = new CYMELIA.Zoektocht();
            zt.BOTLijst = new ReadOnlyCollection<CYMELIA.BOTInfo>(CYMELIA.BOTInfo.BOTDOTDOBoom);
            DOSel DOSel = new CYMELIA.DOSel(DO, DO.SysNaam, false);
            zt.SelecteerDO(DOSel);
            List<Guid> Bouwdelen = new List<Guid>();
            Bouwdelen.Add(DO.DOT.BOT.ID);
            mEBOVerzs = zt.GeefActieveEBOs(Bouwdelen, 90);
            mRestEBOs.AddRange(mEBOVerzs);
            // Each object goes into at most one list, chosen by its class pair: Merk/BDMS,
            // BDKM/EigenRedenering, BDSO/EigenSoort, BDPA/EigenPatroon or BDOPB/EigenOpbouw. Other
            // classes are ignored, and Contains keeps duplicates out.
            foreach (var eboV in mEBOVerzs)
            {
                foreach (var ebo in eboV.EBOs)
                {
                    foreach (var d in ebo.GeefDOs())
                    {
                        if (d.DOT.KlasseEnum == DhDbKlasseEnum.Merk || d.DOT.KlasseEnum == DhDbKlasseEnum.BDMS)
                        {
                            if (!mMerken.Contains(d))
                                mMerken.Add(d);
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDKM || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenRedenering)
                        {
                            if (!mKenmerken.Contains(d))
                                mKenmerken.Add(d);
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDSO || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenSoort)
                        {
                            if (!mSoorten.Contains(d))
                                mSoorten.Add(d);
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDPA || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenPatroon)
                        {
                            if (!mPatronen.Contains(d))
                                mPatronen.Add(d);
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDOPB || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenOpbouw)
                        {
                            if (!mOpbouwen.Contains(d))
                                mOpbouwen.Add(d);
                        }
                    }
                }
            }
            // The session is closed here, so later filtering works only on the lists gathered
            // above.
            zt.SluitSessie();
        }

        CYMELIA.Zoektocht zt;

        ~LantaLioZoeken()
        {
            zt = null;
        }

        /// <summary>
        /// Zoek drops an entry when any brand, kind, pattern or build-up object differs from a
        /// non-null filter. Features work the other way: an entry stays if one of its feature
        /// objects matches, or if it has none. For example, with Kenmerk "A" an entry with features
        /// "B" and "A" stays, while an entry with only "B" goes.
        /// </summary>
        public void Zoek()
        {
            mRestEBOs = new List<EBOVerzInfo>();
            foreach (var e in mEBOVerzs)
            {
                bool plaatsen = true;
                bool kenmerkGevonden = false;
                bool kenmerkGezien = false;
                foreach (var eboV in e.EBOs)
                {
                    foreach (var d in eboV.GeefDOs())
                    {
                        // This break leaves only the innermost loop, but every following loop
                        // breaks at once, so a rejected entry is not checked further.
                        if (!plaatsen)
                            break;
                        if (d.DOT.KlasseEnum == DhDbKlasseEnum.Merk || d.DOT.KlasseEnum == DhDbKlasseEnum.BDMS)
                        {
                            if (MerkSerie != null && d.SysNaam != MerkSerie)
                                plaatsen = false;
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDKM || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenRedenering)
                        {
                            kenmerkGezien = true;
                            if (Kenmerk == null || d.SysNaam == Kenmerk)
                                kenmerkGevonden = true;
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDSO || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenSoort)
                        {
                            if (Soort != null && d.SysNaam != Soort)
                                plaatsen = false;
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDPA || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenPatroon)
                        {
                            if (Patroon != null && d.SysNaam != Patroon)
                                plaatsen = false;
                        }
                        else if (d.DOT.KlasseEnum == DhDbKlasseEnum.BDOPB || d.DOT.KlasseEnum == DhDbKlasseEnum.EigenOpbouw)
                        {
                            if (Opbouw != null && d.SysNaam != Opbouw)
                                plaatsen = false;
                        }
                    }
                }
                if (plaatsen && (kenmerkGevonden || !kenmerkGezien))
                    mRestEBOs.Add(e);
            }
        }

        /// <summary>
        /// Returns the first object with this system name, also requiring that trivial type name
        /// when BOT is given, or null when nothing matches.
        /// </summary>
        private DOInfo ZoekDOInfo(string naam, string BOT = null)
        {
            foreach (DOInfo e in CYMELIA.DOInfo.DOBijDOID.Values)
            {
                if (e.SysNaam == naam)
                {
                    if (BOT == null || e.DOT.BOT.TrivNaam == BOT)
                        return e;
                }
            }
            return null;
        }

        public List<CYMELIA.EBOVerzInfo> EBOs
        {
            get
            {
                return mRestEBOs;
            }
        }


        public string MerkSerie
        {
            get
            {
                return mMerkSerie;
            }
            set
            {
                // A value that is neither null nor a known brand is ignored and the old filter
                // stays. The other setters follow the same rule.
                if (mMerken.Where(e => e.SysNaam == value).Count() != 0 || value == null)
                    mMerkSerie = value;
            }
        }
        public string Soort
        {
            get
            {
                return mSoort;
            }
            set
            {
                if (mSoorten.Where(e => e.SysNaam == value).Count() != 0 || value == null)
                    mSoort = value;
            }
        }
        public string Opbouw
        {
            get
            {
                return mOpbouw;
            }
            set
            {
                if (mOpbouwen.Where(e => e.SysNaam == value).Count() != 0 || value == null)
                    mOpbouw = value;
            }
        }
        public string Patroon
        {
            get
            {
                return mPatroon;
            }
            set
            {
                if (mPatronen.Where(e => e.SysNaam == value).Count() != 0 || value == null)
                    mPatroon = value;
            }
        }
        public string Kenmerk
        {
            get
            {
                return mKenmerk;
            }
            set
            {
                if (mKenmerken.Where(e => e.SysNaam == value).Count() != 0 || value == null)
                    mKenmerk = value;
            }
        }

        public DhSchil GeefSchil()
        {
            DhInstantiesModel model = null;
            if(model == null)
                model = Zoektocht.ProjectMagazijn;
            // There must be at least one remaining entry, because FirstOrDefault on an empty list
            // yields null before .EBOs is read.
            var ebo = mRestEBOs.FirstOrDefault().EBOs.FirstOrDefault();
            // With a feature filter, the first EBO of that entry whose feature object has the
            // chosen name replaces the default first EBO.
            if(Kenmerk != null)
            {
                ebo = mRestEBOs.FirstOrDefault().EBOs.Where(e => e.KenmerkDO.SysNaam == mKenmerk).FirstOrDefault();
            }

            // The instance is created in the project store with an empty Guid, and it is marked as
            // changed before it is wrapped.
            var bel = CYMELIA.InstantieManager.MaakInstantie(Zoektocht.Model, ebo, model, Guid.Empty);
            bel.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;

            return new DhSchil(bel);
        }

    }

}
