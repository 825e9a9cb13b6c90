using System;
using System.Text;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  /// <summary>
  /// Definitie van een vormvast 3D model
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("C5FAC60A-19A3-44B3-8297-3568DE1C96E1")]
  public class DhGe3DVormvasteDefinitie : DhGe3DModelDefinitie, IDhGe3DVormvasteDefinitie
  {
    #region attributen
    private bool mHeeftHoekoplossing;
    private bool mInkortbaar;
    private bool mUiteindenOnderdrukken;
    #endregion
    #region constructors
    /// <summary> Constructor</summary>
    public DhGe3DVormvasteDefinitie()
    {
      mHeeftHoekoplossing = false;
      mInkortbaar = false;
      mUiteindenOnderdrukken = false;
    }
    /// <summary> Copy constructor </summary>
    public DhGe3DVormvasteDefinitie(DhGe3DVormvasteDefinitie Object) : base(Object)
    {
      mHeeftHoekoplossing = Object.mHeeftHoekoplossing;
      mInkortbaar = Object.mInkortbaar;
      mUiteindenOnderdrukken = Object.mUiteindenOnderdrukken;
    }
    /// <summary> Constructor </summary>
    public DhGe3DVormvasteDefinitie(String Code) : base(Code)
    {
      mHeeftHoekoplossing = false;
      mInkortbaar = false;
      mUiteindenOnderdrukken = false;
    }
    /// <summary> Constructor</summary>
    public DhGe3DVormvasteDefinitie(DhStringMappings Information, String Code, DhGeLaag Laag, DhGeAfbeeldInfo AfbeeldInfo) :
      base(Information, Code, Laag, AfbeeldInfo)
    {
      mHeeftHoekoplossing = false;
      mInkortbaar = false;
      mUiteindenOnderdrukken = false;
    }
    /// <summary> Constructor adhv een 3D model</summary>
    public DhGe3DVormvasteDefinitie(DhGe3DModel Model) : base(Model)
    {
      mHeeftHoekoplossing = false;
      mInkortbaar = false;
      mUiteindenOnderdrukken = false;
    }
    /// <summary> Constructor adhv een 2D modeldefinitie</summary>
    public DhGe3DVormvasteDefinitie(DhGe2DModelDefinitie ModelDef) : base(ModelDef)
    {
      mHeeftHoekoplossing = false;
      mInkortbaar = false;
      mUiteindenOnderdrukken = false;
    }
    /// <summary> Constructor adhv een parametrische 2D definitie</summary>
    public DhGe3DVormvasteDefinitie(DhGe2DObleroParametrischeDefinitie ModelDef)
      : base(ModelDef)
    {
      // Taken over from the parametric 2D definition; all other constructors start with all three
      // flags false.
      mHeeftHoekoplossing = ModelDef.HeeftHoekoplossingen;
      mInkortbaar = ModelDef.Inkortbaar;
      mUiteindenOnderdrukken = ModelDef.UiteindenOnderdrukken;
    }
    #endregion
    #region read only attributen
    /// <summary> Omschrijving van het type
    /// </summary>
    public override String TypeNaam { get { return "3D Vormvaste definitie"; } }
    #endregion
    #region eigen leden
    /// <summary>
    /// Heeft de definitie hoekoplossingen ?
    /// </summary>
    public bool HeeftHoekoplossingen
    {
      get { return mHeeftHoekoplossing; }
      set { mHeeftHoekoplossing = value; }
    }
    /// <summary>
    /// Is de definitie inkortbaar ?
    /// </summary>
    public bool Inkortbaar
    {
      get { return mInkortbaar; }
      set { mInkortbaar = value; }
    }
    /// <summary>
    /// Is de definitie van het type 'uiteinden onderdrukken' ?
    /// </summary>
    public bool UiteindenOnderdrukken
    {
      get { return mUiteindenOnderdrukken; }
      set { mUiteindenOnderdrukken = value; }
    }
    #endregion
    #region functies definities
    /// <summary> Maakt een object volledig kopiëren.</summary>
    public override Object Copy()
    {
      return new DhGe3DVormvasteDefinitie(this);
    }

    /// <summary> Maakt een object volledig kopiëren zonder de elementen.</summary>
    public override Object CopyElementloos()
    {
      // Built from the element-free constructor, with the three flags copied via the initializer
      // so they survive the element-free copy.
      return new DhGe3DVormvasteDefinitie(Info, Code, PlaatsLaag, PlaatsAfbeeldInfo) { mHeeftHoekoplossing = this.mHeeftHoekoplossing, mInkortbaar = this.mInkortbaar, mUiteindenOnderdrukken = this.mUiteindenOnderdrukken };
    }
    #endregion
    #region IDhGeObject leden

    /// <summary> Verschillen tussen twee definities </summary>
    public override bool GeometrieEquals(DhGe3DModelDefinitie GeometrieObject, DhResultaten Verschillen)
    {
      // A different definition type is one difference; its result is returned without checking the
      // flags.
      if (!(GeometrieObject is DhGe3DVormvasteDefinitie))
        return DoVerschilGevondenFunctie(new DhResultaat("Modeldefinitietype", this), Verschillen);
      DhGe3DVormvasteDefinitie O = GeometrieObject as DhGe3DVormvasteDefinitie;
      // Each flag mismatch is reported separately; comparison stops only when the callback returns
      // false.
      if (mHeeftHoekoplossing != O.mHeeftHoekoplossing)
        if (!DoVerschilGevondenFunctie(new DhResultaat("Heeft hoekoplossing", this), Verschillen))
					return false;
			if (mInkortbaar != O.mInkortbaar)
				if (!DoVerschilGevondenFunctie(new DhResultaat("Inkortbaar", this), Verschillen))
					return false;
			if (mUiteindenOnderdrukken != O.mUiteindenOnderdrukken)
        if (!DoVerschilGevondenFunctie(new DhResultaat("Uiteinden onderdrukken", this), Verschillen))
					return false;
			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <summary>schrijven naar bestand
		/// <remarks>Het binary bestand moet reeds open zijn</remarks>
		/// </summary>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Registrerer een versienummer
			int Version = 2;
			// Version 2 writes the three flags before the base data; Read depends on this order.
			Bestand.Write(Version);
			Bestand.Write(mHeeftHoekoplossing);
			Bestand.Write(mInkortbaar);
			Bestand.Write(mUiteindenOnderdrukken);
			// Dan de basisgegevens
			base.Write(Bestand);				
		}// end write

		/// <summary>  Lezen van bestand </summary>
		/// <remarks>Het binary bestand moet reeds open zijn </remarks>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			// Controleer het versienummer
			int Version = Bestand.ReadInt32();
			// Versions 1 and 2 are accepted; version 1 files have no flags in them.
			if (Version<1 || Version>2)
				throw new DhException("Versienummer bij lezen van DhGe3DVormvasteDefinitie onjuist");

			if (Version>=2)
			{
				mHeeftHoekoplossing = Bestand.ReadBoolean();
				mInkortbaar = Bestand.ReadBoolean();
				mUiteindenOnderdrukken = Bestand.ReadBoolean();
			}
			else
			{
				// Version 1 data has no flags, so all three default to false before the base data
				// is read.
				mHeeftHoekoplossing = false;
				mInkortbaar = false;
				mUiteindenOnderdrukken = false;
			}
			// Always true after the range check, so the base data is always read.
			if (Version>=1)
				// Dan de basisgegevens
				base.Read(Bestand);				
		}// end read
    /// <summary>
    /// Geeft (alle) saillande informatie over het object aan Console.Out
    /// </summary>
    public override void Dump()
    {
      System.Console.Write("Object: ");
      System.Console.WriteLine("DhGe3DVormvasteDefinitie");
      System.Console.Write("Heeft hoekoplossing: ");
      System.Console.WriteLine(mHeeftHoekoplossing.ToString());
      System.Console.Write("Inkortbaar: ");
      System.Console.WriteLine(mInkortbaar.ToString());
      System.Console.Write("Uiteinden onderdrukken: ");
      System.Console.WriteLine(mUiteindenOnderdrukken.ToString());
      base.Dump();
    }

    /// <summary>Geeft informatie ten behoeve van de boomweergave. </summary>
    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder Tekst = new StringBuilder();
        Tekst.Append("Heeft hoekoplossing: ");
        Tekst.Append(mHeeftHoekoplossing);
        Tekst.AppendLine();
        Tekst.Append("Inkortbaar: ");
        Tekst.Append(mInkortbaar);
        Tekst.AppendLine();
        Tekst.Append("Uiteinden onderdrukken: ");
        Tekst.Append(mUiteindenOnderdrukken);
        Tekst.AppendLine();
        Tekst.Append(base.BoomViewerInfo);
        return Tekst.ToString();
      }
    }
    #endregion
    #region compatibiliteit
    /// <summary>Geeft aan of de parameter compatibel is met het type definitie. </summary>
    public override Boolean IsCompatibelMet(DhGeModelPlaatsing Plaatsing)
    {
      // Only a placement of this fixed-shape 3D kind fits this definition.
      return (Plaatsing is DhGe3DVormvastePlaatsing);
    }
    #endregion
    #region Model plaatsing functies
    /// <summary>
    /// Creert plaatsing met opgegeven rekkingen
    /// </summary>
    /// <param name="XRekking">Rekking in X aan het uiteinde van de definitie</param>
    /// <param name="YRekking">Rekking in Y aan het uiteinde van de definitie</param>
    /// <param name="ZRekking">Rekking in Z aan het uiteinde van de definitie</param>
    public override DhGeModelPlaatsing MaakPlaatsing(Double XRekking, Double YRekking, Double ZRekking)
    {
      DhGeTransformatie Transformatie = new DhGeTransformatie();
      DhGe3DVormvastePlaatsing Plaatsing = new DhGe3DVormvastePlaatsing(this.Code, Transformatie, new DhGeSchaalSet(true));
      // Height info is added only when the Z stretch exceeds the point tolerance; X and Y
      // stretches are not used.
      if (System.Math.Abs(ZRekking)>DhGePunt.PuntTolerantie)
      {
        // Height info with reference 0 and the Z stretch as second value.
        DhGeHoogteInfo HoogteInfo = new DhGeHoogteInfo(0, ZRekking);
        Plaatsing.HoogteInfo = HoogteInfo;
      }
      return Plaatsing;
    }
    /// <summary> Construeert en geeft een nieuwe plaatsing terug</summary>
    public override DhGeModelPlaatsing MaakPlaatsing()
    {
      // An identity transformation, so the placement starts at the definition's own position.
      DhGeTransformatie Transformatie = new DhGeTransformatie();
      return new DhGe3DVormvastePlaatsing(this.Code, Transformatie, new DhGeSchaalSet(true));
    }
    #endregion
  }
}
