/*
 * Names eleven comfort categories, with no explicit values assigned to them.
 */
namespace Regelgeving.Labels;

public enum ComfortCategorie
{
  Verwarmen , Koelen , Installatiegeluid , GeluidhinderBuiten , GeluidBinnen , Daglicht , Binnenklimaat , VochtInConstructie , Luchtvochtigheid , Tocht , Bruikbaarheid
}
