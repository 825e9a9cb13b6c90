/*
 * Walks every general object record in the in-memory object set and checks its definition
 * reference against its class's template flag and its own object type. Each violation adds one to
 * AantError and is logged under its own code. Objects whose class base has a source reference in a
 * template are only checked for agreement between the internal flag and an empty id. All other
 * objects must have a reference exactly when they are instance-definition or instance-placement
 * objects, and that reference must resolve in this set when flagged internal and must not resolve
 * when external. HcNaam, ExtraLogInfo and DB are not read.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    class AldeRenChDefinitieRefsVanAlgObjecten
    {
        /// <summary>
        /// Health check whose MemDbpManager supplies the object set that is scanned; set once by
        /// the constructor.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;

        internal AldeRenChDefinitieRefsVanAlgObjecten(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        /// <summary>
        /// AantError is added to rather than reset. One object can add two errors: a wrong-type
        /// reference, plus an unresolved or wrongly resolved one.
        /// </summary>
        internal void CheckDefinitieRefsVanAlgObjecten(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {

            DhDbAlgObjectRec AORec;
            string AlgObjStr;

            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> de in this.HC.MemDbpManager.AlgObjectSet.DHash)
            {
                AORec = de.Value;
                AlgObjStr = AORec.MaakAlgObjStrMetType();

                // In the template case the valid pairings are internal with an empty id, or
                // external with a non-empty id. For example, an object flagged internal that still
                // carries an id is reported.
                if (AORec.GeefKlasseRec().KlasseBasisRec.HeeftInSjabloonEenBronReferentie)
                {
                    if (AORec.DefinitieBouwobjectIsIntern && AORec.DefinitieBouwobjectId != Guid.Empty)
                    {
                        AantError++;
                        DhDbLog.LogError("CHDFRFVAO_CHDFRFVAO_SJBRREFINTRN", DhDbLogSeverity.Error,
                            AlgObjStr + " kan evt. in sjabloon worden gebruikt, maar heeft bron-referentie en is toch als intern-refererend gemarkeerd"
                            );
                    }
                    else if (!AORec.DefinitieBouwobjectIsIntern && AORec.DefinitieBouwobjectId == Guid.Empty)
                    {
                        AantError++;
                        DhDbLog.LogError("CHDFRFVAO_CHDFRFVAO_SJNBRREFEXTRN", DhDbLogSeverity.Error,
                            AlgObjStr + " kan evt. in sjabloon worden gebruikt, maar heeft geen bron-referentie en is toch als extern-refererend gemarkeerd"
                            );
                    }
                }
                else
                {
                    DhDbAlgObjectRec DefinitieAORec;

                    // An empty id is only an error for the two instance types. For any other type
                    // it is accepted as is.
                    if (AORec.DefinitieBouwobjectId == Guid.Empty)
                    {   // geen definitie-referentie
                        if (AORec.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject
                         || AORec.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject)
                        {   // is wel problematisch
                            AantError++;
                            DhDbLog.LogError("CHDFRFVAO_CHDFRFVAO_IBONODF", DhDbLogSeverity.Error,
                                "Instantie-BO " + AlgObjStr + " heeft geen definitie-referentie"
                                );
                        }
                        // With no reference there is nothing to resolve, so the remaining checks
                        // are skipped.
                        continue;
                    }
                    // Looks the id up in the same set being iterated. If the id is absent,
                    // DefinitieAORec stays null, and the later checks rely on that.
                    this.HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(AORec.DefinitieBouwobjectId, out DefinitieAORec);

                    string DefIdStr;
                    // For the log text, a reference that does not resolve falls back to its raw
                    // Guid string.
                    if (DefinitieAORec == null)
                    {
                        DefIdStr = AORec.DefinitieBouwobjectId.ToString();
                    }
                    else
                    {
                        DefIdStr = DefinitieAORec.MaakAlgObjStrMetType();
                    }

                    // Only reached with a non-empty id. The type error is reported, but checking
                    // continues so the reference itself is still validated.
                    if (AORec.AlgObjectType != DhDbAlgObjectType.InstantieDefinitieBouwobject
                     && AORec.AlgObjectType != DhDbAlgObjectType.InstantiePlaatsingBouwobject
                     )
                    {   // type kan geen definitie-referentie hebben
                        AantError++;
                        DhDbLog.LogError("CHDFRFVAO_CHDFRFVAO_NIBOMTDF", DhDbLogSeverity.Error,
                            "AlgObject " + AlgObjStr + " van type " + AORec.AlgObjectType.ToString() + " heeft toch een definitie-referentie: "
                            + DefIdStr
                            );
                    }

                    // An internal reference must resolve to an existing record in this set.
                    if (AORec.DefinitieBouwobjectIsIntern)
                    {   // interne ref moet resolven op te definity-referentie moet bestaan
                        if (DefinitieAORec == null)
                        {
                            AantError++;
                            DhDbLog.LogError("CHDFRFVAO_CHDFRFVAO_DEFNTXST", DhDbLogSeverity.Error,
                                "AlgObject " + AlgObjStr + " heeft niet-bestaande interne definitie-referentie: "
                                + DefIdStr
                                );
                        }
                        else
                        {
                            // A resolved target also has to pass KanEbosHebben. Otherwise the
                            // target has the wrong object type.
                            if (!DefinitieAORec.KanEbosHebben())
                            {   // definitie heeft het verkeerde object type
                                AantError++;
                                DhDbLog.LogError("CHDFRFVAO_CHDFRFVAO_DEFTPERR", DhDbLogSeverity.Error,
                                    "AlgObject " + AlgObjStr + " heeft definitie-referentie " + DefIdStr
                                    + " met fout type " + DefinitieAORec.AlgObjectType.ToString()
                                    );
                            }
                        }
                    }
                    else
                    {   // externe ref mag niet intern bestaan
                        // A reference flagged external must not resolve here. A target found in
                        // this set is reported as an error.
                        if (DefinitieAORec != null)
                        {
                            AantError++;
                            DhDbLog.LogError("CHDFRFVAO_CHDFRFVAO_DEFXST", DhDbLogSeverity.Error,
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
