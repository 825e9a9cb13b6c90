/*
 * Represents one construction element of a room, such as a wall, roof or layout part, with its
 * type, instance id, optional layout id and surface. Callers add found surfaces with
 * VoegGevondenOppervlakToe. GeefOverblijfsels then subtracts those surfaces from a copy of the
 * element's surface and returns the pieces that remain. VerwijderGevondenOppervlakken empties the
 * found set so collection can start over.
 */
using System;
using System.Collections.Generic;

using DhGeometrie;

namespace Stramien.Ruimte
{
    public class DhRuimteConstructie
    {
        public enum ConstructieType { Binnenwand, Dak, Indeling, Buitenwand, MogelijkeBinnenwand, kastwand, Hoofdconstructie };
        private ConstructieType mType;
        private Guid mInstantieId;
        private Guid mIndelingId;
        private DhGeOppervlak mOppervlak;
        private List<DhGeOppervlak> mGevondenOppervlakken;

        public DhRuimteConstructie()
        {
            mType = ConstructieType.Buitenwand;
            mInstantieId = Guid.Empty;
            mIndelingId = Guid.Empty;
            mOppervlak = null;
            mGevondenOppervlakken = new List<DhGeOppervlak>();
        }

        /// <summary>
        /// The surface goes through Copy(), but the found list is a new list holding the source's
        /// own surface objects. Changes either instance makes to those objects therefore show in
        /// both.
        /// </summary>
        public DhRuimteConstructie(DhRuimteConstructie Bron)
        {
            mType = Bron.Type;
            mInstantieId = Bron.InstantieId;
            mIndelingId = Bron.IndelingId;
            mOppervlak = (Bron.Oppervlak == null) ? null : Bron.Oppervlak.Copy() as DhGeOppervlak;
            mGevondenOppervlakken = new List<DhGeOppervlak>(Bron.mGevondenOppervlakken);
        }

        public DhRuimteConstructie(ConstructieType _Type, Guid _InstantieId, DhGeOppervlak _Oppervlak)
        {
            mType = _Type;
            mInstantieId = _InstantieId;
            mIndelingId = Guid.Empty;
            mOppervlak = _Oppervlak;
            mGevondenOppervlakken = new List<DhGeOppervlak>();
        }
        // voor indeling toevoegen
        public DhRuimteConstructie(Guid _InstantieId, Guid _IndelingId, DhGeOppervlak _Oppervlak)
        {
            // This overload fixes the type to Binnenwand and is the only one that sets a layout
            // id; the others leave IndelingId empty.
            mType = ConstructieType.Binnenwand;
            mInstantieId = _InstantieId;
            mIndelingId = _IndelingId;
            mOppervlak = _Oppervlak;
            mGevondenOppervlakken = new List<DhGeOppervlak>();
        }

        public ConstructieType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        public Guid InstantieId
        {
            get { return mInstantieId; }
            set { mInstantieId = value; }
        }

        public Guid IndelingId
        {
            get { return mIndelingId; }
            set { mIndelingId = value; }
        }

        public DhGeOppervlak Oppervlak
        {
            get { return mOppervlak; }
            set { mOppervlak = value; }
        }

        public bool IsBinnenwand
        {
            get { return mType == ConstructieType.Binnenwand || mType == ConstructieType.MogelijkeBinnenwand; }
        }

        /// <summary>
        /// Dak, Indeling, kastwand and Hoofdconstructie count as neither a wall here nor an inner
        /// wall above.
        /// </summary>
        public bool IsWand
        {
            get { return mType == ConstructieType.Binnenwand || mType == ConstructieType.MogelijkeBinnenwand || mType == ConstructieType.Buitenwand; }
        }

        public void VoegGevondenOppervlakToe(DhGeOppervlak GevondenOppervlak)
        {
            // Stores the object returned by Copy() rather than the argument itself.
            mGevondenOppervlakken.Add(GevondenOppervlak.Copy() as DhGeOppervlak);
        }

        public void VerwijderGevondenOppervlakken()
        {
            // Replaces the list instead of clearing it, so a list shared through the copy
            // constructor keeps its entries.
            mGevondenOppervlakken = new List<DhGeOppervlak>();
        }

        public List<DhGeOppervlak> GeefOverblijfsels()
        {
            // Throws NullReferenceException when no surface was set, as after the parameterless
            // constructor.
            DhGeOppervlak eG = mOppervlak.Copy() as DhGeOppervlak;

            // First the working copy is split against each found surface, and each found surface
            // against every earlier one (pairs j < i). SnijEnSplits runs on the stored found
            // surfaces themselves, not on copies.
            for (int i = 0; i < mGevondenOppervlakken.Count; i++)
            {
                eG.SnijEnSplits(mGevondenOppervlakken[i]);
                for (int j = 0; j < i; j++)
                {
                    mGevondenOppervlakken[i].SnijEnSplits(mGevondenOppervlakken[j]);
                }
            }

            // Each found surface in turn is subtracted from every current piece, and the
            // differences become the pieces for the next round. Example: with found surfaces A and
            // B the result is (copy − A) − B, in as many pieces as GeefVerschil returns; with
            // none, the result is the copy alone.
            List<DhGeOppervlak> eOppervlakken = new List<DhGeOppervlak>();
            eOppervlakken.Add(eG);
            foreach (DhGeOppervlak eAftrekOp in mGevondenOppervlakken)
            {
                List<DhGeOppervlak> eOverblijfsels = new List<DhGeOppervlak>();

                for (int i = 0; i < eOppervlakken.Count; i++)
                    foreach (DhGeOppervlak eOverblijfsel in eOppervlakken[i].GeefVerschil(eAftrekOp))
                        eOverblijfsels.Add(eOverblijfsel);

                eOppervlakken = eOverblijfsels;
            }

            return eOppervlakken;
        }
    }
}
