/*
 * Picks F_c from a SunBlindsType and a SunBlindsColorType with nested switches. Internal, External
 * and Veranda depend on the colour, and Awnings gives 0.45 for every colour. Any other blinds
 * type, or a colour without a case, ends at the exception after the switch.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    // NTA 8800 15.3.2 - p212
   internal static class Table7_5 
    {
       /// <summary>
       /// p.213
       /// </summary>
       internal static double F_c(SunBlindsType BlindsType, SunBlindsColorType Color)
       {
           // p 214
           switch (BlindsType)       
           { 
               case SunBlindsType.Internal:
                   switch (Color)
                   {
                       case SunBlindsColorType.Silver:
                           return 0.12;
                       case SunBlindsColorType.White:
                           return 0.25;
                       case SunBlindsColorType.Beige:
                       case SunBlindsColorType.Grey:
                           return 0.2;
                   }
                   // A colour without a case breaks out to the throw below rather than carrying on
                   // into the next blinds type.
                   break;


               case SunBlindsType.External:
                   switch (Color)
                   {
                       case SunBlindsColorType.Silver:
                           return 0.05;
                       case SunBlindsColorType.White:
                           return 0.2;
                       case SunBlindsColorType.Beige:
                       case SunBlindsColorType.Grey:
                           return 0.1;
                   }
                   break;

               // Here White gives the lowest value (0.04), whereas for Internal and External it
               // gives the highest of the colours.
               case SunBlindsType.Veranda:
                   switch (Color)
                   {
                       case SunBlindsColorType.Grey:
                       case SunBlindsColorType.Silver:
                       case SunBlindsColorType.Beige:
                           return 0.11;
                       case SunBlindsColorType.White:
                           return 0.04;
                   }
                   break;
               // Returns before Color is examined.
               case SunBlindsType.Awnings:
                   return 0.45;

           }
           throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

       }
    }
}
