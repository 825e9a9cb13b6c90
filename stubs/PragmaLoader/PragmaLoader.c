/*
 * Stand-in for the native PragmaLoader.dll that ZenneZo's DhDhgToDwgConversie declares through [DllImport]
 * (ImporteerBitmapInDwg2). It writes the drawing of one material, the bitmap its diffuse map at the given scale,
 * beside the bitmap (a.png gives a.dwg) in the text form of the RealDWG stand-in (stubs/RealDWG/Opslag.cs), and
 * reports the drawing's path where the caller reads it: the value StringFromC++ of the current user's key
 * SOFTWARE\Alfa Development\Pragma\Exchange, which Mono keeps in
 * ~/.mono/registry/CurrentUser/software/alfa development/pragma/exchange/values.xml.
 * Returns 0, or -1 when the drawing or the value cannot be written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static void xml(FILE *f, const char *s)
{
    for (; *s; s++)
        if (*s == '&') fputs("&amp;", f); else if (*s == '<') fputs("&lt;", f); else if (*s == '>') fputs("&gt;", f); else fputc(*s, f);
}

int ImporteerBitmapInDwg2(const char *bitmap, int schaalX, int schaalY, const char *naam)
{
    char dwg[4096], pad[4096];
    const char *punt = strrchr(bitmap, '.');
    if (!punt || punt == bitmap || strlen(bitmap) + 4 >= sizeof dwg) return -1;
    snprintf(dwg, sizeof dwg, "%.*s.dwg", (int)(punt - bitmap), bitmap);
    FILE *f = fopen(dwg, "w");
    if (!f) return -1;
    fprintf(f, "RealDWG AC1032\n[#100 Material]\nName=%s\nDescription=%s\n", naam, naam);
    fprintf(f, "Diffuse=MaterialDiffuseComponent\nDiffuse.Color=MaterialColor\nDiffuse.Color.Method=Inherit\nDiffuse.Color.Factor=1\n"
               "Diffuse.Color.Color=128,128,128\nDiffuse.Map=MaterialMap\nDiffuse.Map.Source=File\nDiffuse.Map.Texture=ImageFileTexture\n"
               "Diffuse.Map.Texture.SourceFileName=%s\nDiffuse.Map.BlendFactor=1\nDiffuse.Map.Mapper=Mapper\nDiffuse.Map.Mapper.Projection=Box\n"
               "Diffuse.Map.Mapper.Transform=%.17g,0,0,0,0,%.17g,0,0,0,0,0,0,0,0,0,0\n", bitmap, 25.4 / (schaalX ? schaalX : 1), 25.4 / (schaalY ? schaalY : 1));
    if (fclose(f)) return -1;

    const char *thuis = getenv("HOME");
    const char *delen[] = { "/.mono", "/registry", "/CurrentUser", "/software", "/alfa development", "/pragma", "/exchange" };
    snprintf(pad, sizeof pad, "%s", thuis ? thuis : ".");
    for (size_t i = 0; i < sizeof delen / sizeof *delen; i++) { strncat(pad, delen[i], sizeof pad - strlen(pad) - 1); mkdir(pad, 0755); }
    strncat(pad, "/values.xml", sizeof pad - strlen(pad) - 1);
    if (!(f = fopen(pad, "w"))) return -1;
    fputs("<values>\n<value name=\"StringFromC++\"\ntype=\"string\">", f);
    xml(f, dwg);
    fputs("</value>\n</values>\n", f);
    return fclose(f) ? -1 : 0;
}
