using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DorviNo;
using TorleVel;

namespace DhGebouwModel
{
    #region Instantie

    /// <summary>
    /// Deze klasse stelt een instantie voor in het metamodel.
    /// Het doel van het metamodel is om goed bij te kunnen houden welke
    /// instanties bij welk metamodel horen.
    /// </summary>
    [ComVisible(false)]
    public class DhMetaInstantie
    {
        #region Data Members

        /// <summary>
        /// De naam van de instantie in kwestie.
        /// </summary>
        private string mNaamId;

        /// <summary>
        /// Het internal id van de instantie in kwestie.
        /// </summary>
        private Guid mInstantieId;

        /// <summary>
        /// Indicatie of deze non-geschept is en van belang bij definitie.
        /// </summary>
        private bool mIsBepalend;

        /// <summary>
        /// Lijst van meta-model id's, van waar deze instantie uit vervat zit.
        /// Kan meerdere keren voorkomen bij meerdere niveaus.
        /// </summary>
        private List<string> mBronMetaModelIds;

        /// <summary>
        /// Lijst van bron-instantie id's, van waar deze instantie uit vervat zit.
        /// Kan meerdere keren voorkomen bij meerdere niveaus.
        /// </summary>
        private DhBasisGuidLijst mBronInstantieIds;

        /// <summary>
        /// Index van de bron-instantie id's en meta-model id's, die defineert
        /// dat de instantie in kwestie deel is van het meta-model in kwestie.
        /// </summary>
        private int mDefinitieIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// Maakt een DhMetaInstantie
        /// </summary>
        public DhMetaInstantie()
        {
            // A definition index of -1 means no source defines this instance; this holds until
            // VoegBronToe gets a determining source.
            mNaamId = "";
            mInstantieId = Guid.Empty;
            mIsBepalend = false;
            mBronMetaModelIds = null;
            mBronInstantieIds = null;
            mDefinitieIndex = -1;
        }

        /// <summary>
        /// Maakt een nieuwe DhMetaInstantie met gegeven parameters
        /// </summary>
        /// <param name="_InstantieId">Het internal id van de instantie</param>
        /// <param name="_NaamId">De naam van de instantie</param>
        public DhMetaInstantie(Guid _InstantieId, string _NaamId)
        {
            mNaamId = _NaamId;
            mInstantieId = _InstantieId;
            mIsBepalend = false;
            mBronMetaModelIds = null;
            mBronInstantieIds = null;
            mDefinitieIndex = -1;
        }

        /// <summary>
        /// Maakt een nieuwe DhMetaInstantie met gegeven parameters
        /// </summary>
        /// <param name="_InstantieId">Het internal id van de instantie</param>
        /// <param name="_NaamId">De naam van de instantie</param>
        /// <param name="_IsBepalend">Indicatie of deze non-geschept is en van belang bij definitie</param>
        public DhMetaInstantie(Guid _InstantieId, string _NaamId, bool _IsBepalend)
        {
            mNaamId = _NaamId;
            mInstantieId = _InstantieId;
            mIsBepalend = _IsBepalend;
            mBronMetaModelIds = null;
            mBronInstantieIds = null;
            mDefinitieIndex = -1;
        }

        #endregion

        #region Properties

        /// <summary>
        /// De naam van de instantie.
        /// </summary>
        public string NaamId
        {
            get
            {
                return mNaamId;
            }
        }

        /// <summary>
        /// Het internal id van de instantie.
        /// </summary>
        public Guid InstantieId
        {
            get
            {
                return mInstantieId;
            }
        }

        /// <summary>
        /// De indicatie of de instantie non-geschept is en belangrijk is om te bepalen welke
        /// instantie nu bepalend is.
        /// </summary>
        public bool IsBepalend
        {
            get
            {
                return mIsBepalend;
            }
        }

        /// <summary>
        /// Id (filepath) van het meta-model dat deze instantie definieert.
        /// </summary>
        public string DefinierendMetaModel
        {
            get
            {
                // No determining source gives an empty string, not null.
                if (mDefinitieIndex == -1 || mBronMetaModelIds == null) return string.Empty;
                return mBronMetaModelIds[mDefinitieIndex];
            }
        }

        /// <summary>
        /// Id (GUID) van de instantie die deze instantie definieert.
        /// </summary>
        public Guid DefinierendeInstantie
        {
            get
            {
                // No determining source gives Guid.Empty.
                if (mDefinitieIndex == -1 || mBronInstantieIds == null) return Guid.Empty;
                return mBronInstantieIds[mDefinitieIndex];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Voeg een bron toe aan deze meta-instantie.
        /// </summary>
        /// <param name="MetaModelId">Id (filepath) van meta-model de instantie definieert.</param>
        /// <param name="InstantieId">Id (GUID) van instantie die deze instantie definieert</param>
        /// <param name="IsBepalend">Of MetaModelId de instantie definieert.</param>
        public void VoegBronToe(string MetaModelId, Guid InstantieId, bool IsBepalend)
        {
            // Both source lists are created together, so they always have the same length and one
            // index points into both.
            if (mBronMetaModelIds == null)
            {
                mBronMetaModelIds = new List<string>();
                mBronInstantieIds = new DhBasisGuidLijst();
                // When the lists are first created the definition index is reset as well, so it
                // can never point into lists that did not exist.
                mDefinitieIndex = -1;
            }

            mBronMetaModelIds.Add(MetaModelId);
            mBronInstantieIds.Add(InstantieId);
            // The last determining source added wins; for example, after sources A (determining)
            // and B (determining) the index is 1 and points to B.
            if (IsBepalend) mDefinitieIndex = mBronMetaModelIds.Count - 1;
        }

        /// <summary>
        /// Verwijder een meta-model.
        /// </summary>
        /// <param name="MetaModelId">Het meta-model dat weer verwijderd moet worden.</param>
        /// <returns>Het id van de broninstantie als dit de laatste bron was, anders Guid.Empty.</returns>
        public Guid VerwijderMetaModel(string MetaModelId)
        {
            // Guid.Empty is returned both when the model is not a source and when other sources
            // remain.
            Guid instantiesVerwijderen = Guid.Empty;
            if (mBronMetaModelIds == null) return instantiesVerwijderen;

            // Only the first occurrence of the model id is removed, even if it was added more than
            // once.
            int index = mBronMetaModelIds.IndexOf(MetaModelId);
            if (index < 0) return instantiesVerwijderen;

            // The source instance id is returned only when this was the last source, so the caller
            // knows the instance can go.
            if (mBronMetaModelIds.Count == 1)
                instantiesVerwijderen = mBronInstantieIds[index];

            mBronMetaModelIds.RemoveAt(index);
            mBronInstantieIds.RemoveAt(index);
            // Keep the definition index on the same source; for example, with index 2 and position
            // 0 removed, the index becomes 1. Removing the defining source leaves no definition.
            if (mDefinitieIndex == index) mDefinitieIndex = -1;
            else if (mDefinitieIndex > index) mDefinitieIndex--;
            return instantiesVerwijderen;
        }

        #endregion
    }

    #endregion
}
