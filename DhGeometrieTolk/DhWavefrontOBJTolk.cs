using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using LorsaLin;
using DhGeometrie;
using DhGeometrieTolk.Wavefront;

namespace DhGeometrieTolk
{

    /// <summary>
    /// Turns the meshes of an already opened OBJ reader into either solid brep elements or mesh
    /// elements. The reader is fixed at construction, and every conversion call walks all of its
    /// meshes again.
    /// </summary>
    public class DhWavefrontOBJTolk
    {
        /// <summary>
        /// Never null, because the constructor rejects a missing reader.
        /// </summary>
        private readonly OBJReader mReader;
        /// <summary>
        /// Never null after construction, because the setter rejects null. It supplies the style id
        /// for brep elements when no callback is given or the callback throws.
        /// </summary>
        private DhGeTekenStijl mStandaardTekenstijl;

        public DhGeTekenStijl StandaardTekenstijl
        {
            get { return mStandaardTekenstijl; }
            set
            {
                // The string goes into the paramName slot of ArgumentNullException, so it appears
                // as the parameter name, not as the message.
                if (value == null) throw new ArgumentNullException("Geen tekenstijl aangeleverd.");
                mStandaardTekenstijl = value;
            }
        }

        /// <summary>
        /// Starts with a default style holding a single white solid surface with a default scale
        /// set.
        /// </summary>
        public DhWavefrontOBJTolk(OBJReader Reader)
        {

            if (Reader == null) throw new ArgumentNullException("Geen reader aangeleverd.");
            
            mReader              = Reader;
            mStandaardTekenstijl = new DhGeTekenStijl();

            mStandaardTekenstijl.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.White, new DhGeSchaalSet(true)));

        }

        /// <summary>
        /// Converteert de meshes gevonden in het eerder geopende OBJ naar DhGe... brep-elementenstructuren.
        /// </summary>
        /// <param name="TekenstijlCallback">Functie die de naam van het materiaal overneemt en een GUID van de bijpassende tekenstijl opvraagt.</param>
        /// <param name="Schalingsfactor">Optionele schalingsfactor die op alle coordinaten wordt toegepast.</param>
        /// <param name="SchaalSet">Optionele schaalset die in het gecreëerde element moet worden gebruikt.</param>
        /// <returns>De ingelezen geometrie in de vorm van brep-elementen.</returns>
        public Collection<DhGeMassiefElement> NaarBrepElementen(Func<string, Guid> TekenstijlCallback = null, Double Schalingsfactor = 1.0,
                                                                DhGeSchaalSet SchaalSet = null)
        {
            if (SchaalSet == null) SchaalSet = new DhGeSchaalSet(true);
            Collection<DhGeMassiefElement> Resultaat = new Collection<DhGeMassiefElement>();
            
            foreach (OBJMesh ObjectMesh in mReader.Meshes)
            {
                // Coordinaten uitlezen uit Mesh
                Double[] Coor = ObjectMesh.GetVertexCoors();

                // Schalingsfactor toepassen
                if (Schalingsfactor != 1.0)
                {
                    // Schalingsfactor begrenzen op minimale waarde
                    Schalingsfactor = Math.Max(Schalingsfactor, 0.001);

                    // Alle coordinaten schalen
                    for (Int32 Ct = 0; Ct < Coor.Length; Ct++) Coor[Ct] = Coor[Ct] * Schalingsfactor;
                }

                // Faces, welke aan elkaar verbonden zijn, uitlezen uit Mesh
                Int32[] Indices    = ObjectMesh.Indices;
                Int32   FaceCount  = ObjectMesh.FaceCount;
                // Four slots per face because the brep takes quads. Triangles fill three slots and
                // mark the fourth with -1, so 2 faces give 8 entries.
                Int32[] FaceIndices = new Int32[FaceCount * 4];    // Elke Face heeft maximaal 4 indexen
                for (Int32 Ct = 0; Ct < FaceCount; Ct++)
                {
                    // Assumes the mesh holds exactly three indices per face. If Indices is shorter
                    // than FaceCount * 3, the loop reads past its end.
                    Int32 Ct1 = Ct * 3;       // De Mesh blijkt altijd drie indexen per face te hebben...
                    Int32 Ct2 = Ct * 4;       // Het nieuwe blok heeft maximaal vier indexen per face
                    FaceIndices[Ct2]     = Indices[Ct1];        // Index 0 blijft indentiek ...
                    // Indices 1 and 2 are swapped, which reverses the winding of every triangle.
                    // For example, (a, b, c) is written as (a, c, b, -1). Removing the swap would
                    // flip the face orientation of the brep.
                    FaceIndices[Ct2 + 1] = Indices[Ct1 + 2];    // Index 2 wordt geschreven als de 2e ...
                    FaceIndices[Ct2 + 2] = Indices[Ct1 + 1];    // Index 1 wordt geschreven als de 3e ...
                    // -1 marks the unused fourth corner of a triangular face.
                    FaceIndices[Ct2 + 3] = - 1;                 // De laatste is altijd niet gevuld ...
                }

                // Brep-element opvragen uit Mesh
                DhGeMassiefElement Element = new DhGeMassiefElement(SchaalSet)
                                             {
                                                 Vorm = new DhGeBrep(Coor, FaceIndices)
                                             };

                // The default style id is taken first so that a failing callback falls back to it
                // instead of leaving an empty Guid.
                Guid StijlObjectId = mStandaardTekenstijl.ObjectId;

                // Tekenstijl van het element invullen
                if (TekenstijlCallback != null)
                {
                    // Tekenstijl uit de callback opvragen
                    try
                    {
                        // The material name is passed as is and may be whatever the OBJ mesh
                        // carries, including null. Whatever Guid comes back is used without
                        // checking.
                        StijlObjectId = TekenstijlCallback(ObjectMesh.MateriaalNaam);
                    }
                    catch(Exception Ex)
                    {
                        // Exceptions from the callback are swallowed and only written to the debug
                        // output. The element then keeps the default style.
                        Debug.WriteLine("De tekenstijl-callback heeft een fout gemeld: " + Ex.Message);
                    }    
                }

                Element.StijlObjectId           = StijlObjectId;
                // The element follows the style given by the id and does not override the
                // material.
                Element.MateriaalOverschrijven = false;

                // Element toevoegen aan resultaat
                Resultaat.Add(Element);
            }

            // Holds one element per mesh in the reader's order. It is empty when the reader has no
            // meshes.
            return Resultaat;

        }

        /// <summary>
        /// Converteert de meshes gevonden in het eerder geopende OBJ naar DhMeshElement-elementenstructuren.
        /// </summary>
        /// <param name="MateriaalReader">Reader die gebruikt is voor het inlezen van de materialen van het OBJ.</param>
        /// <param name="TextureCallback">Functie die een bestandspad overneemt en conversie naar DXT1 afhandelt.</param>
        /// <param name="Schalingsfactor">Optionele schalingsfactor die op alle coordinaten wordt toegepast.</param>
        /// <param name="SchaalSet">Optionele schaalset die in het gecreëerde element moet worden gebruikt.</param>
        /// <returns>De ingelezen geometrie in de vorm van Mesh-elementen.</returns>
        public Collection<DhMeshElement> NaarMeshElementen(MTLReader MateriaalReader, Func<string, string> TextureCallback, 
                                                              Double    Schalingsfactor = 1.0, DhGeSchaalSet SchaalSet = null)
        {

            // A material reader is required, because every mesh needs its material for the colour
            // surface.
            if(MateriaalReader == null) throw new ArgumentNullException();

            if (SchaalSet == null) SchaalSet = new DhGeSchaalSet(true);
            // One entry per input mesh, in the same order.
            Collection<DhMeshElement> Resultaat = new Collection<DhMeshElement>();     // Resultaat om te retourneren

            // Lijst met bijpassende textures
            var TexturePads = new Dictionary<string, string>();

            // Alle meshes overlopen
            foreach (OBJMesh ObjectMesh in mReader.Meshes)
            {
                // Testen of er een VlakTexture met bijbehorende bumpmap moet worden toegevoegd
                MTLReader.Materiaal Materiaal = MateriaalReader.GetMateriaal(ObjectMesh.MateriaalNaam);

                // Kleurvlak toevoegen aan de tekenstijl
                DhGeTekenStijl TekenStijl = new DhGeTekenStijl();
                // The solid colour surface is always added first, so the texture surface, if any,
                // comes after it in VlakStijl.
                DhGeVlakMassief KleurVlak = new DhGeVlakMassief(Materiaal.KleurRGBA, SchaalSet);
                TekenStijl.VlakStijl.Add(KleurVlak);

                // Als er een texture of een bumpmap is, dan deze toevoegen ...
                if (Materiaal.Textuurbestand != null || Materiaal.Bumpmapbestand != null)
                {
                    // Nieuw texturevlak maken
                    DhGeVlakTexture TextureVlak = new DhGeVlakTexture(SchaalSet) { SchaalFactorX = 1.0, SchaalFactorY = 1.0  };

                    if (Materiaal.Textuurbestand != null)
                    {
                        // TexturePads caches callback results per source file for this call only.
                        // That way a texture shared by several materials is converted once.
                        if (!TexturePads.TryGetValue(Materiaal.Textuurbestand, out String BestandsPad))
                        {
                            // Omzetten naar DDS met gecomprimeerde DXT1-texture vanuit de texture-callback
                            if (TextureCallback != null)
                            {
                                try
                                {
                                    // Without a callback, BestandsPad stays null from TryGetValue.
                                    // The cached path and the texture file name are then null.
                                    BestandsPad = TextureCallback(Materiaal.Textuurbestand);
                                }
                                catch(Exception Ex)
                                {
                                    // If the callback fails, the original file path is used
                                    // unchanged.
                                    BestandsPad = Materiaal.Textuurbestand;
                                    Debug.WriteLine("De texture/bumpmap-callback is afgebroken met het volgende bericht: " + Ex.Message);
                                }   // Ga uit van ongewijzigd bestand ...
                            }

                            // Add cannot throw on a duplicate here, because it runs only after
                            // TryGetValue missed. Null results are cached too.
                            TexturePads.Add(Materiaal.Textuurbestand, BestandsPad);
                        }

                        TextureVlak.BestandsNaam = BestandsPad;
                    }

                    // Bumpmap invullen als die is aangemaakt
                    if (Materiaal.Bumpmapbestand != null)
                    {
                        // The bumpmap shares the same cache, so a file used both as texture and as
                        // bumpmap is converted only once.
                        if (!TexturePads.TryGetValue(Materiaal.Bumpmapbestand, out String BestandsPad))
                        {
                            // Omzetten naar DDS met gecomprimeerde DXT1-texture vanuit de texture-callback
                            if (TextureCallback != null)
                            {
                                try
                                {
                                    BestandsPad = TextureCallback(Materiaal.Bumpmapbestand);
                                }
                                catch(Exception Ex)
                                {
                                    BestandsPad = Materiaal.Bumpmapbestand;
                                    Debug.WriteLine("De texture/bumpmap-callback is afgebroken met het volgende bericht: " + Ex.Message);
                                }   // Ga uit van ongewijzigd bestand ...
                            }

                            TexturePads.Add(Materiaal.Bumpmapbestand, BestandsPad);
                        }

                        // The NormalMap gets the converted BestandsPad, the same way as the texture.
                        TextureVlak.NormalMap = BestandsPad;
                    }

                    // Texture toevoegen aan de tekenstijl
                    TekenStijl.VlakStijl.Add(TextureVlak);
                }

                // Te gebruiken mesh bepalen
                OBJMesh Mesh = ObjectMesh;

                // Schalingsfactor toepassen
                if (Schalingsfactor != 1.0)
                {
                    // Schalingsfactor begrenzen op minimale waarde
                    Schalingsfactor = Math.Max(Schalingsfactor, 0.001);

                    // Schalingsvoorschrift maken, transformatie uitvoeren
                    Double[] ScaleTrans = { Schalingsfactor, 0.0, 0.0, 0.0,
                                            0.0, Schalingsfactor, 0.0, 0.0,
                                            0.0, 0.0, Schalingsfactor, 0.0,
                                            0.0, 0.0, 0.0,             1.0 };
                    // Each mesh is scaled on its own by a uniform 4x4 matrix, for example a factor
                    // of 0.001 turns millimetres into metres. Factors below 0.001, including zero
                    // and negative values, are raised to 0.001.
                    Mesh = Mesh.Transformeer(ScaleTrans);
                }

                // Mesh-element maken
                DhMeshElement Element = new DhMeshElement((BasicMesh)Mesh, TekenStijl, SchaalSet);

                // Element toevoegen aan het te retourneren resultaat
                Resultaat.Add(Element);
            }

            // Holds one element per mesh in the reader's order.
            return Resultaat;       // Resultaat retourneren

        }
    }
}
