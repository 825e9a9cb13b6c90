using System;

namespace DorviNo
{
   /// <summary>
   /// The operands must be boxed values of one and the same enum type. Results come back as the
   /// boxed underlying integer, not as the enum type.
   /// </summary>
   public static class AldeRenFlagsEnumTools
   {

      // Om een flag union te krijgen voor twee object waarvan het type een flags enum is:
      /// <summary>
      /// Geef de union terug voor twee flaggetjes. Dit is dus een Or-operatie.
      /// </summary>
      public static object Union(object A, object B)
      {
         // Only byte, ushort, uint, ulong and int backed enums are handled. Other underlying types
         // hit the default branch.
         CheckOperands(A, B);

         switch (Type.GetTypeCode(A.GetType())) {
            case TypeCode.Byte:
               // The casts back to byte and ushort are required because C# widens | and & on these
               // types to int.
               return (byte)((byte)A | (byte)B);
            case TypeCode.UInt16:
               return (ushort)((ushort)A | (ushort)B);
            case TypeCode.UInt32:
               return (uint)A | (uint)B;
            case TypeCode.UInt64:
               return (ulong)A | (ulong)B;
            case TypeCode.Int32:
               return (int)A | (int)B;
            default:
               DhDbLog.LogAssert(false, "COMFLENUM_UNION_TYPCOD");
               // The assert may not throw, so callers must handle a null result.
               return null;
         }
      }

      /// <summary>
      /// Geef de doorsnee van de twee flags enums terug: dus alleen de elementen die in beide elementen aanwezig zijn.
      /// </summary>
      public static object Intersect(object A, object B)
      {
         CheckOperands(A, B);

         switch (Type.GetTypeCode(A.GetType())) {
            case TypeCode.Byte:
               return (byte)((byte)A & (byte)B);
            case TypeCode.UInt16:
               return (ushort)((ushort)A & (ushort)B);
            case TypeCode.UInt32:
               return (uint)A & (uint)B;
            case TypeCode.UInt64:
               return (ulong)A & (ulong)B;
            case TypeCode.Int32:
               return (int)A & (int)B;
            default:
               DhDbLog.LogAssert(false, "COMFLENUM_INTERS_TYPCOD");
               return null;
         }
      }

      /// <summary>
      /// Geef de Difference terug van de flags: dus de bits die in A aan staan en die niet in B aanstaan.
      /// </summary>
      public static object Diff(object A, object B)
      {
         CheckOperands(A, B);

         switch (Type.GetTypeCode(A.GetType())) {
            case TypeCode.Byte:
               // (A | B) ^ B equals A & ~B. For A = 1010 and B = 0110: 1110 ^ 0110 = 1000.
               return (byte)(((byte)A | (byte)B) ^ (byte)B);
            case TypeCode.UInt16:
               return (ushort)(((ushort)A | (ushort)B) ^ (ushort)B);
            case TypeCode.UInt32:
               return ((uint)A | (uint)B) ^ (uint)B;
            case TypeCode.UInt64:
               return ((ulong)A | (ulong)B) ^ (ulong)B;
            case TypeCode.Int32:
               return ((int)A | (int)B) ^ (int)B;
            default:
               DhDbLog.LogAssert(false, "COMFLENUM_DIFF_TYPCOD");
               return null;
         }
      }

      /// <summary>
      /// Geeft terug of alle flags in A aan staan in B.
      /// </summary>
      public static bool In(object A, object B)
      {
         CheckOperands(A, B);

         switch (Type.GetTypeCode(A.GetType())) {
            case TypeCode.Byte:
               // When A is 0, this is always true, since the empty set is contained in any B.
               return ((byte)A & (byte)B) == (byte)A;
            case TypeCode.UInt16:
               return ((ushort)A & (ushort)B) == (ushort)A;
            case TypeCode.UInt32:
               return ((uint)A & (uint)B) == (uint)A;
            case TypeCode.UInt64:
               return ((ulong)A & (ulong)B) == (ulong)A;
            case TypeCode.Int32:
               return ((int)A & (int)B) == (int)A;
            default:
               DhDbLog.LogAssert(false, "COMFLENUM_IN_TYPCOD");
               return false;
         }
      }

      /// <summary>
      /// Geeft true als een enkel bitje uit A ook in B aan staat.
      /// </summary>
      public static bool Overlap(object A, object B)
      {
         CheckOperands(A, B);

         switch (Type.GetTypeCode(A.GetType())) {
            case TypeCode.Byte:
               // When either operand is 0, this is always false.
               return ((byte)A & (byte)B) != 0;
            case TypeCode.UInt16:
               return ((ushort)A & (ushort)B) != 0;
            case TypeCode.UInt32:
               return ((uint)A & (uint)B) != 0;
            case TypeCode.UInt64:
               return ((ulong)A & (ulong)B) != 0;
            case TypeCode.Int32:
               return ((int)A & (int)B) != 0;
            default:
               DhDbLog.LogAssert(false, "COMFLENUM_OVERLAP_TYPCOD");
               return false;
         }
      }

      // Uitleg implementatie EnumToString:
      // StringRow[0] is de tekst voor de waarde 0 (geen enkele flag aan).
      // StringRow[j] (j >= 1) hoort bij bit j-1; de lage bits komen eerder in de lijst dan de hoge bits.
      // Dus met StringRow = { "", "Uit", "Aan" }:
      //    (A)
      //    0      = ""
      //    1      = "Uit"
      //    2      = "Aan"
      //    3      = "Uit" + SeparatorStr + "Aan"
      // Bits waarvoor geen element in StringRow is, worden genegeerd.

      public static string EnumToString(object A, string[] StringRow, string SeparatorStr)
      {
         // The underlying value is unboxed with casts of its own type code. Unboxing a boxed enum
         // to its underlying type is allowed, so no Convert call is needed.
         DhDbLog.LogAssert((A.GetType().IsEnum), "COMFLENUM_TOSTR_ENUM");

         string s = null;

         // A null or empty StringRow makes the result null, even for nonzero values.
         if (StringRow != null && StringRow.Length != 0) {
            ulong i;
            TypeCode Tipo = Type.GetTypeCode(A.GetType());
            switch (Tipo) {
               case TypeCode.Byte:
                  i = (byte)A;
                  break;
               case TypeCode.UInt16:
                  i = (ushort)A;
                  break;
               case TypeCode.UInt32:
                  i = (uint)A;
                  break;
               case TypeCode.UInt64:
                  i = (ulong)A;
                  break;
               case TypeCode.Int32:
                  // A negative int sign-extends to 64 bits. The loop still ends, because j is
                  // bounded by StringRow.Length.
                  i = (ulong)((int)A);
                  break;
               default:
                  DhDbLog.LogAssert(false, "COMFLENUM_TOSTR_TYPCOD");
                  i = 0;
                  break;
            }

            bool EersteFlag = false;
            // The loop stops at the first of: no bits left, or no names left. With StringRow of
            // length 3, only bits 0 and 1 are read; 5 (101) gives just StringRow[1].
            for (int j = 1; j < StringRow.Length && i != (ulong)0; i >>= 1, j++) {
               if ((i & 1) != 0) {
                  if (EersteFlag) {
                     s += SeparatorStr + StringRow[j];
                  } else {
                     s = StringRow[j];
                     EersteFlag = true;
                  }
               }
            }
            // StringRow[0] is used only when no named bit was set, including for values whose only
            // bits are beyond the list.
            if (!EersteFlag) {
               s = StringRow[0];
            }
         }
         return s;
      }

      /// <summary>
      /// Converteer een flat enum, waarvan de 0 als index betekenisloos is, naar de bit die in een flags enum aangezet
      /// moet worden. De waarde 1 op plaats 1 betekent dus 2 in de flags enum.
      /// Als een enumwaarde niet betekenisvol is, dan geef je 0 terug, dat is een veilige waarde die nooit uitgedaan kan worden.
      /// </summary>
      public static int FlatEnumToFlagsEnum(int FlatEnumValue, int FlatEnumOffset)
      {
         int resultaat;

         // Example: value 3 with offset 1 gives 1 << 2 = 4. The value equal to the offset maps to
         // bit 0, and values below it map to 0.
         int Verschuiving = FlatEnumValue - FlatEnumOffset;
         if (Verschuiving < 0) {
            resultaat = 0;
         } else {
            // For int, C# masks the shift count to 5 bits, so a shift of 32 or more wraps around
            // instead of giving 0.
            resultaat = 1 << Verschuiving;
         }

         return resultaat;
      }

      /// <summary>
      /// Het aanwezig zijn de 0 is betekenisloos, geef daarom false terug, geef anders de status terug.
      /// </summary>
      public static bool FlatEnumInFlagsEnum(int FlatEnumValue, int FlatEnumOffset, int FlagsEnumValue)
      {
         bool resultaat;

         int Verschuiving = FlatEnumValue - FlatEnumOffset;
         if (Verschuiving < 0) {
            DhDbLog.LogAssert(false, "COMFLENUM_FLTEINFLGE_DUMMYVAL");
            resultaat = false;
         } else {
            // The same 5-bit shift masking applies here, which mirrors FlatEnumToFlagsEnum.
            resultaat = ((FlagsEnumValue >> Verschuiving) & 1) != 0;
         }

         return resultaat;
      }

      // .........................................................
      // Interne hulpjes:
      // .........................................................

      private static void CheckOperands(object A, object B)
      {
         DhDbLog.LogAssert((A != null), "COMFLENUM_CHECK_ANULL");
         DhDbLog.LogAssert((B != null), "COMFLENUM_CHECK_BNULL");
         // A.GetType() is evaluated even if the null assertion failed, so a null A still throws
         // here.
         DhDbLog.LogAssert(A.GetType() == B.GetType(), "COMFLENUM_CHECK_TYPEEQ");
         DhDbLog.LogAssert(A.GetType().IsEnum, "COMFLENUM_CHECK_ENUM");
      }
   }
}
