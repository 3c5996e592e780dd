/*
 * Render puts the two entry fields into the dialog root. The buttons check those fields and hand
 * RunLogin or RunReset to StartWork, which shows a wait dialog and runs the method on the th
 * thread. Each worker calls the service off the UI thread, then uses InvokeOnMainThread to close
 * the dialog and show the result or navigate. Cancelling the dialog or going back aborts th.
 * NoHistory drops the screen from the back stack once it is left.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Dialog;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using MonoCross.Navigation;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// Log in with e-mail and password; the forgot button sends a password reset link to the
    /// e-mail typed.
    /// </summary>
    [Activity(Label = "Login view", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class LoginView : UIDialogViewActivity<SimpleLoginData, LoginController>
    {
        /// <summary>
        /// Replaced on every Render; the handlers and workers read whichever fields are current.
        /// </summary>
        EntryElement loginElement;
        EntryElement passwordElement;

        /// <summary>
        /// Replaced on every StartWork; the workers read this field, so they dismiss the latest
        /// dialog.
        /// </summary>
        UIAlertView progressDialog;

        UIButton btnForgot;
        UIButton btnLogin;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestedOrientation = ScreenOrientation.Portrait;
            // Pan mode moves the window instead of resizing it, so the keyboard doesn't change the
            // fixed button layout.
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustPan);

            UIImage bg = UIImage.FromFile("Images/back.png");
            View.MainLayout.SetBackgroundDrawable(new BitmapDrawable(bg.GetBitmap()));

            // The bar's back button goes through OnBackPressed, so it also aborts running work.
            UIButton backButton = Helper.SetNavBar(NavBar, Translations.MSG("splash_login"), Helper.NavarButtonIcons.prev);
            backButton.TouchUpInside += delegate { OnBackPressed(); };

            btnLogin = Helper.BuildCamorkaOrangeButton(new RectangleF(180, 220, 120, 51));
            btnLogin.SetTitle(Translations.MSG("splash_login"), UIControlState.Normal);
            View.AddSubview(btnLogin);
            btnLogin.TouchUpInside += delegate
            {
                UIAlertView alert;
                // Whitespace-only counts as empty; the e-mail is checked first, so at most one
                // alert shows. The password is still sent untrimmed.
                if (loginElement.Value.Trim().Length == 0)
                {
                    alert = new UIAlertView("", Translations.MSG("account_noemail"), null, "OK", null);
                    alert.Show(this);
                    return;
                }
                if (passwordElement.Value.Trim().Length == 0)
                {
                    alert = new UIAlertView("", Translations.MSG("account_nopsw"), null, "OK", null);
                    alert.Show(this);
                    return;
                }
                StartWork(RunLogin);
            };

            btnForgot = UIButton.FromType(UIButtonType.Custom);
            btnForgot.Frame = new RectangleF(20, 220, 150, 47);
            btnForgot.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
            btnForgot.SetTitle(Translations.MSG("splash_forgot"), UIControlState.Normal);
            btnForgot.SetTitleColor(UIColor.FromRGB(255, 255, 255), UIControlState.Normal);
            btnForgot.SetTitleColor(UIColor.FromRGB(175, 175, 175), UIControlState.Highlighted);
            btnForgot.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            btnForgot.TouchUpInside += delegate
            {
                // A reset needs only the e-mail, so the password field isn't checked.
                if (loginElement.Value.Trim().Length == 0)
                {
                    new UIAlertView("", Translations.MSG("account_noemail"), null, "OK", null).Show(this);
                    return;
                }
                StartWork(RunReset);
            };
            View.AddSubview(btnForgot);
        }

        // Shows the wait dialog (its Cancel stops the work) and runs work on a worker thread.
        void StartWork(ThreadStart work)
        {
            progressDialog = new UIAlertView("", Translations.MSG("pleasewait"), null, Translations.MSG("Cancel"), null);
            progressDialog.CanCancel = false;
            progressDialog.Show(this);
            // Cancel aborts the worker; the dialog's other handling is left to UIAlertView.
            progressDialog.Clicked += delegate(object sender1, Android.Content.DialogClickEventArgs buttonArgs)
            {
                if (th != null)
                {
                    try
                    {
                        th.Abort();
                        th = null;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            };
            // th is overwritten here; a thread that was in it before is not stopped.
            th = new Thread(work);
            th.Start();
        }

        public override void OnBackPressed()
        {
            // Pending work is aborted before leaving; exceptions from Abort are ignored.
            if (th != null)
            {
                try
                {
                    th.Abort();
                    th = null;
                }
                catch (System.Exception)
                {
                }
            }
            base.OnBackPressed();
        }

        public void Rebuild()
        {
        }

        public override void Render()
        {
            // Clearing first lets Render run again without duplicating sections.
            if (Root != null)
                Root.Clear();

            loginElement = new EntryElement(Translations.MSG("account_login"), "");
            passwordElement = new EntryElement(Translations.MSG("account_password"), "");
            loginElement.Email = true;
            passwordElement.Password = true;

            Root = new RootElement(Translations.MSG("account_navbar"))
            {
                new Section()
                {
                    loginElement,
                    passwordElement
                }
            };
            // A 10-high empty header only adds space above the section.
            UIView headerView = new UIView();
            headerView.Frame = new RectangleF(0, 0, 0, 10);
            Root[0].HeaderView = headerView;
        }

        /// <summary>
        /// Runs on a worker thread: logs in as SignupView signs up, then goes to the terms screen
        /// (when the terms were never accepted) or to the contest list.
        /// </summary>
        public void RunLogin()
        {
            // Location goes as "latitude|longitude" in invariant culture, e.g. 52.5 and 13.4 give
            // "52.5|13.4" whatever the device locale; it stays empty when no location is known.
            bool databaseDeleted;
            string loc = "";
            Location loca = SessionState.LastLocation;
            if (loca != null)
            {
                loc = loca.Latitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "|" + loca.Longitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
            }

            // The e-mail is lower-cased and the password sent as typed; an empty ret means
            // success, otherwise it is the message to show. databaseDeleted is set by the same
            // call.
            string ret = BLService.ValidateConnectionAndSetupDatabase(loginElement.Value.ToLower(), passwordElement.Value, "", loc, SessionState.OpenWithLinkCode, out databaseDeleted);
            if (BLService.login != null)
            {
                // The app's version name is recorded on the login right after it is set up, still
                // on the worker thread.
                BLService.login.VersionInfo = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
            }

            InvokeOnMainThread(new Action(() =>
            {
                try
                {
                    // Failures while closing the dialog are ignored so the result below still
                    // shows.
                    progressDialog.DismissWithClickedButtonIndex(-1, true);
                }
                catch { };

                if (ret != "")
                {
                    new UIAlertView("", ret, null, "OK", null).Show(this);
                    if (databaseDeleted)
                    {
                        // The restart waits 3000 ms so the alert is seen first.
                        new Handler(Looper.MainLooper).PostDelayed(() => Helper.RestartApp("LoginView-databasedeleted"), 3000);
                    }
                    return;
                }
                // No accepted terms date: the terms screen opens with requiredAccept, and
                // navigation to the list is left to it.
                if (BLService.login != null && !BLService.login.AcceptedEULA.HasValue)
                {
                    Intent intent = new Intent(this, typeof(TermsOfServiceView));
                    intent.PutExtra("requiredAccept", true);
                    StartActivity(intent);
                    return;
                }
                MXContainer.Navigate(null, "all");
            }));
        }

        /// <summary>
        /// Runs on a worker thread: asks the server to mail a reset link to the typed e-mail.
        /// </summary>
        void RunReset()
        {
            // Empty ret means the reset was sent and the done message shows; otherwise ret is
            // shown.
            string ret = BLService.ResetPassword(loginElement.Value.ToLower());
            InvokeOnMainThread(new Action(() =>
            {
                try
                {
                    progressDialog.DismissWithClickedButtonIndex(-1, true);
                }
                catch { };
                new UIAlertView("", ret != "" ? ret : Translations.MSG("account_resetdone"), null, "OK", null).Show(this);
            }));
        }
    }
}
