/*
 * Gathers the fixed identifiers and settings that the kozijn code relies on. These are GUID
 * strings for building parts, components, properties, build items and fit features, plus numeric
 * defaults and text codes for CAD layers, arcs, glass, grids and tolerances. Values are reached
 * through nested class paths such as Onderdeel.Deelobject.Soort, so the same short name (Breedte,
 * Patroon, Opbouw) gives a different GUID depending on the path. The nested classes hold only
 * const, static and nested members, so their objects carry no state. Beyond the empty
 * constructors, code runs in only three places: the Properties fields parse GUIDs once when that
 * class is first used, the DeelobjectIdsKozijn getter builds a new three-item list on every read,
 * and the two BotIndex fields are mutable statics shared by every caller.
 */
using System;
using LorsaLin;
using DhGebouwModel;

namespace TelroRix
{
    /// <summary>
    /// The class is static, so it can't be instantiated and is used only through its nested paths.
    /// Public constants are copied into any assembly compiled against this one, so a changed public
    /// value reaches that assembly only after it is rebuilt. Internal constants are visible only
    /// inside this assembly.
    /// </summary>
    public static class DhKozijnConst
    {
        #region Zoekparameters  (kozijnen+deuren)

        /// <summary>
        /// Gives the search GUIDs for a kozijn, in the order Soort, Patroon, Opbouw. They are
        /// Bouwdeel.Deelobject.Soort.Buitenkozijn, Bouwdeel.Deelobject.Patroon.Default and
        /// Bouwdeel.Deelobject.Opbouw.MetVulling. The other Soort values, such as Binnenkozijn or
        /// the deurkozijn sorts, are not in this list.
        /// </summary>
        public static DhBasisGuidLijst DeelobjectIdsKozijn
        {
            get
            {
                // Builds a new list on every read, so a caller that adds to or removes from the
                // result does not change what the next caller gets. The cost is three Guid parses
                // per read, so code that needs the list repeatedly can read it once and keep it.
                DhBasisGuidLijst res = new DhBasisGuidLijst();
                // The Guid(string) constructor throws FormatException when the text is not a valid
                // GUID. Each of the three referenced constants must therefore stay in GUID form,
                // or every read of this property throws.
                res.Add(new Guid(Bouwdeel.Deelobject.Soort.Buitenkozijn));
                res.Add(new Guid(Bouwdeel.Deelobject.Patroon.Default));
                res.Add(new Guid(Bouwdeel.Deelobject.Opbouw.MetVulling));
                return res;
            }
        }

        #endregion

        #region Bot

        /// <summary>
        /// These are mutable shared statics that start at -1. They are not readonly, so any code in
        /// the assembly can assign them, and the value then holds for every later reader in the
        /// process. Nothing in this file assigns them.
        /// </summary>
        internal static int BotIndex_OD = -1;
        internal static int BotIndex_MA = -1;

        internal class BOT
        {
            /// <summary>
            /// This empty public constructor is repeated on every nested class here and creates an
            /// object with no state. All members are static or const and are read through the type
            /// name, for example DhKozijnConst.BOT.Onderdeel, not through an instance.
            /// </summary>
            public BOT()
            {
            }

            /// <summary>
            /// These are two GUID strings kept as text. Nothing in this file parses them, so a
            /// malformed value would fail only in code that turns it into a Guid.
            /// </summary>
            internal const string Onderdeel = "65c79af8-2452-4bb5-a1c4-56835c531a72";
            internal const string Materiaal = "3bd4f0f3-80f5-4476-89f8-ba031c71a9ad";
        }

        #endregion

        #region Profielen

        /// <summary>
        /// Unlike the string constants elsewhere, these fields are parsed Guid values. The static
        /// initializer builds them once, the first time any member of Properties is used. If one
        /// string is malformed, that first use throws TypeInitializationException, and every later
        /// use of Properties in the process fails the same way.
        /// </summary>
        public class Properties
        {
            public Properties()
            {
            }

            /// <summary>
            /// This field is built from Bouwdeel.Gespiegeld rather than from a literal, so the two
            /// stay equal when that constant changes. GespiegeldGeplaatst below is a separate
            /// literal and does not follow that constant.
            /// </summary>
            public static readonly Guid GespiegeldGedefinieerd = new Guid(Bouwdeel.Gespiegeld);
            public static readonly Guid GespiegeldGeplaatst = new Guid("221da772-ef20-47e6-9b0a-651d803d8f81");

            /// <summary>
            /// This field is tied to Onderdeel.Eigenschap.Daglichtoppervlakte the same way. Both
            /// sources are const and are substituted at compile time, so the order in which the
            /// classes are declared has no effect on these values.
            /// </summary>
            public static readonly Guid DaglichtOppervlakte = new Guid(Onderdeel.Eigenschap.Daglichtoppervlakte);
            public static readonly Guid Vulling = new Guid("d49a8222-99c5-42d1-96f5-31b37ed3fcfa");
            public static readonly Guid Profiellengte = new Guid("8747e7b0-37f6-4adc-8608-29a545f64756");
            public static readonly Guid Kleur = new Guid("3b79af53-9ad4-48ed-887d-57de25818df9");

            public static readonly Guid BCBdeur = new Guid("08fabbb8-e327-4f51-9d2b-9f6d0063c754");
        }

        #endregion

        #region Index

        internal class Index
        {
            public Index()
            {
            }

            /// <summary>
            /// These are four integer codes in ascending order, with a gap between 90 and 95. As
            /// const ints they can serve as switch case labels, where the compiler rejects two
            /// labels with the same value.
            /// </summary>
            internal class Populariteit
            {
                public Populariteit()
                {
                }

                internal const int NietBetaald = 89;
                internal const int Archief = 90;
                internal const int Verwijderen = 95;
                internal const int Nieuw = 96;
            }
        }

        #endregion

        #region Instellingen

        public class Instellingen
        {
            public Instellingen()
            {
            }

            #region Kozijn bewerking / CAD instellingen

            /// <summary>
            /// Groups the settings for CAD work on kozijnen: element codes, a filter label, arc
            /// segment counts and a scale index. Each sits in its own nested class.
            /// </summary>
            internal class CAD
            {
                public CAD()
                {
                }

                #region CAD Code

                internal class Code
                {
                    public Code()
                    {
                    }

                    /// <summary>
                    /// C# string equality with == is ordinal and case-sensitive by default. Any
                    /// such comparison against these codes therefore needs the exact spelling and
                    /// case, and for KozijnSnede the spaces as well.
                    /// </summary>
                    internal const string Smarkvak = "SMARKVAK";
                    internal const string Smarkpunt = "SMARKPNT";
                    internal const string KozijnSnede = "Snede RaamKraam";
                    /// <summary>
                    /// Both Draairichting codes are eight characters long and differ only in the
                    /// seventh character: 'T' for Binnen and '-' for Buiten. A slip at that one
                    /// position makes the two codes equal or swaps them.
                    /// </summary>
                    internal const string DraairichtingBinnen = "-L---OT0";
                    internal const string DraairichtingBuiten = "-L---O-0";
                }

                #endregion

                #region CAD Label

                internal class Label
                {
                    public Label()
                    {
                    }

                    internal const string InbouwElementenModel2D5 = "KozijnInbouwElementModel2D5Filter";
                }

                #endregion

                #region Boog

                internal class Boog
                {
                    public Boog()
                    {
                    }

                    /// <summary>
                    /// The view count is ten times the section count (120 against 12). An arc in
                    /// the view is therefore split into ten times as many straight pieces as the
                    /// same arc in a section. Raising either count multiplies the number of points
                    /// drawn for every arc that uses it.
                    /// </summary>
                    internal const int SegmentatieDelenAanzicht = 120;  // Segmentatie voor elementen in het aanzicht (inclusief kader, maar niet vulling)
                    internal const int SegmentatieDelenSnede = 12;       // Segmentatie voor elementen in de snede
                }

                #endregion

                #region Schaal

                internal class Schaal
                {
                    public Schaal()
                    {
                    }

                    /// <summary>
                    /// This is a plain integer index kept next to the other CAD settings. As a
                    /// const it is substituted wherever it is used.
                    /// </summary>
                    internal const int IndexModel2D5 = 5;
                }

                #endregion
            }

            #endregion

            #region Glas

            internal class Glas
            {
                public Glas()
                {
                }

                internal const double AfstandGlasklos = 4;   // Standaard afstand tussen platen en glasklos, wordt gebruikt in kozijnen.

                internal class Dubbel
                {
                    public Dubbel()
                    {
                    }

                    /// <summary>
                    /// The plate defaults add up to 4 + 6 = 10, which leaves 11 of the default
                    /// total of 21. If one of these three values changes without the others, that
                    /// remainder changes with it.
                    /// </summary>
                    internal const double DefaultDikte = 21;
                    internal const double DefaultDikteBinnenPlaat = 4;
                    internal const double DefaultDikteBuitenPlaat = 6;
                }

                internal class Enkel
                {
                    public Enkel()
                    {
                    }

                    /// <summary>
                    /// Single glass has one default thickness of 5 and, unlike Dubbel, no split
                    /// into inner and outer plates.
                    /// </summary>
                    internal const double DefaultDikte = 5;
                }
            }

            #endregion

            #region Grid

            internal class Grid
            {
                public Grid()
                {
                }

                /// <summary>
                /// The default grid of 3 rows by 2 columns gives 3 × 2 = 6 row-column positions.
                /// </summary>
                internal const int DefaultRijen = 3;
                internal const int DefaultKolommen = 2;

                /// <summary>
                /// The minimum height and width are the same, 200, and are declared as double
                /// literals so that arithmetic with them stays in floating point.
                /// </summary>
                internal const double MinimaleHoogte = 200d;
                internal const double MinimaleBreedte = 200d;
                /// <summary>
                /// The minimum knoop distance of 100 is half the 200 minimum for height and width.
                /// </summary>
                internal const double MinimaleKnoopAfstand = 100d;
                internal const double DefaultAanzichtBreedte = 50d;  // Profielbreedte kaderprofiel.
            }

            #endregion

            #region Laag / Layer / Level

            internal class Laag
            {
                internal class Maat
                {
                    public Maat()
                    {
                    }

                    internal class Aanzicht
                    {
                        public Aanzicht()
                        {
                        }

                        /// <summary>
                        /// Layer codes are kept as strings, not numbers, so "109.5" and "109.50"
                        /// are different values and matching goes by text. The Aanzicht codes start
                        /// with 109 and the Snede codes with 119. In both groups Totaal ends in .5
                        /// and Detail in .6.
                        /// </summary>
                        internal const string Totaal = "109.5";
                        internal const string Detail = "109.6";
                    }

                    internal class Snede
                    {
                        public Snede()
                        {
                        }

                        internal const string Totaal = "119.5";
                        internal const string Detail = "119.6";
                    }
                }

                internal class Tekst
                {
                    public Tekst()
                    {
                    }

                    /// <summary>
                    /// The view text code shares the 109 prefix with the view dimension codes. Both
                    /// section text codes use 117 rather than the 119 of the section dimension
                    /// codes.
                    /// </summary>
                    internal const string Aanzicht = "109.3";
                    internal const string Snede = "117.3";
                    internal const string SnedeNaarLinks = "117.4";
                }

                public Laag()
                {
                }

                /// <summary>
                /// Meten is a one-character code and LaagGat is a name containing a space. Both
                /// differ in form from the dotted numeric codes above, so they can't be handled as
                /// numbers.
                /// </summary>
                internal const string Meten = "5";
                internal const string LaagGat = "NLSfb ZB";
            }

            #endregion

            #region Toleratie

            internal class Toleratie
            {
                public Toleratie()
                {
                }

                /// <summary>
                /// For example, 88.5 and 91.5 lie within 2 degrees of 90 and are forced, while 87
                /// lies 3 away and is left as it is. Whether exactly 88 or 92 counts depends on the
                /// comparison used where this value is read.
                /// </summary>
                internal const double ToepassingOrientatie=2D;  // Hoeken binnen deze waarde (graden) ten opzichte van 90 graden worden geforceerd.
                internal const double VoorkeurAanzichtBreedte=15;  // Profielbreedte kaderprofiel.
            }
            #endregion

            #region Grootte segment

            internal class Segment
            {
                public Segment()
                {
                }

                /// <summary>
                /// The default segment is 2000 wide and 3000 high, so its height is 1.5 times its
                /// width.
                /// </summary>
                internal const double Breedte = 2000;
                internal const double Hoogte = 3000;
            }

            #endregion
            
            #region Vulling


            internal class Vulling
            {
                public Vulling()
                {
                }

                internal class Verdeling
                {
                    public Verdeling()
                    {
                    }

                    /// <summary>
                    /// This minimum rest size of 200 equals Grid.MinimaleHoogte and
                    /// Grid.MinimaleBreedte, but it is a separate constant. Changing one of them
                    /// leaves the others as they are.
                    /// </summary>
                    internal const double MinimaleRestMaat = 200;
                }
            }


            #endregion

            #region Wizards

            /// <summary>
            /// These are public display strings. Because they are public const, other assemblies
            /// compiled against this one keep their own copy, so a changed title appears there only
            /// after a rebuild.
            /// </summary>
            public class Wizard
            {
                public Wizard()
                {
                }

                public const string TitelBasis = "Kozijn";
                public const string TitelPlus = "Kozijn geavanceerd";
                public const string TitelProfiel = "Kozijnprofielen";
                public const string TitelControleData = "KozijnDataControle";
                public const string TitelValidatie = "Kozijn Validatie Regressie";
                public const string TitelMaakCompleet = "Kozijn MaakCompleet";
                public const string DoeIetsMetKleuren = "Kozijn KleurenTest";
                public const string DoeIetsMetGlas = "Kozijn GlasTest";
                public const string TitelPlaats = "Plaats Kozijn";

                public const string WoningKoning = "Woning koning test";
            }

            #endregion

            #region IO

            public class IO
            {
                public IO()
                {
                }
                public class Extensie
                {
                    public Extensie()
                    {
                    }
                    /// <summary>
                    /// Each extension includes its leading dot, which is the form Path.GetExtension
                    /// returns, so that result can be compared directly. Path.GetExtension keeps
                    /// the file's case, so a file ending in ".PNG" does not equal Afbeelding under
                    /// an ordinary == comparison.
                    /// </summary>
                    public const string Afbeelding = ".png";
                    public const string Geometrie = ".dhg";
                    public const string Kozijnen = ".dhk";
                }
            }

            #endregion

            #region Matrix

            internal class Matrix
            {
                public Matrix()
                {
                }

                /// <summary>
                /// The value is lowercase "default". An ordinary == comparison is case-sensitive,
                /// so "Default" is a different value.
                /// </summary>
                internal const string DEFAULT_VALUE = "default";
            }

            #endregion

            #region ProfielSet

            internal class ProfielSet
            {
                public ProfielSet()
                {
                }

                /// <summary>
                /// This is an upper bound of 3 on Wisselprofielen in one profile set, stored as an
                /// int const.
                /// </summary>
                internal const int MaxWisselprofielen = 3;
            }

            #endregion
        }

        #endregion

        #region Bouwdeel

        /// <summary>
        /// GUID strings for the building-part level, in nested groups for Deelobject, Eigenschap
        /// and OpbouwItem. The same group names appear again under Onderdeel with different values,
        /// so the outer class decides which GUID a name gives.
        /// </summary>
        public class Bouwdeel
        {
            public Bouwdeel()
            {
            }

            internal const string Kozijn = "b236a044-c86a-482c-9d58-044f7a7bbf7c";
            /// <summary>
            /// This constant is public and is also the source of Properties.GespiegeldGedefinieerd.
            /// Editing it therefore changes that parsed Guid too.
            /// </summary>
            public const string Gespiegeld = "1d5c53e2-ffde-47ca-9519-1c52435c0597";

            /// <summary>
            /// Groups the Soort, Patroon, MerkSerie, Kenmerk and Opbouw values for a building part.
            /// Soort.Buitenkozijn, Patroon.Default and Opbouw.MetVulling feed DeelobjectIdsKozijn
            /// at the top of this class.
            /// </summary>
            public class Deelobject
            {
                public Deelobject()
                {
                }

                internal class Soort
                {
                    public Soort()
                    {
                    }

                    internal const string AbstractKozijn = "";
                    /// <summary>
                    /// Only Buitenkozijn from this group goes into DeelobjectIdsKozijn.
                    /// </summary>
                    internal const string Buitenkozijn = "00a12e4b-b5b5-4a41-bbc3-2de84a406fd4";
                    internal const string Binnenkozijn = "6fd29a32-052c-4be0-8aba-ad1598102190";
                    internal const string Buitendeurkozijn = "12e66542-f977-48db-85fc-9ce1ad955ea2";
                    internal const string Binnendeurkozijn = "13ad048b-2757-4653-b2b9-4635c1211a9c";
                }

                internal class Patroon
                {
                    public Patroon()
                    {
                    }

                    internal const string Default = "c5ccc252-8108-4960-bfbd-b2eb882c847e";
                }

                public class MerkSerie
                {
                    public MerkSerie()
                    {
                    }

                    /// <summary>
                    /// MerkSerie is a public class holding only an internal constant, so outside
                    /// this assembly the class is visible but this value is not.
                    /// </summary>
                    internal const string Default = "34631c61-9d9e-471f-9f4e-f903e7a97fd4";
                }

                internal class Kenmerk
                {
                    public Kenmerk()
                    {
                    }

                    internal const string Default = "c33197ca-fd72-426e-95ae-b602874794a6";
                }

                internal class Opbouw
                {
                    public Opbouw()
                    {
                    }

                    internal const string Default = "37a44d98-fafd-4732-8899-6527f84f4408";
                    /// <summary>
                    /// MetVulling, not Default or ZonderVulling, is the Opbouw value that
                    /// DeelobjectIdsKozijn uses.
                    /// </summary>
                    internal const string MetVulling = "83e880b5-c322-440d-8843-19ba7582161f";
                    internal const string ZonderVulling = "bba1dfc4-fb71-491b-b95b-42f38ecc73de";
                }
            }

            /// <summary>
            /// Property keys for the building-part level. They are different GUIDs from the keys
            /// with the same names under Onderdeel.Eigenschap and Materiaal.Eigenschap; Breedte and
            /// Hoogte, for example, differ in all three. The class path therefore decides which
            /// property is read.
            /// </summary>
            public class Eigenschap
            {
                public Eigenschap()
                {
                }

                public const string AfbeeldingProduct = "2d3f5c4b-cb7e-4b2e-afa1-bec11d47691a";
                public const string Breedte = "c2c123b1-e132-4ea7-b872-003a713b7a77";
                internal const string Gat = "16d7a286-7616-4412-bf61-dd86bd1c6e0e";
                internal const string KozijnGrid = "4430f7e6-7c18-4213-a269-80961680f0db";
                internal const string KozijnVulling = "d7055041-d8e9-45a3-9f61-a5b29741cd7f";
                public const string KozijnMerk = "aa3b65cb-7e62-4de4-bb33-6987b83a3faf";
                public const string TypeKoz = "de7f3620-b826-4489-8be6-55ce36040ce4";
                public const string Hoogte = "56107afb-f602-4d56-91c5-703a5f26b97a";
                public const string KozijnSerie = "4ec7a1ae-ffe0-4b76-a586-925c3924b982";
                public const string Naam = "0cf5b7da-80f3-4b6f-9057-b957572b2b5b";
                /// <summary>
                /// NlSfb is a readable name rather than a GUID, unlike its neighbours. Passing it
                /// to new Guid(...) the way Properties does with other keys would throw
                /// FormatException.
                /// </summary>
                public const string NlSfb = "NL-Sfb tabel 1";
                public const string Omtrek = "df07f937-4bdd-4127-b39f-06c2646a8ece";
                public const string Oppervlakte = "a03338e1-f738-4312-8f62-40156e96f894";
                internal const string RevitCategory = "e55650c0-b1f1-429a-9a3f-1182ab2b5e30";
                public const string Uwaarde = "92b19ba8-ffba-45e0-a6cb-5034a4761a29";
                public const string Xml = "4cd1f0f3-ed75-4513-acfc-3fe57b47d2ba";
                public const string Knopen = "7fcaa042-553a-4370-a550-f73bbe56c435";
                public const string TotaalGlas = "e2661bad-2826-4453-bc1b-8df132f23469";
                public const string TotaalGlasZichtbaar = "2e324ba6-b94b-4792-9961-489b4744cf52";
                public const string TotaalPaneel = "7ea09499-8400-40fd-8b34-029886471dfb";
                public const string TotaalPaneelZichtbaar = "9a53ea61-2ffe-41a9-8a47-082536428a19";
                public const string TotaalKaderProfielen = "5ac0f73a-b772-4fe1-b5c5-81b51e8727ce";
                public const string TotaalVleugelProfielen = "8747e7b0-37f6-4adc-8608-29a545f64756";
                public const string TotaalRoosterProfielen = "5ac0f73a-b772-4fe1-b5c5-81b51e8727ce";
                public const string TotaalRoosterVentilatie = "6df1d3b8-afc1-4ffc-9aa2-cbcb8044ca7d";
            }

            /// <summary>
            /// These keys share the names Profielsamenstelling, Vullingen and VentilatieRoosters
            /// with Onderdeel.OpbouwItem but carry different GUIDs, so the two groups can't be
            /// swapped.
            /// </summary>
            public class OpbouwItem
            {
                public OpbouwItem()
                {
                }

                public const string Profielsamenstelling = "34bfa864-468d-41d3-9a2e-ebe7581ce4da";
                internal const string Vullingen = "ffe421e7-eef9-4edb-8d01-7402acc4e4ec";
                internal const string VentilatieRoosters = "731a19a9-022e-4cac-89bf-27e8ca6fb52c";

                /// <summary>
                /// Build-item keys for the AbstractKozijn group under Bouwdeel. Their names
                /// resemble those under Onderdeel.AbstractKozijn, but every value here differs from
                /// those.
                /// </summary>
                internal class AbstractKozijn
                {
                    public AbstractKozijn()
                    {
                    }

                    internal const string Kozijnprofiel = "950c12fc-881b-4936-9f88-a1219d1db5fd";
                    internal const string Beglazing = "117460bf-68dd-4011-8789-14450d75ea05";
                    internal const string Ventilatierooster = "a427fe8d-2a81-423d-a5e7-38f6780f674c";
                    internal const string Deur = "4c640a20-cea8-4a5c-82b7-ee82ba742f62";
                    internal const string Panelen = "7fa56cc3-5e61-4397-b912-9cb60c73f769";
                    internal const string Raam = "e86cdef7-e8d7-4224-aebf-a9fddeba66eb";
                    internal const string Naad = "f82fc152-441e-4a9d-ac79-bd4929e033c4";
                }
            }
        }

        #endregion

        #region Onderdeel

        /// <summary>
        /// GUID strings for the component level. The layout follows Bouwdeel, with extra groups for
        /// Pasvorm and for the DefaultPaneel and DefaultGlas setups.
        /// </summary>
        public class Onderdeel
        {
            public Onderdeel()
            {
            }

            /// <summary>
            /// These top-level component ids sit beside the nested groups. SamengesteldProfiel here
            /// differs from Deelobject.Opbouw.SamengesteldProfiel below.
            /// </summary>
            internal const string SamengesteldProfiel = "16c9509d-3ab4-43de-aaab-218d9e9c6831";
            internal const string VullingMetFrame = "74935097-3ec8-4f03-9332-cfa2ca956f6e";
            internal const string VullingZonderFrame = "e9b65105-e8d4-47a4-9d93-6ca77ff142cd";

            internal class AbstractKozijn
            {
                public AbstractKozijn()
                {
                }

                internal const string Kozijnprofiel = "f7b9fbbb-0be5-436a-a287-e12bcffb1411";
                internal const string Raam = "f421e4cf-6cc2-4b00-bcae-6b60e40242e4";
                internal const string Panelen = "38dc0c4a-b8f4-4dbc-9399-e507a71df30a";
                internal const string Deur = "26b4b687-601f-4d38-94c9-aa16f1b4dc7c";
                internal const string Rooster = "03d01f21-b02e-4135-8a4e-3b2c1f52439f";
                internal const string Naad = "c8fde886-6749-42c5-81d7-afc7de86c115";
            }

            /// <summary>
            /// The component Deelobject groups are Soort, Opbouw, Patroon, MerkSerie and Kenmerk.
            /// Each holds a Default or a set of variants, and Soort, Opbouw and Kenmerk also nest
            /// an AbstractKozijn subgroup.
            /// </summary>
            public class Deelobject
            {
                public Deelobject()
                {
                }

                public class Soort
                {
                    public Soort()
                    {
                    }

                    internal const string Profielsamenstelling = "4989bc48-55a9-4cf1-917c-9d7f217e3023";
                    internal const string KozijnProfiel = "893dc4ac-9ff2-4607-a0d4-d5c2b18895c9";
                    internal const string WisselProfiel = "5ac51bd0-0819-4791-a284-6f75f511c152";
                    internal const string VleugelDraaiProfiel = "8d565b7e-9f46-4f1d-bf4c-04899b0a6d05";
                    internal const string VleugelDraaiDeurProfiel = "1177983f-9ded-4c0c-a9eb-90452aa23031";
                    internal const string VleugelDraaiRaamProfiel = "e69b85e5-af61-4f28-a54a-3ab9bcfa4eb6";
                    internal const string VleugelSchuifProfiel = "0c846b3a-4c76-4f12-a14b-f1fcf75bdd4d";
                    internal const string VleugelTaatsProfiel = "94331d3b-f1db-4643-a300-35c741734e28";
                    internal const string VleugelTuimelProfiel = "8d565b7e-9f46-4f1d-bf4c-04899b0a6d05";
                    internal const string StolpProfiel = "565e1816-89ed-4ce5-ab72-69d2c67f6bf8";
                    internal const string StolpVleugelProfiel = "c745070b-ff94-4197-9860-cee0241b2cd9";
                    internal const string Glaslat = "023b6310-f259-4935-b1bf-554c70f680d3";
                    internal const string GlaszettingsProfiel = "bbd14850-33db-4924-90ac-2d52baa54418";
                    internal const string Glasroede = "f1ca4b14-2b12-4a61-8339-44f2702b631e";
                    internal const string TochtProfiel = "2dcb17f6-00e5-4412-9eb4-45a1c5d38d53";
                    internal const string RekkendeRechthoek = "1ebaa035-0b2f-452b-b84c-667919382eb4";
                    /// <summary>
                    /// InbouwElementPlaat is the only public constant in Soort. The rest are
                    /// internal and visible only in this assembly.
                    /// </summary>
                    public const string InbouwElementPlaat = "59591e11-86c7-47bf-a6e8-5077b3cf9115";
                    internal const string GlasmaatDefault = "74109ebd-f902-4e7b-b182-db9363b24ea8";
                    internal const string Verzamelblad = "95b22055-1b43-4856-b9c8-647bf47d56f3";
                    internal const string Vulling = "4aa45b1b-291b-4a99-b583-c1d827836498";

                    internal class AbstractKozijn
                    {
                        public AbstractKozijn()
                        {
                        }

                        /// <summary>
                        /// Paneel here has the same GUID as DefaultPaneel.Sandwich.Soort. The value
                        /// is written out twice as a literal, so the two stay equal only if both
                        /// are edited together.
                        /// </summary>
                        internal const string Raam = "59ad7b8b-73da-4a25-a013-e582e6fccb43";
                        internal const string Paneel = "600e3a76-3420-4d87-a074-2ce968c10a7f";
                        internal const string Deur = "90fcfa62-f4f5-4c17-af77-a6f2fac074e2";
                        internal const string Knoop = "0f3e46e4-7076-460d-8e43-8318fc748583";
                    }
                }

                internal class Opbouw
                {
                    public Opbouw()
                    {
                    }

                    /// <summary>
                    /// These Opbouw values are ids for the component's build-up variants. Each is a
                    /// GUID distinct from the Bouwdeel Opbouw values.
                    /// </summary>
                    internal const string SamengesteldProfiel = "f091bf65-18d2-4a7f-9166-b6045723b2bd";
                    internal const string ProfielSerie = "e7c4eaf9-1232-4be5-ac54-7ad15ec1e5a4";
                    internal const string RaamKraamElement = "ec67e3ff-d609-42e6-bcea-9ccebe46ddc7";
                    internal const string RechthoekigeVulling = "c0e93d6a-12a8-4827-9510-8320a92d0ef3";
                    internal const string MetFrame = "c307159e-2b76-401c-b4ef-66550229f383";
                    internal const string ZonderFrame = "6507661a-fefd-4bbd-9c67-b2f5514670be";
                    internal const string DraaiDeur = "1e35d2fa-ed04-4332-a5d5-1e3435001d66";
                    internal const string DraaiRaam = "4035ca51-0391-4a0a-8968-91e4327eae28";
                    internal const string DraaiKiepRaam = "d1ffa700-1a2b-45dd-b11f-59de8895e2a0";
                    internal const string DraaiKiepDeur = "6b409720-6b73-4512-8867-daa3bee538fe";
                    internal const string ValRaam = "c27c8f8b-a97c-4ff5-9f44-725fcd8e6bd5";
                    internal const string VastRaam = "93a8c57e-5a1d-4c53-9ae4-cd3d24f26380";
                    internal const string UitzetDraaiRaam = "4f3bc237-5b22-400e-baeb-a7a0ae6f68b7";
                    internal const string UitzetZakRaam = "86e7171c-838a-4035-9257-348dcec11422";

                    internal class AbstractKozijn
                    {
                        public AbstractKozijn()
                        {
                        }

                        internal const string Kaderprofiel = "c99f4265-f409-46ae-8137-bbd931c050bc";
                        internal const string InKozijn = "1a26a353-2d29-4860-801b-78482838e268";
                        internal const string Naad = "c03c8c7e-40f2-4a48-a533-66e841ebcdf6";
                    }
                }

                /// <summary>
                /// Default here also appears as a literal in DefaultPaneel.Sandwich.Patroon and in
                /// both DefaultGlas groups. Those copies do not follow an edit made here.
                /// </summary>
                public class Patroon
                {
                    public Patroon()
                    {
                    }

                    public const string VentilatieRooster = "be2556b9-59e7-4687-86ba-1559f6731672";
                    internal const string Default = "e844ed3a-f575-4233-b7ec-37b21f0e9c60";
                    internal const string DraaiBinnen = "08fadec6-6d6d-4905-b999-3eb0488f4afb";
                    internal const string DraaiBuiten = "e4c4c661-d875-48c0-b9bc-d07e0ecd7ba9";
                    internal const string DraaikiepBinnen = "10c8b811-03c8-4764-942c-b0bb687d66db";
                    internal const string DraaiHorizontaalBinnen = "e8123084-da76-45ca-ae1d-223e46f03e4c";
                    internal const string UitzetdraaiBuiten = "93339192-a7cf-41cc-87f9-914c9314084e";
                    internal const string DraaiHorizontaalBuiten = "ce9cad50-44aa-4ff2-94dd-e340b51b307b";
                }

                internal class MerkSerie
                {
                    public MerkSerie()
                    {
                    }

                    /// <summary>
                    /// This Default also appears as a literal in DefaultPaneel.Sandwich.MerkSerie
                    /// and in both DefaultGlas groups, so an edit here leaves those copies
                    /// unchanged.
                    /// </summary>
                    internal const string Default = "df97e305-246c-453b-9f6b-a255994329a7";
                }

                /// <summary>
                /// Kenmerk holds four direct values and a nested AbstractKozijn group with the
                /// larger set of characteristics.
                /// </summary>
                internal class Kenmerk
                {
                    public Kenmerk()
                    {
                    }

                    internal const string Default = "97c3f6ef-9c92-4e13-ba0d-dad056697c5d";
                    internal const string VullingDeur = "af9da621-c680-4536-8e9d-72222f18b9c3";
                    internal const string VullingRaam = "84a3c41f-38b4-4d19-9a1b-ee579a90cf20";
                    internal const string VullingVast = "3152cddb-6bfc-498a-9cb7-eecc0657c0b7";

                    /// <summary>
                    /// The group holds 23 constants in one flat list. Their lowercase or numbered
                    /// names, such as metHRGlas and HoutUfr_1_3, are only identifiers; renaming one
                    /// changes every reference but not the GUID it carries.
                    /// </summary>
                    internal class AbstractKozijn
                    {
                        public AbstractKozijn()
                        {
                        }

                        internal const string Hout = "80bc5a7f-f03f-4341-b320-d4a3f1f70c9a";
                        internal const string HoutUfr_1_3 = "1bbf0236-8668-4462-a6d7-4bc3f4152f9d";
                        internal const string HoutUfr_1_4 = "d25aa694-03fa-4526-866d-823cb0602fe7";
                        internal const string HoutUfr_1_6 = "199d59db-09d9-426d-abce-dfb3568a0bb6";
                        internal const string HoutUfr_1_7 = "e2d307db-a557-42e2-a153-0527bf55f8c6";
                        internal const string Kunststof = "a3d93c0b-5c59-4972-a169-03c17ae02d66";
                        internal const string MetaalMetThermischeOnderbreking = "59924cbf-a980-46d6-814e-8bcf1bc1fd57";
                        internal const string MetaalZonderThermischeOnderbreking = "d81514b5-71f3-4594-9554-1f0cfd4c1a7f";
                        internal const string metHRPlusPlusPlusGlas = "f96432a6-68e9-424e-8bb7-1307be6b3ddd";
                        internal const string metWillekeurigeVulling = "50a50f0d-4e1f-483b-8bdf-95fb8c80f694";
                        internal const string metHRPlusGlas = "9046a76c-1d23-4ca2-a8a1-844e0802e9ec";
                        internal const string metHRGlas = "b6907606-11cb-4a36-85a5-6a818284cdf6";
                        internal const string metHRPlusPlusGlas = "c7a29bd0-03da-41ea-a7cb-9e0b25f98829";
                        internal const string Rc_3_5 = "78608147-f734-4e6c-bf99-5a66b625414f";
                        internal const string RcVariabel = "41276760-4f42-4553-8d6c-5c1ca12e62b5";
                        internal const string Dicht = "3582bae7-0dbb-4328-a869-f9649df20766";
                        internal const string Geisoleerd = "0374b900-ebb8-422c-af87-973f9c53c7c4";
                        internal const string KozijnSteenGekitAfdeklat = "04034abd-1d10-4ad1-9575-b82999aaf79f";
                        internal const string DakraamBeschot = "452c148c-1334-41e3-89e7-4a14318a399c";
                        internal const string KozijnSteenAfdeklat = "41eed69d-d0c0-4a06-9cd1-b2462d8faa27";
                        internal const string DakraamBeschotBandKit = "e7febc59-cd4b-43a8-822e-2d3bb1851af0";
                        internal const string SuskastKozijnKitDrogeBeglazing = "1e8e09e1-3aa2-4ea5-a924-39c9435c26cd";
                        internal const string KozijnSteenSchuimbandAfdeklat = "737e1fd3-4a95-4d70-a384-148212a08798";
                    }
                }
            }

            /// <summary>
            /// Property keys for components. Properties.DaglichtOppervlakte parses
            /// Daglichtoppervlakte from this class, so that string must stay a valid GUID.
            /// </summary>
            public class Eigenschap
            {
                public Eigenschap()
                {
                }

                internal const string RoedeVerdeling = "22a7e5b9-c99c-4b7b-afd6-22eee29d9013";
                internal const string AanzichtBreedte = "b16f90cd-94d7-41a8-98bc-439e009cd8b9";
                internal const string AanzichtBreedteIntern = "7e15e159-742a-402e-80a5-af507b62f8d3";
                internal const string Breedte = "cab72e60-2f18-4622-8e7e-85728c15a306";
                internal const string Daglichtoppervlakte = "94bb62f7-3c5e-4610-a600-880d3d199151";
                internal const string DagmaatBreedte = "47309558-c3a1-4e40-9a4a-9a1ee52a684f";
                internal const string DagmaatHoogte = "46dc3f46-5fab-470e-9ff3-00987ccd440b";
                internal const string Diepte = "75bbde95-1bf2-4408-95f9-32b73c27471b";
                /// <summary>
                /// Dikte, Glasmaat, Merk, Oppervlakte, OmtrekDraai, OpeningsHoek, RcWaarde and
                /// Serie are public here, while the rest are internal. Only those eight are
                /// reachable from other assemblies.
                /// </summary>
                public const string Dikte = "4a1e1b7a-bae7-44a8-b80f-d1b842b0eed5";
                internal const string GeschiktVoorRaamKraam = "3c799012-f7d2-4594-8c94-cf3b86ad2062";
                internal const string Glasaftrek = "09759dcb-f44a-4b56-b8c9-facfe95987ef";
                internal const string GlaslatHeeftGlaszetting = "e7f0a6b1-875c-4b5f-abf4-1d721367faf5";
                public const string Glasmaat = "650c3904-963a-4de6-9b28-252ec1f92546";
                internal const string GlasPlaatDikteBinnen = "407a7fb2-85ea-4783-b203-e7c18fc5f5bd";
                internal const string GlasPlaatDikteBuiten = "00a9dfc3-d4bd-4a6b-897a-769cd14df206";
                internal const string GlasSpouwBreedte = "399044a2-d1ff-4de4-b3ed-84aa807cbfcb";
                internal const string Grid = "5b809369-9080-4cf8-bfbf-355516590940";
                internal const string Type = "f43a192e-f93b-4985-a345-b989e5325c15";
                internal const string HoekOplossing = "c280333e-dd5f-4cd2-9958-05428a97138d";
                internal const string Hoogte = "9a64a87e-fee6-4494-9f1d-5d8f17816c43";
                internal const string Lengte = "5ac0f73a-b772-4fe1-b5c5-81b51e8727ce";
                internal const string LTA = "65d257f5-dd56-4e0f-a047-bd9492dfcc39";
                internal const string GlasOppDeur = "578c90ba-74ff-46b2-88d3-b2c3e201c748";
                public const string Merk = "f315ed5a-7681-493b-82ee-ffbb70861df8";
                public const string Oppervlakte = "0266bff1-5ffb-4316-9113-2789536bd27b";
                public const string OmtrekDraai = "76343073-03d2-472d-81c7-8a8381ec073e";
                public const string OpeningsHoek = "3909b00b-74c9-4fbb-8179-65b1bbf72c18";
                public const string RcWaarde = "";
                public const string Serie = "96487b24-a116-463b-9d09-0d410a2e5ea8";
                internal const string StelruimteHangzijde = "585ee3aa-6865-4715-a057-a324d8149d8e";
                internal const string StelruimteSluitzijde = "9ab0243a-5b17-410e-b94b-46c873f6b941";
                internal const string StelruimteVrijezijde = "45de4c25-ce32-4c1c-bc44-25f0e623b955";
                internal const string ToepassingsRichting = "ed7e57dd-925a-425e-af3d-79d8d8dc9fb3";
                internal const string Uitvoering = "028722ef-2b36-4280-a17d-8cd22680a379";
                internal const string Uwaarde = "b5f140d3-f8b8-495c-ba34-425b46db3490";
                internal const string VentilatieCapaciteitPerMeter = "21e0638c-5e3c-415e-9f65-637930e15346";
                internal const string VerborgenWaterAfvoer = "af242f5e-fbf2-4d5d-bbea-c362fbab63c2";
                internal const string VerstevigingExtern = "044f9384-4a0b-4334-83c9-73e24c7b817f";
                internal const string VerstevigingIntern = "5119467d-1eea-4c3a-a1a7-18f15f4e2b1b";
                internal const string ZTA = "2426d7fe-35c5-4df5-b077-88788f7098a7";
            }

            /// <summary>
            /// Keys for fit features, grouped by letter: Contra A to D, Glaszetting A and B,
            /// Sponning A and B, and Gat. Contra A and B carry Variant keys, and the Sponning
            /// entries carry Hoek, Variant and glaslat and glaszetting flag keys. Each coordinate
            /// has its own x and y key.
            /// </summary>
            public class Pasvorm
            {
                public Pasvorm()
                {
                }

                internal const string ContraANaam = "1c85abc1-384f-49a6-b610-e425adaaf0f2";
                internal const string ContraAType = "2763b76d-1e96-456e-b5c9-56429c54413c";
                internal const string ContraAx = "7829e785-8e48-4d41-83c3-1cb3ad84ec6b";
                internal const string ContraAy = "6b86c3ee-d107-4825-8372-a909128c0abc";
                internal const string ContraAVariant = "75657338-2e09-414d-91e2-c864764b3c38";
                internal const string ContraAZelfstandig = "4745a39d-6459-405d-a3ac-af76a2be0be7";
                internal const string ContraBNaam = "d5b34af9-d0d5-4f9b-890e-11bdb9e868ed";
                internal const string ContraBType = "5bdc8910-64d8-4c0e-bb59-19c1e945a745";
                internal const string ContraBx = "d016ead1-4c1b-44c8-aefc-21da59038b1a";
                internal const string ContraBy = "de4093a7-2a58-4381-b62c-1060716c67cf";
                internal const string ContraBVariant = "f911399f-5758-48ce-b94b-d82daca5aca1";
                internal const string ContraBZelfstandig = "af0158c7-7421-434d-96bc-9abbe949dd97";
                internal const string ContraCNaam = "f150a652-ee66-41d9-aabb-c16d52c42023";
                internal const string ContraCType = "6bd67b55-dced-4b26-b4f6-3c7f5fb7db3a";
                internal const string ContraCx = "67b2be45-3696-4f6c-a7af-255ef451032c";
                internal const string ContraCy = "66b9f314-1881-4bf6-ad69-f22c339ad6ec";
                internal const string ContraCZelfstandig = "0152eb1c-c1a8-43da-9e83-7cd44e442062";
                internal const string ContraDNaam = "6d01f455-f568-434b-9910-4334f9ae76d0";
                internal const string ContraDType = "9e7eb0b4-761b-42ec-a7ac-b497843f13b3";
                internal const string ContraDx = "3ec730a6-e111-49f5-8fec-6782034db5f9";
                internal const string ContraDy = "64a1eb12-0958-4cde-95b1-6b4827c21d44";
                internal const string ContraDZelfstandig = "c376fa8e-93df-4c56-baf9-a7e86290ff6c";
                internal const string GlaszettingA = "2dd7cf1f-37f8-4c1d-9add-adb187bca5a5";
                internal const string GlaszettingB = "629fbe8c-5a3d-4481-bf34-1ef6d787bdf0";
                internal const string SponningANaam = "962bec73-54a5-4a74-94e2-bc8f717ea476";
                internal const string SponningAType = "a78451a3-ff04-48d9-8b48-78d4623df583";
                internal const string SponningAx = "a9b884fb-13dc-404e-bb89-e02b426e1f13";
                internal const string SponningAy = "a1732679-042c-4396-8d27-2a7e83421083";
                internal const string SponningAHoek = "36555e93-d107-481a-b473-a3fb9f969816";
                internal const string SponningAVariant = "a9a0a2ea-be7d-4e66-bb4c-1607e9c6d8c2";
                internal const string SponningAHeeftGlaslat = "6c08089e-46c4-4e6e-b3cc-859031ff4a51";
                internal const string SponningAGlaslatHeeftGlaszetting = "c6d5bb29-49b0-4c84-9462-087341370d37";
                internal const string SponningAHeeftGlaszetting = "c60aafc5-ec8c-4bee-9db4-0b9293388064";
                internal const string SponningBNaam = "b6dee696-7a00-4ecf-aad1-353dcab9810b";
                internal const string SponningBType = "50072723-b093-442f-8252-3efb8bad40fb";
                internal const string SponningBx = "1697ca24-491b-415b-b84e-704beee93993";
                internal const string SponningBy = "f9b28039-d23a-46b3-90d5-91ef56f9d4b8";
                internal const string SponningBHoek = "201a85f9-2e32-49e5-bfb7-f94cdcf5888b";
                internal const string SponningBVariant = "5e330ea9-d068-411c-9ccf-6ee64e871947";
                internal const string SponningBHeeftGlaslat = "0525d53b-fe3c-4bf4-8eb0-0900af9df3ac";
                internal const string SponningBGlaslatHeeftGlaszetting = "5d2db407-c8f9-402c-896b-48be8240eb1c";
                internal const string SponningBHeeftGlaszetting = "2708e833-adb5-4a59-9d50-c495d699bd5b";
                public const string GatNaam = "4812f8fb-ac26-4270-9e41-4f13395838a8";
                internal const string GatType = "3df37c05-c824-4c10-945d-38563f598259";
                internal const string GatX = "4043a03b-be6f-4446-907e-8e41a075af01";
                internal const string GatY = "a941c14a-0701-4ac2-89c3-07403dbd2d1b";
            }

            /// <summary>
            /// Build-item keys at the component level. Names such as Profielsamenstelling and
            /// Vullingen match Bouwdeel.OpbouwItem, but the values differ.
            /// </summary>
            public class OpbouwItem
            {
                public OpbouwItem()
                {
                }

                public const string Profielsamenstelling = "09fd2dcb-6f53-4db5-b37f-478c2f37205e";
                public const string Profielen = "95ebc212-7e4c-45f2-b8a1-37a9ad101268";
                internal const string Vullingen = "2d97487d-ce1a-4a83-9a51-e884797bddcf";
                internal const string Draaikarakteristiek = "15d5d24b-3976-47d2-863f-59d8c71b84bc";
                internal const string VentilatieRoosters = "03d01f21-b02e-4135-8a4e-3b2c1f52439f";
                internal const string KaderHelft = "676cf6e2-022c-4b6b-8f3f-2828ce2d3758";
                internal const string SponningHelftA = "6befc592-b498-49e7-b7f1-34e1b5c07c7d";
                internal const string SponningHelftB = "a953b825-6169-44e9-8291-384d1bb0abfa";
                internal const string HelftProfiel = "f9fef330-d859-492f-8d33-2455ff9024e9";
                public const string RekkendeRechthoek = "0ff30362-cde7-464b-93dc-98f31a86418e";
                public const string RekkendeRechtraam = "00856118-e5fd-4a40-9fd4-fb3e8d7ce9e8";
            }

            /// <summary>
            /// Describes one default sandwich panel as a set of facets: its own id, then Soort,
            /// Opbouw, Kenmerk, Patroon and MerkSerie, the same facets the Deelobject groups
            /// define.
            /// </summary>
            public class DefaultPaneel
            {
                public DefaultPaneel()
                {
                }

                public class Sandwich
                {
                    public Sandwich()
                    {
                    }

                    public const string SandwichPaneel = "8bff1bb4-3442-4fcf-baa1-d51246fcecce";
                    /// <summary>
                    /// Soort, Patroon and MerkSerie repeat the literals of
                    /// Deelobject.Soort.AbstractKozijn.Paneel, Deelobject.Patroon.Default and
                    /// Deelobject.MerkSerie.Default. They are copies, not references, so they must
                    /// be kept in step by hand.
                    /// </summary>
                    public const string Soort = "600e3a76-3420-4d87-a074-2ce968c10a7f";
                    internal const string Opbouw = "1018f827-bf1e-43d6-a75c-6b6e1d9cae5a";
                    internal const string Kenmerk = "2889b70e-0d89-4234-bf78-23dd079a6233";
                    internal const string Patroon = "e844ed3a-f575-4233-b7ec-37b21f0e9c60";
                    public const string MerkSerie = "df97e305-246c-453b-9f6b-a255994329a7";
                }
            }

            /// <summary>
            /// Dubbel and Enkel share their Soort, Patroon and MerkSerie values. They differ in
            /// their own id, Opbouw and Kenmerk. Patroon and MerkSerie also equal the Deelobject
            /// defaults, written again as literals.
            /// </summary>
            public class DefaultGlas
            {
                public DefaultGlas()
                {
                }

                public class Dubbel
                {
                    public Dubbel()
                    {
                    }

                    public const string DubbelGlas = "4ef043e7-b254-489a-b131-966658f91aac";
                    public const string Soort = "9d5053ab-5b3b-449f-9f32-197d43e4c6e5";
                    internal const string Patroon = "e844ed3a-f575-4233-b7ec-37b21f0e9c60";
                    internal const string Opbouw = "597bda09-3fcb-4505-84b5-109b6a145c85";
                    public const string MerkSerie = "df97e305-246c-453b-9f6b-a255994329a7";
                    internal const string Kenmerk = "c0755c53-edc0-4f26-a413-1df6b9ca286e";
                }

                /// <summary>
                /// Enkel is internal, so unlike Dubbel it can't be reached outside this assembly.
                /// Dubbel's Patroon, Opbouw and Kenmerk are internal too, so outside code sees only
                /// DubbelGlas, Soort and MerkSerie.
                /// </summary>
                internal class Enkel
                {
                    public Enkel()
                    {
                    }

                    internal const string EnkelGlas = "644b8de2-4daf-4b12-86e1-7cdd06f29c37";
                    internal const string Soort = "9d5053ab-5b3b-449f-9f32-197d43e4c6e5";
                    internal const string Patroon = "e844ed3a-f575-4233-b7ec-37b21f0e9c60";
                    internal const string Opbouw = "5595bb3e-c68e-4549-bb7d-c1f2de9d271a";
                    internal const string MerkSerie = "df97e305-246c-453b-9f6b-a255994329a7";
                    internal const string Kenmerk = "30d92e7c-8bf8-451b-8fd2-e2e01962d936";
                }
            }
        }

        #endregion

        #region Materiaal

        /// <summary>
        /// Keys at the material level. The whole class is internal, so only this assembly reads
        /// them.
        /// </summary>
        internal class Materiaal
        {
            public Materiaal()
            {
            }

            internal class Eigenschap
            {
                public Eigenschap()
                {
                }

                /// <summary>
                /// Breedte, Hoogte and ToepassingsRichting differ from the keys with the same names
                /// under Onderdeel.Eigenschap. Using the wrong class path therefore reads a
                /// different property.
                /// </summary>
                internal const string Breedte = "932dcb4c-d92e-4646-bb11-ded909a3c4e2";
                internal const string Hoogte = "2a8371f5-6450-4fa0-a208-feb20c55fec1";
                internal const string ToepassingsRichting = "f51cf47f-942b-4c80-bb1d-e0a0b1528128";
            }

            /// <summary>
            /// This class repeats part of Onderdeel.Pasvorm with different GUIDs. It has Contra A
            /// and B, Glaszetting A and B, Sponning A and B with Hoek, and Gat. It has no Contra C
            /// or D, no Variant or Zelfstandig keys and no glaslat flags.
            /// </summary>
            internal class Pasvorm
            {
                public Pasvorm()
                {
                }

                internal const string ContraANaam = "508705ef-3fd0-4520-9e5b-772294b3a628";
                internal const string ContraAType = "90138144-8355-4e22-85f9-5e91a9e3c2c1";
                internal const string ContraAx = "4c3ffd26-cadb-482f-ac7e-c257648ca40c";
                internal const string ContraAy = "24953478-aafc-4b1b-a2cb-ab6aebdb9266";
                internal const string ContraBNaam = "25273fb9-836f-4627-859e-6ea7394c0488";
                internal const string ContraBType = "a32348fe-d361-437f-9dc6-ae48b57de94f";
                internal const string ContraBx = "6eda571b-909c-4faf-b8e6-9f05978144da";
                internal const string ContraBy = "050373cb-ed70-47e6-ade7-f4777be18e16";
                internal const string GlaszettingA = "7fd3f7c1-cc9b-4074-b5c6-04c033ff1cf6";
                internal const string GlaszettingB = "15ccbd42-9acc-411f-b8be-8336600f55ee";
                internal const string SponningANaam = "d8c67c81-e9fa-4be7-882c-46f2437b0db2";
                internal const string SponningAType = "123dbca9-be0e-4cc9-a4a3-283a8076cc2a";
                internal const string SponningAx = "d9e2a05a-1682-45f3-92b1-5f1acbccc5f5";
                internal const string SponningAy = "22f351e5-72f1-443c-9688-098b1ae438b9";
                internal const string SponningAHoek = "4a0b6753-4e62-4341-b428-3a2d34213bb4";
                internal const string SponningBNaam = "0fe29fba-74bf-4758-97fb-87256436b0de";
                internal const string SponningBType = "c9a6884c-82c2-4bc5-910a-6897c73f1656";
                internal const string SponningBx = "303cd68f-ab3a-4ae2-9fc3-b20bbedb5658";
                internal const string SponningBy = "ef3b2813-9ec1-4f5b-a144-8850ade5a60e";
                internal const string SponningBHoek = "84912dda-1882-4cf6-a2df-23cebddee30e";
                internal const string GatNaam = "34939712-14a4-4895-b046-8ba456249950";
                internal const string GatType = "28c6910e-a8bc-4761-b439-929ee51ad4b6";
                internal const string GatX = "14c02e8a-88fc-4d07-aab1-04fa23c8aa41";
                internal const string GatY = "7dac83ba-981d-4569-889f-71c46673fdbf";
            }
        }

        #endregion
    }
}
