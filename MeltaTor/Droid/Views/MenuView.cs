/*
 * Builds the main menu screen as an Android activity: a background, a column of six buttons placed
 * by a running vertical offset, four decoration images laid out relative to those buttons, and a
 * full-screen wait overlay on top. Most button handlers show the overlay and then navigate, and
 * OnResume hides it again when the menu comes back into view. A null BLService.login is treated as
 * a guest: four buttons are disabled, leaving only play and help. OnResume also sends a signed-in
 * player whose EULA flag is unset to the terms screen.
 */
using MonoCross.Droid;
using MonoCross.Navigation;
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Content;
using MeltaTor.Controllers;
using System.Drawing;
using Android.Content.PM;
using Android.Graphics.Drawables;
using MeltaTor.Droid.UILib;

namespace MeltaTor.Droid.Views
{
    [Activity(Label = "Menu view", ScreenOrientation = ScreenOrientation.Portrait, NoHistory=false)]
    public class MenuView : UIViewActivity<Menus, MenusController>
    {
        /// <summary>
        /// Created at the end of OnCreate and used by the button handlers and OnResume, so OnCreate
        /// must run before either of those.
        /// </summary>
        private EvdavanFullscreenWaitView waitView;

        UIButton btnPlay, btnChallenges, btnTeamplay,btnRankings, btnAccount, btnInvite, btnHelp;
        UIImageView dec1, dec2, dec3, dec4;
		
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestedOrientation = ScreenOrientation.Portrait;
            this.Window.SetSoftInputMode(SoftInput.AdjustPan);
			
			UIImage bg = UIImage.FromFile("Images/back.png");
			View.MainLayout.SetBackgroundDrawable(new BitmapDrawable(bg.GetBitmap()));
			
			UIButton backButton = Helper.SetNavBar(NavBar, Translations.MSG("menu_title"), Helper.NavarButtonIcons.prev);
			

			backButton.TouchUpInside += delegate {
				OnBackPressed();
			};
			
            String lgame = Helper.ReadSetting("LastGame");

            // Each button is 48 high and advances pos by margin (48 + 8 = 56), so the buttons'
            // tops fall at y = 76, 132, 188, 244, 300 and 356. All share x = 15 and width 290, so
            // their right edge is 305.
            float pos = 76;
            int x = 15;
            int w = 290;
            int h = 48;
            float margin = h + 8;

            btnPlay = Helper.BuildFuzzlinesButton(new RectangleF(x, pos, w, h), 22);
            // Only the title depends on the saved setting; both titles lead to the same "game/0"
            // navigation.
            if (lgame != "")
            {
                btnPlay.SetTitle(Translations.MSG("menu_continue"), UIControlState.Normal);
            }
            else
            {
                btnPlay.SetTitle(Translations.MSG("menu_play"), UIControlState.Normal);
            }

            View.AddSubview(btnPlay);
            // The overlay is shown before navigating so the tap gives immediate feedback. It stays
            // visible until OnResume hides it on return.
            btnPlay.TouchUpInside += delegate
            {
                waitView.Hidden = false;
                waitView.StartAnimating();
                MXContainer.Navigate(null, "game/0");
            };
            pos += margin;

            btnChallenges = Helper.BuildFuzzlinesButton(new RectangleF(x, pos, w, h), 22);
            btnChallenges.SetTitle(Translations.MSG("menu_challenges"), UIControlState.Normal);

            View.AddSubview(btnChallenges);
            btnChallenges.TouchUpInside += delegate
            {
                waitView.Hidden = false;
                waitView.StartAnimating();
                this.Navigate("challenges");
            };
            pos += margin;

            btnRankings = Helper.BuildFuzzlinesButton(new RectangleF(x, pos, w, h), 22);
            btnRankings.SetTitle(Translations.MSG("menu_rankings"), UIControlState.Normal);

            View.AddSubview(btnRankings);
            btnRankings.TouchUpInside += delegate
            {
                waitView.Hidden = false;
                waitView.StartAnimating();
                this.Navigate("ranking");
            };
            pos += margin;

            btnInvite = Helper.BuildFuzzlinesButton(new RectangleF(x, pos, w, h), 22);
            btnInvite.SetTitle(Translations.MSG("menu_invite").ToUpper(), UIControlState.Normal);

            View.AddSubview(btnInvite);
            btnInvite.TouchUpInside += delegate
            {
                waitView.Hidden = false;
                waitView.StartAnimating();
                this.Navigate("invite");
            };
            pos += margin;

            btnAccount = Helper.BuildFuzzlinesButton(new RectangleF(x, pos, w, h), 22);
            btnAccount.SetTitle(Translations.MSG("menu_account"), UIControlState.Normal);

            View.AddSubview(btnAccount);
            btnAccount.TouchUpInside += delegate
            {
                waitView.Hidden = false;
                waitView.StartAnimating();
                MXContainer.Navigate(null, "settings");
            };
            pos += margin;

            btnHelp = Helper.BuildFuzzlinesButton(new RectangleF(x, pos, w, h), 22);
			btnHelp.SetTitle(Translations.MSG("menu_help"), UIControlState.Normal);

            View.AddSubview(btnHelp);
            // Help opens HelpView with a plain intent and skips the wait overlay, unlike the other
            // buttons.
            btnHelp.TouchUpInside += delegate
            {
                Intent slider = new Intent(this, typeof(HelpView));
                this.StartActivity(slider);
            };

            // Decorations use the button frames. dec1 sits at (5, 46) from play's (15, 76), and
            // dec3 at (305 - 40, 46) = (265, 46). dec2 sits at y = 356 + 48 + 20 = 424, below
            // help, and dec4 at (10, 307) from account's (15, 300).
            dec1 = new UIImageView(new RectangleF(btnPlay.Frame.X - 10, btnPlay.Frame.Y - 30, 51, 44));
            dec1.Image = UIImage.FromFile("Images/decor1.png");
            View.AddSubview(dec1);
            
            dec2 = new UIImageView(new RectangleF(264, btnHelp.Frame.Bottom + 20, 57, 56));
            dec2.Image = UIImage.FromFile("Images/decor2.png");
            View.AddSubview(dec2);

            dec3 = new UIImageView(new RectangleF(btnPlay.Frame.Right - 40, btnPlay.Frame.Y - 30, 34, 36));
            dec3.Image = UIImage.FromFile("Images/decor3.png");
            View.AddSubview(dec3);

            dec4 = new UIImageView(new RectangleF(btnAccount.Frame.X - 5, btnAccount.Frame.Y + 7, 28, 32));
            dec4.Image = UIImage.FromFile("Images/decor4.png");
            View.AddSubview(dec4);

            // Play is overlapped by dec1 and dec3, and account by dec4. Raising the buttons keeps
            // them drawn above those images.
            btnPlay.BringToFront();
            btnAccount.BringToFront();
            btnHelp.BringToFront();

            if (BLService.login == null)
            {
                btnAccount.Enabled = false;
                btnChallenges.Enabled = false;
                btnInvite.Enabled = false;
                btnRankings.Enabled = false;
            }

            // Added last so it covers every other subview. Width 320 matches the layout width
            // these coordinates assume.
            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
                View.AddSubview(waitView);
            
            }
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
            // Runs on every return to the menu, including back from a screen a button handler
            // opened, and clears the overlay that handler left visible.
            waitView.Hidden = true;
            waitView.StopAnimating();
            base.OnResume();
            // A signed-in player (not a guest) who has not accepted the terms is asked first: accepting opens
            // the menu again, declining leaves it.
            if (BLService.login != null && !BLService.login.AcceptedEULA.HasValue)
            {
                Intent intent = new Intent(this, typeof(TermsOfServiceView));
                intent.PutExtra("requiredAccept", true);
                StartActivity(intent);
                // Finishing removes this menu instance, so the menu is not left behind the terms
                // screen.
                Finish();
            }
        }

        public override void Render()
        {
        }
		
    }
}
