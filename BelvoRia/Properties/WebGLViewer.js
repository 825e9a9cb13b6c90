/*
 * WebGLViewer: draws fragments of ConversieWebGL in a canvas with WebGL (needs gl-matrix and WebGLQuery).
 * Markers are points, lines are line pairs, surfaces and volumes are lit triangles in their colour
 * (textures are shown in their base colour); every instance of the transformation list is drawn.
 *   var v = new WebGLViewer(canvas); v.voegToe(fragmentJson); v.teken();
 */
function WebGLViewer(canvas, achtergrond) {
    var gl = canvas.getContext("webgl", { preserveDrawingBuffer: true });
    if (!gl) throw new Error("Geen WebGL");
    var mat4 = glMatrix.mat4, vec3 = glMatrix.vec3;
    var vs = "attribute vec3 aPos; attribute vec3 aNormaal; uniform mat4 uMV, uP; varying vec3 vN;" +
        "void main() { vN = mat3(uMV) * aNormaal; gl_Position = uP * uMV * vec4(aPos, 1.0); gl_PointSize = 6.0; }";
    var fs = "precision mediump float; uniform vec4 uKleur; uniform float uBelicht; varying vec3 vN;" +
        "void main() { float d = uBelicht > 0.5 ? 0.35 + 0.65 * abs(normalize(vN).z) : 1.0; gl_FragColor = vec4(uKleur.rgb * d, uKleur.a); }";
    function shader(type, code) {
        var s = gl.createShader(type); gl.shaderSource(s, code); gl.compileShader(s);
        if (!gl.getShaderParameter(s, gl.COMPILE_STATUS)) throw new Error(gl.getShaderInfoLog(s));
        return s;
    }
    var prog = gl.createProgram();
    gl.attachShader(prog, shader(gl.VERTEX_SHADER, vs)); gl.attachShader(prog, shader(gl.FRAGMENT_SHADER, fs));
    gl.linkProgram(prog); gl.useProgram(prog);
    var aPos = gl.getAttribLocation(prog, "aPos"), aNormaal = gl.getAttribLocation(prog, "aNormaal");
    var u = {}; ["uMV", "uP", "uKleur", "uBelicht"].forEach(function (n) { u[n] = gl.getUniformLocation(prog, n); });
    var delen = [], bb = null;

    function buffer(doel, data) { var b = gl.createBuffer(); gl.bindBuffer(doel, b); gl.bufferData(doel, data, gl.STATIC_DRAW); return b; }

    // Every item becomes positions and normals for one draw call.
    function deel(f, item, opaak) {
        var s = WebGLQuery.stride(item), d = item.type === 0 ? item.positie : item.vertexData, n = d.length / s, pos = new Float32Array(n * 3), nor = new Float32Array(n * 3);
        for (var i = 0; i < n; i++) for (var k = 0; k < 3; k++) {
            pos[i * 3 + k] = d[i * s + k];
            nor[i * 3 + k] = item.type === 3 ? d[i * s + 3 + k] : item.normaal ? item.normaal[k] : 0;
        }
        return { pos: buffer(gl.ARRAY_BUFFER, pos), nor: buffer(gl.ARRAY_BUFFER, nor), aantal: item.type === 3 ? item.vertexIndices.length : n,
            idx: item.type === 3 ? buffer(gl.ELEMENT_ARRAY_BUFFER, new Uint16Array(item.vertexIndices)) : null,
            modus: item.type === 0 ? gl.POINTS : item.type === 1 ? gl.LINES : gl.TRIANGLES, belicht: item.type >= 2,
            kleur: WebGLQuery.kleur(f, item.kleur), opaak: opaak, instanties: WebGLQuery.instanties(f) };
    }

    this.voegToe = function (tekst) {
        var f = WebGLQuery.lees(tekst), o = WebGLQuery.omhullende(f);
        WebGLQuery.items(f).forEach(function (i) { delen.push(deel(f, i.item, i.opaak)); });
        bb = bb ? [Math.min(bb[0], o[0]), Math.max(bb[1], o[1]), Math.min(bb[2], o[2]), Math.max(bb[3], o[3]), Math.min(bb[4], o[4]), Math.max(bb[5], o[5])] : o.slice();
        return f;
    };

    // Looks at the middle of all fragments from the front left above, the whole model in view.
    this.teken = function () {
        var a = achtergrond || [1, 1, 1, 1];
        gl.viewport(0, 0, canvas.width, canvas.height);
        gl.clearColor(a[0], a[1], a[2], a[3]); gl.clear(gl.COLOR_BUFFER_BIT | gl.DEPTH_BUFFER_BIT);
        if (!bb) return;
        gl.enable(gl.DEPTH_TEST); gl.enable(gl.BLEND); gl.blendFunc(gl.SRC_ALPHA, gl.ONE_MINUS_SRC_ALPHA);
        var m = [(bb[0] + bb[1]) / 2, (bb[2] + bb[3]) / 2, (bb[4] + bb[5]) / 2];
        var r = Math.max(Math.hypot(bb[1] - bb[0], bb[3] - bb[2], bb[5] - bb[4]) / 2, 1);
        var oog = vec3.add(vec3.create(), m, vec3.scale(vec3.create(), vec3.normalize(vec3.create(), [-1, -1.3, 0.9]), 3 * r));
        var view = mat4.lookAt(mat4.create(), oog, m, [0, 0, 1]);
        gl.uniformMatrix4fv(u.uP, false, mat4.perspective(mat4.create(), Math.PI / 4, canvas.width / canvas.height, r / 10, 6 * r));
        [true, false].forEach(function (opaak) {
            gl.depthMask(opaak);
            delen.filter(function (d) { return d.opaak === opaak; }).forEach(function (d) {
                gl.uniform4fv(u.uKleur, d.kleur); gl.uniform1f(u.uBelicht, d.belicht ? 1 : 0);
                gl.bindBuffer(gl.ARRAY_BUFFER, d.pos); gl.enableVertexAttribArray(aPos); gl.vertexAttribPointer(aPos, 3, gl.FLOAT, false, 0, 0);
                gl.bindBuffer(gl.ARRAY_BUFFER, d.nor); gl.enableVertexAttribArray(aNormaal); gl.vertexAttribPointer(aNormaal, 3, gl.FLOAT, false, 0, 0);
                d.instanties.forEach(function (t) {
                    gl.uniformMatrix4fv(u.uMV, false, mat4.multiply(mat4.create(), view, t));
                    if (d.idx) { gl.bindBuffer(gl.ELEMENT_ARRAY_BUFFER, d.idx); gl.drawElements(d.modus, d.aantal, gl.UNSIGNED_SHORT, 0); }
                    else gl.drawArrays(d.modus, 0, d.aantal);
                });
            });
        });
        gl.depthMask(true);
    };
}
