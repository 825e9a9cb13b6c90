using System;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using System.Collections.Generic;
using TorleVel;
using Common.Logging;
using DhEval;
using DhDbData;
using DorviNo;

namespace DhObject
{
	/// <summary>
	/// Object waarvan een bouwobject wordt afgekneepd
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhKnijpFilter : DhBouwObject
	{
		/// <summary>
		/// The filter sits on the same object as the building object it squeezes; Guid.Empty means
		/// no squeezed object is set.
		/// </summary>
		private Guid mGeknepenBouwObjectId;						//< De identificatie van het geknepen bouwobject
		private const string mKlasseNaam = "DhObject.DhKnijpFilter";	//< Klassenaam voor de opslag

		#region Basis

		/// <summary>
		/// Constructor
		/// </summary>
		public DhKnijpFilter()
		{
			mGeknepenBouwObjectId = Guid.Empty;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object">Te kopieren object</param>
		public DhKnijpFilter(DhKnijpFilter Object) : base(Object)
		{
			this.mGeknepenBouwObjectId = Object.mGeknepenBouwObjectId;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">Identificatie van het object</param>
		public DhKnijpFilter(Guid id) : base(id)
		{
			base.ObjectType = DhDbAlgObjectType.KnijpFilterBouwobject;
			mGeknepenBouwObjectId = Guid.Empty;
		}

		/// <summary>
		/// Constructor met identificatie en naam
		/// </summary>
		/// <param name="id">De identificatie</param>
		/// <param name="Naam">De naam</param>
		public DhKnijpFilter(Guid id, string Naam) : base(id, Naam)
		{
			base.ObjectType = DhDbAlgObjectType.KnijpFilterBouwobject;
			mGeknepenBouwObjectId = Guid.Empty;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="KlasseEnum">De klasse-enumerator</param>
		public DhKnijpFilter(DhDbKlasseEnum KlasseEnum) : base(KlasseEnum)
		{
			base.ObjectType = DhDbAlgObjectType.KnijpFilterBouwobject;
			mGeknepenBouwObjectId = Guid.Empty;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="DbObject">Het betreffende object</param>
		private DhKnijpFilter(DhDbObject DbObject)
		{
			ObjectId = DbObject.ObjectId;
			base.ContextReplace(DbObject);
			base.ObjectType = DhDbAlgObjectType.KnijpFilterBouwobject;
			mGeknepenBouwObjectId = Guid.Empty;
		}

		/// <summary>
		/// De identificatie waarop het filter wordt toegepast.
		/// De knijpfilter staat op hetzelfde object als het bouwobject dat geknepen wordt!!
		/// </summary>
		public Guid GeknepenBouwObjectId
		{
			get { return mGeknepenBouwObjectId; }
			set { mGeknepenBouwObjectId = value; }
		}

		/// <summary>
		/// Geef het geknepen bouwobject
		/// </summary>
		public DhBouwObject GeknepenBouwObject
		{
			get
			{
				// Null without a model or a set id, and also when the id names an object that is
				// not a building object.
				if (Model != null && GeknepenBouwObjectId != Guid.Empty)
					return Model[GeknepenBouwObjectId] as DhBouwObject;
				return null;
			}
		}

		/// <summary>
		/// Geef de naam van dit object
		/// </summary>
		public override string Naam
		{
			get
			{
				if(Model != null)
				{
					DhDbObject Bo = Model[mGeknepenBouwObjectId];
					if (Bo != null)
						return "KNIJPFILTER (" + Bo.Naam + ")";
				}
				return "KNIJPFILTER";
			}
		}

		/// <summary>
		/// True als de opbouw enkelvoudig is
		/// </summary>
		public override bool IsEnkelvoudig
		{
			get
			{
				// Simple only when every sub-part type of the class has exactly one evaluated
				// sub-part after filtering; zero or two makes it not simple.
				List<int> Deelobjectypen = AldeRenDictionary.GeefDOTsVanBOT(Klasse);
				for (int i = 0; i < Deelobjectypen.Count; i++)
				{
					Guid DeelObjectGuid = AldeRenDictionary.ObjectType(Deelobjectypen[i]).DeelobjectItemGuid;
					DhDbObjectenLijst Lijst = GeefGeevalueerdeDeelObjecten(DeelObjectGuid);
					if (Lijst.Count != 1)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Vergelijk dit object
		/// </summary>
		/// <param name="PA">Te vergelijken PA</param>
		/// <returns>True als ze gelijk zijn</returns>
		public override bool Equals(IDhBasisObject PA)
		{
			if (PA is DhKnijpFilter)
			{
				DhKnijpFilter SvgObject = PA as DhKnijpFilter;
				// The object type is compared here as well as the squeezed id; other types fall
				// through to the base comparison.
				if (this.ObjectType != SvgObject.ObjectType)
					return false;
				if (this.mGeknepenBouwObjectId != SvgObject.mGeknepenBouwObjectId)
					return false;
			}
			return base.Equals(PA);
		}

		/// <summary>
		/// Kopieer dit object
		/// </summary>
		/// <returns>De kopie</returns>
		public override IDhBasisObject Copy()
		{
			return new DhKnijpFilter(this);
		}

		/// <summary>
		/// Vergelijk objecten qua context
		/// </summary>
		/// <param name="Obj">Het object waartegen wordt vergeleken</param>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhKnijpFilter == false)
				throw new DhException("Illegale aanroep van DhKnijpFilter.ContextReplace");
			DhKnijpFilter Object = Obj as DhKnijpFilter;
			if (this.mGeknepenBouwObjectId != Object.mGeknepenBouwObjectId)
				return false;
			return base.ContextEquals(Object);
		}

		/// <summary>
		/// Maak een context-kopie van dit object
		/// </summary>
		public override IDhBasisObject ContextCopy()
		{
			DhKnijpFilter Object = new DhKnijpFilter(base.ContextCopy() as DhDbObject);
			Object.mGeknepenBouwObjectId = this.mGeknepenBouwObjectId;
			return Object;
		}

		/// <summary>
		/// Vervang de context van dit object door via het opgegeven
		/// </summary>
		/// <param name="Obj">Het te kopieren object</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhBouwObject == false)
				throw new DhException("Illegale aanroep van DhBouwObject.ContextReplace");
			// The check admits any building object, but the field access below needs a squeeze
			// filter.
			DhKnijpFilter Object = Obj as DhKnijpFilter;
			mGeknepenBouwObjectId = Object.mGeknepenBouwObjectId;
			base.ContextReplace(Object);
		}
		#endregion

		#region IO

		/// <summary>
		/// Schrijf dit object naar een output-stream
		/// </summary>
		/// <param name="Bestand">Bestand waarnaar je schrijft</param>
		public override void Write(BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);
			Bestand.Write(mGeknepenBouwObjectId.ToByteArray());
			base.Write(Bestand);
		}

		/// <summary>
		/// Lees dit object uit een input-stream
		/// </summary>
		/// <param name="Bestand">Bestand vanwaar je leest</param>
		public override void Read(BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();
			if (versie < 1 || versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhBouwObject");
			// The squeezed id is read as 16 raw bytes before the base data, the same order as
			// Write.
			mGeknepenBouwObjectId = new Guid(Bestand.ReadBytes(16));
			base.Read(Bestand);
		}
		#endregion

		#region XML IO

		/// <summary>
		/// Schrijf dit object naar XML
		/// </summary>
		/// <param name="ParentNode">XML-Knoop waaronder dit object wordt bewaard</param>
		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);
			DhXml.XmlWriteAttribute(Node, "GeknepenObject", mGeknepenBouwObjectId);
		}

		/// <summary>
		/// Lees dit object uit XML
		/// </summary>
		/// <param name="Node">XML-Knoop vanwaar dit object wordt gelezen</param>
		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement eNode = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(eNode, 1, mKlasseNaam) >= 1) {
				base.XmlRead(eNode.ChildNodes[0]);
				mGeknepenBouwObjectId = DhXml.XmlReadGuid(eNode, "GeknepenObject", mKlasseNaam);
			}
			else
				mGeknepenBouwObjectId = Guid.Empty;
		}
		#endregion

		#region DbIo

		/// <summary>
		/// Lees vanuit het meegegeven bestand (overschrijven)
		/// </summary>
		/// <param name="DbAlgObject"></param>
		public override void DbLees(DhDbAlgObject DbAlgObject)
		{
			// The squeezed id is set before the base read, so it is already present during that
			// read.
			mGeknepenBouwObjectId = DbAlgObject.KnijpObjectId;
			base.DbLees(DbAlgObject);
		}

		/// <summary>
		/// Lees alleen de identificatie, klasse en de naam vanuit het meegegeven bestand
		/// </summary>
		/// <param name="DbAlgObject"></param>
		public override void LeesIncompleet(DhDbAlgObject DbAlgObject)
		{
			mGeknepenBouwObjectId = DbAlgObject.KnijpObjectId;
			base.LeesIncompleet(DbAlgObject);
		}
		#endregion

		/// <summary>
		/// Maak de terugverwijzingen voor de interne verwijzingen van dit object
		/// </summary>
		public override DhTerugVerwijzingenLijst MaakKnijpfilterTerugVerwijzingen()
		{
			DhTerugVerwijzingenLijst RefLijst = new DhTerugVerwijzingenLijst();
			DhDbObjectReferentie Verw = new DhDbObjectReferentie(this);
			// The back reference points from this filter to the squeezed object, so that object
			// knows it is filtered.
			DhReferentie Referentie = new DhDbObjectReferentie(mGeknepenBouwObjectId);
			DhTerugVerwijzingen TV = new DhTerugVerwijzingen(Referentie, eVerwijzingsType.DhKnijpfilter);
			TV.Verwijzers.Add(Verw);
			RefLijst.Add(TV);
			return RefLijst;
		}

		#region Geometrie info

		/// <summary>
		/// Truk in de afbeelding-info om de knijpfilter er in te voegen:
		/// de deelobjecten op het attribuut DhBouwObject.DelObjPerAttribuut worden gebruikt bij het opzetten van de BestekDef's
		/// In deze methode werken we hem bij t.a.v. hetgeen in de knijpfilter staat (overschrijfbare methode)
		/// </summary>
		/// <param name="DeelGuid">Guid van het opbouwdeelobject dat gezocht wordt</param>
		/// <returns>Lijst van DbObject's</returns>
		public override DhDbObjectenLijst GeefGeevalueerdeDeelObjecten(Guid DeelGuid)
		{
			// Own sub-parts are kept only when the squeezed object has them too; with no own
			// sub-parts, all of those of the squeezed object are used. For example own {A, B},
			// squeezed {B, C} gives {B}.
			DhDbObjectenLijst Huidigelijst = GeefDeelObjecten(DeelGuid);
			// GeknepenBouwObject is used without a null check, so a squeezed object must be set
			// and present in the model.
			DhDbObjectenLijst KnijpList  = GeknepenBouwObject.GeefDeelObjecten(DeelGuid);
			if (Huidigelijst.Count == 0)
				return KnijpList;
			// The loop runs backwards so that RemoveAt does not skip the next element.
			for (int i = Huidigelijst.Count - 1; i >= 0; i--)
			{
				if (KnijpList.IndexOf(Huidigelijst[i].ObjectId) == -1)
					Huidigelijst.RemoveAt(i);
			}
			return Huidigelijst;
		}
		#endregion

		/// <summary>
		/// Geef de bedrijven
		/// </summary>
		/// <returns></returns>
		public override DhBasisGuidLijst GeefBedrijven()
		{
			// The companies come only from the squeezed object, not from this filter.
			return GeknepenBouwObject.GeefBedrijven();
		}

		/// <summary>
		/// Bereidt het model-objec voor op naar de database te schrijven
		/// </summary>
		/// <param name="Uitgebreid">True als het object moet blijven bestaan na opslag</param>
		/// <returns>Het te schrijven object</returns>
		protected override DhDbAlgObject NaarDbFormaat(bool Uitgebreid)
		{
			DhDbAlgObject Result = base.NaarDbFormaat(Uitgebreid);
			// The squeezed id is stored in the database form only when the object must stay after
			// storage.
			if(Uitgebreid)
			{
				Result.KnijpObjectId = this.mGeknepenBouwObjectId;
			}
			return Result;
		}
	}
}
