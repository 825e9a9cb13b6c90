namespace DhDbData
{
    using DhDbData.MemoryDb;
    using System;
    
    /// <summary>
    /// <para>Deze enum is niet meer in gebruik.</para>
    /// <para>In de oude releases van de DB-Data Kluis wordt deze hier nog wel eens gebruikt.</para>
    /// <para>In de nieuwe releases wordt voor deze logica gebruik gemaakt van lookup-tabel AO_VIS_P_I_S, waarbij het veld VisibleInDiscipline gebruikt wordt.</para>
    /// <para>De bit-flags die hiervoor gebruikt worden zijn in DhDbMemDbPoco.cs gedefinieerd (zie DhDbBedrijfVlaggenEnum).</para>
    /// </summary>
    [Flags]
    [Obsolete("Deze enum is niet meer in gebruik")]
    public enum DhDbEigDiscipline : ushort
    {
        /// <summary>
        /// Geen discipline
        /// </summary>
        DhGeen = 0x0000,

        /// <summary>
        /// Fase: Ontwerp
        /// </summary>
        DhFaseOntwerp = 0x0001,

        /// <summary>
        /// Fase: Uitwerking
        /// </summary>
        DhFaseUitwerking = 0x0002,

        /// <summary>
        /// Fase: Uitvoering
        /// </summary>
        DhFaseUitvoering = 0x0004,

        /// <summary>
        /// Applicatie: Tekenen
        /// </summary>
        DhAppTekenen = 0x0008,

        /// <summary>
        /// Applicatie: Begroten
        /// </summary>
        DhAppBegroten = 0x0010,

        /// <summary>
        /// Applicatie: Schrijven
        /// </summary>
        DhAppBestek = 0x0020,

        /// <summary>
        /// Applicatie: Bouwfysisch ontwerpen
        /// </summary>
        DhAppBouwfysica = 0x0040,

        /// <summary>
        /// Applicatie: Regulerend ontwerpen
        /// </summary>
        DhAppRegelgeving = 0x0080,

        /// <summary>
        /// Interessegebeid: Architectuur
        /// </summary>
        DhIntEsthetiek = 0x0100,

        /// <summary>
        /// Interessegebeid: Bouwtechniek
        /// </summary>
        DhIntBouwtechnisch = 0x0200,

        /// <summary>
        /// Interessegebeid: Constructief
        /// </summary>
        DhIntConstructie = 0x0400,

        /// <summary>
        /// Interessegebeid: Bouwfysica
        /// </summary>
        DhIntBouwFysica = 0x0800,

        /// <summary>
        /// Hoort bij StaBu
        /// </summary>
        DhHoortBijStabu = 0x1000,

        /// <summary>
        /// Hoort bij Vrij Normbestek
        /// </summary>
        DhHoortBijVrijBestek = 0x2000,

        /// <summary>
        /// Hoort bij NBD
        /// </summary>
        DhHoortBijNBD = 0x4000,

        /// <summary>
        /// Hoort ook bij NBD (is volgorde van logische combinaties)
        /// Van belang voor de combinaties fase en applicatie
        /// </summary>
        DhHoortOokBijNBD = 0x8000,
    }
}
