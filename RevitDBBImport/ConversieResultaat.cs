/*
 * Holds the outcome of converting one source item into a Revit element type, room or area record,
 * filled region type or line. Each typed constructor sets the success flag from a null check on
 * one argument and records the kind in the type property. Only on success does it store the
 * converted value with its Wuid and any extra data. Callers read type to pick the getter that
 * carries the value; the fields for other kinds stay null. Cancellation, variant types, instance
 * ids and the formula flag are adjusted after construction through their own members.
 */
using System;
using System.Collections.Generic;
using BimLayerContour = DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw;
using RoomData = DhRevitDBBCommon.RoomArea.DhRvRoomAreaData.RoomData;
using AreaData = DhRevitDBBCommon.RoomArea.DhRvRoomAreaData.AreaData;

namespace RevitDBBImport
{
    /// <summary>
    /// One instance per converted item. The success and cancel flags stay mutable after
    /// construction. The converted objects are fixed by the constructor, except FamilySymbol, which
    /// also has a setter.
    /// </summary>
    public class ConversieResultaat
    {
        /// <summary>
        /// Tells which getter holds the converted value. FamilySymbol is the first member, value 0,
        /// so a result whose mResType was never assigned also reads as FamilySymbol.
        /// </summary>
        public enum ResultaatType
        {
            FamilySymbol,
            WallType,
            RoofType,
            FloorType,
            ToposolidType,
            CeilingType,
            RegionType,
            LineType,
            RoomData,
            AreaData,
            ElementType,
            /// <summary>
            /// Alias with the same underlying value as FamilySymbol, so a comparison against either
            /// name matches the same results.
            /// </summary>
            Familytype = FamilySymbol,
        }


        /// <summary>
        /// Default result: not succeeded and typed as FamilySymbol. All converted values are null
        /// and the string fields are empty.
        /// </summary>
        public ConversieResultaat()
        {
            m_ConversieGelukt = false;
            this.mResType = ResultaatType.FamilySymbol;
        }

        /// <summary>
        /// Convenience form that passes an empty catalog name, entry and content to the full
        /// FamilySymbol constructor.
        /// </summary>
        public ConversieResultaat(Autodesk.Revit.DB.FamilySymbol famSym, string Wuid) : this(famSym, Wuid, string.Empty, string.Empty, string.Empty) { }

        public ConversieResultaat(Autodesk.Revit.DB.FamilySymbol famSym, string Wuid,
            string RevitTypeCatalogName, string RevitTypeEntry, string RevitTypeContent)
        {
            // m_ConversieGeannuleerd has no initializer and is only set through
            // ConversieGeannuleerd, so inside a constructor it is still false. The result
            // therefore starts as succeeded, and the null check below decides the outcome.
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                // A null family symbol marks the conversion as failed. fs stays null, and Wuid and
                // the catalog strings stay empty.
                this.ConversieGelukt = famSym != null;
                mResType = ResultaatType.FamilySymbol;
                if (this.ConversieGelukt)
                {
                    this.fs = famSym;
                    this.mWuid = Wuid;
                    this.mRevitTypeCatalogName = RevitTypeCatalogName;
                    this.mRevitTypeEntry = RevitTypeEntry;
                    this.mRevitTypeContent = RevitTypeContent;
                }
            }
        }

        /// <summary>
        /// Wall, roof, floor and ceiling constructors share one pattern. When the type is non-null,
        /// they store the layer build-up list and the int-keyed sub Wuids dictionary by reference
        /// together with the type.
        /// </summary>
        public ConversieResultaat(Autodesk.Revit.DB.WallType val, string Wuid,
            List<BimLayerContour> schilOpbouwLagen, IDictionary<int, string> Wuids)
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = val != null;
                mResType = ResultaatType.WallType;
                if (this.ConversieGelukt)
                {
                    this.wt = val;
                    this.mOpbouwBladen = schilOpbouwLagen;
                    this.mSubWuids = Wuids;
                    this.mWuid = Wuid;
                }
            }
        }

        public ConversieResultaat(Autodesk.Revit.DB.RoofType val, string Wuid,
            List<BimLayerContour> schilOpbouwLagen, IDictionary<int, string> Wuids)
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = val != null;
                mResType = ResultaatType.RoofType;
                if (this.ConversieGelukt)
                {
                    this.rt = val;
                    this.mOpbouwBladen = schilOpbouwLagen;
                    this.mSubWuids = Wuids;
                    this.mWuid = Wuid;
                }
            }
        }

        public ConversieResultaat(Autodesk.Revit.DB.FloorType val, string Wuid,
            List<BimLayerContour> schilOpbouwLagen, IDictionary<int, string> Wuids)
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = val != null;
                mResType = ResultaatType.FloorType;
                if (this.ConversieGelukt)
                {
                    this.ft = val;
                    this.mOpbouwBladen = schilOpbouwLagen;
                    this.mSubWuids = Wuids;
                    this.mWuid = Wuid;
                }
            }
        }

        public ConversieResultaat(Autodesk.Revit.DB.CeilingType val, string Wuid,
            List<BimLayerContour> schilOpbouwLagen, IDictionary<int, string> Wuids)
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = val != null;
                mResType = ResultaatType.CeilingType;
                if (this.ConversieGelukt)
                {
                    this.ct = val;
                    this.mOpbouwBladen = schilOpbouwLagen;
                    this.mSubWuids = Wuids;
                    this.mWuid = Wuid;
                }
            }
        }

        /// <summary>
        /// Accepts any element type and routes it by its runtime class. A FamilySymbol goes to fs
        /// with type FamilySymbol; anything else goes to et with type ElementType. For example, a
        /// ToposolidType passed here lands in et, so ElementType and ToposolidType both return it
        /// while FamilySymbol returns null.
        /// </summary>
        public ConversieResultaat(Autodesk.Revit.DB.ElementType val, string Wuid,
            string RevitTypeCatalogName = "", string RevitTypeEntry = "", string RevitTypeContent = "")
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                // Unlike the other typed constructors, this one sets mResType only on success, so
                // a null input leaves it at its default FamilySymbol value.
                this.ConversieGelukt = val != null;
                if (this.ConversieGelukt)
                {
                    Autodesk.Revit.DB.FamilySymbol famSym = val as Autodesk.Revit.DB.FamilySymbol;
                    if (famSym != null)
                    {
                        mResType = ResultaatType.FamilySymbol;
                        fs = famSym;
                    }
                    else
                    {
                        mResType = ResultaatType.ElementType;
                        et = val;
                    }
                    this.mWuid = Wuid;
                    this.mRevitTypeCatalogName = RevitTypeCatalogName;
                    this.mRevitTypeEntry = RevitTypeEntry;
                    this.mRevitTypeContent = RevitTypeContent;
                }
            }
        }

        /// <summary>
        /// Stores the alternative element types only when the result currently counts as succeeded;
        /// after a failure or cancellation VariantElementTypes keeps returning null. The list is
        /// kept by reference, so later changes by the caller show through.
        /// </summary>
        public void BewaarVariantTypes(List<Autodesk.Revit.DB.ElementType> val)
        {
            if (this.m_ConversieGelukt)
            {
                variantTypes = val;
            }
        }

        /// <summary>
        /// The line style category is kept beside the filled region type, and both read back
        /// through RegionType and LineStyleCat.
        /// </summary>
        public ConversieResultaat(Autodesk.Revit.DB.FilledRegionType val, string Wuid,
            Autodesk.Revit.DB.Category LineStyleCat)
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = val != null;
                mResType = ResultaatType.RegionType;
                if (this.ConversieGelukt)
                {
                    this.rgt = val;
                    this.mWuid = Wuid;
                    mLineStyleCat = LineStyleCat;
                }
            }
        }
        /// <summary>
        /// The room name is kept in mRevitTypeContent, so callers read it back through
        /// RevitTypeContent.
        /// </summary>
        public ConversieResultaat(RoomData val, string Wuid, Autodesk.Revit.DB.Level nivo, string naam)
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = val != null;
                mResType = ResultaatType.RoomData;
                if (this.ConversieGelukt)
                {
                    mRoomData = val;
                    this.mWuid = Wuid;
                    this.mRevitTypeContent = naam;
                }
            }
        }

        /// <summary>
        /// Same pattern as the room form, but naam is optional and defaults to empty.
        /// </summary>
        public ConversieResultaat(AreaData val, string Wuid, Autodesk.Revit.DB.Level nivo, string naam = "")
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = val != null;
                mResType = ResultaatType.AreaData;
                if (this.ConversieGelukt)
                {
                    mAreaData = val;
                    this.mWuid = Wuid;
                    this.mRevitTypeContent = naam;
                }
            }
        }

        /// <summary>
        /// Here success depends on the line style category being non-null, not on the line. A null
        /// line with a valid category still counts as succeeded, and Lijn then returns null.
        /// </summary>
        public ConversieResultaat(Autodesk.Revit.DB.Line val, string Wuid,
            Autodesk.Revit.DB.Category LineStyleCat)
        {
            this.m_ConversieGelukt = !m_ConversieGeannuleerd;
            if (this.m_ConversieGelukt)
            {
                this.ConversieGelukt = LineStyleCat != null;
                mResType = ResultaatType.LineType;
                if (this.ConversieGelukt)
                {
                    this.mLijn = val;
                    this.mWuid = Wuid;
                    this.mLineStyleCat = LineStyleCat;
                }
            }
        }

        /// <summary>
        /// The only converted value with a setter, so callers can replace the symbol after
        /// construction. Doing so changes neither type nor the success flag.
        /// </summary>
        public Autodesk.Revit.DB.FamilySymbol FamilySymbol
        {
            get
            {
                return fs;
            }
            set
            {
                fs = value;
            }
        }
        public Autodesk.Revit.DB.WallType WallType
        {
            get
            {
                return wt;
            }
        }
        public Autodesk.Revit.DB.RoofType Rooftype
        {
            get
            {
                return rt;
            }
        }
        public Autodesk.Revit.DB.FloorType FloorType
        {
            get
            {
                return ft;
            }
        }
        public Autodesk.Revit.DB.CeilingType CeilingType
        {
            get
            {
                return ct;
            }
        }
        /// <summary>
        /// Derived on each read by casting et. It is non-null only when the ElementType constructor
        /// received a ToposolidType.
        /// </summary>
        public Autodesk.Revit.DB.ToposolidType ToposolidType => et as Autodesk.Revit.DB.ToposolidType;
        public Autodesk.Revit.DB.ElementType ElementType
        {
            get
            {
                return et;
            }
        }
        public List<Autodesk.Revit.DB.ElementType> VariantElementTypes
        {
            get
            {
                return variantTypes;
            }
        }
        public Autodesk.Revit.DB.FilledRegionType RegionType
        {
            get
            {
                return rgt;
            }
        }

        public RoomData ruimteData
        {
            get
            {
                return mRoomData;
            }
        }

        public AreaData areaData
        {
            get
            {
                return mAreaData;
            }
        }

        public Autodesk.Revit.DB.Line Lijn
        {
            get
            {
                return mLijn;
            }
        }
        public Autodesk.Revit.DB.Category LineStyleCat
        {
            get
            {
                return mLineStyleCat;
            }
        }
        /// <summary>
        /// Writable, so callers can mark a result failed or succeeded later. Setting it to true
        /// does not clear a cancellation flag.
        /// </summary>
        public bool ConversieGelukt
        {
            get
            {
                return this.m_ConversieGelukt;
            }
            set
            {
                m_ConversieGelukt = value;
            }
        }
        /// <summary>
        /// Setting this to true also clears success, so a cancelled result reads as failed until
        /// ConversieGelukt is set again. Setting it to false only clears the cancel flag and leaves
        /// success as it was.
        /// </summary>
        public bool ConversieGeannuleerd
        {
            get
            {
                return this.m_ConversieGeannuleerd;
            }
            set
            {
                if (value)
                {
                    m_ConversieGelukt = false;
                }
                m_ConversieGeannuleerd = value;
            }
        }
        /// <summary>
        /// Read this first to pick the matching getter, for example WallType for
        /// ResultaatType.WallType or ruimteData for ResultaatType.RoomData.
        /// </summary>
        public ResultaatType type
        {
            get
            {
                return this.mResType;
            }
        }
        /// <summary>
        /// Filled only by the wall, roof, floor and ceiling constructors on success; otherwise
        /// null.
        /// </summary>
        public List<BimLayerContour> OpbouwBladen
        {
            get
            {
                return this.mOpbouwBladen;
            }
        }
        /// <summary>
        /// Set in the same constructor step as OpbouwBladen, so both come from the same call or
        /// both stay null.
        /// </summary>
        public IDictionary<int, string> SubWuids
        {
            get
            {
                return this.mSubWuids;
            }
        }
        /// <summary>
        /// Reads as empty rather than null after a failed conversion or the default constructor,
        /// because the field starts as String.Empty. It is null only if a caller passed null.
        /// </summary>
        public string Wuid
        {
            get
            {
                return this.mWuid;
            }
        }
        /// <summary>
        /// Catalog name, entry and content are filled only by the FamilySymbol and ElementType
        /// constructors. Content also carries the room or area name from those constructors.
        /// </summary>
        public string RevitTypeCatalogName
        {
            get
            {
                return this.mRevitTypeCatalogName;
            }
        }
        public string RevitTypeEntry
        {
            get
            {
                return this.mRevitTypeEntry;
            }
        }
        public string RevitTypeContent
        {
            get
            {
                return mRevitTypeContent;
            }
        }
        /// <summary>
        /// Starts as an empty list, and the same list is returned each time, so callers fill it by
        /// adding ids directly. It is independent of the success flag.
        /// </summary>
        public List<Autodesk.Revit.DB.ElementId> InstantieIds
        {
            get
            {
                return this.mInstantieIds;
            }
        }
        /// <summary>
        /// Defaults to true, and no constructor touches it.
        /// </summary>
        public bool InclAanmakenEnFormules
        {
            get
            {
                return this.m_InclAanmakenEnFormules;
            }
            set
            {
                this.m_InclAanmakenEnFormules = value;
            }
        }
        public bool ParametersGezet
        {
            get
            {
                return this.m_ParametersGezet;
            }
            set
            {
                this.m_ParametersGezet = true;
            }
        }


        /// <summary>
        /// Assigned only in constructors; the type property has no setter.
        /// </summary>
        private ResultaatType mResType;
        private bool m_ConversieGelukt;
        private bool m_ConversieGeannuleerd;
        private Autodesk.Revit.DB.FamilySymbol fs;
        private Autodesk.Revit.DB.WallType wt;
        private Autodesk.Revit.DB.RoofType rt;
        private Autodesk.Revit.DB.FloorType ft;
        private Autodesk.Revit.DB.CeilingType ct;
        /// <summary>
        /// Holds any type from the ElementType constructor that is not a FamilySymbol. It is also
        /// the source that ToposolidType casts from.
        /// </summary>
        private Autodesk.Revit.DB.ElementType et;
        private List<Autodesk.Revit.DB.ElementType> variantTypes;
        private Autodesk.Revit.DB.FilledRegionType rgt;
        private RoomData mRoomData;
        private AreaData mAreaData;
        private Autodesk.Revit.DB.Category mLineStyleCat;
        private Autodesk.Revit.DB.Line mLijn;
        private List<BimLayerContour> mOpbouwBladen;
        private IDictionary<int, string> mSubWuids;
        private String mWuid = String.Empty;
        private string mRevitTypeCatalogName = String.Empty;
        private string mRevitTypeEntry = String.Empty;
        private string mRevitTypeContent = String.Empty;
        /// <summary>
        /// Created here so that InstantieIds never returns null, even on failed results.
        /// </summary>
        private List<Autodesk.Revit.DB.ElementId> mInstantieIds = new List<Autodesk.Revit.DB.ElementId>();
        private bool m_InclAanmakenEnFormules = true;
        private bool m_ParametersGezet;
    }
}
