using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using LorsaLin;

namespace DhGeometrie
{
	#region DhGe2DModellen
	// ***************************************************************************
	// ***  DhGe2DModellen
	// ***************************************************************************
	// Container met definities van 2D modellen
	// ***************************************************************************
	// Touch: 13-07-2010
	// Versie: 2024.2.0.0
	// ***************************************************************************

	//' <summary>
	//' Container van 2D modellen
	//' </summary>
	//' -----------------------------------------------------------------------------
	[Guid("A2BB885B-8B0D-4F76-8E5F-156FAE044608")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGe2DModellen : DhGeObjecten<DhGe2DModel>, IDhGeometrie.IDhGe2DModellen
	{
		//' de klasse bij een nieuwe 2D modellen object (versie 2010/2.0.0.0)
		public DhGe2DModellen()
			: base()
		{
		}

		//' de constructor word gebruikt bij het kopieren van een 2D modellen object (versie 2010/2.0.0.0)
		public DhGe2DModellen(DhGe2DModellen Objecten)
			: base(Objecten)
		{
		}

		public DhGe2DModellen(int Aantal)
			: base(Aantal)
		{
		}

		public override object Copy()
		{
			return new DhGe2DModellen(this);
		}

		public override void Write(BinaryWriter Bestand)
		{
			Int32 i32Version = 2; // versie 2 sinds versie 2010/2.0.0.0

			// eerst de versie
			Bestand.Write(i32Version);

			// schrijf de baseclass
			base.Write(Bestand);
		}


		/// <summary>
		/// Version 1 stored a count followed by the models, read one at a time. Version 2 delegates
		/// to the base class. Any other version is rejected.
		/// </summary>
		public override void Read(BinaryReader Bestand)
		{
			// eerst de versie
			Int32 i32Version = Bestand.ReadInt32();
			if ((i32Version < 1) || (i32Version > 2))
			{
				throw new DhException("Versienummer bij lezen van DhGe2DModellen onjuist" );
			}

			if (i32Version >= 2)
			{
				base.Read(Bestand);
			}
			else
			{
				// The old format replaces the contents, so existing entries are cleared before
				// reading.
				Clear();
				// aantal samenstellende objecten
				Int32 i32Aantal = Bestand.ReadInt32();

				// initialiseer lokale variabelen
				DhGe2DModel DhModel;

				for (int i = 0; i < i32Aantal; i++)
				{
					DhModel = new DhGe2DModel();
					DhModel.Read(Bestand);
					// Parent is set before Add, so the add hook sees the model already attached to
					// this container.
					DhModel.Parent = this;

					// zet verzamelobject
					Add(DhModel);
				}
			}
		}

		public override void Dump()
		{
			string Dummy;
			Console.Write("Object: ");
			Dummy = "DhGe2DModellen";
			Console.WriteLine(Dummy);
			Console.Write( "2D Modellen:");
			base.Dump();
		}

		// '' <summary>
		// '' retourneer of zet element met een bepaalde index
		// '' </summary>
		// '' <param name="Index">Index van het te zoeken/te zetten element</param>
		// '' <returns>Het gevraagde element</returns>
		public new DhGe2DModel this[int Index]
		{
			get { return (DhGe2DModel)base[Index]; }
			// The display styles and definitions are reconciled before Parent is reassigned,
			// because OnderhoudContainer compares the model's current container with this one.
			set
			{
				OnderhoudContainer(value);
				value.Parent = this;
				base[Index] = value;
			}
		}


		// '' <summary>
		// '' retourneer een 2D model met een bepaald type
		// '' </summary>
		// '' <param name="Type">Type van het te zoeken element</param>
		// '' <returns>Het gevraagde element</returns>
		public DhGe2DModel this[SnedeType Type]
		{
			// Returns the first model whose plane maps to Type. If none matches, it returns null
			// instead of throwing.
			get
			{
				int i32Index = IndexOf(Type);
				if (i32Index >= 0)
				{
					return this[i32Index];
				}
				else
				{
					return null;
				}
			}
		}


		// '' <summary>
		// '' Zoek 2D model met een bepaalde snedenaam
		// '' </summary>
		// '' <returns>-1 als niet gevonden</returns>
		public int IndexOf(string SnedeNaam)
		{
			for (int i = 0; i < Count; i++)
			{
				// The name comparison ignores case, and the first match wins.
				if (string.Compare(SnedeNaam, this[i].SnedeNaam, true) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		// '' <summary>
		// '' Zoek 2D model met een bepaald type
		// '' </summary>
		// '' <returns>-1 als niet gevonden</returns>
		public int IndexOf(SnedeType Type)
		{
			for (int i = 0; i < Count; i++)
			{
				if (DhGe2DModel.BasisVlakNaarSnede(this[i].SnedeVlak) == Type)
				{
					return i;
				}
			}
			return -1;
		}


		// '' <summary>
		// '' Bij toevoeging aan verzameling voeren we de nodige oproepen uit
		// '' </summary>
		protected override void PreProcessOnUpdate(DhGe2DModel Waarde)
		{
			OnderhoudContainer(Waarde);
		}


		// '' <summary>
		// '' Bij invoer, wordt de container (model of element) gezet.
		// '' </summary>
		// '' <param name="Model"></param>
		private void OnderhoudContainer(DhGe2DModel Model)
		{
			DhGeGeometrie HuidigeContainer = NaarContainer();
			DhGeGeometrie NieuweContainer = Model.NaarContainer();

			// The casts to object force a reference comparison, so any overloaded equality
			// operator is bypassed.
			if (HuidigeContainer != null && NieuweContainer != null && (object)HuidigeContainer != (object)NieuweContainer)
			{
				// boom structuur is veranderd, dit betekend dat de display stijlen intern up-to-date gemaakt moeten worden
				for (int i = 0; i < Model.Count; i++)
				{
					Model[i].KopieerAfbeeldStijlen(NieuweContainer , HuidigeContainer);
					Model[i].KopieerModelDefinities(NieuweContainer , HuidigeContainer);
				}
			}
		}

		private DhGeGeometrie NaarContainer()
		{
			return Parent as DhGeGeometrie;
		}
	}
	#endregion

	#region DhGe3DElement
	// ***************************************************************************
	// ***  DhGe3DElement
	// ***************************************************************************
	// Driedimensionaal element
	// 
	// ***************************************************************************
	// Touch: 08-06-2011
	// Versie: 2024.2.0.0
	// ***************************************************************************
	// Ge3DElement geeft de derde invalshoek op details. Het is een volume begrensd
	// met vlakke vlakken eventueel met gaten.

	[Guid("65052A38-4D7E-43A0-9B92-4722A376AEBF")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGe3DElement : DhGeElement, IDhGeometrie.IDhGe3DElement
	{
		private DhGePolyvlak mBuitenkant;
		private DhGePolyvlakken mGaten;

		public DhGe3DElement()
			: base()
		{
			mBuitenkant = new DhGePolyvlak();
			mGaten = new DhGePolyvlakken();
			mBuitenkant.Parent = this;
			mGaten.Parent = this;
		}

		/// <summary>
		/// The copy constructor deep-copies the shell and the holes and reparents them, so the copy
		/// never shares them with the source.
		/// </summary>
		public DhGe3DElement(DhGe3DElement Object)
			: base(Object)
		{
			mBuitenkant = ((DhGePolyvlak)Object.mBuitenkant.Copy());
			mGaten = ((DhGePolyvlakken)Object.mGaten.Copy());
			mBuitenkant.Parent = this;
			mGaten.Parent = this;
		}

		/// <summary>
		/// This constructor and the similar ones below take ownership of the given polyhedron and
		/// set its Parent to this element. The caller's object is not copied.
		/// </summary>
		public DhGe3DElement(DhGePolyvlak Polyvlak)
		{
			mBuitenkant = Polyvlak;
			mGaten = new DhGePolyvlakken();
			mBuitenkant.Parent = this;
			mGaten.Parent = this;
		}

		public DhGe3DElement(DhGeSchaalSet ISchaalSet)
			: base(ISchaalSet)
		{
			mBuitenkant = new DhGePolyvlak();
			mGaten = new DhGePolyvlakken();
			mBuitenkant.Parent = this;
			mGaten.Parent = this;
		}

		public DhGe3DElement(DhGePolyvlak Polyvlak, DhGeSchaalSet ISchaalSet)
			: base(ISchaalSet)
		{
			mBuitenkant = Polyvlak;
			mGaten = new DhGePolyvlakken();
			mBuitenkant.Parent = this;
			mGaten.Parent = this;
		}

		/// <summary>
		/// Builds a box from the origin and three edge vectors. A vector counts only if its squared
		/// length is at least PuntTolerantie2. With all three it makes six faces. With exactly two
		/// it makes one flat face. With fewer than two the shell has no faces.
		/// </summary>
		public DhGe3DElement(DhGePunt Oorsprong, DhGeRichting XOffset, DhGeRichting YOffset, DhGeRichting ZOffset)
		{
			DhGeOppervlakken dhOpps = new DhGeOppervlakken();

			bool XBol, YBol, ZBol;
			XBol = XOffset.Lengte2() >= DhGePunt.PuntTolerantie2;
			YBol = YOffset.Lengte2() >= DhGePunt.PuntTolerantie2;
			ZBol = ZOffset.Lengte2() >= DhGePunt.PuntTolerantie2;

			DhGePunt O;

			O = Oorsprong;

			DhGePunt X, Y, Z, XZ, XY, YZ, XYZ;
			X = Oorsprong + (DhGePunt)XOffset;
			Y = Oorsprong + (DhGePunt)YOffset;
			Z = Oorsprong + (DhGePunt)ZOffset;
			XZ = Oorsprong + (DhGePunt)XOffset + (DhGePunt)ZOffset;
			XY = Oorsprong + (DhGePunt)XOffset + (DhGePunt)YOffset;
			YZ = Oorsprong + (DhGePunt)ZOffset + (DhGePunt)YOffset;
			XYZ = Oorsprong + (DhGePunt)XOffset + (DhGePunt)ZOffset + (DhGePunt)YOffset;

			DhGeOppervlak dhOpp;
			// 4 zijvlakken, dia 1,2,3,4
			DhGePolygoon dhPol;
			// Non-short-circuit & is used, but all operands are plain bools, so the result is the
			// same as with &&.
			if (XBol & YBol & ZBol)
			{
				dhPol = new DhGePolygoon(O, Z);
				dhPol.AddLijn(YZ);
				dhPol.AddLijn(Y);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);

				dhPol = new DhGePolygoon(X, XZ);
				dhPol.AddLijn(XYZ);
				dhPol.AddLijn(XY);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);

				// zijvlakken 5,6
				dhPol = new DhGePolygoon(Y, XY);
				dhPol.AddLijn(XYZ);
				dhPol.AddLijn(YZ);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);

				dhPol = new DhGePolygoon(O, X);
				dhPol.AddLijn(XZ);
				dhPol.AddLijn(Z);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);

				dhPol = new DhGePolygoon(O, X);
				dhPol.AddLijn(XY);
				dhPol.AddLijn(Y);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);

				dhPol = new DhGePolygoon(Z, XZ);
				dhPol.AddLijn(XYZ);
				dhPol.AddLijn(YZ);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);
			}
			else if (XBol & YBol)
			{
				dhPol = new DhGePolygoon(O, X);
				dhPol.AddLijn(XY);
				dhPol.AddLijn(Y);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);
			}
			else if (XBol & ZBol)
			{
				// This case uses the face through Y, XY, XYZ and YZ. When YOffset is short these
				// points coincide with O, X, XZ and Z, giving the X-Z face.
				dhPol = new DhGePolygoon(Y, XY);
				dhPol.AddLijn(XYZ);
				dhPol.AddLijn(YZ);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);
			}
			else if (YBol & ZBol)
			{
				dhPol = new DhGePolygoon(O, Z);
				dhPol.AddLijn(YZ);
				dhPol.AddLijn(Y);
				dhPol.Sluit();
				dhOpp = new DhGeOppervlak(dhPol);
				dhOpps.Add(dhOpp);
			}
			mBuitenkant = new DhGePolyvlak(dhOpps);
			mGaten = new DhGePolyvlakken();
			mBuitenkant.Parent = this;
			mGaten.Parent = this;
		}

		public DhGe3DElement(DhGeElement Element, DhGeAfbeeldInfo AfbInfo)
			: base(Element)
		{
			mBuitenkant = new DhGePolyvlak();
			mGaten = new DhGePolyvlakken();
			mBuitenkant.Parent = this;
			mGaten.Parent = this;
		}

		#region Properties
		public override string TypeNaam
		{
			get { return "Volume element"; }
		}

		public DhGePolyvlak Buitenkant
		{
			get { return mBuitenkant; }
			// After the parts are replaced, ClearCurrency runs so that derived data is rebuilt.
			set
			{
				mBuitenkant = value;
				mBuitenkant.Parent = this;
				ClearCurrency();
			}
		}


		public DhGePolyvlakken Gaten
		{
			get { return mGaten; }
			set
			{
				mGaten = value;
				mGaten.Parent = this;
				ClearCurrency();
			}
		}

		public override DhGeBoundingBox BoundingBox
		{
			get
			{
				// The box is computed lazily from the outer shell only. Holes lie inside it, so
				// they do not widen it.
				if (base.BoundingBox == null)
				{
					base.BoundingBox = mBuitenkant.BoundingBox;
				}
				return base.BoundingBox;
			}
		}

		public override bool KanAfbeeldstijlDefinitieGebruiken
		{
			get { return true; }
		}

		#endregion

		public override object Copy()
		{
			return new DhGe3DElement(this);
		}

		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			if (!(GeometrieObject is DhGe3DElement))
			{
				return DoVerschilGevondenFunctie.Invoke(new DhResultaat("Elementtype", this), Verschillen);
			}

			DhGe3DElement OtherObject = GeometrieObject as DhGe3DElement;

			// A difference is reported through DoVerschilGevondenFunctie. Comparing stops only
			// when that call returns false, so it can collect every difference instead of stopping
			// at the first.
			if (!this.mBuitenkant.GeometrieEquals(OtherObject.mBuitenkant, Verschillen) && !DoVerschilGevondenFunctie.Invoke(new DhResultaat("Buitenkant", this), Verschillen))
			{
				return false;
			}

			if (!this.mGaten.GeometrieEquals(OtherObject.mGaten, Verschillen) && !DoVerschilGevondenFunctie.Invoke(new DhResultaat("Gaten", this), Verschillen))
			{
				return false;
			}

			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <summary>
		/// The field order is version, shell, holes, then base. Read must follow the same order.
		/// </summary>
		public override void Write(BinaryWriter Bestand)
		{
			Int32 i32Version = 3; //Versie 3 sinds 2000/b
			Bestand.Write(i32Version);

			mBuitenkant.Write(Bestand);
			mGaten.Write(Bestand);

			// schrijf de baseclass
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			// eerst de versie
			Int32 i32Version = Bestand.ReadInt32();
			if ((i32Version < 1) || (i32Version > 3))
			{
				throw new DhException("Versienummer bij lezen van DhGe3DElement onjuist" );
			}

			// This test is always true once the version check has passed.
			if (i32Version >= 1)
			{
				mBuitenkant.Read(Bestand);
				mGaten.Read(Bestand);
				mBuitenkant.Parent = this;
				mGaten.Parent = this;

				// lees de baseclass
				base.Read(Bestand);
			}
			// Versions 1 and 2 carried no display info of their own, so it is taken from the last
			// values DhGeReadHelp recorded. This depends on the base Read having run first.
			if (i32Version == 1)
			{
				// AfbeeldInfo aanpassen
				AfbeeldInfo = DhGeReadHelp.LaatsteAfbeeldInfo;
			}
			if (i32Version == 2)
			{
				// AfbeeldInfo aanpassen
				AfbeeldInfo = DhGeReadHelp.LaatsteAfbeeldInfo;
				StijlObjectId = DhGeReadHelp.LaatsteObjectId;
			}
		}


		public override void Dump()
		{
			string Dummy;
			Console.Write("Object: ");
			Dummy = "DhGe3DElement";
			Console.WriteLine(Dummy);
			Console.Write( "Buitenkant: ");
			mBuitenkant.Dump();
			Console.Write( "Gaten: ");
			mGaten.Dump();
			base.Dump();
		}

		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder s = new StringBuilder();
				s.Append("Buitenkant: ");
				s.Append(mBuitenkant.BoomViewerInfo);
				s.AppendLine();

				s.Append("Gaten: ");
				s.Append(mGaten.ToString());
				s.AppendLine();

				s.Append(base.BoomViewerInfo);

				return s.ToString();
			}
		}

		public override void Transformeer(DhGeTransformatie Trans)
		{
			mBuitenkant.Transformeer(Trans);
			// Shell and holes are transformed together so that the holes stay inside the shell.
			mGaten.Transformeer(Trans);

			ClearCurrency();
		}

        /// <summary>
        /// Cuts the volume at the plane and returns one element per piece that remains. Each hole
        /// is first moved into the plane's local axes so its Z range tells where it lies. Holes
        /// that reach the kept side have their faces merged into the outer shell and are cut along
        /// with it. Holes wholly on the other side are set aside, then handed to whichever piece
        /// contains them.
        /// </summary>
        public override DhGeElementen KapAf(DhGeBasisVlakPlat Vlak)
        {
            DhGePolyvlak ResultaatVlak = new DhGePolyvlak(mBuitenkant);
            DhGePolyvlakken Gaten = new DhGePolyvlakken();
            // Innerlijke Gaten
            for (int i = 0; i < mGaten.Count; i++)
            {
                DhGePolyvlak Gat = new DhGePolyvlak(mGaten[i]);

                Gat.Transformeer(Vlak.NaarLokaal);

                // In assenstelsel van vlak kijken naar min en max z-waarden.
                if (!(Gat.BoundingBox.ZMin >= -DhGePunt.PuntTolerantie))
                {
                    // The hole lies entirely at or below Z = 0 in local axes, within tolerance.
                    if (Gat.BoundingBox.ZMax <= DhGePunt.PuntTolerantie)
                    { // Gat helemaal onder het vlak, dus volledig innerlijk. Niets doen.
                        Gaten.Add(mGaten[i]); // Gat wordt later niet meer in details gezet maar als gat in het element gebruikt.
                    }
                    else
                    {
                        // The faces come from the untransformed mGaten[i], not from the local
                        // copy, so they stay in the same axes as ResultaatVlak.
                        DhGeOppervlakken Opps = mGaten[i].Oppervlakken;

                        for (int Index = 0; Index < Opps.Count; Index++)
                        {
                            ResultaatVlak.Add(Opps[Index]);
                        }
                    }
                }
            }

            // Each polyhedron returned here becomes one separate element. An empty result gives an
            // empty collection.
            DhGePolyvlakken ResultVlakken = ResultaatVlak.KapAf(Vlak);

            DhGeElementen Elementen = new DhGeElementen(ResultVlakken.Count);
            for (int i = 0; i < ResultVlakken.Count; i++)
            { // Elk splinterstuk wordt een element met eventuele gaten.
                // The constructor that takes an element and display info copies only the base
                // data, with an empty shell and no holes. The shell is set on the next line.
                DhGe3DElement NieuwElement = new DhGe3DElement( this, new DhGeAfbeeldInfo());
                NieuwElement.Buitenkant = ResultVlakken[i];
                // The loop runs backwards so that RemoveAt(j) does not shift the entries still to
                // be visited. Removing a hole here means it goes to the first piece that contains
                // it and never to two pieces. Holes that lie in no piece are dropped.
                for (int j = Gaten.Count - 1; j >= 0; j--)
                {
                    // Containment is tested with a single point, the start point of the first face
                    // of the hole. This assumes the whole hole lies in the same piece as that
                    // point.
                    DhGePunt Punt = Gaten[j].Oppervlakken[0].Buitenkant.GeefStartPunt();
                    if (NieuwElement.Buitenkant.PuntIn(Punt))
                    {
                        NieuwElement.Gaten.Add(Gaten[j]);
                        Gaten.RemoveAt(j);
                    }
                }
                Elementen.Add(NieuwElement);
            }

            return Elementen;
        }

        public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		// Snijd dit element met AnderElement en splits dit element op indien nodig.
		public override void SnijEnSplits(DhGe0DElement AnderElement)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		// Snijd dit element met AnderElement en splits dit element op indien nodig.
		public override void SnijEnSplits(DhGe1DElement AnderElement)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		// Snijd dit element met AnderElement en splits dit element op indien nodig.
		public override void SnijEnSplits(DhGe2DElement AnderElement)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		// Snijd dit element met AnderElement en splits dit element op indien nodig.
		public override void SnijEnSplits(DhGe3DElement AnderElement)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		// Snijd dit element met AnderElement en splits dit element op indien nodig.
		public override void SnijEnSplits(DhGeMaatElement AnderElement)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		// Snijd dit element met AnderElement en splits dit element op indien nodig.
		public override void SnijEnSplits(DhGeTekstElement AnderElement)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		/// <summary>
		/// Subtracting an element of lower dimension leaves the volume unchanged, so a copy of it
		/// is returned.
		/// </summary>
		public override DhGeElementen GeefVerschil(DhGe0DElement AfTeTrekken)
		{
			DhGeElementen Elementen = new DhGeElementen();
			DhGe3DElement bufElement = new DhGe3DElement(this);
			Elementen.Add(bufElement);
			return Elementen;
		}

		public override DhGeElementen GeefVerschil(DhGe1DElement AfTeTrekken)
		{
			DhGeElementen Elementen = new DhGeElementen();
			DhGe3DElement bufElement = new DhGe3DElement(this);
			Elementen.Add(bufElement);
			return Elementen;
		}

		public override DhGeElementen GeefVerschil(DhGe2DElement AfTeTrekken)
		{
			DhGeElementen Elementen = new DhGeElementen();
			DhGe3DElement bufElement = new DhGe3DElement(this);
			Elementen.Add(bufElement);
			return Elementen;
		}

		public override DhGeElementen GeefVerschil(DhGe3DElement AfTeTrekken)
		{
			throw new DhException("Nog niet geïmplementeerd");
		}

		public override DhGeElementen GeefVerschil(DhGeMaatElement AfTeTrekken)
		{
			DhGeElementen Elementen = new DhGeElementen();
			DhGe3DElement bufElement = new DhGe3DElement(this);
			Elementen.Add(bufElement);
			return Elementen;
		}

		public override DhGeElementen GeefVerschil(DhGeTekstElement AfTeTrekken)
		{
			DhGeElementen Elementen = new DhGeElementen();
			DhGe3DElement bufElement = new DhGe3DElement(this);
			Elementen.Add(bufElement);
			return Elementen;
		}

		/// <summary>
		/// The cheap bounding-box test runs first. Holes are only rejected when the shell actually
		/// overlaps.
		/// </summary>
		public override bool OverlaptBox(DhGeBoundingBox Box)
		{
			if (!BoundingBox.Overlapt(Box))
			{
				return false;
			}
			bool overlap = mBuitenkant.OverlaptBox(Box);
			if (overlap && mGaten.Count > 0)
			{
				throw new DhException("Inwendige gaten in volume nog niet ondersteund in OverlaptBox");
			}
			return overlap;
		}


		// <summary>
		// Zet van elk oppervlak in het polyvlak de polygoonlijn om in vlakken (2d). Convex wordt niet benut. Vandaar dat
		// hier met 2d ipv 3d wordt gewerkt. Omdat convex wordt genegeerd wordt ook max. gebruikt om te complexe vlakken
		// te vermijden.
		// </summary>
		public DhGeOppervlakken SplitsInVlakken(int Max, double Precisie)
		{
			// The surfaces of the holes are appended after those of the shell, in hole order.
			DhGeOppervlakken Resultaat = mBuitenkant.SplitsInVlakken(Max, Precisie);
			for (int i = 0; i < mGaten.Count; i++)
			{
				Resultaat.AddRange(mGaten[i].SplitsInVlakken(Max, Precisie));
			}

			return Resultaat;
		}

		/// <summary>
		/// The result gets a fresh display info. The shell and holes are replaced with parametrised
		/// copies, and this element is left unchanged.
		/// </summary>
		public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
		{
			DhGe3DElement NieuwElement = new DhGe3DElement( this, new DhGeAfbeeldInfo());
			NieuwElement.Buitenkant = mBuitenkant.Parametriseer(Motor);
			NieuwElement.Gaten = mGaten.Parametriseer(Motor);
			return NieuwElement;
		}

		public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
		{
			DhGe3DElement NieuwElement = new DhGe3DElement( this, new DhGeAfbeeldInfo());
			NieuwElement.Buitenkant = mBuitenkant.Parametriseer(Motor);
			NieuwElement.Gaten = mGaten.Parametriseer(Motor);
			return NieuwElement;
		}
		/// <summary>
		/// Cleans the shell and then each hole in turn. It throws on the first part that fails, so
		/// the parts after it are left uncleaned.
		/// </summary>
		public override void Opschonen()
		{
			if (!mBuitenkant.Opschonen())
			{
				throw new DhException("Polyvlak van buitenkant is niet correct");
			}

			for (int i = 0; i < mGaten.Count; i++)
			{
				if (!mGaten[i].Opschonen())
				{
					throw new DhException("Polyvlak van gat is niet correct");
				}
			}
		}

		public override void VerwerkAfrondingen(DhGeParameterMotor Motor)
		{
			mBuitenkant.VerwerkAfrondingen(Motor);
			mGaten.VerwerkAfrondingen(Motor);
		}

		// Geeft een punt dat altijd in op zijn minst een oppervlak ligt
		public override DhGePunt GeefOorsprong()
		{
			// Assumes the shell has at least one surface. The degenerate box built from fewer than
			// two usable edges has none.
			return mBuitenkant.Oppervlakken[0].Buitenkant.GeefStartPunt();
		}
	}
	#endregion
}
