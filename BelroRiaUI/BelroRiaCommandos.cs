/*
 * Builds command descriptors for the besteksdefinitie menu and the Invoegen toolbar, one static
 * factory per command. Each factory returns a newly allocated DhCommando, so a caller can change
 * one instance without touching another. Every command has a null icon and no shortcut key; they
 * differ in Id, display texts, separator flag and the ParentMenu and ParentToolbar strings. Those
 * parent strings match Id values of other commands here, forming a hierarchy: Besteksdefinitie
 * sits under Invoegen, most commands sit under Besteksdefinitie, and the insert and in-between
 * group commands sit under Toevoegen groep.
 */
using System.Windows.Forms;
using EldaRio;
using BelroRia;

namespace BelroRiaUI {
    /// <summary>
    /// Holds no state; every member is a static factory, so it is used without creating an
    /// instance.
    /// </summary>
    public class BelroRiaCommandos {
        #region Commandos
        /// <summary>
        /// Top of the hierarchy built here: its Id is the ParentMenu of most other commands, while
        /// it itself hangs under the Invoegen menu and toolbar and asks for a separator.
        /// </summary>
        public static DhCommando Besteksdefinitie() {
            return new DhCommando() {
                Id = "Besteksdefinitie",
                Icon = null,
                Tekst = "Besteksdefinitie",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Besteksdefinitie",
                StatusbarTekst = "Besteksdefinitie",
                VereistSeparator = true,
                ParentMenu = "Invoegen",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// Its Id is the ParentMenu value of InvoegenGroep and TussenvoegenGroep, so changing this
        /// Id without changing those two breaks the string match that places them beneath it.
        /// </summary>
        public static DhCommando ToevoegenGroep() {
            return new DhCommando() {
                Id = "Toevoegen groep",
                Icon = null,
                Tekst = "Groep toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Nieuwe groep toevoegen",
                StatusbarTekst = "Nieuwe groep toevoegen",
                VereistSeparator = false,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// Shows the same menu text as ToevoegenGroep, so the two are told apart by Id and by
        /// tooltip and status bar text rather than by the label.
        /// </summary>
        public static DhCommando InvoegenGroep() {
            return new DhCommando() {
                Id = "Invoegen groep",
                Icon = null,
                Tekst = "Groep toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Nieuwe groep invoegen",
                StatusbarTekst = "Nieuwe groep invoegen",
                VereistSeparator = false,
                ParentMenu = "Toevoegen groep",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// Sibling of InvoegenGroep under Toevoegen groep; neither requests a separator.
        /// </summary>
        public static DhCommando TussenvoegenGroep() {
            return new DhCommando() {
                Id = "Tussenvoegen groep",
                Icon = null,
                Tekst = "Groep tussenvoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Nieuwe groep tussenvoegen",
                StatusbarTekst = "Nieuwe groep tussenvoegen",
                VereistSeparator = false,
                ParentMenu = "Toevoegen groep",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// Sits directly under Besteksdefinitie, as do the specificatie, bouwdeel, rubriek and
        /// notitie commands.
        /// </summary>
        public static DhCommando InvoegenBestekspost() {
            return new DhCommando() {
                Id = "Invoegen bestekspost",
                Icon = null,
                Tekst = "Bestekspost toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Nieuwe bestekspost invoegen",
                StatusbarTekst = "Nieuwe bestekspost invoegen",
                VereistSeparator = false,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        public static DhCommando InvoegenSpecificatie() {
            return new DhCommando() {
                Id = "Invoegen specificatie",
                Icon = null,
                Tekst = "Specificatie toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Nieuwe specificatie invoegen",
                StatusbarTekst = "Nieuwe specificatie invoegen",
                VereistSeparator = false,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        public static DhCommando InvoegenBouwdeel() {
            return new DhCommando() {
                Id = "Invoegen bouwdeel",
                Icon = null,
                Tekst = "Bouwdeel toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Bouwdeel invoegen",
                StatusbarTekst = "Bouwdeel invoegen",
                VereistSeparator = false,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        public static DhCommando InvoegenRubriek() {
            return new DhCommando() {
                Id = "Invoegen rubriek",
                Icon = null,
                Tekst = "Vrije rubriek toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Vrije rubriek invoegen",
                StatusbarTekst = "Vrije rubriek invoegen",
                VereistSeparator = false,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// Requests a separator, as do Besteksdefinitie, StandaardMaken, GaNaar and Wissen; the
        /// other commands here do not.
        /// </summary>
        public static DhCommando InvoegenNotitie() {
            return new DhCommando() {
                Id = "Invoegen notitie",
                Icon = null,
                Tekst = "Notitie toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Notitie invoegen",
                StatusbarTekst = "Notitie invoegen",
                VereistSeparator = true,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// The Id says standaard while the displayed texts say template, so renaming the texts
        /// leaves the Id unchanged. It is the only command here with ParentMenu set and
        /// ParentToolbar empty, and its Tekst ends in an ellipsis like GaNaar.
        /// </summary>
        public static DhCommando StandaardMaken() {
            return new DhCommando() {
                Id = "Specificatievariant instellen als standaard",
                Icon = null,
                Tekst = "Specificatievariant instellen als template...",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Specificatievariant instellen als template",
                StatusbarTekst = "Specificatievariant instellen als template",
                VereistSeparator = true,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = ""
            };
        }
        public static DhCommando GaNaar() {
            return new DhCommando() {
                Id = "Ga naar",
                Icon = null,
                Tekst = "Ga naar...",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Ga naar",
                StatusbarTekst = "Ga naar",
                VereistSeparator = true,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// The only command here whose ParentMenu and ParentToolbar are both empty strings.
        /// </summary>
        public static DhCommando Wissen() {
            return new DhCommando() {
                Id = "Wissen",
                Icon = null,
                Tekst = "Wissen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Wissen",
                StatusbarTekst = "Wissen",
                VereistSeparator = true,
                ParentMenu = "",
                ParentToolbar = ""
            };
        }
        /// <summary>
        /// Returns the same Id, texts and parents as ToevoegenGroep, so the two factories produce
        /// equal-valued descriptors and anything matching on the Id string cannot tell them apart.
        /// </summary>
        public static DhCommando ToevoegenVoorwaardeGroep() {
            return new DhCommando() {
                Id = "Toevoegen groep",
                Icon = null,
                Tekst = "Groep toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Nieuwe groep toevoegen",
                StatusbarTekst = "Nieuwe groep toevoegen",
                VereistSeparator = false,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        /// <summary>
        /// Placed directly under Besteksdefinitie, not under Toevoegen groep like the group insert
        /// commands.
        /// </summary>
        public static DhCommando ToevoegenVoorwaarde() {
            return new DhCommando() {
                Id = "Toevoegen voorwaarde",
                Icon = null,
                Tekst = "Voorwaarde toevoegen",
                ShortcutKey = Shortcut.None,
                TooltipTekst = "Nieuwe voorwaarde toevoegen",
                StatusbarTekst = "Nieuwe voorwaarde toevoegen",
                VereistSeparator = false,
                ParentMenu = "Besteksdefinitie",
                ParentToolbar = "Invoegen"
            };
        }
        #endregion Commandos
    }
}
