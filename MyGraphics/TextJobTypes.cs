namespace MyGraphics
{
	/// <summary>
	/// Marks a cut record whose cut emptied the second paragraph, so undo removes the paragraph
	/// that was added in its place. The cut stores the plain number 2 in JobRecord.Data, which
	/// unboxes to All.
	/// </summary>
	public enum CutJobType
	{
		All = 2
	}

	/// <summary>
	/// The same mark for a paste that replaced a selection reaching into the second paragraph.
	/// </summary>
	public enum PasteJobType
	{
		All = 2
	}
}
