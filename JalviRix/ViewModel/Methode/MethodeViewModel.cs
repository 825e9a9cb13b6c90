/*
 * Backs a dialog that edits the calculation method attached to one item: an expression, a linked
 * bestek, geometry or recept file, or a CUF cost structure, plus the variables that map method
 * inputs to references in the object tree. The static Maak factory builds the reference tree,
 * picks the starting method from the provider's shadow item, fills the UI state and subscribes to
 * reference-selection messages. Every user edit goes through ControleerGewijzigd, which compares
 * the edited state with the shadow item to enable OK. Saving calls OpslaanInBestand, which writes
 * a changed CUF file, and then OpslaanInObjectModel, which writes a copy of the method and its
 * variables back onto the item.
 */
using BelroRia;
using FenteNia;
using DhCufDef;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Dialogen.Methode;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Items.WaardeProvider;
using DhGeometrie;
using DhImport;
using DhObject;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using  DhDocument;


namespace JalviRix.ViewModel.Methode
{
    /// <summary>
    /// Holds the edited method in m_Methode and its variables in Variabelen; the item itself is
    /// only changed by OpslaanInObjectModel, so cancelling the dialog leaves the model untouched.
    /// </summary>
    public class MethodeViewModel : DialoogViewModel
    {
        #region velden
        /// <summary>
        /// Sequence number for the next generated CUF variable name, encoded as letters by
        /// NummerNaarString; set past the highest existing name in ZetCufViewModel.
        /// </summary>
        private int m_CufVolgnummer;
        /// <summary>
        /// Set by ZetCufGewijzigd and never cleared here, so once a CUF row changes the method
        /// counts as changed and OpslaanInBestand rewrites the file.
        /// </summary>
        private bool m_CufGewijzigd;
        /// <summary>
        /// When true ControleerGewijzigd keeps KanOk false, so nothing can be confirmed.
        /// </summary>
        private bool m_ReadOnly;
        /// <summary>
        /// The method being edited; right after Maak it is the item's own instance, and it is
        /// replaced by a new object on type change, relinking or paste.
        /// </summary>
        private DhMethode m_Methode;
        private string _GekoppeldBestand;
        private MethodeTypeEnum m_MethodeType;
        /// <summary>
        /// True when a geometry file is linked as a plain value instead of as a method; IsGewijzigd
        /// and OpslaanInObjectModel take a separate path for it.
        /// </summary>
        private bool m_OngeparametriseerdKoppelen;
        /// <summary>
        /// Computed once in Maak from the item's owner; when false an unparametrised link blocks
        /// OK.
        /// </summary>
        private bool m_OngeparametriseerdMag;
        private string m_Expressie;
        private ReferentieItemViewModel _ReferentieItem;
        private ObservableCollectionEx<ReferentieItemViewModel> _ReferentieItems;
        private ObservableCollectionEx<VariabeleViewModel> _Variabelen;
        private VariabeleViewModel _GekocynoVelbele;
        private bool m_ReferentieBoomActief;
        private ObservableCollectionEx<ReferentieObjectViewModel> _ReferentieBoom;
        private CufElementViewModel m_CufUit;
        public WaardeProvider WaardeProvider { get; private set; }
        private ObservableCollectionEx<CufRegelViewModel> m_CufRegels = new ObservableCollectionEx<CufRegelViewModel>();
        /// <summary>
        /// Root of the reference tree; its children form ReferentieBoom and it is used to find and
        /// clear selected references.
        /// </summary>
        private ReferentieObjectViewModel m_RootReferentieObjectViewModel;
        #endregion
        #region ctors

        /// <summary>
        /// Private so instances come only from Maak, which sets the provider and the flags that the
        /// other members rely on.
        /// </summary>
        private MethodeViewModel() { }

        #endregion

        #region methode geparametriseerd?
        /// <summary>
        /// Decides KanOk in priority order: read-only or a forbidden unparametrised link disables
        /// OK, no shadow item enables it, and otherwise OK follows IsGewijzigd. Most setters call
        /// this, so it runs after nearly every edit.
        /// </summary>
        public void ControleerGewijzigd()
        {
            if (m_ReadOnly)
            {
                KanOk = false;
                return;
            }
            if (OngeparametriseerdMag == false && OngeparametriseerdKoppelen)
            {
                KanOk = false;
                return;
            }
            // ongewijzigd?
            var schaduwItem = WaardeProvider.GeefSchaduwItem();
            if (schaduwItem == null)
            {
                KanOk = true;
                return;
            }
            bool gewijzigd = IsGewijzigd(schaduwItem);
            KanOk = gewijzigd;
        }
        #endregion

        #region initialisatie
        // eersteKenmerkTemplate boolean waarmee je kunt kiezen voor de eerste methode van een kenmerk.
        private DhMethode BepaalMethode(WaardeProvider provider, bool eersteKenmerkTemplate)
        {
            // With the template flag the first characteristic's method is used, so a new item can
            // start from a sibling's method.
            if (eersteKenmerkTemplate)
                return BepaalEersteKenmerkMethode(provider); //Kijk voor een methode bij het eerste kenmerk i.p.v. bij het item.
            // bepaal methode van item voor wijzigen 
            BouwModel.Item schaduwItem = provider.GeefSchaduwItem();
            // Without a shadow item there is nothing to edit and the dialog starts with no method.
            return schaduwItem != null ? GeefMethodeVanItem(schaduwItem.DhItem) : null;
        }
        /// <summary>
        /// Walks the characteristics of the context's BouwObject in order and returns the first
        /// method found on the item for the provider's property; null when the context is no
        /// BouwObject or no characteristic has one.
        /// </summary>
        private DhMethode BepaalEersteKenmerkMethode(WaardeProvider provider)
        {
            if (provider.GeefObjectContext() is JalviRix.BouwModel.BouwObject obj)
            {
                foreach (DeelObject o in obj.Kenmerken)
                {
                    // The cast assumes every entry in Kenmerken is a Kenmerk; another DeelObject
                    // type would throw InvalidCastException.
                    Kenmerk k = (Kenmerk)o;
                    var item = k.GeefItem(provider.GeefItemEigenschap());
                    if (item != null)
                    {
                        var methode = GeefMethodeVanItem(item.DhItem);
                        if (methode != null)
                        {
                            return methode;
                        }
                    }
                }
            }
            return null;
        }
        #endregion
        #region factory
        /// <summary>
        /// Builds a ready dialog view model; the order of steps matters, since later steps read
        /// state set by earlier ones.
        /// </summary>
        public static MethodeViewModel Maak(WaardeProvider provider,bool readOnly, bool templateEersteKenmerk, bool dynamischBereik)
        {
            MethodeViewModel vm = new MethodeViewModel()
            {
                WaardeProvider = provider,
                KanOk = false,
                m_ReadOnly = readOnly,
                KopieerNaarKlembord = false,
                DynamischBereik = dynamischBereik  
            };

            // Must come before ZetUserInterface, because MaakVariabelen resolves each variable's
            // reference through m_RootReferentieObjectViewModel.
            vm.MaakReferentieBoom();
            vm.m_Methode = vm.BepaalMethode(provider,  templateEersteKenmerk);

            // GeefSchaduwItem may be null, as ControleerGewijzigd also allows. The source item,
            // when there is one, decides whether an unparametrised link is allowed.
            DhObject.DhItem potentieleEigenaarItem = provider.GeefSchaduwItem()?.DhItem;
            // An item derived from a source item takes the source's own-method flag into account
            // instead of its own.
            if (potentieleEigenaarItem != null && potentieleEigenaarItem.BronItem != null)
                potentieleEigenaarItem = potentieleEigenaarItem.BronItem;
            // prop: OngeparametriseerdMag
            vm.OngeparametriseerdMag = potentieleEigenaarItem == null || !potentieleEigenaarItem.HeeftEigenMethode;

            // A geometry value with no method may hold a directly linked file; that case is shown
            // as an unparametrised geometry link rather than an empty method.
            if (vm.m_Methode == null && vm.WaardeProvider.GeefWaardeType()== LorsaLin.eItemWaardeType.DhGeometrie)
            {
                ZetExterneReferentie(vm);
            }
            else
            {
                vm.ZetUserInterface(vm.m_Methode);
            }
            // The command adds an empty variable with no basis variable and no reference.
            vm.VariabeleToevoegenCommand = new RelayCommand(() => vm.VoegVariabeleToe(null, null, false));
            vm.RegistreerSelecteerReferentieEvent();

            // als er geen eigen CUF methode is wordt er een bundeling toegevoegd.
            vm.CufRegels.Add(new CufRegelViewModel(vm, CufRegelType.CufBundeling, true));

            return vm;
        }

        /// <summary>
        /// If the shadow item's value is an external reference, switches to geometry and links that
        /// file with geparametriseerd false, which forces OngeparametriseerdKoppelen true.
        /// ControleerGewijzigd always runs, so KanOk reflects the result even when no reference was
        /// found.
        /// </summary>
        private static void ZetExterneReferentie(MethodeViewModel vm)
        {
            DhObject.DhExterneReferentie externeReferentie = vm.WaardeProvider.GeefSchaduwItem()?.DhItem.Waarde as DhObject.DhExterneReferentie;
            if (externeReferentie != null)
            {
                vm.ZetMethodeType(MethodeTypeEnum.Geometrie);
                vm.ZetNieuwBestand(GeefExterneReferentieBestandsNaam(externeReferentie), false);
            }
            vm.ControleerGewijzigd();
        }

        /// <summary>
        /// Registers with this instance as recipient; each selected reference is given to the
        /// current variable and its sibling items are shown. Messages with a null Item are ignored.
        /// </summary>
        private void RegistreerSelecteerReferentieEvent()
        {
            Context.Messenger.Register<EventSelecteerReferentie>(this, msg =>
            {
                if (msg.Item != null)
                {
                    if (GekocynoVelbele != null)
                        GekocynoVelbele.ZetGeselecteerdeReferentie(msg.Item);
                    ReferentieItems = msg.Item.GeefObjectViewModel().ReferentieItems;
                    ControleerGewijzigd();
                }
            });
        }

        #endregion

        #region commands

        /// <summary>
        /// Each read creates a new command that runs the document cleanup inside
        /// Context.SubmitObjectDocument.
        /// </summary>
        public RelayCommand GroteSchoonmaakCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Context.SubmitObjectDocument(() =>
                    {
                        DocumentDiensten.GroteSchoonmaak(out int aantalVerwijderdObjecten, out int aantalVerwijderdeKenmerken, out double tijdVerlopen, true, true);
                    });
                });
            }
        }

        /// <summary>
        /// Pastes only when the clipboard holds a DhMethode; the view model works on a Copy of it,
        /// then ZetUserInterface resets type, file and variables to match.
        /// </summary>
        public RelayCommand PlakMethodeVanafKlembord
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (DhBasisUI.DhBasisKlembord.ClipboardCheck())
                    {
                        IDhBasisObject item = DhBasisUI.DhBasisKlembord.ClipboardRead();
                        if (item is DhMethode)
                        {
                            DhMethode meth = item as DhMethode;
                            m_Methode = meth.Copy() as DhMethode;
                            ZetUserInterface(m_Methode);
                            ControleerGewijzigd();
                        }
                    }
                });
            }
        }

        public bool KopieerNaarKlembord { get; set; }
        /// <summary>
        /// Writes the method currently stored on the shadow item, not the edited m_Methode, to the
        /// clipboard as a copy action.
        /// </summary>
        public RelayCommand OkEnKopieerNaarKlembordCommand
        {
            get
        {
                return new RelayCommand(() =>
                {
                    var huidigItem = WaardeProvider.GeefSchaduwItem();
                    DhBasisUI.DhBasisKlembord.ClipboardWrite(GeefMethodeVanItem(huidigItem.DhItem), eClipboardAktie.DhKopieren);
                });
            }
        }

        /// <summary>
        /// Result by clipboard content: a bestek method needs BestekMogelijk, a geometry method
        /// needs GeometrieMogelijk, a CUF method is never pasteable, any other DhMethode is, and an
        /// empty clipboard or non-method gives false.
        /// </summary>
        public bool KanMethodePlakken
        {
            get
            {
                if (DhBasisUI.DhBasisKlembord.ClipboardCheck())
                {
                    IDhBasisObject item = DhBasisUI.DhBasisKlembord.ClipboardRead();
                    if (item is DhMethode)
                    {
                        if (item is DhMethodeBestek)
                        {
                            return this.BestekMogelijk;
                        }
                        else
                        {
                            if (item is DhMethodeGeometrie)
                            {
                                return this.GeometrieMogelijk;
                            }
                            else
                            {
                                if (item is DhMethodeCuf)
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The callback gets null when no path was chosen, and then nothing is linked.
        /// </summary>
        public void KiesBestandUitVoorportaal()
        {
            VullenConfiguratie.SelecteerPad(VullenConfiguratie.PadTypen.PadVoorpoortaal, (string s) =>
            {
                // bovenstaande methode aanroepen met callback-methode die het returwaarde als parameter
                // aangeboden kan worden
                if (s != null)
                {
                    ZetNieuwBestandViaVoorportaal(s);
                }

            }, null, false, false);
            ControleerGewijzigd();
        }
        /// <summary>
        /// Maps the current method type to the path category the picker opens in; CUF shares the
        /// recept category, and expression or Geen keep PadGeen.
        /// </summary>
        public void KiesBestand()
        {
            VullenConfiguratie.PadTypen padTypes = VullenConfiguratie.PadTypen.PadGeen;
            switch (m_MethodeType)
            {
                case MethodeTypeEnum.Bestek:
                    padTypes = VullenConfiguratie.PadTypen.PadBestek;
                    break;
                case MethodeTypeEnum.Geometrie:
                    padTypes = VullenConfiguratie.PadTypen.PadGeometrie;
                    break;
                case MethodeTypeEnum.Recept:
                    padTypes = VullenConfiguratie.PadTypen.PadRecept;
                    break;
                case MethodeTypeEnum.Cuf:
                    padTypes = VullenConfiguratie.PadTypen.PadRecept;
                    break;
            }

            // bovenstaande methode aanroepen met callback-methode die het returwaarde als parameter
            // aangeboden kan worden
            VullenConfiguratie.SelecteerPad(padTypes, (string s) =>
            {
                if (s != null)
                {
                    // ZetNieuwBestand only builds a new method for Bestek, Geometrie and Recept;
                    // for other types it only rebuilds the variables of the current method.
                    ZetNieuwBestand(s, true);
                }

            }, null, true, false);
            ControleerGewijzigd();
        }

        /// <summary>
        /// The DATA\ check is case-insensitive because of ToUpper, so "data\geo\a.ge" passes while
        /// "C:\geo\a.ge" gets the warning; the link is made either way.
        /// </summary>
        private void ZetNieuwBestandDocument(DhDocument.DhBasisDocument d, string s)
        {
            // bestandsnaam zetten zodat relatief pad werkt
            d.ForceerBestandsNaam(s);
            // gekoppelde bestandsnaam zetten volgens model
            d.BestandsNaam = d.BestandsNaam;
            if (!d.BestandsNaam.ToUpper().StartsWith(@"DATA\"))
            {
                GebruikerBerichtEvent.Stuur($"Let op: Het gekoppelde bestand {d.BestandsNaam} lijkt buiten de dataset te liggen!", null);
            }

        }

        /// <summary>
        /// Relinks the same file as a parametrised method under the current type, so changed
        /// variables in that file are picked up again.
        /// </summary>
        private void KiesBestandOpnieuw()
        {
            if (GekoppeldBestand != null && GekoppeldBestand.Length > 0)
            {
                ZetNieuwBestand(GekoppeldBestand, true);
            }
        }

        /// <summary>
        /// Reads a portal document, clearing its cache first so a fresh read is used; if the read
        /// fails or the content is no DhCompGeometrie nothing changes.
        /// </summary>
        private void ZetNieuwBestandViaVoorportaal(string s)
        {
            DhImport.DhGeoVoorportaalDocument df = new DhImport.DhGeoVoorportaalDocument();
            df.ForceerBestandsNaam(s);
            df.VerwijderCache();
            if (df.Lezen().Resultaat)
            {
                DhImport.DhCompGeometrie comp = df.Inhoud as DhImport.DhCompGeometrie;
                if (comp != null)
                {
                    DhObject.DhMethodeGeometrie m = new DhObject.DhMethodeGeometrie();
                    // kopieer geo file
                    MethodeFunctiesUitObjectUiBouwMethode.KopieerGeometrieFile(comp.GeometrieFileNaam,
                                                    System.IO.Path.GetDirectoryName(DhBestandsSysteem.GeefVolledigPad(df.BestandsNaam)),
                                                            comp.GeometrieDirectory, LorsaLin.DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.DigiHuis));

                    // gekoppelde file openen om variabelen uit te lezen
                    DhGeDocument bef = new DhGeDocument();
                    // Opens the copy in the CAD path, which is where the previous step copied the
                    // geometry file.
                    bef.BestandsNaam = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.DigiHuis) + System.IO.Path.DirectorySeparatorChar + comp.GeometrieFileNaam;
                    bef.Lezen();

                    // referentie naar genereerde file
                    DhObject.DhMethodeGeometrie meth = new DhObject.DhMethodeGeometrie();
                    meth.Referentie.Document = bef;
                    DhObject.DhDbObject mergeObject = WaardeProvider.GeefSchaduwObject().DhDbObject;
                    // Variables are merged from the old method before m_Methode is replaced, since
                    // the merge reads the old one.
                    MethodeFunctiesUitObjectUiBouwMethode.MergeGeoVariabelen(this.m_Methode, meth, mergeObject);
                    this.m_Methode = meth;
                    GekoppeldBestand = GeefExterneReferentieBestandsNaam(meth.Referentie);
                    MaakVariabelen(this.m_Methode);
                    if (m_MethodeType == MethodeTypeEnum.Geometrie)
                        OngeparametriseerdKoppelen = Variabelen.Count == 0; // als we name m_Methode hebben staat deze op True
                }
            }
        }
        /// <summary>
        /// Shadow object's database object, passed to the merge helpers in ZetNieuwBestand.
        /// </summary>
        private DhDbObject GeefMergeObject()
        {
            return WaardeProvider.GeefSchaduwObject().DhDbObject;
        }
        /// <summary>
        /// Each case creates a document of the matching kind, names it via ZetNieuwBestandDocument,
        /// wraps it in a new method and merges variables from the previous m_Methode before
        /// replacing it.
        /// </summary>
        private void ZetNieuwBestand(string s, bool geparametriseerd)
        {
            DhDocument.DhBasisDocument d = null;
            switch (m_MethodeType)
            {
                case MethodeTypeEnum.Bestek:
                    d = new BelroRiaDocument();
                    ZetNieuwBestandDocument(d,s);
                    DhObject.DhMethodeBestek mb = new DhObject.DhMethodeBestek();
                    mb.Referentie.Document = d;
                    MethodeFunctiesUitObjectUiBouwMethode.MergeBestekVariabelen(this.m_Methode, mb, GeefMergeObject());
                    this.GekoppeldBestand = GeefExterneReferentieBestandsNaam(mb.Referentie);
                    this.m_Methode = mb;
                    break;
                case MethodeTypeEnum.Geometrie:
                    d = new DhGeometrie.DhGeDocument();
                    ZetNieuwBestandDocument(d, s);
                    DhObject.DhMethodeGeometrie mg = new DhObject.DhMethodeGeometrie();
                    mg.Referentie.Document = d;
                    MethodeFunctiesUitObjectUiBouwMethode.MergeGeoVariabelen(this.m_Methode, mg, GeefMergeObject());
                    this.GekoppeldBestand = GeefExterneReferentieBestandsNaam(mg.Referentie);
                    this.m_Methode = mg;
                    break;
                case MethodeTypeEnum.Recept:
                    d = new FenteNia.FenteNiaDocument();
                    ZetNieuwBestandDocument(d, s);
                    DhObject.DhMethodeRecept mr = new DhObject.DhMethodeRecept();
                    mr.Referentie.Document = d;
                    this.GekoppeldBestand = GeefExterneReferentieBestandsNaam(mr.Referentie);
                    MethodeFunctiesUitObjectUiBouwMethode.MergeReceptVariabelen(this.m_Methode, mr, GeefMergeObject());
                    this.m_Methode = mr;
                    break;
            }
            MaakVariabelen(this.m_Methode);
            // Geometry is linked unparametrised when the caller asks for it or when the file
            // yields no variables, e.g. geparametriseerd true with zero variables still gives
            // true.
            if (m_MethodeType == MethodeTypeEnum.Geometrie)
                OngeparametriseerdKoppelen = (geparametriseerd == false || Variabelen.Count == 0); // als we name m_Methode hebben staat deze op True
        }
        public string GekoppeldBestand
        {
            get { return _GekoppeldBestand; }
            // Also notifies OpnieuwKoppelenActief, which depends on whether a file is set.
            set
            {
                _GekoppeldBestand = value;
                RaisePropertyChanged("GekoppeldBestand");
                RaisePropertyChanged("OpnieuwKoppelenActief");
            }
        }
        public bool ExpressieActief
        {
            get { return m_MethodeType == MethodeTypeEnum.Expressie; }
        }
        /// <summary>
        /// The availability properties depend only on the provider's value type, not on the chosen
        /// method type.
        /// </summary>
        public bool BestekMogelijk
        {
            get
            {
                return WaardeProvider.GeefWaardeType() == LorsaLin.eItemWaardeType.DhBestek;
            }
        }
        public bool GeometrieActief
        {
            get { return m_MethodeType == MethodeTypeEnum.Geometrie; }
        }
        public bool GeometrieMogelijk
        {
            get
            {
                return WaardeProvider.GeefWaardeType() == LorsaLin.eItemWaardeType.DhGeometrie;
            }
        }
        public bool CufMogelijk
        {
            get
            {
                return WaardeProvider.GeefWaardeType() == LorsaLin.eItemWaardeType.DhCuf;
            }
        }
        public bool VariabelenActief
        {
            get { return m_MethodeType != MethodeTypeEnum.Cuf; }
        }
        /// <summary>
        /// Requires a non-empty file name and a type other than Expressie, Geen or Cuf.
        /// </summary>
        public bool OpnieuwKoppelenActief
        {
            get
            {
                if (GekoppeldBestand == null || GekoppeldBestand.Length == 0)
                    return false;
                return m_MethodeType != MethodeTypeEnum.Expressie && m_MethodeType != MethodeTypeEnum.Geen && m_MethodeType != MethodeTypeEnum.Cuf;
            }
        }
        public bool BestandKiezenActief
        {
            get { return m_MethodeType == MethodeTypeEnum.Bestek || m_MethodeType == MethodeTypeEnum.Geometrie || m_MethodeType == MethodeTypeEnum.Recept; }
        }
        public bool VoorportaalKiezenActief
        {
            get { return m_MethodeType == MethodeTypeEnum.Geometrie; }
        }
        
        public MethodeTypeEnum MethodeType
        {
            get { return m_MethodeType; }
            // Only a real change resets the method, but the OK check always runs.
            set
            {
                if (m_MethodeType != value)
                {
                    ZetMethodeType(value);
                }
                ControleerGewijzigd();
            }
        }

        /// <summary>
        /// Clears all variables and replaces m_Methode with an empty method of the new type, so
        /// previous references and expression text are dropped. The CUF type also enables the
        /// reference tree.
        /// </summary>
        private void ZetMethodeType(MethodeTypeEnum value)
        {
            m_MethodeType = value;
            ZetMethodeRaiseProperties();
            Variabelen.Clear();
            if (MethodeType == MethodeTypeEnum.Cuf)
                ReferentieBoomActief = true;
            m_Methode = ZetNieuweMethode();
        }

        /// <summary>
        /// Raises every property derived from m_MethodeType; needed whenever m_MethodeType is set
        /// directly instead of through MethodeType.
        /// </summary>
        private void ZetMethodeRaiseProperties()
        {
            RaisePropertyChanged("MethodeType");
            RaisePropertyChanged("BestandKiezenActief");
            RaisePropertyChanged("ExpressieActief");
            RaisePropertyChanged("VariabelenActief");
            RaisePropertyChanged("OpnieuwKoppelenActief");
            RaisePropertyChanged("VoorportaalKiezenActief");
            RaisePropertyChanged("GeometrieActief");
        }

        public bool OngeparametriseerdKoppelen
        {
            get
            {
                return m_OngeparametriseerdKoppelen;
            }
            // Each assignment notifies and rechecks OK, even when the value is unchanged.
            set
            {
                m_OngeparametriseerdKoppelen = value;
                RaisePropertyChanged("OngeparametriseerdKoppelen");
                ControleerGewijzigd();
            }
        }

        public bool OngeparametriseerdMag
        {
            get
            {
                return m_OngeparametriseerdMag;
            }
            // No change notification; the value is set once in Maak before the UI binds.
            set
            {
                m_OngeparametriseerdMag = value;
            }
        }
        /// <summary>
        /// Returns a fresh empty method for m_MethodeType, or null for Geen. For expressions it
        /// also clears Expressie, which triggers an OK check if the text was not already empty.
        /// </summary>
        public DhMethode ZetNieuweMethode()
        {
            DhObject.DhMethode methode = null;
            switch (m_MethodeType)
            {
                case MethodeTypeEnum.Geen:
                    methode = null;
                    break;
                case MethodeTypeEnum.Recept:
                    methode = new DhObject.DhMethodeRecept();
                    break;
                case MethodeTypeEnum.Expressie:
                    methode = new DhObject.DhMethodeEval();
                    Expressie = "";
                    break;
                case MethodeTypeEnum.Geometrie:
                    methode = new DhObject.DhMethodeGeometrie();
                    break;
                case MethodeTypeEnum.Bestek:
                    methode = new DhObject.DhMethodeBestek();
                    break;
                case MethodeTypeEnum.Cuf:
                    methode = new DhObject.DhMethodeCuf();
                    break;
            }
            return methode;
        }

        public string Expressie
        {
            get
            {
                return m_Expressie;
            }
            // Only a real change notifies and rechecks OK.
            set
            {
                if (value != m_Expressie)
                {
                    m_Expressie = value;
                    RaisePropertyChanged("Expressie");
                    ControleerGewijzigd();
                }
            }
        }

        /// <summary>
        /// These command properties build a new RelayCommand on every read.
        /// </summary>
        public RelayCommand KiesBestandCommand
        {
            get
            {
                return new RelayCommand(() => KiesBestand());
            }
        }
        public RelayCommand KiesBestandViaVoorportaalCommand
        {
            get
            {
                return new RelayCommand(() => KiesBestandUitVoorportaal());
            }
        }

        public RelayCommand OpnieuwKoppelenCommand
        {
            get
            {
                return new RelayCommand(() => KiesBestandOpnieuw());
            }
        }



        public RelayCommand VariabeleToevoegenCommand
        {
            get;
            private set;
        }

        public ReferentieItemViewModel ReferentieItem
        {
            get
            {
                return _ReferentieItem;
            }
            // Pushes the chosen item to the selected variable, if any, and rechecks OK.
            set
            {
                _ReferentieItem = value;
                RaisePropertyChanged("ReferentieItem");
                if (GekocynoVelbele != null)
                    GekocynoVelbele.ZetGeselecteerdeReferentie(value);
                ControleerGewijzigd();
            }
        }
        public ObservableCollectionEx<ReferentieItemViewModel> ReferentieItems
        {
            get
            {
                return _ReferentieItems;
            }
            set
            {
                if (_ReferentieItems != value)
                {
                    _ReferentieItems = value;
                    RaisePropertyChanged("ReferentieItems");
                }
            }
        }
        

        /// <summary>
        /// Created lazily so it is never null for callers such as ZetMethodeType and IsGewijzigd.
        /// </summary>
        public ObservableCollectionEx<VariabeleViewModel> Variabelen
        {
            get
            {
                if (_Variabelen == null)
                    _Variabelen = new ObservableCollectionEx<VariabeleViewModel>();
                return _Variabelen;
            }
            private set
            {
                _Variabelen = value;
                RaisePropertyChanged("Variabelen");
            }
        }

        public VariabeleViewModel GekocynoVelbele
        {
            get
            {
                return _GekocynoVelbele;
            }
            // Selecting a variable first clears the tree selection, then selects that variable's
            // reference object and shows its items. ReferentieItems is set before ReferentieItem,
            // and assigning ReferentieItem hands the item back to the variable and rechecks OK;
            // without a reference both lists are cleared.
            set
            {
                _GekocynoVelbele = value;
                ReferentieBoomActief = (_GekocynoVelbele != null);
                RaisePropertyChanged("GekocynoVelbele");
                m_RootReferentieObjectViewModel.SelecteerGeenReferentie();
                if (_GekocynoVelbele != null)
                {
                    if (_GekocynoVelbele.GeefReferentieObject() != null)
                    {
                        ReferentieObjectViewModel vm = _GekocynoVelbele.GeefReferentieObject();
                        ReferentieItemViewModel itemVm = _GekocynoVelbele.GeefReferentieItem();
                        vm.ZetGeselecteerd();//Maakt dat de ontvangst ook wordt geselecteerd.
                        ReferentieItems = vm.ReferentieItems;
                        ReferentieItem = itemVm;
                    }
                    else
                    {
                        ReferentieItems = null;
                        ReferentieItem = null;
                    }
                }

            }
        }

        public bool ReferentieBoomActief
        {
            set
            {
                if (m_ReferentieBoomActief != value)
                {
                    m_ReferentieBoomActief = true;
                    RaisePropertyChanged("ReferentieBoom");
                }
            }
        }

        public RelayCommand GeenReferentieKoppelenCommand
        {
            get
            {
                return new RelayCommand(() => ZetGeenReferentie());
            }
        }
        /// <summary>
        /// Does nothing when no variable is selected.
        /// </summary>
        private void ZetGeenReferentie()
        {
            if (GekocynoVelbele != null)
            {
                GekocynoVelbele.ZetGeselecteerdeReferentie(null);
                ReferentieItems = null;
                ControleerGewijzigd();
            }
        }
        public ObservableCollectionEx<ReferentieObjectViewModel> ReferentieBoom
        {
            // Returns null until the reference tree has been switched on through
            // ReferentieBoomActief.
            get
            {
                return m_ReferentieBoomActief ? _ReferentieBoom : null;
            }
            set
            {
                _ReferentieBoom = value;
                RaisePropertyChanged("ReferentieBoom");
            }
        }

        /// <summary>
        /// Created lazily and named "UIT", the output variable ZetCufViewModel binds to.
        /// </summary>
        public CufElementViewModel CufUit
        {
            get
            {
                if (m_CufUit == null)
                    m_CufUit = new CufElementViewModel(this, "UIT");
                return m_CufUit;
            }
        }

        public ObservableCollectionEx<CufRegelViewModel> CufRegels
        {
            get
            {
                return m_CufRegels;
            }
        }
        #endregion


        #region implementatie
        /// <summary>
        /// Derives m_MethodeType from the method's runtime type, starting from Geen, so a null or
        /// unknown method leaves type Geen and MaakVariabelen(null) just clears the variables.
        /// </summary>
        private void ZetUserInterface(DhObject.DhMethode methode)
        {
            m_MethodeType = MethodeTypeEnum.Geen;
            if (methode is DhObject.DhMethodeBestek)
            {
                m_MethodeType = MethodeTypeEnum.Bestek;
                GekoppeldBestand = GeefExterneReferentieBestandsNaam((methode as DhObject.DhMethodeBestek).Referentie);
            }
            else if (methode is DhObject.DhMethodeEval)
            {
                m_MethodeType = MethodeTypeEnum.Expressie;
                Expressie = (methode as DhObject.DhMethodeEval).Expressie;
            }
            else if (methode is DhObject.DhMethodeGeometrie)
            {
                m_MethodeType = MethodeTypeEnum.Geometrie;
                GekoppeldBestand = GeefExterneReferentieBestandsNaam((methode as DhObject.DhMethodeGeometrie).Referentie);
            }
            else if (methode is DhObject.DhMethodeRecept)
            {
                m_MethodeType = MethodeTypeEnum.Recept;
                GekoppeldBestand = GeefExterneReferentieBestandsNaam((methode as DhObject.DhMethodeRecept).Referentie);
            }
            else if (methode is DhObject.DhMethodeCuf)
            {
                m_MethodeType = MethodeTypeEnum.Cuf;
                GekoppeldBestand = GeefExterneReferentieBestandsNaam((methode as DhObject.DhMethodeCuf).Referentie);
                ReferentieBoomActief = true;
                // For CUF the variables must exist before ZetCufViewModel, which looks up "UIT"
                // and numbers the rest from them.
                MaakVariabelen(methode);
                ZetCufViewModel(methode  as DhObject.DhMethodeCuf);
            }
            ZetMethodeRaiseProperties();
            if (!(methode is DhObject.DhMethodeCuf))
                MaakVariabelen(methode);
        }

        /// <summary>
        /// Returns "" instead of null when there is no reference or document, so callers can
        /// compare strings directly.
        /// </summary>
        private static string GeefExterneReferentieBestandsNaam(DhObject.DhExterneReferentie referentie)
        {
            if (referentie != null && referentie.Document != null)
                return referentie.Document.BestandsNaam;
            return "";
        }

        /// <summary>
        /// Case-insensitive under the current culture; the first match wins, and no match gives
        /// null.
        /// </summary>
        internal ReferentieItemViewModel GeefVariabeleReferentie(string m_Variabele)
        {
            // zoek variabele
            foreach (var v in Variabelen)
            {
                if (v.Naam.Equals(m_Variabele, StringComparison.CurrentCultureIgnoreCase))
                {
                    return v.GeefReferentieItem();
                }
            }
            // variabele niet gevonden geef null terug
            return null;
        }

        /// <summary>
        /// Flattens the CUF tree into CufRegels depth first, each level followed by an empty new
        /// row. One bundling with one budget line holding two mamos gives: bundling, line, mamo,
        /// mamo, new mamo, new line, new bundling. Returns early, leaving rows untouched, when the
        /// document has no CUF content.
        /// </summary>
        private void ZetCufViewModel(DhMethodeCuf dhMethodeCuf)
        {
            DhCuInhoud cuf = dhMethodeCuf.Referentie.Document.Inhoud as DhCuInhoud;
            if (cuf==null)
                return;
            // vul regels
            CufRegels.Clear();

            ReferentieItemViewModel bladVm = GeefVariabeleReferentie("UIT");
            CufUit.ZetNieuweReferentie(bladVm, false);

            foreach (DhCuBundeling bundeling in cuf)
            {
                CufRegelViewModel bundelingVm = new CufRegelViewModel(this, CufRegelType.CufBundeling, false);
                bundelingVm.Code.NeemCuf(bundeling.Code);
                bundelingVm.Omschrijving.NeemCuf(bundeling.Omschrijving);
                bundelingVm.Hoeveelheid.NeemCuf(bundeling.Hoeveelheid);
                bundelingVm.Eenheid.NeemCuf(bundeling.Eenheid);
                bundelingVm.Commentaar.NeemCuf(bundeling.Commentaar);
                bundelingVm.Conditie.NeemCuf(bundeling.Conditie);
                CufRegels.Add(bundelingVm);
                foreach (DhCuBegrotingsRegel begrotingsregel in bundeling)
                {
                    CufRegelViewModel begrotingVm = new CufRegelViewModel(this, CufRegelType.CufBegrotingsregel, false);
                    begrotingVm.Code.NeemCuf(begrotingsregel.Code);
                    begrotingVm.Omschrijving.NeemCuf(begrotingsregel.Omschrijving);
                    begrotingVm.Hoeveelheid.NeemCuf(begrotingsregel.Hoeveelheid);
                    begrotingVm.Eenheid.NeemCuf(begrotingsregel.Eenheid);
                    begrotingVm.Commentaar.NeemCuf(begrotingsregel.Commentaar);
                    begrotingVm.Conditie.NeemCuf(begrotingsregel.Conditie);
                    CufRegels.Add(begrotingVm);
                    foreach (DhCuMamo mamo in begrotingsregel)
                    {
                        CufRegelViewModel mamoVm = new CufRegelViewModel(this, CufRegelType.CufMamo, false);
                        // The enum starts one above the zero-based index the row uses; GenereerCuf
                        // adds the one back.
                        mamoVm.KostenSoortIndex = ((int)(mamo.KostenSoort) - 1);
                        mamoVm.Code.NeemCuf(mamo.Code);
                        mamoVm.Omschrijving.NeemCuf(mamo.Omschrijving);
                        mamoVm.Hoeveelheid.NeemCuf(mamo.Hoeveelheid);
                        mamoVm.HoeveelheidPerEenheid.NeemCuf(mamo.HoeveelheidPerEenheid);
                        mamoVm.Eenheid.NeemCuf(mamo.Eenheid);
                        mamoVm.Commentaar.NeemCuf(mamo.Commentaar);
                        mamoVm.Conditie.NeemCuf(mamo.Conditie);
                        mamoVm.Uurloon.NeemCuf(mamo.Uurloon);
                        mamoVm.PrijsPerEenheid.NeemCuf(mamo.PrijsPerEenheid);
                        mamoVm.Norm.NeemCuf(mamo.UurNorm);
                        CufRegels.Add(mamoVm);
                    }
                    CufRegels.Add(new CufRegelViewModel(this, CufRegelType.CufMamo, true));
                }
                CufRegels.Add(new CufRegelViewModel(this, CufRegelType.CufBegrotingsregel, true));
            }
            CufRegels.Add(new CufRegelViewModel(this, CufRegelType.CufBundeling, true));
            // m_CufVolgnummer
            m_CufVolgnummer = 0;
            // Every variable name except UIT must start with lowercase letters a to z, or
            // CharNaarNummer throws. Names "a", "b" and "bc" give 0, 1 and 28, so the counter
            // becomes 29 and the next name is "bd".
            foreach (var v in Variabelen)
            {
                string naamVariabele = v.Naam;
                if (naamVariabele.Equals("UIT", StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    int nummer = StringNaarNummer(naamVariabele);
                    if (nummer >= m_CufVolgnummer)
                        m_CufVolgnummer = nummer + 1;
                }

            }
        }

        // de huidige BouwModelItems van object dat in de boomkolom rechts naast het tabblad geselecteerd is.
        // let op: Van deze lijst moeten alleen de items die gewoon rechts te zien zijn worden teruggegeven
        // namers items die achter de tegel/plafondenbladering schuilgaan moeten worden weggelaten
        private List<JalviRix.BouwModel.Item> GeefHuidigObjectItems()
        {
            // Takes the first child of the root as the current object and loads its children
            // before reading them; only items that exist and are shown are returned.
            var items = new List<JalviRix.BouwModel.Item>();
            ReferentieObjectViewModel o = m_RootReferentieObjectViewModel.Kinderen[0];// huidige object
            o.LaadKinderen();
            if(o.ReferentieItems != null)
            {
                foreach(var r in o.ReferentieItems)
                {
                    if(r.Item!=null && r.Tonen)
                    {
                        items.Add(r.Item);
                    }
                }
            }

            return items;
        }


        /// <summary>
        /// Copies the root's children into the bound collection; the root itself is kept for
        /// lookups.
        /// </summary>
        private void MaakReferentieBoom()
        {
            m_RootReferentieObjectViewModel = ReferentieBoomBouwer.MaakRootReferentieLijst(WaardeProvider);
            var l = m_RootReferentieObjectViewModel.Kinderen.ToList();
            ReferentieBoom = new ObservableCollectionEx<ReferentieObjectViewModel>(l);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            
        }
        /// <summary>
        /// DynamischBereik chooses which of the item's two method slots is read; ZetMethodeVanItem
        /// writes the same slot.
        /// </summary>
        internal DhObject.DhMethode GeefMethodeVanItem(DhObject.DhItem item)
        {
            if (DynamischBereik)
                return item.DynamischBereikMethode;
            return item.Methode;
        }

        internal void ZetMethodeVanItem(DhObject.DhItem item, DhObject.DhMethode waarde)
        {
            if (DynamischBereik)
                item.DynamischBereikMethode = waarde;
            else
                item.Methode = waarde;
        }

        /// <summary>
        /// Checks run in order and the first match decides. Both methods null means unchanged. An
        /// unparametrised geometry link against an item without a method compares file names. An
        /// unparametrised link over an existing method, or a different method instance (for
        /// instance after paste or type change), counts as changed. Then the type must still match,
        /// with CUF also changed once a row was edited, and finally any changed variable counts.
        /// </summary>
        public bool IsGewijzigd(BouwModel.Item huidigItem)
        {
            // The comparison with m_Methode is by reference; m_Methode starts as the item's own
            // instance, so an untouched method compares equal.
            DhObject.DhMethode methodeViaIhet = GeefMethodeVanItem(huidigItem.DhItem);
            if (methodeViaIhet == null && m_Methode == null)
                return false;
            else if (methodeViaIhet == null && OngeparametriseerdKoppelen == true && m_MethodeType == MethodeTypeEnum.Geometrie)
            {
                var s1 = GeefExterneReferentieBestandsNaam(huidigItem.DhItem.Waarde as DhObject.DhExterneReferentie);
                var s2 = GekoppeldBestand;
                return s1!=s2;
            }
            else if (OngeparametriseerdKoppelen == true && methodeViaIhet != null)
                return true;
            else if (methodeViaIhet != m_Methode)
                return true;
            else if (methodeViaIhet == null)
                return m_MethodeType == MethodeTypeEnum.Geen;
            switch (MethodeType)
            {
                case MethodeTypeEnum.Recept:
                    if (!(methodeViaIhet is DhObject.DhMethodeRecept))
                        return true;
                    break;
                case MethodeTypeEnum.Geometrie:
                    if (!(methodeViaIhet is DhObject.DhMethodeGeometrie))
                        return true;
                    break;
                case MethodeTypeEnum.Cuf:
                    if (m_CufGewijzigd == true)
                        return true;
                    if (!(methodeViaIhet is DhObject.DhMethodeCuf))
                        return true;
                    break;
                case MethodeTypeEnum.Bestek:
                    if (!(methodeViaIhet is DhObject.DhMethodeBestek))
                        return true;
                    break;
                case MethodeTypeEnum.Expressie:
                    DhObject.DhMethodeEval me = methodeViaIhet as DhObject.DhMethodeEval;
                    if (me == null || me.Expressie != Expressie)
                        return true;
                    break;
            }
            foreach (var v in Variabelen)
            {
                if (v.IsGewijzigd(huidigItem.DhItem))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Must run before OpslaanInObjectModel: GenereerCuf stores the new document on m_Methode's
        /// reference, and only then does the copy written to the item include it.
        /// </summary>
        internal void OpslaanInBestand()
        {
            if (MethodeType == MethodeTypeEnum.Cuf && m_CufGewijzigd)
                GenereerCuf(m_Methode as DhObject.DhMethodeCuf);
        }

        public void OpslaanInObjectModel(JalviRix.BouwModel.Item item)
        {
            //Controleer de uitzonderingsituatie van een geometrievariabele.
            if (OngeparametriseerdKoppelen == true && MethodeType == MethodeTypeEnum.Geometrie && GekoppeldBestand != null && GekoppeldBestand.Length > 0)
            {
                item.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                if (item.HeeftEigenMethode == true)
                    ZetMethodeVanItem(item.DhItem, null);
                item.DhItem.BepaalWaardeStatus();
                item.DhItem.Waarde = LorsaLin.DhWaarde.WaardeFromString(eItemWaardeType.DhGeometrie, GekoppeldBestand);
                item.DhItem.BepaalWaardeStatus();
                return;
            }

            // If the item already owns exactly this method instance it is left in place; otherwise
            // a copy of m_Methode, or null, is written, so the item never shares the dialog's
            // instance.
            if (((DynamischBereik && item.DhItem.HeeftEigenDynamischBereik) || (DynamischBereik==false &&  item.DhItem.HeeftEigenMethode)) && GeefMethodeVanItem(item.DhItem) == m_Methode)
            {
                // oude situatie kan blijven bestaan
            }
            else
            {
                item.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;// deze was wsWijzigStatus [aanvullen, overschrijven of wissen] maar is nu altijd opslaan mits gewijzigd
                if (m_Methode == null)
                    ZetMethodeVanItem(item.DhItem, null);
                else
                    ZetMethodeVanItem(item.DhItem, (object)m_Methode.Copy() as DhObject.DhMethode);
            }

            foreach (var v in Variabelen)
            {
                if (v.IsGewijzigd(item.DhItem))
                    v.OpslaanInModel(item.DhItem);
            }
            DhObject.DhMethode methode = GeefMethodeVanItem(item.DhItem);
            if (methode != null)
            {
                // Removes mapping entries whose source names no current variable (exact
                // comparison). The loop runs backwards so RemoveAt does not skip the next entry.
                for (int i = methode.Mapping.Count - 1; i >= 0; i--)
                {
                    bool gevonden = false;
                    for (int j = 0; j < Variabelen.Count && !gevonden; j++)
                        gevonden = Variabelen[j].Naam == methode.Mapping[i].Bron;
                    if (!gevonden)
                    {
                        methode.Mapping.RemoveAt(i);
                        methode.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                    }
                }
                // Same pruning for the method's own variables, this time matched with
                // DhBasisVariabelen.Compare.
                for (int i = methode.Variabelen.Count - 1; i >= 0; i--)
                {
                    bool gevonden = false;
                    for (int j = 0; j < Variabelen.Count && !gevonden; j++)
                        gevonden = DhBasisVariabelen.Compare(Variabelen[j].Naam , methode.Variabelen[i].Naam) == 0;
                    if (!gevonden)
                    {
                        methode.Variabelen.RemoveAt(i);
                        methode.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                    }
                }
            }
            item.DhItem.BepaalWaardeStatus();

            switch (MethodeType)
            {
                case MethodeTypeEnum.Expressie:
                    // The expression is written to the item's method only when it differs, so
                    // WijzigStatus is only raised on a real change.
                    if ((GeefMethodeVanItem(item.DhItem) as DhObject.DhMethodeEval).Expressie != Expressie)
                    {
                        (GeefMethodeVanItem(item.DhItem) as DhObject.DhMethodeEval).Expressie = Expressie;
                        item.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                    }
                    break;
                case MethodeTypeEnum.Bestek:
                    break;
                case MethodeTypeEnum.Geometrie:
                    break;
                case MethodeTypeEnum.Cuf:
                    break;
                case MethodeTypeEnum.Recept:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the CUF tree from the rows in order, skipping new rows. Each budget line is
        /// added to the last bundling and each mamo to the last budget line, so rows must be in
        /// tree order: a budget line row needs an earlier bundling row and a mamo row an earlier
        /// budget line.
        /// </summary>
        private void GenereerCuf(DhMethodeCuf cufMethode)
        {
            // inhoud van het cuf document
            DhCuInhoud cuf = new DhCuInhoud();
            DhCuBundeling bundeling = null;
            DhCuBegrotingsRegel begrotingsregel = null;
            DhCuMamo mamo = null;
            foreach (var regel in m_CufRegels)
            {
                if (regel.IsNieuw == false)
                {
                    switch(regel.RegelType)
                    {
                        case CufRegelType.CufBundeling:
                            bundeling = new DhCuBundeling();
                            regel.Code.ZetCuf(bundeling.Code);
                            regel.Omschrijving.ZetCuf(bundeling.Omschrijving);
                            regel.Hoeveelheid.ZetCuf(bundeling.Hoeveelheid);
                            regel.Eenheid.ZetCuf(bundeling.Eenheid);
                            regel.Commentaar.ZetCuf(bundeling.Commentaar);
                            regel.Conditie.ZetCuf(bundeling.Conditie);
                            cuf.Add(bundeling);
                            break;
                        case CufRegelType.CufBegrotingsregel:
                            begrotingsregel = new DhCuBegrotingsRegel();
                            regel.Code.ZetCuf(begrotingsregel.Code);
                            regel.Omschrijving.ZetCuf(begrotingsregel.Omschrijving);
                            regel.Hoeveelheid.ZetCuf(begrotingsregel.Hoeveelheid);
                            regel.Eenheid.ZetCuf(begrotingsregel.Eenheid);
                            regel.Commentaar.ZetCuf(begrotingsregel.Commentaar);
                            regel.Conditie.ZetCuf(begrotingsregel.Conditie);
                            bundeling.Add(begrotingsregel);
                            break;
                        case CufRegelType.CufMamo:
                            mamo = new DhCuMamo();
                            mamo.KostenSoort = (DhCuMamo.DhCuMamoKostenSoort)(regel.KostenSoortIndex + 1);
                            regel.Code.ZetCuf(mamo.Code);
                            regel.Omschrijving.ZetCuf(mamo.Omschrijving);
                            regel.Hoeveelheid.ZetCuf(mamo.Hoeveelheid);
                            regel.HoeveelheidPerEenheid.ZetCuf(mamo.HoeveelheidPerEenheid);
                            regel.Eenheid.ZetCuf(mamo.Eenheid);
                            regel.Commentaar.ZetCuf(mamo.Commentaar);
                            regel.Conditie.ZetCuf(mamo.Conditie);
                            regel.Uurloon.ZetCuf(mamo.Uurloon);
                            regel.PrijsPerEenheid.ZetCuf(mamo.PrijsPerEenheid);
                            regel.Norm.ZetCuf(mamo.UurNorm);
                            begrotingsregel.Add(mamo);
                            break;
                    }
                    
                }
            }

            // bestandsnaam bepalen
            string nieuwpad = DhConfiguratie.GeefCUFPad(DhConfiguratie.NivoType.DigiHuis);
            DhCuDocument document = new DhCuDocument();
            // A CUF method without a linked document gets a fresh unique file; otherwise its own
            // linked file is overwritten.
            string cufBestand = GeefExterneReferentieBestandsNaam(cufMethode.Referentie);
            if(string.IsNullOrEmpty(cufBestand))
            {
                // The GUID name keeps newly generated CUF files from clashing in the shared CUF
                // path.
                document.MaakUniekBestand(nieuwpad, Guid.NewGuid().ToString(), ".cuf");
            }
            else
            {
                document.BestandsNaam = cufBestand;
            }
            document.Inhoud = cuf;
            
            // The method's reference is pointed at the saved document after saving, so a new file
            // name becomes the method's linked file.
            document.Opslaan();
            cufMethode.Referentie.Document = document;
           
        }


        /// <summary>
        /// Rebuilds the variable list from scratch: one view model per non-null method variable,
        /// with its mapping looked up by name and its output flag.
        /// </summary>
        private void MaakVariabelen(DhObject.DhMethode methode)
        {
            Variabelen.Clear();
            if (methode != null)
            {
                for (int i = 0; i < methode.Variabelen.Count; ++i)
                {
                    var v = methode.Variabelen[i];
                    if (v != null)
                    {

                        var r = methode.Mapping[v.Naam];
                        var isUitVariabele = methode.IsUitVariabele(v.Naam);
                            
                        VoegVariabeleToe(v, r as DhObject.DhRelatieveReferentie, isUitVariabele);
                    }
                }
            }
        }

        /// <summary>
        /// Maps 'a' to 0 through 'z' to 25; any other character, uppercase included, throws.
        /// </summary>
        private int CharNaarNummer(char ch)
        {
            int nummer = ch - 'a';
            if (ch < 'a' || ch > 'z')
                throw new ApplicationException("CharNaarNummer: Buiten bereik");
            return nummer;
        }

        /// <summary>
        /// Inverse of CharNaarNummer for 0 to 25; larger values throw.
        /// </summary>
        private char NummerNaarChar(int i)
        {
            if (i > 25)
                throw new ApplicationException("NummerNaarChar: Buiten bereik");
            return (char)('a' + i);
        }

        /// <summary>
        /// Reads at most the first two letters as base 26: "c" gives 2 and "bc" gives 1*26+2 = 28;
        /// further characters are ignored.
        /// </summary>
        private int StringNaarNummer(string s)
        {
            int nummer = CharNaarNummer(s[0]);
            if (s.Length > 1)
            {
                int n2 = CharNaarNummer(s[1]);
                return (nummer * 26) + n2;
            }
            return nummer;
        }

        /// <summary>
        /// Builds one letter below 26 and two letters above it: 5 gives "f", 28 gives f1 1 and f2
        /// 2, so "bc".
        /// </summary>
        private string NummerNaarString(int nummer)
        {
            int f1 = (nummer / 26);
            int f2 = nummer % 26;
            if (f1 > 0)
            {
                return NummerNaarChar(f1).ToString() + NummerNaarChar(f2).ToString();
            }
            else
            {
                return NummerNaarChar(f2).ToString();
            }
        }

        /// <summary>
        /// The output variable is always named UIT and does not use a number; other variables take
        /// the next generated name and advance the counter. Returns the name so the caller can
        /// refer to it.
        /// </summary>
        public string VoegCufVariabeleToe(ReferentieItemViewModel referentieItem, bool isUit)
        {
            string naam = "";
            if (isUit)
            {
                naam = "UIT";
            }
            else if(m_CufVolgnummer > 26*26)
            {
                throw new ApplicationException("Meer dan 26*26 variabelen niet ondersteund");
            }
            else
            {
                naam = NummerNaarString(m_CufVolgnummer);
                m_CufVolgnummer++;
            }
            VariabeleViewModel vm = new VariabeleViewModel( this, m_Methode,WaardeProvider,null, null, false);
            vm.ZetGeselecteerdeReferentie(referentieItem);
            // let op: gegenereerde referenties met <naam> nooit bewerken!
            // IndicatieLijst is geen hele goede optie voor CUF naam wijzigen
            // toch maar zo:
            if (referentieItem.Guid==Guid.Empty)
            {
                int index = vm.IndicatieLijst.IndexOf("<naam>");
                vm.IndicatieIndex = index;
            }
            vm.Naam = naam;
            Variabelen.Add(vm);
            return naam;
        }

        /// <summary>
        /// Resolves a stored relative reference to a tree item through the root; when it is found
        /// the variable starts with that selection. A missing reference only writes a console line,
        /// and the variable is added unlinked.
        /// </summary>
        private void VoegVariabeleToe(
            LorsaLin.DhBasisVariabele v,
            DhObject.DhRelatieveReferentie dhReferentie,
            bool isUitVariabele)
        {
            ReferentieObjectViewModel matchedReferentieObject;  //defaultniets
            ReferentieItemViewModel matchedItem;                //defaultniets
            BouwModel.Referentie referentie = null;
            if (dhReferentie != null)
            {
                referentie = BouwModel.Referentie.Maak(dhReferentie);
            }
            VariabeleViewModel vm = new VariabeleViewModel(this, m_Methode, WaardeProvider, v, referentie, isUitVariabele);
            if (referentie != null)
            {
                m_RootReferentieObjectViewModel.ZoekReferentie(referentie, out matchedReferentieObject, out matchedItem);
                if (matchedItem!=null)
                {
                    vm.ZetGeselecteerdeReferentie(matchedItem);
                }
            }
            else
                System.Console.WriteLine("Geen waarde bij de variabele");

            Variabelen.Add(vm);
        }

        /// <summary>
        /// Called when a CUF row changes; the flag makes IsGewijzigd report a change and
        /// OpslaanInBestand write the file.
        /// </summary>
        internal void ZetCufGewijzigd()
        {
            m_CufGewijzigd = true;
            ControleerGewijzigd();
        }

        /// <summary>
        /// Clears the reference of the first variable whose name matches case-insensitively; an
        /// unknown name does nothing.
        /// </summary>
        internal void OntkoppelVariabele(string zoekVariabele)
        {
            foreach (VariabeleViewModel v in Variabelen)
            {
                if (v.Naam.Equals(zoekVariabele, StringComparison.CurrentCultureIgnoreCase))
                {
                    v.ZetGeselecteerdeReferentie(null);
                    return;
                }
            }
        }

        /// <summary>
        /// Set by Maak; selects whether the item's method or its dynamic-range method is edited.
        /// </summary>
        public bool DynamischBereik { get; set; }

        #endregion
    }

}
