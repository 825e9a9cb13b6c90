/*
 * WebGLQuery: reads the fragments that ConversieWebGL.Serialiseer writes ({"wat":"fragment","versie",
 * "ID","bb","kleurBronnen","texNamen","transLijst","itemsOpaak","itemsTransparant"}) and answers questions
 * about them for the viewer: items, their vertex layout, colours, extent and instance matrices.
 */
var WebGLQuery = (function () {
    var VERSIE = 15;

    function lees(tekst) {
        var f = typeof tekst === "string" ? JSON.parse(tekst) : tekst;
        if (f.versie !== VERSIE) throw new Error("Onbekende versie " + f.versie + " (verwacht " + VERSIE + ")");
        if (f.wat !== "fragment" && !f.transLijst) throw new Error("Geen fragment en geen transformaties");
        return f;
    }

    function items(f) {
        return (f.itemsOpaak || []).map(function (i) { return { item: i, opaak: true }; })
            .concat((f.itemsTransparant || []).map(function (i) { return { item: i, opaak: false }; }));
    }

    // Floats per vertex: markers, lines and plain surfaces carry x,y,z; a textured surface adds u,v;
    // a volume carries x,y,z and a normal, plus u,v for a texture and a tangent for a bump map.
    function stride(item) {
        if (item.type === 3) return item.bumpmap !== undefined ? 11 : item.tableau !== undefined ? 8 : 6;
        if (item.type === 2) return item.tableau !== undefined ? 5 : 3;
        return 3;
    }

    function kleur(f, index) {
        var k = f.kleurBronnen[index] || [128, 128, 128, 255];
        return [k[0] / 255, k[1] / 255, k[2] / 255, k[3] / 255];
    }

    // [xmin, xmax, ymin, ymax, zmin, zmax] of all instances (bbTrans) or of the fragment itself.
    function omhullende(f) {
        return f.bbTrans || f.bb;
    }

    function instanties(f) {
        return f.transLijst ? f.transLijst.transMats : [[1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1]];
    }

    function aantalDriehoeken(f) {
        return items(f).reduce(function (n, i) {
            var it = i.item;
            return n + (it.type === 3 ? it.vertexIndices.length / 3 : it.type === 2 ? it.vertexData.length / stride(it) / 3 : 0);
        }, 0) * instanties(f).length;
    }

    return { VERSIE: VERSIE, lees: lees, items: items, stride: stride, kleur: kleur, omhullende: omhullende, instanties: instanties, aantalDriehoeken: aantalDriehoeken };
})();
if (typeof module !== "undefined") module.exports = WebGLQuery;
