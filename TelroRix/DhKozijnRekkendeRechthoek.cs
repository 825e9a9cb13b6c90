/*
 * Models a stretchable rectangle (rekkende rechthoek) inside a frame. It is built from a
 * DhInstantie and has four pasvormen, one per side, plus width and height property identifiers and
 * a Deur/Raam kind. Construction reads the instance: the constructor turns its "uitvoering" text
 * into the kind, and the pasvormen take this rectangle as owner. The static Maak copies that base
 * object into a normal variant and, when the left pasvorm allows it, a mirrored variant. Size
 * changes are written through ZetBreedte/ZetHoogte onto a linked part instance, followed by
 * Ververs. XmlWrite and XmlRead store and restore the Guids, the four pasvormen and the kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhObject;
using TorleVel;
using GalreLin;

using System.Xml;

namespace TelroRix
{
    /// <summary>
    /// Kozijn RekkendeRechthoek
    /// </summary>
    public class DhKozijnRekkendeRechthoek : DhKozijnBasisObject
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite and as the context argument to the DhXml read
        /// calls in XmlRead.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnRekkendeRechthoek";
        private const int mKlasseVersie = 1;

        private Guid mBreedte = Guid.Empty;		//Eigenschap Breedte ook in Instantie !
        private Guid mHoogte = Guid.Empty;		//Eigenschap Hoogte ook in Instantie !

        private DhKozijnPasvorm mPasvormA;		//Pasvorm links
        private DhKozijnPasvorm mPasvormB;		//Pasvorm rechts
        private DhKozijnPasvorm mPasvormC;		//Pasvorm boven
        private DhKozijnPasvorm mPasvormD;		//Pasvorm onder
        /// <summary>
        /// Tested in two ways: IsDeur/IsRaam test single bits, while ZetBreedte/ZetHoogte compare
        /// for exact equality with Deur.
        /// </summary>
        private DhKozijnVullingDraaiSoortEnum mSoort = DhKozijnVullingDraaiSoortEnum.Geen;	//Raam of Deur

        /// <summary>
        /// Builds the rectangle directly from instance data. Each pasvorm receives `this` as its
        /// owner, and all four are Contra/ContraB. The left and right calls pass six Guids, the top
        /// and bottom calls five.
        /// </summary>
        public DhKozijnRekkendeRechthoek(DhInstantie instantie) : base(instantie)
        {
            mPasvormA = DhKozijnPasvorm.Maak(
                            instantie,
                            new Guid("1c85abc1-384f-49a6-b610-e425adaaf0f2"),
                            new Guid("2763b76d-1e96-456e-b5c9-56429c54413c"),
                            new Guid("7829e785-8e48-4d41-83c3-1cb3ad84ec6b"),
                            new Guid("6b86c3ee-d107-4825-8372-a909128c0abc"),
                            new Guid("75657338-2e09-414d-91e2-c864764b3c38"),
                            new Guid("4745a39d-6459-405d-a3ac-af76a2be0be7"),
                            DhKozijnPasvormSoortEnum.Contra,
                            DhKozijnPasvormEnum.ContraB, 
                            this);

            mPasvormB = DhKozijnPasvorm.Maak(
                            instantie,
                            new Guid("d5b34af9-d0d5-4f9b-890e-11bdb9e868ed"),
                            new Guid("5bdc8910-64d8-4c0e-bb59-19c1e945a745"),
                            new Guid("d016ead1-4c1b-44c8-aefc-21da59038b1a"),
                            new Guid("de4093a7-2a58-4381-b62c-1060716c67cf"),
                            new Guid("f911399f-5758-48ce-b94b-d82daca5aca1"),
                            new Guid("af0158c7-7421-434d-96bc-9abbe949dd97"),
                            DhKozijnPasvormSoortEnum.Contra,
                            DhKozijnPasvormEnum.ContraB, 
                            this);

            mPasvormC = DhKozijnPasvorm.Maak(
                            instantie,
                            new Guid("f150a652-ee66-41d9-aabb-c16d52c42023"),
                            new Guid("6bd67b55-dced-4b26-b4f6-3c7f5fb7db3a"),
                            new Guid("67b2be45-3696-4f6c-a7af-255ef451032c"),
                            new Guid("66b9f314-1881-4bf6-ad69-f22c339ad6ec"),
                            new Guid("0152eb1c-c1a8-43da-9e83-7cd44e442062"),
                            DhKozijnPasvormSoortEnum.Contra,
                            DhKozijnPasvormEnum.ContraB, 
                            this);

            mPasvormD = DhKozijnPasvorm.Maak(
                            instantie,
                            new Guid("6d01f455-f568-434b-9910-4334f9ae76d0"),
                            new Guid("9e7eb0b4-761b-42ec-a7ac-b497843f13b3"),
                            new Guid("3ec730a6-e111-49f5-8fec-6782034db5f9"),
                            new Guid("64a1eb12-0958-4cde-95b1-6b4827c21d44"),
                            new Guid("c376fa8e-93df-4c56-baf9-a7e86290ff6c"),
                            DhKozijnPasvormSoortEnum.Contra,
                            DhKozijnPasvormEnum.ContraB, 
                            this);

            // The same two Guids are the property identifiers that ZetBreedte and ZetHoogte look
            // up on the linked part instance, and GeefBereik looks them up on this instance.
            mBreedte = new Guid("cab72e60-2f18-4622-8e7e-85728c15a306");
            mHoogte = new Guid("9a64a87e-fee6-4494-9f1d-5d8f17816c43");

            // With `as string`, a value that is not a string becomes null and matches no case.
            string uitvoering = instantie.Items["uitvoering"].Waarde as string;
            // Deur is the default, so an unknown, empty or null uitvoering yields a door. For
            // example, "schuifraam" gives Raam, while "kozijn" stays Deur.
            mSoort = DhKozijnVullingDraaiSoortEnum.Deur;
            switch (uitvoering)
            {
                case "raam":
                    mSoort = DhKozijnVullingDraaiSoortEnum.Raam;
                    break;
                case "schuifraam":
                    mSoort = DhKozijnVullingDraaiSoortEnum.Raam;
                    break;
                case "schuifdeur":
                    mSoort = DhKozijnVullingDraaiSoortEnum.Deur;
                    break;
                case "paneeldeur":
                    mSoort = DhKozijnVullingDraaiSoortEnum.Deur;
                    break;
                case "paneelraam":
                    mSoort = DhKozijnVullingDraaiSoortEnum.Raam;
                    break;
            }
        }

        /// <summary>
        /// Copy constructor behind both Copy overloads. The Guids and kind are value copies. Each
        /// pasvorm is copied through Copy(this), so the new rectangle gets its own pasvormen with
        /// itself as owner rather than sharing the source's.
        /// </summary>
        private DhKozijnRekkendeRechthoek(DhKozijnRekkendeRechthoek bron, bool temp) : base(bron, temp)
        {
            mPasvormA = bron.mPasvormA.Copy(this);
            mPasvormB = bron.mPasvormB.Copy(this);
            mPasvormC = bron.mPasvormC.Copy(this);
            mPasvormD = bron.mPasvormD.Copy(this);
            mBreedte = bron.mBreedte;
            mHoogte = bron.mHoogte;
            mSoort = bron.mSoort;
        }

        /// <summary>
        /// Returns the instance that the first opbouw item with a non-null Relatie points to.
        /// Returns null if no such item exists or if the target in the model is not a DhInstantie.
        /// </summary>
        public DhInstantie GeefDeurInstantie()
        {
            DhInstantie instantie = null;
            DhItemOpbouw item = null;
            // The search stops at the first match, so only the first related opbouw item counts,
            // even if several carry a Relatie.
            foreach (DhItemOpbouw it in Instantie.GeefOpbouwItems())
            {
                if (it.Relatie != null)
                {
                    item = it;
                    break;
                }
            }
            // Only the first entry of Relatie is used. The lookup goes through this instance's
            // Model.
            if (item != null) instantie = Instantie.Model[item.Relatie[0]] as DhInstantie;
            return instantie;
        }

        /// <summary>
        /// Used for deserialisation. The fields start at their initialisers, so mSoort is Geen
        /// until XmlRead finds a Soort attribute.
        /// </summary>
        internal DhKozijnRekkendeRechthoek(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// May return null when the width property is missing or has neither a bouwkundig bereik
        /// nor a value, so callers must handle null. HoogteMaten behaves the same way for the
        /// height property.
        /// </summary>
        public DhBereik BreedteMaten
        {
            get { return GeefBereik(mBreedte); }
        }

        public DhBereik HoogteMaten
        {
            get { return GeefBereik(mHoogte); }
        }

        public bool IsDeur
        {
            // Bit test: a combined kind holding both the Deur and Raam bits makes both IsDeur and
            // IsRaam true.
            get { return ((mSoort & DhKozijnVullingDraaiSoortEnum.Deur) == DhKozijnVullingDraaiSoortEnum.Deur); }
        }

        public bool IsRaam
        {
            get { return ((mSoort & DhKozijnVullingDraaiSoortEnum.Raam) == DhKozijnVullingDraaiSoortEnum.Raam); }
        }

        public DhKozijnPasvorm PasvormLinks
        {
            get { return mPasvormA; }
        }

        public DhKozijnPasvorm PasvormRechts
        {
            get { return mPasvormB; }
        }

        public DhKozijnPasvorm PasvormBoven
        {
            get { return mPasvormC; }
        }

        public DhKozijnPasvorm PasvormOnder
        {
            get { return mPasvormD; }
        }

        /// <summary>
        /// Wijzig van alle zijden de uiteindelijke kozijnpasvorm
        /// </summary>
        /// <param name="Pasvorm"></param>
        public void wijzigPasvorm(DhKozijnPasvorm Pasvorm)
        {
            // All four sides are set to the one given object, so per-side calls such as Omkeren or
            // VerwijderOmkeerbaar reach that same object four times.
            mPasvormA = Pasvorm;
            mPasvormB = Pasvorm;
            mPasvormC = Pasvorm;
            mPasvormD = Pasvorm;
        }

        /// <summary>
        /// Wijzig van alle zijden de uiteindelijke kozijnpasvorm 
        /// met die uit een andere KozijnRekkendeRechthoek
        /// </summary>
        /// <param name="rechthoek"></param>
        public void wijzigPasvorm(DhKozijnRekkendeRechthoek rechthoek)
        {
            // Takes over the other rectangle's pasvormen by assignment, without calling Copy as
            // the copy constructor does, and leaves width, height and kind unchanged.
            mPasvormA = rechthoek.PasvormLinks;
            mPasvormB = rechthoek.PasvormRechts;
            mPasvormC = rechthoek.PasvormBoven;
            mPasvormD = rechthoek.PasvormOnder;
        }

        /// <summary>
        /// De naam van de rechthoek in de instantie of van het andere ackkozijnvakken deel
        /// </summary>
        public string RechthoekNaam_old
        {
            get
            {
                // Falls back to this object's own Naam when there are no opbouw items, when the
                // lookup finds nothing, or when the lookup throws.
                string naam = Naam;
                DhItemLijst items = Instantie.GeefOpbouwItems();
                if (items.Count > 0)
                {
                    DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                    DhItemOpbouw opbouw = items[0] as DhItemOpbouw;
                    try
                    {
                        // Only the first opbouw item is examined, and its first relation is
                        // resolved as an Ackdeel through the current session's KozijnModel. The
                        // catch means any failure here keeps the fallback name.
                        DhDeelObject deelobject = sessie.KozijnModel.GeefInstantieDeelObject(opbouw.Relatie[0], DhDbKlasseEnum.Ackdeel);
                        if (deelobject != null)
                        {
                            naam = deelobject.Naam;
                        }     
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }
                return naam;
            }
        }

        public string RechthoekNaam
        {
            get
            {
                // Resolves the name in three steps: the name of the linked door instance if
                // GeefDeurInstantie finds one; otherwise the name of the "Merk serie" item's
                // DbObject; otherwise this object's own Naam.
                string naam = Naam;
                DhInstantie deurInstantie = GeefDeurInstantie();
                // The null-conditional chain handles three cases: the "Merk serie" item is not a
                // DhItemDeelObject, its DbObject is null, or the name is null. In each case the
                // `??` returns the own Naam.
                if (deurInstantie != null) 
                    naam = deurInstantie.Naam;
                else
                    naam = (Instantie.Items["Merk serie"] as DhItemDeelObject)?.DbObject?.Naam ?? naam;
                return naam;
            }
        }

        /// <summary>
        /// De stelruimte uit de hangzijde van de instantie
        /// </summary>
        public double StelruimteHangzijde
        {
            get
            {
                double Stelruimte = 0;
                // Prefers the set Waarde, then DefaultWaarde, and returns 0 when the item is
                // missing or both are null. The unboxing cast needs a boxed double; a boxed int,
                // for example, throws InvalidCastException.
                DhItem item = Instantie.Items[new Guid("585ee3aa-6865-4715-a057-a324d8149d8e")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        Stelruimte = (Double)item.Waarde;
                    }
                    else if (item.DefaultWaarde != null)
                    {
                        Stelruimte = (Double)item.DefaultWaarde;
                    }
                }
                return Stelruimte;
            }
        }

        /// <summary>
        /// De stelruimte uit de sluitzijde van de instantie
        /// </summary>
        public double StelruimteSluitzijde
        {
            get
            {
                double Stelruimte = 0;
                // Same lookup order as StelruimteHangzijde: Waarde, then DefaultWaarde, then 0,
                // applied to the sluitzijde property.
                DhItem item = Instantie.Items[new Guid("9ab0243a-5b17-410e-b94b-46c873f6b941")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        Stelruimte = (Double)item.Waarde;
                    }
                    else if (item.DefaultWaarde != null)
                    {
                        Stelruimte = (Double)item.DefaultWaarde;
                    }
                }
                return Stelruimte;
            }
        }

        /// <summary>
        /// De stelruimte uit de vrijezijde van de instantie
        /// </summary>
        public double StelruimteVrijezijde
        {
            get
            {
                double Stelruimte = 0;
                // Same lookup order as the other two stelruimte properties: Waarde, then
                // DefaultWaarde, then 0, applied to the vrijezijde property.
                DhItem item = Instantie.Items[new Guid("45de4c25-ce32-4c1c-bc44-25f0e623b955")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        Stelruimte = (Double)item.Waarde;
                    }
                    else if (item.DefaultWaarde != null)
                    {
                        Stelruimte = (Double)item.DefaultWaarde;
                    }
                }
                return Stelruimte;
            }
        }

        /// <summary>
        /// Maak een kopie
        /// </summary>
        /// <returns>Nieuw object met deze eigenschappen</returns>
        public override DhKozijnBasisObject Copy()
        {
            // Equivalent to Copy(false). Maak uses this overload for both of its variants.
            return new DhKozijnRekkendeRechthoek(this, false);
        }

        /// <summary>
        /// Maak een kopie
        /// </summary>
        /// <returns>Nieuw object met deze eigenschappen</returns>
        public override DhKozijnBasisObject Copy(Boolean tijdelijk)
        {
            // The tijdelijk flag is only passed on to the base copy constructor. The copied fields
            // here are the same either way.
            return new DhKozijnRekkendeRechthoek(this, tijdelijk);
        }


        /// <summary>
        /// Geef aan of twee objecten gelijk zijn
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality is judged only on the four pasvormen through EqualsUniek. Width and height
            // Guids and the kind are not compared, so two rectangles that differ only there are
            // equal.
            if (obj is DhKozijnRekkendeRechthoek &&
                this.PasvormLinks.EqualsUniek((obj as DhKozijnRekkendeRechthoek).PasvormLinks) &&
                this.PasvormRechts.EqualsUniek((obj as DhKozijnRekkendeRechthoek).PasvormRechts) &&
                this.PasvormBoven.EqualsUniek((obj as DhKozijnRekkendeRechthoek).PasvormBoven) &&
                this.PasvormOnder.EqualsUniek((obj as DhKozijnRekkendeRechthoek).PasvormOnder))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Het ankerpunt
        /// </summary>
        public DhGePunt GeefAnkerpunt(DhKozijnPasvorm pasvorm)
        {
            DhGePunt pnt = null;
            // The choice of corner depends on the Binnen flag: with it set the lower-right-front
            // corner is used, otherwise the upper-right-front corner.
            if (pasvorm.Type.HasFlag(DhKozijnPasvormTypeEnum.Binnen))
            {
                pnt = pasvorm.Plaatsing.RechtsOnderVoor;
            }
            else
            {
                pnt = pasvorm.Plaatsing.RechtsBovenVoor;
            }
            
            // A new point is returned, so the pasvorm's placement is not changed. Y is made
            // non-negative: a corner at (10, -25, 3) gives (10, 25, 3).
            return new DhGePunt(pnt.x, Math.Abs(pnt.y), pnt.z);
        }

        /// <summary>
        /// Maak een hash
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Herteken
        /// </summary>
        public void Herteken()
        {
            // Redraws the geometry through the base class GeometrieOpnieuw.
            GeometrieOpnieuw();
        }

        /// <summary>
        /// Keer een rechthoek om
        /// </summary>
        public override void Omkeren()
        {
            // Non-permanent reversal: the pasvormen keep their reversibility.
            Omkeren(false);
        }

        /// <summary>
        /// Keer een rechthoek om
        /// </summary>
        public override void Omkeren(Boolean blijvend)
        {
            //Omkeer alle pasvormen
            this.mPasvormA.Omkeren();
            this.mPasvormB.Omkeren();
            this.mPasvormC.Omkeren();
            this.mPasvormD.Omkeren();

            // Reversibility is removed only after all four pasvormen have been reversed. SpiegelX
            // is then assigned true rather than toggled, so a second call leaves it set.
            if (blijvend) VerwijderOmkeerbaar();

            //De rechthoek zelf ook omkeren
            SpiegelX = true;
        }

        internal override void VerwijderOmkeerbaar()
        {
            // Forwards to each of the four sides. Maak calls this on the normal variant and,
            // through Omkeren(true), on the mirrored one.
            mPasvormA.VerwijderOmkeerbaar();
            mPasvormB.VerwijderOmkeerbaar();
            mPasvormC.VerwijderOmkeerbaar();
            mPasvormD.VerwijderOmkeerbaar();
        }

        #region Xml Io Methoden

        /// <summary>
        /// XMLRead
        /// </summary>    
        internal override void XmlRead(XmlNode ParentNode)
        {
            //Rechthoek gegevens
            mBreedte = DhXml.XmlReadGuid(ParentNode, "Breedte", mKlasseNaam);
            // XmlRead expects the element that XmlWrite creates, because the attributes and the
            // Pasvorm child nodes are read directly from ParentNode.
            mHoogte = DhXml.XmlReadGuid(ParentNode, "Hoogte", mKlasseNaam);

            //Lees pasvorm

            //Xml kopie
            XmlNode NodePasvorm = ParentNode.SelectSingleNode("PasvormLinks");
            // Pasvormen read from XML get a null owner, unlike those made in the constructor and
            // copy constructor, which receive `this`.
            mPasvormA = new DhKozijnPasvorm(NodePasvorm, null);

            //Xml kopie
            XmlNode NodePasvorm2 = ParentNode.SelectSingleNode("PasvormRechts");
            mPasvormB = new DhKozijnPasvorm(NodePasvorm2, null);

            //Xml kopie
            XmlNode NodePasvorm3 = ParentNode.SelectSingleNode("PasvormBoven");
            mPasvormC = new DhKozijnPasvorm(NodePasvorm3, null);

            //Xml kopie
            XmlNode NodePasvorm4 = ParentNode.SelectSingleNode("PasvormOnder");
            mPasvormD = new DhKozijnPasvorm(NodePasvorm4, null);

            // Soort is optional. Without it, mSoort keeps its current value.
            foreach (XmlAttribute attr in ParentNode.Attributes)
            {
                if (attr.LocalName == "Soort")
                {
                    // Enum.TryParse accepts a member name or a numeric string. When parsing fails,
                    // it sets mSoort to the enum's default value.
                    Enum.TryParse(attr.Value, out mSoort);
                    DhXml.XmlReadInt(ParentNode, "Soort", mKlasseNaam);
                }
            }            
        }

        /// <summary>
        /// XMLWrite
        /// </summary>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            //Schrijf de klasse	
            System.Xml.XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            //Rechthoek gegevens
            DhXml.XmlWriteAttribute(Node, "Breedte", mBreedte);
            // The child elements are looked up by name in XmlRead, so the order they are written
            // in here (left, top, right, bottom) does not need to match the read order.
            DhXml.XmlWriteAttribute(Node, "Hoogte", mHoogte);		

            //Xml kopie
            XmlElement NodePasvorm = DhXml.XmlCreateElement(Node, "PasvormLinks");
            PasvormLinks.XmlWrite(NodePasvorm);

           // Xml kopie
            XmlElement NodePasvorm2 = DhXml.XmlCreateElement(Node, "PasvormBoven");
            PasvormBoven.XmlWrite(NodePasvorm2);

            //Xml kopie
            XmlElement NodePasvorm3 = DhXml.XmlCreateElement(Node, "PasvormRechts");
            PasvormRechts.XmlWrite(NodePasvorm3);

            //Xml kopie
            XmlElement NodePasvorm4 = DhXml.XmlCreateElement(Node, "PasvormOnder");
            PasvormOnder.XmlWrite(NodePasvorm4);

            // The kind is written through Index(). XmlRead parses this attribute back with
            // Enum.TryParse.
            DhXml.XmlWriteAttribute(Node, "Soort", mSoort.Index());

            // The base class writes its own data relative to ParentNode, not to the class element
            // created above.
            base.XmlWrite(ParentNode);  
        }

        #endregion

        /// <summary>
        /// Voorbeeld van opbouwregel Bouwkundig, maar binnen een kozijnrekkende rechthoek
        /// </summary>
        /// <param name="breedte"></param>
        internal void ZetBreedte(Double breedte)
        {
            try
            {
                // Only an exact Deur takes the door branch. Any other kind, including Geen or a
                // combined value, goes to the raam branch with a different relation identifier.
                if (mSoort == DhKozijnVullingDraaiSoortEnum.Deur)
                {
                    #region Code voor wijziging deur

                    //Deur instantie raken
                    Guid deurguid = new Guid("0ff30362-cde7-464b-93dc-98f31a86418e");

                    //Geef eerst de juiste relaties
                    DhItemOpbouw rel = Instantie.Items[deurguid] as DhItemOpbouw;
                    // A missing relation item does nothing and records no error. Only a present
                    // item whose Relatie is null adds an error to the current session.
                    if (rel != null)
                    {
                        if (rel.Relatie != null)
                        {
                            //Geef ackdeel
                            DhInstantie deelinstantie = rel.Model[rel.Relatie[0]] as DhInstantie;

                            //Instantie klopt??
                            if (deelinstantie != null)
                            {
                                // The identifier is the same as mBreedte. Ververs runs only after
                                // the width value has actually been written.
                                DhItem item = deelinstantie.Items[new Guid("cab72e60-2f18-4622-8e7e-85728c15a306")];
                                if (item != null)
                                {
                                    item.Waarde = breedte;

                                    //Oplosser
                                    Ververs();                                    
                                }
                            }
                        }
                        else
                        {
                            // Errors are collected in the current session's Errors list rather
                            // than thrown, so callers see no failure from this method.
                            string error = "Kan breedte niet zetten omdat opbouwrelatie niet bestaat.";
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkende rechthoek", error);
                            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                            sessie.Errors.Add(fout);
                        }
                    }

                    #endregion
                }
                else
                {
                    #region Code voor wijziging raam

                    //Raam instantie raken
                    Guid deurguid = new Guid("00856118-e5fd-4a40-9fd4-fb3e8d7ce9e8");

                    //Geef eerst de juiste relaties
                    DhItemOpbouw rel = Instantie.Items[deurguid] as DhItemOpbouw;
                    // Same flow as the door branch, but reached through the raam relation item
                    // (the local variable is still named deurguid).
                    if (rel != null)
                    {
                        if (rel.Relatie != null)
                        {
                            //Geef ackdeel
                            DhInstantie deelinstantie = rel.Model[rel.Relatie[0]] as DhInstantie;

                            //Instantie klopt??
                            if (deelinstantie != null)
                            {
                                // Writes the width onto the linked raam part instance using the
                                // mBreedte identifier. Any exception in either branch is swallowed
                                // by the empty catch.
                                DhItem item = deelinstantie.Items[new Guid("cab72e60-2f18-4622-8e7e-85728c15a306")];
                                if (item != null)
                                {
                                    item.Waarde = breedte;

                                    //Oplosser
                                    Ververs();                                    
                                }
                            }
                        }
                        else
                        {
                            string error = "Kan breedte niet zetten omdat opbouwrelatie niet bestaat.";
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkende rechthoek", error);
                            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                            sessie.Errors.Add(fout);
                        }
                    }

                    #endregion
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Voorbeeld van opbouwregel Bouwkundig, maar binnen een kozijnrekkende rechthoek
        /// </summary>
        /// <param name="hoogte"></param>
        internal void ZetHoogte(Double hoogte)
        {
            try
            {
                // Mirrors ZetBreedte: the same kind check and relation identifiers, but it writes
                // the height property (the mHoogte identifier) instead of the width.
                if (mSoort == DhKozijnVullingDraaiSoortEnum.Deur)
                {
                    #region Code voor wijziging deur

                    //Deur instantie raken
                    Guid deurguid = new Guid("0ff30362-cde7-464b-93dc-98f31a86418e");

                    //Geef eerst de juiste relaties
                    DhItemOpbouw rel = Instantie.Items[deurguid] as DhItemOpbouw;
                    if (rel != null)
                    {
                        if (rel.Relatie != null)
                        {
                            //Geef ackdeel
                            DhInstantie deelinstantie = rel.Model[rel.Relatie[0]] as DhInstantie;

                            //Instantie klopt??
                            if (deelinstantie != null)
                            {
                                // Ververs is called only once the height value has been assigned
                                // on the linked door part instance.
                                DhItem item = deelinstantie.Items[new Guid("9a64a87e-fee6-4494-9f1d-5d8f17816c43")];
                                if (item != null)
                                {
                                    item.Waarde = hoogte;

                                    //Oplosser
                                    Ververs();                                    
                                }
                            }
                        }
                        else
                        {
                            string error = "Kan hoogte niet zetten omdat opbouwrelatie niet bestaat.";
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkende rechthoek", error);
                            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                            sessie.Errors.Add(fout);
                        }
                    }

                    #endregion
                }
                else
                {
                    #region Code voor wijziging raam

                    //Raam instantie raken
                    Guid deurguid = new Guid("00856118-e5fd-4a40-9fd4-fb3e8d7ce9e8");

                    //Geef eerst de juiste relaties
                    DhItemOpbouw rel = Instantie.Items[deurguid] as DhItemOpbouw;
                    if (rel != null)
                    {
                        if (rel.Relatie != null)
                        {
                            //Geef ackdeel
                            DhInstantie deelinstantie = rel.Model[rel.Relatie[0]] as DhInstantie;

                            //Instantie klopt??
                            if (deelinstantie != null)
                            {
                                // Raam branch of the height change. A relation item with a null
                                // Relatie records a session error; a missing item is silently
                                // ignored.
                                DhItem item = deelinstantie.Items[new Guid("9a64a87e-fee6-4494-9f1d-5d8f17816c43")];
                                if (item != null)
                                {
                                    item.Waarde = hoogte;

                                    //Oplosser
                                    Ververs(); 
                                }
                            }
                        }
                        else
                        {
                            string error = "Kan hoogte niet zetten omdat opbouwrelatie niet bestaat.";
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkende rechthoek", error);
                            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                            sessie.Errors.Add(fout);
                        }
                    }

                    #endregion
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Eigen code om bereik op te vragen
        /// </summary>
        /// <param name="eigenschap"></param>
        /// <returns></returns>
        private DhBereik GeefBereik(Guid eigenschap)
        {
            // Returns null when the property is absent, or when it has neither a bouwkundig bereik
            // nor a value.
            DhBereik bereik = null;

            //Eigenschap geven
            DhItem eig = Instantie.Items[eigenschap];
            if (eig != null)
            {
                // A bouwkundig bereik takes precedence over a plain value and is returned as is,
                // not copied.
                if (eig.HeeftBouwkundigBereik)
                {
                    bereik = eig.BouwkundigBereik;
                }
                else if (eig.Waarde != null)
                {
                    // A single value is wrapped as a one-entry range. For example, a Waarde of 900
                    // gives a bereik with one list holding only 900.
                    bereik = new DhBereik();
                    DhBereikLijst lijst = new DhBereikLijst();
                    lijst.Waarden.Add(eig.Waarde);
                    bereik.Add(lijst);
                }
            }
            return bereik;
        }

        /// <summary>
        /// Maakt een rechthoek aan met de juiste draairichting
        /// </summary>
        /// <param name="instantie"></param>
        /// <returns></returns>
        public static List<DhKozijnRekkendeRechthoek> Maak(DhInstantie instantie)
        {
            // Returns one or two rectangles: always the normal variant, plus a mirrored one when
            // the left pasvorm is reversible.
            List<DhKozijnRekkendeRechthoek> rechthoeken = new List<DhKozijnRekkendeRechthoek>();

            //RekkendeRechthoek
            var rechthoek = new DhKozijnRekkendeRechthoek(instantie);

            //Normale rechthoek
            DhKozijnRekkendeRechthoek rechthoek1 = rechthoek.Copy() as DhKozijnRekkendeRechthoek;
            // Both variants are copies of the same unchanged source, so reversing the second does
            // not affect the first. The normal variant loses its reversibility here.
            rechthoek1.VerwijderOmkeerbaar();
            rechthoeken.Add(rechthoek1);

            //Omgekeerde rechthoek
            if (rechthoek.PasvormLinks.IsOmkeerbaar)
            {
                // Only the left pasvorm decides whether the mirrored variant is made. That variant
                // is reversed permanently, which also removes its reversibility.
                DhKozijnRekkendeRechthoek rechthoek2 = rechthoek.Copy() as DhKozijnRekkendeRechthoek;
                rechthoek2.Omkeren(true);
                rechthoeken.Add(rechthoek2);
            }

            // The source rectangle built from the instance is not in the list; only its copies are
            // returned.
            return rechthoeken;
        }
    }
}
