/*
 * Three public values, numbered 0 to 2 by order; the default is Tekst.
 */
namespace TelroRixUI
{
  public enum TreeViewRowSelectEnum
  {
    Tekst,
    TekstUitvullen,
    BoomBreedte
  }
}
