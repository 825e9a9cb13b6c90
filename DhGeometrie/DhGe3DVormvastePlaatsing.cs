using System;
using System.Runtime.InteropServices;
using LorsaLin;
using System.Text;
using DhEval;
using IDhGeometrie;

namespace DhGeometrie
{
	/// <summary> Plaatsing van een vormvast 3D model
	/// </summary>
	/// <remarks>
	/// Bevat een transformatie van het definitiestelsel naar het plaatsingsstelsel
	/// </remarks>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("4DA97623-FFEF-4609-833F-A344E580B9B9")]
	public class DhGe3DVormvastePlaatsing : DhGeModelPlaatsing, IDhGe3DVormvastePlaatsing
	{
		#region attributen
		/// <summary>de transformatie  van de definitie naar de plaatsing
		/// </summary>
		private DhGeTransformatie mTransformatie;
		#endregion
		#region constructoren
		public DhGe3DVormvastePlaatsing() : base()
		{
			mTransformatie = new DhGeTransformatie();
		}
		/// <summary>  Copy constructor </summary>
		public DhGe3DVormvastePlaatsing(DhGe3DVormvastePlaatsing Object) : base(Object)
		{
			mTransformatie = Object.mTransformatie.Copy() as DhGeTransformatie;
		}
		/// <summary> Constructor adhv modelcode en transformatie </summary>
		public DhGe3DVormvastePlaatsing(string ModelCode, DhGeTransformatie Trans) : base(ModelCode)
		{
			// The incoming transformation is applied to the base point before being stored, so the
			// stored point already sits in the placement system. The object Trans is kept by
			// reference, not copied, so later changes to it by the caller show up in this
			// placement.
			Trans.Transformeer(base.Punt);
			mTransformatie = Trans;
		}
		/// <summary> Constructor adhv modelcode, transformatie en schaalset </summary>
		public DhGe3DVormvastePlaatsing(string ModelCode, DhGeTransformatie Trans, DhGeSchaalSet ISchaalSet) : base(ModelCode, ISchaalSet)
		{
			// Same order as the constructor without a scale set: transform the base point first,
			// then keep Trans by reference.
			Trans.Transformeer(base.Punt);
			mTransformatie = Trans;
		}
		#endregion
		#region readonly attributen
		/// <summary> Omschrijving van het type
		/// </summary>
		public override string TypeNaam { get { return "3D Vormvaste plaatsing"; } }
		#endregion
		#region attributen (properties)
		/// <summary>Transformatie van lokaal stelsel
		/// </summary>
		public DhGeTransformatie Transformatie
		{
			get { return mTransformatie; }
			set 
			{ 
				mTransformatie = value; 
				// Setting the transformation also resets the base point to the image of the origin
				// under it. The point and transformation stay consistent only through this setter;
				// assigning mTransformatie directly elsewhere does not update the point.
				base.Punt = mTransformatie * (new DhGePunt());
			}
		}
		/// <summary>Transformatie van modelstelsel
		/// </summary>
		public DhGeTransformatie GlobaleTransformatie
		{
			// Composite of the placement transformation and the local system to global, so the
			// result maps definition coordinates straight into global coordinates.
			get { return mTransformatie * LokaalStelsel.NaarGlobaal; }
			// Unlike the Transformatie setter, this leaves the base point untouched and only
			// clears the cached state.
			set { mTransformatie = value * LokaalStelsel.NaarLokaal; ClearCurrency();}
		}
		/// <summary> Een spiegeling als resultaat van de afbeeldinfo plus de transformatie
		/// </summary>
		public override bool PlaatsingIsGespiegeld
		{ get { return base.PlaatsingIsGespiegeld^mTransformatie.IsSpiegeling(); } }
		/// <summary> De coordinaten in de globale stelsel
		/// </summary>
		public override DhGePunt Punt
		{
			// The base stores the point in the local system; this override always reports it in
			// global coordinates.
			get { return LokaalStelsel.TransformeerNaarGlobaal(base.Punt); }
		}
		#endregion
		#region functies
    /// <summary> Maakt een object volledig kopiëren.</summary>
    public override object Copy()
    {
      return new DhGe3DVormvastePlaatsing(this);
    }
		#endregion
		#region IDhGeObject leden

		/// <summary> Verschillen tussen twee plaatsingen </summary>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
      // A different element type is reported as one difference; its result is returned without
      // comparing further.
      if (!(GeometrieObject is DhGe3DVormvastePlaatsing))
        return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
      DhGe3DVormvastePlaatsing O = GeometrieObject as DhGe3DVormvastePlaatsing;
      // The difference callback decides whether comparison continues; only a false answer stops it
      // before the base comparison.
      if (!mTransformatie.GeometrieEquals(O.mTransformatie, Verschillen))
        if (!DoVerschilGevondenFunctie(new DhResultaat("Transformatie", this), Verschillen))
					return false;
			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <summary>schrijven naar bestand
		/// <remarks>Het binary bestand moet reeds open zijn</remarks>
		/// </summary>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Registrerer een versienummer
			int Version = 1;
			// Order is version, transformation, base data; Read must consume in exactly this
			// order.
			Bestand.Write(Version);
			// Schrijf de transformatie
			mTransformatie.Write(Bestand);
			// Dan de basisgegevens
			base.Write(Bestand);				
		}// end write

		/// <summary>  Lezen van bestand </summary>
		/// <remarks>Het binary bestand moet reeds open zijn </remarks>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			// Controleer het versienummer
			int Version = Bestand.ReadInt32();
			// Only version 1 is accepted; any other value throws before anything is read.
			if (Version<1 || Version>1)
				throw new DhException("Versienummer bij lezen van DhGe3DVormvastePlaatsing onjuist");

			if (Version>=1)
			{
				// Lees de transformatie
				mTransformatie.Read(Bestand);
				// Dan de basisgegevens
				base.Read(Bestand);				
			}
		}// end read

    /// <summary>
    /// Geeft debuginformatie
    /// </summary>
    public override void Dump()
    {
      System.Console.Write("Object: ");
      System.Console.WriteLine("DhGe3DVormvastePlaatsing");
      System.Console.Write("Transformatie: ");
      mTransformatie.Dump();
      base.Dump();
    }

    /// <summary>Geeft informatie ten behoeve van de boomweergave. </summary>
    public override string BoomViewerInfo
    {
      get
      {
        System.Text.StringBuilder Tekst = new System.Text.StringBuilder();
        Tekst.Append("Transformatie: ");
        Tekst.Append(mTransformatie.BoomViewerInfo);
        Tekst.AppendLine();
        Tekst.Append(base.BoomViewerInfo);
        return Tekst.ToString();
      }
    }

		#endregion
    #region modelplaatsing functies
    /// <summary> functie transformeert een object
		/// </summary>
		public override void Transformeer(DhGeTransformatie Trans)
		{
			double SchaalX=1d; 
			double SchaalY=1d; 
			// Capture the point in global coordinates before the local system is changed, since
			// afterwards the old mapping is gone.
			DhGePunt GPunt = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

			// The local system is transformed first; the scale factors it returns are not used
			// here.
			LokaalStelsel.Transformeer(Trans,ref SchaalX,ref SchaalY);
			DhGePunt NPunt = Trans*GPunt;
			DhGePunt LNPunt = LokaalStelsel.TransformeerNaarLokaal(NPunt);
			// Shift the new origin so the stored local point maps to the transformed global point.
			// Example: if the local point is (1,0,0) and the transformed point lands at local
			// (3,0,0), the origin moves by (2,0,0).
			LokaalStelsel.Oorsprong = LokaalStelsel.Oorsprong+LNPunt-base.Punt;
			ClearCurrency();
		}// end transformeer

		/// <summary> Parametriseert de plaatsing </summary>
		/// <remarks>Hoogte gaat mee</remarks>
		public override DhGeElement Parametriseer(DhGeParameterMotor Motor) 
		{	// Maak een kopie om parametrisering toe te kennen
			DhGe3DVormvastePlaatsing Ontleend = new DhGe3DVormvastePlaatsing(this);
			// Plaatsing krijgt een transformatie voor de verdere hoogte
			DhGeTransformatie Voor, Achter;
			// Without height info both heights stay 0, so the height terms below vanish.
			double OudeHoogte = 0;
			if (HoogteInfo != null)
				OudeHoogte = HoogteInfo.ReferentieHoogte;
			Ontleend.ParametriseerHoogteInfo(Motor, out Voor, out Achter);
			double NieuweHoogte = 0;
			if (HoogteInfo != null)
				NieuweHoogte = Ontleend.HoogteInfo.ReferentieHoogte;

			DhGeBoundingBox OldBoundingBox = new DhGeBoundingBox(base.Punt);
			// Parametriseer het stelsel
			// Het punt eerst wat opschuiven in Voor
			DhGePunt TestPunt = base.Punt.Copy() as DhGePunt;
			// The test point is first moved by the Voor transformation from the height
			// parametrisation, then taken to global.
			Voor.Transformeer(TestPunt);
			// dit punt brengen we eerst naar globaal
			TestPunt = LokaalStelsel.TransformeerNaarGlobaal(TestPunt);
			DhGeBasisVlakPlat NStelsel = LokaalStelsel.Parametriseer(Motor, OldBoundingBox) as DhGeBasisVlakPlat;
			// Nu het nieuwe stelsel transleren om het punt alsnog deftig te vinden
			DhGePunt OorsprongPunt = Motor.RekPunt(TestPunt);
			// Translate the new system so the stretched test point is found again, removing the
			// new height along the new normal and restoring the old height along the old normal so
			// the placement height carries through the stretch.
			NStelsel.Oorsprong = NStelsel.Oorsprong + OorsprongPunt - TestPunt - (NieuweHoogte * NStelsel.Normaal) + (OudeHoogte * LokaalStelsel.Normaal);
			Ontleend.LokaalStelsel = NStelsel;

			return Ontleend;					
		}// end parametrisatie

    /// <summary> Parametriseert de plaatsing </summary>
    public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
    {	// Maak een kopie om parametrisering toe te kennen
      DhGe3DVormvastePlaatsing Ontleend = new DhGe3DVormvastePlaatsing(this);
      // Maak de boundingbox
      DhGeBoundingBox OldBoundingBox = new DhGeBoundingBox(base.Punt);
      // Parametriseer het stelsel
      DhGePunt GlobPunt = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);
      DhGeBasisVlakPlat NStelsel = LokaalStelsel.Parametriseer(Motor, OldBoundingBox) as DhGeBasisVlakPlat;
      DhGePunt NPunt = Motor.RekPunt(GlobPunt);
      // Translate the new system by the displacement the motor gives this point.
      NStelsel.Oorsprong = NStelsel.Oorsprong + NPunt - GlobPunt;
      Ontleend.LokaalStelsel = NStelsel;

      return Ontleend;
    }// end parametrisatie

    /// <summary>Geeft de transformatie die nodig is om van het definitie-
    /// stelsel naar het plaatsingsstelsel te gaan.
    /// </summary>
    public override DhGeTransformatie GeefLokatieTransformatie()
		{
			return mTransformatie;
		}
		#endregion
    #region Invoegpunten
    /// <summary> Geeft de invoegpunten</summary>
    public override DhGePunten GeefInvoegPunten(IDhGeModelDefinitie ModelDef)
    {
      DhGePunten Punts = new DhGePunten();
      DhGeTransformatie Trans = this.GlobaleTransformatie;
      // Only elements that are insertion points contribute; a definition without them gives an
      // empty list.
      for (int Looper = 0; Looper<ModelDef.Elementen.Count; Looper++)
      {
        DhGeInvoegPunt Inputpunt = ModelDef.Elementen[Looper] as DhGeInvoegPunt;
        if (Inputpunt != null)
        {
          // Copied so transforming it leaves the definition's own point unchanged.
          DhGePunt P = Inputpunt.Punt.Copy() as DhGePunt;
          Trans.Transformeer(P);
          Punts.Add(P);
        }
      }
      return Punts;
    }
    #endregion
    #region geometrische relatie
    /// <summary>
    /// Geeft aan of de (huidige) plaatsing betrokken mag worden in een geometrische relatie
    /// </summary>
    public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
    {
      // A missing or differently typed definition throws instead of answering false.
      DhGe3DVormvasteDefinitie ModelDef = Container.ModelDefinities[Code] as DhGe3DVormvasteDefinitie;
      if (ModelDef == null)
        throw new DhException("Kan definitie van " + Code + " niet vinden");
      // Corner solutions or shortening allow a relation regardless of the base class rules.
      if (ModelDef.HeeftHoekoplossingen || ModelDef.Inkortbaar)
        return true;
      return base.KanGeometrischeRelatieHebben(Container);
    }
    #endregion
  }// eind class

}// eind namespace
