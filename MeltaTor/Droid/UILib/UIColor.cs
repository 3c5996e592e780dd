using Android.Graphics;

#if MELTATOR
namespace MeltaTor.Droid.UILib
#else
namespace renvaLor.Droid.UILib
#endif
{
    public class UILayer
    {
        public float ZPosition { get; set; }
    }

    public class UIColor
    {
        public static Color FromRGBA(int r, int g, int b, int a)
        {
            // Android's Argb takes alpha first, so the arguments are reordered here.
            return Color.Argb(a, r, g, b);
        }

        public static Color FromRGBA(float r, float g, float b, float a)
        {
            // Components run from 0 to 1 and are truncated, not rounded. For example, 0.6 alpha
            // gives (int)153.0 = 153.
            return Color.Argb((int)(a * 255f), (int)(r * 255f), (int)(g * 255f), (int)(b * 255f));
        }

        public static Color FromRGB(int r, int g, int b)
        {
            return Color.Argb(255, r, g, b);
        }

        public static Color Clear { get { return Color.Transparent; } }
        public static Color White { get { return Color.White; } }
        public static Color Black { get { return Color.Black; } }
        public static Color Red { get { return Color.Red; } }
    }
}
