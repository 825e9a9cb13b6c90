/*
 * Base for operations that run level by level over database partitions. A caller first calls
 * Initialiseer with the number of levels, which sets the starting level. Each subclass's
 * BewerkDatabase then handles the current level and calls UpdateCurDbNivo to choose the next one.
 * The three level fields carry this walk per instance, and GeefBestemming reads the current level.
 */
using System;
using System.Data.Common;
using DorviNo;
using DhDbData.MemoryDb;


namespace DhDbData.Opdrachten
{
    internal abstract class AldeRenOpdracht
    {
        protected Guid mOpdrachtId = Guid.NewGuid();
        /// <summary>
        /// 253 means the walk has not been initialised yet. GeefBestemming and UpdateCurDbNivo
        /// throw while the field still holds it.
        /// </summary>
        protected byte mCurDbpNivo = 253;  //(huidige) te bewerken partitie-nivo
        /// <summary>
        /// 255 means no fixed level, so Initialiseer starts the walk at 0 instead of at this value.
        /// </summary>
        protected byte mActieDbpNivo = 255;   //nivo waarop de opdracht (eerste fase) werkt
        protected byte mAantDbpNivo = 255;   //aantal te bewerken partitie-nivo's;
                                             //  maximaal mogelijke aantal

        internal byte GeefBestemming()
        {
            //praktische test
            if (mCurDbpNivo == 253)
            {
                throw new DhDbException("OPDR_GBEST_NIVO", DhDbLogSeverity.Level7,
                    "Bestemming (nivo) van opdracht is onbepaald", null);
            }
            return this.mCurDbpNivo;
        }


        /// <summary>
        /// Each call handles the level in mCurDbpNivo and is expected to advance it through
        /// UpdateCurDbNivo.
        /// </summary>
        internal abstract void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager);

        protected static bool MagModificeren(DhDbKluisDatabase DB)
        {
            return !DB.DbIsReadOnly;
        }

        internal Guid OpdrachtId
        {
            get { return this.mOpdrachtId; }
        }

        protected void UpdateCurDbNivo(DhDbFunctie Functie)
        {
            this.UpdateCurDbNivo(false, false, Functie);
        }


        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a found Lees or Bestaat ends the walk unless
        /// it is forced at level 0. Example with 3 levels and no fixed level: a miss goes from 0 to
        /// 1 to 2, and at 2 (mAantDbpNivo - 1) it jumps to 252. A hit at 0 jumps straight to 252,
        /// but with Force it goes on to 1. HealthCheck instead steps downward and jumps to 252 at
        /// the fixed level or at 0.
        /// </summary>
        protected void UpdateCurDbNivo(bool Gevonden, bool Force, DhDbFunctie Functie)
        {
            if (mCurDbpNivo == 253)
            {
                throw new DhDbException("OPDR_UPDNIV_NIVO", DhDbLogSeverity.Level7,
                    "CurDbNivo van opdracht is niet geinitialiseerd", null);
            }

            if (Functie == DhDbFunctie.HealthCheck)
            {
                if (this.mCurDbpNivo == this.mActieDbpNivo || this.mCurDbpNivo == 0)
                {
                    this.mCurDbpNivo = 252;
                }
                else
                {
                    this.mCurDbpNivo--;
                }
                return;
            }

            if (mCurDbpNivo == mActieDbpNivo || mCurDbpNivo == mAantDbpNivo - 1 ||
                (Functie == DhDbFunctie.Lees || Functie == DhDbFunctie.Bestaat) && Gevonden &&
                !(Force && mCurDbpNivo == 0))
            {
                mCurDbpNivo = 252;
            }
            else
            {
                mCurDbpNivo++;
            }
        }

        /// <summary>
        /// When a fixed level is set, the walk starts on it, and the first UpdateCurDbNivo call
        /// ends the walk because the current level equals mActieDbpNivo.
        /// </summary>
        internal virtual void Initialiseer(byte AantDbpNivo)
        {
            DhDbLog.LogAssert(AantDbpNivo > 0, "OPDR_INIT_NNIVO");

            this.mAantDbpNivo = AantDbpNivo;
            if (mActieDbpNivo == 255)
            {
                this.mCurDbpNivo = 0;
            }
            else
            {
                this.mCurDbpNivo = mActieDbpNivo;
            }
        }

        internal virtual void Beeindig()
        {
        }

        internal static void DisposeCommand(DbCommand DbCommand)
        {
            if (DbCommand != null)
            {
                try
                {
                    DbCommand.Dispose();
                }
                catch (Exception exc)
                {
                    // The exception is constructed but not thrown, so the caller continues after a
                    // failed Dispose.
                    new DhDbException("OPDR_DISPCOMM_FAAL", DhDbLogSeverity.Level8,
                            "Disposen DbCommand faalt", exc);
                }
            }
        }

        /// <summary>
        /// Clears parameter values so that a command kept for reuse holds no data from the previous
        /// call.
        /// </summary>
        protected static void WisParameters(DbCommand Command)
        {
            foreach (DbParameter param in Command.Parameters)
            {
                param.Value = null;
            }
        }
    } // AldeRenOpdracht

} // namespace
