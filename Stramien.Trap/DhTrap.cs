/*
 * Wraps one stair model instance and supplies the shared building blocks that turn its properties
 * into CAD geometry. The constructor keeps the instance and its written wuid. The typed properties
 * read the instance's values by fixed property ids with fallbacks, and Analyseer sorts its
 * build-up items into role fields by object id. Plane-geometry helpers build arcs and lines,
 * divide a walking-line polyline into points or perpendicular lines, straighten arcs into corners
 * and find intersections. The remaining methods create extrusions, sweeps, holes, clip volumes and
 * sections, and maakvormvast folds a finished geometry into fixed-shape definitions whose codes
 * come from BepaalCadcode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DhObject;
using DhGeometrie;
using TorleVel;
using Stramien.Geometrie;
using GalreLin;
using LorsaLin;
using DhGeometrieBewerkingen;

namespace Stramien.Trap
{
	/// <summary>
	/// Holds no geometry of its own. Its only state is the wrapped instance, the wuid text taken at
	/// construction and the role fields that Analyseer fills. MaakGeometrie is virtual, so a
	/// derived stair type can supply its own geometry.
	/// </summary>
	public class DhTrap
	{
		/// <summary>
		/// Property ids on the wrapped instance, read through Instantie.GeefEigenschapWaarde by the
		/// properties below. gu_LooplijnOffset and gu_LoopLijnOffset hold the same id, so
		/// LooplijnOffset and LoopLijnOffset read one and the same value.
		/// </summary>
		protected Guid gu_LooplijnOffset = new Guid("37ec580a-6d3b-4eb8-82d1-db884e2051d0");
		protected Guid gu_HoekOnderkwart = new Guid("65e5e6ec-8121-43cd-a322-395141b26b65");
		protected Guid gu_HoekBovenkwart = new Guid("a09499ad-fb24-497d-98de-8e61bdcc745b");
		protected Guid gu_LengteOnder = new Guid("a344bae2-5f2b-4a19-9333-c48fdddf13b6");
		protected Guid gu_LengteBoven = new Guid("6ccb160f-53ad-45ba-bafe-29dfe214bd42");
		protected Guid gu_LengteLooplijn = new Guid("c98755a2-d22e-426a-a5b2-63fdbf8786f3");
		protected Guid gu_InbouwLengte = new Guid("a251e174-298e-4de2-8097-3581a0dc1968");
		protected Guid gu_AantalOptreden = new Guid("cae02bda-2702-4591-93ed-585ad42ce63c");
		protected Guid gu_Boom = new Guid("f8413521-f673-4ada-b758-6709cb63bbff");
		protected Guid gu_Aantrede = new Guid("9189db17-0fef-47f2-9788-69caa917d1fa");
		protected Guid gu_KenmerkendeGrondstof = new Guid("4e51d6cd-f2ed-4cb1-a4f9-12f87bb459b5");
		protected Guid gu_Optrede = new Guid("e5705f9d-4b7f-40a2-abff-d90492c3afac");
		protected Guid gu_LoopLijnOffset = new Guid("37ec580a-6d3b-4eb8-82d1-db884e2051d0");
		protected Guid gu_Breedte = new Guid("c2c123b1-e132-4ea7-b872-003a713b7a77");
		protected Guid gu_Hoogte = new Guid("56107afb-f602-4d56-91c5-703a5f26b97a");
		protected Guid gu_Lengte = new Guid("f79ac209-480b-4ffc-bd2b-f61da0fde992");
		protected Guid gu_Inbouwbreedte = new Guid("e9367a2d-f0d8-404a-8799-d93295f94a26");
		protected Guid gu_Rekenen_getal_1 = new Guid("525dd0b3-5e5f-479e-b0c3-92ef27e51172");
		protected Guid gu_Rekenen_getal_2 = new Guid("5228074d-6668-4990-954d-0f57d41b1d44");
		protected Guid gu_geometrie_1 = new Guid("ccdee6a9-110e-4977-a224-e17036a04807");
		protected Guid gu_geometrie_2 = new Guid("56dc6e89-90fb-4fbc-a256-4b6a62c1d52f");
		protected Guid gu_gatDikte = new Guid("4a1e1b7a-bae7-44a8-b80f-d1b842b0eed5");
		protected Guid gu_gatBreedte = new Guid("ffbd4e81-887e-41b3-9590-1bc1924fb7fc");
		protected Guid gu_gatLengte = new Guid("fe562bb4-6f46-495f-a7f7-13392d1c81ef");
		protected Guid gu_Draairichting = new Guid("a4b944dd-cfb5-4d59-8ed7-9534fc947b01");
		protected Guid gu_MinimaleAantrede = new Guid("08049089-7a53-42e1-ae3b-20401a29e01a");
		protected Guid gu_MaximaleOptrede = new Guid("f4186a1b-48d0-437d-9ea1-272365a08c28");
		protected Guid gu_Naam = new Guid("0cf5b7da-80f3-4b6f-9057-b957572b2b5b");
		protected Guid gu_Stelruimte = new Guid("0dc8f3b8-3a3b-46db-8412-d87286a1fe15");
		protected Guid gu_WelMaat = new Guid("23229b0b-c5c4-4a03-a967-0c952866ad96");
		protected Guid gu_TotaalAantreden = new Guid("eb92f757-578a-42ac-b398-d27c35c43815");

        /// <summary>
        /// Object ids of build-up items, kept as text because Analyseer switches on
        /// ObjectId.ToString(). That call yields the lowercase hyphenated form, so these constants
        /// must stay in that form to match. TredeMat, HoofdMateriaal and TredeDikte turn them back
        /// into Guid values.
        /// </summary>
        const string gs_Trede = "cf748f3f-034c-4618-9170-859acfec323e";
        const string gs_WelTrede = "97338239-283e-4841-bf61-286f7c3e3894";
        const string gs_Boom = "f8413521-f673-4ada-b758-6709cb63bbff";
        const string gs_Stootbord = "d18091f6-9f3e-4667-b784-3a4b7e6c6310";
        const string gs_Spil = "018bcb75-227e-4e65-bcff-3f654a13c5d8";
        const string gs_Hoofdmateriaal = "e54da5c5-3f71-4738-9df1-5de90ccecf0a";
        const string gs_Bordes = "e57b8214-6572-4678-a412-aa46f22d98b8";
        const string gs_Binnenleuning = "a8d7d7b3-c793-44f0-beaf-d280293ef593";
        const string gs_Buitenleuning = "e220d856-aa75-4996-ab3c-4907858189d2";
        const string gs_Trapgat = "66cd7f46-69b6-48dd-8890-810098c250a5";

        /// <summary>
        /// Role instances filled by Analyseer from the build-up items. Each stays null until
        /// Analyseer runs, and also when no item carries the matching object id.
        /// </summary>
        protected DhInstantie iBoom;
        protected DhInstantie iTrede;
		protected DhInstantie iWeltrede;
        protected DhInstantie iSpil;
        protected DhInstantie iHoofdmateriaal;
		protected DhInstantie iStootbord;
		protected DhInstantie iBordes;
		protected DhInstantie iLeuning;
		protected DhInstantie iTrapgat;
		protected DhInstantie iBinnenLeuning;
		protected DhInstantie iBuitenLeuning;
		readonly DhInstantie mInstantie;
		/// <summary>
		/// Written wuid of the instance, captured once in the constructor. BepaalCadcode appends it
		/// to every code it produces.
		/// </summary>
		protected string mWuid;


		/// <summary>
		/// instantie must be non-null, because WriteWuidString is called on it here.
		/// </summary>
		public DhTrap(DhInstantie instantie)
		{
			mInstantie = instantie;
			mWuid = instantie.WriteWuidString();
		}

		public DhInstantie Instantie
		{
			get { return mInstantie; }
		}

		/// <summary>
		/// Assigns each related build-up instance to the field for its role by comparing the item's
		/// object id text with the gs_ constants. Items with other ids are ignored, and when two
		/// items share an id the later one wins. It always returns true. The i fields are set only
		/// here.
		/// </summary>
		protected bool Analyseer()
		{
			var opbouwitems = GeefOpbouwItems();
			foreach (var itm in opbouwitems)
			{
                switch (itm.Item3)
                {
                    case gs_Trede:
                        iTrede = itm.Item2;
                        break;
                    case gs_WelTrede:
                        iWeltrede = itm.Item2;
                        break;
                    case gs_Boom:
                        iBoom = itm.Item2;
                        break;
                    case gs_Stootbord:
                        iStootbord = itm.Item2;
                        break;
                    case gs_Spil:
                        iSpil = itm.Item2;
                        break;
                    case gs_Hoofdmateriaal:
                        iHoofdmateriaal = itm.Item2;
                        break;
                    case gs_Bordes:
                        iBordes = itm.Item2;
                        break;
                    case gs_Trapgat:
                        iTrapgat = itm.Item2;
                        break;
                    case gs_Binnenleuning:
                        iBinnenLeuning = itm.Item2;
                        break;
                    case gs_Buitenleuning:
                        iBuitenLeuning = itm.Item2;
                        break;
                }
			}
			return true;
		}

		/// <summary>
		/// Collects the build-up items that point to a model instance. For each item with at least
		/// one relation, the first related id is looked up in the instance's model and kept only
		/// when it is a DhInstantie. Each tuple holds the lowercased item name, that instance and
		/// the item's object id as text, which is the form Analyseer matches on.
		/// </summary>
		protected List<Tuple<string, DhInstantie, string>> GeefOpbouwItems()
		{
			var lijst = new List<Tuple<string, DhInstantie, string>>();
			var opbouwitems = Instantie.GeefOpbouwItems();
			foreach (DhItemOpbouw opbouwitem in opbouwitems)
			{
				if (opbouwitem.Relatie != null && opbouwitem.Relatie.Count > 0)
				{
					var inst = Instantie.Model[opbouwitem.Relatie[0]] as DhInstantie;
					if (inst != null)
					{
						lijst.Add(new Tuple<string, DhInstantie, string>(opbouwitem.Naam.ToLower(), inst, opbouwitem.ObjectId.ToString()));
					}
				}
			}
			return lijst;
		}

		/// <summary>
		/// Wraps the geo material id of inst in a new DhGeObjectId.
		/// </summary>
		protected DhGeObjectId GeefmateriaalId(DhInstantie inst)
		{
			var kleur = Instantie.Items["kleur"].Waarde as DhKleurverwijzing;
			if (kleur != null)
				new DhKleurverwijzing(kleur.ID);
			return new DhGeObjectId(inst.GeefGeoMateriaalId());
		}
		/// <summary>
		/// Merges the definitions of inst's geometry into ContainerNaar before returning inst's
		/// material id. The merge uses the object returned by Copy(), after its display styles have
		/// been resolved against inst's model. The returned id can therefore refer to definitions
		/// that the target container now holds.
		/// </summary>
		protected DhGeObjectId GeefmateriaalId(DhInstantie inst,DhGeGeometrie ContainerNaar)
		{
			var gatGeo = GeometrieBewerking.BepaalGeometrie(inst).Copy() as DhGeGeometrie;
			GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(gatGeo, inst.Model);
			ContainerNaar.MergeDefinities(gatGeo);

			return new DhGeObjectId(inst.GeefGeoMateriaalId());
		}
		/// <summary>
		/// Performs the same merge into ContainerNaar and returns the same id as
		/// GeefmateriaalId(inst, ContainerNaar).
		/// </summary>
		protected DhGeObjectId GeefStijlId(DhInstantie inst, DhGeGeometrie ContainerNaar)
		{
			var gatGeo = GeometrieBewerking.BepaalGeometrie(inst).Copy() as DhGeGeometrie;
			GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(gatGeo, inst.Model);
			ContainerNaar.MergeDefinities(gatGeo);

			return new DhGeObjectId(inst.GeefGeoMateriaalId());
		}
        /// <summary>
        /// Builds an arc about the Z axis that starts at pt, tangent to dir. The second point
        /// handed to the arc is pt moved rad along Z × normalized dir, which is dir turned 90° to
        /// the left. It goes to the right instead when hoek is zero or negative. Example: pt (0,0),
        /// dir (1,0), rad 500 and hoek 90 give (0,500); hoek -90 gives (0,-500).
        /// </summary>
        protected DhGeBoogSegment MaakBoog(DhGePunt pt, DhGeRichting dir, double rad, double hoek)
		{
			var refidir = hoek > 0 ? 1 : -1;
			var tussenpt = pt + (DhGePunt)(DhGeRichting.ZAs().UitProduct(dir.Genormaliseerd()) * rad * refidir);
			return new DhGeBoogSegment(pt, tussenpt, hoek,DhGeRichting.ZAs());
		}
		/// <summary>
		/// Continues a path with an arc that starts at vorigSeg's end point and takes vorigSeg's
		/// end direction as its tangent, so the two pieces join without a kink.
		/// </summary>
		protected DhGeBoogSegment MaakBoog(DhGeSegment vorigSeg, double rad,double hk)
		{
			return MaakBoog(vorigSeg.EindPunt, vorigSeg.GeefEindRichting(), rad, hk);
		}
        /// <summary>
        /// Builds a straight segment of length len from pt. dir is normalized first, so its own
        /// length does not scale the result. Example: pt (100,0), dir (0,2) and len 300 give an end
        /// point at (100,300).
        /// </summary>
        protected DhGeLijnSegment MaakLijn(DhGePunt pt, DhGeRichting dir, double len)
		{
			return new DhGeLijnSegment(pt, pt + (DhGePunt)(dir.Genormaliseerd() * len));
		}
        /// <summary>
        /// Continues a path with a straight segment from vorigSeg's end point along vorigSeg's end
        /// direction.
        /// </summary>
        protected DhGeLijnSegment MaakLijn(DhGeSegment vorigSeg, double len)
		{
			return MaakLijn(vorigSeg.EindPunt, vorigSeg.GeefEindRichting(), len);
		}
		/// <summary>
		/// The base version returns bron unchanged.
		/// </summary>
		public virtual DhGeGeometrie MaakGeometrie(DhGeGeometrie bron)
		{
			return bron;
		}

		/// <summary>
		/// Resolves display definitions for the whole content of a geometry, viewed as a 3D
		/// elevation with the default user setting. It handles the elements of every model
		/// definition first and then the 3D model itself, all against model.
		/// </summary>
		public static void HackAfbeeldstijlenOpBCBManier(DhGeGeometrie ContainerVan, DhModel model)
		{
			DhGeInvalshoek kijkhoek = new DhGeInvalshoek(DhGeometrie.DimensieType.Dimensie3D, DhGeometrie.KijkwijzeType.Aanzicht);
			kijkhoek.GebruikerSmaak = default(GebruikerSmaakType);

			// de Definities
			foreach (IDhGeModelDefinitie item in ContainerVan.ModelDefinities)
			{
                DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(item.Elementen, ContainerVan, kijkhoek, model);
			}
			// het 3D model erin
            DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(ContainerVan.Model3D, ContainerVan, kijkhoek, model);
		}

		/// <summary>
		/// Makes sure ContainerNaar has the front, left, top and roof-edge sections. Each one that
		/// is missing is added as an element-free fixed-shape definition, with the plane and name
		/// that DhGe2DModel derives from the section type. A type that is already present is left
		/// alone, so a second call adds nothing. The same container is returned.
		/// </summary>
		public DhGeGeometrie MaakSnedes(DhGeGeometrie ContainerNaar)
		{
			if (ContainerNaar.Snedes.IndexOf(SnedeType.VoorAanzicht) == -1)
			{
				DhGe2DVormvasteDefinitie Langsgevel = new DhGe2DVormvasteDefinitie();
				Langsgevel.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.VoorAanzicht);
				Langsgevel.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.VoorAanzicht);
				ContainerNaar.Snedes.Add(Langsgevel);
			}

			if (ContainerNaar.Snedes.IndexOf(SnedeType.LinkerAanzicht) == -1)
			{
				DhGe2DVormvasteDefinitie Kopgevel = new DhGe2DVormvasteDefinitie();
				Kopgevel.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.LinkerAanzicht);
				Kopgevel.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.LinkerAanzicht);
				ContainerNaar.Snedes.Add(Kopgevel);
			}

			if (ContainerNaar.Snedes.IndexOf(SnedeType.BovenAanzicht) == -1)
			{
				DhGe2DVormvasteDefinitie Bovenaanzicht = new DhGe2DVormvasteDefinitie();
				Bovenaanzicht.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.BovenAanzicht);
				Bovenaanzicht.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.BovenAanzicht);
				ContainerNaar.Snedes.Add(Bovenaanzicht);
			}

			if (ContainerNaar.Snedes.IndexOf(SnedeType.Dakrand) == -1)
			{
				DhGe2DVormvasteDefinitie Dakrand = new DhGe2DVormvasteDefinitie();
				Dakrand.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.Dakrand);
				Dakrand.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.Dakrand);
				ContainerNaar.Snedes.Add(Dakrand);
			}


			return ContainerNaar;
		}

		/// <summary>
		/// Cuts model with snedevlak and returns a 2D section combined with an elevation, working
		/// on the object returned by model.Copy(). Both switch branches cut with a scale set
		/// holding only index 6. They then widen every resulting element to scales 0 through 14
		/// through ZetSchaalBereik(…, 0, 15). Any exception during the cut is swallowed, and null
		/// is returned in that case.
		/// </summary>
		internal DhGe2DModel MaakSnede(DhGe3DModel model, DhGeBasisVlakPlat snedevlak, SnedeType st, string cadcodeGrondstof = "MA")
		{
			DhGe3DModel inputmodel = model.Copy() as DhGe3DModel;
			DhGe2DModel snedemodel = null;
			try
			{
                switch (st)
                {
                    case SnedeType.Vrijverloop:
                    case SnedeType.Afknikvolume:
                    case SnedeType.Gevelrandseg:
                    case SnedeType.Dakrand:
                    case SnedeType.Gevelprincipe:
                    case SnedeType.Gevelrand:
                        snedemodel = DhGeometrieBewerkingen.DhGeSnede.Doorsnede(inputmodel, snedevlak, MaakSchaalSet(6, 6), DhGeSnede.DoorsnedeOpties.SnedeEnAanzicht, false);
                        ZetSchaalBereik(snedemodel, 0, 15);
                        break;
                    default:
                        snedemodel = DhGeometrieBewerkingen.DhGeSnede.Doorsnede(inputmodel, snedevlak, MaakSchaalSet(6, 6), DhGeSnede.DoorsnedeOpties.SnedeEnAanzicht, false);
                        ZetSchaalBereik(snedemodel, 0, 15);
                        break;
                }
			}
			catch
			{ }
			// The plane and name are taken from st, not from snedevlak, so they follow the section
			// type even when the cutting plane differs.
			if (snedemodel != null)
			{
				snedemodel.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(st);
				snedemodel.SnedeNaam = DhGe2DModel.SnedeNaarString(st);
			}
			return snedemodel;
		}
		/// <summary>
		/// Evaluates the Lagrange polynomial through all control points at x, extrapolating outside
		/// their range. Each point's y is weighted by the product of (x − xj)/(xi − xj) over all
		/// the other points. Example: (0,0), (1,1) and (2,4) at x = 3 give 0 − 3 + 12 = 9. With no
		/// points the result is 0. Two points with equal x make a denominator zero, which in double
		/// arithmetic gives infinity or NaN rather than an exception.
		/// </summary>
		public double Lagrange(double x, DhGePunten controlPoints)
		{
			//Lagrange interpolate and extrapolate
			double y = 0;
			for (int i = 0; i < controlPoints.Count; i++)
			{
				double fx1 = 1, fx2 = 1;
				var x2 = controlPoints[i].x;
				for (int j = 0; j < controlPoints.Count; j++)
				{
					if (j != i)
					{
						fx1 = fx1 * (x - controlPoints[j].x);
						fx2 = fx2 * (x2 - controlPoints[j].x);
					}
				}
				y += fx1 * 1.0 / fx2 * controlPoints[i].y;
			}
			return y;
		}

		/// <summary>
		/// This only interpolates the result, using the values in the controlPoints.
		/// </summary>
		public double Interpoleer(double x, DhGePunten controlPoints)
		{
			int i = 0;
			// Find the first value of x in controlpoints...
			i = 1;
			// Searches from index 1 for the first point whose x reaches x. The points must be
			// sorted by ascending x for this to pick the pair that brackets x.
			while (i < controlPoints.Count)
			{
				if (controlPoints[i].x >= x)
				{
					break;
				}
				i++;
			}
			// Past the last point the final pair is used, so values beyond the range are
			// extrapolated. Example: (0,0) and (10,100) at x = 15 give 150.
			if (i == controlPoints.Count)
			{
				i--;
			}
			// should not happen, but with the above loop it could...
			if (i == 0)
			{
				i = 1;
			}
			// At least two points are needed, because index 1 is always read. Example: (0,0) and
			// (10,100) at x = 4 interpolate to 40.
			var p1 = controlPoints[i - 1];
			var p2 = controlPoints[i];
			// Two points at the same x would divide by zero, so their y values are averaged
			// instead.
			if (p2.x - p1.x == 0) 
				return (p1.y + p2.y) / 2;
			return p1.y + ((x - p1.x)) * (p2.y - p1.y) / (p2.x - p1.x);
		}

		/// <summary>
		/// Returns the y value of the control point before the first control point at or beyond x.
		/// </summary>
		public double GeefLaagstePunt(double x, DhGePunten controlPoints)
		{
			// Example with points (0,5), (10,7) and (20,9): x = 15 returns 7. Any x of 10 or less
			// returns 5, because the search starts at index 1. An x above 20 finds no point and
			// returns 0, as does a list with fewer than two points.
			double ry = 0;
			// Find the first value of x in controlpoints...
			for (int i = 1; i < controlPoints.Count; i++)
			{
				if (controlPoints[i].x >= x)
				{
					return controlPoints[i - 1].y;
				}
			}
			return ry;
		}
		/// <summary>
		/// For every element, sets scale flags 0 to 14 to true when the index lies in [van, tot]
		/// and to false otherwise. Indexes above 14 are never touched, so a tot of 15 acts like 14.
		/// Example: van 0 and tot 15 switch all fifteen flags on.
		/// </summary>
		public void ZetSchaalBereik(DhGeElementen elems, int van, int tot)
		{
			for (int j = 0; j < elems.Count; j++)
			{
				for (int i = 0; i < 15; i++)
					elems[j].SchaalSet[i] = (i >= van && i <= tot); 
			}
		}

		/// <summary>
		/// Returns a scale set with every flag off except van through tot inclusive.
		/// MaakSchaalSet(6, 6) enables only index 6, and van greater than tot enables nothing.
		/// </summary>
		public DhGeSchaalSet MaakSchaalSet(int van, int tot)
		{
			DhGeSchaalSet ss = new DhGeSchaalSet(false);
			for (int i = van; i <= tot; i++)
				ss[i] = true; 

			return ss;
		}
		/// <summary>
		/// Material id of the tread build-up item, read from its related instance through
		/// GeefEigenschapVanOpbouwItem. It is null when no item with that id resolves.
		/// </summary>
		public object TredeMat
		{
			get
			{
				return GeefEigenschapVanOpbouwItem(new Guid(gs_Trede), Property.PartMaterialId);
			}
		}
		/// <summary>
		/// Material id of the main-material build-up item, found the same way as TredeMat.
		/// </summary>
		public object HoofdMateriaal
		{
			get
			{
				return GeefEigenschapVanOpbouwItem(new Guid(gs_Hoofdmateriaal), Property.PartMaterialId);
			}
		}
		
		/// <summary>
		/// Thickness of the tread item, or 0 when none is found. The value is unboxed as double, so
		/// a value stored as another boxed numeric type throws InvalidCastException.
		/// </summary>
		public double TredeDikte
		{
			get
			{
				var dikte = GeefEigenschapVanOpbouwItem(new Guid(gs_Trede), Property.PartThickness);
				if (dikte == null)
					return 0;
				return (double)dikte;
			}
	    }

		/// <summary>
		/// Reads with a typed default, so an unset value gives 0. The nullable getters below can
		/// fall back to other numbers.
		/// </summary>
		public double Boom
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double>(gu_Boom, 0);
			}
		}
		/// <summary>
		/// The setter writes the value straight to the instance property the getter reads.
		/// </summary>
		public double Aantrede
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double>(gu_Aantrede, 0);
			}
			set
			{
				Instantie.ZetEigenschap(gu_Aantrede, value);
			}
		}
		public string KenmerkendeGrondstof
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<string>(gu_KenmerkendeGrondstof, null);
			}
		}
		public double Optrede
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double>(gu_Optrede, 0);
			}
		}
		/// <summary>
		/// Reads the same property id as LooplijnOffset. Both give 0 when it is unset.
		/// </summary>
		public double LoopLijnOffset
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_LoopLijnOffset, null) ?? 0;
			}
		}
		/// <summary>
		/// Falls back to 900 when unset. VoegGatToe uses this as the hole width.
		/// </summary>
		public double Breedte
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_Breedte, null) ?? 900;
			}
		}
		/// <summary>
		/// Falls back to 2900 when unset. The hole placements add 100 to it, giving 3000 by
		/// default.
		/// </summary>
		public double Hoogte
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_Hoogte, null) ?? 2900;
			}
		}
		public double Lengte
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double>(gu_Lengte, 0);
			}
		}
		public double Inbouwbreedte
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_Inbouwbreedte, null) ?? 0;
			}
		}
		public double Inbouwlengte
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_InbouwLengte, null) ?? 0 ;
			}
		}
		/// <summary>
		/// Falls back to 14 when unset.
		/// </summary>
		public int AantalOptreden
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<int?>(gu_AantalOptreden, null) ?? 14;
			}
		}
		/// <summary>
		/// Falls back to 3400 when unset.
		/// </summary>
		public double LengteLooplijn
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_LengteLooplijn, null) ?? 3400;
			}
		}
		public double LengteBoven
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_LengteBoven, null) ?? 50;
			}
		}
		public double LengteOnder
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_LengteOnder, null) ?? 50;
			}
		}
		/// <summary>
		/// Falls back to 90 when unset. The setter writes through to the instance.
		/// </summary>
		public double HoekBovenkwart
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_HoekBovenkwart, null) ?? 90;
			}
			set
			{
				Instantie.ZetEigenschap(gu_HoekBovenkwart, value);
			}
		}
		/// <summary>
		/// Falls back to 90 when unset. The setter writes through to the instance.
		/// </summary>
		public double HoekOnderkwart
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_HoekOnderkwart, null) ?? 90;
			}
			set
			{
				Instantie.ZetEigenschap(gu_HoekOnderkwart, value);
			}
		}
		/// <summary>
		/// Falls back to 40 when unset.
		/// </summary>
		public double WelMaat
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_WelMaat, null) ?? 40;
			}
		}
		/// <summary>
		/// Falls back to 10 when unset.
		/// </summary>
		public double Stelruimte
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_Stelruimte, null) ?? 10;
			}
		}
		public string Naam
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<string>(gu_Naam, null);
			}
		}
		public double MinimaleAantrede
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double>(gu_MinimaleAantrede, 0);
			}
		}
		/// <summary>
		/// Falls back to 185 when unset.
		/// </summary>
		public double MaximaleOptrede
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_MaximaleOptrede, null) ?? 185;
			}
		}
		public double LooplijnOffset
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double>(gu_LooplijnOffset, 0);
			}
		}
		/// <summary>
		/// The getter falls back to 3400. The setter rounds to a whole number with Math.Round's
		/// default round-half-to-even, so 3400.5 is stored as 3400 and 3401.5 as 3402.
		/// </summary>
		public double TotaalAantreden
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<double?>(gu_TotaalAantreden, null) ?? 3400;
			}
			set
			{
				Instantie.ZetEigenschap(gu_TotaalAantreden, Math.Round(value, 0));		
			}
		}
		/// <summary>
		/// Text value that falls back to "l" when unset. The setter writes through to the instance.
		/// </summary>
		public string Draairichting
		{
			get
			{
				return Instantie.GeefEigenschapWaarde<string>(gu_Draairichting, null) ?? "l";
			}
			set
			{
				Instantie.ZetEigenschap(gu_Draairichting, value);
			}
		}


		/// <summary>
		/// Looks up a property on the instance behind a build-up item with the given object id. For
		/// each matching item with a relation, the first related id is resolved in the model and
		/// the property is read with a hard-node flag. The search stops at the first read that
		/// reports a hard node. Otherwise the value from the last matching item that resolved to an
		/// instance is returned, which may be null. The result is also null when no item matches.
		/// </summary>
		private object GeefEigenschapVanOpbouwItem(Guid opbouwItem, Guid eigenschapId)
		{
			object v = null;
			var lijst = Instantie.GeefOpbouwItems();
            foreach (DhItemOpbouw item in lijst)
            {
                if (item.ObjectId != opbouwItem)
                    continue;

                if (item.Relatie != null && item.Relatie.Count > 0)
                {
                	var inst = Instantie.Model[item.Relatie[0]] as DhInstantie;
                	if (inst != null)
                	{
						// eerst op hardnode kijken
						bool wasHardNode = false;
						v = inst.GeefEigenschap(eigenschapId, ref wasHardNode);
						if (wasHardNode)
							break;
                	}
                }
            }
            return v;
		}

		/// <summary>
		/// Returns aantal + 1 points: begin + step × i for i = 0 to aantal − 1, followed by the
		/// exact end point. The step is the segment's start direction scaled by 1/aantal. That
		/// direction is used as returned, not normalized, so the points split the segment evenly
		/// only when that vector spans the whole segment. With aantal 0 only the end point is
		/// returned.
		/// </summary>
		protected DhGePunten divideByNumber(DhGeSegment seg, int aantal)
		{
			var pnts = new DhGePunten();
			var deelLengte = 1.0 / aantal;
			var xpc = seg.GeefStartRichting() * deelLengte;
			for (int i = 0; i < aantal; i++)
			{
				var pc = seg.BeginPunt + (DhGePunt)(xpc * i);
                pnts.Add(pc);
			}
            //ook het eindpunt toevoegen, anders is het er niet
            pnts.Add(seg.EindPunt);

			return pnts;
		}

		/// <summary>
		/// Samples the polyline at equal arc-length steps of total length / aantal, starting at its
		/// begin point. alpha carries the distance still owed into the next segment, so the steps
		/// continue across joints. Example: two lines of length 150 with aantal 3 give a step of
		/// 100. The first line yields offsets 0 and 100 and leaves alpha 50; the second yields 50
		/// and 150, so samples fall at 0, 100, 200 and 300 along the path. A point equal to the
		/// previous sample is dropped.
		/// </summary>
		protected DhGePunten divideByNumber(DhGePolylijn polylijn, int aantal)
		{
			DhGePunten pnts = new DhGePunten();
			var deelLengte = polylijn.Lengte() / aantal;
            DhGePunt lastpnt = new DhGePunt();
			double alpha = 0;
			double shift = 0;
            foreach (var seg in polylijn.Segmenten)
            {
                if (seg is DhGeLijnSegment)
                {
                    DhGeLijnSegment lijnSeg = seg as DhGeLijnSegment;
                    var begin = lijnSeg.BeginPunt;
                    // Number of samples on this line: floor((length − alpha) / step) + 1, covering
                    // every offset alpha, alpha + step and so on that stays within the segment.
                    var count = (int)Math.Floor((lijnSeg.Lengte() - alpha) / deelLengte) + 1;
                    var xpc = lijnSeg.GeefStartRichting().Genormaliseerd();
                    for (int i = 0; i < count; i++)
                    {
                        DhGePunt pc = begin + (DhGePunt)(xpc * (alpha + i * deelLengte));
                        if (!pc.Equals(lastpnt))
                        {
							pnts.Add(pc);
							lastpnt = pc;
						}
					}
					// Remainder after the last sample on this segment. The next segment starts
					// step − remainder in, so the spacing across the joint stays exactly one step.
					shift = (lijnSeg.Lengte() - alpha) % deelLengte;
					alpha = deelLengte - shift;
                }
				else if (seg is DhGeBoogSegment)
				{
					//draairichting
					var boog = seg as DhGeBoogSegment;
					// Along an arc, the turn per unit length is ±1/radius, with the sign taken
					// from boogRichting. Each sample rotates the arc's begin point about the
					// centre by (alpha + step × i)/radius radians. The sample count is floor(arc
					// length / step) and does not subtract alpha.
					var richting = boogRichting(boog);
					//bereken ook nog naar welke kant die moet draaien
					var draaiHoekInRadialen = (richting / boog.Radius);
					var aantp = (int)(boog.Lengte() / deelLengte);

					for (int i = 0; i < aantp; i++)
					{
						var draaiHoek = (alpha + deelLengte * i) * draaiHoekInRadialen;
                        var pc = roteerOmPunt(boog.MiddelPunt, draaiHoek, seg.BeginPunt);
						if (!pc.Equals(lastpnt))
						{
							pnts.Add(pc);
							lastpnt = pc;
						}
					}
					shift = (boog.Lengte() - alpha) % deelLengte;
					alpha = deelLengte - shift;
				}
			}
			// The polyline's end point is appended when the last sample differs from it.
			// Enumerable.Last throws on an empty list, so a polyline without segments fails here.
			if (pnts.Last() != polylijn.GeefEindPunt())
			{
				pnts.Add(polylijn.GeefEindPunt());
			}
			return pnts;
		}

		/// <summary>
		/// Tests if seg1 and seg2 are parallel
		/// </summary>
		protected bool IsParallelTo(DhGeSegment seg1, DhGeSegment seg2)
		{
			var r1 = seg1.GeefStartRichting().Genormaliseerd();
			var r2 = seg2.GeefStartRichting().Genormaliseerd();
			return (Math.Abs(r1.InProduct(r2)) > 0.9999);
		}

		/// <summary>
		/// Places cut lines across the path at an equal spacing of total length / aantal, starting
		/// at the path start. On a straight segment each line starts on the path and runs 500 units
		/// along direction × Z, which is the direction turned 90° to the right. On an arc each line
		/// runs from the sampled point to the arc centre. Example: two lines of length 300 with
		/// aantal 3 give a spacing of 200 and lines at 0, 200, 400 and 600, which is aantal + 1
		/// lines. The method returns null instead of an empty list.
		/// </summary>
		protected List<DhGeLijnSegment> verdeelLoodrecht(DhGePolylijn polylijn, int aantal, double hoekonder = 0 , double hoekboven = 0, int aantalVerdijvingen = 0)
		{
			List<DhGeLijnSegment> lijnen = new List<DhGeLijnSegment>();
			var aantalLijn = aantal;
			var deelLengte = polylijn.Lengte() / aantalLijn;
			DhGePunt lastpnt = new DhGePunt();
			double alpha = 0;
			for (int i = 0; i < polylijn.Segmenten.Count; i++)
			{
				var seg = polylijn.Segmenten[i];
				if (seg is DhGeLijnSegment)
				{
					var lijnSeg = seg as DhGeLijnSegment;
					var lengte = (lijnSeg.Lengte());
					var richting = lijnSeg.GeefStartRichting().Genormaliseerd();
					var richtingLoodrecht = richting.UitProduct(DhGeRichting.ZAs()) * 500;

					double afstand;
					// The 0.1 margin admits a point that lands on the segment end through
					// rounding. The overshoot past the end becomes the next segment's start
					// offset.
					for (afstand = alpha; afstand < lengte + 0.1; afstand += deelLengte)
					{
						DhGePunt Pntvoegang = lijnSeg.BeginPunt + (DhGePunt)(richting * afstand);
						//als deze andere uitkomt...
						if ((Pntvoegang.x != lastpnt.x) || (Pntvoegang.y != lastpnt.y))
						{
							var Puntin = new DhGeLijnSegment(Pntvoegang, Pntvoegang + (DhGePunt)richtingLoodrecht);
							lijnen.Add(Puntin);
							lastpnt = Pntvoegang;
						}
					}
					alpha = afstand - lengte;
				}
				else if (seg is DhGeBoogSegment)
				{
					//draairichting
					var boog = seg as DhGeBoogSegment;
					var richting = boogRichting(boog);
					//bereken ook nog naar welke kant die moet draaien
					var draaiHoekInRadialen = (richting / boog.Radius);
					var lengte = (boog.Lengte()); 
					double afstand;
					for (afstand = alpha; afstand < lengte + 0.001; afstand += deelLengte)
					{
						var draaiHoek = afstand * draaiHoekInRadialen;
						var Pnt = roteerOmPunt(boog.MiddelPunt, draaiHoek,  seg.BeginPunt);
						if (Pnt.x != lastpnt.x || Pnt.y != lastpnt.y)
						{
							var lijn = new DhGeLijnSegment(Pnt, boog.MiddelPunt);
							lijnen.Add(lijn);
							lastpnt = Pnt;
						}
					}
					alpha = afstand - lengte;
				}
			}
			if (lijnen.Count == 0)
				return null;
			return lijnen;
		}

		/// <summary>
		/// Places the same kind of cut lines at a fixed spacing seglen, but the first line stands
		/// seglen from the path start, not at it. Example: a single line of length 1000 with seglen
		/// 250 gets lines at 250, 500, 750 and 1000. The overshoot past each segment end becomes
		/// the next segment's first offset. Returns null when no line fits.
		/// </summary>
		protected List<DhGeLijnSegment> verdeelLoodrecht(DhGePolylijn polylijn ,double seglen)
		{
			var lijnen = new List<DhGeLijnSegment>();
			DhGePunt lastpnt = new DhGePunt();
			double deellengte = seglen;
			foreach(var seg in polylijn.Segmenten)
			{
				if (seg is DhGeLijnSegment)
				{
					var lijnSeg = seg as DhGeLijnSegment;
					var lengte = (lijnSeg.Lengte());
					var richting = lijnSeg.GeefStartRichting().Genormaliseerd();
					var richtingLoodrecht = richting.UitProduct(DhGeRichting.ZAs()) * 500;

					double alpha;
					for (alpha = deellengte; alpha < lengte + 0.001; alpha+=seglen)
					{
						DhGePunt Pntvoegang = lijnSeg.BeginPunt + (DhGePunt)(richting * alpha);
						//als deze andere uitkomt...
						if (Pntvoegang.x != lastpnt.x || Pntvoegang.y != lastpnt.y)
						{
							var Puntin = new DhGeLijnSegment(Pntvoegang, Pntvoegang + (DhGePunt)richtingLoodrecht);
							lijnen.Add(Puntin);
							lastpnt = Pntvoegang;
						}
					}
					deellengte = (alpha - lengte);
				}
				else if (seg is DhGeBoogSegment)
				{
					//draairichting
					var boog = seg as DhGeBoogSegment;
					var richting = boogRichting(boog);
					//bereken ook nog naar welke kant die moet draaien
					var draaiHoekInRadialen = (richting / boog.Radius);
					var lengte = (boog.Lengte());
					double alpha;
					for (alpha = deellengte; alpha < lengte + 0.001; alpha+=seglen)
					{
						var draaiHoek = alpha * draaiHoekInRadialen;
                        var Pnt = roteerOmPunt(boog.MiddelPunt, draaiHoek, seg.BeginPunt);
						if (Pnt.x != lastpnt.x || Pnt.y != lastpnt.y)
						{
							var lijn = new DhGeLijnSegment(Pnt, boog.MiddelPunt);
							lijnen.Add(lijn);
							lastpnt = Pnt;
						}
					}
					deellengte = (alpha - lengte);
				}
			}
			if (lijnen.Count == 0)
				return null;
			return lijnen;
		}

		/// <summary>
		/// Returns +1 or −1 for the turning sense of the arc. The sign comes from the z component
		/// of (begin − chord midpoint) × (TussenPunt − chord midpoint). Reversing both vectors
		/// leaves that sign unchanged. Example: begin (1,0), end (0,1) and TussenPunt (0.707,0.707)
		/// around the origin give z ≈ 0.207 &gt; 0, so +1, which matches a positive,
		/// counter-clockwise rotation in roteerOmPunt. A zero cross product also gives +1.
		/// </summary>
		private double boogRichting(DhGeBoogSegment boogSeg)
		{
			//draairichting
            DhGePunt midden = (boogSeg.BeginPunt + boogSeg.EindPunt) * 0.5;
            DhGeRichting rg = new DhGeRichting(midden, boogSeg.BeginPunt);
            DhGeRichting rg2 = new DhGeRichting(midden, boogSeg.TussenPunt);
			if (rg.UitProduct(rg2).z < 0)
				return -1;
			return 1;
		}
		/// <param name="aantal">The number of elements that we need to divide by</param>
		protected List<DhGeLijnSegment> verdeelBordes(DhGePolylijn polylijn, int aantal)
		{
			List<DhGeLijnSegment> lijnen = new List<DhGeLijnSegment>();
			double lengte = 0;
            for (int i = 0; i < polylijn.Segmenten.Count; i++)
            {
                var seg = polylijn.Segmenten[i];
                if (seg is DhGeLijnSegment)
                {
                	lengte += seg.Lengte();
                }
            }
			var deelLengte = lengte / aantal;
			DhGePunt lastpnt = new DhGePunt();
			double alpha = 0;
			double shift = 0;
			foreach (var seg in polylijn.Segmenten)
			{
                if (seg is DhGeLijnSegment)
                {
                    var lijnSeg = seg as DhGeLijnSegment;
                    var begin = lijnSeg.BeginPunt;
                    var count = (int)Math.Floor((lijnSeg.Lengte() - alpha) / deelLengte) + 1;
					var richting = lijnSeg.GeefStartRichting().Genormaliseerd();
					var richtingLoodrecht = richting.UitProduct(DhGeRichting.ZAs()) * 500;
                    for (int i = 0; i < count; i++)
                    {
                        DhGePunt Pt = begin + (DhGePunt)(richting * (alpha + i * deelLengte));
                        if (!Pt.Equals(lastpnt))
                        {
							var lijn = new DhGeLijnSegment(Pt, Pt + richtingLoodrecht);
							lijnen.Add(lijn);
							lastpnt = Pt;
						}
					}
					shift = ((lijnSeg.Lengte() - alpha) % deelLengte);
					alpha = deelLengte - shift;
				}
			}
			if (lijnen.Count == 0)
				return null;
			return lijnen;
		}

		/// <summary>
		/// Places lines at a fixed spacing on the straight segments only, the first one seglen from
		/// the start. Example: one line of length 1000 with seglen 300 gives count floor(700/300) +
		/// 1 = 3, so lines stand at 300, 600 and 900. The remainder of 100 leaves 200 as the next
		/// segment's first offset, which keeps the 300 spacing across the joint.
		/// </summary>
		protected List<DhGeLijnSegment> verdeelBordes(DhGePolylijn polylijn, double seglen)
		{
			var lijnen = new List<DhGeLijnSegment>();
			DhGePunt lastpnt = new DhGePunt();
			double deellengte = seglen;
			double shift = 0;
			foreach (var seg in polylijn.Segmenten)
			{
                if (seg is DhGeLijnSegment)
                {
                    var lijnSeg = seg as DhGeLijnSegment;
                    var begin = lijnSeg.BeginPunt;
                    var count = (int)Math.Floor((lijnSeg.Lengte() - deellengte) / seglen) + 1;
					var richting = lijnSeg.GeefStartRichting().Genormaliseerd();
					var richtingLoodrecht = richting.UitProduct(DhGeRichting.ZAs()) * 500;
                    for (int i = 0; i < count; i++)
                    {
                        DhGePunt Pt = begin + (DhGePunt)(richting * (deellengte + i * seglen));
                        if (!Pt.Equals(lastpnt))
                        {
							var lijn = new DhGeLijnSegment(Pt, Pt + richtingLoodrecht);
							lijnen.Add(lijn);
							lastpnt = Pt;
						}
					}
					shift = (((lijnSeg.Lengte() - deellengte) % seglen));
					deellengte = seglen - shift;
				}
			}
			if (lijnen.Count == 0)
				return null;
			return lijnen;
		}
		/// <summary>
		/// Bulge factor tan(Δθ/4) of the arc about cp from p1 to p2, where Δθ is the difference of
		/// their Atan2 angles. Example: cp at the origin, p1 (1,0) and p2 (0,1) give Δθ = π/2 and a
		/// bulge of tan(π/8) ≈ 0.414.
		/// </summary>
		public double arcBulge(DhGePunt p1, DhGePunt p2, DhGePunt cp)
		{
			var dp2cp = p2 - cp;
			var dp1cp = p1 - cp;
			return Math.Tan((Math.Atan2(dp2cp.y, dp2cp.x) - Math.Atan2(dp1cp.y, dp1cp.x)) / 4);
		}

        /// <summary>
        /// Same bulge, but the span comes from acos of the normalized dot product, so it lies
        /// between 0 and π. The bulge is made negative when the z of the cross product is below
        /// zero, meaning p2 lies clockwise from p1. Example: swapping p1 and p2 in the case above
        /// gives −0.414.
        /// </summary>
        public static double arcBulge2(DhGePunt p1, DhGePunt p2, DhGePunt cp)
		{
            DhGeRichting rg1 = new DhGeRichting(p1 - cp);
            DhGeRichting rg2 = new DhGeRichting(p2 - cp);
            double span = Math.Acos(rg1.InProduct(rg2) / (rg1.Lengte() * rg2.Lengte()));
            double d_bulge = Math.Tan(span / 4);
			var cross = rg1.Genormaliseerd().UitProduct(rg2.Genormaliseerd());
			if (cross.z < 0)
			{
				d_bulge *= -1;
			}
			return d_bulge;
		}

		/// <summary>
		/// Returns (|cp p1| − s/d)/d, where d is the distance from midp to p1. s = b.x·a.y −
		/// a.x·b.y is the z component of b × a, with a = midp − cp and b = p2 − cp. midp is half of
		/// the direction built from p2 and p1.
		/// </summary>
		public static double arcBulge3(DhGePunt p1, DhGePunt p2, DhGePunt cp)
		{
            DhGePunt midp = new DhGeRichting(p2, p1) * 0.5;
			var a = midp - cp; 
			var b = p2 - cp;

			var rs = (cp.Afstand(p1) - ((b.x * a.y - a.x * b.y) / midp.Afstand(p1))) / midp.Afstand(p1);
			return rs;
		}
		
		/// <summary>
		/// Rotates p about mp in the XY plane by angle radians, counter-clockwise for positive
		/// angles, and sets z to 0. Example: mp (0,0), p (1,0) and angle π/2 give (0,1) up to
		/// rounding.
		/// </summary>
		protected DhGePunt roteerOmPunt(DhGePunt mp, double angle, DhGePunt p)
		{
			double s = Math.Sin(angle);
			double c = Math.Cos(angle);

			// translate point to dh_origin
			// rotate point
			double xnew = (p.x - mp.x) * c - (p.y - mp.y) * s;
			double ynew = (p.x - mp.x) * s + (p.y - mp.y) * c;
            return new DhGePunt(xnew + mp.x, ynew + mp.y, 0);
		}

		/// <summary>
		/// Builds a blue fill and outline at 50 percent transparency for every scale. The alpha is
		/// round(255 × (1 − 50/100)) = round(127.5) = 128, using away-from-zero rounding.
		/// </summary>
		public DhGeTekenStijl MaakAfknipVolumeTekenstijl()
		{
			var col = Color.Blue;
			int Transparantie = 50;
			var tekenstijl = new DhGeTekenStijl();
			var vlakstijl = new DhGeVlakStijl();
			var tekenkleur = Color.FromArgb((int)Math.Round((255 * (1 - ((double)Transparantie) / 100)), MidpointRounding.AwayFromZero), col);
			var massieveVulling = new DhGeVlakMassief(tekenkleur, new DhGeSchaalSet(true));
			vlakstijl.Add(massieveVulling);
			tekenstijl.VlakStijl = vlakstijl;
			var lijnstijl = new DhGeLijnStijl();
			var vlaklijn = new DhGeSchaalLijnStijl(tekenkleur, new DhGeSchaalSet(true));
			lijnstijl.Add(vlaklijn);
			tekenstijl.LijnStijl = lijnstijl;
			return tekenstijl;
		}

		/// <summary>
		/// Extrudes poly by dikte into a solid with matid's material, which overrides the element
		/// material, on all scales. The style definition is looked up from matid in inst's model,
		/// or is a new empty definition when matid is null. The layer is named after info, and the
		/// "trap" tag is set only when info is given. mov is applied last, after the element is
		/// complete.
		/// </summary>
		protected DhGeMassiefElement maakExtrusie3D(DhGePolygoon poly, double dikte, DhGeTransformatie mov, DhGeObjectId matid, DhInstantie inst, string info = null)
		{
			var StijlDef = matid != null ? DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinitie(matid.Id, inst.Model) : new DhGeAfbeeldstijlDefinitie();
			var vorm = new DhGeMassiefElement();
			vorm.Vorm = new DhGeExtrudedPolygon(poly, dikte);
			vorm.MateriaalId = matid;
			vorm.MateriaalOverschrijven = true;
			vorm.StijlDefObjectId = StijlDef.ObjectId;
			vorm.SchaalSet = new DhGeSchaalSet(true);
			vorm.Laag = new DhGeLaag(info);
			if(info != null)
				vorm.ZetInfo("trap", info);
			vorm.Transformeer(mov);
			return vorm;
		}
		
		/// <summary>
		/// Sweeps poly along SweepPad into a solid. poly is transformed in place by the inverse of
		/// a new DhGeTransformatie. The sweep receives that transformation, its inverse and a
		/// transformation built from poly's start point. Unlike maakExtrusie3D, matid must be
		/// non-null because its Id is read directly, and the material does not override. mov is
		/// applied last.
		/// </summary>
		protected DhGeMassiefElement maakSweep3D(DhGePolygoon poly,DhGePolylijn SweepPad, DhGeTransformatie mov, DhGeObjectId matid, DhInstantie inst)
		{
			var StijlDef = DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinitie(matid.Id, inst.Model);
			//poly omdraaien en meeverplaatsen op het sweeppad.

			DhGeTransformatie orgin = new DhGeTransformatie();
			DhGeTransformatie orginInverted = orgin.Inverteer();
			poly.Transformeer(orginInverted);

			DhGeTransformatie movinverted = new DhGeTransformatie(poly.GeefStartPunt());


			DhGeSweep Vorm = new DhGeSweep(poly, new DhGePolylijn(SweepPad), orgin, orginInverted, movinverted);

			var vorm = new DhGeMassiefElement();
			vorm.Vorm = Vorm;

			vorm.MateriaalId = matid;
			vorm.MateriaalOverschrijven = false;
			vorm.StijlDefObjectId = StijlDef.ObjectId;
			vorm.SchaalSet = new DhGeSchaalSet(true);

			vorm.Transformeer(mov);
			return vorm;
		}

		/// <summary>
		/// 2.5D counterpart of maakExtrusie3D, which returns null when info is missing. Otherwise
		/// it closes poly in place and places it flat as a planar placement with height 0 to dikte.
		/// The placement gets a fixed layer, a new-build elevation view and the "trap" tag set to
		/// info, and mov is applied last. matid must be non-null here as well.
		/// </summary>
		protected DhGeElement maakExtrusie2D5(DhGePolygoon poly, double dikte, DhGeTransformatie mov, DhGeObjectId matid, DhInstantie inst, string info = null)
		{
			if (info == null)
				return null;
			var StijlDef = DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinitie(matid.Id, inst.Model);
			poly.Sluit();
			var oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), poly);
			var plaatsing = new DhGe2DVlakvormigePlaatsing("0H-----2", oppervlak, new DhGeSchaalSet(true));
			plaatsing.HoogteInfo = new DhGeHoogteInfo(0, dikte);
			plaatsing.StijlDefObjectId = StijlDef.ObjectId;
			plaatsing.MateriaalId = matid;
			plaatsing.MateriaalOverschrijven = true;
			plaatsing.Laag = new DhGeLaag("NLSfb 00.Standaard");
			plaatsing.AfbeeldInfo = new DhGeAfbeeldInfo() { Kijkwijze = DhGeometrie.KijkwijzeType.Aanzicht, BouwStatus = DhGeometrie.BouwStatusType.Nieuwbouw };
			if(info != null)
				plaatsing.ZetTekstWaarde("trap", info);
			plaatsing.Transformeer(mov);
			return plaatsing;
		}

		/// <summary>
		/// Adds to DoelDatabase a planar definition named componentNaam, unless one with that name
		/// already exists. The definition holds a reference point and an offset placement. That
		/// placement is linked by a new GUID to a new draw style with black 0.25 lines and a solid
		/// col fill, which is also added to the display definitions. Each call that passes the
		/// guard creates one new style.
		/// </summary>
		protected void MaakBasisDefinitieVlakVormigePlaatsing(string componentNaam, DhGeGeometrie DoelDatabase, Color col)
		{
		    if (DoelDatabase.ModelDefinities[componentNaam] != null)
		    {
		        return;
		    }
            DhGe2DVlakvormigeDefinitie vlakcode = new DhGe2DVlakvormigeDefinitie(componentNaam);
            vlakcode.Add(new DhGeReferentiePunt());
            DhGeTekenStijl tekenstijl = new DhGeTekenStijl();
            DhGeLijnStijl lijnstijl = new DhGeLijnStijl();
            DhGeSchaalSet schaalset = new DhGeSchaalSet(true);
            DhGeSchaalLijnStijl schaallijnstijl = new DhGeSchaalLijnStijl(Color.Black, schaalset);
            schaallijnstijl.Dikte = 0.25;
            lijnstijl.Add(schaallijnstijl);
            tekenstijl.LijnStijl = lijnstijl;

            DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
            vlakStijl.Add(new DhGeVlakMassief(col, new DhGeSchaalSet(true)));
            tekenstijl.VlakStijl = vlakStijl;
            Guid id = Guid.NewGuid();
            tekenstijl.ObjectId = id;
            DoelDatabase.AfbeeldDefinities.Add(tekenstijl);
            DhGe2DOffsetPlaatsing plaatsing = new DhGe2DOffsetPlaatsing("", 0, 500, id);
			plaatsing.SchaalSet = new DhGeSchaalSet(true);
			vlakcode.Add(plaatsing);

			DoelDatabase.ModelDefinities.Add(vlakcode);
		}
		
		/// <summary>
		/// Closed rectangle (0,0), (0,−breedte), (dikte,−breedte), (dikte,0): x spans the thickness
		/// and y runs down by the width. Example: dikte 20 and breedte 300 cover x 0 to 20 and y
		/// −300 to 0.
		/// </summary>
		protected DhGePolygoon maakProfielPolygoon(double dikte, double breedte)
		{
			var punten = new DhGePunten();
			punten.Add(new DhGePunt(0, 0, 0));
			punten.Add(new DhGePunt(0, 0 - breedte, 0));
			punten.Add(new DhGePunt(dikte, 0 - breedte, 0));
			punten.Add(new DhGePunt(dikte, 0, 0));

			DhGePolygoon lijn = new DhGePolygoon(punten);
			lijn.Sluit();
			return lijn;
		}

		/// <summary>
		/// Replaces each arc by straight segments along its tangents. The begin and end tangents
		/// are intersected as infinite lines. If they meet once and leep is false, the arc becomes
		/// two lines meeting in that corner. Otherwise a third line, tangent at TussenPunt and
		/// perpendicular to centre→TussenPunt, is cut by both tangents, and the arc becomes three
		/// lines. Example: a 90° arc of radius 500 from (0,0) heading +x to (500,500) becomes
		/// (0,0)–(500,0) and (500,0)–(500,500).
		/// </summary>
		protected DhGePolylijn verwijderBoogSegmenten(DhGePolylijn polylijn, bool leep = false)
        {
            // HoekTolerantie is a static setting. It is set to 0.1 for the direction comparisons
            // here and restored before returning, so any other code that runs meanwhile also sees
            // 0.1.
            double orgHoekTolerantie = DhGeRichting.HoekTolerantie;
            DhGeRichting.HoekTolerantie = 0.1;
            var tmppoly = new DhGePolylijn();
            for (int j = 0; j < polylijn.Segmenten.Count; j++)
            {
                var seg = polylijn.Segmenten[j];
				if (seg is DhGeBoogSegment)
				{
					var bseg = seg as DhGeBoogSegment;
					var newSeg = new DhGeLijnSegment(bseg.BeginPunt, bseg.BeginPunt + (DhGePunt)bseg.GeefStartRichting());
					var lastseg = new DhGeLijnSegment(bseg.EindPunt - (DhGePunt)bseg.GeefEindRichting(), bseg.EindPunt);
					var snijpunt = newSeg.SnijOneindig(lastseg);
					// When leep is true, even tangents that cross take the three-line route.
					if (snijpunt.Count == 1 && !leep)
					{
						var pnt = snijpunt[0];
						newSeg.EindPunt = pnt;
						lastseg.BeginPunt = pnt;
						//kijken of we er een of geen lijnsegment van kunnen maken...
						var lastSeg = tmppoly.Segmenten.LastOrDefault();
                        // A first tangent line that starts in the same direction as the previous
                        // output segment is merged with it, keeping that segment's begin point.
                        if (lastSeg != null && lastSeg.GeefStartRichting().Equals(newSeg.GeefStartRichting()))
						{
							// oude lijn weg
							tmppoly.RemoveLast();
							newSeg = new DhGeLijnSegment(lastSeg.BeginPunt, pnt);
						}
                        tmppoly.Add(newSeg);
						tmppoly.Add(lastseg);
					}
					else
					{
						var midp = bseg.MiddelPunt;
						var tussenp = bseg.TussenPunt;
						var richting = new DhGeRichting(midp, tussenp).UitProduct(DhGeRichting.ZAs());
						var trigPointStart = new DhGeLijnSegment(tussenp, tussenp + (DhGePunt)richting);
						// In this branch both tangents must meet the TussenPunt tangent, because
						// the first intersection of each is read without checking the count.
						var sneden1 = newSeg.SnijOneindig(trigPointStart);
						var sneden2 = lastseg.SnijOneindig(trigPointStart);
						var snijpunt1 = sneden1[0];
						var snijpunt2 = sneden2[0];
						newSeg.EindPunt = snijpunt1;
						lastseg.BeginPunt = snijpunt2;
						trigPointStart.BeginPunt = snijpunt1;
						trigPointStart.EindPunt = snijpunt2;
						//kijken of we er een of geen lijnsegment van kunnen maken...
                        var lastSeg = tmppoly.Segmenten.LastOrDefault();
                        if (lastSeg != null && lastSeg.GeefStartRichting().Equals(newSeg.GeefStartRichting()))
						{
							// oude lijn weg
							tmppoly.RemoveLast();
							newSeg = new DhGeLijnSegment(lastSeg.BeginPunt, snijpunt1);
						}
                        tmppoly.Add(newSeg);
						tmppoly.Add(trigPointStart);
						tmppoly.Add(lastseg);
					}
				}
				else //elke andere is verondersteld een lijn te zijn..
				{
                    // A segment that is not an arc is added as it is, or merged with the previous
                    // output segment when both start in the same direction. The merged line keeps
                    // the earlier start and this segment's end.
                    if (tmppoly.Segmenten.Count > 0)
					{
						var lastSeg = tmppoly.Segmenten.Last();
                        if (lastSeg != null && lastSeg.GeefStartRichting().Equals(seg.GeefStartRichting()))
						{
							// oude lijn weg
							tmppoly.RemoveLast();
							seg = new DhGeLijnSegment(lastSeg.BeginPunt, seg.EindPunt);
						}
						
					}
                    tmppoly.Add(seg);
				}
			}
			DhGeRichting.HoekTolerantie = orgHoekTolerantie;
			return tmppoly;
        }

		/// <summary>
		/// Straightens arcs the same way but without merging. It fills bordes with one flag per
		/// output segment: true for the two or three lines that replace an arc and false for each
		/// segment copied through. bordes and the result's segments therefore correspond index by
		/// index. Arcs whose EindHoek − BeginHoek is below 1.6 and whose tangents meet once get the
		/// two-line corner; all others get three lines.
		/// </summary>
		protected DhGePolylijn verwijderBoogSegmentenVBordes(DhGePolylijn polylijn, out List<bool> bordes)
		{
			bordes = new List<bool>();
			double orgHoekTolerantie = DhGeRichting.HoekTolerantie;
			DhGeRichting.HoekTolerantie = 0.1;
			var tmppoly = new DhGePolylijn();
            var segmenten = polylijn.Segmenten;
            for (int i = 0; i < segmenten.Count; i++)
			{
                var seg = segmenten[i];
			    var bseg = seg as DhGeBoogSegment;
			    if (bseg != null)
			    {
			        var newSeg = new DhGeLijnSegment(bseg.BeginPunt, bseg.BeginPunt + (DhGePunt)bseg.GeefStartRichting());
			        var lastseg = new DhGeLijnSegment(bseg.EindPunt - (DhGePunt)bseg.GeefEindRichting(), bseg.EindPunt);
			        var snijpunt = newSeg.SnijOneindig(lastseg);
			        var draaihoek = bseg.EindHoek - bseg.BeginHoek;
			        if (snijpunt.Count == 1 && draaihoek < 1.6)
			        {
			            var pnt = snijpunt[0];
			            newSeg.EindPunt = pnt;
			            lastseg.BeginPunt = pnt;
			            tmppoly.Add(newSeg);
			            tmppoly.Add(lastseg);
			            bordes.Add(true);
			            bordes.Add(true);
			        }
			        else
			        {
			            var midp = bseg.MiddelPunt;
			            var tussenp = bseg.TussenPunt;
			            var richting = new DhGeRichting(midp, tussenp).UitProduct(DhGeRichting.ZAs());
			            var trigPointStart = new DhGeLijnSegment(tussenp, tussenp + (DhGePunt)richting);
			            var sneden1 = newSeg.SnijOneindig(trigPointStart);
			            var sneden2 = lastseg.SnijOneindig(trigPointStart);
			            var snijpunt1 = sneden1[0];
			            var snijpunt2 = sneden2[0];
			            newSeg.EindPunt = snijpunt1;
			            lastseg.BeginPunt = snijpunt2;
			            trigPointStart.BeginPunt = snijpunt1;
			            trigPointStart.EindPunt = snijpunt2;
			            tmppoly.Add(newSeg);
			            tmppoly.Add(trigPointStart);
			            tmppoly.Add(lastseg);
			            bordes.Add(true);
			            bordes.Add(true);
			            bordes.Add(true);
			        }
			    }
			    else
			    {
			        tmppoly.Add(seg);
			        bordes.Add(false);
			    }
			}
			DhGeRichting.HoekTolerantie = orgHoekTolerantie;
			return tmppoly;
		}

		/// <summary>
		/// Merges neighbours that start in the same direction into one straight line from the
		/// earlier start to the later end, under the same temporary HoekTolerantie of 0.1. Two
		/// consecutive arcs with the same start direction become a line. A line following any
		/// segment with its start direction also merges. Enumerable.First throws on a polyline
		/// without segments.
		/// </summary>
		protected DhGePolylijn verwijderDubbeleLijnen(DhGePolylijn polylijn)
		{
			double orgHoekTolerantie = DhGeRichting.HoekTolerantie;
			DhGeRichting.HoekTolerantie = 0.1;
            var tmppoly = new DhGePolylijn(polylijn.Segmenten.First());
			for (int j = 1; j < polylijn.Segmenten.Count; j++)
			{
				var seg = polylijn.Segmenten[j];
                if (seg is DhGeBoogSegment)
                {
					var lastSeg = tmppoly.Segmenten.Last();
                    if (lastSeg is DhGeBoogSegment && lastSeg.GeefStartRichting().Equals(seg.GeefStartRichting()))
                    {
						// oude lijn weg
						tmppoly.RemoveLast();
                        tmppoly.Add(new DhGeLijnSegment(lastSeg.BeginPunt, seg.EindPunt));
                    }
                    else
                    {
                        tmppoly.Add(seg);
                    }
				}
                else if (seg is DhGeLijnSegment)
				{
					var lastSeg = tmppoly.Segmenten.Last();
                    if (lastSeg != null && lastSeg.GeefStartRichting().Equals(seg.GeefStartRichting()))
					{
						// oude lijn weg
						tmppoly.RemoveLast();
						seg = new DhGeLijnSegment(lastSeg.BeginPunt, seg.EindPunt);
					}
                    tmppoly.Add(seg);
				}
			}
			DhGeRichting.HoekTolerantie = orgHoekTolerantie;
			return tmppoly;
		}
		/// <summary>
		/// Puts all of model3D's elements into a new fixed-shape 3D definition under code.
		/// </summary>
		internal DhGe3DVormvasteDefinitie MaakVormvast3Dmodel(DhGe3DModel model3D, string code)
		{
			var vasteDef = new DhGe3DVormvasteDefinitie(code);
			vasteDef.AddRange(model3D);
			return vasteDef;
		}

		/// <summary>
		/// Builds a 2D section definition named after the section type's string, with code, the
		/// plane and name derived from snede, and all of model2D's elements.
		/// </summary>
		internal DhGe2DVormvasteDefinitie MaakVormvasteSnede(DhGe2DModel model2D, SnedeType snede, string code)
		{
			var snedeDef = new DhGe2DVormvasteDefinitie(DhGe2DModel.SnedeNaarString(snede));
			snedeDef.Code = code;
            snedeDef.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(snede);
            snedeDef.SnedeNaam = DhGe2DModel.SnedeNaarString(snede);
            snedeDef.AddRange(model2D);
			return snedeDef;
		}

		/// <summary>
		/// Intersects seg with the polyline as infinite lines. A single hit is returned as is, and
		/// among several hits the one nearest seg's begin point wins. With no hit, the polyline end
		/// nearer to seg is chosen: the first segment's begin or the last segment's end. Only that
		/// end segment is then intersected as an infinite line, and its first hit is returned, or
		/// null.
		/// </summary>
		protected DhGePunt Geefsnijpunt(DhGePolylijn poly, DhGeSegment seg)
		{
            DhGePunt retVal = null;
			var ret = poly.SnijOneindig(seg);
			if (ret.Count == 1)
			{
				return ret[0];
			}
			else if (ret.Count > 1)
			{
				//take the one closest to begin-point
				var pnt = seg.BeginPunt;
				double minrange = Double.MaxValue;
				foreach (var p in ret)
				{
					var range = new DhGeRichting(pnt, p).Lengte();
					if (range < minrange)
					{
						retVal = p;
						minrange = range;
					}
				}
			}
			else
			{
				var seg1 = seg.BepaalAfstand(poly.Segmenten.First().BeginPunt);
				var seg2 = seg.BepaalAfstand(poly.Segmenten.Last().EindPunt);
				DhGePunten ps = null;
				if (seg1 < seg2)
				{
					ps = poly.Segmenten.First().SnijOneindig(seg);
				}
				else
				{
					ps = poly.Segmenten.Last().SnijOneindig(seg);
				}
				if (ps.Count > 0)
					retVal = ps[0];
			}
			return retVal;
		}
		/// <summary>
		/// Finds where seg, extended, crosses the polyline, with the first segment lengthened 100
		/// units backwards and the last 100 units forwards. A single-segment polyline is lengthened
		/// at both ends. Among hits that lie on a possibly lengthened segment, the one nearest
		/// seg's TussenPunt wins, and sg receives its segment index. With no such hit the method
		/// returns null and leaves sg at 0, so only the null return marks that case.
		/// </summary>
		protected DhGePunt Geefsnijpunt2(DhGePolylijn poly, DhGeSegment seg, out int sg)
		{
			DhGePunt ret = null;
			//take the one closest to the middle point of the segment
			sg = 0;
			double minrange = Double.MaxValue;
			DhGePunten pts = null;
			DhGePunt pt = null;
			var tussenpnt = seg.GeefTussenPunt();
            for (int i = 0; i < poly.Segmenten.Count; i++)
            {
                //extend poly...
                var sss = poly.Segmenten[i].Copy() as DhGeSegment;
                var r = sss.GeefStartRichting().Genormaliseerd();
                // A lengthened segment is rebuilt as a straight line between its original ends, so
                // an arc at either end of the polyline is treated as its chord.
                if (i == 0)
                {
                    sss = new DhGeLijnSegment(sss.BeginPunt - (r * 100), sss.EindPunt);
                }
				if (i == poly.Segmenten.Count - 1)
                {
                    sss = new DhGeLijnSegment(sss.BeginPunt, sss.EindPunt + (r * 100));
                }
                pts = seg.SnijOneindig(sss);
				if (pts.Count != 0)
				{
					if (pts.Count == 1)
					{
						pt = pts[0];
					}
					else
					{
						//Dit komt voor als de segment dat gesneden moet worden precies vanuit een punt van de polylijn begint en verder door gaat...
						//We kijken welke van de beide punten dichter bij het tussenpunt zit.
						if (tussenpnt.Afstand(pts[0]) < tussenpnt.Afstand(pts[1]))
							pt = pts[0];
						else
							pt = pts[1];
						if (pt == null)
							pt = pts[0];
					}
					var range = new DhGeRichting(tussenpnt, pt).Lengte();
					if (range < minrange)
					{
						// A hit closer than the best so far is taken only when it lies on this
						// segment. Crossings with the segment's infinite extension elsewhere are
						// ignored.
						if (sss.PuntOp(pt))
						{
							sg = i;
							ret = pt;
							minrange = range;
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns the intersection only when there is exactly one; none or several give null.
		/// </summary>
		protected DhGePunt Geefsnijpunt(DhGeSegment seg1, DhGeSegment seg2)
		{
			var ret = seg1.SnijOneindig(seg2);
			if (ret.Count == 1)
			{
				return ret[0];
			}
			return null;
		}
		

        /// <summary>
        /// The code is "#", a letter per section type, then this instance's written wuid. Types
        /// without a case get their number instead of a letter, so the sections of one stair get distinct codes.
        /// </summary>
        internal string BepaalCadcode(SnedeType snede)
		{
            // Example: BovenAanzicht yields "#I" followed by mWuid. maakvormvast relies on the
            // section letter sitting at index 1.
            string retval = "#";
            string code = retval;
            string wuid = mWuid;
            switch (snede)
            {
                case SnedeType.BovenAanzicht:
                    return retval + "I" + wuid;
                case SnedeType.VoorAanzicht:
                    return retval + "J" + wuid;
                case SnedeType.LinkerAanzicht:
                    return retval + "K" + wuid;
                case SnedeType.ProductPrincipe:
                    return retval + "L" + wuid;
                case SnedeType.Eindverwerking:
                    return retval + "M" + wuid;
                case SnedeType.BasisPlaatsing:
                    return retval + "N" + wuid;
                case SnedeType.Dakrand:
                    return retval + "O" + wuid;
                case SnedeType.Gevelprincipe:
                    return retval + "P" + wuid;
                case SnedeType.Gevelrand:
                    return retval + "Q" + wuid;
                case SnedeType.Afknikvolume:
                    return retval + "R" + wuid;
                case SnedeType.Vrijverloop:
                    return retval + "S" + wuid;
                case SnedeType.Gevelrandseg:
                    return retval + "T" + wuid;
                case SnedeType.Beweegbaar:
                    return retval + "Z" + wuid;
                case SnedeType.MinipaneelKnoop:
                    return retval + "8" + wuid;

            }
			// Falls back to the enum's integer value, which can take more than one character. A
			// value of 12, for instance, gives "#12" followed by the wuid.
			return code + (int)snede + wuid;
		}


		/// <summary>
		/// Prepares the hole definition views, then adds a hole placement over a Breedte × lengte
		/// rectangle at the origin on the XY plane. The placement rises from 0 to Hoogte + 100,
		/// sits on layer "NLSfb ZB", is informative and is tagged "trap" = "gat". It goes into
		/// Model2D5, with a copy into Model3D. Example with defaults: Breedte 900, lengte 3000 and
		/// Hoogte 2900 give a 900 × 3000 outline 3000 high. Any exception is caught and dropped,
		/// leaving geo with whatever was already added.
		/// </summary>
		protected void VoegGatToe(DhGeGeometrie geo, double lengte)
		{
			try
			{
				DhGeometrieBewerkingen.DhGeNabewerking.MaakGatDefinitieWeergaves(geo);
				DhGePunten poly = new DhGePunten();
				poly.Add(new DhGePunt(0, 0, 0));
				poly.Add(new DhGePunt(0, lengte, 0));
				poly.Add(new DhGePunt(Breedte, lengte, 0));
				poly.Add(new DhGePunt(Breedte, 0, 0));
				DhGePolygoon plgn = new DhGePolygoon(poly);
				plgn.Sluit();
				var oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), new DhGePunt(0, 0, 0)), plgn);
				var plaatsing = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, oppervlak);
				plaatsing.Laag = new DhGeLaag() { Naam = "NLSfb ZB" };
				plaatsing.HoogteInfo = new DhGeHoogteInfo() { ReferentieHoogte = 0, ElementHoogte = Hoogte + 100 };
				plaatsing.SchaalSet = new DhGeSchaalSet(true);
				plaatsing.TekstWaardes = new LorsaLin.DhStringMappings() { { "trap", "gat" } };
				plaatsing.WeergaveStatus = WeergaveStatusType.Informatief;
				plaatsing.ZetTekstWaarde("trap", "gat");
				geo.Model2D5.Add(plaatsing);
				//Plaatsing nog toevoegen aan model3D
				geo.Model3D.Add(plaatsing.Copy() as DhGe2DVlakvormigePlaatsing);
			}
			catch (Exception ex)
			{
				ex.ToString();
			}

		}

		/// <summary>
		/// Same hole placement, but over the given outline gat. The "trap" = "gat" tag comes only
		/// from the TekstWaardes mapping. Exceptions are caught and dropped.
		/// </summary>
		protected void VoegGatToe(DhGeGeometrie geo, DhGePolygoon gat)
		{
			try
			{
				DhGeometrieBewerkingen.DhGeNabewerking.MaakGatDefinitieWeergaves(geo);
				var oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), new DhGePunt(0, 0, 0)), gat);
				var plaatsing = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, oppervlak);
				plaatsing.Laag = new DhGeLaag() { Naam = "NLSfb ZB" };
				plaatsing.HoogteInfo = new DhGeHoogteInfo() { ReferentieHoogte = 0, ElementHoogte = Hoogte + 100 };
				plaatsing.SchaalSet = new DhGeSchaalSet(true);
				plaatsing.TekstWaardes = new LorsaLin.DhStringMappings() { { "trap", "gat" } };
				plaatsing.WeergaveStatus = WeergaveStatusType.Informatief;
				geo.Model2D5.Add(plaatsing);
				//Plaatsing nog toevoegen aan model3D
				geo.Model3D.Add(plaatsing.Copy() as DhGe2DVlakvormigePlaatsing);
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
		}
		/// <summary>
		/// Extrudes gat by hoogte into a new geometry, using the instance's own material. With a
		/// container, a copy of the solid goes into container and the instance is left unchanged.
		/// Without one, the new geometry becomes the value of property eigenschap and that item's
		/// status is set to DhInvoer. That last step throws NullReferenceException when the
		/// instance has no item with that id.
		/// </summary>
		protected void VoegRuimteToe(Guid eigenschap, DhGePolygoon gat, double hoogte, string Info, DhGeGeometrie container = null)
		{
			var geo = new DhGeGeometrie();
            DhGeObjectId Id = new DhGeObjectId(Instantie.GeefGeoMateriaalId());

            DhGeMassiefElement massiefelement = maakExtrusie3D(gat, hoogte, new DhGeTransformatie(), Id, Instantie, Info);
			geo.Model3D.Add(massiefelement);
			if (container != null)
			{
				container.Model3D.Add(massiefelement.Copy() as DhGeMassiefElement);
			}
			else
			{
				Instantie.ZetEigenschap(eigenschap, geo);
				Instantie.Items.OfType<DhItem>().FirstOrDefault(i => ((LorsaLin.DhBasisObject)i).ObjectId == eigenschap).WaardeStatus = eItemWaardeStatus.DhInvoer;
			}
		}

		/// <summary>
		/// Collects the volumes into a new geometry. With a container, copies of each volume go
		/// into container. Without one, property eigenschap is set to that same geometry on every
		/// pass, so after the loop it holds all volumes. An empty list sets nothing.
		/// </summary>
		protected void VoegKnipVolumeToe(Guid eigenschap, List<DhGeMassiefElement> volumes, string Info, DhGeGeometrie  container = null)
        {
			var geo = new DhGeGeometrie();
			for (int i = 0; i < volumes.Count; i++)
			{
                DhGeMassiefElement massiefelement = volumes[i];
				geo.Model3D.Add(massiefelement);
				if (container != null)
				{
					container.Model3D.Add(massiefelement.Copy() as DhGeMassiefElement);
				}
				else
				{
					Instantie.ZetEigenschap(eigenschap, geo);
					Instantie.Items.OfType<DhItem>().FirstOrDefault(c => ((LorsaLin.DhBasisObject)c).ObjectId == eigenschap).WaardeStatus = eItemWaardeStatus.DhInvoer;
				}
			}
		}
		/// <summary>
		/// With a container, appends knipgeo's 3D elements to it. Otherwise knipgeo itself becomes
		/// the value of property eigenschap, and that item's status is set to DhInvoer.
		/// </summary>
		protected void VoegKnipVolumeToe(Guid eigenschap, DhGeGeometrie knipgeo,string Info, DhGeGeometrie  container = null)
		{
			if (container != null)
			{
				container.Model3D.AddRange(knipgeo.Model3D);
			}
			else
			{
				Instantie.ZetEigenschap(eigenschap, knipgeo);
				Instantie.Items.OfType<DhItem>().FirstOrDefault(c => ((LorsaLin.DhBasisObject)c).ObjectId == eigenschap).WaardeStatus = eItemWaardeStatus.DhInvoer;
			}
		}


		
		/// <summary>
		/// Hole placement like VoegGatToe, but with a fixed height of 1500 and the "trap" tag set
		/// to Info. Exceptions are caught and dropped.
		/// </summary>
		protected void VoegRuimteToe(DhGeGeometrie geo, DhGePolygoon gat, string Info)
		{
			try
			{
				DhGeometrieBewerkingen.DhGeNabewerking.MaakGatDefinitieWeergaves(geo);
				var oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), new DhGePunt(0, 0, 0)), gat);
				var plaatsing = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, oppervlak);
				plaatsing.Laag = new DhGeLaag() { Naam = "NLSfb ZB" };
				plaatsing.HoogteInfo = new DhGeHoogteInfo() { ReferentieHoogte = 0, ElementHoogte = 1500 };
				plaatsing.SchaalSet = new DhGeSchaalSet(true);
				plaatsing.TekstWaardes = new LorsaLin.DhStringMappings() { { "trap", Info } };
				plaatsing.WeergaveStatus = WeergaveStatusType.Informatief;
				geo.Model2D5.Add(plaatsing);
				//Plaatsing nog toevoegen aan model3D
				geo.Model3D.Add(plaatsing.Copy() as DhGe2DVlakvormigePlaatsing);
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
		}
		#region Snedes
        /// <summary>
        /// Turns geo into fixed-shape form. The 3D elements become one definition, replaced in
        /// Model3D by a single placement of it, and the 2.5D elements are handled the same way.
        /// Each section is swapped for an element-free copy holding a placement of a section
        /// definition coded by its type. Each definition is filled before its model is cleared.
        /// </summary>
        protected void maakvormvast(DhGeGeometrie geo)
        {
            var model3d = MaakVormvast3Dmodel(geo.Model3D, BepaalCadcode(SnedeType.Beweegbaar));
            // The code from BepaalCadcode(Beweegbaar) already has "Z" at index 1, so this rewrite
            // keeps it unchanged. The 2.5D code below gets a lowercase "z" there instead, which
            // gives the two definitions distinct codes.
            model3d.Code = model3d.Code.Substring(0, 1) + "Z" + model3d.Code.Substring(2);
            geo.ModelDefinities.Add(model3d);
            geo.Model3D.Clear();
            var plaatsing3d = model3d.MaakPlaatsing();
            geo.Model3D.Add(plaatsing3d);

            //2D
            var model2dcode = MaakVormvast3Dmodel(geo.Model2D5, BepaalCadcode(SnedeType.Beweegbaar));
            model2dcode.Code = model2dcode.Code.Substring(0, 1) + "z" + model2dcode.Code.Substring(2);
            geo.ModelDefinities.Add(model2dcode);
            geo.Model2D5.Clear();
            var plaatsing = model2dcode.MaakPlaatsing();
            geo.Model2D5.Add(plaatsing);


            for (int i = 0; i < geo.Snedes.Count; i++)
            {
                //vormvaste definitie
                var soort = DhGe2DModel.BasisVlakNaarSnede(geo.Snedes[i].SnedeVlak);
                // The section type is recovered from each section's plane, and that type decides
                // the definition's code.
                var model2d = MaakVormvasteSnede(geo.Snedes[i], soort, BepaalCadcode(soort));
                geo.ModelDefinities.Add(model2d);
                //plaatsings model 2d
                
                var model2dfinal = geo.Snedes[i].CopyElementloos() as DhGe2DModel;
                var plaatsingsn = model2d.MaakPlaatsing();
                model2dfinal.Add(plaatsingsn);
                // Replacing the section by index keeps the sections in their original order.
                geo.Snedes[i] = model2dfinal;


            }
        }

        #endregion
    }
}
