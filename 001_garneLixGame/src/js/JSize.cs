/*
 * A width and height pair, filled in by ISprite.getDrawTextSize.
 */
namespace garneLixGame.js
{
    public class JSize
    {
        public int width;
        public int height;
    }
}
