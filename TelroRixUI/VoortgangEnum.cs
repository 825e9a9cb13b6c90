/*
 * Four int-backed states with explicit values 0 to 3; default(VoortgangEnum) is Wachtend.
 */
namespace TelroRixUI {
  public enum VoortgangEnum : int {
    Wachtend = 0,
    Bezig = 1,
    Klaar = 2,
    Mislukt = 3
  }
}
