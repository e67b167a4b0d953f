using System;
using System.IO;

namespace garneLixGame.js
{
    /// <summary>
    /// Script-facing functions for video and sound.
    /// </summary>
    public class JFuc
    {
        // End of the video's sound: video mode ends and the scenes call UPDate again.
        public static void VoideoSound_MediaEnded(object sender, EventArgs e)
        {
            IVal.Voideo = null;
            IVal.VoideoBitmap = null;
            IVal.VideoCapture = null;
        }
        // Plays audios/<name> of the game folder with volume and rate.
        public static void PlayVoid(string name, int volume, int rate)
        {
            string path = IVal.BasePath + "audios/" + name;
            if (File.Exists(path))
            {
                SoundDevice.Play(File.ReadAllBytes(path), volume, rate);
            }
        }
    }
}
