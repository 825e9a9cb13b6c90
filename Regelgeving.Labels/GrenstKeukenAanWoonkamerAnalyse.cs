/*
 * Decides from room names alone whether the kitchen adjoins the living room. The constructor
 * collects the living function's rooms the same way as the usable-space analysis. The check first
 * accepts one room whose name holds both "woonkamer" and "keuken", then searches the constructions
 * around the first room named "woonkamer" for a room whose name holds "keuken".
 */
using Common.Logging;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Labels
{
    public class GrenstKeukenAanWoonkamerAnalyse
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<GrenstKeukenAanWoonkamerAnalyse>();

        private DhInstantiesModel mModel;
        private VerdiepingAnalyse mVerdiepingAnalyse;
        private DhInstantie mWoonfunctie;
        private List<DhInstantie> mRuimtes;

        public GrenstKeukenAanWoonkamerAnalyse(DhInstantiesModel model)
        {
            mModel = model;
            mWoonfunctie = AnalyseCommon.GeefWoonFunctie(model);
            mVerdiepingAnalyse = new VerdiepingAnalyse(model);
            // Without a living function mRuimtes stays empty and GrentKeukenAanWoonkamer returns false.
            if (mWoonfunctie == null)
            {
                m_Logger.Error("Probleem bij keuken-analyse: geen woonfunctie gevonden");
                mRuimtes = new List<DhInstantie>();
                return;
            }

            mRuimtes = model.GeefRuimtegroepSubRuimtegroepen(mWoonfunctie.ObjectId).Cast<Guid>().SelectMany(ruimteGroepId => model.GeefRuimtegroepRuimtes(ruimteGroepId).Cast<Guid>()).Select(model.GeefInstantie).ToList();
        }

        public bool GrentKeukenAanWoonkamer()
        {
            // A combined room such as "Woonkamer/Keuken" passes here because the names are
            // compared in lower case.
            if (mRuimtes.Any(ruimte => GeefNaamLowerCase(ruimte).Contains("woonkamer") && GeefNaamLowerCase(ruimte).Contains("keuken")))
            {
                return true;
            }

            // Only the first living room is examined; any further room named "woonkamer" is
            // ignored.
            var woonkamer = mRuimtes.FirstOrDefault(ruimte => GeefNaamLowerCase(ruimte).Contains("woonkamer"));
            if (woonkamer != null)
            {
                // The living room itself is among each construction's rooms, but it cannot match
                // "keuken" here because that case already returned true above.
                if (mModel.GeefRuimteConstructies(woonkamer.ObjectId).Cast<Guid>().ToList().Any(constructieId => mModel.GeefConstructieRuimtes(constructieId).Cast<Guid>().Any(ruimteId => GeefNaamLowerCase(mModel.GeefInstantie(ruimteId)).Contains("keuken"))))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the "naam" item when it is a string, else Naam, else "", so the result is never
        /// null and matching ignores case.
        /// </summary>
        private static string GeefNaamLowerCase(DhInstantie instantie) => ((instantie.Items["naam"]?.Waarde as string) ?? instantie.Naam ?? "").ToLowerInvariant();
    }
}
