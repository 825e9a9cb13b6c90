// SVGSelect: een klik op een element met attribuut selidi selecteert alle elementen met dezelfde
// index (klasse "sel"); met Ctrl wordt de selectie uitgebreid of verkleind. De geselecteerde ID's
// (uit gSelIDs) gaan naar svgSelectieVeranderd van de host, als die er is, en naar het event
// "selectieveranderd" van het document.
var gSelectie = [];
function selZetKlasse(el, aan) {
  var k = (el.getAttribute("class") || "").split(/\s+/).filter(function (x) { return x && x !== "sel"; });
  if (aan) k.push("sel");
  el.setAttribute("class", k.join(" "));
}
function selZet(indices) {
  var alle = document.querySelectorAll("[selidi]");
  for (var i = 0; i < alle.length; i++)
    selZetKlasse(alle[i], indices.indexOf(alle[i].getAttribute("selidi")) >= 0);
  gSelectie = indices;
  var ids = indices.map(function (i) { return gSelIDs[+i]; });
  if (window.parent && window.parent !== window && window.parent.svgSelectieVeranderd) window.parent.svgSelectieVeranderd(ids);
  document.dispatchEvent(new CustomEvent("selectieveranderd", { detail: ids }));
}
function selGeefIDs() { return gSelectie.map(function (i) { return gSelIDs[+i]; }); }
document.documentElement.addEventListener("click", function (evt) {
  var el = evt.target;
  while (el && el.getAttribute && !el.hasAttribute("selidi")) el = el.parentNode;
  var i = el && el.getAttribute ? el.getAttribute("selidi") : null;
  if (!evt.ctrlKey) selZet(i === null ? [] : [i]);
  else if (i !== null) selZet(gSelectie.indexOf(i) >= 0 ? gSelectie.filter(function (x) { return x !== i; }) : gSelectie.concat([i]));
});
