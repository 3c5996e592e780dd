/*
 * Defines the value sets that the UI helper layer uses for control states, horizontal content
 * alignment, button kinds, text alignment and image content modes.
 */
using Android.Text.Style;
using MonoCross.Navigation;

namespace MeltaTor.Droid.UILib
{
    public enum UIControlState
    {
        Normal,
        Highlighted,
        Disabled
    }

    public enum UIControlContentHorizontalAlignment
    {
        Center,
        Left,
        Right
    }

    public enum UIButtonType
    {
        /// <summary>
        /// Custom is the only button kind declared here.
        /// </summary>
        Custom
    }

    public enum UITextAlignment
    {
        Left,
        Right,
        Center,
        Top,
        TopCenter
    }

    public enum UIViewContentMode
    {
        Center,
        Left,
        Right,
        ScaleToFill,
        ScaleAspectFill,
        ScaleAspectFit
    }
}
