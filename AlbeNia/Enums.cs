namespace AlbeNia
{
    /// <summary>
    /// Eenheid van een lengte. De volgorde is die van C1's UnitTypeEnum, waar Eenheid zijn waarde in bewaart.
    /// </summary>
    public enum EenheidTypeEnum
    {
        Inch,
        Mm,
        Point,
        Pixel,
        Centimeter,
        Millimeter = Mm, Millimeters = Mm, Milimeter = Mm,
        Punt = Point, Punten = Point, PuntTypografisch = Point,
        Graden = Mm
    }

    /// <summary>
    /// Horizontale uitlijning van tekst; de volgorde is die van C1's AlignHorzEnum.
    /// </summary>
    public enum HorizontaleUitlijningEnum
    {
        Links,
        Midden,
        Rechts,
        links = Links, midden = Midden, rechts = Rechts
    }

    /// <summary>
    /// Horizontale uitlijning van een afbeelding; de volgorde is die van C1's ImageAlignHorzEnum.
    /// </summary>
    public enum AfbeeldingUitlijningHorizontaalEnum
    {
        Links,
        Midden,
        Rechts,
        Middle = Midden, Middenvoor = Midden
    }

    /// <summary>
    /// Verticale uitlijning van een afbeelding; de volgorde is die van C1's ImageAlignVertEnum.
    /// </summary>
    public enum AfbeeldingUitlijningVerticaalEnum
    {
        Boven,
        Midden,
        Onder,
        Middle = Midden, Bovenkant = Boven
    }

    /// <summary>
    /// Horizontale uitlijning in een tabelcel; de volgorde is die van C1's AlignHorzEnum.
    /// </summary>
    public enum CelStijlUitlijningHorizontaalEnum
    {
        Links,
        Midden,
        Rechts,
        midden = Midden
    }

    /// <summary>
    /// Verticale uitlijning in een tabelcel; de volgorde is die van C1's AlignVertEnum.
    /// </summary>
    public enum CelStijlUitlijningVerticaalEnum
    {
        Boven,
        Midden,
        Onder,
        Middle = Midden, OpHetMidden = Midden, midden = Midden,
        Bovenkant = Boven, Onderkant = Onder
    }

    /// <summary>
    /// Positie van tekst ten opzichte van de regel; de volgorde is die van C1's TextPositionEnum.
    /// </summary>
    public enum TekstPositieEnum
    {
        Normaal,
        Superscript,
        Subscript
    }

    /// <summary>
    /// Een pagina-einde voor of na een tekstblok.
    /// </summary>
    public enum PaginaEindeEnum
    {
        Geen,
        Voor,
        Na,
        NieuwePagina = Voor
    }

    /// <summary>
    /// Gedrag van een tabelrij aan het einde van een pagina; dezelfde waarden als C1's PageBreakBehaviorEnum.
    /// </summary>
    public enum PaginaEindeGedragEnum
    {
        Afbreken,
        BijVolgendeHouden,
        Afbreken_naar_nieuwe_pagina = Afbreken
    }

    /// <summary>
    /// Nummering van de items van een opsomming.
    /// </summary>
    public enum OpsommingNummering
    {
        Geen,
        LettersKlein,
        LettersGroot,
        Nummeriek,
        Romeins
    }
}
