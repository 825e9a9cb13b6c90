using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;
using DorviNo;
using DhDbData;
using System.Collections.Generic;
using System.Xml;
using DhDbData.Info;

namespace DhObject
{

    #region DhInstantie

    /// <summary>
    /// DhInstantie
    /// </summary>
    /// 
    [ClassInterface(ClassInterfaceType.None)]
    public class DhInstantie : DhBouwObject
        {

        #region Private properties

        private const string mKlasseNaam = "DhObject.DhInstantie";
        private const int mCompacteWuidVersie = 2;
        private Guid mBronVerwijzing;
        private static StreamWriter mLogFile = null;

        #endregion
        #region Constructoren

        /// <summary>
        /// Protected constructor om null constructor te vervangen
        /// </summary>
        /// 
        protected DhInstantie()
            {
            mBronVerwijzing = Guid.Empty;
            Naam = "";
            }

        /// <summary>
        /// Protected constructor om object te copieren
        /// </summary>
        /// 
        protected DhInstantie(DhInstantie Object)
            : base(Object)
            {
            mBronVerwijzing = Object.mBronVerwijzing;
            }

        /// <summary>
        /// Protected constructor om compleet nieuw object te bouwen met opgegeven Guid
        /// Kan alleen via DhInstantieDefinitie o.i.v. private constructor in DhInstantieDefinitie met Guid als parameter
        /// </summary>
        /// <param name="Id">Guid van het object</param>
        /// 
        protected DhInstantie(Guid Id) : base(Id)
            {
            mBronVerwijzing = Guid.Empty;
            Naam = "";
            }

        /// <summary>
        /// Protected constructor om compleet nieuw object te bouwen met informatie uit datbase
        /// Kan alleen via DhInstantieDefinitie o.i.v. private constructor in DhInstantieDefinitie met DhDbKlasseEnum als parameter
        /// </summary>
        /// <param name="Id">KlasseEnum van het object</param>
        /// 
        protected DhInstantie(DhDbKlasseEnum KlasseEnum)
            : base(KlasseEnum)
            {
            }

        /// <summary>
        /// Protected constructor om compleet nieuw object te bouwen o.i.v. model en informatie uit een ander model
        /// </summary>
        /// <param name="Model">Model van de te bouwen instantie</param>
        /// <param name="BouwObjectId">BouwObjectiD bij het te bouwen object</param>
        /// <param name="DeelObjectIds">DhBasisGuidLijst met GUIDs van deelobjecten</param>
        /// <param name="GenereerEigenschappen">Aangeven of de eigenschappen van het object met de juiste itemwaardestatus geinitialiseerd worden</param>
        /// 
        protected DhInstantie(DhModel Model, Guid BouwObjectId, DhBasisGuidLijst DeelObjectIds, Boolean GenereerEigenschappen)
            {
            VulInstantie(Model, BouwObjectId, DeelObjectIds, GenereerEigenschappen, false);
            }

        private DhInstantie(DhBouwObject DbObject)
        {
            ObjectId = DbObject.ObjectId;
            base.ContextReplace((IDhBasisObject)DbObject);
            mBronVerwijzing = Guid.Empty;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Naam van de Instantie
        /// In geval van niet ingevulde naam en aangewezen definitie contextafhankelijk uit definitie van object
        /// </summary>
        /// 
        public override string Naam
        {
            get
            {
                String result = "";
                result = base.Naam;
                if (result == "" && mBronVerwijzing != Guid.Empty && Model != null)
                    {
                    DhDbObject dbobject = ZoekVerwijzing();
                    if (dbobject != null)
                        {
                        result = dbobject.Naam;
                        }
                    }
                return result;
                }
            }

        /// <summary>
        /// Projecteigen informatie van een instantie bevat een verwijzing naar de definitie van een instantie
        /// Mogelijkheden:
        /// 1) De definitie van het BouwObjectID van de instantie
        /// 2) In geval van een knijpfilter een BouwObject (niet de filterknijper)
        /// </summary>
        /// <returns>Referentie naar onderliggend BouwObject</returns>
        /// 
        public Guid BronVerwijzing
            {
            get
                {
                return mBronVerwijzing;
                }
            }

        #endregion
        #region Public methodes

        /// <summary>
        /// Compare met ander DhModelObject op inhoud
        /// </summary>
        /// <returns>True als objecten gelijk zijn</returns>
        /// <param name="Obj">Objecten ter vergelijking</param>
        /// 
        public override Boolean Equals(IDhBasisObject PA)
            {
            if (PA is DhInstantie)
                {
                DhInstantie Instantie = (PA as DhInstantie);
                if (mBronVerwijzing.CompareTo(Instantie.mBronVerwijzing) != 0)
                    {
                    return false;
                    }
                }
            return base.Equals(PA);
            }

        /// <summary>
        /// Copieer van het te copieren object naar het Kopie object
        /// </summary>
        /// <param name="PA">Beide objecten zijn van DhModelObject</param>
        /// <returns>True als alle properties overeenkwamen</returns>
        /// 
        public override IDhBasisObject Copy()
            {
            return new DhInstantie(this);
            }

        /// <summary>
        /// Compare alleen context met ander object op inhoud
        /// </summary>
        /// <returns>True als objecten gelijk zijn</returns>
        /// <param name="Obj">Objecten ter vergelijking</param>
        /// 
        public override Boolean ContextEquals(IDhBasisObject Obj)
            {
            if (!(Obj is DhInstantie))
                {
                throw new DhException("Illegale aanroep van DhInstantie.ContextEquals");
                }
            DhInstantie Instantie = (Obj as DhInstantie);
            if (mBronVerwijzing.CompareTo(Instantie.mBronVerwijzing) != 0)
                {
                return false;
                }
            return base.ContextEquals(Instantie);
            }

        /// <summary>
        /// Copieer alleen context
        /// </summary>
        /// <param name="PA">Beide objecten zijn van DhModelObject</param>
        /// <returns>True als alle properties overeenkwamen</returns>
        /// 
        public override IDhBasisObject ContextCopy()
            {
            DhBouwObject Model = base.ContextCopy() as DhBouwObject;
            DhInstantie Kpie = new DhInstantie(Model);
            Kpie.mBronVerwijzing = mBronVerwijzing;
            return Kpie;
            }

        /// <summary>
        /// Vervang gevraagde context van object 'Doel' met gevraagde context van object 'Bron'
        /// </summary>
        /// <param name="Obj">Object met de vervangende gegevens</param>
        /// 
        public override void ContextReplace(IDhBasisObject Obj)
            {
            if (!(Obj is DhInstantie))
                {
                throw new DhException("Illegale aanroep van DhInstantie.ContextReplace");
                }
            DhInstantie Instantie = (Obj as DhInstantie);
            mBronVerwijzing = Instantie.mBronVerwijzing;
            base.ContextReplace(Obj);
            }

        /// <summary>
        /// Schrijf het object weg (alleen voor het eigen object binnen de applicatie)
        /// </summary>
        /// <param name="Bestand">Bestand/Stroom waarin weggeschreven moet worden</param>
        /// 
        public override void Write(BinaryWriter Bestand)
            {
            Int32 Versie = 1;
            Bestand.Write(Versie);
            Bestand.Write(mBronVerwijzing.ToByteArray());
            base.Write(Bestand);
            }

        /// <summary>
        /// Lees het object uit (alleen voor het eigen object binnen de applicatie)
        /// </summary>
        /// <param name="Bestand">Bestand/Stroom waaruit gelezen moet worden</param>
        /// 
        public override void Read(BinaryReader Bestand)
            {
            Int32 Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 1)
                {
                throw new DhException("Illegaal versienummer bij lezen van DhInstantie");
                }
            if (Versie >= 1)
                {
                mBronVerwijzing = new Guid(Bestand.ReadBytes(16));
                base.Read(Bestand);
                }
            }

        /// <summary>
        /// Schrijf object weg in eigen XML formaat
        /// </summary>
        /// <param name="ParentNode">ParentNode waaronder het object weggeschreven moet worden</param>
        /// 
        public override void XmlWrite(XmlNode ParentNode)
            {
            //*** NB: VerwijderAfhankelijkeItems is een guerrilla maatregel om het doorlekken van items in de instanties te voorkomen
            VerwijderAfhankelijkeItems();

            XmlElement XElem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(XElem, mCompacteWuidVersie);
            base.XmlWrite(XElem);
            DhXml.XmlWriteAttribute(XElem, "BronVerwijzing", mBronVerwijzing);
            }

        /// <summary>
        /// Lees object uit uit XmlNode formaat
        /// </summary>
        /// <param name="Node">ParentNode waaronder het object gelezen moet worden</param>
        /// 
        public override void XmlRead(XmlNode Node)
            {
            XmlElement Elem = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(Elem, mCompacteWuidVersie, mKlasseNaam);
            if (Versie >= 2)
                {
                base.XmlRead(Elem.ChildNodes[0]);
                }
            else
                {
                DhDbObject DbObj = new DhDbObject();
                DbObj.XmlRead(Elem.ChildNodes[0]);
                ObjectId = DbObj.ObjectId;
                Naam = DbObj.Naam;
                }
            if (Versie >= 1)
                {
                mBronVerwijzing = DhXml.XmlReadGuid(Elem, "BronVerwijzing", mKlasseNaam);
                }
            }

        /// <summary>
        /// Haal gevraagde item op
        /// Als het gevraagde item niet gevonden wordt, wordt in het bijbehorende bouwobject gekeken
        /// </summary>
        /// <param name="ItemId">Guid van het gevraagde item</param>
        /// <returns>Item opgehaald uit item, kan null bevatten</returns>
        /// 
        public DhItem GeefItem(Guid ItemId)
            {
            DhItem Item = Items[ItemId];
            if (Item == null)
                {
                DhDbObject DbObj = ZoekVerwijzing();
                if (DbObj == null)
                    {
                    return null;
                    }
                return DbObj.Items[ItemId];
                }
            return Item;
            }

        /// <summary>
        /// Haal gevraagde item op, eerst in eigen items en als het gevraagde item niet gevonden is eens kijken in het bouwobject
        /// </summary>
        /// <param name="Naam">ObjectNaam van het gevraagde item</param>
        /// <returns>Item opgehaald, kan null zijn</returns>
        /// 
        public DhItem GeefItem(String Naam)
            {
            DhItem Item = Items[Naam];
            if (Item == null)
                {
                DhDbObject DbObj = ZoekVerwijzing();
                if (DbObj == null)
                    {
                    return null;
                    }
                Item = DbObj.Items[Naam];
                }
            return Item;
            }

        /// <summary>
        /// Voeg bouwobjectitems en losse eigenschappen aan de instantie toe gebaseerd op de deelobjecten
        /// </summary>
        /// 
        public override void MaakAfhankelijkeItems()
            {
            DhDbObjectenLijst KenmerkLijst = GeefDeelObjecten();
            GenereerInstantieItems(KenmerkLijst);
            
            BepaalItemWaardeStatussen(false);
            ItemsAfgeleid = true;
            }

        /// <summary>
        /// Verwijderd de eigenschappen en bouwobjectitems die net als op gestart aan het object zaten
        /// </summary>
        /// 
        public override void VerwijderAfhankelijkeItems()
            {
            if (!ItemsAfgeleid) return;

            DhItemLijst Kpie = new DhItemLijst();
            foreach (DhItem Item in Items)
                {
                if (IsItemAfleidbaar(Item))
                    {
                    Kpie.Add(Item);
                    }
                }
            for (Int32 i = 0; i < Kpie.Count; i++)
                {
                Items.Remove(Kpie[i]);
                }
            ItemsAfgeleid = false;
            }

        /// <summary>
        /// De onafhankelijke items zijn items die niet afhankelijk zijn van eerste generatie deelobjecten
        /// </summary>
        /// <returns>lijst met items</returns>
        /// 
        public DhItemLijst GeefOnafhankelijkeItems()
            {
            DhItemLijst Itms = new DhItemLijst();
            foreach (DhItem Item in Items)
                {
                if (!IsItemAfleidbaar(Item))
                    {
                    Itms.Add(Item);
                    }
                }
            return Itms;
            }

        /// <summary>
        /// Geeft aan of het WEL of NIET wenselijk is om aan een object het Item toe te kennen
        /// In het geval van een instantie moeten kenmerken en items die het voortkomen uit de deelobjecten niet toegekend worden
        /// </summary>
        /// <param name="Item">Toe te kennen item</param>
        /// <returns>True als het wenselijk is om het item toe te kennen aan het object</returns>
        /// 
        public override Boolean MagItemToegekend(DhItem Item)
            {
            return false;
            }

        /// <summary>
        /// Geeft aan of het WEL of NIET wenselijk is om het Item aan dit object weg te laten
        /// In het geval van een instantie worden alle items die het voortkomen uit deelobjecten weggelaten
        /// </summary>
        /// <param name="Item">Weg te laten Item</param>
        /// <returns>True als het wenselijk is het item weg te laten aan het object</returns>
        /// 
        public override Boolean MagItemWeggelaten(DhItem Item)
            {
            return false;
            }

        /// <summary>
        /// Geef de gewenste relatie vanuit een deelobject
        /// Als er geen relatie gevonden wordt, wordt in het onderliggende bouwobject gezocht
        /// </summary>
        /// <param name="DeelObject">Deelobject dat gevonden moet worden</param>
        /// <returns>De gewenste relatie</returns>
        /// 
        public override Guid GeefDeelObjectRelatie(DhDeelObject DeelObject)
            {
            DhDbObject DbObj = ZoekVerwijzing();
            if (DbObj == null)
                {
                return base.GeefDeelObjectRelatie(DeelObject);
                }
            return DbObj.GeefDeelObjectRelatie(DeelObject);
            }

        /// <summary>
        /// Geef de gewenste relatie type vanuit een deelobject type
        /// Als er geen relatie gevonden wordt, wordt in het onderliggende bouwobject gezocht
        /// </summary>
        /// <param name="DeelObject">Deelobject dat gevonden moet worden</param>
        /// <returns>De gewenste relatie</returns>
        /// 
        public override DhDbKlasseEnum GeefDeelObjectRelatieType(Guid DeelGuid)
            {
            DhDbObject DbObj = ZoekVerwijzing();
            if (DbObj == null)
                {
                return base.GeefDeelObjectRelatieType(DeelGuid);
                }
            return DbObj.GeefDeelObjectRelatieType(DeelGuid);
            }

        /// <summary>
        /// Geef alle items die direct het resultaat zijn van deelobjecten
        /// </summary>
        /// <returns>Een lijst met items.</returns>
        /// 
        public override DhItemLijst GeefDeelObjectItems()
            {
            DhBouwObject Verw = ZoekVerwijzing() as DhBouwObject;
            if (Verw == null)
                {
                return base.GeefDeelObjectItems();
                }
            else
                {
                DhItemLijst DhItemLijst = Verw.GeefDeelObjectItems();
                // Items of the building object are replaced by this instance's own items that have
                // the same id, so local values take precedence.
                for (int i = 0; i < DhItemLijst.Count; i++)
                    {
                    DhItem Itm = ItemsIncompleet[DhItemLijst[i].ObjectId];
                    if (Itm != null)
                        {
                        DhItemLijst[i] = Itm;
                        }
                    }

                return DhItemLijst;
                }
            }

        /// <summary>
        /// Lees vanuit DbAlgObject gegevens in object als INCOMPLEET (zie DbSchrijfRelaties)
        /// </summary>
        /// <param name="DbAlgObject">Object met opgehaalde gegevens</param>
        /// 
        public override void LeesIncompleet(DhDbAlgObject DbAlgObject)
            {
            mBronVerwijzing = DbAlgObject.DefinitieBouwobjectId;
            base.LeesIncompleet(DbAlgObject);
            }

        /// <summary>
        /// Schrijf inhoud object naar database (En laat ItemsIncompleet ongemoeid)
        /// </summary>
        /// <param name="VoegToe">True indien record aangemaakt moet worden, anders gewijzigd</param>
        /// 
        public override void DbSchrijf(Boolean VoegToe, Guid DatabaseId)
            {
            // The database format includes the referenced building object's class and the
            // definition id.
            DhDbAlgObject AlgObj = NaarDbFormaat(false);

            if (VoegToe)
                {
                // A new record gets the sub-object ids as its relations. An update does not change
                // them.
                DhBasisGuidLijst Aggregaties = GeefDeelObjectIds();
                Guid[] Relaties = new Guid[Aggregaties.Count];
                for (int i = 0; i < Aggregaties.Count; i++)
                    {
                    Relaties[i] = Aggregaties[i];
                    }
                DhDbAlgObject.MaakInstantie(AlgObj, DatabaseId, Relaties);
                }
            else
                {
                DhDbAlgObject.Wijzig(AlgObj, DatabaseId, 0);
                }
            }

        /// <summary>
        /// Schrijf inhoud relaties weg naar database
        /// </summary>
        /// 
        public override void DbSchrijfRelaties(Guid DatabaseId)
        {
            // Verwijder alle afhankelijke items en daarna deel object items
            DhItemLijst itemsToRemove = new DhItemLijst();

            foreach (DhItem LooseItem in ItemsIncompleet)
            {
                if (IsItemAfleidbaar(LooseItem) || LooseItem is DhItemDeelObject)
                {
                    itemsToRemove.Add(LooseItem);
                }
            }

            // Verwijder de targetitems uit itemsRaw zonder het event te fireren 
            // voordat de methode wordt afgekeertd

            ItemsIncompleet.Ouder = null;      // Ouder "vastpinnen" (zie DhObjectenLijst.Remove([GUID])
            for (int i = 0; i < itemsToRemove.Count; i++)
            {
                ItemsIncompleet.Remove(itemsToRemove[i].ObjectId);
            }
            ItemsIncompleet.Ouder = this;      // Ouder weer "deblokkeren"

            base.DbSchrijfRelaties(DatabaseId);

            // Zet de verwijderde items weer terug zonder het event te fireren 
            // voordat de methode wordt afgekeertd

            ItemsIncompleet.Ouder = null;      // Ouder "blokkeren": missende eigenschappen waarden nodig!!
            for (int i = 0; i < itemsToRemove.Count; i++)
            {
                ItemsIncompleet.Add(itemsToRemove[i]);
            }
            ItemsIncompleet.Ouder = this;      // Ouder weer "deblokkeren"

        }

    /// <summary>
    /// Lees inhoud object uit database
    /// </summary>
    /// <param name="DbAlgObject">Object met algemene database informatie</param>
    /// 
    public override void DbLees(DhDbAlgObject DbAlgObject)
    {
        mBronVerwijzing = DbAlgObject.DefinitieBouwobjectId;
        base.DbLees(DbAlgObject);
    }

    /// <summary>
    /// Projecteigen informatie van een instantie bevat een verwijzing naar de definitie van een instantie
    /// Mogelijkheden:
    /// 1) De definitie van het BouwObjectID van de instantie
    /// 2) In geval van een knijpfilter een BouwObject (niet de filterknijper)
    /// </summary>
    /// <returns>Referentie naar onderliggend BouwObject</returns>
    /// 
    public override Guid GeefVrijTekenenId()
        {
        Guid Result = base.GeefVrijTekenenId();
        if (Result == ObjectId)
            {
            Result = mBronVerwijzing;
            }
        return Result;
        }

        /// <summary>
        /// Geef de GUIDs van de bedrijven die voor het werken met het bouwobject het model ingeladen moeten zijn
        /// </summary>
        /// <returns>De GUIDs van de bedrijven.</returns>
        /// 
        public override DhBasisGuidLijst GeefBedrijven()
        {
            DhBouwObject BouwObj = ZoekVerwijzing() as DhBouwObject;
            if (BouwObj != null)
            {
                return BouwObj.GeefBedrijven();
            }
            else
            {
                return new DhBasisGuidLijst();
            }
        }

        /// <summary>
        /// Adds this id and recursively the ids of opbouw sub-instances whose class is in
        /// KlasseFilter. A null filter allows every class. Already collected ids are not recursed
        /// again.
        /// </summary>
        public void VerzamelInstantieIDs(DhBasisGuidLijst VerzameldeInstantieIDs, DhModel Model, List<DhDbKlasseEnum> KlasseFilter)
        {
            if (VerzameldeInstantieIDs.Contains(ObjectId))
            {
                return;
            }
            VerzameldeInstantieIDs.Add(ObjectId);
            foreach (DhItem Item in GeefOpbouwItems())
            {
                if ((Item is DhItemOpbouw) && ((Item.Waarde != null) && (Item.Waarde is DhRelatie)))
                {
                    int UbSubInstanties = (Item.Waarde as DhRelatie).Count;
                    for (int i = 0; i < UbSubInstanties; i++)
                    {
                        Guid InstantieId = (Item.Waarde as DhRelatie)[i];
                        DhInstantie SubInst = Model[InstantieId] as DhInstantie;
                        if (SubInst != null)
                        {
                            bool inFilter = true;
                            if (KlasseFilter != null)
                            {
                                inFilter = KlasseFilter.Contains(SubInst.Klasse);
                            }

                            if (inFilter)
                            {
                                SubInst.VerzamelInstantieIDs(VerzameldeInstantieIDs, Model, KlasseFilter);
                            }
                        }
                    }
                }
            }
        }

        public void VerzamelInstantieIDs(HashSet<Guid> VerzameldeInstantieIDs, DhModel Model, List<DhDbKlasseEnum> KlasseFilter)
        {
            if (VerzameldeInstantieIDs.Contains(ObjectId))
            {
                return;
            }
            VerzameldeInstantieIDs.Add(ObjectId);
            foreach (DhItem Item in GeefOpbouwItems())
            {
                if ((Item is DhItemOpbouw) && ((Item.Waarde != null) && (Item.Waarde is DhRelatie)))
                {
                    int UbSubInstanties = (Item.Waarde as DhRelatie).Count;
                    for (int i = 0; i < UbSubInstanties; i++)
                    {
                        Guid InstantieId = (Item.Waarde as DhRelatie)[i];
                        DhInstantie SubInst = Model[InstantieId] as DhInstantie;
                        if (SubInst != null)
                        {
                            bool inFilter = true;
                            if (KlasseFilter != null)
                            {
                                inFilter = KlasseFilter.Contains(SubInst.Klasse);
                            }

                            if (inFilter)
                            {
                                SubInst.VerzamelInstantieIDs(VerzameldeInstantieIDs, Model, KlasseFilter);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// WUID is een container met de instanties met zijn deelobjecten en eventuele afwijkende eigenschappen
        /// Deze methode schrijft dan ook de instantie conform de bovenstaande omschrijving naar een bestand
        /// </summary>
        /// <param name="VolledigeBestandsNaam">De volledige bestandsnaam inclusief pad en extensie</param>
        /// 
        public void WriteWuid(String VolledigeBestandsNaam)
            {
            DhBasisGuidLijst InstantieIds = new DhBasisGuidLijst();
            VerzamelWuidInstantiesGesorteerd(InstantieIds);

            string Extentie = Path.GetExtension(VolledigeBestandsNaam);
            if (string.Compare(Extentie, ".xmlwuid", true) == 0)
                {
                XmlTextWriter XTW = new XmlTextWriter(VolledigeBestandsNaam, null);
                XTW.WriteStartDocument();
                XmlDocument XD = new XmlDocument();
                XmlElement XElem = DhXml.XmlCreateElement(XD, "Instantie");
                DhXml.XmlWriteVersion(XElem, 1);
                // Only the differences from the shadow instance are written. The shadow is
                // released from its cache as soon as it has been used, and the same happens for
                // every shadow below.
                DhInstantie Schaduw = MaakSchaduwInstantie(Model);
                WriteWuid(XElem, Schaduw);
                DhSchaduwInstantieCache.VerwijderSchaduwInstantie(Schaduw);
                XD.WriteContentTo(XTW);
                XTW.WriteEndDocument();
                XTW.Flush();
                XTW.Close();
                }
            else if ((string.Compare(Extentie, ".binwuid", true) == 0) || (string.Compare(Extentie, ".comwuid", true) == 0))
                {
                // FileMode.Create truncates an existing file. ReadWrite access is needed because
                // the checksum pass reads the stream back.
                BinaryWriter Writer = new BinaryWriter(new FileStream(VolledigeBestandsNaam, FileMode.Create, FileAccess.ReadWrite));
                Int32 Versie = mCompacteWuidVersie;
                Writer.Write(mCompacteWuidVersie);
                Int32 Checksum = 0;
                // This is a placeholder. It must be 0 when the checksum is computed, and it is
                // overwritten at the end.
                Writer.Write(Checksum);
                Writer.Write(InstantieIds.Count);
                for (int i = 0; i < InstantieIds.Count; i++)
                    {
                    // The cast result is used without a null check, unlike the in-memory
                    // WriteWuid.
                    DhInstantie DhInstantieObject = Model[InstantieIds[i]] as DhInstantie;
                    DhInstantie Schaduw = DhInstantieObject.MaakSchaduwInstantie(Model);
                    DhInstantieObject.WriteWuid(Writer, true, Schaduw, InstantieIds);
                    DhSchaduwInstantieCache.VerwijderSchaduwInstantie(Schaduw);
                    }
                ZetWUIDChecksum(Writer);
                Writer.Close();
                }
            }

        /// <summary>
        /// Maak een string voor wuid doeleinden
        /// </summary>
        /// 
        public String WriteWuidString()
            {
            return DhWaarde.WuidCompactNaarString(WriteWuid());
            }

        /// <summary>
        /// WUID is een container met de instanties met zijn deelobjecten en eventuele afwijkende eigenschappen
        /// Deze methode schrijft dan ook de instantie conform de bovenstaande omschrijving naar een byteStream
        /// </summary>
        /// <returns>De byte stream met gegevens</returns>
        /// 
        public Byte[] WriteWuid()
            {
            DhBasisGuidLijst InstantieIds = new DhBasisGuidLijst();
            VerzamelWuidInstantiesGesorteerd(InstantieIds);
            MemoryStream GeheugenStroom = new MemoryStream();            
            BinaryWriter Writer = new BinaryWriter(GeheugenStroom);
            Int32 Versie = mCompacteWuidVersie;
            Writer.Write(mCompacteWuidVersie);
            Int32 Checksum = 0;
            Writer.Write(Checksum);
            Writer.Write(InstantieIds.Count);
            for (int i = 0; i < InstantieIds.Count; i++)
                {
                DhInstantie DhInstantieObject = Model[InstantieIds[i]] as DhInstantie;
                // If an id is not found in the model, this instance is written in its place.
                if(DhInstantieObject == null)
                {
                    DhInstantieObject = this;
                }
                DhInstantie Schaduw = DhInstantieObject.MaakSchaduwInstantie(Model);
                DhInstantieObject.WriteWuid(Writer, true, Schaduw, InstantieIds);
                DhSchaduwInstantieCache.VerwijderSchaduwInstantie(Schaduw);
                }
            // The writer is closed first, and the closed stream's bytes are still readable by
            // ZetWUIDChecksum.
            Writer.Close();
            ZetWUIDChecksum(ref GeheugenStroom);
            return GeheugenStroom.ToArray();
            }

        /// <summary>
        /// Lees instantie met WUIDs uit bestand, vul model van gelezen WUIDs en retourneer resutlaat/fouten
        /// </summary>
        /// <param name="VolledigeBestandsNaam">De volledige bestandsnaam inclusief pad en extensie</param>
        /// <param name="Model">DhModel waar de deelobjecten aan toegevoegd moeten worden</param>
        /// <returns>DhResulaten met de resultaten bij het lezen van de WUID</returns>
        /// 
        public DhResultaten ReadWuid(String VolledigeBestandsNaam, DhModel Model)
            {
            DhResultaten Resultaten = new DhResultaten();

            if (!File.Exists(VolledigeBestandsNaam))
                {
                throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
                }

            string Extentie = Path.GetExtension(VolledigeBestandsNaam);
            if (string.Compare(Extentie, ".xmlwuid", true) == 0)
            {
                XmlTextReader XTR = new XmlTextReader(VolledigeBestandsNaam);
                XTR.XmlResolver = null;    // geen externe entiteiten oplossen
                XTR.MoveToContent();       // positioneer op "Instantie" element
                XmlDocument aDoc = new XmlDocument();
                aDoc.Load(XTR);            // document wordt uit hele bestand geladen
                XTR.Close();
                XmlElement XElem = DhXml.XmlGetElement(aDoc);
                int Versie = DhXml.XmlReadVersion(XElem, 1, "Instantie");
                ReadWuid(Versie, Model, XElem);
            }
            else if ((string.Compare(Extentie, ".binwuid", true) == 0) || (string.Compare(Extentie, ".comwuid", true) == 0))
                {
                // The file stream stays open when an exception is thrown after this point.
                BinaryReader Bestand = new BinaryReader(new FileStream(VolledigeBestandsNaam, FileMode.Open));
                if (!IsWUIDChecksumCorrect(Bestand))
                {
                    throw new DhException("Checksum van WUID is niet correct");
                }
                Int32 Versie = Bestand.ReadInt32();
                Int32 Checksum = Bestand.ReadInt32();
                if (Versie == 1)
                    {
                    Resultaten = ReadWuid(Versie, Model, Bestand, false, null);
                    }
                else
                    {
                    Resultaten = new DhResultaten();
                    Int32 AantalInstanties = Bestand.ReadInt32();
                    // The count is checked against the remaining bytes before the instance list is
                    // sized.
                    if (!IsAantalInstantiesGeldig(Bestand, AantalInstanties))
                        {
                        Bestand.Close();
                        throw new DhException("Aantal instanties in WUID is niet correct");
                        }
                    DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst(AantalInstanties);
                    InstantieLijst.Add(this);
                    for (int i = 1; i < AantalInstanties; i++)
                        {
                        DhInstantie Instantie = new DhInstantieDefinitie();
                        InstantieLijst.Add(Instantie);
                        }
                    for (int i = 0; i < AantalInstanties; i++)
                        {
                        DhResultaten Res = (InstantieLijst[i] as DhInstantie).ReadWuid(Versie, Model, Bestand, (Versie >= 2), InstantieLijst);
                        Resultaten.AddRange(Res);
                        }
                    }
                Bestand.Close();
                }

            return Resultaten;
            }

        /// <summary>
        /// Lees instantie met WUIDs uit string, vul model van gelezen WUIDs en retourneer resultaat/fouten
        /// </summary>
        /// <param name="strWuid">String die de inhoud bevat van een gelezen wuid zoals gedefinieerd in DhReadWrite</param>
        /// <param name="Model">DhModel waar de deelobjecten aan toegevoegd moeten worden</param>
        /// <returns>DhResulaten met de resultaten bij het lezen van de WUID</returns>
        ///
        public DhResultaten ReadWuidString(String strWuid, DhModel Model)
            {
            Byte[] byteArray = DhWaarde.WuidStringNaarCompact(strWuid);
            return ReadWuid(byteArray, Model);
            }

        ///<summary>
        /// Haal deelobject guids uit wuids
        /// </summary>
        /// <param name="strWuid">Wuid als string</param>
        /// <param name="model">model nodig voor eis van compacte wuid</param>
        /// 
        public static DhBasisGuidLijst ReadWuidStringDeelObjecten(String strWuid, DhModel model)
            {
            Byte[] byteArray = DhWaarde.WuidStringNaarCompact(strWuid);
            return ReadWuidDeelObjecten(byteArray, model);
            }

        /// <summary>
        /// Haal het eerste hoofdobject uit een WUID
        /// </summary>
        /// <param name="strWuid">Wuid als string</param>
        /// 
        public static Guid ReadWuidStringHoofdObjecten(String strWuid, DhModel Model, DhBasisGuidLijst DeelObjectIds)
            {
            Byte[] byteArray = DhWaarde.WuidStringNaarCompact(strWuid);
            return ReadWuidHoofdObjecten(byteArray, Model, DeelObjectIds);
            }

        /// <summary>
        /// Haal het eerste hoofdobject uit een WUID
        /// </summary>
        /// <param name="byteArray">byteArray met Wuid</param>
        /// 
        public static Guid ReadWuidHoofdObjecten(Byte[] byteArray, DhModel Model, DhBasisGuidLijst DeelObjectIds)
            {
            MemoryStream GeheugenStroom = new MemoryStream(byteArray);
            BinaryReader Reader = new BinaryReader(GeheugenStroom);
            DhInstantie Instantie = new  DhInstantieDefinitie(); 
            DhResultaten Resultaten = new DhResultaten();
            Int32 Versie = Reader.ReadInt32();
            Int32 Checksum = Reader.ReadInt32();
            if (Versie != 1)
                {
                Int32 AantalInstanties = Reader.ReadInt32();
                }
            Guid Result = ReadWuidHoofdObjecten(Model, Instantie, Reader, (Versie >= mCompacteWuidVersie), Resultaten, DeelObjectIds);
            Reader.Close();
            return Result;
            }

        /// <summary>
        /// Haal het eerste hoofdobject uit een WUID
        /// </summary>
        /// <param name="strWuid">Wuid als string</param>
        /// 
       public static Guid ReadWuidHoofdObjecten(String strWuid, DhModel model, DhBasisGuidLijst DeelObjectIds)
           {
           Byte[] byteArray = DhWaarde.WuidStringNaarCompact(strWuid);
           return ReadWuidHoofdObjecten(byteArray, model, DeelObjectIds);
           }

        ///<summary>
        /// Haal deelobject guids uit compacte wuid
        /// </summary>
        /// <param name="ByteArray">Compacte wuid als byte array</param>
        /// <param name="Model">model nodig voor eis van compacte wuid</param>
        /// 
        public static DhBasisGuidLijst ReadWuidDeelObjecten(Byte[] ByteArray, DhModel Model)
            {
            DhBasisGuidLijst Result = null;
            MemoryStream GeheugenStroom = new MemoryStream(ByteArray);
            BinaryReader Reader = new BinaryReader(GeheugenStroom);
            if (!IsWUIDChecksumCorrect(Reader))
                {
                Reader.Close();
                return new DhBasisGuidLijst();
                }
            Int32 Versie = Reader.ReadInt32();
            Int32 Checksum = Reader.ReadInt32();
            if (Versie == 1)
                {
                Result = ReadWuidDeelObjecten(Versie, Model, Reader, false, null);
                }
            else
                {
                DhResultaten Resultaten = new DhResultaten();
                Int32 AantalInstanties = Reader.ReadInt32();
                if (AantalInstanties > 0)
                    {
                    Result = ReadWuidDeelObjecten(Versie, Model, Reader, (Versie >= mCompacteWuidVersie), null);
                    }
                }
            Reader.Close();
            return Result;
            }

        /// <summary>
        /// Vul het object met de gegevens uit een WUID en retourneer resultaat/fouten
        /// </summary>
        /// <param name="ByteArray">WUID byteArray</param>
        /// <param name="Model">DhModel waar de deelobjecten aan toegevoegd moeten worden</param>
        /// <param name="InstantieIds">Instantie ids van de instanties</param>
        /// <returns>DhResulaten met de resultaten bij het lezen van de WUID</returns>
        ///
        public DhResultaten ReadWuid(Byte[] ByteArray, DhModel Model, DhBasisGuidLijst InstantieIds = null)
            {
            MemoryStream GeheugenStroom = new MemoryStream(ByteArray);
            BinaryReader Bestand = new BinaryReader(GeheugenStroom);
            // A bad checksum is returned as a failed result instead of an exception, unlike the
            // file-based ReadWuid, which throws.
            if (!IsWUIDChecksumCorrect(Bestand))
            {
                Bestand.Close();
                DhResultaten FoutResultaten = new DhResultaten();
                DhResultaat Foutmelding = new DhResultaat();
                Foutmelding.Resultaat = false;
                Foutmelding.Melding = "Checksum van WUID is niet correct";
                Foutmelding.Object = this;
                FoutResultaten.Add(Foutmelding);
                return FoutResultaten;
            }
            // The checksum word is read only to move past the header, because it was already
            // checked.
            Int32 Versie = Bestand.ReadInt32();
            Int32 Checksum = Bestand.ReadInt32();
            DhResultaten Resultaten = new DhResultaten();
            if (Versie == 1)
            {
                Resultaten = ReadWuid(Versie, Model, Bestand, false, null);
            }
            else
            {
                Resultaten = new DhResultaten();
                // A non-empty InstantieIds forces the ids of the created instances, in file order.
                // An empty list is filled with the ids that were generated. Null means neither.
                bool AllInstanties = (InstantieIds != null) && (InstantieIds.Count > 0);
                bool GetInstanties = (InstantieIds != null) && (InstantieIds.Count == 0);
                Int32 AantalInstanties = Bestand.ReadInt32();
                if (!IsAantalInstantiesGeldig(Bestand, AantalInstanties))
                {
                    Bestand.Close();
                    Resultaten = new DhResultaten();
                    DhResultaat Foutmelding = new DhResultaat();
                    Foutmelding.Resultaat = false;
                    Foutmelding.Melding = "Aantal instanties in WUID is niet correct";
                    Foutmelding.Object = this;
                    Resultaten.Add(Foutmelding);
                    return Resultaten;
                }
                // When ids are forced, their number must equal the record count, because they are
                // matched by position.
                if (AllInstanties && (AantalInstanties != InstantieIds.Count))
                {
                    Resultaten = new DhResultaten();
                    DhResultaat Foutmelding = new DhResultaat();
                    Foutmelding.Resultaat = false;
                    Foutmelding.Melding = "Aantal instanties bij forceren van instantiesIds is niet correct bij lezen van WUIDs";
                    Foutmelding.Object = this;
                    Resultaten.Add(Foutmelding);
                    return Resultaten;
                }
                // All instances are created before any record is read, so compact forward
                // references by index can resolve to an ObjectId.
                DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst(AantalInstanties);
                InstantieLijst.Add(this);
                if (AllInstanties)
                {
                    // This instance is record 0, so it takes the first forced id.
                    ObjectId = InstantieIds[0];
                }
                if (GetInstanties)
                {
                    InstantieIds.Add(ObjectId);
                }
                for (int i = 1; i < AantalInstanties; i++)
                {
                    DhInstantie Instantie;
                    if (AllInstanties)
                    {
                        Instantie = new DhInstantieDefinitie(InstantieIds[i]);
                    }
                    else
                    {
                        Instantie = new DhInstantieDefinitie();
                        if (GetInstanties)
                        {
                            InstantieIds.Add(Instantie.ObjectId);
                        }
                    }
                    InstantieLijst.Add(Instantie);
                }
                // The records are read in file order, and the index of each record matches its
                // slot in InstantieLijst.
                for (int i = 0; i < AantalInstanties; i++)
                {
                    DhResultaten Res = (InstantieLijst[i] as DhInstantie).ReadWuid(Versie, Model, Bestand, (Versie >= 2), InstantieLijst);
                    Resultaten.AddRange(Res);
                }
            }
            Bestand.Close();
            return Resultaten;
            }

        /// <summary>
        /// Compact format: Int32 version, Int32 checksum, Int32 instance count, then the records in
        /// collection order. Version 1 has no count and holds one non-compact record.
        /// </summary>
        public void HerstelEigenschappenUitWuid(Byte[] WUID)
            {
            MemoryStream GeheugenStroom = new MemoryStream(WUID);
            BinaryReader Bestand = new BinaryReader(GeheugenStroom);
            if (!IsWUIDChecksumCorrect(Bestand))
                {
                Bestand.Close();
                return;
                }
            Int32 Versie = Bestand.ReadInt32();
            Int32 Checksum = Bestand.ReadInt32();
            if (Versie == 1)
                {
                HerstelEigenschappenUitWuid(Versie, Bestand, false, null);
                }
            else
                {
                Int32 AantalInstanties = Bestand.ReadInt32();
                if (!IsAantalInstantiesGeldig(Bestand, AantalInstanties))
                    {
                    Bestand.Close();
                    return;
                    }
                // Slots other than 0 start as null. The opbouw records fill them from existing
                // relations, and any slot still empty gets a new instance added to the model.
                DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst(AantalInstanties);
                InstantieLijst.Add(this);
                for (int i = 1; i < AantalInstanties; i++)
                    {
                    InstantieLijst.Add(null);
                    }
                for (int i = 0; i < AantalInstanties; i++)
                    {
                    DhInstantie Instantie = InstantieLijst[i] as DhInstantie;
                    if (Instantie == null)
                        {
                        Instantie = new DhInstantieDefinitie();
                        Model.VoegObjectToe(Instantie);
                        }
                    Instantie.HerstelEigenschappenUitWuid(Versie, Bestand, (Versie >= 2), InstantieLijst);
                    }
                }
            Bestand.Close();
            }

        /// <summary>
        /// Zet de waarde voor een bepaalde eigenschap (alleen voor gebruik in combinatie met WUIDs, niet geschikt voor bestaande instanties)
        /// </summary>
        /// <param name="eigenschapNaam">De naam van de eigenschap</param>
        /// <param name="waarde">De nieuwe waarde van de eigenschap</param>
        /// 
        public bool ZetEigenschap(String eigenschapNaam, object waarde)
        {
            DhItem Item = Items.OfType<DhItem>().FirstOrDefault(i => i.Naam == eigenschapNaam);
            return ZetEigenschap(Item, waarde);
        }

        /// <summary>
        /// Zet de waarde voor een bepaalde eigenschap (alleen voor gebruik in combinatie met WUIDs, niet geschikt voor bestaande instanties)
        /// </summary>
        /// <param name="eigenschapNaam">De id van de eigenschap</param>
        /// <param name="waarde">De nieuwe waarde van de eigenschap</param>
        /// 
        public bool ZetEigenschap(Guid eigenschapId, object waarde)
        {
            DhItem Item = Items.OfType<DhItem>().FirstOrDefault(i => i.ObjectId == eigenschapId);
            return ZetEigenschap(Item, waarde);
        }

        /// <summary>
        /// Haal de waarde voor een bepaalde eigenschap (niet geschikt voor bestaande instanties)
        /// </summary>
        /// <param name="eigenschapId">De id van de eigenschap</param>
        /// <param name="gelukt">retourneert of het ophalen van de waarde gelukt is</param>
        /// <returns>De waarde van de eigenschap</returns>
        /// 
        public object GeefEigenschap(Guid eigenschapId, ref bool gelukt)
        {
            DhItem Item = Items.OfType<DhItem>().FirstOrDefault(i => i.ObjectId == eigenschapId);
            return GeefEigenschap(Item, ref gelukt);
        }

        /// <summary>
        /// Haal de waarde voor een bepaalde eigenschap (niet geschikt voor bestaande instanties)
        /// </summary>
        /// <param name="eigenschapNaam">De naam van de eigenschap</param>
        /// <param name="gelukt">retourneert of het ophalen van de waarde gelukt is</param>
        /// <returns>De waarde van de eigenschap</returns>
        /// 
        public object GeefEigenschap(String eigenschapNaam, ref bool gelukt)
        {
            DhItem Item = Items.OfType<DhItem>().FirstOrDefault(i => i.Naam == eigenschapNaam);
            return GeefEigenschap(Item, ref gelukt);
        }

        /// <summary>
        /// Interne methode voor ZetEigenschap methoden
        /// </summary>
        /// 
        private bool ZetEigenschap(DhItem item, object waarde)
        {
            if (item == null)
            {
                return false;
            }

            // Controleer of we denken waardetype te herkennen voordat we proberen waarde te casten
            if (waarde is double && item.WaardeType != eItemWaardeType.DhDouble)
            {
                return false;
            }

            if (waarde is Int32 && item.WaardeType != eItemWaardeType.DhInt)
            {
                return false;
            }

            if (waarde is String && item.WaardeType != eItemWaardeType.DhString)
            {
                return false;
            }

            item.Waarde = waarde;
            item.WijzigStatus = eWijzigStatus.DhGewijzigd;
            return true;
        }

        /// <summary>
        /// Interne methode voor GeefEigenschap methoden
        /// </summary>
        /// 
        private object GeefEigenschap(DhItem item, ref bool gelukt)
        {
            // A missing item returns the boxed value false and leaves gelukt unchanged. The caller
            // cannot tell this apart from a stored false without its own initial value of gelukt.
            if (item == null)
            {
                return false;
            }

            object result = item.Waarde;
            if (result == null)
            {
                result = item.DefaultWaarde;
            }
            gelukt = result != null;

            return result;
        }

        /// <summary>
        /// Haal de waarde voor een bepaalde eigenschap of terugvalWaarde.
        /// </summary>
        /// <param name="eigenschapId">De id van de eigenschap</param>
        /// <param name="terugvalWaarde">De terugvalWaarde in geval de eigenschap niet bekend is.</param>
        /// <param name="defaultMag">Bepaal of de default waarde opgehaald mag worden</param>
        /// <param name="forfaitairMag">Bepaal of de forfaitaire waarde opgehaald mag worden</param> 
        /// <returns>De waarde van de eigenschap of defaultwaarde</returns>
        /// 
        public T GeefEigenschapWaarde<T>(String eigenschapNaam, T terugvalWaarde = default(T), Boolean defaultMag = true, Boolean forfaitairMag = true)
        {            
            DhItem Item = Items[eigenschapNaam];
            return GeefEigenschapWaarde(Item, terugvalWaarde, defaultMag, forfaitairMag);
        }

        /// <summary>
        /// Haal de waarde voor een bepaalde eigenschap of terugvalWaarde.
        /// </summary>
        /// <param name="eigenschapId">De id van de eigenschap</param>
        /// <param name="terugvalWaarde">De terugvalWaarde in geval de eigenschap niet bekend is.</param>
        /// <param name="defaultMag">Bepaal of de default waarde opgehaald mag worden</param>
        /// <param name="forfaitairMag">Bepaal of de forfaitaire waarde opgehaald mag worden</param> 
        /// <returns>De waarde van de eigenschap of defaultwaarde</returns>
        /// 
        public T GeefEigenschapWaarde<T>(Guid eigenschapId, T terugvalWaarde = default(T), Boolean defaultMag = true, Boolean forfaitairMag = true)
        {
            DhItem Item = Items[eigenschapId];
            return GeefEigenschapWaarde(Item, terugvalWaarde, defaultMag, forfaitairMag);
        }

        /// <summary>
        /// Interne methode voor GeefEigenschap methoden
        /// </summary>
        /// 
        private T GeefEigenschapWaarde<T>(DhItem item, T terugvalWaarde = default(T), Boolean defaultMag = true, Boolean forfaitairMag = true)
        {
            if (item == null)
            {
                return terugvalWaarde;
            }

            object result = item.Waarde;
            // The default is used only when it is allowed and the value is null, then the
            // forfaitaire value under the same rule. A value of the wrong type gives
            // terugvalWaarde.
            if (result == null & defaultMag)
            {
                result = item.DefaultWaarde;
            }
            if (result == null & forfaitairMag)
            {
                result = item.ForfaitaireWaarde;
            }
            if (result is T)
            {
                return (T)result;
            }
            return terugvalWaarde;
        }

        /// <summary>
        /// Projecteigen informatie van een instantie bevat een verwijzing naar de definitie van een instantie
        /// Mogelijkheden:
        /// 1) De definitie van het BouwObjectID van de instantie
        /// 2) In geval van een knijpfilter een BouwObject (niet de filterknijper)
        /// </summary>
        /// <returns>Referentie naar onderliggend BouwObject</returns>
        /// <param name="NieuwBouwObjectId">Guid van het BouwObject dat in het definitieveld gezet moet worden</param>
        /// 
        public void ZetVerwijzingVanKnijpfilterNaarBouwobject(Guid NieuwBouwObjectId)
            {
            // The reference can change only when the data manager allows it, and only when it is
            // empty, not found in the model, or points to a pinch filter. In every other case the
            // method throws.
            if (DhDbDataManager.MagDefinitieVeldVanInstantiesWijzigen)
                {
                DhDbObject Verw = ZoekVerwijzing();
                if (Verw == null)
                    {
                    mBronVerwijzing = NieuwBouwObjectId;
                    return;
                    }
                else if (Verw is DhKnijpFilter)
                    {
                    mBronVerwijzing = NieuwBouwObjectId;
                    return;
                    }
                }
            throw new DhException("Bron verwijzing van instantie mag niet gewijzigd worden"); 
            }

        /// <summary>
        /// Haal de Id op van de kenmerken die dit eigengeschap identificeert
        /// </summary>
        /// 
        public Guid GeefRelatieveLokatieId()
            {
            DhDbObjectType Ot = AldeRenDictionary.ObjectType(Klasse);
            if (Ot == null)
                {
                throw new DhException("Onbekend objecttype bij bepalen van relatieve lokatie");
                }
            Guid Result = Ot.RelatieveLokatieGuid;
            if (Result == Guid.Empty)
                {
                throw new DhException("Object kan geen relatieve lokatie hebben");
                }
            return Result;
            }

        /// <summary>
        /// Maak een relatieve lokatie eigenschap aan
        /// </summary>
        /// 
        public DhItemEigenschap MaakRelatieveLokatieEigenschap(DhModel Model)
            {
            // Kijk of er een relatieveLokatie eigenschap aanwezig is
            Guid RLId = GeefRelatieveLokatieId();
            DhDbObject This = Model.GeefItemContainer(Klasse);
            DhItemEigenschap DbItem = This.Items[RLId] as DhItemEigenschap;
            if (DbItem == null)
                {
                // Registreer item bij container
                DbItem = new DhItemEigenschap(RLId);
                DbItem.Naam = "Relatieve Lokatie";

                // Zet het waardetype
                DbItem.WaardeType = eItemWaardeType.DhPunt;
                This.Items.Add(DbItem);
                DbItem.WijzigStatus = eWijzigStatus.DhNieuw;
                }

            // Koppel instantie aan item middels afhankelijkheidsrelatie
            DhItemEigenschap Kpie = DbItem.MaakAfhankelijkItem(DbItem) as DhItemEigenschap;
            Items.Add(Kpie);
            return Kpie;
            }

        /// <summary>
        /// Maak een miniwizard met een object waarop geinitieerd kan worden en startReferentie die de locatie van het eerste 
        /// BBS object specificeert die in de miniwizard zou verschijnen waarop geinitieerd kan worden.
        /// </summary>
        /// <param name="StartDbObject">Uit te rollen object</param>
        /// <param name="StartReferentie">Relatieve referentie naar eerste miniwizarditem</param>
        /// <returns>Miniwizard met eerste miniwizarditem en object waarop geinitieerd zou worden</returns>
        /// 
        public override DhObjectMiniWizard GeefMiniWizardMetItem(out DhDbObject StartDbObject, ref DhRelatieveReferentie StartReferentie)
            {
            // The search order is the referenced building object, then each sub-object, then the
            // instances that point to this one through opbouw. In the last case, the path element
            // is prepended to the reference, and StartDbObject becomes the object found there.
            StartDbObject = this;
            DhObjectMiniWizard Result = null;

            // 1) Eerst voor het BO verwijzing
            DhBouwObject Verw = ZoekVerwijzing() as DhBouwObject;
            if (Verw != null)
                {
                DhDbObject dummy;
                Result = Verw.GeefMiniWizardMetItem(out dummy, ref StartReferentie);
                }

            // 2) kijk naar de deelobjecten
            if (Result == null)
                {
                DhDbObjectenLijst DeelObjecten = GeefDeelObjecten();
                for (Int32 i = 0; i < DeelObjecten.Count; i++)
                    {
                    DhDbObject dummy;
                    Result = DeelObjecten[i].GeefMiniWizardMetItem(out dummy, ref StartReferentie);
                    if (Result != null)
                        {
                        return Result;
                        }
                    }
                }

            // 3) kijk naar de verwijzenden
            if (Result == null)
                {
                DhTerugVerwijzingen TerugVerw = Model.GeefTerugVerwijzingen(this, eVerwijzingsType.DhOpbouw);
                if (TerugVerw != null)
                    {
                    for (Int32 i = 0; i < TerugVerw.Verwijzers.Count; i++)
                        {
                        DhItemReferentie VerwijzingVia = TerugVerw.Verwijzers[i] as DhItemReferentie;
                        if (VerwijzingVia != null)
                            {
                            DhItemOpbouw VerwijzingsItem = Model[VerwijzingVia] as DhItemOpbouw;
                            DhInstantie Ub = VerwijzingsItem.DbObject as DhInstantie;
                            if (Ub != null)
                                {
                                DhRelatieveReferentie NieuweReferentie = new DhRelatieveReferentie(StartReferentie);
                                DhBOTReferentie PadElement = new DhBOTReferentie(VerwijzingsItem);
                                NieuweReferentie.VoegVooraanPadToe(PadElement);
                                Result = Ub.GeefMiniWizardMetItem(out StartDbObject, ref NieuweReferentie);
                                if (Result != null)
                                    {
                                    StartReferentie = NieuweReferentie;
                                    return Result;
                                    }
                                }
                            }
                        }
                    }
                }


            // 4) Er is niks gevonden
            return Result;
            }

        /// <summary>
        /// Instantieer de enkelvoudige bouwobjecten die vooruit kunnen worden bepaald in een model
        /// </summary>
        /// <param name="magazijnModel">het magazijnmodel</param>
        /// <param name="Model">het model waarin instanties toegevoegd moeten worden</param>
        /// 
        public void InstantieerEnkelvoudigeBOs(DhModel magazijnModel, DhModel Model)
            {
            DhBouwObject BO = ZoekVerwijzing() as DhBouwObject;
            // The source item is chosen in priority order: characteristic, then group
            // characteristic, then definition, each only when it has its own value. Otherwise the
            // building object's item with the same id is used. BO must be non-null here.
            foreach (DhItemOpbouw OpbouwItem in GeefOpbouwItems())
                {
                DhItemOpbouw BronOpbouwItem = null;     // Standaard is gewoon gebruik maken van het opbouw item

                // 13-04-2022 - Als het opbouw item een kenmerk referentie heeft dan moet hiermee geinitialiseerd worden
                //              Deze mogelijkheid is toegevoegd verbanden van producten op de juiste wijze te laten instantieren
                //              Zie verder onder meer DhItemOpbouw.InstantieerOpbouwItem
                if (OpbouwItem.KenmerkItem != null && OpbouwItem.KenmerkItem.HeeftEigenWaarde)
                    {
                    BronOpbouwItem = OpbouwItem.KenmerkItem as DhItemOpbouw;
                    }

                // 13-04-2022 - Zelfde geldt voor groepenkenmerken
                if (BronOpbouwItem == null && OpbouwItem.GroepsKenmerkItem != null && OpbouwItem.GroepsKenmerkItem.HeeftEigenWaarde)
                    {
                    BronOpbouwItem = OpbouwItem.GroepsKenmerkItem as DhItemOpbouw;
                    }

                // Eerst kijken bij definitie
                if (BronOpbouwItem == null)
                    {
                    if (OpbouwItem.BronItem != null && OpbouwItem.BronItem.HeeftEigenWaarde)
                        {
                        BronOpbouwItem = OpbouwItem.BronItem as DhItemOpbouw;
                        }
                    }

                // Anders gewoon doormiddel van de opbouw
                if (BronOpbouwItem == null)
                    {
                    BronOpbouwItem = BO.Items[OpbouwItem.ObjectId] as DhItemOpbouw;
                    }
                OpbouwItem.InstantieerOpbouwItem(magazijnModel, Model, BronOpbouwItem);
                }
            }

        /// <summary>
        /// Geef een itemlijst met alle items die afwijken van de default waarden die gedefinieerd zijn voor de eigenschappen
        /// </summary>
        /// <returns>Itemlijst met eigenschappen die afwijken</returns>
        /// 
        public DhItemLijst GeefAfwijkendeEigenschappen()
            {
            DhInstantie DhInstantieObject = MaakSchaduwInstantie(Model);
            DhItemLijst Result = GeefAfwijkendeEigenschappen(DhInstantieObject, false);

            DhSchaduwInstantieCache.VerwijderSchaduwInstantie(DhInstantieObject);

            return Result;
            }

        /// <summary>
        /// Is de eigenschap wijzigbaar (dus niet afgeleid van kenmerken)
        /// </summary>
        /// <returns>bool die ggf false terug geeft als eigenschap niet wijzigbaar is</returns>
        /// 
        public Boolean IsEigenschapWijzigbaar(Guid eigenschapId)
            {
            DhItem Item = GeefItem(eigenschapId);
            return IsEigenschapWijzigbaar(Item);
            }

        /// <summary>
        /// Is de eigenschap wijzigbaar (dus niet afgeleid van kenmerken)
        /// </summary>
        /// <returns>bool die ggf false terug geeft als eigenschap niet wijzigbaar is</returns>
        /// 
        Boolean IsEigenschapWijzigbaar(DhItem item)
            {
            if (item == null)
                {
                return false;
                }
            // Deze cascade methode is overgenomen uit oude infoloos
            if (item.KenmerkItem != null && item.KenmerkItem.HeeftEigenWaarde)
                {
                return false;
                }
            if (item.GroepsKenmerkItem != null && item.GroepsKenmerkItem.HeeftEigenWaarde)
                {
                return false;
                }
            if (item.BronItem != null && item.BronItem.HeeftEigenWaarde)
                {
                return false;
                }
            return true;
            }

        public static void ZetLogFile(StreamWriter _LogFile)
            {
            mLogFile = _LogFile;
            }

        #endregion
        #region Protected methodes

        /// <summary>
        /// Converteer naar database formaat
        /// </summary>
        /// <param name="Uitgebreid">Wordt uitgebreid formaat gebruikt?</param>
        /// <returns>Uitgebreide versie</returns>
        /// 
        protected override DhDbAlgObject NaarDbFormaat(Boolean Uitgebreid)
            {
            DhDbAlgObject AlgObj = base.NaarDbFormaat(Uitgebreid);
            DhDbObject DbObj = ZoekVerwijzing();
            if (DbObj != null)
                {
                AlgObj.KlasseId = DbObj.KlasseId;
                }
            AlgObj.AlgObjectType = DhDbAlgObjectType.InstantiePlaatsingBouwobject;
            Guid BouwobjectId = mBronVerwijzing;
            if (DbObj is DhKnijpFilter)
                {
                BouwobjectId = (DbObj as DhKnijpFilter).GeknepenBouwObjectId;
                }
            AlgObj.DefinitieBouwobjectId = BouwobjectId;
            AlgObj.DefinitieBouwobjectIsIntern = false;
            return AlgObj;
            }

        /// <summary>
        /// Zoek verwijzing op in database afhankelijk van enumeratie
        /// </summary>
        /// <returns>Verwijzend object</returns>
        /// 
        protected DhDbObject ZoekVerwijzing()
            {
            if (mBronVerwijzing == Guid.Empty)
                {
                return null;
                }
            return Model.Objecten[mBronVerwijzing];
            }
        #endregion
        #region Private methodes

        /// <summary>
        /// Maak de itemwaarden aan als afhankelijke waarden
        /// </summary>
        /// 
        private void GenereerInstantieItems(DhDbObjectenLijst DeelObjecten, Boolean IsTijdelijk = false)
            {
            for (Int32 i = 0; i < DeelObjecten.Count; i++)
                {
                foreach (DhItem OntItem in DeelObjecten[i].Items)
                    {
                    DhItem Item = ItemsIncompleet[OntItem.ObjectId];
                    if (Item == null)
                        {
                        Item = OntItem.MaakAfhankelijkItem(OntItem);
                        Item.WijzigStatus = eWijzigStatus.DhNieuw;
                        if (IsTijdelijk)
                            {
                            ItemsIncompleet.AddOnly(Item);
                            }
                        else
                            {
                            ItemsIncompleet.Add(Item);
                            }
                        }

                    // 2019 10 29 - inlezen gedefinieerde eigenschap waarden
                    if (DeelObjecten[i] is DhKenmerk)
                        {
                        Item.KenmerkItem = OntItem;
                        }
                    else if (DeelObjecten[i] is DhGroepsKenmerk)
                        {
                        Item.GroepsKenmerkItem = OntItem;
                        }
                    else
                        {
                        Item.BronItem = OntItem;
                        }
                    // Financiele items kunnen enkel afgeleid zijn van een deelobject bij de prijzen.  Instelling van het instantie item op 
                    // berekend is het eenvoudigst om dit soort items op en neer te gooien.
                    if (DhWaarde.MoetBerekend(Item.WaardeStatus))
                        {
                        Item.WaardeStatus = eItemWaardeStatus.DhBerekend;
                        }
                    }
                }
            }

        /// <summary>
        /// Schrijf object weg in eigen XML formaat
        /// </summary>
        /// <param name="ParentNode">ParentNode waaronder het object weggeschreven moet worden</param>
        /// 
        private void WriteWuid(XmlNode XElem, DhInstantie Schaduw)
            {
            DhXml.XmlWriteAttribute(XElem, "BouwobjectId", mBronVerwijzing);
            DhDbObjectenLijst DeelObjecten = GeefDeelObjecten();
            XmlElement DeelObjectenElem = DhXml.XmlCreateElement(XElem, "Deelobjecten");
            for (int i = 0; i < DeelObjecten.Count; i++)
                {
                XmlElement DhInstantieObjectElem = DhXml.XmlCreateElement(DeelObjectenElem, "Guid");
                DhXml.XmlWriteAttribute(DhInstantieObjectElem, "Id", DeelObjecten[i].ObjectId);
                }

            DhItemLijst Items = GeefAfwijkendeEigenschappen(Schaduw, true);
            XmlElement ItemsElem = null;
            if (Items.Count > 0)
                {
                ItemsElem = DhXml.XmlCreateElement(XElem, "Items");
                }
            for (int i = 0; i < Items.Count; i++)
                {
                // The element name is the item's runtime type name.
                XmlElement ItemElem = DhXml.XmlCreateElement(ItemsElem, Items[i].GetType().FullName);
                DhXml.XmlWriteAttribute(ItemElem, "Id", Items[i].ObjectId);
                if (Items[i] is DhItemOpbouw)
                    {
                    DhItemOpbouw OpbouwItem = Items[i] as DhItemOpbouw;
                    XmlElement Opbouw = DhXml.XmlCreateElement(ItemElem, "Opbouw");
                    for (int j = 0; j < OpbouwItem.Relatie.Count; j++)
                        {
                        DhInstantie DhInstantieObject = Model[OpbouwItem.Relatie[j]] as DhInstantie;
                        DhInstantie Schaduw2 = DhInstantieObject.MaakSchaduwInstantie(Model);
                        XmlElement DhInstantieObjectElem = DhXml.XmlCreateElement(Opbouw, "Instantie");
                        DhInstantieObject.WriteWuid(DhInstantieObjectElem, Schaduw2);
                        DhSchaduwInstantieCache.VerwijderSchaduwInstantie(Schaduw2);
                        }
                    }
                else
                    {
                    object Waarde;
                    if ((Items[i] as DhItemEigenschap).WaardeWordtNuBerekend)
                        {
                        Waarde = Items[i].WaardeZonderBerekeningen;
                        }
                    else
                        {
                        Waarde = Items[i].Waarde;
                        }
                    DhXml.XmlWriteObject(ItemElem, "Waarde", "Type", Waarde);
                    }
                }
            }

        /// <summary>
        /// Schrijf object weg in eigen XML formaat
        /// </summary>
        /// <param name="ParentNode">ParentNode waaronder het object weggeschreven moet worden</param>
        /// 
        private void WriteWuid(BinaryWriter Writer, Boolean Compact, DhInstantie Schaduw, DhBasisGuidLijst InstantieIds)
        {
            // A sequence number of 0 means "not known by number", so the full Guid must follow.
            // The reader relies on the same rule.
            UInt32 volgNr = 0;
            if (Compact)
            {
                DhBouwObject BouwObject = Model[mBronVerwijzing] as DhBouwObject;
                if (BouwObject != null)
                {
                    volgNr = BouwObject.DbVolgNr;
                }
                Writer.Write(volgNr);
            }
            if (volgNr == 0)
            {
                Writer.Write(mBronVerwijzing.ToByteArray());
            }

            DhDbObjectenLijst DeelObjecten = GeefDeelObjecten();
            if (Compact)
            {
                // The cast wraps counts above 255. With 256 sub-objects, 0 is written while 256
                // entries follow, and the reader gets out of step.
                Byte DeelObjCount = (Byte)DeelObjecten.Count;
                Writer.Write(DeelObjCount);
            }
            else
            {
                Writer.Write(DeelObjecten.Count);
            }
            for (int i = 0; i < DeelObjecten.Count; i++)
            {
                UInt32 aDeelObjId = 0;
                if (Compact)
                {
                    aDeelObjId = DeelObjecten[i].DbVolgNr;
                    Writer.Write(aDeelObjId);
                }
                if (aDeelObjId == 0)
                {
                    Writer.Write(DeelObjecten[i].ObjectId.ToByteArray());
                }
            }
            DhItemLijst Items = GeefAfwijkendeEigenschappen(Schaduw, true);
            if (Compact)
            {
                // The same wrap applies above 65535 items for the UInt16 count.
                UInt16 AantalItems = (UInt16)Items.Count;
                Writer.Write(AantalItems);
            }
            else
            {
                Writer.Write(Items.Count);
            }

            DhDbObjectType DbOt = AldeRenDictionary.ObjectType(Klasse);

            for (int i = 0; i < Items.Count; i++)
            {
                UInt16 aItemId = 0;
                if (Compact)
                {
                    aItemId = Items[i].DbVolgNr;
                    Writer.Write(aItemId);
                }
                if (aItemId == 0)
                {
                    Writer.Write(Items[i].ObjectId.ToByteArray());
                }
                if (Items[i] is DhItemOpbouw)
                {
                    Byte OpbouwItem = (Byte)DhDbItemType.Opbouw;
                    Writer.Write(OpbouwItem);
                    DhItemOpbouw OpbouwItemObject = Items[i] as DhItemOpbouw;

                    DhBasisGuidLijst BedoeldeRelaties = new DhBasisGuidLijst();
                    for (int j = 0; j < OpbouwItemObject.Relatie.Count; j++)
                        {
                        // The model lookup is cast straight to DhInstantie, so every relation
                        // target must be an instance in the model, or this throws a null
                        // reference.
                        Int32 KlIndex = AldeRenDictionary.ObjectType((Model.Objecten[OpbouwItemObject.Relatie[j]] as DhInstantie).Klasse).KlasseIndex;
                        if (DbOt.OpbouwMoetMeeMetWuid(KlIndex))
                            {
                            BedoeldeRelaties.Add(OpbouwItemObject.Relatie[j]);
                            }
                        }

                    // Only the relations that pass the class filter are counted and written, and
                    // the count comes before the indexes.
                    Writer.Write(BedoeldeRelaties.Count);
                    for (int j = 0; j < BedoeldeRelaties.Count; j++)
                    {
                        // In compact form, the written value is the position of the sub-instance
                        // in InstantieIds, not its Guid. Example: if the sub-instance was
                        // collected third, 2 is written.
                        Int32 aOpbouwId = InstantieIds.IndexOf(BedoeldeRelaties[j]);
                        if (aOpbouwId < 0)
                        {
                            throw new DhException("Instantie kwijt bij schrijven van Wuid");
                        }
                        Writer.Write(aOpbouwId);
                    }
                }
                else if (Items[i] is DhItemEigenschap)
                {
                    Byte EigItem = (Byte)DhDbItemType.Eigenschap;
                    if ((Items[i] as DhItemEigenschap).IsEis)
                    {
                        EigItem = (Byte)DhDbItemType.Eis;
                    }
                    Writer.Write(EigItem);
                    Object Waarde;
                    // While the value is being computed, the raw value is written, so no
                    // recalculation is triggered during serialisation.
                    if ((Items[i] as DhItemEigenschap).WaardeWordtNuBerekend)
                    {
                        Waarde = Items[i].WaardeZonderBerekeningen;
                    }
                    else
                    {
                        Waarde = Items[i].Waarde;
                    }
                    // The Compact flag is passed on, so values use the same compact or full
                    // encoding as the rest of the record.
                    DhWaarde.WriteObject(Writer, Items[i].WaardeType, Waarde, Compact);
                }
            }
        }

        /// <summary>
        /// Lees object uit uit XmlNode formaat
        /// </summary>
        /// <param name="Node">Node waaruit het object gelezen moet worden</param>
        /// 
        private void ReadWuid(Int32 Versie, DhModel Model, XmlNode XElem)
            {
            if (Versie >= 1)
                {
                mBronVerwijzing = DhXml.XmlReadGuid(XElem, "BouwobjectId", mKlasseNaam);
                DhBasisGuidLijst DeelObjectIds = new DhBasisGuidLijst();
                XmlElement DeelObjectenElem = DhXml.XmlGetElement(XElem, 0, "Deelobjecten", mKlasseNaam);
                for (int i = 0; i < DeelObjectenElem.ChildNodes.Count; i++)
                    {
                    Guid Id = DhXml.XmlReadGuid(DeelObjectenElem.ChildNodes[i], "Id", mKlasseNaam);
                    DeelObjectIds.Add(Id);
                    }
                VulInstantie(Model, mBronVerwijzing, DeelObjectIds, true, false);

                Int32 Node = DhXml.XmlFindNode(XElem, "Items");
                if (Node >= 0)
                    {
                    XmlElement ItemsElem = DhXml.XmlGetElement(XElem, Node, "Items", mKlasseNaam);

                    for (int i = 0; i < ItemsElem.ChildNodes.Count; i++)
                        {
                        XmlNode ItemElem = ItemsElem.ChildNodes[i];
                        Guid Id = DhXml.XmlReadGuid(ItemElem, "Id", mKlasseNaam);
                        DhItem Itm = Items[Id];
                        if (Itm != null)
                            {
                            if (Itm is DhItemOpbouw)
                                {
                                DhItemOpbouw OpbouwItem = Itm as DhItemOpbouw;
                                XmlElement Opbouw = DhXml.XmlGetElement(ItemElem, 0, "Opbouw", mKlasseNaam);
                                DhRelatie Opbouwrelatie = new DhRelatie();
                                for (int j = 0; j < Opbouw.ChildNodes.Count; j++)
                                    {
                                    DhInstantie DhInstantieObjectObject = new DhInstantieDefinitie();
                                    DhInstantieObjectObject.ReadWuid(Versie, Model, Opbouw.ChildNodes[j]);
                                    Opbouwrelatie.Add(DhInstantieObjectObject.ObjectId);
                                    }
                                OpbouwItem.Relatie = Opbouwrelatie;
                                }
                            else if (Itm is DhItemEigenschap)
                                {
                                Object Waarde = DhXml.XmlReadObject(ItemElem, "Waarde", "Type", mKlasseNaam);
                                Itm.Waarde = Waarde;
                                }
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Lees het object uit uit XmlNode formaat
        /// </summary>
        /// <param name="Node">Node waaruit het object gelezen moet worden</param>
        /// 
        private static DhBasisGuidLijst ReadWuidDeelObjecten(Int32 Versie, DhModel Model, BinaryReader Reader, Boolean Compact, DhDbObjectenLijst InstantieLijst)
        {
            DhResultaten Resultaten = new DhResultaten();
            if (Versie >= 1)
            {
                DhBasisGuidLijst DeelObjectIds = new DhBasisGuidLijst();
                ReadWuidHoofdObjecten(Model, null, Reader, Compact, Resultaten, DeelObjectIds);
                return DeelObjectIds;
            }
            return new DhBasisGuidLijst();
        }
        /// <summary>
        /// Reads the building-object reference and the sub-object list of one record, and returns
        /// the building-object Guid. Found sub-objects are appended to DeelObjectIds. Missing ones
        /// are reported in Resultaten and skipped, so the stream position stays in step either way.
        /// </summary>
        private static Guid ReadWuidHoofdObjecten(DhModel Model, DhInstantie doelInstantie, BinaryReader Reader, Boolean Compact, DhResultaten Resultaten, DhBasisGuidLijst DeelObjectIds)
        {
            Guid BouwObjectId = Guid.Empty;
            Guid databaseState = Model.DatabaseSpecIdVoorWuids;

            UInt32 volgNr = 0;
            if (Compact)
            {
                volgNr = Reader.ReadUInt32();
                // A sequence number resolves only when the database record exists and sits in the
                // default level or in the alternative Woordenlijst level. Otherwise the id stays
                // empty and the missing-object message below reports it.
                if (volgNr != 0)
                {
                    // Zoek het BO op en controleer of het beschikbaar is in het gevraagde nivo
                    DhDbInfoAlgObject iaObj = DhDbAlgObject.Lees(volgNr, databaseState, 0);
                    Boolean beschikbaar = (iaObj != null);
                    if (beschikbaar)
                        {
                        beschikbaar = iaObj.LocatieInfo.InDefaultNivo || iaObj.LocatieInfo.InAlternatiefNivo == DhDbInDbNivo.True;
                        }
                    if (beschikbaar)
                        {
                        BouwObjectId = iaObj.Record.Id;
                        }
                    else
                        {
                        BouwObjectId = Guid.Empty;
                        }
                    }
                }
            if (volgNr == 0)
            {
                BouwObjectId = new Guid(Reader.ReadBytes(16));
            }
            // A missing building object is only reported, not thrown. Reading continues because
            // the rest of the record must still be consumed.
            if (Model[BouwObjectId] == null)
            {
                DhResultaat Foutmelding = new DhResultaat();
                Foutmelding.Resultaat = false;
                Foutmelding.Object = doelInstantie;
                Foutmelding.Melding = "Bouwobject " + BouwObjectId.ToString() + " van instantie niet gevonden";
                Resultaten.Add(Foutmelding);
            }

            Int32 AantalDeelObjecten = 0;
            if (Compact)
            {
                // One unsigned byte, so 0 to 255, matching the writer's compact count.
                AantalDeelObjecten = Reader.ReadByte();
            }
            else
            {
                AantalDeelObjecten = Reader.ReadInt32();
            }
            for (int i = 0; i < AantalDeelObjecten; i++)
            {
                Guid DhInstantieObjectId = Guid.Empty;
                UInt32 aDeelObjId = 0;
                if (Compact)
                {
                    aDeelObjId = Reader.ReadUInt32();
                    if (aDeelObjId != 0)
                        {
                        // Zoek het BO op en controleer of het beschikbaar is in het gevraagde nivo
                        DhDbInfoAlgObject iaObj = DhDbAlgObject.Lees(aDeelObjId, databaseState, 0);
                        Boolean beschikbaar = (iaObj != null);
                        if (beschikbaar)
                            {
                            beschikbaar = iaObj.LocatieInfo.InDefaultNivo || iaObj.LocatieInfo.InAlternatiefNivo == DhDbInDbNivo.True;
                            }
                        if (beschikbaar)
                            {
                            DhInstantieObjectId = iaObj.Record.Id;
                            }
                        else
                            {
                            DhResultaat Foutmelding = new DhResultaat();
                            Foutmelding.Resultaat = false;
                            Foutmelding.Object = doelInstantie;
                            Foutmelding.Melding = "Volgnummer " + aDeelObjId.ToString() + " van verwijzing naar deelobject is onbekend";
                            Resultaten.Add(Foutmelding);
                            DhInstantieObjectId = Guid.Empty;
                            }
                        }
                    }
                // This reads the Guid only when the number itself was 0, not when an unknown
                // number was resolved to empty. An unknown number therefore consumes no extra
                // bytes.
                if (aDeelObjId == 0)
                    {
                    DhInstantieObjectId = new Guid(Reader.ReadBytes(16));
                    }
                if (Model[DhInstantieObjectId] == null)
                    {
                    DhResultaat Foutmelding = new DhResultaat();
                    Foutmelding.Resultaat = false;
                    Foutmelding.Object = doelInstantie;
                    Foutmelding.Melding = "Deelobject " + DhInstantieObjectId.ToString() + " van instantie niet gevonden";
                    Resultaten.Add(Foutmelding);
                    }
                else
                    {
                    DeelObjectIds.Add(DhInstantieObjectId);
                    }
                }

            return BouwObjectId;
            }

        /// <summary>
        /// Ga verder in een binary reader stream door BouwobjectID en deelobjecten over te slaan.
        /// Noodzakelijk voor de functionaliteit om verbanden op te slaan in compacte WUID.
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="Compact"></param>
        /// 
        private static void SkipWuidHoofdObjecten(BinaryReader Reader, Boolean Compact)
            {
            UInt32 volgNr = 0;
            if (Compact)
                {
                volgNr = Reader.ReadUInt32();
                }
            if (volgNr == 0)
                {
                Reader.ReadBytes(16);
                }

            Int32 AantalDeelObjecten = 0;
            if (Compact)
                {
                AantalDeelObjecten = Reader.ReadByte();
                }
            else
                {
                AantalDeelObjecten = Reader.ReadInt32();
                }

            for (Int32 i = 0; i < AantalDeelObjecten; i++)
                {
                UInt32 aDeelObjId = 0;
                if (Compact)
                    {
                    aDeelObjId = Reader.ReadUInt32();
                    }
                if (aDeelObjId == 0)
                    {
                    Reader.ReadBytes(16);
                    }
                }
            }

        /// <summary>
        /// Lees het object uit uit XmlNode formaat
        /// </summary>
        /// <param name="Node">Node waaruit het object gelezen moet worden</param>
        /// 
        private DhResultaten ReadWuid(Int32 Versie, DhModel Model, BinaryReader Reader, Boolean Compact, DhDbObjectenLijst InstantieLijst)
            {
            DhResultaten Resultaten = new DhResultaten();
            if (Versie >= 1)
                {
                Guid databaseState = Model.DatabaseSpecIdVoorWuids;

                DhBasisGuidLijst DeelObjectIds = new DhBasisGuidLijst();
                // The building-object reference is taken even when it was not found in the model.
                // VulInstantie then treats it as absent.
                mBronVerwijzing = ReadWuidHoofdObjecten(Model, this, Reader, Compact, Resultaten, DeelObjectIds);
                // With no usable sub-objects, the instance is not filled. The item section below
                // is still read so the stream stays in step, but items then resolve to null and
                // are reported as unknown.
                if (DeelObjectIds.Count == 0)
                    {
                    DhResultaat Foutmelding = new DhResultaat();
                    Foutmelding.Resultaat = false;
                    Foutmelding.Object = this;
                    Foutmelding.Melding = "Er kon geen enkel deelobject gevonden worden";
                    Resultaten.Add(Foutmelding);
                    }
                else
                    {
                    VulInstantie(Model, mBronVerwijzing, DeelObjectIds, true, false);
                    }

                Int32 AantalItems = 0;
                if (Compact)
                {
                    AantalItems = Reader.ReadUInt16();
                }
                else
                {
                    AantalItems = Reader.ReadInt32();
                }
                for (int i = 0; i < AantalItems; i++)
                {
                    Guid ItemId = Guid.Empty;
                    UInt16 aItemId = 0;
                    if (Compact)
                        {
                        aItemId = Reader.ReadUInt16();
                        if (aItemId != 0)
                            {
                            // Zoek het item op en controleer of het beschikbaar is in het gevraagde nivo
                            DhDbInfoItem iaObj = DhDbItem.Lees(aItemId, databaseState, 0);
                            Boolean beschikbaar = (iaObj != null);
                            if (beschikbaar)
                                {
                                beschikbaar = iaObj.LocatieInfo.InDefaultNivo || iaObj.LocatieInfo.InAlternatiefNivo == DhDbInDbNivo.True;
                                }
                            if (beschikbaar)
                                {
                                ItemId = iaObj.Record.Id;
                                }
                            else
                                {
                                DhResultaat Foutmelding = new DhResultaat();
                                Foutmelding.Resultaat = false;
                                Foutmelding.Object = this;
                                Foutmelding.Melding = "Volgnummer " + aItemId.ToString() + " van verwijzing naar item is onbekend";
                                Resultaten.Add(Foutmelding);
                                ItemId = Guid.Empty;
                                }
                            }
                        }
                    if (aItemId == 0)
                    {
                        // The same rule applies here: the Guid follows only for sequence number 0.
                        ItemId = new Guid(Reader.ReadBytes(16));
                    }
                    DhItem Itm = Items[ItemId];
                    Byte RecordWaarde = Reader.ReadByte();
                    switch (RecordWaarde)
                    {
                        case (Byte)DhDbItemType.Opbouw:
                            {
                                Int32 AantalOpbouw = Reader.ReadInt32();
                                DhRelatie Opbouw = new DhRelatie();
                                for (int j = 0; j < AantalOpbouw; j++)
                                    {
                                    if (Compact)
                                        {
                                        Int32 OpbouwId = Reader.ReadInt32();
                                        // Indexes come from the file and are range-checked before
                                        // use. A bad index throws instead of returning a message,
                                        // because later records can no longer be trusted.
                                        if (OpbouwId < 0 || OpbouwId >= InstantieLijst.Count)
                                            {
                                            throw new DhException("Verwijzing in Wuid naar niet bestaande instantie");
                                            }
                                        // Only the ObjectId of the target is stored, so the target
                                        // can be a record that is read later in the list.
                                        Opbouw.Add(InstantieLijst[OpbouwId].ObjectId);
                                        }
                                    else
                                        {
                                        // Non-compact records nest their sub-instances inline, and
                                        // each one is read recursively before the next relation.
                                        DhInstantie DhInstantieObject = new DhInstantieDefinitie();
                                        DhResultaten Res = DhInstantieObject.ReadWuid(Versie, Model, Reader, Compact, null);
                                        Resultaten.AddRange(Res);
                                        Opbouw.Add(DhInstantieObject.ObjectId);
                                        }
                                    }

                                if (Itm is DhItemOpbouw)
                                    {
                                    (Itm as DhItemOpbouw).Relatie = Opbouw;
                                    }
                                else
                                    {
                                    DhResultaat Foutmelding = new DhResultaat();
                                    Foutmelding.Resultaat = false;
                                    Foutmelding.Object = this;
                                    Foutmelding.Melding = "Opbouwrelatie " + ItemId.ToString() + " is onbekend";
                                    Resultaten.Add(Foutmelding);
                                    }
                                break;
                            }
                        case (Byte)DhDbItemType.Eis:
                        case (Byte)DhDbItemType.Eigenschap:
                            {
                                // Toegoevoegd bij instantieerrelrefs voor productrelaties 
                                if (Itm == null)
                                    {
                                    DhDbObjectType Ot = AldeRenDictionary.ObjectType(Klasse);
                                    if (ItemId == Ot.RelatieveLokatieGuid)
                                        {
                                        Itm = MaakRelatieveLokatieEigenschap(Model);
                                        }
                                    }

                                Object Waarde = null;
                                eItemWaardeType WaardeType;
                                // The value must be consumed even when the item is unknown, or
                                // every following item would be read from the wrong offset.
                                Waarde = DhWaarde.ReadObject(Reader, Compact, out WaardeType);
                                if (Itm is DhItemEigenschap)
                                {
                                    // A value is applied only when the stored value type matches
                                    // the item's type. A mismatch is reported and the value is
                                    // dropped.
                                    if (WaardeType == Itm.WaardeType)
                                    {
                                        Itm.Waarde = Waarde;
                                    }
                                    else
                                    {
                                        DhResultaat Foutmelding = new DhResultaat();
                                        Foutmelding.Resultaat = false;
                                        Foutmelding.Object = this;
                                        Foutmelding.Melding = "Eigenschap " + ItemId.ToString() + " heeft incorrect waardetype";
                                        Resultaten.Add(Foutmelding);
                                    }
                                }
                                else
                                {
                                    DhResultaat Foutmelding = new DhResultaat();
                                    Foutmelding.Resultaat = false;
                                    Foutmelding.Object = this;
                                    Foutmelding.Melding = "Eigenschap " + ItemId.ToString() + " is onbekend";
                                    Resultaten.Add(Foutmelding);
                                }
                                break;
                            }
                        default:
                            {
                                // An unknown record kind means the length of the payload is
                                // unknown, so reading cannot continue.
                                throw new DhException("Illegaal itemtype in WUID");
                            }
                    }
                }
            }
            return Resultaten;
            }

        /// <summary>
        /// Lees het object uit uit XmlNode formaat
        /// </summary>
        /// <param name="Node">Node waaruit het object gelezen moet worden</param>
        /// 
        private void HerstelEigenschappenUitWuid(Int32 Versie, BinaryReader Reader, Boolean Compact, DhDbObjectenLijst InstantieLijst)
            {
            DhResultaten Resultaten = new DhResultaten();
            if (Versie >= 1)
                {
                Guid databaseState = Model.DatabaseSpecIdVoorWuids;

                SkipWuidHoofdObjecten(Reader, Compact);

                Int32 AantalItems = 0;
                if (Compact)
                    {
                    AantalItems = Reader.ReadUInt16();
                    }
                else
                    {
                    AantalItems = Reader.ReadInt32();
                    }
                for (int i = 0; i < AantalItems; i++)
                    {
                    Guid ItemId = Guid.Empty;
                    UInt16 aItemId = 0;
                    if (Compact)
                        {
                        aItemId = Reader.ReadUInt16();
                        if (aItemId != 0)
                            {
                            // Zoek het item op en controleer of het beschikbaar is in het gevraagde nivo
                            DhDbInfoItem iaObj = DhDbItem.Lees(aItemId, databaseState, 0);
                            Boolean beschikbaar = (iaObj != null);
                            if (beschikbaar)
                                {
                                beschikbaar = iaObj.LocatieInfo.InDefaultNivo || iaObj.LocatieInfo.InAlternatiefNivo == DhDbInDbNivo.True;
                                }
                            if (beschikbaar)
                                {
                                ItemId = iaObj.Record.Id;
                                }
                            else
                                {
                                ItemId = Guid.Empty;
                                }
                            }
                        }
                    if (aItemId == 0)
                        {
                        ItemId = new Guid(Reader.ReadBytes(16));
                        }
                    DhItem Itm = Items[ItemId];
                    Byte RecordWaarde = Reader.ReadByte();
                    switch (RecordWaarde)
                        {
                        case (Byte)DhDbItemType.Opbouw:
                            {
                            Int32 AantalOpbouw = Reader.ReadInt32();
                            for (int j = 0; j < AantalOpbouw; j++)
                                {
                                if (Compact)
                                    {
                                    Int32 OpbouwId = Reader.ReadInt32();
                                    if (OpbouwId < 0 || OpbouwId >= InstantieLijst.Count)
                                        {
                                        throw new DhException("Verwijzing in Wuid naar niet bestaande instantie");
                                        }
                                    // A compact index refers to an instance that may not be known
                                    // yet. It is filled in from the existing relation at the same
                                    // position, so relation order on the instance must match the
                                    // order in the WUID.
                                    if (Itm != null && InstantieLijst[OpbouwId] == null)
                                        {
                                        DhRelatie OpbouwRelatie = Itm.Waarde as DhRelatie;
                                        if (OpbouwRelatie != null && j < OpbouwRelatie.Count)
                                            {
                                            Guid BouwId = OpbouwRelatie[j];
                                            InstantieLijst[OpbouwId] = Model[BouwId];
                                            }
                                        }
                                    }
                                else
                                    {
                                    // When no existing sub-instance is found, a throwaway instance
                                    // takes the nested record, only so the stream is consumed.
                                    DhInstantie aDhInstantieObject = new DhInstantie();
                                    if (Itm != null)
                                        {
                                        DhRelatie OpbouwRelatie = Itm.Waarde as DhRelatie;
                                        if (OpbouwRelatie != null && OpbouwRelatie.Count > 0)
                                            {
                                            // Every nested record in this relation is applied to
                                            // the first related instance only.
                                            aDhInstantieObject = Model[OpbouwRelatie[0]] as DhInstantie;
                                            }
                                        }
                                    aDhInstantieObject.HerstelEigenschappenUitWuid(Versie, Reader, Compact, null);
                                    }
                                }
                            break;
                            }
                        case (Byte)DhDbItemType.Eis:
                        case (Byte)DhDbItemType.Eigenschap:
                            {
                            Object Waarde = null;
                            eItemWaardeType WaardeType;
                            Waarde = DhWaarde.ReadObject(Reader, Compact, out WaardeType);
                            // Unknown items or type mismatches are skipped silently, but the value
                            // is always consumed.
                            if (Itm is DhItemEigenschap && WaardeType == Itm.WaardeType)
                                {
                                Itm.Waarde = Waarde;
                                }
                            break;
                            }
                        default:
                            {
                            throw new DhException("Illegaal itemtype in WUID");
                            }
                        }
                    }
                }
            }

        #endregion
        #region Internal methodes

        /// <summary>
        /// Initieer een nieuwe instantie
        /// </summary>
        /// <param name="Model">Model bij de instantie</param>
        /// <param name="BouwObjectId">De verwijzing naar het bouwobject van de instantie</param>
        /// <param name="DeelObjectIds">De deelobject van de betreffende instantie</param>
        /// <param name="GenereerEigenschappen">Geeft aan of de items van de instantie geinitialiseerd moeten worden</param>
        /// <param name="IsTijdelijk">Geeft aan of het tijdelijke instantie betreft (onafhankelijk van BouwObjectId)</param>
        /// 
        internal void VulInstantie(DhModel Model, Guid BouwObjectId, DhBasisGuidLijst DeelObjectIds, Boolean GenereerEigenschappen, Boolean IsTijdelijk)
            {
            // The base name is cleared so that the Naam getter falls back to the name of the
            // referenced building object.
            base.Naam = "";     // Naam wordt opgebouwd uit verwijzing

            DhBouwObject BO = Model[BouwObjectId] as DhBouwObject;
            DhKnijpFilter KfrObj = BO as DhKnijpFilter;
            DhItemLijst BOItems = null;
            // Without a building object, the class is derived from the building-object type of the
            // first sub-object's type. At least one sub-object id is therefore required.
            if (BO == null)
                {                          // Creatie van een willekeurige instantie
                mBronVerwijzing = Guid.Empty;
                if (DeelObjectIds.Count == 0)
                    {
                    throw new DhException("Te weinig informatie bij het construeren van een instantie");
                    }
                DhDbObjectType Ot = AldeRenDictionary.ObjectType(Model[DeelObjectIds[0]].Klasse);
                Ot = AldeRenDictionary.ObjectType(Ot.BOTIndex);
                Klasse = Ot.KlasseEnum;
                NaamTaalRegel = Ot.StandaardTaalregel;
                Populariteit = 0;
                BOItems = (Model.GeefItemContainer(Klasse) as DhBouwObject).GeefDeelObjectItems();
                }
            else
                {
                mBronVerwijzing = BouwObjectId;
                Klasse = BO.Klasse;
                // For a pinch filter, the name rule and popularity come from the object it
                // pinches, not from the filter itself.
                if (KfrObj != null && KfrObj.GeknepenBouwObject != null)
                    {
                    NaamTaalRegel = KfrObj.GeknepenBouwObject.NaamTaalRegel;
                    Populariteit = KfrObj.GeknepenBouwObject.Populariteit;
                    }
                else
                    {
                    NaamTaalRegel = BO.NaamTaalRegel;
                    Populariteit = BO.Populariteit;
                    }
                BOItems = BO.GeefDeelObjectItems();
                }

            // Voeg instantie toe. Als het een tijdelijk element betreft moet instantie niet in model gezocht kunnen worden
            if (IsTijdelijk)
                {
                Model.Objecten.AddOnly(this);
                }
            else
                {
                // The instance must be in the model before the items are added, because
                // VoegItemToe and VoegDeelObjectToe may rely on it.
                Model.VoegObjectToe(this);
                }

            for (int i = 0; i < BOItems.Count; i++)
                {
                DhItemDeelObject OVItem = BOItems[i].MaakAfhankelijkItem(BOItems[i]) as DhItemDeelObject;
                // Each sub-object item starts with an empty relation. The sub-objects are attached
                // afterwards.
                OVItem.Relatie = new DhRelatie();
                if (IsTijdelijk)
                    {
                    Items.AddOnly(OVItem);
                    }
                else
                    {
                    VoegItemToe(OVItem);
                    }
                }

            DhDbObjectenLijst KenmerkLijst = new DhDbObjectenLijst();
            for (int i = 0; i < DeelObjectIds.Count; i++)
                {
                DhDeelObject DeelObject = Model[DeelObjectIds[i]] as DhDeelObject;
                // Every sub-object id must already be in the model as a DhDeelObject, or
                // construction stops with an exception.
                if (DeelObject == null)
                    {
                    throw new DhException("Deelobject moet in het model zitten bij construeren van instantie");
                    }
                KenmerkLijst.Add(DeelObject);
                VoegDeelObjectToe(DeelObject, IsTijdelijk);
                }

            if (GenereerEigenschappen)
                {
                GenereerInstantieItems(KenmerkLijst, IsTijdelijk);
                BepaalItemWaardeStatussen(false);
                ItemsAfgeleid = true;
                }

            // Nadat instantieitems gemaakt zijn moet de instantie uit het tijdelijke model gehaald worden
            if (IsTijdelijk)
                {
                Model.Objecten.RemoveOnly(ObjectId);
                }
            }

        /// <summary>
        /// Returns the property and opbouw items to write. These are the ones whose value or
        /// default differs from the shadow instance, or that the object type says must travel
        /// along. The result is sorted by id so the output order is stable.
        /// </summary>
        private DhItemLijst GeefAfwijkendeEigenschappen(DhInstantie Schaduw, Boolean VoorWuid)
            {
            DhItemLijst Items = new DhItemLijst();
            foreach (DhItem OrigItem in this.Items)
                {
                if (OrigItem is DhItemEigenschap)
                    {
                    DhItem SchaduwItem = Schaduw.Items[OrigItem.ObjectId];
                    Boolean MoetOok = true;
                    // When the shadow computes the value, the instance does not need to store it.
                    // Location, angle and the Temperatuur-to-Hoeveelheid value types are always
                    // included, whatever the shadow status.
                    if (SchaduwItem != null)            // Instantie moet andere Items hebben dan schaduw
                        {
                        MoetOok = DhWaarde.MoetBerekend(SchaduwItem.WaardeStatus);
                        if (mLogFile != null && DhWaarde.MoetBerekend(OrigItem.WaardeStatus) && !MoetOok)
                            {
                            String Mldr = "Berekende eigenschap " + OrigItem.Naam + " van " + Naam + " wordt in WUID geschreven";
                            mLogFile.WriteLine(Mldr);
                            }
                        eItemWaardeType ItemWaardeType = OrigItem.WaardeType;
                        if ((ItemWaardeType >= eItemWaardeType.DhPunt && ItemWaardeType <= eItemWaardeType.DhPunt) ||
                            (ItemWaardeType >= eItemWaardeType.DhInterval && ItemWaardeType <= eItemWaardeType.DhInterval))
                            {
                            MoetOok = true;
                            }
                        }
                    // An item is considered when the instance value itself is not computed, or
                    // when the shadow does not compute it.
                    if (!DhWaarde.MoetBerekend(OrigItem.WaardeStatus) || !MoetOok)          // Berekende eigenschappen weglaten
                        {
                        // A property that is missing from the shadow is allowed only for
                        // building-model properties. Any other case throws.
                        if (SchaduwItem == null)
                            {
                            DhDbObjectType Ot = AldeRenDictionary.ObjectType(Klasse);
                            if (!Ot.IsGebouwModelEigenschapGuid(OrigItem.ObjectId))
                                {
                                throw new DhException("Schaduwinstantie heeft andere eigenschappen dan instantie zelf");
                                }
                            if (Ot.EigenschapMoetMeeMetWuid(OrigItem.ObjectId))
                                {
                                Items.Add(OrigItem);        // Eigenschap zit niet in schaduwinstantie
                                }
                            }
                        else
                            {
                            Object Waarde;
                            if ((OrigItem as DhItemEigenschap).WaardeWordtNuBerekend)
                                {
                                Waarde = OrigItem.WaardeZonderBerekeningen;
                                }
                            else
                                {
                                Waarde = OrigItem.Waarde;
                                }
                            if (!DhWaarde.Equals(OrigItem.WaardeType, Waarde, SchaduwItem.Waarde))
                                {
                                Items.Add(OrigItem);        // Eigenschap wijkt af van schaduwinstantie
                                }
                            else if (Waarde == null && SchaduwItem.Waarde == null)
                                {
                                Object DefaultWaarde;
                                if ((OrigItem as DhItemEigenschap).BereikWordtNuBerekend)
                                    {
                                    DefaultWaarde = (OrigItem as DhItemEigenschap).DefaultWaardeZonderBerekeningen;
                                    }
                                else
                                    {
                                    DefaultWaarde = OrigItem.DefaultWaarde;
                                    }
                                if (!DhWaarde.Equals(OrigItem.WaardeType, DefaultWaarde, SchaduwItem.DefaultWaarde))
                                    {
                                    DhItem DefaultItem = OrigItem.Copy() as DhItem;
                                    DefaultItem.Waarde = DefaultWaarde;
                                    Items.Add(DefaultItem);
                                    if (mLogFile != null)
                                        {
                                        String Mldr = "Eigenschap " + OrigItem.Naam + " van " + Naam + " wordt in WUID geschreven omdat de default waarde afwijkt";
                                        mLogFile.WriteLine(Mldr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                else if (OrigItem is DhItemOpbouw)
                    {
                    DhItemOpbouw SchaduwOpbouw = OrigItem as DhItemOpbouw;
                    DhDbObjectType Ot = AldeRenDictionary.ObjectType(Klasse);
                    if (Schaduw.Items[OrigItem.ObjectId] == null)       // Als item niet gevonden wordt moet het een speciale instantie relatie zijn - die zit in grondslagen
                        {
                        if (!SchaduwOpbouw.IsSpecialeInstantieRelatie(Ot))
                            {
                            throw new DhException("Schaduwinstantie heeft andere opbouwitems dan instantie zelf");
                            }
                        }
                    else
                        {
                        Boolean MoetOpbouw = false;
                        if (SchaduwOpbouw.Relatie != null)
                            {
                            // Outside a WUID, a non-empty relation is always kept. For a WUID, it
                            // is kept only when one of its targets has a class that travels with
                            // the WUID.
                            MoetOpbouw  = !VoorWuid && SchaduwOpbouw.Relatie.Count > 0;     // Speciale instantie relaties gaan mee m.u.v. wuid
                            for (Int32 i = 0; i < SchaduwOpbouw.Relatie.Count && !MoetOpbouw; i++)
                                {
                                // Every relation target must be a DhInstantie in the model, or
                                // this lookup throws.
                                Int32 KlIndex = AldeRenDictionary.ObjectType((Model.Objecten[SchaduwOpbouw.Relatie[i]] as DhInstantie).Klasse).KlasseIndex;
                                MoetOpbouw = Ot.OpbouwMoetMeeMetWuid(KlIndex);
                                }
                            }
                        if (MoetOpbouw)
                            {
                            Items.Add(OrigItem);
                            }
                        }
                    }
                }
            Items.SorteerOpId();
            return Items;
            }

        private DhInstantie MaakSchaduwInstantie(DhModel Model)
        {
            return DhSchaduwInstantieCache.GeefSchaduwInstantie(this, Model);
        }

        /// <summary>
        /// The caller has already closed its writer, so the data is read back with ToArray, which
        /// still works on a closed MemoryStream. The caller's reference is then replaced with a new
        /// stream that holds the patched bytes.
        /// </summary>
        private void ZetWUIDChecksum(ref MemoryStream GeheugenStroom)
            {
            MemoryStream StromKopie = new MemoryStream(GeheugenStroom.ToArray());
            Int64 GrootteStroom = StromKopie.Length;
            BinaryReader Reader = new BinaryReader(StromKopie);
            Int32 Checksum = BerekenChecksum(Reader);
            Reader.Close();

            MemoryStream Stroom = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(Stroom);
            Writer.Write(GeheugenStroom.ToArray());
            // Offset 4 is the checksum slot, right after the Int32 version. It was written as 0,
            // so it does not affect the XOR. Storing the XOR there makes the XOR of the whole
            // stream 0. Example: with words 2, 0, 5 the slot becomes 7, and 2 ^ 7 ^ 5 = 0.
            Writer.Seek(4, SeekOrigin.Begin);
            Writer.Write(Checksum);
            Writer.Close();

            GeheugenStroom = Stroom;

            return;
            }

        /// <summary>
        /// Computes the checksum over everything written so far and patches it into the slot at
        /// offset 4. Call this only after all instances are written, or later bytes are left out of
        /// the checksum.
        /// </summary>
        private void ZetWUIDChecksum(BinaryWriter Writer)
            {
            BinaryReader Reader = new BinaryReader(Writer.BaseStream);
            Int32 Checksum = BerekenChecksum(Reader);
            // Seeking the writer moves the shared base stream, which the reader has just read to
            // the end.
            Writer.Seek(4, SeekOrigin.Begin);
            Writer.Write(Checksum);
            Reader.Close();
            }

        /// <summary>
        /// Returns the XOR of every whole 32-bit little-endian word from the start of the stream.
        /// Trailing bytes beyond a multiple of four are not covered. Example: words 2, 0, 5 give 2
        /// ^ 0 ^ 5 = 7.
        /// </summary>
        private Int32 BerekenChecksum(BinaryReader Reader)
            {
            // Always starts from offset 0, whatever the reader's current position, so the header
            // words are included.
            Reader.BaseStream.Seek(0, SeekOrigin.Begin);
            Int32 GrootteBuffer = (Int32)Reader.BaseStream.Length;

            Int32 Checksum = 0;
            for (int i = 0; i < GrootteBuffer / 4; i++)
                {
                Int32 Waarde = Reader.ReadInt32();
                Checksum ^= Waarde;
                }
            return Checksum;
            }

        /// <summary>
        /// Every instance record takes at least one byte, so a count larger than the bytes left
        /// cannot be valid. Rejecting it keeps a corrupt count from sizing the instance list. A
        /// negative count is also rejected.
        /// </summary>
        private static Boolean IsAantalInstantiesGeldig(BinaryReader Reader, Int32 AantalInstanties)
            {
            return AantalInstanties >= 0 && AantalInstanties <= Reader.BaseStream.Length - Reader.BaseStream.Position;
            }

        /// <summary>
        /// A stream is accepted only when the XOR of all its whole 32-bit words is 0. This holds
        /// exactly when the slot at offset 4 was patched by ZetWUIDChecksum and nothing changed
        /// afterwards. An empty or shorter-than-4-byte stream gives 0 and passes.
        /// </summary>
        private static Boolean IsWUIDChecksumCorrect(BinaryReader Reader)
            {
            Int32 GrootteBuffer = (Int32)Reader.BaseStream.Length;

            Int32 Checksum = 0;
            // This reads from the current position, so the reader must be at offset 0 when called.
            // The callers call it on a freshly opened stream.
            for (int i = 0; i < GrootteBuffer / 4; i++)
                {
                Int32 Waarde = Reader.ReadInt32();
                Checksum ^= Waarde;
                }
            // Rewinds so the caller can read the version and checksum header next.
            Reader.BaseStream.Seek(0, SeekOrigin.Begin);

            return Checksum == 0;
            }

        /// <summary>
        /// Builds the list of instances written to a compact WUID, depth first, with this instance
        /// always at index 0. Opbouw references are written as indexes into this list, and the
        /// reader rebuilds the list in the same order. Any change to this order changes the file
        /// format.
        /// </summary>
        private void VerzamelWuidInstantiesGesorteerd(DhBasisGuidLijst InstantieIds)
            {
            // The Contains check stops cycles and shared sub-instances from being added or visited
            // twice.
            if (!InstantieIds.Contains(ObjectId))
                {
                InstantieIds.Add(ObjectId);
                DhItemLijst OpbouwItems = GeefOpbouwItems();
                // Sorting by id makes the traversal order, and so the written indexes, independent
                // of the item list's insertion order.
                OpbouwItems.SorteerOpId();
                DhDbObjectType Ot = AldeRenDictionary.ObjectType(Klasse);
                for (Int32 i = 0; i < OpbouwItems.Count; i++)
                    {
                    // Free relations are skipped, so instances reached only through them are not
                    // in the list. Writing such a relation would then fail with "Instantie kwijt".
                    if (!(OpbouwItems[i] as DhItemOpbouw).IsVrijeRelatie)        // Sla vrije relaties over
                        {
                        DhRelatie SubRelatie = OpbouwItems[i].Waarde as DhRelatie;
                        if (SubRelatie != null)
                            {
                            for (int j = 0; j < SubRelatie.Count; j++)
                                {
                                DhInstantie SubInst = Model[SubRelatie[j]] as DhInstantie;
                                if (SubInst != null)
                                    {
                                    Int32 KlIndex = AldeRenDictionary.ObjectType(SubInst.Klasse).KlasseIndex;
                                    // Only sub-instance classes that the object type marks as
                                    // travelling with the WUID are included. The writer applies
                                    // the same filter when it picks the relations it writes.
                                    if (Ot.OpbouwMoetMeeMetWuid(KlIndex))
                                        {
                                        SubInst.VerzamelWuidInstantiesGesorteerd(InstantieIds);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        #endregion

        }
    #endregion
    }
