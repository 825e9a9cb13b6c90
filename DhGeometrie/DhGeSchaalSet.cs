using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    ///     Klasse voor de schaalset
    /// </summary>
    [Guid("48C7CE7C-92EA-43D8-9EB6-C0B0F4C397C0")]
	[ClassInterface(ClassInterfaceType.None)]
	public partial class DhGeSchaalSet : DhGeSet, IDhGeSchaalSet
	{
        #region Eigenschappen

        private const string mKlasseNaam = "DhGeometrie.DhGeSchaalSet";

        //	Deze kan niet worden gewijzigd
        private const int mMaxSchaalSet = 15;  // Maximaal 15 schalen, om te voldoen aan de Oblero lijnstijl definities van 32 bit integer wordt er gebruik gemaakt van de negatieve bit

        #endregion

        #region Constructoren

		/// <summary>
		///     Default constructor
		/// </summary>
		public DhGeSchaalSet()
			: base(mMaxSchaalSet)
		{
		}

        /// <summary>
        ///     Copy constructor
        /// </summary>
        /// <param name="Object">Object te kopieren</param>
        public DhGeSchaalSet(DhGeSchaalSet Object)
            : base(Object)
        {
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="SetObject">Set te kopieren</param>
        public DhGeSchaalSet(DhGeSet SetObject)
			: base(SetObject)
		{
			// Only sets with exactly 15 entries are accepted, one for each scale in mSchalen.
			if (SetObject.Count != mMaxSchaalSet)
				throw new DhException("Illegale schaalset constructie");
		}

		/// <summary>
		///     Constructor met neutrale waarde
		/// </summary>
		/// <param name="schaalAfhankelijk">Neutrale waarde</param>
		public DhGeSchaalSet(bool schaalAfhankelijk)
			: base(mMaxSchaalSet, schaalAfhankelijk)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		///     Object typenaam.
		/// </summary>
		public override string TypeNaam
		{
			get { return "Schaalset"; }
		}

        /// <summary>
        /// Aantal schalen dat maximaal van toepassing kan zijn.
        /// </summary>
        /// <see cref="DhGeSet.Length"/>
        public static int MaxAantal
        {
            get { return mMaxSchaalSet; }
        }
		#endregion

		#region Overrides DhGeObject

		/// <summary>
		///     Maak een exacte kopie
		/// </summary>
		/// <returns></returns>
		public override object Copy()
		{
			DhGeSchaalSet Set = new DhGeSchaalSet(this);
			return Set;
		}
		
		#endregion

		#region Write/ read

		/// <summary>
		///     Schrijf naar een bestand
		/// </summary>
		/// <param name="Bestand"></param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);
			base.Write(Bestand);
        }

		/// <summary>
		///     Lees vanaf een bestand
		/// </summary>
		/// <param name="Bestand"></param>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 1)
			{
				throw new DhException("Versienummer bij lezen van DhGeSchaalSet onjuist");
			}

			if (Versie >= 1)
			{
				base.Read(Bestand);

                // Controle op het aantal , oude versie kan 10 aantal elementen bevatten
                if (Length != mMaxSchaalSet)
                    Length = mMaxSchaalSet;
			}
		}

		#endregion

		/// <summary>
		///     Dump object naar console
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeSchaalSet");

			base.Dump();
		}

		#region Xml

		/// <summary>
		///     Schrijf een XML node
		/// </summary>
		/// <param name="ParentNode">Parent node</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement ObjectNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(ObjectNode, 1);

            // Schrijf de set met waardes wel transparant naar de XML
			base.XmlWrite(ObjectNode);
		}

		/// <summary>
		///     Lees een XML node
		/// </summary>
		/// <param name="Node">Node te lezen</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement ObjectNode = DhXml.XmlGetElement(Node);

			//	Versiecontrole
			int Versie = DhXml.XmlReadVersion(ObjectNode, 1, mKlasseNaam);

			if (Versie >= 1)
			{
				// The base set data is taken from the first child element, matching how XmlWrite
				// nests it.
				base.XmlRead(ObjectNode.ChildNodes[0]);

                // Controle op het aantal , oude versie kan 10 aantal elementen bevatten
                if (Length != mMaxSchaalSet)
                    Length = mMaxSchaalSet;
			}
		}

		#endregion

        #region Publieke properties

        /// <summary>
        ///     Voor de DhBoomViewer
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Sb = new StringBuilder();

                // One character per scale, index 0 first. For example, a set with only 1:1 gives
                // "1" followed by fourteen "0".
                for (int iS = 0; iS < mMaxSchaalSet; iS++)
                {
                    if (this[iS])
                        Sb.Append(1);
                    else
                        Sb.Append(0);
                }
                return Sb.ToString();
            }
        }

        #endregion

        #region Statische functies

        /// <summary>
        ///     Geef de schaal met de gegeven index
        /// </summary>
        /// <param name="Index">Index</param>
        /// <returns>Schaal</returns>
        public static double GeefSchaal(int Index)
        {
            return mSchalen[Index];
        }

        /// <summary>
        ///     Geef de schaal naam bij een bepaalde schaal
        /// </summary>
        /// <param name="Index">Index</param>
        /// <returns>Naam</returns>
        public static string GeefSchaalNaam(int Index)
        {
            // Index 8 gives "1:500". An index outside 0 to 14 throws, as in GeefSchaal.
            return string.Concat("1:", mSchalen[Index]);
        }

        /// <summary>
        ///     Geef de index van de schaal bij een schaalnaam
        /// </summary>
        /// <param name="SchaalNaam">De code (Naam)</param>
        /// <returns>Index</returns>
        public static int GeefSchaalIndex(string SchaalNaam)
        {
            int Waarde;
            // Every "1:" is removed before parsing. For example, "1:500" gives 500, which is index
            // 8. A name that does not parse throws, and so does a scale not in the table.
            if (false == Int32.TryParse(SchaalNaam.Replace("1:", ""), out Waarde))
            {
                throw new DhException("Schaalnaam heeft niet het juiste formaat");
            }

            int Result = Array.IndexOf(mSchalen, (double)Waarde);
            if (-1 == Result)
            {
                throw new DhException("Onbekende schaal");
            }

            return Result;
        }

        /// <summary>
        ///     Verdeel een schaalset naar meerdere schaalsets dat ervan afgeleid kan worden
        /// </summary>
        /// <param name="BronSchaalSets"> De schaalsets te verdelen</param>
        /// <returns>Verzameling schaalsets</returns>
        public static List<DhGeSchaalSet> VerdeelInSchaalSets(List<DhGeSchaalSet> BronSchaalSets)
        {
            List<DhGeSchaalSet> SchaalSets = new List<DhGeSchaalSet>();

            //  Doorloop de bron schaalset om deze leeg te trekken.
            //  Elke noodzakelijke bron schaalset bevat minimal een schaal onder de bron.
            for (int BronIndex = 0; BronIndex < BronSchaalSets.Count; BronIndex++)
            {
                // Works on a copy, so the sets passed in are not modified.
                DhGeSchaalSet BronYY = BronSchaalSets[BronIndex].Copy() as DhGeSchaalSet;
                int VerzamelIndex = 0;
                bool SchaalOmvatBron = false;
                int VerzamangAantal = SchaalSets.Count;
                // VerzamangAantal is fixed before the loop, so sets appended during this pass are
                // not compared with the same source again.
                while (VerzamelIndex < VerzamangAantal && !SchaalOmvatBron) // We moeten afsluitend checken met de bron of deze is opgenomen in alle schaalset verzameling.
                {   // Bewaar de schaal in de verzameling met alleen de Bron in volgende stappen
                    {
                        DhGeSchaalSet OuYther = new DhGeSchaalSet();
                        DhGeSchaalSet OverMidden = new DhGeSchaalSet();
                        DhGeSchaalSet MiddleBetween = new DhGeSchaalSet();
                        bool GeenOuderSchaal = true;
                        bool GeenJongereSchaal = true;
                        bool GeenMidden = true;

                        // Compares the remaining source with one collected set, scale by scale.
                        // Shared scales go to MiddleBetween, source-only scales to OverMidden, and
                        // collected-only scales to OuYther.
                        for (int SchaalIndex = 0; SchaalIndex < BronYY.Count; SchaalIndex++)
                        {
                            if (BronYY[SchaalIndex])
                            {
                                if (SchaalSets[VerzamelIndex][SchaalIndex])
                                {   // Overlap
                                    MiddleBetween[SchaalIndex] = true;
                                    GeenMidden = false;
                                }
                                else
                                {
                                    OverMidden[SchaalIndex] = true;
                                    GeenOuderSchaal = false;
                                }
                            }
                            else
                            {
                                if (SchaalSets[VerzamelIndex][SchaalIndex])
                                {
                                    OuYther[SchaalIndex] = true;
                                    GeenJongereSchaal = false;
                                }
                            }
                        }
                        SchaalOmvatBron = GeenOuderSchaal;
                        if (!GeenOuderSchaal)
                            BronYY = OverMidden;

                        // A collected set that partly overlaps the source is split into its shared
                        // part and its collected-only part. Collected sets stay disjoint that way.
                        if (!GeenMidden && !GeenJongereSchaal)
                        {
                            SchaalSets[VerzamelIndex] = MiddleBetween;
                            SchaalSets.Add(OuYther);
                        }
                    }
                    VerzamelIndex++;
                }
                // Example with scales 0, 1 and 2: sources {0,1} and {1,2} give {1}, {0} and {2}.
                // The first source is added whole. The second splits it and then adds the leftover
                // {2}.
                if (!SchaalOmvatBron)
                    SchaalSets.Add(BronYY);
            }
            return SchaalSets;
        }
        #endregion

        #region Interne data

        /// <summary>
		///     Beschikbare schalen.
		/// </summary>
		private static double[] mSchalen =
		{
			1, 2, 5, 10,
			20, 50, 100, 200,
			500, 1000, 2000, 5000,
			10000, 20000, 50000,
		};

		#endregion
	}
}
