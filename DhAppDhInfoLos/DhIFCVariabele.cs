/*
 * Represents one IFC property as a variable whose Naam holds "property property-set" and whose
 * Trefwoord holds the IFC class it was read for. It extends DhBasisVariabele by carrying Trefwoord
 * through equality, copying, and binary and XML serialisation, always writing its own data before
 * delegating to the base. GeefInfo looks up the registered DhApplicatieIFC and makes sure its
 * property-set folder is loaded. It then queries PSetReader with Trefwoord to add descriptions,
 * data type, unit and enumeration values.
 */
using LorsaLin;
using DhPSetReader;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace DhAppDhInfoLos
{
  //////////////////////////////////////////////////////////
  /// <summary>
  /// De class DhIFCVariabele stelt een variabele uit IFC voor
  /// </summary>
  //////////////////////////////////////////////////////////
  [Guid("296C0BFE-BC51-40EC-8943-81D5C8D78D0B")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhIFCVariabele: DhBasisVariabele
  {
    /// <summary>
    /// Used as the XML element name and as the context passed to the DhXml readers.
    /// </summary>
    private static string mKlasseNaam = "DhAppDhInfoLos.DhIFCVariabele";

    private string mTrefwoord;

    public DhIFCVariabele()
    {
      mTrefwoord="";
    }

    public DhIFCVariabele(Guid ObjectId):
    base(ObjectId)
    {
      mTrefwoord="";
    }

    public DhIFCVariabele(DhIFCVariabele Object):
    base(Object)
    {
      mTrefwoord=Object.mTrefwoord;
    }

    /// <summary>
    /// ContextCopy uses this to wrap the base-class copy, and the caller then fills in Trefwoord.
    /// </summary>
    private DhIFCVariabele(DhBasisVariabele Object)
    {
      ObjectId=Object.ObjectId;
      base.ContextReplace(Object);
      mTrefwoord="";
    }


    public string Trefwoord
    {
      get{return mTrefwoord;}
      set{mTrefwoord=value;}
    }

    public string PropertyNaam
    {
      get
      {
        // Returns everything before the first space; without a space, both this and
        // PropertySetNaam return empty. For example, "Breedte Set_A" gives "Breedte" here and
        // "Set_A" below.
        int Pos=Naam.IndexOf(" ");
        if (Pos >= 0) {return Naam.Substring(0,Pos);}
        else {return "";}
      }
    }

    public string PropertySetNaam
    {
      get
      {
        int Pos=Naam.IndexOf(" ");
        if (Pos >= 0) {return Naam.Substring(Pos+1);}
        else {return "";}
      }
    }


    public override bool Equals(IDhBasisObject obj)
    {
      // Trefwoord only counts when the other object is also a DhIFCVariabele; otherwise the base
      // comparison alone decides.
      if(obj is DhIFCVariabele)
      { 
        DhIFCVariabele Var=obj as DhIFCVariabele;
        if(Var.mTrefwoord!=mTrefwoord) {return false;}
      }
      return base.Equals(obj);
    }

    public override IDhBasisObject Copy()
    {
      return new DhIFCVariabele(this);
    }

    public override bool ContextEquals(IDhBasisObject Obj)
    {
      if(Obj is DhIFCVariabele)
      {
        DhIFCVariabele Var=(Obj as DhIFCVariabele);
        if (Var.Waarde != Waarde) {return false;}
        if (mTrefwoord != Var.mTrefwoord) {return false;}
        return base.ContextEquals(Obj);
      }
      // Comparing against any other type throws an exception, as ContextReplace below does too.
      throw (new DhException("Illegale aanroep van DhIFCVariabele.ContextEquals"));
    }

    public override IDhBasisObject ContextCopy()
    {
      DhIFCVariabele Var=new DhIFCVariabele(base.ContextCopy() as DhBasisVariabele);
      Var.mTrefwoord=mTrefwoord;
      return Var;
    }

    public override void ContextReplace(IDhBasisObject Obj)
    {
      if(Obj is DhIFCVariabele)
      {
        DhIFCVariabele Var=(Obj as DhIFCVariabele);
        mTrefwoord=Var.mTrefwoord;
        base.ContextReplace(Obj);
        return;
      }
      throw (new DhException("Illegale aanroep van DhIFCVariabele.ContextReplace"));
    }

    public override void Write(System.IO.BinaryWriter Bestand)
    {
      int Versienummer=1;
      // Read expects this exact order: version, Trefwoord, then the base data.
      Bestand.Write(Versienummer);
      Bestand.Write(mTrefwoord);
      base.Write(Bestand);
    }

    public override void Read(System.IO.BinaryReader Bestand)
    {
      int Versienummer=Bestand.ReadInt32();
      // Only version 1 is accepted.
      if(Versienummer<1 || Versienummer>1)
        {throw new DhException("Illegaal versienummer bij lezen van DhIFCVariabele");}
      if(Versienummer>=1)
      {
        mTrefwoord=Bestand.ReadString();
        base.Read(Bestand);
      }
    }


    public override void XmlWrite(System.Xml.XmlNode ParentNode)
    {
      System.Xml.XmlElement Node = DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
      DhXml.XmlWriteVersion(Node,1);
      DhXml.XmlWriteAttribute(Node,"Trefwoord",mTrefwoord);
      // The base data goes inside this element, where XmlRead expects it as the first child node.
      base.XmlWrite(Node);
    }


    public override void XmlRead(System.Xml.XmlNode Node)
    {
      System.Xml.XmlElement ThisNode = DhXml.XmlGetElement(Node);
      int Versie=DhXml.XmlReadVersion(ThisNode,1,mKlasseNaam);
      if(Versie>=1)
      {
        mTrefwoord=DhXml.XmlReadString(ThisNode,"Trefwoord",mKlasseNaam);
        base.XmlRead(ThisNode.ChildNodes[0]);
      }
    }


    public override void Dump()
    {
      System.Console.Write("Object: ");
      System.Console.WriteLine("DhIFCVariabele");
      System.Console.Write("Trefwoord:  ");
      System.Console.WriteLine(mTrefwoord);
      base.Dump();
    }

    public override string GeefInfo()
    {
      string Info=base.GeefInfo();

      int Pos=Naam.IndexOf(" ");
      if (Pos >= 0)
      {
        // Without a registered DhApplicatieIFC, the info stays at the base text.
        if (OpenApplicatie())
        {
          string PropertyNaam=Naam.Substring(0,Pos);
          string PropertySetNaam=Naam.Substring(Pos+1);
          string PropertySetOmschrijving;
          int PropertySetId=ZoekPSet(PropertySetNaam,out PropertySetOmschrijving);
          if (PropertySetId!=0)
          {
            string PropertyOmschrijving;
            int PropertyId=ZoekProperty(PropertySetId,PropertyNaam,out PropertyOmschrijving);
            if (PropertyId!=0)
            {
              Info=Info+"\nSet: "+PropertySetOmschrijving+"\nProperty: "+PropertyOmschrijving;
              string DataTypeName,UnitType;
              // The returned flag says whether the data type has an enumerated list. Its values
              // are fetched by index from 0 until the reader returns null, and each goes on its
              // own line.
              bool EnumeratedListAanwezig=PSetReader.GetPropertyDataType(PropertyId,out DataTypeName, out UnitType);
              Info=Info+"\nDataType: "+DataTypeName+"\nUnitType: "+UnitType;
              int EnumeratedListIndex=0;
              while (EnumeratedListAanwezig)
              {
                string EnumString=PSetReader.GetPropertyDataTypeEnum(PropertyId,EnumeratedListIndex);
                ++EnumeratedListIndex;
                EnumeratedListAanwezig=EnumString!=null;
                if (EnumeratedListAanwezig) {Info=Info+"\n"+EnumString;}
              }
            }
          }
        }
      }
      return Info;
    }

    /// <summary>
    /// Opening loads the property-set folder if needed, which ZoekPSet and ZoekProperty rely on.
    /// </summary>
    private bool OpenApplicatie()
    {
      DhApplicatieIFC App=DhApplicatieRegistratie.GeefApplicatie(DhApplicatieEnum.DhIFC) as DhApplicatieIFC;
      if(App!=null)
      {
        App.Open();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Walks the sets of the IFC class in mTrefwoord until the reader returns id 0, matching names
    /// case-insensitively; 0 means not found. On a match, Omschrijving holds that set's
    /// description.
    /// </summary>
    int ZoekPSet(string PSetName,out string Omschrijving)
    {
      int Index=0;
      Omschrijving="";
      string ThisPSetName;
      int PSetId=1;
      int Resultaat=0;
      while (PSetId != 0)
      {
        PSetId=PSetReader.GetPropertySet(mTrefwoord,Index,out ThisPSetName,out Omschrijving);
        if (PSetId != 0)
        {
          if (string.Compare(PSetName,ThisPSetName,true)==0) {return PSetId;}
        }
        ++Index;
      }
      return Resultaat;
    }

    /// <summary>
    /// Uses the same scheme for the properties of one set: a case-insensitive match, or 0 when none
    /// matches.
    /// </summary>
    int ZoekProperty(int PSetId,string PropertyName,out string Omschrijving)
    {
      int Index=0;
      Omschrijving="";
      string ThisPropertyName;
      int PropertyId=1;
      int Resultaat=0;
      while (PropertyId != 0)
      {
        PropertyId=PSetReader.GetProperty(PSetId,Index,out ThisPropertyName,out Omschrijving);
        if (PropertyId != 0) {if (string.Compare(PropertyName,ThisPropertyName,true)==0) {return PropertyId;}}
        ++Index;
      }
      return Resultaat;
    }
  }
}
