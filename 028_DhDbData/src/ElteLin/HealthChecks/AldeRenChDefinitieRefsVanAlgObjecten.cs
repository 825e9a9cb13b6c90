using System;
using System.Collections.Generic;
using DorviNo;
using ElteLin.MemoryDb;
using ElteLin.Gegevens;
using ElteLin.Opdrachten;

namespace ElteLin.HealthChecks
{
    /// <summary>
    /// Health check over every AlgObject in the in-memory store, validating its definition
    /// reference against its class template flag, its own type, and whether the target exists
    /// internally.
    /// </summary>
    class AldeRenChDefinitieRefsVanAlgObjecten
    {
        internal AldeRenOpdrachtHealthCheck HC;

        internal AldeRenChDefinitieRefsVanAlgObjecten(AldeRenOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        /// <summary>
        /// Each problem found adds one to AantError and logs one error; the method never resets
        /// AantError. HcNaam, ExtraLogInfo and DB are not used here.
        /// </summary>
        internal void CheckDefinitieRefsVanAlgObjecten(string HcNaam, ref int AantError, ref string ExtraLogInfo, AldeRenKluisDatabase DB)
        {

            AldeRenAlgObjectRec AORec;
            string AlgObjStr;

            foreach (KeyValuePair<Guid, AldeRenAlgObjectRec> de in this.HC.MemDbpManager.AlgObjectSet.DHash)
            {
                AORec = de.Value;
                AlgObjStr = AORec.MaakAlgObjStrMetType();

                // Classes that may be used in a template follow a different rule: the internal
                // flag must be the opposite of having a source reference, so a non-empty id must
                // be external and an empty id must be internal.
                if (AORec.GeefKlasseRec().KlasseBasisRec.HeeftInSjabloonEenBronReferentie)
                {
                    if (AORec.DefinitieBouwobjectIsIntern && AORec.DefinitieBouwobjectId != Guid.Empty)
                    {
                        AantError++;
                        AldeRenLog.LogError("CHDFRFVAO_CHDFRFVAO_SJBRREFINTRN", AldeRenLogSeverity.Error,
                            AlgObjStr + " kan evt. in sjabloon worden gebruikt, maar heeft bron-referentie en is toch als intern-refererend gemarkeerd"
                            );
                    }
                    else if (!AORec.DefinitieBouwobjectIsIntern && AORec.DefinitieBouwobjectId == Guid.Empty)
                    {
                        AantError++;
                        AldeRenLog.LogError("CHDFRFVAO_CHDFRFVAO_SJNBRREFEXTRN", AldeRenLogSeverity.Error,
                            AlgObjStr + " kan evt. in sjabloon worden gebruikt, maar heeft geen bron-referentie en is toch als extern-refererend gemarkeerd"
                            );
                    }
                }
                else
                {
                    AldeRenAlgObjectRec DefinitieAORec;

                    // An empty id is acceptable for any type except the two instance types, which
                    // require a definition.
                    if (AORec.DefinitieBouwobjectId == Guid.Empty)
                    {   // geen definitie-referentie
                        if (AORec.AlgObjectType == AldeRenAlgObjectType.InstantieDefinitieBouwobject
                         || AORec.AlgObjectType == AldeRenAlgObjectType.InstantiePlaatsingBouwobject)
                        {   // is wel problematisch
                            AantError++;
                            AldeRenLog.LogError("CHDFRFVAO_CHDFRFVAO_IBONODF", AldeRenLogSeverity.Error,
                                "Instantie-BO " + AlgObjStr + " heeft geen definitie-referentie"
                                );
                        }
                        // Skips the remaining checks, since there is no reference to resolve.
                        continue;
                    }
                    // A failed lookup leaves DefinitieAORec null, which the checks below treat as
                    // a dangling reference.
                    this.HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(AORec.DefinitieBouwobjectId, out DefinitieAORec);

                    // The log text uses the resolved object description when it exists, otherwise
                    // the raw Guid.
                    string DefIdStr;
                    if (DefinitieAORec == null)
                    {
                        DefIdStr = AORec.DefinitieBouwobjectId.ToString();
                    }
                    else
                    {
                        DefIdStr = DefinitieAORec.MaakAlgObjStrMetType();
                    }

                    // This type check is independent of the internal/external checks below, so one
                    // object can be counted more than once.
                    if (AORec.AlgObjectType != AldeRenAlgObjectType.InstantieDefinitieBouwobject
                     && AORec.AlgObjectType != AldeRenAlgObjectType.InstantiePlaatsingBouwobject
                     )
                    {   // type kan geen definitie-referentie hebben
                        AantError++;
                        AldeRenLog.LogError("CHDFRFVAO_CHDFRFVAO_NIBOMTDF", AldeRenLogSeverity.Error,
                            "AlgObject " + AlgObjStr + " van type " + AORec.AlgObjectType.ToString() + " heeft toch een definitie-referentie: "
                            + DefIdStr
                            );
                    }

                    // An internal reference must resolve within this store to an object that can
                    // have instances.
                    if (AORec.DefinitieBouwobjectIsIntern)
                    {   // interne ref moet resolven op te definity-referentie moet bestaan
                        if (DefinitieAORec == null)
                        {
                            AantError++;
                            AldeRenLog.LogError("CHDFRFVAO_CHDFRFVAO_DEFNTXST", AldeRenLogSeverity.Error,
                                "AlgObject " + AlgObjStr + " heeft niet-bestaande interne definitie-referentie: "
                                + DefIdStr
                                );
                        }
                        else
                        {
                            if (!DefinitieAORec.KanEbosHebben())
                            {   // definitie heeft het verkeerde object type
                                AantError++;
                                AldeRenLog.LogError("CHDFRFVAO_CHDFRFVAO_DEFTPERR", AldeRenLogSeverity.Error,
                                    "AlgObject " + AlgObjStr + " heeft definitie-referentie " + DefIdStr
                                    + " met fout type " + DefinitieAORec.AlgObjectType.ToString()
                                    );
                            }
                        }
                    }
                    else
                    {   // externe ref mag niet intern bestaan
                        // An external reference points outside this store, so finding the id here
                        // counts as an inconsistency.
                        if (DefinitieAORec != null)
                        {
                            AantError++;
                            AldeRenLog.LogError("CHDFRFVAO_CHDFRFVAO_DEFXST", AldeRenLogSeverity.Error,
                                "AlgObject " + AlgObjStr + " heeft toch intern bestaande externe definitie-referentie: "
                                + DefIdStr
                                );
                        }
                    }
                }
            }
        }

    }
}
