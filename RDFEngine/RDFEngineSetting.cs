using System;

namespace RDFEngine
{
    /// <summary>
    /// Opmaak van de vertex- en indexbuffers die de engine vult (GetFormat/SetFormat): elke vlag
    /// voegt een deel toe; bij SetFormat geeft het masker aan welke vlaggen gezet of gewist worden.
    /// </summary>
    [Flags]
    public enum RDFEngineSetting : ulong
    {
        UNDEFINED = 0,
        STANDARD_VERTEX_COORDINATES_FLOAT = 0,
        STANDARD_VERTEX_COORDINATES_DOUBLE = 1,
        STANDARD_VERTEX_NORMAL_COORDINATES_FLOAT = 2,
        STANDARD_VERTEX_NORMAL_COORDINATES_DOUBLE = STANDARD_VERTEX_NORMAL_COORDINATES_FLOAT | STANDARD_VERTEX_COORDINATES_DOUBLE,
        STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_FLOAT = STANDARD_VERTEX_NORMAL_COORDINATES_FLOAT | 4,
        STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_TANGENTS_FLOAT = STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_FLOAT | 8,
        STANDARD_TRIANGLE_INDICES = 16,
        CONCEPTUAL_FACES = 32
    }
}
