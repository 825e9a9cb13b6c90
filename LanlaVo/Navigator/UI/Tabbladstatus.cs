/*
 * Implicitly numbered values, counting up by one: None is 0, Groepen is 7.
 */
namespace LanlaVo.Navigator.UI
{
  public enum Tabbladstatus
  {
    None,
    Views,
    Overzichten,
    Legendas,
    Tabellen,
    Afdrukbladen,
    Families,
    Groepen,
  }
}
