namespace garneLix.SelfUI.ctrl
{
    public static class ISprite
    {
        /// <summary>
        /// The character with this code as a string; UMessage's markers are private-use characters (0xea60 and on).
        /// </summary>
        public static string intToCharToASCII(int code)
        {
            return ((char)code).ToString();
        }
    }
}
