// Stand-in for the phone's share sheet, a device that can't be had here: it logs what it was
// handed and closes at once. See README.md.
using System;
using UnityEngine;

namespace Device
{
    public static class ShareSheet
    {
        public static void Share(Texture2D picture, Action onClosed)
        {
            Debug.Log("Share sheet: a picture of " + picture.width + "x" + picture.height);
            onClosed();
        }
    }
}
