using System;
using System.IO;
using System.Xml;

using DhAfbeeldstijl;
using LorsaLin;
using DorviNo;
using DhDocument;
using DhObject;
using DhGeometrie;
using TorleVel;

namespace DhObject
{
    /// <summary>
    /// DhMethodeGeometrie
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhMethodeGeometrie : DhMethode
    {
        #region Constructoren

        /// <summary>
        /// Constructor
        /// </summary>
        public DhMethodeGeometrie()
            : base()
        {
            mReferentie = new DhExterneReferentie();
        }

        /// <summary>
        /// Copyconstructor
        /// </summary>
        /// <param name="Object">originele DhMethodeGeometrie</param>
        public DhMethodeGeometrie(DhMethodeGeometrie Object)
            : base(Object)
        {
            mReferentie = new DhExterneReferentie(Object.mReferentie);
        }

        /// <summary>
        /// Copyconstructor
        /// </summary>
        /// <param name="Methode">de originele methode</param>
        private DhMethodeGeometrie(DhMethode Methode)
        {
            // Copies identity and context from a plain method. The reference starts empty;
            // ContextCopy sets it afterwards.
            ObjectId = Methode.ObjectId;
            base.ContextReplace(Methode);
            mReferentie = new DhExterneReferentie();
        }

        #endregion 
        #region Eigenschappen

        /// <summary>
        /// geeft aan welke geometrie gebruikt worden
        /// </summary>
        public DhExterneReferentie Referentie
        {
            get { return mReferentie; }
            set { mReferentie = value; }
        }

        /// <summary>
        /// GeefMateriaalIdEigenschapNaam
        /// </summary>
        public static string GrondstofIdEigenschapNaam { get { return mGrondstofIdEigenschapNaam; } }

        /// <summary>
        /// GeefMateriaalCodeEigenschapNaam
        /// </summary>
        public static string CadCodeEigenschapNaam { get { return mCadCodeEigenschapNaam; } }

        #endregion 
        #region IDhBasisObject

        /// <summary>
        /// Vergelijk de data van twee objecten
        /// </summary>
        /// <param name="PA">Het te vergelijken object</param>
        /// <returns>true als de data identiek zijn</returns>
        public override bool Equals(IDhBasisObject PA)
        {
            // For another method type only the base data is compared.
            if (PA is DhMethodeGeometrie)
            {
                DhMethodeGeometrie lPA = PA as DhMethodeGeometrie;
                if (!mReferentie.Equals(lPA.mReferentie))
                    return false;
            }
            return base.Equals(PA);
        }

        /// <summary>
        /// Object kopieren
        /// </summary>
        /// <returns>Een kopie van het object</returns>
        public override IDhBasisObject Copy()
        {
            return new DhMethodeGeometrie(this);
        }

        /// <summary>
        /// Object vergelijken
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Context comparison is allowed only between geometry methods; another type is an
            // error, not a mismatch.
            if (!(Obj is DhMethodeGeometrie))
                throw new DhException("Illegale aanroep van DhMethodeGeometrie.ContextEquals");
            DhMethodeGeometrie lObj = Obj as DhMethodeGeometrie;
            if (!mReferentie.ContextEquals(lObj.mReferentie))
                return false;
            return base.ContextEquals(Obj);
        }
        /// <summary>
        /// Object Kopieren
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhMethodeGeometrie lPA = new DhMethodeGeometrie(base.ContextCopy() as DhMethode);
            lPA.mReferentie = mReferentie.ContextCopy() as DhExterneReferentie;
            return lPA;
        }
        /// <summary>
        /// Object kpieren
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhMethodeGeometrie))
                throw new DhException("Illegale aanroep van DhMethodeGeometrie.ContextReplace");
            DhMethodeGeometrie lObj = Obj as DhMethodeGeometrie;
            mReferentie.ContextReplace(lObj.mReferentie);
            base.ContextReplace(Obj);
        }

        /// <summary>
        /// Schrijf het object naar een bestand
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            // The stream order is version, reference, base data; Read must follow the same order.
            Int32 versie = 1; //eerste versie
            Bestand.Write(versie);
            mReferentie.Write(Bestand);
            base.Write(Bestand);
        }

        /// <summary>
        /// Lees het object uit een bestand
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            Int32 versie = Bestand.ReadInt32(); //lees het bestandsformaat
            // Only version 1 can be read; any other number throws before anything else is read.
            if (versie < 1 || versie > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhMethodeGeometrie");
            if (versie >= 1)
            {
                mReferentie.Read(Bestand);
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// Schrijf het object naar een XML knoop
        /// </summary>
        /// <param name="ParentNode">Pointer naar de bovenliggende XML knoop</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement lNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lNode, 1);
            // The base data is child 0 and the Referentie element is child 1; XmlRead reads them
            // at these positions.
            base.XmlWrite(lNode);
            XmlElement lElement = DhXml.XmlCreateElement(lNode, "Referentie");
            mReferentie.XmlWrite(lElement);
        }

        /// <summary>
        /// Lees het object uit een XML knoop
        /// </summary>
        /// <param name="Node">Pointer naar de XML knoop</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement lNode = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(lNode, 1, mKlasseNaam) >= 1)
            {
                base.XmlRead(lNode.ChildNodes[0]);
                XmlElement lElement = DhXml.XmlGetElement(lNode, 1, "Referentie", mKlasseNaam);
                mReferentie.XmlRead(lElement.ChildNodes[0]);
            }
        }
        #endregion
        #region Public

        /// <summary>
        /// Vraag het document met Basisgeometrie op
        /// </summary>
        /// <returns>het BasisGeometrieDocument</returns>
        public DhGeGeometrie GeefBasisGeometrie()
        {
            if (mReferentie.Document == null)
                return null;
            DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, "externe referentie", DhBestandsSysteem.GeefVolledigPad(mReferentie.Document.BestandsNaam));
            DhGeInhoud lGeInhoud = mReferentie.GeefInhoud(
                "DhGeometrie.DhGeDocument"
                , "DhGeometrie.DhGeInhoud") as DhGeInhoud;
            // On this early return the pushed trace frame is not popped.
            if (lGeInhoud == null)
                return null;
            DhStackTrace.Pop();
            return lGeInhoud.Container;
        }

        /// <summary>
        /// kijk welke items nog niet berekend en/of gebonden zijn
        /// </summary>
        public override DhItemLijst ControleerCadCodes(DhDbObject DbObject)
        {
            DhItemLijst lKlant = new DhItemLijst();
            //zoek de items op
            for (int x = 0; x < Variabelen.Count; x++)
            {
                DhBasisVariabele lVar = Variabelen[x];
                if (lVar.Naam != "")
                {
                    // Only variables mapped to a relative reference with a real indication are
                    // checked; value-only mappings need no calculation.
                    DhReferentie lRef = Mapping[lVar.Naam];
                    if (lRef != null)
                    {
                        DhRelatieveReferentie lRelRef = lRef as DhRelatieveReferentie;
                        if (lRelRef != null)
                        {
                            if (lRelRef.Indicatie != eRefWaardeIndicatie.AlleenWaardeIndicatie)
                            {
                                //de waarde van het object
                                eItemWaardeType lResWaardeType = eItemWaardeType.DhOnbepaald;
                                DhItem lResItem;
                                //kijk of er rekenwaarden ontbreken
                                if (lRef.GeefWaarde(DbObject.Model, DbObject, false, false, out lResWaardeType, out lResItem) == null)
                                {
                                    if (lResItem != null)
                                    {
                                        //Gevelonderdelen mogen de GR_ eigenschappen missen.
                                        if (!(DbObject.Klasse == DhDbKlasseEnum.Gevelonderdeel && lResItem.Naam.StartsWith("GR_")))
                                        {
                                            lKlant.Add(lResItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return lKlant;
        }

        /// <summary>
        /// merge de database variabelen in de methode variabelen
        /// </summary>
        /// <param name="OudeMethode">De oude methode met haar variabelen</param>
        /// <param name="DbObject">het bijbehorende object</param>
        /// <param name="ItemContainersMag">geeft aan  sub-items gemaakt mogen worden</param>
        public override void MergeVariabelen(DhMethode OudeMethode, DhDbObject DbObject, bool ItemContainersMag)
        {
            //in het document kunnen extra parameters zitten
            DhGeGeometrie lBestandsGeometrie = GeefBasisGeometrie();
            // Without a base geometry nothing is merged, and the base merge is skipped too.
            if (lBestandsGeometrie == null) return;
            for (int x = 0; x < lBestandsGeometrie.Parameters.Count; x++)
            {
                DhBasisVariabele lVar = new DhBasisVariabele();
                lVar.Naam = lBestandsGeometrie.Parameters[x].Naam;
                lVar.WaardeType = lBestandsGeometrie.Parameters[x].WaardeType;
                lVar.Waarde = lBestandsGeometrie.Parameters[x].Waarde;
                Variabelen.Add(lVar);
                // File parameters are bound to the object only for the listed symbolic object
                // classes. A mapping is added only when the old method did not have the variable,
                // so existing mappings are not duplicated.
                if (lVar.WaardeType == eItemWaardeType.DhBestanden)
                {
                    // Alleen koppelen aan het object voor symbolische objecten 
                    if (DbObject.Klasse == DhDbKlasseEnum.Kaft || DbObject.Klasse == DhDbKlasseEnum.Plaat || DbObject.Klasse == DhDbKlasseEnum.Stroking || DbObject.Klasse == DhDbKlasseEnum.Metaal || DbObject.Klasse == DhDbKlasseEnum.Tip)
                    {
                        if (OudeMethode == null || OudeMethode.Variabelen[lVar.Naam] == null)
                        {
                            DhItemMapping lMapping = new DhItemMapping();
                            lMapping.Bron = lVar.Naam;
                            DhRelatieveReferentie lDoel = new DhRelatieveReferentie();
                            lDoel.Indicatie = eRefWaardeIndicatie.ObjectIndicatie;
                            lMapping.Doel = lDoel;
                            Mapping.Add(lMapping);
                        }
                    }
                }
            }
            // The document parameters are added before the base merge, so the merge sees them.
            base.MergeVariabelen(OudeMethode, DbObject, ItemContainersMag);
        }

        #endregion 
        #region Protected
        /// <summary>
        /// De Method uitvoeren
        /// </summary>
        /// <param name="DbObject">Het bijbehorende object</param>
        /// <param name="Indicatie">geeft aan of we TeStellen- of Formuleeritems uitvoeren</param>
        /// <param name="Waarde">De gewenste waarde. In de Geommtriemethode gaan wij een nieuwe geometrie als parameter retourneren</param>
        /// <param name="LaatsteWaarden">de vorige variabelen</param>
        /// <param name="GebruikteReferenties">De met deze methode uitgevoerde geladen objectreferenties.</param>
        /// <param name="GebruikTestVars">Geeft aan of bij berekening ook testvariabelen gebruikt mogen worden</param>
        /// <returns>met Resultaat</returns>
        protected override DhResultaat VoerUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie, ref object Waarde, ref DhBasisVariabelen LaatsteWaarden, ref DhAbsoluteReferentieLijst GebruikteReferenties, bool GebruikTestVars)
        {
            // The object supplies the model and properties for all references, so it is required.
            if (DbObject == null)
                throw new DhException("Methode wordt uitgevoerd zonder bijbehorend object");
            DhGeGeometrie lGeometrie;
            bool lGewijzigd = false;
            // Without previous values, the geometry is always rebuilt, even when no variable
            // changes.
            if (LaatsteWaarden == null)
            {
                lGewijzigd = true;
                LaatsteWaarden = new DhBasisVariabelen();
            }
            // Every return below must pop this frame; returns inside the loop also pop the
            // per-variable frame, hence the two pops there.
            DhStackTrace.Push(DhStackTrace.LogFilter.Geometrie, "geometrie", "???");
            DhResultaat lResultaat = new DhResultaat();
            lGeometrie = GeefBasisGeometrie();
            if (lGeometrie == null)
            {
                lResultaat.Resultaat = false;
                lResultaat.Melding = "Er is geen geometrie.";
                lResultaat.Object = mReferentie;
                DhStackTrace.Pop(lResultaat);
                return lResultaat;
            }
            // Parameters are copied so values set here do not change the loaded base geometry,
            // which is shared through the reference.
            DhGeGeometrie lRes = new DhGeGeometrie();
            lRes.Parameters = new DhGeParameters(lGeometrie.Parameters);
            DhGeParameter lGrondstofIdParameter = lRes.Parameters[DhGeParameter.MateriaalIdParameterNaam];
            DhGeParameter lCadCodeParameter = lRes.Parameters[DhGeParameter.MateriaalCodeParameterNaam];
            //kijk wat de met de method verwante waarden zijn voor de parameters.
            for (int x = 0; x < Variabelen.Count; x++)
            {
                DhBasisVariabele lHuidigeVariabele = Variabelen[x];
                if (lHuidigeVariabele.Naam != "")
                {
                    DhStackTrace.Push(DhStackTrace.LogFilter.Geometrie, "variabele", lHuidigeVariabele.Naam);
                    DhGeParameter lGeParameter = lRes.Parameters[lHuidigeVariabele.Naam];
                    if (lGeParameter == null)
                    {
                        lResultaat.Resultaat = false;
                        lResultaat.Melding = "De aangeboden variabele " + lHuidigeVariabele.Naam + " komt niet voor in de te parametriseren geometrie";
                        lResultaat.Object = lHuidigeVariabele;
                        DhStackTrace.Pop(lResultaat);
                        DhStackTrace.Pop(lResultaat);
                        return lResultaat;
                    }
                    object lGewensteWaarde = null;
                    eItemWaardeType lGewensteType = lHuidigeVariabele.WaardeType;
                    //Het uiteindelijke type heeft te maken met het type van de variabele uit de geometriebestand
                    //check types
                    if (lHuidigeVariabele.WaardeType == lGeParameter.WaardeType)
                        lGewensteWaarde = lGeParameter.Waarde;
                    //Als er een eigen waarde is dan vervangt deze de waarde uit het bestand
                    if (lHuidigeVariabele.Waarde != null && GebruikTestVars)
                        lGewensteWaarde = lHuidigeVariabele.Waarde;
                    //kijk wat er in Mapping staat
                    DhReferentie lRef = Mapping[lHuidigeVariabele.Naam];
                    if (lRef != null)
                    {
                        if (lRef is DhRelatieveReferentie)
                        {
                            DhRelatieveReferentie lRelRef = lRef as DhRelatieveReferentie;
                            // A mapping back to the item this method calculates, on the same
                            // object and with the same indication, would make the geometry depend
                            // on its own result, so it is refused.
                            if (lRelRef.ObjectPad == null && lRelRef.ItemId == ItemObject.ObjectId &&
                                lRelRef.Indicatie == Indicatie)
                            {
                                lResultaat.Resultaat = false;
                                lResultaat.Melding = "Te berekenen eigenschap " + ItemObject.Naam + " mag niet gebruikt worden in de geometrische parametrisatie";
                                lResultaat.Object = lHuidigeVariabele;
                                DhStackTrace.Pop(lResultaat);
                                DhStackTrace.Pop(lResultaat);
                                return lResultaat;
                            }
                        }
                        eItemWaardeType lType = eItemWaardeType.DhOnbepaald;
                        DhItem lItem;
                        object lNieuwWaarde = lRef.GeefWaarde(DbObject.Model, DbObject, true, true, out lType, out lItem);
                        // A style object is turned into a style definition, and the wanted type is
                        // changed to file so the comparison below accepts it.
                        if (lNieuwWaarde != null && lType == eItemWaardeType.DhAfbeeldStijl)
                        {
                            lNieuwWaarde = VanParameterNaarAfbeeldstijlDefinitie(lNieuwWaarde as DhDbObject, lGeParameter.Naam, lGrondstofIdParameter, lCadCodeParameter);
                            lType = eItemWaardeType.DhBestanden;
                            lGewensteType = eItemWaardeType.DhBestanden;
                        }
                        //Het uiteindelijke type heeft te maken met het type van de variabele uit de geometriebestand
                        if (lNieuwWaarde != null && lType == lGewensteType)
                        {
                            lGewensteWaarde = lNieuwWaarde;
                        }
                    }
                    //er is een gewijzigde waarde gevonden
                    if (!(GelijkeWaarde(LaatsteWaarden, lHuidigeVariabele.Naam, lGewensteType, lGewensteWaarde)))
                        lGewijzigd = true;
                    //zet het in het te parametriseren stuk, dit gaat alleen goed als het geometriestuk uniek is in de aanroep.
                    lGeParameter.ControleerEnZetWaarde(lGewensteWaarde);
                    DhStackTrace.Pop(lResultaat);
                }
            }
            //Er zijn gewijzigde parameters gevonden, re-parametriseer de geometrie
            if (lGewijzigd)
            {
                lResultaat = lRes.Parametriseer(lGeometrie);
                // Waarde is replaced only on success, so a failed parametrisation keeps the
                // previous geometry.
                if (lResultaat.Resultaat)
                    Waarde = lRes;
            }
            DhStackTrace.Pop(lResultaat);
            return lResultaat;
        }

        /// <summary>
        /// Bepaal of de basisgeometrie uit het bestand beschikbaar is.
        /// </summary>
        protected override bool ControleerBestand()
        {
            return GeefBasisGeometrie() != null;
        }

        /// <summary>
        /// Geef de bestandsnaam van de geometrie.
        /// </summary>
        protected override string GeefBestandsNaam()
        {
            string lBestand = "";
            if (mReferentie.Document != null)
                lBestand = mReferentie.Document.BestandsNaam;
            return lBestand;
        }

        /// <summary>
        /// De variabelen met waarden uit het bestand
        /// </summary>
        protected override DhBasisVariabelen GeefBestandsVariabelen()
        {
            DhBasisVariabelen lPraktischeWaarden = new DhBasisVariabelen();
            DhGeGeometrie lGeometrie = GeefBasisGeometrie();
            if (lGeometrie == null) return lPraktischeWaarden;
            for (int x = 0; x < lGeometrie.Parameters.Count; x++)
            {
                lPraktischeWaarden.Add(lGeometrie.Parameters[x]);
            }
            return lPraktischeWaarden;
        }
        /// <summary>
        /// Kijk of een item met <code>Var</code> met alle overige geselecteerde items mag worden gekoppeld
        /// </summary>
        /// <param name="Variabele">Variabele met gewenste waarde</param>
        public override bool KoppelAanAlleenWaarde(DhBasisVariabele Variabele)
        {
            if (IsTonenParameter(Variabele.Naam))
                return false;
            DhBasisVariabele lVar = Variabelen[Variabele.Naam];
            // Only an integer variable whose value is exactly 0 may be bound to all selected
            // items. The value is cast to double, so a boxed int would throw.
            if (lVar != null && lVar.WaardeType == eItemWaardeType.DhInt
                && lVar.Waarde != null && ((double)lVar.Waarde) == 0)
                return true;
            return false;
        }
        #endregion

        #region Private

        /// <summary>
        /// Bepaalt de afbeeldstijl definitie voor een geometrieparameter op basis van het materiaal-id in de parameternaam
        /// of in de materiaal-id parameter.
        /// </summary>
        /// <param name="BouwkundigObject">Het bouwkundig object</param>
        /// <param name="ParameterNaam">De naam van de geometrieparameter</param>
        /// <param name="ParGrId">De materiaal-id parameter</param>
        /// <param name="ParGrCode">De materiaalcode parameter</param>
        /// <returns>De afbeeldstijl definitie, of null</returns>
        public static DhGeAfbeeldstijlDefinitie VanParameterNaarAfbeeldstijlDefinitie(DhDbObject BouwkundigObject, string ParameterNaam, DhGeParameter ParGrId, DhGeParameter ParGrCode)
        {
            DhGeAfbeeldstijlDefinitie lAfbDef;
            // A parameter named "onbepaald (" plus the empty Guid has no material of its own. In
            // that case the object's GR_ID and GR_CODE values are copied into the geometry's
            // material parameters first, so the lookup below can fall back to ParGrId.
            if (ParameterNaam == "onbepaald (" + Guid.Empty.ToString() + ")")
            {
                DhItem lMateriaalIdItem = BouwkundigObject.Items[mGrondstofIdEigenschapNaam];
                if (lMateriaalIdItem != null && ParGrId != null)
                {
                    object lValue = lMateriaalIdItem.Waarde;
                    if (lValue != null) ParGrId.Waarde = lValue;
                }
                DhItem lCadCodeItem = BouwkundigObject.Items[mCadCodeEigenschapNaam];
                if (lCadCodeItem != null && ParGrCode != null)
                {
                    object lValue = lCadCodeItem.Waarde;
                    if (lValue != null) ParGrCode.Waarde = lValue;
                }
            }

            // The material id is taken from the text between the last "(" and the last ")" in the
            // parameter name. Example: "hout (…guid…)" yields the guid part. If the name has no
            // such brackets, the id from the name is Guid.Empty.
            int lOpen = ParameterNaam.LastIndexOf("(");
            int lSluit = ParameterNaam.LastIndexOf(")");
            Guid lMateriaalId;
            if (lSluit <= lOpen || !Guid.TryParse(ParameterNaam.Substring(lOpen + 1, lSluit - lOpen - 1), out lMateriaalId))
                lMateriaalId = Guid.Empty;

            // This runs only when the name held no usable id. It then tries the material-id
            // parameter, whose value may have just been filled from GR_ID above. Guid.TryParse on
            // null returns false, so a missing value ends as Guid.Empty.
            if (lMateriaalId == Guid.Empty && ParGrId != null && !Guid.TryParse((ParGrId.Waarde as string), out lMateriaalId))
                lMateriaalId = Guid.Empty;

            // Guid.Empty still goes through, so the object's own "afbeeldstijl" item or 3D stamp
            // can supply a definition without any material.
            lAfbDef = VanObjectNaarAfbeeldstijlDefinitie(lMateriaalId, BouwkundigObject);
            return lAfbDef;
        }

        /// <summary>
        /// Haalt op de BouwkundigeObject het Afbeeldstijl document op.
        /// </summary>
        /// <param name="MateriaalId">Het materiaal-id waarmee een afbeelddefinitie wordt bepaald als het object er zelf geen heeft</param>
        /// <param name="BouwkundigObject">Een bouwkundigobject met in zijn bronobject een item 'afbeeldstijl' dat een verwijzing bevat 
        /// naar een afbeeldefinitie object.</param>
        /// <returns>Een afbeeldstijl definitie object indien gevonden, anders null.</returns>
        public static DhGeAfbeeldstijlDefinitie VanObjectNaarAfbeeldstijlDefinitie(Guid MateriaalId, DhDbObject BouwkundigObject)
        {
            DhGeAfbeeldstijlDefinitie lDef = null;
            DhItem lAfbeeldstijlItem = BouwkundigObject.Items[mAfbeeldstijlEigenschapNaam];
            if (lAfbeeldstijlItem != null && lAfbeeldstijlItem.Waarde != null)
            {
                // Only a value the object overrides counts. A plain inherited value yields null
                // here, and the material lookup below is used instead.
                object lObject = OverrulendeAfbeeldingsWaarde(lAfbeeldstijlItem);
                if (lObject is DhBasisDocumentReferentie)
                {
                    // A document reference is used only when it points to an afbeeldstijl document
                    // with geometry content; any other reference leaves lObject as a
                    // non-definition, and lDef becomes null.
                    if ((lObject as DhBasisDocumentReferentie).Document is DhAfbeeldstijlDocument)
                    {
                        // de afbeeldstijl van de Afbeeldstijl item is een
                        // verwijzing naar een AfbeeldstijlDocument: pak de
                        // definitie(s) eruit
                        DhAfbeeldstijlDocument lAfbDoc = (lObject as DhBasisDocumentReferentie).Document as DhAfbeeldstijlDocument;
                        DhGeInhoud lGeom = lAfbDoc.Inhoud as DhGeInhoud;
                        if (lGeom != null)
                        {
                            lObject = new DhGeAfbeeldstijlDefinitie(lAfbDoc.BestandsNaam, lGeom.Container.AfbeeldDefinities);
                        }
                    }
                }
                else if (lObject is DhGeGeometrie)
                {
                    lObject = new DhGeAfbeeldstijlDefinitie(
                        "",
                        (lObject as DhGeGeometrie).AfbeeldDefinities);
                }
                else if (lObject is DhGeAfbeeldstijlDefinitie)
                {
                    lObject = new DhGeAfbeeldstijlDefinitie(
                        lObject as DhGeAfbeeldstijlDefinitie);
                }

                lDef = lObject as DhGeAfbeeldstijlDefinitie;
            }

            // With no style from the object, the definition is looked up by material id. The
            // result is copied so later changes to Stempel3D do not touch the shared definition.
            if (lDef == null)
            {
                lDef = DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinitie(MateriaalId, BouwkundigObject.Model);
                if (lDef != null)
                {
                    lDef = lDef.Copy() as DhGeAfbeeldstijlDefinitie;
                }
            }
            else
            {
                // The object's own style is copied before its parameters are filled from the
                // object's properties and it is parametrised, so the referenced document or
                // definition stays unchanged.
                lDef = lDef.Copy() as DhGeAfbeeldstijlDefinitie;
                DhAfbeeldDefinitieBeheerder.VulEigenschappenIn(lDef.Parameters, BouwkundigObject);
                lDef.Parametriseer(false);
            }

            // Property-based texture settings are always applied last and replace any Stempel3D of
            // the found definition, even when MaakStempel3D returns null.
            DhGeAfbeeldStempel3D lStempel3D = MaakStempel3D(BouwkundigObject);
            // Without any definition, one is created only when the stamp has content; otherwise
            // the result stays null.
            if (lDef == null)
            {
                if (lStempel3D != null)
                {
                    lDef = new DhGeAfbeeldstijlDefinitie();
                    lDef.Stempel3D = lStempel3D;
                }
            }
            else
            {
                lDef.Stempel3D = lStempel3D;
            }

            return lDef;
        }

        /// <summary>
        /// Probeert uit de eigenschappen van het BouwkundigObject een Afbeelddefinitie te maken
        /// op basis van 3D-materiaal stempels (deze worden Afbeeldstijl definitie genoemd 
        /// omdat dit sowieso bestaande stempels zijn.)
        /// </summary>
        /// <param name="DbObject">Een DhDbObject, met bijbehorend item 'bitmap' en een item 'bestand', 'schaalfactor x' en/of
        /// een item 'schaalfactor y'.</param>
        /// <returns>Een afbeelddefinitie, indien een m.b.v. de eigenschappenlijst een definitie kan worden gemaakt uit de waarden op het Object, 
        /// of null indien de benodigde eigenschappen niet voorkomen op het object (of hun waarde leeg is) en geen een afbeelddefinitie kan worden gemaakt.</returns>
        private static DhGeAfbeeldStempel3D MaakStempel3D(DhDbObject DbObject)
        {
            DhGeAfbeeldStempel3D lAfbDef = new DhGeAfbeeldStempel3D();
            // Each property below is applied only when OverrulendeAfbeeldingsWaarde returns a
            // value. Properties without an override keep the stamp's defaults, and IsLeeg at the
            // end decides whether anything was set.
            object lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mBitmapEigenschapNaam]);

            if (lWaarde != null)
            {
                DhExterneReferentieLijst lLijst = lWaarde as DhExterneReferentieLijst;
                // Only the first file of the list is used; further files are ignored.
                if (lLijst != null && lLijst.Count >= 1) lAfbDef.BestandsNaam = lLijst[0].Document.BestandsNaam;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mBumpmapEigenschapNaam]);
            if (lWaarde != null)
            {
                DhExterneReferentieLijst lLijst = lWaarde as DhExterneReferentieLijst;
                if (lLijst != null && lLijst.Count >= 1) lAfbDef.NormalMap = lLijst[0].Document.BestandsNaam;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mSchaalFactorXEigenschapNaam]);
            // The direct cast requires the override to be a boxed double. Another numeric type
            // throws InvalidCastException.
            if (lWaarde != null) lAfbDef.SchaalFactorX = (double)lWaarde;

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mSchaalFactorYEigenschapNaam]); 
            if (lWaarde != null) lAfbDef.SchaalFactorY = (double)lWaarde;

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mHoekEigenschapNaam]); 
            if (lWaarde != null) lAfbDef.Hoek = (double)lWaarde;

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mOffsetEigenschapNaam]);
            if (lWaarde != null) lAfbDef.Offset = lWaarde as DhGePunt;

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mMengkleurEigenschapNaam]);
            if (lWaarde != null)
            {
                DhKleurverwijzing lKleurverwijzing = lWaarde as DhKleurverwijzing;
                // The "as" cast gives null for a value that is not a colour reference, and the
                // call then throws; the property must hold a DhKleurverwijzing.
                if (!lKleurverwijzing.IsEmptyOrDisconnected()) lAfbDef.MengKleur = lKleurverwijzing.Kleur.RGBA;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mMengKleurTransparantieEigenschapNaam]);
            if (lWaarde != null)
            {
                // Convert.ToInt32 rounds to the nearest even integer at .5, so 12.5 becomes 12 and
                // 13.5 becomes 14.
                double lTransparantie = (double)lWaarde;
                lAfbDef.MengKleurTransparantie = Convert.ToInt32(lTransparantie);
            }

            // This reads the same "transparantie" property as the mix-colour transparency, so both
            // fields always get the same value.
            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mKleurTransparantieEigenschapNaam]);
            if (lWaarde != null)
            {
                double lTransparantie = (double)lWaarde;
                lAfbDef.KleurTransparantie = Convert.ToInt32(lTransparantie);
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mMengKleurGlansEigenschapNaam]);
            if (lWaarde != null)
            {
                double lGlans = (double)lWaarde;
                lAfbDef.WeerschijnFactorTextuur = Convert.ToInt32(lGlans);
            }

            // This reads the same "glans" property as the texture gloss above, so both factors get
            // the same value.
            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mKleurGlansEigenschapNaam]);
            if (lWaarde != null)
            {
                double lGlans = (double)lWaarde;
                lAfbDef.WeerschijnFactorKleur = Convert.ToInt32(lGlans);
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mAbsoluteOorsprongEigenschapNaam]);
            if (lWaarde != null) lAfbDef.AbsoluteOorsprong = lWaarde as DhGePunt;

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mKleurEigenschapNaam]);
            if (lWaarde != null)
            {
                DhKleurverwijzing lKleurverwijzing = lWaarde as DhKleurverwijzing;
                if (!lKleurverwijzing.IsEmptyOrDisconnected()) lAfbDef.Kleur = lKleurverwijzing.Kleur.RGBA;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mSpecularityMapEigenschapNaam]);
            if (lWaarde != null)
            {
                DhExterneReferentieLijst lLijst = lWaarde as DhExterneReferentieLijst;
                if (lLijst != null && lLijst.Count >= 1) lAfbDef.SpecularityMap = lLijst[0].Document.BestandsNaam;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mMetalnessSldEigenschapNaam]);
            if (lWaarde != null) lAfbDef.MetalnessSld = Convert.ToInt32((double)lWaarde);

            // Same property name as MetalnessSld; both receive the same value.
            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mMetalnessTxrEigenschapNaam]);
            if (lWaarde != null) lAfbDef.MetalnessTxr = Convert.ToInt32((double)lWaarde);

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mMetalnessMapEigenschapNaam]);
            if (lWaarde != null)
            {
                DhExterneReferentieLijst lLijst = lWaarde as DhExterneReferentieLijst;
                if (lLijst != null && lLijst.Count >= 1) lAfbDef.MetalnessMap = lLijst[0].Document.BestandsNaam;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mEmissionSldEigenschapNaam]);
            if (lWaarde != null)
            {
                DhKleurverwijzing lKleurverwijzing = lWaarde as DhKleurverwijzing;
                if (!lKleurverwijzing.IsEmptyOrDisconnected()) lAfbDef.EmissionSld = lKleurverwijzing.Kleur.RGBA;
            }

            // Same property name as EmissionSld; both receive the same colour.
            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mEmissionTxrEigenschapNaam]);
            if (lWaarde != null)
            {
                DhKleurverwijzing lKleurverwijzing = lWaarde as DhKleurverwijzing;
                if (!lKleurverwijzing.IsEmptyOrDisconnected()) lAfbDef.EmissionTxr = lKleurverwijzing.Kleur.RGBA;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mEmissionMapEigenschapNaam]);
            if (lWaarde != null)
            {
                DhExterneReferentieLijst lLijst = lWaarde as DhExterneReferentieLijst;
                if (lLijst != null && lLijst.Count >= 1) lAfbDef.EmissionMap = lLijst[0].Document.BestandsNaam;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mHeightMapEigenschapNaam]);
            if (lWaarde != null)
            {
                DhExterneReferentieLijst lLijst = lWaarde as DhExterneReferentieLijst;
                if (lLijst != null && lLijst.Count >= 1) lAfbDef.HeightMap = lLijst[0].Document.BestandsNaam;
            }

            lWaarde = OverrulendeAfbeeldingsWaarde(DbObject.Items[mAmbientOcclusionMapEigenschapNaam]);
            if (lWaarde != null)
            {
                DhExterneReferentieLijst lLijst = lWaarde as DhExterneReferentieLijst;
                if (lLijst != null && lLijst.Count >= 1) lAfbDef.AmbientOcclusionMap = lLijst[0].Document.BestandsNaam;
            }

            // An empty stamp is reported as null so callers can tell "nothing set" from a stamp
            // with defaults.
            return lAfbDef.IsLeeg ? null : lAfbDef;
        }

        /// <summary>
        /// Retourneert de overrulende waarde van <code>Item</code>: achtereenvolgens de waarde, de standaardwaarde,
        /// de forfaitaire waarde of de eerste waarde uit een bereik.
        /// Retourneert null indien geen waarde is gevonden.
        /// </summary>
        /// <param name="Item">Het te onderzoeken item</param>
        /// <returns>de overrulende waarde, of null</returns>
        private static object OverrulendeAfbeeldingsWaarde(DhItem Item)
        {
            // Only property items can carry an overriding appearance value; any other item kind,
            // or null, gives null.
            if (!(Item is DhItemEigenschap))
            {
                return null;
            }
            object lWaarde = null;
            //Het item heeft een Waarde.
            lWaarde = Item.Waarde;
            // The value order is own value, then default, then fixed value, then the first entry
            // of a range. The first level that is present decides: a value that is present but not
            // overridden returns null and does not fall through to the next level.
            if (lWaarde != null)
            {
                // A value counts as overriding when it is set on an instance itself, or when the
                // characteristic or group characteristic it comes from sets it.
                if (Item.DbObject is DhInstantie
                && HeeftOverrulendeAfbeeldingsWaarde(Item))
                {
                    return lWaarde;
                }
                else if (Item.KenmerkItem != null
                    && HeeftOverrulendeAfbeeldingsWaarde(Item.KenmerkItem)
                || Item.GroepsKenmerkItem != null
                    && HeeftOverrulendeAfbeeldingsWaarde(Item.GroepsKenmerkItem))
                {
                    return lWaarde;
                }
                return null;
            }
            //Het item heeft geen waarde maar een Standaard- of Forfaitaire waarde.
            lWaarde = Item.DefaultWaarde;
            if (lWaarde != null)
            {
                if (Item.HeeftEigenDefaultWaarde
                && Item.DbObject is DhInstantie)
                {
                    return lWaarde;
                }
                else if ((Item.KenmerkItem != null && Item.KenmerkItem.HeeftEigenDefaultWaarde)
                    || (Item.GroepsKenmerkItem != null && Item.GroepsKenmerkItem.HeeftEigenDefaultWaarde))
                {
                    return lWaarde;
                }
                return null;
            }
            lWaarde = Item.ForfaitaireWaarde;
            if (lWaarde != null)
            {
                if (Item.HeeftEigenForfaitaireWaarde && Item.DbObject is DhInstantie)
                {
                    return lWaarde;
                }
                else if ((Item.KenmerkItem != null && Item.KenmerkItem.HeeftEigenForfaitaireWaarde)
                    || (Item.GroepsKenmerkItem != null && Item.GroepsKenmerkItem.HeeftEigenForfaitaireWaarde))
                {
                    return lWaarde;
                }
                return null;
            }
            //Het item heeft geen enkele waarde. Toch kan er een
            //Overrulende waarde in een bereik aanwezig zijn.
            if (DhWaarde.IsBestandenLijst(Item.WaardeType))
            {
                // Ranges are tried in the order dynamic, current, building, absolute. The first
                // one that is overridden wins, even if its first entry is not a list.
                DhBereik lBereik = null;
                DhBereik lBereik1 = Item.DynamischBereik;
                if (lBereik1 != null)
                {
                    //Het item heeft een Dynamisch bereik.
                    if (Item.HeeftEigenDynamischBereik && Item.DbObject is DhInstantie)
                    {
                        lBereik = lBereik1;
                    }
                    else if ((Item.KenmerkItem != null && Item.KenmerkItem.HeeftEigenDynamischBereik)
                        || (Item.GroepsKenmerkItem != null && Item.GroepsKenmerkItem.HeeftEigenDynamischBereik))
                    {
                        lBereik = lBereik1;
                    }
                }
                DhBereik lBereik2 = Item.CourantBereik;
                if (lBereik == null && lBereik2 != null)
                {
                    //Het item heeft een Courant bereik.
                    if (Item.HeeftEigenCourantBereik && Item.DbObject is DhInstantie)
                    {
                        lBereik = lBereik2;
                    }
                    else if ((Item.KenmerkItem != null && Item.KenmerkItem.HeeftEigenCourantBereik)
                        || (Item.GroepsKenmerkItem != null && Item.GroepsKenmerkItem.HeeftEigenCourantBereik))
                    {
                        lBereik = lBereik2;
                    }
                }
                DhBereik lBereik3 = Item.BouwkundigBereik;
                if (lBereik == null && lBereik3 != null)
                {
                    //Het item heeft een Bouwkundigbereik.
                    if (Item.HeeftEigenBouwkundigBereik && Item.DbObject is DhInstantie)
                    {
                        lBereik = lBereik3;
                    }
                    else if ((Item.KenmerkItem != null && Item.KenmerkItem.HeeftEigenBouwkundigBereik)
                        || (Item.GroepsKenmerkItem != null && Item.GroepsKenmerkItem.HeeftEigenBouwkundigBereik))
                    {
                        lBereik = lBereik3;
                    }
                }
                DhBereik lBereik4 = Item.AbsoluutBereik;
                if (lBereik == null && lBereik4 != null)
                {
                    //Het item heeft een Absoluutbereik.
                    if (Item.HeeftEigenAbsoluutBereik && Item.DbObject is DhInstantie)
                    {
                        lBereik = lBereik4;
                    }
                    else if ((Item.KenmerkItem != null && Item.KenmerkItem.HeeftEigenAbsoluutBereik)
                        || (Item.GroepsKenmerkItem != null && Item.GroepsKenmerkItem.HeeftEigenAbsoluutBereik))
                    {
                        lBereik = lBereik4;
                    }
                }
                // Only a first range entry that is a list with at least one value gives a result;
                // its first value is taken.
                if (lBereik != null && lBereik.Count > 0 && lBereik[0] is DhBereikLijst)
                {
                    DhBereikLijst lLijst = lBereik[0] as DhBereikLijst;
                    if (lLijst.Waarden.Count > 0)
                    {
                        lWaarde = lLijst.Waarden[0];
                    }
                }
            }
            return lWaarde;
        }

        /// <summary>
        /// Retourneert true als het te onderzoeken item een eigen waarde heeft, of als het
        /// een te berekenen waarde heeft waarvan het waardemethode-item een overrulende waarde heeft.
        /// </summary>
        /// <param name="Item">Het te onderzoeken item</param>
        private static bool HeeftOverrulendeAfbeeldingsWaarde(DhItem Item)
        {
            if (Item.HeeftEigenWaarde)
            {
                return true;
            }
            // A value that still has to be calculated by another item's method counts as
            // overriding when that method item has an overriding value. This recurses through
            // OverrulendeAfbeeldingsWaarde.
            if (DhWaarde.MoetBerekend(Item.WaardeStatus)
            && Item.Methode == null)
            {
                DhItem lWaardeMethodeItem = Item.ZoekWaardeMethodeItem();
                if (lWaardeMethodeItem != null)
                {
                    return OverrulendeAfbeeldingsWaarde(lWaardeMethodeItem) != null;
                }
            }
            return false;
        }
        #endregion

        #region Constanten

        private static string mGrondstofIdEigenschapNaam = "GR_ID";
        private static string mCadCodeEigenschapNaam = "GR_CODE";
        //Afbeelddefinitie:
        private static string mAfbeeldstijlEigenschapNaam = "afbeeldstijl";
        private static string mBitmapEigenschapNaam = "bitmap" ;
        private static string mBumpmapEigenschapNaam = "bitmap_bump";
        private static string mSchaalFactorXEigenschapNaam = "schaalfactor x";
        private static string mSchaalFactorYEigenschapNaam = "schaalfactor y";
        private static string mHoekEigenschapNaam = "bitmap hoek";
        private static string mOffsetEigenschapNaam = "bitmap offset";
        private static string mAbsoluteOorsprongEigenschapNaam = "absolute oorsprong";
        private static string mMengkleurEigenschapNaam = "mengkleur";
        private static string mMengKleurTransparantieEigenschapNaam = "transparantie";
        private static string mMengKleurGlansEigenschapNaam = "glans";
        private static string mKleurEigenschapNaam = "kleur";
        private static string mKleurTransparantieEigenschapNaam = "transparantie";
        private static string mKleurGlansEigenschapNaam = "glans";

        private static readonly string mSpecularityMapEigenschapNaam = "bitmap weerschijn";
        private static readonly string mMetalnessSldEigenschapNaam = "metaalachtigheid";
        private static readonly string mMetalnessTxrEigenschapNaam = "metaalachtigheid";
        private static readonly string mMetalnessMapEigenschapNaam = "bitmap metaalachtigheid";
        private static readonly string mEmissionSldEigenschapNaam = "kleur emissie";
        private static readonly string mEmissionTxrEigenschapNaam = "kleur emissie";
        private static readonly string mEmissionMapEigenschapNaam = "bitmap emissie";
        private static readonly string mHeightMapEigenschapNaam = "bitmap hoogte";
        private static readonly string mAmbientOcclusionMapEigenschapNaam = "bitmap occlusie";

        /// <summary>
        /// Klassenaam voor gebruik in de XML beschrijving
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhMethodeGeometrie";

        /// <summary>
        /// De externe geometrie referentie van deze methode
        /// </summary>
        private DhExterneReferentie mReferentie;

        #endregion Constanten
    }
}
