using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace DhObject {
	/// <summary>
	/// DhMethodeRecept deze methode zorgt voor het evalueren van
	/// formules uit een recept
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhMethodeRecept : DhMethode {
		private const string mKlasseNaam = "DhObject.DhMethodeRecept";
		private DhExterneReferentie mReferentie;

		#region Construtoren

		/// <summary>
		/// Maakt een nieuwe DhMethodeRecept aan
		/// </summary>
		public DhMethodeRecept()
			: base() {
			mReferentie = new DhExterneReferentie();
		}

		/// <summary>
		/// Maakt een nieuwe DhMethodeRecept aan
		/// </summary>
		/// <param name="Object">
		/// De DhMethodeRecept waarop deze methode gebaseerd is
		/// </param>
		public DhMethodeRecept(DhMethodeRecept Object)
			: base(Object) {
			mReferentie = new DhExterneReferentie(Object.mReferentie);
		}

		/// <summary>
		/// Maakt een nieuwe DhMethodeRecept aan met de gegevens van de
		/// opgegeven DhMethode
		/// </summary>
		/// <param name="Methode">
		/// E.e.a. wordt overgenomen van deze DhMethode
		/// </param>
		private DhMethodeRecept(DhMethode Methode) 
			: base() {
			ObjectId = Methode.ObjectId;
			base.ContextReplace(Methode);
			mReferentie = new DhExterneReferentie();
		}

		#endregion Constructoren

		#region Properties

		/// <summary>
		/// Name van de recept methode.
		/// Let op: Dit is niet de naam van het recept binnen het documenbt
		/// </summary>
		public DhExterneReferentie Referentie {
			get { return mReferentie; }
			set { mReferentie = value; }
		}

		#endregion Properties

		#region Methodes

		/// <summary>
		/// Vergelijkt dit DhMethodeRecept met het opgegeven object
		/// </summary>
		/// <param name="PA">Het object waarmee vergeleken wordt</param>
		/// <returns>
		/// true als dit DhMethodeRecept volledig is gelijk aan het opgegven object
		/// anders false
		/// </returns>
		public override bool Equals(IDhBasisObject PA){
			// The reference is only compared when the other object is also a DhMethodeRecept.
			// Otherwise the decision is left to the base comparison.
			if (PA is DhMethodeRecept) {
				DhMethodeRecept i = PA as DhMethodeRecept;
				if (!mReferentie.Equals(i.mReferentie)) {
					return false;
				}
			}

			return base.Equals(PA);
		}

		/// <summary>
		/// Kopieert dit DhMethodeRecept
		/// </summary>
		/// <returns>
		/// De kopie van dit DhMethodeRecept
		/// </returns>
		public override IDhBasisObject Copy() {
			return new DhMethodeRecept(this);
		}

		/// <summary>
		/// Vergelijkt dit DhMethodeRecept met het opgegeven object
		/// </summary>
		/// <param name="Obj">
		/// Het object waarmee vergelijken wordt
		/// </param>
		/// <returns>
		/// true als dit object inhoudelijk hetzelfde als het opgegven object
		/// anders false
		/// </returns>
		public override bool ContextEquals(IDhBasisObject Obj) {
			// Unlike Equals, a different type here throws an exception instead of returning false.
			if (!(Obj is DhMethodeRecept)) {
				throw new DhException("Illegale aanroep van DhMethodeRecept.ContextEquals");
			}

			DhMethodeRecept i = Obj as DhMethodeRecept;
			if (!mReferentie.ContextEquals(i.mReferentie)) {
				return false;
			}

			return base.ContextEquals(Obj);
		}

		/// <summary>
		/// Kopieert dit object
		/// </summary>
		/// <returns>
		/// De kopie van dit object
		/// </returns>
		public override IDhBasisObject ContextCopy() {
			// The private constructor takes the id and content of the base copy. The reference is
			// then replaced by its own context copy, so the copies share no reference object.
			return new DhMethodeRecept(base.ContextCopy() as DhMethode) {
				mReferentie = mReferentie.ContextCopy() as DhExterneReferentie
			};
		}

		/// <summary>
		/// Vervangt de inhoud van dit DhMethodeRecept met de inhoud van
		/// het opgegeven DhMethodeRecept
		/// </summary>
		/// <param name="Obj">
		/// Het DhMethodeRecept waarvan de insteeklelijst overgenomen moet worden
		/// </param>
		public override void ContextReplace(IDhBasisObject Obj) {
			if (!(Obj is DhMethodeRecept)) {
				throw new DhException("Illegale aanroep van DhMethodeRecept.ContextReplace");
			}

			DhMethodeRecept i = Obj as DhMethodeRecept;
			mReferentie.ContextReplace(i.mReferentie);
			base.ContextReplace(i);
		}

		/// <summary>
		/// Schrijft dit DhMethodeRecept weg naar een binair bestand
		/// </summary>
		/// <param name="Bestand">
		/// De binare writer waar heen geschreven moet worden
		/// </param>
		public override void Write(BinaryWriter Bestand) {
			// Version 1. Read accepts only this number, and the reference must stay ahead of the
			// base data in the same order.
			int i = 1; // Versie van deze functie
			Bestand.Write(i);
			mReferentie.Write(Bestand);
			base.Write(Bestand);
		}

		/// <summary>
		/// Leest dit DhMethodeRecept van een binair bestand
		/// </summary>
		/// <param name="Bestand">
		/// De binaire reader waar vandaan gelezen moet worden
		/// </param>
		public override void Read(BinaryReader Bestand) {
			int i = Bestand.ReadInt32();
			// Only version 1 is accepted, so a file with any other number is rejected before
			// reading further.
			if (i < 1 || i > 1) {
				throw new DhException("Illegaal versienummer bij lezen van DhMethodeRecept");
			}
			if (i >= 1) {
				mReferentie.Read(Bestand);
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Schrijft dit DhMethodeRecept weg naar een XML structuur
		/// </summary>
		/// <param name="ParentNode">
		/// De XmlNode waaraan de XML structuur toegevoegd wordt
		/// </param>
		public override void XmlWrite(XmlNode ParentNode) {
			XmlElement i = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(i, 1);
			base.XmlWrite(i); // uit basis

			XmlElement j = DhXml.XmlCreateElement(i, "Referentie");
			mReferentie.XmlWrite(j);
		}

		/// <summary>
		/// Leest dit DhMethodeRecept uit een XML structuur
		/// </summary>
		/// <param name="Node">
		/// De XmlNode waarin de XML structuur hangt
		/// </param>
		public override void XmlRead(XmlNode Node) {
			XmlElement i = DhXml.XmlGetElement(Node);
			int j = DhXml.XmlReadVersion(i, 1, mKlasseNaam);
			if (j >= 1) {
				// The base data is the first child and the reference is looked up at index 1,
				// matching the order used in XmlWrite.
				base.XmlRead(i.ChildNodes[0]); // uit basis

				// Dit deel is niet gebaseerd op een basisobject --> met Index
				XmlElement k = DhXml.XmlGetElement(i, 1, "Referentie",
					mKlasseNaam);
				mReferentie.XmlRead(k.ChildNodes[0]);
			}
		}

		/// <summary>
		/// Geeft het te gebruiken recept
		/// </summary>
		/// <returns>
		/// Het te gebruiken recept
		/// </returns>
		public IDhBasisRecept GeefRecept() {
			// Returns null when the external reference does not resolve to a recipe of this type.
			// Every caller treats null as "no recipe".
			IDhBasisRecept Recept = mReferentie.GeefInhoud("FenteNia.FenteNiaDocument", "FenteNia.DhReRecept") as IDhBasisRecept;
			if (Recept == null) {
				return null;
			}
			return Recept;
		}

		/// <summary>
		/// Geeft de uitvoer referenties
		/// </summary>
		/// <returns>
		/// De uitvoer referenties
		/// </returns>
		public override DhReferentieLijst GeefUitvoerReferenties() {
			DhReferentieLijst ResultaatRefs = new DhReferentieLijst();
			IDhBasisRecept Recept = GeefRecept();
			if (Recept == null) {
				// Geen recept --> lege lijst
				return ResultaatRefs;
			}

			for (int i = 0; i < Recept.GeefAantalVariabelen(); i++) {
				IDhBasisReceptVariabele V = Recept.GeefVariabele(i);
				// Variables that are both input and output are listed only as inputs, so they
				// never show up in the overlap check of ZoekTegenstrijdigeReferenties.
				if (V.IsUitvoer && !V.IsInvoer) {
					// Mapping may return null for a name without a link. Such names, and empty
					// references, are skipped.
					DhReferentie Ref = Mapping[V.Naam];
					if (Ref != null && !Ref.IsLeeg) {
						ResultaatRefs.Add(Ref);
					}
				}
			}

			return ResultaatRefs;
		}

		/// <summary>
		/// Geeft de invoer referenties
		/// </summary>
		/// <returns>
		/// De invoer referenties
		/// </returns>
		public override DhReferentieLijst GeefInvoerReferenties() {
			DhReferentieLijst ResultaatRefs = new DhReferentieLijst();
			IDhBasisRecept Recept = GeefRecept();
			if (Recept == null) {
				// Geen recept
				return ResultaatRefs;
			}

			for (int i = 0; i < Recept.GeefAantalVariabelen(); i++) {
				IDhBasisReceptVariabele V = Recept.GeefVariabele(i);
				if (V.IsInvoer) {
					DhReferentie Ref = Mapping[V.Naam];
					if (Ref != null && !Ref.IsLeeg) {
						ResultaatRefs.Add(Ref);
					}
				}
			}

			return ResultaatRefs;
		}

		/// <summary>
		/// Controleer de aanwezigheid van de opgeleste Cad codes in deze methode
		/// ten behoeve van Revit Tekenvoorschriften
		/// </summary>
		/// <param name="DbObject">Het object dat deze methode gebruikt</param>
		/// <returns>
		/// DhItemLijst met de niet inlesbare revit codes
		/// </returns>
		public override DhItemLijst ControleerCadCodes(DhDbObject DbObject) {
			DhItemLijst ListNoRevitCodes = new DhItemLijst();
			for (int i = 0; i < Variabelen.Count; i++) {
				DhBasisVariabele Var = Variabelen[i];
				if (Var.Naam != "") {
					DhReferentie Ref = Mapping[Var.Naam];
					if (Ref != null) {
						eItemWaardeType WaardeType

							= eItemWaardeType.DhOnbepaald;
						DhItem Item = Ref.GeefItem(DbObject.Model, DbObject);
						if (Item != null) {
							WaardeType = Item.WaardeType;
						}

						// Animation values are not read here. For other values, a null value with
						// a found item marks that item as one that cannot be read in.
						if (WaardeType != eItemWaardeType.DhCuf) {
							DhItem ItemtoGet = null;
							if ((Ref.GeefWaarde(
								DbObject.Model, DbObject, false, false,
								out WaardeType, out ItemtoGet) == null) &&
								(ItemtoGet != null)) {
								ListNoRevitCodes.Add(ItemtoGet);
							}
						}
					}
				}
			}

			return ListNoRevitCodes;
		}

		/// <summary>
		/// Methode om records te filteren.
		/// Deze methode kan kan gebruikt worden om de code van <see cref="IsToegepast"/>
		/// te debuggen.
		/// </summary>
		/// <param name="DbObject">Het object waarop het record wordt
		/// toegepast</param>
		/// <param name="Indicatie">Geeft aan op welke elementen de
		/// record moet worden toegepast</param>
		/// <returns>Resultaat object met reden van afkeuren en
		/// variabelen op true en false gezet</returns>
		public LorsaLin.DhResultaat BereidDebugVoor(DhDbObject DbObject,
			eRefWaardeIndicatie Indicatie){

			if (DbObject == null) {
				throw new LorsaLin.DhException(
					"Methode wordt uitgevoerd zonder bijbehorend object");
			}

			LorsaLin.DhBasisVariabelen LaatsteWaarden =
						new LorsaLin.DhBasisVariabelen();
			LorsaLin.DhResultaat Resultaat = null;
			IDhBasisRecept Recept = GeefRecept();
			if (Recept == null) {
				Resultaat = new LorsaLin.DhResultaat();
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Er is geen recept";
				Resultaat.Object = mReferentie;
				return Resultaat;
			}

			IDhBasisRuntimeRecept RuntimeData = Recept.MaakRuntimeData();
			// The debug run always uses test values and an empty LaatsteWaarden, so the inputs
			// always count as changed. The recipe itself is never executed here.
			VerwerkInvoer(RuntimeData, DbObject, Indicatie, LaatsteWaarden, true, out Resultaat);

			if (!Resultaat.Resultaat) {
				return Resultaat;
			}


			Recept.LeesRuntimeData(RuntimeData);

			return Resultaat;
		}

		/// <summary>
		/// Geef aan of bij deze DhMethode het opgegeven variabele
		/// getoond moet worden in het dialoogvenster van het element
		/// waaraan deze methode hangt.
		/// Dit is het geval als deze methode het variabele in de vorm
		/// uitvoert.
		/// </summary>
		/// <param name="VarNaam">
		/// De naam van het variabele waarvan het gevraagd is of het in
		/// het dialoogvenster moet worden getoond.
		/// </param>
		/// <returns>
		/// waar als het variabele in het dialoogvenster van het element
		/// waaraan deze methode hangt getoond moet worden.
		/// </returns>
		public override bool IsUitVariabele(string VarNaam) {
			IDhBasisRecept Recept = GeefRecept();
			if (Recept == null) {
				return false;
			}

			int Index = Recept.IndexOfVariabele(VarNaam);
			return (Index >= 0) && Recept.GeefVariabele(Index).IsUitvoer;
		}

		/// <summary>
		/// Merge deze recept DhMethode met een oude recept DhMethode
		/// ten behoeve van het harde objecten uitvoeren.
		/// </summary>
		/// <param name="OudeMethode"></param>
		/// <param name="DbObject"></param>
		/// <param name="ItemContainersMag">waar als ItemContainers gebruikt
		/// mogen worden</param>
		public override void MergeVariabelen(DhMethode OudeMethode,
			DhDbObject DbObject, bool ItemContainersMag) {
			IDhBasisRecept Recept = GeefRecept();
			if (Recept == null) {
				return;
			}
			// Each input or output variable of the recipe is added as a copy without a value
			// before the base merge.
			for (int i = 0; i < Recept.GeefAantalVariabelen(); i++) {
				IDhBasisReceptVariabele V = Recept.GeefVariabele(i);
				if (V.IsInvoer || V.IsUitvoer) {
					DhBasisVariabele NewVar
						= V.Copy() as DhBasisVariabele;
					NewVar.Waarde = null;
					Variabelen.Add(NewVar);
				}
			}

			base.MergeVariabelen(OudeMethode, DbObject, ItemContainersMag);
		}

		#endregion Methodes

		#region ProtectedMethodes

		/// <summary>
		/// Voert de methode uit op het opgegeven DhDbObject
		/// </summary>
		/// <param name="DbObject">
		/// Het object waarop deze methode dit voorschift moet uitvoeren
		/// </param>
		/// <param name="Indicatie">
		/// De wijze waarop die Query moet worden opgeleverd
		/// </param>
		/// <param name="Waarde">
		/// Deze methode vult Waarde met de waarde die gegenereerd is bij
		/// het uitvoeren van deze methode
		/// </param>
		/// <param name="LaatsteWaarden">
		/// Variabelen met de eerst volgende set input waarden
		/// </param>
		/// <param name="GebruikteReferenties">
		/// Verwijzingen naar de elementen die gebruikt zijn bij het opvragen
		/// van item waarden.
		/// </param>
		/// <param name="GebruikTestVars">
		/// De recept methode moet gebruik maken van de test variabelen aan het
		/// DhMethode.Variabelen verzameling. waar of false. De methode, die 
		/// door deze opdracht wordt aangeroepen, moet deze variabelen negeren.
		/// </param>
		/// <returns>
		/// Een DhResultaat object bedoeld om terug te geven wat er is gebeurd
		/// </returns>
		protected override LorsaLin.DhResultaat VoerUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie, ref object Waarde, ref DhBasisVariabelen
			LaatsteWaarden, ref DhAbsoluteReferentieLijst GebruikteReferenties, bool GebruikTestVars) {

			if (DbObject == null) {
				throw new LorsaLin.DhException(
					"Methode wordt uitgevoerd zonder bijbehorend object");
			}
			if (LaatsteWaarden == null) {
				LaatsteWaarden = new DhBasisVariabelen();
			}

			// This marks the trace node, and the push below must be matched by a Pop on every
			// return path of this method.
			LorsaLin.DhStackTrace.UpdateNaam(naam => naam + " [receptmethode]");

			LorsaLin.DhStackTrace.Push(LorsaLin.DhStackTrace.LogFilter.Recepten,
				"receptmethode", Ouder.ToString(), null);
			LorsaLin.DhResultaat Resultaat = null;
			IDhBasisRecept Recept = GeefRecept();
			if (Recept == null) {
				Resultaat = new LorsaLin.DhResultaat();
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Er is geen recept";
				Resultaat.Object = mReferentie;
				LorsaLin.DhStackTrace.Pop(Resultaat);
				return Resultaat;
			}

			// This check runs before any input is read. A link that is both read and written would
			// make the run depend on its own output.
			Resultaat = ZoekTegenstrijdigeReferenties();
			if (!Resultaat.Resultaat) {
				LorsaLin.DhStackTrace.Pop(Resultaat);
				return Resultaat;
			}

			IDhBasisRuntimeRecept RuntimeData = Recept.MaakRuntimeData();
			bool InputVeranderd = VerwerkInvoer(RuntimeData, DbObject, Indicatie, LaatsteWaarden, GebruikTestVars, out Resultaat);

			if (!Resultaat.Resultaat) {
				LorsaLin.DhStackTrace.Pop(Resultaat);
				return Resultaat;
			}
			// The recipe is skipped, and the cache path below taken, only when the inputs are
			// unchanged, test values are not used and no forced run is requested.
			if (InputVeranderd || GebruikTestVars || DhStackTrace.ForceerUitvoeren) {
				DhAbsoluteReferentieLijst NieuweRefs = new DhAbsoluteReferentieLijst();
				// NieuweRefs collects the references used during this run. On success,
				// GebruikteReferenties receives this list.
				RuntimeData.InitialiseerObjectModel(DbObject.Model, NieuweRefs);

				for (int i = 0; i < RuntimeData.GeefAantalVariabelen(); i++) {
					IDhBasisReceptVariabele V = RuntimeData.GeefVariabele(i);
					// A recipe variable with this exact name receives the object being calculated
					// instead of a linked property value.
					if (V.Naam == "InstantieGeveldeel") {
						V.Waarde = DbObject;
					}
				}

				// Uitvoeren van het recept
				bool Gelukt = Recept.VoerUit(RuntimeData);

				// Results copieren uit de dynamische naar de statische data
				if (!GebruikTestVars) {
					Waarde = VerwerkUitvoer(Gelukt, RuntimeData, Indicatie, DbObject);
					if (Gelukt) {
						GebruikteReferenties = NieuweRefs;
					}
				}

				// On failure the recipe's own result is returned, and the used references are
				// cleared so nothing depends on a failed run.
				if (!Gelukt) {
					GebruikteReferenties = null;
					Resultaat = RuntimeData.Resultaat;
					LorsaLin.DhStackTrace.Pop(Resultaat);
					return Resultaat;
				}
			} else {
				// uit-waarde is niet veranderd
				// dynamische data is gelijk aan statische data
				LorsaLin.DhStackTrace.UpdateNaam(naam => naam + " [cache]");
			}

			LorsaLin.DhStackTrace.Pop(Resultaat);
			return Resultaat;
		}

		/// <summary>
		/// Geef aan of de verwijzingen tijdens deze methode veranderd
		/// mogen worden
		/// </summary>
		/// <returns>
		/// waar als de referenties verplaatst mogen worden
		/// anders false
		/// </returns>
		protected override bool ControleerBestand() {
			return GeefRecept() != null;
		}

		/// <summary>
		/// Geef de naam van het bestand waar dit extern recept
		/// uit wordt gelezen
		/// </summary>
		/// <returns></returns>
		protected override string GeefBestandsNaam() {
			string Result = "";
			// Without a loaded document the file name is the empty string.
			if (mReferentie.Document != null) {
				Result = mReferentie.Document.BestandsNaam;
			}
			return Result;
		}

		/// <summary>
		/// Geef het aantal variabelen van het te gebruiken document
		/// </summary>
		/// <returns>
		/// Het aantal te gebruiken bestandsvariabelen
		/// </returns>
		protected override LorsaLin.DhBasisVariabelen GeefBestandsVariabelen() {
			LorsaLin.DhBasisVariabelen Result = new LorsaLin.DhBasisVariabelen();
			IDhBasisRecept Recept = GeefRecept();
			if (Recept == null) {
				return Result;
			}

			for (int i = 0; i < Recept.GeefAantalVariabelen(); i++) {
				if (Recept.GeefVariabele(i).IsInvoer || Recept.GeefVariabele(i).IsUitvoer) {
					LorsaLin.DhBasisVariabele Var

						= new LorsaLin.DhBasisVariabele();
					// Square brackets around recipe variable names are stripped. For example,
					// "[Hoogte]" is exposed as "Hoogte".
					string VarNaam = Recept.GeefVariabele(i).Naam.Trim("[]".ToCharArray());
					Var.Naam = VarNaam;
					Var.WaardeType = Recept.GeefVariabele(i).WaardeType;
					Result.Add(Var);
				}
			}

			return Result;
		}

		#endregion ProtectedMethodes

		#region Pivates

		/// <summary>
		/// Verwerkt de invoer variabelen van het recept
		/// </summary>
		/// <param name="RuntimeData"></param>
		/// <param name="DbObject">Het object waarop recept run uitgevoerd
		/// moet worden</param>
		/// <param name="Indicatie">De indicatie van de id waaraan het
		/// recept hangt</param>
		/// <param name="LaatsteWaarden">De waarden van de laatste run</param>
		/// <param name="GebruikTestVars"></param>
		/// <param name="Resultaat"></param>
		/// <returns>waar als de input is veranderd van de volgende waarden</returns>
		private bool VerwerkInvoer(IDhBasisRuntimeRecept RuntimeData, DhDbObject DbObject, eRefWaardeIndicatie Indicatie,
			DhBasisVariabelen LaatsteWaarden, bool GebruikTestVars, out LorsaLin.DhResultaat Resultaat) {

			// Slot i holds the value for runtime variable i, so every slot starts as null.
			// Variables without a mapped value, or unknown to this recipe, are therefore cleared
			// rather than keeping a value from an earlier run.
			List<object> StatischeInv = new List<object>(RuntimeData.GeefAantalVariabelen());
			for (int i = 0; i < RuntimeData.GeefAantalVariabelen(); i++) {
				StatischeInv.Add(null);
			}

			Resultaat = new LorsaLin.DhResultaat();
			// With no mapped variables there is nothing to compare against the last run, so the
			// input counts as changed and the recipe always runs.
			bool Onbekend = (Variabelen.Count == 0);
			for (int i = 0; i < Variabelen.Count; i++) {
				DhBasisVariabele V = Variabelen[i];
				if (V.Naam != "") {
					int Index = RuntimeData.IndexOfVariabele(V.Naam);
					if (Index >= 0) {
						IDhBasisReceptVariabele ReVar = RuntimeData.GeefVariabele(Index);
						if (ReVar.IsInvoer) {
							LorsaLin.DhStackTrace.Push(DhStackTrace.LogFilter.Recepten,
								"in-variabele", ReVar.Naam, null);
						}

						object W = null;
						eItemWaardeType WaardeTipe = eItemWaardeType.DhOnbepaald;
						if (GebruikTestVars) {
							W = V.Waarde;
							WaardeTipe = V.WaardeType;
						}

						string InvoerItemNaam = "";

						DhRelatieveReferentie Ref = Mapping[V.Naam] as DhRelatieveReferentie;
						if (Ref != null) {
							DhItem InvoerItem = null;
							if (ReVar.IsInvoer) {
								// An input with no object path, pointing at this method's own item
								// with the same indication, would read the property this run is
								// computing, so the run is refused.
								if (Ref.ObjectPad == null
									&& Ref.ItemId == ItemObject.ObjectId
									&& Ref.Indicatie == Indicatie) {

									Resultaat.Resultaat = false;
									Resultaat.Melding = "Te berekenen eigenschap " 
										+ ItemObject.Naam
										+ " mag niet gebruikt worden in het recept";
									Resultaat.Object = V;
									LorsaLin.DhStackTrace.Pop(Resultaat);
									// The "in-variabele" trace entry pushed above is popped here,
									// because the loop is left before its normal pop.
									return false;
								}

								eItemWaardeType Type;
								object RefW = Ref.GeefWaarde(DbObject.Model, DbObject,
									true, true, out Type, out InvoerItem);
								if (RefW != null) {
									// Invoer komt uit een ander object
									W = RefW;
									WaardeTipe = Type;

									LorsaLin.DhStackTrace.Push(LorsaLin.DhStackTrace.LogFilter.Recepten, "waarde", W.ToString(), null);
									LorsaLin.DhStackTrace.Pop(Resultaat);
								}

								if (InvoerItem != null) {
									InvoerItemNaam = InvoerItem.Naam;
								}
							} else if (ReVar.IsUitvoer) {
								InvoerItem = Ref.GeefItem(DbObject.Model, DbObject);
								if (InvoerItem != null) {
									// An output variable is prefilled with the item's current
									// value without triggering a calculation, so the recipe sees
									// the existing value. A dynamic range output starts from null,
									// typed as a range.
									if (DhRelatieveReferentie.IsWaardeIndicatie(Ref.Indicatie)) {
										W = InvoerItem.WaardeZonderBerekeningen;
										WaardeTipe = InvoerItem.WaardeType;
									} else if (Ref.Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie) {
										W = null;
										WaardeTipe = eItemWaardeType.DhBereik;
									}
								}
							}
						}

						// The first run with a type fixes the recipe variable's type. Later runs
						// must deliver the same type, unless they deliver no value and no type at
						// all.
						if (ReVar.WaardeType == eItemWaardeType.DhOnbepaald) {
							ReVar.WaardeType = WaardeTipe;
						} else if (!((WaardeTipe == eItemWaardeType.DhOnbepaald) && (W == null))) {
							// Hoeft alleen gecontroleerd te worden als het geen 'geen waarde betreft'
							if (ReVar.WaardeType != WaardeTipe) {
								Resultaat.Resultaat = false;
								Resultaat.Melding = "Waardetype " +
									DhWaarde.TypeToString(ReVar.WaardeType) + " van variabele " + V.Naam
									+ " komt niet overeen met waardetype " + 
									DhWaarde.TypeToString(WaardeTipe);
								if (InvoerItemNaam != "") {
									Resultaat.Melding += " van eigenschap " + InvoerItemNaam;
								}
								// The trace entry is only popped for input variables, because only
								// those pushed one above.
								if (ReVar.IsInvoer) {
									LorsaLin.DhStackTrace.Pop(Resultaat);
								}
								return false;
							}
						}

						// The run counts as changed as soon as one input differs from the value
						// stored in LaatsteWaarden. Outputs never trigger a rerun.
						if (ReVar.IsInvoer && (!GelijkeWaarde(LaatsteWaarden, V.Naam, ReVar.WaardeType, W))) {
							Onbekend = true;
						}

						StatischeInv[Index] = W;
						if (ReVar.IsInvoer) {
							LorsaLin.DhStackTrace.Pop(Resultaat);
						}
					}
				}
			}
			// Values are only written to the runtime data after all checks pass. A rejected run
			// therefore leaves the runtime variables as the recipe created them.
			for (int i = 0; i < RuntimeData.GeefAantalVariabelen(); i++) {
				RuntimeData.GeefVariabele(i).Waarde = StatischeInv[i];
			}

			return Onbekend;
		}

		/// <summary>
		/// Haalt de uit-waarde op uit de RuntoemData en rekent deze om tot een
		/// DhWaarde. Als ReceptGelukt0false dan wordt de waarde van de UitVar
		/// op null gezet. ReceptGelukt mag niet worden doorgezet vanwege de
		/// vereenvoudigde mogelijkheid om queries te kunnen openen
		/// zonder dat een relatieve azimut verstoord wordt. Op deze wijze kan
		/// een interactief element (een raam) veiliger beheerd worden.
		/// </summary>
		/// <param name="ReceptGelukt"></param>
		/// <param name="RuntimeData"></param>
		/// <param name="Indicatie">De wijze waarop de uit-waarde moet worden opgeleverd</param>
		/// <param name="DbObject">het element aan wie dit voorschrift
		/// hangt</param>
		/// <returns>De resultaat waarde (object waarop deze recept methode is
		/// toegepast mits de indicatie waarde is anders null</returns>
		private object VerwerkUitvoer(bool ReceptGelukt, IDhBasisRuntimeRecept RuntimeData, eRefWaardeIndicatie Indicatie, DhDbObject DbObject) {
			object ResultaatWaarde = null;
			for (int i = 0; i < Variabelen.Count; i++) {
				DhBasisVariabele V = Variabelen[i];
				if (V.Naam != "") {
					IDhBasisReceptVariabele Var = null;

					int Index = RuntimeData.IndexOfVariabele(V.Naam);
					if (Index >= 0) {
						Var = RuntimeData.GeefVariabele(Index);
					}

					if (Var != null && Var.IsUitvoer) {
						LorsaLin.DhStackTrace.Push(LorsaLin.DhStackTrace.LogFilter.Recepten,
							"uit-variabele", Var.Naam, null);
						// When the recipe failed, every output is cleared, so null is written to
						// the linked items instead of partial results.
						if (!ReceptGelukt) {
							Var.Waarde = null;
						}

						if (Var.Waarde != null) {
							LorsaLin.DhStackTrace.Push(LorsaLin.DhStackTrace.LogFilter.Recepten, "waarde", Var.Waarde.ToString(), null);
							if (Var.Waarde is DhGeGeometrie) {
								LorsaLin.DhStackTrace.ZetWaardeActieveNode(Var.Waarde);
							}
							LorsaLin.DhStackTrace.Pop(null);
						}

						// Dependent elements are detached from geometry results before they are
						// stored in an item.
						if (Var.Waarde is DhGeGeometrie) {
							(Var.Waarde as DhGeGeometrie).VerwijderAfhankelijkeElementen();
						}

						DhRelatieveReferentie Ref = Mapping[V.Naam] as DhRelatieveReferentie;
						if (Ref != null) {
							DhItem UitvoerItem = Ref.GeefItem(DbObject.Model, DbObject);
							if (UitvoerItem != null) {
								if (Ref.Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie) {
									UitvoerItem.DynamischBereik = Var.Waarde as DhBereik;

									// The status is only set to active when the item does not
									// still need calculating, so a pending recalculation is not
									// hidden.
									if (!DhWaarde.MoetBerekend(UitvoerItem.DynamischBereikStatus)) {
										UitvoerItem.DynamischBereikStatus
											= eItemWaardeStatus.DhInvoer;
									}

									// The written value is only returned to the caller when the
									// output targets this method's own item on this same object,
									// with the requested indication. For example, a range output
									// with the range indication qualifies.
									if (UitvoerItem.DbObject.ObjectId == DbObject.ObjectId
										&& UitvoerItem.ObjectId == ItemObject.ObjectId
										&& Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie
										&& Indicatie == Ref.Indicatie) {

										ResultaatWaarde = Var.Waarde;
									}
								} else {
									// Recipes deliver numbers as double. For an integer item,
									// Convert.ToInt32 rounds to the nearest even value, so 2.5
									// becomes 2 and 3.5 becomes 4, and a value outside the int
									// range throws an OverflowException.
									if ((Var.Waarde is double)
										&& (UitvoerItem.WaardeType == eItemWaardeType.DhInt)) {
										Var.Waarde = System.Convert.ToInt32(Var.Waarde);
									}

									UitvoerItem.ZetWaardeIntern(Var.Waarde, true);
									if (!DhWaarde.MoetBerekend(UitvoerItem.WaardeStatus)) {
										UitvoerItem.WaardeStatus = eItemWaardeStatus.DhInvoer;
									}

									if (UitvoerItem.DbObject.ObjectId == DbObject.ObjectId
										&& UitvoerItem.ObjectId == ItemObject.ObjectId
										&& DhRelatieveReferentie.IsWaardeIndicatie(Indicatie)
										&& Indicatie == Ref.Indicatie) {

										ResultaatWaarde = Var.Waarde;
									}
								}
							}
						}

						LorsaLin.DhStackTrace.Pop(null);
					}
				}
			}
			return ResultaatWaarde;
		}

		/// <summary>
		/// Kijkt of er geen tegenstrijdige referenties als input
		/// en output gebruikt worden
		/// </summary>
		/// <returns>
		/// Informatie over de tegenstrijdige referentie
		/// </returns>
		private LorsaLin.DhResultaat ZoekTegenstrijdigeReferenties()
    {
      DhReferentieLijst InvoerIt = GeefInvoerReferenties();
      DhReferentieLijst UitvoerIt = GeefUitvoerReferenties();
			DhBasisObjectenLijst DoorsLijst = InvoerIt.GeefDoorsnede(UitvoerIt);
			if (DoorsLijst.Count > 0) {
				DhRelatieveReferentie Ref = DoorsLijst[0] as DhRelatieveReferentie;
				return new LorsaLin.DhResultaat() {
					Resultaat = false,
					Object = Ref,
					Melding = Ref.GeefObjectNaam(Model) + " " + Ref.GeefItemNaam(Model) + " wordt als invoer en als uitvoer gebruikt"
				};
			}
    
      return new LorsaLin.DhResultaat();

    }


		#endregion Privates
	}
}
