/*
 * Sprache combinator that parses a following item but keeps only the first parser's value.
 */
using Sprache;

namespace CylaZo.Geometrie
{
	public static class ParserExtensions
	{
		public static Parser<T> FollowedBy<T, U>(this Parser<T> parser, Parser<U> after)
		{
			return parser.SelectMany(x => after, (x, ignore) => x);
		}
	}
}
