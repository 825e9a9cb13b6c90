using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using LorsaLin;
using DhAppDhInfoLos;
using DorviNo;
using DhDbData;
using System.Diagnostics;

namespace DhObject
{
	/// <summary>
	/// Bevat een groep &lt;Bouwkundig Object>
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhDbObjecten: DhBasisObjecten
	{
		//Lezen van objecten moet synchroon, eerst krijg je niks en later alles
		private static readonly object mLockObject = new Object();
		private static TimeSpan mLockObjectWachtTijd = new TimeSpan();
		private const string mKlasseNaam = "DhObject.DhDbObjecten";
		
		/// <summary>
		/// Constructor
		/// </summary>
		public DhDbObjecten()
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object"></param>
        public DhDbObjecten(DhDbObjecten Object)
            : base(Object)
		{
            // The base copy leaves the objects' parent unset, so every object is pointed back at
            // this new collection.
            ZetDbObjectOuder();
		}

		#region" Write / Read "

		/// <summary>
		/// Save opj data
		/// </summary>
		/// <param name="Bestand">File to save to</param>
		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 2;
			Bestand.Write(Versie);

			base.Write(Bestand);
        }
		
		/// <summary>
		/// Load obj data
		/// </summary>
		/// <param name="Bestand">Te lezen file</param>
		public override void Read(BinaryReader Bestand)
		{
			// Version 1 files hold the full object list inline, written by class name. Version 2
			// hands the list to the base class.
			int Versie = Bestand.ReadInt32();
			if(Versie <1 || Versie > 2)
			{
				throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhDbObjecten");
			}
			else if (Versie ==1)
			{
				// In a version 1 file the embedded base-collection version must be exactly 1.
				if (Bestand.ReadInt32()!=1)
				{
					throw new LorsaLin.DhException("Versienummer bij lezen van DhBasisObjecten onjuist");
				}
				// Version 1 replaces the contents; objects already in the set are discarded first.
				this.Clear();

				int Aantal = Bestand.ReadInt32();
				for(int i = 0; i<Aantal; i++)
				{
					string Klasse=Bestand.ReadString();
					DhDbObject Object = null;

					// An instance record is written under the class name DhObject.DhInstantie but
					// is read as an instance definition.
					if (Klasse =="DhObject.DhInstantie")
					{
						Object = new DhInstantieDefinitie();
					}
					else
					{
						DhDbKlasseEnum Enum = VanKlasseNaamNaarEnum(Klasse);
						// Every version 1 record except DhModelInfo carries its own version int
						// before its data. It is read and dropped here so the object's Read starts
						// at its own fields.
						if (Enum != DhDbKlasseEnum.mDhModelInfo)
							Bestand.ReadInt32();	//Lees versie
						Object = DhModel.MaakObject(Enum);
					}
					Object.Read(Bestand);
					// Add goes through the model when the parent is a DhModel, so objects read
					// here are registered there and not only stored locally.
					Add(Object);
				}

				// After the list, a version 1 file holds the base-object header: version 3
				// followed by a 16-byte Guid.
				int VersieBasisObject = Bestand.ReadInt32();
				if (VersieBasisObject != 3)
					throw new LorsaLin.DhException("Versienummer bij lezen van DhBasisObject onjuist");

				// The parent is cleared while the id is set, so the change is not passed on to the
				// model, and is restored afterwards.
				DhBasisObject lOuder = Ouder;
				Ouder = null;	//Parent wordt gezet bij toevoegen aan model
				ObjectId = new Guid(Bestand.ReadBytes(16));
				Ouder = lOuder;
			}
			
			// The version 1 branch above does not return, so only version 2 reaches base.Read.
			if (Versie >=2)
			{
                base.Read(Bestand);
                ZetDbObjectOuder();
            }
		}

		#endregion
		#region" Object beheer "

		/// <summary>
		/// Locktijd
		/// </summary>
		public static TimeSpan LockTijd
		{
			get
			{
				lock (mLockObject)
				{
					// The total is copied under the static lock. The indexer adds to it under
					// lock(this), so the two are not synchronised with each other.
					return TimeSpan.FromMilliseconds(mLockObjectWachtTijd.TotalMilliseconds);
				}
			}
		}
		/// <summary>
		/// Object met gegeven id
		/// </summary>
		new public DhDbObject this[System.Guid Id]
		{
			get
			{
				DhDbObject Object = base[Id] as DhDbObject;
				if (Object == null && Ouder != null)
				{
					// Only the wait for the lock is timed. The elapsed time is added to a static
					// total, so LockTijd reports the summed wait of every DhDbObjecten instance
					// together.
					Stopwatch lWatch = new Stopwatch();
					lWatch.Start();
					// Double-checked lookup: the object is looked up once without a lock and again
					// after taking it, so two threads missing the same id load it only once and
					// the second one finds it already present.
					lock (this)
					{
						lWatch.Stop();
						mLockObjectWachtTijd = mLockObjectWachtTijd.Add(lWatch.Elapsed);
						Object = base[Id] as DhDbObject;
						if (Object == null && Ouder != null)
						{
							// The object's parent is cast to DhModel with no check; any non-null
							// parent here must be a DhModel.
							DhModel lModel = Ouder as DhModel;

							// An id that the model marks as removed returns null at once and is
							// never fetched from the database or the source model.
							if (lModel.IsObjectVerwijderd(Id))
							{
								return null;
							}
							else
							{
								//Niet in DB aanwezig: niet uitlezen, want gaat toch fout
								if (!lModel.IsCompleet)
								{ 
									// The database is read only while the model is not complete; a
									// complete model has no objects outside memory to fetch.
									Object = lModel.LeesObjectUitDb(Id);
								}
								
								// The source model is the last fallback and is also tried when the
								// database read returned null.
								if (Object == null && lModel.BronModel != null)
								Object = lModel.BronModel[Id];
							}
						}
					}
				}
				// Null when the id is unknown everywhere, or when there is no parent and the
				// object is not already in the set.
				return Object;
			}
			set
			{
				base[Id] = value;
				// The parent is set after storing the value; a null value throws here, after it
				// has already been stored.
				value.Ouder = this;
			}
		}

		/// <summary>
		/// Add
		/// </summary>
		/// <param name="obj"></param>
        public void Add(DhDbObject obj)
        {
            // Under a model, adding and removing go through the model, which also keeps its own
            // registration up to date. With no model parent, only the local set changes.
            DhModel lModel = Ouder as DhModel;
            if (lModel == null)
            {
                AddOnly(obj);
            }
            else
            {
                lModel.VoegObjectToe(obj);
            }
		}

		/// <summary>
		/// Add Range
		/// </summary>
		/// <param name="objs"></param>
        public void AddRange(DhDbObjecten objs)
        {
            DhModel lModel = Ouder as DhModel;
            if (lModel == null)
            {
                // The parent is reset on this collection's objects, which include the objects
                // that were just added, so they now point at this collection.
                base.AddRange(objs); ZetDbObjectOuder();
            }
            else
            {
                foreach (DhDbObject Obj in objs)
                {
                    lModel.VoegObjectToe(Obj);
                }
            }
        }

        /// <summary>
        /// Stores without informing the model. The parent is set before the object is added so the
        /// object can reach its owner as soon as it is in the set.
        /// </summary>
        internal void AddOnly(DhDbObject DbObject)
        {
            //Ouder is nog niet gezet bij toevoegen objecten aan instantie!!!!
            //Dit gaat later fout, want object kan geen ouder ophalen
            DbObject.Ouder = this;
            base.Add(DbObject);
        }

		/// <summary>
		/// Remove
		/// </summary>
		/// <param name="ObjectId"></param>
        public override void Remove(Guid ObjectId)
        {
            DhModel lModel = Ouder as DhModel;
            if (lModel == null)
            {
                RemoveOnly(ObjectId);
            }
            else
            {
                lModel.VerwijderObject(ObjectId);
            }
        }

        /// <summary>
        /// Removes only from the local set; the model is not told.
        /// </summary>
        internal void RemoveOnly(Guid ObjectId)
        {
            base.Remove(ObjectId);
        }

		#endregion
		#region" XML I/O "

		/// <summary>
		/// Schrijf waarden van het object naar XML
		/// </summary>
		/// <param name="ParentNode">Node waaronder het basisobject naar XML geschreven dient te worden</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement lPropertyNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(lPropertyNode, 1);

			base.XmlWrite(lPropertyNode);
		}
		/// <summary>
		/// Lees waarden van het object uit XML
		/// </summary>
		/// <param name="Node">Node waarvan het basisobject waarden uit XML gelezen dient te worden</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement lPropertyNode = DhXml.XmlGetElement(Node);

			// Version 1 keeps the list as the first child of the class element, so the base reads
			// that child.
			if (DhXml.XmlReadVersion(lPropertyNode, 1, mKlasseNaam) >= 1)
			{
                base.XmlRead(lPropertyNode.ChildNodes[0]);
                ZetDbObjectOuder();
            }
		}

		private void ZetDbObjectOuder()
		{
			foreach (DhDbObject lObject in this)
			{
				lObject.Ouder = this;
			}
		}

		#endregion
		#region" Private functies "

		/// <summary>
		/// Maps a stored class name to the enum used to create objects when reading version 1. Any
		/// name not in this list throws, so a new class needs a case here.
		/// </summary>
		private DhDbKlasseEnum VanKlasseNaamNaarEnum(string KlasseNaam)
		{
			switch (KlasseNaam)
			{
				case "DhObject.DhAfwerking":								{ return DhDbKlasseEnum.mDhAfwerking; }
				case "DhObject.DhAfwerksysteem":							{ return DhDbKlasseEnum.mDhAfwerksysteem; }
				case "DhObject.DhAktiviteit":								{ return DhDbKlasseEnum.mDhAktiviteit; }
				case "DhObject.DhBedrijf":									{ return DhDbKlasseEnum.mDhBedrijf; }
				case "DhObject.DhBouwdeel":									{ return DhDbKlasseEnum.mDhBouwdeel; }
				case "DhObject.DhComplex":									{ return DhDbKlasseEnum.mDhComplex; }
				case "DhObject.DhConstructie":								{ return DhDbKlasseEnum.mDhConstructie; }
				case "DhObject.DhGat":										{ return DhDbKlasseEnum.mDhGat; }
				case "DhObject.DhKnooplijn":								{ return DhDbKlasseEnum.mDhKnooplijn; }
				case "DhObject.DhMateriaal":								{ return DhDbKlasseEnum.mDhMateriaal; }
				case "DhObject.DhMaterieel":								{ return DhDbKlasseEnum.mDhMaterieel; }
				case "DhObject.DhOnderdeel":								{ return DhDbKlasseEnum.mDhOnderdeel; }
				case "DhObject.DhPerceel":									{ return DhDbKlasseEnum.mDhPerceel; }
				case "DhObject.DhPerceelgroep":								{ return DhDbKlasseEnum.mDhPerceelgroep; }
				case "DhObject.DhPersoon":									{ return DhDbKlasseEnum.mDhPersoon; }
				case "DhObject.DhRuimte":									{ return DhDbKlasseEnum.mDhRuimte; }
				case "DhObject.DhRuimtegroep":								{ return DhDbKlasseEnum.mDhRuimtegroep; }
				case "DhObject.DhSfeerFenomeen":							{ return DhDbKlasseEnum.mDhSfeerFenomeen; }
				case "DhObject.DhModelInfo":								{ return DhDbKlasseEnum.mDhModelInfo; }
				case "DhObject.DhAfwerkingUiterlijk":						{ return DhDbKlasseEnum.mDhAfwerkingUiterlijk; }
				case "DhObject.DhAfwerkingSoortType":						{ return DhDbKlasseEnum.mDhAfwerkingSoortType; }
				case "DhObject.DhAfwerkingKenmerk":							{ return DhDbKlasseEnum.mDhAfwerkingKenmerk; }
				case "DhObject.DhAfwerksysteemKenmerk":						{ return DhDbKlasseEnum.mDhAfwerksysteemKenmerk; }
				case "DhObject.DhAfwerksysteemSoort":						{ return DhDbKlasseEnum.mDhAfwerksysteemSoort; }
				case "DhObject.DhAfwerksysteemOpbouw":						{ return DhDbKlasseEnum.mDhAfwerksysteemOpbouw; }
				case "DhObject.DhAktiviteitSoort":							{ return DhDbKlasseEnum.mDhAktiviteitSoort; }
				case "DhObject.DhAktiviteitKenmerk":						{ return DhDbKlasseEnum.mDhAktiviteitKenmerk; }
				case "DhObject.DhBedrijfNaam":								{ return DhDbKlasseEnum.mDhBedrijfNaam; }
				case "DhObject.DhBedrijfFunctie":							{ return DhDbKlasseEnum.mDhBedrijfFunctie; }
				case "DhObject.DhBedrijfSoort":								{ return DhDbKlasseEnum.mDhBedrijfSoort; }
				case "DhObject.DhBouwdeelKenmerk":							{ return DhDbKlasseEnum.mDhBouwdeelKenmerk; }
				case "DhObject.DhBouwdeelVorm":								{ return DhDbKlasseEnum.mDhBouwdeelVorm; }
				case "DhObject.DhStapelNaam":								{ return DhDbKlasseEnum.mDhStapelNaam; }
				case "DhObject.DhBouwdeelSoort":							{ return DhDbKlasseEnum.mDhBouwdeelSoort; }
				case "DhObject.DhComplexSoort":								{ return DhDbKlasseEnum.mDhComplexSoort; }
				case "DhObject.DhComplexOpbouw":							{ return DhDbKlasseEnum.mDhComplexOpbouw; }
				case "DhObject.DhConstructieSoortType":						{ return DhDbKlasseEnum.mDhConstructieSoortType; }
				case "DhObject.DhConstructieKenmerk":						{ return DhDbKlasseEnum.mDhConstructieKenmerk; }
				case "DhObject.DhConstructieVorm":							{ return DhDbKlasseEnum.mDhConstructieVorm; }
				case "DhObject.DhConstructieSoort":							{ return DhDbKlasseEnum.mDhConstructieSoort; }
				case "DhObject.DhGatKenmerk":								{ return DhDbKlasseEnum.mDhGatKenmerk; }
				case "DhObject.DhGatVorm":									{ return DhDbKlasseEnum.mDhGatVorm; }
				case "DhObject.DhGatSoortType":								{ return DhDbKlasseEnum.mDhGatSoortType; }
				case "DhObject.DhGatSoort":									{ return DhDbKlasseEnum.mDhGatSoort; }
				case "DhObject.DhKnooplijnOpbouw":							{ return DhDbKlasseEnum.mDhKnooplijnOpbouw; }
				case "DhObject.DhKnooplijnKenmerk":							{ return DhDbKlasseEnum.mDhKnooplijnKenmerk; }
				case "DhObject.DhKnooplijnSoortType":						{ return DhDbKlasseEnum.mDhKnooplijnSoortType; }
				case "DhObject.DhKnooplijnSoort":							{ return DhDbKlasseEnum.mDhKnooplijnSoort; }
				case "DhObject.DhMateriaalKenmerk":							{ return DhDbKlasseEnum.mDhMateriaalKenmerk; }
				case "DhObject.DhVorm":										{ return DhDbKlasseEnum.mDhVorm; }
				case "DhObject.DhMateriaalSoort":							{ return DhDbKlasseEnum.mDhMateriaalSoort; }
				case "DhObject.DhGrondstof":								{ return DhDbKlasseEnum.mDhGrondstof; }
				case "DhObject.DhMaterieelKenmerk":							{ return DhDbKlasseEnum.mDhMaterieelKenmerk; }
				case "DhObject.DhMaterieelSoort":							{ return DhDbKlasseEnum.mDhMaterieelSoort; }
				case "DhObject.DhMaterieelVorm":							{ return DhDbKlasseEnum.mDhMaterieelVorm; }
				case "DhObject.DhOnderdeelSoort":							{ return DhDbKlasseEnum.mDhOnderdeelSoort; }
				case "DhObject.DhOnderdeelKenmerk":							{ return DhDbKlasseEnum.mDhOnderdeelKenmerk; }
				case "DhObject.DhPatroonOpbouw":							{ return DhDbKlasseEnum.mDhPatroonOpbouw; }
				case "DhObject.DhPasVorm":									{ return DhDbKlasseEnum.mDhPasVorm; }
				case "DhObject.DhPerceelOpbouw":							{ return DhDbKlasseEnum.mDhPerceelOpbouw; }
				case "DhObject.DhPerceelSoort":								{ return DhDbKlasseEnum.mDhPerceelSoort; }
				case "DhObject.DhPerceelgroepOpbouw":						{ return DhDbKlasseEnum.mDhPerceelgroepOpbouw; }
				case "DhObject.DhPerceelgroepSoort":							{ return DhDbKlasseEnum.mDhPerceelgroepSoort; }
				case "DhObject.DhDiscipline":								{ return DhDbKlasseEnum.mDhDiscipline; }
				case "DhObject.DhPersoonNaam":								{ return DhDbKlasseEnum.mDhPersoonNaam; }
				case "DhObject.DhPersoonKenmerk":							{ return DhDbKlasseEnum.mDhPersoonKenmerk; }
				case "DhObject.DhRuimteOpbouw":								{ return DhDbKlasseEnum.mDhRuimteOpbouw; }
				case "DhObject.DhRuimteSoort":								{ return DhDbKlasseEnum.mDhRuimteSoort; }
				case "DhObject.DhRuimteKenmerk":							{ return DhDbKlasseEnum.mDhRuimteKenmerk; }
				case "DhObject.DhRuimteSoortType":							{ return DhDbKlasseEnum.mDhRuimteSoortType; }
				case "DhObject.DhRuimtegroepOpbouw":						{ return DhDbKlasseEnum.mDhRuimtegroepOpbouw; }
				case "DhObject.DhRuimtegroepKenmerk":						{ return DhDbKlasseEnum.mDhRuimtegroepKenmerk; }
				case "DhObject.DhRuimtegroepSoort":							{ return DhDbKlasseEnum.mDhRuimtegroepSoort; }
				case "DhObject.DhRuimtegroepSoortType":						{ return DhDbKlasseEnum.mDhRuimtegroepSoortType; }
				case "DhObject.DhSfeerFenomeenKenmerk":						{ return DhDbKlasseEnum.mDhSfeerFenomeenKenmerk; }
				case "DhObject.DhSfeerFenomeenSoort":						{ return DhDbKlasseEnum.mDhSfeerFenomeenSoort; }

				default:
				{
					throw new LorsaLin.DhException("Onbekende klasse bij inlezen van bouwkundige objecten");
				}
			}		
		}

		#endregion
	}

	/// <summary>
	/// Lijst van references naar &lt;DhDbObject>
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhDbObjectenLijst: DhBasisObjectenLijst
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DhDbObjectenLijst()
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object"></param>
		public DhDbObjectenLijst(DhDbObjectenLijst Object)
            : base(Object)
		{			
		}

		/// <summary>
		/// Constructor met initiele grootte
		/// </summary>
		/// <param name="Aantal"></param>
		public DhDbObjectenLijst(int Aantal)
            : base(Aantal)
		{
		}

		/// <summary>
		/// Constructor op basis van een lijst met id's en het model waarin de objecten opgezocht dienen te worden
		/// </summary>
		/// <param name="Model"></param>
		/// <param name="Ids"></param>
		public DhDbObjectenLijst(DhModel Model, DhBasisGuidLijst Ids) : base(Ids.Count)
		{
			// Ids the model cannot resolve are added as null entries, so the list always has
			// Ids.Count entries, in the same order.
			for (int i = 0;i <Ids.Count; i++)
			{
				Add(Model[Ids[i]]);
			}
		}

		/// <summary>
		/// Object met gegeven index
		/// </summary>
		new public DhDbObject this[int Index]
		{
			get 
			{
				return base[Index] as DhDbObject;
			}
			set
			{
				base[Index] = value;
			}
		}

		/// <summary>
		/// Object met gegeven id
		/// </summary>
		new public DhDbObject this[Guid ObjectId]
		{
			get 
			{
				// Returns the first match; later duplicates of the same id are neither returned
				// nor replaced.
				int i = IndexOf(ObjectId);
				if(i<0) 
				{
					return null;
				}
				return base[i] as DhDbObject;
			}
			set
			{
				int i = IndexOf(ObjectId);
				if(i<0)
				{
					throw new LorsaLin.DhException("Object niet gevonden in array");
				}
				base[i] =value;
			}
		}

		/// <summary>
		/// Laatste item
		/// </summary>
		new public DhDbObject Last
		{
			get
			{
				// Throws on an empty list, because Count-1 is -1.
				return base[Count-1] as DhDbObject;
			}
			set
			{
				base[Count-1] = value;
			}
		}

		/// <summary>
		/// Voeg Object self toe aan het eind van de lijst, geeft de index van het nieuw toegevoegde item terug
		/// </summary>
		/// <param name="Object"></param>
		new public int Add(DhDbObject Object)
		{
			return base.Add(Object);
		}

		/// <summary>
		/// Voegt de objecten &lt;self> Objecten toe aan het einde van de lijst
		/// </summary>
		new public void AddRange(DhDbObjectenLijst Objecten)
		{
			base.AddRange(Objecten);
		}
		/// <summary>
		/// Kopie van de Objecten waaruit een bereik beschikbaar gesteld wordt	
		/// </summary>
		public void AddRange(DhDbObjectenLijst Objecten, int StartIndex, int Aantal)
		{
			// Adds from StartIndex up to StartIndex+Aantal-1 without checking; a range past the
			// end of the source throws part way, after earlier items have been added.
			for(int i = 0; i < Aantal; i++)
			{
				base.Add(Objecten[StartIndex+i]);
			}
		}

		/// <summary>
		/// Voeg het object &lt;self> Object toe aan de lijst, geeft de index van het object in de lijst terug
		/// </summary>
		/// <param name="Object"></param>
		new public int AddUnique(DhDbObject Object)
		{
			return base.AddUnique(Object);
		}

		/// <summary>
		/// Voegt de objecten &lt;self> Objecten toe aan de lijst, voegt alleen objecten toe die nog niet in de lijst voorkomen
		/// </summary>
		/// <param name="Objecten"></param>
		new public void AddUniqueRange(DhDbObjectenLijst Objecten)
		{
			base.AddUniqueRange(Objecten);
		}
		/// <summary>
		/// Voegt de objecten &lt;self> Objecten toe aan de lijst, voegt alleen objecten toe die nog niet in de lijst voorkomen
		/// </summary>
		/// <param name="Objecten"></param>
		new public void AddUniqueRange(DhDbObjectenLijst Objecten, int StartIndex, int Aantal)
		{
			base.AddUniqueRange(Objecten, StartIndex, Aantal);
		}
		/// <summary>
		/// Voegt het object &lt;self> Object toe aan de lijst op plaats Index
		/// </summary>
		/// <param name="Index"></param>
		/// <param name="Object"></param>
		new public void Insert(int Index, DhDbObject Object)
		{
			base.Insert(Index, Object);
		}

		/// <summary>
		/// Voegt de objecten &lt;self> Objecten toe aan de lijst op plaats index
		/// </summary>
		/// <param name="Index"></param>
		/// <param name="Objecten"></param>
		/// <param name="StartIndex"></param>
		/// <param name="Aantal"></param>
		new public void InsertRange(int Index, DhDbObjectenLijst Objecten, int StartIndex, int Aantal)
		{
			// The Insert index grows by one each time, so the inserted items keep their source
			// order. For example, index 2 with 3 items puts them at 2, 3 and 4.
			for(int i = 0; i <Aantal; i++)
			{
				base.Insert(Index + i, Objecten[StartIndex + i]);
			}
		}

		/// <summary>
		/// Geeft aan of de context van elk object gelijk is aan die van het overeenkomstige object in Obj
		/// </summary>
		/// <param name="Obj"></param>
		/// <returns></returns>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhDbObjectenLijst))
			{
				throw new DhException("Illegale aanroep van DhDbObjectenLijst.ContextEquals");
			}
			DhDbObjectenLijst Array = Obj as DhDbObjectenLijst;

			// Lists of different length are never equal. Equal-length lists are compared position
			// by position, so the order matters.
			if (Array.Count != Count)
				return false;

			for (int i = 0; i < Array.Count; i++)
				if (!this[i].ContextEquals(Array[i]))
					return false;
			return true;
		}
		
		/// <summary>
		/// Maakt een kopie van context
		/// </summary>
		/// <returns></returns>
		public override IDhBasisObject ContextCopy()
		{
			DhDbObjectenLijst lNew = new DhDbObjectenLijst(Count);
			for (int i = 0; i < Count; i++)
				lNew.Add(this[i].ContextCopy() as DhDbObject);
			return lNew;
		}
		
		///<summary>
		/// Vervangt de context van &lt;self> Obj
		/// </summary>
		/// <param name="Obj">Object waarvan de inhoud dient te worden overgedragen</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhDbObjectenLijst))
			{
				throw new DhException("Illegale aanroep van DhDbObjectenLijst.ContextReplace");
			}
			DhDbObjectenLijst Array = Obj as DhDbObjectenLijst;

			// Loops over this list's Count; the argument must have at least as many items or the
			// indexer fails.
			for (int i = 0; i < Count; i++)
			{
				this[i].ContextReplace(Array[i]);
			}
		}

		#region" Write / Read "

		/// <summary>
		/// Save obj data
		/// </summary>
		/// <param name="Bestand">File to save to</param>
		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);

			base.Write(Bestand);
		}
		
		/// <summary>
		/// Load obj data
		/// </summary>
		/// <param name="Bestand">Te lezen file</param>
		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if(Versie <1 || Versie > 1)
			{
				throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhDbObjectenLijst");
			}
			if (Versie >=1)
			{
				base.Read(Bestand);
			}
		}

		#endregion

		#region" XML I/O "

		private static string mKlasseNaam = "DhObject.DhDbObjectenLijst";

		/// <summary>
		/// Schrijf waarden van het object naar XML
		/// </summary>
		/// <param name="ParentNode">Node waaronder het basisobject naar XML geschreven dient te worden</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement lPropertyNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(lPropertyNode, 1);

			base.XmlWrite(lPropertyNode);
		}

		/// <summary>
		/// Lees waarden van het object uit XML
		/// </summary>
		/// <param name="Node">Node waarvan het basisobject waarden uit XML gelezen dient te worden</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement lPropertyNode = DhXml.XmlGetElement(Node);

			if (DhXml.XmlReadVersion(lPropertyNode, 1, mKlasseNaam) >= 1)
			{
				base.XmlRead(lPropertyNode.ChildNodes[0]);
			}
		}

		#endregion

		/// <summary>
		/// Geeft de lijst van items terug die in elk object voorkomt (maar altijd met dezelfde id)
		/// </summary>
		/// <returns></returns>
		public DhItemLijst GeefOvereenkomstigeItems()
		{
			DhItemLijst MogelijkeItems = new DhItemLijst();
			// An empty list gives an empty result.
			if (Count == 0)
				return MogelijkeItems;

			// Candidates come from the first object only and are kept when every other object
			// holds the same item id. For example, with item ids {a,b} and {b,c}, only b is
			// returned.
			foreach (DhItem Item in this[0].Items)
			{
				bool Gevonden = true;
				for (int i = 1; i < Count && Gevonden; i++)
				{
					Gevonden = this[i].Items.Contains(Item.ObjectId);
				}

				if (Gevonden)
				{
					MogelijkeItems.Add(Item);
				}
			}
			return MogelijkeItems;
		}

		/// <summary>
		/// Geeft aan of het item tot één van de objecten behoort
		/// </summary>
		/// <param name="ItemId"></param>
		/// <returns></returns>
		public bool HeeftItem(Guid ItemId)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Items[ItemId] != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Geeft de vereniging terug waar het item in voorkomt
		/// </summary>
		/// <param name="Item"></param>
		/// <returns></returns>
		public Guid GeefItemVerenigingsBron(DhItem Item)
		{
			Guid Resultaat =  Guid.Empty;
			int cMaxAantal = 1, Aantal = 0;
			// Counting stops once a second owner is found, because only "one" versus "more than
			// one" matters.
			for (int i = 0; i < Count && Aantal <= cMaxAantal; i++)
			{
				if (this[i].Items.Contains(Item))
				{
					Resultaat =this[i].ObjectId;
					Aantal++;
				}
			}
			// When the item is in more than one object, the id of the object owning its container
			// item is returned, not one of the matching objects. If no object holds it, Guid.Empty
			// is returned.
			if (Aantal > cMaxAantal)
			{
				//Item behoort tot verschillende verenigingen: Geef ItemId-container terug
				return Item.GeefContainerItem().DbObject.ObjectId;
			}
			else
			{
				//Item behoort tot één of geen van de verenigingen
				return Resultaat;
			}
		}
	}

	/// <summary>
	/// Bevat een &lt;DhObject> met de informatie over een object
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhDbObjectenTerugVerwijzingen : DhBasisObjecten
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DhDbObjectenTerugVerwijzingen()
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object"></param>
		public DhDbObjectenTerugVerwijzingen(DhDbObjectenTerugVerwijzingen Object)
            : base(Object)
		{
			//ObjectId overnemen
			ObjectId = Object.ObjectId;
            ZetOuders();
        }

		/// <summary>
		/// Model
		/// </summary>
		public DhModel Model
		{
			get
			{
				return Ouder as DhModel;
			}
		}
        #region" Object beheer "

        public override IDhBasisObject Copy()
		{
			return new DhDbObjectenTerugVerwijzingen(this);
		}
		#endregion
		#region" Write/Read "
		/// <summary>
		/// Save object data
		/// </summary>
		/// <param name="Bestand">File to save to</param>
		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);

			base.Write(Bestand);
		}
		
		/// <summary>
		/// Gegevens van object inlezen vanuit een bestand
		/// </summary>
		/// <param name="Bestand">Te gebruiken bestand</param>
		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if(Versie <1 || Versie > 1)
			{
				throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhDbObjectenTerugVerwijzingen");
			}
			if (Versie >=1)
			{
				base.Read(Bestand);
			}

            ZetOuders();
		}
        #endregion

        #region" Lijst functionaliteit "

        /// <summary>
        /// DbObject met gegeven id
        /// </summary>
        new public DhDbObjectTerugVerwijzingen this[System.Guid Id]
        {
            get
            {
                return base[Id] as DhDbObjectTerugVerwijzingen;
            }
            set
            {
                // The replaced entry is detached from this parent before the new value is
                // attached.
                DhBasisObject lOudObject = base[Id];
                if ((lOudObject != null))
                    lOudObject.Ouder = null;

                base[Id] = value;
                if (value != null)
                    value.Ouder = this;
            }
        }

        /// <summary>
        /// Voeg Object self toe aan het eind van de lijst
        /// </summary>
        /// <param name="obj"></param>
        new public void Add(DhDbObjectTerugVerwijzingen obj)
        {
            base.Add(obj);
            obj.Ouder = this;
        }

        /// <summary>
        /// Voegt de objecten &lt;self> Objecten toe aan het einde van de lijst
        /// </summary>
        new public void AddRange(DhDbObjectenTerugVerwijzingen objs)
        {
            base.AddRange(objs);
            foreach (DhDbObjectTerugVerwijzingen Obj in objs)
            {
                Obj.Ouder = this;
            }
        }

	#endregion

		#region" XML I/O "

		private const string mKlasseNaam = "DhObject.DhDbObjectenTerugVerwijzingen";

		/// <summary>
		/// Schrijf waarden van het object naar XML
		/// </summary>
		/// <param name="ParentNode">Node waaronder het object naar XML geschreven dient te worden</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement lPropertyNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(lPropertyNode, 1);
			base.XmlWrite(lPropertyNode);
		}
	
		/// <summary>
		/// Lees waarden van het object uit XML
		/// </summary>
		/// <param name="Node">Node waarvan het object waarden uit XML gelezen dient te worden</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement lPropertyNode = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(lPropertyNode, 1, mKlasseNaam) >= 1)
			{
				base.XmlRead(lPropertyNode.ChildNodes[0]);
			}
            ZetOuders();
        }
		#endregion
		#region" Terugverwijzingen "
		/// <summary>
		/// Voeg &lt;self> &lt;TerugVerwijzingenLijst> Terug toe aan het object
		/// </summary>
		/// <param name="Terug"></param>
		public void VoegToe(DhTerugVerwijzingenLijst Terug)
		{
			for (int i = 0; i < Terug.Count; i++)
			{
				VoegToe(Terug[i]);
			}
		}

		/// <summary>
		/// Voeg &lt;self> &lt;TerugVerwijzingen> Terug toe aan het object
		/// </summary>
		/// <param name="Terug"></param>
		public void VoegToe(DhTerugVerwijzingen Terug)
		{
			for (int i = 0; i < Terug.Verwijzers.Count; i++)
			{
				VoegVerwijzingToe(Terug.Verwijzers[i], Terug.Referentie, Terug.VerwijzingsType);
			}
		}

		/// <summary>
		/// Schrijf &lt;Terugverwijzing> vanuit object &lt;Bron> naar object &lt;Doel> 
		/// met Type &lt;Type>
		/// </summary>
		/// <param name="Bron">Object dat naar Doel linkt</param>
		/// <param name="Doel">Object waarnaar gelinkt wordt</param>
		/// <param name="Type">Verwijzingstype</param>
		public void VoegVerwijzingToe(DhReferentie Bron, DhReferentie Doel, 
			                         eVerwijzingsType Type)
		{
			DhDbObjectTerugVerwijzingen lDbObjectVerwijzingen =  this[Doel.ObjectId];

			if (lDbObjectVerwijzingen == null)
			{
				lDbObjectVerwijzingen = new DhDbObjectTerugVerwijzingen(Doel.ObjectId);
				Add(lDbObjectVerwijzingen);
			}
			//Hele DbObjectVerwijzingen laden als Verwijzingen nog niet compleet is
			if (!Model.IsCompleet && !lDbObjectVerwijzingen.IsCompleet)
			{
				Model.MaakTerugVerwijzingCompleet(Doel.ObjectId);
			}
			
			DhTerugVerwijzingen Terug = lDbObjectVerwijzingen.GeefTerugVerwijzingen(Doel, Type);
				
			if (Terug == null)
			{
				Terug = new DhTerugVerwijzingen(Doel, Type);
				lDbObjectVerwijzingen.Add(Terug);
			}

			// A complete model adds the source without a duplicate check, so the same source can
			// appear twice. A model that is not complete adds a source only once.
			if (Model.IsCompleet)
			{
				Terug.Verwijzers.Add(Bron);
			}
			else 
			{
				if (Terug.Verwijzers.IndexOf(Bron) <0)	//Dubbele niet toevoegen !!!!
				{
					Terug.Verwijzers.Add(Bron);
				}
			}
		}

		/// <summary>
		/// Verwijder &lt;Terugverwijzing> vanuit object &lt;Bron> naar object &lt;Doel> 
		/// met Type &lt;Type>
		/// </summary>
		/// <param name="Bron">Object dat naar Doel linkt</param>
		/// <param name="Doel">Object waarnaar gelinkt wordt</param>
		/// <param name="Type">Verwijzingstype</param>
		public void VerwijderVerwijzing(DhReferentie Bron, DhReferentie Doel, eVerwijzingsType Type)
		{
			DhDbObjectTerugVerwijzingen lDbObjectVerwijzingen =  this[Doel.ObjectId];

			// Before removing, the back-references are completed so that a source not yet loaded
			// is still found.
			if (!Model.IsCompleet)
			{
				if (lDbObjectVerwijzingen == null)
				{
					//De verwijzingen bestaan niet: Maak verwijzingen compleet
					Model.MaakTerugVerwijzingCompleet(Doel.ObjectId);
					lDbObjectVerwijzingen = this[Doel.ObjectId];
				}
				else
				{
					if (!lDbObjectVerwijzingen.IsCompleet)
					{
						//Maak verwijzingen compleet
						Model.MaakTerugVerwijzingCompleet(Doel.ObjectId);
						lDbObjectVerwijzingen = this[Doel.ObjectId];
					}
				}
			}

			if (lDbObjectVerwijzingen == null)
			{
				// A missing entry throws instead of being ignored, so removing twice is an error.
				throw new DhException("Terugverwijzing is reeds verwijderd");
			}
			
			DhTerugVerwijzingen Terug = lDbObjectVerwijzingen.GeefTerugVerwijzingen(Doel, Type);
				
			if (Terug == null)
			{
				throw new DhException("Terugverwijzing is reeds verwijderd");
			}
				
			// Removes one occurrence of the source.
			Terug.Verwijzers.Remove(Bron);
		}
		
		/// <summary>
		/// Verwijder inhoud van object &lt;TerugVerwijzingen> Terug uit het object &lt;self> 
		/// </summary>
		/// <param name="Terug"></param>
		public void Verwijder(DhTerugVerwijzingen Terug)
		{
			// Each removal goes back through the model completion logic, one source at a time.
			for (int i = 0; i < Terug.Verwijzers.Count; i++)
			{
				VerwijderVerwijzing(Terug.Verwijzers[i], Terug.Referentie, Terug.VerwijzingsType);
			}
		}

		/// <summary>
		/// Verwijder inhoud van object &lt;TerugVerwijzingenLijst> Terug uit het object &lt;self> 
		/// </summary>
		/// <param name="Terug"></param>
		public void Verwijder(DhTerugVerwijzingenLijst Terug)
		{
			for (int i = 0; i < Terug.Count; i++)
			{
				Verwijder(Terug[i]);
			}
		}

		/// <summary>
		/// Geeft de &lt;Terugverwijzingen> behorende bij &lt;DbObjectReferentie> Referentie terug
		/// </summary>
		/// <param name="Referentie"></param>
		/// <returns></returns>
		public DhTerugVerwijzingen GeefTerugVerwijzingen(DhReferentie Referentie, eVerwijzingsType Type)
		{
			DhDbObjectTerugVerwijzingen lDbObjectVerwijzingen =  this[Referentie.ObjectId];

			if (lDbObjectVerwijzingen == null)
			{
				if (!Model.IsCompleet)
				{
					Model.MaakTerugVerwijzingCompleet(Referentie.ObjectId);
				}
				lDbObjectVerwijzingen = this[Referentie.ObjectId];
			}

			if (lDbObjectVerwijzingen == null)
			{
				//Nog niet bekend
				return null;
			}

			//Hele DbObjectVerwijzingen laden als Verwijzingen nog niet compleet is
			if (!Model.IsCompleet && !lDbObjectVerwijzingen.IsCompleet)
			{
				Model.MaakTerugVerwijzingCompleet(Referentie.ObjectId);
			}
			return lDbObjectVerwijzingen.GeefTerugVerwijzingen(Referentie, Type);
		}

		/// <summary>
		/// Geeft aan of de  &lt;DbObjectReferentie> Referentie terugverwijzingen heeft 
		/// </summary>
		/// <param name="Referentie"></param>
		/// <returns></returns>
		public bool HeeftTerugVerwijzingen(DhDbObjectReferentie Referentie)
		{
			return HeeftTerugVerwijzingen(Referentie, null);
		}

		/// <summary>
		/// Geeft aan of de  &lt;DbObjectReferentie> Referentie terugverwijzingen heeft, waarvan de referentie 
		/// niet tot &lt;DhBasisGuidLijst> Uitzonderingen behoort
		/// </summary>
		/// <param name="Referentie"></param>
		/// <returns></returns>
		public bool HeeftTerugVerwijzingen(DhDbObjectReferentie Referentie, DhBasisGuidLijst Uitzonderingen)
		{
			//Op zoek in eigen model
			DhDbObjectTerugVerwijzingen lDbObjectVerwijzingen = null;
			lDbObjectVerwijzingen = this[Referentie.ObjectId];

			// Unlike GeefTerugVerwijzingen, completion here runs even when the model is complete.
			if (lDbObjectVerwijzingen == null)
			{
				//Nog niet bekend
				Model.MaakTerugVerwijzingCompleet(Referentie.ObjectId);
				lDbObjectVerwijzingen = this[Referentie.ObjectId];
			}

			if (lDbObjectVerwijzingen == null)
			{
				//De terugverwijzingen bestaan niet
				return false;
			}

			if (!lDbObjectVerwijzingen.IsCompleet)
			{
				//Alle verwijzingen compleet maken
				Model.MaakTerugVerwijzingCompleet(Referentie.ObjectId);
				lDbObjectVerwijzingen = this[Referentie.ObjectId];
			}

			//Alle Verwijzingen doorlopen, om te kijken of er ook terugverwijzingen op de referentie bestaan
			for (int i = 0; i < lDbObjectVerwijzingen.Count; i++)
			{
				DhTerugVerwijzingen lVerwijzingen = lDbObjectVerwijzingen[i];
				for (int j =0; j < lVerwijzingen.Verwijzers.Count; j++)
				{
                    bool isGelijk = lVerwijzingen.Verwijzers[j].ObjectId == Referentie.ObjectId;
                    if (!isGelijk)
					{
						if ((Uitzonderingen == null) || 
							Uitzonderingen.IndexOf(lVerwijzingen.Verwijzers[j].ObjectId) <0)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Geeft aan of de  &lt;ItemReferentie> Referentie terugverwijzingen heeft 
		/// </summary>
		/// <param name="Referentie"></param>
		/// <returns></returns>
		public bool HeeftTerugVerwijzingen(DhItemReferentie Referentie)
		{
			DhDbObjectTerugVerwijzingen lDbObjectVerwijzingen = null;
			lDbObjectVerwijzingen = this[Referentie.ObjectId];

			if (lDbObjectVerwijzingen == null)
			{
				//Nog niet bekend
				Model.MaakTerugVerwijzingCompleet(Referentie.ObjectId);
				lDbObjectVerwijzingen = this[Referentie.ObjectId];
			}

			if (lDbObjectVerwijzingen == null)
			{
				//De terugverwijzingen bestaan niet
				return false;
			}

			if (!lDbObjectVerwijzingen.IsCompleet)
			{
				//Alle verwijzingen compleet maken
				Model.MaakTerugVerwijzingCompleet(Referentie.ObjectId);
				lDbObjectVerwijzingen = this[Referentie.ObjectId];
			}

			//Alle Verwijzingen doorlopen, om te kijken of er ook terugverwijzingen op de referentie bestaan
			for (int i = 0; i < lDbObjectVerwijzingen.Count; i++)
			{
				DhTerugVerwijzingen lVerwijzingen = lDbObjectVerwijzingen[i];
				// Only the entry with the same object and item is checked. A source counts unless
				// it is the very same object and item.
				if (lVerwijzingen.Referentie.ObjectId == Referentie.ObjectId 
					&& lVerwijzingen.Referentie.ItemId == Referentie.ItemId)
				{
					for (int j = 0; j < lVerwijzingen.Verwijzers.Count; j++)
					{
                        bool isGelijk = lVerwijzingen.Verwijzers[j].ObjectId == Referentie.ObjectId;
                        if (!isGelijk)
						{
							return true;
						}
						else if (lVerwijzingen.Verwijzers[j].ItemId != Referentie.ItemId)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

        /// <summary>
        /// After reading or copying, the base collection leaves the children without a parent; each
        /// child is pointed back at this collection.
        /// </summary>
        private void ZetOuders()
        {
            foreach (DhDbObjectTerugVerwijzingen TerugVerwijzing in this)
            {
                TerugVerwijzing.Ouder = this;
            }
        }
    }
}
