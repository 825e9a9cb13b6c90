// SVGConfine: houdt een documentpunt binnen het kader (rechthoek "kader") van een svg-document.
function svgBeperk(doc, x, y) {
  var k = doc.getElementById("kader"), kx = +k.getAttribute("x") || 0, ky = +k.getAttribute("y") || 0;
  return {
    x: Math.min(Math.max(x, kx), kx + (+k.getAttribute("width"))),
    y: Math.min(Math.max(y, ky), ky + (+k.getAttribute("height")))
  };
}
