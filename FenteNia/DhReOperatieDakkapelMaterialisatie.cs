/*
 * Holds the parameters of the DakkapelMaterialisatie recipe operation as strings, some naming
 * variables and some holding expressions, and implements the object contract of its base class:
 * equality, full and context copies, binary and XML persistence, a console dump, validation, and
 * search and rename of variables. The operation does not run itself. VoerUit passes the runtime
 * recipe to a static event that a handler outside this class has to subscribe to. Binary and XML
 * readers accept format versions 1 and 2. Version 1 holds a single overhang and a single side-wall
 * thickness, and these are copied to both the left and the right field. Two private helpers add a
 * filled-face model definition, together with its draw style, to a target geometry database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using DhGeometrie;
using System.Drawing;

namespace FenteNia
{
  //---------------------------------------------------------------------------
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReOperatieDakkapelMaterialisatie : DhReOperatie 
  {
    /// <summary>
    /// Written as the XML element name in XmlWrite and passed along with every XmlReadString and
    /// XmlReadVersion call, so renaming it changes the stored element name.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieDakkapelMaterialisatie";

    /// <summary>
    /// These two strings are public and static, so every instance and any caller share them. Inside
    /// this class, the unqualified name DhgUit refers to this field, because no instance member has
    /// that name.
    /// </summary>
    public static string TypeDakkapel = "SoortDakkapelDak";
    public static string DhgUit = "DhgUit";

    /// <summary>
    /// Every parameter is stored as text. Controleer checks mDhgIn, mDhgBoeiboord, the side-wall
    /// Dhg fields, mDakvlakDhg, mKozijnDhg and mDhgUit as whole variable names, and checks D, B,
    /// the thicknesses and the other dimension fields as expressions through DhReEval.
    /// </summary>
    private string mDhgIn;
    private string mD;
    /// <summary>
    /// Starts as "Hoogte" from its initializer and is not touched by initieerDefaults. It is
    /// compared in Equals and ContextEquals, copied by ContextCopy and ContextReplace, and printed
    /// by Dump.
    /// </summary>
    private string mH = "Hoogte";
    private string mB;

    /// <summary>
    /// Left and right overhang are stored separately from format version 2 on. When version-1 data
    /// is read, its single overhang value is copied into both fields.
    /// </summary>
    private string mOverstekLinks;
    private string mOverstekRechts;
    private string mOverstekVoor;
    private string mDhgBoeiboord;
    private string mBBy;
    private string mBoeiboordDikte;
    private string mDh;
    private string mSDh;
    private string mPP;
    private string mType;
    private string mOB;

    /// <summary>
    /// The side-wall thickness follows the same rule as the overhang: version 1 stores one value,
    /// and the readers copy it to both the left and the right field.
    /// </summary>
    private string mZijwangLinksDikte;
    private string mZijwangRechtsDikte;
    private string mZijwangLinksDhg;
    private string mZijwangRechtsDhg;

    private string mDakvlakDikte;
    private string mDakvlakDhg;
    private string mKozijnDhg;

    /// <summary>
    /// The field initializer sets the output variable name to "" before any constructor body runs.
    /// This matters because initieerDefaults does not set this field.
    /// </summary>
    private string mDhgUit = "";

    /// <summary>
    /// Signature a handler must match to do the real work. It receives the runtime recipe, and its
    /// bool result is what VoerUit returns.
    /// </summary>
    public delegate bool VoerUitStramien(DhReRuntimeRecept RuntimeData);
    /// <summary>
    /// Static, so a single subscription serves every instance in the process. While nothing is
    /// subscribed, VoerUit throws.
    /// </summary>
    public static event VoerUitStramien VoerUitStramienEvent;

    /*****************************/
    /* Constructoren en afbreken */
    /*****************************/
    public DhReOperatieDakkapelMaterialisatie()
    {
      // Every parameter string gets a non-null start value. Write(BinaryWriter) writes each field
      // directly, and BinaryWriter.Write(string) throws ArgumentNullException on null.
      initieerDefaults();
    }
    /// <summary>
    /// Same defaults as the parameterless constructor, with the caller's identity passed to the
    /// base constructor.
    /// </summary>
    public DhReOperatieDakkapelMaterialisatie(Guid ObjectId)
      : base(ObjectId)
    {
      initieerDefaults();
    }
    /// <summary>
    /// Used by Copy. The base copy constructor copies the base state, then each parameter is taken
    /// over through its property. mDhgUit is copied through the field because no instance property
    /// for it exists.
    /// </summary>
    public DhReOperatieDakkapelMaterialisatie(DhReOperatieDakkapelMaterialisatie Object)
      : base(Object)
    {
		DhgIn = Object.DhgIn;
		D = Object.D;
		B = Object.B;
        Ozl = Object.Ozl;
		Ozr = Object.Ozr;
		Ov = Object.Ov;
        BBy = Object.BBy;
        BoeiboordDikte = Object.BoeiboordDikte;
		Dh = Object.Dh;
		SDh = Object.SDh;
		PP = Object.PP;
		Type = Object.Type;
		OB = Object.OB;
		ZDl = Object.ZDl;
		ZDr = Object.ZDr;
		DhgBoeiboord = Object.DhgBoeiboord;
		DhgZDl = Object.DhgZDl;
		DhgZDr = Object.DhgZDr;
		DDvlk = Object.DDvlk;
		DhgDvlk = Object.DhgDvlk;
		KozijnDhg = Object.KozijnDhg;
		mDhgUit = Object.mDhgUit;
	}

    /// <summary>
    /// Only ContextCopy calls this. It takes ObjectId and the base context from a base-class copy,
    /// then resets the own fields to "", which the object initializer in ContextCopy overwrites
    /// straight after.
    /// </summary>
    private DhReOperatieDakkapelMaterialisatie(DhReOperatie Operatie)
    {
      this.ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      initieerDefaults();
    }

    /*Constructor uit tekstrecept*/
    public DhReOperatieDakkapelMaterialisatie(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
    {
      initieerDefaults();
      throw new LorsaLin.DhException("Lezer-constructor nog niet geimplementeerd");
    }

    /// <summary>
    /// Sets every parameter field except mH and mDhgUit to "", which is the state of an operation
    /// whose parameters have not been filled in yet.
    /// </summary>
    private void initieerDefaults()
    {
      this.DhgIn = "";
      this.D = "";
	  this.B = "";
      this.Ozl = "";
      this.Ozr = "";
      this.Ov = "";
      this.BBy = "";
      this.Dh = "";
      this.SDh = "";
      this.PP = "";
      this.Type = "";
      this.OB = "";
	  this.ZDl = "";
	  this.ZDr = "";
	  this.DhgBoeiboord = "";
	  this.BoeiboordDikte = "";
	  this.DhgZDl = "";
	  this.DhgZDr = "";
	  this.DhgDvlk="";
	  this.DDvlk="";
	  this.KozijnDhg="";
    }

    /// <summary>
    /// The name is fixed for every instance. The setter always throws a DhException, so generic
    /// code that tries to rename operations fails here.
    /// </summary>
    public override string Naam
    {
      get { return "DakkapelMaterialisatie"; }
      set { throw new LorsaLin.DhException("Operatie naam kun je niet veranderen"); }
    }
  /**************/
  /* Properties */
  /**************/
    public string DhgIn
    {
      get { return mDhgIn; }
      set { mDhgIn = value; }
    }
    public string D
    {
      get { return mD; }
      set { mD = value; }
    }
    public string B
    {
      get { return mB; }
      set { mB = value; }
    }
    /// <summary>
    /// The short property names Ozl, Ozr and Ov are also the XML attribute keys and the labels in
    /// Dump, while the fields behind them carry the long names.
    /// </summary>
    public string Ozl
    {
      get { return mOverstekLinks; }
      set { mOverstekLinks = value; }
    }
    public string Ozr
    {
      get { return mOverstekRechts; }
      set { mOverstekRechts = value; }
    }
    public string Ov
    {
      get { return mOverstekVoor; }
      set { mOverstekVoor = value; }
    }
	public string DhgBoeiboord
	{
      get { return mDhgBoeiboord; }
      set { mDhgBoeiboord = value; }
	}
    public string BBy
    {
      get { return mBBy; }
      set { mBBy = value; }
    }
    public string BoeiboordDikte
    {
      get { return mBoeiboordDikte; }
      set { mBoeiboordDikte = value; }
    }
    public string Dh
    {
      get { return mDh; }
      set { mDh = value; }
    }
    public string SDh
    {
      get { return mSDh; }
      set { mSDh = value; }
    }
    public string PP
    {
      get { return mPP; }
      set { mPP = value; }
    }
    public string Type
    {
      get { return mType; }
      set { mType = value; }
    }
    public string OB
    {
      get { return mOB; }
      set { mOB = value; }
    }
    public string ZDl
    {
      get { return mZijwangLinksDikte; }
      set { mZijwangLinksDikte = value; }
    }
    public string ZDr
    {
      get { return mZijwangRechtsDikte; }
      set { mZijwangRechtsDikte = value; }
    }
    public string DhgZDl
    {
      get { return mZijwangLinksDhg; }
      set { mZijwangLinksDhg = value; }
    }
    public string DhgZDr
    {
      get { return mZijwangRechtsDhg; }
      set { mZijwangRechtsDhg = value; }
    }
  public string DhgDvlk
  {
    get { return mDakvlakDhg; }
    set { mDakvlakDhg = value; }
  }
  public string DDvlk
  {
    get { return mDakvlakDikte; }
    set { mDakvlakDikte = value; }
  }
  public string KozijnDhg
  {
     get { return mKozijnDhg; }
     set { mKozijnDhg = value; }
   }

    /// <summary>
    /// zie dhbasisobject
    /// </summary>
    public override string HelpTekst
    { get { return "DhReOperatieDakkapelMaterialiseren. Parametriseert een gekozen dakkapel sjabloon."; } }

#region Implementeren IBasisObject en DhReOperatie virtuele functies
    //--------------------------------------------------------------------------
    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(LorsaLin.IDhBasisObject obj)
    {
      // A same-typed object must first pass base.Equals and then match on every own field,
      // including mH and mDhgUit. String != compares ordinally, so "0" and "0.0", or "a" and "A",
      // count as different. Any other type falls back to base.Equals.
      if (obj is DhReOperatieDakkapelMaterialisatie)
      {
        if (!base.Equals(obj))
          return false;
        DhReOperatieDakkapelMaterialisatie p = obj as DhReOperatieDakkapelMaterialisatie;
        if (p.mDhgIn != mDhgIn) { return false; }
        if (p.mD != mD) { return false; }
        if (p.mH != mH) { return false; }
        if (p.mB != mB) { return false; }
        if (p.mOverstekLinks != mOverstekLinks) { return false; }
        if (p.mOverstekRechts != mOverstekRechts) { return false; }
        if (p.mOverstekVoor != mOverstekVoor) { return false; }
        if (p.mDhgBoeiboord != mDhgBoeiboord) { return false; }
        if (p.mBBy != mBBy) { return false; }
        if (p.mBoeiboordDikte != mBoeiboordDikte) { return false; }
        if (p.mDh != mDh) { return false; }
        if (p.mSDh != mSDh) { return false; }
        if (p.mPP != mPP) { return false; }
        if (p.mType != mType) { return false; }
        if (p.mOB != mOB) { return false; }
        if (p.mZijwangLinksDikte != mZijwangLinksDikte) { return false; }
        if (p.mZijwangRechtsDikte != mZijwangRechtsDikte) { return false; }
        if (p.mZijwangLinksDhg != mZijwangLinksDhg) { return false; }
        if (p.mZijwangRechtsDhg != mZijwangRechtsDhg) { return false; }
        if (p.mDakvlakDikte != mDakvlakDikte) { return false; }
        if (p.mDakvlakDhg != mDakvlakDhg) { return false; }
        if (p.mKozijnDhg != mKozijnDhg) { return false; }
        if (p.mDhgUit != mDhgUit) { return false; }
        return true;
      }
      else
        return base.Equals(obj);
    }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <returns></returns>
    public override LorsaLin.IDhBasisObject Copy()
    {
      // Goes through the copy constructor, so the base part is copied by the base copy constructor
      // and the own part property by property.
      return new DhReOperatieDakkapelMaterialisatie(this);
    }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <param name="Obj"></param>
    /// <returns></returns>
    public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
    {
      // A different type is an illegal call here and throws instead of returning false. Own fields
      // are compared first, and base.ContextEquals runs only if all of them match.
      if (Obj is DhReOperatieDakkapelMaterialisatie)
      {
        if (DhgIn != (Obj as DhReOperatieDakkapelMaterialisatie).DhgIn) { return false; }
        if (D != (Obj as DhReOperatieDakkapelMaterialisatie).D) { return false; }
        if (mH != (Obj as DhReOperatieDakkapelMaterialisatie).mH) { return false; }
        if (B != (Obj as DhReOperatieDakkapelMaterialisatie).B) { return false; }
        if (Ozl != (Obj as DhReOperatieDakkapelMaterialisatie).Ozl) { return false; }
        if (Ozr != (Obj as DhReOperatieDakkapelMaterialisatie).Ozr) { return false; }
        if (Ov != (Obj as DhReOperatieDakkapelMaterialisatie).Ov) { return false; }
        if (DhgBoeiboord != (Obj as DhReOperatieDakkapelMaterialisatie).DhgBoeiboord) { return false; }
        if (BBy != (Obj as DhReOperatieDakkapelMaterialisatie).BBy) { return false; }
        if (BoeiboordDikte != (Obj as DhReOperatieDakkapelMaterialisatie).BoeiboordDikte) { return false; }
        if (Dh != (Obj as DhReOperatieDakkapelMaterialisatie).Dh) { return false; }
        if (SDh != (Obj as DhReOperatieDakkapelMaterialisatie).SDh) { return false; }
        if (PP != (Obj as DhReOperatieDakkapelMaterialisatie).PP) { return false; }
        if (Type != (Obj as DhReOperatieDakkapelMaterialisatie).Type) { return false; }
        if (OB != (Obj as DhReOperatieDakkapelMaterialisatie).OB) { return false; }
        if (ZDl != (Obj as DhReOperatieDakkapelMaterialisatie).ZDl) { return false; }
        if (ZDr != (Obj as DhReOperatieDakkapelMaterialisatie).ZDr) { return false; }
        if (DhgZDl != (Obj as DhReOperatieDakkapelMaterialisatie).DhgZDl) { return false; }
        if (DhgZDr != (Obj as DhReOperatieDakkapelMaterialisatie).DhgZDr) { return false; }
        if (DDvlk != (Obj as DhReOperatieDakkapelMaterialisatie).DDvlk) { return false; }
        if (DhgDvlk != (Obj as DhReOperatieDakkapelMaterialisatie).DhgDvlk) { return false; }
        if (KozijnDhg != (Obj as DhReOperatieDakkapelMaterialisatie).KozijnDhg) { return false; }
        if (mDhgUit != (Obj as DhReOperatieDakkapelMaterialisatie).mDhgUit) { return false; }
        return base.ContextEquals(Obj);
      }
      throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieDakkapelMaterialisatie.ContextEquals");
    }

    public override LorsaLin.IDhBasisObject ContextCopy()
    {
      // The private constructor, including its initieerDefaults call, runs before this object
      // initializer. Each field listed here therefore ends up with this object's value, and a
      // field missing from the list would come back as "" in the context copy.
      return new DhReOperatieDakkapelMaterialisatie(base.ContextCopy() as DhReOperatie)
      {
        mDhgIn = this.mDhgIn,
        mD = this.mD,
        mH = this.mH,
        mB = this.mB,
        mOverstekLinks = this.mOverstekLinks,
        mOverstekRechts = this.mOverstekRechts,
        mOverstekVoor = this.mOverstekVoor,
        mBBy = this.mBBy,
        mBoeiboordDikte = this.mBoeiboordDikte,
        mDhgBoeiboord = this.mDhgBoeiboord,
        mDh = this.mDh,
        mSDh = this.mSDh,
        mPP = this.mPP,
        mType = this.mType,
        mOB = this.mOB,
        mZijwangLinksDikte = this.mZijwangLinksDikte,
        mZijwangRechtsDikte = this.mZijwangRechtsDikte,
        mZijwangLinksDhg = this.mZijwangLinksDhg,
        mZijwangRechtsDhg = this.mZijwangRechtsDhg,
        mDakvlakDikte = this.mDakvlakDikte,
        mDakvlakDhg = this.mDakvlakDhg,
        mKozijnDhg = this.mKozijnDhg,
        mDhgUit = this.mDhgUit
      };
    }

    public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
    {
      // Overwrites all own fields from Obj, including mH and mDhgUit, and only then lets the base
      // class replace its context. Passing any other type throws and changes nothing.
      if (Obj is DhReOperatieDakkapelMaterialisatie)
      {
        mDhgIn = (Obj as DhReOperatieDakkapelMaterialisatie).mDhgIn;
        mD = (Obj as DhReOperatieDakkapelMaterialisatie).mD;
        mH = (Obj as DhReOperatieDakkapelMaterialisatie).mH;
        mB = (Obj as DhReOperatieDakkapelMaterialisatie).mB;
        mOverstekLinks = (Obj as DhReOperatieDakkapelMaterialisatie).mOverstekLinks;
        mOverstekRechts = (Obj as DhReOperatieDakkapelMaterialisatie).mOverstekRechts;
        mOverstekVoor = (Obj as DhReOperatieDakkapelMaterialisatie).mOverstekVoor;
        mBBy = (Obj as DhReOperatieDakkapelMaterialisatie).mBBy;
        mBoeiboordDikte = (Obj as DhReOperatieDakkapelMaterialisatie).mBoeiboordDikte;
        mDhgBoeiboord = (Obj as DhReOperatieDakkapelMaterialisatie).mDhgBoeiboord;
        mDh = (Obj as DhReOperatieDakkapelMaterialisatie).mDh;
        mSDh = (Obj as DhReOperatieDakkapelMaterialisatie).mSDh;
        mPP = (Obj as DhReOperatieDakkapelMaterialisatie).mPP;
        mType = (Obj as DhReOperatieDakkapelMaterialisatie).mType;
        mOB = (Obj as DhReOperatieDakkapelMaterialisatie).mOB;
        mZijwangLinksDikte = (Obj as DhReOperatieDakkapelMaterialisatie).mZijwangLinksDikte;
        mZijwangRechtsDikte = (Obj as DhReOperatieDakkapelMaterialisatie).mZijwangRechtsDikte;
        mZijwangLinksDhg = (Obj as DhReOperatieDakkapelMaterialisatie).mZijwangLinksDhg;
        mZijwangRechtsDhg = (Obj as DhReOperatieDakkapelMaterialisatie).mZijwangRechtsDhg;
        mDakvlakDikte = (Obj as DhReOperatieDakkapelMaterialisatie).mDakvlakDikte;
        mDakvlakDhg = (Obj as DhReOperatieDakkapelMaterialisatie).mDakvlakDhg;
        mKozijnDhg = (Obj as DhReOperatieDakkapelMaterialisatie).mKozijnDhg;
        mDhgUit = (Obj as DhReOperatieDakkapelMaterialisatie).mDhgUit;
        base.ContextReplace(Obj);
      }
      else
        throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieDakkapelMaterialisatie.ContextReplace");
    }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <param name="Bestand"></param>
      public override void Write(BinaryWriter Bestand)
      {
          // Layout: an Int32 version (2), then the 22 own strings in this fixed order, then the
          // base data. Read(BinaryReader) expects exactly this sequence, so moving, adding or
          // removing a string without a matching change there shifts every following string and
          // the base data.
          int v = 2;
          Bestand.Write(v);
          Bestand.Write(mDhgIn);
          Bestand.Write(mD);
          Bestand.Write(mB);
          Bestand.Write(mOverstekLinks);
          Bestand.Write(mOverstekRechts);
          Bestand.Write(mOverstekVoor);
          Bestand.Write(mDhgBoeiboord);
          Bestand.Write(mBBy);
          Bestand.Write(mBoeiboordDikte);
          Bestand.Write(mDh);
          Bestand.Write(mSDh);
          Bestand.Write(mPP);
          Bestand.Write(mType);
          Bestand.Write(mOB);
          Bestand.Write(mZijwangLinksDikte);
          Bestand.Write(mZijwangRechtsDikte);
          Bestand.Write(mZijwangLinksDhg);
          Bestand.Write(mZijwangRechtsDhg);
          Bestand.Write(mDakvlakDikte);
          Bestand.Write(mDakvlakDhg);
          Bestand.Write(mKozijnDhg);
          Bestand.Write(mDhgUit);
          // Here the base data comes after the own fields, while XmlWrite writes the base first.
          // Each reader follows the order of its own writer.
          base.Write(Bestand);
      }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <param name="Bestand"></param>
    public override void Read(BinaryReader Bestand)
    {
      // Only versions 1 and 2 are accepted. Any other number throws before any field is assigned.
      int v = Bestand.ReadInt32();
      if (v < 1 || v > 2)
        throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhReOperatieDakkapelMaterialisatie");
      // Version 1 holds 13 strings, with no values for DhgBoeiboord, BoeiboordDikte, the side-wall
      // Dhg fields, DDvlk, DhgDvlk or KozijnDhg. Those fields keep whatever the object held
      // before, for example "" after the default constructor.
      if (v == 1)
      {
        mDhgIn = Bestand.ReadString();
        mD = Bestand.ReadString();
        mB = Bestand.ReadString();
        mOverstekLinks = Bestand.ReadString();
        // One stored overhang serves both sides: a stored "300" gives Ozl = Ozr = "300".
        mOverstekRechts = mOverstekLinks;
        mOverstekVoor = Bestand.ReadString();
        mBBy = Bestand.ReadString();
        mDh = Bestand.ReadString();
        mSDh = Bestand.ReadString();
        mPP = Bestand.ReadString();
        mType = Bestand.ReadString();
        mOB = Bestand.ReadString();
        mZijwangLinksDikte = Bestand.ReadString();
        // The single version-1 side-wall thickness is copied to the right-hand field in the same
        // way.
        mZijwangRechtsDikte = mZijwangLinksDikte;
        mDhgUit = Bestand.ReadString();
      }
      else if (v == 2)
      {
        // Reads the strings in exactly the order Write(BinaryWriter) produces them.
        mDhgIn = Bestand.ReadString();
        mD = Bestand.ReadString();
        mB = Bestand.ReadString();
        mOverstekLinks = Bestand.ReadString();
        mOverstekRechts = Bestand.ReadString();
        mOverstekVoor = Bestand.ReadString();
        mDhgBoeiboord = Bestand.ReadString();
        mBBy = Bestand.ReadString();
        mBoeiboordDikte = Bestand.ReadString();
        mDh = Bestand.ReadString();
        mSDh = Bestand.ReadString();
        mPP = Bestand.ReadString();
        mType = Bestand.ReadString();
        mOB = Bestand.ReadString();
        mZijwangLinksDikte = Bestand.ReadString();
        mZijwangRechtsDikte = Bestand.ReadString();
        mZijwangLinksDhg = Bestand.ReadString();
        mZijwangRechtsDhg = Bestand.ReadString();
        mDakvlakDikte = Bestand.ReadString();
        mDakvlakDhg = Bestand.ReadString();
        mKozijnDhg = Bestand.ReadString();
        mDhgUit = Bestand.ReadString();
      }
      // For both versions the base data follows the own strings, matching Write.
      base.Read(Bestand);
    }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <param name="ParentNode"></param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      // Creates a child element named after mKlasseNaam under ParentNode and tags it with version
      // 2.
      XmlElement lNode = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      LorsaLin.DhXml.XmlWriteVersion(lNode, 2);
      // Writing the base first makes its node the first child of lNode. XmlRead depends on that
      // when it hands ChildNodes[0] to base.XmlRead.
      base.XmlWrite(lNode);
      // These attribute names are the stored keys. The side-wall Dhg fields are stored as ZDhgl
      // and ZDhgr, not under their property names DhgZDl and DhgZDr.
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "DhgIn", mDhgIn);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "D", mD);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "B", mB);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "Ozl", mOverstekLinks);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "Ozr", mOverstekRechts);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "Ov", mOverstekVoor);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "DhgBoeiboord", mDhgBoeiboord);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "BBy", mBBy);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "BoeiboordDikte", mBoeiboordDikte);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "Dh", mDh);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "SDh", mSDh);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "PP", mPP);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "Type", mType);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "OB", mOB);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "ZDl", mZijwangLinksDikte);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "ZDr", mZijwangRechtsDikte);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "ZDhgl", mZijwangLinksDhg);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "ZDhgr", mZijwangRechtsDhg);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "DDvlk", mDakvlakDikte);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "DhgDvlk", mDakvlakDhg);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "KozijnDhg", mKozijnDhg);
      LorsaLin.DhXml.XmlWriteAttribute(lNode, "DhgUit", mDhgUit);
    }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <param name="Node"></param>
    public override void XmlRead(XmlNode Node)
    {
      // Both versions read the base from the first child node. They differ only in which own
      // attributes they read.
      XmlElement lNode = LorsaLin.DhXml.XmlGetElement(Node);
      int lversie = LorsaLin.DhXml.XmlReadVersion(lNode, 2, mKlasseNaam);
      if (lversie == 1)
      {
        base.XmlRead(lNode.ChildNodes[0]);
        mDhgIn = LorsaLin.DhXml.XmlReadString(lNode, "DhgIn", mKlasseNaam);
        mD = LorsaLin.DhXml.XmlReadString(lNode, "D", mKlasseNaam);
        mB = LorsaLin.DhXml.XmlReadString(lNode, "B", mKlasseNaam);
        // Version-1 XML stores the single overhang as "Oz" and the single side-wall thickness as
        // "ZD". Each value is copied to the right-hand field as well.
        mOverstekLinks = LorsaLin.DhXml.XmlReadString(lNode, "Oz", mKlasseNaam);
        mOverstekRechts = mOverstekLinks;
        mOverstekVoor = LorsaLin.DhXml.XmlReadString(lNode, "Ov", mKlasseNaam);
        mBBy = LorsaLin.DhXml.XmlReadString(lNode, "BBy", mKlasseNaam);
        mDh = LorsaLin.DhXml.XmlReadString(lNode, "Dh", mKlasseNaam);
        mSDh = LorsaLin.DhXml.XmlReadString(lNode, "SDh", mKlasseNaam);
        mPP = LorsaLin.DhXml.XmlReadString(lNode, "PP", mKlasseNaam);
        mType = LorsaLin.DhXml.XmlReadString(lNode, "Type", mKlasseNaam);
        mOB = LorsaLin.DhXml.XmlReadString(lNode, "OB", mKlasseNaam);
        mZijwangLinksDikte = LorsaLin.DhXml.XmlReadString(lNode, "ZD", mKlasseNaam);
        mZijwangRechtsDikte = mZijwangLinksDikte;
        mDhgUit = LorsaLin.DhXml.XmlReadString(lNode, "DhgUit", mKlasseNaam);
      }
      else if (lversie == 2)
      {
        // In version 2 each attribute is read under the key XmlWrite uses, so a key renamed there
        // must be renamed here too.
        base.XmlRead(lNode.ChildNodes[0]);
        mDhgIn = LorsaLin.DhXml.XmlReadString(lNode, "DhgIn", mKlasseNaam);
        mD = LorsaLin.DhXml.XmlReadString(lNode, "D", mKlasseNaam);
        mB = LorsaLin.DhXml.XmlReadString(lNode, "B", mKlasseNaam);
        mOverstekLinks = LorsaLin.DhXml.XmlReadString(lNode, "Ozl", mKlasseNaam);
        mOverstekRechts = LorsaLin.DhXml.XmlReadString(lNode, "Ozr", mKlasseNaam);
        mOverstekVoor = LorsaLin.DhXml.XmlReadString(lNode, "Ov", mKlasseNaam);
        mDhgBoeiboord = LorsaLin.DhXml.XmlReadString(lNode, "DhgBoeiboord", mKlasseNaam); ;
        mBBy = LorsaLin.DhXml.XmlReadString(lNode, "BBy", mKlasseNaam);
        mBoeiboordDikte = LorsaLin.DhXml.XmlReadString(lNode, "BoeiboordDikte", mKlasseNaam); ;
        mDh = LorsaLin.DhXml.XmlReadString(lNode, "Dh", mKlasseNaam);
        mSDh = LorsaLin.DhXml.XmlReadString(lNode, "SDh", mKlasseNaam);
        mPP = LorsaLin.DhXml.XmlReadString(lNode, "PP", mKlasseNaam);
        mType = LorsaLin.DhXml.XmlReadString(lNode, "Type", mKlasseNaam);
        mOB = LorsaLin.DhXml.XmlReadString(lNode, "OB", mKlasseNaam);
        mZijwangLinksDikte = LorsaLin.DhXml.XmlReadString(lNode, "ZDl", mKlasseNaam);
        mZijwangRechtsDikte = LorsaLin.DhXml.XmlReadString(lNode, "ZDr", mKlasseNaam);
        mZijwangLinksDhg = LorsaLin.DhXml.XmlReadString(lNode, "ZDhgl", mKlasseNaam);
        mZijwangRechtsDhg = LorsaLin.DhXml.XmlReadString(lNode, "ZDhgr", mKlasseNaam);
        mDakvlakDikte = LorsaLin.DhXml.XmlReadString(lNode, "DDvlk", mKlasseNaam);
        mDakvlakDhg = LorsaLin.DhXml.XmlReadString(lNode, "DhgDvlk", mKlasseNaam);
        mKozijnDhg = LorsaLin.DhXml.XmlReadString(lNode, "KozijnDhg", mKlasseNaam);
        mDhgUit = LorsaLin.DhXml.XmlReadString(lNode, "DhgUit", mKlasseNaam);
      }
    }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    public override void Dump()
    {
      // Prints each own field on its own labelled line, then the base dump. The label DhgKozijn
      // differs from the XML key KozijnDhg.
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieDakkapelMaterialisatie");
      Console.Write("DhgIn: ");
      Console.WriteLine(mDhgIn);
      Console.Write("D: ");
      Console.WriteLine(mD);
      Console.Write("H: ");
      Console.WriteLine(mH);
      Console.Write("B: ");
      Console.WriteLine(mB);
      Console.Write("Ozl: ");
      Console.WriteLine(mOverstekLinks);
      Console.Write("Ozr: ");
      Console.WriteLine(mOverstekRechts);
      Console.Write("Ov: ");
      Console.WriteLine(mOverstekVoor);
      Console.Write("DhgBoeiboord: ");
      Console.WriteLine(mDhgBoeiboord);
      Console.Write("BBy: ");
      Console.WriteLine(mBBy);
      Console.Write("BoeiboordDikte: ");
      Console.WriteLine(mBoeiboordDikte);
      Console.Write("Dh: ");
      Console.WriteLine(mDh);
      Console.Write("SDh: ");
      Console.WriteLine(mSDh);
      Console.Write("PP: ");
      Console.WriteLine(mPP);
      Console.Write("Type: ");
      Console.WriteLine(mType);
      Console.Write("OB: ");
      Console.WriteLine(mOB);
      Console.Write("ZDl: ");
      Console.WriteLine(mZijwangLinksDikte);
      Console.Write("ZDr: ");
      Console.WriteLine(mZijwangRechtsDikte);
      Console.Write("ZDhgl: ");
      Console.WriteLine(mZijwangLinksDhg);
      Console.Write("ZDhgr: ");
      Console.WriteLine(mZijwangRechtsDhg);
      Console.Write("DDvlk: ");
      Console.WriteLine(mDakvlakDikte);
      Console.Write("DhgDvlk: ");
      Console.WriteLine(mDakvlakDhg);
      Console.Write("DhgKozijn: ");
      Console.WriteLine(mKozijnDhg);
      Console.Write("DhgUit: ");
      Console.WriteLine(mDhgUit);
      base.Dump();
    }

    /// <summary>
    /// interface functie <see cref="DhBasis.IDhBasisObject"></see>
    /// </summary>
    /// <param name="Schrijver"></param>
    /// <param name="Nivo"></param>
    public override void Write(TextWriter Schrijver, int Nivo)
    {
      // Produces one line, indented by Nivo through WriteTabs and placed between WriteBegin and
      // WriteEnd: the ToString text followed by a "; MinderBelangrijkeKeuze: " part.
      this.WriteBegin(Schrijver);

      DhReTextWriterExtensions.WriteTabs(Schrijver, Nivo, false);
      Schrijver.Write(this.ToString());
      // Placeholder {2} selects the third argument, mB, so B's expression is the only field value
      // that appears in this part.
      Schrijver.Write(string.Format("; MinderBelangrijkeKeuze: {2}",
        mDhgIn, mD, mB, mOverstekLinks, mOverstekVoor, mDhgBoeiboord, mBBy, mDh, mSDh, mPP, mType, mOB, mZijwangLinksDikte));
      this.WriteEnd(Schrijver);
    }
    public override string ToString()
    {
      // DhgUit here is the public static field, so the text is the same for every instance:
      // "DhgUit := Dakkapel ". ZoekenVervangen uses this text as the Melding of its results.
      return string.Format("{0} := Dakkapel ",
        DhgUit);
    }

    /// <summary>
    /// De operatie wordt uitgevoerd door de interface via de call:
    ///   VoerUitStramienEvent
    /// </summary>
    /// <param name="RuntimeData"></param>
    /// <returns></returns>
    public override bool VoerUit(DhReRuntimeRecept RuntimeData)
    {
      // With several subscribers, invoking the multicast delegate runs every handler and returns
      // the last handler's result. With no subscriber, the operation cannot run and throws.
      if (VoerUitStramienEvent != null)
        return VoerUitStramienEvent(RuntimeData);
      else
        throw new LorsaLin.DhException("DhReOperatieDakkapelMaterialisatie mist StramienEvent handler.");
    }

    /*****************************************************************************************/
    /// <summary>
    /// Controleert de expressies en de gebruikte variabelen van de operatie.
    /// </summary>
    /// <param name="Resultaten"></param>
    /// <param name="Variabelen"></param>
    public override void Controleer(LorsaLin.DhResultaten Resultaten, 
      DhReVariabelen Variabelen)
    {
      // One DhReEval is reused by setting Expressie and Variabelen again before each check. A
      // failed check adds its own result and checking continues, so a single call can report
      // several problems.
      DhReEval lEval = new DhReEval();

      // Controleer alle zelf gebruikte variabelen
      //------------------------------------------
      if(!Variabelen.Controleer(mDhgIn))
      {
        // A name field is checked as a whole variable name through Variabelen.Controleer, not
        // parsed as an expression. The message starts with the unknown name, for example "dak1
        // variabele bestaat niet bij DakkapelMaterialisatie operatie".
        LorsaLin.DhResultaat lResultaat = new LorsaLin.DhResultaat();
        lResultaat.Resultaat = false;
        lResultaat.Melding = mDhgIn + " variabele bestaat niet bij DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
	  
	  // Controleer de expressie
      //------------------------
      lEval.Expressie = mD;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        // The evaluator's own result object is taken over and its message extended with the field
        // label, for example "... in D uit DakkapelMaterialisatie operatie", so the user sees both
        // the parse problem and which parameter caused it.
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in D uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mB;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in B uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mOverstekLinks;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in Oz uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mOverstekVoor;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in Ov uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer alle zelf gebruikte variabelen
      //------------------------------------------
      if(!Variabelen.Controleer(mDhgBoeiboord))
      {
        // DhgBoeiboord is treated like DhgIn: its value must be the name of an existing variable.
        LorsaLin.DhResultaat lResultaat = new LorsaLin.DhResultaat();
        lResultaat.Resultaat = false;
        lResultaat.Melding = mDhgBoeiboord + " variabele bestaat niet bij DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
      // Controleer de expressie
      //------------------------
      lEval.Expressie = mBBy;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in BBy uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mDh;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in Dh uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mSDh;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in SDh uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mPP;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in PP uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mType;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in Type uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mOB;
      lEval.Variabelen = Variabelen;
      if(!lEval.Controleer()) 
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in OB uit DakkapelMaterialisatie operatie"; 
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      } 

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mZijwangLinksDikte;
      lEval.Variabelen = Variabelen;
      if (!lEval.Controleer())
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in ZDl uit DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }

      // Controleer de expressie
      //------------------------
      lEval.Expressie = mZijwangRechtsDikte;
      lEval.Variabelen = Variabelen;
      if (!lEval.Controleer())
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in ZDr uit DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
      // Controleer alle zelf gebruikte variabelen
      //------------------------------------------
      if (!Variabelen.Controleer(mZijwangLinksDhg))
      {
        LorsaLin.DhResultaat lResultaat = new LorsaLin.DhResultaat();
        lResultaat.Resultaat = false;
        // These messages name the property rather than its value, unlike the checks for DhgIn,
        // DhgBoeiboord and DhgUit.
        lResultaat.Melding = "Variabele DhgZDl bestaat niet bij DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
      // Controleer alle zelf gebruikte variabelen
      //------------------------------------------
      if (!Variabelen.Controleer(mZijwangRechtsDhg))
      {
        LorsaLin.DhResultaat lResultaat = new LorsaLin.DhResultaat();
        lResultaat.Resultaat = false;
        lResultaat.Melding = "Variabele DhgZDr bestaat niet bij DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
      // Controleer de expressie
      //------------------------
      lEval.Expressie = mDakvlakDikte;
      lEval.Variabelen = Variabelen;
      if (!lEval.Controleer())
      {
        LorsaLin.DhResultaat lResultaat = lEval.Resultaat;
        lResultaat.Melding = lResultaat.Melding + " in DDvlk uit DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
      // Controleer alle zelf gebruikte variabelen
      //------------------------------------------
      if (!Variabelen.Controleer(mDakvlakDhg))
      {
        LorsaLin.DhResultaat lResultaat = new LorsaLin.DhResultaat();
        lResultaat.Resultaat = false;
        lResultaat.Melding = "Variabele DhgDvlk bestaat niet bij DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
      // Controleer alle zelf gebruikte variabelen
      //------------------------------------------
      if (!Variabelen.Controleer(mKozijnDhg))
      {
        LorsaLin.DhResultaat lResultaat = new LorsaLin.DhResultaat();
        lResultaat.Resultaat = false;
        lResultaat.Melding = "Variabele DhgKozijn bestaat niet bij DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
      // Controleer alle zelf gebruikte variabelen
      //------------------------------------------
      if (!Variabelen.Controleer(mDhgUit))
      {
        // The output variable name has to exist in Variabelen as well. It is the last check, after
        // all expressions.
        LorsaLin.DhResultaat lResultaat = new LorsaLin.DhResultaat();
        lResultaat.Resultaat = false;
        lResultaat.Melding = mDhgUit + " variabele bestaat niet bij DakkapelMaterialisatie operatie";
        lResultaat.Object = this;
        Resultaten.Add(lResultaat);
      }
    }

    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, LorsaLin.DhResultaten Resultaten)
    {
      // The search stops at the first field that matches, so each call adds at most one result for
      // this operation. DhgIn and DhgUit must equal the sought name according to
      // DhBasisVariabelen.Compare. The other fields are searched inside their expression.
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
      {
        // ZoekObject is cast to string, so a non-string ZoekObject throws InvalidCastException
        // here.
        string lv = (string)ZoekenVervangenInfo.ZoekObject;

        DhReEval lEval = new DhReEval();
        bool lfound = (LorsaLin.DhBasisVariabelen.Compare(lv, mDhgIn) == 0);
        if (!lfound)
        {
          lEval.Expressie = mD;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mB;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mOverstekLinks;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mOverstekRechts;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mOverstekVoor;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mDhgBoeiboord;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mBBy;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mDh;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mSDh;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mPP;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mType;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mOB;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mZijwangLinksDikte;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mZijwangRechtsDikte;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mZijwangLinksDhg;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mZijwangRechtsDhg;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mDakvlakDikte;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mDakvlakDhg;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lEval.Expressie = mKozijnDhg;
          lfound = lEval.ZoekVariabele(lv);
        }
        if (!lfound)
        {
          lfound = (LorsaLin.DhBasisVariabelen.Compare(lv, mDhgUit) == 0);
        }
        if (lfound)
        {
          // The result points to this operation, and its message is the ToString text.
          LorsaLin.DhResultaat lresult = new LorsaLin.DhResultaat();
          lresult.Object = this;
          lresult.Melding = this.ToString();
          Resultaten.Add(lresult);
        }
      }
      else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
      {
        // Unlike the search, the replace does not stop at the first hit. Every field is visited,
        // so all occurrences in this operation are renamed, and a single result is added if
        // anything changed.
        string lold = (string)ZoekenVervangenInfo.ZoekObject;
        string lneu = (string)ZoekenVervangenInfo.VervangObject;
        bool lfound = false;
        DhReEval lEval = new DhReEval();
        // DhgIn, DhgBoeiboord and DhgUit change only when their whole value equals the old name.
        // Renaming "a" to "b" therefore leaves a DhgIn of "a1" as it is.
        if (LorsaLin.DhBasisVariabelen.Compare(lold, mDhgIn) == 0)
        {
          mDhgIn = lneu;
          lfound = true;
        }
        lEval.Expressie = mD;
        // A field is rewritten only when VervangVariabele returns true. The new text is then read
        // back from lEval.Expressie, which the next field overwrites.
        if (lEval.VervangVariabele(lold, lneu))
        {
          mD = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mB;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mB = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mOverstekLinks;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mOverstekLinks = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mOverstekRechts;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mOverstekRechts = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mOverstekVoor;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mOverstekVoor = lEval.Expressie;
          lfound = true;
        }
        if (LorsaLin.DhBasisVariabelen.Compare(lold, mDhgBoeiboord) == 0)
        {
          mDhgBoeiboord = lneu;
          lfound = true;
        }
        lEval.Expressie = mBBy;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mBBy = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mDh;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mDh = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mSDh;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mSDh = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mPP;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mPP = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mType;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mType = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mOB;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mOB = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mZijwangLinksDikte;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mZijwangLinksDikte = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mZijwangRechtsDikte;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mZijwangRechtsDikte = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mZijwangLinksDhg;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mZijwangLinksDhg = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mZijwangRechtsDhg;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mZijwangRechtsDhg = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mDakvlakDhg;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mDakvlakDhg = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mDakvlakDikte;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mDakvlakDikte = lEval.Expressie;
          lfound = true;
        }
        lEval.Expressie = mKozijnDhg;
        if (lEval.VervangVariabele(lold, lneu))
        {
          mKozijnDhg = lEval.Expressie;
          lfound = true;
        }
        if (LorsaLin.DhBasisVariabelen.Compare(lold, mDhgUit) == 0)
        {
          mDhgUit = lneu;
          lfound = true;
        }
        if (lfound)
        {
          LorsaLin.DhResultaat lresult = new LorsaLin.DhResultaat();
          lresult.Object = this;
          lresult.Melding = this.ToString();
          Resultaten.Add(lresult);
        }
      }
      // The base search or replace always runs afterwards. For any other action, only the base
      // part runs.
      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
#endregion //Implementeren IBasisObject functies

#region Hulpfuncties ten behoeve van VoerUit
    /// <summary>
    /// Maakt de visuele representatie van een vlakvormig object als vlakvormige definitie
    /// met een offset-plaatsing in het doel-model, tenzij die definitie al bestaat.
    /// </summary>
    /// <param name="DoelDatabase">Database waarin het component gemaakt wordt</param>
    /// <param name="col"> kleur van het vlak</param>
    /// <param name="componentNaam">naam van het component op het dak</param>
    private void MaakBasisDefinitieVlakVormigePlaatsing(string componentNaam, DhGeGeometrie DoelDatabase,
      Color col)
    {
      // Returns at once if a model definition with this name already exists. Repeated calls for
      // the same componentNaam add nothing, and the colour from the first call stays.
      if (DoelDatabase.ModelDefinities[componentNaam] != null)
        return;

      DhGe2DVlakvormigeDefinitie lvlakvormigecomponent = new DhGe2DVlakvormigeDefinitie(componentNaam);

      // The definition starts with a reference point, followed later by the offset placement.
      lvlakvormigecomponent.Add(new DhGeReferentiePunt());

      DhGeTekenStijl lRootTekenStijl = new DhGeTekenStijl();
      DhGeLijnStijl lRootLijnStijl = new DhGeLijnStijl();
      // Draw style: black lines of width 0.25 and a solid fill in col, both with a DhGeSchaalSet
      // created with true.
      lRootLijnStijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)) { Dikte = 0.25 });
      lRootTekenStijl.LijnStijl = lRootLijnStijl;

      DhGeVlakStijl lRootVlakStijl = new DhGeVlakStijl();
      lRootVlakStijl.Add(new DhGeVlakMassief(col, new DhGeSchaalSet(true)));
      lRootTekenStijl.VlakStijl = lRootVlakStijl;

      // The fresh Guid is the only link between the placement below and this style. Every call
      // that gets past the existence check adds one more style to AfbeeldDefinities.
      Guid lrootvlakstijlId = Guid.NewGuid();
      lRootTekenStijl.ObjectId = lrootvlakstijlId;
      DoelDatabase.AfbeeldDefinities.Add(lRootTekenStijl);

      // The offset placement refers to the style through lrootvlakstijlId. Its other arguments are
      // fixed values.
      DhGe2DOffsetPlaatsing lchild1op = new DhGe2DOffsetPlaatsing("", 0, 500, lrootvlakstijlId);
      lchild1op.SchaalSet = new DhGeSchaalSet(true);

      lvlakvormigecomponent.Add(lchild1op);

      // The definition is registered only after its children have been added, so the existence
      // check at the top finds only complete definitions.
      DoelDatabase.ModelDefinities.Add(lvlakvormigecomponent);
    }
    /// <summary>
    /// Maakt de visuele representatie van een vlakvormig object in het doel-model.
    /// </summary>
    /// <param name="DoelDatabase">Database waarin het component gemaakt wordt</param>
    /// <param name="Kleur"> kleur van het vlak</param>
    private void MaakBasisDefinitieVlakVormigVlak(string componentNaam, DhGeGeometrie DoelDatabase, Color Kleur)
    {
      // Passes all arguments on unchanged, so the same early return applies when the name already
      // exists.
      MaakBasisDefinitieVlakVormigePlaatsing(componentNaam, DoelDatabase, Kleur);
      return;
    }

    #endregion
  }
}
