/*
 * Named codes with explicit numbers that skip 7 and then jump to 10, 20, 25, 30 and 40; None is 0.
 */
namespace LanlaVo.Navigator.UI
{
  public enum CommandMenuStatus
  {
    None = 0,
    Bouwlagen = 1,
    DrieD = 2,
    Plg = 3,
    Aanz = 4,
    Drsn = 5,
    Det = 6,
    ComboBoxViews = 8,
    ProjectFases = 9,
    Tabellen = 10,
    Afdrukbladen = 20,
    ViewsZonderafdruk = 25,
    Families = 30,
    Groepen = 40,
  }
}
