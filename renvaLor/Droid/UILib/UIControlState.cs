namespace renvaLor.Droid.UILib
{
    public enum UIControlState
    {
        /// <summary>
        /// The normal, or default state of a control—that is, enabled but neither selected nor highlighted.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Highlighted state of a control. A control enters this state when a touch down, drag inside or drag enter is performed. You can retrieve and set this value through the highlighted property. 
        /// </summary>
        Highlighted = 1 << 0,
        /// <summary>
        /// Disabled state of a control. This state indicates that the control is currently disabled. You can retrieve and set this value through the enabled property. 
        /// </summary>
        Disabled = 1 << 1,
    }
}
