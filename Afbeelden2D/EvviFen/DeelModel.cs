using DhGeometrie;
using FenleRex;
using System.Collections.Generic;

namespace EvviFen
{
	/// <summary>
	/// Representatie van een 2DModel ten behoeve van weergave.
	/// </summary>
	public class DeelModel
	{
		private readonly DhGe2DModel mModel = null;
		/// <summary>
		/// Het originele model voor de weergave.
		/// </summary>
		internal ICollection<DhGeElement> Model
		{
			get
			{
				// Exactly one of mModel and mModelZonderOuder is set, depending on which
				// constructor ran.
				if (mModel != null)
				{
					return mModel;
				}

				return mModelZonderOuder;
			} // End of get
		} // End of property Model
		/// <summary>
		/// Het originele model voor de weergave.
		/// </summary>
		private readonly ICollection<DhGeElement> mModelZonderOuder = null;

		private DhGeBoundingBox mBoundingBox = null;
		private DhGeBoundingBox[] mSchaalBoundingBox = null;

		private int? mSchaal = null;
		/// <summary>
		/// Het model voor elk element in de verzameling wordt enkel
		/// getekend in de aangegeven schaal. Bij null worden alle
		/// elementen getekend.
		/// </summary>
		public int? Schaal
		{
			get
			{
				return mSchaal;
			} // End of get
			set
			{
				// Values outside 0 to MaxAantal-1 are ignored silently, leaving the current scale
				// and raising no event.
				if (!value.HasValue || (value.Value >= 0 && value.Value < DhGeSchaalSet.MaxAantal))
				{
					if (value != mSchaal)
					{
						mSchaal = value;
						// A scale change requests full generation before the event is raised, so
						// listeners already see IsGeneratieNodig set.
						VerzoekGeneratie();
						OnSchaalVeranderd();
					}
				}
			}// End of set
		} // End of property Schaal

		/// <summary>
		/// Deze actie wordt aangeroepen nadat een nieuwe schaal is gezet.
		/// </summary>
		internal event System.Action SchaalVeranderd;
		private void OnSchaalVeranderd()
		{
			var lActie = SchaalVeranderd;
			if (lActie != null)
			{
				lActie();
			}
		} // End of event handler OnSchaalVeranderd

		private ElementFilters? mElementFilter = null;
		/// <summary>
		/// Om de weergave te sturen van alle elementen van deze verzameling.
		/// </summary>
		public ElementFilters? ElementFilter
		{
			get
			{
				return mElementFilter;
			}
			set
			{
				if (value != mElementFilter)
				{
					mElementFilter = value;
					// A filter on elements only needs partial generation; it does not reset a full
					// request that is still pending, because VerzoekGeneratie ORs the flag in.
					this.VerzoekGeneratie(false);
					OnFilteringVeranderd();
				}
			}
		} // End of property ElementFilter

		private WeergaveFilters? mWeergaveFilter = null;
		/// <summary>
		/// Om de weergave van deze verzameling te filteren.
		/// </summary>
		public WeergaveFilters? WeergaveFilter
		{
			get
			{
				return mWeergaveFilter;
			}
			set
			{
				if (value != mWeergaveFilter)
				{
					mWeergaveFilter = value;
					this.VerzoekGeneratie();
					OnFilteringVeranderd();
				}
			}
		} // End of property WeergaveFilter

		private object mTag = null;
		/// <summary>
		/// Hiermee kan de gebruiker extra informatie aan dit deelmodel
		/// koppelen.
		/// </summary>
		public object Tag
		{
			get
			{
				return mTag;
			} // End of method get
			set
			{
				mTag = value;
			} // End of method set
		} // End of property Tag

		/// <summary>
		/// Deze actie wordt aangeroepen nadat het filtering is veranderd.
		/// </summary>
		internal event System.Action FilteringVeranderd;
		private void OnFilteringVeranderd()
		{
			var lActie = FilteringVeranderd;
			if (lActie != null)
			{
				lActie();
			}
		} // End of event handler OnFilteringVeranderd

		/// <summary>
		/// Geeft aan of dit model opnieuw gegenereerd moet worden.
		/// </summary>
		internal bool IsGeneratieNodig
		{
			get
			{
				return mIsGeneratieNodig;
			}
		} // End of property IsGeneratieNodig
		/// <summary>
		/// Geeft aan of dit model opnieuw gegenereerd moet worden.
		/// </summary>
		private bool mIsGeneratieNodig = false;

		/// <summary>
		/// Geeft aan of dit model volledig opnieuw gegenereerd moet worden.
		/// of alleen de antialias en achtergrondkleur.
		/// </summary>
		internal bool IsVolledigeGeneratieNodig
		{
			get
			{
				return mIsVolledigeGeneratieNodig;
			}
		}
		/// <summary>
		/// Geeft aan of dit model volledig opnieuw gegenereerd moet worden.
		/// of alleen de antialias en achtergrondkleur.
		/// </summary>
		private bool mIsVolledigeGeneratieNodig = false;

		#region Constructor

		/// <summary>
		/// Construeer het 2DModel voor de weergave/filtering.
		/// </summary>
		/// <param name="Model">Het model dat weergegeven moet worden.</param>
		public DeelModel(DhGe2DModel Model)
		{
			if (Model == null || Model.Count == 0)
			{
				throw new System.ArgumentException("Geen model aangeleverd.");
			}
			this.mModel = Model;
		} // End of constructor

		/// <summary>
		/// Construeer het 2DModel voor de weergave/filtering.
		/// Alle geometrie in het model moet parent=null hebben.
		/// </summary>
		/// <param name="Model">Het model dat weergegeven moet worden.</param>
		public DeelModel(ICollection<DhGeElement> Model)
		{
			if (Model == null || Model.Count == 0)
			{
				throw new System.ArgumentException("Geen model aangeleverd.");
			}
			this.mModelZonderOuder = Model;
		} // End of constructor

		#endregion

		#region DhGeBoundingBox

		/// <summary>
		/// Geef de grenzen van het model.
		/// </summary>
		public DhGeBoundingBox GeefBoundingBox()
		{
			// Cached on first use and never invalidated, so later changes to the elements do not
			// update the box.
			if (this.mBoundingBox == null)
			{
				if (mModel != null)
				{
					this.mBoundingBox = this.mModel.BoundingBox;
				}
				else
				{
					this.mBoundingBox = new DhGeBoundingBox();
					foreach (DhGeElement element in mModelZonderOuder)
					{
						this.mBoundingBox.Verenig(element.BoundingBox);
					}
				}
			}

			return this.mBoundingBox;
		} // End of method GeefBoundingBox

		/// <summary>
		/// Geef de grenzen van het model.
		/// </summary>
		public DhGeBoundingBox GeefBoundingBox(int Schaal, bool Forceer = false)
		{
			if (Schaal < 0 && Schaal > DhGeSchaalSet.MaxAantal - 1)
			{
				throw new System.ArgumentOutOfRangeException("Schaal is buiten bereik.");
			}

			// A scale fixed on this part overrides the requested one unless Forceer is set, so
			// callers may get the box for a different scale than they asked for.
			if (this.mSchaal.HasValue && !Forceer)
			{
				Schaal = this.mSchaal.Value;
			}

			if (this.mSchaalBoundingBox == null)
			{
				// One cache slot per possible scale, filled lazily and never cleared.
				this.mSchaalBoundingBox = new DhGeBoundingBox[DhGeSchaalSet.MaxAantal];
			}

			if (this.mSchaalBoundingBox[Schaal] == null)
			{
				if (mModel != null)
				{
					this.mSchaalBoundingBox[Schaal] = this.mModel.GeefBoundingBox(Schaal);
				}
				else
				{
					DhGeBoundingBox blok = new DhGeBoundingBox();
					foreach (DhGeElement element in mModelZonderOuder)
					{
						// Only elements whose SchaalSet includes this scale add to the box; if
						// none match, the box stays as a new, empty one.
						if (element.SchaalSet[Schaal])
						{
							blok.Verenig(element.GeefBoundingBox(Schaal));
						}
					}
					this.mSchaalBoundingBox[Schaal] = blok;
				}
			}

			return this.mSchaalBoundingBox[Schaal];
		} // End of method GeefBoundingBox

		#endregion

		/// <summary>
		/// Geef aan dat het model opnieuw gegenereerd moet worden.
		/// </summary>
		/// <param name="Volledig">Indien de generatie volledig of gedeeltelijk uitgevoerd moet worden.</param>
		internal void VerzoekGeneratie(bool Volledig = true)
		{
			mIsGeneratieNodig = true;
			// OR-ing keeps a full request once made, so a later partial request cannot downgrade
			// it before ResetVerzoekGeneratie.
			mIsVolledigeGeneratieNodig |= Volledig;
		}

		/// <summary>
		/// Reset verzoek voor generatie.
		/// </summary>
		internal void ResetVerzoekGeneratie()
		{
			mIsGeneratieNodig = false;
			mIsVolledigeGeneratieNodig = false;
		}

	} // End of class DeelModel
} // End of namespace EvviFen
