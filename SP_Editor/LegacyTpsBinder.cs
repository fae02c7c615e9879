using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.Serialization;

namespace SP_Editor
{
	/// <summary>
	/// Reads the page list of a .tps file. The editor's classes (pages, shapes, text, page
	/// setup) were once spread over several assemblies (MyGraphics, PageSetup, SPDATA …) and now
	/// all live in this one, so a type named with an assembly that cannot be loaded is looked up
	/// here, also inside generic arguments. Only the types a document holds are bound; any other
	/// type in the stream throws.
	/// </summary>
	public sealed class LegacyTpsBinder : SerializationBinder
	{
		private static readonly Type[] _documentTypes = new Type[]
		{
			typeof(MyGraphics.GPageItem), typeof(MyGraphics.GText), typeof(MyGraphics.GRectangle),
			typeof(MyGraphics.GEllipse), typeof(MyGraphics.Line), typeof(MyGraphics.PageFrame),
			typeof(MyGraphics.BarCode), typeof(MyGraphics.GImage), typeof(MyGraphics.GBarbola),
			typeof(MyGraphics.GBarbolas), typeof(MyGraphics.GSigns), typeof(MyGraphics.GFreeLine),
			typeof(MyGraphics.GPolygon), typeof(MyGraphics.GPortrait), typeof(MyGraphics.GDbText),
			typeof(MyGraphics.DbTextItem), typeof(MyGraphics.GFlowText), typeof(MyGraphics.ParagraphItem),
			typeof(MyGraphics.RowItem), typeof(MyGraphics.CharItem), typeof(MyGraphics.CharIndex),
			typeof(MyGraphics.TFont), typeof(MyGraphics.StyleSet), typeof(MyGraphics.UpdateRange),
			typeof(MyGraphics.TextAPI.ABC), typeof(MyGraphics.ObjectIDs), typeof(MyGraphics.TextAlign),
			typeof(MyGraphics.TextEffect), typeof(MyGraphics.VerticalTextType), typeof(MyGraphics.WndAPI.HatchStyles),
			typeof(MyGraphics.FrameType), typeof(MyGraphics.PathType), typeof(MyGraphics.PathTextAlign),
			typeof(MyGraphics.PathTextLineAlign), typeof(MyGraphics.PortraitStyle), typeof(MyGraphics.SymbolDirection),
			typeof(PageSetup.PageSetupInfo), typeof(PageSetup.PageSizeDatas), typeof(PageSetup.PageMarginDatas),
			typeof(PageSetup.PagesLayouts), typeof(PageSetup.MaterialTypes), typeof(SPDATA.MyGraphicsPath2),
			typeof(BarCodeSet.BarCodeSymbology), typeof(BarCodeSet.CodabarStartStopPair), typeof(BarCodeSet.ErrorCorrectionLevel),
			typeof(BarCodeSet.PDF417CompactionMode), typeof(BarCodeSet.PaddingSetup), typeof(BarCodeSet.TextAlignment),
			typeof(string), typeof(ArrayList), typeof(Color), typeof(Font), typeof(FontStyle), typeof(GraphicsUnit),
			typeof(Bitmap), typeof(Point), typeof(PointF), typeof(Rectangle), typeof(RectangleF), typeof(SizeF),
			typeof(DashCap), typeof(DashStyle), typeof(FillMode), typeof(LineCap)
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName, ResolveAssembly, null, false)
				?? typeof(LegacyTpsBinder).Assembly.GetType(typeName, false);
			if (type == null || !IsDocumentType(type))
			{
				throw new SerializationException("Unexpected type in a .tps file: " + typeName);
			}
			return type;
		}

		private static bool IsDocumentType(Type type)
		{
			if (type.IsArray)
			{
				return IsDocumentType(type.GetElementType());
			}
			if (type.IsGenericType)
			{
				return type.GetGenericTypeDefinition() == typeof(List<>) && IsDocumentType(type.GetGenericArguments()[0]);
			}
			return type.IsPrimitive || Array.IndexOf(_documentTypes, type) >= 0;
		}

		private static Assembly ResolveAssembly(AssemblyName name)
		{
			try
			{
				return Assembly.Load(name);
			}
			catch (Exception)
			{
				return typeof(LegacyTpsBinder).Assembly;
			}
		}
	}
}
