/*
 * Declares an attribute with a name and an emptiness flag.
 */
namespace Svg
{
	public interface IAttribute
	{
		string AttrName { get; }
		bool IsEmpty { get; }
	}
}
