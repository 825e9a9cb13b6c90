/*
 * Holds one DhBestekRegel line as a flat set of string, number and flag fields. It implements the
 * base-object protocol for that line: a field-by-field copy and comparison, a context copy and
 * replace that also carry ObjectId and Ouder, and versioned XML storage. DhBestekRegels reads
 * Soort, Schrap, Invul, Geselecteerd, Code, Level, Tekst, Voorwaarde and GlobaleVoorwaarde to
 * decide which lines go into generated text. Before it rewrites Tekst and Schrap, it clones the
 * line through the copy constructor. XmlWrite and XmlRead must stay in step: the writer emits
 * version 4, and the reader accepts each older version level.
 */
using System;

using System.Xml;

using LorsaLin;

namespace BelroRia
{

  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhBestekRegel : DhBasisObject
  {
    // Private

    private const string mKlasseNaam = "BelroRia.DhBestekRegel";

    /// <summary>
    /// Code is compared against the previous SP line's code during generation, so equal codes on
    /// consecutive SP lines are treated as one subgroup.
    /// </summary>
    private string mCode = "";
    private bool mGeselecteerd = false;
    private int mGroep = 0;
    /// <summary>
    /// Invul groups consecutive lines during generation: once a line with a given Invul passes its
    /// condition, later lines with the same Invul are skipped.
    /// </summary>
    private string mInvul = "00";
    private string mIsschrap = "";
    private int mLevel = 0;
    private string mPost = "";
    /// <summary>
    /// The parameterless constructor overwrites this initializer with an empty string, so a new
    /// instance starts with an empty Regelnummer, not "00".
    /// </summary>
    private string mRegelnummer = "00";
    /// <summary>
    /// During generation, "00" marks a line that is copied as is whenever its subgroup is valid.
    /// Any other value marks a line whose Schrap is replaced by a two-digit count of preceding
    /// unselected lines.
    /// </summary>
    private string mSchrap = "00";
    private int mSchraptekstpos = 0;
    private string mSoort = "";
    private string mTekst = "";
    private string mVariant = "";
    private string mVersie = "";
    private string mVoorwaarde = "";
    private int mVrijetekstpos = 0;
    private int mVolgnummer = 0;
    private int mVolgnummerCode = 0;
    /// <summary>
    /// When true, the generator first requires that every bracketed variable in Tekst which the
    /// definition knows has a non-empty value, before the condition itself is evaluated.
    /// </summary>
    private bool mGlobaleVoorwaarde = false;
    private string mStandaard = "";

    // Public

    public DhBestekRegel()
    {
      // Resets every field to the same defaults as the initializers, except Regelnummer, which
      // becomes empty.
      mCode = "";
      mGeselecteerd = false;
      mGroep = 0;
      mInvul = "00";
      mIsschrap = "";
      mLevel = 0;
      mPost = "";
      mRegelnummer = "";
      mSchrap = "00";
      mSchraptekstpos = 0;
      mSoort = "";
      mTekst = "";
      mVariant = "";
      mVersie = "";
      mVoorwaarde = "";
      mVrijetekstpos = 0;
      mVolgnummer = 0;
      mVolgnummerCode = 0;
      mGlobaleVoorwaarde = false;
      mStandaard = "";
    }

    /// <summary>
    /// Copies the base state first, then every field. All fields are strings or value types, so
    /// later changes to the copy's fields never reach the source; the generator relies on this when
    /// it rewrites Tekst and Schrap on a copy.
    /// </summary>
    public DhBestekRegel(DhBestekRegel Object)
      : base(Object)
    {
      mCode = Object.mCode;
      mGeselecteerd = Object.mGeselecteerd;
      mGroep = Object.mGroep;
      mInvul = Object.mInvul;
      mIsschrap = Object.mIsschrap;
      mLevel = Object.mLevel;
      mPost = Object.mPost;
      mRegelnummer = Object.mRegelnummer;
      mSchrap = Object.mSchrap;
      mSchraptekstpos = Object.mSchraptekstpos;
      mSoort = Object.mSoort;
      mTekst = Object.mTekst;
      mVariant = Object.mVariant;
      mVersie = Object.mVersie;
      mVoorwaarde = Object.mVoorwaarde;
      mVrijetekstpos = Object.mVrijetekstpos;
      mVolgnummer = Object.mVolgnummer;
      mVolgnummerCode = Object.mVolgnummerCode;
      mGlobaleVoorwaarde = Object.mGlobaleVoorwaarde;
      mStandaard = Object.mStandaard;
    }

    public String Code
    {
      get { return mCode; }
      set { mCode = value; }
    }

    public string Soort
    {
      get { return mSoort; }
      set { mSoort = value; }
    }

    public string Isschrap
    {
      get { return mIsschrap; }
      set { mIsschrap = value; }
    }

    public string Tekst
    {
      get { return mTekst; }
      set { mTekst = value; }
    }

    public string Variant
    {
      get { return mVariant; }
      set { mVariant = value; }
    }

    public string Voorwaarde
    {
      get { return mVoorwaarde; }
      set { mVoorwaarde = value; }
    }

    /// <summary>
    /// Returns three spaces when no version is set, which gives readers a fixed-width placeholder.
    /// Equals, ContextEquals, ContextCopy and XmlWrite use the raw field, so an empty version is
    /// still stored and compared as empty.
    /// </summary>
    public string Versie
    {
      get
      {
        if (mVersie.Length == 0)
          return "   ";
        return mVersie;
      }
      set { mVersie = value; }
    }

    public bool Geselecteerd
    {
      get { return mGeselecteerd; }
      set { mGeselecteerd = value; }
    }

    public string Regelnummer
    {
      get { return mRegelnummer; }
      set { mRegelnummer = value; }
    }

    public string Invul
    {
      get { return mInvul; }
      set { mInvul = value; }
    }

    public string Schrap
    {
      get { return mSchrap; }
      set { mSchrap = value; }
    }

    public int Schraptekstpos
    {
      get { return mSchraptekstpos; }
      set { mSchraptekstpos = value; }
    }

    public int Vrijetekstpos
    {
      get { return mVrijetekstpos; }
      set { mVrijetekstpos = value; }
    }

    public string Post
    {
      get { return mPost; }
      set { mPost = value; }
    }

    public int Groep
    {
      get { return mGroep; }
      set { mGroep = value; }
    }

    public int Level
    {
      get { return mLevel; }
      set { mLevel = value; }
    }

    public int Volgnummer
    {
      get { return mVolgnummer; }
      set { mVolgnummer = value; }
    }

    public int VolgnummerCode
    {
      get { return mVolgnummerCode; }
      set { mVolgnummerCode = value; }
    }

    public bool GlobaleVoorwaarde
    {
      get { return mGlobaleVoorwaarde; }
      set { mGlobaleVoorwaarde = value; }
    }

    public string Standaard
    {
      get { return mStandaard; }
      set { mStandaard = value; }
    }

    /// <summary>
    /// Checks all twenty fields with ordinal, case-sensitive string comparison and returns false at
    /// the first difference. Only when every field matches, or when PA is not a DhBestekRegel at
    /// all, does the base comparison decide the result.
    /// </summary>
    public override bool Equals(IDhBasisObject PA)
    {
      if (PA is DhBestekRegel)
      {
        DhBestekRegel lPA = PA as DhBestekRegel;
        if (mCode != lPA.mCode)
          return false;
        if (mGeselecteerd != lPA.mGeselecteerd)
          return false;
        if (mGroep != lPA.mGroep)
          return false;
        if (mInvul != lPA.mInvul)
          return false;
        if (mIsschrap != lPA.mIsschrap)
          return false;
        if (mLevel != lPA.mLevel)
          return false;
        if (mPost != lPA.mPost)
          return false;
        if (mRegelnummer != lPA.mRegelnummer)
          return false;
        if (mSchrap != lPA.mSchrap)
          return false;
        if (mSchraptekstpos != lPA.mSchraptekstpos)
          return false;
        if (mSoort != lPA.mSoort)
          return false;
        if (mTekst != lPA.mTekst)
          return false;
        if (mVariant != lPA.mVariant)
          return false;
        if (mVersie != lPA.mVersie)
          return false;
        if (mVoorwaarde != lPA.mVoorwaarde)
          return false;
        if (mVrijetekstpos != lPA.mVrijetekstpos)
          return false;
        if (mVolgnummer != lPA.mVolgnummer)
          return false;
        if (mVolgnummerCode != lPA.mVolgnummerCode)
          return false;
        if (mGlobaleVoorwaarde != lPA.mGlobaleVoorwaarde)
          return false;
        if (mStandaard != lPA.mStandaard)
          return false;
      }

      return base.Equals(PA);
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public override IDhBasisObject Copy()
    {
      // Goes through the copy constructor, so the base state is copied along with the fields.
      return new DhBestekRegel(this);
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public override bool ContextEquals(IDhBasisObject Obj)
    {
      // Unlike Equals, this throws for any other type and never asks the base class, so ObjectId
      // and Ouder play no part in the result.
      if (!(Obj is DhBestekRegel))
        throw new DhException("Illegale aanroep van DhBestekRegel.ContextEquals");
      DhBestekRegel lObj = Obj as DhBestekRegel;
      if (mCode != lObj.mCode)
        return false;
      if (mGeselecteerd != lObj.mGeselecteerd)
        return false;
      if (mGroep != lObj.mGroep)
        return false;
      if (mInvul != lObj.mInvul)
        return false;
      if (mIsschrap != lObj.mIsschrap)
        return false;
      if (mLevel != lObj.mLevel)
        return false;
      if (mPost != lObj.mPost)
        return false;
      if (mRegelnummer != lObj.mRegelnummer)
        return false;
      if (mSchrap != lObj.mSchrap)
        return false;
      if (mSchraptekstpos != lObj.mSchraptekstpos)
        return false;
      if (mSoort != lObj.mSoort)
        return false;
      if (mTekst != lObj.mTekst)
        return false;
      if (mVariant != lObj.mVariant)
        return false;
      if (mVersie != lObj.mVersie)
        return false;
      if (mVoorwaarde != lObj.mVoorwaarde)
        return false;
      if (mVrijetekstpos != lObj.mVrijetekstpos)
        return false;
      if (mVolgnummer != lObj.mVolgnummer)
        return false;
      if (mVolgnummerCode != lObj.mVolgnummerCode)
        return false;
      if (mGlobaleVoorwaarde != lObj.mGlobaleVoorwaarde)
        return false;
      if (mStandaard != lObj.mStandaard)
        return false;
      return true;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public override IDhBasisObject ContextCopy()
    {
      // Builds a fresh instance and assigns ObjectId, Ouder and every field explicitly. The result
      // keeps the same id and points to the same parent as the original.
      DhBestekRegel lRegel = new DhBestekRegel();
      lRegel.ObjectId = ObjectId;
      lRegel.Ouder = this.Ouder;
      lRegel.mCode = mCode;
      lRegel.mGeselecteerd = mGeselecteerd;
      lRegel.mGroep = mGroep;
      lRegel.mInvul = mInvul;
      lRegel.mIsschrap = mIsschrap;
      lRegel.mLevel = mLevel;
      lRegel.mPost = mPost;
      lRegel.mRegelnummer = mRegelnummer;
      lRegel.mSchrap = mSchrap;
      lRegel.mSchraptekstpos = mSchraptekstpos;
      lRegel.mSoort = mSoort;
      lRegel.mTekst = mTekst;
      lRegel.mVariant = mVariant;
      lRegel.mVersie = mVersie;
      lRegel.mVoorwaarde = mVoorwaarde;
      lRegel.mVrijetekstpos = mVrijetekstpos;
      lRegel.mVolgnummer = mVolgnummer;
      lRegel.mVolgnummerCode = mVolgnummerCode;
      lRegel.mGlobaleVoorwaarde = mGlobaleVoorwaarde;
      lRegel.mStandaard = mStandaard;
      return lRegel;
    }

    ///////////////////////////////////////////////////////////////////////////////

    public override void ContextReplace(IDhBasisObject Obj)
    {
      // Mirrors ContextCopy in the other direction: this object takes over the other line's id,
      // parent and all fields. A non-DhBestekRegel argument throws before anything is changed.
      if (!(Obj is DhBestekRegel))
        throw new DhException("Illegale aanroep van DhBestekRegel.ContextReplace");
      DhBestekRegel lObj = Obj as DhBestekRegel;
      ObjectId = lObj.ObjectId;
      this.Ouder = lObj.Ouder;
      mCode = lObj.mCode;
      mGeselecteerd = lObj.mGeselecteerd;
      mGroep = lObj.mGroep;
      mInvul = lObj.mInvul;
      mIsschrap = lObj.mIsschrap;
      mLevel = lObj.mLevel;
      mPost = lObj.mPost;
      mRegelnummer = lObj.mRegelnummer;
      mSchrap = lObj.mSchrap;
      mSchraptekstpos = lObj.mSchraptekstpos;
      mSoort = lObj.mSoort;
      mTekst = lObj.mTekst;
      mVariant = lObj.mVariant;
      mVersie = lObj.mVersie;
      mVoorwaarde = lObj.mVoorwaarde;
      mVrijetekstpos = lObj.mVrijetekstpos;
      mVolgnummer = lObj.mVolgnummer;
      mVolgnummerCode = lObj.mVolgnummerCode;
      mGlobaleVoorwaarde = lObj.mGlobaleVoorwaarde;
      mStandaard = lObj.mStandaard;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public override void XmlWrite(XmlNode ParentNode)
    {
      // Creates one element named after the class and stores every field as an attribute. The base
      // writer runs last and receives this element; XmlRead hands the first child node to the base
      // reader, so no child may be added before base.XmlWrite.
      XmlElement lElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

      // Version 4 tells XmlRead which attributes exist. A new attribute needs a higher number here
      // and a matching version check in XmlRead.
      DhXml.XmlWriteVersion(lElement, 4);
      DhXml.XmlWriteAttribute(lElement, "Code", mCode);
      DhXml.XmlWriteAttribute(lElement, "Geselecteerd", mGeselecteerd);
      DhXml.XmlWriteAttribute(lElement, "Groep", mGroep);
      DhXml.XmlWriteAttribute(lElement, "Invul", mInvul);
      DhXml.XmlWriteAttribute(lElement, "Isschrap", mIsschrap);
      DhXml.XmlWriteAttribute(lElement, "Level", mLevel);
      DhXml.XmlWriteAttribute(lElement, "Post", mPost);
      DhXml.XmlWriteAttribute(lElement, "Regelnummer", mRegelnummer);
      DhXml.XmlWriteAttribute(lElement, "Schrap", mSchrap);
      DhXml.XmlWriteAttribute(lElement, "Schraptekstpos", mSchraptekstpos);
      DhXml.XmlWriteAttribute(lElement, "Soort", mSoort);
      DhXml.XmlWriteAttribute(lElement, "Tekst", mTekst);
      DhXml.XmlWriteAttribute(lElement, "Variant", mVariant);
      // Versie is stored under the attribute name "Versienummer", the same name XmlRead looks for,
      // so both must change together.
      DhXml.XmlWriteAttribute(lElement, "Versienummer", mVersie);
      DhXml.XmlWriteAttribute(lElement, "Voorwaarde", mVoorwaarde);
      DhXml.XmlWriteAttribute(lElement, "Vrijetekstpos", mVrijetekstpos);
      DhXml.XmlWriteAttribute(lElement, "Volgnummer", mVolgnummer);
      DhXml.XmlWriteAttribute(lElement, "VolgnummerCode", mVolgnummerCode);
      DhXml.XmlWriteAttribute(lElement, "GlobaleVoorwaarde", mGlobaleVoorwaarde);
      DhXml.XmlWriteAttribute(lElement, "Standaard", mStandaard);

      base.XmlWrite(lElement);
    }
    
    //////////////////////////////////////////////////////////////////////////////////////

    public override void XmlRead(XmlNode Node)
    {
      XmlElement lElement = DhXml.XmlGetElement(Node);

      // The version read here decides which attributes are expected. A version 2 element, for
      // example, yields a read VolgnummerCode, GlobaleVoorwaarde false and Standaard empty.
      int lVersie = DhXml.XmlReadVersion(lElement, 4, mKlasseNaam);
      if (lVersie >= 1)
      {
        mCode = DhXml.XmlReadString(lElement, "Code", mKlasseNaam);
        mGeselecteerd = DhXml.XmlReadBool(lElement, "Geselecteerd", mKlasseNaam);
        mGroep = DhXml.XmlReadInt(lElement, "Groep", mKlasseNaam);
        mInvul = DhXml.XmlReadString(lElement, "Invul", mKlasseNaam);
        mIsschrap = DhXml.XmlReadString(lElement, "Isschrap", mKlasseNaam);
        mLevel = DhXml.XmlReadInt(lElement, "Level", mKlasseNaam);
        mPost = DhXml.XmlReadString(lElement, "Post", mKlasseNaam);
        mRegelnummer = DhXml.XmlReadString(lElement, "Regelnummer", mKlasseNaam);
        mSchrap = DhXml.XmlReadString(lElement, "Schrap", mKlasseNaam);
        mSchraptekstpos = DhXml.XmlReadInt(lElement, "Schraptekstpos", mKlasseNaam);
        mSoort = DhXml.XmlReadString(lElement, "Soort", mKlasseNaam);
        mTekst = DhXml.XmlReadString(lElement, "Tekst", mKlasseNaam);
        mVariant = DhXml.XmlReadString(lElement, "Variant", mKlasseNaam);
        mVersie = DhXml.XmlReadString(lElement, "Versienummer", mKlasseNaam);
        mVoorwaarde = DhXml.XmlReadString(lElement, "Voorwaarde", mKlasseNaam);
        mVrijetekstpos = DhXml.XmlReadInt(lElement, "Vrijetekstpos", mKlasseNaam);
        mVolgnummer = DhXml.XmlReadInt(lElement, "Volgnummer", mKlasseNaam);

        // The base part is read only for version 1 or higher, from the element's first child node.
        base.XmlRead(lElement.ChildNodes[0]);
      }
      // VolgnummerCode came with version 2; older data falls back to 0 so a reused instance keeps
      // no stale value.
      if (lVersie >= 2)
        mVolgnummerCode = DhXml.XmlReadInt(lElement, "VolgnummerCode", mKlasseNaam);
      else
        mVolgnummerCode = 0;
      // GlobaleVoorwaarde came with version 3; older data gets false, so no global variable check
      // is made for those lines.
      if (lVersie >= 3)
        mGlobaleVoorwaarde = DhXml.XmlReadBool(lElement, "GlobaleVoorwaarde", mKlasseNaam);
      else
        mGlobaleVoorwaarde = false;
      // Standaard came with version 4; older data gets an empty string.
      if (lVersie >= 4)
        mStandaard = DhXml.XmlReadString(lElement, "Standaard", mKlasseNaam);
      else
        mStandaard = "";
    }
  }
}
