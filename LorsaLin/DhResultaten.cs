/*
 * Holds an ordered list of DhResultaat objects as a DhBasisObject, with add, append, clear, count
 * and index access. The copy constructor and ContextCopy build a new list that holds the same
 * result instances. The Object property is a separate reference that neither copy path carries
 * over. ContextEquals and ContextReplace hand straight to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using LorsaLin;

namespace LorsaLin
{
    /// <summary>
    /// List of results; copies share the same result objects.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("76BF45E2-556B-46E0-995D-2562E37C1FCE")]
    public class DhResultaten : DhBasisObject
    {
        /// <summary>
        /// Starts with an empty list; the Object property starts as null.
        /// </summary>
        public DhResultaten()
        {
            mResultaten = new List<DhResultaat>();
        }

        /// <summary>
        /// The source list must not be null; its Object property is not taken over, so the new
        /// list's Object stays null.
        /// </summary>
        public DhResultaten(DhResultaten Object)
        {
            mResultaten = new List<DhResultaat>();
            for (int n = 0; n < Object.mResultaten.Count; n++)
            {
                // Shallow copy: both lists hold the same DhResultaat instances.
                mResultaten.Add(Object.mResultaten[n]);
            }
        }

        #region     ---  Property(s)  ---

        public object Object
        {
            get { return mObject; }
            set { mObject = value; }
        }
        #endregion

        #region     ---  Context members  ---

        /// <summary>
        /// Adds identity and parent on top of the list copy so the copy can stand in for this list;
        /// Object is still null in the copy.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhResultaten Copy = new DhResultaten(this);
            Copy.ObjectId = this.ObjectId;
            Copy.Ouder = this.Ouder;
            return Copy;
        }

        /// <summary>
        /// Adds no list-specific check to the base comparison.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            return base.ContextEquals(Obj);
        }

        /// <summary>
        /// No list-specific replacement happens here; the results list itself is left as it is.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            base.ContextReplace(Obj);
        }
        #endregion

        #region     ---  Members  ---

        /// <summary>
        /// Null and repeated results are accepted without any check.
        /// </summary>
        public void Add(DhResultaat Resultaat)
        {
            mResultaten.Add(Resultaat);
        }

        /// <summary>
        /// Reads the count on every pass, so adding a list to itself never ends.
        /// </summary>
        public void AddRange(DhResultaten AndereResultaten)
        {
            for (int n = 0; n < AndereResultaten.Count; n++)
            {
                this.mResultaten.Add(AndereResultaten[n]);
            }
        }

        public void Clear()
        {
            this.mResultaten.Clear();
        }

        public int Count
        {
            get { return this.mResultaten.Count; }
        }

        /// <summary>
        /// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the underlying
        /// List.
        /// </summary>
        public DhResultaat this[int index]
        {
            get { return this.mResultaten[index]; }
            set { this.mResultaten[index] = value; }
        }
        #endregion

        #region     ---  Private data  ---

        private List<DhResultaat> mResultaten;

        private object mObject;


        #endregion
    }
}
