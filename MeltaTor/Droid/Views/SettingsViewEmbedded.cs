/*
 * Dialog elements for the settings screen: a radio row that carries an integer Id or a string sId,
 * and picker roots for country, region and language that record the chosen value in SelectedId.
 * The settings view reads these fields in its change handlers to compare against and update the
 * login data.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using MonoCross.Navigation;
using MeltaTor.Controllers;
using MeltaTor.Droid.UILib;
using Drawing = System.Drawing;
using Url = Android.Net.Uri;
using Android.Provider;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Text;
using Android.Text.Method;
using Android.Content.PM;
using Android.Dialog;

namespace MeltaTor.Droid.Views
{
	public class ClickableRadioElement : RadioElement
	{
		/// <summary>
		/// Country and region rows use Id, and language rows use sId.
		/// </summary>
		public int Id;
		public string sId;
		
		public ClickableRadioElement (string caption, string group)
			: base (caption)
		{
			// The group string set here is the row's own id in text form.
			Group = group;
		}
		
		public ClickableRadioElement (string caption)
			: base (caption)
		{}
	}
	
	public class CountryRootElement : RootElement
	{
		public int SelectedId;
		
		public CountryRootElement (string caption, Group group)
			: base (caption, group)
		{}
		
		public void ReloadData ()
		{
		}
	}
	
	public class RegionRootElement : RootElement
	{
		public int SelectedId;
		
		public RegionRootElement (string caption, Group group)
			: base (caption, group)
		{}
		
		public void ReloadData ()
		{
		}
	}
	
	public class LanguageRootElement : RootElement
	{
		public string SelectedId;
		
		public LanguageRootElement (string caption, Group group)
			: base (caption, group)
		{}
		
		public void ReloadData ()
		{
		}
	}
}
