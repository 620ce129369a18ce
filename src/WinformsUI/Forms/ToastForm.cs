/*
 * Shows a borderless, topmost notification window in the bottom-right corner of the primary screen
 * that fades in, stays for a set time, and fades out before closing itself. The parameterized
 * constructor builds the controls, applies style and a rounded region, fills in the text and
 * accent colour for the ToastType, sizes the window to its labels, creates the timers and
 * positions it. ShowToast then starts a single fade timer that raises Opacity; once it peaks, a
 * display timer waits out the duration and switches the same fade timer to lowering Opacity until
 * the form closes. The close button jumps straight to the fade-out stage.
 */
using MultiDocWebView.Properties;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public class ToastForm : Form
{
    private Timer fadeTimer;
    private Timer displayTimer;
    private System.ComponentModel.IContainer components;
    private Panel accentPanel;
    private PictureBox iconPictureBox;
    private Label lblTitle;
    private Label lblMessage;
    private Button btnClose;
    /// <summary>
    /// Opacity step per fade tick; with a 10 ms interval, reaching 0.95 from 0 takes about 19
    /// ticks.
    /// </summary>
    private double opacityIncrement = 0.05;
    private bool isFadingIn = true;
    private bool isFadingOut = false;
    /// <summary>
    /// Time in milliseconds the toast stays fully shown between fade-in and fade-out.
    /// </summary>
    private int displayDuration = 2000;
    private int animationSpeed = 10;
    private int cornerRadius = 12;
    private Color notificationColor = Color.FromArgb(50, 50, 50);
    private Color accentColor = Color.FromArgb(0, 120, 215); // 蓝色强调色

    [DllImport("Gdi32.dll")]
    private static extern System.IntPtr CreateRoundRectRgn(
        int nLeftRect, int nTopRect, int nRightRect,
        int nBottomRect, int nWidthEllipse, int nHeightEllipse);

    [DllImport("Gdi32.dll")]
    private static extern bool DeleteObject(System.IntPtr hObject);

    public ToastForm()
    {
        InitializeComponent();
    }

    public ToastForm(string message,
                     string title = null,
                     int duration = 2000,
                     ToastType type = ToastType.Information)
    {
        InitializeComponent();

        // Must be set before SetupTimersAndAnimation, which copies it into the display timer's
        // interval.
        displayDuration = duration;

        ConfigureForm();
        PopulateContent(message, title, type);
        SetupTimersAndAnimation();
        // Positioning comes last because it depends on the size computed in PopulateContent.
        PositionForm();
    }

    private void ConfigureForm()
    {
        FormBorderStyle = FormBorderStyle.None;
        BackColor = notificationColor;
        ForeColor = Color.White;
        ShowInTaskbar = false;
        TopMost = true;
        StartPosition = FormStartPosition.Manual;
        // Starts invisible so the fade timer can raise opacity from zero.
        Opacity = 0;
        Padding = new Padding(2);

        // 设置圆角
        System.IntPtr roundRegion = CreateRoundRectRgn(
            0, 0,
            Width, Height,
            cornerRadius, cornerRadius
        );
        // Region.FromHrgn builds its own region from the handle, so the GDI handle can be deleted
        // right after.
        Region = Region.FromHrgn(roundRegion);
        DeleteObject(roundRegion);
    }

    private void PopulateContent(string message, string title, ToastType type)
    {
        // 设置样式
        switch (type)
        {
            case ToastType.Success:
                accentColor = Color.FromArgb(76, 175, 80); // 绿色
                break;
            case ToastType.Warning:
                accentColor = Color.FromArgb(255, 152, 0); // 橙色
                break;
            case ToastType.Error:
                accentColor = Color.FromArgb(244, 67, 54); // 红色
                break;
            default:
                accentColor = Color.FromArgb(0, 120, 215); // 蓝色
                break;
        }

        // Each branch of GetIconForType returns the same resource image, so only the accent colour
        // varies with type.
        iconPictureBox.Image = GetIconForType(type);
        iconPictureBox.BackColor = Color.Transparent;

        // 确保第一个焦点元素不是关闭按钮
        lblMessage.Focus();

        lblMessage.Text = message;
        lblMessage.ForeColor = Color.White;
        lblMessage.BackColor = Color.Transparent;
        lblMessage.Font = new Font("Segoe UI", 9F, FontStyle.Regular);
        // Width is capped at 280 pixels with no height limit, so long messages wrap and grow
        // downward.
        lblMessage.MaximumSize = new Size(280, 0);
        lblMessage.AutoSize = true;

        if (!string.IsNullOrEmpty(title))
        {
            lblTitle.Visible = true;
            lblTitle.Text = title;
            lblTitle.ForeColor = Color.White;
            lblTitle.Font = new Font("Segoe UI Semibold", 10F, FontStyle.Bold);
            lblTitle.AutoSize = true;
        }
        else
        {
            lblTitle.Visible = false;
        }

        // The accent panel is docked left, giving a coloured strip along the toast's edge.
        accentPanel.BackColor = accentColor;

        // 计算尺寸
        Size = CalculateFormSize();

        // 重新设置圆角
        System.IntPtr roundRegion = CreateRoundRectRgn(
            0, 0,
            Width, Height,
            cornerRadius, cornerRadius
        );
        // Setting Size above raises OnSizeChanged, which installs an arc-path region; this GDI
        // rounded region then replaces it for the new size.
        Region = Region.FromHrgn(roundRegion);
        DeleteObject(roundRegion);
    }

    private Size CalculateFormSize()
    {
        int iconWidth = 60; // 气泡宽度 + 边距
        // Example: no title and a 200-pixel message gives max(max(0, 260), 300) = 300, so 300
        // pixels is the floor.
        int maxWidth = Math.Max(
            Math.Max(
                lblTitle.Text.Length > 0 ? lblTitle.Width + iconWidth : 0,
                lblMessage.Width + iconWidth
            ),
            300 // 最小宽度
        );

        // 40 pixels of vertical padding are added to the label heights, and the result is never
        // less than 80; one 15-pixel message line gives 55, raised to 80.
        int heightContent = (lblTitle.Text.Length > 0 ? lblTitle.Height : 0)
                            + lblMessage.Height
                            + 40;

        return new Size(maxWidth, Math.Max(heightContent, 80));
    }

    private void SetupTimersAndAnimation()
    {
        fadeTimer = new Timer();
        // Shared by fade-in and fade-out; the isFadingIn and isFadingOut flags pick the direction
        // on each tick.
        fadeTimer.Interval = animationSpeed;
        fadeTimer.Tick += FadeTimer_Tick;

        displayTimer = new Timer();
        displayTimer.Interval = displayDuration;
        displayTimer.Tick += DisplayTimer_Tick;
    }

    private void PositionForm()
    {
        Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
        // Places the toast 20 pixels in from the right and bottom edges of the working area, so it
        // stays clear of the taskbar.
        Location = new Point(
            workingArea.Right - Width - 20,
            workingArea.Bottom - Height - 20
        );
    }

    public void ShowToast()
    {
        Show();
        // The timers exist only after the parameterized constructor has run
        // SetupTimersAndAnimation.
        fadeTimer.Start();
    }

    private void FadeTimer_Tick(object sender, EventArgs e)
    {
        if (isFadingIn)
        {
            Opacity += opacityIncrement;
            if (Opacity >= 0.95)
            {
                // Fade-in stops at 0.95 rather than 1, leaving the toast slightly translucent
                // during the display period.
                Opacity = 0.95;
                isFadingIn = false;
                fadeTimer.Stop();
                displayTimer.Start();
            }
        }
        else if (isFadingOut)
        {
            Opacity -= opacityIncrement;
            if (Opacity <= 0)
            {
                fadeTimer.Stop();
                // Closing the form ends its life; a new ToastForm is needed for another
                // notification.
                Close();
            }
        }
    }

    private void DisplayTimer_Tick(object sender, EventArgs e)
    {
        // Single-shot: stopped on its first tick, so the display period runs only once.
        displayTimer.Stop();
        isFadingOut = true;
        fadeTimer.Start();
    }

    private Image GetIconForType(ToastType type)
    {
        switch (type)
        {
            case ToastType.Success:
                return Resources.android_chrome_512x512;
            case ToastType.Warning:
                return Resources.android_chrome_512x512;
            case ToastType.Error:
                return Resources.android_chrome_512x512;
            default:
                return Resources.android_chrome_512x512;
        }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);

        // Runs on every resize, rebuilding the window shape from four corner arcs of diameter
        // cornerRadius.
        using (var path = new System.Drawing.Drawing2D.GraphicsPath())
        {
            // 创建圆角路径
            path.AddArc(0, 0, cornerRadius, cornerRadius, 180, 90);
            path.AddArc(Width - cornerRadius, 0, cornerRadius, cornerRadius, 270, 90);
            path.AddArc(Width - cornerRadius, Height - cornerRadius, cornerRadius, cornerRadius, 0, 90);
            path.AddArc(0, Height - cornerRadius, cornerRadius, cornerRadius, 90, 90);
            path.CloseAllFigures();

            // 设置窗体的区域为圆角矩形
            this.Region = new Region(path);
        }
    }

    private void CloseButton_Click(object sender, EventArgs e)
    {
        // Skips any remaining display time and starts the same fade-out path that
        // DisplayTimer_Tick uses.
        displayTimer.Stop();
        isFadingOut = true;
        fadeTimer.Start();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }

            // The timers are not added to components, so each one is stopped and disposed here
            // separately.
            if (fadeTimer != null)
            {
                fadeTimer.Stop();
                fadeTimer.Dispose();
            }

            if (displayTimer != null)
            {
                displayTimer.Stop();
                displayTimer.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();

        // 强调色面板 (左侧指示条)
        this.accentPanel = new Panel();
        this.accentPanel.Location = new Point(0, 0);
        this.accentPanel.Name = "accentPanel";
        this.accentPanel.Size = new Size(4, 100);
        this.accentPanel.Dock = DockStyle.Left;
        this.accentPanel.TabIndex = 0;

        // 图标框
        this.iconPictureBox = new PictureBox();
        this.iconPictureBox.Location = new Point(12, 12);
        this.iconPictureBox.Name = "iconPictureBox";
        this.iconPictureBox.Size = new Size(24, 24);
        this.iconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        this.iconPictureBox.TabIndex = 1;

        // 标题标签
        this.lblTitle = new Label();
        this.lblTitle.AutoSize = true;
        this.lblTitle.Location = new Point(45, 12);
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.Size = new Size(33, 15);
        this.lblTitle.TabIndex = 2;

        // 消息标签
        this.lblMessage = new Label();
        this.lblMessage.AutoSize = true;
        this.lblMessage.Location = new Point(45, lblTitle.Visible ? 32 : 12);
        this.lblMessage.Name = "lblMessage";
        this.lblMessage.Size = new Size(38, 15);
        this.lblMessage.TabIndex = 3;

        // 关闭按钮
        this.btnClose = new Button();
        this.btnClose.FlatStyle = FlatStyle.Flat;
        this.btnClose.FlatAppearance.BorderSize = 0;
        this.btnClose.Text = "×";
        this.btnClose.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        this.btnClose.ForeColor = Color.White;
        this.btnClose.BackColor = Color.Transparent;
        this.btnClose.Size = new Size(24, 24);
        this.btnClose.Location = new Point(Width - 30, 8);
        this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.btnClose.Name = "btnClose";
        this.btnClose.TabIndex = 4;
        this.btnClose.UseVisualStyleBackColor = false;
        this.btnClose.Cursor = Cursors.Hand;
        this.btnClose.Click += CloseButton_Click;

        // ToastForm
        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(300, 80);

        // 添加控件到表单
        this.Controls.Add(this.btnClose);
        this.Controls.Add(this.lblMessage);
        this.Controls.Add(this.lblTitle);
        this.Controls.Add(this.iconPictureBox);
        this.Controls.Add(this.accentPanel);

        this.Name = "ToastForm";
        this.Text = "Toast Notification";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
