namespace DhStramienUI
{
   /// <summary>
   /// Enummeratie die aangeeft hoe gekoppeld moet worden
   /// </summary>
   public enum eKoppelModus
   {
      /// <summary>
      /// Koppelen aan knooplijnen
      /// </summary>
      KoppelKnooplijn,

      /// <summary>
      /// De constructie wordt gekoppeld
      /// </summary>
      KoppelConstructie,

      /// <summary>
      /// De constructiegroep wordt gekoppeld
      /// </summary>
      KoppelConstructieGroep,

      /// <summary>
      /// Er wordt gekoppeld aan een cel
      /// </summary>
      KoppelCel,

      /// <summary>
      /// Er wordt gekoppeld aan een celgroep
      /// </summary>
      KoppelCelGroep
   }
}
