/*
 * Keeps ExtraView's visibility tied to the highlight: after the base setter updates the wrapped
 * button's selected state, true shows ExtraView and false hides it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace MeltaTor.Droid
{
  public class EvdavanFilterButton : MeltaTor.Droid.UILib.UIButton
  {
    
    public MeltaTor.Droid.UILib.UIView ExtraView;
    
    public EvdavanFilterButton()
    {
    }
    
    public override bool Highlighted
    {
      get
      {
		return base.Highlighted;
      }
      set
      {
	    base.Highlighted = value;
	    if(ExtraView != null){
	      if(value) ExtraView.Hidden = false; 
	      else ExtraView.Hidden = true;
	    }
      }
    }
    
  }
}
