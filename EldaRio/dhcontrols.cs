/*
 * Keeps an ordered list of IDhControl objects and passes show, selection and action calls on to
 * every control that is not blocked. Name lookups scan the list in order and stop at the first
 * control with a matching Naam, returning -1 or null when nothing matches.
 */
using System;
using System.Collections;

namespace EldaRio
{
public class DhControls
{
public DhControls()
{
mList = new ArrayList();
}

public int Count
{
get { return mList.Count; }
}

public IDhControl this[int Index]
{
get { return (IDhControl)mList[Index]; }
set { mList[Index] = value; }
}

public IDhControl this[string ControlNaam]
{
get
  {
  int i = IndexOf(ControlNaam);
  if (i < 0)
    return null;
  return (IDhControl)mList[i];
  }
}

/// <summary>
/// Both accessors work on the final element, so they throw on an empty list.
/// </summary>
public IDhControl Last
{
set { mList[mList.Count - 1] = value; }
get { return (IDhControl)mList[mList.Count - 1]; }
}

public int IndexOf(string Naam)
{
for (int i = 0; i < mList.Count; i++)
  {
  if (this[i].Naam == Naam)
    return i;
  }

return -1;
}

public int IndexOf(IDhControl Object)
{
return IndexOf(Object.Naam);
}

public int Add(IDhControl Object)
{
return mList.Add(Object);
}

public void AddRange(DhControls Objecten)
{
mList.AddRange(Objecten.mList);
}

/// <summary>
/// Copies items one at a time, so StartIndex plus Aantal must stay within Objecten.
/// </summary>
public void AddRange(DhControls Objecten, int StartIndex, int Aantal)
{
for (int vi = 0; vi < Aantal; vi++)
  mList.Add(Objecten[StartIndex + vi]);
}

public void Insert(int Index, IDhControl Object)
{
mList.Insert(Index, Object);
}

public void InsertRange(int Index, DhControls Objecten, int StartIndex, int Aantal)
{
for (int vi = 0; vi < Aantal; vi++)
  mList.Insert(Index + vi, Objecten[StartIndex + vi]);
}

public void Clear()
{
mList.Clear();
}

public void RemoveAt(int Index)
{
mList.RemoveAt(Index);
}

public void RemoveRange(int Index, int Aantal)
{
mList.RemoveRange(Index, Aantal);
}

public void RemoveLast()
{
mList.RemoveAt(mList.Count - 1);
}

public void Reverse()
{
mList.Reverse();
}

/// <summary>
/// An exact match on NaamObjectIn calls the plain Toon. Otherwise NaamObjectIn is searched for the
/// name followed by a semicolon. For example, "Klant;Order;" with "Order" finds "Order;" and calls
/// Toon("Order").
/// </summary>
public void Toon(string ObjectNaam)
{
for (int vi = 0; vi < Count; vi++)
  {
  if (!this[vi].IsGeblokkeerd)
    {
    if (this[vi].NaamObjectIn == ObjectNaam)
      this[vi].Toon();
    else if (this[vi].NaamObjectIn.IndexOf(ObjectNaam + ";") != -1)
      this[vi].Toon(ObjectNaam);
    }
  }
}

public void ToonHuidig(string ObjectNaam)
{
for (int vi = 0; vi < Count; vi++)
  {
  if (!this[vi].IsGeblokkeerd)
    if (this[vi].NaamObjectUit == ObjectNaam)
      this[vi].ToonHuidig();
  }
}

/// <summary>
/// DezeNiet is skipped by reference, so a control does not receive its own selection back.
/// </summary>
public void ForceerSelectie(string ObjectNaam, DhWinControl DezeNiet)
{
for (int vi = 0; vi < Count; vi++)
  {
  if (this[vi] != DezeNiet && !this[vi].IsGeblokkeerd)
    this[vi].ForceerSelectie(ObjectNaam);
  }
}

/// <summary>
/// Stops at the first control that returns false, and the controls after it are not run. An empty
/// list, or one where every control is blocked, returns true.
/// </summary>
public bool VoerAktieUit(DhAktieObject Aktie)
{
for (int vi = 0; vi < Count; vi++)
  {
  if (!this[vi].IsGeblokkeerd)
    if (!this[vi].VoerAktieUit(Aktie))
      return false;
  }

return true;
}

public void VerwerkAktieVisueel(DhAktieObject Aktie)
{
for (int vi = 0; vi < Count; vi++)
  {
  if (!this[vi].IsGeblokkeerd)
    this[vi].VerwerkAktieVisueel(Aktie);
  }
}

/// <summary>
/// Blocked controls are checked too. The first control that holds focus is returned.
/// </summary>
public IDhControl HeeftFocus()
{
for (int vi = 0; vi < Count; vi++)
  {
  if (this[vi].ContainsFocus)
    return this[vi];
  }

return null;
}

ArrayList mList;
}
}
