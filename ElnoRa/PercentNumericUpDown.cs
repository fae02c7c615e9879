/*
 * Shows a decimal as a percentage by laying a borderless TextBox over a NumericUpDown. The spin
 * box holds the value and its range, and the text box shows the value followed by " %". Typed text
 * is parsed in tbxView_TextChanged, checked against Minimum and Maximum, and pushed into the spin
 * box; that handler is the only place ValueChanged is raised. Spin clicks and the Value setter
 * rewrite the text, so they pass through the same handler. Focus given to the control or the spin
 * box moves to the text box, and leaving the text box with empty or non-integer text restores the
 * spin box's value.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ElnoRa
{
    /// <summary>
    /// Lets the designer pick ValueChanged when it generates a default handler for this control.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public class PercentNumericUpDown : UserControl
    {
        /// <summary>
        /// Holds the value, range and increment, and supplies the spin buttons; its own edit area
        /// is covered by tbxView.
        /// </summary>
        private NumericUpDown nudControl;
        /// <summary>
        /// Sits over the spin box's edit area and is where the user types.
        /// </summary>
        private TextBox tbxView;
        /// <summary>
        /// 获取或设置单击向上或向下按钮时，递增或递减的值.
        /// </summary>
        [Category("数据")]
        [Description("获取或设置单击向上或向下按钮时，递增或递减的值.")]
        [DefaultValue(typeof(decimal), "1")]
        public decimal Increment
        {
            get
            {
                return nudControl.Increment;
            }
            set
            {
                nudControl.Increment = value;
            }
        }
        /// <summary>
        /// 获取或设置数字显示框的最大值.
        /// </summary>
        [Category("数据")]
        [Description("获取或设置数字显示框的最大值.")]
        [DefaultValue(typeof(decimal), "100")]
        public decimal Maximum
        {
            get
            {
                return nudControl.Maximum;
            }
            set
            {
                // Example: Value is 80 and Maximum is set to 50; Value becomes 50 and the text
                // becomes "50 %".
                nudControl.Maximum = value;
                if(Value> value  )
                {
                    Value = value;
                }
            }
        }
        /// <summary>
        /// 获取或设置数字显示框的最小值.
        /// </summary>
        [Category("数据")]
        [Description("获取或设置数字显示框的最小值.")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal Minimum
        {
            get
            {
                return nudControl.Minimum;
            }
            set
            {
                nudControl.Minimum = value;
                if (Value < value)
                {
                    Value = value;
                }
            }
        }
        /// <summary>
        /// 获取或设置可以键入或粘贴的最大字符数.
        /// </summary>
        [Category("数据")]
        [Description("获取或设置可以键入或粘贴的最大字符数.")]
        [DefaultValue(typeof(Int32), "32767")]
        public Int32 MaxLength
        {
            get
            {
                return tbxView.MaxLength;
            }
            set
            {
                tbxView.MaxLength = value;
            }
        }
        /// <summary>
        /// 获取或设置赋给数字显示框的值.
        /// </summary>
        [Category("数据")]
        [Description("获取或设置赋给数字显示框的值.")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal Value
        {
            get
            {
                return nudControl.Value;
                
            }
            set
            {
                // Out-of-range values are dropped silently, with no exception and no change to the
                // text.
                if (value < Minimum || value > Maximum)
                    return;

                nudControl.Value = value;
                tbxView.Text = value.ToString() + " %";
            }
        }
        /// <summary>
        /// 指示是否已启用该控件.
        /// </summary>
        [Category("行为")]
        [Description("指示是否已启用该控件.")]
        [DefaultValue(typeof(Boolean), "true")]
        public new Boolean Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Setting this raises OnEnabledChanged, which passes the state on to both inner
            // controls.
            set
            {
                base.Enabled = value;
            }
        }
        /// <summary>
        /// 值已经被更改
        /// </summary>
        [Category("操作")]
        [Description("值已经被更改")]
        public event EventHandler ValueChanged;
        public PercentNumericUpDown()
        {
            InitializeComponent();

            //这里采用百分比形式而且固定小数点后两位
            tbxView.Text = nudControl.Value.ToString() + " %";

            //控件自身的事件
            tbxView.LostFocus += new EventHandler(TextBox_LostFocus);

            nudControl.DecimalPlaces = 2;
            // Spin clicks reach the text through this handler.
            nudControl.ValueChanged += new EventHandler(NumericUpDown_ValueChanged);
            // Sends focus back to the text box after a spin-button click, so typing continues
            // there.
            nudControl.GotFocus += new EventHandler(NumericUpDown_GotFocus);

        }
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus (e);

            // Only the text box takes keyboard input, so focus given to the whole control is moved
            // there.
            tbxView.Focus();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            tbxView.Enabled = this.Enabled;
            nudControl.Enabled = this.Enabled;
        }
        private void NumericUpDown_GotFocus(object sender, EventArgs e)
        {
            tbxView.Focus();
        }
        /// <summary>
        /// Text that is empty, not a whole number, or a whole number other than the spin box's
        /// value is rewritten from nudControl.Value. For example, "12.5" fails Convert.ToInt32 and
        /// falls into the catch.
        /// </summary>
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            string str = tbxView.Text.Trim();
            if (str.EndsWith("%"))
            {
                str = str.Substring(0, str.Length - 1);
            }

            if (str != "")
            {
                try
                {
                    Int32 value = Convert.ToInt32(str);

                    if (value!=nudControl.Value)
                    {
                        tbxView.Text = nudControl.Value.ToString() + " %";
                    }
                }
                catch
                {
                    tbxView.Text = nudControl.Value.ToString() + " %";

                }

            }
            else
            {
                tbxView.Text = nudControl.Value.ToString() + " %";

            }


        }

        private void NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            tbxView.Text = nudControl.Value.ToString() + " %";
        }

        /// <summary>
        /// Reports the text box's focus, since that is where focus is moved.
        /// </summary>
        public override bool Focused
        {
            get
            {
                return tbxView.Focused;
            }
        }

        /// <summary>
        /// Fixes the height at 21 and narrows the text box by 20 pixels, which leaves the spin
        /// buttons exposed on the right.
        /// </summary>
        private void Numeric_SizeChanged(object sender, EventArgs e)
        {
            nudControl.Width = this.Width;
            tbxView.Width = this.Width - 20;
            this.Height = 21;
        }

        private void nudControl_Validated(object sender, EventArgs e)
        {
            this.OnValidated(e);
        }

        /// <summary>
        /// Passes the same CancelEventArgs, so a handler that sets Cancel on this control's
        /// Validating also cancels the spin box's validation.
        /// </summary>
        private void nudControl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.OnValidating(e);
        }

        private void tbxView_TextChanged(object sender, EventArgs e)
        {
            string str = tbxView.Text.Trim();

            #region copy
            if (str.EndsWith("%"))
            {
                str = str.Substring(0, str.Length - 1);
            }
            #endregion

            // Empty text, or text that is only "%", is left alone with no warning; LostFocus
            // restores it later.
            if (str != "")
            {
                try
                {
                    // Decimal numbers are accepted. Text such as "abc" throws here, and so does a
                    // number beyond decimal. Any of these shows the warning.
                    decimal value = Convert.ToDecimal(str);

                    if (value < Minimum || value > Maximum)
                        throw new Exception("数值过大或过小！");

                    nudControl.Value = value;


                    //添加指向数值文本的末端
                    tbxView.Text = value.ToString() + " %";

                    // Puts the caret just before " %". For "12.5 %" it lands at index 4, right
                    // after "12.5".
                    tbxView.Select(tbxView.Text.Length - 2, 0);
                    // Validated is raised on each accepted edit, before ValueChanged.
                    this.OnValidated(new EventArgs());

                    if (ValueChanged != null)
                        ValueChanged(this, new EventArgs());
                }
                catch (Exception ex)
                {
                    // Shows the parse error or the range message. The typed text stays as it is
                    // unless it has become empty.
                    MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    str = tbxView.Text.Trim();
                    if (str.EndsWith("%"))
                    {
                        str = str.Substring(0, str.Length - 1);
                    }

                    if (str == "")
                    {
                        tbxView.Text = nudControl.Value.ToString() + " %";
                    }
                }
            }
        }
        /// <summary>
        /// Releases the components container when disposing, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Builds the overlay. The text box is placed at (2,4) inside the spin box, and the spin
        /// box's TabStop is off so Tab lands on the text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.nudControl = new System.Windows.Forms.NumericUpDown();
            this.tbxView = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudControl)).BeginInit();
            this.SuspendLayout();
            // 
            // nudControl
            // 
            this.nudControl.Location = new System.Drawing.Point(0, 0);
            this.nudControl.Name = "nudControl";
            this.nudControl.Size = new System.Drawing.Size(120, 21);
            this.nudControl.TabIndex = 0;
            this.nudControl.TabStop = false;
            this.nudControl.Validated += new System.EventHandler(this.nudControl_Validated);
            this.nudControl.Validating += new System.ComponentModel.CancelEventHandler(this.nudControl_Validating);
            // 
            // tbxView
            // 
            this.tbxView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxView.Location = new System.Drawing.Point(2, 4);
            this.tbxView.Name = "tbxView";
            this.tbxView.Size = new System.Drawing.Size(100, 14);
            this.tbxView.TabIndex = 1;
            this.tbxView.TextChanged += new System.EventHandler(this.tbxView_TextChanged);
            // 
            // Numeric
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbxView);
            this.Controls.Add(this.nudControl);
            this.Name = "Numeric";
            this.Size = new System.Drawing.Size(120, 21);
            this.SizeChanged += new System.EventHandler(this.Numeric_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.nudControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
