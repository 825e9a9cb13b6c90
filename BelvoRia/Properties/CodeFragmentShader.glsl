#version 330
// Kleur van een pixel: bij kiezen (uPicking) de id-kleur zelf; lijnen (type 0 en 1) en vloedlicht
// onbelicht; vlakken en volumes met omgevingslicht, diffuus en glans van de lichtval (bij cameralicht
// in oogcoördinaten, anders in modelcoördinaten) en van de aangeschakelde lampen.
in vec4 vKleur;
in vec3 vNormaal;
in vec3 vPositie;
in vec2 vTextuurCoor;
struct Lamp { vec4 positie; vec3 richting; float cosBuitenHoek; float cosBinnenHoek; vec3 kleur; float diffuusLichtNiveau; float schitteringLichtNiveau; };
uniform Lamp uLamp[5];
uniform mat4 uModelviewMatrix;
uniform mat3 uRotatieMatrix;
uniform int uElemType;
uniform int uPicking;
uniform int uVloedlicht;
uniform int uTableauTexturing;
uniform int uTableauVormTexturing;
uniform sampler2D uTableauSampler;
uniform vec4 uMengKleur;
uniform vec4 uLichtval;
uniform float uOmgevingLichtNiveau;
uniform float uDiffuusLichtNiveau;
uniform float uSchitteringLichtNiveau;
uniform float uSchitteringMateriaal;
uniform float uSchitteringMateriaalMacht;
uniform float uLichtAttenuatieAfstand;
out vec4 fKleur;

void main()
{
    if (uPicking == 1) { fKleur = vKleur; return; }
    vec4 Kleur = vKleur;
    if (uTableauTexturing == 1 || uTableauVormTexturing == 1)
    {
        vec4 Textuur = texture(uTableauSampler, vTextuurCoor);
        if (uTableauVormTexturing == 1 && Textuur.a < 0.5) discard;
        if (uTableauTexturing == 1) Kleur = vec4(mix(Textuur.rgb, uMengKleur.rgb, uMengKleur.a), Kleur.a * Textuur.a);
    }
    if (uElemType < 2 || uVloedlicht == 1) { fKleur = Kleur; return; }
    vec3 N = normalize(vNormaal);
    vec3 NaarOog = normalize(-vPositie);
    if (dot(N, NaarOog) < 0.0) N = -N;
    vec3 L = normalize(uLichtval.w > 0.5 ? uLichtval.xyz : uRotatieMatrix * uLichtval.xyz);
    float Diffuus = max(dot(N, L), 0.0) * uDiffuusLichtNiveau;
    float Glans = pow(max(dot(reflect(-L, N), NaarOog), 0.0), uSchitteringMateriaalMacht) * uSchitteringLichtNiveau * uSchitteringMateriaal;
    vec3 Licht = vec3(uOmgevingLichtNiveau + Diffuus);
    vec3 Glim = vec3(Glans);
    for (int i = 0; i < 5 && uLichtAttenuatieAfstand > 0.0; i++)
    {
        if (uLamp[i].cosBuitenHoek > 1.0) continue;
        vec3 NaarLamp = (uModelviewMatrix * uLamp[i].positie).xyz - vPositie;
        float Afstand = length(NaarLamp);
        NaarLamp /= Afstand;
        float Kegel = smoothstep(uLamp[i].cosBuitenHoek, max(uLamp[i].cosBinnenHoek, uLamp[i].cosBuitenHoek + 1e-4), dot(-NaarLamp, normalize(uRotatieMatrix * uLamp[i].richting)));
        float Verzwakking = Kegel / (1.0 + pow(Afstand / uLichtAttenuatieAfstand, 2.0));
        Licht += uLamp[i].kleur * max(dot(N, NaarLamp), 0.0) * uLamp[i].diffuusLichtNiveau * Verzwakking;
        Glim += uLamp[i].kleur * pow(max(dot(reflect(-NaarLamp, N), NaarOog), 0.0), uSchitteringMateriaalMacht) * uLamp[i].schitteringLichtNiveau * uSchitteringMateriaal * Verzwakking;
    }
    fKleur = vec4(min(Kleur.rgb * Licht + Glim, 1.0), Kleur.a);
}
