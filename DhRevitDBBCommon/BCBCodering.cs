/*
 * Classifies code strings by their length and by characters at fixed positions, and extracts a
 * WUID from a pipe-separated code. Geometry codes are exactly 8 characters long and start with a
 * digit or one of - + = : " ,. On those codes, the character at index 7 separates self-drawn codes
 * ('0' to '5') from schil codes ('6', '7', '!', '|'). IsHDHSchilCode widens the schil test, and
 * GeefWuidUitCode cuts the WUID out of a code.
 */
namespace DhRevitDBBCommon
{
	public static class BCBCodering
	{
		public static bool AFIsHDHBOTCode(string Code)
		{
			// Code must not be null; codes shorter than 38 characters never count, whatever their
			// first character.
			if (Code.Length < 38)
				return false;

			if (Code.StartsWith("=") || Code.StartsWith("+") || Code.StartsWith("#"))
				return true;

			return false;
		}

		public static bool IsZelfTekenen(string Code)
		{
			if (!IsHDHGeometrieCode(Code))
				return false;

			// Index 7 is the last character, because the geometry check guarantees a length of 8.
			var sideCharacter = Code[7];
			if (sideCharacter >= '0' && sideCharacter <= '5')
				return true;
			return false;
		}

		public static bool IsHDHGeometrieCode(string Code)
		{
			if (Code.Length == 8)
			{
				var firstChar = Code[0];
				if (firstChar >= '0' && firstChar <= '9' || firstChar == '-' || firstChar == '+' || firstChar == '=' || firstChar == ':' || firstChar == '"' || firstChar == ',')
					return true;
			}
			return false;
		}

		/// <summary>
		/// Een HDH code die schil is: 018115!
		/// </summary>
		public static bool IsSchilCode(string Code)
		{
			if (!IsHDHGeometrieCode(Code))
				return false;

			var sideCharacter = Code[7];
			if (sideCharacter >= '6' && sideCharacter <= '7' || sideCharacter == '!' || sideCharacter == '|')    //7 is midden van kozijn
				return true;
			return false;
		}

		public static bool IsHDHSchilCode(string Code)
		{
			if (IsSchilCode(Code))
				return true;

			// Also accepts codes of 8 or more characters that start with '0' and carry '8', 'G',
			// '6', '7', '!' or '|' at index 7, so "0181140G|x" passes here although IsSchilCode
			// rejects it for its length.
			if (Code.Length >= 8 && Code[0] == '0' && (Code[7] == '8' || Code[7] == 'G' || Code[7] >= '6' && Code[7] <= '7' || Code[7] == '!' || Code[7] == '|'))    //7 is midden van kozijn
				return true;

			return false;
		}

		public static string GeefWuidUitCode(string Code)
		{
			if (string.IsNullOrEmpty(Code))
				return string.Empty;

			var Wuid = Code;
			var CodeLowered = Code;
			var PipeIndex = CodeLowered.IndexOf("|");
			// A first pipe at index 6, 8 or 9 marks a prefix that is dropped, so "01731!|W1|Kleur"
			// becomes "W1|Kleur"; a pipe anywhere else leaves the code whole.
			switch (PipeIndex)
			{
				case 6:
				case 8:
				case 9:                                                     // zowel 01731! als 01731!0
					CodeLowered = CodeLowered.Substring(PipeIndex + 1);
					Wuid = Wuid.Substring(PipeIndex + 1);
					break;
			}

			var NextPipeIndex = CodeLowered.IndexOf("|");
			var KleurIndex = CodeLowered.IndexOf("Kleur");
			var BitmapIndex = CodeLowered.IndexOf("Bitmap");

			var kleurString = string.Empty;
			var bitmapString = string.Empty;
			if (NextPipeIndex >= 0 && KleurIndex > PipeIndex)
			{
				var indexPipeNaKleur = Wuid.IndexOf("|", KleurIndex);
				Wuid = CodeLowered.Substring(0, NextPipeIndex);

				if (indexPipeNaKleur < 0)
					kleurString = CodeLowered.Substring(NextPipeIndex);
				else
					kleurString = CodeLowered.Substring(NextPipeIndex, indexPipeNaKleur - NextPipeIndex);
			}
			if (NextPipeIndex >= 0 && BitmapIndex > PipeIndex)
			{
				var indexPipeNaBMP = CodeLowered.IndexOf("|", BitmapIndex);
				Wuid = CodeLowered.Substring(0, NextPipeIndex);

				if (indexPipeNaBMP < 0)
					bitmapString = CodeLowered.Substring(NextPipeIndex);
				else
					bitmapString = CodeLowered.Substring(NextPipeIndex, indexPipeNaBMP - NextPipeIndex);
			}

			// Whatever path was taken, the result is cut at its first pipe, so "W1|Kleur" gives
			// "W1" and a code without pipes comes back unchanged.
			var VolgendePipeIndex = Wuid.IndexOf("|");
			if (VolgendePipeIndex >= 0)
				Wuid = Wuid.Substring(0, VolgendePipeIndex);

			return Wuid;
		}
	}
}
