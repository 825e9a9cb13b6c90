// SVGModify: wijzigen van het editordocument. Modelcoordinaten gaan via gModelToDocumentTrans
// (a, b, c, d, e, f) naar documentcoordinaten; fragmenten (element met attribuut selid) komen in de
// groep "_modifiable", pictogrammen (symbolen "_p_naam_staat") in "_overlay".
function modModelNaarDocument(x, y) {
  var t = gModelToDocumentTrans;
  return { x: t[0] * x + t[2] * y + t[4], y: t[1] * x + t[3] * y + t[5] };
}
function modGroep(id) {
  var g = document.getElementById(id);
  if (!g) {
    g = document.createElementNS("http://www.w3.org/2000/svg", "g");
    g.setAttribute("id", id);
    document.getElementById("_navigatable").appendChild(g);
  }
  return g;
}
// Plaatst het fragment (tekst of element) en vervangt een eerder fragment met dezelfde selid.
function modVervangFragment(fragment) {
  if (typeof fragment === "string")
    fragment = new DOMParser().parseFromString(fragment, "image/svg+xml").documentElement;
  fragment = document.importNode(fragment, true);
  modVerwijderFragment(fragment.getAttribute("selid"));
  modGroep("_modifiable").appendChild(fragment);
  return fragment;
}
function modVerwijderFragment(id) {
  var oud = document.querySelector("#_modifiable > [selid='" + id + "']");
  if (oud) oud.parentNode.removeChild(oud);
}
// Zet pictogram naam op modelpunt (x, y); het ankerpunt (ax, ay) van het symbool valt op dat punt.
// Bij hover wordt de staat "hot" getoond als die bestaat.
function modPlaatsPictogram(naam, x, y) {
  var normaal = "_p_" + naam + "_normal", sym = document.getElementById(normaal);
  if (!sym) return null;
  var p = modModelNaarDocument(x, y);
  var use = document.createElementNS("http://www.w3.org/2000/svg", "use");
  use.setAttributeNS("http://www.w3.org/1999/xlink", "xlink:href", "#" + normaal);
  use.setAttribute("x", p.x - (+sym.getAttribute("ax") || 0));
  use.setAttribute("y", p.y - (+sym.getAttribute("ay") || 0));
  use.setAttribute("filter", "url(#_f_shadow)");
  var hot = "_p_" + naam + "_hot";
  if (document.getElementById(hot)) {
    use.addEventListener("mouseover", function () { use.setAttributeNS("http://www.w3.org/1999/xlink", "xlink:href", "#" + hot); });
    use.addEventListener("mouseout", function () { use.setAttributeNS("http://www.w3.org/1999/xlink", "xlink:href", "#" + normaal); });
  }
  modGroep("_overlay").appendChild(use);
  return use;
}
