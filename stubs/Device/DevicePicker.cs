// Stand-in for the phone's camera and photo gallery pickers (a native plugin on a device).
// Nothing opens: a pick answers at once with the picture a test put in Picture (PNG or JPEG
// bytes), or with null, as when the player cancels, while Picture is null.
using System;

namespace Device
{
    public static class DevicePicker
    {
        public static byte[] Picture;

        public static void TakePicture(Action<byte[]> onPicked)
        {
            onPicked(Picture);
        }

        public static void PickFromGallery(Action<byte[]> onPicked)
        {
            onPicked(Picture);
        }
    }
}
