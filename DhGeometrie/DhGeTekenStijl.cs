/*
 * Describes a drawing style built from a line style, a surface style and a name, and follows the
 * same equality, copy, binary and XML pattern as the other definitions, each delegating to the
 * base class last. GeefParameters walks the surface and line styles and collects every referenced
 * property name, with brackets stripped, as a parameter with an empty value. Parametriseer takes
 * such a list once it holds values and writes matching values back into the same styles. Both use
 * Strip, so a name found by one is looked up under the same spelling by the other. Stempel hands
 * its work to the surface style.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    /// Klasse ter beschrijving van teken stijl
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("582290E7-5ED9-441C-8221-D52E92842D84")]
    [DebuggerDisplay("{BoomViewerNaam}")]
    public class DhGeTekenStijl:
        DhGeDefinitie, IDhGeTekenStijl
    {
        /// <summary>
        /// Created by the constructors. The setters and XmlRead can make these style fields null:
        /// GeefParameters and Parametriseer check for that, while Equals, Write, Dump and
        /// BoomViewerInfo do not.
        /// </summary>
        private DhGeLijnStijl mLijnStijl;
        private DhGeVlakStijl mVlakStijl;
        /// <summary>
        /// Empty by default. It is stored in the binary form only from version 2 and in XML as the
        /// Naam attribute.
        /// </summary>
        private string mNaam;

        private const string mKlasseNaam = "DhGeometrie.DhGeTekenStijl";

        /// <summary>Constructor</summary>
        public DhGeTekenStijl()
        {
            mLijnStijl = new DhGeLijnStijl();
            mVlakStijl = new DhGeVlakStijl();
            mNaam = "";
        }
        /// <summary>Copy constructor</summary>
        /// <param name="Object">Te kopieren object</param>
        public DhGeTekenStijl(
                DhGeTekenStijl Object):
            base (Object)
        {
            // Both styles are rebuilt through their copy constructors, so the copy can be
            // parametrised without changing the source.
            mLijnStijl = new DhGeLijnStijl(Object.mLijnStijl);
            mVlakStijl = new DhGeVlakStijl(Object.mVlakStijl);
            mNaam = Object.mNaam;
        }
        /// <summary>Lijn stijl</summary>
        public DhGeLijnStijl LijnStijl {
            get
            {
                return mLijnStijl;
            }
            set
            {
                mLijnStijl = value;
            }
        }
        /// <summary>Vlak stijl</summary>
        public DhGeVlakStijl VlakStijl {
            get
            {
                return mVlakStijl;
            }
            set
            {
                mVlakStijl = value;
            }
        }
        /// <summary>Naam</summary>
        public string Naam {
            get {
                return mNaam;
            }
            set {
                mNaam = value;
            }
        }
        /// <summary>Vrije eigenschappen worden genegeerd</summary>
        /// <param name="PA">Eigenschappen object</param>
        public override bool Equals(
                IDhBasisObject PA)
        {
            // Line style, surface style and name must all match before the base comparison runs.
            // For any other type only the base comparison decides.
            if (PA is DhGeTekenStijl == true)
            {
                DhGeTekenStijl obj = PA as DhGeTekenStijl;

                if (obj.mLijnStijl.Equals(
                        mLijnStijl) == false)
                    return false;
                if (obj.mVlakStijl.Equals(
                        mVlakStijl) == false)
                    return false;
                if (obj.mNaam.Equals(mNaam) == false)
                    return false;
            }
            return base.Equals(PA);
        }
        /// <summary>Gelijkheid; overridden</summary>
        /// <param name="Verschillen">Verschillenlijst</param>
        /// <param name="GeometrieObject">Object om mee te testen</param>
        public override bool GeometrieEquals(
                IDhBasisObject GeometrieObject, 
                DhResultaten Verschillen)
        {
            // Comparison stops at the first difference, checked in this order: line style, surface
            // style, name, then base. Each mismatch adds its label after the entries the inner
            // comparison added.
            if (GeometrieObject is DhGeTekenStijl == false)
            {
                Verschillen.Add(new DhResultaat("Objecttype", this));
                return false;
            }
            DhGeTekenStijl xdef = GeometrieObject as DhGeTekenStijl;
            if (mLijnStijl.GeometrieEquals(
                    xdef.mLijnStijl, Verschillen) == false)
            {
                Verschillen.Add(new DhResultaat("Lijnstijl", this));
                return false;
            }
            if (mVlakStijl.GeometrieEquals(
                    xdef.mVlakStijl, Verschillen) == false)
            {
                Verschillen.Add(new DhResultaat("Vlakstijl", this));
                return false;
            }
            if (mNaam != xdef.mNaam)
            {
                Verschillen.Add(new DhResultaat("Naam", this));
                return false;
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }
        /// <summary>Copy; Implementatie IDhBasisObject</summary>
        public override IDhBasisObject Copy()
        {
            return new DhGeTekenStijl(this);
        }
        /// <summary>Contexteigenschappen gelijkheid testen.</summary>
        /// <param name="Obj">Te vergelijken obj.</param>
        public override bool ContextEquals(
                IDhBasisObject Obj)
        {
            // All three fields are compared, but the base class is not. Any other type throws.
            if (Obj is DhGeTekenStijl == true)
            {
                DhGeTekenStijl obj =
                        Obj as DhGeTekenStijl;

                if (mLijnStijl.Equals(obj.mLijnStijl) == false)
                    return false;
                if (mVlakStijl.Equals(obj.mVlakStijl) == false)
                    return false;

                if (mNaam.Equals(obj.mNaam) == false)
                    return false;
                return true;
            }

            throw new DhException("Illegale aanroep van " +
                    "DhGeTekenStijl.ContextEquals");
        }
        /// <summary>Omslachtige kopie, omdat Copy en
        /// CopyContext niet automatisch dieper kgen.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            // This builds the same full copy as Copy, including the rebuilt line and surface
            // styles.
            return new DhGeTekenStijl(this);
        }
        /// <summary>
        /// Teksteigenschappen overnemen van Obj naar this.
        /// </summary>
        /// <param name="Obj">Te kopieren object.</param>
        public override void ContextReplace(
                IDhBasisObject Obj)
        {
            if (Obj is DhGeTekenStijl == true)
            {
                DhGeTekenStijl src =
                        Obj as DhGeTekenStijl;
                // Fresh copies of the source's styles are taken before the base class copies its
                // own context, so this object never shares style instances with the source.
                mLijnStijl = new DhGeLijnStijl(
                        src.mLijnStijl);
                mVlakStijl = new DhGeVlakStijl(
                        src.mVlakStijl);
                mNaam = src.mNaam;
                base.ContextReplace(Obj);
                return;
            }
            throw new DhException("Illegale aanroep van " +
                    "DhGeTekenStijl.ContextReplace");
        }

        #region Opslaan en ontsluiten objecttoestand
        /// <summary>Overschrijf deze methode om een object 
        /// te kunnen opslaan</summary>
        /// <param name="Bestand">Binair bestand</param>
        public override void Write(BinaryWriter Bestand)
        {
            // The layout is version, line style, surface style, name and then base data; Read
            // consumes it in exactly this order.
            int versie = 2; // actuele versienummer
            Bestand.Write(versie);
            mLijnStijl.Write(Bestand);
            mVlakStijl.Write(Bestand);
            Bestand.Write(mNaam);

			// base wordt aangeroepen
            base.Write(Bestand);
        }

        /// <summary>Overschrijf deze methode om een object 
        /// te kunnen ontsluiten</summary>
        /// <param name="Bestand">Binair bestand</param>
        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // Versions 1 and 2 are accepted. Version 1 data has no name, so mNaam keeps its
            // current value, which is empty for a newly built object.
            if (versie < 1 || versie > 2)
                throw new DhException("Versienummer bij lezen van " +
                    "DhGeTekenStijl onjuist"); 
            
			// nu kunnen we versienummerafhankelijke code uitvoeren
            if (versie >= 1)
            {
                mLijnStijl.Read(Bestand);
                mVlakStijl.Read(Bestand);
            }
            if (versie >= 2)
                mNaam = Bestand.ReadString();

			// base wordt aangeroepen
            base.Read(Bestand);                    
        }
        #endregion

        #region DhDwgDocument debugging
        /// <summary>DhDwgDocument debugging</summary>
        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhGeTekenStijl");

            System.Console.Write("Lijnstijl: ");
            mLijnStijl.Dump();
            System.Console.Write("Vlakstijl: ");
            mVlakStijl.Dump();
            System.Console.Write("Naam: ");
            System.Console.WriteLine(mNaam);

            base.Dump();
        }
        #endregion

        #region Opslaan en ontsluiten met behulp van XML
        /// <summary>XML export</summary>
        /// <param name="ParentNode">Alle XML nodes gaan hieronder 
        /// hangen</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The order is version attribute, Naam attribute, base output as the first child, then
            // optional LijnStijl and VlakStijl children. XmlRead depends on the base output being
            // first.
            XmlElement node = (XmlElement) DhXml.XmlCreateElement(
                    ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(node, 2);
            DhXml.XmlWriteAttribute(node, "Naam", mNaam);
            base.XmlWrite(node);

            if (mLijnStijl != null)
            {
                XmlElement child = DhXml.XmlCreateElement(
                        node, "LijnStijl");
                mLijnStijl.XmlWrite(child);
            }
            if (mVlakStijl != null)
            {
                XmlElement child = DhXml.XmlCreateElement(
                        node, "VlakStijl");
                mVlakStijl.XmlWrite(child);
            }
        }
        /// <summary>XML import</summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node = DhXml.XmlGetElement(Node);

            // nu kunnen we versienummerafhankelijke code uitvoeren
            int versie = DhXml.XmlReadVersion(node, 2,
                    mKlasseNaam);
            // The Naam attribute is read only from version 2 onward. Older XML leaves the name
            // unchanged.
            if (versie >= 2)
                mNaam = DhXml.XmlReadString(node, "Naam", mKlasseNaam);
            if (versie >= 1)
            {
                // eerst het ouderobject inlezen, zodat bekend is
                // welke objecten er ingebed zijn.
                base.XmlRead(node.ChildNodes[0]);

                // nodes moeten ter controle meegegeven worden
                int childIndex = DhXml.XmlFindNode(node, "LijnStijl");
                // Cleared before lookup, so a missing LijnStijl element leaves the line style
                // null.
                mLijnStijl = null;
                if (childIndex >= 0)
                {
                    mLijnStijl = new DhGeLijnStijl();
                    XmlElement child = DhXml.XmlGetElement(node, childIndex,
                            "LijnStijl", mKlasseNaam);
                    mLijnStijl.XmlRead(child.ChildNodes[0]);
                }

                childIndex = DhXml.XmlFindNode(node, "VlakStijl");
                // The same rule applies to the surface style: without a VlakStijl element it stays
                // null.
                mVlakStijl = null;
                if (childIndex >= 0)
                {
                    XmlElement child = DhXml.XmlGetElement(node, childIndex,
                            "VlakStijl", mKlasseNaam);
                    mVlakStijl = new DhGeVlakStijl();
                    mVlakStijl.XmlRead(child.ChildNodes[0]);
                }
            }
        }
        #endregion

        /// <summary>Korte beschrijving zonder objectnummer</summary>
        public override string BoomViewerNaam
        {
            get
            {
                // For example, ObjectId 12 and Naam "Muur" give "12: Tekenstijl Muur".
                return ObjectId.ToString() + ": Tekenstijl " + Naam;
            }
        }

        /// <summary>Netjes object gegevens overzichten in boom viewer</summary>
        public override string BoomViewerInfo
        {
            get
            {
                // Gives two lines, one for the line style and one for the surface style. The name
                // and the base information are not included.
                StringBuilder sb = new StringBuilder();
                sb.Append("Lijnstijl: ");
                sb.Append(mLijnStijl.BoomViewerInfo);
                sb.AppendLine();
                sb.Append("Vlakstijl: ");
                sb.Append(mVlakStijl.BoomViewerInfo);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Builds the list of parameters this style can take. Each surface entry contributes by
        /// type: DhGeVlakMassief adds 4 names, DhGeVlakTexture adds 13, DhGeVlakArcering adds the
        /// colour of its first line style only, and other types add nothing. Every line style then
        /// adds its colour. Colours are typed DhString because Parametriseer parses them from text.
        /// Values are left null so the caller can fill them in.
        /// </summary>
        public DhGeParameters GeefParameters()
        {
            DhGeParameters result = new DhGeParameters();

            if (mVlakStijl != null)
            {
                for (int j = 0; j < mVlakStijl.Count; ++j)
                {
                    DhGeSchaalVlakStijl stijl = mVlakStijl[j];
                    if (stijl is DhGeVlakMassief)
                    {
                        var vlak = stijl as DhGeVlakMassief;
                        // EigenschapNaam is the fill colour's parameter name, which is why it is
                        // registered as DhString; Parametriseer parses it as a colour.
                        VoegUniekeNaamToe(vlak.EigenschapNaam,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(vlak.EigenschapKleurTransparantie,
                                LorsaLin.eItemWaardeType.DhInt, result);
                        VoegUniekeNaamToe(vlak.EigenschapMetalness,
                                LorsaLin.eItemWaardeType.DhInt, result);
                        VoegUniekeNaamToe(vlak.EigenschapEmission,
                                LorsaLin.eItemWaardeType.DhString, result);
                    }
                    else if (stijl is DhGeVlakTexture)
                    {
                        var tex = stijl as DhGeVlakTexture;
                        VoegUniekeNaamToe(tex.EigenschapBestand,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapNormalMap,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapSchaalX,
                                LorsaLin.eItemWaardeType.DhDouble, result);
                        VoegUniekeNaamToe(tex.EigenschapSchaalY,
                                LorsaLin.eItemWaardeType.DhDouble, result);
                        VoegUniekeNaamToe(tex.EigenschapMengKleur,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapMengKleurTransparantie,
                                LorsaLin.eItemWaardeType.DhInt, result);
                        VoegUniekeNaamToe(tex.EigenschapSpecularityMap,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapMetalness,
                                LorsaLin.eItemWaardeType.DhInt, result);
                        VoegUniekeNaamToe(tex.EigenschapMetalnessMap,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapEmission,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapEmissionMap,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapHeightMap,
                                LorsaLin.eItemWaardeType.DhString, result);
                        VoegUniekeNaamToe(tex.EigenschapAmbientOcclusionMap,
                                LorsaLin.eItemWaardeType.DhString, result);
                    }
                    else if (stijl is DhGeVlakArcering)
                    {
                        var arc = stijl as DhGeVlakArcering;
                        // Only the first line style of a hatching is parametrised, and
                        // Parametriseer uses the same entry.
                        if (arc.LijnStijl.Count > 0)
                        {
                            VoegUniekeNaamToe(arc.LijnStijl[0].EigenschapKleur,
                                    LorsaLin.eItemWaardeType.DhString, result);
                        }
                    }
                }
            }

            if (mLijnStijl != null && mLijnStijl.Count > 0)
            {
                for (int j = 0; j < mLijnStijl.Count; ++j)
                {
                    // A colour name shared by several line styles yields one parameter. For
                    // example, two styles both referring to "[Kleur]" produce a single "Kleur"
                    // entry.
                    VoegUniekeNaamToe(mLijnStijl[j].EigenschapKleur,
                            LorsaLin.eItemWaardeType.DhString, result);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes parameter values into the surface and line styles and returns true if at least
        /// one property was set. IsLeeg becomes true only for the main property of a solid or
        /// texture surface, when its parameter exists but has no usable value. Other properties
        /// whose parameter is absent, null or of another type are skipped silently. Once set,
        /// IsLeeg stays true for the rest of the call, and both results can be true at the same
        /// time.
        /// </summary>
        public bool Parametriseer(DhGeParameters Parameters, out bool IsLeeg)
        {
            bool somethingReplaced = false;
            IsLeeg = false;
            if (mVlakStijl != null)
            {
                for (int j = 0; j < mVlakStijl.Count; ++j)
                {
                    DhGeSchaalVlakStijl stijl = mVlakStijl[j];
                    if (stijl is DhGeVlakMassief)
                    {
                        var vlak = stijl as DhGeVlakMassief;
                        string nm = Strip(vlak.EigenschapNaam);
                        int val;
                        Color val2;
                        // An empty name means the fill colour is not bound to any parameter.
                        if (nm != "")
                        {
                            var param = Parameters[nm];
                            // A parameter missing from the list is ignored rather than reported as
                            // empty.
                            if (param != null)
                            {
                                if (param.Waarde == null)
                                {
                                    IsLeeg = true;
                                }
                                else if (param.WaardeType
                                        == LorsaLin.eItemWaardeType.DhString)
                                {
                                    // The colour arrives as text. Text that cannot be parsed
                                    // counts as an empty value, and the current colour is kept.
                                    var col = LorsaLin.DhWaarde.StringToColor(
                                            (string)param.Waarde);
                                    if (col != null)
                                    {
                                        somethingReplaced = true;
                                        vlak.Kleur = col.Value;
                                    }
                                    else
                                    {
                                        IsLeeg = true;
                                    }
                                }
                            }
                        }
                        // The same out variable is reused for every int property; a property is
                        // assigned only when ReadParameter returns true.
                        if (ReadParameter(vlak.EigenschapKleurTransparantie,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            vlak.KleurTransparantie = val;
                        }
                        if (ReadParameter(vlak.EigenschapMetalness,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            vlak.Metalness = val;
                        }
                        // Emission is a colour: GeefParameters registers it as DhString, and the
                        // Color overload parses that text.
                        if (ReadParameter(vlak.EigenschapEmission,
                                Parameters, out val2))
                        {
                            somethingReplaced = true;
                            vlak.Emission = val2;
                        }
                    }
                    else if (stijl is DhGeVlakTexture)
                    {
                        var tex = stijl as DhGeVlakTexture;
                        string nm = Strip(tex.EigenschapBestand);
                        string val;
                        double val2;
                        Color val3;
                        int val4;
                        if (nm != "")
                        {
                            var param = Parameters[nm];
                            if (param != null)
                            {
                                if (param.Waarde == null)
                                {
                                    IsLeeg = true;
                                }
                                else if (param.WaardeType
                                        == LorsaLin.eItemWaardeType.DhString)
                                {
                                    var value = (string)param.Waarde;
                                    // For the texture file an empty string counts as empty just
                                    // like null, so the existing file name is kept.
                                    if (value == "")
                                    {
                                        IsLeeg = true;
                                    }
                                    else
                                    {
                                        tex.BestandsNaam = value;
                                        somethingReplaced = true;
                                    }
                                }
                            }
                        }
                        if (ReadParameter(tex.EigenschapNormalMap,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            tex.NormalMap = val;
                        }
                        // The double overload needs type DhDouble, and Waarde is then unboxed
                        // directly, so it must hold a boxed double.
                        if (ReadParameter(tex.EigenschapSchaalX,
                                Parameters, out val2))
                        {
                            somethingReplaced = true;
                            tex.SchaalFactorX = val2;
                        }
                        if (ReadParameter(tex.EigenschapSchaalY,
                                Parameters, out val2))
                        {
                            somethingReplaced = true;
                            tex.SchaalFactorY = val2;
                        }
                        if (ReadParameter(tex.EigenschapMengKleur,
                                Parameters, out val3))
                        {
                            somethingReplaced = true;
                            tex.MengKleur = val3;
                        }
                        if (ReadParameter(
                                tex.EigenschapMengKleurTransparantie,
                                Parameters, out val4))
                        {
                            somethingReplaced = true;
                            tex.MengKleurTransparantie = val4;
                        }
                        if (ReadParameter(tex.EigenschapSpecularityMap,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            tex.SpecularityMap = val;
                        }
                        if (ReadParameter(tex.EigenschapMetalness,
                                Parameters, out val4))
                        {
                            somethingReplaced = true;
                            tex.Metalness = val4;
                        }
                        if (ReadParameter(tex.EigenschapMetalnessMap,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            tex.MetalnessMap = val;
                        }
                        if (ReadParameter(tex.EigenschapEmission,
                                Parameters, out val3))
                        {
                            somethingReplaced = true;
                            tex.Emission = val3;
                        }
                        if (ReadParameter(tex.EigenschapEmissionMap,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            tex.EmissionMap = val;
                        }
                        if (ReadParameter(tex.EigenschapHeightMap,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            tex.HeightMap = val;
                        }
                        if (ReadParameter(
                                tex.EigenschapAmbientOcclusionMap,
                                Parameters, out val))
                        {
                            somethingReplaced = true;
                            tex.AmbientOcclusionMap = val;
                        }
                    }
                    else if (stijl is DhGeVlakArcering)
                    {
                        var arc = stijl as DhGeVlakArcering;
                        if (arc.LijnStijl.Count > 0)
                        {
                            var ltsch = arc.LijnStijl[0];
                            Color val;
                            // This mirrors GeefParameters, which registers only the first line
                            // style of a hatching.
                            if (ReadParameter(
                                   ltsch.EigenschapKleur,
                                    Parameters, out val))
                            {
                                somethingReplaced = true;
                                ltsch.Kleur = val;
                            }
                        }
                    }
                }
            }


            if (mLijnStijl != null && mLijnStijl.Count > 0)
            {
                // Each line style is checked separately, so two styles that share one colour name
                // both receive the same colour.
                for (int j = 0; j < mLijnStijl.Count; ++j)
                {
                    var ltschj = mLijnStijl[j];
                    Color val;
                    if (ReadParameter(ltschj.EigenschapKleur,
                            Parameters,
                            out val))
                    {
                        somethingReplaced = true;
                        ltschj.Kleur = val;
                    }
                }
            }

            return somethingReplaced;
        }

        /// <summary>
        /// The surface style must be non-null here, since there is no check before the call.
        /// </summary>
        public bool Stempel(DhGeAfbeeldStempel3D Stempel)
        {
            return mVlakStijl.Stempel(Stempel);
        }

        /// <summary>
        /// Adds a parameter only when the stripped name is non-empty and not already listed, so the
        /// first registration's type is kept for duplicates. Naam must not be null, because Strip
        /// calls string methods on it. "[]" passes the first check but strips to an empty name and
        /// is skipped.
        /// </summary>
        private static void VoegUniekeNaamToe(string Naam,
                LorsaLin.eItemWaardeType WaardeType,
                DhGeParameters Parameters)
        {
            if (Naam == "")
                return;

            var nm = Strip(Naam);
            if (nm != "" && Parameters.IndexOf(nm) < 0)
            {
                var param = new DhGeParameter();
                param.Naam = nm;
                param.Waarde = null;
                param.WaardeType = WaardeType;
                Parameters.Add(param);
            }
        }

        /// <summary>
        /// Returns true only when the parameter exists, has a non-null value and is typed DhString.
        /// Otherwise the value is null.
        /// </summary>
        private static bool ReadParameter(string name,
                DhGeParameters parameters, out string value)
        {
            name = Strip(name);
            if (name != "")
            {
                var param = parameters[name];
                if (param != null && param.Waarde != null && param.WaardeType
                        == LorsaLin.eItemWaardeType.DhString)
                {
                    value = param.Waarde as string;
                    return true;
                }
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Requires type DhInt, and the value is unboxed directly, so Waarde must hold a boxed int.
        /// On failure the value is 0.
        /// </summary>
        private static bool ReadParameter(string name,
                DhGeParameters parameters, out int value)
        {
            name = Strip(name);
            if (name != "")
            {
                var param = parameters[name];
                if (param != null && param.Waarde != null && param.WaardeType
                        == LorsaLin.eItemWaardeType.DhInt)
                {
                    value = (int)param.Waarde;
                    return true;
                }
            }
            value = 0;
            return false;
        }

        private static bool ReadParameter(string name,
                DhGeParameters parameters, out double value)
        {
            name = Strip(name);
            if (name != "")
            {
                var param = parameters[name];
                if (param != null && param.Waarde != null && param.WaardeType
                        == LorsaLin.eItemWaardeType.DhDouble)
                {
                    value = (double)param.Waarde;
                    return true;
                }
            }
            value = 0d;
            return false;
        }

        /// <summary>
        /// The text is parsed with StringToColor. A missing, null, non-text or unparseable value
        /// returns false and Color.Empty.
        /// </summary>
        private static bool ReadParameter(string name,
                DhGeParameters parameters, out Color value)
        {
            name = Strip(name);
            if (name != "")
            {
                var param = parameters[name];
                if (param != null && param.Waarde != null && param.WaardeType
                        == LorsaLin.eItemWaardeType.DhString)
                {
                    var col = LorsaLin.DhWaarde.StringToColor(
                            param.Waarde as string);
                    if (col != null)
                    {
                        value = col.Value;
                        return true;
                    }
                }
            }
            value = Color.Empty;
            return false;
        }

        /// <summary>
        /// First all leading '[' are removed, then all trailing ']', and only then whitespace.
        /// "[[Kleur]]" becomes "Kleur" and "[Kleur ]" becomes "Kleur", but " [Kleur]" becomes
        /// "[Kleur", because the leading space stops the first trim.
        /// </summary>
        private static string Strip(string Naam)
        {
            return Naam.TrimStart(new char[]{ '[' }).TrimEnd(
                    new char[]{ ']' }).Trim();
        }
	}
}
