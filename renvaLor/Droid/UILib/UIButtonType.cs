namespace renvaLor.Droid.UILib
{
    /**
     * Summary: </para>Enumerates the different types of buttons available to your application.</para>
     * 		iOS Developer Library suggests to "..only use this enum in the code of your app where you create or 
     * 		reference a button object..." You shouldn't need to use this enumeration class in your actions.
     */
    public enum UIButtonType
    {
        /// <summary>
        /// No button style.
        /// </summary>
        Custom = 0,
    }
}
