/*
 * Models an eaves wall-roof node line whose two ends may close, lengthen or turn the gutter, and
 * cuts its 3D solids to match. The constructor installs empty end-piece settings and, if the base
 * analysis succeeds, replaces them from the build-up items. `TestOpKnooppunten` works out once,
 * and caches, a clip direction and an extension length for each end. These come either from a
 * neighbouring node line that carries the corner feature or from the end-piece settings.
 * `VerwerkKnoopGeometrie` then runs `CorrigeerVoorHoekOplossingen`, which clips every solid with
 * those directions and appends rotated rest pieces for turned gutters.
 */
using LorsaLin;
using DhGeometrie;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel.Grid;
using DhObject;

namespace Stramien.Gevel
{
  public abstract class DhKnooplijnDak_Wand_Dakvoet : DhKnooplijnDak_Wand
  {
		#region Constructors
    public DhKnooplijnDak_Wand_Dakvoet( DhInstantie instantie ) : base (instantie)
    {
			// Defaults used whenever `TestOpKnooppunten` does not overwrite a direction, e.g. when
			// an end neither turns nor meets a corner neighbour.
			mDirStartPointJoint = new DhGeRichting(0, 1, 0);
			mDirEndPointJoint = new DhGeRichting(0, 1, 0);

			mBeeindigingBegin = new DhKnooplijnDak_Wand_Dakvoet_kopstuk();
			mBeeindigingEinde = new DhKnooplijnDak_Wand_Dakvoet_kopstuk();

			// If the base analysis fails, both ends keep the default end pieces, so every gutter
			// flag is false and every measure is zero.
			if (base.Analyseer())
				Analyseer();
		}

		#endregion
		

		#region Variables	
		/// <summary>
		/// Compared against `Item3` of each build-up item in `Analyseer` to tell the end-piece item
		/// from the begin-piece item.
		/// </summary>
		public static readonly string OpbouwBeeindiging = "3a1854d5-1e53-4325-b881-72f30dcb5f7d";
		public static readonly string OpbouwBeginstuk = "3d9fccde-435c-4292-9350-1b94d4460168";

		/// <summary>
		/// Set once `TestOpKnooppunten` has run, so the cached directions, extensions and clip
		/// flags are computed only once per instance.
		/// </summary>
		private bool mTestOpKnopenGedaan;
		private double mExtendStartPointJoint;
		private double mExtendEndPointJoint;
		private bool mClipBeginStuk;
		private bool mClipEindStuk;

		private DhGeRichting mDirStartPointJoint;
		private DhGeRichting mDirEndPointJoint;

		private DhKnooplijnDak_Wand_Dakvoet_kopstuk  mBeeindigingBegin;
		private DhKnooplijnDak_Wand_Dakvoet_kopstuk  mBeeindigingEinde;
		#endregion


		#region Methods

		/// <summary>
		/// When this returns `Guid.Empty`, no neighbour counts as a corner, and the end-piece
		/// settings alone decide the clipping.
		/// </summary>
		protected abstract Guid KenmerkGuidVoorHoek();
		/// <summary>
		/// Used in `CorrigeerVoorHoekOplossingen` to place the turned rest piece relative to the
		/// element's bounding box.
		/// </summary>
		protected abstract double GootBreedte();
	

		/// <summary>
		/// Specifieke set van ID's ten aanzien van het herkennen van specifiek soort knooplijnen ten aanzien van de onderlinge knooplijn hoeken.
		/// </summary>
		public override List<Guid> OnderscheidendeDOIDs()
		{
			List<Guid> result = base.OnderscheidendeDOIDs();
			result.Add(  KNST.Dakvoet );
			result.Add(  KNOPB.DakvoetStandaard );
			return result;
		}

		private bool Analyseer()
		{
      // Items with any other `Item3` are ignored. If two items carry the same id, the later one
      // wins. The method always reports success.
      foreach (Tuple<string, DhInstantie, string> item in GeefOpbouwItems())
			{
				if (string.Compare(item.Item3, OpbouwBeginstuk) == 0)
				{
				  mBeeindigingBegin = new DhKnooplijnDak_Wand_Dakvoet_kopstuk(item.Item2);
				}
				else
				{
					if (string.Compare(item.Item3, OpbouwBeeindiging) == 0)
					{
					  mBeeindigingEinde = new DhKnooplijnDak_Wand_Dakvoet_kopstuk(item.Item2);
					}
				}

 			}
			return true;				
		}

		/// <summary>
		/// Converts the horizontal offset to the inner wall face into a length along the slope. For
		/// example, an offset of 100 with a slope of π/3 radians gives cos 0.5 and a result of 200.
		/// A cosine of exactly zero yields 0.
		/// </summary>
		public override double TerugleggingDakConstructie()
		{
			double retval = 0;
			double cos = Math.Cos(Helling);

			if (cos != 0)
			{
				retval = Math.Abs(GeefOffsetTotBinnenzijdeWand() / cos);
			}
			return retval;
		}

		public bool GootDichtZettenBeginPunt()
		{ return mBeeindigingBegin.GootDichtZetten; }
		public bool GootDichtZettenEindPunt()
		{ return mBeeindigingEinde.GootDichtZetten; }

		public double VerlengenGootBeginPunt()
		{ return mBeeindigingBegin.VerlengenGoot; }
		public double VerlengenGootEindPunt()
		{ return mBeeindigingEinde.VerlengenGoot; }

		public bool OmzettenGootBeginPunt()
		{ return mBeeindigingBegin.OmzettenGoot; }
		public bool OmzettenGootEindPunt()
    { return mBeeindigingEinde.OmzettenGoot; }

    /// <summary>
    /// Moves the start back along local X by the begin extension. A correction of 500 gives (-500,
    /// 0, 0), and the length correction adds both ends.
    /// </summary>
    protected DhGePunt BeginPuntHoekOplossingCorrectie()
    {
      TestOpKnooppunten();
      return new DhGePunt(-BeginpuntCorrectie(), 0, 0);
    }

    protected double LengteHoekoplossingCorrectie()
    {
      TestOpKnooppunten();
      return BeginpuntCorrectie() + EindpuntCorrectie();
    }

    protected double BeginpuntCorrectie()
    {
      TestOpKnooppunten();
      return mExtendStartPointJoint;
    }
    
    protected double EindpuntCorrectie()
    {
      TestOpKnooppunten();
      return mExtendEndPointJoint;
    }

    protected void TestOpKnooppunten()
    {
	    if (mTestOpKnopenGedaan) return;

	    // Keeps only neighbours whose sub-object ids include the corner feature. `Item2` true is
	    // handled as a joint at this line's begin point, false as one at its end point.
	    var q1 = KnooplijnenOpKnooppunten
                 .Where(x => KenmerkGuidVoorHoek() != Guid.Empty && x.Item1.GeefDeelObjectIds().Contains(KenmerkGuidVoorHoek()));

	    var q1a = q1.Where(x => x.Item2).
                       FirstOrDefault();

	    var q1b = q1.Where(x => !x.Item2).
                       FirstOrDefault();
	    // Without corner neighbours, only the end-piece settings apply. Turning sets a diagonal
	    // direction, extends the end and enables clipping. Closing only extends the end and leaves
	    // it unclipped.
	    if (q1a == null && q1b == null)
	    {
				mTestOpKnopenGedaan = true;

			  if (OmzettenGootBeginPunt())
	      {
	        mDirStartPointJoint = new DhGeRichting(1,1,0);
	        mDirStartPointJoint.Normaliseer();
	        mExtendStartPointJoint = VerlengenGootBeginPunt();
	        mClipBeginStuk = true;
	      }
	      else if (GootDichtZettenBeginPunt())
	      {
					mExtendStartPointJoint = VerlengenGootBeginPunt();
	      }

	      if (OmzettenGootEindPunt())
	      {
	        mDirEndPointJoint = new DhGeRichting(-1,1,0);
	        mDirEndPointJoint.Normaliseer();
	        mExtendEndPointJoint = VerlengenGootEindPunt();
	        mClipEindStuk = true;
	      }
	      else if (GootDichtZettenEindPunt())
	      {
					mExtendEndPointJoint = VerlengenGootEindPunt();
	      }

	      return;
	    }

	    // Either end can take a corner solution independently. Only the first matching neighbour
	    // per end is used.
	    if (q1a != null)
	    {
	      CalculateJointAngleValues(q1a.Item1, q1a.Item2, ref mDirStartPointJoint, ref mExtendStartPointJoint);
	      mClipBeginStuk = true;
	    }

	    if (q1b != null)
	    {
	      CalculateJointAngleValues(q1b.Item1, q1b.Item2, ref mDirEndPointJoint, ref mExtendEndPointJoint);
	      mClipEindStuk = true;
	    }			
			mTestOpKnopenGedaan = true;
    }

    /// <summary>
    /// Builds horizontal-level directions from each line's midpoint toward the shared joint point.
    /// Their normalised sum bisects the corner, and the bisector is then turned about Z by minus
    /// the start direction's X angle into the line's local frame.
    /// </summary>
    private void CalculateJointAngleValues(DhInstantie otherJoint, bool startpoint, ref DhGeRichting angle, ref double distance)
    {
	    var jointline = SegmentOrigineel;
	    var otherline = ConstructionGeometry.GetWorldLine(otherJoint) as DhGeLijnSegment;
	    var jointpoint = startpoint ? jointline.BeginPunt : jointline.EindPunt;
	    var jointmidpoint = jointline.GeefPunt(jointline.Lengte() / 2d);
	    var jointdir = new DhGeRichting(new DhGePunt(jointpoint.x, jointpoint.y, jointmidpoint.z) - jointmidpoint);
	    jointdir.Normaliseer();

	    var otherlinepoint = otherline.GeefPunt(otherline.Lengte() / 2d);
	    var otherdir = new DhGeRichting(new DhGePunt(jointpoint.x, jointpoint.y, otherlinepoint.z) - otherlinepoint);
	    otherdir.Normaliseer();

	    var bissectrice = jointdir + otherdir;
	    bissectrice.Normaliseer();
    

	    var jointstartdir = jointline.GeefStartRichting().Genormaliseerd();

	    // Draai de joint naar de Y-as
	    var transtoy = new DhGeTransformatie();
	    var anglealpha = jointstartdir.HoekX();
	    transtoy.RoteerZ(-anglealpha);

	    angle = new DhGeRichting(bissectrice);
	    transtoy.Transformeer(angle);

	    // correctie: bepaal of de hoek positief of negatief ten aanzien van de ruimte moet liggen.
	    if ((-DhGeRichting.YAs()).InProduct(angle) < 0)
	    {
	      angle = new DhGeRichting(-angle);
	    }
	    // The extension ignores the end-piece setting. With an overhang of 200 it becomes 500.
	    distance = 300 + this.OverstekMaat;
		}

    protected void CorrigeerVoorHoekOplossingen(DhGeGeometrie geom)
    {
	    // A null geometry or an empty model is left untouched. Only solid elements are clipped,
	    // and other model entries pass through unchanged.
	    if (geom == null || (geom.Model3D == null) || (geom.Model3D.Count == 0)) return;

	    var geometrielist = geom.Model3D.OfType<DhGeMassiefElement>().ToList();

	    var newstartdir =  new DhGeRichting(mDirStartPointJoint);
	    var newenddir =  new DhGeRichting(mDirEndPointJoint);


	    // Roteer de richtingslijn zodat deze loodrecht staan op de vorige richtingslijn
	    var rotationstoY = new DhGeTransformatie();
	    var rotationstoX = new DhGeTransformatie();
	    rotationstoY.RoteerZ(-DhKnooplijn.HalfPI);
	    rotationstoX.RoteerZ( DhKnooplijn.HalfPI);

	    rotationstoY.Transformeer(newstartdir);
      rotationstoX.Transformeer(newenddir);

	    // Rest pieces are collected here and appended after the loop, so they are never clipped
	    // themselves.
	    var newre = new List<DhGeMassiefElement>();

    	foreach (DhGeMassiefElement item in geometrielist) 
	    {
		    DhGeRDFEngineConcept? clipresult = null;

		    // Clip het beginstub
		    if (mClipBeginStuk) 
		    {
	        // No translation precedes this clip, so the plane passes through the local origin. The
	        // end piece, by contrast, is first moved so the line's end point sits at the origin.
	        clipresult = new DhGeClippingOperation(0.0, newstartdir, false, item.Vorm.Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());

			    // Maak van van het clip resultaat een nieuw element. en koppel die dan weer aan het originele element. 
			    // 	Maak de vorm aan van het originele element na het clippen en werk verder met het nieuwe element.
			    if (OmzettenGootBeginPunt())
			    {
		        var originalstartdir = new DhGeRichting(mDirStartPointJoint);
		        DhGeRDFEngineConcept? restvormresult = null;
	          var restgeom = item.Copy() as DhGeMassiefElement;

				    if (mBeeindigingBegin != null)
				    {
				      // Shifts the copy so its part to keep lands at the origin. For example, XMin
				      // 0, a turned size of 400 and a gutter width of 150 give a shift of -250.
				      var translateIrregularPart =
				        new DhGeTransformatie(new DhGePunt(-restgeom.BoundingBox.XMin - mBeeindigingBegin.OmgezetteMaat + GootBreedte(), 0, 0));
					    restgeom.Transformeer(translateIrregularPart);
				    }

				    // The rest piece is cut with the unrotated joint direction and then turned a
				    // quarter to stand across the main gutter.
				    restvormresult = new DhGeClippingOperation(0.0, originalstartdir, false,
					    restgeom.Vorm.Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());

				    if (restvormresult != null)
				    {
					    restgeom.Vorm = restvormresult;
					    restgeom.Transformeer(rotationstoY);
			        newre.Add(restgeom);
				    }
			    }

			    // Koppel het resultaat van clippen alleen als het resultaat niet leeg is. 
			    if (clipresult != null)
				    item.Vorm = clipresult;
		    }

		    // Clip het eindstuk. 
		    if (mClipEindStuk)
		    {
		      // The end clip works at the origin, so the shape is moved there and afterwards moved
		      // back.
		      var pt = new DhGeTransformatie(-this.StramienKnooplijn.EindPunt);
		      var backpt = new DhGeTransformatie(this.StramienKnooplijn.EindPunt);

		      item.Vorm.Transformeer(pt);
			    clipresult = new DhGeClippingOperation(0.0, newenddir, false, item.Vorm.Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());

			    // Maak van van het clip resultaat een nieuw element. en koppel die dan weer aan het originele element. 
			    // 	Maak de vorm aan van het originele element na het clippen en werk verder met het nieuwe element.
			    if (OmzettenGootEindPunt())
			    {
		        var originalenddir = new DhGeRichting(mDirEndPointJoint);
		        DhGeRDFEngineConcept? restvormresult = null;
	          var restgeom = item.Copy() as DhGeMassiefElement;

		        if (mBeeindigingEinde != null)
		        {
			        var translateIrregularPart =
				        new DhGeTransformatie(new DhGePunt(-(restgeom.BoundingBox.XMax - mBeeindigingEinde.OmgezetteMaat +    GootBreedte()), 0, 0));
			        restgeom.Transformeer(translateIrregularPart);
		        }


			      restvormresult = new DhGeClippingOperation(0.0, originalenddir, false,
					      restgeom.Vorm.Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());

				    if (restvormresult != null)
				    {
					    restgeom.Vorm = restvormresult;
					    restgeom.Transformeer(rotationstoX);
					    restgeom.Transformeer(backpt);
					    newre.Add(restgeom);
				    }
			    }

			    // Koppel het resultaat van clippen alleen als het resultaat niet leeg is. 
			    if (clipresult != null)
				    item.Vorm = clipresult;

		      // Runs whether or not clipping produced a shape, returning the element to its
		      // original position.
		      item.Vorm.Transformeer(backpt);
		    }


	    }

	    geom.Model3D.AddRange(newre);
		}

		public override void SetPropertiesAndValues()
		{
			base.SetPropertiesAndValues();
		}

		/// <summary>
		/// The base geometry must exist before the corner clipping can cut it.
		/// </summary>
		protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
		{
			base.VerwerkKnoopGeometrie(doelGeometrie);
			CorrigeerVoorHoekOplossingen(doelGeometrie);
		}

    /// <summary>
    /// True only for a node line without a roof parent.
    /// </summary>
    protected bool VogelSchrootTekenen
    {
	    get
	    {
	      if (this.RoofParent != null) return false;
		    return true;
	    }
    }
		#endregion

	}

	/// <summary>
	/// Holds one end's gutter termination choice: whether to close, extend or turn the gutter, and
	/// by how much.
	/// </summary>
	public class DhKnooplijnDak_Wand_Dakvoet_kopstuk
	{
		#region Constructors
    /// <summary>
    /// Settings apply only when `Geen` is absent and the gutter end option is present. `Omzetten`
    /// takes precedence over `Verlengen`, which takes precedence over `AlleenKopstuk`. Turning also
    /// closes the gutter and defaults to a length of 500, while extending defaults to 0.
    /// </summary>
    public DhKnooplijnDak_Wand_Dakvoet_kopstuk( DhInstantie instantie )
    {
	    Initaliseer();
	    
			DhBasisGuidLijst choices = instantie.GeefDeelObjectIds();

			if (!choices.Contains(Geen) && choices.Contains(BeëindigingGoot_kops_))
			{
				if (choices.Contains(Omzetten))
				{
					OmzettenGoot = true;
					GootDichtZetten = true;
					OmgezetteMaat = instantie.GeefEigenschapWaarde<double>(GalreLin.Property.PartOmgezetteMaat, 0.0, true, true);
					VerlengenGoot = instantie.GeefEigenschapWaarde<double>(GalreLin.Property.PartLength, 500.0, true, true);
					return;
				}

				if (choices.Contains(Verlengen))
				{
					GootDichtZetten = true;
					VerlengenGoot = instantie.GeefEigenschapWaarde<double>(GalreLin.Property.PartLength, 0.0, true, true);
					return;
				}

				// Closes the gutter with no extension. Any other combination keeps the values set
				// by `Initaliseer`.
				if (choices.Contains(AlleenKopstuk))
				{
					GootDichtZetten = true;
					VerlengenGoot = 0;
				}
			}
    }


    /// <summary>
    /// Leaves every flag false and every measure zero, which `TestOpKnooppunten` treats as no
    /// termination.
    /// </summary>
    public DhKnooplijnDak_Wand_Dakvoet_kopstuk()
    {
	    Initaliseer();
    }
    #endregion


    #region Variables
    public static readonly Guid Geen = new Guid("b9254e6c-8117-4c36-86dd-d9682e6fec6c");
    public static readonly Guid DakvoetBeëindigingGoot_kops_AlleenKopstuk = new Guid("553cbfc5-1e30-47c5-8c7b-edb775814e02");
    public static readonly Guid AansluitingDak_gevel = new Guid("4eb3efb6-628c-41b2-aa4c-b29d1d0d8611");
    public static readonly Guid BeëindigingGoot_kops_ = new Guid("71ed4cf3-7214-4558-a05d-448d76e4905e");
    public static readonly Guid AlleenKopstuk = new Guid("c48004cb-14f2-4d26-8410-059d6d77dfa4");
    public static readonly Guid Omzetten = new Guid("3470a2d6-2056-4f1c-a444-605c08644e9c");
    public static readonly Guid Verlengen = new Guid("f6f58c4b-2c67-4ae4-96be-451f61f6a75c");
    #endregion


    #region Properties
    private void Initaliseer()
    {
	    GootDichtZetten = false;
	    VerlengenGoot = 0;
	    OmzettenGoot = false;
	    OmgezetteMaat = 0;
    }

		public bool GootDichtZetten { get; set; }
    public double VerlengenGoot { get; set; }
    public bool OmzettenGoot { get; set; }
    public double OmgezetteMaat { get; set; }
    #endregion
  }

}
