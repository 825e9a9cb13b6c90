/*
 * Wraps one colour reference for display in a range row's list, deriving a display name and a WPF
 * brush from it and offering a command that asks the owning row to remove the item. Items are
 * built through Maak, which sets the owning row before storing the reference. The brush is created
 * lazily on first read of Kleur and cached until the reference is replaced.
 */
using GalaSoft.MvvmLight;
using System.Windows.Media;

namespace JalviRix.ViewModel.Bereik
{
    public class BereikLijstItem
    {
        /// <summary>
        /// m_Kleur holds the WPF colour converted from m_DrawingColor; m_KleurGezet records that
        /// this conversion has been done.
        /// </summary>
        Color m_Kleur;
        bool m_KleurGezet;
        /// <summary>
        /// Stays null when there is no reference or the reference has no resolved colour, in which
        /// case Kleur returns null.
        /// </summary>
        private System.Drawing.Color? m_DrawingColor;
        TorleVel.DhKleurverwijzing m_KleurVerwijzing;

        private GalaSoft.MvvmLight.Command.RelayCommand _VerwijderLijstItemCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand VerwijderLijstItemCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (_VerwijderLijstItemCommand == null)
                {
                    _VerwijderLijstItemCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                        () =>
                        {
                            // Hands this item to the owning row, so it relies on Regel having been
                            // set by Maak.
                            Regel.VerwijderKleur(this);
                        });
                }
                return _VerwijderLijstItemCommand;
            }
        }

        public BereikRegelViewModel Regel
        {
            get;
            private set;
        }

        private void ZetKleurVerwijzing(TorleVel.DhKleurverwijzing kleurverwijzing)
        {
            // Name and colour are reset first, so a null reference leaves an empty name and no
            // colour.
            KleurNaam = "";
            m_DrawingColor = null;
            m_KleurVerwijzing = kleurverwijzing;            
            if (kleurverwijzing != null)
            {
                if (kleurverwijzing.Kleur != null)
                {
                    KleurNaam = kleurverwijzing.Kleur.Naam;
                    this.m_DrawingColor = kleurverwijzing.Kleur.RGBA;
                }
                else
                {
                    // A reference without a resolved colour gets a placeholder name built from the
                    // reference's ToString text.
                    KleurNaam = "Onbekende kleur " + kleurverwijzing.ToString();
                }
            }

            // Clearing the cached brush and flag makes the next read of Kleur rebuild the brush
            // from the new colour.
            _Kleur = null;
            m_KleurGezet = false;
        }

        private Brush _Kleur;
        public Brush Kleur
        {
            get
            {
                if (_Kleur == null)
                {
                    // Example: RGBA with A=255, R=10, G=20, B=30 becomes Color.FromArgb(255, 10,
                    // 20, 30), which is wrapped in a SolidColorBrush and cached.
                    if (!m_KleurGezet && m_DrawingColor.HasValue)
                    {
                        m_Kleur = Color.FromArgb(m_DrawingColor.Value.A, m_DrawingColor.Value.R, m_DrawingColor.Value.G, m_DrawingColor.Value.B);
                        m_KleurGezet = true;
                    }
                    if (m_KleurGezet)
                    {
                        _Kleur = new SolidColorBrush(m_Kleur);
                    }
                }
                return _Kleur;
            }

        }

        public string KleurNaam
        {
            get;
            private set;
        }

        /// <summary>
        /// Regel is assigned before ZetKleurVerwijzing runs.
        /// </summary>
        public static BereikLijstItem Maak(BereikRegelViewModel regel, TorleVel.DhKleurverwijzing kleur)
        {
            BereikLijstItem item = new BereikLijstItem() { Regel = regel };
            item.ZetKleurVerwijzing(kleur);
            return item;
        }

        internal TorleVel.DhKleurverwijzing GeefKleurVerwijzing()
        {
            return m_KleurVerwijzing;
        }
    }
}
