/*
 * Checks that a fixed set of records, each named by a GUID, exists in the project database given
 * by Zoektocht.DBProjectID, and gathers a readable message for each one that is absent.
 * BasisObjectenAanwezig is the only public entry: it runs three groups of checks in turn, and all
 * of them append to one shared list. Deelobjecten and bouwobjecten are looked up through
 * DhDbAlgObject and properties through DhDbItem, and the small wrapper methods differ only in the
 * type label they put in the message.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYMELIA;
using DhDbData;

namespace TelroRix
{
    public class DhKozijnHealthChecks
    {
        /// <summary>
        /// Returns true only when every check passed. meldingen is always set to a new list, which
        /// is empty on success, so a caller can show it without a null check; for example, two
        /// absent ids give two messages and false.
        /// </summary>
        public static bool BasisObjectenAanwezig(out List<string> meldingen)
        {
            meldingen = new List<string>();

            // The three groups run in this order and none of them stops early, so one call reports
            // every absent id: deelobjecten first, then properties, then bouwobjecten.
            BasisDeelobjectenAanwezig(meldingen);
            BasisEigenschappenAanwezig(meldingen);
            BasisBouwobjectenAanwezig(meldingen);

            return meldingen.Count == 0;
        }

        /// <summary>
        /// Each call adds at most one message; the description is only used in the message text and
        /// plays no part in the lookup.
        /// </summary>
        private static void BasisDeelobjectenAanwezig(List<string> meldingen)
        {
            // Bouwdeel entries come first and Onderdeel entries after them; this order only sets
            // the order of the messages.
            BestaatDeelobject(meldingen, "83e880b5-c322-440d-8843-19ba7582161f", "Bouwdeel | Opbouw | Met vulling");
            BestaatDeelobject(meldingen, "6fd29a32-052c-4be0-8aba-ad1598102190", "Bouwdeel | Soort | Binnenkozijn");
            BestaatDeelobject(meldingen, "00a12e4b-b5b5-4a41-bbc3-2de84a406fd4", "Bouwdeel | Soort | Buitenkozijn");
            BestaatDeelobject(meldingen, "c5ccc252-8108-4960-bfbd-b2eb882c847e", "Bouwdeel | Patroon | Kozijn");
            BestaatDeelobject(meldingen, "34631c61-9d9e-471f-9f4e-f903e7a97fd4", "Bouwdeel | MerkSerie | Kozijn");
            BestaatDeelobject(meldingen, "c33197ca-fd72-426e-95ae-b602874794a6", "Bouwdeel | Kenmerk | Kozijn");

            BestaatDeelobject(meldingen, "893dc4ac-9ff2-4607-a0d4-d5c2b18895c9", "Onderdeel | Soort | Kozijnprofiel");
            BestaatDeelobject(meldingen, "5ac51bd0-0819-4791-a284-6f75f511c152", "Onderdeel | Soort | Wisselprofiel");
            BestaatDeelobject(meldingen, "8d565b7e-9f46-4f1d-bf4c-04899b0a6d05", "Onderdeel | Soort | Vleugelprofiel");
            BestaatDeelobject(meldingen, "023b6310-f259-4935-b1bf-554c70f680d3", "Onderdeel | Soort | Glaslat");
            BestaatDeelobject(meldingen, "bbd14850-33db-4924-90ac-2d52baa54418", "Onderdeel | Soort | Glaszettingprofiel");
            BestaatDeelobject(meldingen, "59591e11-86c7-47bf-a6e8-5077b3cf9115", "Onderdeel | Soort | Inbouwelement plaat");
            BestaatDeelobject(meldingen, "4aa45b1b-291b-4a99-b583-c1d827836498", "Onderdeel | Soort | Kozijn vulling");
            BestaatDeelobject(meldingen, "ec67e3ff-d609-42e6-bcea-9ccebe46ddc7", "Onderdeel | Opbouw | RaamkraamElement");
            BestaatDeelobject(meldingen, "c307159e-2b76-401c-b4ef-66550229f383", "Onderdeel | Opbouw | Vulling met frame");
            BestaatDeelobject(meldingen, "6507661a-fefd-4bbd-9c67-b2f5514670be", "Onderdeel | Opbouw | Vulling zonder frame");
            BestaatDeelobject(meldingen, "be2556b9-59e7-4687-86ba-1559f6731672", "Onderdeel | Patroon | Ventilatierooster");
            // The ids on this line and the next come back below under the glass descriptions; each
            // call is checked on its own, so if a shared id is absent it gives three messages, one
            // per description.
            BestaatDeelobject(meldingen, "e844ed3a-f575-4233-b7ec-37b21f0e9c60", "Onderdeel | Patroon | Leeg / Abstract");
            BestaatDeelobject(meldingen, "df97e305-246c-453b-9f6b-a255994329a7", "Onderdeel | MerkSerie | Leeg / Abstract");
            BestaatDeelobject(meldingen, "97c3f6ef-9c92-4e13-ba0d-dad056697c5d", "Onderdeel | Kenmerk | Leeg / Abstract");

            BestaatDeelobject(meldingen, "3152cddb-6bfc-498a-9cb7-eecc0657c0b7", "Onderdeel | Kenmerk | Vast");
            BestaatDeelobject(meldingen, "84a3c41f-38b4-4d19-9a1b-ee579a90cf20", "Onderdeel | Kenmerk | Raam");
            BestaatDeelobject(meldingen, "af9da621-c680-4536-8e9d-72222f18b9c3", "Onderdeel | Kenmerk | Deur");

            BestaatDeelobject(meldingen, "c0755c53-edc0-4f26-a413-1df6b9ca286e", "Onderdeel | Kenmerk | Dubbel glas");
            BestaatDeelobject(meldingen, "df97e305-246c-453b-9f6b-a255994329a7", "Onderdeel | MerkSerie | Dubbel glas");
            BestaatDeelobject(meldingen, "597bda09-3fcb-4505-84b5-109b6a145c85", "Onderdeel | Opbouw | Dubbel glas");
            BestaatDeelobject(meldingen, "e844ed3a-f575-4233-b7ec-37b21f0e9c60", "Onderdeel | Patroon | Dubbel glas");
            // This id is checked again for Enkel glas below, so if it is absent it gives two
            // messages.
            BestaatDeelobject(meldingen, "9d5053ab-5b3b-449f-9f32-197d43e4c6e5", "Onderdeel | Soort | Dubbel glas");

            BestaatDeelobject(meldingen, "30d92e7c-8bf8-451b-8fd2-e2e01962d936", "Onderdeel | Kenmerk | Enkel glas");
            BestaatDeelobject(meldingen, "df97e305-246c-453b-9f6b-a255994329a7", "Onderdeel | MerkSerie | Enkel glas");
            BestaatDeelobject(meldingen, "5595bb3e-c68e-4549-bb7d-c1f2de9d271a", "Onderdeel | Opbouw | Enkel glas");
            BestaatDeelobject(meldingen, "e844ed3a-f575-4233-b7ec-37b21f0e9c60", "Onderdeel | Patroon | Enkel glas");
            BestaatDeelobject(meldingen, "9d5053ab-5b3b-449f-9f32-197d43e4c6e5", "Onderdeel | Soort | Enkel glas");
        }

        /// <summary>
        /// These property records go through BestaatEigenschapOnderdeel, so they are looked up with
        /// DhDbItem rather than DhDbAlgObject.
        /// </summary>
        private static void BasisEigenschappenAanwezig(List<string> meldingen)
        {
            BestaatEigenschapOnderdeel(meldingen, "1c85abc1-384f-49a6-b610-e425adaaf0f2", "PasvormContraA");
            BestaatEigenschapOnderdeel(meldingen, "2763b76d-1e96-456e-b5c9-56429c54413c", "PasvormContraAType");
            BestaatEigenschapOnderdeel(meldingen, "7829e785-8e48-4d41-83c3-1cb3ad84ec6b", "PasvormContraAx");
            BestaatEigenschapOnderdeel(meldingen, "6b86c3ee-d107-4825-8372-a909128c0abc", "PasvormContraAy");
            BestaatEigenschapOnderdeel(meldingen, "d5b34af9-d0d5-4f9b-890e-11bdb9e868ed", "PasvormContraB");
            BestaatEigenschapOnderdeel(meldingen, "5bdc8910-64d8-4c0e-bb59-19c1e945a745", "PasvormContraBType");
            BestaatEigenschapOnderdeel(meldingen, "d016ead1-4c1b-44c8-aefc-21da59038b1a", "PasvormContraBx");
            BestaatEigenschapOnderdeel(meldingen, "de4093a7-2a58-4381-b62c-1060716c67cf", "PasvormContraBy");
            BestaatEigenschapOnderdeel(meldingen, "2dd7cf1f-37f8-4c1d-9add-adb187bca5a5", "PasvormGlaszettingA");
            BestaatEigenschapOnderdeel(meldingen, "629fbe8c-5a3d-4481-bf34-1ef6d787bdf0", "PasvormGlaszettingB");
            BestaatEigenschapOnderdeel(meldingen, "962bec73-54a5-4a74-94e2-bc8f717ea476", "PasvormSponningA");
            BestaatEigenschapOnderdeel(meldingen, "a78451a3-ff04-48d9-8b48-78d4623df583", "PasvormSponningAType");
            BestaatEigenschapOnderdeel(meldingen, "a9b884fb-13dc-404e-bb89-e02b426e1f13", "PasvormSponningAx");
            BestaatEigenschapOnderdeel(meldingen, "a1732679-042c-4396-8d27-2a7e83421083", "PasvormSponningAy");
            BestaatEigenschapOnderdeel(meldingen, "b6dee696-7a00-4ecf-aad1-353dcab9810b", "PasvormSponningB");
            BestaatEigenschapOnderdeel(meldingen, "50072723-b093-442f-8252-3efb8bad40fb", "PasvormSponningBType");
            BestaatEigenschapOnderdeel(meldingen, "1697ca24-491b-415b-b84e-704beee93993", "PasvormSponningBx");
            BestaatEigenschapOnderdeel(meldingen, "f9b28039-d23a-46b3-90d5-91ef56f9d4b8", "PasvormSponningBy");
            BestaatEigenschapOnderdeel(meldingen, "4812f8fb-ac26-4270-9e41-4f13395838a8", "PasvormGat");
            BestaatEigenschapOnderdeel(meldingen, "3df37c05-c824-4c10-945d-38563f598259", "PasvormGatType");
            BestaatEigenschapOnderdeel(meldingen, "4043a03b-be6f-4446-907e-8e41a075af01", "PasvormGatX");
            BestaatEigenschapOnderdeel(meldingen, "a941c14a-0701-4ac2-89c3-07403dbd2d1b", "PasvormGatY");
        }

        /// <summary>
        /// Checks four bouwobject records, each reported with the label Bouwobject.
        /// </summary>
        private static void BasisBouwobjectenAanwezig(List<string> meldingen)
        {
            BestaatBouwobject(meldingen, "b236a044-c86a-482c-9d58-044f7a7bbf7c", "Bouwdeel | Kozijn");

            BestaatBouwobject(meldingen, "74935097-3ec8-4f03-9332-cfa2ca956f6e", "Onderdeel | Vulling met frame");
            BestaatBouwobject(meldingen, "644b8de2-4daf-4b12-86e1-7cdd06f29c37", "Onderdeel | Enkel glas");
            BestaatBouwobject(meldingen, "4ef043e7-b254-489a-b131-966658f91aac", "Onderdeel | Dubbel glas");
        }

        /// <summary>
        /// These wrappers only fix the type label, so each id list above passes just the id and the
        /// description.
        /// </summary>
        private static void BestaatDeelobject(List<string> meldingen, string id, string omschrijving)
        {
            BestaatObject(meldingen, "Deelobject", id, omschrijving);
        }

        private static void BestaatBouwobject(List<string> meldingen, string id, string omschrijving)
        {
            BestaatObject(meldingen, "Bouwobject", id, omschrijving);
        }

        private static void BestaatEigenschapOnderdeel(List<string> meldingen, string id, string omschrijving)
        {
            BestaatEigenschap(meldingen, "Eigenschap (onderdeel)", id, omschrijving);
        }

        /// <summary>
        /// Message example: type Eigenschap (onderdeel), an id and the description PasvormGat give
        /// "Eigenschap (onderdeel) &lt;id&gt; bestaat niet. Bedoeld voor PasvormGat."
        /// </summary>
        private static void BestaatEigenschap(List<string> meldingen, string type, string id, string omschrijving)
        {
            // new Guid(id) throws for text that is not in GUID form, and that exception leaves
            // BasisObjectenAanwezig before the list is returned; every id here is written in the
            // standard hyphenated form.
            if (!DhDbItem.Bestaat(new System.Guid(id), Zoektocht.DBProjectID))
            {
                meldingen.Add(string.Format("{0} {1} bestaat niet. Bedoeld voor {2}.", type, id, omschrijving));
            }
        }

        /// <summary>
        /// Same as BestaatEigenschap but looked up through DhDbAlgObject. Both search within
        /// Zoektocht.DBProjectID as it is at call time, so the result depends on which project is
        /// set when the check runs.
        /// </summary>
        private static void BestaatObject(List<string> meldingen, string type, string id, string omschrijving)
        {
            if (!DhDbAlgObject.Bestaat(new System.Guid(id), Zoektocht.DBProjectID))
            {
                meldingen.Add(string.Format("{0} {1} bestaat niet. Bedoeld voor {2}.", type, id, omschrijving));
            }
        }
    }
}
