/*
 * Models a profile with two Pasvorm sponningen, A and B. Flipping, removing reversibility and
 * checking for missing pasvormen all act on whichever of the two rebates are present. Copying goes
 * through the copy constructor. XML writing wraps the base data in an element named after the
 * class constant, stamped with the class version.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using TorleVel;
using DhObject;

namespace TelroRix
{
  [DebuggerDisplay("{Naam}")]
  public class DhKozijnProfielStolpVleugel : DhKozijnProfielStolp
  {
    #region Klasse standaarden ==============================
    private const string mKlasseNaam = "TelroRix.DhKozijnProfielStolpVleugel";
    private const int mKlasseVersie = 1;
    #endregion

    #region Contructoren ====================================
    public DhKozijnProfielStolpVleugel(DhInstantie instantie)
      : base(instantie)
    {
      if (this.PasvormSponningA != null)
      {
        // Only rebate A receives this fixed glazing entry, and only if it exists. Rebate B is left
        // unchanged.
        this.PasvormSponningA.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
      }
    }
    public DhKozijnProfielStolpVleugel(XmlNode ParentNode)
    {
      // The parameterless base constructor runs first, so all state then comes from the node.
      XmlRead(ParentNode);
    }
    #endregion

    #region Constructor en IClonable ========================
    public DhKozijnProfielStolpVleugel(DhKozijnProfielStolpVleugel bron)
      : base(bron, false)
    {
      return;
    }
    public override DhKozijnBasisObject Copy()
    {
      DhKozijnProfielStolpVleugel kopie = new DhKozijnProfielStolpVleugel(this);
      return kopie;
    }
    #endregion

    #region Public Functies =================================
    public override void Omkeren()
    {
      this.Omkeren(false);
    }
    public override void Omkeren(bool blijvend)
    {
      if (this.PasvormSponningA != null)
      {
        this.PasvormSponningA.Omkeren();
      }
      if (this.PasvormSponningB != null)
      {
        this.PasvormSponningB.Omkeren();
      }
      // A permanent flip first flips both rebates, then strips their reversibility.
      if (blijvend == true)
      {
        this.VerwijderOmkeerbaar();
      }
      // Set on every call, whether or not the flip is permanent.
      SpiegelX = true;
    }
    /// <summary>
    /// Returns true when either rebate is missing. For example, with only A present the count is 1,
    /// the list holds "Sponning B" and the result is true. With both present the list is empty and
    /// the result is false.
    /// </summary>
    internal override bool OntbrekendePasvormen(out List<String> ontbreken)
    {
      int aantalIngevuld = 0;
      ontbreken = new List<string>();
      if (this.HeeftPasvormSponningA == false)
      {
        ontbreken.Add("Sponning A");
      }
      else
      {
        aantalIngevuld++;
      }
      if (this.HeeftPasvormSponningB== false)
      {
        ontbreken.Add("Sponning B");
      }
      else
      {
        aantalIngevuld++;
      }
      if (aantalIngevuld == 2)
      {
        return false;
      }
      return true;
    }
    internal override void VerwijderOmkeerbaar()
    {
      if (this.PasvormSponningA != null)
      {
        this.PasvormSponningA.VerwijderOmkeerbaar();
      }
      if (this.PasvormSponningB != null)
      {
        this.PasvormSponningB.VerwijderOmkeerbaar();
      }
    }
    #endregion

    #region Bewaar en laad routines
    internal override void XmlRead(XmlNode ParentNode)
    {
      base.XmlRead(ParentNode);
    }
    internal override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Data = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      // The version goes inside the new class element, ahead of the base data written into that
      // same element.
      DhXml.XmlWriteVersion(Data, mKlasseVersie); // DhKozijnProfielStolpVleugel versie
      base.XmlWrite(Data);
    }
    #endregion
  }
}
