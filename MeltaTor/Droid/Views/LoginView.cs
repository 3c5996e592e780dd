/*
 * Login screen. Render, which the base OnCreate calls first, builds an email and password form.
 * OnCreate then adds the background, back button, login button and forgot-password button. Each
 * action runs on a worker thread stored in th, behind a "please wait" dialog whose Cancel button
 * aborts that thread. Workers treat an empty string from the service as success and report back on
 * the UI thread. A successful login navigates to "menu", and a successful reset shows a
 * confirmation.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Dialog;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using MeltaTor.Controllers;
using MeltaTor.Droid.UILib;
using MonoCross.Navigation;

namespace MeltaTor.Droid.Views
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "Login view", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class LoginView : UIDialogViewActivity<SimpleLoginData, LoginController>
    {
        private EntryElement loginElement;
        private EntryElement passwordElement;
        private UIAlertView progressDialog;
        private UIButton btnForgot;
        private UIButton btnLogin;

        protected override void OnCreate(Bundle bundle)
        {
            // loginElement and passwordElement exist after this call, because the base runs
            // Render, so the button handlers below can read them.
            base.OnCreate(bundle);
            RequestedOrientation = ScreenOrientation.Portrait;
            // AdjustPan shifts the window so the focused entry stays visible when the keyboard
            // opens, instead of resizing the layout.
            Window.SetSoftInputMode(SoftInput.AdjustPan);

            UIImage background = UIImage.FromFile("Images/back.png");
            View.MainLayout.SetBackgroundDrawable(new BitmapDrawable(background.GetBitmap()));

            // NavBar is non-null here because this class has no DoNotShowNavBar attribute.
            UIButton btnBack = Helper.SetNavBar(NavBar, Translations.MSG("splash_login"), Helper.NavarButtonIcons.prev);
            btnBack.TouchUpInside += (sender, e) => { OnBackPressed(); };

            btnLogin = Helper.BuildFuzzlinesButton(new RectangleF(180f, 220f, 120f, 47f));
            btnLogin.SetTitle(Translations.MSG("splash_login"), UIControlState.Normal);
            View.AddSubview(btnLogin);
            btnLogin.TouchUpInside += (sender, e) =>
            {
                // Trim makes whitespace-only input count as empty. Email is checked first, so at
                // most one alert shows.
                if (loginElement.Value.Trim().Length == 0)
                {
                    UIAlertView alert = new UIAlertView("", Translations.MSG("account_noemail"), null, "OK", null);
                    alert.Show(this);
                    return;
                }
                if (passwordElement.Value.Trim().Length == 0)
                {
                    UIAlertView alert = new UIAlertView("", Translations.MSG("account_nopsw"), null, "OK", null);
                    alert.Show(this);
                    return;
                }
                ShowProgressAndStart(RunLogin);
            };

            btnForgot = UIButton.FromType(UIButtonType.Custom);
            btnForgot.Frame = new RectangleF(20f, 220f, 150f, 47f);
            btnForgot.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName, 15f);
            btnForgot.SetTitle(Translations.MSG("splash_forgot"), UIControlState.Normal);
            btnForgot.SetTitleColor(Helper.GameTextColor, UIControlState.Normal);
            btnForgot.SetTitleColor(UIColor.FromRGB(175, 175, 175), UIControlState.Highlighted);
            btnForgot.SetTitleShadowColor(UIColor.FromRGBA(0f, 0f, 0f, 0.6f), UIControlState.Normal);
            btnForgot.SetTitleShadowColor(UIColor.Clear, UIControlState.Highlighted);
            btnForgot.TitleShadowOffset = new SizeF(0f, -1.5f);
            // UIEdgeInsets takes top first, so this nudges the title up by 1.
            btnForgot.TitleEdgeInsets = new UIEdgeInsets(-1f, 0f, 0f, 0f);
            // Unlike login, no empty check runs here, so ResetPassword sends whatever the email
            // field holds.
            btnForgot.TouchUpInside += (sender, e) => { ShowProgressAndStart(ResetPassword); };
            View.AddSubview(btnForgot);
        }

        /// <summary>
        /// Each call replaces progressDialog and th. Cancel aborts whichever thread th holds at
        /// click time and swallows any failure.
        /// </summary>
        private void ShowProgressAndStart(ThreadStart work)
        {
            progressDialog = new UIAlertView("", Translations.MSG("pleasewait"), null, Translations.MSG("Cancel"), null);
            progressDialog.Show(this);
            progressDialog.Clicked += (sender1, buttonArgs) =>
            {
                if (th != null)
                {
                    try
                    {
                        th.Abort();
                        th = null;
                    }
                    catch
                    {
                    }
                }
            };
            // Keeping the thread in the base field also lets OnStop abort it if the screen stops
            // mid-request.
            th = new Thread(work);
            th.Start();
        }

        public void Rebuild()
        {
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Rebuilds the form from scratch each time, so both entries start empty.
        /// </summary>
        public override void Render()
        {
            if (Root != null)
                Root.Clear();

            loginElement = new EntryElement(Translations.MSG("account_login"), "");
            loginElement.Email = true;
            passwordElement = new EntryElement(Translations.MSG("account_password"), "");
            passwordElement.Password = true;

            RootElement root = new RootElement(Translations.MSG("account_navbar"));
            Section section = new Section();
            section.Add(loginElement);
            section.Add(passwordElement);
            root.Add(section);
            Root = root;

            GC.Collect(0);
        }

        public void RunLogin()
        {
            // Runs on the worker thread. The email is lowercased and the password is passed as
            // typed. An empty result means success, and anything else is the message to show.
            string ret = BLService.ValidateConnectionAndSetupDatabase(loginElement.Value.ToLower(), passwordElement.Value, "", "", SessionState.OpenWithLinkCode);
            InvokeOnMainThread(() =>
            {
                try
                {
                    // A failing dismiss is ignored so the result is still handled.
                    progressDialog.DismissWithClickedButtonIndex(-1, true);
                }
                catch
                {
                }
                if (ret != "")
                {
                    UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
                    alert.Show(this);
                    return;
                }
                progressDialog.DismissWithClickedButtonIndex(-1, true);
                // Because of NoHistory, back from the menu does not return to this screen.
                MXContainer.Navigate(null, "menu");
            });
        }

        private void ResetPassword()
        {
            // Runs on the worker thread with the lowercased email. As with login, an empty result
            // means success.
            string ret = BLService.ResetPassword(loginElement.Value.ToLower());
            InvokeOnMainThread(() =>
            {
                try
                {
                    progressDialog.DismissWithClickedButtonIndex(-1, true);
                }
                catch
                {
                }
                if (ret != "")
                {
                    UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
                    alert.Show(this);
                    return;
                }
                progressDialog.DismissWithClickedButtonIndex(-1, true);
                UIAlertView done = new UIAlertView("", Translations.MSG("account_resetdone"), null, "OK", null);
                done.Show(this);
            });
        }
    }
}
