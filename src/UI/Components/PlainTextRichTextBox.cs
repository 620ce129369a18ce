using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MultiDocWebView.UI.Components
{
    [DesignTimeVisible(true)]
    [ToolboxItem(true)]
    public class PlainTextRichTextBox : RichTextBox
    {
        private const int WM_PASTE = 0x302;
        private const int EM_GETOLEINTERFACE = 0x43C;

        #region WM_PASTE Handling

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern nint SendMessage(HandleRef hWnd, int msg, nint wParam, [MarshalAs(UnmanagedType.Interface)] out ITextServices lParam);

        /// <summary>
        /// The _VtblGap1_16 placeholder reserves 16 vtable slots, so OnTxPropertyBitsChange binds
        /// to the slot after them; reordering these members calls a different method.
        /// </summary>
        [ComImport]
        [Guid("8d33f740-cf58-11ce-a89d-00aa006cadc5")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface ITextServices
        {
            void _VtblGap1_16();
            int OnTxPropertyBitsChange(TXTBIT dwMask, int dwBits);
        }

        /// <summary>
        /// Bit mask for OnTxPropertyBitsChange; only the beep bit is used here.
        /// </summary>
        enum TXTBIT : uint
        {
            ALLOWBEEP = 0x0800,
        }
        #endregion
        /// <summary>
        /// DisableBeep reads Handle, so the native window is created inside this constructor,
        /// before the control has a parent.
        /// </summary>
        public PlainTextRichTextBox()
        {
            this.Font = new Font("Segoe UI", 10);
            this.BackColor = Color.Wheat;

            // Disable the annoying system beep when pressing keys that cause beeps
            DisableBeep();
        }

        #region Events for extended features

        // Events you can subscribe to from the parent SplitEditor or external code
        public event EventHandler CtrlEnterPressed;
        public event EventHandler CtrlLPressed;
        public event EventHandler<CtrlNumberEventArgs> CtrlNumberPressed;
        public event EventHandler CtrlIPressed;
        public event EventHandler CtrlKPressed;
        public event EventHandler CtrlNPressed;
        public event EventHandler CtrlMPressed;

        // Asked first on a paste: true means it took the clipboard (e.g. files or an image) and the text is not pasted
        public Func<bool> AttachmentPasteHandler { get; set; }
        #endregion

        /// <summary>
        /// Key handling
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl + Enter
            if ((keyData & Keys.Control) == Keys.Control && (keyData & Keys.KeyCode) == Keys.Return)
            {
                // Only the Control bit and key code are tested, so Ctrl+Shift+Enter is caught here
                // too.
                OnCtrlEnterPressed(EventArgs.Empty);
                return true;
            }

            // Ctrl + L
            if ((keyData & Keys.Control) == Keys.Control && (keyData & Keys.KeyCode) == Keys.L)
            {
                OnCtrlLPressed(EventArgs.Empty);
                return true;
            }

            // Ctrl + Number (1..9 / NumPad 1..9)
            if ((keyData & Keys.Control) == Keys.Control)
            {
                Keys keyCode = keyData & Keys.KeyCode;  // We extract just the key part (ignoring Ctrl)

                // Normal top-row digits 1..9
                if (keyCode >= Keys.D1 && keyCode <= Keys.D9)
                {
                    // Digit keys have consecutive codes, so D7 minus D0 gives 7; Ctrl+0 is not
                    // matched and goes to default handling.
                    int number = (int)keyCode - (int)Keys.D0;
                    OnCtrlNumberPressed(new CtrlNumberEventArgs(number));
                    return true;
                }

                // NumPad digits 1..9
                if (keyCode >= Keys.NumPad1 && keyCode <= Keys.NumPad9)
                {
                    // NumPad4 minus NumPad0 gives 4.
                    int number = (int)keyCode - (int)Keys.NumPad0;
                    OnCtrlNumberPressed(new CtrlNumberEventArgs(number));
                    return true;
                }
            }

            // Ctrl+N
            if (keyData == (Keys.N | Keys.Control))
            {
                // Exact match: with Shift or Alt also held, Ctrl+N falls through to default
                // handling.
                CtrlNPressed?.Invoke(this, EventArgs.Empty);
                return true;  // Event handled, stops system beep
            }

            // Ctrl+M
            if (keyData == (Keys.M | Keys.Control))
            {
                CtrlMPressed?.Invoke(this, EventArgs.Empty);
                return true;  // Event handled, stops system beep
            }

            // Ctrl + I
            if (keyData == (Keys.I | Keys.Control))
            {
                CtrlIPressed?.Invoke(this, System.EventArgs.Empty);
                return true;  // Event handled, stops system beep
            }

            // Ctrl + V: the attachment handler is asked first (Mono sends no WM_PASTE for a key paste)
            if (keyData == (Keys.V | Keys.Control) && AttachmentPasteHandler != null && AttachmentPasteHandler())
            {
                // If no handler is set or it declines, Ctrl+V continues to the default handling
                // below.
                return true;
            }

            // Everything else goes to default handling
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The event-raising logic, so external code can subscribe.
        /// </summary>
        protected virtual void OnCtrlEnterPressed(EventArgs e)
        {
            CtrlEnterPressed?.Invoke(this, e);
        }

        protected virtual void OnCtrlLPressed(EventArgs e)
        {
            CtrlLPressed?.Invoke(this, e);
        }

        protected virtual void OnCtrlNumberPressed(CtrlNumberEventArgs e)
        {
            CtrlNumberPressed?.Invoke(this, e);
        }

        /// <summary>
        /// WM_PASTE never reaches the base control, so rich text, images and formatting from the
        /// clipboard are never inserted.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE)
            {
                if (AttachmentPasteHandler != null && AttachmentPasteHandler())
                {
                    return;
                }
                if (Clipboard.ContainsText())
                {
                    // Replaces the selection, or inserts at the caret when nothing is selected, as
                    // plain text.
                    SelectedText = Clipboard.GetText();
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        public void EnableBeep()
        {
            SetBeepInternal(this, true);
        }

        public void DisableBeep()
        {
            SetBeepInternal(this, false);
        }

        // Functions to enable and disable the annoying system beep when hitting invalid keys
        private static void SetBeepInternal(RichTextBox rtb, bool beepOn)
        {
            ITextServices ts = null;

            SendMessage(new HandleRef(rtb, rtb.Handle), EM_GETOLEINTERFACE, IntPtr.Zero, out ts);
            if (ts == null) return;
            // ALLOWBEEP is the mask, so only that bit changes: -1 sets it, 0 clears it.
            ts.OnTxPropertyBitsChange(TXTBIT.ALLOWBEEP, beepOn ? -1 : 0);

            // Don't forget to release the COM object
            Marshal.ReleaseComObject(ts);
        }
    }

    /// <summary>
    /// Simple event args for ctrl + number.
    /// </summary>
    public class CtrlNumberEventArgs : EventArgs
    {
        public int Number { get; }

        public CtrlNumberEventArgs(int number)
        {
            Number = number;
        }
    }
}
