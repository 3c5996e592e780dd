/*
 * Shows ExtraView while the button is highlighted and hides it (invisible, keeping its space)
 * otherwise; without ExtraView it behaves as a plain UIButton.
 */
using renvaLor.Droid.UILib;

namespace renvaLor.Droid
{
	public class EvdavanFilterButton:UIButton
	{
		public UIView ExtraView;
		
		public EvdavanFilterButton () : base()
		{
			
		}
		
		public override bool Highlighted {
			get {
				return base.Highlighted;
			}
			set {
				base.Highlighted = value;
				if(ExtraView != null){
					if(value){
						ExtraView.Hidden = false;
					}
					else {
						ExtraView.Hidden = true;
					}
				}
			}
		}
	}
}
