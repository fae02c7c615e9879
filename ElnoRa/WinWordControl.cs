/*
 * Embeds a Word instance created through Office interop and manages its lifetime. The application
 * object, its window handle and the file name are static, so all controls share one Word instance,
 * and closing any control quits Word for all of them. PreActivate creates the instance only if
 * none exists. CloseControl closes the document and quits Word, while ColseAndSave saves to the
 * shared file name before doing the same; both then reset the shared fields. Resizing the control
 * moves and resizes the Word window to follow it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ElnoRa
{
	/// <summary>
	/// WinWordControl 的摘要说明
	/// </summary>
	public class WinWordControl : System.Windows.Forms.UserControl
	{		
		#region WinAPI support
		private const int SWP_DRAWFRAME = 0x0020;
		private const int SWP_NOMOVE = 0x0002;
		private const int SWP_NOSIZE = 0x0001;
		private const int SWP_NOZORDER = 0x0004;

		[DllImport("user32.dll")]
		public static extern int FindWindow(string strclassName, string strWindowName);
		
		[DllImport("user32.dll")]
		private static extern int SetParent(int hWndChild, int hWndNewParent);

		[DllImport("user32.dll")]
		private static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

		[DllImport("user32.dll")] 
		private static extern bool MoveWindow(int Wnd,int X,int Y,int Width,int Height,bool Repaint); 
		#endregion
		
		#region Protected Members
		
		#endregion
		
		#region Private Members
		
		private Microsoft.Office.Interop.Word.Document document=null;
		
		#endregion

		/// <summary>
		/// This field is shared by every instance and stays null until PreActivate runs; Version
		/// and ReadingLayout throw NullReferenceException while it is null.
		/// </summary>
		private static Microsoft.Office.Interop.Word.ApplicationClass wd=null;
		private static int wordWnd=0;
		private static string filename;
		/// <summary>
		/// word版本
		/// </summary>

		public string Version
		{
			get
			{
				return wd.Version;
			}
		}

		#region 构造函数
		// 必要的构造函数定义
		public WinWordControl()
		{
			InitializeComponent();
		}
		#endregion

		#region 方法
		private System.ComponentModel.Container components=null;

		public bool ReadingLayout
		{
			get
			{
				return wd.ActiveWindow.View.ReadingLayout;
			}
			set
			{
				wd.ActiveWindow.View.ReadingLayout=value;
			}
		}
		/// <summary>
		/// 清理所有正在使用的资源
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Word is closed on every Dispose call, including when disposing is false.
			CloseControl();
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region 对WordControl的操作

		private void InitializeComponent() 
		{
			// 
			// WinWordControl
			// 
			this.Name = "WinWordControl";
			this.Size = new System.Drawing.Size(440, 336);
			this.Resize += new EventHandler(OnResize);

		}
		#endregion
		#region public回调函数
		/// <summary>
		/// 预先进入Word
		/// </summary>
		public void PreActivate()
		{
			if(wd==null)
				wd=new Microsoft.Office.Interop.Word.ApplicationClass();
		}
		/// <summary>
		/// 关闭Word应用程序
		/// </summary>
		public void CloseControl()
		{
			
			try
			{
				
				// Missing.Value leaves each optional COM parameter at its default.
				object missing=System.Reflection.Missing.Value;
				((Microsoft.Office.Interop.Word._Document)this.document).Close(ref missing,ref missing,ref missing);
				wd.Quit(ref missing,ref missing,ref missing);

				// These lines run only if Close and Quit both succeed; any failure is swallowed,
				// and the shared fields keep their values.
				wd=null;
				document=null;
				wordWnd=0;
			}
			catch
			{
			}
			
		}
		/// <summary>
		/// 保存
		/// </summary>
		public void ColseAndSave()
		{			
			try
			{
				//保存并关闭
				if (wd.ActiveWindow.View.ReadingLayout)
				{
					wd.ActiveWindow.View.ReadingLayout = false;
				}

				object missing=System.Reflection.Missing.Value;
				// The document is saved under the shared static file name and then closed, and
				// Word quits; any error is rethrown, and the shared fields are left unchanged.
				object fName = filename;
				((Microsoft.Office.Interop.Word._Document)this.document).SaveAs(ref fName, ref missing, ref missing,ref missing,ref missing,
										    ref missing,ref missing, ref missing,ref missing,ref missing,
										    ref missing,ref missing, ref missing,ref missing,ref missing,
										    ref missing);
				
				((Microsoft.Office.Interop.Word._Document)this.document).Close(ref missing,ref missing,ref missing);
				wd.Quit(ref missing,ref missing,ref missing);

				wd=null;
				document=null;
				wordWnd=0;
			}
			catch
			{
				throw;
			}

		}
		private void OnResize(object sender,EventArgs e)
		{ 
			// At the default 440 by 336 size, the window goes to (-7,-38) with a size of 450 by
			// 398, so its edges extend past the control on every side.
			MoveWindow(wordWnd,-7,-38,this.Bounds.Width+10,this.Bounds.Height+62,true);
		}
		#endregion		
	}	
	/// <summary>
	/// 文档实例化错误
	/// </summary>
	public class DocumentInstanceException:System.Exception
	{
		/// <summary>
		/// 文档实例化错误
		/// </summary>
		public DocumentInstanceException()
		{
		}
	}
	public class ValidDocumentException:System.Exception
	{
		/// <summary>
		/// 无效文档
		/// </summary>
		public ValidDocumentException()
		{
		}
	}
	public class WordInstanceException:System.Exception
	{
		/// <summary>
		/// wps实例化错误
		/// </summary>
		public WordInstanceException()
		{
		}
	}
}
