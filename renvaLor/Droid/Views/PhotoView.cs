/*
 * OnCreate lays out a fixed 320-wide screen: background, square image, three labels and the two
 * arrows. OnResume restarts the app when the controller or login is gone, closes the screen when
 * there is no model, and otherwise calls Refresh. The arrows ask the controller for the photo next
 * to the current Model.ID; Show sets PhotoID and rebuilds the controller, and Refresh fills the
 * labels and loads the thumbnail on the th thread.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// One photo at full screen width with its title, author, score and comment count; the
    /// arrows step through the list of the screen that opened it.
    /// </summary>
    [Activity(Label = "Photo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PhotoView : UIViewActivity<Photo, PhotoController>
    {
        UIImageView imageView;
        UILabel lbTitle;
        UILabel lbAuthor;
        UILabel lbScore;
        UIButton btnPrev;
        UIButton btnNext;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestedOrientation = ScreenOrientation.Portrait;

            UIImageView bg = new UIImageView(new RectangleF(0, 0, 320, View.Frame.Height));
            bg.Image = UIImage.FromFile("Images/carousel_bg.png");
            bg.ContentMode = UIViewContentMode.ScaleToFill;
            View.AddSubview(bg);

            UIButton backButton = Helper.SetNavBar(NavBar, "", Helper.NavarButtonIcons.prev);
            backButton.TouchUpInside += delegate { OnBackPressed(); };

            // Square 320 by 320 at the top; aspect fit keeps the whole photo visible.
            imageView = new UIImageView(new RectangleF(0, 10, 320, 320));
            imageView.ContentMode = UIViewContentMode.ScaleAspectFit;
            View.AddSubview(imageView);

            lbTitle = new UILabel(new RectangleF(10, 335, 300, 40)) { Font = UIFont.FromName(Helper.CondensedDemiBoldFontName, 17), TextColor = Helper.DarkGrayTitleTextColor, BackgroundColor = UIColor.Clear, TextAlignment = UITextAlignment.Center };
            View.AddSubview(lbTitle);
            lbAuthor = new UILabel(new RectangleF(10, 375, 300, 24)) { Font = UIFont.FromName(Helper.CondensedMediumFontName, 15), TextColor = Helper.LightGrayTextColor, BackgroundColor = UIColor.Clear, TextAlignment = UITextAlignment.Center };
            View.AddSubview(lbAuthor);
            lbScore = new UILabel(new RectangleF(60, 400, 200, 24)) { Font = UIFont.FromName(Helper.CondensedMediumFontName, 15), TextColor = Helper.LightGrayTextColor, BackgroundColor = UIColor.Clear, TextAlignment = UITextAlignment.Center };
            View.AddSubview(lbScore);

            // The arrows sit at x 10..54 and 266..310 on the score label's row, which spans
            // 60..260 between them.
            btnPrev = new UIButton(new RectangleF(10, 395, 44, 34));
            btnPrev.SetBackgroundImage(UIImage.FromFile("Images/rankingarrow_left.png"), UIControlState.Normal);
            btnPrev.SetTitle("<", UIControlState.Normal);
            // At either end of the list the controller gives null and Show ignores it.
            btnPrev.TouchUpInside += delegate { Show(Controller.GetPrevPhoto(Model.ID)); };
            View.AddSubview(btnPrev);
            btnNext = new UIButton(new RectangleF(266, 395, 44, 34));
            btnNext.SetBackgroundImage(UIImage.FromFile("Images/rankingarrow_right.png"), UIControlState.Normal);
            btnNext.SetTitle(">", UIControlState.Normal);
            btnNext.TouchUpInside += delegate { Show(Controller.GetNextPhoto(Model.ID)); };
            View.AddSubview(btnNext);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Without a controller or a login the screen can't be filled, so the app starts again.
            if (Controller == null || BLService.login == null)
            {
                Helper.RestartApp("PhotoView.OnResume");
                return;
            }
            if (Model == null)
            {
                Finish();
                return;
            }
            Refresh();
        }

        public override void Render()
        {
        }

        // Moves to photo p of the list (nothing happens at either end of the list).
        void Show(Photo p)
        {
            if (p == null)
                return;
            Controller.PhotoID = p.ID;
            // Refresh reads Model after the rebuild.
            Controller.Rebuild(true);
            Refresh();
        }

        void Refresh()
        {
            Photo photo = Model;
            // An empty annotation leaves the title blank; any other is wrapped in double quotes.
            lbTitle.Text = photo.Annotation == "" ? "" : "\"" + photo.Annotation + "\"";
            // Two spaces separate the prefix and the name; the score line after it truncates, e.g.
            // Score 0.876 shows 87.
            lbAuthor.Text = Translations.MSG("carousel_by") + "  " + photo.Username;
            // The score is shown as an integer percentage, as on the carousel.
            lbScore.Text = "#" + photo.Ranking + "   " + (int)(photo.Score * 100) + "   " + Controller.GetCommentsCount();
            // Cleared first so the previous photo doesn't stay up while the new one loads.
            imageView.Image = null;
            // th is replaced on each Refresh; an earlier load can still finish, but the check
            // below drops its image.
            th = new Thread(() =>
            {
                // The thumbnail is requested for width 320, the image view's width.
                UIImage image = Helper.GetThumbnail(Helper.GetThubCodeForWidth(320), photo.ContestID, photo.FileUID, photo.FileType);
                InvokeOnMainThread(() =>
                {
                    // Reference check: the image is used only if Model is still the photo this
                    // load started for; a null image leaves the view empty.
                    if (Model == photo && image != null)
                        imageView.Image = image;
                });
            });
            th.Start();
        }
    }
}
