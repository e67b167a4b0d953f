/*
 * An empty public class with no fields or methods.
 */
namespace garneLixGame.js
{
    public class JDll
    {
    }
}
