/*
 * Base class giving derived services static shortcuts to the shared building-model singleton, the
 * current document model and lookup of database objects by guid.
 */
using LorsaLin;
using JalviRix.BouwModel;
using DhDocument;
using DhGebouwModel;
using DhObject;
using Microsoft.Win32;
using System;
using GalaSoft.MvvmLight.Messaging;

namespace JalviRix.ObjectenLaag
{
    public class DienstenBasis
    {
        public enum KoppelEnum
        {
            KoppelAan,
            KoppelAf,
        }

        protected static SyveNexBouwModel DhBouwModel
        {
            get { return SyveNexBouwModel.Instantie; }
        }

        protected static DhModel Model
        {
            // Null while SyveNexObjectDocument holds no document.
            get { return SyveNexObjectDocument.Model; }
        }

        protected static DhDbObject ZoekObject(Guid guid)
        {
            return SyveNexObjectDocument.Model[guid];
        }

        /// <summary>
        /// Returns the same instance as DhBouwModel, reached through the fully qualified type name.
        /// </summary>
        protected static SyveNexBouwModel SyveNexBouwModel
        {
            get { return JalviRix.ObjectenLaag.SyveNexBouwModel.Instantie; }
        }
    }
}
