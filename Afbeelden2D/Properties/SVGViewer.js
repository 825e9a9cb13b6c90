// SVGViewer: de hostpagina van een weergavedocument (SVGQuery vereist). De selectie in het
// document wordt gelezen en gezet via de functies van SVGSelect in dat document.
var SVGViewer = {
  geefSelectie: function (id) { return SVGQuery.venster(id).selGeefIDs(); },
  zetSelectie: function (id, ids) {
    var w = SVGQuery.venster(id), indices = [];
    ids.forEach(function (x) { var i = w.gSelIDs.indexOf(x); if (i >= 0) indices.push(String(i)); });
    w.selZet(indices);
  },
  zoom: function (id, f) { SVGQuery.venster(id).navZoom(f); },
  herstel: function (id) { SVGQuery.venster(id).navHerstel(); }
};
