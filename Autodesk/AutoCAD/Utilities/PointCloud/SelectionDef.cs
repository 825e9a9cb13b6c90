/*
 * Owns one native PointCloudSelectionDef block: each constructor allocates it and constructs it in
 * place, and destroy destructs and frees it, reached only through Dispose. InitClass and
 * InitIntensity write ranges into the block, GetType reads its kind back as a SelType, and Imp
 * hands the raw pointer to native callers. Equality compares which block two wrappers own, not
 * what the blocks contain.
 */
using System;
using AmberCore.LidarAccessAPI.Core;

namespace Autodesk.AutoCAD.Utilities.PointCloud
{
    public class SelectionDef : IDisposable
    {

        /// <summary>
        /// Null after destroy, or when allocation returned null.
        /// </summary>
        unsafe PointCloudSelectionDef* m_imp;

        /// <summary>
        /// The copy allocates its own block and fills it through ConstructSelectionDef from src's
        /// block, rather than reusing src's pointer.
        /// </summary>
        public unsafe SelectionDef(SelectionDef src)
        {
            m_imp = (PointCloudSelectionDef*) Module1.AllocateMemory(56);
            try
            {
                // If allocation returned null, construction is skipped and m_imp stays null.
                if (null != m_imp)
                    m_imp = Module1.ConstructSelectionDef(m_imp, src.m_imp);
            }
            catch
            {
                // Frees the block when construction throws, then rethrows the original exception.
                Module1.FreeMemory(m_imp);
                throw;
            }
        }
        /// <summary>
        /// The caller keeps ownership of sd; this wrapper allocates a separate block of its own.
        /// </summary>
        public unsafe SelectionDef(PointCloudSelectionDef* sd)
        {
            m_imp = (PointCloudSelectionDef*) Module1.AllocateMemory(56);
            try
            {
                if (null != m_imp)
                    m_imp = Module1.ConstructSelectionDef(m_imp, sd);
            }
            catch
            {
                Module1.FreeMemory(m_imp);
                throw;
            }
        }
        public unsafe SelectionDef()
        {
            m_imp = (PointCloudSelectionDef*) Module1.AllocateMemory(56);
            try
            {
                if (null != m_imp)
                    m_imp = Module1.ConstructSelectionDef(m_imp);
            }
            catch
            {
                Module1.FreeMemory(m_imp);
                throw;
            }
        }

        private unsafe void destroy()
        {
            PointCloudSelectionDef* ptr = this.m_imp;
            if (ptr != null)
            {
                // Destructs before freeing, then nulls m_imp so a second Dispose finds nothing to
                // release.
                Module1.DestructSelectionDef(ptr);
                Module1.FreeMemory(ptr);
                this.m_imp = null;
            }
        }        

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe bool op_Equality(SelectionDef other)
        {
            // Pointer identity: two wrappers copied from the same source own different blocks and
            // so compare unequal even with equal contents.
            return this.m_imp == other.m_imp;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe bool op_Inequality(SelectionDef other)
        {            
            return this.m_imp != other.m_imp;
        }

        /// <summary>
        /// The byte bounds, for example 2 and 6, go straight to the native block.
        /// </summary>
        public unsafe void InitClass(byte minC, byte maxC)
        {
            Module1.SetClassRange(this.m_imp, minC, maxC);
        }

        public unsafe void InitIntensity(float minI, float maxI)
        {
            Module1.SetIntensityRange(this.m_imp, minI, maxI);
        }


        public unsafe SelType GetType()
        {
            SelType type;
            // Native codes 1 to 8 map in order onto the SelType values; any other code, such as 0
            // or 9, yields eUnknown.
            switch ((int)Module1.GetSelectionType(this.m_imp))
            {
                case 1:
                    type = SelType.ePolygon;
                    break;

                case 2:
                    type = SelType.eBox;
                    break;

                case 3:
                    type = SelType.eProximity;
                    break;

                case 4:
                    type = SelType.eCircle;
                    break;

                case 5:
                    type = SelType.eSphere;
                    break;

                case 6:
                    type = SelType.eElevation;
                    break;

                case 7:
                    type = SelType.eIntensity;
                    break;

                case 8:
                    type = SelType.eClassification;
                    break;

                default:
                    type = SelType.eUnknown;
                    break;
            }
            return type;
        }

        /// <summary>
        /// The pointer stays owned by this object and must not be used after Dispose, which frees
        /// it.
        /// </summary>
        public unsafe PointCloudSelectionDef* Imp()
        {
            return this.m_imp;
        }

        #region IDisposable Members
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                destroy();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
