using System.Drawing;

namespace garneLixGame.js
{
    /// <summary>
    /// What JBCof holds: a picture taken from the bitmap table.
    /// </summary>
    public class BCof
    {
        public Bitmap bitmap;
        public BCof(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }
    }
}
