/*
 * Starts and stops the assembly's hooks: it registers the assembly and subscribes the node-line
 * and construction-part handlers to three recipe operations' events, and unsubscribes them again.
 * A static 0/1 flag makes each method act only on a real state change, so repeated calls neither
 * subscribe twice nor remove handlers that were never added.
 */
using System.Reflection;
using LorsaLin;
using FenteNia;

namespace Stramien.Gevel
{
    public class DhDll
    {
        /// <summary>
        /// 1 after Opstarten has run, 0 initially and after Afsluiten; both methods check it first.
        /// </summary>
        static int mInDeLucht = 0;

        static DhDll()
        {
            mInDeLucht = 0;
        }

        public static System.Reflection.Assembly GeefAssembly()
        {
            return System.Reflection.Assembly.GetExecutingAssembly();
        }
    /// <summary>
    /// Via methode Opstarten wordt de dll eenmalig opgestart
    /// </summary>
    public static void Opstarten()
    {
      if (mInDeLucht==0)
      {
        // aanmelden assembly voor Fa
        DhRegistratie.RegistreerAssembly(System.Reflection.Assembly.GetExecutingAssembly());

        // registreer methode voor uitvoeren event
        DhReOperatieParametriseerKnooplijn.VoerUitStramienEvent += new DhReOperatieParametriseerKnooplijn.VoerUitStramien(DhKnooplijnManager.VoerUitStramienEvent);
        // The same DhConstructieDeel handler serves both the facade-part materialisation and the
        // construction-plane operations.
        DhReOperatieGeveldeelMaterialisatie.VoerUitStramienEvent += new DhReOperatieGeveldeelMaterialisatie.VoerUitStramien(DhConstructieDeel.VoerUitStramienEvent);
        DhReOperatieConstructieVlak.VoerUitStramienEvent += new DhReOperatieConstructieVlak.VoerUitStramien(DhConstructieDeel.VoerUitStramienEvent);

        mInDeLucht = 1;
      }
    }

    public static void Afsluiten()
    {
      if (mInDeLucht==1)
      {
        // Fresh delegate instances suffice for unsubscribing because delegate removal matches by
        // target and method.
        DhReOperatieParametriseerKnooplijn.VoerUitStramienEvent -= new DhReOperatieParametriseerKnooplijn.VoerUitStramien(DhKnooplijnManager.VoerUitStramienEvent);
        // Removes the construction-plane handler that Opstarten added.
        DhReOperatieConstructieVlak.VoerUitStramienEvent -= new DhReOperatieConstructieVlak.VoerUitStramien(DhConstructieDeel.VoerUitStramienEvent);
        DhReOperatieGeveldeelMaterialisatie.VoerUitStramienEvent -= new DhReOperatieGeveldeelMaterialisatie.VoerUitStramien(DhConstructieDeel.VoerUitStramienEvent);
        mInDeLucht = 0;
      }
    }
  }
}
