/*
 * Keeps a SimpleLoginData model; its Load, Rebuild and SetExtraFlags do nothing, and Load returns
 * an empty string.
 */
using System.Collections.Generic;
using MonoCross.Navigation;

namespace renvaLor.Controllers
{
    public class LoginController : MXController<SimpleLoginData>
    {

        public override string Load(Dictionary<string, string> parameters)
        {
            return "";
        }

        public void Rebuild()
        {
        }


        public override void Cleanup()
        {
            base.Cleanup();
        }

        public override void SetExtraFlags(object intent)
        {
        }
    }
}
