/*
 * Holds a named group of height lines, saves it to XML under a version number, and works out the
 * geometry of the constructions that a DhStramienObject assigns to the group. The group stores
 * only its name and its height lines; constructions and knot lines come from the DhStramienObject
 * passed to each call. LigtInEenVlak checks that those constructions share one normal and one
 * offset along it. GeefOppervlakken sorts the constructions by basis plane. For each plane it
 * keeps only the knot lines that are not shared, chains them into closed loops and turns each loop
 * into a polygon in the plane's local frame. It then nests those polygons into outlines with
 * holes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DorviNo;

namespace DhStramien
{
	public class DhStramienConstructieGroep : DhBasisObject
	{
		private String mNaam;
		private List<DhStramienHoogtelijn> mHoogtelijnen;

		/// <summary>
		/// IsLeeg is true only when Naam equals this constant by value, so a group made with the
		/// default constructor (Naam "") is not empty.
		/// </summary>
		private const String mLegeConstructieGroepNaam = "<leeg>";

		#region Constructie

		public DhStramienConstructieGroep()
		{
			mNaam = "";
			mHoogtelijnen = new List<DhStramienHoogtelijn>();
		}

		public DhStramienConstructieGroep(String _Naam)
		{
			mNaam = _Naam;
			mHoogtelijnen = new List<DhStramienHoogtelijn>();
		}

		#endregion

		public String Naam
		{
			get { return mNaam;  }
			set { mNaam = value; }
		}

		public bool IsLeeg
		{
			get { return (mNaam == mLegeConstructieGroepNaam); }
		}

		/// <summary>
		/// Returns the field itself, so lines added by callers are written by XmlWrite; XmlRead of
		/// a version-2 element swaps in a new list, and references taken earlier then no longer see
		/// the group's lines.
		/// </summary>
		public List<DhStramienHoogtelijn> Hoogtelijnen
		{
			get { return mHoogtelijnen; }
		}

		static public String LegeConstructieGroepNaam
		{
			get { return mLegeConstructieGroepNaam; }
		}

		#region Xml lezen en schrijven

		/// <summary>
		/// XmlRead reads Naam from version 1 on and the Hoogtelijnen element only from version 2
		/// on.
		/// </summary>
		const int LaatsteVersie = 2;

		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement TempElement;

			System.Xml.XmlElement ThisElement = DhXml.XmlCreateElement(ParentNode, "DhStramienConstructieGroep");
			DhXml.XmlWriteVersion(ThisElement, LaatsteVersie);
			DhXml.XmlWriteAttribute(ThisElement, "Naam", mNaam);

			TempElement = DhXml.XmlCreateElement(ThisElement, "Hoogtelijnen");
			foreach (DhStramienHoogtelijn _Lijn in mHoogtelijnen)
				_Lijn.XmlWrite(TempElement);
		}

		/// <summary>
		/// For a version-1 element mHoogtelijnen is left as it was before the call.
		/// </summary>
		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement TempElement;

			System.Xml.XmlElement ThisElement = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(ThisElement, LaatsteVersie, "DhStramienConstructieGroep");

			if (Versie >= 1)
			{
				mNaam = DhXml.XmlReadString(ThisElement, "Naam", "DhStramienConstructieGroep");
			}
			if (Versie >= 2)
			{
				TempElement = DhXml.XmlGetElement(ThisElement, "Hoogtelijnen", "DhStramienConstructieGroep");

				mHoogtelijnen = new List<DhStramienHoogtelijn>();
				// Each child node becomes one height line, with no check of the node's name.
				foreach (System.Xml.XmlNode _node in TempElement.ChildNodes)
				{
					DhStramienHoogtelijn _Lijn = new DhStramienHoogtelijn();
					_Lijn.XmlRead(_node);
					mHoogtelijnen.Add(_Lijn);
				}
			}
		}

		#endregion

		#region Nieuwe code

		/// <summary>
		/// Succeeds when every construction has the same Normaal and the same Van coordinate on
		/// that axis; HoogtePunt gets only that one coordinate. Example: two constructions with
		/// Normaal 2 and VanZ 3 give true and HoogtePunt.z = 3, while VanZ 3 and 4 give false. On
		/// false, ST stays 0. With no constructions the loop does not run, and GeefAanzicht gets -1
		/// and a default point.
		/// </summary>
		public bool LigtInEenVlak(DhStramienObject Stramien, out SnedeType ST, out DhStramienPunt HoogtePunt)
		{
			List<DhStramienConstructie>	Constructies;

			int Normaal = -1;
			ST = 0;
			HoogtePunt = new DhStramienPunt();
			Constructies = Stramien.GeefGroepConstructies(this);

			foreach (DhStramienConstructie _Con in Constructies)
			{
				if (Normaal == -1)
				{
					Normaal = _Con.Normaal;
					switch (Normaal)
					{
						case 0: HoogtePunt.x = _Con.VanX; break;
						case 1: HoogtePunt.y = _Con.VanY; break;
						case 2: HoogtePunt.z = _Con.VanZ; break;
					}
				}
				else
				{
					if (_Con.Normaal != Normaal) return false;
					switch (Normaal)
					{
						case 0: if (_Con.VanX != HoogtePunt.x) return false; break;
						case 1: if (_Con.VanY != HoogtePunt.y) return false; break;
						case 2: if (_Con.VanZ != HoogtePunt.z) return false; break;
					}
				}
			}

			ST = Stramien.GeefAanzicht(Normaal, HoogtePunt);

			return true;
		}

		/// <summary>
		/// BasisVlakken and BasisVlakConstructies are parallel lists: entry n of the second holds
		/// the constructions whose basis plane is entry n of the first. Every plane appends to the
		/// one shared Oppervlakken.
		/// </summary>
		public DhGeOppervlakken GeefOppervlakken(DhStramienObject Stramien)
		{
			DhGeOppervlakken					Oppervlakken;
			List<DhStramienConstructie>			Constructies;
			List<DhStramienBasisVlak>			BasisVlakken;
			List<List<DhStramienConstructie>>	BasisVlakConstructies;

			Oppervlakken = new DhGeOppervlakken();

			Constructies = Stramien.GeefGroepConstructies(this);
			BasisVlakken = new List<DhStramienBasisVlak>();
			BasisVlakConstructies = new List<List<DhStramienConstructie>>();
			foreach (DhStramienConstructie _Con in Constructies)
			{
				DhStramienBasisVlak NieuwBasisVlak = _Con.GeefBasisVlak();
				// IndexOf compares with Equals, so constructions whose basis planes compare equal
				// share one bucket.
				int i = BasisVlakken.IndexOf(NieuwBasisVlak);

				if (i < 0)
				{
					i = BasisVlakken.Count;
					BasisVlakken.Add(NieuwBasisVlak);
					List<DhStramienConstructie> NieuweLijst = new List<DhStramienConstructie>();
					BasisVlakConstructies.Add(NieuweLijst);
				}
				BasisVlakConstructies[i].Add(_Con);
			}

			for (int n = 0; n < BasisVlakken.Count; n++)
			{
				GeefOppervlakken(Stramien, BasisVlakken[n], BasisVlakConstructies[n], Oppervlakken);
			}

			return Oppervlakken;
		}

		private void GeefOppervlakken(DhStramienObject Stramien, DhStramienBasisVlak BasisVlak, List<DhStramienConstructie> Constructies, DhGeOppervlakken Oppervlakken)
		{
			List<DhStramienKnooplijn>					AlleKnooplijnen  = new List<DhStramienKnooplijn>();
			List<List<DhStramienKnooplijn>>				SubKnooplijnen;
			List<DhStramienKnooplijn>					NieuweKnooplijnen;
			DhGeBasisVlakPlat							GePlat;
			DhGePolygonen								BasisPolygonen;
			List<double>								Oppervlaktes;
			int bIndex;

			// Toggling means a knot line survives only if it is met an odd number of times.
			// Example: two adjacent squares both list their common edge, which cancels and leaves
			// the outer six edges.
			foreach (DhStramienConstructie _Cn in Constructies)
			{
				List<DhStramienConstructie>	EnkeleConstructieLijst;

				EnkeleConstructieLijst = new List<DhStramienConstructie>();
				// Each construction is queried on its own, so a line returned for two
				// constructions is met twice in the toggle below.
				EnkeleConstructieLijst.Add(_Cn);
				foreach (DhStramienKnooplijn	_Kn in Stramien.GeefConstructiesKnooplijnen(EnkeleConstructieLijst))
				{
					int _Indx = AlleKnooplijnen.IndexOf(_Kn);

					if (_Indx < 0)
							AlleKnooplijnen.Add(_Kn);
					else	AlleKnooplijnen.RemoveAt(_Indx);
				}
			}
			
			SubKnooplijnen = new List<List<DhStramienKnooplijn>>();
			// Each pass starts a loop from the last remaining line and walks from its Tot end,
			// moving one touching line at a time from AlleKnooplijnen into the loop until no line
			// touches the current end.
			while (AlleKnooplijnen.Count > 0)
			{
				NieuweKnooplijnen = new List<DhStramienKnooplijn>();
				SubKnooplijnen.Add(NieuweKnooplijnen);

				NieuweKnooplijnen.Add(AlleKnooplijnen[AlleKnooplijnen.Count - 1]);
				AlleKnooplijnen.RemoveAt(AlleKnooplijnen.Count - 1);
				DhStramienPunt			BuurPunt = NieuweKnooplijnen[0].Tot;
		
				List<int>	Buuren  = ZoekBuren(BuurPunt, AlleKnooplijnen);

				while (Buuren.Count > 0)
				{
					int AlleIndex = Buuren[0];
					// Where more than two boundary lines meet at a point, as where two squares
					// touch only at a corner, choosing a line of the same construction keeps the
					// walk on one construction's outline.
					if (Buuren.Count > 1)
					{
						AlleIndex = ZoekKnooplijnVanDezelfdeConstructie(Stramien, NieuweKnooplijnen[NieuweKnooplijnen.Count-1], AlleKnooplijnen, Buuren);
					}
					
					NieuweKnooplijnen.Add(AlleKnooplijnen[AlleIndex]);
					AlleKnooplijnen.RemoveAt(AlleIndex);

					// A line may lie either way round, so the walk continues from whichever end is
					// not the point just reached.
					if (BuurPunt.Equals(NieuweKnooplijnen[NieuweKnooplijnen.Count - 1].Van)) BuurPunt = NieuweKnooplijnen[NieuweKnooplijnen.Count - 1].Tot;
					else																	  BuurPunt = NieuweKnooplijnen[NieuweKnooplijnen.Count - 1].Van;

					Buuren = ZoekBuren(BuurPunt, AlleKnooplijnen);

				}

				// A chain whose first and last lines share no end is not closed and cannot become
				// a polygon.
				if (!ZijnBuren(NieuweKnooplijnen[0], NieuweKnooplijnen[NieuweKnooplijnen.Count - 1])) throw new DhException("Help, het aanelkaarknopen van knooplijnen lukt niet zo goed");
			}

			GePlat = BasisVlak.NaarGeometrie(Stramien);
			BasisPolygonen = new DhGePolygonen();
			foreach (List<DhStramienKnooplijn> _Kns in SubKnooplijnen)
			{
				List<DhStramienPunt>	Punten = new List<DhStramienPunt>();
				DhStramienPunt			Punt;
				DhStramienKnooplijn		VorigeKnooplijn = null;

				Punt = _Kns[0].Van;
				Punten.Add(_Kns[0].Van);
				// Collinear neighbours overwrite the last point instead of adding one, so only
				// corners remain. Example: three X lines from (0,0) to (3,0) give the points (0,0)
				// and (3,0).
				foreach (DhStramienKnooplijn _Kn in _Kns)
				{
					if (Punt.Equals(_Kn.Van)) Punt = _Kn.Tot;
					else Punt = _Kn.Van;

					if ((VorigeKnooplijn == null) || (!_Kn.LigtInVerlengde(VorigeKnooplijn)))
							Punten.Add(Punt);
					else	Punten[Punten.Count-1] = Punt;
					VorigeKnooplijn = _Kn;
				}
				// When the first and last lines are collinear, the start point lies mid-edge. It
				// is dropped from both ends of the list.
				if (_Kns[0].LigtInVerlengde(_Kns[_Kns.Count-1]))
				{
					Punten.RemoveAt(Punten.Count - 1);
					Punten.RemoveAt(0);
				}

				{
					DhGePunten				BasisPunten;
					DhGePolygoon			Polygoon;

					BasisPunten  = new DhGePunten();
					foreach (DhStramienPunt BP in Punten)
					{
						DhGePunt StramienPuntLokatie = Stramien.GeefStramienPuntLokatie(BP);
						// Stramien points become 3D locations and then coordinates in GePlat's
						// local frame, so all polygons of this plane share one frame.
						StramienPuntLokatie = GePlat.TransformeerNaarLokaal(StramienPuntLokatie);
						BasisPunten.Add(StramienPuntLokatie);
					}
					Polygoon = new DhGePolygoon(BasisPunten);
					Polygoon.Sluit();
					BasisPolygonen.Add(Polygoon);
				}
			}

			// Oppervlaktes is index-aligned with BasisPolygonen, because Sort takes it as the sort
			// keys.
			Oppervlaktes = new List<double>(BasisPolygonen.Count);
			for (int n = 0; n < BasisPolygonen.Count; n++)
			{
				if (BasisPolygonen[n].Tekenrichting() < 0)
					BasisPolygonen[n].DraaiOm();
				double d = BasisPolygonen[n].Oppervlakte();
				Oppervlaktes.Add(-d);
			}

			// Sorting on the negated area, largest first, is what lets the loop below meet an
			// enclosing outline before the outlines it encloses.
			BasisPolygonen.Sort(Oppervlaktes);

			// Only surfaces added for this basis plane can receive holes; entries from earlier
			// planes in the shared list are skipped.
			bIndex = Oppervlakken.Count;
			// A polygon becomes a hole of the first surface whose outline encloses it and none of
			// whose holes does; otherwise it starts a new surface. Example: a 10x10 square, a 4x4
			// square inside it and a 1x1 square inside that give a surface with one hole plus a
			// separate 1x1 surface.
			for (int nPol = 0; nPol < BasisPolygonen.Count; nPol++)
			{
				int nOpp = bIndex;
				bool IsBuitenkant = true;
				while ((nOpp < Oppervlakken.Count) && (IsBuitenkant))
				{
					bool IsIngesloten = DhGeOppervlak.IsIngesloten(Oppervlakken[nOpp].Buitenkant, BasisPolygonen[nPol]);
					if (IsIngesloten == true)
					{
						foreach (DhGePolygoon _Gat in Oppervlakken[nOpp].Gaten)
						{
							if (DhGeOppervlak.IsIngesloten(_Gat, BasisPolygonen[nPol]))
							{
								IsIngesloten = false;
								break;
							}
						}
						if (IsIngesloten == true)
						{
							Oppervlakken[nOpp].Gaten.Add(BasisPolygonen[nPol]);
							IsBuitenkant = false;
							break;
						}
					}
					nOpp++;
				}
				if (IsBuitenkant == true)
				{
					DhGeOppervlak BasisOpp = new DhGeOppervlak(GePlat, BasisPolygonen[nPol]);
					Oppervlakken.Add(BasisOpp);
				}
			}
		}

		/// <summary>
		/// Returns indices into Kandidaten of lines with BuurPunt at either end; the else-if adds
		/// each index at most once.
		/// </summary>
		private List<int> ZoekBuren(DhStramienPunt BuurPunt, List<DhStramienKnooplijn> Kandidaten)
		{
			List<int>	Buren  = new List<int>();

			for (int n = 0; n < Kandidaten.Count; n++)
			{
				if (BuurPunt.Equals(Kandidaten[n].Van))
				{
					Buren.Add(n);
				}
				else if (BuurPunt.Equals(Kandidaten[n].Tot))
				{
					Buren.Add(n);
				}
			}
			
			return Buren;
		}

		/// <summary>
		/// True when any end of one line equals any end of the other.
		/// </summary>
		private bool ZijnBuren(DhStramienKnooplijn Lijn1, DhStramienKnooplijn Lijn2)
		{
			if (Lijn1.Van.Equals(Lijn2.Van)) return true;
			if (Lijn1.Van.Equals(Lijn2.Tot)) return true;
			if (Lijn1.Tot.Equals(Lijn2.Van)) return true;
			if (Lijn1.Tot.Equals(Lijn2.Tot)) return true;
			return false;
		}

		/// <summary>
		/// Returns an index into Knooplijnen, not into Kandidaten. It is the first candidate whose
		/// constructions intersect those of Basis, or the first candidate when none does.
		/// </summary>
		private int ZoekKnooplijnVanDezelfdeConstructie(DhStramienObject Stramien, DhStramienKnooplijn Basis, List<DhStramienKnooplijn> Knooplijnen, List<int> Kandidaten)
		{
			List<DhStramienKnooplijn>	SubKnooplijnen;
			List<DhStramienConstructie>	BasisCon;

			SubKnooplijnen = new List<DhStramienKnooplijn>();
			SubKnooplijnen.Add(Basis);
			BasisCon = Stramien.GeefKnooplijnenConstructies(SubKnooplijnen);
			for (int n = 0; n < Kandidaten.Count; n++)
			{
				List<DhStramienConstructie>		Cons;

				SubKnooplijnen = new List<DhStramienKnooplijn>();
				SubKnooplijnen.Add(Knooplijnen[Kandidaten[n]]);
				Cons = Stramien.GeefKnooplijnenConstructies(SubKnooplijnen);
				if (BasisCon.Intersect(Cons).ToList().Count > 0)
					return Kandidaten[n];
			}
			return Kandidaten[0];
		}
		#endregion
	}

}
