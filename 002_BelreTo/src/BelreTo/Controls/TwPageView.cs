/*
 * Draws a page with a colored title header, an optional status strip at the header's right end, a
 * footer panel holding one custom button, and an optional loading animation of five dots across
 * the middle. The constructor creates the timer, footer panel and button, then applies a style;
 * the style must come before the footer panel is set up, because the panel reads its color from
 * it. OnResize recomputes the footer bounds and the dots' start point. OnPaint draws the header,
 * the status text and the base content, then the loading text and dots on top. While the loading
 * bar is shown, a timer invalidates the control, and each paint shrinks the active dot one step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    /// <summary>
    /// Base element for pages with a title header, a status sub header and a footer
    /// </summary>
    [Designer(typeof(ParentControlDesigner))]
    public class TwPageView : TwPanel
    {
        public TwPageView()
        {
            // Set to empty rather than left null, because DrawHeaderStatus reads StatusText.Length
            // on every paint.
            StatusText = "";
            customClickEventDelegates = new EventHandlerList();
            loadingBarTimer = new System.Windows.Forms.Timer();
            headerAnimationCircle = new HeaderAnimationCircle { circleSize = 7f };
            footerPanel = new TwPanel();
            customFooterButton = new TwButton();
            // The button must already exist here, since SetTwStyle passes the style on to it, and
            // InitFooterPanel needs TwStyle to be set.
            SetTwStyle(new TwDefaultStyle());
            InitFooterPanel();
            CreateCustomFooterButton();
        }

        #region Public Properties

        [Category("Style")]
        [Description("")]
        [Browsable(true)]
        public string TitleText { get; set; }

        [Browsable(true)]
        [Category("Style")]
        [Description("")]
        public bool CustomButtonVisible
        {
            get { return customButtonVisible; }
            // The field keeps the value for the getter; the button's visibility is updated at once
            // as well.
            set
            {
                customButtonVisible = value;
                if (customFooterButton != null)
                    customFooterButton.Visible = customButtonVisible;
            }
        }

        [Browsable(true)]
        [Category("Style")]
        [Description("")]
        public string CustomButtonText
        {
            get { return customButtonText; }
            // CreateCustomFooterButton copies this value only once, during construction, so later
            // changes reach the button through this setter.
            set
            {
                customButtonText = value;

                if (customFooterButton != null)
                    customFooterButton.Text = customButtonText;
            }
        }

        [Browsable(true)]
        [Category("Style")]
        [Description("")]
        public bool FooterVisible
        {
            get { return footerVisible; }
            // Same effect as SetFooterVisible. LayoutChildButtons reads the stored flag on each
            // resize to decide whether a wide enough footer is shown again.
            set
            {
                footerVisible = value;
                
                if (footerPanel != null)
                    footerPanel.Visible = footerVisible;            
            }
        }

        [Browsable(true)]
        [Category("Style")]
        [Description("")]
        public bool SubHeaderVisible
        {
            get
            {
                return subHeaderVisible;
            }
            set
            {
                subHeaderVisible = value;
            }
        }

        [Browsable(true)]
        [Category("Style")]
        [Description("")]
        public string LoadingText
        {
            get
            {
                return loadingText;
            }
            set
            {
                loadingText = value;
            }
        }

        private string loadingText;
        private string customButtonText;

        private Font titleFont;
        private Font sectionTitleFont;
        [Browsable(true)]
        [Category("Style")]
        [Description("")]
        public bool ShowLoadingBar
        {
            get
            {
                return showingLoadingBar;
            }
            // Turning the bar on starts the repaint timer and turning it off stops it. OnPaint
            // checks the same flag to decide whether to draw the loading text and dots.
            set
            {
                showingLoadingBar = value;

                if (showingLoadingBar)
                    StartLoadingBarAnimation();
                else
                    StopLoadingBarAnimation();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The override color wins over the style's highlight color in GetHeaderBackgroundColor
        /// until ResetHeaderBackgroundColor clears the flag.
        /// </summary>
        public void SetHeaderBackgroundColor(Color color)
        {
            headerBackgroundColorOverride = color;
            headerBackgroundColorOverrideSet = true;
            Invalidate();
        }

        public void ResetHeaderBackgroundColor()
        {
            headerBackgroundColorOverrideSet = false;
            Invalidate();
        }

        /// <summary>
        /// The page owns the fonts, brush and pen built here. Calling this again disposes the
        /// previous ones and rebuilds them from the new style.
        /// </summary>
        public void SetTwStyle(ITwStyle twStyle)
        {
            this.TwStyle = twStyle;
            customFooterButton.SetTwStyle(twStyle);

            // The fonts, brush and pen of the previous style are released first.
            titleFont?.Dispose();
            sectionTitleFont?.Dispose();
            loadingDotBrush?.Dispose();
            loadingDotPen?.Dispose();
            titleFont = new Font(TwStyle.GetFontFamily(), 18);
            sectionTitleFont = new Font(TwStyle.GetFontFamily(), 9);

            // The dot color comes from a new TwDefaultStyle rather than from twStyle.
            loadingDotColor = new TwDefaultStyle().GetControlHighlightColor();
            loadingDotBrush = new SolidBrush(loadingDotColor);
            loadingDotPen = new Pen(loadingDotColor);

            Invalidate();
        }

        public void SetFooterVisible(bool visible)
        {
            footerVisible = visible;
            footerPanel.Visible = visible;
        }

        #endregion

        #region Events

        public event EventHandler OnCustomButtonClick
        {
            // Handlers are kept in customClickEventDelegates under a static key, so the list
            // stores one combined delegate per key.
            add { customClickEventDelegates.AddHandler(onCustomButtonClickEventKey, value); }
            remove { customClickEventDelegates.RemoveHandler(onCustomButtonClickEventKey, value); }
        }

        #endregion

        #region Private Methods

        void CreateCustomFooterButton()
        {
            customFooterButton.Name = "customFooterButton";
            customFooterButton.Text = CustomButtonText;
            customFooterButton.Size = new Size(200, 32);
            customFooterButton.Enabled = CustomButtonDefaultEnabled;

            GetFooterPanel().Controls.Add(customFooterButton);

            customFooterButton.Click += new EventHandler(customButton_Click);
        }

        /// <summary>
        /// Looks up the combined handler by key and raises it with the page, not the button, as
        /// sender. If nothing is subscribed, the lookup yields null and nothing is raised.
        /// </summary>
        void customButton_Click(object sender, EventArgs e)
        {
            var eventDelegate = (EventHandler)customClickEventDelegates[onCustomButtonClickEventKey];
            if (eventDelegate != null)
            {
                eventDelegate(this, new EventArgs());
            }
        }


        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        /// <summary>
        /// For example, with Height 500 at a DPI scale of 1: x = 10 and y = 500 - 10 - 60 = 430, so
        /// the footer ends 10 pixels above the bottom edge.
        /// </summary>
        protected Point GetFooterLocation()
        {
            //Left aligned with edges
            int x = TwUtil.GetDPIScaledValue(FooterOffsetAll);

            //Flushed to bottom
            int y = Height - TwUtil.GetDPIScaledValue(FooterOffsetAll) - TwUtil.GetDPIScaledValue(FooterHeight);

            return new Point(x, y);
        }

        /// <summary>
        /// The width leaves a scaled FooterOffsetAll margin on each side; for example, Width 800
        /// gives 780.
        /// </summary>
        private Size GetFooterSizing()
        {
            //Set to 100% of width
            int width = Width - TwUtil.GetDPIScaledValue(FooterOffsetAll) * 2;
            int height = TwUtil.GetDPIScaledValue(FooterHeight);
            return new Size(width, height);
        }

        protected Panel GetFooterPanel()
        {
            return footerPanel;
        }

        private void InitFooterPanel()
        {
            footerPanel.BackColor = TwStyle.GetControlForeColor();
            footerPanel.Location = GetFooterLocation();
            footerPanel.Size = GetFooterSizing();
            footerPanel.Name = "footerPanel";

            this.Controls.Add(footerPanel);
        }

        /// <summary>
        /// Keeps the footer above any child controls that are added or laid out later.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            footerPanel.BringToFront();
        }

        /// <summary>
        /// Integer division applies here. With Width 800 the start is 356, and the dots begin 14
        /// pixels further on at 370, so the row of five sits near the middle.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            //Update rolling ball sizing
            rollingBallDecimal = this.Width / 2 - 44;

            footerPanel.Location = GetFooterLocation();
            footerPanel.Size = GetFooterSizing();
            footerPanel.BringToFront();

            LayoutChildButtons();

            // Update paints the invalidated regions right away, before the base resize handling
            // runs.
            this.Update();
            base.OnResize(e);
        }

        /// <summary>
        /// Subclasses can override this threshold. At a scale of 1, the footer is 20 pixels
        /// narrower than the page, so a page under 420 pixels wide hides it.
        /// </summary>
        protected virtual int GetFooterMinimumVisibleWidth()
        {
            return 400;
        }

        /// <summary>
        /// Hides the footer when it is too narrow. When it is wide enough, the footer is shown only
        /// if footerVisible is set; otherwise its visibility is left unchanged. The button is
        /// always placed against the right end, for example panel width 780 and button width 200
        /// give x = 560.
        /// </summary>
        private void LayoutChildButtons()
        {
            if (GetFooterPanel().Width < GetFooterMinimumVisibleWidth()) //Hide the child buttons
            {
                GetFooterPanel().Visible = false;
            }
            else if (footerVisible)
            {
                GetFooterPanel().Visible = true;
            }

            customFooterButton.Location = new Point(
                GetFooterPanel().Width - customFooterButton.Width - TwUtil.GetDPIScaledValue(20),
                TwUtil.GetDPIScaledValue(15));
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            //if a pageview is 'Dock Fill' default behaviour
            //causes the location of the pageview parent to change - reset back to zero
            if (this.Dock == DockStyle.Fill)
            {
                this.Location = new Point(0, 0);
            }
        }

        /// <summary>
        /// Order matters: the header is painted first, then base.OnPaint, then the loading text and
        /// dots, so they appear on top of the base content.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawHeaderBackground(e.Graphics);

            DrawHeader(e);

            DrawHeaderStatus(e);

            base.OnPaint(e);

            //Skip drawing loading text and animation if the loading bar is not being shown
            if (showingLoadingBar)
            {
                DrawLoadingText(e.Graphics);
                DrawHeaderAnimation(e.Graphics);
            }
        }

        /// <summary>
        /// Needs StatusText to be non-null. The text is centered in the sub-header strip: with
        /// Width 800, a strip of 140 and text 60 wide, x = 800 - 70 - 30 = 700.
        /// </summary>
        private void DrawHeaderStatus(PaintEventArgs e)
        {
            if (StatusText.Length == 0)
                return;

            if (!subHeaderVisible)
                return;

            var size = e.Graphics.MeasureString(StatusText, sectionTitleFont);
            var statusRect = new Rectangle(
                this.Width - (GetSubHeaderWidth() / 2) - (int)(size.Width / 2), 
                GetHeaderHeight() / 2 - ((int)size.Height / 2),
                (int)size.Width + FooterOffsetAll, 
                (int)size.Height);

            // White text on the strip's dark highlight color; EndEllipsis cuts text that does not
            // fit in the rectangle.
            TextRenderer.DrawText(e.Graphics, StatusText, sectionTitleFont, statusRect, System.Drawing.Color.White, TwStyle.GetControlHighlightDarkColor(), TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Uses the same position and width math as GetFooterLocation and GetFooterSizing, and the
        /// same fill color that InitFooterPanel gives the footer panel.
        /// </summary>
        private void DrawFooter(Graphics g)
        {
            //Round the fills
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            int footerX = TwUtil.GetDPIScaledValue(FooterOffsetAll);
            int footerY = Height - TwUtil.GetDPIScaledValue(FooterOffsetAll) - TwUtil.GetDPIScaledValue(FooterHeight);
            int footerWidth = Width - TwUtil.GetDPIScaledValue(FooterOffsetAll) * 2;

            using (var brush = new SolidBrush(TwStyle.GetControlForeColor()))
            {
                g.FillRectangle(brush, footerX, footerY, footerWidth, FooterHeight);
            }            
        }

        /// <summary>
        /// Picks a smaller font size when the title wraps into more lines. The line count is the
        /// wrapped height divided by the height of one line measured with "A".
        /// </summary>
        private void DrawHeader(PaintEventArgs e)
        {
            //Calculate the remainder width in the header to draw titlebar text within
            int headerTitleWidth = Width - TwUtil.GetDPIScaledValue(20);

            if (subHeaderVisible)
            {
                headerTitleWidth = Width - GetSubHeaderWidth() - TwUtil.GetDPIScaledValue(20);
            }

            //Calculate rectangle bounds for title text + padding
            var headerRectangle = new Rectangle(
                TwUtil.GetDPIScaledValue(FooterOffsetAll),
                TwUtil.GetDPIScaledValue(FooterOffsetAll),
                headerTitleWidth,
                GetHeaderHeight() - TwUtil.GetDPIScaledValue(20)
                );

            //Set the title flags
            var titleFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;

            //Calculate how big the text would be to fill
            var textSize = TextRenderer.MeasureText(e.Graphics
                , TitleText
                , titleFont
                , new Size(headerRectangle.Width, headerRectangle.Height)
                , titleFlags);

            //Calculate how big a single line would be
            var lineSize = TextRenderer.MeasureText(e.Graphics
                , "A"
                , titleFont
                , new Size(headerRectangle.Width, headerRectangle.Height)
                , titleFlags);

            //Calculate how many lines we have from the above calc
            var lineCount = textSize.Height / lineSize.Height;

            float titleFontSize;

            if (lineCount <= 1)
            {
                titleFontSize = titleFont.Size;
            }
            else if (lineCount == 2)
            {
                titleFontSize = 14;
            }
            else if (lineCount == 3)
            {
                titleFontSize = 12;
            }
            else
            {
                titleFontSize = 9;
            }

            // A temporary font with titleFont's family and style, disposed right after drawing.
            using (var sizedTitleFont = new Font(titleFont.FontFamily, titleFontSize, titleFont.Style))
            {
                TextRenderer.DrawText(e.Graphics, TitleText, sizedTitleFont, headerRectangle, System.Drawing.Color.White, titleFlags);
            }
        }

        /// <summary>
        /// The fills start at -1 and are 2 pixels larger on each side, so that anti-aliasing leaves
        /// no blank edge around the header or the strip.
        /// </summary>
        private void DrawHeaderBackground(Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            using (var brush = new SolidBrush(GetHeaderBackgroundColor()))
            {
                //Fill the background of the full header fully
                g.FillRectangle(
                    brush,
                    -1,
                    -1,
                    Width + 2,
                    GetHeaderHeight() + 2);
            }

            if (!subHeaderVisible)
                return;

            using (var brush = new SolidBrush(TwStyle.GetControlHighlightDarkColor()))
            {
                //Fill the background of the status bar
                g.FillRectangle(
                    brush,
                    this.Width - GetSubHeaderWidth() - 1,
                    -1,
                    GetSubHeaderWidth() + 2,
                    GetHeaderHeight() + 2);
            }
        }

        /// <summary>
        /// The text's bottom sits FooterOffsetAll above the vertical center, where the dots are
        /// drawn. For example, Height 600 and text height 15 give y = 300 - 15 - 10 = 275.
        /// </summary>
        private void DrawLoadingText(Graphics g)
        {
            Size measureSize = new Size(50, 20);

            measureSize = TextRenderer.MeasureText(g, LoadingText, Font, measureSize, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            var toRect = new Rectangle(Width / 2 - measureSize.Width / 2, (Height / 2 - measureSize.Height) - FooterOffsetAll, measureSize.Width, measureSize.Height);

            TextRenderer.DrawText(g, LoadingText, this.Font, toRect, SystemColors.GrayText, BackColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// The animation advances on each paint, not on each timer tick, so any repaint moves it
        /// on. Inactive dots use minimumCircleSize.
        /// </summary>
        private void DrawHeaderAnimation(Graphics g)
        {
            float circleX = rollingBallDecimal;

            int currentCircleIndex = 0;

            while (currentCircleIndex < 5)
            {
                float circleSize = minimumCircleSize;

                //Grow or shrink the active circle
                if (currentCircleIndex == headerAnimationCircle.currentCircleIndex)
                {
                    headerAnimationCircle.SetNextCircleSize();
                    circleSize = headerAnimationCircle.circleSize;
                }

                //Move the circle position to the right
                circleX += 14f;

                // Height / 2 is integer division; the dot is centered on it vertically, and the
                // outline is drawn over the fill.
                g.FillPie(loadingDotBrush, circleX, Height / 2 - circleSize / 2f, circleSize, circleSize, 0f, 360f);

                g.DrawEllipse(loadingDotPen, circleX, Height / 2 - circleSize / 2f, circleSize, circleSize);

                currentCircleIndex++;
            }
        }

        private void StartLoadingBarAnimation()
        {
            // A 5 ms interval, so the timer asks for repaints as fast as it can deliver them.
            loadingBarTimer.Interval = loadingBarRollFrequencyMS;
            // Removed first, so that starting again does not add a second handler.
            loadingBarTimer.Tick -= new EventHandler(loadingBarTimer_Tick);
            loadingBarTimer.Tick += new EventHandler(loadingBarTimer_Tick);
            loadingBarTimer.Start();
        }

        private void StopLoadingBarAnimation()
        {
            loadingBarTimer.Stop();
        }

        void loadingBarTimer_Tick(object sender, EventArgs e)
        {
            Invalidate();
        }
        #endregion

        #region Private Members

        private float rollingBallDecimal;
        private HeaderAnimationCircle headerAnimationCircle;
        private System.Windows.Forms.Timer loadingBarTimer;

        private static readonly object onCustomButtonClickEventKey = new object();

        #endregion

        #region Protected Members

        protected const int FooterOffsetAll = 10;
        protected const int FooterHeight = 60;
        protected const int HeaderHeight = 70;
        protected const int SubHeaderWidth = 140;

        private const int loadingBarRollFrequencyMS = 5;
        private const int animationPadding = 10;
        private const int minimumCircleSize = 4;

        protected TwButton customFooterButton;
        protected ITwStyle TwStyle;

        protected TwPanel footerPanel;
        protected string StatusText;
        protected EventHandlerList customClickEventDelegates;

        #endregion

        #region Helpers

        /// <summary>
        /// Tracks which of the five dots is shrinking and its current size. The index stays between
        /// 0 and 4.
        /// </summary>
        private class HeaderAnimationCircle
        {
            internal int currentCircleIndex;
            internal float circleSize;
            /// <summary>
            /// Shrinks by 0.06 per call, so from 7 down to minimumCircleSize 4 takes about 50
            /// paints. Then the next dot becomes active at size 7, wrapping back to the first after
            /// the fifth.
            /// </summary>
            internal void SetNextCircleSize()
            {
                circleSize -= 0.06f;

                if (circleSize <= minimumCircleSize)
                {
                    currentCircleIndex++;
                    circleSize = 7f;
                }

                if (currentCircleIndex >= 5)
                {
                    currentCircleIndex = 0;
                    circleSize = 7f;
                }
            }

        }

        /// <summary>
        /// Sets the footer button's initial Enabled state when the button is created; subclasses
        /// override it to start the button enabled.
        /// </summary>
        protected virtual bool CustomButtonDefaultEnabled
        {
            get
            {
                return false;
            }
        }

        private Color GetHeaderBackgroundColor()
        {
            if (headerBackgroundColorOverrideSet)
                return headerBackgroundColorOverride;

            return TwStyle.GetControlHighlightColor();
        }

        /// <summary>
        /// Scaled header height, shared by header drawing, status centering and title bounds.
        /// </summary>
        protected int GetHeaderHeight()
        {
            return TwUtil.GetDPIScaledValue(HeaderHeight);
        }

        protected int GetSubHeaderWidth()
        {
            return TwUtil.GetDPIScaledValue(SubHeaderWidth);
        }

        #endregion

        #region Private Fields

        private bool footerVisible;
        private bool customButtonVisible;
        private bool subHeaderVisible;
        private Color loadingDotColor;
        /// <summary>
        /// Owned by the page; SetTwStyle disposes and replaces the brush and the pen.
        /// </summary>
        private Brush loadingDotBrush;
        private Pen loadingDotPen;
        private bool showingLoadingBar;
        private bool headerBackgroundColorOverrideSet;
        private Color headerBackgroundColorOverride;

        #endregion
    }
}
