/*
 * Stand-in for the native AutoCAD module AlfaParamUI.arx (ObjectARX), which needs an AutoCAD
 * host and is not to be had. Plain stand-in: a table of named blocks, each with the file it came
 * from and its bounding box. A "drawing" is a text file with one point "x y z" per line; reading
 * it makes a block whose box holds its points, and writing puts the corners of every block's box
 * in a file. Copy, rename and merge move and transform boxes; parametrising makes an anonymous
 * block *U<n> from its block. Only the entry points that DhAlfaGeometrie binds are here;
 * strings come as UTF-16 (CharSet.Unicode) and status codes are the ObjectARX ones that
 * DhAlfaErrorStatus names (0 eOk, 3 eInvalidInput, 22 eKeyNotFound, 76 eFileNotFound).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <math.h>

#define MAX_BLOKKEN 1024
#define NAAM 1024
enum { eOk = 0, eInvalidInput = 3, eKeyNotFound = 22, eFileAccessErr = 72, eFileNotFound = 76 };

typedef struct { double x, y, z; } Punt;
typedef struct { Punt min, max; } Box;
typedef struct { char naam[NAAM]; char pad[NAAM]; Box box; } Blok;

static Blok blokken[MAX_BLOKKEN];
static int aantal = 0, anoniem = 0;
static char laatsteAnoniem[NAAM] = "";

static void tekst(const uint16_t *w, char *uit)
{
    int i = 0;
    for (; w && w[i] && i < NAAM - 1; i++) uit[i] = (char)(w[i] < 128 ? w[i] : '?');
    uit[i] = 0;
}

static Blok *zoek(const char *naam)
{
    int i;
    for (i = 0; i < aantal; i++) if (strcmp(blokken[i].naam, naam) == 0) return &blokken[i];
    return NULL;
}

static Blok *maak(const char *naam)
{
    Blok *b = zoek(naam);
    if (b == NULL && aantal < MAX_BLOKKEN) { b = &blokken[aantal++]; memset(b, 0, sizeof *b); strcpy(b->naam, naam); }
    return b;
}

/* The block name of a drawing as DhAlfaGeometrieContainer.Read forms it. */
static void blokNaam(const char *pad, char *naam)
{
    const char *s = strrchr(pad, '\\');
    char *e;
    int i;
    strcpy(naam, s ? s + 1 : pad);
    for (i = 0; naam[i]; i++) naam[i] = (char)tolower((unsigned char)naam[i]);
    if ((e = strstr(naam, ".dwg")) != NULL || (e = strstr(naam, ".abt")) != NULL) *e = 0;
}

static void voegToe(Box *b, Punt p, int eerste)
{
    if (eerste) { b->min = b->max = p; return; }
    b->min.x = fmin(b->min.x, p.x); b->min.y = fmin(b->min.y, p.y); b->min.z = fmin(b->min.z, p.z);
    b->max.x = fmax(b->max.x, p.x); b->max.y = fmax(b->max.y, p.y); b->max.z = fmax(b->max.z, p.z);
}

/* AcGeMatrix3d: four rows of (three axis values, translation). */
static Box transformeer(Box b, const double *m)
{
    Box r;
    int i;
    for (i = 0; i < 8; i++) {
        Punt p = { i & 1 ? b.max.x : b.min.x, i & 2 ? b.max.y : b.min.y, i & 4 ? b.max.z : b.min.z }, q;
        q.x = m[0] * p.x + m[1] * p.y + m[2] * p.z + m[3];
        q.y = m[4] * p.x + m[5] * p.y + m[6] * p.z + m[7];
        q.z = m[8] * p.x + m[9] * p.y + m[10] * p.z + m[11];
        voegToe(&r, q, i == 0);
    }
    return r;
}

int DraaitAlfaParamUI(void) { return 1; }

int dhGeAlfaRead(const uint16_t *wpad)
{
    char pad[NAAM], naam[NAAM], regel[512];
    FILE *f;
    Blok *b;
    Punt p;
    int n = 0;
    tekst(wpad, pad);
    if ((f = fopen(pad, "r")) == NULL) return eFileNotFound;
    blokNaam(pad, naam);
    if ((b = maak(naam)) == NULL) { fclose(f); return eInvalidInput; }
    strcpy(b->pad, pad);
    memset(&b->box, 0, sizeof b->box);
    while (fgets(regel, sizeof regel, f))
        if (sscanf(regel, "%lf %lf %lf", &p.x, &p.y, &p.z) == 3) voegToe(&b->box, p, n++ == 0);
    fclose(f);
    return eOk;
}

int dhGeAlfaWrite(const uint16_t *wpad)
{
    char pad[NAAM];
    FILE *f;
    int i;
    tekst(wpad, pad);
    if ((f = fopen(pad, "w")) == NULL) return eFileAccessErr;
    for (i = 0; i < aantal; i++)
        fprintf(f, "# %s\n%.17g %.17g %.17g\n%.17g %.17g %.17g\n", blokken[i].naam, blokken[i].box.min.x, blokken[i].box.min.y,
                blokken[i].box.min.z, blokken[i].box.max.x, blokken[i].box.max.y, blokken[i].box.max.z);
    fclose(f);
    return eOk;
}

int dhGeAlfaBoundingBox(const uint16_t *wnaam, Punt *p1, Punt *p2)
{
    char naam[NAAM];
    Blok *b;
    tekst(wnaam, naam);
    if ((b = zoek(naam)) == NULL) return eKeyNotFound;
    *p1 = b->box.min;
    *p2 = b->box.max;
    return eOk;
}

Box GeefBoundingBox(const uint16_t *wnaam)
{
    Box b;
    memset(&b, 0, sizeof b);
    dhGeAlfaBoundingBox(wnaam, &b.min, &b.max);
    return b;
}

int dhGeAlfaCopy(const uint16_t *wbron, const uint16_t *wdoel)
{
    char bron[NAAM], doel[NAAM];
    Blok *b, *d;
    tekst(wbron, bron);
    tekst(wdoel, doel);
    if ((b = zoek(bron)) == NULL) return eKeyNotFound;
    if (strcmp(bron, doel) == 0) return eOk;
    if ((d = maak(doel)) == NULL) return eInvalidInput;
    b = zoek(bron);
    strcpy(d->pad, b->pad);
    d->box = b->box;
    return eOk;
}

int dhGeAlfaHernoem(const uint16_t *woud, const uint16_t *wnieuw, const double *mat)
{
    char oud[NAAM], nieuw[NAAM];
    Blok *b;
    tekst(woud, oud);
    tekst(wnieuw, nieuw);
    if ((b = zoek(oud)) == NULL) return eKeyNotFound;
    if (strcmp(oud, nieuw) != 0 && zoek(nieuw) != NULL) return eInvalidInput;
    strcpy(b->naam, nieuw);
    b->box = transformeer(b->box, mat);
    return eOk;
}

int dhGeAlfaStelSamen(const uint16_t *wdoel, const uint16_t *wbron, const double *mat)
{
    char doel[NAAM], bron[NAAM];
    Blok *d, *b;
    Box t;
    tekst(wdoel, doel);
    tekst(wbron, bron);
    if ((d = zoek(doel)) == NULL || (b = zoek(bron)) == NULL) return eKeyNotFound;
    t = transformeer(b->box, mat);
    voegToe(&d->box, t.min, 0);
    voegToe(&d->box, t.max, 0);
    return eOk;
}

/* "*blok P1 P2 ..." and "*U w1 w2 ...": as many values as parameters. */
int dhGeAlfaParametriseer(const uint16_t *wparams, const uint16_t *wwaarden)
{
    char params[NAAM], waarden[NAAM], naam[NAAM], *s;
    int np = 0, nw = 0;
    Blok *b, *a;
    tekst(wparams, params);
    tekst(wwaarden, waarden);
    if (params[0] != '*' || strncmp(waarden, "*U", 2) != 0 || sscanf(params + 1, "%1023s", naam) != 1) return eInvalidInput;
    for (s = strtok(params + 1 + strlen(naam), " "); s; s = strtok(NULL, " ")) np++;
    for (s = strtok(waarden + 2, " "); s; s = strtok(NULL, " ")) nw++;
    if (np != nw) return eInvalidInput;
    if ((b = zoek(naam)) == NULL) return eKeyNotFound;
    sprintf(laatsteAnoniem, "*U%d", ++anoniem);
    if ((a = maak(laatsteAnoniem)) == NULL) return eInvalidInput;
    b = zoek(naam);
    strcpy(a->pad, b->pad);
    a->box = b->box;
    return eOk;
}

int dhGeAlfaGeefAnoniniemParamBlock(char *buffer)
{
    strcpy(buffer, laatsteAnoniem);
    return (int)strlen(laatsteAnoniem);
}

/* The drawing that a block of this file name was read from; nothing when none was. */
int dhGeAlfaGeefPadNaarTekening(const uint16_t *wbestand, char *buffer)
{
    char bestand[NAAM], naam[NAAM];
    Blok *b;
    tekst(wbestand, bestand);
    blokNaam(bestand, naam);
    if ((b = zoek(naam)) == NULL || b->pad[0] == 0) return 0;
    strcpy(buffer, b->pad);
    return (int)strlen(b->pad);
}
