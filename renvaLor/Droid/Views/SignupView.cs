/*
 * Signup screen: Render builds a three-field form (email, password, name), OnCreate adds the
 * signup and terms buttons, and mm moves those buttons below the form once the list has been laid
 * out. Tapping signup checks the fields locally, then checks the network state, then shows a wait
 * dialog whose Cancel button aborts the worker, and starts RunSignUp on a thread. RunSignUp calls
 * the account service and then, on the main thread, does one of four things: shows an error,
 * restarts the app when the service reports its database was deleted, opens the terms screen if
 * the new account has no EULA acceptance, or navigates to the "all" route.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Dialog;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using MonoCross.Navigation;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// NoHistory makes Android finish this activity once the user navigates away from it, for
    /// example to the terms screen.
    /// </summary>
    [Activity(Label = "Login view", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class SignupView : UIDialogViewActivity<SignupLoginData, SignupController>
    {
        /// <summary>
        /// Created in Render and read by the signup handler and by RunSignUp, so both assume Render
        /// has already run.
        /// </summary>
        EntryElement loginElement;
        EntryElement passwordElement;
        EntryElement nameElement;

        /// <summary>
        /// Wait dialog shown while RunSignUp runs; RunSignUp dismisses it from the main thread.
        /// </summary>
        UIAlertView progressDialog;

        /// <summary>
        /// Created once in OnCreate and repositioned by mm after the form is laid out.
        /// </summary>
        UIButton btnTerms;
        UIButton btnSignup;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestedOrientation = ScreenOrientation.Portrait;
            // AdjustPan shifts the window rather than resizing it when the keyboard opens, so the
            // fixed button frames keep their coordinates.
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustPan);

            UIImage bg = UIImage.FromFile("Images/back.png");
            View.MainLayout.SetBackgroundDrawable(new BitmapDrawable(bg.GetBitmap()));

            UIButton backButton = Helper.SetNavBar(NavBar, Translations.MSG("splash_signup"), Helper.NavarButtonIcons.prev);
            backButton.TouchUpInside += delegate { OnBackPressed(); };

            // Guards against adding the buttons and their handlers a second time.
            if (btnSignup == null)
            {
                // This frame is provisional; mm replaces its vertical position once the list's
                // visible bottom is known.
                btnSignup = Helper.BuildCamorkaOrangeButton(new RectangleF(180, 262, 120, 51));
                btnSignup.SetTitle(Translations.MSG("splash_signup"), UIControlState.Normal);
                View.AddSubview(btnSignup);
                btnSignup.Enabled = true;

                btnSignup.TouchUpInside += delegate
                {
                    //ERROR MESSAGES
                    UIAlertView alert;
                    // The checks run in order and stop at the first failure, so each tap shows at
                    // most one alert.
                    if (loginElement.Value.Trim().Length == 0)
                    {
                        alert = new UIAlertView("", Translations.MSG("account_noemail"), null, "OK", null);
                        alert.Show(this);
                        return;
                    }
                    if (loginElement.Value.Trim().Length < 5 || !loginElement.Value.Contains("@") || !loginElement.Value.Contains("."))
                    {
                        alert = new UIAlertView("", Translations.MSG("account_incorrectemail"), null, "OK", null);
                        alert.Show(this);
                        return;
                    }
                    if (passwordElement.Value.Trim().Length == 0)
                    {
                        alert = new UIAlertView("", Translations.MSG("account_nopsw"), null, "OK", null);
                        alert.Show(this);
                        return;
                    }
                    if (passwordElement.Value.Trim().Length < 5)
                    {
                        alert = new UIAlertView("", Translations.MSG("account_pswshort"), null, "OK", null);
                        alert.Show(this);
                        return;
                    }
                    // Any name under 5 trimmed characters gets the no-name message, e.g. "Ann" (3)
                    // fails and "Annie" (5) passes.
                    if (nameElement.Value.Trim().Length == 0 || nameElement.Value.Trim().Length < 5)
                    {
                        alert = new UIAlertView("", Translations.MSG("account_noname"), null, "OK", null);
                        alert.Show(this);
                        return;
                    }

                    //NO INTERNET: DO NOT GO FORWARD
                    ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                    // A null ActiveNetworkInfo means no network at all, and an unconnected one
                    // reports IsConnected false; in either case the request is not started.
                    NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
                    if (activeConnection == null || !activeConnection.IsConnected)
                    {
                        UIAlertView alert2 = new UIAlertView("", Translations.MSG("cannot_connect_server"), null, "OK", null);
                        alert2.Show(this);
                        return;
                    }

                    //TRY
                    progressDialog = new UIAlertView("", Translations.MSG("pleasewait"), null, Translations.MSG("Cancel"), null);
                    progressDialog.CanCancel = false;
                    progressDialog.Show(this);
                    // Pressing Cancel aborts the worker thread and clears th; any exception from
                    // Abort is swallowed.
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
                    // th is shared with OnBackPressed and the Cancel handler, which both abort it.
                    th = new Thread(RunSignUp);
                    th.Start();
                };

                //TERMS AND CONDITIONS
                btnTerms = UIButton.FromType(UIButtonType.Custom);
                btnTerms.Frame = new RectangleF(20, 262, 150, 47);
                btnTerms.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
                btnTerms.SetTitle(Translations.MSG("splash_terms"), UIControlState.Normal);
                btnTerms.SetTitleColor(UIColor.FromRGB(255, 255, 255), UIControlState.Normal);
                btnTerms.SetTitleColor(UIColor.FromRGB(175, 175, 175), UIControlState.Highlighted);
                btnTerms.SetTitleShadowColor(UIColor.FromRGBA(0f, 0f, 0f, 0.6f), UIControlState.Normal);
                btnTerms.SetTitleShadowColor(UIColor.Clear, UIControlState.Highlighted);
                btnTerms.TitleShadowOffset = new SizeF(0, -1.5f);
                btnTerms.TitleEdgeInsets = new UIEdgeInsets(-1f, 0, 0, 0);
                btnTerms.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
                btnTerms.TouchUpInside += delegate
                {
                    // Opened with requiredAccept false, so the terms screen shows only the text,
                    // without accept or decline buttons.
                    Intent intent = new Intent(this, typeof(TermsOfServiceView));
                    intent.PutExtra("requiredAccept", false);
                    StartActivityForResult(intent, 1);
                };
                View.AddSubview(btnTerms);

            }

        }


        /// <summary>
        /// Aborts a running signup thread before leaving, so RunSignUp does not carry on after the
        /// screen closes.
        /// </summary>
        public override void OnBackPressed()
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
            base.OnBackPressed();
        }

        public void Rebuild()
        {
        }

        /// <summary>
        /// Rebuilds the form from scratch: clears any existing root, creates fresh entry elements,
        /// then posts mm so the buttons are placed after layout.
        /// </summary>
        public override void Render()
        {
            if (Root != null)
                Root.Clear();

            loginElement = new EntryElement(Translations.MSG("account_login"), "");
            passwordElement = new EntryElement(Translations.MSG("account_password"), "");
            nameElement = new EntryElement(Translations.MSG("account_name"), "");
            loginElement.Email = true;
            passwordElement.Password = true;

            Root = new RootElement(Translations.MSG("account_navbar"))
            {
                new Section()
                {
                    loginElement,
                    passwordElement,
                    nameElement
                }
            };
            // An empty header 10 units high adds spacing above the first section.
            UIView headerView = new UIView();
            headerView.Frame = new RectangleF(0, 0, 0, 10);
            Root[0].HeaderView = headerView;

            // Posting to the ListView's queue defers mm until after the pending layout, when
            // GetLocalVisibleRect returns the list's real bounds.
            ListView.Post(new Action(mm));

        }

        /// <summary>
        /// Runs on the worker thread started by the signup button; it only reads field values and
        /// calls the service, and leaves all UI changes to the block passed to InvokeOnMainThread.
        /// </summary>
        public void RunSignUp()
        {
            bool databaseDeleted;
            string loc = "";
            Location loca = SessionState.LastLocation;
            if (loca != null)
            {
                // The location is sent as "latitude|longitude" in invariant culture, e.g. 45.5 and
                // 9.25 become "45.5|9.25" even on a locale with a decimal comma; with no known
                // location an empty string is sent.
                loc = loca.Latitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "|" + loca.Longitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
            }

            // The email is lowercased and the name is prefixed with "createnewaccount:"; an empty
            // return string means success, and any other value is the message to show.
            string ret = BLService.ValidateConnectionAndSetupDatabase(loginElement.Value.ToLower(), passwordElement.Value, "createnewaccount:" + nameElement.Value, loc, SessionState.OpenWithLinkCode, out databaseDeleted);
            if (BLService.login != null)
            {
                // Stores the installed package's version name on the login.
                BLService.login.VersionInfo = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
            }

            InvokeOnMainThread(new Action(() =>
            {
                try
                {

                    // The dialog may already be gone, so a failure to dismiss it is ignored.
                    progressDialog.DismissWithClickedButtonIndex(-1, true);
                }
                catch { };

                UIAlertView alert;
                // Error path: the service's message is shown as it is.
                if (ret != "")
                {
                    alert = new UIAlertView("", ret, null, "OK", null);
                    alert.Show(this);

                    if (databaseDeleted && ret != "")
                    {
                        // The restart is posted 3 seconds later, so the alert stays up
                        // briefly before the app restarts.
                        new Handler(Looper.MainLooper).PostDelayed(() => Helper.RestartApp("ContestListView.SignupView-databsedeleted"), 3000);
                    }
                }
                else
                {
                    progressDialog.DismissWithClickedButtonIndex(-1, true);
                    //SESSION INFO SAVE
                    if (BLService.login != null)
                    {
                        //TERMS OF SERVICE
                        if (!BLService.login.AcceptedEULA.HasValue)
                        {
                            Intent intent = new Intent(this, typeof(TermsOfServiceView));
                            intent.PutExtra("requiredAccept", true);
                            StartActivity(intent);
                            return;
                        }
                    }
                    // Accounts that have already accepted, or a null login, go straight to the
                    // "all" route.
                    MXContainer.Navigate(null, "all");
                }


            }));

        }
        /// <summary>
        /// Places both buttons 100 units below the list's visible bottom, signup on the right and
        /// terms on the left, keeping their original sizes.
        /// </summary>
        private void mm()
        {
            Rect location_layout = new Rect();
            ListView.GetLocalVisibleRect(location_layout);

            //set button and textfield and feed the position
            btnSignup.Frame = new RectangleF(180, View.Rx(location_layout.Bottom) + 100, 120, 51);
            btnTerms.Frame = new RectangleF(20, View.Rx(location_layout.Bottom) + 100, 150, 47);
        }
    }
}
