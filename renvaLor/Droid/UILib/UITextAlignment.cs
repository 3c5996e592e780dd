namespace renvaLor.Droid.UILib
{
	//
	// Summary:
	//     Constants that are used to specify the alignment of text in a label.
	public enum UITextAlignment
	{
		//
		// Summary:
		//     Aligns labels with a left edge.
		Left = 0,
		//
		// Summary:
		//     Aligns labels with a right edge.
		Right = 1,
		//
		// Summary:
		//     Centers labels.
		Center = 2,
		//
		// Summary:
		//     Aligns labels at the top.
		Top = 3,
		//
		// Summary: Aligns labels at the top center
        TopCenter = 4
    }
}
