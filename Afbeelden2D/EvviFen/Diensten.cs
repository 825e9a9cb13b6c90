using System;
using System.Linq;
using System.Drawing;
using DhGeometrie;

namespace EvviFen
{
	/// <summary>
	/// Gereedschap t.b.v. berekenen conversie, de weergave
	/// en interactie tussen model- en viewportcoördinaten.
	/// </summary>
	internal class Diensten
	{
		private const double cZoomSchaalGeheel = 1.1;

		private const double cMinZoomSchaal = 1;
		/// <summary>
		/// These limits are half of double.MaxValue, which keeps the negated shift used by
		/// GeefCentrum and ZetCentrum finite.
		/// </summary>
		private const double cMinVerschuivingRechts = -8.988465674311579e+307;
		private const double cMinVerschuivingOmhoog = -8.988465674311579e+307;

		private const double cMaxZoomSchaal = 2.5e+07;
		private const double cMaxVerschuivingRechts = 8.988465674311579e+307;
		private const double cMaxVerschuivingOmhoog = 8.988465674311579e+307;

		/// <summary>
		/// The zoom is expressed relative to this worksheet size: at zoom 1 the smaller screen side
		/// covers 2.5e7 model units.
		/// </summary>
		private const double cWerkbladAfmeting = 2.5e+07;

		private int mBreedte = 1;

		/// <summary>
		/// De breedte van het beeld in pixels.
		/// </summary>
		public int Breedte
		{
			get
			{
				return mBreedte;
			}
			set
			{
				// Kept at least 1 because ZetZoom divides by the width and height.
				this.mBreedte = Math.Max(1, value);
			}
		} // End of property Breedte

		private int mHoogte = 1;

		/// <summary>
		/// De hoogte van het beeld in pixels.
		/// </summary>
		public int Hoogte
		{
			get
			{
				return mHoogte;
			}
			set
			{
				this.mHoogte = Math.Max(1, value);
			}
		} // End of property Hoogte

		private double mZoomSchaal = 1;

		/// <summary>
		/// De Zoom verwoordt de zoom-schaal van het model naar het beeld.
		/// </summary>
		public double ZoomSchaal
		{
			get
			{
				return mZoomSchaal;
			}
		} // End of property ZoomSchaal

		private double mVerschuivingRechts = 0;

		/// <summary>
		/// De verschuiving is de afstand van het midden van het model tot
		/// het midden van het zoomblok, in de modelschaal.
		/// De X-verschuiving is de horizontale afstand over de X-as.
		/// </summary>
		public double VerschuivingRechts
		{
			get
			{
				return mVerschuivingRechts;
			}
		} // End of property VerschuivingRechts

		private double mVerschuivingOmhoog = 0;

		/// <summary>
		/// De verschuiving is de afstand van het midden van het model tot
		/// het midden van het zoomblok, in de modelschaal.
		/// De y-verschuiving is de verticale afstand over de Y-as.
		/// </summary>
		public double VerschuivingOmhoog
		{
			get
			{
				return mVerschuivingOmhoog;
			}
		} // End of property VerschuivingOmhoog

		private DhGeBoundingBox mViewportRechthoek;
		/// <summary>
		/// Geef de zichtbare modelruimte.
		/// </summary>
		public DhGeBoundingBox ViewportRechthoek
		{
			get
			{
				return mViewportRechthoek;
			}
		} // End of property ViewportRechthoek

		private DhGeTransformatie mVanModelNaarViewport;
		/// <summary>
		/// De transformatie die omzet van modelruimte naar viewport.
		/// Moet opnieuw berekend worden bij aanpassen van de
		/// viewport, breedte, hoogte verschuiving en/of zoom.
		/// </summary>
		public DhGeTransformatie VanModelNaarViewport
		{
			get
			{
				return mVanModelNaarViewport;
			}
		} // End of property VanModelNaarViewport

		private DhGeTransformatie mVanViewportNaarModel;
		/// <summary>
		/// De transformatie die omzet van viewport naar modelruimte.
		/// Moet opnieuw berekend worden bij aanpassen van de
		/// viewport, breedte, hoogte verschuiving en/of zoom.
		/// </summary>
		public DhGeTransformatie VanViewportNaarModel
		{
			get
			{
				return mVanViewportNaarModel;
			}
		} // End of property VanViewportNaarModel

		private double mSchaalFactorVanModelNaarViewport = 1.0;
		/// <summary>
		/// Maximale schaalfactor voor de transformatie [VanModelNaarViewport].
		/// De schaal kan nooit groter zijn dan deze schaalfactor.
		/// Wordt berekend bij aanpassen van [VanModelNaarViewport].
		/// </summary>
		public double SchaalFactorVanModelNaarViewport
		{
			get
			{
				return mSchaalFactorVanModelNaarViewport;
			}
		} // End of property SchaalFactorVanModelNaarViewport

		private double mSchaalFactorVanViewportNaarModel = 1.0;
		/// <summary>
		/// Maximale schaalfactor voor de transformatie [VanViewportNaarModel].
		/// De schaal kan nooit groter zijn dan deze schaalfactor.
		/// Wordt berekend bij aanpassen van [VanViewportNaarModel].
		/// </summary>
		public double SchaalFactorVanViewportNaarModel
		{
			get
			{
				return mSchaalFactorVanViewportNaarModel;
			}
		} // End of property SchaalFactorVanViewportNaarModel

		private DhGeBoundingBox mModelBlok = new DhGeBoundingBox(0, 0, 0, 0, 0, 0);

		/// <summary>
		/// Geef de grenzen van het model voor in deze schaal.
		/// </summary>
		public DhGeBoundingBox ModelBlok
		{
			get
			{
				return mModelBlok;
			}
		} // End of property ModelBlok

		private readonly Afbeelden2D.Afbeeldingen mModelAfbeeldingen;

		#region Constructor

		/// <summary>
		/// Construeer de helperklasse.
		/// </summary>
		/// <param name="ModelAfbeeldingen">De model afbeelding om grenzen van te berekenen.</param>
		public Diensten(Afbeelden2D.Afbeeldingen ModelAfbeeldingen)
		{
			if (ModelAfbeeldingen == null)
			{
				throw new ArgumentNullException("Geen modelafbeeldingen aangeleverd.");
			}

			// Hou alle wijzigingen in de gaten
			this.mModelAfbeeldingen = ModelAfbeeldingen;
			// Any change to the model or scale recomputes the model block and the transformations.
			this.mModelAfbeeldingen.ModelVeranderd += this.ModelAfbeeldingen_ModelVeranderd;
			this.mModelAfbeeldingen.SchaalVeranderd += this.ModelAfbeeldingen_SchaalVeranderd;
		} // End of constructor

		private void ModelAfbeeldingen_ModelVeranderd(object sender, EventArgs e)
		{
			this.OnDimensiesVeranderd();
		}
		private void ModelAfbeeldingen_SchaalVeranderd(object sender, EventArgs e)
		{
			this.OnDimensiesVeranderd();
		}

		private void OnDimensiesVeranderd()
		{
			mModelBlok = new DhGeBoundingBox();
			foreach (var lModel in mModelAfbeeldingen.Modellen)
			{
				mModelBlok.Verenig(lModel.GeefBoundingBox(mModelAfbeeldingen.Schaal, false));
			}

			this.BerekenConversie();
		} // End of event OnDimensiesVeranderd

		#endregion

		#region Zoomfuncties

		/// <summary>
		/// Zoom in of uit op een middelpunt.
		/// </summary>
		/// <param name="ZoomFactor">Zoom in of uit, waarde hoger dan 1 zoomt in.</param>
		public void ZetZoom(double ZoomFactor)
		{
			this.ZetBlikveld(ZoomFactor, this.VerschuivingRechts, this.VerschuivingOmhoog);
		} // End of method ZetZoom

		/// <summary>
		/// Zet de zoomfactor op het blok met de opgegeven punten.
		/// </summary>
		/// <param name="Punten">De punten voor het te tonen blok.</param>
		public void ZetZoom(DhGePunten Punten)
		{
			DhGeBoundingBox lViewBlok = new DhGeBoundingBox(Punten);
			this.ZetZoom(lViewBlok);
		} // End of method ZetZoom

		/// <summary>
		/// Zet de zoomfactor op het opgegeven blok.
		/// </summary>
		/// <param name="Blok">Het te tonen blok.</param>
		public void ZetZoom(DhGeBoundingBox Blok)
		{
			// Combined with lSchaalModel this gives the zoom at which the block exactly fills the
			// limiting screen side; e.g. 800x600 px and a 1000x500 block give
			// (2.5e7/600)/(1000/800)=33333.
			double lSchaalX = Math.Max(cWerkbladAfmeting / this.mBreedte, cWerkbladAfmeting / this.mHoogte);
			double lSchaalModel = Math.Max(Blok.Lengte / this.mBreedte, Blok.Hoogte / this.mHoogte);
			double schaal = 1.0;
			const double cEps = 0.000000001;

			if (lSchaalModel < cEps)
			{
				// A block with no size asks for the largest zoom, which ZetBlikveld then clamps to
				// cMaxZoomSchaal.
				schaal = double.MaxValue;
			}
			else
			{
				schaal = lSchaalX / lSchaalModel;
			}

			// Zoom is set before the centre; each call recomputes the conversion, and ZetCentrum
			// reuses the already clamped zoom.
			this.ZetZoom(schaal);
			this.ZetCentrum(Blok.Midden);
		} // End of method ZetZoom

		/// <summary>
		/// Maak de zoom zodat het gehele model past.
		/// </summary>
		public void ZetZoomGeheel()
		{
			var blok = this.ModelBlok;
			if (blok.Empty == false)
			{
				var transformatie = new DhGeTransformatie();
				// Enlarges the block by 10% around its centre, leaving a margin around the whole
				// model.
				transformatie.Schaal(cZoomSchaalGeheel, blok.Midden);

				blok = blok.Transformeer(transformatie);

				this.ZetZoom(blok);
			}
		} // End of method ZetZoomGeheel

		/// <summary>
		/// Geef de zoomfactor.
		/// </summary>
		/// <returns>De zoomschaal.</returns>
		public double GeefZoom()
		{
			return this.ZoomSchaal;
		} // End of method GeefZoom

		/// <summary>
		/// Stel middelpunt voor het zichtbare blok.
		/// </summary>
		/// <param name="Centrum">Middelpunt voor het zichtbare blok</param>
		public void ZetCentrum(DhGePunt Centrum)
		{
			// The shift is stored negated: it is the translation that moves the centre to the
			// origin before scaling.
			this.ZetBlikveld(this.ZoomSchaal, -Centrum.x, -Centrum.y);
		} // End of method ZetCentrum

		/// <summary>
		/// Geef middelpunt van het zichtbare blok.
		/// </summary>
		/// <returns>Middelpunt van het zichtbare blok.</returns>
		public DhGePunt GeefCentrum()
		{
			return new DhGePunt(-this.VerschuivingRechts, -this.VerschuivingOmhoog, 0);
		} // End of method GeefCentrum

		#endregion

		#region Conversie
		/// <summary>
		/// Bepaalt de lineare transformatie van model naar canvas coordinaten en v.v.
		/// </summary>
		public void BerekenConversie(double ZoomSchaal, double VerschuivingRechts, double VerschuivingOmhoog, out DhGeTransformatie VanModelNaarViewport, out double SchaalFactorVanModelNaarViewport, out DhGeTransformatie VanViewportNaarModel, out double SchaalFactorVanViewportNaarModel, out DhGeBoundingBox ViewportRechthoek)
		{
			double lSchaal = Math.Min(mBreedte, mHoogte);

			// Pixels per model unit; e.g. 600 px at zoom 1 gives 600/2.5e7 = 2.4e-5.
			lSchaal = lSchaal * ZoomSchaal / cWerkbladAfmeting;

			DhGePunt lVerschuiving = new DhGePunt(VerschuivingRechts, VerschuivingOmhoog, 0.0);
			DhGePunt lVerplaats = new DhGePunt(mBreedte / 2.0, mHoogte / 2.0, 0.0);

			// Model naar Viewport

			VanModelNaarViewport = new DhGeTransformatie();
			VanModelNaarViewport.Verplaats(lVerschuiving);
			VanModelNaarViewport.Schaal(lSchaal);
			// Mirrors y so that model y upwards becomes screen y downwards, then moves the origin
			// to the middle of the screen.
			VanModelNaarViewport.SpiegelZ(0);
			VanModelNaarViewport.Verplaats(lVerplaats);

			SchaalFactorVanModelNaarViewport = VanModelNaarViewport.BepaalSchaal();

			// Viewport naar Model

			VanViewportNaarModel = new DhGeTransformatie();
			// Applies the inverse steps of the model-to-screen transformation in reverse order;
			// keep both chains matched when changing either.
			VanViewportNaarModel.Verplaats(-lVerplaats);
			VanViewportNaarModel.SpiegelZ(0);
			VanViewportNaarModel.Schaal(1 / lSchaal);
			VanViewportNaarModel.Verplaats(-lVerschuiving);

			SchaalFactorVanViewportNaarModel = VanViewportNaarModel.BepaalSchaal();

			// The visible model region is found by mapping the screen rectangle back into the
			// model.
			var lViewRechthoek = new DhGeBoundingBox(0, mBreedte, 0, mHoogte, -1, 1);
			lViewRechthoek = lViewRechthoek.Transformeer(VanViewportNaarModel);

			ViewportRechthoek = lViewRechthoek;
		}
		/// <summary>
		/// Bepaalt de lineare transformatie van model naar canvas coordinaten en v.v.
		/// </summary>
		public void BerekenConversie()
		{
			this.BerekenConversie(mZoomSchaal, mVerschuivingRechts, mVerschuivingOmhoog, out mVanModelNaarViewport, out mSchaalFactorVanModelNaarViewport, out mVanViewportNaarModel, out mSchaalFactorVanViewportNaarModel, out mViewportRechthoek);
		}

		/// <summary>
		/// Zet het blikveld.
		/// </summary>
		public void ZetBlikveld(double ZoomSchaal, double VerschuivingRechts, double VerschuivingOmhoog)
		{
			this.mZoomSchaal = ZoomSchaal;
			// Clamped to 1 through 2.5e7; zoom 1 shows the whole worksheet on the smaller screen
			// side.
			this.mZoomSchaal = Math.Max(this.mZoomSchaal, cMinZoomSchaal);
			this.mZoomSchaal = Math.Min(this.mZoomSchaal, cMaxZoomSchaal);

			this.mVerschuivingRechts = VerschuivingRechts;
			this.mVerschuivingRechts = Math.Max(this.mVerschuivingRechts, cMinVerschuivingRechts);
			this.mVerschuivingRechts = Math.Min(this.mVerschuivingRechts, cMaxVerschuivingRechts);

			this.mVerschuivingOmhoog = VerschuivingOmhoog;
			this.mVerschuivingOmhoog = Math.Max(this.mVerschuivingOmhoog, cMinVerschuivingOmhoog);
			this.mVerschuivingOmhoog = Math.Min(this.mVerschuivingOmhoog, cMaxVerschuivingOmhoog);

			this.BerekenConversie();
		} // End of method ZetBlikveld

		#endregion

		/// <summary>
		/// Teken het assenstelsel.
		/// </summary>
		public void TekenAssen(Graphics Graph, Color AchtergrondKleur)
		{
			var Ori = (VanModelNaarViewport * new DhGePunt(0, 0, 0));
			float lOx = (float)Ori.x;
			float lOy = (float)Ori.y;

			// Each axis is drawn only when the origin lies inside the screen on the other axis,
			// leaving a small gap of about 5 to 6 px around the origin.
			if (lOy >= 0 && lOy < mHoogte)
			{
				if (lOx > 6)
				{
					Graph.DrawLine(Pens.Red, 0, lOy, lOx - 6, lOy);
				}

				if (lOx < (mBreedte - 5))
				{
					Graph.DrawLine(Pens.Red, lOx + 5, lOy, mBreedte, lOy);
				}
			}

			if (lOx >= 0 && lOx < mBreedte)
			{
				if (lOy > 6)
				{
					Graph.DrawLine(Pens.Green, lOx, 0, lOx, lOy - 6);
				}

				if (lOy < (mHoogte - 5))
				{
					Graph.DrawLine(Pens.Green, lOx, lOy + 5, lOx, mHoogte);
				}
			}
		} // End of method TekenAssen

		/// <summary>
		/// Teken een schaalbalk.
		/// </summary>
		public void TekenSchaalbalk(Graphics Graph, Color AchtergrondKleur)
		{
			const int cSchaalBalkBreedte = 8;
			// Leaves a 10 px margin on each side; below 10 px there is no room for a bar.
			double lSchaalLengte = Math.Min(this.Hoogte, this.Breedte) - 20;

			// Te klein voor een schaalbalk?
			if (lSchaalLengte < 10)
			{
				return;
			}

			// Lengte blok in mm
			double lBlokLengteMm = this.SchaalFactorVanViewportNaarModel * lSchaalLengte;

			// Lengte schaalbalk in mm: veelvoud van 10, 100, 1000, 10000, ...
			int lMachSchaalLengteTial = (int)Math.Floor(Math.Log10(lBlokLengteMm));
			// Rounds down to a power of ten; e.g. 3700 mm gives exponent 3 and a bar of 1000 mm.
			lBlokLengteMm = Math.Pow(10, lMachSchaalLengteTial);

			// Lengte schaalbalk op scherm
			lSchaalLengte = SchaalFactorVanModelNaarViewport * lBlokLengteMm;

			// Correctie voor geval schaalbalk te klein is
			if (lSchaalLengte < 10)
			{
				return;
			}

			const float cSchaalLeengte = 4;
			float lSchaalStapsLengte = (float)(0.1 * lSchaalLengte);

			Brush lKleur1 = Brushes.Black;
			Brush lKleur2 = Brushes.White;

			// A dark background (brightness below 0.5) uses the white brush for the label, despite
			// the variable name.
			bool lAchtergrondLicht = (AchtergrondKleur.GetBrightness() < 0.5);

			// Teken grondvlak in linker schaalbalk

			float x = 10;
			float y = (float)(this.Hoogte - 10 - cSchaalBalkBreedte - 0 - lSchaalLengte);
			Graph.FillRectangle(lKleur1, x, y, cSchaalBalkBreedte, (float)lSchaalLengte);

			// Teken stapjes in linker schaalbalk

			for (int i = 0; i < 10; i++)
			{
				// Alternates white blocks from side to side, giving ten checkered steps on the
				// vertical bar.
				Graph.FillRectangle(lKleur2, x + ((i % 2) * cSchaalLeengte), y + (i * lSchaalStapsLengte), cSchaalLeengte, lSchaalStapsLengte);
			}

			// Teken grondvlak in rechter schaalbalk

			x = 10 + cSchaalBalkBreedte;
			y = (float)(this.Hoogte - 10 - cSchaalBalkBreedte - 0);

			Graph.FillRectangle(lKleur2, x, y, (float)lSchaalLengte, cSchaalBalkBreedte);

			// Teken stapjes in rechter schaalbalk

			for (int i = 0; i < 10; i++)
			{
				Graph.FillRectangle(lKleur1, x + (i * lSchaalStapsLengte), y + ((i % 2) * cSchaalLeengte), lSchaalStapsLengte, cSchaalLeengte);
			}

			// Teken label

			string lLabel = null;

			// De maateenheid is altijd mm ...
			if (lMachSchaalLengteTial < 3)
			{
				// We geven de schaalbalk aan in het mm_systeem
				lLabel = " mm";
			}
			else if (lMachSchaalLengteTial < 6)
			{
				// We geven de schaalbalk aan in het m_systeem
				lLabel = " m";
				lBlokLengteMm /= 1000;
			}
			else
			{
				// We geven de schaalbalk aan in het km_systeem
				lLabel = " km";
				lBlokLengteMm /= 1000000;
			}

			// Below 1 mm, e.g. exponent -1 gives 0.1, one decimal is shown; otherwise whole
			// numbers.
			lLabel = lBlokLengteMm.ToString(lMachSchaalLengteTial < 0 ? "N1" : "N0") + lLabel;

			using (Font lFont = new Font(FontFamily.GenericSansSerif, 9))
			{
				StringFormat lFormatFont = new StringFormat(StringFormat.GenericTypographic);
				lFormatFont.LineAlignment = StringAlignment.Far;
				Graph.DrawString(lLabel, lFont, lAchtergrondLicht ? lKleur2 : lKleur1, (float)(x + lSchaalLengte + 5), (float)(y + cSchaalBalkBreedte), lFormatFont);
			}
		} // End of method TekenSchaalbalk

	} // End of class Diensten
} // End of namespace EvviFen
