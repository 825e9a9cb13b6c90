/*
 * Reads Revit shared-parameter definitions from RevitSharedParameters.xml and serves them as
 * variables per object type. DhApplicatieRevit.Open loads the file once, building a
 * DhRevitObjectType for each child of the root element, and each of those builds a
 * DhRevitParameter for each of its own children. GeefParameters opens the file on first use and
 * converts the parameters of the object type named by its keyword into DhRevitVariabele items.
 * GeefInfo builds a description text from the same data.
 */
using LorsaLin;
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace DhAppDhInfoLos
{
  //////////////////////////////////////////////////////////
  /// <summary>
  /// De class DhApplicatieRevit stelt de applicatie instellingen van Revit 20xx voor.
  /// </summary>
  //////////////////////////////////////////////////////////
  [Guid("6ED4C8E6-6109-4C2C-B08D-186C02B21399")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhApplicatieRevit : DhApplicatie
  {
    /// <summary>
    /// Open fills mObjectTypes, and mXmlGelezen keeps later calls from reading the file again.
    /// </summary>
    bool mXmlGelezen;
    List<DhRevitObjectType> mObjectTypes;

    public DhApplicatieRevit() : base(DhApplicatieEnum.DhRevit)
    {
      mXmlGelezen=false;
      mObjectTypes=new List<DhRevitObjectType>();
    }

    public override string TrefwoordBepalendeEigenschap
    {
      get{return "revit_category";}
    }


    public override DhBasisVariabelen GeefParameters(string Trefwoord)
    {
      DhBasisVariabelen Lijst=new DhBasisVariabelen();
      // Loads the XML on first use. An unknown Trefwoord, matched exactly against object type
      // names, yields an empty list.
      Open();
      DhRevitObjectType ObjectType=ZoekObjectType(Trefwoord);
      if(ObjectType!=null)
      {
        for(int i=0; i<ObjectType.Parameters.Count; ++i)
        {
          DhRevitParameter Para=ObjectType.Parameters[i];
          DhRevitVariabele Var=new DhRevitVariabele();
          Var.Naam=Para.Naam;
          Var.WaardeType=Para.WaardeType;
          // ObjectType.Naam equals Trefwoord here, since ZoekObjectType matched on it exactly.
          Var.Trefwoord=ObjectType.Naam;
          Lijst.Add(Var);
        }
      }
      return Lijst;
    }

    public void Open()
    {
      if(!mXmlGelezen)
      {
        // The search order is Buro, then Project, then DigiHuis, and the exception names the last
        // path tried.
        string XmlPad=DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Buro);
        XmlPad=Path.Combine(XmlPad,"RevitSharedParameters.xml");
        if(!File.Exists(XmlPad))
        {
          XmlPad=DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Project);
          XmlPad=Path.Combine(XmlPad,"RevitSharedParameters.xml");
          if(!File.Exists(XmlPad))
          {
            XmlPad=DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.DigiHuis);
            XmlPad=Path.Combine(XmlPad,"RevitSharedParameters.xml");
            if(!File.Exists(XmlPad))
            {
              throw new DhException("Bestand "+XmlPad+" bestaat niet");
            }
          }
        }
        XmlDocument Xml=null;
        try
        {
          XmlTextReader XmlTekstBestand=new XmlTextReader(XmlPad);
          // With no resolver, external references such as DTDs or entities are not fetched while
          // loading.
          XmlTekstBestand.XmlResolver=null;
          // MoveToContent skips the XML declaration and leading whitespace, so the document's
          // first child, read below, is the root element.
          XmlTekstBestand.MoveToContent();
          Xml= new XmlDocument();
          Xml.Load(XmlTekstBestand);
          XmlTekstBestand.Close();
        }
        catch
        {
          // Any load failure is reported as a format error for this path.
          throw new DhException(XmlPad+" heeft een incorrect XML-formaat");
        }
        XmlNode VuilstortNode = Xml.ChildNodes[0];
        XmlAttribute Attribuut=VuilstortNode.Attributes["nummer"];

        int Versienummer=Convert.ToInt32(Attribuut.Value);
        // Only version 1 is accepted; a non-numeric value throws from Convert.ToInt32 instead.
        if(Versienummer < 1 || Versienummer > 1)
          {throw new DhException("Illegaal versienummer "+Attribuut.Value+" tijdens het lezen van "+XmlPad);}

        for (int i=0;i<VuilstortNode.ChildNodes.Count;++i)
        {
          XmlNode Node=VuilstortNode.ChildNodes[i];
          DhRevitObjectType ObjectType=new DhRevitObjectType();
          ObjectType.XmlRead(Node);
          mObjectTypes.Add(ObjectType);
        }
        // Set only after every child node has been read.
        mXmlGelezen=true;
      }
    }

    /// <summary>
    /// Does not call Open, so before the XML is loaded it returns an empty string. A known type and
    /// parameter give "Object type: name: description" followed by a line starting "Parameter:".
    /// </summary>
    public string GeefInfo(string ObjectTypeNaam, string ParameterNaam)
    {
      string Info="";
      DhRevitObjectType ObjectType=ZoekObjectType(ObjectTypeNaam);
      if(ObjectType!=null)
      {
        Info="Object type: "+ObjectType.Naam+": "+ObjectType.Omschrijving;
        DhRevitParameter Parameter=ObjectType.ZoekParameter(ParameterNaam);
        if (Parameter!=null)
        {
          Info=Info+"\nParameter: "+Parameter.Naam+": "+Parameter.Omschrijving;
        }
      }
      return Info;
    }

    /// <summary>
    /// A linear, case-sensitive search that returns the first match.
    /// </summary>
    private DhRevitObjectType ZoekObjectType(string Naam)
    {
      for(int i=0; i<mObjectTypes.Count; ++i)
      {
        if(mObjectTypes[i].Naam==Naam) {return mObjectTypes[i];}
      }
      return null;
    }
  }


  //////////////////////////////////////////////////////////
  /// <summary>
  /// De class DhRevitObjectType stelt een Revit object type voor
  /// </summary>
  //////////////////////////////////////////////////////////
  [ComVisible(false)]
  public class DhRevitObjectType
  {
    string mNaam;
    string mOmschrijving;
    List<DhRevitParameter> mParameters;

    public DhRevitObjectType()
    {
      mNaam="";
      mOmschrijving="";
      mParameters=new List<DhRevitParameter>();
    }

    public string Naam
    {
      get{return mNaam;}
    }

    public string Omschrijving
    {
      get{return mOmschrijving;}
    }

    public List<DhRevitParameter> Parameters 
    {
      get{return mParameters;}
    }

    /// <summary>
    /// The naam attribute is required, while omschrijving is optional and stays empty when absent.
    /// Every child node becomes a parameter.
    /// </summary>
    public void XmlRead(XmlNode Node)
    {
      XmlAttribute Attribuut=Node.Attributes["naam"];
      mNaam=Attribuut.Value;
      XmlAttribute AttribuutOmschrijving=Node.Attributes["omschrijving"];
      if (AttribuutOmschrijving!=null)
        {mOmschrijving=AttribuutOmschrijving.Value;}
      for (int i=0;i<Node.ChildNodes.Count;++i)
      {
        XmlNode PNode=Node.ChildNodes[i];
        DhRevitParameter Parameter=new DhRevitParameter();
        Parameter.XmlRead(PNode);
        mParameters.Add(Parameter);
      }
    }

    /// <summary>
    /// Uses the same linear, case-sensitive first-match search as ZoekObjectType and returns null
    /// when no parameter matches.
    /// </summary>
    public DhRevitParameter ZoekParameter(string Naam)
    {
      for(int i=0; i<mParameters.Count; ++i)
      {
        if(mParameters[i].Naam==Naam) {return mParameters[i];}
      }
      return null;
    }
  }



  //////////////////////////////////////////////////////////
  /// <summary>
  /// De class DhRevitParameter stelt een Revit parameter voor
  /// </summary>
  //////////////////////////////////////////////////////////
  [ComVisible(false)]
  public class DhRevitParameter
  {
    string mNaam;
    string mOmschrijving;
    eItemWaardeType mWaardeType;

    public DhRevitParameter()
    {
      mNaam="";
      mOmschrijving="";
      mWaardeType=eItemWaardeType.DhOnbepaald;
    }

    public string Naam
    {
      get{return mNaam;}
    }

    public string Omschrijving
    {
      get{return mOmschrijving;}
    }

    public eItemWaardeType WaardeType
    {
      get{return mWaardeType;}
    }


    /// <summary>
    /// The naam and waardetype attributes are required, and waardetype is converted by
    /// DhWaarde.TypeFromString. The omschrijving attribute is optional.
    /// </summary>
    public void XmlRead(XmlNode Node)
    {
      XmlAttribute Attribuut=Node.Attributes["naam"];
      mNaam=Attribuut.Value;
      XmlAttribute AttribuutWaardeType=Node.Attributes["waardetype"];
      mWaardeType=DhWaarde.TypeFromString(AttribuutWaardeType.Value);
      XmlAttribute AttribuutOmschrijving=Node.Attributes["omschrijving"];
      if (AttribuutOmschrijving!=null)
        {mOmschrijving=AttribuutOmschrijving.Value;}
    }
  }
}
