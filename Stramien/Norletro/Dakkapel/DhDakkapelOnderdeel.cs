/*
 * Models the parts of a dormer, each wrapping a DhInstantie whose dikte item gives the shell
 * thickness in the shared base class. Subclasses add a left/right flag for walls and roof-surface
 * ids, an outside flag for walls, a placement point, reference thickness and two CAD geometries
 * loaded from the recipe path for roof surfaces, and boeiboord sizes and spacings for the roof
 * frame.
 */
using LorsaLin;
using DhGeometrie;
using DhObject;
using Stramien.Geometrie;
using LantaLio;


namespace Stramien.Dakkapel
{
    class DhDakkapelOnderdeel
    {
        #region Class Variables
        public DhSchilPakketOpbouw dezeOpbouw;
        #endregion
        #region Contructors

        /// <summary>
        /// A missing dikte item leaves SchilDikte at 0; otherwise Waarde is used when set, else
        /// DefaultWaarde.
        /// </summary>
        public DhDakkapelOnderdeel(DhInstantie instantie)
        {
            Instantie = instantie;
            ObjectVerwijzing = instantie.ObjectId.ToString();
            DhItem item = instantie.Items["dikte"];
            if (item != null)
            {
                bool ConvertedSuccesfully = false;
                SchilDikte = DhWaarde.ObjectToDouble((item.Waarde != null) ? item.Waarde : item.DefaultWaarde, out ConvertedSuccesfully);
            }

        }


        #endregion
        #region Properties
        /// <summary>
        /// Each read calls BepaalGeometrie for the instance again and returns the result of Copy,
        /// cast with as.
        /// </summary>
        public DhGeGeometrie Geometrie { get { return (GeometrieBewerking.BepaalGeometrie(Instantie).Copy() as DhGeGeometrie); } }

        public string ObjectVerwijzing { get; private set; }

        public DhInstantie Instantie { get; private set; }

        public double SchilDikte { get; private set; }
        #endregion
    }

    class DhDakkapelWand : DhDakkapelOnderdeel
    {
        #region variables

        bool mIsLinks = true;
		bool mBevindtZichBuiten = true;
		#endregion
        #region Contructors

        /// <summary>
        /// When the item bevindt zich buiten exists, its value is cast straight to bool, so the
        /// stored object has to be a bool; without the item the wall counts as outside.
        /// </summary>
        public DhDakkapelWand(DhInstantie instantie) : base(instantie)
		{
            DhItem item;
            // bevindt zich buiten
			item = instantie.Items["bevindt zich buiten"];
			if (item != null)
			{ 
				mBevindtZichBuiten = (item.Waarde != null) ? (bool)item.Waarde : (bool)item.DefaultWaarde;
			}
		}

		#endregion
		#region Properties

		/// <summary>
		/// IsLinks and IsRechts share one field, so setting either one changes the other; a new
		/// wall starts as left.
		/// </summary>
		public bool IsLinks
		{
			get { return mIsLinks; }
			set { mIsLinks = value; }
		}
		public bool IsRechts
		{
			get { return !IsLinks; }
			set { IsLinks = !value; }
		}
		public bool BevindtZichBuiten
		{
			get { return mBevindtZichBuiten; }
			set { mBevindtZichBuiten = value; }
		}
		#endregion

	}

    class DhDakkapelDakvlakId : DhDakkapelOnderdeel
    {
        #region variables
        bool mIsLinks = true;
        #endregion
        #region Contructors

        public DhDakkapelDakvlakId(DhInstantie instantie) : base(instantie) { }

        #endregion
        #region Properties
        /// <summary>
        /// Same single-field left/right pair as on the wall, starting as left.
        /// </summary>
        public bool IsLinks
        {
            get { return mIsLinks; }
            set { mIsLinks = value; }
        }
        public bool IsRechts
        {
            get { return !IsLinks; }
            set { IsLinks = !value; }
        }
        #endregion
    }

    class DhDakkapelTopgevel : DhDakkapelOnderdeel
    {
        #region Contructors

        public DhDakkapelTopgevel(DhInstantie instantie) : base(instantie) { }

        #endregion
    }

    class DhDakkapelDakvlak : DhDakkapelOnderdeel
    {
        #region Contructors

        /// <summary>
        /// RekenDikte starts equal to SchilDikte. The mastic rib and bitumen geometries are read
        /// from the Bouwdeelgroepen\CAD folder under the Buro recipe path each time a roof surface
        /// part is created.
        /// </summary>
        public DhDakkapelDakvlak(DhInstantie instantie) : base(instantie) {
            PlaatsingsPunt = DhDakkapelAlgemeen.DhItemToDouble(Instantie.Items["plaatsingspunt"]);
            RekenDikte = SchilDikte;
            string CladFileMastiek = System.IO.Path.Combine(DhConfiguratie.GeefReceptenPad(
                DhConfiguratie.NivoType.Buro), "Bouwdeelgroepen\\CAD" + "\\vurenhouten mastiekhoek driehoek 55x45mm.dhg");
            string CladFile = System.IO.Path.Combine(DhConfiguratie.GeefReceptenPad(
                 DhConfiguratie.NivoType.Buro), "Bouwdeelgroepen\\CAD" + "\\bitumen dakbedekking.dhg");

            MastiekRib = new DhGeGeometrie();
            MastiekRib.Read(CladFileMastiek);
            if(MastiekRib != null)
            {
                // Rib width and height are fixed at 55 and 45, the sizes named in the mastic file
                // name.
                MastiekRibBreedte = 55;
                MastiekRibHoogte = 45;
            }
            BitumenOverRib = new DhGeGeometrie();
            BitumenOverRib.Read(CladFile);
        }

        #endregion
        #region Properties

        public double RekenDikte { get; private set; }

        public DhGeGeometrie MastiekRib { get; private set; }
        public DhGeGeometrie BitumenOverRib { get; private set; }

        public double MastiekRibBreedte { get; private set; }
        public double MastiekRibHoogte { get; private set; }

        public double PlaatsingsPunt { get; private set; }

        #endregion
    }

    class DhDakkapelGeveldeel : DhDakkapelOnderdeel
    {
        #region Contructors

        public DhDakkapelGeveldeel(DhInstantie instantie) : base(instantie) { }
        
        #endregion
    }

    class DhDakkapelDakFrame : DhDakkapelOnderdeel
    {
        #region Properties
		/// <summary>
		/// Both spacings start at 30 and, unlike the other properties here, callers can change
		/// them.
		/// </summary>
		public double MontageRuimte { get; set; } = 30;
		public double BoeiboordRuimteOnderDakPakket { get; set; } = 30;
		#endregion

		#region Contructors
		public DhDakkapelDakFrame(DhInstantie instantie) : base(instantie)
        {
            // Both sizes are 0 when their items are missing; BoeiboordDikte reads the same dikte
            // item as SchilDikte.
            BoeiboordHoogte = DhDakkapelAlgemeen.DhItemToDouble(Instantie.Items["hoogte"]);
            BoeiboordDikte = DhDakkapelAlgemeen.DhItemToDouble(Instantie.Items["dikte"]);
        }



		#endregion
		#region Properties
		public double BoeiboordHoogte { get; private set; }
        public double BoeiboordDikte { get; private set; }

        #endregion
    }
}
