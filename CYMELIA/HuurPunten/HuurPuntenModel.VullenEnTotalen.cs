/*
 * Builds a Dutch rental points assessment for one dwelling and derives a maximum rent from it.
 * VulModel fills each section object (rooms, heating, energy label, kitchen, sanitary, outdoor
 * space and so on) with defaults and with values read either from an opened building model or,
 * without one, from GebouwModelData. VerwerkWuids then adds kitchen and sanitary features
 * recognised from the sub-object names of the given WUIDs. The fill steps run in a fixed order
 * because later ones read lists that earlier ones built, so VulModel must run before any computing
 * method. BepaalTotaalAantalHuurpunten has each scored section compute its own points and sums
 * them with special rounding, and BepaalMaximaleHuurprijs maps that total onto a price table
 * parsed once from a constant string.
 */
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System;
using LorsaLin;
using DhGebouwModel;
using Common.Logging;
using GalreLin;

namespace CYMELIA.HuurPunten
{
	/// <summary>
	/// Keeps all section objects as shared state: the Vul methods create them, VerwerkWuids adds to
	/// Keuken and Sanitair, the BerekenPunten calls score them, and MaakSleutel reads them back
	/// out.
	/// </summary>
	public class HuurPuntenModel
	{
		#region private fields

		/// <summary>
		/// Space-separated pairs of a point count and a price that uses a decimal comma, read two
		/// tokens at a time by LeesMaximaleHuurPrijzen; for example "40 194,91" becomes key 40 with
		/// value 194.91. The pairs do not have to be in key order, but a key that appears twice
		/// would make Dictionary.Add throw.
		/// </summary>
		private const string cMaximaleHuurprijsgrenzen = "40 194,91 82 400,41 124 625,02 166 849,59 208 1074,18 " +
			"41 199,78 83 405,76 125 630,36 167 854,92 209 1079,52 42 204,64 84 411,09 126 635,69 168 860,26 210 1084,89 " +
			"43 209,52 85 416,47 127 641,04 169 865,65 211 1090,21 44 214,38 86 421,81 128 646,43 170 870,98 212 1095,56 " +
			"45 219,24 87 427,14 129 651,72 171 876,32 213 1100,91 46 224,14 88 432,50 130 657,09 172 881,66 214 1106,25 " +
			"47 228,99 89 437,83 131 662,44 173 887,03 215 1111,60 48 233,88 90 443,20 132 667,77 174 892,35 216 1116,94 " +
			"49 238,75 91 448,53 133 673,14 175 897,71 217 1122,30 50 243,62 92 453,87 134 678,47 176 903,05 218 1127,63 " +
			"51 248,46 93 459,24 135 683,84 177 908,40 219 1132,99 52 253,36 94 464,57 136 689,15 178 913,76 220 1138,36 " +
			"53 258,21 95 469,92 137 694,52 179 919,10 221 1143,67 54 263,10 96 475,27 138 699,88 180 924,42 222 1149,03 " +
			"55 267,96 97 480,64 139 705,20 181 929,81 223 1154,38 56 272,87 98 485,97 140 710,55 182 935,15 224 1159,73 " +
			"57 277,68 99 491,33 141 715,92 183 940,48 225 1165,06 58 282,56 100 496,67 142 721,24 184 945,81 226 1170,42 " +
			"59 287,46 101 502,01 143 726,58 185 951,19 227 1175,77 60 292,33 102 507,34 144 731,95 186 956,54 228 1181,12 " +
			"61 297,17 103 512,70 145 737,31 187 961,87 229 1186,48 62 302,06 104 518,06 146 742,64 188 967,24 230 1191,81 " +
			"63 306,91 105 523,38 147 748,00 189 972,57 231 1197,15 64 311,80 106 528,75 148 753,34 190 977,92 232 1202,51 " +
			"65 316,66 107 534,09 149 758,69 191 983,28 233 1207,85 66 321,55 108 539,43 150 764,03 192 988,61 234 1213,18 " +
			"67 326,42 109 544,79 151 769,37 193 993,97 235 1218,55 68 331,27 110 550,14 152 774,71 194 999,33 236 1223,89 " +
			"69 336,13 111 555,50 153 780,06 195 1004,67 237 1229,24 70 341,00 112 560,83 154 785,41 196 1009,99 238 1234,57 " +
			"71 345,88 113 566,17 155 790,76 197 1015,35 239 1239,94 72 350,77 114 571,54 156 796,09 198 1020,71 240 1245,28 " +
			"73 355,61 115 576,89 157 801,48 199 1026,03 241 1250,63 74 360,50 116 582,22 158 806,79 200 1031,40 242 1255,99 " +
			"75 365,36 117 587,57 159 812,17 201 1036,73 243 1261,32 76 370,25 118 592,90 160 817,50 202 1042,08 244 1266,68 " +
			"77 375,10 119 598,25 161 822,84 203 1047,42 245 1272,03 78 380,00 120 603,60 162 828,21 204 1052,78 246 1277,37 " +
			"79 384,85 121 608,96 163 833,53 205 1058,13 247 1282,69 80 389,73 122 614,31 164 838,88 206 1063,47 248 1288,08 " +
			"81 395,06 123 619,65 165 844,24 207 1068,84 249 1293,40 250 1298,74";

		#endregion

		#region public properties

		/// <summary>
		/// Each section property is replaced with a new instance by its Vul method, so a reference
		/// taken before VulModel no longer belongs to the model after VulModel runs.
		/// </summary>
		public HuurPuntenUwGegevens UwGegevens { get; set; }

		public HuurPuntenVertrekken Vertrekken { get; set; }

		public HuurPuntenOverigeVertrekken OverigeRuimtes { get; set; }

		public HuurPuntenVerwarming Verwarming { get; set; }

		public HuurPuntenEnergielabel Energielabel { get; set; }

		public HuurPuntenBouwjaar Bouwjaar { get; set; }

		public HuurPuntenKeuken Keuken { get; set; }

		public HuurPuntenSanitair Sanitair { get; set; }

		public HuurPuntenVoorzieningenGehandicapten VoorzieningenGehandicapten { get; set; }

		public HuurPuntenBuitenruimte Buitenruimte { get; set; }

		public HuurPuntenWOZwaarde WOZwaarde { get; set; }

		public HuurPuntenRenovatie Renovatie { get; set; }

		public HuurPuntenZorgwoning Zorgwoning { get; set; }

		public HuurPuntenRijksmonument Rijksmonument { get; set; }

		public HuurPuntenSoortWoning SoortWoning { get; set; }

		// Kan eventueel gebruikt worden om te laten zien hoeveel punten je voorlopig hebt.
		public int SubTotaal { get; set; }

		/// <summary>
		/// Set by BepaalTotaalAantalHuurpunten, and then clamped to the price table's key range by
		/// BepaalMaximaleHuurprijs.
		/// </summary>
		public int TotaalAantalPunten { get; set; }

		/// <summary>
		/// Keeps its previous value when the clamped total is not a key in the table, because
		/// BepaalMaximaleHuurprijs only assigns it on a hit.
		/// </summary>
		public decimal MaximaleHuurPrijs { get; set; }

		/// <summary>
		/// Returns -1 until the price table has been loaded, and only BepaalMaximaleHuurprijs loads
		/// it.
		/// </summary>
		public int MinimumAantalPunten
		{
			get
			{
				if (this.MaximaleHuurPrijzenPerPunten.Keys.Count > 0)
					return this.MaximaleHuurPrijzenPerPunten.Keys.Min();

				return -1;
			}
		}

		/// <summary>
		/// Like MinimumAantalPunten, this returns -1 before the first BepaalMaximaleHuurprijs call.
		/// </summary>
		public int MaximumAantalPunten
		{
			get
			{
				if (this.MaximaleHuurPrijzenPerPunten.Keys.Count > 0)
					return this.MaximaleHuurPrijzenPerPunten.Keys.Max();

				return -1;
			}
		}

		#endregion

		#region private properties

		/// <summary>
		/// This is the source for every model-based fill step; HeefGebouwModel decides whether it
		/// is used or whether the code falls back to GebouwModelData.
		/// </summary>
		private DhGebouwModel.DhGebouwModel GebouwModel { get; set; }

		/// <summary>
		/// Fallback room, heating and label data, read only when no opened building model is
		/// present.
		/// </summary>
		private HuurpuntenGebouwModelData GebouwModelData { get; set; }

		/// <summary>
		/// Maps a point total to its maximum rent. It is filled lazily, once, from
		/// cMaximaleHuurprijsgrenzen.
		/// </summary>
		private Dictionary<int, decimal> MaximaleHuurPrijzenPerPunten = new Dictionary<int, decimal>();

		#endregion

		#region private methodes

		/// <summary>
		/// True only for a non-null model that reports itself as opened; a model that exists but is
		/// not opened is treated like no model at all.
		/// </summary>
		private bool HeefGebouwModel()
		{
			return GebouwModel != null && GebouwModel.HeeftModelGeopend;
		}

		#endregion
		#region public methodes

		public void VulModel(DhGebouwModel.DhGebouwModel gebouwModel, List<WuidInformatie> wuidInformatie, DhGebouwModel.DhInstantiesModel instantiesmodel)
		{
			// Passes an empty energy label, so VulEnergielabel will try to compute one from the
			// opened model.
			this.VulModel(gebouwModel, wuidInformatie, string.Empty, instantiesmodel);
		}

		public void VulModel(List<string> HuurPuntenCachedData, List<WuidInformatie> wuidInformatie, DhGebouwModel.DhInstantiesModel instantiesmodel)
		{
			// First fills every section with defaults from a fresh building model and an empty
			// WUID list, so each section object exists before the cached strings are applied to
			// it.
			VulModel(new DhGebouwModel.DhGebouwModel(), new List<WuidInformatie>(), instantiesmodel);
			SoortWoning.VulVanuitCache(HuurPuntenCachedData);
			Vertrekken.VulVanuitCache(HuurPuntenCachedData);
			OverigeRuimtes.VulVanuitCache(HuurPuntenCachedData);
			Verwarming.VulVanuitCache(HuurPuntenCachedData);
			// VulVerwarming replaces Verwarming with a new object whose heated-room counts come
			// from the cached Vertrekken and OverigeRuimtes lists just loaded. The call on the
			// next line then re-applies the cached heating settings onto that new object.
			VulVerwarming();
			Verwarming.VulVanuitCache(HuurPuntenCachedData);
			Energielabel.VulVanuitCache(HuurPuntenCachedData);
			Keuken.VulVanuitCache(HuurPuntenCachedData);
			Sanitair.VulVanuitCache(HuurPuntenCachedData);
			Buitenruimte.VulVanuitCache(HuurPuntenCachedData);
			WOZwaarde.VulVanuitCache(HuurPuntenCachedData);
		}

		public void VulModel(DhGebouwModel.DhGebouwModel gebouwModel, List<WuidInformatie> wuidInformatie, string energieLabel, DhGebouwModel.DhInstantiesModel instantiesmodel)
		{
			this.GebouwModel = gebouwModel;
			// With an opened model, the fallback data is cleared so every fill step reads from the
			// model alone.
			if (HeefGebouwModel())
				this.GebouwModelData = null;

			// This list is empty when no opened model with a building object is present, so the
			// room-based fill steps then add nothing from the model.
			var RelevanteRuimtes = this.VerzamelRelevanteRuimtes();

			this.VulUwGegevens();
			this.VulSoortWoning();
			// Must run before VulVertrekken, because VulVertrekken adds small rooms and large
			// fixed cupboards to the OverigeRuimtes list that this step creates fresh.
			this.VulOverigeRuimtes(RelevanteRuimtes);
			this.VulVertrekken(RelevanteRuimtes);
			// Runs after both room steps because it counts the heated rooms in their lists.
			this.VulVerwarming();
			this.VulEnergielabel(energieLabel);
			// VulBouwjaar scores immediately, so it runs after the energy label has been set.
			this.VulBouwjaar();
			this.VulKeuken();
			this.VulSanitair();
			this.VulGehandicapten();
			this.VulBuitenruimte(RelevanteRuimtes);
			this.VulWOZwaarde();
			this.VulRenovatie();
			this.VulZorgwoning();
			this.VulRijksmonument();
			// Runs last: it clears and refills the lists that VulKeuken and VulSanitair created,
			// and sets a flag on the Verwarming object made by VulVerwarming.
			VerwerkWuids(wuidInformatie, instantiesmodel);
		}

		public void VerwerkWuids(List<WuidInformatie> wuidInformatie, DhGebouwModel.DhInstantiesModel instantiesmodel)
		{
			// Public entry point that applies the WUID rules to this model. It can be called again
			// after VulModel, because the feature lists are cleared before they are refilled.
			VerwerkWuids(this, wuidInformatie, instantiesmodel);
		}

		private void VerwerkWuids(HuurPuntenModel huurpuntenModel, List<WuidInformatie> wuidInformatie, DhGebouwModel.DhInstantiesModel instantiesmodel)
		{
			// Created on first need only, when a kitchen block or cupboard needs a property
			// lookup.
			ZoekController zoekController = null; // alleen initializeren indien dadwerkelijk nodig
			// The null guards run before the wuidInformatie check, so callers always get non-null
			// Keuken and Sanitair lists even when no WUIDs are given.
			if (huurpuntenModel.Keuken == null)
				huurpuntenModel.Keuken = new HuurPuntenKeuken();
			if (huurpuntenModel.Keuken.ExtraVoorzieningen == null)
				huurpuntenModel.Keuken.ExtraVoorzieningen = new List<HuurPuntenKeukenVoorzieningenEnum>();
			if (huurpuntenModel.Sanitair == null)
				huurpuntenModel.Sanitair = new HuurPuntenSanitair();
			if (huurpuntenModel.Sanitair.Voorzieningen1 == null)
				huurpuntenModel.Sanitair.Voorzieningen1 = new List<HuurPuntenSanitairVoorzieningen1Enum>();
			if (huurpuntenModel.Sanitair.ExtraVoorzieningen == null)
				huurpuntenModel.Sanitair.ExtraVoorzieningen = new List<HuurPuntenSanitairExtraVoorzieningen1Enum>();

			// A null list leaves the existing features and LengteAanrecht untouched, while an
			// empty list clears the features and sets LengteAanrecht to Kleiner_dan_1_meter.
			if (wuidInformatie == null)
				return;

			double aantalMeterKeukenAanrecht = 0;
			int AantalKastenOnder2X = 0, AantalKastenOnder1X = 0, AantalKastenBoven2X = 0, AantalKastenBoven1X = 0;

			// Clearing these lists keeps repeated calls from piling up features.
			// Sanitair.Voorzieningen2 and Verwarming.HuistelefoonMetVideo are not reset here.
			huurpuntenModel.Keuken.ExtraVoorzieningen.Clear();
			huurpuntenModel.Sanitair.Voorzieningen1.Clear();
			huurpuntenModel.Sanitair.ExtraVoorzieningen.Clear();

			// Each WUID is tested against every rule on its own, so one WUID can add several
			// features. For example, sub-objects oven, inbouw, combi and gas add both
			// Inbouw_oven_of_magnetron and Inbouw_combi_oven_magnetron. Several matching WUIDs add
			// duplicate entries. The bath rule scans the whole wuidInformatie list for a shower,
			// so every bath WUID sets the same Voorzieningen2 value.
			foreach (var wuidInfo in wuidInformatie)
			{
				// The string.Join is only built when trace logging is on.
				if (m_Logger.IsTraceEnabled)
				{
					m_Logger.TraceFormat("WUID objecten gevonden: {0}", string.Join(", ", wuidInfo.DeelObjecten));
				}

				// Both names must be present; either one alone does not set the flag.
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "intercom", "wandtelefoon met monitor" }))
				{
					huurpuntenModel.Verwarming.HuistelefoonMetVideo = true;
				}

				// keukenblok en elementen bepalen
				if (wuidInfo.DeelObjecten.Contains ("keukenblok hoekvorm") || wuidInfo.DeelObjecten.Contains ("keukenblok recht") || wuidInfo.DeelObjecten.Contains ("aanrechtblad"))
				{
					if (zoekController == null)
						zoekController = new ZoekController();

					// Adds the length of each kitchen block or counter top, treated as millimetres
					// further down. A missing or non-double property adds 0.
					aantalMeterKeukenAanrecht += GeefWuidEigenschapDouble(wuidInfo, "lengte", instantiesmodel, zoekController);
				}

				// op een of andere manier is het paneeltje blijkbaar niet herkenbaar als gedeelte van een keukenblok. Dit forceert het.
				if (wuidInfo.DeelObjecten.Contains("voor inbouwapparatuur"))
				{
					// Registers the WUID as an instance so its wall-segment sub-instances can be
					// inspected.
					DhObject.DhInstantie instantie;
					instantiesmodel.VoegWuidStringToe(wuidInfo.Wuid, out instantie);

					foreach (var item in instantiesmodel.GeefInstantieSubInstanties(instantie.ObjectId, DorviNo.DhDbKlasseEnum.DhDbWandSegment, "apparaat"))
					{
						var subinstantienamen = instantiesmodel.GeefInstantieDeelObjectNamen(item).ToList();

						// One Inbouw_oven_of_magnetron entry is added for each matching
						// sub-instance, so a panel holding two appliances adds two entries.
						if (subinstantienamen.Contains("voor inbouwapparatuur") && subinstantienamen.ContainsAny("magnetron, onderkast links openend", "magnetron, onderkast rechts openend", "magnetron, open ondervak", "oven, onderkast links openend", "oven, onderkast rechts openend", "oven, open ondervak"))
							huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_oven_of_magnetron);
					}
				}

				// "keukenapparaten" bepalen

				//inbouw oven met oven in de naam, klassiek
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "oven", "inbouw" }) && wuidInfo.DeelObjecten.ContainsAny(new[] { "gas", "elektrisch", "stoom" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_oven_of_magnetron);

				//inbouw combimagnetron
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "oven", "inbouw", "combi" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_combi_oven_magnetron);

				//inbouw magnetron met magnetron in de naam
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "magnetron", "inbouw" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_magnetron);

				//kookplaat opbouw in een keukenblok
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "kookplaat", "gas", "opbouw" }) || wuidInfo.DeelObjecten.ContainsAll(new[] { "kookplaat", "elektrisch", "opbouw" }) ||
					(wuidInfo.DeelObjecten.Contains("onderkast met kookplaat") && !wuidInfo.DeelObjecten.ContainsAny(new[] { "5 pits", "6 pits" })))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_kookplaat);

				//kookplaat opbouw in een keukenblok met 5 pits
				if ((wuidInfo.DeelObjecten.ContainsAll(new[] { "kookplaat", "opbouw" }) && wuidInfo.DeelObjecten.ContainsAny(new[] { "5 pits", "6 pits" })) ||
					(wuidInfo.DeelObjecten.Contains("onderkast met kookplaat") && wuidInfo.DeelObjecten.ContainsAny(new[] { "5 pits", "6 pits" })))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_kookplaat_5of6_pits);

				//kookplaat keramisch opbouw in een keukenblok
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "kookplaat", "keramisch", "opbouw" }) || wuidInfo.DeelObjecten.ContainsAll(new[] { "kookplaat", "inductie", "opbouw" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_kookplaat_keramisch);

				//inbouw afzuigkap
				if (wuidInfo.DeelObjecten.Contains("afzuigkap") && wuidInfo.DeelObjecten.ContainsAny(new[] { "geïntegreerd inbouw", "geïntegreerd onderbouw", "vlakscherm" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_afzuigkap);

				//inbouw luxe afzuigkap
				if (wuidInfo.DeelObjecten.Contains("afzuigkap") && wuidInfo.DeelObjecten.ContainsAny(new[] { "eiland", "wandschouw", "downdraft" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_luxe_afzuigkap_of_wasemkap);

				//inbouw koelkast
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "koelkast", "inbouw" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_koelkast);

				//vrieskist/-kast
				if (wuidInfo.DeelObjecten.ContainsAny(new[] { "vrieskast", "vriezer", "vrieskist" }) && wuidInfo.DeelObjecten.Contains("inbouw"))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_vrieskistkast);

				//inbouw koel-vriescombinatie
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "koel vries combinatie", "inbouw" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_koelvriescombinatie);

				//inbouw vaatwasser
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "vaatwasser", "inbouw" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Inbouw_vaatwasmachine);

				//luxe mengkraan
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "tapkraan", "mengkraan" }) && wuidInfo.DeelObjecten.ContainsAny(new[] { "design", "modern" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.luxe_mengkraan);

				//thermostatische mengkraan
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "tapkraan", "mengkraan, thermostaat" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Thermostatische_watermengkraan);

				//dubbele spoelbak
				if (wuidInfo.DeelObjecten.ContainsAll(new[] { "spoelbak", "dubbel" }))
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Dubbele_spoelbak);

				//keukenasten boven
				if (wuidInfo.DeelObjecten.Contains("keukenkast boven") && wuidInfo.DeelObjecten.ContainsAny(new[] { "bovenkast recht", "met planken", "met vitrinedeuren" }))
				{
					// An upper cupboard counts as double when its "type" property contains
					// "dubbel"; otherwise it is counted as single.
					if (zoekController == null)
						zoekController = new ZoekController();

					if (IsDubbeleKast(wuidInfo, instantiesmodel, zoekController))
						AantalKastenBoven2X++;
					else
						AantalKastenBoven1X++;
				}

				//keukenkasten onder
				if (wuidInfo.DeelObjecten.Contains("keukenkast onder") && wuidInfo.DeelObjecten.ContainsAny(new[] { "met deur", "met lades", "met planken", "met planken en lades" }))
				{
					// Lower cupboards are counted the same way as upper ones, but in their own
					// counters.
					if (zoekController == null)
						zoekController = new ZoekController();

					if (IsDubbeleKast(wuidInfo, instantiesmodel, zoekController))
						AantalKastenOnder2X++;
					else
						AantalKastenOnder1X++;
				}

				//aanwezigheid toiletpot
				if (wuidInfo.DeelObjecten.Contains("toiletpot") || wuidInfo.DeelObjecten.Contains("wandtoiletpot") || wuidInfo.DeelObjecten.Contains("toilet combinatie"))
					huurpuntenModel.Sanitair.Voorzieningen1.Add(HuurPuntenSanitairVoorzieningen1Enum.Toilet);

				//aanwezigheid wastafel/ bidet/ lavet
				if (wuidInfo.DeelObjecten.Contains("wasbak") || wuidInfo.DeelObjecten.Contains("wasbak inbouw") || wuidInfo.DeelObjecten.Contains("wasbak wandmontage") || 
					wuidInfo.DeelObjecten.Contains("fonteinbak wandmontage") || wuidInfo.DeelObjecten.Contains("wastafel compleet") || 
					wuidInfo.DeelObjecten.Contains("fonteinbak") || wuidInfo.DeelObjecten.Contains("fonteinbak opbouw"))
					huurpuntenModel.Sanitair.Voorzieningen1.Add(HuurPuntenSanitairVoorzieningen1Enum.WastafelBidetLavetFontein);

				//bad of douche
				if (wuidInfo.DeelObjecten.Contains("badkuip") || wuidInfo.DeelObjecten.Contains("bad"))
				{
					//check voor een afzonderlijke douche in 1 van de WUIDs
					if (wuidInformatie.Any(info => info.DeelObjecten.Contains("douchebak")
							|| info.DeelObjecten.Contains("douche")
							|| info.DeelObjecten.Contains("vloertegelwerk douchevloer")
							|| info.DeelObjecten.Contains("vloertegelwerk afschotaanduiding")))
						huurpuntenModel.Sanitair.Voorzieningen2 = HuurPuntenSanitairVoorzieningen2Enum.Bad_en_afzonderlijke_douche_in_1_vertrek;
					else
						huurpuntenModel.Sanitair.Voorzieningen2 = HuurPuntenSanitairVoorzieningen2Enum.Bad_met_of_zonder_douche;
				}

				//bubbelbad
				if (wuidInfo.DeelObjecten.Contains("jacuzzi"))
					huurpuntenModel.Sanitair.ExtraVoorzieningen.Add(HuurPuntenSanitairExtraVoorzieningen1Enum.Bubbelbad);

				//thermostatische watermengkraan
				if (wuidInfo.DeelObjecten.Contains("tapkraan") && wuidInfo.DeelObjecten.ContainsAny(new[] { "bad-douche mengkraan, thermostaat", "badmengkraan, thermostaat", "douchemengkraan, thermostaat" }))
					huurpuntenModel.Sanitair.ExtraVoorzieningen.Add(HuurPuntenSanitairExtraVoorzieningen1Enum.Thermostatische_watermengkraan);

				//designradiator, handdoekradiator
				if (wuidInfo.DeelObjecten.Contains("buisradiator"))
					huurpuntenModel.Sanitair.ExtraVoorzieningen.Add(HuurPuntenSanitairExtraVoorzieningen1Enum.Designradiator_handdoekenradiator);

				//wandclosetzwevendtoilet met inbouwreservoir (met het openlaten van na keus blijft dit FALSE)
				if (wuidInfo.DeelObjecten.ContainsAll(new []{"toilet combinatie", "wandtoilet combinatie"}) || wuidInfo.DeelObjecten.Contains("wandtoiletpot"))
					huurpuntenModel.Sanitair.ExtraVoorzieningen.Add(HuurPuntenSanitairExtraVoorzieningen1Enum.Wandclosetzwevendtoilet_met_inbouwreservoir);
			}

			// omdat het geasocieerd WUIDs en dus 2 frames van keukenkasten kan hebben
			if (AantalKastenOnder1X + AantalKastenOnder2X > 3)
			{
				// Only cupboards beyond the first three become extra features, and singles use up
				// those three first. For 1X=5 and 2X=1, two single extras and one double extra are
				// added. For 1X=2 and 2X=4, this value is -1, so the doubles drop to 3 and three
				// double extras are added.
				int teVerwijderenKastenOnder1X = AantalKastenOnder1X - 3;
				int echteAantalKastenOnder2X = AantalKastenOnder2X;
				if (teVerwijderenKastenOnder1X < 0)
					echteAantalKastenOnder2X += teVerwijderenKastenOnder1X;

				for (int i = 0; i < teVerwijderenKastenOnder1X; i++)
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Extra_enkele_kast);
				for (int i = 0; i < echteAantalKastenOnder2X; i++)
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Extra_dubbele_kast);
			}

			if (AantalKastenBoven1X + AantalKastenBoven2X > 3)
			{
				// Same rule as for lower cupboards. For example, 1X=1 and 2X=3 gives -2 here, so
				// one double extra is added.
				int teVerwijderenKastenBoven1X = AantalKastenBoven1X - 3;
				int echteAantalKastenBoven2X = AantalKastenBoven2X;
				if (teVerwijderenKastenBoven1X < 0)
					echteAantalKastenBoven2X += teVerwijderenKastenBoven1X;

				for (int i = 0; i < teVerwijderenKastenBoven1X; i++)
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Extra_enkele_kast);
				for (int i = 0; i < echteAantalKastenBoven2X; i++)
					huurpuntenModel.Keuken.ExtraVoorzieningen.Add(HuurPuntenKeukenVoorzieningenEnum.Extra_dubbele_kast);
			}

			// bepaal lengte van aanrecht (in mm)
			var lengteAanrecht = aantalMeterKeukenAanrecht >= 2000 ? HuurPuntenKeukenLengteAanrechtEnum.Een_meter_en_langer :
											(aantalMeterKeukenAanrecht >= 1000 ? HuurPuntenKeukenLengteAanrechtEnum.Een_tot_2_meter : HuurPuntenKeukenLengteAanrechtEnum.Kleiner_dan_1_meter);
			// Overrides the default from VulKeuken with thresholds at 1000 and 2000 millimetres.
			// For blocks of 1200 and 900, the total is 2100, which gives Een_meter_en_langer. With
			// no kitchen WUIDs the total is 0, which gives Kleiner_dan_1_meter.
			huurpuntenModel.Keuken.LengteAanrecht = lengteAanrecht;
		}

		/// <summary>
		/// The match is case-insensitive on the string form of the "type" property. A missing item
		/// or a null value counts as single.
		/// </summary>
		private bool IsDubbeleKast(WuidInformatie wuidInfo, DhGebouwModel.DhInstantiesModel instantiesmodel, ZoekController zoekController)
		{
			var eigenschap = GeefWuidEigenschap(wuidInfo, "type", instantiesmodel, zoekController);
			return eigenschap != null && eigenschap.Waarde != null && eigenschap.Waarde.ToString().ToLower().Contains("dubbel");
		}

		private DhObject.DhInstantie RepareerInstantieIndienNodigTijdelijk(DhObject.DhInstantie instantie, string WUID, ZoekController zoekController, DhGebouwModel.DhInstantiesModel model)
		{
			// Completes the instance found for the WUID and applies the plus filter before its
			// items are read.
			WuidInstantieerder instantieerder = new WuidInstantieerder();
			var wuid = instantieerder.HerstelIncompleteInstantie(instantie, WUID, model, zoekController);

			InstantieManager.PasPlusfilterToe(wuid, false);

			return wuid;
		}

		/// <summary>
		/// Returns 0 unless the property exists and holds a boxed double, so integer or string
		/// values are ignored.
		/// </summary>
		private double GeefWuidEigenschapDouble(WuidInformatie wuidInfo, string v, DhGebouwModel.DhInstantiesModel instantiesmodel, ZoekController zoekController)
		{
			var ontstane_lijst = GeefWuidEigenschap(wuidInfo, v, instantiesmodel, zoekController);
			if (ontstane_lijst != null)
			{
				object waarde = ontstane_lijst.Waarde;
				if (waarde is double)
					return (double)waarde;
			}
			return 0;
		}

		private DhObject.DhItem GeefWuidEigenschap(WuidInformatie wuidInfo, string v, DhGebouwModel.DhInstantiesModel instantiesmodel, ZoekController zoekController)
		{
			DhObject.DhInstantie instantie;
			// A non-empty result list from registering the WUID is treated as failure, so no
			// property is returned.
			var lijst = instantiesmodel.VoegWuidStringToe(wuidInfo.Wuid, out instantie);
			if (lijst.Count != 0)
				return null;
			var value = RepareerInstantieIndienNodigTijdelijk(instantie, wuidInfo.Wuid, zoekController, instantiesmodel);
			if (value == null)
				return null;
			return value.Items[v];
		}

		public decimal BepaalMaximaleHuurprijs()
		{
			// The table is parsed only on the first call, and the points are recomputed on every
			// call.
			LeesMaximaleHuurPrijzen();
			this.BerekenPunten();

			// check of opgegeven aantal punten in tabel bestaat
			if (this.TotaalAantalPunten < this.MaximaleHuurPrijzenPerPunten.Keys.Min())
				this.TotaalAantalPunten = this.MaximaleHuurPrijzenPerPunten.Keys.Min();
			else if (this.TotaalAantalPunten > this.MaximaleHuurPrijzenPerPunten.Keys.Max())
				this.TotaalAantalPunten = this.MaximaleHuurPrijzenPerPunten.Keys.Max();

			if (MaximaleHuurPrijzenPerPunten.ContainsKey(TotaalAantalPunten))
				MaximaleHuurPrijs = MaximaleHuurPrijzenPerPunten[TotaalAantalPunten];

			// Applies a 15 percent uplift only when the dwelling is explicitly marked as a
			// protected townscape and explicitly not a national monument. For 100 points, 496.67
			// becomes 571.1705. A null in either flag skips the uplift. The value is read fresh
			// from the table on every call, so the uplift does not compound.
			if (Rijksmonument.WoningIsBeschermdGezicht != null)
				if (Rijksmonument.WoningIsBeschermdGezicht.Value == true)
					if (Rijksmonument.WoningIsRijksmonument != null)
						if (Rijksmonument.WoningIsRijksmonument.Value == false)
							MaximaleHuurPrijs *= (decimal)1.15;
			
			return MaximaleHuurPrijs;
		}

		public int BepaalTotaalAantalHuurpunten()
		{
			// Each scored section computes its points with the whole model passed in; the totals
			// are read afterwards.
			this.Vertrekken.BerekenPunten(this);
			this.OverigeRuimtes.BerekenPunten(this);
			this.Verwarming.BerekenPunten(this);
			// Only one of energy label and construction year is scored and summed, chosen by
			// whether a label value is set.
			if (this.Energielabel.Energielabel != null)
				this.Energielabel.BerekenPunten(this);
			else
				this.Bouwjaar.BerekenPunten(this);
			this.Keuken.BerekenPunten(this);
			this.Sanitair.BerekenPunten(this);
			this.VoorzieningenGehandicapten.BerekenPunten(this);
			this.Buitenruimte.BerekenPunten(this);
			this.WOZwaarde.BerekenPunten(this);
			this.Renovatie.BerekenPunten(this);

			double tempTotaal = 0;
			tempTotaal += this.Vertrekken.TotaalAantalPunten;
			tempTotaal += this.OverigeRuimtes.TotaalAantalPunten;
			tempTotaal += this.Verwarming.TotaalAantalPunten;
			if (this.Energielabel.Energielabel != null)
				tempTotaal += this.Energielabel.TotaalAantalPunten;
			else
				tempTotaal += this.Bouwjaar.TotaalAantalPunten;
			tempTotaal += this.Keuken.TotaalAantalPunten;
			tempTotaal += this.Sanitair.TotaalAantalPunten;
			tempTotaal += this.VoorzieningenGehandicapten.TotaalAantalPunten;
			tempTotaal += this.Buitenruimte.TotaalAantalPunten;
			// speciale afronding voor de WOZwaarde
			tempTotaal += (int)Math.Round(this.WOZwaarde.TotaalAantalPunten + 0.01);
			tempTotaal += this.Renovatie.TotaalAantalPunten;

			// The subtotal covers all sections except care-home and monument points. SoortWoning
			// and UwGegevens add no points.
			this.SubTotaal = (int)Math.Round(tempTotaal + 0.01);

			// The model's total already holds the rounded subtotal when Zorgwoning computes, and
			// Zorgwoning gets the unrounded sum through its own SubTotaal.
			this.TotaalAantalPunten = this.SubTotaal;
			this.Zorgwoning.SubTotaal = tempTotaal;
			this.Zorgwoning.BerekenPunten(this);
			tempTotaal = this.Zorgwoning.TotaalAantalPunten;
			this.TotaalAantalPunten += (int)Math.Round(tempTotaal + 0.01);

			// Rijksmonument computes after care-home points have been added to TotaalAantalPunten.
			this.Rijksmonument.BerekenPunten(this);
			tempTotaal = this.Rijksmonument.TotaalAantalPunten;
			this.TotaalAantalPunten += (int)Math.Round(tempTotaal + 0.01);

			return this.TotaalAantalPunten;
		}

		/// <summary>
		/// Concatenates each section's strings in a fixed order, with both energy label and
		/// construction year included, so equal section states give equal lists.
		/// </summary>
		public List<string> MaakSleutel()
		{
			var result = new List<string>();

			result.AddRange(this.Vertrekken.MaakSleutel());
			result.AddRange(this.OverigeRuimtes.MaakSleutel());
			result.AddRange(this.Verwarming.MaakSleutel());
			result.AddRange(this.Energielabel.MaakSleutel());
			result.AddRange(this.Bouwjaar.MaakSleutel());
			result.AddRange(this.Keuken.MaakSleutel());
			result.AddRange(this.Sanitair.MaakSleutel());
			result.AddRange(this.VoorzieningenGehandicapten.MaakSleutel());
			result.AddRange(this.Buitenruimte.MaakSleutel());
			result.AddRange(this.WOZwaarde.MaakSleutel());
			result.AddRange(this.Renovatie.MaakSleutel());
			result.AddRange(this.Zorgwoning.MaakSleutel());
			result.AddRange(this.Rijksmonument.MaakSleutel());

			return result;
		}

		#endregion

		#region private methodes

		/// <summary>
		/// Initialiseert de list van punten bij maximale huurprijs.
		/// </summary>
		private void LeesMaximaleHuurPrijzen()
		{
			// Returns early once filled, so parsing happens once per model instance.
			if (MaximaleHuurPrijzenPerPunten.Count > 0)
				return;

			string[] values = HuurPuntenModel.cMaximaleHuurprijsgrenzen.Split(' ');

			// GetUpperBound gives Length minus 1. With an even token count, i stops at the last
			// pair's first token, so every pair is read.
			for (int i = 0; i < values.GetUpperBound(0); i += 2)
			{
				int punten = int.Parse(values[i]);
				// Swapping the comma for a dot and parsing with the invariant culture makes the
				// result independent of the machine's culture.
				decimal maximaleHuurPrijs = decimal.Parse(values[i + 1].Replace(',', '.'), CultureInfo.InvariantCulture);

				MaximaleHuurPrijzenPerPunten.Add(punten, maximaleHuurPrijs);
			}
		}

		/// <summary>
		/// Always replaces UwGegevens with fixed literal contact details, whatever the building
		/// model holds.
		/// </summary>
		private void VulUwGegevens()
		{
			// In een oude huurpuntencalculator saved staan deze nog, maar ze worden niet meer gebruikt.
			// Bij de oude huurpuntencalculator staan deze gegevens altijd in het model (huurder heeft ze zelf moeten invullen)
			// Bij calculator heeft een gemeente ongeveer hetzelfde;
			// Bij de gemeente zijn alleen de persoonsgegevens afhankelijk van de huurder/verhuurder
			// De gegevens over de woning zijn hetzelfde
			this.UwGegevens = new HuurPuntenUwGegevens()
				{
					Indiener = HuurPuntenInvullerEnum.Huurder,
					Naam = "Voorbeeld Woningbouw",
					Straat = "Voorbeeldstraat",
					Huisnummer = "1",
					Postcode = "1234 AB",
					Woonplaats = "Voorbeeldstad",
					Telefoonnummer = "0031 (0)00 000 00 00"
				};
			// The initializer does not set the mobile number, so it is made an empty string here.
			if (this.UwGegevens.MobielTelefoonnummer == null)
				this.UwGegevens.MobielTelefoonnummer = "";
		}

		#region SoortWoning

		/// <summary>
		/// Starts from a terraced single-family dwelling. ZetSoortWoning then receives the
		/// "uitvoering" value, or an empty string when no building object or fallback data is
		/// present.
		/// </summary>
		private void VulSoortWoning()
		{
			this.SoortWoning = new HuurPuntenSoortWoning
					{
						SoortWoningType = HuurPuntenSoortWoningEnum.Eengezinswoning,
						SoortSubWoning = HuurPuntenSoortSubWoningEnum.Tussenwoning,
						TotaalAantalPunten = 0
					};

			string uitvoering = string.Empty;

			if (HeefGebouwModel())
			{
				var gebouw = GebouwModelDataExtractor.GeefGebouwObject(GebouwModel);
				if (gebouw != Guid.Empty)
					uitvoering = GebouwModel.GeefInstantieEigenschapWaarde<string>(gebouw, "uitvoering");
			}
			else if (this.GebouwModelData != null)
				uitvoering = this.GebouwModelData.Uitvoering;

			this.SoortWoning.ZetSoortWoning(uitvoering);
		}

		#endregion
		#region Vertrekken

		/// <summary>
		/// Rooms are split by area: a room of 4 m2 or more, or a sanitary room, becomes a vertrek;
		/// a room from 2 m2 up to 4 m2 becomes an overige ruimte; anything smaller is dropped.
		/// Rooms with no area are skipped entirely.
		/// </summary>
		private void VulVertrekken(List<Guid> alleRuimteIds)
		{
			this.Vertrekken = new HuurPuntenVertrekken
					{
						Vertrekken = new List<HuurPuntenVertrekOverigeRuimte>(),
						TotaalAantalPunten = 0
					};

			List<HuurPuntenVertrekOverigeRuimte> vasteKasten = new List<HuurPuntenVertrekOverigeRuimte>();

			foreach (var ruimteId in alleRuimteIds)
			{
				if (GebouwModelDataExtractor.IsVertrek(GebouwModel, ruimteId))
				{
					var naam = GebouwModel.GeefInstantieEigenschapWaarde<string>(ruimteId, Property.RoomName);
					HuurPuntenVertrekOverigeRuimte ruimte = new HuurPuntenVertrekOverigeRuimte
							{
								Naam = naam,
								AantalKasten = 0
							};
					// Area falls back from rental-points area to building-regulation area to floor
					// area; the first non-null value wins.
					var oppervlakte = GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, Property.RoomRentalPointsArea) ??
						GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, Property.RoomBuildingRegulationArea) ??
						GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, Property.RoomFloorArea);
					if (oppervlakte != null)
					{
						ruimte.Oppervlakte = oppervlakte;
						if (GebouwModelDataExtractor.GeefEigenschapVerwarmd(this.GebouwModel, ruimteId))
							ruimte.Verwarmd = true;

						// A bathroom that also has a toilet gets a penalty point on the room.
						if (GebouwModelDataExtractor.IsBadruimteMetToilet(GebouwModel, ruimteId))
							ruimte.Strafpunten = 1;

						// Fixed cupboards are held back until all rooms are known, so a cupboard
						// can join its room whatever the order of the rooms.
						if (naam.ToLower().StartsWith("vaste kast") || naam.ToLower().EndsWith("vaste kast"))
							vasteKasten.Add(ruimte);
						else
						{
							// als 'echt' vertrek (minimaal 4m2) of sanitaire ruimte
							if (ruimte.Oppervlakte >= 4 || GebouwModelDataExtractor.IsSanitaireRuimte(GebouwModel, ruimteId))
								this.Vertrekken.Vertrekken.Add(ruimte);
							// als 'overige ruimte', dat wil zeggen los van het vertrek dat ontsluit via deur- of poortopening
							else if (ruimte.Oppervlakte >= 2)
								this.OverigeRuimtes.OverigeRuimtes.Add(ruimte);
						}
					}
				}
			}

            foreach (var vasteKast in vasteKasten)
            {
				// A fixed cupboard of 2 m2 or more counts as an overige ruimte in its own right.
				if (vasteKast.Oppervlakte >= 2)
                {
					this.OverigeRuimtes.OverigeRuimtes.Add(vasteKast);
					continue;
				}

				// kijk of het een vertrek/zone is
				string RuimteNaam = string.Empty;
				// "vaste kast" is 10 characters long. For "Slaapkamer 1 - vaste kast", cutting
				// those and trimming spaces and dashes leaves "slaapkamer 1".
				if (vasteKast.Naam.ToLower().EndsWith("vaste kast"))
					RuimteNaam = vasteKast.Naam.Substring(0, vasteKast.Naam.Length - 10).TrimEnd(' ', '\t', '-').ToLower();
				else if (vasteKast.Naam.ToLower().StartsWith("vaste kast"))
					RuimteNaam = vasteKast.Naam.Substring(10).TrimStart(' ', '\t', '-').ToLower();

				// The match is case-insensitive on the full name. A cupboard whose room is not
				// found is dropped.
				HuurPuntenVertrekOverigeRuimte VertrekRuimte = this.Vertrekken.Vertrekken.Find(x => x.Naam.ToLower().Equals(RuimteNaam));
				if (VertrekRuimte != null)
                {
					// For a cupboard of 0.8 m2 and a room of 12 m2, the room becomes 12.8 m2 and
					// its cupboard count goes up by one.
					VertrekRuimte.Oppervlakte = VertrekRuimte.Oppervlakte + vasteKast.Oppervlakte;
					VertrekRuimte.AantalKasten++; // voor punten later
				}
			}

			// Als geen gebouwmodel
			if (!HeefGebouwModel() && GebouwModelData != null)
			{
				// Fallback rooms are all added as vertrekken, without the area split, and they get
				// a penalty when the name contains both "bad" and "toilet".
				foreach (var vertrek in GebouwModelData.Vertrekken)
				{
					HuurPuntenVertrekOverigeRuimte ruimte = new HuurPuntenVertrekOverigeRuimte { Naam = vertrek.Naam };
					ruimte.Oppervlakte = vertrek.Oppervlakte;
					if (ruimte.Naam.ToLower().Contains("bad") && ruimte.Naam.ToLower().Contains("toilet"))
						ruimte.Strafpunten = 1;
					ruimte.Verwarmd = vertrek.Verwarmd;
					this.Vertrekken.Vertrekken.Add(ruimte);
				}
			}
		}

		#endregion
		#region Overige ruimtes

		/// <summary>
		/// Only rooms of 2 m2 or more are kept. A room with no area keeps a null Oppervlakte, and
		/// the lifted comparison with null is false, so it is dropped.
		/// </summary>
		private void VulOverigeRuimtes(List<Guid> alleRuimteIds)
		{
			this.OverigeRuimtes = new HuurPuntenOverigeVertrekken
						{
							OverigeRuimtes = new List<HuurPuntenVertrekOverigeRuimte>(),
							TotaalAantalPunten = 0
						};

			foreach (var ruimteId in alleRuimteIds)
			{
				if (GebouwModelDataExtractor.IsOverigeRuimte(GebouwModel, ruimteId))
				{
					var naam = GebouwModel.GeefInstantieEigenschapWaarde<string>(ruimteId, "naam");
					HuurPuntenVertrekOverigeRuimte ruimte = new HuurPuntenVertrekOverigeRuimte { Naam = naam };
					var oppervlakte =
						GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, "huurpunten oppervlakte") ??
						GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, "bouwbesluit oppervlakte") ??
						GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, "vloeroppervlakte");
					if (oppervlakte != null)
						ruimte.Oppervlakte = oppervlakte;

					if (GebouwModelDataExtractor.GeefEigenschapVerwarmd(this.GebouwModel, ruimteId))
						ruimte.Verwarmd = true;

					if (ruimte.Oppervlakte >= 2)
						this.OverigeRuimtes.OverigeRuimtes.Add(ruimte);
				}
			}

			// Als geen gebouwmodel
			if (!HeefGebouwModel() && GebouwModelData != null)
			{
				foreach (var overigeRuimte in GebouwModelData.OverigeRuimtes)
				{
					HuurPuntenVertrekOverigeRuimte ruimte = new HuurPuntenVertrekOverigeRuimte { Naam = overigeRuimte.Naam };
					ruimte.Oppervlakte = overigeRuimte.Oppervlakte;
					ruimte.Verwarmd = overigeRuimte.Verwarmd;
					this.OverigeRuimtes.OverigeRuimtes.Add(ruimte);
				}
			}
		}

		#endregion
		#region Verwarming

		private void VulVerwarming()
		{
			this.Verwarming = new HuurPuntenVerwarming
						{
							SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CentraleVerwarming,
							AantalVertrekkenVerwarmd = 0,
							AantalOverigeRuimtesVerwarmd = 0,
							TotaalAantalPunten = 0
						};

			// Falls back to counting heated rooms in GebouwModelData only when the model lists are
			// empty.
			if (this.Vertrekken.Vertrekken.Count > 0)
			{
				foreach (var vertrek in this.Vertrekken.Vertrekken)
				{
					if (vertrek.Verwarmd.HasValue)
						if (vertrek.Verwarmd.Value)
							this.Verwarming.AantalVertrekkenVerwarmd = this.Verwarming.AantalVertrekkenVerwarmd + 1;
				}
			}
			// Als geen gebouwmodel
			else if (GebouwModelData != null)
			{
				this.Verwarming.AantalVertrekkenVerwarmd = GebouwModelData.Vertrekken.Where(v => v.Verwarmd == true).Count();
			}


			if (this.OverigeRuimtes.OverigeRuimtes.Count > 0)
			{
				foreach (var OverigeRuimte in this.OverigeRuimtes.OverigeRuimtes)
				{
					if (OverigeRuimte.Verwarmd.HasValue)
						if (OverigeRuimte.Verwarmd.Value)
							this.Verwarming.AantalOverigeRuimtesVerwarmd = this.Verwarming.AantalOverigeRuimtesVerwarmd + 1;
				}
			}
			// Als geen gebouwmodel
			else if (GebouwModelData != null)
			{
				this.Verwarming.AantalOverigeRuimtesVerwarmd = GebouwModelData.OverigeRuimtes.Where(v => v.Verwarmd == true).Count();
			}

			if (HeefGebouwModel())
			{
				CYMELIA.RegelgevingDienst.RegelgevingFactory.GeefRegelgevingDienst();
				
				var installatie = Guid.Empty;

				// Ophalen gebouwinstallatie
				foreach (var constructie in GebouwModel.GeefAlleConstructies())
				{
					if (GebouwModelDataExtractor.IsInstallatieConstructie(this.GebouwModel, constructie))
						installatie = constructie;
				}

				// The last installation construction found in the loop above is the one inspected.
				if (installatie != Guid.Empty)
				{
					// The first sub-installation that matches decides the heating type. Within it,
					// local heating is checked first, then central heating, then district heating.
					foreach (var instinstallatie in GebouwModel.GeefInstantieSubInstanties(installatie, DorviNo.DhDbKlasseEnum.DhDbInstallatie))
					{
						if (GebouwModelDataExtractor.IsLokaleVerwarming(GebouwModel, instinstallatie))
						{
							this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.Kachels;
							break;
						}

						if (GebouwModelDataExtractor.IsCentraleVerwarming(GebouwModel, instinstallatie))
						{
							if (GebouwModelDataExtractor.IsSysteemCollectief(GebouwModel, instinstallatie))
								this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CentraleVerwarmingCollectief;
							else
								this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CentraleVerwarming;
							break;
						}


						if (GebouwModelDataExtractor.IsStadsVerwarming(GebouwModel, instinstallatie))
						{
							this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CollectieveVerwarming;
							break;
						}
					}
				}
			}
			// Als geen gebouwmodel
			else if (GebouwModelData != null)
			{
				// The checks run in order, so "Centrale verwarming collectief" matches the
				// collective branch before the plain central one. Text that matches none of them
				// keeps CentraleVerwarming.
				if (GebouwModelData.SoortVerwarming.ToLower().Contains("kachels"))
					this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.Kachels;
				else if (GebouwModelData.SoortVerwarming.ToLower().Contains("central") && GebouwModelData.SoortVerwarming.ToLower().Contains("collect"))
					this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CentraleVerwarmingCollectief;
				else if (GebouwModelData.SoortVerwarming.ToLower().Contains("central"))
					this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CentraleVerwarming;
				else if (GebouwModelData.SoortVerwarming.ToLower().Contains("stad"))
					this.Verwarming.SoortVerwarming = HuurPuntenSoortVerwarmingEnum.CollectieveVerwarming;
			}
		}

		#endregion
		#region Energielabel

		/// <summary>
		/// Starts as label G with no label. A label is computed from the model only when the model
		/// is opened and no label was passed in. Otherwise a passed label wins over the fallback
		/// data.
		/// </summary>
		private void VulEnergielabel(string energieLabel)
		{
			this.Energielabel = new HuurPuntenEnergielabel
					{
						HeeftEnergielabel = false,
						Energielabel = HuurPuntenEnergielabelEnum.LabelG,
						TotaalAantalPunten = 0
					};

			if (HeefGebouwModel() && string.IsNullOrEmpty(energieLabel))
			{

				var bestandsservice = CYMELIA.RegelgevingDienst.RegelgevingFactory.GeefRegelgevingDienst();

				if (bestandsservice != null)
				{
					string EpgIndex = string.Empty;
					bool indicatieve_berekening = false;					

					Regelgeving.Rapportage.RegelgevingRapport rapportageParam = null;
					Regelgeving.RegelgevingValidatie valideerParam = null;
					

					bestandsservice.BerekenEpgEnergieIndex(GebouwModel, indicatieve_berekening, 2, rapportageParam, out EpgIndex, out valideerParam);
					// An empty index from the calculation leaves the default label in place.
					if (!string.IsNullOrEmpty(EpgIndex))
					{
						this.Energielabel.ZetLabel(EpgIndex);
					}

				}
				
			}
			else
			{
				if (!string.IsNullOrEmpty(energieLabel))
					this.Energielabel.ZetLabel(energieLabel);
				else if (GebouwModelData != null && !string.IsNullOrEmpty(this.GebouwModelData.EnergieLabel))
					this.Energielabel.ZetLabel(this.GebouwModelData.EnergieLabel);
			}
		}

		#endregion
		#region Bouwjaar

		private void VulBouwjaar()
		{
			// Points are computed immediately, after the energy label has been set.
			this.Bouwjaar = new HuurPuntenBouwjaar();
			this.Bouwjaar.BerekenPunten(this);
		}

		#endregion
		#region Keuken

		private void VulKeuken()
		{
			// These are defaults. VerwerkWuids later replaces LengteAanrecht and fills
			// ExtraVoorzieningen.
			this.Keuken = new HuurPuntenKeuken
						{
							LengteAanrecht = HuurPuntenKeukenLengteAanrechtEnum.Een_tot_2_meter,
							ExtraVoorzieningen = new List<HuurPuntenKeukenVoorzieningenEnum>(),
							ExtraWandBetegelingPer2m2 = 0,
							VloertegelsPer2m2 = 0,
							TotaalAantalPunten = 0
						};
		}

		#endregion

		#region Sanitair

		private void VulSanitair()
		{
			// Voorzieningen2 keeps this default unless a bath WUID is found.
			this.Sanitair = new HuurPuntenSanitair
					{
						Voorzieningen1 = new List<HuurPuntenSanitairVoorzieningen1Enum>(),
						Voorzieningen2 = HuurPuntenSanitairVoorzieningen2Enum.Aparte_douche_of_lavel_met_douche,
						ExtraVoorzieningen = new List<HuurPuntenSanitairExtraVoorzieningen1Enum>(),
						TotaalAantalPunten = 0
					};
		}

		#endregion
		#region Gehandicapten

		private void VulGehandicapten()
		{
			// Starts marked as present but with an empty list.
			this.VoorzieningenGehandicapten = new HuurPuntenVoorzieningenGehandicapten
				{
					VoorzieningenAanwezig = true,
					Voorzieningen = new List<HuurPuntenVoorzieningGehandicapten>(),
					TotaalAantalPunten = 0
				};
		}

		#endregion
		#region Buitenruimte

		/// <summary>
		/// Adds the areas of all outdoor spaces to the private total. For a balcony of 6.5 m2 and a
		/// garden of 20 m2, the total is 26.5. Spaces with no area add nothing.
		/// </summary>
		private void VulBuitenruimte(List<Guid> alleRuimteIds)
		{
			this.Buitenruimte = new HuurPuntenBuitenruimte
				{
					PriveBuitenruimte = 0,
					GemeenschappelijkeBuitenruimte = 0,
					AantalWoningen = 1,
					HeeftCarport = false,
					HeeftGeenEnkeleBuitenruimte = false,
					TotaalAantalPunten = 0
				};


			foreach (var ruimteId in alleRuimteIds)
			{
				if (GebouwModelDataExtractor.IsBuitenruimte(GebouwModel, ruimteId))
				{
					var oppervlakte = GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, "huurpunten oppervlakte") ??
					                  GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId,
					                                                                     "bouwbesluit oppervlakte") ??
					                  GebouwModel.GeefInstantieEigenschapWaarde<double?>(ruimteId, "vloeroppervlakte");
					if (oppervlakte.HasValue)
						this.Buitenruimte.PriveBuitenruimte = Buitenruimte.PriveBuitenruimte + oppervlakte;
				}
			}
		}

		#endregion
		#region WOZwaarde

		private void VulWOZwaarde()
		{
			this.WOZwaarde = new HuurPuntenWOZwaarde();
		}

		#endregion
		#region Renovatie

		private void VulRenovatie()
		{
			this.Renovatie = new HuurPuntenRenovatie
						{
							Renovatie = false,
							RenovatieJaar = 1900,
							TotaleInvestering = 0,
							TotaalAantalPunten = 0
						};
		}

		#endregion
		#region Zorgwoning

		private void VulZorgwoning()
		{
			this.Zorgwoning = new HuurPuntenZorgwoning
				{
					IsZorgwoning = false
				};
		}

		#endregion
		#region Rijksmonument

		private void VulRijksmonument()
		{
			this.Rijksmonument = new HuurPuntenRijksmonument
				{
					WoningIsRijksmonument = false
				};
		}

		#endregion

		/// <summary>
		/// Keeps rooms that contain at least one living-area or rest-area zone. Rooms without
		/// zones, or with only other zone types, are excluded.
		/// </summary>
		private List<Guid> VerzamelRelevanteRuimtes()
		{
			List<Guid> relevanteRuimtes = new List<Guid>();

			if (HeefGebouwModel())
			{
				if (GebouwModelDataExtractor.GeefGebouwObject(GebouwModel) != Guid.Empty)
				{
					foreach (var ruimteId in GebouwModel.GeefAlleRuimtes())
					{
						var zoneVerblijfRestInstanties = GebouwModel.GeefSubInstantieInstanties(ruimteId, DorviNo.DhDbKlasseEnum.DhDbZoneVerblijfRest);

						if (zoneVerblijfRestInstanties.Count > 0)
						{
							bool isVerblijfsgebied = false;
							foreach (var verblijfgebiedInRuimte in zoneVerblijfRestInstanties)
							{
								if (GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, verblijfgebiedInRuimte) ||
									GebouwModelDataExtractor.IsRestgebied(GebouwModel, verblijfgebiedInRuimte))
								{
									isVerblijfsgebied = true;
									break;
								}
							}

							if (isVerblijfsgebied)
								relevanteRuimtes.Add(ruimteId);
						}
					}
				}
			}

			return relevanteRuimtes;
		}

		/// <summary>
		/// Bereken puntenwaarde
		/// </summary>
		public void BerekenPunten()
		{
			// BepaalTotaalAantalHuurpunten already stores the total, so this assignment writes the
			// same value again.
			TotaalAantalPunten = this.BepaalTotaalAantalHuurpunten();
		}
		#endregion

		/// <summary>
		/// Shared by all instances; used only for trace output of WUID sub-object names.
		/// </summary>
		private static ILog m_Logger = LogManager.GetLogger<HuurPuntenModel>();
	}
}
