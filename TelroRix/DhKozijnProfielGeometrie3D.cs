using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhOplosser;
using FenleRex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Bevat de 3D geometrie voor een profiel.
    /// Origineel bevat de originele geometrie
    /// Zaag bevat de te gebruiken geometrie (gezaagd)
    /// ZaagAlternatief bevat de te gebruiken geometrie of een wisselwand
    ///  wanneer in het grid een knoopplaat is opgegeven (in het zogenaamde Knp[x] blok)
    /// </summary>
    public class DhKozijnProfielGeometrie3D
    {
        // de profielplacering
        private DhKozijnProfielPlaatsing mProfiel;

        // originele geometrieen
        private List<DhGeGeometrie> mOrigineel;

        // De gezaagde profielen
        private List<DhGeGeometrie> mZaag;

        // De wisselgeometrieen
        private List<DhGeGeometrie> mZaagAlternatief;

        // De CAM profielen
        private List<DhGeGeometrie> mBewerkt;

        // Geometrie van het 'gat' in het profiel, van een andere bemiddelaar
        // geometrie ontstaat door het aftastingsbesluit tegen het basisprofiel van die bemiddelaar
        private List<DhGeGeometrie> mGatZaag;

        // Geometrie ter informatie enkel
        private List<DhGeGeometrie> mExtrusie2D5;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="profiel"></param>
        public DhKozijnProfielGeometrie3D(DhKozijnProfielPlaatsing profiel)
        {
            mProfiel = profiel;
            // Every list is sized to the profile set and filled with nulls, so indexes 0..Count-1
            // are always addressable, and an unset slot reads as null rather than throwing.
            mOrigineel = new List<DhGeGeometrie>(profiel.ProfielSet.Count);
            mZaag = new List<DhGeGeometrie>(profiel.ProfielSet.Count);
            mZaagAlternatief = new List<DhGeGeometrie>(profiel.ProfielSet.Count);
            mBewerkt = new List<DhGeGeometrie>(profiel.ProfielSet.Count);
            mGatZaag = new List<DhGeGeometrie>(profiel.ProfielSet.Count);
            mExtrusie2D5 = new List<DhGeGeometrie>(profiel.ProfielSet.Count);
            // Each position in the lists corresponds to the profile at the same index in
            // ProfielSet. The Zet methods never add or remove entries, so the lists stay the same
            // length.
            for (int i = 0; i < profiel.ProfielSet.Count; ++i)
            {
                mOrigineel.Add(null);
                mZaag.Add(null);
                mZaagAlternatief.Add(null);
                mBewerkt.Add(null);
                mGatZaag.Add(null);
                mExtrusie2D5.Add(null);
            }
        }

        /// <summary>
        /// De profielplaatsing.
        /// </summary>
        public DhKozijnProfielPlaatsing Profiel { get { return mProfiel; } }

        /// <summary>
        /// Geef aan of er bewerkte geometrie wordt ondersteund.
        /// </summary>
        public bool HeeftBewerkteGeometrie { get { return mBewerkt.Find(c => c != null) != null; } }

        /// <summary>
        /// Geef aan of er wisselprofielen beschikbaar zijn.
        /// </summary>
        public bool HeeftWisselprofielen { get { return mProfiel.ProfielSet.Count > 1; } }

        /// <summary>
        /// Geef de totale originele geometrie. Dit bestaat uit een combinatie van alle wissels en het basisprofiel.
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefOrigineel()
        {
            DhGeGeometrie geo = null;
            // With a single profile its geometry is returned as is. Otherwise all slots are
            // merged, including the exchange profiles around the base profile.
            if (mOrigineel.Count == 1)
            {
                geo = mOrigineel[0];
            }
            else
            {
                geo = mOrigineel.GeometrieSamenVoegen();
            }
            return geo;
        }

        /// <summary>
        /// Geef de basis geometrie (BasisProfiel, index 0)
        /// </summary>
        public DhGeGeometrie GeefOrigineel(int index)
        {
            // An out-of-range index returns null instead of throwing. The same rule applies to
            // every indexed Geef method below.
            if (index >= 0 && index < mOrigineel.Count)
                return mOrigineel[index];
            return null;
        }

        /// <summary>
        /// Geef de totale gezaagde geometrie.  Dit bestaat uit een combinatie van alle wissels en het basisprofiel.
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefZaag()
        {
            DhGeGeometrie geo = null;
            if (mZaag.Count == 1)
            {
                geo = mZaag[0];
            }
            else
            {
                geo = mZaag.GeometrieSamenVoegen();
            }
            return geo;
        }

        /// <summary>
        /// Geef de basis geometrie (BasisProfiel, index 0)
        /// </summary>
        public DhGeGeometrie GeefZaag(int index)
        {
            if (index >= 0 && index < mZaag.Count)
                return mZaag[index];
            return null;
        }

        /// <summary>
        /// Geef alleen de zaag geometrie, geen bewerking en geen wisselprofiel alternatieven.
        /// </summary>
        public DhGeGeometrie GeefZaag(int wisselA, int wisselB)
        {
            // The A exchange profiles occupy the indexes before the base profile, and the B ones
            // the indexes after it. Requests larger than the available count are clamped.
            List<DhGeGeometrie> lstZaag = new List<DhGeGeometrie>();
            if (wisselA > 0)
            {
                if (wisselA > this.Profiel.ProfielSet.WisselProfielenA.Count)
                    wisselA = this.Profiel.ProfielSet.WisselProfielenA.Count;
                // The last wisselA of the A profiles are taken, the ones closest to the base. For
                // example, with 3 A profiles and wisselA 2, the indexes are 1 and 2.
                for (int i = Profiel.ProfielSet.WisselProfielenA.Count - wisselA; i < this.Profiel.ProfielSet.WisselProfielenA.Count; ++i)
                    lstZaag.Add(this.GeefZaag(i));
            }
            // The base profile is always included, even when both counts are zero or negative.
            lstZaag.Add(this.GeefZaag(this.Profiel.ProfielSet.IndexBasisProfiel));
            if (wisselB > 0)
            {
                if (wisselB > this.Profiel.ProfielSet.WisselProfielenB.Count)
                    wisselB = this.Profiel.ProfielSet.WisselProfielenB.Count;
                // The B profiles are taken starting directly after the base. For example, with
                // base index 3 and wisselB 2, the indexes are 4 and 5.
                for (int i = 0; i < wisselB; ++i)
                    lstZaag.Add(this.GeefZaag(this.Profiel.ProfielSet.IndexBasisProfiel + 1 + i));
            }
            return lstZaag.GeometrieSamenVoegen();
        }

        /// <summary>
        /// Geef de totale gezaagde geometrie van de wisselvariant. Dit bestaat uit een combinatie van alle wissels en het basisprofiel.
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefZaagAlternatief()
        {
            DhGeGeometrie geo = null;
            if (mZaagAlternatief.Count == 1)
            {
                geo = mZaagAlternatief[0];
            }
            else
            {
                geo = mZaagAlternatief.GeometrieSamenVoegen();
            }
            return geo;
        }

        /// <summary>
        /// Geef de basis geometrie (BasisProfiel, index 0)
        /// </summary>
        public DhGeGeometrie GeefZaagAlternatief(int index)
        {
            if (index >= 0 && index < mZaagAlternatief.Count)
                return mZaagAlternatief[index];
            return null;
        }

        /// <summary>
        /// Geef alleen de zaag geometrie, geen bewerking en geen wisselprofiel alternatieven.
        /// </summary>
        public DhGeGeometrie GeefZaagAlternatief(int wisselA, int wisselB)
        {
            // This uses the same index selection as GeefZaag(wisselA, wisselB), but reads from the
            // alternative (exchange) geometry.
            List<DhGeGeometrie> lstZaag = new List<DhGeGeometrie>();
            if (wisselA > 0)
            {
                if (wisselA > this.Profiel.ProfielSet.WisselProfielenA.Count)
                    wisselA = this.Profiel.ProfielSet.WisselProfielenA.Count;
                for (int i = Profiel.ProfielSet.WisselProfielenA.Count - wisselA; i < this.Profiel.ProfielSet.WisselProfielenA.Count; ++i)
                    lstZaag.Add(this.GeefZaagAlternatief(i));
            }
            lstZaag.Add(this.GeefZaagAlternatief(this.Profiel.ProfielSet.IndexBasisProfiel));
            if (wisselB > 0)
            {
                if (wisselB > this.Profiel.ProfielSet.WisselProfielenB.Count)
                    wisselB = this.Profiel.ProfielSet.WisselProfielenB.Count;
                for (int i = 0; i < wisselB; ++i)
                    lstZaag.Add(this.GeefZaagAlternatief(this.Profiel.ProfielSet.IndexBasisProfiel + 1 + i));
            }
            return lstZaag.GeometrieSamenVoegen();
        }

        /// <summary>
        /// Geef het gat van een corresponderend kozijn.
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefGatZaag()
        {
            DhGeGeometrie geo = null;
            // With exactly one profile, its slot is returned even when it is null.
            if (mGatZaag.Count == 1)
            {
                geo = mGatZaag[0];
            }
            else
            {
                // Van alle profielen in Z-richting geeft er maar 1 een gat, het als laatste geplaatste
                geo = mGatZaag.Where(c => c != null).LastOrDefault();
            }
            return geo;
        }

        /// <summary>
        /// Geef het gat van een corresponderend kozijn.
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefGatZaag(int index)
        {
            if (index >= 0 && index < mGatZaag.Count)
                return mGatZaag[index];
            return null;
        }

        /// <summary>
        /// Geef de totale gezaagde geometrie.  Dit bestaat uit een combinatie van alle wissels en het basisprofiel.
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefBewerkt()
        {
            DhGeGeometrie geo = null;
            // Merged machined geometry includes every slot, so slots with no machining contribute
            // whatever is stored for them.
            if (mBewerkt.Count == 1)
            {
                geo = mBewerkt[0];
            }
            else
            {
                geo = mBewerkt.GeometrieSamenVoegen();
            }
            return geo;
        }

        /// <summary>
        /// Geef de bewerkte geometrie (index 0)
        /// </summary>
        public DhGeGeometrie GeefBewerkt(int index)
        {
            if (index >= 0 && index < mBewerkt.Count)
                return mBewerkt[index];
            return null;
        }

        /// <summary>
        /// Geef de totale normale extrusie van het originele profiel als referentie
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefExtrusie()
        {
            DhGeGeometrie geo = null;
            if (mExtrusie2D5.Count == 1)
            {
                geo = mExtrusie2D5[0];
            }
            else
            {
                geo = mExtrusie2D5.GeometrieSamenVoegen();
            }
            return geo;
        }

        /// <summary>
        /// Geef de totale normale extrusie van het originele profiel als referentie
        /// </summary>
        /// <returns></returns>
        public DhGeGeometrie GeefExtrusie(int index)
        {
            if (index >= 0 && index < mExtrusie2D5.Count)
                return mExtrusie2D5[index];
            return null;
        }

        /// <summary>
        /// Zet de profielgeometrie.
        /// </summary>
        /// <param name="index">De index, 0..x</param>
        /// <param name="geo">De geometrie.</param>
        public void ZetOrigineel(int index, DhGeGeometrie geo)
        {
            // An out-of-range index is silently ignored, so a wrong index leaves the slot null
            // without any error. The same applies to all Zet methods.
            if (index >= 0 && index < mOrigineel.Count)
                mOrigineel[index] = geo;
        }

        /// <summary>
        /// Zet de profielgeometrie.
        /// </summary>
        /// <param name="index">De index, 0..x</param>
        /// <param name="geo">De geometrie.</param>
        public void ZetZaag(int index, DhGeGeometrie geo)
        {
            if (index >= 0 && index < mZaag.Count)
                mZaag[index] = geo;
        }

        /// <summary>
        /// Zet de profielgeometrie.
        /// </summary>
        /// <param name="index">De index, 0..x</param>
        /// <param name="geo">De geometrie.</param>
        public void ZetZaagAlternatief(int index, DhGeGeometrie geo)
        {
            if (index >= 0 && index < mZaagAlternatief.Count)
                mZaagAlternatief[index] = geo;
        }

        /// <summary>
        /// Zet de profielgeometrie.
        /// </summary>
        /// <param name="index">De index, 0..x</param>
        /// <param name="geo">De geometrie.</param>
        public void ZetGatZaag(int index, DhGeGeometrie geo)
        {
            if (index >= 0 && index < mGatZaag.Count)
                mGatZaag[index] = geo;
        }

        /// <summary>
        /// Zet de profielgeometrie.
        /// </summary>
        /// <param name="index">De index, 0..x</param>
        /// <param name="geo">De geometrie.</param>
        public void ZetBewerkt(int index, DhGeGeometrie geo)
        {
            if (index >= 0 && index < mBewerkt.Count)
                mBewerkt[index] = geo;
        }

        /// <summary>
        /// Zet de extrusie geometrie
        /// </summary>
        /// <param name="index">De index, 0..x</param>
        /// <param name="geo">De geometrie.</param>
        public void ZetExtrusie(int index, DhGeGeometrie geo)
        {
            if (index >= 0 && index < mExtrusie2D5.Count)
                mExtrusie2D5[index] = geo;
        }
    }
}
