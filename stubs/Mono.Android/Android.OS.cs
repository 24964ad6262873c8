// Stand-in for the Android framework: Android.OS and Android.Graphics.
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        internal readonly int Argb;

        public Color(int argb)
        {
            Argb = argb;
        }

        public override string ToString() => $"#{Argb:X8}";
    }
}
