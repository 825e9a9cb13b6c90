// SVGEditor: de hostpagina van een editordocument (SVGQuery vereist): fragmenten van de server
// (ConversieSvgEdit.Serialiseer(ID)) plaatsen of verwijderen en pictogrammen zetten, via SVGModify.
var SVGEditor = {
  vervang: function (id, fragmentTekst) { return SVGQuery.venster(id).modVervangFragment(fragmentTekst); },
  verwijder: function (id, selid) { SVGQuery.venster(id).modVerwijderFragment(selid); },
  pictogram: function (id, naam, x, y) { return SVGQuery.venster(id).modPlaatsPictogram(naam, x, y); }
};
