/*
 * Defines the exception types for frame errors and a built-in element (inbouwelement) whose
 * physical values are read from the items of its DhInstantie. Thickness, LTA, ZTA, U and Rc are
 * each looked up by a fixed key in Instantie.Items, and each prefers Waarde over DefaultWaarde.
 * Transparency is derived from LTA, or from ZTA when LTA is absent. Geometry is copied from the
 * base once and cached, and any leading form-fixed placement is split. The plate subclass wraps
 * the base class's XML element in an element of its own.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Diagnostics;

using LorsaLin;
using DhBerichtenService;
using DhObject;
using DhGeometrie;
using TorleVel;
using DhDocument;
using DhGebouwModel;

namespace TelroRix
{
    /// <summary>
    /// Raised for frame errors; every constructor passes straight through to DhException.
    /// </summary>
    public class DhKozijnException: DhException
    {
        public DhKozijnException() : base() { }

        public DhKozijnException(String Mededeling) : base(Mededeling) { }
        public DhKozijnException(String Mededeling, Exception InnerException) : base(Mededeling, InnerException) { }
    }

    /// <summary>
    /// Derives directly from DhException, not from DhKozijnException, so a catch of
    /// DhKozijnException does not catch it.
    /// </summary>
    public class DhKozijnArgumentException : DhException
    {
        public DhKozijnArgumentException() : base() { }

        public DhKozijnArgumentException(String Mededeling) : base(Mededeling) { }
        public DhKozijnArgumentException(String Mededeling, Exception InnerException) : base(Mededeling, InnerException) { }
    }

    
    /// <summary>
    /// The debugger display evaluates Dikte, which looks up an item in Instantie each time it is
    /// shown.
    /// </summary>
    [DebuggerDisplay("{Naam}, Dikte = {Dikte}")]
    public class DhKozijnInbouwElement : DhKozijnBasisObject
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite, together with mKlasseVersie.
        /// </summary>
        private const String mKlasseNaam = "TelroRix.DhKozijnInbouwElement";
        private const Int32 mKlasseVersie = 1;
        /// <summary>
        /// Key of the thickness item in Instantie.Items; while it is Guid.Empty, Dikte skips the
        /// lookup and returns its default.
        /// </summary>
        protected Guid mDikte = Guid.Empty;
        /// <summary>
        /// Cache for Geometrie, filled on first read; the copy constructor does not carry it over,
        /// so a copy builds its own.
        /// </summary>
        private DhGeGeometrie mInbouwGeo;
        public DhKozijnInbouwElement() : base()
        {
        }
        public DhKozijnInbouwElement(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Both instance-based constructors set the same fixed thickness key, so Dikte reads from
        /// that item.
        /// </summary>
        public DhKozijnInbouwElement(DhInstantie instantie) : base(instantie)
        {
            mDikte = new Guid("4a1e1b7a-bae7-44a8-b80f-d1b842b0eed5");
        }

        protected DhKozijnInbouwElement(DhInstantie instantie, DhInstantiesModel project) : base(instantie, project)
        {
            mDikte = new Guid("4a1e1b7a-bae7-44a8-b80f-d1b842b0eed5");
        }
        /// <summary>
        /// Copies only the thickness key beyond what the base copies; the cached geometry is left
        /// null.
        /// </summary>
        protected DhKozijnInbouwElement(DhKozijnInbouwElement bron, Boolean tijdelijk = false) : base(bron, tijdelijk)
        {
            mDikte = bron.mDikte;
        }

        public Double Dikte
        {
            get
            {
                // Falls back to 21 when the key is empty, the item is missing, or both Waarde and
                // DefaultWaarde are null; for example, Waarde null and DefaultWaarde 18.0 gives
                // 18.
                Double dikte = 21d;

                if (mDikte != Guid.Empty)
                {
                    DhItem item = Instantie.Items[mDikte];
                    if (item != null)
                    {
                        if (item.Waarde != null)
                        {
                            // A direct cast rather than the parse used by the value properties
                            // below, so the item must already hold a Double.
                            dikte = (Double)item.Waarde;
                        }
                        else if (item.DefaultWaarde != null)
                        {
                            dikte = (Double)item.DefaultWaarde;
                        }
                    }
                }

                return dikte;
            }
        }

        /// <summary>
        /// Geeft aan of dit inbouwelement doorzichtigheid heeft
        /// Als de LtaWaarde bepaald is (of anders de ZtaWaarde) en groter dan nul 
        /// levert deze property een true op, anders false
        /// </summary>
        public Boolean IsDoorzichtig
        {
            get
            {
                // LTA wins whenever it parses, even when it is 0; so LTA 0 with ZTA 0.6 gives
                // false, while LTA null with ZTA 0.6 gives true.
                Double waarde = 0;
                if (LTAwaarde != null)
                {
                    waarde = LTAwaarde.Value;
                }
                else if (ZTAwaarde != null)
                {
                    waarde = ZTAwaarde.Value;
                }

                return waarde > 0;
            }

        }


        /// <summary>
        /// Geeft aan of er een geldige dikte is voor het instantie
        /// </summary>
        public Boolean IsGeldig
        {
            get
            {
                // Dikte defaults to 21, so this is false only when the thickness item itself holds
                // Double.MaxValue.
                return this.Dikte != Double.MaxValue;
            }
        }


        public override DhGeGeometrie Geometrie
        {
            get
            {
                // When the base geometry is null, null is returned and nothing is cached, so the
                // next read tries again.
                if (mInbouwGeo == null && base.Geometrie != null)
                {
                    // Works on a copy so that the splitting below leaves the base geometry
                    // untouched.
                    mInbouwGeo = base.Geometrie.Copy() as DhGeGeometrie;
                    // Only the first entry is checked; when it is a form-fixed placement, the
                    // whole 2.5D model is replaced by the result of splitting it.
                    if (mInbouwGeo.Model2D5.Count > 0 && mInbouwGeo.Model2D5.First() is DhGe3DVormvastePlaatsing)
                    {
                        mInbouwGeo.Model2D5 = (mInbouwGeo.Model2D5.First() as DhGe3DVormvastePlaatsing).Splits() as DhGe3DModel;
                    }
                    if (mInbouwGeo.Model3D.Count > 0 && mInbouwGeo.Model3D.First() is DhGe3DVormvastePlaatsing)
                    {
                        mInbouwGeo.Model3D = (mInbouwGeo.Model3D.First() as DhGe3DVormvastePlaatsing).Splits() as DhGe3DModel;
                    }

                }
                return mInbouwGeo;
            }
        }

        /// <summary>
        /// Levert de waarde het item LTA op indien deze niet beschikbaar is return null
        /// </summary>
        public Double? LTAwaarde
        {
            get
            {
                DhItem item = Instantie.Items[new Guid("65d257f5-dd56-4e0f-a047-bd9492dfcc39")];
                Double waarde = 0;
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        // Parses the ToString text, so any value type that formats as a number is
                        // accepted; if Waarde is set but does not parse, null is returned and
                        // DefaultWaarde is not tried.
                        if (Double.TryParse(item.Waarde.ToString(), out waarde))
                        {
                            return waarde;
                        }

                    }
                    else if(item.DefaultWaarde != null)
                    {
                        if (Double.TryParse(item.DefaultWaarde.ToString(), out waarde))
                        {
                            return waarde;
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Als deze nog niet beschikbaar is null
        /// </summary>
        public Double? RcWaarde
        {
            get
            {
                // Same lookup and fallback pattern as LTAwaarde, keyed by the shared Rc constant.
                DhItem item = Instantie.Items[TelroRixConstanten.TelroRix_InbouwElement_Rc_Guid];
                Double waarde = 0;
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        if (Double.TryParse(item.Waarde.ToString(), out waarde))
                        {
                            return waarde;
                        }

                    }
                    else if(item.DefaultWaarde != null)
                    {
                        if (Double.TryParse(item.DefaultWaarde.ToString(), out waarde))
                        {
                            return waarde;
                        }
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Levert de waarde het item IsolatieWaarde op indien deze niet beschikbaar is return null
        /// </summary>
        public Double? Uwaarde
        {
            get
            {
                // This initial value is always overwritten by TryParse before any return, so it
                // never escapes.
                Double isolatieWaarde = -1;
                DhItem item = Instantie.Items[new Guid("b5f140d3-f8b8-495c-ba34-425b46db3490")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        if (Double.TryParse(item.Waarde.ToString(), out isolatieWaarde))
                        {
                            return isolatieWaarde;
                        }
                    }
                    else if(item.DefaultWaarde != null)
                    {
                        if (Double.TryParse(item.DefaultWaarde.ToString(), out isolatieWaarde))
                        {
                            return isolatieWaarde;
                        }
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Levert de waarde het item ZTA op indien deze niet beschikbaar is return null
        /// </summary>
        public Double? ZTAwaarde
        {
            get
            {
                // Looked up with a string key, whereas the other value properties use a Guid.
                DhItem item =  Instantie.Items["2426d7fe-35c5-4df5-b077-88788f7098a7"];
                Double waarde = 0;
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        if (Double.TryParse(item.Waarde.ToString(), out waarde))
                        {
                            return waarde;
                        }

                    }
                    else if(item.DefaultWaarde != null)
                    {
                        if (Double.TryParse(item.DefaultWaarde.ToString(), out waarde))
                        {
                            return waarde;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Produces a non-temporary copy through the copy constructor.
        /// </summary>
        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnInbouwElement(this);
        }
        public override DhKozijnBasisObject Copy(Boolean tijdelijk)
        {
            return new DhKozijnInbouwElement(this, tijdelijk);
        }



        internal override void XmlRead(XmlNode ParentNode)
        {


        }

        internal override void XmlWrite(XmlNode ParentNode)
        {
            // Writes an element named after the class, then its version, then the complete
            // instance inside it.
            XmlElement lElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lElement, mKlasseVersie);


            FrameXml.XmlWriteInstantieCompleet(lElement, Instantie);

        }
    }


    public class DhKozijnInbouwElementPlaat : DhKozijnInbouwElement
    {
        private const String mKlasseNaam = "TelroRix.DhKozijnInbouwElementPlaat";
        private const Int32 mKlasseVersie = 1;

        /// <summary>
        /// Public field defaulting to 1 by 1; the plate's copy constructor and XmlWrite leave it
        /// out.
        /// </summary>
        public Size mRoedeVeredeling = new Size(1, 1);

        public DhKozijnInbouwElementPlaat() : base()
        {
        }
        public DhKozijnInbouwElementPlaat(DhInstantie instantie) : base(instantie)
        {
        }
        internal DhKozijnInbouwElementPlaat(DhInstantie instantie, DhInstantiesModel project) : base(instantie, project)
        {
        }
        /// <summary>
        /// Always passes false for tijdelijk to the base copy.
        /// </summary>
        protected DhKozijnInbouwElementPlaat(DhKozijnInbouwElementPlaat bron) : base(bron, false)
        {
        }
        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnInbouwElementPlaat(this);
        }

        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement lElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lElement, mKlasseVersie);

            // Nests the base element inside the plate element, so the instance data ends up two
            // levels below ParentNode.
            base.XmlWrite(lElement);
        }

    }
}
