using System;

#if MELTATOR
namespace MeltaTor.Droid.UILib
#else
namespace renvaLor.Droid.UILib
#endif
{
    /// <summary>
    /// Put this on an activity class to make UIDialogViewActivity skip building the navigation bar.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DoNotShowNavBar : Attribute
    {
    }
}
