/*
 * Enumerations used by DhObject: how a reference value is indicated, the kind of a reference (two
 * kinds marked obsolete), item classification categories, and the model type used for instances.
 */
using System;

namespace DhObject
{
    /// <summary>
    /// Members number from 0 in declaration order, from WaardeIndicatie 0 to WuidIndicatie 9.
    /// </summary>
    public enum eRefWaardeIndicatie
    {
        WaardeIndicatie,
        ObjectIndicatie,
        GuidIndicatie,
        NaamIndicatie,
        AbsoluutBereikIndicatie,
        BouwkundigBereikIndicatie,
        CourantBereikIndicatie,
        DynamischBereikIndicatie,
        AlleenWaardeIndicatie,
        WuidIndicatie
    }

    public enum eVerwijzingsType
    {
        /// <summary>
        /// Values are explicit, so DhDeelObject stays 3 and DhKnijpfilter 6 next to the obsolete
        /// members.
        /// </summary>
        DhOnbepaald = 0,
        DhBoom = 1,
        [System.Obsolete("Bestaat niet meer")]
        DhItemBron = 2,
        DhDeelObject = 3,
        DhOpbouw = 4,
        [System.Obsolete("Bestaat niet meer")]
        DhMethode = 5,
        DhKnijpfilter = 6
    }

    public enum eItemClassificatieType
    {
        /// <summary>
        /// Later members count up by one from 0, so DhLaatste is 16, the number of members before
        /// it.
        /// </summary>
        DhFaseOntwerp = 0,
        DhFaseUitwerking,
        DhFaseUitvoering,
        DhAppTekenen,
        DhAppBegroten,
        DhAppBestek,
        DhAppBouwfysica,
        DhAppRegelgeving,
        DhIntEsthetiek,
        DhIntBouwtechnisch,
        DhIntConstructie,
        DhIntBouwFysica,
        DhHoortBijStabu,
        DhHoortBijVrijBestek,
        DhHoortBijNBD,
        DhHoortOokBijNBD,
        DhLaatste         // Hou deze altijd als laatste
    };

    public enum InstantiesModelType
    {
        Klassiek,
        Stramien,
        IfcModelType
    }
}
