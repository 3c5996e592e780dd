/*
 * Terms screen that shows the localized legal text in a web view and, when started with
 * requiredAccept true, adds Decline and Accept buttons along the bottom. Decline, back and the nav
 * bar button all finish with Result.Canceled. Accept shows the full-screen wait view and runs
 * SendAccept on a worker thread, which hands the service result to the main thread. An error
 * leaves the screen open with an alert; success records the acceptance time, returns Result.Ok
 * with AcceptGiven and navigates to the "all" route.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Graphics;
using MonoCross.Navigation;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;

namespace renvaLor.Droid.Views
{
    [Activity(Label = "Terms of use", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class TermsOfServiceView : UIViewActivity
    {
        EvdavanFullscreenWaitView waitView = null;
        UIWebView textView = null;
        /// <summary>
        /// Read from the intent extra in OnCreate; it decides the web view height and whether the
        /// buttons are created.
        /// </summary>
        bool RequireAccept;
        /// <summary>
        /// Set true by Accept and returned in the result intent under AcceptGiven.
        /// </summary>
        public bool AcceptGiven;

        UIButton btnDecline;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            AcceptGiven = false;
            // A missing extra defaults to false, which means read-only mode.
            RequireAccept = (bool)Intent.GetBooleanExtra("requiredAccept", false);

            RequestedOrientation = ScreenOrientation.Portrait;

            //NAVIGATION BAR
            UIButton de = Helper.SetNavBar(NavBar, Translations.MSG("termsofservice"), Helper.NavarButtonIcons.prev);
            de.TouchUpInside += (s, e) =>
            {
                this.SetResult(Result.Canceled);
                Finish();
            };


            //BACKGROUND
            UIImageView im = new UIImageView(new RectangleF(0, 0, 320, View.Frame.Height));
            im.Image = UIImage.FromFile("Images/contest_bg.png");
            im.ContentMode = UIViewContentMode.ScaleToFill;
            View.AddSubview(im);


            //MAIN TEXT
            if (textView == null)
            {
                // When buttons are shown, 70 units are left free at the bottom and the buttons sit
                // 65 above it; e.g. with a bottom of 480 the text ends at 410 and the buttons span
                // 415 to 462.
                textView = new UIWebView(this, new RectangleF(0, 0, 320, View.Frame.Bottom - (RequireAccept ? 70 : 0)));
                textView.BackgroundColor = UIColor.Clear;

                View.AddSubview(textView);
            }
            // The frame is set again outside the null check so that it follows the current
            // RequireAccept.
            textView.Frame = new RectangleF(0, 0, 320, View.Frame.Bottom - (RequireAccept ? 70 : 0));

            // The telephone=no format-detection meta tag stops the web view from turning numbers
            // in the legal text into phone links.
            string html = "<html><head><meta name='format-detection' content='telephone=no'>";
            html += "</head>";
            html += "<body style='background-color:transparent;font-family: AvenirNextCn.ttf;' text='#58564f'>";
            html += Translations.MSG("legaltext");
            html += "</body></html>";
            textView.LoadHtmlString(html, null);

            if (RequireAccept)
            {
                btnDecline = Helper.BuildCamorkaOrangeButton(new RectangleF(60, View.Frame.Bottom - 65, 120, 47));
                btnDecline.SetTitle(Translations.MSG("decline"), UIControlState.Normal);
                btnDecline.TouchUpInside += delegate
                {
                    AcceptGiven = false;
                    this.SetResult(Result.Canceled);
                    Finish();
                };
                View.AddSubview(btnDecline);

                UIButton btnAccept = Helper.BuildCamorkaOrangeButton(new RectangleF(190, View.Frame.Bottom - 65, 120, 47));
                btnAccept.SetTitle(Translations.MSG("accept"), UIControlState.Normal);
                // waitView is created further down in OnCreate, but this handler only reads it on
                // tap, after it exists.
                btnAccept.TouchUpInside += delegate
                {
                    AcceptGiven = true;
                    waitView.Hidden = false;
                    waitView.StartAnimating();
                    (new Thread(SendAccept)).Start();
                };
                View.AddSubview(btnAccept);

            }

            // Added after the buttons so it draws above them when shown; it stays hidden until
            // Accept is tapped.
            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, UIView.ScreenH));
                View.AddSubview(waitView);
            }
            waitView.Hidden = true;
        }

        public override void OnBackPressed()
        {
            this.SetResult(Result.Canceled);
            Finish();
        }

        protected override void OnResume()
        {
            base.OnResume();

        }

        /// <summary>
        /// Runs on a worker thread; only the service call happens here, and UI updates are passed
        /// to the main thread.
        /// </summary>
        protected void SendAccept()
        {
            string ret = BLService.SendAcceptEULA();

            InvokeOnMainThread(new Action(() =>
            {
                waitView.Hidden = true;

                UIAlertView alert;
                if (ret != "")
                {
                    alert = new UIAlertView("Error", ret, null, "OK", null);
                    alert.Show(this);
                }
                else
                {
                    // Records the acceptance locally with the device time, so later checks of
                    // AcceptedEULA find a value.
                    BLService.login.AcceptedEULA = DateTime.Now;
                    Intent intent = new Intent();
                    intent.PutExtra("AcceptGiven", AcceptGiven);
                    this.SetResult(Result.Ok, intent);
                    Finish();
                    MXContainer.Navigate(null, "all");
                }
            }));

        }


    }
}
