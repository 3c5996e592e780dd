/*
 * Edits account settings in a dialog list and saves them off the main thread. Render copies the
 * country and region ids from the model into fields, which the pickers then change, and
 * ShowChoices writes the matching names onto the rows after each change. The save button shows a
 * wait dialog and starts RunSave on a worker thread, which sends the values to
 * BLService.SaveSettings and then, on the main thread, closes the screen or shows the returned
 * message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Dialog;
using Android.Graphics.Drawables;
using Android.OS;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// Account settings: country and region, location detection and public profile, saved with
    /// BLService.SaveSettings; the notification row opens ChangeNotificationView.
    /// </summary>
    [Activity(Label = "Settings", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsView : UIDialogViewActivity<SettingsData, SettingsController>
    {
        RootElement countryElement;
        RootElement regionElement;
        BooleanElement detectLocationElement;
        BooleanElement isPublicElement;
        RootElement notificationElement;

        /// <summary>
        /// Working copies of the ids. Render sets them from the model and the pickers change them,
        /// and RunSave reads regionID from here.
        /// </summary>
        int countryID;
        int regionID;

        UIAlertView progressDialog;
        UIButton btnSave;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestedOrientation = ScreenOrientation.Portrait;

            UIImage bg = UIImage.FromFile("Images/back.png");
            View.MainLayout.SetBackgroundDrawable(new BitmapDrawable(bg.GetBitmap()));

            UIButton backButton = Helper.SetNavBar(NavBar, Translations.MSG("settings_title"), Helper.NavarButtonIcons.prev);
            backButton.TouchUpInside += delegate { OnBackPressed(); };

            btnSave = Helper.BuildCamorkaOrangeButton(new RectangleF(180, 320, 120, 47));
            btnSave.SetTitle(Translations.MSG("save"), UIControlState.Normal);
            View.AddSubview(btnSave);
            btnSave.TouchUpInside += delegate
            {
                progressDialog = new UIAlertView("", Translations.MSG("pleasewait"), null, Translations.MSG("Cancel"), null);
                // The wait dialog cannot be cancelled; RunSave dismisses it when the save returns.
                progressDialog.CanCancel = false;
                progressDialog.Show(this);
                th = new Thread(RunSave);
                th.Start();
            };
        }

        public void Rebuild()
        {
        }

        public override void Render()
        {
            // Any earlier element tree is cleared before a new one is built.
            if (Root != null)
                Root.Clear();

            countryID = Model.loginData.CountryID;
            regionID = Model.loginData.RegionID;

            countryElement = new RootElement(Translations.MSG("settings_country"));
            countryElement.Click += delegate
            {
                Choose(Translations.MSG("settings_selcountry"), Controller.LoadCountries(), id =>
                {
                    // Choosing a different country resets the region to 0, so a region from the
                    // old country's list is not kept. Choosing the same country keeps the region.
                    if (id != countryID) regionID = 0;
                    countryID = id;
                    ShowChoices();
                });
            };
            regionElement = new RootElement(Translations.MSG("settings_region"));
            regionElement.Click += delegate
            {
                Choose(Translations.MSG("settings_selregion"), Controller.LoadRegions(countryID), id =>
                {
                    regionID = id;
                    ShowChoices();
                });
            };
            // The model stores these flags as numbers, and any value above 0 turns the switch on.
            detectLocationElement = new BooleanElement(Translations.MSG("settings_detectlocation"), Model.loginData.DetectLocation > 0);
            isPublicElement = new BooleanElement(Translations.MSG("settings_ispublic"), Model.loginData.IsPublic > 0);
            notificationElement = new RootElement(Translations.MSG("settings_notification"));
            notificationElement.Click += delegate { StartActivity(new Intent(this, typeof(ChangeNotificationView))); };

            Root = new RootElement(Translations.MSG("settings_title"))
            {
                new Section()
                {
                    countryElement,
                    regionElement,
                    detectLocationElement,
                    isPublicElement,
                    notificationElement
                }
            };
            ShowChoices();
        }

        // The chosen country and region names, shown on their rows.
        void ShowChoices()
        {
            countryElement.Value = NameOf(Controller.LoadCountries(), countryID);
            regionElement.Value = NameOf(Controller.LoadRegions(countryID), regionID);
            // The refresh is skipped while the list has no adapter.
            if (ListView.Adapter != null)
                ((DialogAdapter)ListView.Adapter).NotifyDataSetChanged();
        }

        static string NameOf(List<BLService.StringWithID> list, int id)
        {
            foreach (var item in list)
                if (item.id == id) return item.text;
            // With no matching id, the first entry's name is shown, or an empty string if the list
            // is empty. For example, after a country change sets regionID to 0 and no region has
            // id 0, the row shows the first region while regionID stays 0.
            return list.Count > 0 ? list[0].text : "";
        }

        void Choose(string title, List<BLService.StringWithID> list, Action<int> chosen)
        {
            string[] names = new string[list.Count];
            // names is parallel to list, so the tapped index e.Which picks the id at the same
            // position.
            for (int i = 0; i < list.Count; i++) names[i] = list[i].text;
            new AlertDialog.Builder(this)
                .SetTitle(title)
                .SetItems(names, (s, e) => chosen(list[e.Which].id))
                .Show();
        }

        /// <summary>
        /// Runs on a worker thread; closes the screen once the settings are saved.
        /// </summary>
        void RunSave()
        {
            // Only the region id and the two switch values are sent; countryID is not passed.
            string ret = BLService.SaveSettings(regionID, detectLocationElement.Value, isPublicElement.Value);
            InvokeOnMainThread(new Action(() =>
            {
                try
                {
                    // Any error from dismissing the dialog is swallowed, so the result below is
                    // still handled.
                    progressDialog.DismissWithClickedButtonIndex(-1, true);
                }
                catch { };
                // A non-empty return is shown as an error and the screen stays open. Only an empty
                // string reaches Finish.
                if (ret != "")
                {
                    new UIAlertView("", ret, null, "OK", null).Show(this);
                    return;
                }
                Finish();
            }));
        }
    }
}
