/*
 * Supplies the Android side of the app with shared fonts, colors, view builders, an image cache
 * and translation updates, all as static members of Helper. The builders assemble buttons, nav
 * bars, alerts and toolbars from the UILib wrapper types, using the font-name and color fields
 * declared at the top. The image loaders build a path under CacheFolder and download the file
 * through HttpSender when it is absent. They then decode it and keep it in the shared cache
 * dictionary, which the loaders lock and which RetireOldCacheItems trims by half once it reaches
 * NORMAL_CACHE_SIZE. CheckForUpdate blocks for five seconds, fetches a newer translation file into
 * CacheFolder, and then calls LoadTranslations to parse it into Translations.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;

using Android.Util;
using Android.Graphics;
using Android.Widget;
using System.Drawing;
using Android.Content;
using System.Collections.Generic;
using Android.Provider;
using Android.App;
using MeltaTor.Droid.UILib;
using Path = System.IO.Path;
using Color = Android.Graphics.Color;


namespace MeltaTor.Droid
{
	public class Helper
	{
		
		/// <summary>
		/// Font file names passed to UIFont.FromName; GameFontName is the face of the game-style
		/// buttons and alert buttons, NavbarFontName the face of nav bar titles.
		/// </summary>
		public static string GameFontName = "dimbo.regular.ttf";
		
		public static string NavbarFontName = "airmole.stripe-regular.ttf";
		
		/// <summary>
		/// Condensed and weighted faces of one family; the filter, popup, alert and pull-to-refresh
		/// builders below pick CondensedDemiBold, CondensedBold and CondensedMediumItalic from this
		/// set.
		/// </summary>
		public static  string CondensedFontName        	    = "AvenirNextCn.ttf";
		public static  string CondensedDemiBoldFontName     = "AvenirNextCnDemiBld.ttf";
		
		public static  string DemiBoldFontName              = "AvenirNextDemiBld.ttf";
		public static  string BoldFontName                  = "AvenirNextBld.ttf";
		public static  string CondensedBoldFontName         = "AvenirNextCnBld.ttf";
		public static  string MediumFontName                = "AvenirNextMedium.ttf";
		public static  string CondensedMediumFontName       = "AvenirNextCnMedium.ttf";
		public static  string CondensedMediumItalicFontName = "AvenirNextCnMediumIt.ttf";
		
		
		/// <summary>
		/// Shared palette built from 0–255 RGB components; GameTextColor is the title color of
		/// game-style buttons and nav bar titles.
		/// </summary>
		public static  Android.Graphics.Color GameTextColor = UIColor.FromRGB(255, 114, 70);
		public static  Android.Graphics.Color TitleShadowColor = UIColor.FromRGB(244, 221, 166);  // very light orange

		public static  Android.Graphics.Color DarkGrayTitleTextColor = UIColor.FromRGB(88,86,79);
		public static  Android.Graphics.Color LightGrayTextColor = UIColor.FromRGB(159,156,147);

		/// <summary>
		/// Filter and popup buttons use the normal/selected text pair here, and FilteBackBlackColor
		/// fills both the hidden backing view of filter buttons and the pressed background of popup
		/// buttons.
		/// </summary>
		public static  Android.Graphics.Color FilterButtonTextColor = UIColor.FromRGB(174,171,164);
		public static  Android.Graphics.Color FilterButtonSelectedTextColor = UIColor.FromRGB(187,187,179);
		public static  Android.Graphics.Color FilteBackBlackColor = UIColor.FromRGB(27,26,24);
		public static  Android.Graphics.Color ContestDetailsBtnTextColor = UIColor.FromRGB(153,147,130);
		public static  Android.Graphics.Color PopupButtonTextColor = UIColor.FromRGB(255, 255, 255);

		public static  Android.Graphics.Color PhotoRankTextColor = UIColor.FromRGB(198,198,198);
		public static  Android.Graphics.Color MenuBackBlackColor = UIColor.FromRGB(26,26,26);
		public static  Android.Graphics.Color EndedContestTextColor = UIColor.FromRGB(203,124,65);
		public static  Android.Graphics.Color FeedDarkTextColor = UIColor.FromRGB(77,77,77);

		public static  Android.Graphics.Color MenuLightTextColor = UIColor.FromRGB(255,255,255);
		public static  Android.Graphics.Color SelectedMenuColor = UIColor.FromRGB(255,130,86);
		public static  Android.Graphics.Color GreenTextColor = UIColor.FromRGB(40,127,43);
		public static  Android.Graphics.Color RedTextColor = UIColor.FromRGB(255,40,47);
		public static  Android.Graphics.Color NoisyBgBackColor = UIColor.FromRGB(223,229,243);

		
		#region statet folder
		/// <summary>
		/// Root of the on-device cache, the personal documents special folder. Thumbnails go under
		/// its /images subfolder and profile pictures under /images/profiles, while translation
		/// file names are appended to it directly.
		/// </summary>
		public static string CacheFolder
		{
			get { 
				return Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments);;
			}
		}




		#endregion

		
		public static int ReadAheadSmall = 100;
		public static int ReadAheadBig = 20;
		/// <summary>
		/// Entry count at which an unforced RetireOldCacheItems starts trimming; below it that call
		/// returns at once.
		/// </summary>
		public const int NORMAL_CACHE_SIZE = 40;
		/// <summary>
		/// Screen flags set elsewhere; FromBundleWithRes checks IsTall before IsRetina, while
		/// thumbnail code selection looks at IsRetina only.
		/// </summary>
		public static bool IsTall;
		public static bool IsRetina;
		/// <summary>
		/// File-name suffixes that FromBundleWithRes inserts before the extension.
		/// </summary>
		private static string tallMagic = "@2xT";
		private static string retinaMagic = "@2x";
		/// <summary>
		/// Tag given to every button made by ButtonWithImages.
		/// </summary>
		public static int kViewTag = 1;
		
		/// <summary>
		/// External-storage path with a trailing slash, so callers can append file names directly.
		/// </summary>
		public static string MusicFolder
		{
			get { return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/fuzzlines/"; }
		}
		
		/// <summary>
		/// Stores one string in the private preference file shared by all three setting methods;
		/// Commit writes synchronously before returning, so a ReadSetting right after sees the new
		/// value.
		/// </summary>
		public static void SaveSettings( string name, string value)
		{
			ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("fuzzlines_settings", FileCreationMode.Private);
			ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove(name);
			editor.PutString(name, value);	        
	        editor.Commit(); //Write the setting
		}
		
		/// <summary>
		/// Returns an empty string when the name has never been saved; the overload below lets the
		/// caller pick another default.
		/// </summary>
		public static string ReadSetting( string name)
		{
			ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("fuzzlines_settings", FileCreationMode.Private);
	        return prefs.GetString(name, "");
		}
		public static string ReadSetting( string name,string defValue)
		{
			ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("fuzzlines_settings", FileCreationMode.Private);
	        return prefs.GetString(name, defValue);
		}


		public static UIImage FromBundleWithRes (string path)
		{
			if (IsTall)
			{
	            string directoryname = Path.GetDirectoryName((path));
	            string filename = Path.GetFileNameWithoutExtension((path));
	            string extension = Path.GetExtension((path));
				filename = filename + tallMagic + extension;
	            return UIImage.FromFile(Path.Combine(directoryname, filename));
			}
			else if (IsRetina)
			{
	            string directoryname = Path.GetDirectoryName((path));
	            string filename = Path.GetFileNameWithoutExtension((path));
	            string extension = Path.GetExtension((path));
				filename = filename + retinaMagic + extension;
	            return UIImage.FromFile(Path.Combine(directoryname, filename));
			}
	        return UIImage.FromBundle((path));
		}


		
		/// <summary>
		/// Shortcut for the game-style button at font size 18.
		/// </summary>
		public static UIButton BuildFuzzlinesButton (RectangleF rect)
		{
			return BuildFuzzlinesButton(rect, 18);
		}
		/// <summary>
		/// Game-style button: a background image and an orange title with a darker orange shadow in
		/// the normal state, a gray title when pressed, and no shadow when pressed or disabled. The
		/// 3-point bottom title inset shifts the text up relative to the background.
		/// </summary>
		public static UIButton BuildFuzzlinesButton (RectangleF rect, float fontSize)
		{
			UIButton button = UIButton.FromType (UIButtonType.Custom);

			button.Frame = rect;
			button.Font = UIFont.FromName (GameFontName, fontSize);
			button.SetBackgroundImage (UIImage.FromBundle ("Images/button_back.png"), UIControlState.Normal);
			button.SetTitleColor (GameTextColor, UIControlState.Normal);
			button.SetTitleColor (UIColor.FromRGB (112,112,112), UIControlState.Highlighted);			
			button.SetTitleShadowColor (UIColor.FromRGB (255,121,0), UIControlState.Normal);
			button.SetTitleShadowColor (Color.Transparent, UIControlState.Highlighted);
			button.SetTitleShadowColor (Color.Transparent, UIControlState.Disabled);
			button.TitleShadowOffset = new SizeF (0, -1.5f);
			button.TitleEdgeInsets =  new UIEdgeInsets(0, 0, 3, 0);
			
			
			return button;
		}
		// this version of the button has another background and text color etc.
		public static UIButton BuildFbBlueButton (RectangleF rect)
		{
			// Same frame and title offsets as BuildFuzzlinesButton, but with a white title, gray
			// for pressed and disabled, and no title shadow colors set.
			UIButton button = UIButton.FromType (UIButtonType.Custom);

			button.Frame = rect;
			button.Font = UIFont.FromName (GameFontName, 18);
			button.SetBackgroundImage (UIImage.FromBundle ("Images/button_fb.png"), UIControlState.Normal);
			button.SetTitleColor (UIColor.FromRGB (255, 255, 255), UIControlState.Normal);
			button.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Highlighted);
			button.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Disabled);
			button.TitleShadowOffset = new SizeF (0, -1.5f);
			button.TitleEdgeInsets =  new UIEdgeInsets(0, 0, 3, 0);
			
			
			return button;
		}
		
		/// <summary>
		/// Builds a filter button plus a dark view with the same frame, which is added to
		/// parentView hidden and linked through ExtraView so the button's owner can show it as a
		/// backing. The button itself is not added to parentView; the caller adds it, and adding it
		/// after the backing view keeps it drawn on top.
		/// </summary>
		public static EvdavanFilterButton BuildEvdavanFilterButton(UIView parentView, string text, float x, float top,	
																float width, float height, bool separator)
		{
			EvdavanFilterButton rv           = new EvdavanFilterButton();
			rv.Font                 = UIFont.FromName (Helper.CondensedDemiBoldFontName, 15);
			RectangleF f                    = new RectangleF(x, top, width, height);
			rv.Frame                = f;
			rv.SetTitle(text, UIControlState.Normal);
			
			rv.SetTitleColor(FilterButtonTextColor, UIControlState.Normal);
			rv.SetTitleColor(FilterButtonSelectedTextColor, UIControlState.Highlighted);
			
										
			// The 2-point top and left insets nudge the title down and to the right.
			rv.TitleEdgeInsets             = new UIEdgeInsets(2, 2, 0, 0);
			
			UIView view2 = new UIView();
			view2.Frame = rv.Frame;
			view2.BackgroundColor = Helper.FilteBackBlackColor;
			parentView.AddSubview (view2);
			view2.Hidden = true;
			rv.ExtraView = view2;
			
			return rv;
		}
		
		/// <summary>
		/// Popover row button: a selected row gets the selected text color and a check icon, while
		/// an unselected row gets white text.
		/// </summary>
		public static UIButton BuildPopupButton(RectangleF frame, string title, bool isSelected)
		{
			Android.Graphics.Color titleColor = isSelected ? FilterButtonSelectedTextColor : PopupButtonTextColor;

			UIButton o = UIButton.FromType (UIButtonType.Custom);
			o.Frame = frame;

			o.BackgroundColor = Color.Transparent;
			o.SetTitle(title, UIControlState.Normal);
			o.ContentMode = UIViewContentMode.Center;
			o.Font = UIFont.FromName (Helper.CondensedDemiBoldFontName, 15);
			o.SetTitleColor(titleColor, UIControlState.Normal);
			o.SetTitleColor(FilterButtonTextColor, UIControlState.Highlighted);
			
			if (isSelected)
			{
				// The check icon is 14x12 at x 6, vertically centered and raised 2 points; for a
				// 44-point row its top is (44 - 12) / 2 - 2 = 14.
				UIImageView img = new UIImageView(new RectangleF(6, ( frame.Height - 12 ) / 2 - 2, 14, 12));
				img.Image = UIImage.FromBundle("Images/popover_check.png");
				o.AddSubview(img);
 			}
			
			// The row background darkens on touch-down, before the tap completes.
			o.TouchDown += (s, e) => { ((UIButton)s).BackgroundColor = Helper.FilteBackBlackColor; };
			
			return  o;
		}


		/// <summary>
		/// Returns a 200-point-wide container at x 60, which centers it in a 320-point bar (60 +
		/// 200 + 60), holding a label that fills its width. The inner label is handed out through
		/// titleLabel so the caller can change the text later.
		/// </summary>
		public static UIView BuildNavbarTitle (string text, out UILabel titleLabel)
		{
			UILabel view = new UILabel (new RectangleF (60, 0, 200, 40));
			view.BackgroundColor = Color.Transparent;
            
			UILabel label = new UILabel (new RectangleF (0, 4, view.Frame.Width, 37));
			label.Text = text;
			label.BackgroundColor = Color.Transparent;
			label.TextAlignment = UITextAlignment.Center;
			label.ShadowColor = UIColor.White;
			label.ShadowOffset = new SizeF (0, -1.5f);
			label.ClipsToBounds = true;
			label.Font = UIFont.FromName (NavbarFontName, 22);
			label.TextColor = Helper.GameTextColor;
			
			view.AddSubview (label);
			
			titleLabel = label;
			return view;
		}

		/// <summary>
		/// Builds a 320x44 bar with its background image stretched to fill it and attaches the
		/// given RelativeLayout as MainLayout. Title and buttons are added afterwards by SetNavBar
		/// and SetNavBarRightBtn.
		/// </summary>
		public static UIView BuildNavBar (RelativeLayout layout)
		{			
			UIView view = new UIView(Application.Context);
			
			view.Frame   = new RectangleF(0f,    0f, 320f, 44f);
			view.MainLayout = layout;
			
            UIImageView imgView = new UIImageView (new RectangleF (0, 0, 320, 44));
            imgView.Image = UIImage.FromFile ("Images/navbar_back.png");
            imgView.ContentMode = UIViewContentMode.ScaleToFill;
            view.AddSubview (imgView);

			return view;
		}

		/// <summary>
		/// Adds a title to the bar and, when btn has a value, a left-side button from
		/// BuildNavbarButton. Returns that button so the caller can attach handlers, or null when
		/// btn is null.
		/// </summary>
		public static UIButton SetNavBar (UIView item, string title, NavarButtonIcons? btn)
		{
			UILabel titleLabel;
	         item.AddSubview (Helper.BuildNavbarTitle (title, out  titleLabel));
            
			if (btn.HasValue)
			{
				UIButton theBtn = Helper.BuildNavbarButton (btn.Value);
				item.AddSubview (theBtn); 
             
				return theBtn;
			}
			
			return null;
		}
		
		/// <summary>
		/// Same as the overload above, but also hands back the title label.
		/// </summary>
		public static UIButton SetNavBar (UIView item, string title, NavarButtonIcons? btn, out UILabel titleView)
		{
	         item.AddSubview (Helper.BuildNavbarTitle (title, out  titleView));
         
			if (btn.HasValue)
			{
				UIButton theBtn = Helper.BuildNavbarButton (btn.Value);
				item.AddSubview (theBtn); 
             
				return theBtn;
			}
			
			return null;
		}
		
		/// <summary>
		/// Moves a nav button from the default left frame to x 278; with its 40-point width it ends
		/// at 318, just inside a 320-point bar.
		/// </summary>
		public static UIButton SetNavBarRightBtn(UIView item, NavarButtonIcons btn)
		{	
			UIButton theBtn = Helper.BuildNavbarButton (btn);
			theBtn.Frame = new RectangleF (278, 6, 40, 32);
			item.AddSubview (theBtn); 
			
			return theBtn;
		}
		
		

		/// <summary>
		/// The default frame is the left slot at x 10, 42x32; the switch maps each icon value to
		/// its image path.
		/// </summary>
		public static UIButton BuildNavbarButton (NavarButtonIcons type)
		{
			UIButton btn = new UIButton (new RectangleF (10, 6, 42, 32));
			
			string imgName = "";
			switch (type)
			{
			case NavarButtonIcons.menu:
				imgName = "Images/navbar_menu.png";
				break;
			case NavarButtonIcons.prev:
				imgName = "Images/navbar_prev.png";
				break;
			case NavarButtonIcons.edit:
				imgName = "Images/edit_navbtn.png";
				break;
			case NavarButtonIcons.profile:
				imgName = "Images/profile_navbtn.png";
				break;
			case NavarButtonIcons.settings:
				imgName = "Images/settings_navbtn.png";
				break;
			case NavarButtonIcons.photolist:
				imgName = "Images/photolist_navbtn.png";
				break;
			case NavarButtonIcons.contestlist:
				imgName = "Images/contestlist_navbtn.png";
				break;
			case NavarButtonIcons.contestcreate:
				imgName = "Images/create_navbtn.png";
				break;
			}

			UIImage img = UIImage.FromBundle (imgName);
			
			btn.SetBackgroundImage (img, UIControlState.Normal);
            	
			return btn;
		}
		
		public enum NavarButtonIcons
		{
		  	menu,
			prev,
			edit,
			profile,
			settings,
			photolist,
			contestlist,
			contestcreate
		}

        /// <summary>
        /// Base alert plus a single OK button, 110 wide and placed 65 points above the bottom; for
        /// a 280-wide alert its x is 280 / 2 - 60 = 80.
        /// </summary>
        public static UIView BuildAlert (RectangleF rect, out UILabel lbTitle, out UILabel lbText, out UIImageView imageView, out UIButton btnOK)
        {
            UIView rv = BuildAlert(rect, out lbTitle, out lbText, out imageView);            
            
            btnOK = UIButton.FromType (UIButtonType.Custom);
            btnOK.Frame = new RectangleF (rect.Width/2 - 60, rect.Height - 65, 110, 40);
            btnOK.Font = UIFont.FromName (Helper.GameFontName, 20);
            btnOK.SetBackgroundImage (UIImage.FromBundle ("Images/alert_ok.png"), UIControlState.Normal);
            btnOK.SetTitleColor (UIColor.FromRGB (255, 255, 255), UIControlState.Normal);
            btnOK.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Highlighted);
            btnOK.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Disabled);
            rv.AddSubview (btnOK);						
            
            return rv;
        }
		
		/// <summary>
		/// Base alert plus OK and Cancel buttons side by side, with a 20-point gap around the
		/// center: for width 280, OK spans 20..130 and Cancel spans 150..260.
		/// </summary>
		public static UIView BuildAlert (RectangleF rect, out UILabel lbTitle, out UILabel lbText, out UIImageView imageView, out UIButton btnOK, out UIButton btnCancel)
        {
            UIView rv = BuildAlert(rect, out lbTitle, out lbText, out imageView);            
            
            btnOK = UIButton.FromType (UIButtonType.Custom);
            btnOK.Frame = new RectangleF (rect.Width/2 - 10 - 110, rect.Height - 65, 110, 40);
            btnOK.Font = UIFont.FromName (Helper.GameFontName, 20);
            btnOK.SetBackgroundImage (UIImage.FromBundle ("Images/alert_ok.png"), UIControlState.Normal);
            btnOK.SetTitleColor (UIColor.FromRGB (255, 255, 255), UIControlState.Normal);
            btnOK.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Highlighted);
            btnOK.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Disabled);
            rv.AddSubview (btnOK);						

            btnCancel = UIButton.FromType (UIButtonType.Custom);
            btnCancel.Frame = new RectangleF (rect.Width/2 + 10, rect.Height - 65, 110, 40);
            btnCancel.Font = UIFont.FromName (Helper.GameFontName, 20);
            btnCancel.SetBackgroundImage (UIImage.FromBundle ("Images/alert_cancel.png"), UIControlState.Normal);
            btnCancel.SetTitleColor (UIColor.FromRGB (255, 255, 255), UIControlState.Normal);
            btnCancel.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Highlighted);
            btnCancel.SetTitleColor (UIColor.FromRGB (175,175,175), UIControlState.Disabled);
            rv.AddSubview (btnCancel);
            
            return rv;
        }
		
		/// <summary>
		/// Core alert layout shared by both overloads above: a background, a title strip at y 23,
		/// and a text area from y 55 down to 65 points above the bottom, leaving that bottom band
		/// for the buttons they add.
		/// </summary>
		public static UIView BuildAlert (RectangleF rect, out UILabel lbTitle, out UILabel lbText, out UIImageView imageView)
        {  
            UIView rv = new UIView ();
            rv.Frame = rect;

            UIImageView bg = new UIImageView (new RectangleF (0, 0, rect.Width, rect.Height));
            bg.ContentMode = UIViewContentMode.ScaleToFill;
			// Heights under 240 use the normal background; 240 and above switch to the tall image,
			// and both are stretched to the frame.
			if (rect.Height < 240)
			{
            	bg.Image = UIImage.FromFile ("Images/alert_back.png");
			}
			else
			{
				bg.Image = UIImage.FromFile ("Images/alert_back_tall.png");
			}
            rv.AddSubview (bg);
            

            RectangleF titleRect = new RectangleF (0, 23, rect.Width, 35);
            lbTitle = new UILabel (titleRect);
            lbTitle.BackgroundColor = Color.Transparent;
            lbTitle.TextAlignment = UITextAlignment.Center;
            lbTitle.ShadowColor = Helper.TitleShadowColor;
            lbTitle.ShadowOffset = new SizeF (0, -1.5f);
            lbTitle.ClipsToBounds = true;
            lbTitle.Font = UIFont.FromName (CondensedBoldFontName, 19);
            lbTitle.TextColor = UIColor.White;
            rv.AddSubview (lbTitle);


            RectangleF textRect = new RectangleF (15, 55, rect.Width - 30, rect.Height - 55 - 65);
            lbText = new UILabel (textRect);
            lbText.BackgroundColor = Color.Transparent;
            lbText.TextAlignment = UITextAlignment.TopCenter;
            lbText.ClipsToBounds = true;
            lbText.Font = UIFont.FromName (CondensedDemiBoldFontName, 15);
            lbText.TextColor = UIColor.White;
            rv.AddSubview (lbText);


			// The image view takes the same rectangle as the text label and is added after it, so
			// an image draws over any text.
			imageView = new UIImageView (textRect);
            rv.AddSubview (imageView);

            return rv;
        }
		
		/// <summary>
		/// Adds a 66-point toolbar along the parent's bottom, with an add button in the middle and
		/// sort and share buttons to its sides, and returns the toolbar image view. The three
		/// buttons come back through the out parameters and are added after the toolbar so they
		/// draw on top of it.
		/// </summary>
		public static UIImageView AddContestToolbar (UIView parent, out UIButton left, out UIButton center, out UIButton right)
		{
			UIImage image = UIImage.FromFile ("Images/add_entry.png");
			
			float centerImageW = 110;
			float centerImageH = 60;
			
			UIImageView tool = new UIImageView (UIImage.FromBundle ("Images/toolbar_back.png"));
			tool.Frame = new RectangleF (0, parent.Frame.Bottom - 66, parent.Frame.Width, 66);
			
			parent.AddSubview (tool);
	
			// Each button is assigned to its out parameter inside the AddSubview call, so it is
			// both handed back and added in one step.
			parent.AddSubview (center = Helper.CenterButton (parent, true, centerImageW, centerImageH));
			parent.AddSubview (left   = Helper.LeftSortButton (parent,   centerImageW, centerImageH));
			parent.AddSubview (right  = Helper.RightShareButton (parent,   centerImageW, centerImageH));			
			
			return tool;					
		}

		/// <summary>
		/// Same toolbar, but with only a save-style center button.
		/// </summary>
		public static void AddUploadToolbar (UIView parent, out UIButton center)
		{
			UIImage image = UIImage.FromFile ("Images/save_entry.png");
			
			float centerImageW = 110;
			float centerImageH = 60;
			
			UIImageView tool = new UIImageView (UIImage.FromBundle ("Images/toolbar_back.png"));
			tool.Frame = new RectangleF (0, parent.Frame.Bottom - 66, parent.Frame.Width, 66);
			
			parent.AddSubview (tool);
	
			parent.AddSubview (center = Helper.CenterButton (parent, false, centerImageW, centerImageH));
		}

		/// <summary>
		/// Picks the add or save image pair and places a centerImageW x centerImageH button
		/// centered horizontally, with its bottom on the parent's bottom; for a 320-wide parent and
		/// a 110-wide image, x is 160 - 55 = 105.
		/// </summary>
		public static UIButton CenterButton (UIView parent, bool useAddButton, float centerImageW, float centerImageH)
		{
	        UIImage img=null;
	        UIImage img2=null;
			if (useAddButton)
			{
				img   = UIImage.FromFile ("Images/add_entry.png");
				img2  = UIImage.FromFile ("Images/add_entry_pressed.png");
			}
			else
			{
				img   = UIImage.FromFile ("Images/save_entry.png");
				img2  = UIImage.FromFile ("Images/save_entry_pressed.png");
			}

			RectangleF f = parent.Frame;
			RectangleF rect = new RectangleF (f.Width /2 - centerImageW / 2, parent.Frame.Bottom - centerImageH, centerImageW, centerImageH);
	        UIButton btn = ButtonWithImages (rect, img, img2, true);
	        return btn;
		}
		
		/// <summary>
		/// Centers a 30x30 button in the space left of the center button, two thirds of the way
		/// down the center image's height. With parent width 320 and a 110x60 center image, the
		/// left gap is 105 wide, so x = 105 / 2 - 15 = 37.5 and y = bottom - 60 + 40 - 15 = bottom
		/// - 35.
		/// </summary>
		public static UIButton LeftSortButton (UIView parent, float centerImageW, float centerImageH)
		{
	        UIImage img   = UIImage.FromFile ("Images/icon_sort.png");
	        UIImage img2  = UIImage.FromFile ("Images/icon_sort_pressed.png");

			float rectW = 30;
			float rectH = 30; 
			
			RectangleF f = parent.Frame;
			RectangleF rect = new RectangleF ((f.Width /2 - centerImageW / 2)/2     - rectW/2, 
											  parent.Frame.Bottom - centerImageH + 2 *  centerImageH/3 - rectH/2,
												rectW, rectH);
		
			UIButton left = Helper.ButtonWithImages (rect, img, img2, true);
			return left;
		}

		/// <summary>
		/// Mirror of LeftSortButton on the right side: with the same numbers, x = 320 - 52.5 - 15 =
		/// 252.5, and y matches the left button.
		/// </summary>
		public static UIButton RightShareButton (UIView parent, float centerImageW, float centerImageH)
		{
			UIImage img  = UIImage.FromFile ("Images/icon_share.png");
	        UIImage img2 = UIImage.FromFile ("Images/icon_share_pressed.png");
			
			float rectW = 30;
			float rectH = 30;
			
			RectangleF f = parent.Frame;
			RectangleF rect = new RectangleF (f.Width - (f.Width/2 - centerImageW / 2)/2     - rectW/2, 
											  parent.Frame.Bottom - centerImageH + 2 *  centerImageH/3  - rectH/2 ,
												rectW, rectH);
		
		
			UIButton right = Helper.ButtonWithImages (rect, img, img2, true);
			return right;		
		}
	
		/// <summary>
		/// Creates a custom button whose background switches to imagePressed while highlighted,
		/// tags it with kViewTag, and logs each completed tap.
		/// </summary>
		private static UIButton ButtonWithImages(RectangleF frame,
								 UIImage image, 
								 UIImage imagePressed,
								 bool darkTextColor)
		{
			UIButton rv       = UIButton.FromType(UIButtonType.Custom);
			rv.Frame          = frame;
			rv.SetBackgroundImage(image,             UIControlState.Normal);
			rv.SetBackgroundImage(imagePressed,      UIControlState.Highlighted);
			rv.Tag            = Helper.kViewTag;
			rv.TouchUpInside += (s,e) =>{
				 Utility.AddToTextLog("The button has been touched");
			};
			return rv;
		}
		
        #region border drawing
		public static void DrawBorder(UIImageView view, float _width, float _height)
		{
		}

		
        #endregion
        
        #region "evdavan cool hide/open style pull-to-refresh-labels"

		public static UILabel EvdavanPullToRefreshLabel()
		{
			// The negative y places the label above the top edge of its parent; its text comes
			// from the pull_to_refresh translation key.
			UILabel lbPulltoRefresh = new UILabel(new RectangleF(12, -20, 200, 15));
			lbPulltoRefresh.Font = UIFont.FromName(Helper.CondensedMediumItalicFontName, 15);    
			lbPulltoRefresh.TextColor = Helper.LightGrayTextColor;
			lbPulltoRefresh.BackgroundColor = MeltaTor.Droid.UILib.UIColor.Clear;
			lbPulltoRefresh.Text = Translations.MSG("pull_to_refresh");
			return lbPulltoRefresh;
		}
        #endregion
        public static EvdavanFullscreenWaitView BuildWaitView(RectangleF frame)
        {
		        EvdavanFullscreenWaitView retval = new EvdavanFullscreenWaitView();
		        
		        return retval;
        }

        /// <summary>
        /// Abbreviates by integer division, so remainders are dropped: 2,500,000 gives "2M" and
        /// 1,500 gives "1K". The tests are strict, so exactly 1000 prints "1000" and exactly
        /// 1,000,000 prints "1000K".
        /// </summary>
        public static string CountToString(int count)
        {
            if (count > 1000000) return (count / 1000000).ToString() + "M";
            if (count > 1000) return (count / 1000).ToString() + "K";
            return count.ToString();            
        }

        /// <summary>
        /// Starts the app's own launch activity with ClearTop, which removes the activities above
        /// an existing instance of it in the task.
        /// </summary>
        public static void RestartApp()
        {
            Utility.AddToTextLog("RESTARTING APP!");
            Intent intent = Application.Context.PackageManager.GetLaunchIntentForPackage(Application.Context.PackageName);
            intent.AddFlags(ActivityFlags.ClearTop);
            Application.Context.StartActivity(intent);
        }

        /// <summary>
        /// False when there is no active network; otherwise reports whether that network is
        /// connected or still connecting.
        /// </summary>
        public bool HasInternetConnection
        {
            get
            {
                Android.Net.ConnectivityManager connectivity = (Android.Net.ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                return connectivity.ActiveNetworkInfo != null && connectivity.ActiveNetworkInfo.IsConnectedOrConnecting;
            }
        }
        
        #region cachemanagement
	        /// <summary>
	        /// One cache entry: the decoded image, the path it came from, the last access time, and
	        /// the size in pixels (height times width) recorded at load.
	        /// </summary>
	        public class CachedImage:IDisposable
	        {
	                public DateTime lastUsed;
	                public string fileName;
	                public string fullPath;
	                public int size;
	                public UIImage bmp;
	            	/// <summary>
	            	/// Disposes the image at most once, since the field is cleared afterwards, and
	            	/// ignores any exception from Dispose.
	            	/// </summary>
	            	public void Dispose()
	            	{
	            		if (bmp!=null)
	            		{
		            		try
		    				{
		    					bmp.Dispose();
		    					bmp=null;
		    				}
		    				catch 
		    				{
		    					
		    				}
	            		}
	            	}
	        }


	        /// <summary>
	        /// Shared in-memory image cache that also serves as its own lock. Thumbnails are keyed
	        /// fileUID_ThumbCode and profile pictures accountID_photoFilename; the thumbnail key
	        /// does not include the contest ID, unlike the thumbnail's disk path.
	        /// </summary>
	        public static Dictionary<string,CachedImage> cache = new Dictionary<string, CachedImage>();

	        /// <summary>
	        /// Disposes every cached image and empties the dictionary under the lock; images handed
	        /// out earlier are disposed too, because the cache shares them with its callers.
	        /// </summary>
	        public static void RetireAllCacheItems()
	        {
	            lock (cache)
	            {
	                foreach (CachedImage ci in cache.Values)
	                {
	                    if (ci.bmp != null)
	                    {
		                    	ci.bmp.Dispose();
	                        ci.bmp = null;
	                    }
	                }
	                cache.Clear();
	            }
	        }

	        /// <summary>
	        /// Unless forced, does nothing until the cache holds NORMAL_CACHE_SIZE entries.
	        /// Otherwise it removes half the entries (40 entries give 20 removals) and disposes
	        /// each removed image except keep, which leaves the dictionary but stays alive for the
	        /// caller.
	        /// </summary>
	        public static void RetireOldCacheItems(bool force, UIImage keep)
	        {
	            if (!force && cache.Count < NORMAL_CACHE_SIZE)
	                return;

	            lock (cache)
	            {
	                // Entries are visited in the sorted order of their cache keys.
	                SortedList<string,int> l = new SortedList<string, int>();
					
	                foreach (string fn in cache.Keys)
	                {
	                    l.Add(fn, int.MaxValue - cache[fn].size);
	                }

	                int todel = cache.Count / 2; // delete 50%
					foreach (KeyValuePair<string,int> p in l)
	                {
						CachedImage ci = cache[p.Key];						
	                    if (ci.bmp != null && ci.bmp!=keep)
	                    {                    	
	                        ci.bmp.Dispose();
	                        ci.bmp = null;
	                    }
	                    cache.Remove(p.Key);
	                    todel--;
	                    if (todel==0)
	                    	break;
	                }
	                // A forced trim also triggers an immediate full collection across all
	                // generations, so the memory of the freed images is reclaimed right away.
	                if (force)
	                {
	                    GC.Collect(GC.MaxGeneration,System.GCCollectionMode.Forced);
	                }
	            }
	        }
	        
	        /// <summary>
	        /// Returns a file path for a thumbnail. A cached entry supplies its path directly;
	        /// otherwise GetThumbnail_cache loads and caches the image and the path is read back.
	        /// When that fails, the bundled missing-image path is returned instead.
	        /// </summary>
	        public static string EnsureThumbnail_cahce(string ThumbCode, int ThumbWidth, int ThumbHeight, int contestID, string fileUID, string fileType)
	        {
	        	Helper.CachedImage ci = null;
	        	lock (cache)
	        	{
	        	if (cache.TryGetValue(fileUID + "_" + ThumbCode, out ci))
	            {	// cached already
	                ci.lastUsed = DateTime.Now;                
	                return ci.fullPath;
	            }
	        	}

	            bool wasDownload;
	            Helper.GetThumbnail_cache(ThumbCode, contestID,fileUID, fileType, out wasDownload);
				lock (cache)
	                cache.TryGetValue(fileUID + "_" + ThumbCode, out ci);

	            if (ci != null)
	            {
		            ci.lastUsed = DateTime.Now;                
		            return ci.fullPath;
	            }
	            
	            return "Images/missing.png";	        	
	        }
	        
	         /// <summary>
	         /// Disk-only variant with no in-memory entry: it builds
	         /// CacheFolder/images/contestID_fileUID_ThumbCode.fileType (contest 7, file abc, code
	         /// t3, type jpg gives .../images/7_abc_t3.jpg). It downloads the file if absent and
	         /// returns the path, or returns null when the download fails.
	         /// </summary>
	         public static string EnsureThumbnail(string ThumbCode, int contestID, string fileUID, string fileType)
	        {
	        	string fullpath = Path.Combine( CacheFolder + "/images", contestID + "_" + fileUID + "_" + ThumbCode + "." + fileType);
	        	
	        	if (!File.Exists(fullpath))
	            {
	                // lock to check again
	                lock (cache)
	                {
			        	// Rechecking inside the lock lets a thread that waited while another
			        	// thread downloaded the same file skip a second download.
			        	if (!File.Exists(fullpath) )
			            {	// not fully cached yet
							if (!HttpSender.DownloadImage(contestID,fileUID, fileType, ThumbCode, CacheFolder + "/images",true))
								 return null;
							
							return fullpath;
			            }
	                }
	            
	            }
	            
	            if (!File.Exists(fullpath))
	            	return "Images/missing.png";

	            return fullpath;
	        }

	        /// <summary>
	        /// Uses the current Splash.ThumbCode, as set by CalcThumbSizes.
	        /// </summary>
	        public static UIImage GetThumbnail_cache(int contestID, string fileUID, string fileType, out bool wasDownloaded)
	        {
	            return GetThumbnail_cache(Splash.ThumbCode, contestID, fileUID, fileType, out wasDownloaded);
	        }


	        /// <summary>
	        /// Checks memory only, so a file that is already on disk but not yet loaded reports
	        /// false.
	        /// </summary>
	        public static bool IsPhotoCached(string ThumbCode, String fileUID)
	        {
	        	lock (cache)
	        		return cache.ContainsKey(fileUID + "_" + ThumbCode);
	        }
	        
	        /// <summary>
	        /// Returns a decoded thumbnail from memory, from disk, or after downloading it;
	        /// wasDownloaded is true only when this call fetched the file. Returns null for an
	        /// empty fileUID, a failed download or an image that does not decode.
	        /// </summary>
	        public static UIImage GetThumbnail_cache(string ThumbCode, int contestID, string fileUID, string fileType, out bool wasDownloaded)
	        {
	            wasDownloaded = false;
	            if (fileUID == "")
	            {
	                Utility.AddToTextLog("GetThumbnail requesting empty file");

	                return null;
	            }

	            Helper.CachedImage cacheItem = null;
	            lock (cache)
	                cache.TryGetValue(fileUID + "_" + ThumbCode, out cacheItem);

	            if (cacheItem == null) // not found in cache
	            {
	                string fullpath = Path.Combine(CacheFolder + "/images",contestID + "_" + fileUID + "_" + ThumbCode + "." + fileType);

	                if (!File.Exists(fullpath))
	                {
	                    // lock to check again
	                    lock (cache)
	                    {
				        	if (!File.Exists(fullpath))
				            {	// not fully cached yet
								if (!HttpSender.DownloadImage(contestID, fileUID, fileType, ThumbCode, CacheFolder + "/images", true))
									 return null;
				                wasDownloaded = true;
				            }
	                    }
	                }
	                
	                lock (cache)
	                {
	                    cacheItem = new Helper.CachedImage();
	                    // Decoding happens while the cache lock is held, so other cache lookups
	                    // wait for it.
	                    cacheItem.bmp = UIImage.FromCacheFile(fullpath, ThumbCode);
	                    cacheItem.lastUsed = DateTime.Now;
	                    cacheItem.fileName = fileUID;
	                    cacheItem.fullPath = fullpath;

	                    if (cacheItem.bmp != null)
	                    {
		                    cacheItem.size = cacheItem.bmp.Size.Height * cacheItem.bmp.Size.Width;

		                    // Another thread may have added the same key since the lookup above;
		                    // in that case the existing entry is kept and this new one is returned
		                    // without being stored.
		                    if (!cache.ContainsKey(fileUID + "_" + ThumbCode)) cache.Add(fileUID + "_" + ThumbCode, cacheItem);

		                    // The fresh image is passed as keep, so a trim triggered by this
		                    // insert does not dispose the image about to be returned.
		                    Helper.RetireOldCacheItems(false, cacheItem.bmp);

		                    if (cacheItem.bmp==null)
		                    {
		                    	Utility.AddToTextLog("GetThumbnail -PILT NULLL!");
		                    }
		                    return cacheItem.bmp;
	                    }
	                    else
	                    {
	                    	Utility.AddToTextLog("GetThumbnail prblem bitmap = null " + fileUID+ "   " + ThumbCode);
	                    	return null;
	                    }
	                }
	            }
	            else
	            {
	                cacheItem.lastUsed = DateTime.Now;
	                return cacheItem.bmp;
	            }
	        }

	        /// <summary>
	        /// Uncached variant: downloads the file if needed and decodes it on every call. Returns
	        /// null when the download fails and the bundled missing image when the file is still
	        /// absent.
	        /// </summary>
	        public static UIImage GetThumbnail(string ThumbCode, int contestID, string fileUID, string fileType)
	        {
	            string fullpath = Path.Combine(CacheFolder + "/images",contestID + "_" + fileUID + "_" + ThumbCode + "." + fileType);

	            if (!File.Exists(fullpath))
	            {
	                // lock to check again
	                lock (cache)
	                {
			        	if (!File.Exists(fullpath) )
			            {	// not fully cached yet
							Utility.AddToTextLog("GetThumbnail- Alustan laadimist " + fileUID);
							if (!HttpSender.DownloadImage(contestID,fileUID, fileType, ThumbCode, CacheFolder + "/images", true))
								 return null;
							
							Utility.AddToTextLog("GetThumbnail - Valmis laadimine " + fileUID);
			            }
	                }
	            }

	            if (!File.Exists(fullpath)) return UIImage.FromFile("Images/missing.png");

	            return UIImage.FromCacheFile(fullpath, ThumbCode);
	        }

	        /// <summary>
	        /// Maps a display width to a thumbnail code, one size larger on retina screens: width
	        /// 100 gives t3 normally and t4 on retina, and widths above 300 give t5 or t6.
	        /// </summary>
	        public static string GetThubCodeForWidth(float width)
	        {
	            string imgsize;
	            if (Helper.IsRetina)
	            {
	                imgsize = "t2";
	                if (width <= 75) imgsize = "t3";
	                else if (width <= 150) imgsize = "t4";
	                else if (width <= 300) imgsize = "t5";
	                else imgsize = "t6";
	            }
	            else
	            {
	                imgsize = "t";
	                if (width <= 75) imgsize = "t";
	                else if (width <= 150) imgsize = "t3";
	                else if (width <= 300) imgsize = "t4";
	                else imgsize = "t5";
	            }
	            return imgsize;
	        }
        
        /// <summary>
        /// Defaults to the four-per-row layout.
        /// </summary>
        public static void CalcThumbSizes()
        {
        	CalcThumbSizes(4);
        }

        /// <summary>
        /// Sets the global thumbnail size and code: exactly 2 per row gives 150-point thumbnails
        /// and any other value gives 66-point ones, each with a larger code on retina.
        /// </summary>
        public static void CalcThumbSizes(int iconsOnRow)
        {
        	if (iconsOnRow==2)
        	{	
	            Splash.ThumbWidth = 150;
	            Splash.ThumbHeight = 150;
	            if (Helper.IsRetina )
	            {
	                Splash.ThumbCode = "t5";
	            }
	            else
	            {
			            Splash.ThumbCode = "t4";
	            }
        	}
        	else
        	{	// 4 icons on a row
	            Splash.ThumbWidth = 66;
	            Splash.ThumbHeight = 66;
	            if (Helper.IsRetina)
	            {
	                Splash.ThumbCode = "t2";
	            }
	            else
	            {
			            Splash.ThumbCode = "t";
	            }
	        }
        }
        
        /// <summary>
        /// Cached loader for profile pictures, where the key accountID_photoFilename doubles as the
        /// file name under images/profiles. gotImage is true only when a decoded image is returned.
        /// A failed download returns null, and an undecodable file returns the bundled no-profile
        /// image with gotImage false.
        /// </summary>
        public static UIImage GetProfilePic_cache(int accountID, String photoFilename, int ThumbWidth, int ThumbHeight, out bool gotImage)
        {
        	Helper.CachedImage cacheItem=null;
        	gotImage = false;
            String cacheKey = accountID.ToString() + "_" + photoFilename;
            lock (cache)
                cache.TryGetValue(cacheKey, out cacheItem);
            
            if (cacheItem == null) // not found in cache
            {
                string fullpath = Path.Combine(CacheFolder + "/images/profiles", cacheKey);
				
                if (!File.Exists(fullpath))
                {
                    // lock to check again
                    lock (cache)
                    {
			        	if (!File.Exists(fullpath) )
			            {	// not fully cached yet
							if (!HttpSender.DownloadProfileImage(accountID,photoFilename, CacheFolder + "/images/profiles"))
								 return null;
			            }
                    }
                }
              
				lock (cache)
                {
                    cacheItem = new Helper.CachedImage();                    
                    // Profile pictures are decoded through the FromCacheFile overload that takes
                    // the requested width and height, not a thumbnail code.
                    cacheItem.bmp = UIImage.FromCacheFile(fullpath, ThumbWidth, ThumbHeight);
                    cacheItem.lastUsed = DateTime.Now;
                    cacheItem.fileName = cacheKey;
                    cacheItem.fullPath = fullpath;

                    if (cacheItem.bmp != null)
                    {
	                    cacheItem.size = cacheItem.bmp.Size.Height * cacheItem.bmp.Size.Width;
	
	                    if (!cache.ContainsKey(cacheKey)) cache.Add(cacheKey, cacheItem);
	
	                    Helper.RetireOldCacheItems(false, cacheItem.bmp);
	
	                    if (cacheItem.bmp==null)
	                    {
	                    	Utility.AddToTextLog("GetProfilePic_cache -PILT NULLL!");
	                    }
	                    gotImage = true;
	                    return cacheItem.bmp;
                    }
                    else
                    {
                    	Utility.AddToTextLog("GetProfilePic_cache problem bitmap = null " + cacheKey);
                    	return UIImage.FromFile("Images/noprofile.png");
                    }
                }
            }
            else
            {
                gotImage = true;
                cacheItem.lastUsed = DateTime.Now;
                return cacheItem.bmp;
            }
        }
        #endregion
	
		/// <summary>
		/// Exchanges the references held by the two caller variables; the views themselves are
		/// untouched.
		/// </summary>
		public static void Swap(ref UIImageView view1, ref UIImageView view2)
		{
	            UIImageView tmp = view1;
	            view1 = view2;
	            view2 = tmp;
		}
		
		#region download nca
		// this is done by a background task
		public static  void CheckForUpdate()
		{
			// first wait a bit for the app to start up
			Thread.Sleep(5000); // sleep in miliseconds
			
			// check for new version
			String ver = HttpSender.DownloadText(HttpSender.translations + "version.txt", null);
			// Stops without changes when the version text could not be fetched or is blank.
			if (ver==null || ver.Trim()=="")
			{
				return;
			}
			
			try 
			{
				// int.Parse throws on non-numeric text; the catch below swallows that, along with
				// any failure writing the files, and leaves the current translations in place.
				int newVersion = int.Parse(ver);
				if (newVersion > Translations.Version)
				{
					// DOWNLOAD translations
					string csvText = HttpSender.DownloadText(HttpSender.translations + "evdavan_app_translations.csv", System.Text.Encoding.Unicode);
					// The CSV is written before the version file, and both paths are CacheFolder
					// with the name appended directly, the same strings that LoadTranslations
					// reads.
					File.WriteAllText(Helper.CacheFolder + "evdavan_app_translations.csv", csvText);
					File.WriteAllText(Helper.CacheFolder + "trans_version.txt", ver);
					
					// Reloads at once; LoadTranslations accepts the files because the stored
					// version now exceeds Translations.Version.
					LoadTranslations();	
					
				}
			}
			catch 
			{
				// happens when we falsely parsed the version number
			}				
		}
 
		#endregion
		#region preload translations
        // returns false if we had problems loading
		public static bool LoadTranslations()
		{
				// Returns false without touching Translations when the version file is missing or
				// not a number, is not newer than the loaded version, or the CSV is missing. The
				// lock on Translations.translations serializes this work with any other code that
				// locks the same object.
				lock (Translations.translations)
		        {
		        	if ( File.Exists(Helper.CacheFolder + "trans_version.txt"))
		            {
		                string ver = File.ReadAllText(Helper.CacheFolder + "trans_version.txt");
		                int newVersion = 0;
		                if (!int.TryParse(ver, out newVersion)) return false;
		                if (newVersion <= Translations.Version) return false;
		                
		                if (!File.Exists(Helper.CacheFolder + "evdavan_app_translations.csv")) return false;
	                
		                string[] lines = File.ReadAllLines(Helper.CacheFolder + "evdavan_app_translations.csv");
		                List<string> langs = new List<string>();
		                foreach (string l in lines)
		                {
		                    // First pass: only the first #lookup line counts, and it replaces the
		                    // language list. Quotes are stripped and commas and tabs become
		                    // semicolons, so #lookup,en,de yields en then de; pieces that are
		                    // blank or contain # are skipped.
		                    if (l.StartsWith("#lookup"))
		                    {
		                        string[] langnames = l.Replace("\"", "").Replace(",", ";").Replace("\t", ";").Split(';');
		                        Translations.Languages.Clear();
		                        foreach (string ln in langnames)
		                        {
		                            if (ln.Trim().Length > 0 && !ln.Contains("#"))
		                            {
		                                langs.Add(ln);
		                                if (!Translations.Languages.Contains(ln))
		                                    Translations.Languages.Add(ln);
		                            }
		                        }
		                        break;
		                    }
		                }

		                // Second pass: everything before the #texts in marker is ignored, as are
		                // blank lines and any later line starting with #.
		                bool start = false;
		                // parse texts
		                foreach (string l in lines)
		                {
		                    if (l.Trim().Length == 0)
		                        continue;

		                    if (!start)
		                    {
		                        if (l.StartsWith("#texts in"))
		                        {
		                            start = true;
		                            continue;
		                        }
		                    }
		                    else
		                    {
		                        if (l.StartsWith("#"))
		                            continue;
		                        
		                        // Only tabs become separators here, so commas stay inside the
		                        // text. Column 0 is the key and column i goes to langs[i - 1], so
		                        // key;A;B sets A for the first language and B for the second.
		                        // Columns beyond the language count are ignored, and short rows
		                        // leave the later languages unchanged.
		                        string []data = l.Replace("\t", ";").Split(';');
		                        for (int i=1; i<data.Length && i <= langs.Count; i++)
		                        {
		                            Translations.ReplaceOrAdd(data[0], langs[i-1], data[i]);
		                        }
		                    }
		                }
		                // Recording the new version makes a repeated call on the same files return
		                // false.
		                Translations.Version = newVersion;
		                return true;
		            }
		            else
		                return false;
		        }
		}
		#endregion
	}
}
