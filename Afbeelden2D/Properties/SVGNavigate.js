// SVGNavigate: zoomen (muiswiel, navZoom) en verschuiven (slepen, navVerschuif) van de groep
// "_navigatable" in het svg-document.
var gNav = { schaal: 1, x: 0, y: 0, sleep: null };
function navZet() {
  var g = document.getElementById("_navigatable");
  if (g) g.setAttribute("transform", "translate(" + gNav.x + "," + gNav.y + ") scale(" + gNav.schaal + ")");
}
function navPunt(evt) {
  var svg = document.documentElement, p = svg.createSVGPoint();
  p.x = evt.clientX; p.y = evt.clientY;
  return p.matrixTransform(svg.getScreenCTM().inverse());
}
// Zoomt met factor f rond documentpunt (px, py); zonder punt rond het midden van de viewBox.
function navZoom(f, px, py) {
  if (px === undefined) {
    var vb = document.documentElement.viewBox.baseVal;
    px = vb.x + vb.width / 2; py = vb.y + vb.height / 2;
  }
  gNav.x = px - (px - gNav.x) * f; gNav.y = py - (py - gNav.y) * f;
  gNav.schaal *= f;
  navZet();
}
function navVerschuif(dx, dy) { gNav.x += dx; gNav.y += dy; navZet(); }
function navHerstel() { gNav.schaal = 1; gNav.x = 0; gNav.y = 0; navZet(); }
document.documentElement.addEventListener("wheel", function (evt) {
  var p = navPunt(evt);
  navZoom(evt.deltaY < 0 ? 1.25 : 0.8, p.x, p.y);
  evt.preventDefault();
});
document.documentElement.addEventListener("mousedown", function (evt) {
  if (evt.button === 0 && !evt.ctrlKey) gNav.sleep = navPunt(evt);
});
document.documentElement.addEventListener("mousemove", function (evt) {
  if (!gNav.sleep) return;
  var p = navPunt(evt);
  navVerschuif(p.x - gNav.sleep.x, p.y - gNav.sleep.y);
  gNav.sleep = p;
});
document.documentElement.addEventListener("mouseup", function () { gNav.sleep = null; });
