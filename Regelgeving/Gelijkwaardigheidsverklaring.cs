using System;

namespace Regelgeving
{
    /// <summary>
    /// Object dat alle relevante gegevens van een gelijkwaardigheidsverklaring bevat.
    /// </summary>
    public class Gelijkwaardigheidsverklaring
    {
        /// <summary>
        /// The getters and setters hold no validation or logic; any value, including null, is kept
        /// exactly as assigned.
        /// </summary>
        private Guid mObjectId;
        private String mObjectNaam;
        private String mDocumentNummer;
        private String mTitel;
        private String mVerklaringType;

        /// <summary>
        /// Standaard constructor voor het object Gelijkwaardigheidsverklaring.
        /// </summary>
        public Gelijkwaardigheidsverklaring()
        {
            // All fields start as Guid.Empty or String.Empty, never null, so a fresh declaration
            // can be read or compared without null checks until a setter assigns null.
            mObjectId = Guid.Empty;
            mObjectNaam = String.Empty;
            mDocumentNummer = String.Empty;
            mTitel = String.Empty;
            mVerklaringType = String.Empty;
        }

        /// <summary>
        /// Het id van het object waarop deze verklaring van toepassing is.
        /// </summary>
        public Guid ObjectId
        {
            // Guid.Empty means the declaration is not yet linked to any object in the model.
            get { return mObjectId; }
            set { mObjectId = value; }
        }

        /// <summary>
        /// De naam van het object.
        /// </summary>
        public String ObjectNaam
        {
            get { return mObjectNaam; }
            set { mObjectNaam = value; }
        }

        /// <summary>
        /// Het documentnummer van de verklaring.
        /// </summary>
        public String Documentnummer
        {
            get { return mDocumentNummer; }
            set { mDocumentNummer = value; }
        }

        /// <summary>
        /// De titel van de verklaring.
        /// </summary>
        public String Titel
        {
            get { return mTitel; }
            set { mTitel = value; }
        }

        /// <summary>
        /// Het verklaring type.
        /// </summary>
        public String VerklaringType
        {
            get { return mVerklaringType; }
            set { mVerklaringType = value; }
        }
    }
}
