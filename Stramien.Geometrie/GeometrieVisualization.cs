namespace Stramien.Geometrie
{
	using LorsaLin;
	using DorviNo;
	using DhDocument;
	using DhGeometrie;
	using DhGeometrieBewerkingen;
	using DhObject;
	using System;
	using System.Drawing;

	/// <summary>
	/// GeometrieVisualization hierin kunnen we bepalen wat we gaan visualiseren
	/// </summary>
	public class GeometrieVisualization
	{
		// hieronder een verzamelklasse voor wat we willen tonen in een set
		private DhGeGeometrie mContainer;
		/// <summary>
		/// Colour, scale set and transparency are static, so they are shared by every instance;
		/// setting Kleur on one visualisation changes it for all of them.
		/// </summary>
		private static Color mKleur;
		private static DhGeSchaalSet mSchaalSet;
		private static int mTransparantie;

		/// <summary>
		/// This is an ordinary method, not a constructor, so "new GeometrieVisualization()" does
		/// not run it and Container stays null until it is called or set.
		/// </summary>
		public void GeometrieVizualisation()
		{
			this.mContainer = new DhGeGeometrie();
			mSchaalSet = new DhGeSchaalSet(true);
			mKleur = Color.Black;
			mTransparantie = 50;
		}

		/// <summary>
		/// Same as the overload without arguments, but it keeps the given container. Because the
		/// other fields are static, calling it resets colour, scale set and transparency for every
		/// instance.
		/// </summary>
		public void GeometrieVizualisation(DhGeGeometrie _Container)
		{
			this.mContainer = _Container;
			mSchaalSet = new DhGeSchaalSet(true);
			mKleur = Color.Black;
			mTransparantie = 50;
		}

		public DhGeGeometrie Container
		{
			get => this.mContainer;
			set => this.mContainer = value;
		}

		public Color Kleur
		{
			get => mKleur;
			set => mKleur = value;
		}

		public int Transparantie
		{
			get => mTransparantie;
			set => mTransparantie = value;
		}

		public DhGeSchaalSet SchaalSet
		{
			get => mSchaalSet;
			set => mSchaalSet = value;
		}

		/// <summary>
		/// The alpha is fixed at 255, so fill and line are always opaque and Transparantie has no
		/// effect on this style.
		/// </summary>
		private DhGeTekenStijl MaakTekenStijl()
		{
			DhGeTekenStijl tekenstijl = new DhGeTekenStijl();

			DhGeVlakStijl myVlakStijl = new DhGeVlakStijl();
			int alpha = 255;
			myVlakStijl.Add(new DhGeVlakMassief(Color.FromArgb(alpha, mKleur), new DhGeSchaalSet(true)));
			tekenstijl.VlakStijl = myVlakStijl;

			//LijnStijl
			DhGeLijnStijl myLijnStijl = new DhGeLijnStijl();
			DhGeSchaalLijnStijl mySchaalLijnStijl = new DhGeSchaalLijnStijl(Color.FromArgb(alpha, mKleur), new DhGeSchaalSet(true));

			myLijnStijl.Add(mySchaalLijnStijl);
			tekenstijl.LijnStijl = myLijnStijl;

			return tekenstijl;
		}
	}

	/// <summary>
	/// GeometrieVisualization2D hiermee wordt aangegeven hoe de data wordt gevisualiseerd, als ook het type geometrie.
	/// </summary>
	public class GeometrieVisualization2D : GeometrieVisualization
	{
		public enum GeometrieType
		{
			VrijTekenen = 0,
			Kleur,    // alleen kleur
			arcering, // arcering langs de lijnen
		}

		public enum OpvraagType
		{
			BrutoVloerOppervlak = 0,
			NettoVloerOppervlak,
			VerhuurbaarVloerOppervlak,
			GebruiksOppervlak,
			VloerOppervlak,
			BouwbesluitOppervlak,
			Ruimtes,
		}

		public string SnedeNaam;
		public string SnedeNaambasis;
		public double Level;
		public WeergaveStatusType WeergaveStatus;
		public GeometrieType TypeGeometrie;
		public OpvraagType TypeVanOpvragen;

		public DhGeGeometrie VrijtekenenGeometrie;

		public GeometrieVisualization2D()
		{
		}

		/// <summary>
		/// Draws every non-empty area whose outline starts at StoreyLevel. For example, with level
		/// 3000 a start point at z 3000.0 is drawn and one at z 0 is skipped. Nothing happens when
		/// PlanView is null.
		/// </summary>
		public static void ShowAreaInColor(DhGeGeometrie Geom, DhGe2DModel PlanView, double StoreyLevel, DhGeOppervlakken Areas, Color TypeColor, DhGeSchaalSet SchaalSet)
		{
			if (PlanView != null) // enkele droge checks.
			{
				foreach (DhGeOppervlak ga in Areas)
				{
					Double tolerantie = DhGePunt.PuntTolerantie;
					// The level is tested on the start point of the global outline only, within
					// PuntTolerantie, so a sloped area counts when its first point lies on the
					// storey.
					if (!ga.Empty && (Math.Abs(ga.GlobaleBuitenkant.GeefStartPunt().z - StoreyLevel) < tolerantie))
					{
						GeometrieVisualization GeomVisual = new GeometrieVisualization();
						// Only scale index 6 is switched on, so the fill appears only under that
						// scale setting.
						GeomVisual.SchaalSet = new DhGeSchaalSet(false); // everything off
						GeomVisual.SchaalSet[6] = true; // Level2D
						GeomVisual.Kleur = Color.Blue;
						GeomVisual.Transparantie = 66;

						// Each area gets its own fresh GeometrieVisualization. Because colour and
						// transparency are static, this also sets them to blue and 66 for every
						// other instance.
						VisualizeArea(Geom, PlanView, ga, GeomVisual);
					}
				}
			}
		}

		public static DhGe2DVlakvormigePlaatsing VisualizeArea(DhGeGeometrie basis3DGeometrie, DhGe2DModel snede, DhGeOppervlak Area, GeometrieVisualization geometrieVisualization)
		{
			// The colour name is part of the component name, so each colour gets its own
			// definition. A repeated colour reuses the definition created on the first call.
			string ComponentNAam = "ruimtekleurvlak " + geometrieVisualization.Kleur.ToString();
			// The draw style is built before the definition because
			// MaakBasisDefinitieVlakVormigePlaatsing only references it.
			DhGeTekenStijl tekstStijl = DhGeometrieBewerking.MaakVlakTekenStijl(basis3DGeometrie, geometrieVisualization.Kleur, geometrieVisualization.SchaalSet, true, geometrieVisualization.Transparantie);

			GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing(ComponentNAam, basis3DGeometrie, tekstStijl);

			DhGe2DVlakvormigePlaatsing vormvastePlaatsing = null;
			vormvastePlaatsing = new DhGe2DVlakvormigePlaatsing(ComponentNAam, Area, geometrieVisualization.SchaalSet);
			// Both labels of the symbol are filled with a single space, so the room fill shows
			// without text.
			vormvastePlaatsing.ZetTekstWaarde("$1", " ");
			vormvastePlaatsing.ZetTekstWaarde("$2", " ");

			if (snede != null && vormvastePlaatsing != null)
			{
				snede.Add(vormvastePlaatsing);
			}

			return vormvastePlaatsing;
		}
	}

	/// <summary>
	/// Dit wordt nog niet gebruikt. Let op we zijn niet gewend dat er met geometrie buiten een DBB Instantie wordt gewerkt.
	/// We visualiseren alleen in 2D. Mocht dat toch mogelijk moeten zijn dan worden we niet goed.
	/// </summary>
	public class GeometrieVisualization3D : GeometrieVisualization
	{
		public GeometrieVisualization3D()
		{
		}
	}
}
