/*
 * Static UI and data helpers for an Android app drawn through iOS-style wrapper types (UIView,
 * UIButton, UIImage) from the UILib namespace. Builders lay out navigation bars, toolbars and
 * buttons on a fixed 320-point-wide grid, using the shared colours, font file names and bundled
 * images declared here. A single static dictionary, used as its own lock, caches decoded
 * thumbnails and profile pictures: images are downloaded through HttpSender into files under
 * CacheFolder, decoded, added to the dictionary, and half the entries are dropped once it reaches
 * NORMAL_CACHE_SIZE. CalcThumbSizes must run before the overload of GetThumbnail_cache that reads
 * Splash.ThumbCode. CheckForUpdate downloads a newer translation table to disk and then has
 * LoadTranslations parse it into Translations.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using MonoCross.Navigation;

using renvaLor.Droid.UILib;

using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.App;
using System.Security.Cryptography.X509Certificates;

using System.Threading;
using Android.Provider;

using Color = Android.Graphics.Color;

namespace renvaLor.Droid
{
	public class Helper
	{
        /// <summary>
        /// Shared palette: each entry turns an RGB triple into an Android Color through
        /// UIColor.FromRGB, and the builders below read these fields rather than repeating the
        /// numbers. Because they are mutable statics, assigning one changes every control built
        /// after that point.
        /// </summary>
        public static Color DarkGrayTitleTextColor = UIColor.FromRGB(88, 86, 79);
        public static Color LightGrayTextColor = UIColor.FromRGB(159, 156, 147);
        public static Color FilterButtonTextColor = UIColor.FromRGB(174, 171, 164);
        public static Color FilterButtonSelectedTextColor = UIColor.FromRGB(187, 187, 179);
        public static Color FilteBackBlackColor = UIColor.FromRGB(27, 26, 24);
        public static Color ContestDetailsBtnTextColor = UIColor.FromRGB(153, 147, 130); 
        public static Color PopupButtonTextColor = UIColor.FromRGB(255, 255, 255);
        public static Color PhotoRankTextColor = UIColor.FromRGB(198, 198, 198);
        public static Color MenuBackBlackColor = UIColor.FromRGB(26, 26, 26);
        public static Color EndedContestTextColor = UIColor.FromRGB(203, 124, 65);
        public static Color FeedDarkTextColor = UIColor.FromRGB(77, 77, 77);
        public static Color FeedLightTextColor = UIColor.FromRGB(147, 142, 131);
        public static Color SelectedMenuColor = UIColor.FromRGB(255, 172, 0);
        public static Color LinkColor = UIColor.FromRGB(0, 148, 255);
        public static Color NoisyBgBackColor = UIColor.FromRGB(228, 224, 213);
        


        /// <summary>
        /// Display-class flags, both false until set elsewhere. They choose between image file name
        /// suffixes in FromBundleWithRes and between thumbnail codes in GetThubCodeForWidth and
        /// CalcThumbSizes; when IsTall is true it wins over IsRetina in FromBundleWithRes.
        /// </summary>
        public static bool IsTall = false;
        public static bool IsRetina = false;
        private static string tallMagic = "@2xT";
        private static string retinaMagic = "@2x";
        /// <summary>
        /// Root for every downloaded file in this class: thumbnails go to its "images" subfolder,
        /// profile pictures to "images/profiles", and the translation files sit directly beside it.
        /// </summary>
        public static string CacheFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); } }



        /// <summary>
        /// Font file names passed to UIFont.FromName by the builders; they name font files rather
        /// than font families.
        /// </summary>
        public const string CondensedFontName = "AvenirNextCn.ttf";
        public const string CondensedDemiBoldFontName = "AvenirNextCnDemiBld.ttf";
        public const string DemiBoldFontName = "AvenirNextDemiBld.ttf";
        public const string BoldFontName = "AvenirNextBld.ttf";
        public const string CondensedBoldFontName = "AvenirNextCnBld.ttf";
        public const string MediumFontName = "AvenirNextMedium.ttf";
        public const string CondensedMediumFontName = "AvenirNextCnMedium.ttf";
        public const string CondensedMediumItalicFontName = "AvenirNextCnMediumIt.ttf";

        public const int ReadAheadSmall = 100;
        public const int ReadAheadBig = 20;
        /// <summary>
        /// RetireOldCacheItems returns early without a force flag while the dictionary holds fewer
        /// entries than this; at 80 entries or more it drops half, so 80 entries shrink to 40.
        /// </summary>
        public const int NORMAL_CACHE_SIZE = 80; // Says how many images to store in cache


        /// <summary>
        /// Tag stamped on every button made by ButtonWithImages.
        /// </summary>
        public static int kViewTag = 1;
        /// <summary>
        /// Set once by RestartApp so that repeated restart requests do nothing; no code shown here
        /// clears it.
        /// </summary>
        public static bool AreWeRestarting = false;

        // Saves setting to default shared preference file
        public static void SaveSetting(string name, string value)
        {
            // The preferences file is opened in private mode on each call. Remove followed by
            // PutString leaves just the new value under the key, and Commit writes it
            // synchronously before the method returns.
            var prefs = Android.App.Application.Context.GetSharedPreferences("camorka_settings", FileCreationMode.Private);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.Remove(name);
            editor.PutString(name, value);
            editor.Commit();
        }

        // Reads setting from default shared preference file
        public static string ReadSetting(string name)
        {
            var prefs = Android.App.Application.Context.GetSharedPreferences("camorka_settings", FileCreationMode.Private);
            // A key that was never saved comes back as an empty string, not null, so callers
            // cannot tell a missing key apart from a saved empty value.
            return prefs.GetString(name, "");
        }



        /// <summary>
        /// Selects the background image in BuildNavbarButton; all eight values have their own file
        /// there.
        /// </summary>
        public enum NavarButtonIcons
        {
            menu,
            prev,
            edit,
            profile,
            settings,
            photolist,
            contestlist,
            contestcreate,
        }


		public static UIImage FromBundleWithRes(string path)
		{
			// The variant is picked only from the flags: the path is split into directory, bare
			// name and extension, the suffix goes before the extension, and Path.Combine joins
			// them again. The unflagged branch loads the path unchanged through FromBundle, while
			// the two flagged branches go through FromFile.
			if (IsTall)
			{
                string dir = System.IO.Path.GetDirectoryName(path.ToString());
                string name = System.IO.Path.GetFileNameWithoutExtension(path.ToString());
                string ext = System.IO.Path.GetExtension(path.ToString());
                name = name + tallMagic + ext;

                return UIImage.FromFile(System.IO.Path.Combine(dir, name));
			}
			else if (Helper.IsRetina)
			{
                string dir = System.IO.Path.GetDirectoryName(path.ToString());
                string name = System.IO.Path.GetFileNameWithoutExtension(path.ToString());
                string ext = System.IO.Path.GetExtension(path.ToString());
                name = name + retinaMagic + ext;

                return UIImage.FromFile(System.IO.Path.Combine(dir, name));
			}
			else
			{
                return UIImage.FromBundle(path.ToString());
			}
		}

        public static UIButton BuildCamorkaOrangeButton(RectangleF rect)
        {
            // Custom-type button with a full-frame background image; white title that turns grey
            // when highlighted. The orange shadow, drawn 1.5 points above the text, is cleared in
            // the highlighted and disabled states, and the 3-point bottom inset lifts the title to
            // sit with that shadow.
            UIButton addBtn = UIButton.FromType(UIButtonType.Custom);
            addBtn.Frame = rect;
            addBtn.Font = UIFont.FromName(CondensedDemiBoldFontName,20.0f);
            addBtn.SetBackgroundImage(UIImage.FromBundle("Images/button_back.png"), UIControlState.Normal);
            addBtn.SetTitleColor(UIColor.FromRGB(255,255,255), UIControlState.Normal);
            addBtn.SetTitleColor(UIColor.FromRGB(175, 175, 175), UIControlState.Highlighted);

            addBtn.SetTitleShadowColor(UIColor.FromRGB(255,121,0), UIControlState.Normal);
            addBtn.SetTitleShadowColor(Color.Transparent, UIControlState.Highlighted);
            addBtn.SetTitleShadowColor(Color.Transparent, UIControlState.Disabled);
            addBtn.TitleShadowOffset = new SizeF(0, -1.5f);
            addBtn.TitleEdgeInsets = new UIEdgeInsets(0, 0, 3, 0);

            return addBtn;
        }


        public static UIButton BuildCamorkaBlueButton(RectangleF rect)
        {
            // Same layout as the orange builder but with a different background image, a grey
            // title in both the highlighted and the disabled state, and no shadow colours set.
            UIButton addBtn = UIButton.FromType(UIButtonType.Custom);
            addBtn.Frame = rect;
            addBtn.Font = UIFont.FromName(CondensedDemiBoldFontName, 20.0f);
            addBtn.SetBackgroundImage(UIImage.FromBundle("Images/button_fb.png"), UIControlState.Normal);
            addBtn.SetTitleColor(UIColor.FromRGB(255,255,255), UIControlState.Normal);
            addBtn.SetTitleColor(UIColor.FromRGB(175, 175, 175), UIControlState.Highlighted);

            addBtn.SetTitleColor(UIColor.FromRGB(175, 175, 175), UIControlState.Disabled);
            addBtn.TitleShadowOffset = new SizeF(0, -1.5f);
            addBtn.TitleEdgeInsets = new UIEdgeInsets(0, 0, 3, 0);
            return addBtn;
        }


        public static EvdavanFilterButton BuildCamorkaFilterButton(UIView parentView, string text, float x, float top, float width, float height, bool separator)
        {
            // The returned button is not added to any view; the caller must add it. Its companion
            // ExtraView is given the same frame and a dark background, is added to parentView at
            // once and starts hidden, so a button the caller adds afterwards draws on top of it.
            EvdavanFilterButton button = new EvdavanFilterButton();
            button.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName, 15.0f);
            RectangleF frame = new RectangleF(x, top, width, height);
            button.Frame = frame;
            button.SetTitle(text, UIControlState.Normal);
            button.SetTitleColor(FilterButtonTextColor, UIControlState.Normal);
            button.SetTitleColor(FilterButtonSelectedTextColor, UIControlState.Highlighted);
            button.TitleEdgeInsets = new UIEdgeInsets(2, 2, 0, 0);

            UIView extra = new UIView();
            extra.Frame = button.Frame;
            extra.BackgroundColor = Helper.FilteBackBlackColor;
            parentView.AddSubview(extra);
            extra.Hidden = true;

            button.ExtraView = extra;
            return button;
        }

        public static UIButton BuildPopupButton(RectangleF frame, string title, bool isSelected)
        {
            // A selected entry shows the dimmer selected colour plus a check mark, while an
            // unselected one shows white text, so the current choice stands out by its mark rather
            // than by being brighter.
            Color textColor = isSelected ? FilterButtonSelectedTextColor : PopupButtonTextColor;

            UIButton bg = UIButton.FromType(UIButtonType.Custom);
            bg.Frame = frame;
            bg.BackgroundColor = Color.Transparent;
            bg.SetTitle(title, UIControlState.Normal);
            bg.ContentMode = UIViewContentMode.Center;
            bg.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName, 15.0f);
            bg.SetTitleColor(textColor, UIControlState.Normal);
            bg.SetTitleColor(FilterButtonTextColor, UIControlState.Highlighted);

            if (isSelected)
            {
                // The 14x12 check image sits 6 points from the left and is centred vertically,
                // then raised by 2; for a 40-point-high frame y = (40 - 12) / 2 - 2 = 12.
                UIImageView checkImg = new UIImageView(new RectangleF(6, (frame.Height - 12) / 2 - 2, 14, 12));
                checkImg.Image = UIImage.FromBundle("Images/popover_check.png");
                bg.AddSubview(checkImg);
            }
            // Pressing darkens the button background; no handler in this method turns it back to
            // transparent.
            bg.TouchDown += delegate(object s, EventArgs e) { ((UIButton)s).BackgroundColor = FilteBackBlackColor; };
            return bg;
        }

        public static string GetSortFilterButtonText(ContestListSortType SortType)
        {
            // A sort type with no case here leaves the text empty; the four handled types each map
            // to a translation key looked up through Translations.MSG.
            string txt = "";
            switch (SortType)
            {
                case ContestListSortType.Featured:
                    txt = Translations.MSG("contests_featured");
                    break;
                case ContestListSortType.Popular:
                    txt = Translations.MSG("contests_popular");
                    break;
                case ContestListSortType.EndingSoon:
                    txt = Translations.MSG("contests_ending");
                    break;
                case ContestListSortType.Newest:
                    txt = Translations.MSG("contests_newestfirst");
                    break;
            }
            return txt;
        }



		public static UIView BuildNavbarTitle(string text, out UILabel titleLabel)
		{
			// The outer label is only a transparent 200x40 container at x 60, which centres it on
			// a 320-point bar (60 + 200 + 60). The visible text lives in the inner label 9 points
			// down, and that inner label is handed out through titleLabel so callers can change
			// the title later.
			UILabel label = new UILabel(new RectangleF(60, 0, 200, 40));
            label.BackgroundColor = Color.Transparent;

			UILabel innerTitle = new UILabel(new RectangleF(0, 9, label.Frame.Width, 27));
			innerTitle.Text = text;
            innerTitle.BackgroundColor = Color.Transparent;
			innerTitle.TextAlignment = UITextAlignment.Center;
            innerTitle.ShadowColor = UIColor.FromRGB(255, 121, 0);
			innerTitle.ShadowOffset = new SizeF(0f, -1.5f);
            innerTitle.ClipsToBounds = true;

			innerTitle.Font = UIFont.FromName(CondensedBoldFontName, 18.0f);
            innerTitle.TextColor = UIColor.FromRGB(255,255,255);

			label.AddSubview(innerTitle);

			titleLabel = innerTitle;

            return label;
		}

		public static UIView BuildNavBar(RelativeLayout layout)
		{
            // The bar is fixed at 320x44 regardless of screen width, and the layout is stored on
            // the view's MainLayout for use by the wrapper. The background image is stretched to
            // fill it; the red background shows only where the image does not cover.
            UIView resView = new UIView(Application.Context);
            resView.Frame = new RectangleF(0, 0, 320, 44);

            resView.MainLayout = layout;
			UIImageView nav = new UIImageView(new RectangleF(0, 0, 320, 44));
			nav.Image = UIImage.FromFile("Images/navbar_back.png");
            nav.ContentMode = UIViewContentMode.ScaleToFill;
            nav.BackgroundColor = Color.Red;
            resView.AddSubview(nav);
            return resView;
		}

		public static UIButton SetNavBar(UIView item, string title, NavarButtonIcons? btn)
		{
			UILabel titleView;
			item.AddSubview(Helper.BuildNavbarTitle(title, out titleView));
			// The nullable icon decides whether a left-hand button is built; with null only the
			// title is added and null is returned, so callers must check before wiring a handler.
			if (btn != null)
			{
				UIButton menu = Helper.BuildNavbarButton((Helper.NavarButtonIcons)btn);
				item.AddSubview(menu);
                return menu;
			}
            return null;
		}

        public static UIButton SetNavBar(UIView item, string title, NavarButtonIcons? btn, out UILabel titleView)
        {
            // Identical to the overload above except that the inner title label is also passed
            // back to the caller.
            item.AddSubview(Helper.BuildNavbarTitle(title, out titleView));
            if (btn != null)
            {
                UIButton menu = Helper.BuildNavbarButton((Helper.NavarButtonIcons)btn);
                item.AddSubview(menu);
                return menu;
            }
            return null;
        }
        public static UIButton SetNavBarRightBtn(UIView item, NavarButtonIcons btn)
        {
            UIButton menu = Helper.BuildNavbarButton((Helper.NavarButtonIcons)btn);

            // Moves the standard button to the right edge: x = 320 - 10 - 32 = 278, and with its
            // 40-point width it reaches 318.
            menu.Frame = new RectangleF(320 - 10 - 32, 6, 40, 32);
            item.AddSubview(menu);
            return menu;
        }

		public static UIButton BuildNavbarButton(NavarButtonIcons type)
		{
			// Every icon shares one 42x32 frame 10 points from the left and 6 from the top, which
			// matches the title's vertical band inside the 44-point bar.
			UIButton button = new UIButton(new RectangleF(10, 6, 42, 32));

			string imgName ="";
			switch (type)
			{
				case Helper.NavarButtonIcons.menu:
					imgName = "Images/navbar_menu.png";
					break;
				case Helper.NavarButtonIcons.prev:
					imgName = "Images/navbar_prev.png";
					break;
				case Helper.NavarButtonIcons.edit:
					imgName = "Images/edit_navbtn.png";
					break;
				case Helper.NavarButtonIcons.profile:
					imgName = "Images/profile_navbtn.png";
					break;
				case Helper.NavarButtonIcons.settings:
					imgName = "Images/settings_navbtn.png";
					break;
				case Helper.NavarButtonIcons.photolist:
					imgName = "Images/photolist_navbtn.png";
					break;
				case Helper.NavarButtonIcons.contestlist:
					imgName = "Images/contestlist_navbtn.png";
					break;
				case Helper.NavarButtonIcons.contestcreate:
					imgName = "Images/create_navbtn.png";
					break;
				// Unreachable for the eight declared values; only an out-of-range cast lands here
				// and then asks for an image with an empty name.
				default:
					imgName = "";
					break;
			}
			UIImage img = UIImage.FromBundle(imgName);
			button.SetBackgroundImage(img, UIControlState.Normal);

			return button;
		}

		public static UIImageView AddContestToolbar(UIView parent, out UIButton left, out UIButton center, out UIButton right)
		{
			UIImage addImage = UIImage.FromFile("Images/add_entry.png");
			float centerImageW = 110.0f;
			float centerImageH = 60.0f;

			UIImageView toolbar = new UIImageView(UIImage.FromBundle("Images/toolbar_back.png"));
			// The 66-point toolbar is pinned to the parent's bottom edge and spans its full width.
			// It is added first so the three buttons added after it draw above it. The out
			// parameters are assigned inside the AddSubview calls, so each button is both returned
			// and already attached.
			toolbar.Frame= new RectangleF(0, parent.Frame.Bottom - 66, parent.Frame.Width, 66);
			parent.AddSubview(toolbar);

			parent.AddSubview(center = Helper.CenterButton(parent, true, centerImageW, centerImageH));
			parent.AddSubview(left = Helper.LeftSortButton(parent, centerImageW, centerImageH));
			parent.AddSubview(right = Helper.RightShareButton(parent, centerImageW, centerImageH));

			return toolbar;
		}

        public static void AddUploadToolbar(UIView parent, out UIButton center, out UIButton right)
        {
            UIImage addImage = UIImage.FromFile("Images/save_entry.png");
            float centerImageW = 110.0f;
            float centerImageH = 60.0f;

            // Same layout as AddContestToolbar but with a save-style centre button and an edit
            // button on the right, and no left button.
            UIImageView toolbar = new UIImageView(UIImage.FromBundle("Images/toolbar_back.png"));
            toolbar.Frame = new RectangleF(0, parent.Frame.Bottom - 66, parent.Frame.Width, 66);
            parent.AddSubview(toolbar);

            parent.AddSubview(center = Helper.CenterButton(parent, false, centerImageW, centerImageH));
            parent.AddSubview(right = Helper.RightEditButton(parent, centerImageW, centerImageH));
            
        }

		public static UIButton CenterButton(UIView parent, bool useAddButton, float centerImageW, float centerImageH)
		{
			UIImage img;
			UIImage imgPressed;
			if (useAddButton)
			{
				img = UIImage.FromFile("Images/add_entry.png");
				imgPressed = UIImage.FromFile("Images/add_entry_pressed.png");
			}
			else
			{
				img = UIImage.FromFile("Images/save_entry.png");
				imgPressed = UIImage.FromFile("Images/save_entry_pressed.png");
				
			}

			// Centred horizontally and resting on the parent's bottom edge; on a 320-wide parent
			// with a 110x60 image, x = 160 - 55 = 105 and y = bottom - 60, so it rises 6 points
			// above the 66-point toolbar's top edge... no, it sits 6 points below it, inside the
			// bar.
			RectangleF frame = new RectangleF(parent.Frame.Width/2 - centerImageW/2, parent.Frame.Bottom - centerImageH, centerImageW, centerImageH);

			UIButton addBtn = Helper.ButtonWithImages(frame, img, imgPressed, true);
			return addBtn;
		}

		public static UIButton LeftSortButton(UIView parent, float centerImageW, float centerImageH)
		{
			UIImage img = UIImage.FromFile("Images/icon_sort.png");
			UIImage imgPressed = UIImage.FromFile("Images/icon_sort_pressed.png");
			float tabSizeW = 30.0f;
			float tabSizeH = 30.0f;
			
			// x centres the 30-point icon in the space left of the centre button: (160 - 55) / 2 -
			// 15 = 37.5 on a 320-wide parent. y centres it on the line two thirds down the centre
			// image: bottom - 60 + 40 - 15 = bottom - 35.
			RectangleF frame = new RectangleF((parent.Frame.Width/2 - centerImageW/2)/2 - tabSizeW/2,parent.Frame.Bottom - centerImageH + 2*centerImageH/3  - tabSizeH/2, tabSizeW, tabSizeH);
			UIButton uploadPhotoBtn = Helper.ButtonWithImages(frame, img, imgPressed, true);

			return uploadPhotoBtn;
		}

		public static UIButton RightShareButton(UIView parent, float centerImageW, float centerImageH)
		{
			UIImage img = UIImage.FromFile("Images/icon_share.png");
			UIImage imgPressed = UIImage.FromFile("Images/icon_share_pressed.png");
			float tabSizeW = 30.0f;
			float tabSizeH = 30.0f;

			// Mirror of the left button: x = 320 - 52.5 - 15 = 252.5 on a 320-wide parent, with
			// the same vertical placement of bottom - 35.
			RectangleF frame = new RectangleF(parent.Frame.Width - (parent.Frame.Width/2 - centerImageW/2)/2 - tabSizeW/2, parent.Frame.Bottom - centerImageH + 2*centerImageH/3 - tabSizeH/2, tabSizeW, tabSizeH);
			UIButton uploadPhotoBtn = Helper.ButtonWithImages(frame, img, imgPressed, true);

			return uploadPhotoBtn;
		}

        public static UIButton RightEditButton(UIView parent, float centerImageW, float centerImageH)
        {
            UIImage img = UIImage.FromFile("Images/icon_edit.png");
            UIImage imgPressed = UIImage.FromFile("Images/icon_edit_pressed.png");
            float tabSizeW = 50.0f;
            float tabSizeH = 25.0f;

            // The vertical position starts from the parent's height rather than its bottom edge;
            // the two give the same result when the parent's frame starts at y 0. With a 25-point
            // height the icon's centre still lands two thirds down the centre image.
            RectangleF frame = new RectangleF(parent.Frame.Width - (parent.Frame.Width / 2 - centerImageW / 2) / 2 - tabSizeW / 2, parent.Frame.Height - centerImageH + 2 * centerImageH / 3 - tabSizeH / 2, tabSizeW, tabSizeH);
            UIButton editBtn = Helper.ButtonWithImages(frame, img, imgPressed, true);

            return editBtn;
        }

		public static void DrawBorder(UIImageView view, float _width, float _height)
		{
		}

        public  static UILabel CamorkaPullToRefreshLabel()
        {
            // The label starts at y -20, above the top of its container, so it stays out of sight
            // until the content is pulled down far enough to reveal it.
            UILabel toRefresh = new UILabel(new RectangleF(12, 0 - 20, 200, 15))
            {
                Font = UIFont.FromName(Helper.CondensedMediumItalicFontName, 15),
                TextColor = LightGrayTextColor,
                BackgroundColor = UIColor.Clear,
                Text = Translations.MSG("pull_to_refresh")
            };
            return toRefresh;
        }

		private static UIButton ButtonWithImages(RectangleF frame, UIImage image, UIImage imagePressed, bool darkTextColor)
		{
			// Shared by the toolbar builders: the normal and highlighted images replace each other
			// on press, and every button gets kViewTag as its tag plus a TouchUpInside handler
			// that writes a log line. Callers add their own handlers on top of that logging
			// handler.
			UIButton button = UIButton.FromType(UIButtonType.Custom);
			button.Frame = frame;
			button.SetBackgroundImage(image, UIControlState.Normal);
			button.SetBackgroundImage(imagePressed, UIControlState.Highlighted);
			button.Tag = kViewTag;

			button.TouchUpInside += (object sender, EventArgs e) =>
			{
				Utility.AddToTextLog("The button has been touched");
			};

			return button;
		}
      
        public static EvdavanFullscreenWaitView BuildWaitView(RectangleF frame)
        {
            return new EvdavanFullscreenWaitView();
        }
       
        /// <summary>
        /// Method that takes an  integer in and returns a string version of it with K at the end if its over 1 000 and M at the end if its over 1 000 000
        /// For example: returns "1M" for integer 1234567
        /// </summary>
        public static string CountToString(int count)
        {
            // The tests are strictly greater, and integer division truncates: 1000 stays "1000",
            // 1001 and 1999 both give "1K", 1000000 gives "1000K", and 1234567 gives "1M". Zero
            // and negative counts are printed unchanged.
            if (count > 1000000)
                return (count / 1000000).ToString() + "M";
            if (count > 1000)
                return (count / 1000).ToString() + "K";
            return count.ToString();
        }
        // Method for getting rid of problem
        public static void RestartApp(string mess)
        {
            // Only the first call reports and navigates; the flag stays set afterwards, so every
            // later call returns at once.
            if (AreWeRestarting)
                return;
            AreWeRestarting = true;

            // The error report with the given message goes out before navigation so that it is
            // sent even if navigating tears down the current screen.
            MainReceiver.SendErrorReport("Restarting APP:" + mess);

            MXNavigationExtensions.Navigate(null, "");
        }

		/// <summary>
		/// Instance property, unlike the rest of the class, so it needs a Helper object. It reports
		/// true while the active network is connected or still connecting, and false when there is
		/// no active network at all.
		/// </summary>
		public bool HasInternetConnection
		{
			get
			{
				var connectivityManager = (Android.Net.ConnectivityManager) Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
				return connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnectedOrConnecting;
			}
		}

        /// <summary>
        /// One cache entry. fullPath is the file the bitmap was decoded from, and size is the
        /// bitmap's height times width, computed once it loads. lastUsed is refreshed on each hit,
        /// but RetireOldCacheItems picks entries by key order, not by this time.
        /// </summary>
        public class CachedImage : IDisposable
        {
            public DateTime lastUsed;
            public string fileName;
            public string fullPath;
            public int size;
            public UIImage bmp;

            private bool disposed = false;
            // Dispose(bool disposing) executes in two distinct scenarios.
            // If disposing equals true, the method has been called directly
            // or indirectly by a user's code. Managed and unmanaged resources
            // can be disposed.
            // If disposing equals false, the method has been called by the
            // runtime from inside the finalizer and you should not reference
            // other objects. Only unmanaged resources can be disposed.
            protected virtual void Dispose(bool disposing)
            {
                // Check to see if Dispose has already been called.
                if (!this.disposed)
                {
                    // If disposing equals true, dispose all managed
                    // and unmanaged resources.
                    if (disposing)
                    {
                        // Dispose managed resources.
                        if (bmp != null)
                        {
                            // Exceptions from disposing the bitmap are swallowed, and the entry is
                            // still marked disposed afterwards, so a second Dispose call does
                            // nothing.
                            try
                            {
                                bmp.Dispose();
                                bmp = null;
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }

                    // Note disposing has been done.
                    disposed = true;

                }
            }

            /// <summary>
            /// Runs the managed cleanup and then tells the garbage collector not to finalize this
            /// object.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Shared by every thumbnail and profile lookup. Thumbnail keys are fileUID + "_" +
        /// ThumbCode and profile keys are accountID + "_" + photoFilename, and the dictionary
        /// itself is the lock object for both reads and downloads.
        /// </summary>
        public static Dictionary<string, CachedImage> cache = new Dictionary<string, CachedImage>();

        public static void RetireAllCacheItems()
        {
            // Disposes every decoded bitmap before clearing the dictionary, so any UIImage a
            // caller still holds from this cache is disposed too.
            lock (cache)
            {
                foreach (CachedImage image in cache.Values)
                {
                    if (image.bmp != null)
                    {
                        image.bmp.Dispose();
                        image.bmp = null;
                    }
                }
                cache.Clear();
            }
        }

        public static void RetireOldCacheItems(bool force, UIImage keep = null)
        {
            // This count check happens before the lock is taken; a forced call skips it and always
            // trims.
            if (!force && cache.Count < NORMAL_CACHE_SIZE)
            {
                return;
            }
            lock (cache)
            {
                try
                {
                    // Entries are ranked by their string keys, because SortedList orders by key;
                    // the stored value int.MaxValue - size does not affect the order. The half
                    // whose keys sort first are removed.
                    SortedList<string, int> sorted = new SortedList<string, int>();
                    foreach (string key in cache.Keys)
                    {
                        sorted.Add(key, int.MaxValue - cache[key].size);
                    }
                    // Half the count, rounded down: 81 entries give 40 removals.
                    int toBeRemoved = cache.Count / 2;

                    foreach (KeyValuePair<string, int> x in sorted)
                    {
                        CachedImage ci = cache[x.Key];
                        // The bitmap passed as keep is what the caller is about to return, so it
                        // is not disposed; its entry is still removed from the dictionary.
                        if (ci.bmp != null && ci.bmp != keep)
                        {
                            ci.bmp.Dispose();
                            ci.bmp = null;
                        }

                        cache.Remove(x.Key);
                        toBeRemoved--;

                        if (toBeRemoved == 0)
                            break;
                    }

                    // A forced trim comes after a load failure, so it also asks for a full
                    // blocking collection to free bitmap memory at once.
                    if (force)
                    {
                        GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Returns a file path rather than an image. A hit answers from the dictionary; otherwise
        /// GetThumbnail_cache downloads and decodes the file and the dictionary is checked again.
        /// ThumbWidth and ThumbHeight play no part here. If loading fails the bundled missing-image
        /// path comes back, never null.
        /// </summary>
        public static string EnsureThumbnail_cahce(string ThumbCode, int ThumbWidth, int ThumbHeight, int contestID, string fileUID, string fileType)
        {
            CachedImage ci = null;
            lock (cache)
            {
                if (cache.TryGetValue(fileUID + "_" + ThumbCode, out ci))
                {
                    ci.lastUsed = DateTime.Now;
                    return ci.fullPath;
                }
            }


            bool wasDownloaded;
            GetThumbnail_cache(ThumbCode, contestID, fileUID, fileType, out wasDownloaded);

            lock (cache)
            {
                cache.TryGetValue(fileUID + "_" + ThumbCode, out ci);
            }
            // Null here means the load failed, or the new entry was added and then dropped again
            // by the trimming inside GetThumbnail_cache.
            if (ci != null)
            {
                ci.lastUsed = DateTime.Now;
                return ci.fullPath;
            }
            return "Images/missing.png";
        }

        public static string EnsureThumbnail(string ThumbCode, int contestID, string fileUID, string fileType)
        {
            // The file name joins contest, file and thumbnail code: contest 7, file "ab", code
            // "t3", type "jpg" give images/7_ab_t3.jpg under CacheFolder.
            string path = System.IO.Path.Combine(CacheFolder + "/images", contestID + "_" + fileUID + "_" + ThumbCode + "." + fileType);

            // The file is checked again after taking the lock, so two threads asking for the same
            // missing file download it only once. The lock is the shared cache dictionary, so a
            // download blocks every cache lookup until it finishes. A failed download returns
            // null.
            if (!System.IO.File.Exists(path))
            {
                lock (cache)
                {
                    if (!System.IO.File.Exists(path))
                    {
                        if (!HttpSender.DownloadImage(contestID, fileUID, fileType, ThumbCode, CacheFolder + "/images", true))
                            return null;
                        return path;
                    }
                }
            }

            return path;
        }

        public static UIImage GetThumbnail_cache(int contestID, string fileUID, string fileType, out bool wasDownloaded)
        {
            // Uses the thumbnail code that CalcThumbSizes stored on Splash, so CalcThumbSizes must
            // have run first.
            return GetThumbnail_cache(Splash.ThumbCode, contestID, fileUID, fileType, out wasDownloaded);
        }

        public static bool IsPhotoCached(string ThumbCode, string fileUID)
        {
            lock (cache)
            {
                // Answers only whether a decoded entry is in memory; a file already on disk but
                // not decoded still gives false.
                return cache.ContainsKey(fileUID + "_" + ThumbCode);
            }
        }


        public static UIImage GetThumbnail_cache(string ThumbCode, int contestID, string fileUID, string fileType, out bool wasDownloaded)
        {
            wasDownloaded = false;
            // An empty file id returns null at once, before any path is built or a download
            // attempted; a null id is not caught by this test.
            if (fileUID == "")
            {
                Utility.AddToTextLog("GetThumbnail requesting empty file");
                return null;
            }

            CachedImage ci = null;
            lock (cache)
            {
                cache.TryGetValue(fileUID + "_" + ThumbCode, out ci);
            }

            // On a miss the image is found on disk or downloaded, decoded with FromCacheFile,
            // stored under its key and returned. wasDownloaded tells the caller whether the
            // network was used on this call.
            if (ci == null)
            {
                string path = System.IO.Path.Combine(CacheFolder + "/images", contestID + "_" + fileUID + "_" + ThumbCode + "." + fileType);

                if (!System.IO.File.Exists(path))
                {
                    lock (cache)
                    {
                        if (!System.IO.File.Exists(path))
                        {
                            if (!HttpSender.DownloadImage(contestID, fileUID, fileType, ThumbCode, CacheFolder + "/images", true))
                                return null;

                            wasDownloaded = true;
                        }
                    }
                }
                // Decoding happens under the lock so that no other thread can add or trim entries
                // in the middle. RetireOldCacheItems takes the same lock again, which is allowed
                // because C# monitors are reentrant.
                lock (cache)
                {
                    ci = new CachedImage();
                    try
                    {
                        ci.bmp = UIImage.FromCacheFile(path, ThumbCode);
                        ci.lastUsed = DateTime.Now;
                        ci.fileName = fileUID;
                        ci.fullPath = path;

                        if (ci.bmp != null)
                        {
                            ci.size = ci.bmp.Size.Height * ci.bmp.Size.Width;
                            // Another thread may have stored the same key first; in that case the
                            // fresh bitmap is returned but not stored.
                            if (!cache.ContainsKey(fileUID + "_" + ThumbCode))
                            {
                                cache.Add(fileUID + "_" + ThumbCode, ci);
                            }
                            // The new bitmap is passed as keep, so a trim cannot dispose the image
                            // this call is about to return.
                            RetireOldCacheItems(false, ci.bmp);
                            if (ci.bmp == null)
                            {
                                Utility.AddToTextLog("GetThumbnail -PILT NULLL!");
                            }
                            return ci.bmp;
                        }
                        return null;
                    }
                    catch (Exception ex)
                    {
                        Utility.AddToTextLog("GetThumbnail exception  " + ex.Message);
                        // Any decode failure is treated as memory pressure: half the cache is
                        // dropped with a forced collection and null is returned.
                        RetireOldCacheItems(true, null);
                        return null;
                    }
                }
            }
            else
            {
                ci.lastUsed = DateTime.Now;
                return ci.bmp;
            }
        }

        /// <summary>
        /// Uses the same files as GetThumbnail_cache but never reads or fills the dictionary, so
        /// each call decodes the file again and the result belongs to the caller. The lock only
        /// keeps the download to one at a time.
        /// </summary>
        public static UIImage GetThumbnail(string ThumbCode, int contestID, string fileUID, string fileType)
		{
            string path = System.IO.Path.Combine(CacheFolder + "/images", contestID + "_" + fileUID + "_" + ThumbCode + "." + fileType);

            if (!System.IO.File.Exists(path))
            { 
                lock (cache)
                {
                    if (!System.IO.File.Exists(path))
                    {
                        Utility.AddToTextLog("GetThumbnail- Alustan laadimist " + fileUID);

                        if (!HttpSender.DownloadImage(contestID, fileUID, fileType, ThumbCode, CacheFolder + "/images", true)) 
                            return null;

                        Utility.AddToTextLog("GetThumbnail - Valmis laadimine " + fileUID);
                    }
                    
                }
            }

            // The file is checked again because a download that reported success may still have
            // left no file; the bundled placeholder is returned then.
            if (!System.IO.File.Exists(path))
                return UIImage.FromFile("Images/missing.png");

            return UIImage.FromCacheFile(path, ThumbCode);
		}

        public static string GetThubCodeForWidth(float width)
        {
            // Maps a display width to a thumbnail code, one step larger on retina screens: width
            // 100 gives "t4" on retina and "t3" otherwise, and anything above 300 gives "t6" or
            // "t5". The initial values are always overwritten by one of the branches.
            if (IsRetina)
            {
                string ThumbCode = "t2";

                if (width <= 75f)
                {
                    ThumbCode = "t3";
                }
                else if (width <= 150f)
                {
                    ThumbCode = "t4";
                }
                else if (width <= 300f)
                {
                    ThumbCode = "t5";
                }
                else
                {
                    ThumbCode = "t6";
                }
                return ThumbCode;
            }
            else
            {
                string ThumbCode = "t";

                if (width <= 75f)
                {
                    ThumbCode = "t";
                }
                else if (width <= 150f)
                {
                    ThumbCode = "t3";
                }
                else if (width <= 300f)
                {
                    ThumbCode = "t4";
                }
                else
                {
                    ThumbCode = "t5";
                }
                return ThumbCode;
            }
        }

        public static void CalcThumbSizes()
        {
            // With no argument the list layout of four icons per row is used.
            CalcThumbSizes(4);
        }

        public static void CalcThumbSizes(int iconsOnRow)
        {
            // Only 2 selects the large 150-point thumbnails; any other count, including 4, gives
            // 66-point ones. Each layout writes width, height and code to Splash, where the
            // 4-argument GetThumbnail_cache reads the code.
            if (iconsOnRow == 2)
            {
                Splash.ThumbWidth = 150;
                Splash.ThumbHeight = 150;
                if (IsRetina)
                {
                    Splash.ThumbCode = "t5";
                }
                else
                {
                    Splash.ThumbCode = "t4";
                }
            }
            else
            {
                // For the photo list we use different size thumbnails
                Splash.ThumbWidth = 66;
                Splash.ThumbHeight = 66;
                if (IsRetina)
                {
                    Splash.ThumbCode = "t2";
                }
                else
                {
                    Splash.ThumbCode = "t";
                }
            }

            

        }

        public static UIImage GetProfilePic_cache(int accountID, string photoFilename, int ThumbWidth, int ThumbHeight, out bool gotImage)
        {
            CachedImage ci = null;

            gotImage = false;

            // Profile entries share the thumbnail dictionary under the key
            // accountID_photoFilename, and the same string is the file name under images/profiles.
            string spec = accountID.ToString() + "_" + photoFilename;
            lock (cache)
            {
                cache.TryGetValue(spec, out ci);
            }

            if (ci == null)
            {
                string path = System.IO.Path.Combine(CacheFolder + "/images/profiles", spec);

                if (!System.IO.File.Exists(path))
                {
                    lock (cache)
                    {
                        if (!System.IO.File.Exists(path))
                        {
                            // A failed download returns null with gotImage false, unlike a failed
                            // decode, which returns the placeholder image below.
                            if (!HttpSender.DownloadProfileImage(accountID, photoFilename, CacheFolder + "/images/profiles"))
                                return null;
                        }
                    }
                }
                
                lock (cache)
                {
                    ci = new CachedImage();
                    // The file is decoded at the requested thumbnail size, and the trim call
                    // passes this bitmap as keep, so the image returned to the caller stays alive.
                    ci.bmp = UIImage.FromCacheFile(path, ThumbWidth, ThumbHeight);
                    ci.lastUsed = DateTime.Now;
                    ci.fileName = spec;
                    ci.fullPath = path;

                    if (ci.bmp != null)
                    {
                        ci.size = ci.bmp.Size.Height * ci.bmp.Size.Width;
                        if (!cache.ContainsKey(spec))
                        {
                            cache.Add(spec, ci);
                        }
                        RetireOldCacheItems(false, ci.bmp);
                        if (ci.bmp == null)
                        {
                            Utility.AddToTextLog("GetProfilePic_cache -PILT NULLL!");
                        }
                        gotImage = true;
                        return ci.bmp;
                    }
                    else
                    {
                        Utility.AddToTextLog("GetProfilePic_cache problem bitmap = null " + spec);
                    }

                    // Reached only when decoding gave null; the caller gets the bundled no-profile
                    // image and gotImage stays false, so it can tell the placeholder from a real
                    // picture.
                    return UIImage.FromFile("Images/noprofile.png");
                }
            }
            else
            {
                gotImage = true;
                ci.lastUsed = DateTime.Now;
                return ci.bmp;
            }
        }

        /// <summary>
        /// Just swaps UIImageViews around
        /// </summary>
        public static void Swap(ref UIImageView view1, ref UIImageView view2)
        {
            // Exchanges the caller's two variables through ref; the views themselves and their
            // place in the layout are not changed.
            UIImageView temp = view1;
            view1 = view2;
            view2 = temp;
        }

        public static void CheckForUpdate()
        {
            // Wait for startup to complete
            Thread.Sleep(5000);

            // Blocks for five seconds before the request and then performs network and file I/O,
            // so it must be called off the UI thread. A null or blank version answer ends the
            // check quietly.
            string ver = HttpSender.DownloadText(HttpSender.translations + "version.txt", null);
            if (ver == null || ver.Trim() == "")
            {
                return;
            }

            // Checks if we need new version of translations
            try
            {
                // Only a version number higher than the one loaded triggers the download. A
                // non-numeric answer or a failed download or write is caught and ignored, leaving
                // the current translations as they are.
                int newVer = int.Parse(ver);
                if (newVer > Translations.Version)
                {
                    // The table is decoded as UTF-16 (Encoding.Unicode), and it is written before
                    // the version file, so LoadTranslations never sees a new version number beside
                    // an old table.
                    string newTrans = HttpSender.DownloadText(HttpSender.translations + "camorka_app_translations.csv", Encoding.Unicode);

                    File.WriteAllText(CacheFolder + "camorka_app_translations.csv", newTrans);
                    File.WriteAllText(CacheFolder + "trans_version.txt", ver);

                    LoadTranslations();
                }
            }
            catch
            {
                // proper failure in this case, ignore
            }
        }

        // Method that loads translations into program
        public static bool LoadTranslations()
        {
            // Returns true only when the stored version is numeric, newer than
            // Translations.Version and the CSV exists; each failing check returns false and
            // nothing changes.
            lock (Translations.translations)
            {
                if (File.Exists(CacheFolder + "trans_version.txt"))
                {
                    string ver = File.ReadAllText(CacheFolder + "trans_version.txt");
                    int v = 0;
                    if (!int.TryParse(ver, out v))
                    {
                        return false;
                    }
                    if (v <= Translations.Version)
                    {
                        return false;
                    }

                    if (!File.Exists(CacheFolder + "camorka_app_translations.csv"))
                    {
                        return false;
                    }

                    string[] all = File.ReadAllLines(CacheFolder + "camorka_app_translations.csv");
                    List<string> langs = new List<string>();
                    foreach (string s in all)
                    {
                        if (s.StartsWith("#lookup"))
                        {// This is the line we are looking for
                            // In the "#lookup" header line quotes are removed and commas and tabs
                            // become ';', then each non-blank part without '#' is taken as a
                            // language, in column order. Languages is cleared just before this, so
                            // it ends up holding only the header's languages.
                            string[] parts = s.Replace("\"", "").Replace(",", ";").Replace("\t", ";").Split(';');

                            // We need to get languages available for the program, they are tab separated
                            Translations.Languages.Clear();
                            foreach (string sp in parts)
                            {
                                if (sp.Trim().Length > 0 && !sp.Contains("#"))
                                {
                                    langs.Add(sp);
                                    if (!Translations.Languages.Contains(sp))
                                    {// Add them to the program itself
                                        Translations.Languages.Add(sp);
                                    }
                                }
                            }
                            break;
                        }
                    }

                    bool translations_found = false;
                    char delim = ';';
                    // A second pass skips blank lines and everything up to a line starting "#texts
                    // in"; after that every line that does not start with '#' is a translation
                    // row.
                    foreach (string s in all)
                    {
                        if (s.Trim().Length == 0)
                        {
                            continue;
                        }

                        if (!translations_found)
                        {// No texts yet, so we are looking for the texts
                            if (s.StartsWith("#texts in"))
                            {// We found the start
                                translations_found = true;
                            }
                        }
                        else
                        {
                            if (!s.StartsWith("#"))
                            {
                                // Rows are split on tabs and ';' only, since commas are kept here,
                                // and column 0 is the key. For a header of en;fr, the row
                                // "hello;Hello;Bonjour" calls ReplaceOrAdd("hello", "en", "Hello")
                                // and ReplaceOrAdd("hello", "fr", "Bonjour"). Columns beyond the
                                // language count are ignored, and short rows fill only the
                                // languages they have.
                                string[] parts = s.Replace("\t", ";").Split(delim);

                                for (int i = 1; i < parts.Length && i <= langs.Count; i++)
                                {
                                    Translations.ReplaceOrAdd(parts[0], langs[i - 1], parts[i]);
                                }
                            }
                        }
                    }

                    // The version is raised only after every row is applied, so a newer-version
                    // check made later by CheckForUpdate compares against this table.
                    Translations.Version = v;
                    return true;
                }
            }
            return false;
        }
    }
}
