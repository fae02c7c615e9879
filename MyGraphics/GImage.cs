using System;

namespace MyGraphics
{
	/// <summary>
	/// A picture file inserted on the page (Insert, picture; File, import images).
	/// </summary>
	[Serializable]
	public class GImage : GBarbola
	{
		public GImage()
		{
			_nID = ObjectIDs.Image;
		}

		public override GBase Copy()
		{
			GImage item = new GImage();
			CopyTo(item);
			return item;
		}
	}
}
