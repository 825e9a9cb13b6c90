using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;
using DhAppDhInfoLos;
using LorsaLin;

namespace DhObject
{
	/// <summary>
	/// Datahandling object met lijst met referenties naar andere objecten.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAbsoluteReferentieLijst : DhReferentieLijst
	{
        /// <summary>
        /// Element name used to write and to check the XML node of this list.
        /// </summary>
        private static string mKlasseNaam = "DhObject.DhAbsoluteReferentieLijst";


		
		#region Constructoren

		/// <summary>
		/// Defaultconstructor.
		/// </summary>
		public DhAbsoluteReferentieLijst()
			: base()
		{
		}

        /// <summary>
        /// Copyconstructor.
        /// </summary>
        public DhAbsoluteReferentieLijst(DhAbsoluteReferentieLijst Object)
            : base(Object)
        {
        }

        /// <summary>
        /// Constructor met capaciteit.
        /// </summary>
		public DhAbsoluteReferentieLijst(int Aantal)
			: base(Aantal)
		{
		}
		#endregion
		
		
		#region Functies

        /// <summary>
        /// Geeft het DhAbsoluteReferentie object op de opgegeven positie in de lijst.
        /// </summary>
        [IndexerName("DhAbsoluteReferentie")]
        public new DhAbsoluteReferentie this[int Index]
        {
            get
            {
                return base[Index] as DhAbsoluteReferentie;
            }
            set
            {
                base[Index] = value;
            }
        }


        /// <summary>
        /// Geeft het laatste object in de lijst.
        /// </summary>
        public new DhAbsoluteReferentie Last
        {
            get
            {
                return base[Count-1] as DhAbsoluteReferentie;
            }
            set
            {
                base[Count-1] = value;
            }
        }

        /// <summary>
        /// Geeft de index positie van het eerste DhAbsoluteReferentie object dat gelijk is aan de opgegeven referentie.
        /// </summary>
        /// <param name="Referentie">DhAbsoluteReferentie object</param>
        /// <returns>Index in lijst, -1 als object niet in lijst</returns>
        public int IndexOf(DhAbsoluteReferentie Referentie)
        {
            for (int i = 0; i < Count; i++)
            {
				// This calls DhAbsoluteReferentie.Equals, so item id, indication and base data all
				// have to match.
				if(this[i].Equals(Referentie))
					return i;
            }
			return -1;
        }
		
		/// <summary>
        /// Voegt een DhAbsoluteReferentie object toe aan het eind de lijst.
        /// </summary>
        /// <param name="Object">DhAbsoluteReferentie object</param>
        /// <returns>Index in lijst</returns>
        public new virtual int Add(DhAbsoluteReferentie Object)
        {
			return base.Add(Object);
        }

        /// <summary>
        /// Voegt de DhAbsoluteReferentie objecten uit een andere lijst aan het eind van de lijst toe.
        /// </summary>
        /// <param name="Objecten">Collectie van DhAbsoluteReferentie objecten</param>
		public new virtual void AddRange(DhAbsoluteReferentieLijst Objecten)
        {
			base.AddRange(Objecten);
		}


		/// <summary>
		/// Voegt een aantal DhAbsoluteReferentie objecten uit een andere lijst aan het eind van de lijst toe.
		/// </summary>
		/// <param name="Objecten">Collectie van DhAbsoluteReferentie objecten</param>
		/// <param name="StartIndex">Te kopieren objecten in toe te voegen lijst start index</param>
		/// <param name="Aantal">Aantal te kopieren objecten</param>
        public new virtual void AddRange(DhAbsoluteReferentieLijst Objecten, int StartIndex, int Aantal)
		{
			for (int i = 0; i < Aantal; i++)
			{
				// Goes straight to the base Add, so an override of Add in a subclass is not called
				// for these elements.
				base.Add(Objecten[StartIndex+i]);
			}
		}
		
		/// <summary>
        /// Voegt een DhAbsoluteReferentie object toe aan deze lijst.
        /// </summary>
        /// <param name="Index">Index in lijst</param>
        /// <param name="Object">DhAbsoluteReferentie object</param>
        public new virtual void Insert(int Index, DhAbsoluteReferentie Object)
        {
			base.Insert(Index, Object);
        }

		/// <summary>
		/// Voegt een aantal DhAbsoluteReferentie objecten uit een andere lijst in deze lijst in op een opgegeven positie.
		/// </summary>
		/// <param name="Index">Invoeg positie</param>
		/// <param name="Objecten">Collectie van DhAbsoluteReferentie objecten</param>
		/// <param name="StartIndex">Te kopieren objecten in toe te voegen lijst start index</param>
		/// <param name="Aantal">Aantal te kopieren objecten</param>
        public void InsertRange(int Index, DhAbsoluteReferentieLijst Objecten, int StartIndex, int Aantal)
        {
			for (int i = 0; i < Aantal; i++)
			{
				base.Insert(Index+i, Objecten[StartIndex+i]);
			}
        }

        /// <summary>
        /// Verwijder een DhAbsoluteReferentie object uit de lijst.
        /// </summary>
        /// <param name="Referentie">DhAbsoluteReferentie object</param>
        public void Remove(DhAbsoluteReferentie Referentie)
        {
			int Index = IndexOf(Referentie);
			if (Index < 0)
			{
				// Removing a reference that is not in the list is an error, not a silent no-op.
				throw new LorsaLin.DhException("Te verwijderen absolute referentie bestaat niet");
			}
            RemoveAt(Index);
        }

		/// <summary>
		/// Vergelijk de inhoud van twee context objecten.
		/// </summary>
		/// <param name="Obj">Te vergelijken context object</param>
		/// <returns>Waar als objecten gelijk</returns>
		public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
		{
			// Obj has to be a DhAbsoluteReferentieLijst; any other type is a wrong call, not a
			// mismatch.
			if (!(Obj is DhAbsoluteReferentieLijst))
			{
				throw new LorsaLin.DhException ("Illegale aanroep van DhAbsoluteReferentieLijst.ContextEquals");
			}

			DhAbsoluteReferentieLijst Lijst = Obj as DhAbsoluteReferentieLijst;
			
			if (Lijst.Count != Count)
			{
				return false;
			}
			
			for (int i = 0; i < Lijst.Count; i++)
			{
				if (!this[i].ContextEquals(Lijst[i]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Maak een kopie van dit context object.
		/// </summary>
		/// <returns>Kopie van dit context object</returns>
		public override LorsaLin.IDhBasisObject ContextCopy()
		{
			DhAbsoluteReferentieLijst Obj = new DhAbsoluteReferentieLijst(Count);

			for(int i=0; i<Count; i++)
			{
				// The copy is made with the same capacity and filled in the same order, so
				// ContextEquals compares by position.
				Obj.Add(this[i].ContextCopy() as DhReferentie);
			}			
			return Obj;
		}

		/// <summary>
		/// Vervang de inhoud van dit context object door het opgegeven context object.
		/// </summary>
		/// <param name="Obj">Dit object wordt vervangen door het in Obj opgegeven object</param>
		public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
		{
			if (!(Obj is DhAbsoluteReferentieLijst))
			{
				throw new LorsaLin.DhException ("Illegale aanroep van DhAbsoluteReferentieLijst.ContextReplace");
			}

			DhAbsoluteReferentieLijst Lijst = Obj as DhAbsoluteReferentieLijst;
			
			// Replacement is done per position in place. Surplus elements are removed and
			// missing elements are added as copies from Lijst.
			while (Count > Lijst.Count)
			{
				RemoveAt(Count - 1);
			}
			for (int i = 0; i < Count; i++)
			{
				this[i].ContextReplace(Lijst[i]);
			}
			for (int i = Count; i < Lijst.Count; i++)
			{
				Add(Lijst[i].ContextCopy() as DhAbsoluteReferentie);
			}
		}

		/// <summary>
		/// Schrijft dit object naar een BinaryWriter.
		/// </summary>
		/// <param name="Bestand">BinaryWriter</param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int Versienummer = 1;	// Versie 1
			Bestand.Write(Versienummer);

			base.Write(Bestand);
		}
		
		/// <summary>
		/// Leest dit object vanuit een BinaryReader.
		/// </summary>
		/// <param name="Bestand">BinaryReader</param>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Versienummer = Bestand.ReadInt32();

			if (Versienummer < 1 || Versienummer > 1)
			{
				throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhAbsoluteReferentieLijst");
			}
			
			if (Versienummer >= 1)
			{
				base.Read(Bestand);
			}
		}
		
		/// <summary>
		/// Schrijft dit object naar XML.
		/// </summary>
		/// <param name="ParentNode">XML parent node</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);
		}

		/// <summary>
		/// Leest dit object vanuit XML.
		/// </summary>
		/// <param name="Node">XML node</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement XMLver = DhXml.XmlGetElement(Node);
			int Versienummer = DhXml.XmlReadVersion(XMLver, 1, mKlasseNaam);
			if (Versienummer >= 1)
			{
				base.XmlRead(XMLver.ChildNodes[0]);
			}
		}
		
		/// <summary>
		/// Filter de direct/indirect gegenereerde objecten uit absolute referenties, afhankelijk van het meegegeven DhItemLijst.
		/// </summary>
		/// <param name="DeelObjectItems">Actieve DhItemLijst</param>
		/// <param name="DeelObjecten">Actieve DhDbObjectenLijst</param>
		public DhItemLijst FilterDeelObjectItems(DhItemLijst DeelObjectItems, DhDbObjectenLijst DeelObjecten)
		{
			DhItemLijst Items = new DhItemLijst();
			
			for (int i = 0; i < Count; i++)
			{
				// An empty item id means the reference points to the whole object. The item is
				// then taken from the same position as the object in DeelObjecten, so both lists
				// must be parallel.
				if (this[i].ItemId == Guid.Empty)
				{
					int index = DeelObjecten.IndexOf(this[i].ObjectId);
					
					if (index >= 0)
					{
						Items.Add(DeelObjectItems[index]);
					}
				}
				else
				{
					int Index = DeelObjectItems.IndexOf(this[i].ItemId);

					// The item has to belong to the referenced object too, so an item id that
					// matches under another object is skipped.
					if (Index >= 0 && DeelObjectItems[Index].ObjectId == this[i].ObjectId)
					{
						Items.Add(DeelObjectItems[Index]);
					}
				}
			}

			return Items;
		}
		
		/// <summary>
		/// Geeft de index van de eerste absolute referentie in deze lijst die wijst naar de opgegeven item.
		/// </summary>
		/// <param name="Item">Item waarvoor met een absolute referentie moet worden gezocht</param>
		/// <returns>Index positie in deze lijst; -1 als niet gevonden</returns>
		public int IndexOfItem(DhItem Item)
		{
			// Item must have a DbObject; both its id and the item id have to match.
			Guid ObjectId = Item.DbObject.ObjectId;

			for (int i = 0; i < Count; i++)
			{
				if (this[i].ItemId == Item.ObjectId && this[i].ObjectId == ObjectId)
				{
					return i;
				}
			}
					
			return -1;
		}

		/// <summary>
		/// Adds Ref only when no equal reference exists yet and returns the index of the existing
		/// or the new reference.
		/// </summary>
		public int VoegReferentieEventueelToe(DhAbsoluteReferentie Ref)
		{
			int index = IndexOf(Ref);
			if (index < 0)
			{
				index = Add(Ref);
			}
			return index;
		}

		#endregion		
	}
}
