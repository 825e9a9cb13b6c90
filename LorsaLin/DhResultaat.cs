/*
 * Carries the outcome of one operation: a success flag, a message, an optional related object and
 * that object's id. The constructors pick the starting state. The parameterless and bool forms
 * leave the message empty and the object null, while the string forms mark failure. Copy builds a
 * new instance through the copy constructor, and Dump prints every field to the console.
 */
using System;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    /// <summary>
    /// COM result object; defaults to success with an empty message.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("573D5119-5219-438B-BD7D-188ACBDA72E2")]
    public class DhResultaat : IDhBasis.IDhResultaat
    {
        public DhResultaat()
        {
            mResultaat  = true;
            mFout       = "";
            mObject     = null;
            // Every constructor except the copy constructor starts with Guid.Empty; only the
            // ObjectId setter changes it afterwards.
            mObjectId   = Guid.Empty;
        }

        /// <summary>
        /// Shares the referenced object; only the message text is copied.
        /// </summary>
        public DhResultaat(DhResultaat Object)
        {
            mResultaat  = Object.mResultaat;
            // Throws if the source message is null.
            mFout       = string.Copy(Object.mFout);
            mObject     = Object.mObject;
            mObjectId   = Object.mObjectId;
        }

        /// <summary>
        /// A false flag here still leaves the message empty, so a failure made this way carries no
        /// text.
        /// </summary>
        public DhResultaat(bool GingGoed)
        {
            mResultaat = GingGoed;
            mFout       = "";
            mObject     = null;
            mObjectId   = Guid.Empty;
        }

        /// <summary>
        /// A message alone always means failure.
        /// </summary>
        public DhResultaat(string Melding)
        {
            mResultaat  = false;
            mFout       = Melding;
            mObject     = null;
            mObjectId   = Guid.Empty;
        }

        /// <summary>
        /// Works like the message-only form but also keeps the object involved in the failure; its
        /// id stays Guid.Empty until set.
        /// </summary>
        public DhResultaat(string Melding, object FoutObject)
        {
            mResultaat  = false;
            mFout       = Melding;
            mObject     = FoutObject;
            mObjectId   = Guid.Empty;
        }

        #region     ---  Properties  ---

        public bool Resultaat
        {
            get { return mResultaat; }
            set { mResultaat = value; }
        }

        public string Melding
        {
            get { return mFout; }
            set { mFout = value; }
        }

        public object Object
        {
            get { return mObject; }
            set { mObject = value; }
        }

        public System.Guid ObjectId
        {
            get { return mObjectId; }
            set { mObjectId = value; }
        }

        #endregion

        #region     ---  Methodes  ---

        /// <summary>
        /// Returns object rather than DhResultaat, so callers must cast the result back.
        /// </summary>
        public object Copy()
        {
            return new DhResultaat(this);
        }

        public void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhResultaat");
            System.Console.Write("Resultaat: ");
            System.Console.WriteLine(this.mResultaat);
            System.Console.Write("Fout: ");
            System.Console.WriteLine(this.mFout);
            System.Console.Write("Fout Object: ");
            // A null object prints as Onbekend instead of calling ToString on null.
            if (this.mObject == null)
            {
                System.Console.WriteLine("Onbekend");
            }
            else
            {
                System.Console.WriteLine(this.mObject.ToString());
            }
            System.Console.Write("Object Id: ");
            System.Console.WriteLine(this.mObjectId.ToString());
        }

        #endregion

        #region     ---  Private Data  ---

        /// <summary>
        /// mFout backs the Melding property and mObject backs the Object property.
        /// </summary>
        private bool            mResultaat;
        private string          mFout;
        private object          mObject;
        private System.Guid     mObjectId;

        #endregion
    }
}
