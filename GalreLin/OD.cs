/*
 * Holds a catalogue of named Guid constants as static readonly fields, parsed from strings when
 * the type is first used. The public constructor sets nothing, so a KNKM-style static read such as
 * OD.Deurbel is all a caller needs. Several pairs of names share one value, so equality checks,
 * hash sets and dictionary keys treat each pair as a single identifier. Any code that must tell a
 * pair apart has to do so by something other than the Guid.
 */
using System;
namespace GalreLin
{
	public class OD
	{
        public OD()
        {
        }
        /// <summary>
        /// A malformed string in any initializer here would make the Guid constructor throw during
        /// type initialization, after which every access to OD fails with
        /// TypeInitializationException.
        /// </summary>
        public static readonly System.Guid WandMetselwerk = new System.Guid("22afb6c7-dd87-4860-9218-bd05620ebcb2");
        public static readonly System.Guid PannendakAfwerking = new System.Guid("63534175-9f7d-4848-866c-2de5e5f074ed");
        public static readonly System.Guid ZijAansluitingKozijn = new System.Guid("7f8b0c17-2803-4628-86c2-1948883e9059");
        public static readonly System.Guid BovenAansluitingKozijn = new System.Guid("e219770e-c5ac-4c41-8f84-1eccc932de3a");
        public static readonly System.Guid OnderAansluitingKozijn = new System.Guid("50850712-7236-41b9-a0c0-00e0c18d5c04");
        public static readonly System.Guid AlleenGatAansluitingKozijn = new System.Guid("f40f940e-13c4-4bd3-aca7-bc7705f13617");
        public static readonly System.Guid Deurbel = new System.Guid("5e652122-c6fe-4df0-abb8-007714af855f");
        public static readonly System.Guid VloerAfwerkingParketHout = new System.Guid("4252496e-3492-4881-b37c-6e1a42060d4e");
        public static readonly System.Guid VloerAfwerkingLaminaatHdf = new System.Guid("c5695190-1d54-44c1-b48c-8e30318cd736");
        public static readonly System.Guid WandToiletmetBril = new System.Guid("83d2dd8f-33d9-4836-b230-6962389b84b3");
        public static readonly System.Guid DouchemengkraanThermostaatMetDouchegarnituur = new System.Guid("44a2fb4a-c3c3-4057-97aa-3cbfe28280bf");
        public static readonly System.Guid SchoorsteenPrefab = new System.Guid("e10fc652-b094-4c43-bb6d-450a9667d0ba");
        public static readonly System.Guid RookgasDoorvoerelementTweepijps = new System.Guid("9ac583a7-18d1-4381-829f-f30fa5f53bed");
        public static readonly System.Guid RookgasDoorvoerelementDubbelwandigPlatteKop = new System.Guid("532a6e62-ac87-4b64-b9dc-0fae2c2a9334");
        public static readonly System.Guid DoorvoerpanIncl_doorvoerNelskampFinkenbergerBetonpanHV125ISO = new System.Guid("ef7a7c5e-7c1a-4dfd-b68b-33603fef24bb");
        public static readonly System.Guid PVPaneelMultikristallijnSiliciumGeplaatstVanaf2018 = new System.Guid("e7ce17f3-14ef-4455-92cc-2d89f17a1ad2");
        public static readonly System.Guid PVTPaneelVlakkePlaatMetAfdekkingAmorfSiliciumAmorf55 = new System.Guid("25b1fe0e-d561-4894-ae19-c590f4665104");
        /// <summary>
        /// PaneelverdelingVoorPVSysteem is distinct from the two Berekend values that follow.
        /// </summary>
        public static readonly System.Guid PaneelverdelingVoorPVSysteem = new System.Guid("343b8883-cf32-49ce-8bc1-d93938f401b0");
        /// <summary>
        /// PaneelverdelingBerekendVoorPVSysteem and PaneelverdelingBerekendVoorPVTSysteem hold the
        /// same value, so comparing against either name matches both.
        /// </summary>
        public static readonly System.Guid PaneelverdelingBerekendVoorPVSysteem = new System.Guid("a144adf9-c98d-426d-8bda-39791f65ed64");
        public static readonly System.Guid PaneelverdelingBerekendVoorPVTSysteem = new System.Guid("a144adf9-c98d-426d-8bda-39791f65ed64");

        /// <summary>
        /// The Balustradezijde and Gevelzijde balcony slab names share one value;
        /// BalkonplaatVrijeVorm is distinct from both.
        /// </summary>
        public static readonly System.Guid BalkonplaatPrefabPlaatAfvoerBalustradezijde = new System.Guid("af6bab4e-d0a7-43a7-8188-54d6222b0dad");
        public static readonly System.Guid BalkonplaatPrefabPlaatAfvoerGevelzijde = new System.Guid("af6bab4e-d0a7-43a7-8188-54d6222b0dad");
        public static readonly System.Guid BalkonplaatVrijeVorm = new System.Guid("5eca5279-9198-4838-a9c2-02590725b278");
        public static readonly System.Guid OnderdeelObjectGeen = new System.Guid("e887f4a0-bdfa-4f41-ace5-d487d372ff8b");
        /// <summary>
        /// SchoorsteenFrameSchoorsteenOpNokMidden and SchoorsteenFrameSchoorsteenInDakvlak are
        /// distinct, while the Links and Rechts variants share one value and cannot be told apart
        /// by Guid.
        /// </summary>
        public static readonly System.Guid SchoorsteenFrameSchoorsteenOpNokMidden = new System.Guid("5cd52964-9361-4c72-b603-cb44ad85087e");
        public static readonly System.Guid SchoorsteenFrameSchoorsteenInDakvlak = new System.Guid("68eb0780-7f2a-4b1c-9f69-a29a857d7896");
        public static readonly System.Guid SchoorsteenFrameSchoorsteenOpNokKopgevelLinks = new System.Guid("115965f1-d1c0-4eb8-af8a-45a356c54da7");
        public static readonly System.Guid SchoorsteenFrameSchoorsteenOpNokKopgevelRechts = new System.Guid("115965f1-d1c0-4eb8-af8a-45a356c54da7");
        public static readonly System.Guid PenantBaksteen = new System.Guid("27974c75-28cf-4765-ab61-1e41ef8ad38e");
        public static readonly System.Guid ZonnepaneelMontageframePlatDak = new System.Guid("3039513e-d15a-4879-8c2a-904c68203215");
        /// <summary>
        /// KnoopFunderingBeganeGrondvloer and KnoopFunderingGevel hold distinct values.
        /// </summary>
        public static readonly System.Guid KnoopFunderingBeganeGrondvloer = new System.Guid("8dc6c5f0-b9ab-4d6d-85aa-c1e12d0c4a42");
        public static readonly System.Guid KnoopFunderingGevel = new System.Guid("4f0ababe-3af2-4dc7-bba3-d505c0d92c08");
        public static readonly System.Guid CvCombiketelCW4 = new System.Guid("057d439d-52d2-4d16-a543-53270df05969");
        public static readonly System.Guid NTA8800DistributieSysteemTweepijpsSysteem = new System.Guid("f3636a65-abd6-4ae7-b2b7-b9ed9c8a50ab");
        public static readonly System.Guid CvLeidingBuis = new System.Guid("fe373d0f-dd40-4a9d-9402-5f6cc0500aa6");
        public static readonly System.Guid DistributiesysteemTapwaterIndividueelTapwater = new System.Guid("5dbef2f3-ec4a-4282-9c39-8b71a33cf5c2");
        public static readonly System.Guid AanvoerleidingBuis = new System.Guid("2986620a-6413-4d1d-a840-dbe2aec6726f");
        public static readonly System.Guid AfgiftesysteemVerwarming = new System.Guid("7da28804-af2d-4f95-8cf7-4c95afd07d68");
        /// <summary>
        /// AfgiftesysteemVerwarming and AfgiftesysteemTapwater hold distinct values, as do the two
        /// distribution system entries above.
        /// </summary>
        public static readonly System.Guid AfgiftesysteemTapwater = new System.Guid("06ff1983-ac9a-4ad3-b472-fea4e533a8ed");
    }
}
