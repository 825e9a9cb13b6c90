/*
 * Computes daylight figures for one window from 3D geometry. It finds the passage areas of the
 * glass below a cut height, the average obstruction and overhang angles seen from each passage,
 * and the EPN relative obstruction height, relative overhang height and relative side-obstruction
 * width (plain and for cooling). Callers set the input properties, call DoeKozijnBerekeningen,
 * then read the result properties. That method runs BerekenDoorlaten, which fills the passage
 * areas and their reference points, and then ClassificeerBelemmeringen, whose per-obstacle classes
 * decide which obstacles the later point collection keeps; the sector sweeps and the EPN
 * calculations follow. Each calculation cuts obstacle or overhang faces with planes, collects
 * their outline points through Verzamel3DElementenPunten, and turns the most limiting point into a
 * ratio, angle or width, while the index lists record which elements set a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using LorsaLin;
using System.Collections.Concurrent;

namespace Regelgeving
{
    /// <summary>
    /// One instance serves one window: the setters store copies of the inputs, and the angle and
    /// index result lists are appended to without being cleared, so a second call of
    /// DoeKozijnBerekeningen on the same instance adds a second set of values to them.
    /// </summary>
    public class RegelgevingKozijnBerekeningen
    {
        private DhGeElement mKozijnLokatie;
        private double mHellingsHoek;
        private DhGeElement mKozijnGat;
        private double mVloerHoogte;
        private DhGeElement mGlasVlakken;
        /// <summary>
        /// Obstacle elements in caller order; each must be a DhGe3DElement or
        /// Verzamel3DElementenPunten throws DhException, and the list order defines the indices
        /// stored in mBelemmeringsClassificaties and in the index result lists.
        /// </summary>
        private List<DhGeElement> mBelemmeringen;
        /// <summary>
        /// Overhang elements; a non-3D entry throws DhException in BerekenDoorlaten or in
        /// Verzamel3DElementenPunten.
        /// </summary>
        private List<DhGeElement> mOverstekken;
        /// <summary>
        /// Either one area per clipped glass face or a single total area, replaced as a whole by
        /// BerekenDoorlaten; its count drives the per-passage loop, and entry i belongs to point i
        /// of mDoorlaatBelemmerPunten and mDoorlaatOverstekPunten.
        /// </summary>
        private System.Collections.Generic.List<double> mDoorlaatOppervlaktes;
        /// <summary>
        /// Average sector angles in degrees, one value appended per passage on each run.
        /// </summary>
        private System.Collections.Generic.List<double> mGemiddeldeBelemmeringsHoeken;
        private System.Collections.Generic.List<double> mGemiddeldeOverstekHoeken;
        /// <summary>
        /// Height over horizontal distance of the steepest overhang point, capped at
        /// mMaximaleRelatieveOverstekHoogte by BerekenEPNOverstekHoogte.
        /// </summary>
        private double mRelatieveOverstekHoogte;
        /// <summary>
        /// Height over distance of the steepest front obstacle point, clamped between
        /// mMinimaleRelatieveBelemmeringsHoogte and mMaximaleRelatieveBelemmeringsHoogte.
        /// </summary>
        private double mRelatieveBelemmeringsHoogte;
        /// <summary>
        /// Smaller of the left and right side values, capped at
        /// mMaximaleRelatieveBelemmeringsBreedte; the ZitLinks and ZitRechts flags tell which side
        /// came under the cap.
        /// </summary>
        private double mRelatieveBelemmeringsBreedte;
        private bool mRelatieveBelemmeringsBreedteZitLinks;
        private bool mRelatieveBelemmeringsBreedteZitRechts;
        /// <summary>
        /// When true, the glass faces are taken in their own orientation and only moved to the
        /// window point, instead of passing through GeefKozijnTransformatie.
        /// </summary>
        private bool mIsKozijnModuleKozijn;
        private double mRelatieveBelemmeringsBreedteVoorKoeling;
        private bool mRelatieveBelemmeringsBreedteVoorKoelingZitLinks;
        private bool mRelatieveBelemmeringsBreedteVoorKoelingZitRechts;
        /// <summary>
        /// Indices into mBelemmeringen of obstacles that lifted a sector angle above
        /// mMinimaleBelemmeringsHoek; the Contains checks keep each index once.
        /// </summary>
        private System.Collections.Generic.List<int> mGemiddeldeHoekBelemmeringen;
        /// <summary>
        /// Indices of overhangs that gave a sector angle above mMinimaleOverstekHoek.
        /// </summary>
        private System.Collections.Generic.List<int> mGemiddeldeHoekOverstekken;
        /// <summary>
        /// Indices of the elements that set an unclamped EPN height, and in the widths lists an
        /// uncapped side value.
        /// </summary>
        private System.Collections.Generic.List<int> mRelatieveHoogteBelemmeringen;
        private System.Collections.Generic.List<int> mRelatieveHoogteOverstekken;
        private System.Collections.Generic.List<int> mRelatieveBreedteBelemmeringen;
        private System.Collections.Generic.List<int> mRelatieveBreedteBelemmeringenVoorKoeling;
        /// <summary>
        /// Left side figures for the limiting side point, set only when that point lies above the
        /// window top; otherwise they keep their previous values.
        /// </summary>
        private double mBelemmeringLinksAfstand;
        private double mBelemmeringLinksBreedte;
        private double mBelemmeringLinksHoogteverschil;
        private double mBelemmeringRechtsAfstand;
        private double mBelemmeringRechtsBreedte;
        private double mBelemmeringRechtsHoogteverschil;
        /// <summary>
        /// Written by BerekenOverstekHoogte for the point that set its ratio; the last call, from
        /// BerekenEPNOverstekHoogte, leaves its values here.
        /// </summary>
        private double mOverstekAfstand;
        private double mOverstekHoogteverschil;
        /// <summary>
        /// Written by BerekenBelemmeringsHoogte for the point that raised its ratio; because
        /// BerekenEPNBelemmeringsHoogte is the last caller, these describe the EPN height point,
        /// reset to 0 when that height is clamped.
        /// </summary>
        private double mBelemmeringAfstand;
        private double mBelemmeringHoogteverschil;
        /// <summary>
        /// Passage reference points in global orientation: the lowest z of each passage for
        /// obstacles and its middle z for overhangs.
        /// </summary>
        private DhGePunten mDoorlaatBelemmerPunten;
        private DhGePunten mDoorlaatOverstekPunten;
        /// <summary>
        /// One class per entry of mBelemmeringen in the same order; null until
        /// ClassificeerBelemmeringen runs, while Verzamel3DElementenPunten indexes it for any
        /// filter other than the two Alle values.
        /// </summary>
        private List<eBelemmeringsClassificatie> mBelemmeringsClassificaties;

        /// <summary>
        /// Static switch read by KapAf on every call, so it affects every instance at once.
        /// </summary>
        public static bool CacheAfkappen = false;
        /// <summary>
        /// Cutting results keyed by the text built in KapAf; it is static, so all instances and
        /// threads share it, and nothing in this class removes entries, so it grows with each
        /// distinct key.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DhGeometrie.DhGeOppervlakken> _afkapCache = new ConcurrentDictionary<string, DhGeometrie.DhGeOppervlakken>();
        
        
        /// <summary>
        /// GeenBelemmering, OnzinnigeBelemmering, VoorBelemmering and ZijBelemmering are the
        /// classes ClassificeerBelemmeringen stores per obstacle; AlleBelemmeringen and
        /// AlleOverstekken serve as filters for Verzamel3DElementenPunten and never end up stored.
        /// </summary>
        private enum eBelemmeringsClassificatie
        {
            GeenBelemmering,
            OnzinnigeBelemmering,
            VoorBelemmering,
            ZijBelemmering,
            AlleBelemmeringen,
            AlleOverstekken,
        }

        /// <summary>
        /// Caps and floors applied to the EPN results; the constructor and the no-obstacle or
        /// no-overhang returns use the same limits.
        /// </summary>
        private const double mMaximaleRelatieveOverstekHoogte = 1;
        private const double mMinimaleRelatieveBelemmeringsHoogte = 0.36;
        private const double mMaximaleRelatieveBelemmeringsHoogte = 100;
        private const double mMaximaleRelatieveBelemmeringsBreedte = 3.73;

        /// <summary>
        /// Per-sector floors in degrees: a sector angle at or below these is replaced by the floor
        /// and its element is not recorded.
        /// </summary>
        private const double mMinimaleBelemmeringsHoek = 20;
        private const double mMinimaleOverstekHoek = 0;

        /// <summary>
        /// Cut heights above VloerHoogte for the passage; the larger one applies when HellingsHoek
        /// is at most mMaximumHellingsHoekNaarBinnen.
        /// </summary>
        private const double mMinimaleDoorlaatHoogte = 600; // in millimeters
        private const double mMinimaleDoorlaatHoogteNaarBinnen = 1200; // in millimeters

        /// <summary>
        /// Added to the window top z in BerekenEPNBelemmeringsBreedte to place the horizontal cut
        /// for the cooling width.
        /// </summary>
        private const double mMinimumExtraHoogteKoeling = 2500;

        /// <summary>
        /// If the glass area lying wholly in the upper half of the passage box exceeds this
        /// fraction of the total area, each glass face becomes its own passage.
        /// </summary>
        private const double mMelkmeisjeFactor = 0.2;



        /// <summary>
        /// The sector count is also used as the step angle, so the obstruction sweep has 10 sectors
        /// of 10 degrees starting 40 degrees from the window direction, covering 40 to 140 degrees.
        /// </summary>
        private const double mBelemmeringsStartHoek = 40;
        private const double mAantalBelemmeringsSectoren = 10;

        /// <summary>
        /// The overhang sweep has 8 sectors of 15 degrees (the step is a literal in
        /// BerekenDaglichtOverstek) starting at 30 degrees, covering 30 to 150 degrees.
        /// </summary>
        private const double mOverstekStartHoek = 30;
        private const double mAantalOverstekSectoren = 8;

        /// <summary>
        /// Tilt threshold in degrees choosing between the two passage cut heights in
        /// BerekenDoorlaten.
        /// </summary>
        private const double mMaximumHellingsHoekNaarBinnen = 75;

        /// <summary>
        /// HellingsHoek 90 means no tilt in GeefKozijnTransformatie (90 - 90 = 0), and the EPN
        /// results start at the same limits the calculations return when there are no obstacles or
        /// overhangs, which is what the getters give before DoeKozijnBerekeningen runs.
        /// </summary>
        public RegelgevingKozijnBerekeningen()
        {
            mKozijnLokatie = null;
            mHellingsHoek = 90;
            mKozijnGat = null;
            mVloerHoogte = 0;
            mGlasVlakken = null;

            mBelemmeringen = null;
            mOverstekken = null;

            // Starts empty so that the per-passage loop in DoeKozijnBerekeningen does nothing when
            // BerekenDoorlaten returns early on a first run.
            mDoorlaatOppervlaktes = new List<double>();

            mGemiddeldeBelemmeringsHoeken = new List<double>();
            mGemiddeldeOverstekHoeken = new List<double>();

            mRelatieveBelemmeringsBreedte = mMaximaleRelatieveBelemmeringsBreedte;
            mRelatieveBelemmeringsBreedteVoorKoeling = mMaximaleRelatieveBelemmeringsBreedte;
            mRelatieveBelemmeringsHoogte = mMinimaleRelatieveBelemmeringsHoogte;
            mRelatieveOverstekHoogte = mMaximaleRelatieveOverstekHoogte;

            mRelatieveBelemmeringsBreedteZitLinks = false;
            mRelatieveBelemmeringsBreedteZitRechts = false;
            mRelatieveBelemmeringsBreedteVoorKoelingZitLinks = false;
            mRelatieveBelemmeringsBreedteVoorKoelingZitRechts = false;

            mGemiddeldeHoekBelemmeringen = new List<int>();
            mGemiddeldeHoekOverstekken = new List<int>();
            mRelatieveHoogteBelemmeringen = new List<int>();
            mRelatieveHoogteOverstekken = new List<int>();
            mRelatieveBreedteBelemmeringen = new List<int>();
            mRelatieveBreedteBelemmeringenVoorKoeling = new List<int>();

            // Null marks that no classification exists yet, so Verzamel3DElementenPunten then
            // keeps every obstacle for AlleBelemmeringen.
            mBelemmeringsClassificaties = null;
            mIsKozijnModuleKozijn = false;

            mBelemmeringLinksAfstand = 0;
            mBelemmeringLinksBreedte = 0;
            mBelemmeringLinksHoogteverschil = 0;

            mBelemmeringRechtsAfstand = 0;
            mBelemmeringRechtsBreedte = 0;
            mBelemmeringRechtsHoogteverschil = 0;

            mOverstekAfstand = 0;
            mOverstekHoogteverschil = 0;

            mBelemmeringAfstand = 0;
            mBelemmeringHoogteverschil = 0;

        }

        /// <summary>
        /// Must be a DhGe1DElement; the start point and start direction of its polyline give the
        /// window point and the window direction.
        /// </summary>
        public DhGeElement KozijnLokatie
        {
            get
            {
                return mKozijnLokatie;
            }
            set
            {
                // Stores the result of Copy cast with as, so a result of another type becomes null
                // and DoeKozijnBerekeningen then throws DhException.
                mKozijnLokatie = value.Copy() as DhGeElement;
            }
        }

        /// <summary>
        /// Tilt in degrees: GeefKozijnTransformatie tilts the up axis by 90 minus this value, and
        /// BerekenDoorlaten uses the higher cut when this is at most 75.
        /// </summary>
        public double HellingsHoek
        {
            get
            {
                return mHellingsHoek;
            }
            set
            {
                mHellingsHoek = value;
            }
        }

        /// <summary>
        /// Its bounding box supplies the window width (Lengte), the corner and middle points used
        /// as reference and side points, and the origin of GeefKozijnTransformatie.
        /// </summary>
        public DhGeElement KozijnGat
        {
            get
            {
                return mKozijnGat;
            }
            set
            {
                mKozijnGat = value.Copy() as DhGeElement;
            }
        }

        /// <summary>
        /// Base z for the passage cut planes in BerekenDoorlaten.
        /// </summary>
        public double VloerHoogte
        {
            get
            {
                return mVloerHoogte;
            }
            set
            {
                mVloerHoogte = value;
            }
        }

        /// <summary>
        /// May stay null, in which case no passage areas or angles are produced; when set it must
        /// be a DhGe3DElement or BerekenDoorlaten throws.
        /// </summary>
        public DhGeElement GlasVlakken
        {
            get
            {
                return mGlasVlakken;
            }
            set
            {
                mGlasVlakken = value.Copy() as DhGeElement;
            }
        }

        public bool KozijnModuleKozijn
        {
            get
            {
                return mIsKozijnModuleKozijn;
            }
            set
            {
                mIsKozijnModuleKozijn = value;
            }
        }

        public List<DhGeElement> Belemmeringen
        {
            get
            {
                return mBelemmeringen;
            }
            set
            {
                // Builds a new list of element copies instead of keeping the caller's list; a null
                // list throws on value.Count.
                mBelemmeringen = new List<DhGeElement>(value.Count);
                for (int i = 0; i < value.Count; i++)
                    mBelemmeringen.Add(value[i].Copy() as DhGeElement);
            }
        }

        public List<DhGeElement> Overstekken
        {
            get
            {
                return mOverstekken;
            }
            set
            {
                // Same copying as Belemmeringen.
                mOverstekken = new List<DhGeElement>(value.Count);
                for (int i = 0; i < value.Count; i++)
                    mOverstekken.Add(value[i].Copy() as DhGeElement);
            }
        }


        /// <summary>
        /// Returns the live list; BerekenDoorlaten replaces the list object, so a reference taken
        /// before DoeKozijnBerekeningen keeps the old list.
        /// </summary>
        public System.Collections.Generic.List<double> DoorlaatOppervlaktes
        {
            get
            {
                return mDoorlaatOppervlaktes;
            }
        }


        /// <summary>
        /// One value per passage for each run, in passage order.
        /// </summary>
        public System.Collections.Generic.List<double> GemiddeldeBelemmeringsHoeken
        {
            get
            {
                return mGemiddeldeBelemmeringsHoeken;
            }
        }

        public System.Collections.Generic.List<double> GemiddeldeOverstekHoeken
        {
            get
            {
                return mGemiddeldeOverstekHoeken;
            }
        }

        public double RelatieveOverstekHoogte
        {
            get
            {
                return mRelatieveOverstekHoogte;
            }
        }

        public double RelatieveBelemmeringsHoogte
        {
            get
            {
                return mRelatieveBelemmeringsHoogte;
            }
        }

        public double RelatieveBelemmeringsBreedte
        {
            get
            {
                return mRelatieveBelemmeringsBreedte;
            }
        }

        /// <summary>
        /// True when the left value came below the cap in the last plain (not cooling) width
        /// calculation.
        /// </summary>
        public bool RelatieveBelemmeringsBreedteZitLinks
        {
            get
            {
                return mRelatieveBelemmeringsBreedteZitLinks;
            }
        }

        public bool RelatieveBelemmeringsBreedteZitRechts
        {
            get
            {
                return mRelatieveBelemmeringsBreedteZitRechts;
            }
        }

        public double RelatieveBelemmeringsBreedteVoorKoeling
        {
            get
            {
                return mRelatieveBelemmeringsBreedteVoorKoeling;
            }
        }

        public bool RelatieveBelemmeringsBreedteVoorKoelingZitLinks
        {
            get
            {
                return mRelatieveBelemmeringsBreedteVoorKoelingZitLinks;
            }
        }

        public bool RelatieveBelemmeringsBreedteVoorKoelingZitRechts
        {
            get
            {
                return mRelatieveBelemmeringsBreedteVoorKoelingZitRechts;
            }
        }

        public List<int> GemiddeldeHoekBelemmeringen
        {
            get
            {
                return mGemiddeldeHoekBelemmeringen;
            }
        }

        public List<int> GemiddeldeHoekOverstekken
        {
            get
            {
                return mGemiddeldeHoekOverstekken;
            }
        }

        public List<int> RelatieveHoogteBelemmeringen
        {
            get
            {
                return mRelatieveHoogteBelemmeringen;
            }
        }

        public List<int> RelatieveHoogteOverstekken
        {
            get
            {
                return mRelatieveHoogteOverstekken;
            }
        }

        public List<int> RelatieveBreedteBelemmeringen
        {
            get
            {
                return mRelatieveBreedteBelemmeringen;
            }
        }

        public List<int> RelatieveBreedteBelemmeringenVoorKoeling
        {
            get
            {
                return mRelatieveBreedteBelemmeringenVoorKoeling;
            }
        }

        public double BelemmeringLinksAfstand 
        { 
            get 
            { 
                return mBelemmeringLinksAfstand; 
            } 
        }

        public double BelemmeringLinksBreedte
        {
            get
            {
                return mBelemmeringLinksBreedte;
            }
        }

        public double BelemmeringLinksHoogteverschil
        {
            get
            {
                return mBelemmeringLinksHoogteverschil;
            }
        }

        public double BelemmeringRechtsAfstand
        {
            get
            {
                return mBelemmeringRechtsAfstand;
            }
        }

        public double BelemmeringRechtsBreedte
        {
            get
            {
                return mBelemmeringRechtsBreedte;
            }
        }

        public double BelemmeringRechtsHoogteverschil
        {
            get
            {
                return mBelemmeringRechtsHoogteverschil;
            }
        }

        public double OverstekHoogteverschil
        {
            get
            {
                return mOverstekHoogteverschil;
            }
        }


        public double OverstekAfstand
        {
            get
            {
                return mOverstekAfstand;
            }
        }

        public double BelemmeringHoogteverschil
        {
            get
            {
                return mBelemmeringHoogteverschil;
            }
        }

        public double BelemmeringAfstand
        {
            get
            {
                return mBelemmeringAfstand;
            }
        }

        /// <summary>
        /// Checks the inputs and then runs the steps in a required order: the passage points must
        /// exist before the sweeps, and the classification must come before the sweeps and the EPN
        /// calls because the point collection filters obstacles by it.
        /// </summary>
        public void DoeKozijnBerekeningen()
        {
            // A missing or non-1D window location or a missing opening throws DhException; missing
            // glass is allowed and only leaves the passage results empty.
            if (mKozijnLokatie == null)
                throw new LorsaLin.DhException("Kozijn lokatie niet gevonden in Regelgeving Kozijnberekeningen");
            if (!(mKozijnLokatie is DhGe1DElement))
                throw new LorsaLin.DhException("Kozijn lokatie is geen 1D-element in Regelgeving Kozijnberekeningen");
            if (mKozijnGat == null)
                throw new LorsaLin.DhException("Kozijn gat niet gevonden in Regelgeving Kozijnberekeningen");

            // Sets mDoorlaatOppervlaktes and the two reference point lists with equal counts, or
            // leaves them untouched when there is no passage.
            BerekenDoorlaten();
            // Must run before any call that filters on ZijBelemmering or VoorBelemmering, because
            // those filters index mBelemmeringsClassificaties.
            ClassificeerBelemmeringen();

            // One obstruction angle and one overhang angle per passage, from the lowest-point and
            // mid-height reference of that passage; for example, two passages append two entries
            // to each average list.
            for (int i = 0; i < DoorlaatOppervlaktes.Count; i++)
            {
                double belemmeringsHoek = BerekenDaglichtBelemmering(mDoorlaatBelemmerPunten[i]);
                mGemiddeldeBelemmeringsHoeken.Add(belemmeringsHoek);
                double overstekHoek = BerekenDaglichtOverstek(mDoorlaatOverstekPunten[i]);
                mGemiddeldeOverstekHoeken.Add(overstekHoek);
            }

            // The false and true calls select the plain and cooling variants, which write separate
            // flags and separate index lists.
            mRelatieveBelemmeringsBreedte = BerekenEPNBelemmeringsBreedte(false);
            mRelatieveBelemmeringsBreedteVoorKoeling = BerekenEPNBelemmeringsBreedte(true);
            // Runs as the last obstruction calculation, so when obstacles exist
            // mBelemmeringHoogteverschil and mBelemmeringAfstand end up describing the EPN height
            // point.
            mRelatieveBelemmeringsHoogte = BerekenEPNBelemmeringsHoogte();
            mRelatieveOverstekHoogte = BerekenEPNOverstekHoogte();

        }        


        /// <summary>
        /// Puts the glass in its global position, cuts off everything above the passage height and
        /// above the overhang underside, and reduces what remains to passage areas with reference
        /// points; returns without changing the passage lists when there is no glass or nothing
        /// remains.
        /// </summary>
        private void BerekenDoorlaten()
        {
            if (mGlasVlakken == null)
                return;

            DhGeTransformatie kozijnTransformatie = GeefKozijnTransformatie();
            DhGeOppervlakken lGlasVlakken = null;
            // Only the outer faces of the glass element are used.
            if (mGlasVlakken is DhGe3DElement)
                lGlasVlakken = new DhGeOppervlakken((mGlasVlakken as DhGe3DElement).Buitenkant.Oppervlakken);
            else
                throw new LorsaLin.DhException("Glasvlakken zijn geen 3D-element in Regelgeving Kozijnberekeningen");
            // Non-module glass is given relative to the opening and goes through the full window
            // transformation.
            if (!KozijnModuleKozijn)
                lGlasVlakken.Transformeer(kozijnTransformatie);
            else
            {
                // KozijnModuleKozijn is al goed georienteerd

                // Controleer of KozijnModuleKozijn goede diepte heeft
                if (lGlasVlakken.BoundingBox.Diepte == 0)
                {
                    // A module window whose bounding box has zero depth is turned 90 degrees about
                    // the X axis through the origin before it is moved.
                    DhGeTransformatie orientatieVoorDiepte = new DhGeTransformatie();
                    orientatieVoorDiepte.RoteerX(DhGeRichting.GradNaarRad(90), new DhGePunt(0, 0, 0));
                    lGlasVlakken.Transformeer(orientatieVoorDiepte);


                }

                // verplaats het KozijnModuleKozijn naar KozijnLokatie
                DhGeTransformatie verplaatsNaarLokatie = new DhGeTransformatie();
                // Moves by the window point taken as a vector, so the module's local origin lands
                // on GeefKozijnPunt.
                verplaatsNaarLokatie.Verplaats(GeefKozijnPunt());
                lGlasVlakken.Transformeer(verplaatsNaarLokatie);
            }

            // Berekening:
            // 1) open doorlaat is gedefinieerd als de ruimte onder 1200 mm, probleem is dat dit ook moet werken voor 
            //    kozijnen aan de buitenkant. Daarom knippen we af boven daglichthoogte+600
            // 2) overstekken mogen alleen beperken vanaf daglicthoogte+600 (bij vensterbanken moet dit natuurlijk ook)
            // 3) bij kieper ramen moet teveel kantelende ramen ook bij overstekken worden meegenomen
            DhGeRichting kozijnRichting = GeefKozijnRichting();
            // The cut plane is horizontal at VloerHoogte plus 1200 for tilts up to 75 degrees and
            // plus 600 otherwise; for example, VloerHoogte 3000 with HellingsHoek 90 cuts at 3600,
            // and with HellingsHoek 45 at 4200.
            DhGeBasisVlakPlat doorlaatBasisVlak = null;
            if (HellingsHoek <= mMaximumHellingsHoekNaarBinnen)
                doorlaatBasisVlak = new DhGeBasisVlakPlat(-DhGeRichting.ZAs(), new DhGePunt(0, 0, mMinimaleDoorlaatHoogteNaarBinnen + mVloerHoogte));
            else
                doorlaatBasisVlak = new DhGeBasisVlakPlat(-DhGeRichting.ZAs(), new DhGePunt(0, 0, mMinimaleDoorlaatHoogte + mVloerHoogte));
            // Calls KapAf on DhGeOppervlakken directly, so this cut never goes through the static
            // cache.
            lGlasVlakken = lGlasVlakken.KapAf(doorlaatBasisVlak);
            // HoekX gives the window direction's angle, used to rotate the glass and the points to
            // and from a frame aligned with the X axis.
            double kozijnHoekZ = kozijnRichting.HoekX();
            DhGePunt kozijnLokatiePunt = GeefKozijnPunt();

            // bij oversteken en overstekgaten worden ook oppervlakken opzij niet meegenomen in de doorlaat
            if (mOverstekken != null && mOverstekken.Count > 0 && lGlasVlakken.Count > 0)
            {
                // Overhangs are cut to the glass width, and the glass is then cut at the lowest z
                // of what remains of them.
                DhGeBoundingBox glasVlakkenBoundingBox = lGlasVlakken.BoundingBox;
                DhGeBasisVlakPlat overstekLangsVlak = new DhGeBasisVlakPlat(kozijnRichting, DhGeRichting.ZAs(), glasVlakkenBoundingBox.Midden);
                DhGeTransformatie roteerVoorZijKantStapelhoogte = new DhGeTransformatie();
                roteerVoorZijKantStapelhoogte.RoteerZ((Math.PI / 2));
                DhGeRichting richtingBinnenKant = new DhGeRichting(kozijnRichting);
                roteerVoorZijKantStapelhoogte.Transformeer(richtingBinnenKant); // nu staat deze dwars op kozijn min z-richting
                // For module windows the glass box is first rotated by the window angle about the
                // window point, before its corners define the two side planes.
                if (KozijnModuleKozijn)
                {
                    DhGeTransformatie roteerVoorHoekPerKozijnPerModuleKozijn = new DhGeTransformatie();
                    roteerVoorHoekPerKozijnPerModuleKozijn.RoteerZ(kozijnHoekZ, kozijnLokatiePunt);
                    glasVlakkenBoundingBox = glasVlakkenBoundingBox.Transformeer(roteerVoorHoekPerKozijnPerModuleKozijn);
                }
                // Side planes through the lower front left and right corners with opposite Z
                // signs, so together they bound the overhang parts to the width of the glass.
                DhGeBasisVlakPlat overstekOnderVanVoorKant = new DhGeBasisVlakPlat(richtingBinnenKant, -DhGeRichting.ZAs(), glasVlakkenBoundingBox.LinksOnderVoor);
                DhGeBasisVlakPlat overstekOnderVanAchterKant = new DhGeBasisVlakPlat(richtingBinnenKant, DhGeRichting.ZAs(), glasVlakkenBoundingBox.RechtsOnderVoor);

                DhGeBoundingBox bboverstekken = new DhGeBoundingBox();
                for (int i = 0; i < mOverstekken.Count; i++)
                {
                    DhGeOppervlakken oppervlakkenOverstekGat = null;
                    if (mOverstekken[i] is DhGe3DElement)
                        oppervlakkenOverstekGat = (mOverstekken[i] as DhGe3DElement).Buitenkant.Oppervlakken;
                    else
                        throw new LorsaLin.DhException("Overstek is geen 3D-element in Regelgeving Kozijnberekeningen");
                    // Each overhang's outer faces are cut by both side planes and by the vertical
                    // plane through the glass middle.
                    DhGeOppervlakken oppervlakkenOverstek = oppervlakkenOverstekGat.KapAf(overstekOnderVanVoorKant);
                    oppervlakkenOverstek = oppervlakkenOverstek.KapAf(overstekOnderVanAchterKant);
                    oppervlakkenOverstek = oppervlakkenOverstek.KapAf(overstekLangsVlak); // beperkt oppervlakken van overstekgaten waardoor Melkmeisje fout kan gaan
                    // An overhang with nothing left after cutting does not widen the united box.
                    if (oppervlakkenOverstek != null && oppervlakkenOverstek.Count > 0)
                        bboverstekken.Verenig(oppervlakkenOverstek.BoundingBox);
                }
                // The glass is cut by a horizontal plane at the lowest z of the united overhang
                // box; an empty box leaves the glass as it is.
                if (mOverstekken.Count > 0 && !bboverstekken.Empty)
                {
                    DhGeBasisVlakPlat overstekOnderBottemVlak = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), bboverstekken.RechtsOnderVoor);
                    lGlasVlakken = lGlasVlakken.KapAf(overstekOnderBottemVlak);
                }
            }

            if (lGlasVlakken.Count == 0)
                return; // geen doorlaat binnen huidige snijvlakken, oppervlaktes zijn dan ook 0

            // Non-module glass is rotated by minus the window angle about the window point, so
            // bounding box x runs along the window.
            DhGeTransformatie naarKozijnLokatie = new DhGeTransformatie();
            naarKozijnLokatie.RoteerZ(-kozijnHoekZ, kozijnLokatiePunt);
            if (!KozijnModuleKozijn)
                lGlasVlakken.Transformeer(naarKozijnLokatie);

            // The opposite rotation, used to put the passage points back in global orientation.
            DhGeTransformatie naarDoorlaatVisualisaties = new DhGeTransformatie();
            naarDoorlaatVisualisaties.RoteerZ(kozijnHoekZ, kozijnLokatiePunt);

            // Per-face boxes and areas are kept for the split test below and for the per-face
            // points.
            DhGeBoundingBox doorlaatBoundingBox = new DhGeBoundingBox();
            double totaleDoorlaatOppervlakte = 0;
            List<DhGeBoundingBox> glasDeelVlakkenBoundingBoxes = new List<DhGeBoundingBox>(lGlasVlakken.Count);
            List<double> glasDeelVlakkenOppervlaktes = new List<double>(lGlasVlakken.Count);

            for (int i = 0; i < lGlasVlakken.Count; i++)
            {
                glasDeelVlakkenBoundingBoxes.Add(lGlasVlakken[i].BoundingBox);
                doorlaatBoundingBox.Verenig(lGlasVlakken[i].BoundingBox);
                double doorlaatOpppervlakte = lGlasVlakken[i].Oppervlakte();
                glasDeelVlakkenOppervlaktes.Add(doorlaatOpppervlakte);
                totaleDoorlaatOppervlakte += doorlaatOpppervlakte;
            }

            DhGePunt bbmidden = doorlaatBoundingBox.Midden;
            double topMelkmeisje = 0;
            // Only faces whose lowest z is at or above the middle z of the united box count; a
            // face crossing the middle adds nothing.
            for (int i = 0; i < lGlasVlakken.Count; i++)
            {
                if (glasDeelVlakkenBoundingBoxes[i].ZMin >= bbmidden.z)
                    topMelkmeisje += glasDeelVlakkenOppervlaktes[i];
            }

            // For example, a total of 2.0 with 0.5 wholly in the upper half gives 0.5 > 0.2 * 2.0
            // = 0.4, so every face becomes its own passage.
            if (topMelkmeisje > mMelkmeisjeFactor * totaleDoorlaatOppervlakte)
            {
                mDoorlaatBelemmerPunten = new DhGePunten(lGlasVlakken.Count);
                mDoorlaatOverstekPunten = new DhGePunten(lGlasVlakken.Count);
                for (int i = 0; i < lGlasVlakken.Count; i++)
                {
                    // Each point sits at the face's x middle and smallest y; the obstruction point
                    // takes the lowest z and the overhang point the middle z.
                    double xMidden = (glasDeelVlakkenBoundingBoxes[i].XMin + glasDeelVlakkenBoundingBoxes[i].XMax) / 2;
                    double y = glasDeelVlakkenBoundingBoxes[i].YMin;
                    double zLaagste = glasDeelVlakkenBoundingBoxes[i].ZMin;
                    double zMidden = (glasDeelVlakkenBoundingBoxes[i].ZMin + glasDeelVlakkenBoundingBoxes[i].ZMax) / 2;
                    DhGePunt belemmerPunt = new DhGePunt(xMidden, y, zLaagste);
                    mDoorlaatBelemmerPunten.Add(belemmerPunt);
                    DhGePunt overstekPunt = new DhGePunt(xMidden, y, zMidden);
                    mDoorlaatOverstekPunten.Add(overstekPunt);
                }
                // The points are turned back to global orientation, and the per-face areas replace
                // mDoorlaatOppervlaktes, keeping one area per point pair.
                mDoorlaatBelemmerPunten.Transformeer(naarDoorlaatVisualisaties);
                mDoorlaatOverstekPunten.Transformeer(naarDoorlaatVisualisaties);
                mDoorlaatOppervlaktes = glasDeelVlakkenOppervlaktes;
            }
            else
            {
                // Otherwise a single passage is built from the united box, carrying the total
                // area.
                mDoorlaatBelemmerPunten = new DhGePunten(1);
                mDoorlaatOverstekPunten = new DhGePunten(1);
                mDoorlaatOppervlaktes = new List<double>(1);
                double xMidden = (doorlaatBoundingBox.XMin + doorlaatBoundingBox.XMax) / 2;
                double y = doorlaatBoundingBox.YMin;
                double zLaagste = doorlaatBoundingBox.ZMin;
                double zMidden = (doorlaatBoundingBox.ZMin + doorlaatBoundingBox.ZMax) / 2;
                DhGePunt belemmerPunt = new DhGePunt(xMidden, y, zLaagste);
                mDoorlaatBelemmerPunten.Add(belemmerPunt);
                DhGePunt overstekPunt = new DhGePunt(xMidden, y, zMidden);
                mDoorlaatOverstekPunten.Add(overstekPunt);
                mDoorlaatBelemmerPunten.Transformeer(naarDoorlaatVisualisaties);
                mDoorlaatOverstekPunten.Transformeer(naarDoorlaatVisualisaties);
                mDoorlaatOppervlaktes.Add(totaleDoorlaatOppervlakte);
            }
        }

        /// <summary>
        /// Averages the obstruction elevation angle over the horizontal sectors around the passage
        /// point and returns mMinimaleBelemmeringsHoek when there are no obstacles; for example,
        /// nine sectors at the 20-degree floor and one at 45 give (9 * 20 + 45) / 10 = 22.5.
        /// </summary>
        private double BerekenDaglichtBelemmering(DhGePunt DoorlaatBelemmerPunt)
        {
            if (mBelemmeringen == null)
                return mMinimaleBelemmeringsHoek;
            if (mBelemmeringen.Count == 0)
                return mMinimaleBelemmeringsHoek;

            double startHoek = mBelemmeringsStartHoek;
            double sectorStapHoek = mAantalBelemmeringsSectoren;

            double daglichtHoek = 0;

            DhGeRichting KozijnGatRichting = GeefKozijnRichting();
            DhGeTransformatie StartTransformatie = new DhGeTransformatie();
            // The same transformation receives every RoteerZ, so after the initial 40 degrees each
            // loop turn adds 10, and sector i spans 40 + 10i to 50 + 10i degrees from the window
            // direction.
            StartTransformatie.RoteerZ(DhGeRichting.GradNaarRad(startHoek));
            DhGeRichting VanRichting = new DhGeRichting(KozijnGatRichting);
            // VanVlak is built while VanRichting still equals the window direction, and it serves
            // as the reference plane for every sector.
            DhGeBasisVlakPlat VanVlak = new DhGeBasisVlakPlat(VanRichting, DhGeRichting.ZAs(), DoorlaatBelemmerPunt);
            StartTransformatie.Transformeer(VanRichting);

            for (int i = 0; i < mAantalBelemmeringsSectoren; i++)
            {
                StartTransformatie.RoteerZ(DhGeRichting.GradNaarRad(sectorStapHoek));
                DhGeRichting TotRichting = new DhGeRichting(KozijnGatRichting);
                StartTransformatie.Transformeer(TotRichting);
                // The two sector planes have opposite Z signs, so the two cuts bound the wedge
                // from both sides.
                DhGeBasisVlakPlat VanKapVlak1 = new DhGeBasisVlakPlat(VanRichting, DhGeRichting.ZAs(), DoorlaatBelemmerPunt);
                DhGeBasisVlakPlat VanKapVlak2 = new DhGeBasisVlakPlat(TotRichting, -DhGeRichting.ZAs(), DoorlaatBelemmerPunt);

                int belemmeringsIndex;
                // The AlleBelemmeringen filter keeps every obstacle not classed
                // OnzinnigeBelemmering; VanVlak is also passed as a third cutting plane.
                double belemmingsHoogte = BerekenBelemmeringsHoogte(eBelemmeringsClassificatie.AlleBelemmeringen, VanKapVlak1, VanKapVlak2, DoorlaatBelemmerPunt, VanVlak, out belemmeringsIndex);

                double onderhoek;
                // MaxValue marks a point lying in the reference plane and counts as 90 degrees;
                // otherwise the ratio becomes an angle, so a ratio of 0.6 gives about 31 degrees.
                if (belemmingsHoogte == double.MaxValue)
                    onderhoek = 90.0;
                else
                    onderhoek = DhGeRichting.RadNaarGrad(Math.Atan(belemmingsHoogte));

                // Angles at or below 20 become 20 and their obstacle is not recorded; a sector
                // with no points has ratio 0, angle 0, and so counts as 20.
                if (onderhoek <= mMinimaleBelemmeringsHoek)
                    onderhoek = mMinimaleBelemmeringsHoek;
                else if (!mGemiddeldeHoekBelemmeringen.Contains(belemmeringsIndex))
                    mGemiddeldeHoekBelemmeringen.Add(belemmeringsIndex);                

                daglichtHoek += onderhoek;

                // The end direction of this sector is the start direction of the next.
                VanRichting = TotRichting;
            }

            return daglichtHoek / mAantalBelemmeringsSectoren;
        }

        /// <summary>
        /// Same sweep for overhangs, with 8 sectors of 15 degrees from 30, the angle atan(distance
        /// / height) and a floor of 0; returns 0 when there are no overhangs. For example, an
        /// overhang edge 1 out and 2 above gives atan(0.5), about 26.6 degrees.
        /// </summary>
        private double BerekenDaglichtOverstek(DhGePunt DoorlaatOverstekPunt)
        {
            if (mOverstekken == null)
                return 0;
            if (mOverstekken.Count == 0)
                return 0;

            double startHoek = mOverstekStartHoek;
            double sectorStapHoek = 15.0;

            double daglichtHoek = 0;

            DhGeRichting KozijnGatRichting = GeefKozijnRichting();
            DhGeTransformatie StartTransformatie = new DhGeTransformatie();
            StartTransformatie.RoteerZ(DhGeRichting.GradNaarRad(startHoek));
            DhGeRichting VanRichting = new DhGeRichting(KozijnGatRichting);
            DhGeBasisVlakPlat VanVlak = new DhGeBasisVlakPlat(VanRichting, DhGeRichting.ZAs(), DoorlaatOverstekPunt);
            StartTransformatie.Transformeer(VanRichting);

            for (int i = 0; i < mAantalOverstekSectoren; i++)
            {
                StartTransformatie.RoteerZ(DhGeRichting.GradNaarRad(sectorStapHoek));
                DhGeRichting TotRichting = new DhGeRichting(KozijnGatRichting);
                StartTransformatie.Transformeer(TotRichting);
                DhGeBasisVlakPlat VanKapVlak1 = new DhGeBasisVlakPlat(VanRichting, DhGeRichting.ZAs(), DoorlaatOverstekPunt);
                DhGeBasisVlakPlat VanKapVlak2 = new DhGeBasisVlakPlat(TotRichting, -DhGeRichting.ZAs(), DoorlaatOverstekPunt);

                int overstekIndex = -1;
                double overstekHoogte = BerekenOverstekHoogte(VanKapVlak1, VanKapVlak2, DoorlaatOverstekPunt, VanVlak, out overstekIndex);

                double onderhoek = 0;
                if (overstekHoogte == double.MaxValue)
                    onderhoek = 90.0;
                else
                    onderhoek = DhGeRichting.RadNaarGrad(Math.Atan(overstekHoogte));

                // Any angle above 0 records its overhang, while an empty sector gives 0 and
                // records nothing.
                if (onderhoek <= mMinimaleOverstekHoek)
                    onderhoek = mMinimaleOverstekHoek;
                else if (!mGemiddeldeHoekOverstekken.Contains(overstekIndex))
                    mGemiddeldeHoekOverstekken.Add(overstekIndex);

                daglichtHoek += onderhoek;

                VanRichting = TotRichting;
            }

            // For example, sectors summing to 160 degrees give 160 / 8 = 20.
            return daglichtHoek / mAantalOverstekSectoren;
        }

        /// <summary>
        /// Finds the steepest height-over-distance ratio among VoorBelemmering obstacles within the
        /// strip in front of the opening, measured from the opening's middle point, and clamps it
        /// to 0.36..100.
        /// </summary>
        private double BerekenEPNBelemmeringsHoogte()
        {
            if (mBelemmeringen == null)
                return mMinimaleRelatieveBelemmeringsHoogte;
            if (mBelemmeringen.Count == 0)
                return mMinimaleRelatieveBelemmeringsHoogte;

            DhGeTransformatie KozijnTransformatie = GeefKozijnTransformatie();
            DhGeBoundingBox KozijnBoundingBox = mKozijnGat.BoundingBox;

            DhGePunt BelemmeringsPunt = KozijnBoundingBox.Midden;
            // The side points move inward by four point tolerances along x before the
            // transformation, so the strip is slightly narrower than the opening.
            DhGePunt ZijPunt1 = KozijnBoundingBox.LinksOnderVoor + new DhGePunt(4 * DhGePunt.PuntTolerantie, 0, 0);
            DhGePunt ZijPunt2 = KozijnBoundingBox.RechtsOnderVoor - new DhGePunt(4 * DhGePunt.PuntTolerantie, 0, 0);
            KozijnTransformatie.Transformeer(BelemmeringsPunt);
            KozijnTransformatie.Transformeer(ZijPunt1);
            KozijnTransformatie.Transformeer(ZijPunt2);

            DhGeRichting KozijnGatRichting = GeefKozijnRichting();
            // Vertical plane along the window through the middle point; distances are measured
            // from it, and it also cuts the obstacle faces.
            DhGeBasisVlakPlat KozijnVlak = new DhGeBasisVlakPlat(KozijnGatRichting, DhGeRichting.ZAs(), BelemmeringsPunt);

            DhGeTransformatie ZijTransformatie = new DhGeTransformatie();
            ZijTransformatie.RoteerZ((Math.PI / 2));
            DhGeRichting ZijRichting = new DhGeRichting(KozijnGatRichting);
            // The window direction turned 90 degrees about Z gives the horizontal across-window
            // direction for the side planes.
            ZijTransformatie.Transformeer(ZijRichting);

            // Opposite Z signs make the two side planes face each other, bounding the strip
            // between them.
            DhGeBasisVlakPlat ZijVlak1 = new DhGeBasisVlakPlat(ZijRichting, -DhGeRichting.ZAs(), ZijPunt1);
            DhGeBasisVlakPlat ZijVlak2 = new DhGeBasisVlakPlat(ZijRichting, DhGeRichting.ZAs(), ZijPunt2);

            int belemmeringsIndex;
            double belemmingsHoogte = BerekenBelemmeringsHoogte(eBelemmeringsClassificatie.VoorBelemmering, ZijVlak1, ZijVlak2, BelemmeringsPunt, KozijnVlak, out belemmeringsIndex);
            
            // For example, a ratio of 0.2 is raised to 0.36 and one of 250 is lowered to 100, and
            // in both cases the stored difference and distance are reset to 0 and no index is
            // recorded; 1.5 is kept and its obstacle recorded.
            if (belemmingsHoogte <= mMinimaleRelatieveBelemmeringsHoogte)
            {
                mBelemmeringHoogteverschil = 0;
                mBelemmeringAfstand = 0;
                belemmingsHoogte = mMinimaleRelatieveBelemmeringsHoogte;
            }
            else if (belemmingsHoogte >= mMaximaleRelatieveBelemmeringsHoogte)
            {
                mBelemmeringHoogteverschil = 0;
                mBelemmeringAfstand = 0;
                belemmingsHoogte = mMaximaleRelatieveBelemmeringsHoogte;
            }
            else if (!mRelatieveHoogteBelemmeringen.Contains(belemmeringsIndex))
                mRelatieveHoogteBelemmeringen.Add(belemmeringsIndex);
                

            return belemmingsHoogte;
        }

        private double BerekenEPNOverstekHoogte()
        {
            if (mOverstekken == null)
                return mMaximaleRelatieveOverstekHoogte;
            if (mOverstekken.Count == 0)
                return mMaximaleRelatieveOverstekHoogte;

            // The reference and side points come from the opening's box without the inward shift
            // used for obstacles, and they are copied before being transformed.
            DhGeTransformatie KozijnTransformatie = GeefKozijnTransformatie();
            DhGeBoundingBox KozijnBoundingBox = mKozijnGat.BoundingBox;

            DhGePunt OverstekPunt = (KozijnBoundingBox.Midden).Copy() as DhGePunt;
            DhGePunt ZijPunt1 = (KozijnBoundingBox.LinksOnderVoor).Copy() as DhGePunt;
            DhGePunt ZijPunt2 = (KozijnBoundingBox.RechtsOnderVoor).Copy() as DhGePunt;
            KozijnTransformatie.Transformeer(OverstekPunt);
            KozijnTransformatie.Transformeer(ZijPunt1);
            KozijnTransformatie.Transformeer(ZijPunt2);

            DhGeRichting KozijnGatRichting = GeefKozijnRichting();
            DhGeBasisVlakPlat KozijnVlak = new DhGeBasisVlakPlat(KozijnGatRichting, DhGeRichting.ZAs(), OverstekPunt);

            DhGeTransformatie ZijTransformatie = new DhGeTransformatie();
            ZijTransformatie.RoteerZ((Math.PI / 2));
            DhGeRichting ZijRichting = new DhGeRichting(KozijnGatRichting);
            ZijTransformatie.Transformeer(ZijRichting);

            DhGeBasisVlakPlat ZijVlak1 = new DhGeBasisVlakPlat(ZijRichting, -DhGeRichting.ZAs(), ZijPunt1);
            DhGeBasisVlakPlat ZijVlak2 = new DhGeBasisVlakPlat(ZijRichting, DhGeRichting.ZAs(), ZijPunt2);

            int overstekIndex;
            double overstekHoogte = BerekenOverstekHoogte(ZijVlak1, ZijVlak2, OverstekPunt, KozijnVlak, out overstekIndex);
            
            double relatieveHoogte;
            // The collected ratio is distance over height, so its inverse is height over distance,
            // while a ratio below tolerance, including the no-point result 0, gives 1; for
            // example, ratio 2 gives 0.5 and records the overhang, ratio 0.8 gives 1.25 and is
            // capped to 1, and MaxValue gives a value near 0 that is recorded.
            if (overstekHoogte < DhGeRichting.HoekTolerantie)
                relatieveHoogte = 1;
            else
                relatieveHoogte = (1 / overstekHoogte);
            
            if (relatieveHoogte >= mMaximaleRelatieveOverstekHoogte)
                relatieveHoogte = mMaximaleRelatieveOverstekHoogte;
            else if (!mRelatieveHoogteOverstekken.Contains(overstekIndex))
                mRelatieveHoogteOverstekken.Add(overstekIndex);

            return relatieveHoogte;
        }

        /// <summary>
        /// Computes the left and right side values and returns the smaller capped one, setting the
        /// flags of the plain or cooling variant as chosen by VoorKoeling.
        /// </summary>
        private double BerekenEPNBelemmeringsBreedte(bool VoorKoeling)
        {
            if (mBelemmeringen == null)
                return mMaximaleRelatieveBelemmeringsBreedte;
            if (mBelemmeringen.Count == 0)
                return mMaximaleRelatieveBelemmeringsBreedte;

            DhGeTransformatie KozijnTransformatie = GeefKozijnTransformatie();
            DhGeBoundingBox KozijnBoundingBox = mKozijnGat.BoundingBox;

            DhGePunt BelemmeringsPunt = KozijnBoundingBox.Midden;
            // The side points move outward by four tolerances and take the middle point's y before
            // the transformation; BovenPunt is the opening's upper left front corner.
            DhGePunt ZijPunt1 = KozijnBoundingBox.LinksOnderVoor - new DhGePunt(4 * DhGePunt.PuntTolerantie, 0, 0);
            ZijPunt1.y = BelemmeringsPunt.y;
            DhGePunt ZijPunt2 = KozijnBoundingBox.RechtsOnderVoor + new DhGePunt(4 * DhGePunt.PuntTolerantie, 0, 0);
            ZijPunt2.y = BelemmeringsPunt.y;
            DhGePunt BovenPunt = KozijnBoundingBox.LinksBovenVoor;
            KozijnTransformatie.Transformeer(BelemmeringsPunt);
            KozijnTransformatie.Transformeer(ZijPunt1);
            KozijnTransformatie.Transformeer(ZijPunt2);
            KozijnTransformatie.Transformeer(BovenPunt);

            DhGeRichting KozijnGatRichting = GeefKozijnRichting();
            // This plane does not cut anything; BerekenZijBelemmeringsBreedte only uses its
            // Normaal to split the limiting point's offset.
            DhGeBasisVlakPlat KozijnVlak = new DhGeBasisVlakPlat(-KozijnGatRichting, DhGeRichting.ZAs(), BelemmeringsPunt);

            DhGeTransformatie ZijTransformatie = new DhGeTransformatie();
            ZijTransformatie.RoteerZ((Math.PI / 2));
            DhGeRichting ZijRichting = new DhGeRichting(KozijnGatRichting);
            ZijTransformatie.Transformeer(ZijRichting);

            // The Z signs are swapped compared with BerekenEPNBelemmeringsHoogte, and each plane
            // is used alone for its own side.
            DhGeBasisVlakPlat ZijVlak1 = new DhGeBasisVlakPlat(ZijRichting, DhGeRichting.ZAs(), ZijPunt1);
            DhGeBasisVlakPlat ZijVlak2 = new DhGeBasisVlakPlat(ZijRichting, -DhGeRichting.ZAs(), ZijPunt2);

            DhGeBasisVlakPlat KoelingsVlak = null;
            // For cooling, a horizontal plane 2500 above the window top is the second cut, so a
            // top at 2600 cuts at 5100; otherwise null is passed and Verzamel3DElementenPunten
            // skips it.
            if (VoorKoeling)
            {
                double koelingsHoogte = BovenPunt.z + mMinimumExtraHoogteKoeling;
                KoelingsVlak = new DhGeBasisVlakPlat(DhGeRichting.XAs(), -DhGeRichting.YAs(), new DhGePunt(0, 0, koelingsHoogte));
            }

            double zijBelemmeringLinks = BerekenZijBelemmeringsBreedte(KozijnVlak, ZijVlak1, KoelingsVlak, BelemmeringsPunt, ZijPunt1, BovenPunt, true, VoorKoeling);
            double zijBelemmeringRechts = BerekenZijBelemmeringsBreedte(KozijnVlak, ZijVlak2, KoelingsVlak, BelemmeringsPunt, ZijPunt2, BovenPunt, false, VoorKoeling);

            if (VoorKoeling)
            {
                // A side is flagged when its value is below the cap and otherwise set to the cap;
                // for example, left 1.2 and right 3.73 give flags true and false and a result of
                // 1.2.
                mRelatieveBelemmeringsBreedteVoorKoelingZitLinks = zijBelemmeringLinks < mMaximaleRelatieveBelemmeringsBreedte;
                if (!mRelatieveBelemmeringsBreedteVoorKoelingZitLinks)
                    zijBelemmeringLinks = mMaximaleRelatieveBelemmeringsBreedte;
                mRelatieveBelemmeringsBreedteVoorKoelingZitRechts = zijBelemmeringRechts < mMaximaleRelatieveBelemmeringsBreedte;
                if (!mRelatieveBelemmeringsBreedteVoorKoelingZitRechts)
                    zijBelemmeringRechts = mMaximaleRelatieveBelemmeringsBreedte;
            }
            else
            {
                mRelatieveBelemmeringsBreedteZitLinks = zijBelemmeringLinks < mMaximaleRelatieveBelemmeringsBreedte;
                if (!mRelatieveBelemmeringsBreedteZitLinks)
                    zijBelemmeringLinks = mMaximaleRelatieveBelemmeringsBreedte;
                mRelatieveBelemmeringsBreedteZitRechts = zijBelemmeringRechts < mMaximaleRelatieveBelemmeringsBreedte;
                if (!mRelatieveBelemmeringsBreedteZitRechts)
                    zijBelemmeringRechts = mMaximaleRelatieveBelemmeringsBreedte;
            }
            if (zijBelemmeringLinks <= zijBelemmeringRechts)
                return zijBelemmeringLinks;
            return zijBelemmeringRechts;
        }

        /// <summary>
        /// Places every obstacle point in the local frame of the right side plane, finds each
        /// obstacle's extent across the opening width and its smallest local x, and assigns one
        /// class per obstacle.
        /// </summary>
        private void ClassificeerBelemmeringen()
        {
            // Deze functie bepaalt de classificatie van de belemmeringen ten opzichte van het belemmeringsgat
            // Resultaat wordt opgeslagen in mBelemmeringsClassificaties een lijst zelfde lengte als mBelemmeringen
            // Dit gebeurt als volgt:
            // 1) bereken de ZXvlaktransformatie horende bij kozijngat en belemmeringslocatie
            // 2) alle belemmeringen worden op het vlak opgedeeld in punten met reeks van meer dan 10 punten op een regel
            // 3) alle belemmeringen worden op het vlak getransformeerd naar het lokale kozijngatvlak
            // 4) dat vlak wordt tweemaal gecopieerd als links- en rechtsboven copieen, waarbij vlak links ge-Y = belemmeringslocatie-Y + 1 is en
            //    rechts ge-Y = belemmeringslocaite-Y - 1 is.
            // 5) alle punten die tussen de diepten van de boven copieen links- en rechtsboven vallen worden tezamen met hun belemmeringsindex verzameld
            // 6) op het lokale vlak (dus met belemmeringslocatie-Y = 0) gebeurt nu het classificeren met de volgende regels:
            //    6.1) dan worden alle punten gefilterd waar lokale Y kleiner is dan 0
            //    6.2) punten van de belemmering t.o.v. KozijnGat worden verzameld, signed verschil in Z tussen kozijngatlokatie Z (=0) en langste lijn van het kozijn
            // 6e-a)   vanuid belemmeringslokatie onderzocht welke punten het meest links- en rechtsboven liggen (naar boven kijkende is de heen-en-weer-rechtsboven-lijn)
            //    6.4) van alle punten naar links- en rechtsboven wordt het grootste hoogteverschil over alle belemmeringen genoteerd, als minimumwaarden worden
            //         minimale en maximale diepte gekozen
            //    6.5) nu gaan door alle belemmeringen heen en classificeren zij als: belemmering, tegen, onder of boven

            // Transformeer de punten naar het lokale vlak door eerst de belemmeringslokatie in het KozijnGat uit te rekenen en
            // dan vandaar uit het lokale vlak te bepalen.
            if (mBelemmeringen == null)
                return;
            if (mBelemmeringen.Count == 0)
                return;

            // Bepaal de transformatie waarbij Z-as punten naar het kozijngat liggen en hier de X-as parallel is met de langse as van het kozijngat en de belemmeringslokatie in het kozijn op 0, 0 (ook Z=0) ligt
            // bereken het vlak hierbij
            DhGeTransformatie KozijnTransformatie = GeefKozijnTransformatie();
            DhGeBoundingBox KozijnBoundingBox = mKozijnGat.BoundingBox;

            // Unlike the EPN methods, the side points are the opening's lower corners with no
            // tolerance shift, with y taken from the middle point.
            DhGePunt BelemmeringsPunt = KozijnBoundingBox.Midden;
            DhGePunt ZijPunt1 = KozijnBoundingBox.LinksOnderVoor;
            ZijPunt1.y = BelemmeringsPunt.y;
            DhGePunt ZijPunt2 = KozijnBoundingBox.RechtsOnderVoor;
            ZijPunt2.y = BelemmeringsPunt.y;
            DhGePunt BovenPunt = KozijnBoundingBox.LinksBovenVoor;
            KozijnTransformatie.Transformeer(BelemmeringsPunt);
            KozijnTransformatie.Transformeer(ZijPunt1);
            KozijnTransformatie.Transformeer(ZijPunt2);
            KozijnTransformatie.Transformeer(BovenPunt);

            DhGeRichting KozijnGatRichting = GeefKozijnRichting();
            DhGeTransformatie ZijTransformatie = new DhGeTransformatie();
            ZijTransformatie.RoteerZ((Math.PI / 2));
            DhGeRichting ZijRichting = new DhGeRichting(KozijnGatRichting);
            ZijTransformatie.Transformeer(ZijRichting);
            DhGeBasisVlakPlat ZijVlak1 = new DhGeBasisVlakPlat(ZijRichting, -DhGeRichting.ZAs(), ZijPunt1);
            DhGeBasisVlakPlat ZijVlak2 = new DhGeBasisVlakPlat(ZijRichting, DhGeRichting.ZAs(), ZijPunt2);

            // Bereken de puntenvelden van alle punten die in het lokale kozijngatvlak gelegen zijn
            DhGePunten BelemmeringsPunten = new DhGePunten();
            List<int> BelemmeringsIndexen = new List<int>();
            // All obstacles with no third plane; on a first run mBelemmeringsClassificaties is
            // null, so none are skipped.
            Verzamel3DElementenPunten(mBelemmeringen, eBelemmeringsClassificatie.AlleBelemmeringen, ZijVlak1, ZijVlak2, null, BelemmeringsPunten, BelemmeringsIndexen);

            // Transformeer alle punten naar het lokale parallelle kozijngatvlak
            DhGeTransformatie ZijTransformatie2 = ZijVlak2.NaarLokaal;
            // In ZijVlak2's local frame, z is the coordinate across that plane, so it measures
            // position along the window width.
            BelemmeringsPunten.Transformeer(ZijTransformatie2);

            DhGePunt lZijVlak1Punt = ZijPunt1.Copy() as DhGePunt;
            ZijTransformatie2.Transformeer(lZijVlak1Punt);
            // Zal and Zah are the local z of the left and right side points and bound the opening
            // along that coordinate; ZijPunt2 lies on ZijVlak2 itself.
            double lokaleBelemmeringZal = lZijVlak1Punt.z;
            DhGePunt lZijVlak2Punt = ZijPunt2.Copy() as DhGePunt;
            ZijTransformatie2.Transformeer(lZijVlak2Punt);
            double lokaleBelemmeringZah = lZijVlak2Punt.z;
            // INFO: Wanneer lokaleBelemmeringZal.z > lokaleBelemmeringZah zijn belemmeringsindexen van links en rechts niet gelijk
            // Zij zouden altijd wel geclassificeerd moeten worden als 'zij'

            // Creeerd 2 lijsten die zal houden waar punten zich vinden t.o.v. het lokale kozijngatvlak, en waar dus een belemmering eindigt
            // Dit wordt gedaan door minimale en maximale belemmeringshoogte te zoeken
            List<double> BelemmeringsLinksAh = new List<double>(mBelemmeringen.Count);
            // Whatever their names, BelemmeringsLinksAh collects each obstacle's smallest local z
            // and BelemmeringsRechtsAl its largest, while the two X lists collect the smallest and
            // largest local x.
            List<double> BelemmeringsRechtsAl = new List<double>(mBelemmeringen.Count);
            // Creeer 2 lijsten die zullen houden tot hoever de belemmering naar links- en rechts komen (weg van belemmeringslokatie in het lokale vlak)
            List<double> BelemmeringsVerticaalTotX = new List<double>(mBelemmeringen.Count); // voor belemmeringen deze linker naar rechter variabele gebruiken
            List<double> BelemmeringsVerticaalFromX = new List<double>(mBelemmeringen.Count);

            // Initisaliseer wat bovenstaande lijsten omdat minimale gevallen (1 punt) al H- of Z-richting punten kan hebben,
            // omdat we rechtsboven af willen komen is 1000 meer dan de hoogte van de blok
            for (int i = 0; i < mBelemmeringen.Count; i++)
            {
                // The start values lie 1000 beyond the far side, so when Zal is below Zah an
                // obstacle without points keeps an inverted range and ends up as ZijBelemmering.
                BelemmeringsLinksAh.Add(lokaleBelemmeringZah + 1000);
                BelemmeringsRechtsAl.Add(lokaleBelemmeringZal - 1000);
                BelemmeringsVerticaalTotX.Add(+1000);
                BelemmeringsVerticaalFromX.Add(-1000);
            }

            // Bereken de belemmeringslengtes zoals beschreven, hier dus over alle punten van alle belemmeringen
            for (int j = 0; j < BelemmeringsPunten.Count; j++)
            {
                // Alle belemmeringen zijn gebundeld tot eerder verzamelde belemmeringspunte, dus we vinden uit bij welke
                // belemmering het hoort, en dus de infops over grensbelemmeringen.
                int belemmeringsIndex = BelemmeringsIndexen[j];

                double belemmeringsHoogte = BelemmeringsPunten[j].z;

                // Check de hoogtebelemmering
                if (belemmeringsHoogte < BelemmeringsLinksAh[belemmeringsIndex])
                    BelemmeringsLinksAh[belemmeringsIndex] = belemmeringsHoogte;
                if (belemmeringsHoogte > BelemmeringsRechtsAl[belemmeringsIndex])
                    BelemmeringsRechtsAl[belemmeringsIndex] = belemmeringsHoogte;

                // Check de verticale belemmering
                double belemmeringsX = BelemmeringsPunten[j].x;
                if (belemmeringsX < BelemmeringsVerticaalTotX[belemmeringsIndex])
                    BelemmeringsVerticaalTotX[belemmeringsIndex] = belemmeringsX;
                if (belemmeringsX > BelemmeringsVerticaalFromX[belemmeringsIndex])
                    BelemmeringsVerticaalFromX[belemmeringsIndex] = belemmeringsX;
            }

            // Nu gaan we de daadwerkelijke classificatie doen
            mBelemmeringsClassificaties = new List<eBelemmeringsClassificatie>(mBelemmeringen.Count);
            for (int i = 0; i < mBelemmeringen.Count; i++)
            {
                eBelemmeringsClassificatie belemmeringsClassificatie = eBelemmeringsClassificatie.AlleBelemmeringen;

                // Aangapsing grenslengtes t.o.v. de diepte van het kozijngat; dit houd in dat aan de voorkant ook getransformeerde diepte
                // punten kunnen staan bij het berekenen
                if (BelemmeringsLinksAh[i] < lokaleBelemmeringZal)
                    BelemmeringsLinksAh[i] = lokaleBelemmeringZal;
                if (BelemmeringsRechtsAl[i] > lokaleBelemmeringZah)
                    BelemmeringsRechtsAl[i] = lokaleBelemmeringZah;

                // Rules in order: no overlap with the span (including obstacles wholly beyond one
                // side, whose clipped range turns negative) gives ZijBelemmering, a negative
                // smallest x gives OnzinnigeBelemmering, and an overlap of at least a fifth of the
                // span gives VoorBelemmering. For example, with span 0..1000 an overlap of
                // 300..600 is 300 >= 200 and gives VoorBelemmering.
                if ((BelemmeringsRechtsAl[i] - BelemmeringsLinksAh[i]) < DhGePunt.PuntTolerantie)
                {  // Z-richting belemmering
                    belemmeringsClassificatie = eBelemmeringsClassificatie.ZijBelemmering;
                }
                else if (BelemmeringsVerticaalTotX[i] <= -DhGePunt.PuntTolerantie)
                {
                    // Onzinnige belemmering, dit is een strook die naast het lokale kozijngatvlak liggen,
                    // kan gebeuren bij Velux ramen met een extensie
                    belemmeringsClassificatie = eBelemmeringsClassificatie.OnzinnigeBelemmering;
                }
				else if (BelemmeringsRechtsAl[i] - BelemmeringsLinksAh[i] >= (lokaleBelemmeringZah - lokaleBelemmeringZal) / 5)
                {
                    // Diepte belemmering (minimaal 1/5e van de kozijngatlengte)
                    belemmeringsClassificatie = eBelemmeringsClassificatie.VoorBelemmering;
                }
                else if (Math.Abs(BelemmeringsLinksAh[i] - lokaleBelemmeringZal) < DhGePunt.PuntTolerantie ||
                    Math.Abs(BelemmeringsRechtsAl[i] - lokaleBelemmeringZah) < DhGePunt.PuntTolerantie)
                {  // Z-richting belemmering
                    // A narrow overlap touching either end of the span within tolerance gives
                    // ZijBelemmering, so 0..100 qualifies, while 400..450 touches neither end and
                    // gives GeenBelemmering.
                    belemmeringsClassificatie = eBelemmeringsClassificatie.ZijBelemmering;
                }
                else
                    belemmeringsClassificatie = eBelemmeringsClassificatie.GeenBelemmering;

                // Appended in obstacle order, so entry i matches mBelemmeringen[i].
                mBelemmeringsClassificaties.Add(belemmeringsClassificatie);
            }


        }

        /// <summary>
        /// Maps coordinates given relative to the opening's bounding box into the window's global
        /// position. The box's lower left front corner is moved to the origin and combined with the
        /// global frame of a plane through GeefKozijnPunt, spanned by the window direction and a
        /// tilted up axis.
        /// </summary>
        private DhGeTransformatie GeefKozijnTransformatie()
        {
            DhGeTransformatie transformatie = new DhGeTransformatie();

            // Creeer vlak in lokaal vlak dat links ligt op Z=0 en (nog niet kiep-gecorrigeerd) op (y, h) ligt van de belemmeringslokatie
            DhGeBoundingBox kozijnGatBoundingBox = mKozijnGat.BoundingBox;
            transformatie.Verplaats(-kozijnGatBoundingBox.LinksOnderVoor);

            DhGeRichting kozijnGatRichting = GeefKozijnRichting();
            double kozijnGatDraaihoekZ = kozijnGatRichting.HoekX();
            DhGeTransformatie kozijnVlakTransformatie = new DhGeTransformatie();
            // Rotating the window direction onto X, tilting about X by 90 minus HellingsHoek and
            // rotating back tilts the up axis about the window direction; for example,
            // HellingsHoek 60 tilts it 30 degrees and 90 leaves it vertical.
            kozijnVlakTransformatie.RoteerZ(-kozijnGatDraaihoekZ);
            kozijnVlakTransformatie.RoteerX(DhGeRichting.GradNaarRad(90 - mHellingsHoek));
            kozijnVlakTransformatie.RoteerZ(kozijnGatDraaihoekZ);

            DhGeRichting kozijnGatkozijnRichting = DhGeRichting.ZAs();
            kozijnVlakTransformatie.Transformeer(kozijnGatkozijnRichting);
            DhGeBasisVlakPlat kozijnVlak = new DhGeBasisVlakPlat(kozijnGatRichting, kozijnGatkozijnRichting, GeefKozijnPunt());

            transformatie = transformatie * kozijnVlak.NaarGlobaal;
			return transformatie;
        }

        /// <summary>
        /// Opposite of the polyline's start direction; every plane, side direction and angle in
        /// this class derives from it, and the cast relies on the DhGe1DElement check in
        /// DoeKozijnBerekeningen.
        /// </summary>
        private DhGeRichting GeefKozijnRichting()
        {
            return -(mKozijnLokatie as DhGe1DElement).Polylijn.GeefStartRichting();
        }

        /// <summary>
        /// Moves from the polyline start along its start direction by the opening box's length,
        /// dividing by the direction's length so the direction need not be a unit vector; for
        /// example, start (0,0,0), direction (2,0,0) and length 1500 give (1500,0,0), which lies
        /// opposite to GeefKozijnRichting.
        /// </summary>
        private DhGePunt GeefKozijnPunt()
        {
            DhGe1DElement lKozijnLokatie = (mKozijnLokatie as DhGe1DElement);
            DhGeRichting lKozijnRichting = lKozijnLokatie.Polylijn.GeefStartRichting();
            double lKozijnLengte = mKozijnGat.BoundingBox.Lengte;
            return lKozijnLokatie.Polylijn.GeefStartPunt() + lKozijnLengte / lKozijnRichting.Lengte() * lKozijnRichting;
        }

        /// <summary>
        /// Collects the points of obstacles passing the class filter, cut by both bounding planes
        /// and KozijnVlak, and returns the largest height over distance from KozijnVlak. The result
        /// is 0 when no point lies above the reference and MaxValue when a point lies in the plane,
        /// and the out index names the obstacle of the kept point, or -1.
        /// </summary>
        private double BerekenBelemmeringsHoogte(eBelemmeringsClassificatie BelemmeringsClassficatie, DhGeBasisVlakPlat StartVlak, DhGeBasisVlakPlat EindVlak, DhGePunt BelemmeringsPunt, DhGeBasisVlakPlat KozijnVlak, out int BelemmeringsIndex)
        {
            DhGePunten pnts = new DhGePunten();
            List<int> indexen = new List<int>();
            Verzamel3DElementenPunten(mBelemmeringen, BelemmeringsClassficatie, StartVlak, EindVlak, KozijnVlak, pnts, indexen);
            
            double daglichtHoek = 0;
            int gemiddeldeBelemmeringsIndex = -1;

            for (int i = 0; i < pnts.Count; i++)
            {
                DhGePunt KozijnPunt;
                DhGePunt BelemmeringsVlakPunt; // relevant bij Velux, punt op kozijn.z maar zelfde (horizontale) afstand als kozijnbeslaging lokatie
                if (KozijnVlak == null)
                {
                    BelemmeringsVlakPunt = new DhGePunt(BelemmeringsPunt);
                    KozijnPunt = new DhGePunt(BelemmeringsPunt);
                    KozijnPunt.z =pnts[i].z;
                }
                else
                {
                    // The height difference is the projected point's z minus the reference z, and
                    // the distance is the gap between the point and its projection onto
                    // KozijnVlak; for example, 4 above and 2 away give ratio 2, about 63 degrees.
                    KozijnPunt = KozijnVlak.Projecteer(pnts[i]);
                    BelemmeringsVlakPunt = new DhGePunt(KozijnPunt);
                    BelemmeringsVlakPunt.z = BelemmeringsPunt.z;
                }
                double hoogteVerschil = KozijnPunt.z - BelemmeringsVlakPunt.z;
                double vlakAfstand = pnts[i].Afstand(KozijnPunt);
                // A point within tolerance of the plane sets MaxValue, which later points cannot
                // beat, although a later point lying in the plane sets it again with its own
                // index.
                if (vlakAfstand < DhGeRichting.HoekTolerantie)
                {
                    mBelemmeringHoogteverschil = 0;
                    mBelemmeringAfstand = 0;
                    daglichtHoek = double.MaxValue;
                    gemiddeldeBelemmeringsIndex = indexen[i];
                }
                else
                {
                    double nieuweDaglichtHoek = (hoogteVerschil / vlakAfstand);
                    // The strict comparison means that among equal ratios the first point found
                    // keeps its index, and points below the reference never beat the start value
                    // 0.
                    if (nieuweDaglichtHoek > daglichtHoek)
                    {
                        mBelemmeringHoogteverschil = hoogteVerschil;
                        mBelemmeringAfstand = vlakAfstand;
                        daglichtHoek = nieuweDaglichtHoek;
                        gemiddeldeBelemmeringsIndex = indexen[i];
                    }
                }
            }

            BelemmeringsIndex = gemiddeldeBelemmeringsIndex;

            return daglichtHoek;
        }

        /// <summary>
        /// Mirrors BerekenBelemmeringsHoogte for all overhangs, but the ratio is distance over
        /// height and MaxValue is chosen by the height: a point at or below the reference height
        /// gives MaxValue.
        /// </summary>
        private double BerekenOverstekHoogte(DhGeBasisVlakPlat StartVlak, DhGeBasisVlakPlat EindVlak, DhGePunt OverstekPunt, DhGeBasisVlakPlat KozijnVlak, out int OverstekIndex)
        {
            DhGePunten pnts = new DhGePunten();
            List<int> indexen = new List<int>();
            Verzamel3DElementenPunten(mOverstekken, eBelemmeringsClassificatie.AlleOverstekken, StartVlak, EindVlak, KozijnVlak, pnts, indexen);

            double daglichtHoek = 0;
            int gemiddeldeOverstekIndex = -1;

            for (int i = 0; i < pnts.Count; i++)
            {
                DhGePunt KozijnPunt;
                DhGePunt OverstekVlakPunt;
                if (KozijnVlak == null)
                {
                    OverstekVlakPunt = new DhGePunt(OverstekPunt);
                    KozijnPunt = new DhGePunt(OverstekPunt);
                    KozijnPunt.z = pnts[i].z;
                }
                else
                {
                    KozijnPunt = KozijnVlak.Projecteer(pnts[i]);
                    OverstekVlakPunt = new DhGePunt(KozijnPunt);
                    OverstekVlakPunt.z = OverstekPunt.z;
                }
                double hoogteVerschil = KozijnPunt.z - OverstekVlakPunt.z; // We moeten gewoon door want bij Velux wezen soms overstekken onder lokatiepunt

                double vlakAfstand = KozijnPunt.Afstand(pnts[i]);
                // Height below tolerance, which includes points lying under the reference point,
                // gives MaxValue and resets only the stored height difference.
                if (hoogteVerschil < DhGeRichting.HoekTolerantie)
                {
                    mOverstekHoogteverschil = 0;
                    daglichtHoek = double.MaxValue;
                    gemiddeldeOverstekIndex = indexen[i];
                }
                else
                {
                    double nieuweDaglichtHoek = (vlakAfstand / hoogteVerschil);
                    // With >= the last of equal ratios wins, unlike the strict test for obstacles.
                    if (nieuweDaglichtHoek >= daglichtHoek)
                    {
                        mOverstekHoogteverschil = hoogteVerschil;
                        mOverstekAfstand = vlakAfstand;
                        daglichtHoek = nieuweDaglichtHoek;
                        gemiddeldeOverstekIndex = indexen[i];
                    }
                }
            }

            OverstekIndex = gemiddeldeOverstekIndex;

            return daglichtHoek;
        }

        /// <summary>
        /// For one side, finds the ZijBelemmering point that turns furthest from the side direction
        /// in the horizontal plane, measured as the z of a cross product of unit vectors (the sine
        /// of the angle between them). It then returns 1 / tan of that angle when it is below
        /// mMaximaleRelatieveBelemmeringsBreedte and the cap otherwise.
        /// </summary>
        private double BerekenZijBelemmeringsBreedte(DhGeBasisVlakPlat KozijnVlak, DhGeBasisVlakPlat KapVlak1, DhGeBasisVlakPlat KapVlak2, DhGePunt BelemmeringsPunt, DhGePunt ZijPunt, DhGePunt BovenPunt, bool IsLinks, bool VoorKoeling)
        {
            DhGePunten zijBelemmeringsPunten = new DhGePunten();
            List<int> zijBelemmeringsIndexen = new List<int>();
            Verzamel3DElementenPunten(mBelemmeringen, eBelemmeringsClassificatie.ZijBelemmering, KapVlak1, KapVlak2, null, zijBelemmeringsPunten, zijBelemmeringsIndexen);

            double zijRelatieveBreedte = 0;
            double belemmeringsKracht = 0;

            // Horizontal unit vector from the reference point to the side point.
            DhGeRichting ZijRichting = new DhGeRichting(BelemmeringsPunt, ZijPunt);
            ZijRichting.z = 0;
            ZijRichting.Normaliseer();

            int grenspuntIndex = -1;
            int grenssoort = -1;
            for (int i = 0; i < zijBelemmeringsPunten.Count; i++)
            {
                DhGeRichting BelemmeringsRichting = new DhGeRichting(BelemmeringsPunt, zijBelemmeringsPunten[i]);
                BelemmeringsRichting.z = 0;
                BelemmeringsRichting.Normaliseer();

                DhGeRichting uitRichting;
                // The operand order is swapped for the right side, so the positive sense of
                // turning is mirrored between the two sides.
                if (IsLinks)
                    uitRichting = BelemmeringsRichting.UitProduct(ZijRichting);
                else
                    uitRichting = ZijRichting.UitProduct(BelemmeringsRichting);
                // Only positive values count; the largest is kept together with its obstacle index
                // and its point index.
                if (uitRichting.z > belemmeringsKracht)
                {
                    belemmeringsKracht = uitRichting.z;
                    grenspuntIndex = zijBelemmeringsIndexen[i];
                    grenssoort = i;
                }                

                // Whatever its name, this tracks the highest z of all collected points, starting
                // from 0, and feeds the height difference below.
                if (zijBelemmeringsPunten[i].z > zijRelatieveBreedte)
                    zijRelatieveBreedte = zijBelemmeringsPunten[i].z;
            }

            // Met het laatste grenssoort de richting van de aangrenzende belemmering bepalen
            if (grenssoort >= 0)
            {
                // For the limiting point, the horizontal offset from the reference is split by its
                // cosine with KozijnVlak's normal into width (along the normal) and distance
                // (across it); for example, length 5 and cosine 0.6 give width 3 and distance 4,
                // stored only when the point is above the window top.
                DhGePunt BelemmeringsGrensPunt = zijBelemmeringsPunten[grenssoort] - BelemmeringsPunt;
                DhGeRichting BelemmeringsGrensRichting = new DhGeRichting(BelemmeringsGrensPunt.x, BelemmeringsGrensPunt.y, 0);
                double cosinus = BelemmeringsGrensRichting.Genormaliseerd().InProduct(KozijnVlak.Normaal);
                if (IsLinks)
                {
                    if (zijBelemmeringsPunten[grenssoort].z > BovenPunt.z)
                    {
                        mBelemmeringLinksAfstand = Math.Sin(Math.Acos(cosinus)) * BelemmeringsGrensRichting.Lengte();
                        mBelemmeringLinksBreedte = cosinus * BelemmeringsGrensRichting.Lengte();
                        if (zijRelatieveBreedte > BovenPunt.z)
                            mBelemmeringLinksHoogteverschil = zijRelatieveBreedte - BovenPunt.z;
                    }
                }
                else
                {
                    if (zijBelemmeringsPunten[grenssoort].z > BovenPunt.z)
                    {
                        mBelemmeringRechtsAfstand = Math.Sin(Math.Acos(cosinus)) * BelemmeringsGrensRichting.Lengte();
                        mBelemmeringRechtsBreedte = cosinus * BelemmeringsGrensRichting.Lengte();
                        if (zijRelatieveBreedte > BovenPunt.z)
                            mBelemmeringRechtsHoogteverschil = zijRelatieveBreedte - BovenPunt.z;
                    }

                }
            }

            double schuinheid = mMaximaleRelatieveBelemmeringsBreedte;
            // For example, strength 0.5 gives asin 30 degrees and 1 / tan = 1.73, below the cap,
            // so it is returned and recorded, while 0.25 gives about 3.87 and the cap is returned.
            // Strength near 1 returns the tolerance itself, and strength below tolerance leaves
            // the cap.
            if (belemmeringsKracht >= DhGeRichting.HoekTolerantie)
            {
                if (belemmeringsKracht > 1 - DhGeRichting.HoekTolerantie)
                    schuinheid = DhGeRichting.HoekTolerantie;
                else
                    // we nemen de inverse omdat we aan de waarde een minimale waarde willen toekennen
                    schuinheid = 1 / (Math.Tan(Math.Asin(belemmeringsKracht)));
            }
            if (schuinheid < mMaximaleRelatieveBelemmeringsBreedte)
            {
                if (VoorKoeling)
                {
                    if (!mRelatieveBreedteBelemmeringenVoorKoeling.Contains(grenspuntIndex))
                        mRelatieveBreedteBelemmeringenVoorKoeling.Add(grenspuntIndex);
                }
                else
                { 
                    if (!mRelatieveBreedteBelemmeringen.Contains(grenspuntIndex))
                        mRelatieveBreedteBelemmeringen.Add(grenspuntIndex);
                }
                return schuinheid;
            }

            return mMaximaleRelatieveBelemmeringsBreedte;
        }

        /// <summary>
        /// Appends the outline points of the chosen elements after cutting to PuntenLijst, and the
        /// element index of each point to ElementIndexen, keeping both lists parallel; null planes
        /// are skipped.
        /// </summary>
        private void Verzamel3DElementenPunten(List<DhGeElement> Elementen, eBelemmeringsClassificatie BelemmeringsClassificatie,  DhGeBasisVlakPlat AfkapVlak1, DhGeBasisVlakPlat AfkapVlak2, DhGeBasisVlakPlat AfkapVlak3, DhGePunten PuntenLijst, List<int> ElementIndexen)
        {
            for (int i = 0; i < Elementen.Count; i++)
            {
                DhGe3DElement l3DElement = Elementen[i] as DhGe3DElement;
                if (l3DElement == null)
                    throw new LorsaLin.DhException("Belemmering of overstek is geen 3D-element in Regelgeving Kozijnberekeningen");

                bool vewerkBelemmering = false;
                // Overhangs are all kept, AlleBelemmeringen keeps all but OnzinnigeBelemmering
                // once classes exist, and any other filter keeps exact matches, which needs
                // mBelemmeringsClassificaties filled for the same list by
                // ClassificeerBelemmeringen.
                if (BelemmeringsClassificatie == eBelemmeringsClassificatie.AlleOverstekken)
                    vewerkBelemmering = true;
                else if (BelemmeringsClassificatie == eBelemmeringsClassificatie.AlleBelemmeringen)
                {
                    if (mBelemmeringsClassificaties == null)
                        vewerkBelemmering = true;
                    else
                    {
                        vewerkBelemmering = !(mBelemmeringsClassificaties[i] == eBelemmeringsClassificatie.OnzinnigeBelemmering);
                    }
                }
                else if (mBelemmeringsClassificaties[i] == BelemmeringsClassificatie)
                    vewerkBelemmering = true;

                if (vewerkBelemmering)
                {
                    // The outer faces are split with parameters 10 and the point tolerance, and
                    // each face gets a default-constructed BasisVlak before cutting.
                    DhGeOppervlakken lOppervlakken = l3DElement.Buitenkant.SplitsInVlakken(10, DhGePunt.PuntTolerantie);
                    for (int j = 0; j < lOppervlakken.Count; j++)
                        lOppervlakken[j].BasisVlak = new DhGeBasisVlakPlat();
                    if (AfkapVlak1 != null)
                        lOppervlakken = KapAf(lOppervlakken, AfkapVlak1);
                    if (AfkapVlak2 != null)
                        lOppervlakken = KapAf(lOppervlakken, AfkapVlak2);
                    if (AfkapVlak3 != null)
                        lOppervlakken = KapAf(lOppervlakken, AfkapVlak3);

                    for (int j = 0; j < lOppervlakken.Count; j++)
                    {
                        // The outline points come through each cut face's BasisVlak, and the index
                        // i is added once per newly appended point.
                        DhGePunten lPunten = lOppervlakken[j].BasisVlak.TransformeerNaarGlobaal(lOppervlakken[j].Buitenkant.PolylijnPunten);
                        int l = PuntenLijst.Count;
                        PuntenLijst.AddRange(lPunten);
                        for (int k = PuntenLijst.Count, p = l; p < k; p++)
                            ElementIndexen.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Cuts through DhGeOppervlakken.KapAf, memoised in the static cache only while
        /// CacheAfkappen is true.
        /// </summary>
        private DhGeOppervlakken KapAf(DhGeOppervlakken oppervlakken, DhGeBasisVlakPlat snijVlak)
        {
            if (!CacheAfkappen)
            {
                return oppervlakken.KapAf(snijVlak);
            }

            // The key is built from the plane's BoomViewerInfo, the face count and each face's
            // BoomViewerInfo, so calls producing the same text share one result object.
            string key = $"Snijvlak: {snijVlak.BoomViewerInfo}, Oppervlakken: {oppervlakken.Count} {string.Join(", ", oppervlakken.Select((v) => v.BoomViewerInfo))}";
            // Lookup and add are separate steps; if another thread stores the same key first,
            // TryAdd returns false and this call returns its own freshly computed result.
            if (_afkapCache.ContainsKey(key))
            {
                return _afkapCache[key];
            }

            var result = oppervlakken.KapAf(snijVlak);
            _afkapCache.TryAdd(key, result);

            return result;
        }
    }
}
