/*
 * Builds a screen for editing the user's profile as a dialog list. The list holds a
 * change-password row, name and email entries, a change-picture row and a save button. OnCreate
 * sets up the nav bar, background and wait overlay, and stores the last known location in
 * SessionState. Render then creates the rows once and wires their clicks. A picked gallery photo
 * comes back through OnActivityResult, which writes a downscaled JPEG copy to the cache and stores
 * its path and EXIF orientation in Model. Saving later sends that path with the entered name and
 * email from a worker thread, and the wait view and alerts are updated back on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Locations;
using Android.Hardware;
using Android.Graphics;
using Android.Content.Res;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;
using Android.Dialog;
using MonoCross.Navigation;

namespace renvaLor.Droid.Views
{
    [Activity(Label = "Profile edit", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProfileEditView : UIDialogViewActivity<ProfileEditData, ProfileEditController>
    {
        /// <summary>
        /// Rows are kept in fields so that repeated Render calls reuse and refresh them instead of
        /// building new list rows.
        /// </summary>
        EntryElement nameElement;
        EntryElement emailElement;
        ChangeProfilePictureElement changeProfileElement;
        ChangePasswordElement changePasswordElement;
        SaveButtonElement saveButtonElement;
        /// <summary>
        /// This is assigned by SaveButtonElement.GetView, not by OnCreate, so it stays null until
        /// the list first draws the save row.
        /// </summary>
        UIButton btnSave;
        /// <summary>
        /// Created once in OnCreate and covering the full 320-wide screen; SaveProfile shows it
        /// while the request runs and hides it on every outcome.
        /// </summary>
        EvdavanFullscreenWaitView waitView;
        UIImageView imageView;

        /// <summary>
        /// A list row that carries the profile model along with its caption; Render attaches
        /// StartPhotoPick to its Click.
        /// </summary>
        public class ChangeProfilePictureElement : RootElement
        {   
            public ProfileEditData Model;

            public ChangeProfilePictureElement(ProfileEditData model, string caption, Group group)
                : base(caption, group)
            {
                Model = model;
            }
            public ChangeProfilePictureElement(ProfileEditData model, string caption)
                : base(caption)
            {
                Model = model;
            }
        }

        public class ChangePasswordElement : RootElement
        {   
            public ChangePasswordElement(string caption, Group group) : base(caption, group) { }
            /// <summary>
            /// Only the caption-only constructor sets Value to an empty string; Render uses the
            /// caption-and-group constructor with a null group.
            /// </summary>
            public ChangePasswordElement(string caption) : base(caption) { Value = ""; }
        }

        /// <summary>
        /// A list row whose view hosts the save button; it keeps the activity so it can publish
        /// btnSave and start the save from the button handler.
        /// </summary>
        public class SaveButtonElement : Element
        {
            ProfileEditView parentActivity;

            public SaveButtonElement(string caption, ProfileEditView parent) : base(caption) { parentActivity = parent;}
            
            public override View GetView(Context context, View convertView, ViewGroup parent)
            {
                UIView layout = null;
                // A recycled view is returned unchanged, so the button and its touch handler are
                // created only when the row first gets a fresh view.
                if (convertView != null)
                    layout = (UIView)convertView;
                else
                {
                    layout = new UIView(context);
                    layout.SetPadding(0, 10, 10, 10);
                    // Saving is allowed only for a login whose RegionID is positive. The button
                    // is built here, after OnCreate, so this is where it is enabled or disabled.
                    parentActivity.btnSave = Helper.BuildCamorkaOrangeButton(new System.Drawing.RectangleF(170, 0, 120, 47));
                    parentActivity.btnSave.SetTitle(Translations.MSG("save"), UIControlState.Normal);
                    parentActivity.btnSave.SetTitleColor(Helper.LightGrayTextColor, UIControlState.Disabled);
                    parentActivity.btnSave.Enabled = parentActivity.Model.loginData.RegionID > 0;
                    parentActivity.btnSave.TouchUpInside += delegate
                    {
                        // The handler starts a thread that runs StartSaveProfile, which in turn
                        // starts SaveProfile on another thread, keeping the network call off the
                        // UI thread.
                        parentActivity.th = new System.Threading.Thread(new System.Threading.ThreadStart(parentActivity.StartSaveProfile));
                        parentActivity.th.Start();
                    };
                    layout.AddSubview(parentActivity.btnSave);
                }
                return layout;
            }   
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;

            // AdjustPan pans the window when the soft keyboard opens instead of resizing it, so
            // the entries stay laid out over the fixed background.
            Window.SetSoftInputMode(SoftInput.AdjustPan);

            var navBtn = Helper.SetNavBar(this.NavBar, Translations.MSG("editprofile_title"), Helper.NavarButtonIcons.prev);
            navBtn.TouchUpInside += delegate { OnBackPressed(); };


            var im = UIImage.FromFile("Images/noisy_bg.png");
            this.View.BackgroundColor = UIColor.Clear;
            imageView = new UIImageView(im);
            // The background starts at y 44, below the nav bar, and fills the rest of the screen
            // height.
            imageView.Frame = new System.Drawing.RectangleF(0, 44, 320, UIView.ScreenH - 44);
            imageView.ContentMode = UIViewContentMode.ScaleAspectFill;
            this.View.AddSubview(imageView);

            //getting lat-lon
            LocationManager locationManager;
            locationManager = (LocationManager)GetSystemService(Context.LocationService);
            // GetProviders(false) lists providers whether or not they are enabled, and only the
            // first one is asked; GetLastKnownLocation can return null when that provider has no
            // fix.
            IList<string> acceptableLocationProviders = locationManager.GetProviders(false);
            if (acceptableLocationProviders.Count > 0)
            {
                SessionState.LastLocation = locationManager.GetLastKnownLocation(acceptableLocationProviders[0]);
            }

            var navSettingsBtn = Helper.SetNavBarRightBtn(this.NavBar, Helper.NavarButtonIcons.settings);
            navSettingsBtn.TouchUpInside += delegate
            {
                this.Navigate("settings");
            };

            // The null check keeps a single wait view in the hierarchy if OnCreate runs again on
            // the same instance.
            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new System.Drawing.RectangleF(0, 0, 320, UIView.ScreenH));
                this.View.AddSubview(waitView);
            }

            changeProfileElement.Model = Model;
            
            Render();
        }

        public void Rebuild() 
        {
          
        }

        public override void Render()
        {
            
            // Each row is built only when its field is null. Email is refreshed here on later
            // calls, and the name entry is refreshed near the end of Render.
            if (nameElement == null)
            {
                nameElement = new EntryElement(Translations.MSG("editprofile_name"), Model.loginData.DisplayName);
            }
            if (emailElement == null)
            {
                emailElement = new EntryElement(Translations.MSG("editprofile_email"), Model.loginData.Email);
            }
            else 
            {
                emailElement.Value = Model.loginData.Email;
            }
            
            // Marking the entry as email selects an email-style input for it.
            emailElement.Email = true;
            if (changeProfileElement == null)
            {
                changeProfileElement = new ChangeProfilePictureElement(Model, 
                    Translations.MSG("editprofile_changeimage"), null);
            }
            if (changePasswordElement == null)
            {
                changePasswordElement = new ChangePasswordElement(Translations.MSG("editprofile_changepsw"), null);
            }
            if (saveButtonElement == null)
            {   
                saveButtonElement = new SaveButtonElement("", this);
            }
            
            // The list structure is built once, with rows in the order password, name, email,
            // picture, save; later Render calls only update values and handlers.
            if (this.Root == null)
            {
                RootElement root = new RootElement("root");
                Section section = new Section();
                section.Add(changePasswordElement);
                section.Add(this.nameElement);
                section.Add(this.emailElement);
                section.Add(this.changeProfileElement);
                section.Add(this.saveButtonElement);

                root.Add(section);

                //Fix black top and bottom rows
                root[0].HeaderView = new UIView(){Frame = new System.Drawing.RectangleF(0, 0, 0, 10)};
                
                this.Root = root;
            }
            // Removing before adding keeps exactly one handler per row across repeated Render
            // calls, because delegates for the same method and target compare equal, and removing
            // one that is not attached does nothing.
            changePasswordElement.Click -= new EventHandler(OpenChangePassword);
            changePasswordElement.Click += new EventHandler(OpenChangePassword);

            changeProfileElement.Click -= new EventHandler(StartPhotoPick);
            changeProfileElement.Click += new EventHandler(StartPhotoPick);
            nameElement.Value = Model.loginData.DisplayName;

            // The list is raised above the background image view that OnCreate added to the same
            // view.
            ListView.BringToFront();
        }


        public void OpenChangePassword(object s, EventArgs e)
        {
            Intent i = new Intent(this, typeof(ChangePasswordView));
            // Request code 3 reaches OnActivityResult, where that case does nothing.
            StartActivityForResult(i, 3);
        }

        private void StartPhotoPick(object s, EventArgs e)
        {
            Intent intent = new Intent(Intent.ActionPick, Android.Provider.MediaStore.Images.Media.ExternalContentUri);
            // Request code 1 routes the picked image to the gallery case in OnActivityResult.
            StartActivityForResult(intent, 1);
        }

        public void StartSaveProfile()
        {
            th = new System.Threading.Thread(new System.Threading.ThreadStart(SaveProfile));
            th.Start();
        }

        /// <summary>
        /// Runs on a worker thread. An exception from the service shows a connection error and
        /// returns early, so the success path cannot run. Otherwise an empty result counts as
        /// success, and any other string is shown to the user as the message.
        /// </summary>
        public void SaveProfile()
        {
            string email = "";
            string name = "";
            this.InvokeOnMainThread(delegate
            {
                waitView.BringToFront();
                waitView.Hidden = false;
                waitView.StartAnimating();
            }
            );
            string ret = "";
            try
            {
                email = emailElement.Value;
                name = nameElement.Value;
                Utility.AddToTextLog("Sending : " + Model.Filename + " email:" + email + "  name:" + name);
                ret = BLService.SaveProfile(name, email, Model.Filename);
            }
            catch (Exception ex)
            {
                Utility.AddToTextLog("Exception:" + ex);
                this.InvokeOnMainThread(delegate
                {
                    UIAlertView av = new UIAlertView("", Translations.MSG("connection_error"), null, "OK");
                    av.Show(this);
                    waitView.Hidden = true;
                    waitView.StopAnimating();
                }
                );
                return;
            }
            this.InvokeOnMainThread(
                delegate
                {
                    try
                    {
                        waitView.Hidden = true;
                        waitView.StopAnimating();
                        if (ret != "")
                        {
                            UIAlertView av = new UIAlertView("", ret, null, "OK");
                            av.Show(this);
                        }
                        else
                        {
                            // On success, the service's LastUpdated is stamped before the screen
                            // closes.
                            BLService.LastUpdated = DateTime.Now;
                            OnBackPressed();
                        }
                    }
                    catch (Exception) {; }
                }
            );
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            switch (requestCode)
            {
                case 1: // Get photo from gallery
                    if (resultCode == Result.Ok)
                    {
                        string fileName = "";
                        try
                        {
                            // If the chosen URI cannot be resolved to a path, an alert is shown
                            // and Model keeps its previous file.
                            fileName = GetFileNameByUri(data.Data);
                        }
                        catch
                        {
                            UIAlertView av2 = new UIAlertView(Translations.MSG("error"), Translations.MSG("could_not_open_photo"), null, "OK");
                            av2.Show(this);
                            return;
                        }
                        // The file is decoded with a 300 by 300 target size. A null bitmap breaks
                        // out without touching Model, so an older pick stays in effect.
                        Bitmap profileBitmap = UIImage.decodeSampledBitmapFromFile(fileName, 300, 300);
                        if (profileBitmap == null)
                            break;
                        string tempPath = Helper.CacheFolder;

                        //delete old file
                        string cacheFilename = System.IO.Path.Combine(tempPath, "camorka_temp_profile.jpg");
                        if(System.IO.File.Exists(cacheFilename))
                            System.IO.File.Delete(cacheFilename);
                        System.IO.FileStream stream = new System.IO.FileStream(cacheFilename, System.IO.FileMode.Create);
                        //write JPG into file
                        profileBitmap.Compress(Bitmap.CompressFormat.Jpeg, 80, stream);
                        stream.Close();

                        // Model.Filename is set only after the JPEG has been written and closed,
                        // so SaveProfile sends a complete file.
                        Model.Filename = cacheFilename;

                        //get image orientation
                        Android.Media.ExifInterface exif = new Android.Media.ExifInterface(fileName);
                        // Orientation is read from the original picked file. If the tag is
                        // absent, OrientationUndefined is stored.
                        Model.Orientation = exif.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, Android.Media.ExifInterface.OrientationUndefined);

                    }
                    break;
                case 2: // Take image with camera
                    break;
                case 3: // Change password
                    break;
            }
        }

        public string GetFileNameByUri(Android.Net.Uri uri)
        {
            String filePath = "unknown";//default fileName
            Android.Net.Uri filePathUri = uri;
            if (uri.Scheme.ToString().Equals("content"))
            {
                Android.Database.ICursor cursor = this.ContentResolver.Query(uri, null, null, null, null);
                if (cursor.MoveToFirst())
                {
                    int column_index = cursor.GetColumnIndexOrThrow("_data");
                    filePathUri = Android.Net.Uri.Parse(cursor.GetString(column_index));
                    filePath = filePathUri.ToString();
                }
            }
            else if (uri.Scheme.Equals("file"))
            {
                filePath = filePathUri.ToString();
            }
            else
            {
                filePath = filePathUri.ToString();
            }
            return filePath;
        }
    }
}
