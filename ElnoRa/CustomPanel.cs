/*
 * Extends Panel so that the raw Windows key, scroll and IME messages it receives are raised as
 * events. PreProcessMessage decodes WM_CHAR, WM_KEYDOWN and WM_KEYUP and splits lParam into a
 * repeat count and flags. WndProc raises the scroll and IME events and then passes every message
 * on to base.WndProc. OnMouseWheel reports wheel movement through both scroll events. The key and
 * scroll events are raised without null checks, so the constructor gives each one an empty
 * handler, while the IME events are checked for null before each call.
 */
namespace ElnoRa
{
    #region Using Directives
    using System;

    using System.Windows;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    #endregion

    /// <summary>
    /// CustomPanel
    /// </summary>
    public class CustomPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Sequential layout keeps n and s in declaration order as two consecutive 32-bit fields
        /// when the struct is marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct LPARAM
        {
            public int n;
            public int s;
        }
        #region 定义滚动系统消息

        //处理 Windows 消息 WM_MOUSEWHEEL。
        const int WM_MOUSEWHEEL = 0x020A; 
        //处理 Windows 消息 WM_HSCROLL。
        const int WM_HSCROLL = 0x0114;
        //处理 Windows 消息 WM_VSCROLL。
        const int WM_VSCROLL = 0x0115;

        /// <summary>
        /// Scroll bar identifiers of the Win32 scroll API.
        /// </summary>
        const int SB_HORZ = 0;
        const int SB_VERT = 1;
        const int SB_CTL = 2;
        const int SB_BOTH = 3;

        /// <summary>
        /// Scroll request codes; the paired names share a value because the same code means up on a
        /// vertical bar and left on a horizontal one.
        /// </summary>
        const int SB_LINEUP = 0;
        const int SB_LINELEFT = 0;
        const int SB_LINEDOWN = 1;
        const int SB_LINERIGHT = 1;
        const int SB_PAGEUP = 2;
        const int SB_PAGELEFT = 2;
        const int SB_PAGEDOWN = 3;
        const int SB_PAGERIGHT = 3;
        const int SB_THUMBPOSITION = 4;
        const int SB_THUMBTRACK = 5;
        const int SB_TOP = 6;
        const int SB_LEFT = 6;
        const int SB_BOTTOM = 7;
        const int SB_RIGHT = 7;
        const int SB_ENDSCROLL = 8;
        #endregion

        /// <summary>
        /// See WndProc and OnMouseWheel for what each caller passes as code, position and handle.
        /// </summary>
        public delegate void ScrollHandler(int nSBCode, int nPos, IntPtr pScrollBar);
        public event ScrollHandler OnHScroll;
        public event ScrollHandler OnVScroll;

        #region KEYS

        const int WM_CHAR = 0x0102;
        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;

        /// <summary>
        /// nChar receives wParam, nRepCnt the low 16 bits of lParam, and nFlags the high 16 bits
        /// left in place rather than shifted down.
        /// </summary>
        public delegate void KeyHandle(uint nChar, uint nRepCnt, uint nFlags);
        public event KeyHandle OnChar;
        public event KeyHandle OnCmdKeyDown;
        public event KeyHandle OnCmdKeyUp;
        #endregion

        const int WM_ERASEBKGND = 0x0014;
        const int WM_PAINT = 0x000F;

        #region IME
        /// <summary>
        /// IME events carry no arguments; each only signals that the matching message arrived.
        /// </summary>
        public delegate void ImeHandler();
        public event ImeHandler ImeStartComposition;
        public event ImeHandler ImeComposition;
        public event ImeHandler ImeCompositionFull;
        public event ImeHandler ImeEndComposition;
        public event ImeHandler ImeChar;
        #endregion

        public CustomPanel()
        {
            #region KEYS

            // These empty handlers keep the key and scroll events non-null. Without them, the
            // calls in OnMouseWheel and WndProc would throw NullReferenceException, and the ones
            // in PreProcessMessage would be caught and written to the console.
            this.OnChar += new KeyHandle(ScrollablePanel_OnChar);
            this.OnCmdKeyDown += new KeyHandle(ScrollablePanel_OnCmdKeyDown);
            this.OnCmdKeyUp += new KeyHandle(ScrollablePanel_OnCmdKeyUp);
            #endregion

            this.OnHScroll += new ScrollHandler(this.ScrollablePanel_OnHScroll);
            this.OnVScroll += new ScrollHandler(this.ScrollablePanel_OnVScroll);


        }

        public override bool PreProcessMessage(ref Message msg)
        {
            // keycode is used only by the WM_KEYDOWN case.
            int keycode = 0;
            switch (msg.Msg)
            {
                //处理字符输入
                case WM_CHAR:

                    try
                    {
                        // IntPtr.Size selects a 32-bit or 64-bit read of lParam, and both keep
                        // only the low 32 bits; for lParam 0x00050003, rep is 3 and flags is
                        // 0x00050000.
                        if (IntPtr.Size == 4)
                        {
                            int l = msg.LParam.ToInt32();
                            uint rep = (uint)(l & 0x0000ffff);
                            uint flags = (uint)(l & 0xffff0000);
                            // OnChar is raised once per repeat, each call passing the full count
                            // too: with rep 3, subscribers get three calls with nRepCnt 3, and a
                            // count of 0 raises nothing.
                            for (long i = 1; i <= rep; ++i)
                            {
                                OnChar((uint)msg.WParam.ToInt32(), rep, flags);
                            }
                        }
                        else
                        {
                            long l = msg.LParam.ToInt64();
                            // Casting the long to uint drops its upper 32 bits before masking.
                            uint rep = (uint)l & 0x0000ffffu;
                            uint flags = (uint)l & 0xffff0000u;
                            for (long i = 1; i <= rep; ++i)
                            {
                                OnChar((uint)msg.WParam.ToInt32(), rep, flags);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Subscriber exceptions are only written to the console, so the message
                        // still goes on to normal handling.
                        Console.WriteLine("WM_CHAR:" + ex.Message);
                    }

                    // Returning false skips base.PreProcessMessage, where Mono's menu strip would
                    // take the plain letter as its mnemonic; Alt+letter comes as WM_SYSCHAR.
                    return false;
                case WM_KEYDOWN:
                    try
                    {
                        if (IntPtr.Size == 4)
                        {
                            int l = msg.LParam.ToInt32();
                            uint rep = (uint)(l & 0x0000ffff);
                            uint flags = (uint)(l & 0xffff0000);
                            OnCmdKeyDown((uint)msg.WParam.ToInt32(), rep, flags);
                        }
                        else
                        {
                            long l = msg.LParam.ToInt64();
                            uint rep = (uint)l & 0x0000ffffu;
                            uint flags = (uint)l & 0xffff0000u;
                            OnCmdKeyDown((uint)msg.WParam.ToInt32(), rep, flags);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("WM_KEYDOWN:" + ex.Message);
                    }
                    // keycode is read after the event is raised, even if a subscriber threw.
                    keycode = msg.WParam.ToInt32();
                    //左箭头,上箭头,右箭头,下箭头
                    if ((keycode >= 0x25) && (keycode <= 0x28))
                    {
                        // Arrows (virtual keys 0x25 to 0x28) and Tab return false before
                        // base.PreProcessMessage, so the base preprocessing does not get to handle
                        // them as dialog navigation keys.
                        return false;
                    }

                    //tab
                    if (keycode == 9)
                    {
                        return false;
                    }

                    // All other keys go on to base.PreProcessMessage.
                    break;
                case WM_KEYUP:
                    try
                    {
                        if (IntPtr.Size == 4)
                        {
                            int l = msg.LParam.ToInt32();
                            uint rep = (uint)(l & 0x0000ffff);
                            uint flags = (uint)(l & 0xffff0000);
                            OnCmdKeyUp((uint)msg.WParam.ToInt32(), rep, flags);
                        }
                        else
                        {
                            long l = msg.LParam.ToInt64();
                            uint rep = (uint)l & 0x0000ffffu;
                            uint flags = (uint)l & 0xffff0000u;
                            OnCmdKeyUp((uint)msg.WParam.ToInt32(), rep, flags);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("WM_KEYUP:" + ex.Message);
                    }
                    // Key-up messages always go on to base.PreProcessMessage.
                    break;
            }

            return base.PreProcessMessage(ref msg);
        }

        private void ScrollablePanel_OnChar(uint nChar, uint nRepCnt, uint nFlags)
        {
        }

        private void ScrollablePanel_OnCmdKeyDown(uint nChar, uint nRepCnt, uint nFlags)
        {
        }

        private void ScrollablePanel_OnCmdKeyUp(uint nChar, uint nRepCnt, uint nFlags)
        {
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Both scroll events get code 0, the wheel delta as position (commonly ±120 per notch)
            // and no scroll bar handle; base.OnMouseWheel still runs afterwards.
            this.OnHScroll(0, e.Delta, IntPtr.Zero);
            this.OnVScroll(0, e.Delta, IntPtr.Zero);
            base.OnMouseWheel(e);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                #region IME
                //WM_IME_COMPOSITIONFULL
                case 0x284:
                    // Each IME event is raised only if it has subscribers, and the message still
                    // reaches base.WndProc afterwards.
                    if (null != ImeCompositionFull)
                        ImeCompositionFull();
                    break;

                //WM_IME_STARTCOMPOSITION
                case 0x10D:
                    if (null != ImeStartComposition)
                        ImeStartComposition();
                    break;

                //WM_IME_ENDCOMPOSITION
                case 0x10E:
                    if (null != ImeEndComposition)
                        ImeEndComposition();
                    break;

                //WM_IME_COMPOSITION
                case 0x10F:
                    if (this.ImeComposition != null)
                        ImeComposition();
                    break;

                //WM_IME_CHAR
                case 0x0286:
                    if (null != ImeChar)
                        ImeChar();
                    break;
                #endregion

                //水平滚动事件
                case WM_HSCROLL:
                    // wParam and lParam are passed whole, without splitting, and the panel's own
                    // handle is given as pScrollBar.
                    this.OnHScroll(m.WParam.ToInt32(), m.LParam.ToInt32(), m.HWnd);
                    break;
                //垂直滚动事件
                case WM_VSCROLL:
                    this.OnVScroll(m.WParam.ToInt32(), m.LParam.ToInt32(), m.HWnd);
                    break;
                // WM_ERASEBKGND has its own case but does nothing extra; like every message here
                // it still reaches base.WndProc.
                case WM_ERASEBKGND:
                    break;
            }
            base.WndProc(ref m);
        }

        private void ScrollablePanel_OnHScroll(int nSBCode, int nPos, IntPtr pScrollBar)
        {
        }

        private void ScrollablePanel_OnVScroll(int nSBCode, int nPos, IntPtr pScrollBar)
        {
        }
    }
}
