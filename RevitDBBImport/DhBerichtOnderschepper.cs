/*
 * Intercepts placement messages and prepares them for conversion into Revit families:
 * AfhandelenDhgNaarRfaBericht stores the incoming message in GelezenBericht, sets a sanitised
 * forced name and hands control to AfhandelenBCBBericht. MaakEigenBericht builds a Generic Models
 * message itself and fills the static converteer.BCBEigenschappen property list. Helper methods
 * choose which placement dialog to show, derive description, brand and type into the static
 * converteer.FamilyOmschrijvingMerkType, and settle the family type name. The same state is read
 * by several methods: GelezenBericht, the static converteer members and the IsPlaatsverzoekVanBCB
 * / IsPlaatsverzoekVanSOLRADEX flags. The remaining helpers reload or synchronise a workshared
 * document, filter door and window elements by type mark, and read numeric or boolean properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlroVik;
using DhBerichtenService;
using DhGeometrie;
using ZenneZo;
using DhRevitDBBCommon.Family;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using RvTemplateFunctionData = DhRevitDBBCommon.Family.DhRvTemplateFunctionData;
using Utils = DhRevitCommon.Utils;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
    {
        private void OpniewFamilyLadenEnWuidOpslaan(string pathName)
        {
            // Works on the active document of the form's UIApplication, so a document must be open
            // when this is called.
            Document doc =  UIApplication.ActiveUIDocument.Document;
            var TransactieNaam = "BCB: Eigenschappen";
            // DBBTransaction is used statically: Create registers the named transaction for doc
            // and Start reports in nieuweTransactie whether it was started here.
            DBBTransaction.Create(doc, TransactieNaam);
            var nieuweTransactie = DBBTransaction.Start();

            Family retFam;
            // The converteer is built with a null message and an empty name only to supply the
            // family load options for LoadFamily.
            converteer conv = new converteer(null, string.Empty);
            doc.LoadFamily(pathName, conv.converteerLoadOptions(), out retFam);

            // Commit is only called when Start returned true. The message is stored into the
            // loaded family afterwards, outside this commit branch.
            if (nieuweTransactie)
                DBBTransaction.Commit();

            // Uses the reloaded family handed back through retFam together with the message
            // currently held in GelezenBericht.
            OpslaanBerichtInFamily(doc, GelezenBericht, retFam, false);
        }

        bool is2DConversieGewenst()
        {
            // Needs GelezenBericht to be set first, for example by AfhandelenDhgNaarRfaBericht or
            // MaakEigenBericht.
            return GelezenBericht.Is2DConversieGewenst;
        }

        public static void KopieTekstwaardes(DhGe3DVormvastePlaatsing vormvast, DhStringMappings info = null)
        {
            // The mappings of the outermost placement are taken only when no mappings were passed
            // in. Because info is then handed to every nested call, the outer mappings win over
            // any TekstWaardes of inner placements. If the outer placement has none, info stays
            // null and an inner placement may still supply its own.
            if (vormvast.TekstWaardes != null && info == null)
                info = vormvast.TekstWaardes;
            // The definition is looked up in the container by the placement's Code and must be a
            // DhGe3DVormvasteDefinitie. Nested placements recurse, and massive elements receive
            // every Bron/Doel pair through ZetInfo.
            foreach (DhGeElement element in (vormvast.NaarContainer().ModelDefinities[vormvast.Code] as DhGe3DVormvasteDefinitie).Elementen)
            {
                if (element is DhGe3DVormvastePlaatsing)
                    KopieTekstwaardes(element as DhGe3DVormvastePlaatsing, info);
                else if (element is DhGeMassiefElement && info != null)
                {
                    for (int i = 0; i < info.Count; i++)
                    {
                        (element as DhGeMassiefElement).ZetInfo(info[i].Bron, info[i].Doel);
                    }
                }
            }
        }

        /// <summary>
        /// Only DhBerichtPlaatsingNaarRevit messages are kept, because the as-cast leaves
        /// GelezenBericht null for any other type. The method returns true on every path, whatever
        /// AfhandelenBCBBericht reports.
        /// </summary>
        public bool AfhandelenDhgNaarRfaBericht(UIApplication app, DhBerichtenService.DhBerichtPlaatsingNaarCAD postIt, string voorgesteldeNaam)
        {
            GelezenBericht = postIt as DhBerichtenService.DhBerichtPlaatsingNaarRevit;
            // IsPlaatsverzoekVanBCB is false only while this message is being handled and is set
            // back to true at the end.
            IsPlaatsverzoekVanBCB = false;
            if (string.IsNullOrEmpty(voorgesteldeNaam) == false)
            {
                // Every character that Path.GetInvalidFileNameChars lists is removed one by one.
                // On Windows, for example, "Kozijn A/B:1" becomes "Kozijn AB1".
                m_IsGeforceerdeNaam = Path.GetInvalidFileNameChars().Aggregate(voorgesteldeNaam, (current, c) => current.Replace(c.ToString(), string.Empty));
            }
            AfhandelenBerichtVanBCB(app);
            // Cleared right after handling so that a later message without a proposed name does
            // not reuse this one. The string returned by AfhandelenBCBBericht is discarded.
            m_IsGeforceerdeNaam = string.Empty;

            IsPlaatsverzoekVanBCB = true;
            return true;
        }

        public string AfhandelenBerichtVanBCB(UIApplication app)
        {
            return AfhandelenBCBBericht(app);
        }

        /// <summary>
        /// A null result means no dialog applies: there is no converter, no sweep is possible, the
        /// function is not a handled one, or it is neither stretchable in one direction nor
        /// SweepFamilyMaken. An empty result means the dialog is switched off or was accepted.
        /// ConversieGeannuleerd is true when a dialog did not return Succeeded.
        /// </summary>
        private ConversieResultaat ToonDialoogVoorVariantPlaatsingen(converteer converteerInterface)
        {
            ConversieResultaat cr = null;
            if (converteerInterface == null || converteerInterface.SweepSystemFamilyMogelijk() == false)
                return cr;
            // Continue when the converter is stretchable in one direction or the function is
            // SweepFamilyMaken; every other combination returns null.
            if (!converteerInterface.IsRekbaarInEenRichting && converteerInterface.ConversieFunctie != RvTemplateFunctionData.ConverteerFunctie.SweepFamilyMaken)
            {
                return cr;
            }
            if (converteerInterface.ToonDialoogVariantPlaatsingen == false)
            {
                // With the dialog switched off the caller still gets a non-null result, which
                // differs from the null of the earlier exits.
                cr = new ConversieResultaat();
                return cr;
            }

            switch (converteerInterface.ConversieFunctie)
            {
                case RvTemplateFunctionData.ConverteerFunctie.SweepFamilyMaken:
                    cr = new ConversieResultaat();
                    if (converteerInterface.ToonDialoogLijnvormigePlaatsingen(true) != Result.Succeeded)
                    {
                        cr.ConversieGeannuleerd = true;
                        return cr;
                    }
                    break;
                case RvTemplateFunctionData.ConverteerFunctie.ToonDialogDikteEnZwaartepunt:
                    cr = new ConversieResultaat();
                    DhBerichtenService.DhBerichtPlaatsingNaarRevit berCont = converteerInterface.Bericht;
                    // The message counts as free drawing when its own IsVrijTekenen flag is set.
                    bool ITBC_bericht = berCont.IsVrijTekenen;
                    bool converteer_parm = converteerInterface.IsVrijTekenenMetDikte;
                    if (!ITBC_bericht)
                    {
                        var vrijheid = berCont.Inhoud.Container.GeefVrijheidsRichtingen();
                        // Otherwise it also counts when the container reports more than four
                        // freedom directions and the IFC class or KeyNote matches. For example,
                        // five directions with IFCKlasse "IFCBUILDINGELEMENTPROXY" gives true,
                        // while exactly four directions gives false whatever the class is.
                        ITBC_bericht = (vrijheid != null && vrijheid.Count > 4);
                        if (ITBC_bericht)
                        {
                            ITBC_bericht = berCont.IFCKlasse == "IFCBUILDINGELEMENTPROXY"
                                           || berCont.KeyNote == "vrij tekenen";
                        }
                    }

                    // Drawing with thickness is dropped when a line-shaped placement exists for
                    // the message's Soort. Variant 1 is tried first and variant 2 only if 1 gives
                    // no name.
                    if (converteer_parm && converteerInterface != null)
                    {
                        string lijnvormigePlaatsingSoort = string.Empty;

                        string gevondenLijnvormigePlaatsingsNaam = converteerInterface.GeefLijnvormigePlaatsing(
                            converteerInterface.Bericht.Soort, 1,
                            out lijnvormigePlaatsingSoort);
                        if (string.IsNullOrEmpty(gevondenLijnvormigePlaatsingsNaam))
                        {
                            gevondenLijnvormigePlaatsingsNaam = converteerInterface.GeefLijnvormigePlaatsing(
                                converteerInterface.Bericht.Soort, 2,
                                out lijnvormigePlaatsingSoort);
                        }
                        if (!string.IsNullOrEmpty(gevondenLijnvormigePlaatsingsNaam))
                            converteer_parm = false;
                    }
                    if (ITBC_bericht || converteer_parm)
                    {
                        // Set to true even when only converteer_parm led here, so the free-drawing
                        // dialog sees the message as free drawing.
                        converteerInterface.Bericht.IsVrijTekenen = true;
                        if (converteerInterface.ToonDialoogVrijTekenenPlaatsingen() != Result.Succeeded)
                        {
                            cr.ConversieGeannuleerd = true;
                            return cr;
                        }
                    }
                    else
                    {
                        // For Casework no dialog is shown at all: the dialog is switched off and
                        // its result preset to Succeeded, and the non-cancelled result is
                        // returned.
                        if (berCont.RevitCategory != null && berCont.RevitCategory == "Casework")
                        {
                            converteerInterface.ToonDialoogVariantPlaatsingen = false;
                            converteerInterface.DialoogVariantPlaatsingenResult = Result.Succeeded;
                            return cr;
                        }

                        if (converteerInterface.ToonDialoogLijnvormigePlaatsingen(false) != Result.Succeeded)
                        {
                            cr.ConversieGeannuleerd = true;
                            return cr;
                        }
                    }
                    break;
                // Uses the same free-drawing test as the case above but without the line-shaped
                // placement lookup. When neither condition holds, no dialog is shown and an empty,
                // non-cancelled result is returned.
                case RvTemplateFunctionData.ConverteerFunctie.ToonDialogVrijTekenen:
                {
                    cr = new ConversieResultaat();
                    berCont = converteerInterface.Bericht;
                    ITBC_bericht = berCont.IsVrijTekenen;
                    converteer_parm = converteerInterface.IsVrijTekenenMetDikte;
                    if (!ITBC_bericht)
                    {
                        var vrijheid = berCont.Inhoud.Container.GeefVrijheidsRichtingen();
                        ITBC_bericht = (vrijheid != null && vrijheid.Count > 4);
                        if (ITBC_bericht)
                        {
                            ITBC_bericht = berCont.IFCKlasse == "IFCBUILDINGELEMENTPROXY"
                                           || berCont.KeyNote == "vrij tekenen";
                        }
                    }
                    if (ITBC_bericht || converteer_parm)
                    {
                        // Unlike the thickness case, the flag is set to the detected value, so a
                        // message reached only through IsVrijTekenenMetDikte keeps IsVrijTekenen
                        // false.
                        converteerInterface.Bericht.IsVrijTekenen = ITBC_bericht;
                        if (converteerInterface.ToonDialoogVrijTekenenPlaatsingen() != Result.Succeeded)
                        {
                            cr.ConversieGeannuleerd = true;
                            return cr;
                        }
                    }
                    break;
                }
                // Functions without a case leave cr null, so callers must handle a null result
                // here as well.
                default:
                    break;
            }
            return cr;
        }
        /// <summary>
        /// Writes into the static converteer.FamilyOmschrijvingMerkType, so the values from the
        /// previous message are overwritten. The object is split from Omschrijving first. Then the
        /// model string may override Type and the message's Merk may override Merk, while
        /// Omschrijving is only filled when the split left it empty.
        /// </summary>
        private void ZetFamilyOmschrijvingMerkType(DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht)
        {
            if (RevitBericht == null)
                return;

            converteer.WriteConversieLog(string.Empty, true);
            if (converteer.FamilyOmschrijvingMerkType == null)
                converteer.FamilyOmschrijvingMerkType = new converteer.OmschrijvingMerkType();

            converteer.FamilyOmschrijvingMerkType.Clear(); //reset van type en merk
            converteer.FamilyOmschrijvingMerkType.SplitsUit(RevitBericht.Omschrijving);

            //controleer model string. Is deze anders dan het uiteindelijke type en bevat - dan wordt voorlopig omschrijving invoer gebruikt
            if (!string.IsNullOrEmpty(RevitBericht.RevitSysteemParamModelStr))
            {
                if (converteer.FamilyOmschrijvingMerkType.Type != RevitBericht.RevitSysteemParamModelStr)
                {
                    //manipuleer de Revit systeem param zodat BCB vgm wordt voorkomen
                    //de bcb default familynaam hanteert omschrijving - aansluitnorm als type
                    int posBC_VGM = RevitBericht.Omschrijving.IndexOf("-");

                    // posBC is the first hyphen and posDv the first " - ". The test passes when a
                    // hyphen exists past position 0 and is not the one inside " - ". For example,
                    // "Deur-A12" gives 4 and -1, so it passes. "Deur - A12" gives 5 and 4, and
                    // since 4 equals 5-1 it fails.
                    int posDv_VGM = RevitBericht.Omschrijving.IndexOf(" - ");
                    if (posBC_VGM > 0 &&  (posDv_VGM < 0 || posDv_VGM != (posBC_VGM - 1)))
                    {
                        //bevestiging dat dit echt voorkomt
                        if (RevitBericht.Omschrijving.EndsWith(
                            RevitBericht.RevitSysteemParamModelStr))
                        {
                            // For example, with Omschrijving "Deur-A12" and model string "A12",
                            // the model string becomes the whole "Deur-A12". The model string
                            // becomes Type on the next line whether or not it was replaced.
                            RevitBericht.RevitSysteemParamModelStr = RevitBericht.Omschrijving;
                        }
                    }
                    converteer.FamilyOmschrijvingMerkType.Type = RevitBericht.RevitSysteemParamModelStr;
                }
            }
            if (!string.IsNullOrEmpty(RevitBericht.Merk))
            {
                if (converteer.FamilyOmschrijvingMerkType.Merk != RevitBericht.Merk)
                {
                    converteer.FamilyOmschrijvingMerkType.Merk = RevitBericht.Merk;
                }
            }
            if (!string.IsNullOrEmpty(RevitBericht.Omschrijving))
            {
                if (string.IsNullOrEmpty(converteer.FamilyOmschrijvingMerkType.Omschrijving))
                {
                    converteer.FamilyOmschrijvingMerkType.Omschrijving = RevitBericht.Omschrijving;
                }
            }

            // Applies when the model string is the whole description and contains " - ". The part
            // after the first hyphen, trimmed, becomes the model string and the Type, with
            // RepareerOmschrijving applied before the split and after it.
            if (!string.IsNullOrEmpty(converteer.FamilyOmschrijvingMerkType.Omschrijving)
                && RevitBericht.RevitSysteemParamModelStr == RevitBericht.Omschrijving 
                && RevitBericht.RevitSysteemParamModelStr.Contains(" - ") )

            {
                string revString = RevitBericht.RevitSysteemParamModelStr;
                revString = converteer.FamilyOmschrijvingMerkType.RepareerOmschrijving(revString, "-", "_");
                var dele = revString.Split('-'); 
                if (dele.Count() > 1)
                {
                    revString = dele[1].Trim(); // eerste stukje is merk
                    revString = converteer.FamilyOmschrijvingMerkType.RepareerOmschrijving(revString, "_", "-");
                    RevitBericht.RevitSysteemParamModelStr = revString;
                    converteer.FamilyOmschrijvingMerkType.Type = RevitBericht.RevitSysteemParamModelStr;
                    converteer.FamilyOmschrijvingMerkType.ReOrder();
                }
            }
            //controle model string tegenover Omschrijving
            string GevondenModel = RevitBericht.RevitSysteemParamModelStr;
            // A corrected model is only taken over when it is non-empty, differs from the current
            // one and still contains it. A result that drops the current model string is therefore
            // ignored.
            string verifieerModel = converteer.ControleerDeModelStrInDeOmschrijving(GevondenModel, RevitBericht.Omschrijving);
            if (!string.IsNullOrEmpty(verifieerModel) && verifieerModel != GevondenModel)
            {
                GevondenModel = verifieerModel;
                if (!string.IsNullOrEmpty(GevondenModel) && GevondenModel.Contains(RevitBericht.RevitSysteemParamModelStr))
                {
                    RevitBericht.RevitSysteemParamModelStr = GevondenModel;
                    converteer.FamilyOmschrijvingMerkType.Type = RevitBericht.RevitSysteemParamModelStr;
                }
            }
        }

        /// <summary>
        /// Makes a property writable and instance-level with a forced value. A null argument is
        /// ignored.
        /// </summary>
        private void SetEigenschapVrijtekenen(ref EigenschapDh eigDh)
        {
            if (eigDh == null)
                return;
            eigDh.ReadOnly = false;
            eigDh.IsFormula = false;
            eigDh.IsInstance = true;
            eigDh.ForceerZetWaarde = true;
        }

        private EigenschapDh ZoekEigenschap(string naam)
        {
            EigenschapDh gevondenEig = null;
            if (!string.IsNullOrEmpty(naam))
            {
                // Stored names are lowercased but naam is not, so callers must pass a lowercase
                // name. Requires converteer.BCBEigenschappen to be filled.
                gevondenEig = converteer.BCBEigenschappen.Eigenschappen.Where(eig => eig.Naam.ToLower().Equals(naam)).FirstOrDefault();
                if (gevondenEig == null)
                    gevondenEig = converteer.BCBEigenschappen.Eigenschappen.Where(eig => eig.Naam.ToLower().Equals(naam + " (mm)")).FirstOrDefault();
            }
            return gevondenEig;
        }

        /// <summary>
        /// Keyed by an element paired with a scale set, each mapping to that combination's
        /// polygons.
        /// </summary>
        public Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> EigenPolygonenPerSchaalSet
        {
            get { return m_EigenPolygonenPerSchaalSet; }
            set { m_EigenPolygonenPerSchaalSet = value; }
        }

        /// <summary>
        /// Builds a Generic Models "make" message in GelezenBericht from the given content instead
        /// of reading one. For example, AlsVoid true with aanroepfunctie "X" gives Soort "Void |
        /// X", and false with an empty function gives "Solid".
        /// </summary>
        public bool MaakEigenBericht(DhGeInhoud inhoud, string omschrijving, string nlsfb, string ifcklasse, double breedte, double hoogte, bool AlsVoid, string aanroepfunctie)
        {
            bool retVal = false;
            string soort = "Solid";
            if (AlsVoid)
                soort = "Void";
            if (!string.IsNullOrEmpty(aanroepfunctie))
                soort = soort + " | " + aanroepfunctie;

            GelezenBericht = new DhBerichtenService.DhBerichtPlaatsingNaarRevit()
            {
                IFCKlasse = ifcklasse,
                Inhoud = inhoud,
                IsVrijTekenen = false,
                PlaatsingsLaag = nlsfb,
                Omschrijving = omschrijving,
                RevitCategory = "Generic Models",
                PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Maken,
                Forceer = true,
                Soort = soort,
            };
            // An object initializer never yields null, so retVal and IsPlaatsverzoekVanSOLRADEX
            // become true on every call.
            if (GelezenBericht != null)
            {
                retVal = true;
            }
            if (retVal)
                IsPlaatsverzoekVanSOLRADEX = true;

            if (IsPlaatsverzoekVanSOLRADEX)
            {
                GelezenBericht.Afzender = DhBerichtenService.ePostAdres.dpLabelBijKoppelVlak;
                // Replaces the shared static property list with seven entries. Later reads through
                // converteer, such as geefEigenschapUitBCB, see these values instead of those of
                // any previous message.
                converteer.BCBEigenschappen = new EigenschapVanDh();
                converteer.BCBEigenschappen.Eigenschappen.Clear();
                EigenschapDh eigDh = new EigenschapDh("plaatsoptie SOLRADEX lijnvormig", "Logisch", "true", string.Empty, false, ParameterSoort.Simpel, false, string.Empty, false);
                converteer.BCBEigenschappen.Eigenschappen.Add(eigDh);
                eigDh = new EigenschapDh("breedte", "Lengte", breedte, string.Empty, false, ParameterSoort.Simpel, true, string.Empty, false);
                converteer.BCBEigenschappen.Eigenschappen.Add(eigDh);
                eigDh = new EigenschapDh("hoogte", "Lengte", hoogte, string.Empty, false, ParameterSoort.Simpel, true, string.Empty, false);
                converteer.BCBEigenschappen.Eigenschappen.Add(eigDh);
                // The NL-SfB value is stored under this exact name, and BepalenUniekeFamilyNaam
                // reads it back through geefEigenschapUitBCB.
                eigDh = new EigenschapDh("NL-SfB tabel 1", "Onbekend", nlsfb, string.Empty, false, ParameterSoort.Simpel, true, string.Empty, false);
                converteer.BCBEigenschappen.Eigenschappen.Add(eigDh);
                eigDh = new EigenschapDh("IFCClass", "Onbekend", ifcklasse, string.Empty, false, ParameterSoort.Simpel, false, string.Empty, false);
                converteer.BCBEigenschappen.Eigenschappen.Add(eigDh);
                eigDh = new EigenschapDh("revit_category", "Onbekend", GelezenBericht.RevitCategory, string.Empty, false, ParameterSoort.Simpel, false, string.Empty, false);
                converteer.BCBEigenschappen.Eigenschappen.Add(eigDh);
                eigDh = new EigenschapDh("revit_subcategory", "Onbekend", "profielen", string.Empty, false, ParameterSoort.Simpel, false, string.Empty, false);
                converteer.BCBEigenschappen.Eigenschappen.Add(eigDh);
            }

            return retVal;
        }

        String ControleOfMappenKloppen(Document doc)
        {
            // zetProjectbibPad must run first because it sets the static ProjectUtils.projDir that
            // is read next.
            ProjectUtils.zetProjectbibPad(doc);
            string projectBibmap = ProjectUtils.projDir;
            // Both folders are created when missing. Creation errors are caught and dropped, so
            // the returned path is not guaranteed to exist.
            if (!System.IO.Directory.Exists(projectBibmap))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(projectBibmap);
                }
                catch (Exception ex)
                {

                }
            }
            // The return value is the local temporary families folder; the project library folder
            // is only prepared here.
            string tijdelijkeFamilyOutputmap = (ProjectUtils.GeefMap(ProjectUtils.ConfigNivo.Local, ProjectUtils.ConfigMap.TmpFamiliesMap));
            if (!System.IO.Directory.Exists(tijdelijkeFamilyOutputmap))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(tijdelijkeFamilyOutputmap);
                }
                catch (Exception ex)
                {

                }
            }
            return tijdelijkeFamilyOutputmap;
        }

        /// <summary>
        /// The family properties are looked up by the message's WUID string, with an empty key when
        /// the message is null. A failing lookup or any later exception is caught, and whatever
        /// famEig holds at that moment is returned, which may be null or only partly updated.
        /// </summary>
        private DhRvFamEigenschappen BepalenUniekeFamilyNaam(DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, converteer converteerInterface, bool IsNativeRevitFam)
        {
            DhRvFamEigenschappen famEig = null;
            string uuid = string.Empty;
            if (RevitBericht != null)
                uuid = RevitBericht.WUIDAlsString;
            try
            {
                famEig = converteerInterface.BCBFamilyEigenschappen[uuid];
                // Only with an empty WUID are the category and subcategory read from the
                // properties, such as the revit_category and revit_subcategory entries that
                // MaakEigenBericht adds.
                if (string.IsNullOrEmpty(uuid))
                {
                    famEig.CategoryNaam = converteerInterface.geefEigenschapUitBCB("revit_category");
                    famEig.SubCategoryNaam = converteerInterface.geefEigenschapUitBCB("revit_subcategory");
                }
                if (!string.IsNullOrEmpty(converteerInterface.RevitFamilyTypeName))
                {
                    if (string.IsNullOrEmpty(famEig.TypeOms))
                    {
                        famEig.TypeOms = converteerInterface.RevitFamilyTypeName;
                    }
                }
                // The message's category always wins over the stored or property-derived category.
                if (famEig.CategoryNaam != RevitBericht.RevitCategory)
                    famEig.CategoryNaam = RevitBericht.RevitCategory;

                if (string.IsNullOrEmpty(converteerInterface.FamilyTypeNaam) && !string.IsNullOrEmpty(converteerInterface.RevitFamilyTypeName) && IsNativeRevitFam)
                {
                    converteerInterface.FamilyTypeNaam = converteerInterface.RevitFamilyTypeName;
                }
                string paramNaam = "NL-Sfb tabel 1";
                string nlsfb = converteerInterface.geefEigenschapUitBCB(paramNaam); 
                famEig.NlSfbTabel1 = nlsfb;
                // An NL-SfB value starting with "32", such as "32.31", marks the family Soort as
                // "binnenkozijn".
                if (nlsfb.StartsWith("32") == true)
                    famEig.Soort = "binnenkozijn";

                // A type name is only derived when none is set. An existing TypeOms is reused for
                // native Revit families, and for all others the name is rebuilt from the
                // description.
                if (string.IsNullOrEmpty(converteerInterface.FamilyTypeNaam))
                {
                    if (string.IsNullOrEmpty(famEig.TypeOms) || !IsNativeRevitFam) //zet naam afhankelijk van instelling
                    {
                        // ConversieLogBronVariabele records which source the final name came from
                        // and is overwritten at each step, so it ends on the last source used.
                        converteer.ConversieLogBronVariabele = "Bericht.Omschrijving";
                        var omsch = converteerInterface.Omschrijving.Trim();
                        converteer.ConversieLogBronVariabele = "converteerInterface.Omschrijving";
                        var kzMerk = converteerInterface.Kozijnmerk;
                        // The IsKozijnModuleKozijn test only runs for a non-empty Kozijnmerk. A
                        // Kozijnmerk of only spaces trims to empty and then falls back to the
                        // split Type.
                        if (!string.IsNullOrEmpty(kzMerk))
                            if (converteerInterface.IsKozijnModuleKozijn)
                            {
                                omsch = kzMerk.Trim();
                                if (string.IsNullOrEmpty(omsch))
                                {
                                    omsch = converteer.FamilyOmschrijvingMerkType.Type;
                                    converteer.ConversieLogBronVariabele = "converteer.FamilyOmschrijvingMerkType.Type";
                                }
                                else
                                {
                                    converteer.ConversieLogBronVariabele = "converteerInterface.Kozijnmerk";
                                }
                            }
                            
                        converteerInterface.FamilyTypeNaam = omsch;
                        // Outside the module path a non-empty split Type replaces the description,
                        // so the description is only used when no Type was found.
                        if (!converteerInterface.IsKozijnModuleKozijn)
                        {
                            if (converteer.FamilyOmschrijvingMerkType != null && !string.IsNullOrEmpty(converteer.FamilyOmschrijvingMerkType.Type))
                            {
                                converteer.ConversieLogBronVariabele = "converteer.FamilyOmschrijvingMerkType.Type";
                                converteerInterface.FamilyTypeNaam = converteer.FamilyOmschrijvingMerkType.Type;
                            }
                        }
                    }
                    else //gebruikt al bestaande naam
                    {
                        converteerInterface.FamilyTypeNaam = famEig.TypeOms;
                    }

                    // TypeOms is set to the chosen name so that later lookups reuse it through the
                    // branch that keeps the existing name.
                    famEig.TypeOms = converteerInterface.FamilyTypeNaam; //vervangen voor unieke type naam
                
                }
            }
            catch (Exception eex)
            {

            }
            return famEig;
        }


   
        /// <summary>
        /// Without the dialog the result stays Ok and the reload is always attempted. The method
        /// returns the dialog choice, not whether the reload worked, because reload exceptions are
        /// caught and only their message is read.
        /// </summary>
        static TaskDialogResult ReloadLatestWithMessage(Document doc, bool metDialoog = true)
        {
            TaskDialogResult result = TaskDialogResult.Ok;
            if (metDialoog == true)
            {
                 result = new TaskDialog("Alert")
                {
                    MainInstruction = "Application 'Automatic element creator' needs to reload changes from central in order to proceed.",
                    MainContent = "This will update your local with all changes currently in the central model.  This operation may take some time depending on " +
    "the number of changes available on the central.",
                    CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
                }.Show();
            }

            if (result == TaskDialogResult.Ok)
            {

                try
                {
                    // A fresh ReloadLatestOptions is checked for validity and another new instance
                    // is passed to ReloadLatest.
                    if (new ReloadLatestOptions().IsValidObject)
                    {
                        doc.ReloadLatest(new ReloadLatestOptions());
                        if (metDialoog == true)
                            TaskDialog.Show("Proceeding...", "Reload operation completed, proceeding with updates.");
                    }
                }
                catch (Exception e)
                {
                    string foutmelding = e.Message;
                    
                }

            }
            else  if (metDialoog == true)
            {
                // The cancel notice is only shown in dialog mode; otherwise Cancel cannot occur
                // because result starts as Ok.
                TaskDialog.Show("Canceled.", "Reload operation canceled, so changes will not be made.  Return to this command later when ready to reload.");
            }
            return result;
        }
        /// <summary>
        /// Synchronises with central while keeping all borrowed elements and worksets, since
        /// RelinquishOptions(false) relinquishes nothing. It returns false on any failure other
        /// than the accepted message below.
        /// </summary>
        private bool SyncWithoutRelinquishing(Document doc)
        {
            bool retVal = false;
            TransactWithCentralOptions TCO = new TransactWithCentralOptions();
            SynchLockCallback SyncLockCB = new SynchLockCallback();
            TCO.SetLockCallback(SyncLockCB);

            SynchronizeWithCentralOptions SCO = new SynchronizeWithCentralOptions();
            RelinquishOptions RO = new RelinquishOptions(false);
            SCO.SetRelinquishOptions(RO);
            string bim360CloudstationDir = string.Empty;
            // The local file is saved afterwards only when the document path lies under the cloud
            // station directory returned by ProjectUtils. Every other path skips the local save.
            if (doc.PathName.StartsWith(ProjectUtils.GetAutodeskBim360CloudStation(bim360CloudstationDir)))
            {
                SCO.SaveLocalAfter = true;
            }
            else
            {
                SCO.SaveLocalAfter = false;
            }
            SCO.Comment = "Changes to Workset1";

            try
            {
                doc.SynchronizeWithCentral(TCO, SCO);
                retVal = true;
            }
            catch (Exception ex)
            {
                string foutmelding = ex.Message;
                if (string.IsNullOrEmpty(foutmelding) == false)
                {
                    // A failure whose message starts with this text is treated as success. Any
                    // other non-empty message is shown to the user, and an empty one returns false
                    // without notice.
                    if (foutmelding.StartsWith("Saving local before first reload latest and after saving changes to central in Synchronize with Central is mandatory for server-based local models."))
                    {
                        retVal = true;
                    }
                    else
                        TaskDialog.Show("Synchronize failed", ex.Message);
                }
            }
            return retVal;

        }
        bool AllowElement(Element elem)
        {
            if (elem == null)
                return false;
            // Only window and door instances or types are accepted, matched by built-in category
            // id, and only when they have the NL_30_TM parameter (on the type, or on the
            // instance for NLRS families), a Sjabloon parameter and a non-empty type mark.
            bool retVal = ((elem is FamilyInstance) || (elem is FamilySymbol));
            if (retVal)
            {
                // Categories are compared by ElementId built from the built-in window and door
                // categories, so elements of other categories are rejected before any parameter
                // lookup.
                retVal = (elem.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)) || elem.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)));
            }
            if (retVal)
            {
                // Instances are resolved to their FamilySymbol so that the NL_30_TM and Sjabloon
                // lookups check the type.
                FamilySymbol fscb = null;
                if (elem is FamilyInstance)
                    fscb = (elem as FamilyInstance).Symbol;
                else
                    fscb = (elem as FamilySymbol);

                retVal = (Utils.BCBLookupParameter(fscb, "NL_30_TM") != null);
                if (!retVal)
                {
                    if (elem is FamilyInstance) //instance NLRS families have it on the instance level
                        retVal = (Utils.BCBLookupParameter(elem as FamilyInstance, "NL_30_TM") != null);
                }

                //check merk DB
                if (retVal)
                    retVal = (Utils.BCBLookupParameter(fscb, "Sjabloon") != null);

                //controleer type naam/merk waarden
                if (retVal)
                {
                    // The type mark comes from ElementTypeMark, including its fallback to the NLRS
                    // family name, so a family with a "Merk" part in its name passes even with an
                    // empty type-mark parameter.
                    retVal = !string.IsNullOrEmpty(ElementTypeMark(elem));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns an empty string for null or invalid elements, for a missing type, and for a
        /// missing or unset type-mark parameter.
        /// </summary>
        string ElementTypeMark(Element element)
        {
            string retVal = string.Empty;
            if (element == null || element.IsValidObject == false)
                return retVal;

            FamilySymbol fscb = null;
            FamilyInstance fi = element as FamilyInstance;
            if (fi != null && fi.IsValidObject)
            {
                fscb = fi.Symbol;
            }
            if (fscb == null)
            {
                fscb = element as FamilySymbol;
            }
            if (fscb != null && fscb.IsValidObject)
            {
                Parameter param = fscb.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                if (param != null && param.HasValue == true)
                {
                    string merkString = param.AsString();
                    if (string.IsNullOrEmpty(merkString))
                    {
                        // When the type mark is empty, an NLRS family name split on '_' into more
                        // than four parts is searched. The first part starting with "Merk " in any
                        // case is used, so for "NLRS_a_b_c_Merk 7" it is "Merk 7".
                        string FamilyNaam = fscb.FamilyName;
                        if (!string.IsNullOrEmpty(FamilyNaam))
                        {
                            if (FamilyNaam.StartsWith("NLRS"))
                            {
                                string[] delen = FamilyNaam.Split('_');
                                if (delen.Count() > 4)
                                {
                                    foreach (var deel in delen)
                                    {
                                        if (deel.StartsWith("Merk ", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            merkString = deel;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(merkString))
                    {
                        // "Merk" prefixes are removed and numbers padded to three digits: "Merk 7"
                        // becomes "007", "Merk 42" becomes "042" and "Merk 123" stays "123". A
                        // non-numeric rest like "Merk A1" returns "A1", and values without the
                        // prefix are returned unchanged.
                        if (merkString.StartsWith("Merk ", StringComparison.CurrentCultureIgnoreCase))
                        {
                            merkString = merkString.Replace("Merk", "");
                            merkString = merkString.Replace("merk", "");
                            merkString = merkString.Trim();
                            int Merkval;
                            if (int.TryParse(merkString, out Merkval))
                            {
                                if (Merkval < 10)
                                    merkString = "00" + merkString;
                                else if (Merkval < 100)
                                    merkString = "0" + merkString;
                            }
                            retVal = merkString;
                            return retVal;
                        }
                    }
                    retVal = merkString;
                }
            }
            return retVal;
        }

        private double GeefWaarde(string naam, converteer converteerInterface)
        {
            double retVal = 0.0;
            if (converteerInterface == null)
                return retVal;
            object oWaarde = converteerInterface.geefEigenschapUitBCBObj(naam);
            if (oWaarde != null)
            {
                try
                {
                    if (retVal == 0.0)
                        retVal = System.Convert.ToDouble(oWaarde.ToString());
                }
                catch (Exception eex)
                {

                }
            }
            return retVal;
        }

        /// <summary>
        /// Convert.ToBoolean only accepts "True" or "False" in any case, with surrounding spaces
        /// allowed. Text like "1" or "ja" throws, and that exception is caught, so it returns false
        /// the same as a missing value.
        /// </summary>
        private bool GeefBoolWaarde(string naam, converteer converteerInterface)
        {
            bool retVal = false;
            if (converteerInterface == null)
                return retVal;
            object oWaarde = converteerInterface.geefEigenschapUitBCBObj(naam);
            if (oWaarde != null)
            {
                try
                {
                    if (retVal == false)
                        retVal = System.Convert.ToBoolean(oWaarde.ToString());
                }
                catch (Exception eex)
                {

                }
            }
            return retVal;
        }
    }
}
