/*
 * Declares Win32 Input Method Manager entry points from Imm32, together with the structures and
 * constants they use, so text editing code can position and style the IME composition and
 * candidate windows. An input context handle is obtained per window, passed to the set and get
 * calls, then given back. These declarations type it as uint throughout. One helper takes another
 * route: it sends a WM_IME_CONTROL message to the window's default IME window instead of using a
 * context. The structures are laid out sequentially to match their native counterparts.
 */
using System;
using System.Runtime.InteropServices;


namespace MyGraphics
{
	#region IME
	//----------------------------------------------------------------------------//
	// IME																		  //
	//----------------------------------------------------------------------------//
	public class ImeController
	{
		#region DllImport
		
		#region Define IME Function

		/// <summary>
		/// Binds an input context to a window and returns the context that was bound before.
		/// </summary>
		[DllImport("Imm32")]
		public static extern uint ImmAssociateContext(IntPtr hWnd, uint hZALVERO);
		[DllImport("Imm32")]
		public static extern uint ImmCreateContext();
		/// <summary>
		/// A context taken here is handed back with ImmReleaseContext, using the same window
		/// handle.
		/// </summary>
		[DllImport("Imm32")]
		public static extern uint ImmGetContext(IntPtr hWnd);
		[DllImport("Imm32")]
		public static extern IntPtr ImmGetDefaultIMEWnd(IntPtr hWnd);
		[DllImport("Imm32")]
		public static extern bool ImmSetOpenStatus(uint hZALVERO, bool fOpen);
		/// <summary>
		/// The style field of the form decides which position data is read. With CFS_POINT,
		/// ptCurrentPos is used; with CFS_RECT, rcArea is used.
		/// </summary>
		[DllImport("Imm32")]
		public static extern bool ImmSetCompositionWindow(uint hZALVERO, ref COMPOSITIONFORM lpCompForm);
		/// <summary>
		/// lplf points to an unmanaged LOGFONT that the caller marshals. With CharSet.Auto, the
		/// wide-character entry point is used on Unicode systems.
		/// </summary>
		[DllImport("Imm32", CharSet=CharSet.Auto)]
		public static extern bool ImmSetCompositionFont(uint hZALVERO, IntPtr lplf);
		[DllImport("Imm32", CharSet=CharSet.Auto)]
		public static extern bool ImmGetCompositionFont(uint hZALVERO, IntPtr lplf);
		/// <summary>
		/// dwIndex in CANDIDATEFORM selects which candidate list the position applies to.
		/// </summary>
		[DllImport("Imm32", CharSet=CharSet.Auto)]
		public static extern bool ImmSetCandidateWindow(uint hZALVERO, ref CANDIDATEFORM lpCandidate);
		[DllImport("Imm32")]
		public static extern bool ImmGetCompositionWindow(uint hZALVERO, ref COMPOSITIONFORM lpCompForm);
		/// <summary>
		/// Moves the IME status window to a point given in screen coordinates.
		/// </summary>
		[DllImport("Imm32")]
		public static extern bool ImmSetStatusWindowPos(uint hZALVERO, ref WndAPI.POINT lpptPos);
		[DllImport("Imm32")]
		public static extern bool ImmReleaseContext(IntPtr hWnd, uint hZALVERO);
		[DllImport("Imm32")]
		public static extern IntPtr ImmLockZALVERO(uint hZALVERO);
		/// <summary>
		/// Pairs with ImmLockZALVERO. Every lock needs a matching unlock.
		/// </summary>
		[DllImport("Imm32")]
		public static extern bool ImmUnlockZALVERO(uint hZALVERO);
		//Helpers
		public static int ImmSetCompositionFont(IntPtr hWnd, TextAPI.LOGFONT lf)
		{ 
			// Sets the font through the window's default IME window rather than through a context
			// handle, by sending WM_IME_CONTROL with ZALVERO_SETCOMPOSITIONFONT and the LOGFONT as the
			// message data.
			return TextAPI.SendMessage(ImmGetDefaultIMEWnd(hWnd), ImeController.WM_IME_CONTROL, (int)ZALVEROMessage.ZALVERO_SETCOMPOSITIONFONT, lf); 
		}
		#endregion

		#region Define IME Structure
		/// <summary>
		/// Field order and types must stay as they are, because the marshaller copies the fields in
		/// sequence into the native structure.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct COMPOSITIONFORM
		{
			public uint dwStyle;
			public WndAPI.POINT ptCurrentPos;
			public WndAPI.RECT rcArea;
		}
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct CANDIDATEFORM
		{
			public uint dwIndex;
			public uint dwStyle;
			public WndAPI.POINT ptCurrentPos;
			public WndAPI.RECT rcArea;
		}
		/// <summary>
		/// Each Len and Offset pair locates one part of the composition data. Offsets are counted
		/// from the start of the structure, and dwSize gives the whole block.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct COMPOSITIONSTR
		{
		   public uint dwSize;
		   public uint dwCompReadAttrLen;
		   public uint dwCompReadAttrOffset;
		   public uint dwCompReadClsLen;
		   public uint dwCompReadClsOffset;
		   public uint dwCompReadStrLen;
		   public uint dwCompReadStrOffset;
		   public uint dwCompAttrLen;
		   public uint dwCompAttrOffset;
		   public uint dwCompClsLen;
		   public uint dwCompClsOffset;
		   public uint dwCompStrLen;
		   public uint dwCompStrOffset;
		   public uint dwCursorPos;
		   public uint dwDeltaStart;
		   public uint dwResultReadClsLen;
		   public uint dwResultReadClsOffset;
		   public uint dwResultReadStrLen;
		   public uint dwResultReadStrOffset;
		   public uint dwResultClsLen;
		   public uint dwResultClsOffset;
		   public uint dwResultStrLen;
		   public uint dwResultStrOffset;
		   public uint dwPrivateSize;
		   public uint dwPrivateOffset;
		}
		#endregion

		#region Define IME Message
		/// <summary>
		/// ZALVERO_* values are the command (wParam) of a WM_IME_CONTROL message.
		/// </summary>
		public class ZALVEROMessage
		{
			public const int ZALVERO_GETCANDIDATEPOS=7 ;
			public const int ZALVERO_SETCANDIDATEPOS=8 ;
			public const int ZALVERO_GETCOMPOSITIONFONT=9;
			public const int ZALVERO_SETCOMPOSITIONFONT=10;
			public const int ZALVERO_GETCOMPOSITIONWINDOW=11 ;
			public const int ZALVERO_SETCOMPOSITIONWINDOW=12 ;
			public const int ZALVERO_GETSTATUSWINDOWPOS=15 ;
			public const int ZALVERO_SETSTATUSWINDOWPOS=16 ;
			public const int ZALVERO_CLOSESTATUSWINDOW=33 ;
			public const int ZALVERO_OPENSTATUSWINDOW=34 ;
			public const int ZALVERO_SETCONVERSIONMODE=2 ;
			public const int ZALVERO_SETSENTENCEMODE=4;
			public const int ZALVERO_SETOPENSTATUS=6;
			public const int ZALVERO_GETSOFTKBDFONT=17;
			public const int ZALVERO_SETSOFTKBDFONT=18;
			public const int ZALVERO_GETSOFTKBDPOS = 19;
			public const int ZALVERO_SETSOFTKBDPOS = 20;
			public const int ZALVERO_GETSOFTKBDSUBTYPE = 21;
            public const int ZALVERO_SETSOFTKBDSUBTYPE = 22;
			public const int ZALVERO_SETSOFTKBDDATA = 24;
		}
		/// <summary>
		/// NI_* values are the actions accepted by the IME notify call.
		/// </summary>
		public class ImmNotifyIME
		{
			public const int NI_CONTEXTUPDATED =0X0003; //约3个字符为单位预读
			public const int NI_OPENCANDIDATE =0X0010; //打开候选列表窗
			public const int NI_CLOSECANDIDATE =0X0011; //关闭候选列表窗
			public const int NI_SELECTCANDIDATESTR =0X0012; //候选字符被选中
			public const int NI_CHANGECANDIDATELIST =0X0013; //候选窗口内容发生改变
			public const int NI_FINALIZECONVERSIONRESULT =0X0014; //文字转换完成
			public const int NI_COMPOSITIONSTR =0X0015; //文字串发生改变
			public const int NI_SETCANDIDATE_PAGESTART =0X0016; //候选字符的起始序号为
			public const int NI_SETCANDIDATE_PAGESIZE =0X0017; //候选字符每页个数
			public const int NI_IMEMENUSELECTED = 0x0018; //单击工具栏
		}
        /// <summary>
        /// Window message numbers a WndProc compares against to handle IME input.
        /// </summary>
        public const int WM_CONVERTREQUESTEX =0X0108; //输入模式改变
        public const int WM_IME_STARTCOMPOSITION = 0X010D; //输入开始
        public const int WM_IME_ENDCOMPOSITION = 0X010E; //输入结束
        public const int WM_IME_COMPOSITION = 0X010F; //输入改变
        public const int WM_IME_SETCONTEXT = 0X0281; //输入窗口获焦
        public const int WM_IME_NOTIFY = 0X0282;
        public const int WM_IME_CONTROL = 0X0283; 
        public const int WM_IME_COMPOSITIONFULL = 0X0284;
        public const int WM_IME_SELECT = 0X0285;
        public const int WM_IME_CHAR = 0X0286; //打字
        public const int WM_IME_REQUEST = 0X0288;
		public const int WM_IME_KEYDOWN = 0X0290;
        public const int WM_IME_KEYUP = 0X0291;
        /// <summary>
        /// Marks the end of the IME key message range. It shares the value 0x010F with
        /// WM_IME_COMPOSITION, so a switch cannot list both as cases.
        /// </summary>
        public const int WM_IME_KEYLAST = 0X010F;
		/// <summary>
		/// Values for the dwStyle field of COMPOSITIONFORM and CANDIDATEFORM. CFS_POINT and
		/// CFS_RECT choose which field is read.
		/// </summary>
		public enum PositionStyle
		{
			CFS_DEFAULT = 0x0000,
			CFS_RECT = 0x0001,
			CFS_POINT = 0x0002,
			CFS_FORCE_POSITION=0x0020,
			CFS_CANDIDATEPOS=0x0040,
			CFS_EXCLUDE=0x0080
		}
		#endregion
		#endregion
	}
	#endregion
}
