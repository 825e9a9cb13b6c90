using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DhGeometrie;
using DhGeometrieTolk.COLLADA;

namespace DhGeometrieTolk
{
    public class DhCOLLADATolk
    {
        #region Methoden

        //Constructors

        /// <summary>
        /// Maakt een COLLADA-tolk.
        /// </summary>
        /// <param name="Reader">De COLLADA-reader waarvan de DOM wordt getolkt.</param>
        /// <exception cref="ArgumentNullException">Geen bronobject aangeleverd.</exception>
        public DhCOLLADATolk(COLLADAReader Reader)
        {
            // A null reader is rejected here, so the other members can use mReader without
            // checking it.
            if (Reader == null)
                throw new ArgumentNullException("Geen reader aangeleverd.");
            mReader = Reader;
        }

        //Functies

        /// <summary>
        /// Converteert een COLLADA-matrix naar een DHGELib-transformatie.
        /// Maakt gebruik van COLLADAPoint-conversie.
        /// Honoreert KolomVolgorde.
        /// </summary>
        /// <param name="Matrix">De te verwerken COLLADA-matrix.</param>
        /// <returns>De geconverteerde DHGELib-transformatie.</returns>
        /// <exception cref="ArgumentNullException">Geen matrix aangeleverd.</exception>
        private static DhGeTransformatie Converteer(COLLADAMatrix Matrix)
        {
            if (Matrix == null)
                throw new ArgumentNullException("Geen matrix aangeleverd.");
            // Identity is handled first, so no array is read for it.
            if (Matrix.IsIdentity)
                return new DhGeTransformatie();
            double[] Temp = Matrix.MatrixInColumnMajorOrder;
            // In column-major order, the first three entries of each group of four form a column.
            // Columns 0 to 2 are the axes and column 3 is the translation, and the fourth row is
            // dropped.
            return new DhGeTransformatie(
              new DhGePunt(Temp[0], Temp[1], Temp[2]),
              new DhGePunt(Temp[4], Temp[5], Temp[6]),
              new DhGePunt(Temp[8], Temp[9], Temp[10]),
              new DhGePunt(Temp[12], Temp[13], Temp[14]));
        }

        /// <summary>
        /// Converteert een DHGELib-transformatie naar een COLLADA-matrix.
        /// Maakt gebruik van COLLADAPoint-conversie.
        /// </summary>
        /// <param name="Transformatie">De te converteren DHGELib-transformatie.</param>
        /// <returns>De geconverteerde COLLADA-matrix in KolomVolgorde = RijenPerKolom.</returns>
        /// <exception cref="ArgumentNullException">Geen transformatie aangeleverd.</exception>
        private static COLLADAMatrix Converteer(DhGeTransformatie Transformatie)
        {
            if (Transformatie == null)
                throw new ArgumentNullException("Geen transformatie aangeleverd.");
            if (Transformatie.IsStandaard)
                return new COLLADAMatrix();
            var Temp = Transformatie;
            // The fields are written row by row, GeefVeld(row, column). Whether that matches the
            // order the COLLADAMatrix constructor expects depends on that constructor.
            double[] Matrix = {Temp.GeefVeld(0, 0), Temp.GeefVeld(0, 1), Temp.GeefVeld(0, 2), Temp.GeefVeld(0, 3),
                               Temp.GeefVeld(1, 0), Temp.GeefVeld(1, 1), Temp.GeefVeld(1, 2), Temp.GeefVeld(1, 3),
                               Temp.GeefVeld(2, 0), Temp.GeefVeld(2, 1), Temp.GeefVeld(2, 2), Temp.GeefVeld(2, 3),
                               Temp.GeefVeld(3, 0), Temp.GeefVeld(3, 1), Temp.GeefVeld(3, 2), Temp.GeefVeld(3, 3)};
            return new COLLADAMatrix(Matrix);
        }

        /// <summary>
        /// Converteert de geometrien en materialen in de DOM naar die in het massiefmodel DHGELib. 
        /// Vertexcoordinaten worden indien nodig getransformeerd gebruik makend van de geometrische transformaties uit de booms.
        /// De eventueel gedefinieerde coordinates-transformatie wordt gehonoreerd.
        /// De eventueel gedefinieerde unitmeter-transformatie wordt gehonoreerd.
        /// </summary>
        /// <param name="AfbeeldDefinities">Definities waarin te transformeren elementen worden geplaatst.</param>
        /// <param name="SchaalSet">Eventueel te gebruiken schaalset, bijvoorbeeld eentje waarin middelpuntsafstand van 1 is opgenomen.</param>
        /// <returns>De BRep-elementen.</returns>
        /// <exception cref="ArgumentNullException">Geen afbeelddefinities aangeleverd.</exception>
        /// <exception cref="ArgumentException">Ongeldige geometrie-informatie aangetroffen.</exception>
        /// <exception cref="Exception">Ongeldige of inconsistente DOM aangetroffen.</exception>
        public Collection<DhGeMassiefElement> NaarBrepElementen(DhGeDefinities AfbeeldDefinities, DhGeSchaalSet SchaalSet = null)
        {
            if (AfbeeldDefinities == null)
                throw new ArgumentNullException("Geen afbeelddefinities aangeleverd.");
            // Without a scale set, a default one is created, and every style and element in this
            // call shares it.
            if (SchaalSet == null)
                SchaalSet = new DhGeSchaalSet(true);
            //Bepaal initiële transformatie met coordinates en unitmeter
            COLLADAMatrix CoorSysTransformatie = BepaalCoorSysteemTransformatie();
            //Verkrijg scene-node van actieve scene
            string ActieveScene = mReader.Scene.InstanceVisualSceneUrl;
            COLLADAVisualScene VisualScene = mReader.LibraryVisualScenes.GetVisualScene(ActieveScene);
            // A visual scene URL that does not resolve stops the whole conversion rather than
            // returning an empty result.
            if (VisualScene == null)
                throw new Exception("Actieve scene \"" + ActieveScene + "\" werd niet gevonden.");
            //Maak clusters van elementen met zelfde aanzicht wegens kleurcode
            Collection<DhGeMassiefElement> BrepElementen = new Collection<DhGeMassiefElement>();
            // The key is Color.ToArgb, so colours with equal channel values share one style.
            Dictionary<int, Guid> StijlObjectIDPerKleur = new Dictionary<int, Guid>();
            //Maak lambda om in visual scene te lopen
            Action<ReadOnlyCollection<COLLADAInstanceGeometry>, COLLADAMatrix> LambdaBladCallback =
              (InstGeometries, Transformatie) => //Dit callback wordt aangeroepen voor knopen met instansen van (mesh-)geometrieën.
              {
                  //De instanties in de lijst InstGeometries verwijzen naar mesh-geometrieën uit de DOM.
                  //Elke mesh-geometrie kan nul of meer mesh-partities bevatten.
                  //InstantiePartitiecombinatie
                  //- instanties naar 0:1 mesh-geometrieën, opvragen via instantie-URL's.
                  //- mesh-geometrieën die in instanties vermeld staan, leveren 0:1 mesh op.
                  //- indien mesh ≠ null, levert die 0:1 lijzt van partities (triangles).
                  //- partities bestaan elk uit 0:1 set(ten) van polyogonen in index-input.
                  foreach (COLLADAInstanceGeometry InstGeometry in InstGeometries)
                  {
                      COLLADAGeometry Geometry = mReader.LibraryGeometries.GetGeometry(InstGeometry.Url);
                      var InstanceMaterialList = InstGeometry.InstanceMaterialList;
                      // An unknown URL or a geometry with no mesh is skipped.
                      if (Geometry == null || Geometry.Mesh == null)
                          continue;
                      foreach (var Triangles in Geometry.Mesh.TrianglesList)
                      {
                          var PositionInput = Triangles.GetInput(COLLADAMesh.COLLADAInput.InputSemanticOption.POSITION);
                          if (PositionInput != null)
                          {
                              //Bepaal sharedvertices-indices per facet
                              int[] BrepIndices = MaakBrepIndices(Triangles.PArray, (int)Triangles.Count, (int)PositionInput.Offset);
                              var VerticesSource = Geometry.Mesh.GetSource(PositionInput.Source);
                              if (VerticesSource != null)
                              {
                                  //Bepaal BREP vertexcoordinaten
                                  double[] BrepVertexCoor = MaakBrepVertexCoor(VerticesSource.SourceArray, (int)VerticesSource.AccessorStride, (int)VerticesSource.AccessorOffset);
                                  //Transformeer BREP vertexcoordinaten
                                  TransformeerBrepVertexCoor(BrepVertexCoor, Transformatie);
                                  if (Transformatie.IsReflection) //Flip volgorde 2e en 3e vertices bij spiegeling
                                      for (int j = 0; j < BrepIndices.Length; j += 4)
                                      {
                                          int Temp = BrepIndices[j + 1];
                                          BrepIndices[j + 1] = BrepIndices[j + 2];
                                          BrepIndices[j + 2] = Temp;
                                      }
                                  //Bepaal kleur per triangle indien mogelijk
                                  var InstMat1 = InstanceMaterialList.SingleOrDefault(InstMat => InstMat.Symbol == Triangles.Material);
                                  if (InstMat1 != null)
                                  {
                                      var Material = mReader.LibraryMaterials.GetMaterial(InstMat1.Target);
                                      if (Material != null)
                                      {
                                          var Effect = mReader.LibraryEffects.GetEffect(Material.InstanceEffect.Url);
                                          if (Effect != null)
                                          {
                                              // The first common profile that has a diffuse colour
                                              // is used. Without one, the colour stays white.
                                              var ProfileCommon = Effect.ProfileCommonList.FirstOrDefault(PrflCmmn => PrflCmmn.Technique.TechniqueValues.DiffuseColor != null);
                                              Color Kleur = Color.White; //Gebruik default-kleur als COLLADA geen kleur aanlevert.
                                              if (ProfileCommon != null)
                                                  Kleur = ProfileCommon.Technique.TechniqueValues.DiffuseColor.Value;
                                              //Maak tekenstijl
                                              Guid StijlObjectID;
                                              // In the BRep path, styles are keyed only on ARGB
                                              // colour, and each new style is registered in
                                              // AfbeeldDefinities. Elements refer to the style by
                                              // its ObjectId.
                                              if (!StijlObjectIDPerKleur.TryGetValue(Kleur.ToArgb(), out StijlObjectID))
                                              {
                                                  var TekenStijl = new DhGeTekenStijl();
                                                  TekenStijl.VlakStijl.Add(new DhGeVlakMassief(Kleur, SchaalSet));
                                                  AfbeeldDefinities.Add(TekenStijl);
                                                  StijlObjectID = TekenStijl.ObjectId;
                                                  StijlObjectIDPerKleur.Add(Kleur.ToArgb(), StijlObjectID);
                                              }
                                              //Maak element
                                              var Element = new DhGeMassiefElement(SchaalSet);
                                              Element.Vorm = new DhGeBrep(BrepVertexCoor, BrepIndices);
                                              Element.StijlObjectId = StijlObjectID;
                                              Element.MateriaalOverschrijven = false;
                                              //Voeg element toe aan de resulterende cluster
                                              BrepElementen.Add(Element);
                                          }
                                      }
                                  }
                              }
                          }
                      }
                  }
              };
            //Wandel door visual scene
            foreach (COLLADAVisualSceneNode Node in VisualScene.VisualSceneNodeList)
                DoorloopBoom(Node, CoorSysTransformatie, LambdaBladCallback);
            return BrepElementen;
        }

        /// <summary>
        /// Bepaalt de geometrisch dichte indices voor BRep-rendering uit de PArray behorende bij één COLLADA-Triangels.
        /// </summary>
        /// <exception cref="ArgumentException">PArray is geen veelvoud van stride aangeleverd.</exception>
        private int[] MaakBrepIndices(uint[] PArray, int TrianglesCount, int PositionOffset)
        {
            // Every triangle needs at least three index entries, so fewer than 3 * TrianglesCount
            // entries, or a count of zero or less, is refused.
            if (TrianglesCount <= 0 || PArray.Length / 3 < TrianglesCount)
                throw new ArgumentException("Ongeldig aantal driehoeken: " + PArray.Length + " indices bij aantal driehoeken " + TrianglesCount);
            // The stride is the number of interleaved inputs for each corner. For example, 2
            // triangles with 18 indices give 18 / 6 = 3 inputs per corner. Integer division drops
            // any leftover entries.
            int InputStride = PArray.Length / (TrianglesCount * 3);
            if (PArray.Length % InputStride != 0)
                throw new ArgumentException("Aangeleverde indices zijn geen veelvoud van stride: " + PArray.Length + " indices bij aantal driehoeken " + TrianglesCount);
            // The position offset must select one of the interleaved inputs, so it must lie
            // between 0 and InputStride - 1.
            if (PositionOffset < 0 || PositionOffset >= InputStride)
                throw new ArgumentException("Ongeldige input-offset " + PositionOffset + " bij stride " + InputStride);
            int FaceCount = TrianglesCount;
            int[] Indices = new int[FaceCount * 4];
            for (int i = 0; i < FaceCount; i++)
            {
                // Corner k of triangle i is at (i * 3 + k) * InputStride + PositionOffset.
                int Bron = i * 3 * InputStride + PositionOffset;
                int Bestem = i * 4;
                // A checked cast makes an index above int.MaxValue throw OverflowException instead
                // of becoming negative.
                Indices[Bestem] = checked((int)PArray[Bron]);
                // The second and third corners are swapped on purpose, which reverses the winding
                // of every triangle. Each facet takes four entries, with -1 closing it. For
                // example, the triangle (a, b, c) becomes a, c, b, -1.
                Indices[Bestem + 1] = checked((int)PArray[Bron + InputStride * 2]); // Meenemen CW-draairichting en eindvlakverhaal
                Indices[Bestem + 2] = checked((int)PArray[Bron + InputStride]);
                Indices[Bestem + 3] = -1;
            }
            return Indices;
        }

        /// <summary>
        /// Bepaalt de vertexcoordinaten in BRep-array-formaat aan de hand van het COLLADA-verticesdata-veld.
        /// </summary>
        /// <exception cref="Exception">Ongeldige combinatie stride-offset aangetroffen.</exception>
        /// <exception cref="ArgumentException">Verticesdata is geen veelvoud van stride aangeleverd.</exception>
        private double[] MaakBrepVertexCoor(double[] SourceArray, int VerticesDataStride, int VertexCoorOffset)
        {
            // At least x, y and z must fit inside one stride, and the offset must leave room for
            // all three.
            if (VerticesDataStride < 3)
                throw new Exception("Ongeldige stride aangetroffen: stride = " + VerticesDataStride + ".");
            if (VerticesDataStride - VertexCoorOffset < 3)
                throw new Exception("Ongeldige combinatie stride en vertexcoordinaten-offset aangetroffen: " +
                  "stride = " + VerticesDataStride + "; offset = " + VertexCoorOffset + ".");
            if (SourceArray.Length % VerticesDataStride != 0)
                throw new ArgumentException("Aangeleverde vertices zijn geen veelvoud van stride: " + SourceArray.Length + " coordinaten bij stride " + VerticesDataStride);
            // Fewer than three vertices cannot form a triangle, so such a source is rejected.
            if (SourceArray.Length / VerticesDataStride < 3)
                throw new ArgumentException("Onvoldoende vertices aangeleverd: " + (SourceArray.Length / VerticesDataStride) + " vertices.");
            double[] BrepVertices = null;
            // A tightly packed xyz source can be copied directly. Any other layout is compacted
            // into xyz triples.
            if (VerticesDataStride == 3 && VertexCoorOffset == 0) //Exacte match stride en vertexcoordinaten-offset, maak exacte kopie
            {
                BrepVertices = new double[SourceArray.Length];
                Array.Copy(SourceArray, BrepVertices, SourceArray.Length);
            }
            else //Minder exacte match, pak alleen vertexcoordinaten met juiste offset en copieer in dichte vorm
            {
                int MaxIdx = SourceArray.Length / VerticesDataStride;
                BrepVertices = new double[MaxIdx * 3];
                int Idx = 0, RijndexBron = 0, RijndexBestem = 0;
                while (Idx < MaxIdx)
                {
                    // Vertex n is read from n * stride + offset. For example, with stride 4 and
                    // offset 1, vertex 2 is read from indices 9, 10 and 11.
                    Array.Copy(SourceArray, RijndexBron + VertexCoorOffset, BrepVertices, RijndexBestem, 3);
                    ++Idx;
                    RijndexBron += VerticesDataStride;
                    RijndexBestem += 3;
                }
            }
            return BrepVertices;
        }

        /// <summary>
        /// Transformeert de coordinaten indien nodig.
        /// </summary>
        private void TransformeerBrepVertexCoor(double[] BrepVertexCoor, COLLADAMatrix Transformatie)
        {
            // The coordinates are changed in place. An identity matrix skips the loop.
            if (Transformatie.IsIdentity)
                return;
            double[] T = Transformatie.MatrixInColumnMajorOrder;
            //Voer de vertextransformatie uit
            double X, Y, Z, XT, YT, ZT;
            int Idx = BrepVertexCoor.Length / 3;
            int Rijndex = 0, i = 0;
            while (i < Idx)
            {
                X = BrepVertexCoor[Rijndex];
                Y = BrepVertexCoor[Rijndex + 1];
                Z = BrepVertexCoor[Rijndex + 2];
                // This is column-major order, so T[12], T[13] and T[14] hold the translation. The
                // bottom row is not applied, so any projective part of the matrix is ignored.
                XT = T[0] * X + T[4] * Y + T[8] * Z + T[12];
                YT = T[1] * X + T[5] * Y + T[9] * Z + T[13];
                ZT = T[2] * X + T[6] * Y + T[10] * Z + T[14];
                BrepVertexCoor[Rijndex] = XT;
                BrepVertexCoor[Rijndex + 1] = YT;
                BrepVertexCoor[Rijndex + 2] = ZT;
                ++i;
                Rijndex += 3;
            }
        }

        /// <summary>
        /// Converteert de geometrien en materialen in de DOM naar die in het massiefmodel DHGELib. 
        /// Vertexcoordinaten worden indien nodig getransformeerd gebruik makend van de geometrische transformaties uit de booms.
        /// De eventueel gedefinieerde coordinates-transformatie wordt gehonoreerd.
        /// De eventueel gedefinieerde unitmeter-transformatie wordt gehonoreerd.
        /// </summary>
        /// <param name="TextureCallback">Functie die wordt aangeroepen bij aantreffen van texture. Hier kan een terugkoppeling naar NETDiagram worden gedefinieerd.</param>
        /// <param name="SchaalSet">Eventueel te gebruiken schaalset, bijvoorbeeld eentje waarin middelpuntsafstand van 1 is opgenomen.</param>
        /// <returns>De massiefelementen.</returns>
        /// <exception cref="Exception">Ongeldige of inconsistente DOM aangetroffen.</exception>
        public Collection<DhMeshElement> NaarMeshElementen(Func<string, string> TextureCallback, DhGeSchaalSet SchaalSet = null)
        {
            if (SchaalSet == null)
                SchaalSet = new DhGeSchaalSet(true);
            //Bepaal initiële transformatie met coordinates en unitmeter
            COLLADAMatrix CoorSysTransformatie = BepaalCoorSysteemTransformatie();
            //Verkrijg scene-node van actieve scene
            string ActieveScene = mReader.Scene.InstanceVisualSceneUrl;
            COLLADAVisualScene VisualScene = mReader.LibraryVisualScenes.GetVisualScene(ActieveScene);
            if (VisualScene == null)
                throw new Exception("Actieve scene \"" + ActieveScene + "\" werd niet gevonden.");
            //Maak object om te bewaren welke COLLADA-zaken tot welke tekenstijl hebben geleid, nl. kleur plus eventuele texture
            Collection<DhMeshElement> MeshElementen = new Collection<DhMeshElement>();
            Dictionary<string, DhGeTekenStijl> TekenStijlDict = new Dictionary<string, DhGeTekenStijl>();
            //Maak lambda om in visual scene te lopen
            Action<ReadOnlyCollection<COLLADAInstanceGeometry>, COLLADAMatrix> LambdaBladCallback =
              (InstGeometries, Transformatie) => //Dit callback wordt aangeroepen voor knopen met instansen van (mesh-)geometrieën.
              {
                  //De instanties in de lijst InstGeometries verwijzen naar mesh-geometrieën uit de DOM.
                  //Elke mesh-geometrie kan nul of meer mesh-partities bevatten.
                  //Instantiepartitiecombinatie
                  //- instanties naar 0:1 mesh-geometrieën, opvragen via instantie-URL's.
                  //- mesh-geometrieën die in instanties vermeld staan, leveren 0:1 mesh op.
                  //- indien mesh ≠ null, levert die 0:1 lijst van partities (triangles).
                  //- partities bestaan elk uit 0:1 set(ten) van polygonen in index-input.
                  foreach (COLLADAInstanceGeometry InstGeometry in InstGeometries)
                  {
                      COLLADAGeometry Geometry = mReader.LibraryGeometries.GetGeometry(InstGeometry.Url);
                      var InstanceMaterialList = InstGeometry.InstanceMaterialList;
                      if (Geometry == null || Geometry.Mesh == null)
                          continue;
                      foreach (var Triangles in Geometry.Mesh.TrianglesList)
                      {
                          var PositionInput = Triangles.GetInput(COLLADAMesh.COLLADAInput.InputSemanticOption.POSITION);
                          var NormalInput = Triangles.GetInput(COLLADAMesh.COLLADAInput.InputSemanticOption.NORMAL);
                          // Triangle sets without both positions and normals are skipped in the
                          // mesh path.
                          if (PositionInput != null && NormalInput != null)
                          {
                              var TexCoorInput = Triangles.GetInput(COLLADAMesh.COLLADAInput.InputSemanticOption.TEXCOORD);
                              var TangentInput = Triangles.GetInput(COLLADAMesh.COLLADAInput.InputSemanticOption.TEXTANGENT);
                              // Keys are input offsets. Inputs that share an offset also share one
                              // index list, so each offset is unpacked only once.
                              Dictionary<uint, int[]> OffsetArrayIndicesVanOffset = new Dictionary<uint, int[]>();
                              OffsetArrayIndicesVanOffset.Add(PositionInput.Offset, null);
                              if (!OffsetArrayIndicesVanOffset.ContainsKey(NormalInput.Offset))
                                  OffsetArrayIndicesVanOffset.Add(NormalInput.Offset, null);
                              if (TexCoorInput != null)
                              {
                                  //Voeg TEXCOORD met CommonOffset 1 hier toe
                                  if (!OffsetArrayIndicesVanOffset.ContainsKey(TexCoorInput.Offset))
                                      OffsetArrayIndicesVanOffset.Add(TexCoorInput.Offset, null);
                              }
                              if (TangentInput != null)
                              {
                                  //Voeg TEXTANGENT met CommonOffset 2 hier toe
                                  if (!OffsetArrayIndicesVanOffset.ContainsKey(TangentInput.Offset))
                                      OffsetArrayIndicesVanOffset.Add(TangentInput.Offset, null);
                              }
                              //Bepaal PArrayIndices in constante-offset-vorm per offset waarvan input is gevonden
                              foreach (uint InputOffset in OffsetArrayIndicesVanOffset.Keys.ToArray())
                              {
                                  int[] PArrayIndices = GeefPArrayIndices(Triangles.PArray, (int)Triangles.Count, (int)InputOffset);
                                  OffsetArrayIndicesVanOffset[InputOffset] = PArrayIndices;
                              }
                              //Bepaal structuurwaarden voor verdere doorloop
                              int OrigineleFacetAantal = OffsetArrayIndicesVanOffset[PositionInput.Offset].Length/3;
                              int CommonOffset0 = 0; //Nodig bij verwerken COLLADA-positions en -normalen
                              int DataOffset = 0;
                              // Layout for each corner: position at 0..2, normal at 3..5, then
                              // texture coordinates (2 values) and tangent (3 values) if those
                              // inputs are present. For example, with both present, the texture
                              // coordinates start at 6, the tangent at 8, and the stride is 11. An
                              // offset of -1 marks an input that is absent.
                              int TotStride = 3 + 3; //Kan aan de hand van verdere gevonden inputs eventueel worden verhoogd tot maximaal 3 + 3 + 2 + 3 = 11
                              int CommonOffset1 = -1;
                              if (TexCoorInput != null)
                              {
                                  CommonOffset1 = TotStride; TotStride += 2;
                              }
                              int CommonOffset2 = -1;
                              if (TangentInput != null)
                              {
                                  CommonOffset2 = TotStride; TotStride += 3;
                              }
                              //Bepaal huidig aantal facetten
                              int HuidigFacetAantal = OrigineleFacetAantal*3;
                              //Maak vertices set op
                              double[] VerticesData = new double[HuidigFacetAantal*TotStride];
                              //Verwerk inputs
                              var VerticesSource = Geometry.Mesh.GetSource(PositionInput.Source);
                              VerwerkSource(VerticesSource, OffsetArrayIndicesVanOffset[PositionInput.Offset], VerticesData, TotStride, CommonOffset0, 3);
                              var NormalsSource = Geometry.Mesh.GetSource(NormalInput.Source);
                              VerwerkSource(NormalsSource, OffsetArrayIndicesVanOffset[NormalInput.Offset], VerticesData, TotStride, DataOffset + 3, 3);
                              if (TexCoorInput != null)
                              {
                                  var TexCoorSource = Geometry.Mesh.GetSource(TexCoorInput.Source);
                                  VerwerkSource(TexCoorSource, OffsetArrayIndicesVanOffset[TexCoorInput.Offset], VerticesData, TotStride, CommonOffset1, 2);
                              }
                              if (TangentInput != null)
                              {
                                  var TangentSource = Geometry.Mesh.GetSource(TangentInput.Source);
                                  VerwerkSource(TangentSource, OffsetArrayIndicesVanOffset[TangentInput.Offset], VerticesData, TotStride, CommonOffset2, 3);
                              }
                              //Bepaal vertindix
                              int[] VertIndex = new int[HuidigFacetAantal];
                              for (int i = 0; i < VertIndex.Length; ++i) //Maak indexset
                                  VertIndex[i] = i;
                              // A reflecting matrix reverses the handedness of the geometry;
                              // BasicMesh.Transformeer below swaps the second and third corners
                              // of each triangle for it, so the facets keep their facing.
                              //Bepaal submesh
                              var SubMesh = new BasicMesh(VerticesData, VertIndex, TotStride, DataOffset + 0, DataOffset + 3, CommonOffset1, CommonOffset2, null);
                              // Only the mesh path hands the node matrix to BasicMesh. The BRep
                              // path transforms the coordinates itself.
                              SubMesh = SubMesh.Transformeer(Transformatie.MatrixInColumnMajorOrder);
                              //Bepaal kleur per triangle indien mogelijk
                              var InstMat1 = InstanceMaterialList.SingleOrDefault(InstMat => InstMat.Symbol == Triangles.Material);
                              if (InstMat1 != null)
                              {
                                  var Material = mReader.LibraryMaterials.GetMaterial(InstMat1.Target);
                                  if (Material != null)
                                  {
                                      var Effect = mReader.LibraryEffects.GetEffect(Material.InstanceEffect.Url);
                                      if (Effect != null)
                                      {
                                          var ProfileCommon1 = Effect.ProfileCommonList.FirstOrDefault(PrflCmmn => PrflCmmn.Technique.TechniqueValues.DiffuseColor != null);
                                          Color Kleur = Color.White; //Gebruik default-kleur als COLLADA geen kleur aanlevert.
                                          if (ProfileCommon1 != null)
                                              Kleur = ProfileCommon1.Technique.TechniqueValues.DiffuseColor.Value;
                                          var ProfileCommon2 = Effect.ProfileCommonList.FirstOrDefault(PrflCmmn => PrflCmmn.Technique.TechniqueValues.DiffuseTexture != null);
                                          string CmmnProfileDiffuseTextureImageURL = null;
                                          if (ProfileCommon2 != null) //Aantreffen texture voor tekening
                                          {
                                              var Texture = ProfileCommon2.Technique.TechniqueValues.DiffuseTexture;
                                              // If no sampler or image matches, no texture is used.
                                              var Sampler2D = ProfileCommon2.Sampler2DList.FirstOrDefault(Smplr => Smplr.Sid == Texture.Texture);
                                              var Image = Sampler2D != null ? mReader.LibraryImages.GetImage(Sampler2D.Image) : null;
                                              if (Image != null)
                                                  CmmnProfileDiffuseTextureImageURL = Image.Url;
                                          }
                                          //Maak tekenstijl
                                          string StijlKey = string.Format(
                                            "{0}|{1}", Kleur.ToArgb(), CmmnProfileDiffuseTextureImageURL
                                          );
                                          DhGeTekenStijl TekenStijl;
                                          if (!TekenStijlDict.TryGetValue(StijlKey, out TekenStijl))
                                          {
                                              //Bestaat tekenstijl nog niet (bij welke diffuse kleur en eventuele texture): maak er een nieuwe van aan
                                              TekenStijl = new DhGeTekenStijl();
                                              TekenStijl.VlakStijl.Add(new DhGeVlakMassief(Kleur, SchaalSet));
                                              TekenStijlDict.Add(StijlKey, TekenStijl);
                                              // The texture callback runs only when a new style is
                                              // created, so it is called once for each distinct
                                              // colour and texture pair.
                                              if (CmmnProfileDiffuseTextureImageURL != null)
                                              {
                                                  //Callback aanroepen om eventueel texture file te hernoemen
                                                  if (TextureCallback != null)
                                                  {
                                                      try
                                                      {
                                                          CmmnProfileDiffuseTextureImageURL =
                                                            TextureCallback(CmmnProfileDiffuseTextureImageURL);
                                                      }
                                                      catch
                                                      {
                                                      }
                                                  }
                                                  //Voeg texture toe aan tekenstijl
                                                  DhGeVlakTexture Texture = new DhGeVlakTexture(SchaalSet);
                                                  Texture.BestandsNaam = CmmnProfileDiffuseTextureImageURL;
                                                  Texture.SchaalFactorX = 1.0;
                                                  Texture.SchaalFactorY = 1.0;
                                                  TekenStijl.VlakStijl.Add(Texture);
                                              }
                                          }
                                          //Maak element
                                          var Element = new DhMeshElement(SubMesh, TekenStijl, SchaalSet);
                                          //Voeg element toe aan de resulterende cluster
                                          MeshElementen.Add(Element);
                                      }
                                  }
                              }
                          }
                      }
                  }
              };
            //Wandel door visual scene
            foreach (COLLADAVisualSceneNode Node in VisualScene.VisualSceneNodeList)
                DoorloopBoom(Node, CoorSysTransformatie, LambdaBladCallback);
            return MeshElementen;
        }

        /// <summary>
        /// This is the same stride validation as MaakBrepIndices, but it keeps three corners per
        /// triangle in their original order with no -1 separator. The result is indexed per
        /// triangle corner, not per unique vertex.
        /// </summary>
        private int[] GeefPArrayIndices(uint[] PArray, int TrianglesCount, int PArrayOffset)
        {
            if (TrianglesCount <= 0 || PArray.Length / 3 < TrianglesCount)
                throw new ArgumentException("Ongeldig aantal driehoeken: " + PArray.Length + " indices bij aantal driehoeken " + TrianglesCount);
            int InputStride = PArray.Length / (TrianglesCount * 3);
            if (PArray.Length % InputStride != 0)
                throw new ArgumentException("Aangeleverde indices zijn geen veelvoud van stride: " + PArray.Length + " indices bij aantal driehoeken " + TrianglesCount);
            if (PArrayOffset < 0 || PArrayOffset >= InputStride)
                throw new ArgumentException("Ongeldige input-offset " + PArrayOffset + " bij stride " + InputStride);
            int FaceCount = TrianglesCount;
            int[] PArrayIndices = new int[FaceCount * 3];
            for (int i = 0; i < FaceCount; i++)
            {
                int Bron = i * 3 * InputStride + PArrayOffset;
                int Bestem = i * 3;
                PArrayIndices[Bestem] = checked((int)PArray[Bron]);
                PArrayIndices[Bestem + 1] = checked((int)PArray[Bron + InputStride]);
                PArrayIndices[Bestem + 2] = checked((int)PArray[Bron + 2 * InputStride]);
            }
            return PArrayIndices;
        }

        private void VerwerkSource(COLLADASource Source, int[] PArrayIndices,
          double[] VerticesData, int VerticesDataStride, int DataOffset, int DataLength)
        {
            // This loop runs once for every corner row in VerticesData, so PArrayIndices must have
            // at least that many entries.
            int OrigineleIndex = VerticesData.Length/VerticesDataStride;
            //Combineer COLLADA-source plus PArrayIndices tot een array van structuren voor één input en zelfde offset geheel
            double[] Data = Source.SourceArray;
            for (int i = 0; i < OrigineleIndex; ++i)
            {
                // The offset is computed in long so that a large index times the stride cannot
                // wrap around before the bounds check. The check covers the full DataLength values
                // read from that position.
                long DataIndexRowLang = (long)PArrayIndices[i] * Source.AccessorStride + Source.AccessorOffset;
                if (PArrayIndices[i] < 0 || DataIndexRowLang < 0 || DataIndexRowLang + DataLength > Data.Length)
                    throw new Exception("Ongeldige index " + PArrayIndices[i] + " in source met " + Data.Length + " waarden aangetroffen.");
                int DataIndexRow = (int)DataIndexRowLang;
                int VertexRow = i * VerticesDataStride + DataOffset;
                VerticesData[VertexRow] = Data[DataIndexRow];
                VerticesData[VertexRow + 1] = Data[DataIndexRow + 1];
                // Only two or three values are written, so DataLength must be 2 or 3.
                if (DataLength > 2)
                    VerticesData[VertexRow + 2] = Data[DataIndexRow + 2];
            }
        }

        /// <summary>
        /// Bepaal transformatie om coordinates om te zetten.
        /// </summary>
        private COLLADAMatrix BepaalCoorSysteemTransformatie()
        {
            DhGeTransformatie CoorSysTransformatie;
            switch (mReader.Asset.UpAxis)
            {
                case COLLADAAsset.UpAxisOption.X_UP:
                {
                    // The axes are cycled so the file's up axis becomes Z. With X up, Y goes to X,
                    // Z goes to Y and X goes to Z.
                    CoorSysTransformatie = new DhGeTransformatie(
                      new DhGePunt(0.0, 0.0, 1.0),
                      new DhGePunt(1.0, 0.0, 0.0),
                      new DhGePunt(0.0, 1.0, 0.0),
                      new DhGePunt(0.0, 0.0, 0.0));
                    break;
                }
                case COLLADAAsset.UpAxisOption.Y_UP:
                {
                    // With Y up, Z goes to X, X goes to Y and Y goes to Z, so Y ends up as Z.
                    CoorSysTransformatie = new DhGeTransformatie(
                      new DhGePunt(0.0, 1.0, 0.0),
                      new DhGePunt(0.0, 0.0, 1.0),
                      new DhGePunt(1.0, 0.0, 0.0),
                      new DhGePunt(0.0, 0.0, 0.0));
                    break;
                }
                case COLLADAAsset.UpAxisOption.Z_UP:
                {
                    CoorSysTransformatie = new DhGeTransformatie();
                    break;
                }
                default:
                {
                    throw new Exception("Ongeldige UpAxisOptions enumeratiewaarde \"" + mReader.Asset.UpAxis + "\" aangetroffen.");
                }
            }
            // UnitMeter is the number of metres per unit. Multiplying by 1000 gives millimetres
            // per unit. For example, a unit of 0.01 (centimetres) gives a scale factor of 10.
            double UnitMeter = mReader.Asset.UnitMeter*1000.0;
            CoorSysTransformatie.SchaalX(UnitMeter);
            CoorSysTransformatie.SchaalY(UnitMeter);
            CoorSysTransformatie.SchaalZ(UnitMeter);
            return Converteer(CoorSysTransformatie);
        }

        /// <summary>
        /// Loopt to-DOM en voert callbacks uit.
        /// </summary>
        private void DoorloopBoom(COLLADAVisualSceneNode Huidige, COLLADAMatrix AccumTransformatie,
          Action<ReadOnlyCollection<COLLADAInstanceGeometry>, COLLADAMatrix> BladCallback)
        {
            DoorloopBoom(Huidige, AccumTransformatie, BladCallback, new HashSet<string>());
        }

        /// <summary>
        /// Loopt to-DOM en voert callbacks uit; houdt de instance-node-URL's op het huidige pad bij.
        /// </summary>
        /// <exception cref="Exception">Kringverwijzing tussen instance-nodes aangetroffen.</exception>
        private void DoorloopBoom(COLLADAVisualSceneNode Huidige, COLLADAMatrix AccumTransformatie,
          Action<ReadOnlyCollection<COLLADAInstanceGeometry>, COLLADAMatrix> BladCallback, HashSet<string> PadUrls)
        {
            // The node's own transformation is put after the accumulated parent transformation, so
            // parent transforms apply to the result of child transforms. An identity node leaves
            // the accumulated matrix as it is, and an identity parent is replaced outright rather
            // than multiplied.
            if (!Huidige.Transformation.IsIdentity)
            {
                if (AccumTransformatie.IsIdentity)
                    AccumTransformatie = Huidige.Transformation.ToMatrix();
                else
                    AccumTransformatie = AccumTransformatie.Multiply(Huidige.Transformation);
            }
            var IGL = Huidige.InstanceGeometryList;
            // Geometry on this node gets the matrix that already contains this node's own
            // transformation.
            if (IGL.Count > 0 && BladCallback != null)
                BladCallback(IGL, AccumTransformatie);
            var INL = Huidige.InstanceNodeList;
            if (INL.Count > 0)
                foreach (COLLADAInstanceNode IN in INL)
                {
                    COLLADAVisualSceneNode Sub = mReader.LibraryNodes.GetVisualSceneNode(IN.Url);
                    if (Sub != null)
                    {
                        // A null URL is recorded as the empty string so it can still go into the
                        // path set.
                        string Url = IN.Url ?? string.Empty;
                        if (!PadUrls.Add(Url))
                            throw new Exception("Kringverwijzing naar node \"" + Url + "\" aangetroffen.");
                        try
                        {
                            DoorloopBoom(Sub, AccumTransformatie, BladCallback, PadUrls);
                        }
                        finally
                        {
                            // Removing in finally keeps the path set correct for sibling branches
                            // even when a deeper call throws.
                            PadUrls.Remove(Url);
                        }
                    }
                }
            // Child nodes are visited after instance nodes, and both receive the same accumulated
            // matrix.
            if (Huidige.HasNodes)
                foreach (COLLADAVisualSceneNode Sub in Huidige.VisualSceneNodeList)
                    DoorloopBoom(Sub, AccumTransformatie, BladCallback, PadUrls);
        }

        #endregion

        #region Velden

        private readonly COLLADAReader mReader;

        #endregion
    }
}
