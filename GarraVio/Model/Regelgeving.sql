-- The regulation database of GarraVio.Model (SQLite): one table per mapped class, columns named after its properties.
CREATE TABLE Hoofdstuk (HoofdstukId INTEGER PRIMARY KEY, Nummer INTEGER, Naam TEXT);
CREATE TABLE Afdeling (AfdelingId INTEGER PRIMARY KEY, HoofdstukId INTEGER, Nummer INTEGER, Naam TEXT, Dummy INTEGER);
CREATE TABLE BouwStatus (BouwStatusId INTEGER PRIMARY KEY, Naam TEXT);
CREATE TABLE SubAfdeling (SubAfdelingId INTEGER PRIMARY KEY, AfdelingId INTEGER, Naam TEXT, Dummy INTEGER, BouwStatusId INTEGER);
CREATE TABLE Artikel (ArtikelId INTEGER PRIMARY KEY, SubAfdelingId INTEGER, NummerPrefix INTEGER, Nummer INTEGER,
  NummerSuffix TEXT, Naam TEXT, Pad TEXT, PadToelichting TEXT, Woorden TEXT, WoordenToelichting TEXT);
CREATE TABLE Lid (LidId INTEGER PRIMARY KEY, ArtikelId INTEGER, Nummer INTEGER);
CREATE TABLE Hoofdgebruiksfunctie (HoofdgebruiksfunctieId INTEGER PRIMARY KEY, Naam TEXT, Nieuwbouw INTEGER, BestaandeBouw INTEGER);
CREATE TABLE Subgebruiksfunctie (SubgebruiksfunctieId INTEGER PRIMARY KEY, HoofdgebruiksfunctieId INTEGER, Naam TEXT,
  Nieuwbouw INTEGER, BestaandeBouw INTEGER);
CREATE TABLE VerblijfsGebiedRuimte (VerblijfsGebiedRuimteId INTEGER PRIMARY KEY, HoofdgebruiksfunctieId INTEGER,
  SubgebruiksfunctieId INTEGER, Naam TEXT);
CREATE TABLE HoofdgebruiksfunctieLid (HoofdgebruiksfunctieLidId INTEGER PRIMARY KEY, LidId INTEGER,
  HoofdgebruiksfunctieId INTEGER, Voldoet INTEGER, TekstWeergave TEXT);
CREATE TABLE SubgebruiksfunctieLid (SubgebruiksfunctieLidId INTEGER PRIMARY KEY, LidId INTEGER,
  SubgebruiksfunctieId INTEGER, Voldoet INTEGER, TekstWeergave TEXT);
CREATE TABLE VerblijfsGebiedRuimteLid (VerblijfsGebiedRuimteLidId INTEGER PRIMARY KEY, LidId INTEGER,
  VerblijfsGebiedRuimteId INTEGER, Voldoet INTEGER, TekstWeergave TEXT);
CREATE TABLE Synoniem (SynoniemId INTEGER PRIMARY KEY, Woord TEXT, SynoniemVoor TEXT);
CREATE TABLE DiverseRegelgeving (DiverseRegelgevingId INTEGER PRIMARY KEY, Map TEXT, Titel TEXT, Bestandsnaam TEXT, Woorden TEXT);
CREATE TABLE DivRegelgevingStructuur (DivRegelgevingStructuurId INTEGER PRIMARY KEY, Structuur TEXT, Map TEXT,
  Bestandsnaam TEXT, Woorden TEXT);
CREATE VIEW Zoekresultaat AS
  SELECT a.ArtikelId, h.Naam AS HoofdstukNaam, af.Nummer AS AfdelingNummer, af.Naam AS AfdelingNaam,
    af.Dummy AS AfdelingDummy, s.Naam AS SubAfdelingNaam, s.Dummy AS SubAfdelingDummy, s.BouwStatusId,
    b.Naam AS BouwStatusNaam, a.NummerPrefix AS ArtikelNummerPrefix, a.Nummer AS ArtikelNummer,
    a.NummerSuffix AS ArtikelNummerSuffix, a.Naam AS ArtikelNaam, a.Pad AS ArtikelPad,
    a.PadToelichting AS ArtikelPadToelichting, a.Woorden AS ArtikelWoorden, a.WoordenToelichting AS ArtikelWoordenToelichting
  FROM Artikel a JOIN SubAfdeling s ON s.SubAfdelingId = a.SubAfdelingId JOIN Afdeling af ON af.AfdelingId = s.AfdelingId
    JOIN Hoofdstuk h ON h.HoofdstukId = af.HoofdstukId JOIN BouwStatus b ON b.BouwStatusId = s.BouwStatusId;
