using CylaZo.Serializatie;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// What the house definition holds beside 130's model: the element list with its cost lines,
    /// the option sets per kind, the highest building-piece id handed out, and whether typology
    /// overrides hold on every level or only on the top level. A house definition is stored as
    /// versioned YAML (DhYamlDeserializer.Deserialize&lt;Woning&gt;).
    /// </summary>
    public partial class Woning : VersionedData
    {
        private bool mTypologieOverridesOpAlleNiveaus;
        private int mHoogsteGebouwbrokId;
        private ElementenLijst mElementenLijst = new ElementenLijst();
        private ObservableDictionary<OptieSetType, OptieSetCollectie> mOptieSetCollecties = new ObservableDictionary<OptieSetType, OptieSetCollectie>();

        public bool TypologieOverridesOpAlleNiveaus
        {
            get { return mTypologieOverridesOpAlleNiveaus; }
            set { var oud = TypologieOverridesOpAlleNiveaus; mTypologieOverridesOpAlleNiveaus = value; if (oud != TypologieOverridesOpAlleNiveaus) OnPropertyChanged("TypologieOverridesOpAlleNiveaus"); }
        }

        public int HoogsteGebouwbrokId
        {
            get { return mHoogsteGebouwbrokId; }
            set { var oud = HoogsteGebouwbrokId; mHoogsteGebouwbrokId = value; if (oud != HoogsteGebouwbrokId) OnPropertyChanged("HoogsteGebouwbrokId"); }
        }

        public ElementenLijst ElementenLijst
        {
            get { return mElementenLijst; }
            set { var oud = ElementenLijst; mElementenLijst = value; if (oud != ElementenLijst) OnPropertyChanged("ElementenLijst"); }
        }

        public ObservableDictionary<OptieSetType, OptieSetCollectie> OptieSetCollecties
        {
            get { return mOptieSetCollecties; }
            set { var oud = OptieSetCollecties; mOptieSetCollecties = value; if (oud != OptieSetCollecties) OnPropertyChanged("OptieSetCollecties"); }
        }

        /// <summary>
        /// The absolute path of a building piece, e.g. "\Woning\Gevel".
        /// </summary>
        public string GeefGebouwbrokPad(Gebouwbrok gebouwbrok)
        {
            return "\\" + string.Join("\\", gebouwbrok.GeefPad());
        }
    }
}
