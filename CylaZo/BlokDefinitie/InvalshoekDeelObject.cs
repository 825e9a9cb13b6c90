/*
 * Holds a named 3D object, a visibility flag and a dictionary of integer scale overrides; Naam and
 * Zichtbaar can be reassigned, while SchaalOverrides stays the dictionary given at construction.
 */
namespace CylaZo.BlokDefinitie
{
  public class InvalshoekDeelObject
  {
    /// <summary>
    /// Naam van het object in de 3D
    /// </summary>
    public string Naam { get; set; }
    public bool Zichtbaar { get; set; }
    public ObservableDictionary<int, int> SchaalOverrides { get; }

    public InvalshoekDeelObject( string naam, bool zichtbaar, ObservableDictionary<int, int> schaalOverrides )
    {
      this.Naam = naam;
      this.Zichtbaar = zichtbaar;
      this.SchaalOverrides = schaalOverrides;
    }
  }
}
