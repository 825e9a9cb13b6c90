/*
 * Holds a named sub-grid relation: candidate buildings kept as ObjectIds, a placement and a
 * parameter set. The same state moves between three forms: versioned XML, the grid's model object,
 * and these fields. XmlRead accepts versions 1 to 3 and fills anything newer than the file with
 * defaults. In the model the relation lives as an item named "sub " plus the name. It has a
 * companion "<item name> plaatsing" string item, and its parameter items are prefixed with the
 * item name and a space.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LorsaLin;
using DhObject;
namespace DhStramien
{
	public class DhSubstramienRelatie : DhBasisObject
	{
		string mNaam;
		List<DhGebouw> mMogelijkeGebouwen;
		DhStramienPlaatsing mPlaatsing;
		DhStramienParameters mParameters;
		// --- constructor ---
		public DhSubstramienRelatie()
		{
			mNaam = "<Nieuw>";
			mMogelijkeGebouwen = new List<DhGebouw>();
			// The independent placement is the default here and also in XmlRead for version 1
			// files, which store no placement.
			mPlaatsing = new DhStramienPlaatsingOnafhankelijk();
			mParameters = new DhStramienParameters();
		}
		// --- properties ---
		public string Naam
		{
			get { return mNaam; }
			set { mNaam = value; }
		}
		public List<DhGebouw> MogelijkeGebouwen
		{
			get { return mMogelijkeGebouwen; }
		}
		public DhStramienPlaatsing Plaatsing
		{
			get { return mPlaatsing; }
			set { mPlaatsing = value; }
		}
		public DhStramienParameters Parameters
		{
			get { return mParameters; }
			set { mParameters = value; }
		}
		// --- XML ---
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement lKelder = DhXml.XmlCreateElement(ParentNode, "DhSubstramienRelatie");
			// XmlRead branches on this number, so a new field needs a higher version and a
			// matching "v >=" branch there.
			DhXml.XmlWriteVersion(lKelder, 3);
			DhXml.XmlWriteAttribute(lKelder, "Naam", mNaam);
			DhXml.XmlWriteAttribute(lKelder, "ObjectId", ObjectId);
			XmlElement lPlaatsing = DhXml.XmlCreateElement(lKelder, "Plaatsing");
			mPlaatsing.XmlWrite(lPlaatsing);
			XmlElement lParameters = DhXml.XmlCreateElement(lKelder, "Parameters");
			mParameters.XmlWrite(lParameters);
			XmlElement lGebouwen = DhXml.XmlCreateElement(lKelder, "MogelijkeGebouwen");
			// Only each building's ObjectId is written; reading back yields fresh DhGebouw objects
			// carrying just that id.
			foreach (DhGebouw g in mMogelijkeGebouwen)
			{
				XmlElement el = DhXml.XmlCreateElement(lGebouwen, "DhGebouw");
				DhXml.XmlWriteVersion(el, 1);
				DhXml.XmlWriteAttribute(el, "ObjectId", g.ObjectId);
			}
		}
		public override void XmlRead(XmlNode Node)
		{
			XmlElement lKelder = DhXml.XmlGetElement(Node);
			int v = DhXml.XmlReadVersion(lKelder, 3, "DhSubstramienRelatie");
			if (v >= 1)
			{
				mNaam = DhXml.XmlReadString(lKelder, "Naam", "DhSubstramienRelatie");
				ObjectId = DhXml.XmlReadGuid(lKelder, "ObjectId", "DhSubstramienRelatie");
			}
			if (v >= 2)
			{
				XmlElement el = DhXml.XmlGetElement(lKelder, 0, "Plaatsing", "DhStramien");
				// The concrete placement class is taken from the class name on the first child of
				// Plaatsing. It is rejected unless it is a non-abstract DhStramienPlaatsing
				// subtype, then created through its parameterless constructor.
				Type t = Type.GetType(DhXml.XmlGetClassName(el.FirstChild));
				if (t == null || t.IsAbstract || !typeof(DhStramienPlaatsing).IsAssignableFrom(t))
					throw new XmlException("Onbekend plaatsingstype in DhSubstramienRelatie");
				mPlaatsing = Activator.CreateInstance(t) as DhStramienPlaatsing;
				mPlaatsing.XmlRead(el.FirstChild);
			}
			else
			{
				mPlaatsing = new DhStramienPlaatsingOnafhankelijk();
			}
			if (v >= 3)
			{
				XmlElement el = DhXml.XmlGetElement(lKelder, "Parameters", "DhStramien");
				mParameters = new DhStramienParameters();
				mParameters.XmlRead(el.FirstChild);
			}
			else
			{
				// Files older than version 3 store no parameters and get the standard set instead.
				mParameters = DhStramienParameters.MaakStandaardParameters();
			}
			if (v >= 1)
			{
				XmlElement lGebouwen = DhXml.XmlGetElement(lKelder, "MogelijkeGebouwen", "DhSubstramienRelatie");
				mMogelijkeGebouwen = new List<DhGebouw>();
				foreach (XmlNode el in lGebouwen.ChildNodes)
				{
					DhGebouw g = new DhGebouw();
					g.ObjectId = DhXml.XmlReadGuid(el, "ObjectId", "DhGebouw");
					mMogelijkeGebouwen.Add(g);
				}
			}
		}
		public bool HeeftGebouwVerwijzing(DhGebouw Gebouw)
		{
			// The list holds separate instances built from ids, so the result depends on how
			// DhGebouw defines equality.
			return mMogelijkeGebouwen.Contains(Gebouw);
		}
		public void LeesUitModel(DhDbObject StramienObject, DhItemOpbouw OpbouwItem)
		{
			mMogelijkeGebouwen = new List<DhGebouw>();
			// Drops the first four characters, matching the "sub " prefix that SchrijfNaarModel
			// adds, so "sub Kelder" gives "Kelder"; an item name shorter than four characters
			// makes Substring throw.
			mNaam = OpbouwItem.Naam.Substring("sub ".Length);
			DhRelatie lRelatie = OpbouwItem.Relatie;
			if (lRelatie != null)
			{
				for (int ndx = 0; ndx < lRelatie.Count; ndx++)
				{
					DhGebouw lGebouw = new DhGebouw();
					lGebouw.ObjectId = lRelatie[ndx];
					mMogelijkeGebouwen.Add(lGebouw);
				}
			}
			DhItemEigenschap lItemPl = DhStramienDb.ZekerItem(StramienObject, OpbouwItem.Naam + " plaatsing", eItemWaardeType.DhString, "", null);
			string lsPlatsing = lItemPl.Waarde as string;
			// The placement is kept as a string; MaakUitString is the counterpart of the ToString
			// call in SchrijfNaarModel.
			mPlaatsing = DhStramienPlaatsing.MaakUitString(lsPlatsing);
			mParameters.LeesUitModel(StramienObject, OpbouwItem.Naam + " ");
		}
		public void SchrijfNaarModel(DhDbObject StramienObject)
		{
			DhItemOpbouw lOpbouwItem = DhStramienDb.ZekerOpbouwRelatie(StramienObject, "sub " + mNaam, null);
			DhRelatie lRelatie = lOpbouwItem.Relatie;
			// An existing relation is cleared rather than replaced, so the item keeps its relation
			// object while the id list is rebuilt from scratch.
			if (lRelatie == null)
			{
				lRelatie = new DhRelatie();
				lOpbouwItem.Relatie = lRelatie;
			}
			else
			{
				lRelatie.Clear();
			}
			foreach (DhGebouw g in mMogelijkeGebouwen)
			{
				// Ids come from BouwObject, not from g.ObjectId, and buildings without a
				// BouwObject are left out of the relation.
				if (g.BouwObject != null) lRelatie.Add(g.BouwObject.ObjectId);
			}
			lOpbouwItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
			// plaatsing
			DhItemEigenschap lItemPl = DhStramienDb.ZekerItem(StramienObject, lOpbouwItem.Naam + " plaatsing", eItemWaardeType.DhString, "", null);
			lItemPl.Waarde = mPlaatsing.ToString();
			lItemPl.WijzigStatus = eWijzigStatus.DhGewijzigd;
			// parameters
			mParameters.SchrijfNaarModel(StramienObject, lOpbouwItem.Naam + " ");
		}
		public void VerwijderUitModel(DhDbObject StramienObject)
		{
			// Items are found through the current name, so it must still match the name used when
			// the relation was written.
			DhItemOpbouw lOpbouwItem = DhStramienDb.ZekerOpbouwRelatie(StramienObject, "sub " + mNaam, null);
			StramienObject.VerwijderItem(lOpbouwItem);
			DhItemEigenschap lItemPl = DhStramienDb.ZekerItem(StramienObject, lOpbouwItem.Naam + " plaatsing", eItemWaardeType.DhString, "", null);
			StramienObject.VerwijderItem(lItemPl);
			mParameters.VerwijderUitModel(StramienObject, lOpbouwItem.Naam + " ");
		}
	}
}
