/*
 * Ten named codes numbered 0 to 9: six Bi variants, four Bu.
 */
namespace LanlaVo.Kozijnen
{
  public enum kozijnDraaiID
  {
    BiLinks = 0,
    BiRechts = 1,
    BiKiepLinks = 2,
    BiKiepRechts = 3,
    BiVal = 4,
    BiDubbel = 5,
    BuLinks = 6,
    BuRechts = 7,
    BuUitzet = 8,
    BuDubbel = 9,
  }
}
