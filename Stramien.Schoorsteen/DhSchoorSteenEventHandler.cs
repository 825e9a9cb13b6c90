/*
 * Builds chimney geometry for a recipe step. It reads the chimney instance from the runtime
 * variables and picks masonry or roof-penetration geometry from the instance's sub-object ids.
 * That geometry goes through a DhGeNabewerking post-processing pass, keyed by the instance's
 * CadCode and name, and the outcome is stored in the DhgUit variable. Every return path first sets
 * RuntimeData.Resultaat and then calls DhStackTrace.Pop with it, success included, so each exit
 * ends the stack trace the same way.
 */
using System;
using GalreLin;
using FenteNia;
using DhObject;
using DhGeometrieBewerkingen;
using DhGeometrie;
using LorsaLin;

namespace Stramien.Schoorsteen
{
    public class DhSchoorSteenEventHandler
    {
        internal static bool VoerUitStramienEvent(DhReRuntimeRecept RuntimeData)
        {
            DhGeGeometrie newVal = null;
            // A missing value and a value that is not a DhInstantie both become null through the
            // as-cast and end in the same failure.
            DhInstantie schoerstPipe = RuntimeData.Variabelen.GeefWaarde(DhReOperatieSchoorsteen.Instantie) as DhInstantie;
            if (schoerstPipe == null)
            {
                RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Melding = DhReOperatieSchoorsteen.Instantie + " variabele bevat geen instantie bij Schoorsteen operatie" };
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            // When neither sub-object id matches, the null start value comes back unchanged and
            // goes on as DhgAbstract.
            newVal = VoerUitStramien(newVal, schoerstPipe);

            DhGeNabewerking nabewerking = new DhGeNabewerking();
            nabewerking.DhgIn = null;
            nabewerking.DhgAbstract = newVal;
            nabewerking.CadCode = schoerstPipe.WriteWuidString();
            nabewerking.ObjectNaam = schoerstPipe.Naam;
            nabewerking.VerzamelbladMaken = false;
            nabewerking.Fixeren = false;
            RuntimeData.Resultaat = nabewerking.DoeHet();
            if (!RuntimeData.Resultaat.Resultaat)
            {
                // The message from DoeHet is kept and only extended, so the post-processing reason
                // stays visible.
                RuntimeData.Resultaat.Melding += " in geometrie nabewerken operatie";
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            newVal = nabewerking.DhgUit;
            // The output is looked up under the DhReOperatieGebouw.DhgUit key; a missing variable
            // is a failure, not a silent skip.
            DhReVariabele var = RuntimeData.Variabelen[DhReOperatieGebouw.DhgUit];
            if (var == null)
            {
                RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Melding = $"{DhReOperatieGebouw.DhgUit} variabele bestaat niet bij Gebouw operatie" };
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            if (!var.ControleerEnZetWaarde(newVal))
            {
                RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Melding = "Variabele " + var.Naam + " krijgt een niet-compatibele waarde" };
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }

        /// <summary>
        /// Masonry wins when both ids are present, because its test comes first; with neither id,
        /// the passed-in value is returned as is.
        /// </summary>
        public static DhGeGeometrie VoerUitStramien(DhGeGeometrie DhgUitWaarde, DhInstantie schoorsteen)
        {
            var deelObjecten = schoorsteen.GeefDeelObjectIds();
            if (deelObjecten.Contains(ODOPB.GemetseldeSchoorsteen))
            {
                var dhGemetseldeSchoorSteen = new DhSchoorsteen_gemetseld(schoorsteen);
                DhgUitWaarde = dhGemetseldeSchoorSteen.Geometrie;
            }
            else if (deelObjecten.Contains(BDSO.DakdoorvoerCompleet))
            {
                var dakdoorvoerSchoorsteen = new DhDakDoorvoerSchoorsteen(schoorsteen);
                DhgUitWaarde = dakdoorvoerSchoorsteen.Geometrie;
            }
            return DhgUitWaarde;
        }
    }
}
