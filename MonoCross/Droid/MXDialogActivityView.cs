/*
 * Declares an empty class in the MonoCross.Droid namespace with no members or behavior.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Util;
using MonoCross.Utilities;
using System.Web;
using MonoCross.Navigation;

namespace MonoCross.Droid
{
    public class MXDialogActivityView        
    {
    }
}
