/*
 * Turns a class string and a layer name into an object type and the file name of a Revit family
 * template. Everything happens in the constructor. A string-keyed table lookup sets the starting
 * type, unless the type is passed in directly. The integer before the first '.' in the layer name
 * then refines some types. A second switch picks a template for each type, falls back to a
 * template chosen by that layer number, and adds ".rft". The three private fields are written only
 * during construction, and the results are read through two read-only properties.
 */
using System;
using System.Linq;

namespace ZenneZo
{
    public class DhBCBclassNaarRevit
    {
        /// <summary>
        /// Object types a converted element can get. A value reaches an instance either from the
        /// lookup table or directly from the second constructor; the two switches in
        /// bepaalTyperingen then read it.
        /// </summary>
        public enum DhRevitObjectTypering
        {
            /// <summary>
            /// Geen is the first member, so its value is 0 and it is the default of mObjectTypering
            /// whenever the table lookup finds nothing.
            /// </summary>
            Geen,
            Onbekend,
            AlgemeenModel,
            Detail,
            Symbool,
            AlgemeenLijnvormig,
            Deur,
            BinnenDeur,
            BuitenDeur,
            Kozijn,
            Buitenkozijn,
            Binnenkozijn,
            Dakraam,
            Vliesgevel,
            Opening,
            WandOpening,
            Wand,
            DragendeWand,
            Kolom,
            Ligger,
            FunderingElement,
            FunderingPaal,
            FunderingStrook,
            FunderingPlaat,
            Drager,
            WapeningsStaal,
            WapeningsNet,
            Trap,
            StijgendeDeelTrap,
            Dak,
            Vloer,
            ConstructieveVloer,
            DakVloer,
            Railing,
            Balustrade,
            Leuning,
            Annotatie,
            Afwerking,
            Meubilair,
            VerplaatsbareInrichting,
            DistributieControle,
            DistributieElement,
            DistributieLeiding,
            DistributieKraan,
            ElectraDistributie,
            CommunicatieDistributie,
            Sanitair,
            EnergieConversie,
            Transport,
            Lift,
            Roltrap,
            Helling,
            Perceel,
            Gebouw,
            Ruimte,
            Oppervlak,
            Grid,
            Verdieping,
            BevestigingMechanisch,
            BevestigingNietMechanisch,
            Plaatje,
            ComplexElement,
            AccesoireVisueel,
            AlgemeenWorkPlaneBased,
            PlaatsOprechtZichtbaar,
            PlaatsInPunt,
            PlaatsLigger,
            PlaatsKolom,
            /// <summary>
            /// None of the values from here to the end of the enum appear in the lookup table or in
            /// either switch below. An instance gets one only through the specifiekType
            /// constructor, and its template then depends on the layer number alone.
            /// </summary>
            Grond, PlaatsAltiJdZichtbaar, PlaatsDakTegenDagvlak, PlaatsEvenredigSchalenMetSchaalfactorNonRef,
            PlaatsEvenredigSchalenMetSchaalfactorTopografie, PlaatsEvenredigSchalenMetSchaalfactorTotaalDagvlak,
            PlaatsEvenredigSchalenMetSchaalfactorTotaalDagvlakInNonRef, PlaatsInMuur, PlaatsOprechtInfundering, PlaatsOprechtZichtbaarInNonRef,
            PlaatsSanitairInPunt, PlaatsTegenDagvlakInNonRef, PlaatsTegenDagvlakWPB, PlaatsTegenMuur, PlaatsTegenPictogram,
            PlaatsTegenSchaalbaarNavulling, PlaatsTrapTegenDagvlak, PlaatsVloerTegenDagvlak
        }

        /// <summary>
        /// Pairs one class name with the object type it maps to. Instances exist only as rows of
        /// BelnelorClassMapArray.
        /// </summary>
        private class DhBELNELORStringEnumMap
        {
            public string mDhBelnelorString;
            public DhRevitObjectTypering mObjectTypering;
            public DhBELNELORStringEnumMap(string val1, DhRevitObjectTypering val2)
            {
                mDhBelnelorString = val1;
                mObjectTypering = val2;
            }
        }

        /// <summary>
        /// Starts as Geen. It is set by the table lookup or the second constructor, and
        /// bepaalTyperingen may then replace it with a more specific type.
        /// </summary>
        private DhRevitObjectTypering mObjectTypering;
        /// <summary>
        /// The layer name, whose integer before the first '.' selects the refinements and the
        /// fallback templates.
        /// </summary>
        private string mLaagInfo = string.Empty;
        private string mBELNELORClasseString = string.Empty;
        /// <summary>
        /// This starting name is never seen through revitTemplateNaam, because both constructors
        /// call bepaalTyperingen and every path in that method assigns a new name.
        /// </summary>
        private string mRevitTemplateNaam = "Metric Generic Model.rft";

        /// <summary>
        /// Lookup table used by bepaaldClasseUitBELNELORString. The first matching row wins, so
        /// when a name appears more than once, only the earliest row counts. Several names map to
        /// Geen or Onbekend. Those types have no case in the template switch, so their template
        /// comes from the layer number alone.
        /// </summary>
        private static DhBELNELORStringEnumMap[] BelnelorClassMapArray = new DhBELNELORStringEnumMap[] {
           new DhBELNELORStringEnumMap("Generic Models", DhRevitObjectTypering.AlgemeenModel),
           new DhBELNELORStringEnumMap("DhSweep", DhRevitObjectTypering.AlgemeenLijnvormig),
           new DhBELNELORStringEnumMap("RVTANNOTATION", DhRevitObjectTypering.Annotatie),
           new DhBELNELORStringEnumMap("RVTBEAM", DhRevitObjectTypering.Ligger),
           new DhBELNELORStringEnumMap("RVTBUILDING", DhRevitObjectTypering.Gebouw),
           new DhBELNELORStringEnumMap("RVTBUILDINGELEMENTPART", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTBUILDINGELEMENTPROXY", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTBUILDINGSTOREY", DhRevitObjectTypering.Verdieping),
           new DhBELNELORStringEnumMap("RVTCHAMFEREDGEFEATURE", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTCOLUMN", DhRevitObjectTypering.Kolom),
           new DhBELNELORStringEnumMap("RVTCOVERING", DhRevitObjectTypering.Afwerking),
           new DhBELNELORStringEnumMap("RVTCURTAINWALL", DhRevitObjectTypering.Vliesgevel),
           new DhBELNELORStringEnumMap("RVTDISCRETEACCESSORY", DhRevitObjectTypering.AccesoireVisueel),
           new DhBELNELORStringEnumMap("RVTDISTRIBUTIONCHAMBERELEMENT", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTDISTRIBUTIONCONTROLELEMENT", DhRevitObjectTypering.DistributieControle),
           new DhBELNELORStringEnumMap("RVTDISTRIBUTIONELEMENT", DhRevitObjectTypering.DistributieElement),
           new DhBELNELORStringEnumMap("RVTDISTRIBUTIONFLOWELEMENT", DhRevitObjectTypering.DistributieLeiding),
           new DhBELNELORStringEnumMap("RVTDISTRIBUTIONPORT", DhRevitObjectTypering.DistributieKraan),
           new DhBELNELORStringEnumMap("RVTDOOR", DhRevitObjectTypering.Deur),
           new DhBELNELORStringEnumMap("RVTELECTRICALELEMENT", DhRevitObjectTypering.ElectraDistributie),
           new DhBELNELORStringEnumMap("RVTELECTRICDISTRIBUTIONPOINT", DhRevitObjectTypering.ElectraDistributie),
           new DhBELNELORStringEnumMap("RVTELEMENTASSEMBLY", DhRevitObjectTypering.ComplexElement),
           new DhBELNELORStringEnumMap("RVTENERGYCONVERSIONDEVICE", DhRevitObjectTypering.EnergieConversie),
           new DhBELNELORStringEnumMap("RVTEQUIPMENTELEMENT", DhRevitObjectTypering.VerplaatsbareInrichting),
           new DhBELNELORStringEnumMap("RVTFASTENER", DhRevitObjectTypering.BevestigingNietMechanisch),
           new DhBELNELORStringEnumMap("RVTFLOWCONTROLLER", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTFLOWFITTING", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTFLOWMOVINGDEVICE", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTFLOWSEGMENT", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTFLOWSTORAGEDEVICE", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTFLOWTERMINAL", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTFLOWTREATMENTDEVICE", DhRevitObjectTypering.Onbekend),
           new DhBELNELORStringEnumMap("RVTFOOTING", DhRevitObjectTypering.FunderingElement),
           new DhBELNELORStringEnumMap("RVTFURNISHINGELEMENT", DhRevitObjectTypering.Meubilair),
           new DhBELNELORStringEnumMap("RVTGRID", DhRevitObjectTypering.Grid),
           new DhBELNELORStringEnumMap("RVTMECHANICALFASTENER", DhRevitObjectTypering.BevestigingMechanisch),
           new DhBELNELORStringEnumMap("RVTMEMBER", DhRevitObjectTypering.Drager),
           new DhBELNELORStringEnumMap("RVTOPENINGELEMENT", DhRevitObjectTypering.Opening),
           new DhBELNELORStringEnumMap("RVTPILE", DhRevitObjectTypering.FunderingPaal),
           new DhBELNELORStringEnumMap("RVTPLATE", DhRevitObjectTypering.Plaatje),
           new DhBELNELORStringEnumMap("RVTPROJECTIONELEMENT", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTPROXY", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTRAILING", DhRevitObjectTypering.Railing),
           new DhBELNELORStringEnumMap("RVTRAMP", DhRevitObjectTypering.Helling),
           new DhBELNELORStringEnumMap("RVTRAMPFLIGHT", DhRevitObjectTypering.Helling),
           new DhBELNELORStringEnumMap("RVTREINFORCINGBAR", DhRevitObjectTypering.WapeningsStaal),
           new DhBELNELORStringEnumMap("RVTREINFORCINGMESH", DhRevitObjectTypering.WapeningsNet),
           new DhBELNELORStringEnumMap("RVTROOF", DhRevitObjectTypering.Dak),
           new DhBELNELORStringEnumMap("RVTROUNDEDEDGEFEATURE", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSITE", DhRevitObjectTypering.Perceel),
           new DhBELNELORStringEnumMap("RVTSLAB", DhRevitObjectTypering.Vloer),
           new DhBELNELORStringEnumMap("RVTSPACE", DhRevitObjectTypering.Ruimte),
           new DhBELNELORStringEnumMap("RVTSTAIR", DhRevitObjectTypering.Trap),
           new DhBELNELORStringEnumMap("RVTSTAIRFLIGHT", DhRevitObjectTypering.StijgendeDeelTrap),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALCURVECONNECTION", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALCURVEMEMBER", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALCURVEMEMBERVARYING", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALLINEARACTION", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALLINEARACTIONVARYING", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALPLANARACTION", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALPLANARACTIONVARYING", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALPOINTACTION", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALPOINTCONNECTION", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALPOINTREACTION", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALSURFACECONNECTION", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALSURFACEMEMBER", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTSTRUCTURALSURFACEMEMBERVARYING", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTTENDON", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTTENDONANCHOR", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTTRANSPORTELEMENT", DhRevitObjectTypering.Transport),
           new DhBELNELORStringEnumMap("RVTVIRTUALELEMENT", DhRevitObjectTypering.Geen),
           new DhBELNELORStringEnumMap("RVTWALL", DhRevitObjectTypering.Wand),
           new DhBELNELORStringEnumMap("RVTWALLSTANDARDCASE", DhRevitObjectTypering.Wand),
           new DhBELNELORStringEnumMap("RVTWINDOW", DhRevitObjectTypering.Kozijn),
           new DhBELNELORStringEnumMap("RVTDETAIL", DhRevitObjectTypering.Detail),
           new DhBELNELORStringEnumMap("RVTSYMBOL", DhRevitObjectTypering.Symbool),
           new DhBELNELORStringEnumMap("RVTBEAMSYSTEM", DhRevitObjectTypering.ConstructieveVloer),
           new DhBELNELORStringEnumMap("RVTWPB", DhRevitObjectTypering.AlgemeenWorkPlaneBased),
        };
      
        
        /// <summary>
        /// The lookup must run before bepaalTyperingen because the refinement switch reads the type
        /// it sets. An unmatched, null or empty class string leaves the type at Geen, so the
        /// template then comes from the layer number only. laagInfo must not be null: a null value
        /// passes the empty-string check and reaches Split.
        /// </summary>
        public DhBCBclassNaarRevit(string BelnelorClasseInfo, string laagInfo)
        {
            mBELNELORClasseString = BelnelorClasseInfo;
            mLaagInfo = laagInfo;
            bepaaldClasseUitBELNELORString();
            bepaalTyperingen();
        }

        /// <summary>
        /// Skips the table and uses the given type directly. This is the only route in this class
        /// to values such as BuitenDeur, which no table row or refinement produces.
        /// </summary>
        public DhBCBclassNaarRevit(DhRevitObjectTypering specifiekType, string laagInfo)
        {
            mBELNELORClasseString = string.Empty;
            mLaagInfo = laagInfo;
            mObjectTypering = specifiekType;
            bepaalTyperingen();
        }

        /// <summary>
        /// op basis van class-eenheid in laagnaam wordt bepaald naar welke template het object wordt overgezet
        /// </summary>
        private void bepaalTyperingen()
        {
            // Stays 0 when the layer name is empty or its first part before a '.' is not an
            // integer. Example: "31.20" gives 31, while "A31" gives 0. 0 matches no layer-number
            // case, so such objects keep their type and, if that type has no template case, get
            // "BELNELOR Algemeen Model".
            int eenheid = 0;
            // An empty layer name skips parsing and leaves eenheid at 0.
            if (mLaagInfo != "")
            {
                string[] eenheidInfoArray;
                mLaagInfo.ToUpper();
                // Only the first element is used. Example: "22.1.3" splits into "22", "1", "3",
                // and "22" is parsed.
                eenheidInfoArray = mLaagInfo.Split(new char[] { '.' });
                // TryParse sets eenheid to 0 when parsing fails, so the default of 0 holds for
                // unparsable input too.
                int.TryParse(eenheidInfoArray[0], out eenheid);
            }
            // First pass: some broad types are swapped for a narrower one based on the layer
            // number. Each case tests one value of eenheid, so at most one assignment in a case
            // can apply. Types without a case pass through unchanged.
            switch (this.mObjectTypering)
            {
                // Example: Deur with layer "32.1" becomes BinnenDeur, and the second pass then
                // gives "BELNELOR Deur.rft".
                case DhRevitObjectTypering.Deur:
                    // Layers 31 and 32 give the same result. Example: Deur on layer "31.4" becomes
                    // BinnenDeur and gets "BELNELOR Deur.rft", although layer 31 on its own would
                    // select the Kozijn template.
                    if (eenheid == 31) mObjectTypering = DhRevitObjectTypering.BinnenDeur;
                    if (eenheid == 32) mObjectTypering = DhRevitObjectTypering.BinnenDeur;
                    if (eenheid == 66) mObjectTypering = DhRevitObjectTypering.Lift;
                    break;
                // Example: Kozijn on layer "37.2" becomes Dakraam, which the second pass maps to
                // "BELNELOR Algemeen Model dak gekoppeld.rft".
                case DhRevitObjectTypering.Kozijn:
                    if (eenheid == 37) mObjectTypering = DhRevitObjectTypering.Dakraam;
                    break;
                // Example: Vloer on layer "23.1" or "27.1" becomes Detail and gets "BELNELOR
                // Detail Component.rft". Vloer on any other layer has no template case and uses
                // the layer-number fallback.
                case DhRevitObjectTypering.Vloer:
                    if (eenheid == 23) mObjectTypering = DhRevitObjectTypering.Detail;
                    if (eenheid == 27) mObjectTypering = DhRevitObjectTypering.Detail;
                    break;
                case DhRevitObjectTypering.Meubilair:
                    if (eenheid == 73) break;
                    break;
                // Layers 13, 16 and 17 lead to the same "BELNELOR Fundering" template.
                // FunderingElement on any other layer has no template case, so its template comes
                // from the layer number. For example, layer 99 gives "BELNELOR Perceel.rft".
                case DhRevitObjectTypering.FunderingElement:
                    if (eenheid == 17) mObjectTypering = DhRevitObjectTypering.FunderingPaal;
                    if (eenheid == 13) mObjectTypering = DhRevitObjectTypering.FunderingPlaat;
                    if (eenheid == 16) mObjectTypering = DhRevitObjectTypering.FunderingStrook;
                    break;
                // Example: DistributieElement on layer 74 becomes Sanitair and gets "BELNELOR
                // Sanitair.rft". On layer 63 or 64 it gets "BELNELOR Electra Wand gekoppeld.rft".
                case DhRevitObjectTypering.DistributieElement:
                    if (eenheid == 63) mObjectTypering = DhRevitObjectTypering.ElectraDistributie;
                    if (eenheid == 64) mObjectTypering = DhRevitObjectTypering.CommunicatieDistributie;
                    if (eenheid == 74) mObjectTypering = DhRevitObjectTypering.Sanitair;
                    break;
                default:
                    break;
            }
            // Second pass: it reads the type as refined above, so a changed type selects the
            // template of its new value, not of the original.
            switch (this.mObjectTypering)
            {
                case DhRevitObjectTypering.Kolom:
                    mRevitTemplateNaam = "BELNELOR Kolom";
                    break;
                case DhRevitObjectTypering.Ligger:
                    mRevitTemplateNaam = "BELNELOR Ligger";
                    break;
                case DhRevitObjectTypering.Drager:
                    mRevitTemplateNaam = "BELNELOR Ligger";
                    break;
                // A Deur that reaches this case was on a layer other than 31, 32 or 66, because
                // those layers have already changed its type.
                case DhRevitObjectTypering.Deur:
                    mRevitTemplateNaam = "BELNELOR Deur";
                    break;
                case DhRevitObjectTypering.BuitenDeur:
                    mRevitTemplateNaam = "BELNELOR Kozijn";
                    break;
                case DhRevitObjectTypering.BinnenDeur:
                    mRevitTemplateNaam = "BELNELOR Deur";
                    break;
                case DhRevitObjectTypering.Lift:
                    mRevitTemplateNaam = "BELNELOR Lift";
                    break;
                case DhRevitObjectTypering.Kozijn:
                    mRevitTemplateNaam = "BELNELOR Kozijn";
                    break;
                case DhRevitObjectTypering.Dakraam:
                    mRevitTemplateNaam = "BELNELOR Algemeen Model dak gekoppeld";
                    break;
                case DhRevitObjectTypering.WandOpening:
                    mRevitTemplateNaam = "BELNELOR Algemeen Model wand gekoppeld";
                    break;
                case DhRevitObjectTypering.Detail:
                    mRevitTemplateNaam = "BELNELOR Detail Component";
                    break;
                case DhRevitObjectTypering.Meubilair:
                    mRevitTemplateNaam = "BELNELOR Meubilair";
                    break;
                case DhRevitObjectTypering.FunderingPaal:
                    mRevitTemplateNaam = "BELNELOR Fundering";
                    break;
                case DhRevitObjectTypering.FunderingPlaat:
                    mRevitTemplateNaam = "BELNELOR Fundering";
                    break;
                case DhRevitObjectTypering.FunderingStrook:
                    mRevitTemplateNaam = "BELNELOR Fundering";
                    break;
                case DhRevitObjectTypering.ElectraDistributie:
                    mRevitTemplateNaam = "BELNELOR Electra Wand gekoppeld";
                    break;
                case DhRevitObjectTypering.Vliesgevel:
                    mRevitTemplateNaam = "BELNELOR Curtain Wall";
                    break;
                case DhRevitObjectTypering.CommunicatieDistributie:
                    mRevitTemplateNaam = "BELNELOR Electra Wand gekoppeld";
                    break;
                case DhRevitObjectTypering.Sanitair:
                    mRevitTemplateNaam = "BELNELOR Sanitair";
                    break;
                case DhRevitObjectTypering.Perceel:
                    mRevitTemplateNaam = "BELNELOR Perceel";
                    break;
                // Trap has its own case, so its template does not depend on the layer number.
                case DhRevitObjectTypering.Trap:
                    mRevitTemplateNaam = "BELNELOR Algemeen Model";
                    break;
                case DhRevitObjectTypering.AlgemeenModel:
                    mRevitTemplateNaam = "BELNELOR Algemeen Model";
                    break;
                case DhRevitObjectTypering.AlgemeenWorkPlaneBased:
                    mRevitTemplateNaam = "BELNELOR Algemeen Model WPB";
                    break;
                case DhRevitObjectTypering.AlgemeenLijnvormig:
                    mRevitTemplateNaam = "BELNELOR Algemeen Model Lijnvormig";
                    break;
                // Reached by every type without a case above, including Geen, Onbekend, Wand, Dak
                // and Vloer. Example: RVTWALL maps to Wand, which has no case here. On layer
                // "22.0" it gets "BELNELOR Wand Algemeen.rft", and with an empty layer name it
                // gets "BELNELOR Algemeen Model.rft".
                default:
                    // Chosen only by the number before the first '.'. Example: Onbekend on layer
                    // "52.3" gets "BELNELOR Mechanisch Onderdeel.rft".
                    switch (eenheid)
                    {
                        case 16: // ligger
                            mRevitTemplateNaam = "BELNELOR Ligger";
                            break;
                        case 22: // wand
                            mRevitTemplateNaam = "BELNELOR Wand Algemeen";
                            break;
                        case 28: // kolom
                            mRevitTemplateNaam = "BELNELOR Kolom";
                            break;
                        case 32: // deur
                            mRevitTemplateNaam = "BELNELOR Deur";
                            break;
                        case 31: // raam
                            mRevitTemplateNaam = "BELNELOR Kozijn";
                            break;
                        case 47: // dak algemeen
                            mRevitTemplateNaam = "BELNELOR Dak Algemeen";
                            break;
                        case 51: // cv
                        case 52: // sthv
                        case 53: // wtw
                        case 54: // aircon
                        case 55: // airco
                        case 56: // wtw
                        case 57: // ucc
                        case 58: // duct
                            mRevitTemplateNaam = "BELNELOR Mechanisch Onderdeel";
                            break;
                        // These three layer numbers share the general model template.
                        case 61:
                        case 62:
                        case 63:
                            mRevitTemplateNaam = "BELNELOR Algemeen Model";
                            break;
                        case 64: // federatie
                            mRevitTemplateNaam = "BELNELOR Electra Wand gekoppeld"; //Ander Electra familie werkt niet op wand-host
                            break;
                        case 65: // annotatie
                            mRevitTemplateNaam = "BELNELOR Algemene Annotatie";
                            break;
                        case 73: // inrichting, bedoeld voor Revit zaken die w.b.t. masterformat bij 12341-42 horen.
                            //   andere 0-100-200 worden bijv. ook gebruikt voor Entourage, planten en is daarmee verschillend,
                            mRevitTemplateNaam = "BELNELOR Casework Algemeen";
                            break;
                        case 74: // sanitair
                            mRevitTemplateNaam = "BELNELOR Sanitair";
                            break;
                        case 76: // vervoer (mh mechanische afdeling hoort danwel bij meubilair of bij transport!)
                        case 82: // inrichting
                            mRevitTemplateNaam = "BELNELOR Meubilair";
                            break;
                        case 86:// VCS
                            mRevitTemplateNaam = "BELNELOR Meubilair Systeem";
                            break;
                        case 99:
                            mRevitTemplateNaam = "BELNELOR Perceel";
                            break;
                        case 90:
                        case 91:
                            mRevitTemplateNaam = "BELNELOR Beplanting";
                            break;
                        case 92: // terreine
                            mRevitTemplateNaam = "BELNELOR Entourage";
                            break;
                        // Covers eenheid 0, which comes from an empty or unparsable layer name,
                        // and every number not listed above.
                        default:
                            mRevitTemplateNaam = "BELNELOR Algemeen Model";
                            break;
                    }
                    break;
            }
            // Every branch above sets a name without an extension, so the result always ends in
            // exactly one ".rft". Example: Kolom gives "BELNELOR Kolom.rft".
            mRevitTemplateNaam = mRevitTemplateNaam + ".rft";
        }

        /// <summary>
        /// The type after lookup and refinement. It is fixed once the constructor returns.
        /// </summary>
        public DhRevitObjectTypering typering
        {
            get { return mObjectTypering; }
        }
        /// <summary>
        /// The chosen template file name, always ending in ".rft".
        /// </summary>
        public string revitTemplateNaam
        {
            get { return mRevitTemplateNaam; }
        }
        /// <summary>
        /// Sets mObjectTypering from the first table row whose name equals the class string.
        /// Without a match, the field keeps its previous value, which is Geen when called from the
        /// first constructor.
        /// </summary>
        private void bepaaldClasseUitBELNELORString()
        {
            // A null or empty class string leaves the type unchanged, so the template comes from
            // the layer number.
            if (mBELNELORClasseString == null) return;
            if (mBELNELORClasseString == string.Empty) return;
            mBELNELORClasseString.ToUpper();
            // A linear scan using ordinal string equality, so the class string must match a table
            // name character for character.
            for (int i = 0; i < BelnelorClassMapArray.Count(); i++)
            {
                if (BelnelorClassMapArray.ElementAt(i).mDhBelnelorString == mBELNELORClasseString)
                {
                    // Returning here makes the earliest matching row decide the result.
                    mObjectTypering = BelnelorClassMapArray.ElementAt(i).mObjectTypering;
                    return;
                }
            }
        }
    }
}
