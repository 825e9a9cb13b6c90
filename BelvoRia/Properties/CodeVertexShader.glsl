#version 330
// Hoekpunten naar het oog: markeerlijnen (type 0) staan in oogmaat op uElemPositie naar het oog gekeerd en
// houden bij elke zoom dezelfde grootte; de rest gaat door de modelview. Kleuren komen als bytes (0..255).
in vec3 aVertexCoor;
in vec3 aNormaal;
in vec2 aTextuurCoor;
in vec4 aKleur;
uniform mat4 uModelviewMatrix;
uniform mat4 uProjectieMatrix;
uniform mat3 uRotatieMatrix;
uniform int uElemType;
uniform vec3 uElemPositie;
uniform float uZoomSchaal;
out vec4 vKleur;
out vec3 vNormaal;
out vec3 vPositie;
out vec2 vTextuurCoor;

void main()
{
    vec4 Oog;
    if (uElemType == 0)
        Oog = uModelviewMatrix * vec4(uElemPositie, 1.0) + vec4(aVertexCoor / max(uZoomSchaal, 1e-6), 0.0);
    else
        Oog = uModelviewMatrix * vec4(aVertexCoor, 1.0);
    vPositie = Oog.xyz;
    vNormaal = uRotatieMatrix * aNormaal;
    vKleur = aKleur / 255.0;
    vTextuurCoor = aTextuurCoor;
    gl_Position = uProjectieMatrix * Oog;
}
