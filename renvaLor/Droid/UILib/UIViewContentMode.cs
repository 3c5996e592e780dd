/*
 * View content modes; Center, Left and Right are fixed at 0 to 2, and the rest continue as 3 to 6.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;

namespace renvaLor.Droid.UILib
{
    public enum UIViewContentMode
    {
        Center = 0,
        Left = 1,
        Right = 2,
        ScaleToFill,
        ScaleAspectFill,
        ScaleAspectFit,
        ParentTop
    }
}
