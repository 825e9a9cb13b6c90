// SVGNavigateUI: koppelt de knoppen van het navigatie-UI (attribuut nav) aan SVGNavigate.
function navUIKoppel() {
  var acties = {
    zoomin: function () { navZoom(1.25); }, zoomuit: function () { navZoom(0.8); }, herstel: navHerstel,
    links: function () { navVerschuif(50, 0); }, rechts: function () { navVerschuif(-50, 0); },
    omhoog: function () { navVerschuif(0, 50); }, omlaag: function () { navVerschuif(0, -50); }
  };
  var knoppen = document.querySelectorAll("[nav]");
  for (var i = 0; i < knoppen.length; i++) {
    var actie = acties[knoppen[i].getAttribute("nav")];
    if (!actie) continue;
    knoppen[i].style.cursor = "pointer";
    knoppen[i].addEventListener("mousedown", function (evt) { evt.stopPropagation(); });
    knoppen[i].addEventListener("click", (function (a) { return function (evt) { a(); evt.stopPropagation(); }; })(actie));
  }
}
if (document.readyState === "loading") window.addEventListener("load", navUIKoppel); else navUIKoppel();
