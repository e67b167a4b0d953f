/*
 * An empty public class with no fields or methods.
 */
namespace garneLixGame
{
	public class IFont
	{
	}
}
