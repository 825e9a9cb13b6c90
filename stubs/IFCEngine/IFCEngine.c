/*
 * Stand-in for the native IFC engine IFCEngine.dll (SDAI calls by name), which no registry serves.
 * It knows no IFC schema: it keeps the instances it is given with their attributes by name, in the
 * order they are set, and saves them as a STEP physical file (ISO 10303-21) in which every value
 * is preceded by its attribute name as a STEP comment, e.g. #3=IFCSIUNIT(/ *UnitType* /.AREAUNIT.)
 * (without the spaces); opening such a file gives the instances back. Only the entry points that PelveNor calls, and those
 * needed to create, save, open and read a model, are here.
 * Value types: 1 ADB (handle), 4 boolean, 5 enum, 6 instance (handle), 7 integer, 8 logical,
 * 9 real, 10 string, 11 unicode, 12 express string, 13 global id.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <strings.h>

typedef int64_t i64;

/* soort: 'S' text (with sub type t), 'I' integer/boolean, 'R' real, '#' instance, 'L' list, 'A' ADB */
typedef struct { char soort; int t; char *tekst; i64 i; double r; } Waarde;
typedef struct { char *naam; Waarde w; } Attr;
typedef struct { i64 model; char *entiteit; Attr *attrs; int n; i64 stapId; } Inst;
typedef struct { Waarde *items; int n; } Lijst;
typedef struct { Waarde w; char *pad; } Adb;

static Inst *inst; static int nInst;
static Lijst *lijst; static int nLijst;
static Adb *adb; static int nAdb;
static int nModel;

static void *groei(void *p, int n, size_t grootte) { return realloc(p, (size_t)(n + 1) * grootte); }
static char *kopie(const char *s) { return strdup(s ? s : ""); }
static Inst *I(i64 h) { return h > 0 && h <= nInst ? &inst[h - 1] : NULL; }
static Lijst *L(i64 h) { return h > 0 && h <= nLijst ? &lijst[h - 1] : NULL; }

static i64 nieuweLijst(void)
{
    lijst = groei(lijst, nLijst, sizeof(Lijst));
    lijst[nLijst].items = NULL; lijst[nLijst].n = 0;
    return ++nLijst;
}

/* The value as the SDAI call passes it: a text, a pointer to a number, or a handle. */
static Waarde waardeVan(i64 valueType, const void *value)
{
    Waarde w; memset(&w, 0, sizeof w); w.t = (int)valueType;
    switch (valueType) {
    case 5: case 10: case 11: case 12: case 13: w.soort = 'S'; w.tekst = kopie(value); break;
    case 4: case 7: case 8: w.soort = 'I'; w.i = *(const i64 *)value; break;
    case 9: w.soort = 'R'; w.r = *(const double *)value; break;
    case 1: w.soort = 'A'; w.i = (i64)(intptr_t)value; break;
    default: w.soort = '#'; w.i = (i64)(intptr_t)value; break;
    }
    return w;
}

static void zet(i64 instance, const char *naam, Waarde w)
{
    Inst *x = I(instance);
    int k;
    if (!x || !naam) return;
    for (k = 0; k < x->n; k++)
        if (strcmp(x->attrs[k].naam, naam) == 0) { x->attrs[k].w = w; return; }
    x->attrs = groei(x->attrs, x->n, sizeof(Attr));
    x->attrs[x->n].naam = kopie(naam); x->attrs[x->n++].w = w;
}

static Waarde *zoek(i64 instance, const char *naam)
{
    Inst *x = I(instance);
    int k;
    for (k = 0; x && naam && k < x->n; k++)
        if (strcasecmp(x->attrs[k].naam, naam) == 0) return &x->attrs[k].w;
    return NULL;
}

i64 setStringUnicode(int unicode) { (void)unicode; return 0; }

i64 sdaiCreateModelBN(i64 repository, const char *fileName, const char *schemaName)
{
    (void)repository; (void)fileName; (void)schemaName;
    return ++nModel;
}

i64 sdaiCreateInstanceBN(i64 model, const char *entityName)
{
    if (model < 1 || model > nModel || !entityName || !*entityName) return 0;
    inst = groei(inst, nInst, sizeof(Inst));
    memset(&inst[nInst], 0, sizeof(Inst));
    inst[nInst].model = model;
    inst[nInst].entiteit = kopie(entityName);
    for (char *c = inst[nInst].entiteit; *c; c++) *c = (char)toupper((unsigned char)*c);
    return ++nInst;
}

void sdaiPutAttrBN(i64 instance, const char *attributeName, i64 valueType, const void *value)
{
    zet(instance, attributeName, waardeVan(valueType, value));
}

i64 sdaiCreateAggrBN(i64 instance, const char *attributeName)
{
    Waarde w; memset(&w, 0, sizeof w);
    if (!I(instance)) return 0;
    w.soort = 'L'; w.i = nieuweLijst();
    zet(instance, attributeName, w);
    return w.i;
}

void sdaiAppend(i64 list, i64 valueType, const void *value)
{
    Lijst *l = L(list);
    if (!l) return;
    l->items = groei(l->items, l->n, sizeof(Waarde));
    l->items[l->n++] = waardeVan(valueType, value);
}

i64 sdaiCreateADB(i64 valueType, const void *value)
{
    adb = groei(adb, nAdb, sizeof(Adb));
    adb[nAdb].w = waardeVan(valueType, value);
    adb[nAdb].pad = kopie("");
    return ++nAdb;
}

void sdaiPutADBTypePath(i64 ADB, i64 pathCount, const char *path)
{
    (void)pathCount;
    if (ADB > 0 && ADB <= nAdb) { free(adb[ADB - 1].pad); adb[ADB - 1].pad = kopie(path); }
}

/* ---- saving ---- */

static void schrijfWaarde(FILE *f, const Waarde *w)
{
    int k;
    switch (w->soort) {
    case 'S':
        if (w->t == 5) { fprintf(f, ".%s.", w->tekst); break; }
        fputc('\'', f);
        for (const char *c = w->tekst; *c; c++) { if (*c == '\'') fputc('\'', f); fputc(*c, f); }
        fputc('\'', f);
        break;
    case 'I':
        if (w->t == 4 || w->t == 8) fputs(w->i ? ".T." : ".F.", f);
        else fprintf(f, "%lld", (long long)w->i);
        break;
    case 'R': {
        char getal[40], *e;
        snprintf(getal, sizeof getal, "%.15G", w->r);
        e = strchr(getal, 'E');
        if (!strchr(getal, '.')) { if (e) { memmove(e + 1, e, strlen(e) + 1); *e = '.'; } else strcat(getal, "."); }
        fputs(getal, f);
        break;
    }
    case '#': fprintf(f, "#%lld", (long long)(I(w->i) ? I(w->i)->stapId : 0)); break;
    case 'L':
        fputc('(', f);
        for (k = 0; L(w->i) && k < L(w->i)->n; k++) { if (k) fputc(',', f); schrijfWaarde(f, &L(w->i)->items[k]); }
        fputc(')', f);
        break;
    case 'A':
        if (w->i > 0 && w->i <= nAdb) { fprintf(f, "%s(", adb[w->i - 1].pad); schrijfWaarde(f, &adb[w->i - 1].w); fputc(')', f); }
        else fputc('$', f);
        break;
    }
}

void sdaiSaveModelBN(i64 model, const char *fileName)
{
    FILE *f = fopen(fileName, "w");
    int k, a;
    i64 id = 0;
    if (!f) return;
    for (k = 0; k < nInst; k++) if (inst[k].model == model) inst[k].stapId = ++id;
    fprintf(f, "ISO-10303-21;\nHEADER;\nFILE_DESCRIPTION((''),'2;1');\nFILE_NAME('%s','',(''),(''),'','','');\n"
               "FILE_SCHEMA(('IFC2X3'));\nENDSEC;\nDATA;\n", fileName);
    for (k = 0; k < nInst; k++) {
        if (inst[k].model != model) continue;
        fprintf(f, "#%lld=%s(", (long long)inst[k].stapId, inst[k].entiteit);
        for (a = 0; a < inst[k].n; a++) {
            if (a) fputc(',', f);
            fprintf(f, "/*%s*/", inst[k].attrs[a].naam);
            schrijfWaarde(f, &inst[k].attrs[a].w);
        }
        fputs(");\n", f);
    }
    fputs("ENDSEC;\nEND-ISO-10303-21;\n", f);
    fclose(f);
}

void sdaiCloseModel(i64 model) { (void)model; }

/* ---- opening ---- */

static const char *p;
static void wit(void) { while (*p && isspace((unsigned char)*p)) p++; }
static Waarde leesWaarde(void);

static char *leesNaam(void)
{
    const char *b = p;
    while (*p && (isalnum((unsigned char)*p) || *p == '_')) p++;
    return strndup(b, (size_t)(p - b));
}

static Waarde leesWaarde(void)
{
    Waarde w; memset(&w, 0, sizeof w);
    wit();
    if (*p == '\'') {
        char *s = malloc(strlen(p) + 1), *d = s;
        for (p++; *p && !(*p == '\'' && p[1] != '\''); p++) { if (*p == '\'') p++; *d++ = *p; }
        *d = 0; if (*p) p++;
        w.soort = 'S'; w.t = 10; w.tekst = s;
    } else if (*p == '.') {
        p++; w.soort = 'S'; w.t = 5; w.tekst = leesNaam(); if (*p == '.') p++;
        if (!strcmp(w.tekst, "T") || !strcmp(w.tekst, "F")) { w.soort = 'I'; w.t = 4; w.i = w.tekst[0] == 'T'; }
    } else if (*p == '#') {
        p++; w.soort = '#'; w.i = strtoll(p, (char **)&p, 10);
    } else if (*p == '(') {
        p++; w.soort = 'L'; w.i = nieuweLijst();
        for (wit(); *p && *p != ')'; wit()) {
            Waarde e = leesWaarde();
            Lijst *l = L(w.i);
            l->items = groei(l->items, l->n, sizeof(Waarde)); l->items[l->n++] = e;
            wit(); if (*p == ',') p++;
        }
        if (*p) p++;
    } else if (*p == '-' || *p == '+' || isdigit((unsigned char)*p)) {
        const char *b = p; char *e;
        w.i = strtoll(b, &e, 10);
        if (*e == '.' || *e == 'E' || *e == 'e') { w.soort = 'R'; w.t = 9; w.r = strtod(b, &e); } else { w.soort = 'I'; w.t = 7; }
        p = e;
    } else if (isalpha((unsigned char)*p)) {
        char *pad = leesNaam();
        Waarde binnen;
        wit(); if (*p == '(') p++;
        binnen = leesWaarde();
        wit(); if (*p == ')') p++;
        adb = groei(adb, nAdb, sizeof(Adb)); adb[nAdb].w = binnen; adb[nAdb].pad = pad;
        w.soort = 'A'; w.t = 1; w.i = ++nAdb;
    } else if (*p == '$' || *p == '*') {
        p++;
    }
    return w;
}

static i64 handleVoorStap(i64 model, i64 stap)
{
    int k;
    for (k = 0; k < nInst; k++) if (inst[k].model == model && inst[k].stapId == stap) return k + 1;
    return 0;
}

static void verbind(i64 model, Waarde *w)
{
    int k;
    if (w->soort == '#') w->i = handleVoorStap(model, w->i);
    else if (w->soort == 'L') for (k = 0; k < L(w->i)->n; k++) verbind(model, &L(w->i)->items[k]);
    else if (w->soort == 'A') verbind(model, &adb[w->i - 1].w);
}

i64 sdaiOpenModelBN(i64 repository, const char *fileName, const char *schemaName)
{
    FILE *f = fopen(fileName, "rb");
    long lengte;
    char *tekst;
    i64 model;
    int eerste, k, a;
    (void)repository; (void)schemaName;
    if (!f) return 0;
    fseek(f, 0, SEEK_END); lengte = ftell(f); fseek(f, 0, SEEK_SET);
    tekst = calloc(1, (size_t)lengte + 1);
    if (fread(tekst, 1, (size_t)lengte, f) != (size_t)lengte) lengte = 0;
    fclose(f);
    p = strstr(tekst, "DATA;");
    if (!p || strncmp(tekst, "ISO-10303-21;", 13) != 0) { free(tekst); return 0; }
    model = ++nModel;
    eerste = nInst;
    for (p += 5, wit(); *p == '#'; wit()) {
        i64 stap, h;
        char *naam;
        int nr = 0;
        p++; stap = strtoll(p, (char **)&p, 10);
        wit(); if (*p == '=') p++; wit();
        naam = leesNaam();
        h = sdaiCreateInstanceBN(model, naam); free(naam);
        I(h)->stapId = stap;
        wit(); if (*p == '(') p++;
        for (wit(); *p && *p != ')'; wit()) {
            char *attr = NULL, buf[16];
            Waarde w;
            if (p[0] == '/' && p[1] == '*') { const char *e = strstr(p + 2, "*/"); if (!e) break; attr = strndup(p + 2, (size_t)(e - p - 2)); p = e + 2; }
            w = leesWaarde();
            nr++;
            if (!attr) { snprintf(buf, sizeof buf, "%d", nr); attr = strdup(buf); }
            if (w.soort) zet(h, attr, w);
            free(attr);
            wit(); if (*p == ',') p++;
        }
        if (*p) p++;
        wit(); if (*p == ';') p++;
    }
    for (k = eerste; k < nInst; k++)
        for (a = 0; a < inst[k].n; a++) verbind(model, &inst[k].attrs[a].w);
    free(tekst);
    return model;
}

/* ---- reading ---- */

i64 sdaiGetEntityExtentBN(i64 model, const char *entityName)
{
    i64 l = nieuweLijst();
    int k;
    for (k = 0; k < nInst; k++)
        if (inst[k].model == model && entityName && strcasecmp(inst[k].entiteit, entityName) == 0)
            sdaiAppend(l, 6, (const void *)(intptr_t)(k + 1));
    return l;
}

i64 sdaiGetMemberCount(i64 aggregate) { return L(aggregate) ? L(aggregate)->n : 0; }

static i64 geef(const Waarde *w, i64 valueType, void *value)
{
    if (!w || !value) return 0;
    if (w->soort == 'A') w = &adb[w->i - 1].w;
    switch (valueType) {
    case 9: if (w->soort != 'R' && w->soort != 'I') return 0; *(double *)value = w->soort == 'R' ? w->r : (double)w->i; return 1;
    case 4: case 7: case 8: if (w->soort != 'I') return 0; *(i64 *)value = w->i; return 1;
    case 5: case 10: case 11: case 12: case 13: if (w->soort != 'S') return 0; *(const char **)value = w->tekst; return 1;
    case 6: if (w->soort != '#') return 0; *(i64 *)value = w->i; return 1;
    default: *(i64 *)value = w->i; return 1;
    }
}

i64 engiGetAggrElement(i64 aggregate, i64 elementIndex, i64 valueType, void *pValue)
{
    Lijst *l = L(aggregate);
    return l && elementIndex >= 0 && elementIndex < l->n ? geef(&l->items[elementIndex], valueType, pValue) : 0;
}

i64 sdaiGetAttrBN(i64 instance, const char *attributeName, i64 valueType, void *value)
{
    return geef(zoek(instance, attributeName), valueType, value);
}

char *sdaiGetStringAttrBN(i64 instance, const char *attributeName)
{
    const char *s = NULL;
    geef(zoek(instance, attributeName), 10, &s);
    return s ? strdup(s) : NULL;
}

i64 sdaiGetInstanceAttrBN(i64 instance, const char *attributeName)
{
    i64 h = 0;
    geef(zoek(instance, attributeName), 6, &h);
    return h;
}

i64 sdaiGetAggregationAttrBN(i64 instance, const char *attributeName)
{
    Waarde *w = zoek(instance, attributeName);
    return w && w->soort == 'L' ? w->i : 0;
}

char *engiGetInstanceClassInfo(i64 instance) { return I(instance) ? strdup(I(instance)->entiteit) : NULL; }
