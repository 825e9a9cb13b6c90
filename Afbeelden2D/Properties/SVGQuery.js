// SVGQuery: hulpfuncties voor de hostpagina waarin een svg-document (object of iframe) staat.
var SVGQuery = {
  // Het svg-document in het object- of iframe-element met dit id.
  document: function (id) { var e = document.getElementById(id); return e && (e.contentDocument || e.getSVGDocument()); },
  venster: function (id) { var e = document.getElementById(id); return e && e.contentWindow; },
  alle: function (doc, selector) { return Array.prototype.slice.call(doc.querySelectorAll(selector)); }
};
