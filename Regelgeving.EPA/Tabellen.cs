/*
 * Holds fixed lookup values for a set of numbered tables, each in its own static class. Some
 * values are chosen directly by flags or counts. Generation efficiencies are chosen by heating
 * type, device and design supply temperature. Orientation factors and hot-water device values are
 * read from arrays filled once in static constructors. Coverage and contribution values come from
 * picking a bracketing band and passing its endpoints to Regelgeving.Formules.InterpoleerLineair.
 * The classes keep no per-call state; the two private arrays are written only in their static
 * constructors and only read after that. Bad input throws LorsaLin.DhException in the switch and
 * branch tables, while the array-backed and interpolated tables do no checking of their own.
 */
using System;

namespace Regelgeving.EPA
{
     /// <summary>
     /// Tabel 18
     /// </summary>
     public static class Tabel18
     {
          /// <summary>
          /// Geeft besparing voor kier in gebouwen met 1 of 2 bouwlagen
          /// </summary>
          /// <param name="AantalBouwlagen">Aantal bouwlagen</param>
          /// <returns>Besparing</returns>
          public static int GeefBesparing(int AantalBouwlagen)
          {
               // Only layer counts 1 and 2 have a value. Zero, negative counts and 3 or more all
               // reach the default and throw, so a caller with another count must not use this
               // overload.
               switch (AantalBouwlagen)
               {
                    case 1: return 2814;
                    case 2: return 3517;
                    // The message names 1 and 2 as the only valid counts, so it must be changed
                    // together with the cases above.
                    default: throw new LorsaLin.DhException("Het aantal bouwlagen is ongeldig. Alleen 1 en 2 zijn geldig voor deze functie aanroep.");
               }
          }

          /// <summary>
          /// Geeft besparing voor kier in gebouwen met twee bouwlagen
          /// </summary>
          /// <param name="Dubbelglas">Dubbelglas</param>
          /// <param name="AlleenHalveBreedte">Alleen halve breedte</param>
          /// <returns>Besparing</returns>
          public static int GeefBesparing(bool Dubbelglas, bool AlleenHalveBreedte)
          {
               // The four combinations of the two flags map to four fixed values.
               // AlleenHalveBreedte picks the pair and Dubbelglas picks the lower value of that
               // pair: half width with double glazing gives 1055, full width without it gives
               // 3693.
               if (AlleenHalveBreedte)
               {
                    if (Dubbelglas)
                         return 1055;
                    else
                         return 1864;
               }
               else
               {
                    if (Dubbelglas)
                         return 2110;
                    else
                         return 3693;
               }
          }
     }

     /// <summary>
     /// Tabel 19
     /// </summary>
     public static class Tabel19
     {
          /// <summary>
          /// Geeft opwekkingsrendement
          /// </summary>
          /// <param name="TypeVerwarming">Verwarming type</param>
          /// <param name="Toestel">Verwarming toestel</param>
          /// <param name="AanvoerTemp">Ontwerp aanvoertemperatuur</param>
          /// <param name="BinnenThermischeSchil">Binnen thermische schil</param>
          /// <returns>Opwekkingsrendement</returns>
          public static double GeefOpwekkingsrendement(VerwarmingTypeEnum TypeVerwarming, VerwarmingToestelEnum Toestel, OntwerpaanvoertempEnum AanvoerTemp, bool BinnenThermischeSchil)
          {
               // Routes by heating type. Collective lookups ignore BinnenThermischeSchil,
               // individual lookups use it, and WarmteLeveringdDoorDerden returns 1 without
               // looking at device or temperature. Any other type value throws, so a new heating
               // type needs its own branch here.
               if (TypeVerwarming == VerwarmingTypeEnum.Collectief)
                    return GeefOpwekkingsRendementCollectief(Toestel, AanvoerTemp);
               else if (TypeVerwarming == VerwarmingTypeEnum.Individueel)
                    return GeefOpwekkingsRendementIndividueel(Toestel, AanvoerTemp, BinnenThermischeSchil);
               else if (TypeVerwarming == VerwarmingTypeEnum.WarmteLeveringdDoorDerden)
                    return 1;
               else
                    throw new LorsaLin.DhException("Ongeldig verwarmingtype voor bepaling van opwekkingsrendement uit tabel 19.");
          }

          /// <summary>
          /// Looks up the value by device first, then by placement inside the thermal envelope and
          /// by design supply temperature. The boilers and both MicroWKK devices accept all three
          /// temperature classes. The three Warmtepomp devices accept only the two lowest classes.
          /// The two local heaters ignore both temperature and placement.
          /// </summary>
          private static double GeefOpwekkingsRendementIndividueel(VerwarmingToestelEnum Toestel, OntwerpaanvoertempEnum AanvoerTemp, bool BinnenThermischeSchil)
          {
               switch (Toestel)
               {
                    // LokaleGasOfOlieVerwarming has one fixed value, 0.65, whatever temperature or
                    // placement is passed.
                    case VerwarmingToestelEnum.LokaleGasOfOlieVerwarming:
                         return 0.65;
                    case VerwarmingToestelEnum.LokaleElektrischeVerwarming:
                         // Returns Constanten.Nel as it stands, so this device's value follows
                         // that constant and not this table.
                         return Constanten.Nel;
                    case VerwarmingToestelEnum.CRketel:
                         // For CRketel all three accepted temperature classes share one value, and
                         // only placement changes it: 0.75 inside the envelope, 0.7 outside.
                         if (BinnenThermischeSchil)
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.75;
                         }
                         else
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                                   return 0.7;
                         }
                         // Reached when the inner if does not return, which happens for any
                         // temperature value outside the three listed. It stands after both
                         // placement branches, so one throw covers both of them.
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // VRketel follows the same pattern as CRketel, one step higher: 0.8 inside the
                    // envelope and 0.75 outside.
                    case VerwarmingToestelEnum.VRketel:
                         if (BinnenThermischeSchil)
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                                   return 0.8;
                         }
                         else
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                                   return 0.75;
                         }
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // For HR100ketel, HR104ketel and HR107ketel, the two lower temperature classes
                    // share the higher value and Groter55 lowers it by 0.025. For HR100ketel
                    // inside the envelope, KleinerGelijk55 gives 0.925 and Groter55 gives 0.9;
                    // outside it gives 0.875 and 0.85.
                    case VerwarmingToestelEnum.HR100ketel:
                         if (BinnenThermischeSchil)
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.925;
                              if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.9;
                         }
                         else
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.875;
                              if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.85;
                         }
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // Each step up from HR100ketel to HR104ketel to HR107ketel adds 0.025 in every
                    // combination. For example, inside with KleinerGelijk35 the values are 0.925,
                    // 0.95 and 0.975.
                    case VerwarmingToestelEnum.HR104ketel:
                         if (BinnenThermischeSchil)
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.95;
                              if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.925;
                         }
                         else
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.9;
                              if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.875;
                         }
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // Worked case: HR107ketel with KleinerGelijk55 gives 0.975 inside the envelope
                    // and 0.925 outside. The collective table gives 0.925 for the same pair.
                    case VerwarmingToestelEnum.HR107ketel:
                         if (BinnenThermischeSchil)
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.975;
                              if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.95;
                         }
                         else
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.925;
                              if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.9;
                         }
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // MicroWKK depends only on placement once the temperature is one of the three
                    // classes: 0.86 inside, 0.82 outside.
                    case VerwarmingToestelEnum.MicroWKK:
                         if (BinnenThermischeSchil)
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                                   return 0.86;
                         }
                         else
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                                   return 0.82;
                         }
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // MicroWKKHRe is 0.83 inside and 0.79 outside, below MicroWKK at both
                    // placements.
                    case VerwarmingToestelEnum.MicroWKKHRe:
                         if (BinnenThermischeSchil)
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                                   return 0.83;
                         }
                         else
                         {
                              if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                                   return 0.79;
                         }
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // The three Warmtepomp entries ignore BinnenThermischeSchil and have values
                    // above 1. Groter55 has no entry for them, so it falls through to the throw.
                    case VerwarmingToestelEnum.WarmtepompBodem:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35) return 1.72;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 1.6;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // WarmtepompGrondwater is the highest of the three at both accepted
                    // temperatures: 1.95 and 1.79, against 1.72 and 1.6 for WarmtepompBodem.
                    case VerwarmingToestelEnum.WarmtepompGrondwater:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35) return 1.95;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 1.79;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // WarmtepompLucht is the lowest of the three: 1.48 and 1.37.
                    case VerwarmingToestelEnum.WarmtepompLucht:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35) return 1.48;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 1.37;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // Covers every device without an individual entry, including WKK, which only
                    // the collective lookup knows.
                    default:
                         throw new LorsaLin.DhException("Ongeldig toestel voor bepaling opwekkingsrendement individueel uit tabel 19.");
               }
          }

          /// <summary>
          /// Has no placement parameter, so there is one value per device and temperature. Its
          /// boiler values equal the individual lookup's outside-the-envelope values: CRketel 0.7,
          /// VRketel 0.75, HR104ketel 0.9 and 0.875.
          /// </summary>
          private static double GeefOpwekkingsRendementCollectief(VerwarmingToestelEnum Toestel, OntwerpaanvoertempEnum AanvoerTemp)
          {
               switch (Toestel)
               {
                    case VerwarmingToestelEnum.CRketel:
                         // Here the rejection is written as an else-throw directly after the test
                         // instead of a fall-through, with the same effect for any temperature
                         // outside the three classes.
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                              return 0.7;
                         else throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    case VerwarmingToestelEnum.VRketel:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55 || AanvoerTemp == OntwerpaanvoertempEnum.Groter55)
                              return 0.75;
                         else throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // The same two-class split as in the individual lookup: KleinerGelijk35 and
                    // KleinerGelijk55 share 0.875, and Groter55 gives 0.85.
                    case VerwarmingToestelEnum.HR100ketel:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.875;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.85;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    case VerwarmingToestelEnum.HR104ketel:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.9;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.875;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    case VerwarmingToestelEnum.HR107ketel:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35 || AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 0.925;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.Groter55) return 0.9;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // The Warmtepomp values here are much larger than the individual ones, for
                    // example 4.4 against 1.72 for WarmtepompBodem at KleinerGelijk35. As before,
                    // Groter55 throws.
                    case VerwarmingToestelEnum.WarmtepompBodem:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35) return 4.4;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 4.1;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // WarmtepompGrondwater at KleinerGelijk35 returns 5, the largest value in
                    // either lookup.
                    case VerwarmingToestelEnum.WarmtepompGrondwater:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35) return 5;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 4.6;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    case VerwarmingToestelEnum.WarmtepompLucht:
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk35) return 3.8;
                         if (AanvoerTemp == OntwerpaanvoertempEnum.KleinerGelijk55) return 3.5;
                         throw new LorsaLin.DhException("Ongeldige aanvoertemperatuur voor bepaling opwekkingsrendement uit tabel 19.");
                    // WKK returns 1.2 for every temperature value, including values the other
                    // cases reject.
                    case VerwarmingToestelEnum.WKK: return 1.2;
                    // MicroWKK, MicroWKKHRe and both local heaters have no collective entry, so
                    // they throw here.
                    default:
                         throw new LorsaLin.DhException("Ongeldig toestel voor bepaling opwekkingsrendement collectief uit tabel 19.");
               }
          }
     }

     /// <summary>
     /// Tabel 2
     /// </summary>
     public static class Tabel2
     {
          /// <summary>
          /// Rows are orientations, indexed by the integer value of OrientatieEnum, plus row 8 for
          /// the horizontal entry. The columns are the three values named by the constants below.
          /// The array is filled once by the static constructor and only read afterwards.
          /// </summary>
          private static double[,] mTabel;
          /// <summary>
          /// Column indices into mTabel. Each getter pairs one of these with a row index.
          /// </summary>
          private const int ORIENTATIEGETAL = 0;
          private const int BESCHADUWINGS_RECDUCTIE_FACTOR = 1;
          private const int ZRs = 2;
          /// <summary>
          /// Row index of the horizontal entry. The parameterless getters use the literal 8, which
          /// must stay equal to this constant.
          /// </summary>
          private const int HORIZONTALE_NEP_ORIENTATIE = 8;

          /// <summary>
          /// Runs once, before the first member of Tabel2 is used, so every getter sees a filled
          /// table.
          /// </summary>
          static Tabel2()
          {
               // Nine rows by three columns. A cell not written below keeps 0, so an orientation
               // without lines here reads 0 in all three columns.
               mTabel = new double[9, 3];

               //Noord plat
               mTabel.SetValue(1, Convert.ToInt16(OrientatieEnum.Noord), ORIENTATIEGETAL);
               mTabel.SetValue(0.9, Convert.ToInt16(OrientatieEnum.Noord), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.9, Convert.ToInt16(OrientatieEnum.Noord), ZRs);
               // These three lines write the same values into the Noord row again, so that row
               // ends as 1, 0.9 and 0.9.
               mTabel.SetValue(1, Convert.ToInt16(OrientatieEnum.Noord), ORIENTATIEGETAL);
               mTabel.SetValue(0.9, Convert.ToInt16(OrientatieEnum.Noord), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.9, Convert.ToInt16(OrientatieEnum.Noord), ZRs);

               //Oost West helling <60 graden
               mTabel.SetValue(0.85, Convert.ToInt16(OrientatieEnum.NoordOost), ORIENTATIEGETAL);
               // Paired orientations get identical rows: NoordOost and NoordWest both read 0.85,
               // 0.8 and 0.68.
               mTabel.SetValue(0.8, Convert.ToInt16(OrientatieEnum.NoordOost), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.68, Convert.ToInt16(OrientatieEnum.NoordOost), ZRs);
               mTabel.SetValue(0.85, Convert.ToInt16(OrientatieEnum.NoordWest), ORIENTATIEGETAL);
               mTabel.SetValue(0.8, Convert.ToInt16(OrientatieEnum.NoordWest), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.68, Convert.ToInt16(OrientatieEnum.NoordWest), ZRs);

               //Oost west plat
               mTabel.SetValue(0.56, Convert.ToInt16(OrientatieEnum.Oost), ORIENTATIEGETAL);
               // Oost and West share the orientation number 0.56, the reduction factor 0.9 and a
               // ZRs of 0.5.
               mTabel.SetValue(0.9, Convert.ToInt16(OrientatieEnum.Oost), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.5, Convert.ToInt16(OrientatieEnum.Oost), ZRs);
               mTabel.SetValue(0.56, Convert.ToInt16(OrientatieEnum.West), ORIENTATIEGETAL);
               mTabel.SetValue(0.9, Convert.ToInt16(OrientatieEnum.West), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.5, Convert.ToInt16(OrientatieEnum.West), ZRs);

               //Oost west steil
               mTabel.SetValue(0.38, Convert.ToInt16(OrientatieEnum.ZuidOost), ORIENTATIEGETAL);
               // ZuidOost and ZuidWest share 0.38, 0.95 and 0.36.
               mTabel.SetValue(0.95, Convert.ToInt16(OrientatieEnum.ZuidOost), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.36, Convert.ToInt16(OrientatieEnum.ZuidOost), ZRs);
               mTabel.SetValue(0.38, Convert.ToInt16(OrientatieEnum.ZuidWest), ORIENTATIEGETAL);
               mTabel.SetValue(0.95, Convert.ToInt16(OrientatieEnum.ZuidWest), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.36, Convert.ToInt16(OrientatieEnum.ZuidWest), ZRs);

               //ZUID
               mTabel.SetValue(0.33, Convert.ToInt16(OrientatieEnum.Zuid), ORIENTATIEGETAL);
               // Zuid is the only orientation row with a reduction factor of 1. It also has the
               // lowest value in the other two columns, 0.33.
               mTabel.SetValue(1, Convert.ToInt16(OrientatieEnum.Zuid), BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.33, Convert.ToInt16(OrientatieEnum.Zuid), ZRs);

               //HORIZONTALE NEP ORIENTATIE
               mTabel.SetValue(0.89, HORIZONTALE_NEP_ORIENTATIE, ORIENTATIEGETAL);
               mTabel.SetValue(1, HORIZONTALE_NEP_ORIENTATIE, BESCHADUWINGS_RECDUCTIE_FACTOR);
               mTabel.SetValue(0.89, HORIZONTALE_NEP_ORIENTATIE, ZRs);
          }
          /// <summary>
          /// Geeft de orientatiegetal voor de horizontale NEP.
          ///     Opgave conform de aanleverspecificatie utiliteitsbouw.
          /// </summary>
          /// <returns>Orientatiegetal voor de horizontale NEP</returns>
          public static double GeefOrientatieGetal()
          {
               // Reads row 8, column 0, and converts the boxed double back; it returns 0.89.
               return Convert.ToDouble(mTabel.GetValue(8, ORIENTATIEGETAL));
          }
          /// <summary>
          /// Geeft het orientatiegetal voor een constructieonderdeel met de gegeven orientatie
          /// </summary>
          /// <param name="Orientatie">De orientatie</param>
          /// <returns>Het orientatiegetal</returns>
          public static double GeefOrientatieGetal(OrientatieEnum Orientatie)
          {
               // Uses the orientation's integer value as the row. A value outside 0 to 8 makes
               // GetValue throw IndexOutOfRangeException. Oost returns 0.56.
               return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Orientatie), ORIENTATIEGETAL));
          }
          /// <summary>
          /// Geeft de beschaduwingsreductiefactor van de horizontale NEP.
          ///     Opgave conform de aanleverspecificatie utiliteitsbouw.
          /// </summary>
          /// <returns>Beschaduwingsreductiefactor van de horizontale NEP</returns>
          public static double GeefBeschaduwingsreductiefactor()
          {
               // Horizontal row, reduction-factor column; it returns 1.
               return Convert.ToDouble(mTabel.GetValue(8, BESCHADUWINGS_RECDUCTIE_FACTOR));
          }
          /// <summary>
          ///  Geeft de beschaduwingsreductiefactor
          /// </summary>
          /// <param name="Orientatie">De orientatie</param>
          /// <returns>De beschaduwingsreductiefactor</returns>
          public static double GeefBeschaduwingsreductiefactor(OrientatieEnum Orientatie)
          {
               // Uses the same row rule as the orientation-number getter. ZuidOost returns 0.95.
               return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Orientatie), BESCHADUWINGS_RECDUCTIE_FACTOR));
          }

          /// <summary>
          /// Geeft de standaard gewogen waarde van de totale zontoetredingsreactie van een isolerend raam met
          ///     buitenzonwering bij een isolerende verbousingsfactor van 0.5.
          /// </summary>
          /// <returns>De standaard gewogen waarde van de totale zontoetredingsreactie van een isolerend raam met buitenzonwering</returns>
          public static double GeefZRs()
          {
               // Horizontal row, ZRs column; it returns 0.89, the same number as that row's
               // orientation column.
               return Convert.ToDouble(mTabel.GetValue(8, ZRs));
          }
          /// <summary>
          ///  Geeft de standaard gewogen waarde van de totale zontoetredingsreactie van een isolerend raam met 
          ///     buitenzonwering bij een isolerende verbousingsfactor van 0.5
          /// </summary>
          /// <param name="Orientatie">De orientatie</param>
          /// <returns>De standaard gewogen waarde van de totale zontoetredingsreactie van een isolerend raam met buitenzonwering</returns>
          public static double GeefZRs(OrientatieEnum Orientatie)
          {
               // NoordWest returns 0.68. A row that was never written returns 0.
               return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Orientatie), ZRs));
          }
     }

     /// <summary>
     /// Tabel 20
     /// </summary>
     public static class Tabel20
     {
          /// <summary>
          /// Geeft dekkingsgraad
          /// </summary>
          /// <param name="Bind">Aandeel binnentemperatuurregeling</param>
          /// <param name="Collectief">Collectief</param>
          /// <returns>Dekkingsgraad</returns>
          public static double GeefDekkingsgraad(double Bind, bool Collectief)
          {
               // These four values start at 0 and are overwritten by exactly one branch of the
               // chain below, so every path reaches the interpolation with a chosen band.
               double x1 = 0;
               double x2 = 0;
               double y1 = 0;
               double y2 = 0;

               // Bands are tested with <= in ascending order, so a value on a boundary such as 0.1
               // takes the lower band. Adjacent bands share their endpoint values, for example
               // 0.25 at 0.1 in the collective column, so both bands give the same point there. A
               // negative Bind also takes this first band.
               if (Bind <= 0.05)
               {
                    // Collectief chooses the column. The two columns differ: at 0.05 the
                    // collective value is 0.12 and the individual value is 0.15.
                    if (Collectief)
                    {
                         x1 = 0; x2 = 0.05; y1 = 0; y2 = 0.12;
                    }
                    else
                    {
                         x1 = 0; x2 = 0.05; y1 = 0; y2 = 0.15;
                    }
               }
               else if (Bind <= 0.1)
               {
                    if (Collectief)
                    {
                         x1 = 0.05; x2 = 0.1; y1 = 0.12; y2 = 0.25;
                    }
                    else
                    {
                         x1 = 0.05; x2 = 0.1; y1 = 0.15; y2 = 0.3;
                    }
               }
               else if (Bind <= 0.15)
               {
                    if (Collectief)
                    {
                         x1 = 0.1; x2 = 0.15; y1 = 0.25; y2 = 0.35;
                    }
                    else
                    {
                         x1 = 0.1; x2 = 0.15; y1 = 0.3; y2 = 0.43;
                    }
               }
               else if (Bind <= 0.2)
               {
                    if (Collectief)
                    {
                         x1 = 0.15; x2 = 0.2; y1 = 0.35; y2 = 0.48;
                    }
                    else
                    {
                         x1 = 0.15; x2 = 0.2; y1 = 0.43; y2 = 0.55;
                    }
               }
               else if (Bind <= 0.3)
               {
                    // Worked case: Bind 0.25 fails every earlier test and stops here. The
                    // collective band runs from (0.2, 0.48) to (0.3, 0.79), the individual band
                    // from (0.2, 0.55) to (0.3, 0.75).
                    if (Collectief)
                    {
                         x1 = 0.2; x2 = 0.3; y1 = 0.48; y2 = 0.79;
                    }
                    else
                    {
                         x1 = 0.2; x2 = 0.3; y1 = 0.55; y2 = 0.75;
                    }
               }
               else if (Bind <= 0.4)
               {
                    if (Collectief)
                    {
                         x1 = 0.3; x2 = 0.4; y1 = 0.79; y2 = 0.91;
                    }
                    else
                    {
                         x1 = 0.3; x2 = 0.4; y1 = 0.75; y2 = 0.85;
                    }
               }
               else if (Bind <= 0.5)
               {
                    if (Collectief)
                    {
                         // The collective column flattens here: from 0.4 to 0.5 it only rises from
                         // 0.91 to 0.92.
                         x1 = 0.4; x2 = 0.5; y1 = 0.91; y2 = 0.92;
                    }
                    else
                    {
                         x1 = 0.4; x2 = 0.5; y1 = 0.85; y2 = 0.95;
                    }
               }
               else if (Bind <= 0.6)
               {
                    if (Collectief)
                    {
                         x1 = 0.5; x2 = 0.6; y1 = 0.92; y2 = 0.94;
                    }
                    else
                    {
                         x1 = 0.5; x2 = 0.6; y1 = 0.95; y2 = 0.98;
                    }
               }
               else if (Bind <= 0.7)
               {
                    if (Collectief)
                    {
                         x1 = 0.6; x2 = 0.7; y1 = 0.94; y2 = 0.95;
                    }
                    else
                    {
                         // The individual column reaches 1 at Bind 0.7 and stays at 1 in every
                         // later band. The collective column reaches 1 only at Bind 1.
                         x1 = 0.6; x2 = 0.7; y1 = 0.98; y2 = 1;
                    }
               }
               else if (Bind <= 0.8)
               {
                    if (Collectief)
                    {
                         x1 = 0.7; x2 = 0.8; y1 = 0.95; y2 = 0.97;
                    }
                    else
                    {
                         x1 = 0.7; x2 = 0.8; y1 = 1; y2 = 1;
                    }
               }
               else if (Bind <= 0.9)
               {
                    if (Collectief)
                    {
                         x1 = 0.8; x2 = 0.9; y1 = 0.97; y2 = 0.98;
                    }
                    else
                    {
                         x1 = 0.8; x2 = 0.9; y1 = 1; y2 = 1;
                    }
               }
               else if (Bind <= 1)
               {
                    if (Collectief)
                    {
                         x1 = 0.9; x2 = 1; y1 = 0.98; y2 = 1;
                    }
                    else
                    {
                         x1 = 0.9; x2 = 1; y1 = 1; y2 = 1;
                    }
               }
               else
               {
                    // Any Bind above 1 gets the single point (1, 1) as both ends of the band. A
                    // NaN Bind also lands here, because every comparison with NaN is false.
                    x1 = 1;
                    x2 = 1;
                    y1 = 1;
                    y2 = 1;
               }

               // The arguments are passed in the order value, the two x bounds, then the two y
               // bounds.
               return Regelgeving.Formules.InterpoleerLineair(Bind, x1, x2, y1, y2);
          }
     }

     /// <summary>
     /// Tabel 21
     /// </summary>
     public static class Tabel21
     {
          /// <summary>
          /// Geeft rendement voor niet preferent toestel
          /// </summary>
          /// <param name="GasToestel">Gas toestel</param>
          /// <param name="OpstellingplaatsBinnen">Opstellingpaats binnen</param>
          /// <returns>Rendement</returns>
          public static double GeefRendementNietPreferentToestel(bool GasToestel, bool OpstellingplaatsBinnen)
          {
               // Only gas devices depend on placement: 0.925 inside and 0.875 outside. Every
               // non-gas device returns Constanten.Nel, whatever OpstellingplaatsBinnen says.
               if (GasToestel)
               {
                    if (OpstellingplaatsBinnen)
                         return 0.925;
                    else
                         return 0.875;
               }
               else
                    return Constanten.Nel;
          }
     }

     /// <summary>
     /// Tabel 22
     /// </summary>
     public static class Tabel22
     {
          /// <summary>
          /// Geeft dekkingsgraad verwarming door niet preferent toestel
          /// </summary>
          /// <param name="Vermogensaandeel">Vermogensaandeel</param>
          /// <returns>Dekkingsgraad</returns>
          public static double GeefDekkingsgraad(double Vermogensaandeel)
          {
               // Bracket endpoints, overwritten by exactly one branch below.
               double x1 = 0;
               double x2 = 0;
               double y1 = 0;
               double y2 = 0;

               // Bands use strict <, so a boundary value such as 0.2 takes the upper band. The
               // shared endpoint (0.2, 0.48) means both bands meet there. Negative input lands in
               // this first band.
               if (Vermogensaandeel < 0.2)
               {
                    x1 = 0; x2 = 0.2; y1 = 0; y2 = 0.48;
               }
               else if (Vermogensaandeel < 0.3)
               {
                    // Worked case: 0.25 selects the band from (0.2, 0.48) to (0.3, 0.66).
                    x1 = 0.2; x2 = 0.3; y1 = 0.48; y2 = 0.66;
               }
               else if (Vermogensaandeel < 0.4)
               {
                    x1 = 0.3; x2 = 0.4; y1 = 0.66; y2 = 0.8;
               }
               else if (Vermogensaandeel < 0.5)
               {
                    x1 = 0.4; x2 = 0.5; y1 = 0.8; y2 = 0.9;
               }
               else
               {
                    // Every value from 0.5 upward uses the last band, from (0.5, 0.9) to (1, 1).
                    // That includes values above 1 and NaN.
                    x1 = 0.5;
                    x2 = 1;
                    y1 = 0.9;
                    y2 = 1;
               }

               // Uses the same argument order as the Tabel20 call: value, x bounds, y bounds.
               return Regelgeving.Formules.InterpoleerLineair(Vermogensaandeel, x1, x2, y1, y2);
          }
     }

     /// <summary>
     /// Tabel 23
     /// </summary>
     public static class Tabel23
     {
          /// <summary>
          /// Geeft dekkingsgraad warmtapwater door niet preferent toestel
          /// </summary>
          /// <param name="Vermogensaandeel">Vermogensaandeel</param>
          /// <returns>Dekkingsgraad</returns>
          public static double GeefDekkingsgraad(double Vermogensaandeel)
          {
               // Bracket endpoints, set by exactly one branch below.
               double x1 = 0;
               double x2 = 0;
               double y1 = 0;
               double y2 = 0;

               // Uses the same band edges and strict comparisons as Tabel22, but the values
               // differ. They rise steeply to 0.59 at 0.2 and 0.88 at 0.3, then climb only to 0.91
               // at 0.4 and 0.92 at 0.5.
               if (Vermogensaandeel < 0.2)
               {
                    x1 = 0; x2 = 0.2; y1 = 0; y2 = 0.59;
               }
               else if (Vermogensaandeel < 0.3)
               {
                    x1 = 0.2; x2 = 0.3; y1 = 0.59; y2 = 0.88;
               }
               else if (Vermogensaandeel < 0.4)
               {
                    x1 = 0.3; x2 = 0.4; y1 = 0.88; y2 = 0.91;
               }
               else if (Vermogensaandeel < 0.5)
               {
                    x1 = 0.4; x2 = 0.5; y1 = 0.91; y2 = 0.92;
               }
               else
               {
                    // The last band, from (0.5, 0.92) to (1, 1), also takes values above 1 and
                    // NaN.
                    x1 = 0.5;
                    x2 = 1;
                    y1 = 0.92;
                    y2 = 1;
               }

               return Regelgeving.Formules.InterpoleerLineair(Vermogensaandeel, x1, x2, y1, y2);
          }
     }

     /// <summary>
     /// Tabel 24
     /// </summary>
     public static class Tabel24
     {
          /// <summary>
          /// Geeft dekkingsgraad brand gas in warmteopwekker
          /// </summary>
          /// <param name="Vermogensaandeel">Vermogensaandeel</param>
          /// <returns>Dekkingsgraad</returns>
          public static double GeefDekkingsgraad(double Vermogensaandeel)
          {
               // Bracket endpoints, set by exactly one branch below.
               double x1 = 0;
               double x2 = 0;
               double y1 = 0;
               double y2 = 0;

               // Edges are at 0.1, 0.15 and 0.2, with strict <. The value reaches 0.3 at 0.1, 0.45
               // at 0.15 and 0.6 at 0.2. Negative input takes this first band.
               if (Vermogensaandeel < 0.1)
               {
                    x1 = 0; x2 = 0.1; y1 = 0; y2 = 0.3;
               }
               else if (Vermogensaandeel < 0.15)
               {
                    x1 = 0.1; x2 = 0.15; y1 = 0.3; y2 = 0.45;
               }
               else if (Vermogensaandeel < 0.2)
               {
                    x1 = 0.15; x2 = 0.2; y1 = 0.45; y2 = 0.6;
               }
               else
               {
                    // Both y ends are 0.6 across the whole band from 0.2 to 1. Values above 1 and
                    // NaN also land here.
                    x1 = 0.2;
                    x2 = 1;
                    y1 = 0.6;
                    y2 = 0.6;
               }

               return Regelgeving.Formules.InterpoleerLineair(Vermogensaandeel, x1, x2, y1, y2);
          }
     }

     /// <summary>
     /// Tabel 25
     /// </summary>
     public static class Tabel25
     {
          /// <summary>
          /// Geeft bijdrage door zonneboiler
          /// </summary>
          /// <param name="Collectoroppervlak">Collectoroppervlak</param>
          /// <returns>Bijdrage</returns>
          public static double GeefBijdrage(double Collectoroppervlak)
          {
               // Bracket endpoints, used only when one of the table bands is chosen.
               double x1 = 0;
               double x2 = 0;
               double y1 = 0;
               double y2 = 0;

               // Bands use <=, so exactly 1.8 takes the first band. The endpoints chain through
               // 190, 500, 1050 and 1760 at areas 1.8, 2.7, 4 and 5.5. Zero and negative areas
               // fall in this first band.
               if (Collectoroppervlak <= 1.8)
               {
                    x1 = 0; x2 = 1.8; y1 = 0; y2 = 190;
               }
               else if (Collectoroppervlak <= 2.7)
               {
                    x1 = 1.8; x2 = 2.7; y1 = 190; y2 = 500;
               }
               else if (Collectoroppervlak <= 4)
               {
                    // Worked case: an area of 3 passes the first two tests and takes the band from
                    // (2.7, 500) to (4, 1050).
                    x1 = 2.7; x2 = 4; y1 = 500; y2 = 1050;
               }
               else if (Collectoroppervlak <= 5.5)
               {
                    x1 = 4; x2 = 5.5; y1 = 1050; y2 = 1760;
               }
               else
               {
                    // Above 5.5, or for NaN, the table is left and the result comes from
                    // Formules.Standaard.Bereken_Qze_rv with Constanten.Qze_rv_m2 and the area.
                    // Whether that result meets 1760 at 5.5 depends on that formula and constant.
                    return Formules.Standaard.Bereken_Qze_rv(Constanten.Qze_rv_m2, Collectoroppervlak);
               }

               // Reached only for areas up to 5.5.
               return Regelgeving.Formules.InterpoleerLineair(Collectoroppervlak, x1, x2, y1, y2);
          }
     }

     /// <summary>
     /// Tabel 26
     /// </summary>
     public static class Tabel26
     {
          /// <summary>
          /// Geeft Qwaakvlam
          /// </summary>
          /// <param name="Waakvlam">Waakvlam</param>
          /// <returns>Qwaakvlam</returns>
          public static int GeefQwaakvlam(bool Waakvlam)
          {
               // A fixed amount: 2500 when Waakvlam is set, otherwise 0.
               if (Waakvlam) return 2500;
               else return 0;
          }
     }

     /// <summary>
     /// Tabel 27
     /// </summary>
     public static class Tabel27
     {
          /// <summary>
          /// Rows are indexed by the integer value of WarmtapwaterToestelEnum. Column Nspec holds
          /// the first value and column Qstilstandsv the second. The array is filled once in the
          /// static constructor.
          /// </summary>
          private static double[,] mTabel;
          private const int Nspec = 0;
          private const int Qstilstandsv = 1;

          static Tabel27()
          {
               // 13 rows for the 13 devices written below. An enum value outside 0 to 12 makes the
               // getters throw IndexOutOfRangeException, and an unwritten row reads 0.
               mTabel = new double[13, 2];

               // Devices share values. Both geiser types, Collectief and Gasboiler use 0.77. The
               // combi devices step 0.70, 0.80 and 0.90 from CR to VR to HR.
               mTabel.SetValue(0.77, Convert.ToInt16(WarmtapwaterToestelEnum.Badgeiser), Nspec);
               mTabel.SetValue(0.77, Convert.ToInt16(WarmtapwaterToestelEnum.Collectief), Nspec);
               mTabel.SetValue(0.70, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapCR), Nspec);
               mTabel.SetValue(0.80, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapVR), Nspec);
               mTabel.SetValue(0.90, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapHR), Nspec);
               mTabel.SetValue(0.70, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatCR), Nspec);
               mTabel.SetValue(0.80, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatVR), Nspec);
               mTabel.SetValue(0.90, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatHR), Nspec);
               // ElektrBoiler has the lowest value in this column, 0.50, and WarmteleveringDerden
               // has the highest, 1.00.
               mTabel.SetValue(0.50, Convert.ToInt16(WarmtapwaterToestelEnum.ElektrBoiler), Nspec);
               mTabel.SetValue(0.77, Convert.ToInt16(WarmtapwaterToestelEnum.Gasboiler), Nspec);
               mTabel.SetValue(0.77, Convert.ToInt16(WarmtapwaterToestelEnum.Keukengeiser), Nspec);
               mTabel.SetValue(0.91, Convert.ToInt16(WarmtapwaterToestelEnum.Warmtepompboiler), Nspec);
               mTabel.SetValue(1.00, Convert.ToInt16(WarmtapwaterToestelEnum.WarmteleveringDerden), Nspec);

               // In the second column, Collectief, Gasboiler and WarmteleveringDerden share
               // 8792.5. The VR and HR combi devices share 4220.4, and the CR ones share 7034.0.
               mTabel.SetValue(3270.8, Convert.ToInt16(WarmtapwaterToestelEnum.Badgeiser), Qstilstandsv);
               mTabel.SetValue(8792.5, Convert.ToInt16(WarmtapwaterToestelEnum.Collectief), Qstilstandsv);
               mTabel.SetValue(7034.0, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapCR), Qstilstandsv);
               mTabel.SetValue(4220.4, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapVR), Qstilstandsv);
               mTabel.SetValue(4220.4, Convert.ToInt16(WarmtapwaterToestelEnum.CombitapHR), Qstilstandsv);
               mTabel.SetValue(7034.0, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatCR), Qstilstandsv);
               mTabel.SetValue(4220.4, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatVR), Qstilstandsv);
               mTabel.SetValue(4220.4, Convert.ToInt16(WarmtapwaterToestelEnum.CombivatHR), Qstilstandsv);
               mTabel.SetValue(3300.0, Convert.ToInt16(WarmtapwaterToestelEnum.ElektrBoiler), Qstilstandsv);
               mTabel.SetValue(8792.5, Convert.ToInt16(WarmtapwaterToestelEnum.Gasboiler), Qstilstandsv);
               mTabel.SetValue(3270.8, Convert.ToInt16(WarmtapwaterToestelEnum.Keukengeiser), Qstilstandsv);
               mTabel.SetValue(5059.1, Convert.ToInt16(WarmtapwaterToestelEnum.Warmtepompboiler), Qstilstandsv);
               mTabel.SetValue(8792.5, Convert.ToInt16(WarmtapwaterToestelEnum.WarmteleveringDerden), Qstilstandsv);
          }

          /// <summary>
          /// Geefr verwarmingsefficiëntie
          /// </summary>
          /// <param name="Toestel">Warmwater toestel</param>
          /// <returns>Nspec</returns>
          public static double GeefNspec(WarmtapwaterToestelEnum Toestel)
          {
               // Converts the boxed double stored in the device's row back to a double. CombivatHR
               // returns 0.90.
               return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Toestel), Nspec));
          }
          /// <summary>
          /// Geefr warmteverlies
          /// </summary>
          /// <param name="Toestel">Warmwater toestel</param>
          /// <returns>Qstilstandsv</returns>
          public static double GeefQstilstandsv(WarmtapwaterToestelEnum Toestel)
          {
               // Same row, second column. ElektrBoiler returns 3300.0.
               return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Toestel), Qstilstandsv));
          }
     }

     /// <summary>
     /// Tabel 28
     /// </summary>
     public static class Tabel28
     {
          /// <summary>
          /// Geeft Qcirculatiebasis
          /// </summary>
          /// <param name="Geisoleerd">Geisoleerd</param>
          /// <returns>Qcirculatiebasis</returns>
          public static int GeefQcirculatieBasis(bool Geisoleerd)
          {
               // Two fixed amounts: 4000 when Geisoleerd is set, 10000 otherwise.
               if (Geisoleerd) return 4000;
               else return 10000;
          }
     }
}
