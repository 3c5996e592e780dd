using System;

namespace MeltaTor.Droid.UILib
{
    /// <summary>
    /// Put this on an activity class to make UIDialogViewActivity skip building the navigation bar.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DoNotShowNavBar : Attribute
    {
    }
}
