/*
 * Stand-in for the native geometry kernel RDFEngine.dll, which no registry serves.
 * Plain stand-in: it hands out model, class, property and instance handles, keeps the vertex
 * format per call of SetFormat, and calculates no geometry (every instance has empty buffers,
 * no conceptual faces and an empty bounding box). Only the entry points that the project's
 * code calls through RDFEngine/EngineWrapper.cs are here.
 */
#include <stdint.h>
#include <string.h>
#include <stdlib.h>

typedef int64_t i64;
#define MAX_NAMEN 4096

static i64 volgende = 1;
static const char *namen[MAX_NAMEN];
static i64 naamHandles[MAX_NAMEN];
static int aantalNamen = 0;
static uint64_t formaat = 0;

static i64 nieuw(void) { return volgende++; }

/* Same name, same handle; classes and properties share one table. */
static i64 handleVoorNaam(const char *naam)
{
    int i;
    if (naam == NULL) return 0;
    for (i = 0; i < aantalNamen; i++)
        if (strcmp(namen[i], naam) == 0) return naamHandles[i];
    if (aantalNamen == MAX_NAMEN) return 0;
    namen[aantalNamen] = strdup(naam);
    naamHandles[aantalNamen] = nieuw();
    return naamHandles[aantalNamen++];
}

static void nul(i64 *p) { if (p) *p = 0; }

i64 CreateModel(void) { return nieuw(); }
void CloseModel(i64 model) { (void)model; }
void SaveModel(i64 model, const char *bestand) { (void)model; (void)bestand; }
i64 GetClassByName(i64 model, const char *naam) { (void)model; return handleVoorNaam(naam); }
i64 GetPropertyByName(i64 model, const char *naam) { (void)model; return handleVoorNaam(naam); }
i64 CreateInstance(i64 klasse, const char *naam) { (void)naam; return klasse ? nieuw() : 0; }
i64 RemoveInstance(i64 instance) { (void)instance; return 0; }
i64 CopyInstanceTree(i64 instance, i64 model) { (void)model; return instance ? nieuw() : 0; }
void InstanceCopyCreated(i64 instance) { (void)instance; }
i64 SetObjectTypeProperty(i64 instance, i64 property, void *waarde, i64 kardinaliteit)
{ (void)instance; (void)property; (void)waarde; (void)kardinaliteit; return 0; }
i64 SetDataTypeProperty(i64 instance, i64 property, void *waarde, i64 kardinaliteit)
{ (void)instance; (void)property; (void)waarde; (void)kardinaliteit; return 0; }
void GetDataTypeProperty(i64 instance, i64 property, void *waarde, i64 *kardinaliteit)
{ (void)instance; (void)property; (void)waarde; nul(kardinaliteit); }

uint64_t GetFormat(i64 model, uint64_t masker) { (void)model; return formaat & masker; }
void SetFormat(i64 model, uint64_t instelling, uint64_t masker)
{ (void)model; formaat = (formaat & ~masker) | (instelling & masker); }

void ClearedInstanceExternalBuffers(i64 instance) { (void)instance; }
void CalculateInstance(i64 instance, i64 *vertices, i64 *indices, i64 *transformaties)
{ (void)instance; nul(vertices); nul(indices); nul(transformaties); }
void UpdateInstanceVertexBuffer(i64 instance, void *buffer) { (void)instance; (void)buffer; }
void UpdateInstanceIndexBuffer(i64 instance, int32_t *buffer) { (void)instance; (void)buffer; }

i64 GetConceptualFaceCnt(i64 instance) { (void)instance; return 0; }
i64 GetConceptualFace(i64 instance, i64 index, i64 *start, i64 *aantal)
{ (void)instance; (void)index; nul(start); nul(aantal); return 0; }
i64 GetConceptualFaceEx(i64 instance, i64 index, i64 *s1, i64 *n1, i64 *s2, i64 *n2, i64 *s3, i64 *n3,
                        i64 *s4, i64 *n4, i64 *s5, i64 *n5)
{
    (void)instance; (void)index;
    nul(s1); nul(n1); nul(s2); nul(n2); nul(s3); nul(n3); nul(s4); nul(n4); nul(s5); nul(n5);
    return 0;
}
i64 GetConceptualFaceOrigin(i64 face, i64 index) { (void)face; (void)index; return 0; }
void GetBoundingBox(i64 instance, double *matrix, double *start, double *eind)
{
    (void)instance; (void)matrix;
    if (start) memset(start, 0, 3 * sizeof(double));
    if (eind) memset(eind, 0, 3 * sizeof(double));
}
i64 Intersect(i64 instance1, i64 instance2) { (void)instance1; (void)instance2; return 0; }

void GetModelMetaInfo(i64 model, i64 *a, i64 *b, i64 *c, i64 *d, i64 *e, i64 *f, i64 *g, i64 *h, i64 *i)
{ (void)model; nul(a); nul(b); nul(c); nul(d); nul(e); nul(f); nul(g); nul(h); nul(i); }
void GetSessionMetaInfo(i64 *a, i64 *b, i64 *c, i64 *d) { nul(a); nul(b); nul(c); nul(d); }
void GetInstanceMetaInfo(i64 instance, i64 *a, i64 *b) { (void)instance; nul(a); nul(b); }
