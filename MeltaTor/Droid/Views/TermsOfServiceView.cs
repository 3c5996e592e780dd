/*
 * Shows the terms of use as HTML over a background image. If the launching intent sets
 * "requiredAccept", it also adds Decline and Accept buttons. Accept shows a wait overlay and runs
 * SendAccept on a background thread. SendAccept then returns to the main thread and either shows
 * an alert with the error or records the acceptance, sets an OK result and navigates to "menu".
 * The back key, the nav bar button and Decline all finish with result code 0, which Android treats
 * as cancelled.
 */
using System;
using System.Drawing;
using Android.App;
using Android.OS;
using MeltaTor.Droid.UILib;
using MonoCross.Navigation;
using Android.Views;
using Android.Content.PM;

namespace MeltaTor.Droid.Views
{
    /// <summary>
    /// NoHistory keeps this activity out of the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "Terms of use", NoHistory = true,ScreenOrientation = ScreenOrientation.Portrait)]
    public class TermsOfServiceView : UIViewActivity
    {
        private EvdavanFullscreenWaitView waitView;
        private UIWebView textView;
        bool RequireAccept;
        public bool AcceptGiven;
        UIButton btnDecline;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
          
           
                AcceptGiven = false;
                // If the extra is missing, it counts as false, so no buttons are built and the web
                // view uses the full height.
                RequireAccept = Intent.GetBooleanExtra("requiredAccept", false);

                RequestedOrientation = ScreenOrientation.Portrait;
                UIButton btn = Helper.SetNavBar(NavBar, Translations.MSG("termsofservice"), Helper.NavarButtonIcons.prev);
                btn.TouchUpInside += (s, e) =>
                                         {
                                             SetResult(0, null);
                                             Finish();
                                         };


                UIImageView bkd = new UIImageView(new RectangleF(0, 0, 320, View.Frame.Height))
                                          {
                                              Image = UIImage.FromFile("Images/contest_bg.png"),
                                              ContentMode = UIViewContentMode.ScaleToFill
                                          };
                View.AddSubview(bkd);
                if (textView == null)
                {

                    // When buttons are shown, a 70-pixel strip is kept free at the bottom. The
                    // buttons sit from Bottom-65 to Bottom-18, so they stay inside that strip.
                    textView =
                        new UIWebView(new RectangleF(0, 0, 320,
                                                     View.Frame.Bottom - (RequireAccept ? 70 : 0)));

                    textView.BackgroundColor = UIColor.Clear;
                    View.AddSubview(textView);
                }
                // The frame is set again even when the web view already existed, so its height
                // follows the current RequireAccept value.
                textView.Frame = new RectangleF(0, 0, 320,
                                               View.Frame.Bottom - (RequireAccept ? 70 : 0));

                // The format-detection meta stops the web view from turning number sequences in
                // the legal text into phone links.
                string html = "<html><head><meta name='format-detection' content='telephone=no'>";
                html += "</head>";
                // The page background is transparent and the web view background is Clear, so the
                // background image shows through behind the text.
                html += "<body style='background-color:transparent;font-family: " + Helper.CondensedFontName + ";' text='#58564f'>";
                html += Translations.MSG("legaltext");
                html += "</body></html>";
                textView.LoadHtmlString(html, null);

                if (RequireAccept)
                {
                    // The two 120-wide buttons span x 60–180 and x 190–310 inside the 320-wide
                    // layout.
                    btnDecline = Helper.BuildFuzzlinesButton(new
                                                                 RectangleF(
                                                                 60,
                                                                 View.Frame.Bottom - 65,120,47));
                    btnDecline.SetTitle(Translations.MSG("decline"), UIControlState.Normal);
                    btnDecline.TouchUpInside += delegate(object sender, EventArgs e)
                                                    {
                                                        AcceptGiven = false;
                                                        SetResult(0, null);
                                                        Finish();
                                                    };
                    View.AddSubview(btnDecline);

                    UIButton btnAccept = Helper.BuildFuzzlinesButton(new RectangleF(190, View.Frame.Bottom - 65, 120, 47));

                    btnAccept.SetTitle(Translations.MSG("accept"), UIControlState.Normal);
                    btnAccept.TouchUpInside += delegate(object sender, EventArgs e)
                                                   {
                                                       AcceptGiven = true;
                                                       // The handler uses waitView, which is only assigned
                                                       // further down in OnCreate. No tap can happen before
                                                       // OnCreate returns, so it is set by then.
                                                       waitView.Hidden = false;
                                                       waitView.StartAnimating();
                                                       // SendAccept makes a blocking service call, so it
                                                       // runs off the UI thread to keep the screen
                                                       // responsive while the overlay animates.
                                                       new System.Threading.Thread(SendAccept).Start();
                                                   };
                    View.AddSubview(btnAccept);
                }

                if (waitView == null)
                {
                    waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, UIView.ScreenH));
                    View.AddSubview(waitView);
                }
                waitView.Hidden = true;
            
        }

        public override void OnBackPressed()
        {
            SetResult(0, null);
            Finish();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected void SendAccept()
        {
            string ret = MeltaTor.BLService.SendAcceptEULA();
            // The service result is passed back to the main thread because the UI changes below
            // must run there.
            InvokeOnMainThread(() =>
                                   {
                                       waitView.Hidden = true;
                                       // An empty string means success. Any other text is shown to
                                       // the user as the error message.
                                       if (ret != "")
                                       {
                                           UIAlertView av = new UIAlertView("Error", ret, null, "OK");
                   
                                           av.Show(this);
                                       }
                                       else
                                       {
                                           // Records the acceptance time locally after the service
                                           // call succeeds.
                                           MeltaTor.BLService.login.AcceptedEULA = DateTime.Now;
                                           Android.Content.Intent i = new Android.Content.Intent();
                                           // The caller reads "AcceptGiven" from the result
                                           // intent. The Accept handler has set it to true before
                                           // this point.
                                           i.PutExtra("AcceptGiven",AcceptGiven);
                                           SetResult(Result.Ok,i);
                                           Finish();
                                           MXContainer.Navigate(null,"menu");
                                       }
                                   });
        }
    }
}
