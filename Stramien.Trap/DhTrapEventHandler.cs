/*
 * Runs a stair operation inside a recipe runtime. VoerUitStramienEvent reads the instance variable
 * and has VoerUitStramien build raw geometry. It then post-processes that geometry with
 * DhGeNabewerking and stores the result in the DhgUit variable. Each return path sets
 * RuntimeData.Resultaat and calls DhStackTrace.Pop first, so the trace is popped exactly once per
 * call, on success or failure.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using FenteNia;
using LorsaLin;
using Stramien.Geometrie;

namespace Stramien.Trap
{
    public class DhTrapEventHandler { 
        //*****************************************************************************************************
        //*****************************************************************************************************
        internal static bool VoerUitStramienEvent(DhReRuntimeRecept RuntimeData)
        {
             DhGeGeometrie abs = null;

            // A missing or non-DhInstantie value gives null here, and the step then fails.
            DhInstantie obj = RuntimeData.Variabelen.GeefWaarde(DhReOperatieTrap.Instantie) as DhInstantie;
            if (obj == null)
            {
                RuntimeData.Resultaat = new DhResultaat(){
                    Resultaat = false, 
                    Melding = DhReOperatieTrap.Instantie + " variabele bevat geen instantie bij Trap operatie"};
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            // abs is still null at this point, so it only holds geometry if VoerUitStramien
            // returns some.
            abs = VoerUitStramien(abs, obj);

            DhGeNabewerking dhgeb = new DhGeNabewerking();
            // The post-processor gets no input geometry, only the abstract one, identified by the
            // instance's WUID string and name, with both flags switched off.
            dhgeb.DhgIn = null;
            dhgeb.DhgAbstract = abs;
            dhgeb.CadCode = obj.WriteWuidString();
            dhgeb.ObjectNaam = obj.Naam;
            dhgeb.VerzamelbladMaken = false;
            dhgeb.Fixeren = false;

            RuntimeData.Resultaat = dhgeb.DoeHet();

            if (!RuntimeData.Resultaat.Resultaat)
            {
                // The post-processor's own message is kept and only given context, so the original
                // failure reason survives.
                RuntimeData.Resultaat.Melding += " in geometrie nabewerken operatie";
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            abs = dhgeb.DhgUit;

            // The output is looked up under the Gebouw operation's DhgUit name, so the recipe must
            // declare that variable even for this stair step.
            DhReVariabele var = RuntimeData.Variabelen[DhReOperatieGebouw.DhgUit];
            if (var == null)
            {
                RuntimeData.Resultaat = new DhResultaat(){
                    Resultaat = false, 
                    Melding = DhReOperatieGebouw.DhgUit + " variabele bestaat niet bij Gebouw operatie"};
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            // This fails when the variable's declared type does not accept the geometry.
            if (!var.ControleerEnZetWaarde(abs))
            {
                RuntimeData.Resultaat = new DhResultaat(){
                    Resultaat = false, 
                    Melding = "Variabele " + var.Naam + " krijgt een niet-compatibele waarde"};
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            // On success, Resultaat still holds the post-processor's result.
            DhStackTrace.Pop(RuntimeData.Resultaat, null);
            return true;
        }
        //*****************************************************************************************************
        //*****************************************************************************************************
        public static DhGeGeometrie VoerUitStramien(DhGeGeometrie DhgUitWaarde, DhInstantie trap)
        {
            // Every instance is handled as a DhTrap_Steektrap.
            DhTrap dhtrap = new DhTrap_Steektrap(trap);
            if (dhtrap != null)
            {
                DhGeGeometrie dhggeom = new DhGeGeometrie();
                // MaakGeometrie fills a fresh DhGeGeometrie, and its return value replaces
                // whatever was passed in.
                DhgUitWaarde = dhtrap.MaakGeometrie(dhggeom);
            }

            return DhgUitWaarde;
        }
        //*****************************************************************************************************
        //*****************************************************************************************************
    }
}
