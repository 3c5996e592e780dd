namespace renvaLor.Droid.UILib
{
    /// <summary>
    /// Constants indicating the horizontal alignment of a control's contents within the bounding rectangle of the control.
    /// </summary>
    public enum UIControlContentHorizontalAlignment
    {
        /// <summary>
        /// Aligned horizontally in the center of the control.
        /// </summary>
        Center = 0,
        /// <summary>
        /// Aligned at the left of the cell.
        /// </summary>
        Left = 1,
        /// <summary>
        /// Aligned to the right of the cell.
        /// </summary>
        Right = 2
    }
}
