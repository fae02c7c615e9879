using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
	/// <summary>
	/// A decorative frame around the page (or a part of it). It is a rectangle outline whose
	/// stroke FrameType sets: Common a single line, NarrowVeins a narrow double line, WideVeins a
	/// wide triple line, SpecailVeins a thick and a thin line.
	/// </summary>
	[Serializable]
	public class PageFrame : GRectangle
	{
		private FrameType _frameType = FrameType.Common;

		public PageFrame()
		{
			_nID = ObjectIDs.PageFrame;
			FrameType = FrameType.Common;
		}

		public FrameType FrameType
		{
			get
			{
				return _frameType;
			}
			set
			{
				_frameType = value;
				LineProperties lp = LineProperty;
				switch (value)
				{
					case FrameType.NarrowVeins:
						lp._fWidth = 3;
						lp._nCompoundArrayIndex = 1;
						break;
					case FrameType.WideVeins:
						lp._fWidth = 6;
						lp._nCompoundArrayIndex = 4;
						break;
					case FrameType.SpecailVeins:
						lp._fWidth = 4;
						lp._nCompoundArrayIndex = 3;
						break;
					default:
						lp._fWidth = 1;
						lp._nCompoundArrayIndex = 0;
						break;
				}
				lp._dashStyle = DashStyle.Solid;
				LineProperty = lp;
			}
		}

		public override bool HasFillColor
		{
			get
			{
				return false;
			}
		}

		public override GBase Copy()
		{
			PageFrame frame = new PageFrame();
			frame._bSelected = false;
			frame.FrameType = _frameType;
			frame.LineProperty = LineProperty;
			frame.FillColor = FillColor;
			frame.Angle = Angle;
			frame.Position = Position;
			frame.Size = Size;
			return frame;
		}

		public bool MyEquals(PageFrame frame, PageFrame frame_b)
		{
			return frame.FrameType == frame_b.FrameType && base.MyEquals(frame, frame_b);
		}
	}
}
