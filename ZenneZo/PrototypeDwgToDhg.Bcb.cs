using Autodesk.AutoCAD.DatabaseServices;
using DhGeometrie;

namespace ZenneZo
{
   public partial class PrototypeDwgToDhg
   {
      /// <summary>
      /// Plaats voor de afhandeling van een BCB-object dat als blok is ingevoegd. De tekeningen dragen geen
      /// gegevens die een blok als BCB-plaatsing herkennen, dus de code blijft de bloknaam.
      /// </summary>
      void HandelBcbPlaatsingAf( BlockReference insert, DhGeElementen doelModel, ref string code )
      {
      }
   }
}
