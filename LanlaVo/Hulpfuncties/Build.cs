namespace LanlaVo.Hulpfuncties
{
   /// <summary> De versie van het pakket (DigiHuis, Dh.dll) waarmee de add-in geleverd wordt, bv. 2024.2.0.2. </summary>
   public static class Build
   {
      public static string AssemblyVersiePackage => typeof(ZenneZo.Utils).Assembly.GetName().Version.ToString();
   }
}
