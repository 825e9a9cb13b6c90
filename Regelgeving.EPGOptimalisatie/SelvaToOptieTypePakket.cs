/*
 * Keeps all option types in one flat list, grouped per EPGOptimalisatieOptieType in enum order,
 * with each group stored contiguously. mStartIndexen gives each group's first flat index and
 * mAantallen its size, both indexed by the enum's integer value. The constructor creates one
 * default type per enum value. Only types accepted by ToevoegenMag can get extra entries, and
 * removal never takes a group below one entry, so every group always holds at least one type.
 * Callers map a group to flat-list positions through GeefStartIndex and GeefIndexen.
 */
using LorsaLin;
using System.Collections.Generic;

namespace Regelgeving.EPGOptimalisatie
{
    public class SelvaToOptieTypePakket
    {
        private List<SelvaToOptieType> mOptieTypes;
        /// <summary>
        /// Indexed by the integer value of the enum, which requires the enum values to count up
        /// from 0 in steps of one.
        /// </summary>
        private List<int> mStartIndexen;
        /// <summary>
        /// Size of each group; it starts at 1 and is never brought below 1.
        /// </summary>
        private List<int> mAantallen;
        
        public SelvaToOptieTypePakket()
        {
            mOptieTypes = new List<SelvaToOptieType>();
            mStartIndexen = new List<int>();
            mAantallen = new List<int>();

            int Index = 0;

            // Enum.GetValues returns the values in ascending order, so start index i belongs to
            // enum value i.
            foreach (EPGOptimalisatieOptieType OptieType in System.Enum.GetValues(typeof(EPGOptimalisatieOptieType)))
            {
                mOptieTypes.Add(MaakStandaardOptieType(OptieType));
                mStartIndexen.Add(Index);
                mAantallen.Add(1);
                Index++;
            }
        }
        
        /// <summary>
        /// Returns the internal list itself. Changes should go through VoegOptieTypeToe and
        /// VerwijderOptieType so the start indexes and counts stay in step with it.
        /// </summary>
        public List<SelvaToOptieType> AlleOptieTypes
        {
            get { return mOptieTypes; }
        }
        
        public void VoegOptieTypeToe(SelvaToOptieType OptieType)
        {
            // Types that ToevoegenMag rejects throw DhException, so those groups keep their single
            // default entry.
            if (!ToevoegenMag(OptieType.OptieTypeEnum))
            {
                throw new DhException("Mag geen optietype " + OptieType.Naam + " toevoegen");
            }

            int EigenIndex = (int)OptieType.OptieTypeEnum;
            
            // The new type goes at the end of its own group. For example, if the group starts at 2
            // and holds 1 entry, the type is inserted at index 3 and the count becomes 2. Each
            // later group's start then moves up by one, for example from 3 to 4.
            mOptieTypes.Insert(mStartIndexen[EigenIndex] + mAantallen[EigenIndex], OptieType);
            mAantallen[EigenIndex]++;

            for (int Optie2Index = EigenIndex + 1; Optie2Index < System.Enum.GetValues(typeof(EPGOptimalisatieOptieType)).Length; Optie2Index++)
            {
                mStartIndexen[Optie2Index]++;
            }
        }
        
        public void VoegOptieTypeToe(EPGOptimalisatieOptieType OptieTypeEnum)
        {
            SelvaToOptieType OptieType = MaakStandaardOptieType(OptieTypeEnum);
            VoegOptieTypeToe(OptieType);
        }
        
        /// <summary>
        /// Only these nine types may hold several variants; every other enum value returns false.
        /// </summary>
        public bool ToevoegenMag(EPGOptimalisatieOptieType OptieTypeEnum)
        {
            switch (OptieTypeEnum)
            {
                case EPGOptimalisatieOptieType.DakIsolatie:
                case EPGOptimalisatieOptieType.VloerIsolatie:
                case EPGOptimalisatieOptieType.GevelIsolatie:
                case EPGOptimalisatieOptieType.KozijnGlas:
                case EPGOptimalisatieOptieType.KozijnDeur:
                case EPGOptimalisatieOptieType.KozijnPaneel:
                case EPGOptimalisatieOptieType.KozijnProfiel:
                case EPGOptimalisatieOptieType.Zonwering:
                case EPGOptimalisatieOptieType.Afstandhoudertje:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Takes a flat list index, not an enum value, and finds the group from the type stored
        /// there. A group with fewer than two entries throws, so the last type of a group can never
        /// be removed. Any entry of a larger group can be removed, including its first one.
        /// </summary>
        public void VerwijderOptieType(int OptieTypeIndex)
        {
            EPGOptimalisatieOptieType OptieTypeEnum = mOptieTypes[OptieTypeIndex].OptieTypeEnum;
            int EigenIndex = (int)OptieTypeEnum;

            if (mAantallen[EigenIndex] < 2)
            {
                throw new DhException("Optie type " + OptieTypeEnum.ToString() + " mag niet verwijderd worden");
            }

            mOptieTypes.RemoveAt(OptieTypeIndex);
            mAantallen[EigenIndex]--;

            // Every later group has moved down one place, so its start index drops by one.
            for (int Optie2Index = EigenIndex + 1; Optie2Index < System.Enum.GetValues(typeof(EPGOptimalisatieOptieType)).Length; Optie2Index++)
            {
                mStartIndexen[Optie2Index]--;
            }
        }
        
        /// <summary>
        /// Only valid for groups with exactly one type; a larger group throws, and GeefOptieTypes
        /// must be used instead.
        /// </summary>
        public SelvaToOptieType GeefOptieType(EPGOptimalisatieOptieType OptieTypeEnum)
        {
            int EigenIndex = (int)OptieTypeEnum;

            if (mAantallen[EigenIndex] > 1)
            {
                throw new DhException("Er zijn meerdere optietypes beschikbaar voor " + OptieTypeEnum.ToString());
            }

            return mOptieTypes[mStartIndexen[EigenIndex]];
        }

        /// <summary>
        /// Returns a new list holding the group's entries in flat-list order, from its start index
        /// up to start plus count minus one.
        /// </summary>
        public List<SelvaToOptieType> GeefOptieTypes(EPGOptimalisatieOptieType OptieTypeEnum)
        {
            int EigenIndex = (int)OptieTypeEnum;
            List<SelvaToOptieType> OptieTypes = new List<SelvaToOptieType>(mAantallen[EigenIndex]);

            for (int OptieIndex = 0; OptieIndex < mAantallen[EigenIndex]; OptieIndex++)
            {
                OptieTypes.Add(mOptieTypes[mStartIndexen[EigenIndex] + OptieIndex]);
            }

            return OptieTypes;
        }
        
        public int GeefStartIndex(EPGOptimalisatieOptieType OptieTypeEnum)
        {
            int EigenIndex = (int)OptieTypeEnum;
            return mStartIndexen[EigenIndex];
        }
        
        /// <summary>
        /// Returns the group's flat indexes; for example, start 5 with 3 entries gives 5, 6 and 7.
        /// These are the indexes VerwijderOptieType accepts.
        /// </summary>
        public List<int> GeefIndexen(EPGOptimalisatieOptieType OptieTypeEnum)
        {
            int EigenIndex = (int)OptieTypeEnum;
            List<int> Indices = new List<int>(mAantallen[EigenIndex]);

            for (int Index = 0; Index < mAantallen[EigenIndex]; Index++)
            {
                Indices.Add(mStartIndexen[EigenIndex] + Index);
            }
            
            return Indices;
        }
        
        /// <summary>
        /// Builds a fresh default instance for each enum value. An enum value without a case here
        /// throws DhException, which makes the constructor fail.
        /// </summary>
        private SelvaToOptieType MaakStandaardOptieType(EPGOptimalisatieOptieType OptieTypeEnum)
        {
            SelvaToOptieType OptieType = null;
            
            switch (OptieTypeEnum)
            {
                case EPGOptimalisatieOptieType.DakIsolatie: OptieType = new DhDakIsolatieOptieType(); break;
                case EPGOptimalisatieOptieType.VloerIsolatie: OptieType = new DhVloerIsolatieOptieType(); break;
                case EPGOptimalisatieOptieType.GevelIsolatie: OptieType = new DhGevelIsolatieOptieType(); break;
                case EPGOptimalisatieOptieType.KozijnGlas: OptieType = new DhKozijnGlasOptieType(); break;
                case EPGOptimalisatieOptieType.KozijnDeur: OptieType = new DhKozijnDeurOptieType(); break;
                case EPGOptimalisatieOptieType.KozijnPaneel: OptieType = new DhKozijnPaneelOptieType(); break;
                case EPGOptimalisatieOptieType.KozijnProfiel: OptieType = new DhKozijnProfielOptieType(); break;
                case EPGOptimalisatieOptieType.Zonwering: OptieType = new DhZonweringOptieType(); break;
                case EPGOptimalisatieOptieType.Afstandhoudertje: OptieType = new DhAfstandhoudertjeOptieType(); break;
                case EPGOptimalisatieOptieType.VerwarmingOpwekker: OptieType = new DhVerwarmingOpwekkerOptieType(); break;
                case EPGOptimalisatieOptieType.VerwarmingDistributie: OptieType = new DhVerwarmingDistributieOptieType(); break;
                case EPGOptimalisatieOptieType.VerwarmingAfgifte: OptieType = new DhVerwarmingAfgifteOptieType(); break;
                case EPGOptimalisatieOptieType.TapwaterOpwekker: OptieType = new DhTapwaterOpwekkerOptieType(); break;
                case EPGOptimalisatieOptieType.TapwaterDistributie: OptieType = new DhTapwaterDistributieOptieType(); break;
                case EPGOptimalisatieOptieType.TapwaterAfgifte: OptieType = new DhTapwaterAfgifteOptieType(); break;
                case EPGOptimalisatieOptieType.DoucheWarmteTerugwinning: OptieType = new DhDoucheWarmteTerugwinningOptieType(); break;
                case EPGOptimalisatieOptieType.Zonneboiler: OptieType = new DhZonneboilerOptieType(); break;
                case EPGOptimalisatieOptieType.VentilatieVoorziening: OptieType = new DhVentilatieVoorzieningOptieType(); break;
                case EPGOptimalisatieOptieType.VentilatieDistributie: OptieType = new DhVentilatieDistributieOptieType(); break;
                case EPGOptimalisatieOptieType.KoelingOpwekker: OptieType = new DhKoelingOpwekkerOptieType(); break;
                case EPGOptimalisatieOptieType.KoelingDistributie: OptieType = new DhKoelingDistributieOptieType(); break;
                case EPGOptimalisatieOptieType.KoelingAfgifte: OptieType = new DhKoelingAfgifteOptieType(); break;
                case EPGOptimalisatieOptieType.RekenZone: OptieType = new DhRekenZoneOptieType(); break;
                case EPGOptimalisatieOptieType.Gebouw: OptieType = new DhGebouwOptieType(); break;
                case EPGOptimalisatieOptieType.OpenVerbrandingstoestel: OptieType = new DhOpenVerbrandingstoestelOptieType(); break;
                case EPGOptimalisatieOptieType.PVPanelen: OptieType = new DhPVPanelenOptieType(); break;
                default: throw new DhException("EPG optimalisatietype vergeten");
            }
            
            return OptieType;
        }
    }
}
