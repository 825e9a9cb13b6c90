using System;

namespace JalviRix.Support
{
	/// <summary>
	/// Vergelijkt twee strings op een logische manier als mens. 
	/// t1, t10, t2 wordt dan gesorteerd t1, t2, t10;<br />
	/// Alle overloads en methodes hebben dezelfde parameters als String.Compare.
	/// </summary>
	/// <remarks>
	/// Letters worden zonder onderscheid in hoofdletters vergeleken, getallen op hun waarde.
	/// </remarks>
	public class StringLogicalComparer
	{
		#region Methoden (1)

		// Statische 

		public static int Compare(string s1, string s2)
		{
			// Null sorts before any string and empty before any non-empty string, so the checks
			// below can index position 0 safely.
			if (s1 == null && s2 == null)
				return 0;
			if (s1 == null)
				return -1;
			if (s2 == null)
				return 1;
			if (s1.Equals(String.Empty) && s2.Equals(String.Empty))
				return 0;
			if (s1.Equals(String.Empty))
				return -1;
			if (s2.Equals(String.Empty))
				return 1;

			// A string starting with a symbol or space sorts before one starting with a letter or
			// digit, whatever follows.
			bool special1 = Char.IsLetterOrDigit(s1, 0);
			bool special2 = Char.IsLetterOrDigit(s2, 0);
			if (special1 && !special2)
				return 1;
			if (!special1 && special2)
				return -1;

			int i1 = 0, i2 = 0;
			int result = 0;
			do
			{
				bool n1 = Char.IsDigit(s1, i1);
				bool n2 = Char.IsDigit(s2, i2);
				// Two non-digits: letters compare without case, other characters by their code,
				// and a non-letter sorts before a letter.
				if (!n1 && !n2)				// Beide niet-nummers
				{
					bool c1 = Char.IsLetter(s1, i1);
					bool c2 = Char.IsLetter(s2, i2);
					if ((c1 && c2) || (!c1 && !c2))	// Ze zijn allebei een letter of niet
					{
						// "IgnoreCase" en/of een CultureInfo is relevant als z'n een vreemde taal parsed ( 127b.DHG vs 127B.DHG levert afwijkend resultaat als ignorecase wel wordt gebruikt of cultureinfo
						if (c1 && c2)
							result = Char.ToLower(s1[i1]).CompareTo(Char.ToLower(s2[i2]));
						else
							result = s1[i1].CompareTo(s2[i2]);

						if (result != 0)
							return result;
					}
					else if (!c1 && c2)
						return -1;
					else if (c1 && !c2)
						return 1;
				}
				else if (n1 && n2)
				{
					// Both sides start a digit run here; CompareNum moves i1 and i2 to the last
					// digit of their runs, so the increments below step past the whole number.
					result = CompareNum(s1, ref i1, s2, ref i2);
					if (result != 0)
						return result;
				}
				else if (n1)
					return -1;
				else if (n2)
					return 1;

				i1++;
				i2++;

				// When one string runs out while the other still has characters, the shorter one
				// sorts first; "t1" comes before "t1a".
				if (i1 >= s1.Length && i2 >= s2.Length)
					return 0;
				else if (i1 >= s1.Length)
					return -1;
			}
			while (i2 < s2.Length);

			// Reached only when s2 is used up while s1 still has characters, so s1 is the longer
			// one and sorts after.
			return 1;
		}

		private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
		{
			// nzStart skips leading zeros so "007" and "7" both count as one significant digit.
			int nzStart1 = i1, nzStart2 = i2; // nz_start, i will be at start of non-zeros
			int end1 = i1, end2 = i2; // end, i will be at end of number

			ScanNumEnd(s1, i1, ref end1, ref nzStart1);
			ScanNumEnd(s2, i2, ref end2, ref nzStart2);

			int start1 = i1; // Start (original value of i, i will be at end of number)
			i1 = end1 - 1;   // Leave i at last digit of number
			int start2 = i2; // Start (original value of i, i will be at end of number)
			i2 = end2 - 1;   // Leave i at last digit of number

			int nzLength1 = end1 - nzStart1; // Length (nonzero length)
			int nzLength2 = end2 - nzStart2;

			// With leading zeros removed, more significant digits means a larger value: "12" beats
			// "9" because 2 > 1 digits.
			if (nzLength1 < nzLength2)
				return -1; // Number is smaller than num2 (len)
			if (nzLength1 > nzLength2)
				return 1;  // Number is larger than num2 (len nz)

			// The nonzero lengths are the same, just compare the numbers

			for (int j1 = nzStart1, j2 = nzStart2; j1 <= i1; j1++, j2++)
			{
				// Same significant length, so comparing digit characters one by one gives numeric
				// order.
				int result = s1[j1].CompareTo(s2[j2]);
				if (result != 0)
					return result;
			}

			// They are the same, the longest one comes first (len, not len nz)

			int length1 = end1 - start1;
			int length2 = end2 - start2;

			// Equal value but different padding: the longer run (more leading zeros) sorts first,
			// so "007" comes before "7".
			if (length1 == length2)
				return 0;

			return length1 > length2 ? -1 : 1;
		}

		/// <summary>
		/// Sets end one past the last digit of the run starting at start, and nzStart to the first
		/// non-zero digit; for an all-zero run nzStart equals end.
		/// </summary>
		private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
		{
			nzStart = start;
			end = start;

			bool countZeros = true;
			while (Char.IsDigit(s, end))
			{
				if (countZeros)
				{
					if (s[end].Equals('0'))
						nzStart++;
					else
						countZeros = false;
				}

				end++;

				// Stops at the end of the string, because Char.IsDigit would throw for an index
				// equal to the length.
				if (end >= s.Length)
					break;
			}
		}

		#endregion Methoden
	}
}
