/*
 * Keeps a shared stack of update settings: each new context stores five on/off flags and pushes
 * itself, disposing it pops the stack, and Top returns the innermost one, so nested using blocks
 * set flags for code that reads Top.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Geometrie
{
    public class DhUpdateContext : IDisposable
    {
        public DhUpdateContext(
            bool create3D = true,
            bool createSectionsAndViews = true,
            bool createDimensions = true,
            bool createBelemmeringAndOverstek = true,
            bool createRooms = true)
        {
            Create3D = create3D;
            CreateSectionsAndViews = createSectionsAndViews;
            CreateDimensions = createDimensions;
            CreateBelemmeringAndOverstek = createBelemmeringAndOverstek;
            CreateRooms = createRooms;
            Push();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag stops a second Dispose from popping a different, enclosing context.
            if (disposed)
                return;
            if (disposing)
                Pop();
            disposed = true;
        }

        public bool Create3D { get; set; }

        public bool CreateSectionsAndViews { get; set; }

        public bool CreateDimensions { get; set; }

        public bool CreateBelemmeringAndOverstek { get; set; }

        public bool CreateRooms { get; set; }

        protected void Pop()
        {
            // Removes the last entry whatever it is, so contexts must be disposed in reverse order
            // of creation; on an empty stack RemoveAt(-1) throws.
            mStack.RemoveAt(mStack.Count - 1);
        }

        protected void Push()
        {
            mStack.Add(this);
        }

        public static DhUpdateContext Top()
        {
            // Gives null when no context is open, so callers must handle that case.
            return mStack.Count == 0 ? null : mStack.Last();
        }

        private static List<DhUpdateContext> mStack = new List<DhUpdateContext>();
        private bool disposed = false;
    }
}
