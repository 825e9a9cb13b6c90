/*
 * Keeps the ordered list of cross-sections of a frame together with a current, first and last
 * visible index, and serves the geometry of the current section. BepaalZichtbaarBereik sets the
 * visible range from the sections that are not empty and pulls the current index into it.
 * GeefPositie, GeefVorige and GeefVolgende move the current index, generate that section when
 * needed, leave exactly one section active and raise SnedePositieVeranderd when the index changed.
 * The two MeestInteressant methods pick a starting section from the active segment's fills, and
 * Herteken clears every cached section.
 */
using DhGeometrie;
using System;

namespace TelroRix
{
    /// <summary>
    /// Verantwoordelijk voor het bijhouden van de huidige, eerst, laatst te tekenen snede
    /// Kan volgende, vorige tekening leveren.
    /// Ook bijhouden en zorgen voor herberekening wanneer de locaties weer 
    /// wijzigen in lengte en of hoogte.
    /// </summary>
    public class DhKozijnSneden : DhKozijnList<DhKozijnSnede>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DhKozijnSneden()
        { }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="bron"></param>
        private DhKozijnSneden(DhKozijnSneden bron)
        { }


        public int Eerste { get { return mEerste; } }
        public int Huidige { get { return mHuidig; } }

        /// <summary>
        /// Indien deze property true is, kunnen we naar de volgende snede.
        /// </summary>
        public Boolean KanVolgende { get { return Huidige + 1 <= Laatste; } }

        /// <summary>
        /// Indien deze property true is, kunnen we naar de vorige snede.
        /// </summary>
        public Boolean KanVorige { get { return Huidige - 1 >= Eerste; } }
        public int Laatste { get { return mLaatste; } }

        /// <summary>
        /// Reading this generates the current section's geometry if it is not cached.
        /// </summary>
        public DhGeGeometrie Snede { get { return this[mHuidig].Geometrie; } }
        /// <summary>
        /// Geef de vorige index waarop getekend moet worden.
        /// </summary>
        public int Vorige { get { return mHuidig - 1; } }

        /// <summary>
        /// Geef de volgende index waarop getekend moet worden.
        /// </summary>
        public int Volgende { get { return mHuidig + 1; } }

        /// <summary>
        /// Current, first and last visible index; all start at 0.
        /// </summary>
        private int mHuidig = 0;
        private int mEerste = 0;
        private int mLaatste = 0;

        /// <summary>
        /// Doorloop alle beschikbare sneden (vanaf het begin) en bepaal 
        /// de eerste en laatste indices die getekend kunnen worden.
        /// </summary>
        public void BepaalZichtbaarBereik()
        {
            // Start beyond any valid index so the first non-empty section sets both bounds. With
            // five sections of which 1 and 3 are not empty, Eerste becomes 1 and Laatste 3; when
            // every section is empty the start values stay out of range and both fall back to 0.
            mEerste = int.MaxValue;
            mLaatste = int.MinValue;

            for (int i = 0; i < this.Count; i++)
            {
                // Reads IsLeeg, which intersects every fill of the active view with this section's
                // cut line.
                if (!this[i].IsLeeg)
                {
                    if (i < mEerste) { mEerste = i; }
                    if (i > mLaatste) { mLaatste = i; }
                }
            }
            if (mEerste < 0 || mEerste >= this.Count)
            {
                mEerste = 0;
            }
            if (mLaatste < 0 || mLaatste >= this.Count)
            {
                mLaatste = 0;
            }

            // Move the current index to Eerste when it lies outside the range; only that section
            // is marked active here, the other flags are left as they are.
            if (mHuidig < mEerste || mHuidig > mLaatste)
            {
                mHuidig = mEerste;
            }
            this[mHuidig].IsActief = true;
        }

        public void ZetHorizontaleSnedeOpMeestInteressant()
        {
            ZetHuidigeSnedeOpMeestInteressant(true);
        }
        public void ZetVerticaleSnedeOpMeestInteressant()
        {
            ZetHuidigeSnedeOpMeestInteressant(false);
        }

        /// <summary>
        /// Reads the session's current frame rather than this list, and takes a grid row or column
        /// index as the new current index.
        /// </summary>
        private void ZetHuidigeSnedeOpMeestInteressant(Boolean horizontaal = true)
        {
            DhKozijnSegment segment = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment;
            Boolean doorgaan = false;
            // Looks for a fill that is not fixed and is a door: a rotating placement whose Vulling
            // has Soort Deur, or a stretching-rectangle placement that is also a rotating
            // placement and whose ToepassingOmschrijving contains "deur" in any case.
            foreach (DhKozijnVullingPlaatsing item in segment.Aanzicht.Vullingen)
            {
                // Alleen draaiende vullingen. OF indien de invulling een deur is.
                if (item as DhKozijnVullingVastPlaatsing == null)
                {
                    DhKozijnVullingDraai draai = item.Vulling as DhKozijnVullingDraai;
                    if (item as DhKozijnVullingDraaiPlaatsing != null)
                    {
                        if (draai.Soort != DhKozijnVullingDraaiSoortEnum.Deur)
                        {
                            continue;
                        }
                        doorgaan = true;
                        break;
                    }
                    else if (item as DhKozijnVullingRekkendeRechthoekPlaatsing != null)
                    {
                        DhKozijnVullingDraaiPlaatsing draaiplaatsing = item as DhKozijnVullingDraaiPlaatsing;
                        if (draaiplaatsing != null)
                        {
                            if (!draaiplaatsing.ToepassingOmschrijving.ToLower().Contains("deur"))
                            {
                                continue;
                            }
                            doorgaan = true;
                            break;
                        }
                    }
                }
            }
            int huidig = -1;
            // For a door and a horizontal section, the row at height 1500 of the grid is used.
            if (doorgaan && horizontaal)
            {
                huidig = segment.Grid.GeefRijDoorHoogte(1500);
            }
            else
            {
                // Otherwise each grid cell is checked for a rotating or stretching fill whose
                // basis plane origin lies in the cell's bounding box, taking its start row or
                // start column; the break leaves only the inner loop, so a later matching cell
                // overwrites an earlier one.
                foreach (FrameGridCell item in segment.Grid.Vlakken)
                {
                    Int32 rij = item.RijBegin;
                    Int32 kolom = item.KolomBegin;
                    DhGePolylijn vlakbuitenkant = item.TekenVlak.Oppervlak.Buitenkant;

                    foreach (DhKozijnVullingPlaatsing item2 in segment.Aanzicht.Vullingen)
                    {
                        if (item2 as DhKozijnVullingRekkendeRechthoekPlaatsing != null || item2 as DhKozijnVullingDraaiPlaatsing != null)
                        {
                            DhGePunt oorsonder = (item2.TekenVlak.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong;
                            if (item.TekenVlak.Oppervlak.BoundingBox.PuntIn(oorsonder))
                            {
                                if (horizontaal)
                                {
                                    huidig = item.RijBegin;
                                    break;
                                }
                                else
                                {
                                    huidig = item.KolomBegin;
                                    break;
                                }
                            }
                        }
                    }                    
                }
            }

            // When nothing is found the current index stays as it was; otherwise that section
            // becomes the only active one.
            if (huidig > -1)
            {
                mHuidig = huidig;
                foreach (DhKozijnSnede snede in this)
                {
                    snede.IsActief = false;
                }
                this[mHuidig].IsActief = true;
            }

        }

        /// <summary>
        /// Moves only towards a side the current index may step to; the guard checks that one step
        /// exists, not the target itself. An index equal to the current one, or a blocked move,
        /// still returns the current geometry: with Eerste 0, Laatste 3 and current 3,
        /// GeefPositie(4) changes nothing and returns section 3.
        /// </summary>
        public DhGeGeometrie GeefPositie(int index)
        {
            Boolean gewijzigd = false;
            Int32 oud = mHuidig;
            if (index < mHuidig && KanVorige)
            {
                mHuidig = index;
                gewijzigd = true;
            }
            else if (index > mHuidig && KanVolgende)
            {
                mHuidig = index;
                gewijzigd = true;
            }

            // Generate explicitly; reading Geometrie below would do the same.
            if (!this[mHuidig].IsBerekend)
            {
                this[mHuidig].Genereer();
            }


            for (int i = 0; i < this.Count; i++)
            {
                this[i].IsActief = i == mHuidig;
            }

            DhGeGeometrie retval = this[mHuidig].Geometrie;

            // Raised only after an actual move, with the new index first and the old one second.
            if (gewijzigd && SnedePositieVeranderd != null)
            {
                DhKozijnSnedePositieVeranderdEventArgs args =
                    new DhKozijnSnedePositieVeranderdEventArgs(mHuidig, oud);
                SnedePositieVeranderd(this, args);
            }
            return retval;
        }

        public DhGeGeometrie GeefVorige()
        {
            return GeefPositie(mHuidig - 1);
        }

        public DhGeGeometrie GeefVolgende()
        {
            return GeefPositie(mHuidig + 1);
        }

        /// <summary>
        /// Forceer voor iedere snede hertekenen
        /// </summary>
        public void Herteken()
        {
            // Clears each section's cached geometry; each one is rebuilt when next read.
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Herteken();
            }
        }

        /// <summary>
        /// Handlers receive this list as sender and the new and old index in the arguments.
        /// </summary>
        public delegate void SnedePositieVeranderdDelegate(object sender, DhKozijnSnedePositieVeranderdEventArgs e);
        public event SnedePositieVeranderdDelegate SnedePositieVeranderd;
    }
}
