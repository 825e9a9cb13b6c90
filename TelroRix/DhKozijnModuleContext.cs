using System;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Context that controls which parts of a module are created. Contexts are kept on a stack;
    /// disposing a context pops the most recent one off the stack.
    /// </summary>
    public class DhKozijnModuleContext : IDisposable
    {
        public DhKozijnModuleContext()
        {
            Create3D = true;
            Create2D5 = true;
            CreateSectionsAndViews = true;
            CreateDimensions = true;
        }

        #region Stack operations

        /// <summary>
        /// Returns null when nothing has been pushed, so callers must check.
        /// </summary>
        public static DhKozijnModuleContext Top()
        {
            // If nothing on the stack, return null
            if (mStack.Count == 0)
                return null;

            // Otherwise return the most recent item that was pushed onto the stack
            return mStack.Last<DhKozijnModuleContext>();
        }

        protected void Pop()
        {
            // Removes the last entry whatever it is, so contexts must be disposed in reverse push
            // order; on an empty stack RemoveAt(-1) throws ArgumentOutOfRangeException.
            mStack.RemoveAt((mStack.Count - 1));
        }

        /// <summary>
        /// The constructor never calls this; a derived class must push itself before Top can return
        /// it.
        /// </summary>
        protected void Push()
        {
            mStack.Add(this);
        }

        /// <summary>
        /// One static list shared by every context in the process.
        /// </summary>
        private static List<DhKozijnModuleContext> mStack = new List<DhKozijnModuleContext>();
        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); 
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose returns here, so each context pops at most one entry.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Pop ourselves off the stack when we go out of scope.
                Pop();
            }

            disposed = true;
        }

        /// <summary>
        /// Specifies whether or not to create the 3D
        /// </summary>
        public bool Create3D { get; protected set; }

        /// <summary>
        /// Specifies whether or not to create the 2D5
        /// </summary>
        public bool Create2D5 { get; protected set; }

        /// <summary>
        /// Specifies whether or not to create section line aspects and open symbol blocks 
        /// </summary>
        public bool CreateSectionsAndViews { get; protected set; }


        /// <summary>
        /// Specifies whether or not to create dimensions
        /// </summary>
        public bool CreateDimensions { get; protected set; }

        private bool disposed = false;
    }
}
