// Stand-in for UnityEngine.WWW (Unity's old web download): there is no network, so a Facebook picture
// address gives Facebook.Unity.FB's blank picture of the size asked, and any other address a blank
// 8x8 texture and an error. The download is done one frame after it starts.
using System;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly int startFrame;
        private readonly Texture2D picture;
        private readonly string failure;

        public WWW(string url)
        {
            startFrame = Time.frameCount;
            picture = Facebook.Unity.FB.Picture(url);
            if (picture == null)
            {
                picture = new Texture2D(8, 8);
                failure = "Cannot download " + url + ": there is no network";
            }
        }

        public bool isDone
        {
            get { return Time.frameCount != startFrame; }
        }

        public Texture2D texture
        {
            get { return isDone ? picture : null; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public void Dispose()
        {
        }
    }
}
