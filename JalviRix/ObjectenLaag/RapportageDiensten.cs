/*
 * Builds tab-separated product reports from the building model: for a deelobject, it finds the
 * bouwobjecten that use it and expands each into EBOs, which hold one deelobject per deelobject
 * type. It then instantiates those EBOs in a temporary model, collects their item properties and
 * geometry sections, and writes the values as tables. The tables are built with the nested Uitvoer
 * grid and can be transposed before they are written. Batch entry points run one report per
 * deelobject or per company inside Context.RunWorker, passing an abort flag that the helpers poll.
 * A separate routine lists deelobjects whose "CYLEBEX_goedgekeurd" property is true.
 */
using static JalviRix.ObjectenLaag.BeheerDiensten;
using CYMELIA;
using LorsaLin;
using DhBasisUI;
using BelroRia;
using JalviRix.BouwModel;
using JalviRix.Properties;
using DorviNo;
using DhDbData;
using DhDocument;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace JalviRix.ObjectenLaag
{
	public class RapportageDiensten : DienstenBasis
	{
		/// <summary>
		/// In-memory table of rows of cells that is rendered as tab-separated text; a new instance
		/// already holds one empty row, so VoegCellToe can be called straight away.
		/// </summary>
		public class Uitvoer
		{
			public Uitvoer()
			{
				Cellen = new List<List<object>>();
				StartNieuweRij();
			}

			/// <summary>
			/// Appends to whatever row is last, so callers must call StartNieuweRij between rows; a
			/// null cell is still stored and renders as an empty field.
			/// </summary>
			public void VoegCellToe(object s)
			{
				if(s == null)
				{
					Console.WriteLine("NULL");
				}
				this.Cellen[Cellen.Count - 1].Add(s);
			}

			public void StartNieuweRij()
			{
				this.Cellen.Add(new List<object>());
			}

			/// <summary>
			/// Doubles get any comma replaced by a dot, so a value shown as "1,5" under a
			/// comma-decimal culture is written as "1.5"; null becomes an empty string.
			/// </summary>
			string Escape(object waarde)
			{
				if(waarde is double)
				{
					return waarde.ToString().Replace(',', '.');
				}
				if(waarde == null)
				{
					return "";
				}

				return waarde.ToString();

			}

			/// <summary>
			/// Each row becomes one line with cells separated by tabs and no leading or trailing
			/// tab; rows of different lengths are written as they are, without padding.
			/// </summary>
			public void Render(TextWriter file)
			{
				foreach(var l in Cellen)
				{
					var begin = true;
					foreach(var c in l)
					{
						if(!begin)
						{
							file.Write('\t');
						}

						file.Write(Escape(c));
						begin = false;
					}

					file.WriteLine();
				}
			}
			
			List<List<object>> Cellen;
			/// <summary>
			/// Grows the grid on demand: missing rows are added and a short row is padded with
			/// nulls, so writing (2, 3) into an empty grid leaves rows 0 to 2 and four cells in row
			/// 2.
			/// </summary>
			public void ZetWaarde(int rij, int kolom, object waarde)
			{
				if(waarde == null) { Console.WriteLine("NULL"); }

				// StartNieuweRij appends at the end, so this loop fills every row index up to and
				// including rij.
				while (Cellen.Count <= rij)
				{
					StartNieuweRij();
				}

				while (Cellen[rij].Count <= kolom)
				{
					Cellen[rij].Add(null);
				}

				Cellen[rij][kolom] = waarde; ;
			}

			/// <summary>
			/// Transposes the grid: cell (rij, kolom) moves to (kolom, rij). Example: two rows of
			/// three cells become three rows of two. When source rows have different lengths, the
			/// gaps left in the result are nulls and render as empty fields.
			/// </summary>
			public RapportageDiensten.Uitvoer Transformeer()
			{
				// The new Uitvoer starts with one empty row, which the first ZetWaarde call with
				// row 0 fills instead of adding another.
				var result = new RapportageDiensten.Uitvoer();
				try
				{
					for(int rij = 0; rij < Cellen.Count; rij++)
					{
						var l = Cellen[rij];
						for(int kolom = 0; kolom < l.Count; kolom++)
						{
							result.ZetWaarde(kolom, rij, l[kolom]);
						}
					}
				}
				catch (Exception ex)
				{
					throw ex;

				}
				return result;
			}
		}

		/// <summary>
		/// Names matched case-insensitively as prefixes by SysteemEigenschap.
		/// </summary>
		private static string[] s_OntwikkelSpecifiekeEigenschappen = new string[]
		{
			"uurloon",
			"verkoopprijs"   ,
			"prijs" ,
			"korting",
			"brongeometrie",
			"elementprijs",
			"arbeidsnorm",
			"adviesprijs",
			"CUF",
			"CadCode",
			"Bouwfysica_afb",
			"Bouwfysica_bold",
			"Bouwfysica_tekst",
			"IFC applicatie",
			"IFC Class",
			"Kenmerkende grondstof",
			"Kenmerkende grondstof oud",
			"Kenmerkende hoofdgrd.",
			"Revit applicatie",
			"Revit category",
			"geometrie",
			"bestekpost",
			"afbeeldstijl",
			"stelpost aankoop euro",
			"waardendoorgeven",
			"pasvorm"
		};

		/// <summary>
		/// Set built from the same names for exact-match lookups.
		/// </summary>
		private static HashSet<string> s_OntwikkelSpecifiekeEigenschappenHashSet = new HashSet<string>(s_OntwikkelSpecifiekeEigenschappen);

		/// <summary>
		/// Geometry info for one scale set; equality, hashing and ordering use only SchaalSet, so
		/// entries with the same number but another Prefix count as equal in sets and lists.
		/// </summary>
		public class GeomtrieInformatieSchaalset : GeometrieInformatie, IComparable
		{
			public int SchaalSet { get; set; }
			public string Prefix { get; set; }

			public override bool Equals(object obj)
			{
				if (obj is GeomtrieInformatieSchaalset s)
				{
					return s.SchaalSet == this.SchaalSet;
				}
				return false;
			}

			public override int GetHashCode()
			{
				return SchaalSet.GetHashCode();
			}

			/// <summary>
			/// Objects of another GeometrieInformatie subtype are ordered by their type's place in
			/// ms_InfoVolgorde, so a mixed list sorts all scale sets first, then models, then
			/// sections.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (!(obj is GeomtrieInformatieSchaalset s))
				{
					return CompareType(this, obj);
				}

				return SchaalSet.CompareTo(s.SchaalSet);
			}

			public override string Informatie()
			{
				return Prefix + " schaalset " +  SchaalSet.ToString();
			}

		}

		/// <summary>
		/// Geometry info keyed only by the model name; equal names mean equal objects.
		/// </summary>
		public class GeomtrieInformatieModel : GeometrieInformatie, IComparable
		{
			public string Model { get; set; }

			public override bool Equals(object obj)
			{
				if (obj is GeomtrieInformatieModel s)
				{
					return s.Model == this.Model;
				}
				return false;
			}

			public override int GetHashCode()
			{
				return Model.GetHashCode();
			}

			public int CompareTo(object obj)
			{
				if (!(obj is GeomtrieInformatieModel s))
				{
					return CompareType(this, obj);
				}

				return Model.CompareTo(s.Model);
			}

			public override string Informatie()
			{
				return "Model " + Model;
			}
		}

		/// <summary>
		/// Geometry info for a named section; SnedeNaam is the only key for equality, hashing and
		/// ordering.
		/// </summary>
		public class GeomtrieInformatieSnede : GeometrieInformatie, IComparable
		{
			public string SnedeNaam { get; set; }

			public override string Informatie()
			{
				return "Snede " + SnedeNaam;
			}

			public override bool Equals(object obj)
			{
				if (obj is GeomtrieInformatieSnede s)
				{
					return s.SnedeNaam == this.SnedeNaam;
				}
				return false;
			}

			public override int GetHashCode()
			{
				return SnedeNaam.GetHashCode();
			}

			public int CompareTo(object obj)
			{
				if (!(obj is GeomtrieInformatieSnede s))
				{
					return CompareType(this, obj);
				}

				return SnedeNaam.CompareTo(s.SnedeNaam);
			}
		}

		/// <summary>
		/// Fixed type order used by CompareType: index 0 scale sets, 1 models, 2 sections. A type
		/// that is not listed gets -1 and sorts before all of them.
		/// </summary>
		public static List<Type> ms_InfoVolgorde = new List<Type>
			{
				typeof(GeomtrieInformatieSchaalset) ,
				typeof(GeomtrieInformatieModel),
				typeof(GeomtrieInformatieSnede)
			};

		/// <summary>
		/// Base for the section and scale-set descriptors that EBO gathers from geometry; the
		/// static Maak methods are the factories used by EBO.
		/// </summary>
		public abstract class GeometrieInformatie
		{
			public abstract string Informatie();

			/// <summary>
			/// Compares only by type position; callers use it once they have found that the two
			/// objects differ in type.
			/// </summary>
			protected int CompareType(object o1, object o2)
			{
				var t1 = o1.GetType();
				var t2 = o2.GetType();
				var p1 = ms_InfoVolgorde.IndexOf(t1);
				var p2 = ms_InfoVolgorde.IndexOf(t2);
				return p1.CompareTo(p2);
			}

			internal static GeometrieInformatie MaakSnede(string p)
			{
				return new GeomtrieInformatieSnede { SnedeNaam = p};
			}

			internal static GeometrieInformatie MaakSchaalset(string prefix, int i)
			{
				return new GeomtrieInformatieSchaalset { Prefix = prefix, SchaalSet = i };
			}

			internal static GeometrieInformatie MaakModel(string model)
			{
				return new GeomtrieInformatieModel { Model = model };
			}
		}

		/// <summary>
		/// One concrete combination of a bouwobject and one deelobject per deelobject type (an
		/// EBO). After MaakInstantie it also holds the resulting instance and the sections of its
		/// two source-geometry items.
		/// </summary>
		public class EBO
		{
			/// <summary>
			/// Keyed by deelobject type; Combineer fills it with one entry for each type of the
			/// bouwobject.
			/// </summary>
			public Dictionary<DeelObjectType, DeelObject> DeelObjecten;
			public DhBouwObject BouwObject;
			public DhInstantie Instantie;
			public DhItem Instantie_Brongeometrie;
			public DhItem Instantie_Brongeometrie_Fabrikant;
			/// <summary>
			/// Filled only by MaakInstantie; ZetSnedes and GeefSnedeWaarde read these lists, so
			/// they need MaakInstantie to have run first.
			/// </summary>
			List<GeometrieInformatie> Instantie_Brongeometrie_Snedes;
			List<GeometrieInformatie> Instantie_Brongeometrie_Fabrikant_Snedes;
			public static EBO Maak(DhBouwObject bouwobject, Dictionary<DeelObjectType, DeelObject> deelobjecten)
			{
				return new EBO
				{
					BouwObject = bouwobject,
					DeelObjecten = deelobjecten
				};
			}

			/// <summary>
			/// Builds the same object as Maak; the bouwobject passed in only supplies an ID and
			/// name for the report columns.
			/// </summary>
			internal static EBO MaakZonderBO(DhBouwObject willekeurigBouwObject, Dictionary<DeelObjectType, DeelObject> eboDict)
			{
				return new EBO
				{
					BouwObject = willekeurigBouwObject,
					DeelObjecten = eboDict
				};
			}

			/// <summary>
			/// Copies the dictionary so a caller can swap deelobjects in the copy without touching
			/// the original EBO; the deelobjects themselves are shared.
			/// </summary>
			public static EBO Kopieer(EBO ebo)
			{
				return new EBO
				{
					BouwObject = ebo.BouwObject,
					DeelObjecten = new Dictionary<DeelObjectType, DeelObject>(ebo.DeelObjecten)
				};
			}

			/// <summary>
			/// Creates the instance in the given model from the IDs of all deelobjects, then
			/// resolves the "brongeometrie" and "brongeometrie fabrikant" items and caches their
			/// sections for later section columns.
			/// </summary>
			public DhInstantie MaakInstantie(DhInstantiesModel model)
			{
				var l = new LorsaLin.DhBasisGuidLijst();
				foreach (var d in DeelObjecten.Values)
				{
					l.Add(d.ObjectId);
				}
				// When the setting is off, the bouwobject's own ID is added to the ID list and the
				// model adds the instance directly; otherwise InstantieManager builds it from the
				// bouwobject ID and the deelobject list.
				if (!DataVullenSettings.Default.InstantieerDefaultOpbouw)
				{
					// NIET instantiëeren, direct de EBO houden

					l.Add(this.BouwObject.ObjectId);
					var id = model.VoegInstantieToe(l);
					Instantie = model.GeefInstantie(id);
				}
				else
				{
					Instantie = InstantieManager.MaakInstantie(SyveNexObjectDocument.Model, BouwObject.ObjectId, l, model);
				}
				Instantie_Brongeometrie = Instantie.GeefItem("brongeometrie");
				Instantie_Brongeometrie_Fabrikant = Instantie.GeefItem("brongeometrie fabrikant");

				Instantie_Brongeometrie_Snedes = BepaalSnedes(Instantie_Brongeometrie);
				Instantie_Brongeometrie_Fabrikant_Snedes = BepaalSnedes(Instantie_Brongeometrie_Fabrikant);

				return Instantie;
			}

			/// <summary>
			/// Turns a geometry item into section descriptors: a direct geometry value is used as
			/// is, an external reference is resolved to its document's geometry container, and any
			/// other value or a missing item gives an empty list.
			/// </summary>
			private List<GeometrieInformatie> BepaalSnedes(DhItem item)
			{
				if(item == null)
				{
					return new List<GeometrieInformatie>();
				}
				TraceItem(item);
				var waarde = item.Waarde;
				if (waarde is DhGeGeometrie)
				{
					var z = waarde as DhGeGeometrie;
					return BepaalSnedes(z);
				}
				else if (waarde is DhExterneReferentie)
				{
					var geo = ExterneReferentieNaarGeometrie(waarde);
					return BepaalSnedes(geo);
				}
				return new List<GeometrieInformatie>();
			}

			/// <summary>
			/// Produces the bouwobject ID followed by the deelobject names joined by commas.
			/// </summary>
			public override string ToString()
			{
				var naam = "";
				foreach(var d in DeelObjecten.Values)
				{
					if(naam.Length > 0) { naam += ","; }
					naam += d.Naam;
				}
				return this.BouwObject.ObjectId.ToString() + " " + naam;
			}
			void TraceItem(DhItem item)
			{

			}

			/// <summary>
			/// Returns the geometry container only when the reference's document content is
			/// geometry; any other content or a non-reference value yields null.
			/// </summary>
			private static DhGeGeometrie ExterneReferentieNaarGeometrie(object waarde)
			{
				var dew = waarde as DhExterneReferentie;
				if(dew != null)
				{
					var d = dew.Document.Inhoud as DhGeInhoud;
					if(d != null)
					{
						return d.Container;
					}
				}

				return null;
			}

			/// <summary>
			/// Collects one section entry per named section, then the scale sets used by the 2D5
			/// and 3D models, in that order; a null geometry gives an empty list.
			/// </summary>
			private List<GeometrieInformatie> BepaalSnedes(DhGeGeometrie geo)
			{
				var result = new List<GeometrieInformatie>();
				if (geo != null)
				{
					for (int i = 0; i < geo.Snedes.Count; i++)
					{
						result.Add(GeometrieInformatie.MaakSnede(geo.Snedes[i].SnedeNaam));
					}

					if (geo.Model2D5 != null)
					{
						GeefSchaalSets("2D5", geo, result);
					}

					if (geo.Model3D != null)
					{
						GeefSchaalSets("3D", geo, result);
					}
				}

				return result;
			}

			/// <summary>
			/// ORs together the scale-set bit sets of every element in the display model, starting
			/// from an empty set, and adds one entry per set bit. Example: elements with bits {1}
			/// and {1,4} give scale sets 1 and 4.
			/// </summary>
			private static void GeefSchaalSets(string prefix, DhGeGeometrie geo, List<GeometrieInformatie> snedes)
			{
				// Only the "2D5" prefix picks the 2D5 model; any other prefix uses the 3D model.
				var afbeeldModel = prefix == "2D5" ? geo.Model2D5.GeefAfbeeldModel() : geo.Model3D.GeefAfbeeldModel();
				var alleScaleSets = afbeeldModel.AsEnumerable().Select(element => element.SchaalSet).Aggregate(new DhGeSchaalSet(), (gebruikt, schaalset) => 
				gebruikt.Or(schaalset) as DhGeSchaalSet
				);

				for(int i = 0; i < alleScaleSets.Count; i++)
				{
					if(alleScaleSets[i])
					{
						snedes.Add(GeometrieInformatie.MaakSchaalset(prefix, i));

					}
				}
			}

			/// <summary>
			/// Adds one ItemEigenschap per non-deelobject item of the instance to the shared set;
			/// the set removes duplicates across all EBOs of a report.
			/// </summary>
			internal void ZetInstantieItemEigenschappen(HashSet<ItemEigenschap> eigenschappen)
			{
				foreach (DhItem itemGuid in this.Instantie.Items)
				{
					if (itemGuid.DbItemType == DhDbItemType.Deelobject)
					{
						continue;
					}
					var item = itemGuid;
					// Follows BronItem up to the root item, so that derived copies of the same
					// property collapse into one ItemEigenschap. Part-object items are skipped
					// entirely.
					while (item.BronItem != null)
					{
						item = item.BronItem;
					}

					var itemEigenschap = ItemEigenschap.GeefEigenschapItem(item.ObjectId);
					eigenschappen.Add(itemEigenschap);
				}
			}

			/// <summary>
			/// Returns the name of the deelobject used for the given type, or an empty string when
			/// this EBO has no deelobject for it.
			/// </summary>
			internal string GeefDONaam(DeelObjectType dot)
			{
				DeelObject obj;
				if (DeelObjecten.TryGetValue(dot, out obj))
				{
					return obj.Naam;
				}

				return "";
			}

			/// <summary>
			/// Formats one property cell. The value part depends on the item status: computed
			/// values are formatted, uncomputable gives "Onberekenbaar", other statuses are
			/// formatted when rekenen is true and otherwise shown as the status name. Range text
			/// follows, and in detail mode so do the default, forfait and method labels.
			/// </summary>
			internal string GeefItemWaarde(ItemEigenschap eigenschap, bool rekenen, bool detail)
			{
				// "-" marks a property that this instance does not have at all, which tells it
				// apart from an empty value.
				var item = Instantie.GeefItem(eigenschap.ItemEigenschapGuid);
				if (item != null)
				{
					var result = "";
					var bereik = "";
					TraceItem(item);

					// A computed item with a null value leaves result empty, and the range text
					// can then take its place below.
					if (item.WaardeStatus == eItemWaardeStatus.DhBerekend)
					{
						var waarde = item.Waarde;
						if (waarde != null)
						{
							result = WaardeNaarString(eigenschap, item.WaardeType, waarde, detail);
						}
					}
					else if (item.WaardeStatus == eItemWaardeStatus.DhOnberekenbaar)
					{
						result = "Onberekenbaar";
					}
					else if (rekenen)
					{
						var detailStatusString = "";
						if(detail)
						{
							detailStatusString = item.WaardeStatus.ToString() + ": ";
						}
						// This branch formats the value with the property's declared type, while
						// the computed branch above uses the item's own WaardeType.
						result = detailStatusString + WaardeNaarString(eigenschap, eigenschap.GeefWaardeType(), item.Waarde, detail);
					}
					else
					{
						result = item.WaardeStatus.ToString();
					}

					if (detail)
					{
						if (item.DefaultWaarde != null)
						{
							result += " D=" + WaardeNaarString(eigenschap, eigenschap.GeefWaardeType(), item.DefaultWaarde, detail);
						}

						if (item.ForfaitaireWaarde != null)
						{
							result += " F=" + WaardeNaarString(eigenschap, eigenschap.GeefWaardeType(), item.ForfaitaireWaarde, detail);
						}
					}
					// Bereik
					if (detail)
					{
						if (item.AbsoluutBereik != null)
						{
							bereik += item.AbsoluutBereik.BereikToString("A");
						}
					}
					if(item.BouwkundigBereik != null)
					{
						if (bereik.Length > 0) { bereik += ";"; }
						bereik += item.BouwkundigBereik.BereikToString("B");
					}

					if (item.CourantBereik != null)
					{
						if (bereik.Length > 0) { bereik += ";"; }
						bereik += item.CourantBereik.BereikToString("C");
					}
					if (detail)
					{
						if (item.DynamischBereik != null)
						{
							if (bereik.Length > 0) { bereik += ";"; }
							bereik += item.DynamischBereik.BereikToString("D");
						}
					}

					// Without detail, range text only replaces an empty result. Example: a
					// computed item with a null value and a B range shows just the B range text.
					// With detail, the range is appended as " Bereik=[...]".
					if (detail || result.Length == 0)
					{
						if (bereik.Length > 0)
						{
							if (detail)
							{
								spatie(ref result);
								
								result += " Bereik=[" + bereik + "]";
							}
							else
							{
								result = bereik;
							}
						}
					}
					// In detail mode a method tag such as "(M-E) " is put in front; recipe and
					// geometry methods add their referenced document's file name to the tag.
					if (detail && item.Methode != null)
					{
						var methode = "";
						if (item.Methode is DhMethodeEval)
						{
							methode = "M-E";
						}
						else if (item.Methode is DhMethodeRecept)
						{
							methode = "M-R";
							var recept = item.Methode as DhMethodeRecept;
							methode += recept.Referentie.Document.BestandsNaam;
						}
						else if (item.Methode is DhMethodeGeometrie)
						{
							methode = "M-GEO";
							var geo = item.Methode as DhMethodeGeometrie;
							methode += geo.Referentie.Document.BestandsNaam;
						}
						else if (item.Methode is DhMethodeCuf)
						{
							methode = "M-CUF";
						}
						else if (item.Methode is DhMethodeBestek)
						{
							methode = "M-BESTEK";
						}
						else
						{
							methode = "M-?";
						}

						return "(" + methode + ") " + result;
					}

					return result;
				}
				else
				{
					return "-";
				}
			}

			/// <summary>
			/// Adds a separating space only when the string already has text, so an empty result
			/// does not start with a blank.
			/// </summary>
			private void spatie(ref string stringWaarde)
			{
				if (stringWaarde.Length > 0)
				{
					stringWaarde += " ";
				}
			}

			/// <summary>
			/// True only when the item exists and holds at least one bestek line.
			/// </summary>
			public bool WaardeHeeftBestek(ItemEigenschap eigenschap )
			{
				var item = Instantie.GeefItem(eigenschap.ItemEigenschapGuid);
				if(item == null)
				{
					return false;
				}
				var waarde = item.Waarde;
				if(waarde is DhBestekRegels)
				{
					return ((waarde as DhBestekRegels).Count > 0);
				}

				return false;
			}


			/// <summary>
			/// Converts a value to report text by its runtime type. Reference lists are joined with
			/// ", ", doubles use a dot decimal, booleans become "Ja"/"Nee", dates use the short
			/// date format, and types not listed fall back to ToString.
			/// </summary>
			private  string WaardeNaarString(ItemEigenschap eigenschap, eItemWaardeType waardetype, object waarde, bool detail)
			{
				string stringWaarde = "";
				if (waarde == null) { return ""; }
				if (waarde is DhExterneReferentieLijst)
				{
					var lijst = waarde as DhExterneReferentieLijst;
					for (int i = 0; i < lijst.Count; i++)
					{
						var referentie = lijst[i];
						if (stringWaarde.Length > 0)
						{
							stringWaarde += ", ";
						}

						// The geometry check is on only when the property's value type is
						// geometry, so only then can section names be added after the file name.
						stringWaarde += ExterneReferentieNaarString(waardetype == eItemWaardeType.DhGeometrie, referentie, detail);
					}

				}
				else if (waarde is DhExterneReferentie )
				{
					stringWaarde = ExterneReferentieNaarString(waardetype == eItemWaardeType.DhGeometrie, waarde as DhExterneReferentie, detail);
				}
				else if (waarde is double)
				{
					stringWaarde = waarde.ToString().Replace(',', '.');
				}
				else if (waarde is int)
				{
					stringWaarde = waarde.ToString();
				}
				else if (waarde is string)
				{
					stringWaarde = (string)(waarde);
				}
				else if (waarde is DhKleurverwijzing)
				{
					var dhKleur = waarde as DhKleurverwijzing;
					if (dhKleur.Kleur != null)
					{
						stringWaarde = dhKleur.Kleur.ToString();
					}
					else
					{
						stringWaarde = dhKleur.ToString();
					}
				}
				else if (waarde is Boolean)
				{
					if ((bool)waarde)
					{
						stringWaarde = "Ja";
					}
					else
					{
						stringWaarde = "Nee";
					}
				}
				else if (waarde is DateTime)
				{
					var datum = (DateTime)waarde;
					stringWaarde = datum.ToShortDateString();
				}
				else if (waarde is DhObject.DhRelatie)
				{
					stringWaarde += RelatieNaarString(detail, waarde);
				}
				else if(waarde is DhGeometrie.DhGeGeometrie)
				{
					var geo = waarde as DhGeGeometrie;
					stringWaarde = PrintGeometrieCell(stringWaarde, geo);
				}
				else if(waarde is DhBestekRegels)
				{
					var bestekRegels = waarde as DhBestekRegels;
					// Eigenlijk allezins dynamisch, 1 kolom maken per BEK-attr, laten matchen
					// Maar gaat te ver

					if (!detail)
					{
						if ((bestekRegels.Count) > 0)
						{
							stringWaarde = "Aanwezig";
						}
					}
					else
					{
						stringWaarde = "Bestek regels #" + bestekRegels.Count.ToString();
					}
				}
				else
				{
					stringWaarde = waarde.ToString();
				}

				return stringWaarde;
			}

			/// <summary>
			/// Resolves each related ID in the instance model and joins the distinct names with ",
			/// " in first-seen order. Outside detail mode, knijpfilters show as "Filter" and
			/// targets that cannot be found are left out; in detail mode those show as "?null?".
			/// </summary>
			private string RelatieNaarString(bool detail, object waarde)
			{
				var l = new List<string>();

				var relatie = waarde as DhObject.DhRelatie;
				for (int i = 0; i < relatie.Count; i++)
				{
					Guid guid = relatie[i];
					var doel = Instantie.Model[guid];

					var name = "";
					if (doel != null)
					{
						if (detail)
						{
							name = doel.ToString();
						}
						else
						{
							if (doel is DhObject.DhKnijpFilter)
							{
								name = ("Filter");
							}
							else
							{
								name = doel.ToString();
							}
						}
					}
					else
					{
						if (detail)
						{
							name = "?null?";

						}
					}
					if (name.Length > 0)
					{
						if (!l.Contains(name))
						{
							l.Add(name);
						}
					}
				}

				var resultaat = "";
				foreach (var s in l)
				{
					if (resultaat.Length > 0)
					{
						resultaat += ", ";
					}

					resultaat += s;

				}

				return resultaat;
			}

			/// <summary>
			/// Appends the section names as "[a;b]", with a space first if text is already there;
			/// null geometry leaves the text unchanged and zero sections give "[]".
			/// </summary>
			private static string PrintGeometrieCell(string stringWaarde, DhGeGeometrie geo)
			{
				if (geo != null)
				{
					if (stringWaarde.Length > 0)
					{
						stringWaarde += " ";
					}

					stringWaarde += "[";
					for (int i = 0; i < geo.Snedes.Count; i++)
					{
						if (i > 0)
						{
							stringWaarde += ";";
						}
						stringWaarde += geo.Snedes[i].SnedeNaam;
					}

					stringWaarde += "]";
				}

				return stringWaarde;
			}

			/// <summary>
			/// Starts from the document file name and records it in m_GebruikteBestanden before any
			/// shortening, so copying later sees the full stored name. Outside detail mode only the
			/// part after the last backslash and after the last slash is kept, so "map\sub/x.dwg"
			/// becomes "x.dwg".
			/// </summary>
			private string ExterneReferentieNaarString(bool controleerGeometrie, DhExterneReferentie referentie, bool detail)
			{
				var stringWaarde = referentie.Document.BestandsNaam;
				VoegBestandToe(stringWaarde);

				if (detail && controleerGeometrie)
				{
					var geo = ExterneReferentieNaarGeometrie(referentie);
					stringWaarde = PrintGeometrieCell(stringWaarde, geo);
				}
				if (!detail)
				{
					var laatsteBackslash = stringWaarde.LastIndexOf('\\');
					if (laatsteBackslash >= 0)
					{
						stringWaarde = stringWaarde.Substring(laatsteBackslash + 1);
					}
					var laatsteSlash = stringWaarde.LastIndexOf('/');
					if (laatsteSlash >= 0)
					{
						stringWaarde = stringWaarde.Substring(laatsteSlash + 1);
					}
				}

				return stringWaarde;
			}

			/// <summary>
			/// Per-EBO list of referenced file names, filled as a side effect of formatting values
			/// and read by MaakDeelobjectEBOBedrijfLijst to copy the files; duplicates are kept
			/// here.
			/// </summary>
			List<string> m_GebruikteBestanden = new List<string>();
			private void VoegBestandToe(string stringWaarde)
			{
				this.m_GebruikteBestanden.Add(stringWaarde);
			}

			/// <summary>
			/// Returns a new list so callers cannot change this EBO's record.
			/// </summary>
			internal List<string> GeefGebruikteBestanden()
			{
				return this.m_GebruikteBestanden.ToList();
			}

			/// <summary>
			/// Adds this EBO's sections from both geometry items to the set shared across all EBOs;
			/// equal descriptors merge through their Equals overrides.
			/// </summary>
			internal void ZetSnedes(HashSet<GeometrieInformatie> alleSnedes)
			{
				foreach(var snede in Instantie_Brongeometrie_Snedes)
				{
					alleSnedes.Add(snede);
				}
				foreach (var snede in Instantie_Brongeometrie_Fabrikant_Snedes)
				{
					alleSnedes.Add(snede);
				}
			}

			/// <summary>
			/// Tells which geometry holds the section: "beide" for both, "bron" or "fabrikant" for
			/// one of them, and an empty string for neither. The match uses the descriptor's
			/// Equals, so scale sets match by number alone.
			/// </summary>
			internal string GeefSnedeWaarde(GeometrieInformatie snede)
			{
				if (Instantie_Brongeometrie_Snedes.Contains(snede))
				{
					if (Instantie_Brongeometrie_Fabrikant_Snedes.Contains(snede))
					{
						return "beide";
					}
					else
					{
						return "bron";
					}
				}
				else
				{
					if (Instantie_Brongeometrie_Fabrikant_Snedes.Contains(snede))
					{
						return "fabrikant";
					}
					else
					{
						return "";
					}
				}
			}
		}

		/// <summary>
		/// Goes over every bouwobject type and its kenmerk and groepskenmerk deelobject types, and
		/// lists every deelobject of those types when the bouwobject type defines the goedgekeurd
		/// property.
		/// </summary>
		public static void GenereerCylebexGoedgekeurd(string logdirectory, TextWriter tw)
		{
			foreach (var bot in BouwObjectType.GeefAllemaal())
			{
				foreach (var dot in bot.DeelObjectTypen)
				{
					// Only kenmerk and groepskenmerk DOTs of types that have a "CYLEBEX_goedgekeurd"
					// property are listed.
					if (dot.IsGroepsKenmerk || dot.IsKenmerk)
					{
						if (bot.GeefItemEigenschapViaNaam("CYLEBEX_goedgekeurd") != null)
						{
							var root = GeefRootDeelObject(dot);
							// Takes every object ID of the deelobject type's class from the model;
							// each ID is looked up in the root deelobject's model and wrapped
							// through MaakOfZoek.
							var guids = DienstenBasis.Model.GeefObjecten(dot.DhObjectType.KlasseEnum);
							for (int i = 0; i < guids.Count; i++)
							{
								var deelobject = DeelObject.MaakOfZoek(root.DhDeelObject.Model[guids[i]] as DhDeelObject, dot);
								GenereerCylebexGoedgekeurdDeelObject(tw, deelobject, "");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes one line for a deelobject whose goedgekeurd value is true, and only when a user,
		/// remark or date is filled in; a deelobject without that property is skipped.
		/// </summary>
		private static void GenereerCylebexGoedgekeurdDeelObject(TextWriter tw, DeelObject root, string prefix)
		{
			var bot = root.DeelObjectType.BouwObjectType;
			var goedgekeurd = bot.GeefItemEigenschapViaNaam("CYLEBEX_goedgekeurd");
			var gebruiker = bot.GeefItemEigenschapViaNaam("CYLEBEX_gebruiker");
			var datum = bot.GeefItemEigenschapViaNaam("CYLEBEX_datum");
			var opmerking = bot.GeefItemEigenschapViaNaam("CYLEBEX_opmerking");
			if (goedgekeurd == null)
			{
				return;
			}

			var item = root.DhDeelObject.Items[goedgekeurd.ItemEigenschapGuid];
			// The value is cast to bool, so this check assumes the goedgekeurd item stores a
			// boolean.
			if (item != null && item.Waarde != null && (bool)item.Waarde)
			{
				var gebruikerTekst = GeefString(root, gebruiker);
				var opmerkingTekst = GeefString(root, opmerking);
				var tonen = gebruikerTekst.Length > 0 || opmerkingTekst.Length > 0 || BevatWaarde(root, datum);
				var datumWaarde = Waarde(root, datum);
				var datumTekst = "";
				if (datumWaarde != null)
				{
					datumTekst = datumWaarde.ToString();
				}
				if (tonen)
				{
					var regel = string.Format("BOT {0}, DOT {1}, PREFIX {2} OBJ {3} ID {4}: {5} {6} {7}",
						root.DeelObjectType.BouwObjectType, root.DeelObjectType, prefix, root.Naam, root.ObjectId, gebruikerTekst, datumTekst, opmerkingTekst);
					tw.WriteLine(regel);
				}
			}
		}

		/// <summary>
		/// Returns the deelobject's raw item value for the property, or null when the deelobject
		/// has no such item.
		/// </summary>
		private static object Waarde(DeelObject obj, ItemEigenschap eigenschap)
		{
			var item = obj.DhDeelObject.Items[eigenschap.ItemEigenschapGuid];
			if (item != null)
			{
				return item.Waarde;
			}
			return null;
		}

		private static bool BevatWaarde(DeelObject obj, ItemEigenschap eigenschap)
		{
			return Waarde(obj, eigenschap) != null;
		}

		/// <summary>
		/// Casts the value to string; null or a missing item gives an empty string.
		/// </summary>
		private static string GeefString(DeelObject obj, ItemEigenschap eigenschap)
		{
			var waarde = Waarde(obj, eigenschap);
			if (waarde != null)
			{
				return (string)waarde;
			}
			return "";
		}

		/// <summary>
		/// Recursively builds the cartesian product of the groups: each level takes the first
		/// group, adds each of its deelobjects to a fresh copy of the partial dictionary, and
		/// recurses on the rest. Example: groups A{a1,a2} and B{b1} give two EBOs, {a1,b1} and
		/// {a2,b1}.
		/// </summary>
		private static void Combineer(DhBouwObject bouwobject, Dictionary<DeelObjectType, DeelObject> partieleEbo, List<EBO> viewModels, List<IGrouping<DeelObjectType, DeelObject>> groepen)
		{
			if (groepen.Count > 0)
			{
				var rest = new List<IGrouping<DeelObjectType, DeelObject>>(groepen);
				var eerste = rest[0];
				rest.RemoveAt(0);
				foreach (var deelobject in eerste)
				{
					// Each branch gets its own dictionary; sharing one would make later branches
					// overwrite earlier EBOs.
					var uitgebreid = new Dictionary<DeelObjectType, DeelObject>(partieleEbo);
					uitgebreid.Add(eerste.Key, deelobject);
					Combineer(bouwobject, uitgebreid, viewModels, rest);
				}
			}
			else
			{
				var ebo = EBO.Maak(bouwobject, partieleEbo);
				viewModels.Add(ebo);
			}
		}

		/// <summary>
		/// Turns a bouwobject into EBOs by grouping its evaluated deelobjects by type and combining
		/// one per type.
		/// </summary>
		private static List<EBO> BepaalEBOs(BouwObject opbouwBouwObject)
		{
			var geevalueerd = opbouwBouwObject.DhBouwObject.GeefGeevalueerdeDeelObjecten();
			var deelobjecten = new List<DeelObject>();
			foreach (DhDeelObject dhDeelObject in geevalueerd)
			{
				var dot = DeelObjectType.Geef(dhDeelObject.KlasseId);
				deelobjecten.Add(DeelObject.MaakOfZoek(dhDeelObject, dot));
			}

			var groepen = deelobjecten.GroupBy(deelobject => deelobject.DeelObjectType);
			var result = new List<EBO>();
			// When some deelobject type has no evaluated deelobject, the group count is lower than
			// the bouwobject's deelobject types and no EBOs are made, so every EBO holds one
			// deelobject for every type.
			if (groepen.Count() != opbouwBouwObject.DeelObjecten.Count())
			{
				return result;
			}

			Combineer(opbouwBouwObject.DhBouwObject, new Dictionary<DeelObjectType, DeelObject>(), result, groepen.ToList());
			return result;
		}

		private static void PrintCSV(TextWriter file, object waarde)
		{
			var tekst = EscapeCSV(waarde);
			file.Write(tekst);
		}

		/// <summary>
		/// Formats doubles with a dot decimal like Uitvoer; unlike Uitvoer.Escape it calls ToString
		/// directly, so a null value is not handled.
		/// </summary>
		private static string EscapeCSV(object waarde)
		{
			if (waarde is double)
			{
				return waarde.ToString().Replace(',', '.');
			}
			return waarde.ToString();
		}

		// Maakt een file in doelpad voor alle bouwobjecten van een opgegeven deelobject
		//
		public static void MaakDeelobjectEBOLijst(string filename, DeelObject deelobject, bool rekenen, Func<bool> abort)
		{

			// The file is created before any work; the finally block closes it on every return
			// path, including the abort returns inside the try.
			TextWriter file = new StreamWriter(filename);
			try
			{
				file.WriteLine("Deelobject " + deelobject.Naam + ", ID=" + deelobject.ObjectId.ToString());

				file.WriteLine();

				// Sections written in order: a detail list of all EBOs, list 2 with only the own
				// deelobject type, and lists 3 and 4 only when the type has a "Vorm" or "Opbouw"
				// deelobject type.
				var bouwobjecten = GeefBouwObjectenBijDeelObject(deelobject, abort);
				if (abort()) { return; }

				// Maak EBO's, 1 uit elke Bouwobject
				var alleEBOs = GeefAlleEBOs(deelobject, bouwobjecten, abort);
				// Beperk de uitvoer tot het deelobject en de DOT's waar het bij gebruikt wordt?!

				if (abort()) { return; }

				if (alleEBOs.Count == 0)
				{
					file.WriteLine("Geen EBOs gevonden");
					return;
				}

				//Print de lijst
				PrintAlleEboLijst(true, false, deelobject, alleEBOs, rekenen, file, abort);
				if (abort()) { return; }

				// Draai de tabel en print
				PrintSeperator(file, "2: De EBOs van " + deelobject.DeelObjectType.Naam + " (zonder combinaties/eigenschappen van andere DOTs)");
				PrintAlleEboAlleenEigenDot(deelobject, alleEBOs, rekenen, file, abort);

				var specialeDOT = BepaalSpecialeDot(deelobject.DeelObjectType.BouwObjectType);
				if (specialeDOT != null)
				{
					PrintAlleEBOSpecialeDot(deelobject, alleEBOs, rekenen, file, specialeDOT, abort);

					PrintSeperator(file, "4: " + specialeDOT.Naam + " en andere " + deelobject.DeelObjectType.Naam);
					PrintAlleEBOVormen(specialeDOT, deelobject, alleEBOs, rekenen, file, abort);
				}

				file.WriteLine();
			}
			finally
			{
				file.Close();
			}
		}

		/// <summary>
		/// Company variant: only the company's products of the same bouwobject type that contain
		/// this deelobject are used. The list is transposed and formatted without detail, and the
		/// referenced files are then copied next to the report. Returns false when nothing was
		/// written.
		/// </summary>
		private static bool MaakDeelobjectEBOBedrijfLijst(string doelpad, string filename, DeelObject deelobject, BouwObject bedrijf, List<BouwObject> produkten, bool rekenen, Func<bool> abort, bool alleenDeelObjecten = false)
		{
			TextWriter file = null;
			try
			{
				// DeelObjecten is indexed here by the deelobject's type, so every product of this
				// bouwobject type must have an entry for it.
				var prodDOT = produkten
					.Where(bo => bo.BouwObjectType == deelobject.DeelObjectType.BouwObjectType)
					.Where(bo => bo.DeelObjecten[deelobject.DeelObjectType].Contains(deelobject))
					.ToList()
					;
				if (prodDOT.Count() == 0)
				{
					Trace.WriteLine("Geen gevonden, return; kan niet...");
					return false;
				}

				// The file is created only after a matching product is found, so a deelobject
				// without one leaves no empty report.
				file = new StreamWriter(filename);


				file.WriteLine("Deelobject " + deelobject.Naam + ", ID=" + deelobject.ObjectId.ToString());

				file.WriteLine();

				// Maak EBO's, 1 uit elke Bouwobject
				var alleEBOs = GeefAlleEBOs(deelobject, prodDOT, abort);
				// Beperk de uitvoer tot het deelobject en de DOT's waar het bij gebruikt wordt?!

				if (abort()) { return false; }

				if (alleEBOs.Count == 0)
				{
					file.WriteLine("Geen EBOs gevonden");
					return false;
				}

				//Print de lijst
				PrintAlleEboLijst(false, true, deelobject, alleEBOs, rekenen, file, abort, alleenDeelObjecten);
				if (abort()) { return false; }

				// Controleer of we bestanden hebben die we moeten kopieren naar de doelpad
				IEnumerable<String> bestanden = new List<string>();
				// Union merges the file names of all EBOs without duplicates.
				foreach (var ebo in alleEBOs)
				{
					bestanden = bestanden.Union(ebo.GeefGebruikteBestanden());
				}
				foreach (var filenaam in bestanden)
				{
					string bronFile;
					// Relative names are resolved against the database location; rooted names are
					// copied from where they are.
					if (Path.IsPathRooted(filenaam))
					{
						bronFile = filenaam;
					}
					else
					{
						// hier de bestanden verzamelen
						bronFile = DocumentDiensten.GeefDatabaseLokatie() + "\\" + filenaam;
					}
					var naam = Path.GetFileName(filenaam);
					var path = doelpad + "\\" + "bestanden";
					var target = path + "\\" + naam;
					// A file that already exists in the "bestanden" folder is not copied again, so
					// reports for several deelobjects share one copy.
					if (!File.Exists(target))
					{
						if (!System.IO.Directory.Exists(path))
						{
							System.IO.Directory.CreateDirectory(path);
						}
						DhDbFiler.CopyFile(bronFile, target, true, false, false, "Kopieer relevante bestanden");
					}

				}
				file.WriteLine();
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
			return true;
		}

		private static void PrintSeperator(TextWriter file, string header)
		{
			file.WriteLine();
			file.WriteLine("***");
			file.WriteLine("Lijst " + header);
		}

		/// <summary>
		/// Replaces every other non-kenmerk deelobject type with its root deelobject, so the rows
		/// vary only in the own type, and keeps only properties of that type.
		/// </summary>
		private static void PrintAlleEboAlleenEigenDot(DeelObject deelobject, List<EBO> alleEBOs, bool rekenen, TextWriter file, Func<bool> abort)
		{
			// Bouw lijsten

			// Maak EBO lijsten
			var ebosMetAlleenEigenDOT = MaakEBOsMetAlleenGegevenEigenDOT(deelobject.DeelObjectType, alleEBOs);

			// Tabellen inelkaar zetten
			// Eerst alle EBOs instantieren
			List<ItemEigenschap> alleItemEigenschappen;
			List<GeometrieInformatie> snedes;
			// The instances exist only for the printing below and are removed afterwards.
			var instanties = InstantieerAlleEBOs(ebosMetAlleenEigenDOT, out alleItemEigenschappen, out snedes, abort);
			alleItemEigenschappen = alleItemEigenschappen.Where(e => e.DeelObjectType == deelobject.DeelObjectType).ToList();
			PrintEBOs(true, false, deelobject, rekenen, file, ebosMetAlleenEigenDOT, alleItemEigenschappen, snedes, abort);

			// Verwijder alle instanties
			VerwijderInstanties(instanties);
		}

		/// <summary>
		/// Prints one table per distinct deelobject of the special type used by the EBOs, each
		/// limited to properties of that special type.
		/// </summary>
		private static void PrintAlleEBOSpecialeDot(DeelObject deelobject, List<EBO> alleEBOs, bool rekenen, TextWriter file, DeelObjectType specialeDOT, Func<bool> abort)
		{
			var ebosMetAlleenEigenDOT = MaakEBOsMetAlleenGegevenEigenDOT(specialeDOT, alleEBOs);
			// Bepaal alle willekeurige alleSpecialeObjecten			
			var alleSpecialeObjecten = ebosMetAlleenEigenDOT.Select(ebo => ebo.DeelObjecten[specialeDOT]).Distinct().ToList();
			// Voor ieder element van de speciale
			foreach (var speciaalDeelObject in alleSpecialeObjecten)
			{
				var ebosBijDitDeelObject = ebosMetAlleenEigenDOT.Where(ebo => (ebo.DeelObjecten[specialeDOT] == speciaalDeelObject)).ToList();
				PrintSeperator(file, "3: EBOs van DOT " + specialeDOT.Naam + ", DO " + speciaalDeelObject.DhDeelObject.Naam);

				// Tabellen inelkaar zetten
				// Eerst alle EBOs instantieren
				var instanties = InstantieerAlleEBOs(ebosBijDitDeelObject, out List<ItemEigenschap> alleItemEigenschappen, out List<GeometrieInformatie> snedes, abort);
				alleItemEigenschappen = alleItemEigenschappen.Where(e => e.DeelObjectType == specialeDOT).ToList();

				PrintEBOs(true, false, deelobject, rekenen, file, ebosBijDitDeelObject, alleItemEigenschappen, snedes, abort);

				// Verwijder alle instanties
				VerwijderInstanties(instanties);
			}
		}

		/// <summary>
		/// For each special deelobject used, gathers the EBOs of all bouwobjects that use it and
		/// leaves out those holding the current deelobject. It then keeps one EBO per pair of
		/// special deelobject and own-type deelobject. Example: three EBOs with special V1 and
		/// own-type X gives one EBO.
		/// </summary>
		private static void PrintAlleEBOVormen(DeelObjectType specialeDOT, DeelObject deelobject, List<EBO> alleEBOs, bool rekenen, TextWriter file, Func<bool> abort)
		{
			var alleSpecialeObjecten = alleEBOs.Select(e => e.DeelObjecten[specialeDOT]).Distinct().ToList();

			// Bepaal de matches en de combinaties met de speciale DOT

			var combinaties = new List<EBO>();

			foreach (var sd in alleSpecialeObjecten)
			{
				var ebosOpAlleBOsVoorDitDO = GeefBouwObjectenBijDeelObject(sd, abort);
				var ebosOpAlleBOs = GeefAlleEBOs(sd, ebosOpAlleBOsVoorDitDO, abort);
				combinaties.AddRange(ebosOpAlleBOs);
			}

			// Maak de combinaties van ItemEigenschappen
			var ebosUniek = combinaties.Where(p => p.DeelObjecten[deelobject.DeelObjectType] != deelobject).GroupBy(p => p.DeelObjecten[specialeDOT]).ToList();
			var allesLijstUniek = new List<EBO>();
			foreach (var groepje in ebosUniek)
			{
				foreach (var volgendGroepje in groepje.ToList().GroupBy(p => p.DeelObjecten[deelobject.DeelObjectType]).ToList())
				{
					var lijst = volgendGroepje.ToList();
					allesLijstUniek.Add(lijst[0]);
				}
			}


			List<ItemEigenschap> alleItemEigenschappenAlleDotsOpbouw;
			List<GeometrieInformatie> snedes;
			var instantiesAlleDotsOpbouw = InstantieerAlleEBOs(allesLijstUniek, out alleItemEigenschappenAlleDotsOpbouw, out snedes, abort);

			PrintEBOs(true, false, deelobject, rekenen, file, allesLijstUniek, alleItemEigenschappenAlleDotsOpbouw, snedes, abort);
			VerwijderInstanties(instantiesAlleDotsOpbouw);

		}

		/// <summary>
		/// Builds an EBO for every pair of special deelobject and soort; all other types of the
		/// bouwobject get their root deelobject, since these EBOs have no bouwobject to supply
		/// them.
		/// </summary>
		private static List<EBO> MaakEboCombinaties(DhBouwObject willekeurigBouwObject, List<DeelObject> specialeDeelObjecten, List<DeelObject> alleSoorten)
		{
			var combinaties = new List<EBO>();

			foreach (var sdo in specialeDeelObjecten)
			{
				foreach (var soort in alleSoorten)
				{
					var eboDict = new Dictionary<DeelObjectType, DeelObject>();
					eboDict[sdo.DeelObjectType] = sdo;
					eboDict[soort.DeelObjectType] = soort;

					// Voeg nu ook alle root deelobjects toe, gezien
					// we het BouwObject missen!

					// hier is een rootobject nodig want de brongeometrie enz. kan nergens gegegenereerd worden als
					// we geen BO hebben				
					foreach (var dot in sdo.DeelObjectType.BouwObjectType.DeelObjectTypen)
					{
						// The two chosen deelobjects are kept; only the remaining types are filled
						// with roots.
						if (dot != sdo.DeelObjectType && dot != soort.DeelObjectType)
						{
							var root = GeefRootDeelObject(dot);
							eboDict[dot] = root;

						}

					}
					var combinatie = EBO.MaakZonderBO(willekeurigBouwObject, eboDict);
					combinaties.Add(combinatie);
				}
			}

			return combinaties;
		}

		/// <summary>
		/// Returns the first deelobject type named "Vorm" or "Opbouw", or null when the bouwobject
		/// type has neither.
		/// </summary>
		private static DeelObjectType BepaalSpecialeDot(BouwObjectType bouwObjectType)
		{
			foreach (var dot in bouwObjectType.DeelObjectTypen)
			{
				if (dot.Naam == "Vorm" || dot.Naam == "Opbouw")
				{
					return dot;
				}
			}

			return null;
		}

		/// <summary>
		/// Makes copies of the EBOs in which every type except mijnDot, kenmerken and
		/// groepskenmerken is replaced by that type's root deelobject.
		/// </summary>
		private static List<EBO> MaakEBOsMetAlleenGegevenEigenDOT(
													 DeelObjectType mijnDot,
													 List<EBO> alleEBOs
													 )
		{
			var lijst = new List<EBO>();
			foreach (var ebo in alleEBOs)
			{
				var combinatie = EBO.Kopieer(ebo);

				// Voeg nu ook alle root deelobjects toe, gezien
				// we het BouwObject missen!

				// hier is een rootobject nodig want de brongeometrie enz. kan nergens gegegenereerd worden als
				// we geen BO hebben
				foreach (var dot in mijnDot.BouwObjectType.DeelObjectTypen)
				{
					if (dot != mijnDot
						&& !dot.IsGroepsKenmerk && !dot.IsKenmerk
					   )
					{
						var root = GeefRootDeelObject(dot);
						// Genereer rootobject
						try
						{
							// Only reads the existing entry so a missing one is logged; the root
							// is set below either way.
							var dd = ebo.DeelObjecten[dot];
						}
						// Niet gevonden
						catch (Exception ex)
						{
							Trace.WriteLine("Item niet gevonden?" + ex.ToString());
						}
						combinatie.DeelObjecten[dot] = root;
					}

				}
				lijst.Add(combinatie);
			}

			return lijst.Distinct().ToList();
		}
		/// <summary>
		/// Cache of the root deelobject per type, kept for the whole process.
		/// </summary>
		static ConcurrentDictionary<DeelObjectType, DeelObject> ms_RootDeelObjecten = new ConcurrentDictionary<DeelObjectType, DeelObject>();
		/// <summary>
		/// Picks as root the deelobject with an empty or single-space name; if there is none, the
		/// one with the fewest items. The type needs at least one deelobject, since dos[0] is read
		/// in the fallback.
		/// </summary>
		private static DeelObject GeefRootDeelObject(DeelObjectType dot)
		{
			DeelObject result;

			// Mogelijk een FIND
			if(ms_RootDeelObjecten.TryGetValue(dot, out result))
			{
				return result;
			}

			var dos = DeelObjectDiensten.GeefDeelObjecten(dot, null);
			result = dos.FirstOrDefault(d => d.Naam == "" || d.Naam == " ");
			if (result == null)
			{
				// Sorting reorders the list returned by GeefDeelObjecten in place.
				dos.Sort((a, b) => { return a.Items.Count.CompareTo(b.Items.Count); });
				result = dos[0];
			}
			// Concurrent callers can both compute a root for the same type; the last one written
			// is kept.
			ms_RootDeelObjecten[dot] = result;

			return result;
		}


		/// <summary>
		/// Lower-cased property name mapped to lower-cased group key, loaded once by
		/// LaadSorteerLijst.
		/// </summary>
		static Dictionary<string, string> ms_SorteerLijst = null;

		/// <summary>
		/// Instantiates the EBOs, prints them and removes the instances again, so the temporary
		/// model holds instances only while the table is built.
		/// </summary>
		private static void PrintAlleEboLijst(bool detail, bool gedraaid, DeelObject deelobject, List<EBO> alleEBOs, bool rekenen, TextWriter file, Func<bool> abort, bool alleenDeelObjecten = false)
		{
			List<ItemEigenschap> alleItemEigenschappen;
			List<GeometrieInformatie> snedes;
			var instanties = InstantieerAlleEBOs(alleEBOs, out alleItemEigenschappen, out snedes, abort);

			PrintEBOs(detail, gedraaid, deelobject, rekenen, file, alleEBOs, alleItemEigenschappen, snedes, abort, alleenDeelObjecten);

			VerwijderInstanties(instanties);
		}

		/// <summary>
		/// Verwijdert de gegeven instanties.
		/// </summary>
		private static void VerwijderInstanties(List<DhInstantie> instanties)
		{
			// Each instance is removed from the model that owns it, looked up through the instance
			// itself.
			foreach (var i in instanties)
			{
				var model = DhInstantiesModel.GeefInstantiesModel(i);
				model.VerwijderInstantie(i.ObjectId);
			}
		}

		/// <summary>
		/// Print de EBO's. gedraaid: Print als tabel met attributen als kolom.  Zo niet: attributen als rij
		/// </summary>
		private static void PrintEBOs(bool detail, bool draai, DeelObject deelobject, bool rekenen, TextWriter file, List<EBO> alleEBOs, List<ItemEigenschap> eigenschappen, List<GeometrieInformatie> snedes, Func<bool> abort, bool alleenDeelObjecten = false)
		{
			// The table is built first, with one column per EBO and one row per field, and
			// transposed when draai is true. Nothing reaches the file until Render at the end, so
			// an abort writes no partial table.
			var uitvoer = new RapportageDiensten.Uitvoer();


			// Sorteer de BOs eerst op populariteit ASC, dan op naam
			alleEBOs.Sort((a,b) => SorteerEbo(a,b));
			uitvoer.VoegCellToe("BouwObject");
			foreach (var ebo in alleEBOs)
			{
				uitvoer.VoegCellToe(ebo.Instantie.Naam);
			}
			uitvoer.StartNieuweRij();
			uitvoer.VoegCellToe("BouwObjectID");
			foreach (var ebo in alleEBOs)
			{
				uitvoer.VoegCellToe(ebo.BouwObject.ObjectId);
			}
			uitvoer.StartNieuweRij();

			foreach (var dot in deelobject.DeelObjectType.BouwObjectType.DeelObjectTypen)
			{
				uitvoer.VoegCellToe("DOT " + dot.Naam);
				foreach (var ebo in alleEBOs)
				{
					var basisNaam = ebo.GeefDONaam(dot);
					uitvoer.VoegCellToe(basisNaam);
				}
				uitvoer.StartNieuweRij();
			}

			uitvoer.VoegCellToe("Populariteit");
			foreach (var ebo in alleEBOs)
			{
				var populariteit = "";

				// Known codes get a label and others get none, so the cell always reads "[code]
				// label", for example "[97] " for a code that is not listed.
				switch (ebo.BouwObject.Populariteit)
				{
					case 88:
						populariteit = "Uit productie";
						break;
					case 89:
						populariteit = "Geen courante data";
						break;
					
					case 91:
					case 92:
						populariteit = "SUB onderdeel, wordt niet direct getoond ";
						break;
					case 96:
						populariteit = "In productie bij SellaVel";
						break;
					// 97 is is default, dus niet opgenomen
				}
				populariteit = "[" + ebo.BouwObject.Populariteit.ToString() + "] " + populariteit;
				uitvoer.VoegCellToe(populariteit);
			}
			uitvoer.StartNieuweRij();

			// Removes properties missing from the sort list, which also changes the caller's list.
			eigenschappen.RemoveAll((a) => { return !BestaatInEigenschappenLijst(a); })
				;


			// With alleenDeelObjecten set, only the bouwobject, ID, deelobject and popularity rows
			// are written.
			if (!alleenDeelObjecten)
			{
				eigenschappen.Sort((a, b) => SorteerEigenschappen(a, b));


				foreach (var eigenschap in eigenschappen)
				{
					if (abort())
					{
						return;
					}

					var eenheid = "";
					var waardetype = "";
					var bron = "";
					var groep = "";
					var dhItem = eigenschap.DhItem as DhItemEigenschap;
					if (dhItem != null)
					{
						eenheid = dhItem.GeefInfo("Eenheid");
						bron = dhItem.GeefInfo("Bron");
						waardetype = GeefWaardeTypeString(dhItem.WaardeType);
						var sorteerLijst = LaadSorteerLijst();
						if (sorteerLijst.Count() > 0)
						{
							// Looks up the group by the property item's own name in the sort list.
							groep = sorteerLijst[dhItem.Naam.ToLowerInvariant()];
						}
					}
					else if (eigenschap.DhItem is DhItemOpbouw)
					{
						groep = "Samenstelling";

					}

					// Line breaks in the source text are replaced so a multi-line text cannot
					// break the tab-separated row.
					bron = VervangEnters(bron);

					uitvoer.VoegCellToe(eigenschap + " (\"" + eenheid + "\",\"" + waardetype + "\",\"" + groep + "\",\"" + bron + "\")");


					foreach (var eboVanBouwObject in alleEBOs)
					{
						var itemWaarde = eboVanBouwObject.GeefItemWaarde(eigenschap, rekenen, detail);

						uitvoer.VoegCellToe(itemWaarde);
					}
					uitvoer.StartNieuweRij();

				} // foreach eigenschap








				// Do the URLs
				uitvoer.VoegCellToe("WUID");
				foreach (var eboVanBouwObject in alleEBOs)
				{
					var strUid = eboVanBouwObject.Instantie.WriteWuidString();
					uitvoer.VoegCellToe("https://productdata.example/?WUID=" + strUid);
				}
				uitvoer.StartNieuweRij();
			}

			RapportageDiensten.Uitvoer tz = uitvoer;
			if (draai)
			{
				tz = uitvoer.Transformeer();
			}
			tz.Render(file);

		}

		/// <summary>
		/// Orders by ascending popularity code, then by bouwobject name.
		/// </summary>
		private static int SorteerEbo(EBO a, EBO b)
		{
			if(a.BouwObject.Populariteit != b.BouwObject.Populariteit)
			{
				return a.BouwObject.Populariteit.CompareTo(b.BouwObject.Populariteit);
			}

			return a.BouwObject.Naam.CompareTo(b.BouwObject.Naam);
		}

		/// <summary>
		/// The NewLine pair is replaced first, so "\r\n" becomes one space instead of two.
		/// </summary>
		private static string VervangEnters(string toelichting)
		{
			toelichting = toelichting.Replace(Environment.NewLine, " ");
			toelichting = toelichting.Replace('\r', ' ');
			toelichting = toelichting.Replace('\n', ' ');
			return toelichting;
		}

		/// <summary>
		/// Returns a display label for the value type; types not listed give an empty string.
		/// </summary>
		private static string GeefWaardeTypeString(eItemWaardeType waardetype)
		{
			switch(waardetype)
			{
				case eItemWaardeType.DhAfbeeldingen: return "Afbeeldingen";
				case eItemWaardeType.DhBool: return "Ja/Nee";
				case eItemWaardeType.DhDouble: return "Getal";
				case eItemWaardeType.DhString: return "Tekst";
				case eItemWaardeType.DhPunt: return "Punt";
				case eItemWaardeType.DhGeometrie: return "Geometrie";
				case eItemWaardeType.DhBestek: return "Bestek";
				case eItemWaardeType.DhAfbeeldStijl: return "Afbeeldstijl";
				case eItemWaardeType.DhKleur: return "Kleur";
				case eItemWaardeType.DhDatum: return "Datum";
				case eItemWaardeType.DhTekstBestanden: return "Tekstbestanden";
				case eItemWaardeType.DhBestanden: return "Bestanden";
				case eItemWaardeType.DhInterval: return "Interval";
				case eItemWaardeType.DhBereik: return "Bereik";
			}

			return "";
		}

		/// <summary>
		/// Decides which properties the report shows: opbouw items always, everything when the sort
		/// list is empty or absent, and otherwise only names that map to a non-blank group.
		/// </summary>
		private static bool BestaatInEigenschappenLijst(ItemEigenschap a)
		{
			if (a.DhItem is DhItemOpbouw)
			{
				return true;
			}

			var sorteerLijst = LaadSorteerLijst();
			// niets om te sorteren
			if (sorteerLijst.Count == 0)
			{
				return true;
			}

			// Geen waarde in de lijst, niet opnemen
			if (!sorteerLijst.ContainsKey(a.Naam.ToLowerInvariant()))
			{
				return false;
			}
			var aStap = sorteerLijst[a.Naam.ToLowerInvariant()];
			if (string.IsNullOrWhiteSpace(aStap))
			{
				return false;
			}
			// anders
			return true;
		}

		/// <summary>
		/// With a sort list, opbouw items come first by name, and the rest order by group key and
		/// then name. Without a list, properties order by name, with "afbeeldingen product" and
		/// "product omschrijving" placed before all others.
		/// </summary>
		private static int SorteerEigenschappen(ItemEigenschap a, ItemEigenschap b)
		{
			var sorteerLijst = LaadSorteerLijst();

			// wel een lijst?

			if (sorteerLijst.Count > 0)
			{
				bool aIsOpbouw = a.DhItem is DhItemOpbouw;
				bool bIsOpbouw = b.DhItem is DhItemOpbouw;
				if (aIsOpbouw && !bIsOpbouw)
				{
					return -1;
				}
				else if (!aIsOpbouw && bIsOpbouw)
				{
					return 1;
				}
				else if (aIsOpbouw | bIsOpbouw)
				{
					return a.Naam.CompareTo(b.Naam);
				}
				// Levert zowel case sensitive als case insensitive sortering op

				var aStap = sorteerLijst[a.Naam.ToLowerInvariant()];
				var bStap = sorteerLijst[b.Naam.ToLowerInvariant()];

				if (aStap != bStap)
				{
					return aStap.CompareTo(bStap);
				}
				else
				{
					return a.Naam.CompareTo(b.Naam);
				}
			}

			var nee = a.Naam;
			var jij = b.Naam;
			var naamstap = nee.CompareTo(b.Naam);
			if (naamstap == 0)
			{
				return 0;
			}

			// Dit soort hacks onder dit label -- annotaties altijd bovenaan
			if (nee == "afbeeldingen product")
			{
				return -1;
			}
			if (jij == "afbeeldingen product")
			{
				return 1;
			}
			if (nee == "product omschrijving")
			{
				return -1;
			}
			if (jij == "product omschrijving")
			{
				return 1;
			}

			return naamstap;
		}

		/// <summary>
		/// Reads the sort file once and caches it, including as an empty dictionary when the file
		/// is missing; changes to the file are seen only after the process restarts.
		/// </summary>
		private static Dictionary<string, string> LaadSorteerLijst()
		{
			if (ms_SorteerLijst != null)
			{
				return ms_SorteerLijst;
			}

			var sorteerLijst = new Dictionary<string, string>();

			var resourceMap = DocumentDiensten.GeefDatabaseLokatie();

			var resourcefile = Path.Combine(resourceMap, "Data", "Modellen", "Magazijn", "rapporteigenschappen.txt");

			// lees de file
			if (File.Exists(resourcefile))
			{
				// Reads the file with UTF-7 decoding; keys and groups are lower-cased, and a later
				// line for the same name overwrites an earlier one.
				var lezed = File.ReadAllLines(resourcefile, new UTF7Encoding());
				foreach (var s in lezed)
				{
					var t = "";
					var w = "";
					if (ZoekNaamEnSleutel(s, out t, out w))
					{
						w = w == null ? "" : w;
						sorteerLijst[t.ToLowerInvariant()] = w.ToLowerInvariant();

					}
				}
			}

			ms_SorteerLijst = sorteerLijst;

			return ms_SorteerLijst;
		}

		/// <summary>
		/// Splits a line on tabs; the first non-blank field is the name and the second is the
		/// group, and any further fields are ignored. Example: " Lengte \t\t Maten \t x" gives
		/// "Lengte" and "Maten". A blank line returns false, and a line with one field leaves the
		/// group null.
		/// </summary>
		private static bool ZoekNaamEnSleutel(string s, out string eigenschapsnaam, out string groep)
		{
			eigenschapsnaam = null;
			groep = null;

			var splits = s.Split('\t');

			foreach (var split in splits)
			{
				if (!string.IsNullOrWhiteSpace(split))
				{
					// Er mag maar 1 bevestigd zijn
					if (eigenschapsnaam == null)
					{
						eigenschapsnaam = (split.Trim());
					}
					else if (groep == null)
					{
						groep = split.Trim();
					}
				}
			}

			if (eigenschapsnaam != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Case-insensitive prefix test, so "Prijs incl" matches "prijs".
		/// </summary>
		private static bool SysteemEigenschap(ItemEigenschap eigenschap)
		{
			foreach (var s in s_OntwikkelSpecifiekeEigenschappen)
			{
				var o_o = s.ToUpper();
				if (eigenschap.Naam.ToUpper().StartsWith(o_o))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the EBOs of the given bouwobjects and keeps only those that contain the
		/// deelobject; an abort discards all results gathered so far.
		/// </summary>
		private static List<EBO> GeefAlleEBOs(DeelObject deelobject, List<BouwObject> bouwobjecten, Func<bool> abort)
		{
			var result = new List<EBO>();

			// Alle produkten, levert denk ik de mooiste Excel op
			foreach (var bo in bouwobjecten)
			{
				// Populariteit is gebruikt om aan te geven welke wel en niet
				// getoond moeten worden
				if(bo.Populariteit == 93 || bo.Populariteit == 94 || bo.Populariteit == 95 || bo.Populariteit == 98 || bo.Populariteit == 99)
				{
					continue;
				}
				var bonl = BepaalEBOs(bo);
				var deelobjectGefilterd = FilterOpDeelObject(bonl, deelobject);

				result.AddRange(deelobjectGefilterd);
				if(abort())
				{
					return new List<EBO>();
				}

			}

			return result;
		}

		/// <summary>
		/// Deze methode instantieerd alle EBO's (makkelijker te werken in een rapportage).
		/// Hierbij worden de ItemEigenschappen en de Snedes verzameld en gesorteerd.
		/// </summary>
		private static List<DhInstantie> InstantieerAlleEBOs(
			List<EBO> alleEBOs,
			out List<ItemEigenschap> alleItemEigenschappen,
			out List<GeometrieInformatie> snedes,
			Func<bool> abort
			)
		{
			var instanties = new List<DhInstantie>();

			var alleItemEigenschappenGuids = new HashSet<ItemEigenschap>();
			var alleSnedes = new HashSet<GeometrieInformatie>();

			// Instantieer alle bouwobjecten
			var genmodel = new DhGebouwModel.DhProjectMagazijn();
			genmodel.Nieuw(SyveNexObjectDocument.Model);

			foreach (var b in alleEBOs)
			{
				var inst = b.MaakInstantie(genmodel);
				instanties.Add(inst);
				b.ZetInstantieItemEigenschappen(alleItemEigenschappenGuids);

				// Assumed that pointers don't go over various instantiations?  Tja ?
				b.ZetSnedes(alleSnedes);

				if (abort())
				{
					alleItemEigenschappen = new List<ItemEigenschap>();
					snedes = new List<GeometrieInformatie>();
					return new List<DhInstantie>();
				}
			}

			snedes = alleSnedes.ToList();
			// Uses the CompareTo overrides: scale sets first, then models, then sections, each
			// group ordered by its key.
			snedes.Sort();

			alleItemEigenschappen = GeefAlleEigenschappenGesorteerd(alleItemEigenschappenGuids);

			return instanties;

		}

		private static List<ItemEigenschap> GeefAlleEigenschappenGesorteerd(HashSet<ItemEigenschap> alleGuids)
		{
			// Sorteer nu de Item Eigenschappen
			var sorted = alleGuids.ToList();

			sorted.Sort((a, b) => SorteerItemEigenschap(a, b));

			return sorted;
		}

		/// <summary>
		/// Groups properties by the text of their deelobject type, then orders them by name.
		/// </summary>
		private static int SorteerItemEigenschap(ItemEigenschap a, ItemEigenschap b)
		{
			if (a.DeelObjectType == b.DeelObjectType)
			{
				return a.Naam.CompareTo(b.Naam);
			}
			else
			{
				return a.DeelObjectType.ToString().CompareTo(b.DeelObjectType.ToString());
			}

		}
		/// <summary>
		/// Keeps EBOs that hold the given deelobject under any type.
		/// </summary>
		private static List<EBO> FilterOpDeelObject(List<EBO> ebos, DeelObject dhDeelObject)
		{
			var filtered = new List<EBO>();
			foreach (var ebo in ebos)
			{
				if (ebo.DeelObjecten.Values.Contains(dhDeelObject))
				{
					filtered.Add(ebo);
				}
			}
			return filtered;
		}

		/// <summary>
		/// Asks the model for bouwobjects of the deelobject's bouwobject-type class that use the
		/// deelobject, and wraps the ones that pass the filters as BouwObject. Any abort returns an
		/// empty list.
		/// </summary>
		private static List<BouwObject> GeefBouwObjectenBijDeelObject(DeelObject deelobject, Func<bool> abort)
		{
			var bouwobjecten = new List<BouwObject>();

			var bouwobjectGuids = DienstenBasis.Model.GeefObjecten(deelobject.DhDeelObject, deelobject.DeelObjectType.BouwObjectType.DhObjectType.KlasseEnum);

			for (int i = 0; i < bouwobjectGuids.Count; i++)
			{
				if(abort())
				{
					return new List<BouwObject>();
				}
				var bo = DienstenBasis.Model[bouwobjectGuids[i]] as DhBouwObject;
				// Populariteit is gebruikt om aan te geven welke wel en niet
				// getoond moeten worden
				if ( 
					bo != null

					// Voor 2016.1 en hoger gebruiken we deze populariteiten als filter of een BO wel of niet zichtbaar is
					&& bo.Populariteit != 93 && bo.Populariteit != 94 && bo.Populariteit != 95
					// EN SUB onderdelen
					&& bo.Populariteit != 98 && bo.Populariteit != 99

					// Geen filters
					&& !bo.IsFilter
					// Geen knijpfilters
					&& !(bo is DhKnijpFilter)


					)
				{
					var eboInttotaal = JalviRix.BouwModel.BouwObject.MaakOfZoek(bo);
					// A bouwobject whose deelobject lists do not cover every deelobject type is
					// skipped.
					if(eboInttotaal.DeelObjecten.Values.Count != eboInttotaal.BouwObjectType.DeelObjectTypen.Count())
					{
						Trace.WriteLine("Skipping BO");
						continue;
					}
					bouwobjecten.Add(eboInttotaal);
				}
			}

			return bouwobjecten;
		}


		/// <summary>
		/// Removes characters that are invalid in file names and paths; names over 160 characters
		/// keep 156 characters plus "...", so a 200-character title becomes 159 characters before
		/// the extension.
		/// </summary>
		private static string CreateValidFileName(string title, string extension)
		{
			var validName = title.Trim();
			foreach (var c in Path.GetInvalidFileNameChars())
			{
				validName = validName.Replace(c.ToString(), "");
			}

			foreach (var c in Path.GetInvalidPathChars())
			{
				validName = validName.Replace(c.ToString(), "");
			}
			if (validName.Length > 160)
			{
				validName = validName.Remove(156) + "...";
			}

			if (extension == null)
			{
				return validName;
			}

			return validName + "." + extension;
		}

		/// <summary>
		/// Writes one report per distinct "Soort" deelobject used by the company's products,
		/// grouped by bouwobject type. Products with popularity code 95 are left out, and
		/// bouwobject types without a "Soort" type are logged as a warning.
		/// </summary>
		public static void MaakBedrijfEBOLijst(string DoelPad, BouwObject bedrijf, BeheerResultaat reportingInterface, bool alleenDeelObjecten = false)
		{
			var reporting = BeheerResultaatHelper.Maak(reportingInterface);


			// Controleer steeds of we door moeten
			var allDeelObjecten = new List<DeelObject>();
			var produkten = OpbouwDiensten.GeefGekoppeldeProductenBijBedrijven(bedrijf);

			produkten.RemoveAll(b => b.Populariteit == 95);
			var balen = true;
			foreach (var bot in BouwObjectType.GeefAllemaal())
			{
				var producten = produkten.Where(bo => bo.BouwObjectType == bot).ToList();

				// geen producten van dit subtype
				if (producten.Count() == 0)
				{
					continue;
				}

				DeelObjectType soortType = null;
				// Bepaal de 'soort'
				foreach (var dot in bot.DeelObjectTypen)
				{
					if (dot.Naam == "Soort")
					{
						soortType = dot;
					}
				}
				if (soortType == null)
				{
					reporting.LogWaarschwuing("GEEN SOORT", "bij bot " + bot.Naam, "");
					continue;
				}
				else
				{
					// Alle DO's bij de soorten bepalen

					var alleSoortDeelObjecten = new List<DeelObject>();
					foreach (var product in producten)
					{
						alleSoortDeelObjecten.AddRange(product.DeelObjecten[soortType]);
					}
					alleSoortDeelObjecten = alleSoortDeelObjecten.Distinct().ToList();
					allDeelObjecten.AddRange(alleSoortDeelObjecten);
				}


			}

			reporting.ZetTotaalAantal(allDeelObjecten.Count);

			foreach (var deelobject in allDeelObjecten)
			{
				try
				{

					// controleer regelmatig of we moeten stoppen)

					if (balen)
					{
						Trace.WriteLine("Verwerken deelobject " + deelobject.Naam);

						// Extra getal toevoegen om te kunnen gissen of het deelobject in alle BOTs voorkomt
						var count = "";
						// When more than one collected deelobject has the same name, the
						// bouwobject type's short code is added to the name so the files do not
						// overwrite each other.
						if (allDeelObjecten.Count(a => a.Naam == deelobject.Naam) > 1)
						{
							count = "_" + deelobject.DeelObjectType.BouwObjectType.DhObjectType.Afkorting;
						}

						var absPath = DoelPad + "\\" + CreateValidFileName(deelobject.Naam + count, "txt");

						// Create deze
						bool abort = false;

						// The first callback sets the flag that the abort function passes to the
						// report code, so running work stops at its next check.
						Context.RunWorker(1800, 240, () =>
						{
							abort = true;
						}, () =>
						{
							MaakDeelobjectEBOBedrijfLijst(DoelPad, absPath, deelobject, bedrijf, produkten, true, () => { return abort; }, alleenDeelObjecten);
						});

						Context.Log("Verwerkt " + deelobject.Naam);
						reporting.LogInfo("VERWERKT", deelobject.Naam, "");

						int d, s;
						double t;
						// Cleanup runs after each deelobject, between reports.
						DocumentDiensten.GroteSchoonmaak(out d, out s, out t, false, false);
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Exceptie " + ex.ToString());
				}

				reporting.AantalVerwerkt(1);
			}
		}

		/// <summary>
		/// Runs MaakBedrijfEBOLijst for every company of type "Bedrijf/Instantie", optionally only
		/// for the listed names, writing each into its own folder named after the company.
		/// </summary>
		public static void GenereerAlleBedrijfRapporten(string DoelPad, BeheerResultaat reportingInterface, bool skipBestaande, List<string> AlleenDezeBedrijven = null, bool alleenDeelObjecten = false)
		{
			var reporting = BeheerResultaatHelper.Maak(reportingInterface);

			var bedrijfType = BouwObjectType.GeefViaNaam("Bedrijf/Instantie");
			var bedrijven = BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst("", bedrijfType, null, false);

			if (AlleenDezeBedrijven != null)
			{
				bedrijven = bedrijven.Where(b => AlleenDezeBedrijven.Contains(b.Naam)).ToList();
			}

			reporting.ZetTotaalAantal(bedrijven.Count);

			foreach (var bedrijf in bedrijven)
			{
				try
				{
					Trace.WriteLine("Verwerken bedrijf " + bedrijf.Naam);

					// Create deze

					Context.RunWorker(1800, 240, () =>
					{
						Context.Log("Abort");
					}, () =>
					{
						var bedrijfMap = DoelPad + "\\" + CreateValidFileName(bedrijf.Naam, null);
						if (!Directory.Exists(bedrijfMap))
						{
							Directory.CreateDirectory(bedrijfMap);
						}
						MaakBedrijfEBOLijst(bedrijfMap, bedrijf, reporting, alleenDeelObjecten);
					});

					Context.Log("Verwerkt " + bedrijf.Naam);
					reporting.LogInfo("VERWERKT", bedrijf.Naam, "");

					int d, s;
					double t;
					DocumentDiensten.GroteSchoonmaak(out d, out s, out t, false, false);
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Exceptie " + ex.ToString());
				}

				reporting.AantalVerwerkt(1);
			}

		}

		/// <summary>
		/// Writes one report for every "Soort" deelobject of every bouwobject type; each file name
		/// joins the bouwobject type, deelobject name and ID so the names stay apart.
		/// </summary>
		public static void GenereerAlleEboRapporten(string DoelPad, BeheerResultaat reportingInterface, bool skipBestaande = false)
		{
			// Controleer steeds of we door moeten
			var allDeelObjecten = new List<DeelObject>();
			var reporting = BeheerResultaatHelper.Maak(reportingInterface);
			var balen = true;
			foreach (var bot in BouwObjectType.GeefAllemaal())
			{
				DeelObjectType soortType = null;
				// Bepaal de 'soort'
				foreach (var dot in bot.DeelObjectTypen)
				{
					if (dot.Naam == "Soort")
					{
						soortType = dot;
					}
				}
				if (soortType != null)
				{
					var alleSoortDeelObjecten = DeelObjectDiensten.GeefAlleDeelObjectenAlsPlatteLijst(soortType);
					allDeelObjecten.AddRange(alleSoortDeelObjecten);
				}


			}

			reporting.ZetTotaalAantal(allDeelObjecten.Count);

			foreach (var deelobject in allDeelObjecten)
			{
				try
				{

					// controleer regelmatig of we moeten stoppen)

					if (balen)
					{
						Trace.WriteLine("Verwerken deelobject " + deelobject.Naam);

						var absPath = DoelPad + "\\" + CreateValidFileName(deelobject.DeelObjectType.BouwObjectType.Naam + "_" + deelobject.Naam + "_" + deelobject.ObjectId.ToString(), "txt");

						var doen = true;
						// With skipBestaande, a deelobject whose report file already exists is
						// skipped without running the worker.
						if(skipBestaande && System.IO.File.Exists(absPath))
						{
							doen = false;
							Context.Log("Uitvoer bestaat al, overslaan: " + deelobject.Naam);
						}
						if(doen)
						{

							// Create deze
							bool abort = false;

							Context.RunWorker(1800, 240, () => {
								abort = true;
							}, () =>
							{
								MaakDeelobjectEBOLijst(absPath, deelobject, true, () => { return abort; });
							});

							Context.Log("Verwerkt " + deelobject.Naam);
							reporting.LogInfo("VERWERKT", deelobject.Naam, "");

							int d, s;
							double t;
							DocumentDiensten.GroteSchoonmaak(out d, out s, out t, false, false);

						}
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Exceptie " + ex.ToString());
				}

				reporting.AantalVerwerkt(1);
			}



		}

	}
}
