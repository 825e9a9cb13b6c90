namespace LanlaVo.Navigator
{
    /// <summary> Waarden voor ASDPDFPrinter.Scale: 0 is passend op de pagina. </summary>
    public static class AutoManual { public const int Auto = 0; }

    /// <summary> Waarden voor ASDPDFPrinter.UseJobTitle (1 of 0): de uitvoer krijgt de titel van de afdruktaak. </summary>
    public static class UseJobTitle { public const int PrintRange = 1; }
}
