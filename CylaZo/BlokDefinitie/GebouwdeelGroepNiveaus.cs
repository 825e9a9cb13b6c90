/*
 * Returns the four group levels in a fixed order, building a new list on every read so callers can
 * change it freely.
 */
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
  public static class GebouwdeelGroepNiveaus
  {
    public static List<GebouwdeelGroepNiveau> BeschikbareNiveaus => new GebouwdeelGroepNiveau[]
    {
      GebouwdeelGroepNiveau.Onbepaald,
      GebouwdeelGroepNiveau.Woning,
      GebouwdeelGroepNiveau.Blok,
      GebouwdeelGroepNiveau.Complex
    }.ToList();
  }
}
