/*
 * Stands in for a real control: it holds the name, title, dialog, subject, class name and tag
 * until MaakControl builds the registered control and copies those values onto it. It counts as
 * blocked while no dialog is set, so DhControls skips it. When a dialog is set, its show and
 * selection calls do nothing, and VoerAktieUit returns true, so it never stops a DhControls
 * action. ContainsFocus is false, so DhControls.HeeftFocus never returns it.
 */
using System;

using LorsaLin;

namespace EldaRio
{
public class DhControlStub : IDhControl
{
public DhControlStub()
{
mNaam = "";
mTitel = "";
mDialoog = null;
mOnderwerp = null;
mKlasseNaam = "";
mTag = null;
}

public string Naam
{
  get {return mNaam;}
  set {mNaam = value;}
}

public string Titel
{
  get {return mTitel;}
  set {mTitel = value;}
}

public string NaamObjectIn
{
  get {return "";}
}

public IDhBasisObject ObjectIn
{
  get {return null;}
  set {}
}

public string NaamObjectUit
{
  get {return "";}
}

public IDhBasisObject ObjectUit
{
  get {return null;}
  set {}
}

public EldaRio Dialoog
{
  get {return mDialoog;}
  set {mDialoog = value;}
}

public bool IsGeblokkeerd
{
  get {return mDialoog == null;}
}

public bool ContainsFocus
{
  get {return false;}
}

public bool IsInTextEditMode
{
  get {return false;}
}

public EldaRioOnderwerp Onderwerp
{
get {return mOnderwerp;}
set {mOnderwerp = value;}
}

public string KlasseNaam
{
set {mKlasseNaam = value;}
}

public object Tag
{
set {mTag = value;}
}

public void Toon()
{
}

public virtual void Toon(string ObjectNaam)
{
}

public void ToonHuidig()
{
}

public void ForceerSelectie(string ObjectNaam)
{
}

public bool VoerAktieUit(DhAktieObject Aktie)
{
return true;
}

public void VerwerkAktieVisueel(DhAktieObject Aktie)
{
}

public bool DoClickHandler(DhCommando Commando)
{
return false;
}

public bool DoClickHandler(DhCommando Commando, string CommandoId)
{
return false;
}

/// <summary>
/// Disables the command for this subject and resets its text to the command's default Tekst.
/// Returning false leaves the command unhandled by this control.
/// </summary>
public bool DoUpdateHandler(DhCommando Commando, Object Onderwerp)
{
Commando.Onderwerpen[Onderwerp].Enabled = false;
Commando.Onderwerpen[Onderwerp].Tekst = Commando.Tekst;
return false;
}

public bool DoUpdateHandler(DhCommando Commando, string CommandoId, Object Onderwerp)
{
Commando.Onderwerpen[Onderwerp].Enabled = false;
Commando.Onderwerpen[Onderwerp].Tekst = Commando.Tekst;
return false;
}

/// <summary>
/// The control is created by class name through the registry. If the result is not a DhWinControl,
/// the cast gives null and the first assignment throws.
/// </summary>
public DhWinControl MaakControl()
{
DhWinControl vControl = DhRegistratie.Maak(mKlasseNaam) as DhWinControl;

vControl.Naam = mNaam;
vControl.Titel = mTitel;
vControl.Tag = mTag;
vControl.Dialoog = mDialoog;
vControl.Onderwerp = mOnderwerp;

return vControl;
}

/// <summary>
/// Clearing the dialog is what makes IsGeblokkeerd true, and Deblokkeer sets the dialog back.
/// </summary>
public void Blokkeer()
{
mDialoog = null;
}

public void Deblokkeer(EldaRio Dialoog)
{
mDialoog = Dialoog;
}

private string mNaam;
private string mTitel;
private EldaRio mDialoog = null;
private EldaRioOnderwerp mOnderwerp = null;
string mKlasseNaam;
object mTag;
}
}
