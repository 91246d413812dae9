/*
 * Shows an image between a top and a left ruler. The user can zoom it in fixed steps, pan it, or
 * drag a segment to measure a length in pixels, microns, millimetres or inches. The pixel size in
 * microns comes from the current sensor, or else from stored settings. A calibration ratio, stored
 * per sensor under a name-plus-serial key, scales measured lengths. Segment ends are kept in image
 * pixel coordinates and multiplied by the current zoom only when painted. Ruler painting reads the
 * picture box location and zoom index, so every pan or zoom must invalidate the view panel to keep
 * the scales aligned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

using IntraOralCapture;
using BelreTo.Controls;
using BelreTo.Forms;
using BelreTo.Styles;
using MivaToMain.Measurement;
using MivaToNS.Persistence;
using MivaToNS.Settings;
using Units;
using w;

namespace MivaToNS
{
    /// <summary>
    /// Localization runs from the Load handler rather than the constructor, because
    /// InitializeLocalization is called only from RulerView_Load.
    /// </summary>
    public class RulerView : TwForm, ILocalization
    {
        /// <summary>
        /// Режим работы линейки
        /// </summary>
        private enum RulerMode
        {
            /// <summary>
            /// Dragging moves the picture box instead of drawing a segment.
            /// </summary>
            Shift,
            /// <summary>
            /// The drawn segment's length is multiplied by the calibration ratio before it is
            /// shown.
            /// </summary>
            Distance,
            /// <summary>
            /// The segment is shown without the ratio, and releasing the mouse opens the
            /// calibration dialog for that raw length.
            /// </summary>
            Calibration
        }

        /// <summary>
        /// Настройки программы
        /// </summary>
        SettingsXmlStore settings;

        /// <summary>
        /// Класс выбранного цвета
        /// </summary>
        ITwStyle style;

        /// <summary>
        /// Текущий режим линейки
        /// </summary>
        RulerMode rulerMode;

        /// <summary>
        /// Признак перетаскивания мышью
        /// </summary>
        bool isDragging;

        /// <summary>
        /// Точка начала перетаскивания
        /// </summary>
        Point dragStart;

        /// <summary>
        /// Толщина линеек
        /// </summary>
        private const int RulerSize = 20;

        /// <summary>
        /// Tick labels use the 7 pt font and the segment length label uses the 9 pt one; both are
        /// created once in the constructor.
        /// </summary>
        Font rulerFont;
        Font measureFont;

        /// <summary>
        /// Индекс текущего масштаба
        /// </summary>
        int zoomIndex;

        /// <summary>
        /// Доступные масштабы в процентах
        /// </summary>
        List<int> zoomLevels;

        /// <summary>
        /// Допустимые шаги делений линейки
        /// </summary>
        List<float> rulerSteps;

        /// <summary>
        /// Концы измеряемого отрезка
        /// </summary>
        RulerEndpoints endpoints;

        /// <summary>
        /// Единица измерения
        /// </summary>
        MeasureUnit rulerUnit;

        /// <summary>
        /// Размер пикселя в микронах
        /// </summary>
        int pixelSize;

        /// <summary>
        /// Калибровочный коэффициент
        /// </summary>
        float calibrationRatio;

        IContainer components;
        TwPanel imagePanel;
        PictureBox picBox;
        TwPanel viewPanel;
        Label coordinatesCaption;
        Label coordinatesLabel;
        TableLayoutPanel layoutTable;
        Panel statusPanel;
        Label zoomLabel;
        Label zoomCaption;
        Label imageSizeLabel;
        Label imageSizeCaption;
        ToolStrip toolStrip;
        ToolStripButton btnShift;
        ToolStripButton btnDistance;
        ToolStripDropDownButton unitsDropDown;
        ToolStripMenuItem micronItem;
        ToolStripMenuItem millimeterItem;
        ToolStripMenuItem inchItem;
        ToolStripMenuItem pixelItem;
        ToolStripButton btnPixelSize;
        ToolStripButton btnCalibration;
        ToolStripLabel calibrationLabel;

        /// <summary>
        /// The order matters. InitializeComponent must create the controls before handlers are
        /// attached. SetProperties must fix pixelSize before SetImage formats the image size label.
        /// ApplyZoom needs the background image that SetImage assigns.
        /// </summary>
        public RulerView(Image image)
        {
            IsLocalizationEnabled = true;
            InitializeComponent();
            zoomLevels = new List<int> { 10, 25, 50, 75, 100, 150, 200, 300, 400, 800 };
            // Index 4, the 100% entry, so the image first appears at its native size.
            zoomIndex = zoomLevels.IndexOf(100);
            // The list is ascending: GetRulerStep takes the first entry at least as large as its
            // raw step.
            rulerSteps = new List<float> { 0.1f, 0.25f, 0.5f, 1f, 2f, 2.5f, 5f, 10f, 25f, 50f, 100f, 250f, 500f, 1000f, 2500f, 5000f, 10000f };
            rulerFont = new Font(ResourceStrings.bfv(10406), 7f);
            measureFont = new Font(ResourceStrings.bfv(10406), 9f);
            // 18 µm, the bridge's own default, until the sensor or the settings give another.
            pixelSize = 18;
            // These start values match the designer, where btnShift and pixelItem are initially
            // checked.
            rulerMode = RulerMode.Shift;
            rulerUnit = MeasureUnit.Pixel;

            picBox.Paint += picBox_Paint;
            picBox.MouseDown += picBox_MouseDown;
            picBox.MouseMove += picBox_MouseMove;
            picBox.MouseUp += picBox_MouseUp;
            viewPanel.Paint += viewPanel_Paint;
            viewPanel.MouseMove += viewPanel_MouseMove;
            viewPanel.Resize += viewPanel_Resize;

            // If no sensor is reported, pixelSize stays 18 and calibrationRatio stays 0, which the
            // label shows as uncalibrated.
            SetProperties();
            SetImage(image);
            // The false flag sizes the picture box without shifting it toward the cursor, since no
            // wheel event is involved.
            ApplyZoom(zoomIndex, false);
            UpdateCalibrationLabel();
        }

        /// <summary>
        /// Переменная, хранящая состояние работы алгоритма
        /// </summary>
        public bool IsLocalizationEnabled { get; set; }

        /// <summary>
        /// Метод вызова локализатора
        /// </summary>
        public void InitializeLocalization()
        {
            // A fresh settings object is created on each call, so the language applied is whatever
            // is stored at load time.
            settings = SettingsXmlStore.Create();

            if (IsLocalizationEnabled)
                LanguageManager.ApplyLocalization(this, settings.GeneralSection.Language);
        }

        /// <summary>
        /// Инициализация размера пикселя и калибровки по текущему датчику
        /// </summary>
        private void SetProperties()
        {
            // A null sensor returns before both pixel size and calibration, leaving the
            // constructor defaults.
            SensorInfo sensor = SensorBridge.Instance().GetCurrentSensorInfo();
            if (sensor == null)
                return;

            // A positive sensor value wins and is truncated toward zero, e.g. 18.9 becomes 18. The
            // stored setting is consulted only when the sensor reports 0 or less.
            if (sensor.PixelSize > 0d)
                pixelSize = (int)sensor.PixelSize;
            else
                LoadPixelSize(sensor.SensorName, sensor.SerialNumber);

            // Calibration is looked up by sensor name and serial whichever source supplied the
            // pixel size.
            LoadCalibration(sensor.SensorName, sensor.SerialNumber);
        }

        /// <summary>
        /// Отображение состояния калибровки
        /// </summary>
        private void UpdateCalibrationLabel()
        {
            // A ratio of 0 or less counts as uncalibrated and is shown in red. Otherwise the label
            // text is followed by the ratio in black.
            if (calibrationRatio <= 0f)
            {
                calibrationLabel.Text = ResourceStrings.bfv(14202);
                calibrationLabel.ForeColor = Color.Red;
            }
            else
            {
                calibrationLabel.Text = ResourceStrings.bfv(14234) + calibrationRatio;
                calibrationLabel.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Отрисовка изображения
        /// </summary>
        private void picBox_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn until a mouse press creates endpoints, or after calibration or
            // switching to calibration mode clears them.
            if (endpoints != null)
                DrawMeasurement(e);
        }

        /// <summary>
        /// Рисование измеряемого отрезка и подписи с его длиной
        /// </summary>
        private void DrawMeasurement(PaintEventArgs e)
        {
            // The length is measured between image-pixel points, so it does not change with zoom.
            // A click without a drag gives 0 and draws nothing.
            float distance = GetDistance(endpoints.GetStartPoint().X, endpoints.GetStartPoint().Y,
                endpoints.GetEndPoint().X, endpoints.GetEndPoint().Y);
            if (distance <= 0f)
                return;

            // Calibration mode shows the raw length the dialog works from. Other modes apply the
            // ratio, e.g. 200 px with ratio 1.05 becomes 210 px before unit conversion.
            if (rulerMode != RulerMode.Calibration && calibrationRatio > 0f)
                distance *= calibrationRatio;

            Pen linePen = new Pen(Color.Red, 1f);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = InterpolationMode.High;
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;

            int radius = 2;
            // Converts image coordinates to picture box client coordinates, e.g. image point (100,
            // 50) at 200% is drawn at (200, 100).
            float zoom = zoomLevels[zoomIndex] / 100f;
            PointF start = new PointF(endpoints.GetStartPoint().X * zoom, endpoints.GetStartPoint().Y * zoom);
            PointF end = new PointF(endpoints.GetEndPoint().X * zoom, endpoints.GetEndPoint().Y * zoom);

            e.Graphics.DrawLine(linePen, start, end);
            e.Graphics.FillEllipse(Brushes.Red, new RectangleF(start.X - radius, start.Y - radius, radius * 2, radius * 2));
            e.Graphics.FillEllipse(Brushes.Red, new RectangleF(end.X - radius, end.Y - radius, radius * 2, radius * 2));

            // The rounded, ratio-scaled length is converted to the chosen unit, then joined with a
            // separator string and the unit label.
            string text = PixelsToUnit(Math.Round(distance, 2), rulerUnit) + ResourceStrings.bfv(14280) +
                UnitLabelProvider.GetUnitLabel(rulerUnit);
            SizeF textSize = e.Graphics.MeasureString(text, measureFont);

            // The angle in degrees lies between -180 and 180. The length here is on screen, in
            // zoomed pixels, so the label can be centred on the drawn line.
            float angle = (float)(Math.Atan2(end.Y - start.Y, end.X - start.X) * 180d / Math.PI);
            float length = GetDistance(start.X, start.Y, end.X, end.Y);

            // Rotating the whole Graphics about the start point lets the label be placed as if the
            // line were horizontal, with its midpoint at start.X + length / 2.
            Matrix matrix = new Matrix();
            matrix.RotateAt(angle, start);
            e.Graphics.Transform = matrix;

            // The 2 extra pixels make room for a 1 px gray frame around the white text area.
            Bitmap label = new Bitmap((int)textSize.Width + 2, (int)textSize.Height + 2);
            using (Graphics g = Graphics.FromImage(label))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.High;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.CompositingQuality = CompositingQuality.Default;
                g.Clear(Color.Gray);
                g.FillRectangle(Brushes.White, 1f, 1f, label.Width - 2.5f, label.Height - 2.5f);
                g.DrawString(text, measureFont, Brushes.Black, 2f, 2f);
            }

            // Beyond ±90° the rotated label would read upside down. The bitmap is turned 180° and
            // placed 4 px on the other side of the rotated axis, which puts it back on the upper
            // side of the line. Otherwise it sits 22 px above the line.
            if (angle > 90f || angle < -90f)
            {
                label.RotateFlip(RotateFlipType.Rotate180FlipNone);
                e.Graphics.DrawImage(label, new PointF(start.X + length / 2f - textSize.Width / 2f, start.Y + 4f));
            }
            else
            {
                e.Graphics.DrawImage(label, new PointF(start.X + length / 2f - textSize.Width / 2f, start.Y - 22f));
            }

            // Resets the transform so later drawing on this Graphics is not rotated.
            e.Graphics.ResetTransform();
            matrix.Dispose();
            label.Dispose();
            linePen.Dispose();
        }

        /// <summary>
        /// Перевод пикселей в выбранную единицу
        /// </summary>
        private float PixelsToUnit(double px, MeasureUnit unit)
        {
            // Units not listed fall back to raw pixels.
            switch (unit)
            {
                case MeasureUnit.Micron:
                    return PixelsToMicrons(px);
                case MeasureUnit.Pixel:
                    return (float)px;
                case MeasureUnit.Inch:
                    return PixelsToInches(px);
                case MeasureUnit.Milimeter:
                    return PixelsToMillimeters(px);
                default:
                    return (float)px;
            }
        }

        /// <summary>
        /// Перевод пикселей в миллиметры
        /// </summary>
        private float PixelsToMillimeters(double px)
        {
            // Pixels times microns per pixel, divided by 1000, rounded to 2 decimals. For example,
            // 500 px at 18 µm gives 9000 µm, which is 9 mm.
            return (float)Math.Round((float)(px * pixelSize / 1000d), 2);
        }

        /// <summary>
        /// Перевод пикселей в дюймы
        /// </summary>
        private float PixelsToInches(double px)
        {
            // There are 25400 µm to the inch: 500 px at 18 µm is 9000 µm, which is 0.354 in and
            // shows as 0.35.
            return (float)Math.Round((float)(px * pixelSize / 25400d), 2);
        }

        /// <summary>
        /// Перевод пикселей в микроны
        /// </summary>
        private float PixelsToMicrons(double px)
        {
            // Not rounded, unlike the millimetre and inch conversions.
            return (float)(px * pixelSize);
        }

        /// <summary>
        /// Прокрутка колесика мыши над изображением
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Uses the screen cursor position rather than e.Location, because e is relative to the
            // form. The picture box is tested first, then the image panel around it. A wheel over
            // the rulers, toolbar or status bar does not zoom.
            base.OnMouseWheel(e);

            Rectangle bounds = picBox.ClientRectangle;
            if (bounds.Contains(picBox.PointToClient(Cursor.Position)))
            {
                HandleMouseWheel(e);
                return;
            }

            bounds = imagePanel.ClientRectangle;
            if (bounds.Contains(imagePanel.PointToClient(Cursor.Position)))
                HandleMouseWheel(e);
        }

        /// <summary>
        /// Изменение масштаба колесиком мыши
        /// </summary>
        private void HandleMouseWheel(MouseEventArgs e)
        {
            // Mono passes a plain MouseEventArgs.
            HandledMouseEventArgs handled = e as HandledMouseEventArgs;
            // Marking the event handled suppresses the default wheel processing of the control
            // under the cursor.
            if (handled != null)
                handled.Handled = true;

            // One zoom step is taken per event whatever the magnitude. Deltas between -119 and 119
            // change nothing but still repaint the rulers.
            if (e.Delta >= 120)
                ZoomIn();
            else if (e.Delta <= -120)
                ZoomOut();

            viewPanel.Invalidate();
        }

        /// <summary>
        /// Переход к следующему или предыдущему масштабу
        /// </summary>
        private int ChangeZoomIndex(bool zoomIn)
        {
            // Clamped at both ends: zooming in at 800% or out at 10% leaves the index as it is.
            // ApplyZoom then still runs with the same value.
            if (zoomIn)
            {
                if (zoomIndex + 1 < zoomLevels.Count)
                    zoomIndex++;
            }
            else if (zoomIndex > 0)
            {
                zoomIndex--;
            }

            return zoomIndex;
        }

        /// <summary>
        /// Уменьшение масштаба
        /// </summary>
        private void ZoomOut()
        {
            ApplyZoom(ChangeZoomIndex(false), true);
        }

        /// <summary>
        /// Увеличение масштаба
        /// </summary>
        private void ZoomIn()
        {
            ApplyZoom(ChangeZoomIndex(true), true);
        }

        /// <summary>
        /// Применение масштаба к изображению
        /// </summary>
        private void ApplyZoom(int index, bool keepCursor)
        {
            // The zoom label shows the percentage followed by a resource suffix.
            zoomLabel.Text = zoomLevels[index] + ResourceStrings.bfv(14286);

            float zoom = zoomLevels[index] / 100f;
            // The size is computed from the background image, not the current box, so repeated
            // steps do not accumulate rounding.
            SizeF newSize = new SizeF(picBox.BackgroundImage.Size.Width * zoom, picBox.BackgroundImage.Size.Height * zoom);
            // The ratio compares new and old heights. Going from 100% to 150% with a 400 px tall
            // image gives 600 / 400 = 1.5.
            double oldHeight = picBox.Height;
            double ratio = newSize.Height / oldHeight;
            picBox.Size = newSize.ToSize();

            if (keepCursor)
            {
                // Keeps the image point under the cursor fixed. The cursor is read relative to the
                // box's unchanged location, and the box is moved by cursor × (1 − ratio). For
                // example, cursor (200, 100) with ratio 1.5 moves the box by (−100, −50).
                Point cursor = picBox.PointToClient(Cursor.Position);
                Point location = picBox.Location;
                double x = location.X + (cursor.X - cursor.X * ratio);
                double y = location.Y + (cursor.Y - cursor.Y * ratio);
                picBox.Location = new Point((int)x, (int)y);
            }

            // Repaints the rulers, whose spacing and origin depend on the new zoom and location.
            viewPanel.Invalidate();
        }

        /// <summary>
        /// Установка изображения
        /// </summary>
        private void SetImage(Image image)
        {
            // The box starts at native size with Zoom layout, so later resizes by ApplyZoom
            // stretch the image. It is placed 20 px in from the image panel's corner.
            picBox.Size = image.Size;
            picBox.BackgroundImage = image;
            picBox.BackgroundImageLayout = ImageLayout.Zoom;
            picBox.Location = new Point(RulerSize, RulerSize);
            UpdateImageSizeLabel();
        }

        private void viewPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // The view panel repaints on every move so the cursor marks on the rulers follow the
            // mouse.
            viewPanel.Invalidate();
        }

        private void viewPanel_Resize(object sender, EventArgs e)
        {
            // The image panel covers the view panel except the two 20 px ruler bands. Ruler
            // positions are therefore drawn at picture box coordinates plus RulerSize.
            imagePanel.Location = new Point(RulerSize, RulerSize);
            imagePanel.Size = new Size(viewPanel.Size.Width - RulerSize, viewPanel.Height - RulerSize);
        }

        /// <summary>
        /// Рисование линеек
        /// </summary>
        private void viewPanel_Paint(object sender, PaintEventArgs e)
        {
            // Paints a white band behind the top ruler. The corner is drawn first, then both
            // rulers, and the cursor marks last so they appear over the ticks.
            e.Graphics.FillRectangle(Brushes.White, new RectangleF(0f, 0f, viewPanel.Width, RulerSize));
            DrawRulerCorner(e);
            DrawHorizontalRuler(e);
            DrawVerticalRuler(e);
            DrawCursorMarks(e);
        }

        /// <summary>
        /// Отметки положения курсора на линейках и его координаты на изображении
        /// </summary>
        private void DrawCursorMarks(PaintEventArgs e)
        {
            // Draws cursor marks and fills the coordinates label.
            Pen pen = new Pen(Color.OrangeRed, 2f);

            Point cursor = viewPanel.PointToClient(Cursor.Position);
            // The mark on the left ruler is drawn only below the top band, and the mark on the top
            // ruler only to the right of the left band. Both use view panel coordinates.
            float y = cursor.Y - RulerSize;
            if (y >= 0f)
                e.Graphics.DrawLine(pen, 0f, y + RulerSize, RulerSize, y + RulerSize);

            float x = cursor.X;
            if (x >= RulerSize)
                e.Graphics.DrawLine(pen, x, 0f, x, RulerSize);

            // Image coordinates come from the box point scaled by image height over box height.
            // For example, an 800 px tall image shown 400 px tall maps (100, 60) to (200, 120).
            // Points outside the box clear the label.
            Point imagePoint = picBox.PointToClient(Cursor.Position);
            if (imagePoint.X >= 0 && imagePoint.Y > 0 && imagePoint.X <= picBox.Width && imagePoint.Y <= picBox.Height)
            {
                double scale = (double)picBox.BackgroundImage.Height / picBox.Size.Height;
                int imageX = (int)(imagePoint.X * scale);
                int imageY = (int)(imagePoint.Y * scale);
                coordinatesLabel.Text = PixelsToUnit(imageX, rulerUnit) + ResourceStrings.bfv(14292) +
                    PixelsToUnit(imageY, rulerUnit) + ResourceStrings.bfv(14280) + UnitLabelProvider.GetUnitLabel(rulerUnit);
            }
            else
            {
                coordinatesLabel.Text = "";
            }

            pen.Dispose();
        }

        /// <summary>
        /// Рисование горизонтальной линейки
        /// </summary>
        private void DrawHorizontalRuler(PaintEventArgs e)
        {
            Pen pen = new Pen(Color.Gray, 0.5f);

            // The step is in ruler units. The spacing is the screen distance between major ticks:
            // step × pixels per unit × zoom.
            float zoom = zoomLevels[zoomIndex] / 100f;
            float step = GetRulerStep(zoom);
            float spacing = (float)(step * GetPixelsPerUnit(pixelSize) * zoom);
            // Backs up whole spacings from the image origin to at or before the panel's left edge,
            // so the label reaching the image's left edge reads 0. With Location.X 50 and spacing
            // 40, offset is 2, so position starts at −30 with value −2 × step. Ticks fall at −30
            // (skipped), 10 and 50, the last labelled 0.
            int offset = 1 + (int)(picBox.Location.X / spacing);
            float position = picBox.Location.X - offset * spacing;
            float value = 0f - offset * step;
            // Each pass moves the major mark one spacing, the half mark half a spacing and the
            // quarter mark a quarter. Half and quarter ticks therefore form finer series of their
            // own. The loop ends when the slowest series, the quarter marks, passes the panel
            // width.
            float halfPosition = position + spacing / 2f;
            float quarterPosition = position + spacing / 4f;

            // Ticks left of the panel edge are skipped. The +RulerSize shifts every mark past the
            // vertical ruler.
            do
            {
                // Marks left of the panel edge are skipped. Major ticks span the whole 20 px band,
                // half ticks start at y 8 and quarter ticks at y 12.
                if (position >= 0f)
                {
                    e.Graphics.DrawLine(pen, position + RulerSize, RulerSize, position + RulerSize, 0f);
                    e.Graphics.DrawString(Math.Round(value, 2).ToString(), rulerFont, Brushes.Black,
                        new PointF(position + RulerSize + 2f, 0f));
                }

                if (halfPosition >= 0f)
                    e.Graphics.DrawLine(pen, halfPosition + RulerSize, 8f, halfPosition + RulerSize, RulerSize);

                if (quarterPosition >= 0f)
                    e.Graphics.DrawLine(pen, quarterPosition + RulerSize, 12f, quarterPosition + RulerSize, RulerSize);

                position += spacing;
                halfPosition += spacing / 2f;
                quarterPosition += spacing / 4f;
                value += step;
            }
            while (!(quarterPosition > viewPanel.Width));

            pen.Dispose();
        }

        /// <summary>
        /// Рисование вертикальной линейки
        /// </summary>
        private void DrawVerticalRuler(PaintEventArgs e)
        {
            Pen pen = new Pen(Color.Gray, 0.5f);

            // Uses the same step, spacing and backing-up as the top ruler, applied to Location.Y.
            float zoom = zoomLevels[zoomIndex] / 100f;
            float step = GetRulerStep(zoom);
            float spacing = (float)(step * GetPixelsPerUnit(pixelSize) * zoom);
            int offset = 1 + (int)(picBox.Location.Y / spacing);
            float position = picBox.Location.Y - offset * spacing;
            float value = 0f - offset * step;
            float halfPosition = position + spacing / 2f;
            float quarterPosition = position + spacing / 4f;

            do
            {
                if (position >= 0f)
                {
                    e.Graphics.DrawLine(pen, 0f, position + RulerSize, RulerSize, position + RulerSize);

                    // Rotating −90° about a point the text width plus 2 px below the tick makes
                    // the label read bottom to top and end just under its tick.
                    SizeF textSize = e.Graphics.MeasureString(value.ToString(), rulerFont);
                    Matrix matrix = new Matrix();
                    PointF textPoint = new PointF(1f, position + RulerSize + textSize.Width + 2f);
                    matrix.RotateAt(-90f, textPoint);
                    e.Graphics.Transform = matrix;
                    e.Graphics.DrawString(value.ToString(), rulerFont, Brushes.Black, textPoint);
                    e.Graphics.ResetTransform();
                    matrix.Dispose();
                }

                if (halfPosition >= 0f)
                    e.Graphics.DrawLine(pen, 8f, halfPosition + RulerSize, RulerSize, halfPosition + RulerSize);

                if (quarterPosition >= 0f)
                    e.Graphics.DrawLine(pen, 12f, quarterPosition + RulerSize, RulerSize, quarterPosition + RulerSize);

                position += spacing;
                halfPosition += spacing / 2f;
                quarterPosition += spacing / 4f;
                value += step;
            }
            while (!(quarterPosition > viewPanel.Height));

            pen.Dispose();
        }

        /// <summary>
        /// Расчёт шага делений линейки для масштаба
        /// </summary>
        private float GetRulerStep(float zoom)
        {
            // The raw step derives from pixelSize and is halved after rounding, giving a multiple
            // of 0.5, then divided by zoom. For 18 µm: 0.8 × 18 / 10 × 2 = 2.88, rounded to 3,
            // halved to 1.5 at 100%.
            float step = (float)Math.Round(0.8f * pixelSize / 10f * 2f, MidpointRounding.AwayFromZero) / 2f / zoom;

            // Inch divides by 25.4 and Micron multiplies by 1000. The enum's default value
            // multiplies by 100. Any other unit keeps the value.
            if (rulerUnit == MeasureUnit.Inch)
                step /= 25.4f;
            else if (rulerUnit == default(MeasureUnit))
                step *= 100f;
            else if (rulerUnit == MeasureUnit.Micron)
                step *= 1000f;

            float result = step;
            // Snaps up to the first listed step at least as large, e.g. 1.5 becomes 2. A raw step
            // above 10000 is kept as it is.
            foreach (float candidate in rulerSteps)
            {
                if (step > candidate)
                    continue;

                result = candidate;
                break;
            }

            return result;
        }

        /// <summary>
        /// Количество пикселей в единице измерения
        /// </summary>
        private float GetPixelsPerUnit(float pixelSizeInMicrons)
        {
            // Millimetres at 18 µm give 1000 / 18 ≈ 55.6 pixels per mm. Pixels and unlisted units
            // give 1.
            switch (rulerUnit)
            {
                case MeasureUnit.Milimeter:
                    return 1000f / pixelSizeInMicrons;
                case MeasureUnit.Inch:
                    return 25400f / pixelSizeInMicrons;
                case MeasureUnit.Micron:
                    return 1f / pixelSizeInMicrons;
                case MeasureUnit.Pixel:
                    return 1f;
                default:
                    return 1f;
            }
        }

        /// <summary>
        /// Рисование угла линеек с обозначением единицы измерения
        /// </summary>
        private void DrawRulerCorner(PaintEventArgs e)
        {
            // Draws the ruler band borders and centres the unit label in the 20 × 20 corner, where
            // 10 is half of RulerSize. The font is created and disposed on each paint.
            Pen pen = new Pen(Color.Gray, 0.5f);
            Font font = new Font(ResourceStrings.bfv(10406), 7.5f, FontStyle.Regular);
            SizeF textSize = e.Graphics.MeasureString(UnitLabelProvider.GetUnitLabel(rulerUnit), font);
            float width = viewPanel.Width;

            e.Graphics.DrawLine(pen, RulerSize, RulerSize, width + RulerSize, RulerSize);
            e.Graphics.DrawLine(pen, 0f, 0f, width + RulerSize, 0f);
            e.Graphics.DrawLine(pen, RulerSize, 0, RulerSize, RulerSize);
            e.Graphics.DrawLine(pen, 0, RulerSize, RulerSize, RulerSize);

            float textX = 10f - textSize.Width / 2f;
            float textY = 10f - textSize.Height / 2f;
            e.Graphics.DrawString(UnitLabelProvider.GetUnitLabel(rulerUnit), font, Brushes.Black, new PointF(textX, textY));

            pen.Dispose();
            font.Dispose();
        }

        /// <summary>
        /// Отпускание кнопки мыши над изображением
        /// </summary>
        private void picBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the left button ends a drag. In calibration mode the segment just drawn is
            // handed to Calibrate.
            if (e.Button != MouseButtons.Left)
                return;

            isDragging = false;
            this.Cursor = Cursors.Default;
            picBox.Invalidate();

            if (rulerMode == RulerMode.Calibration)
                Calibrate();
        }

        /// <summary>
        /// Перемещение мыши над изображением
        /// </summary>
        private void picBox_MouseMove(object sender, MouseEventArgs e)
        {
            // In measuring modes the end point follows the cursor, and Refresh repaints at once so
            // the line tracks the drag.
            if (isDragging)
            {
                if (rulerMode == RulerMode.Distance || rulerMode == RulerMode.Calibration)
                {
                    endpoints.SetEndPoint(ToImagePoint(picBox.PointToClient(Cursor.Position)));
                    picBox.Refresh();
                }
                else
                {
                    // e.Location is in the box's own coordinates and the box moves with the mouse,
                    // so the new dragStart equals the old one. For example, dragStart (50, 50) and
                    // mouse (55, 48) give dx −5 and dy 2, the box moves by (+5, −2), and dragStart
                    // stays (50, 50).
                    int dx = dragStart.X - e.Location.X;
                    int dy = dragStart.Y - e.Location.Y;
                    picBox.Location = new Point(picBox.Location.X - dx, picBox.Location.Y - dy);
                    dragStart = new Point(e.Location.X + dx, e.Location.Y + dy);
                }
            }

            // Repaints the rulers on every move, dragging or not, so the cursor marks and
            // coordinates stay current.
            viewPanel.Refresh();
        }

        /// <summary>
        /// Расстояние между двумя точками
        /// </summary>
        private float GetDistance(float x1, float y1, float x2, float y2)
        {
            // The Euclidean distance, used both in image pixels and in zoomed screen pixels.
            return (float)Math.Sqrt(Math.Pow(x2 - x1, 2d) + Math.Pow(y2 - y1, 2d));
        }

        /// <summary>
        /// Нажатие кнопки мыши над изображением
        /// </summary>
        private void picBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag.
            if (e.Button != MouseButtons.Left)
                return;

            if (rulerMode == RulerMode.Distance || rulerMode == RulerMode.Calibration)
            {
                // A new segment replaces the previous one. Start and end are both set to the press
                // point, so a press without movement has length 0, which DrawMeasurement and
                // Calibrate skip.
                endpoints = new RulerEndpoints();
                this.Cursor = Cursors.Cross;
                endpoints.SetStartPoint(ToImagePoint(picBox.PointToClient(Cursor.Position)));
                endpoints.SetEndPoint(ToImagePoint(picBox.PointToClient(Cursor.Position)));
            }
            else
            {
                this.Cursor = Cursors.NoMove2D;
            }

            // Recorded in every mode: Shift mode uses it as the grabbed point, measuring modes
            // only need isDragging.
            dragStart = picBox.PointToClient(Cursor.Position);
            isDragging = true;
        }

        /// <summary>
        /// Перевод точки элемента в координаты изображения
        /// </summary>
        private Point ToImagePoint(Point point)
        {
            // The scale is image width over box width. A 1000 px wide image shown 2000 px wide
            // maps (300, 100) to (150, 50), with fractions truncated.
            float scale = (float)picBox.BackgroundImage.Width / picBox.Width;
            return new Point((int)(point.X * scale), (int)(point.Y * scale));
        }

        /// <summary>
        /// Загрузка формы
        /// </summary>
        private void RulerView_Load(object sender, EventArgs e)
        {
            InitializeLocalization();
        }

        /// <summary>
        /// Обновление
        /// </summary>
        private void RulerView_Resize(object sender, EventArgs e)
        {
            viewPanel.Invalidate();
        }

        /// <summary>
        /// Переход в режим измерения расстояния
        /// </summary>
        private void btnDistance_Click(object sender, EventArgs e)
        {
            // Switching to distance mode keeps any segment already drawn. The three buttons are
            // checked exclusively.
            rulerMode = RulerMode.Distance;
            btnDistance.Checked = true;
            btnShift.Checked = false;
            btnCalibration.Checked = false;
        }

        /// <summary>
        /// Переход в режим перемещения изображения
        /// </summary>
        private void btnShift_Click(object sender, EventArgs e)
        {
            // Shift mode also keeps the current segment on screen.
            rulerMode = RulerMode.Shift;
            btnDistance.Checked = false;
            btnShift.Checked = true;
            btnCalibration.Checked = false;
        }

        /// <summary>
        /// Обработчик события, вызываемого после нажатия меню - "Калибровать"
        /// </summary>
        private void btnCalibration_Click(object sender, EventArgs e)
        {
            // Entering calibration clears the old segment so the next drag is measured fresh.
            rulerMode = RulerMode.Calibration;
            btnDistance.Checked = false;
            btnShift.Checked = false;
            btnCalibration.Checked = true;
            endpoints = null;
            viewPanel.Invalidate();
            picBox.Invalidate();
        }

        /// <summary>
        /// Открытие формы для настройки размера пикселя
        /// </summary>
        private void btnPixelSize_Click(object sender, EventArgs e)
        {
            MeasurementUnitDialog dialog = new MeasurementUnitDialog();
            dialog.PixelSize = pixelSize;
            // A pixel size of zero or less is ignored, as LoadPixelSize ignores a stored one; it
            // would make the ruler step infinite.
            if (dialog.ShowDialog() != DialogResult.OK || dialog.PixelSize <= 0)
                return;

            // On OK the button text is updated, the rulers and segment repaint, and the size label
            // is refreshed. The value is stored as the single global pixel size, not per sensor.
            pixelSize = dialog.PixelSize;
            btnPixelSize.Text = ResourceStrings.bfv(14152) + pixelSize + ResourceStrings.bfv(14192);
            viewPanel.Invalidate();
            picBox.Invalidate();
            UpdateImageSizeLabel();
            SavePixelSize(pixelSize);
        }

        /// <summary>
        /// Установка единицы измерения
        /// </summary>
        private void SetUnit(MeasureUnit unit)
        {
            // Every item is unchecked first so exactly one of the four listed units ends up
            // checked. Any other unit leaves none checked.
            pixelItem.Checked = false;
            inchItem.Checked = false;
            millimeterItem.Checked = false;
            micronItem.Checked = false;

            switch (unit)
            {
                case MeasureUnit.Pixel:
                    pixelItem.Checked = true;
                    break;
                case MeasureUnit.Micron:
                    micronItem.Checked = true;
                    break;
                case MeasureUnit.Milimeter:
                    millimeterItem.Checked = true;
                    break;
                case MeasureUnit.Inch:
                    inchItem.Checked = true;
                    break;
            }

            rulerUnit = unit;
            viewPanel.Invalidate();
            picBox.Invalidate();
            UpdateImageSizeLabel();
        }

        /// <summary>
        /// Отображение размера изображения в выбранных единицах
        /// </summary>
        private void UpdateImageSizeLabel()
        {
            // The label is left unchanged before an image is set.
            if (picBox.BackgroundImage == null)
                return;

            imageSizeLabel.Text = PixelsToUnit(picBox.BackgroundImage.Width, rulerUnit) + ResourceStrings.bfv(14300) +
                PixelsToUnit(picBox.BackgroundImage.Height, rulerUnit) + ResourceStrings.bfv(14280) +
                UnitLabelProvider.GetUnitLabel(rulerUnit);
        }

        /// <summary>
        /// Обработчик события, вызываемого после нажатия меню "Пиксели"
        /// </summary>
        private void pixelItem_Click(object sender, EventArgs e)
        {
            SetUnit(MeasureUnit.Pixel);
        }

        /// <summary>
        /// Обработчик события, вызываемого после нажатия меню "Дюймы"
        /// </summary>
        private void inchItem_Click(object sender, EventArgs e)
        {
            SetUnit(MeasureUnit.Inch);
        }

        /// <summary>
        /// Обработчик события, вызываемого после нажатия меню "Миллиметры"
        /// </summary>
        private void millimeterItem_Click(object sender, EventArgs e)
        {
            SetUnit(MeasureUnit.Milimeter);
        }

        /// <summary>
        /// Обработчик события, вызываемого после нажатия меню "Микроны"
        /// </summary>
        private void micronItem_Click(object sender, EventArgs e)
        {
            SetUnit(MeasureUnit.Micron);
        }

        /// <summary>
        /// Калибровка по измеренному отрезку
        /// </summary>
        private void Calibrate()
        {
            // Uses the raw image-pixel length, without the current ratio, converted to the chosen
            // unit for the dialog.
            float distance = GetDistance(endpoints.GetStartPoint().X, endpoints.GetStartPoint().Y,
                endpoints.GetEndPoint().X, endpoints.GetEndPoint().Y);
            // A click without a drag has no length to calibrate against.
            if (distance <= 0f)
                return;
            float reportedDistance = PixelsToUnit(Math.Round(distance, 2), rulerUnit);

            CalibrateDialog dialog = new CalibrateDialog();
            dialog.ReportedDistance = reportedDistance;
            dialog.Unit = rulerUnit;
            // Cancelling keeps the segment and the previous ratio.
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            // On OK the segment is cleared, the new ratio is taken and saved, and the label is
            // updated.
            endpoints = null;
            calibrationRatio = dialog.CalibrationRatio;
            viewPanel.Invalidate();
            picBox.Invalidate();
            SaveCalibration(calibrationRatio);
            UpdateCalibrationLabel();
        }

        /// <summary>
        /// Сохранение размера пикселя в настройках
        /// </summary>
        private void SavePixelSize(int value)
        {
            // A fresh settings object is written. The form's own settings field is not updated.
            SettingsXmlStore store = SettingsXmlStore.Create();
            store.XRaySection.PixelSize = value;
            store.SaveSettings();
        }

        /// <summary>
        /// Загрузка размера пикселя из настроек
        /// </summary>
        private void LoadPixelSize(string sensorName, string serialNumber)
        {
            // Reads the one stored pixel size. A value of 0 or less leaves the current pixelSize.
            SettingsXmlStore store = SettingsXmlStore.Create();
            if (store.XRaySection.PixelSize > 0)
                pixelSize = store.XRaySection.PixelSize;
        }

        /// <summary>
        /// Сохранение калибровки для текущего датчика
        /// </summary>
        private void SaveCalibration(float ratio)
        {
            // Without a current sensor nothing is saved, though the ratio still applies for this
            // session.
            SensorInfo sensor = SensorBridge.Instance().GetCurrentSensorInfo();
            if (sensor == null)
                return;

            SettingsXmlStore store = SettingsXmlStore.Create();
            // The key joins sensor name and serial with a resource separator. The same composition
            // is used in LoadCalibration.
            string key = sensor.SensorName + ResourceStrings.bfv(8944) + sensor.SerialNumber;
            // Overwrites an existing entry or adds a new one, so each key holds one ratio. It is
            // written with the current culture, as float.TryParse reads it.
            if (store.XRaySection.SensorCalibrations.ContainsKey(key))
                store.XRaySection.SensorCalibrations[key] = ratio.ToString();
            else
                store.XRaySection.SensorCalibrations.Add(key, ratio.ToString());

            store.SaveSettings();
        }

        /// <summary>
        /// Загрузка калибровки для датчика
        /// </summary>
        private void LoadCalibration(string sensorName, string serialNumber)
        {
            // With a null or empty dictionary, calibrationRatio keeps its value, 0 at
            // construction.
            SettingsXmlStore store = SettingsXmlStore.Create();
            if (store.XRaySection.SensorCalibrations == null || store.XRaySection.SensorCalibrations.Count <= 0)
                return;

            // A linear scan for an exact, case-sensitive match. Only the first match is read.
            foreach (string key in store.XRaySection.SensorCalibrations.Keys)
            {
                if (key.Equals(sensorName + ResourceStrings.bfv(8944) + serialNumber))
                {
                    // A value that does not parse sets calibrationRatio to 0, which the label
                    // treats as uncalibrated.
                    float.TryParse(store.XRaySection.SensorCalibrations[key], out calibrationRatio);
                    return;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout is a three-row table: a 25 px toolbar, the view panel filling the middle, and
        /// a 25 px status bar. Control names and texts come from numbered resource strings.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RulerView));
            this.imagePanel = new TwPanel();
            this.picBox = new PictureBox();
            this.viewPanel = new TwPanel();
            this.coordinatesCaption = new Label();
            this.coordinatesLabel = new Label();
            this.layoutTable = new TableLayoutPanel();
            this.statusPanel = new Panel();
            this.imageSizeLabel = new Label();
            this.imageSizeCaption = new Label();
            this.zoomLabel = new Label();
            this.zoomCaption = new Label();
            this.toolStrip = new ToolStrip();
            this.btnShift = new ToolStripButton();
            this.btnDistance = new ToolStripButton();
            this.unitsDropDown = new ToolStripDropDownButton();
            this.micronItem = new ToolStripMenuItem();
            this.millimeterItem = new ToolStripMenuItem();
            this.inchItem = new ToolStripMenuItem();
            this.pixelItem = new ToolStripMenuItem();
            this.btnPixelSize = new ToolStripButton();
            this.btnCalibration = new ToolStripButton();
            this.calibrationLabel = new ToolStripLabel();
            this.ContainterForm.SuspendLayout();
            this.imagePanel.SuspendLayout();
            ((ISupportInitialize)this.picBox).BeginInit();
            this.viewPanel.SuspendLayout();
            this.layoutTable.SuspendLayout();
            this.statusPanel.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainterForm
            // 
            this.ContainterForm.Controls.Add(this.layoutTable);
            this.ContainterForm.Size = new Size(1022, 766);
            // 
            // imagePanel
            // 
            this.imagePanel.BackColor = Color.LightGray;
            this.imagePanel.Controls.Add(this.picBox);
            this.imagePanel.Location = new Point(22, 20);
            this.imagePanel.Name = ResourceStrings.bfv(14310);
            this.imagePanel.Size = new Size(985, 651);
            this.imagePanel.TabIndex = 4;
            // 
            // picBox
            // 
            this.picBox.BackColor = Color.Black;
            this.picBox.BackgroundImageLayout = ImageLayout.None;
            this.picBox.InitialImage = (Image)resources.GetObject(ResourceStrings.bfv(14334));
            this.picBox.Location = new Point(84, 17);
            this.picBox.Name = ResourceStrings.bfv(14388);
            this.picBox.Size = new Size(362, 345);
            this.picBox.TabIndex = 0;
            this.picBox.TabStop = false;
            // 
            // viewPanel
            // 
            this.viewPanel.BackColor = Color.White;
            this.viewPanel.Controls.Add(this.imagePanel);
            this.viewPanel.Dock = DockStyle.Fill;
            this.viewPanel.Location = new Point(0, 25);
            this.viewPanel.Margin = new Padding(0);
            this.viewPanel.Name = ResourceStrings.bfv(14416);
            this.viewPanel.Size = new Size(1022, 716);
            this.viewPanel.TabIndex = 5;
            // 
            // coordinatesCaption
            // 
            this.coordinatesCaption.AutoSize = true;
            this.coordinatesCaption.Location = new Point(-1, 3);
            this.coordinatesCaption.Name = ResourceStrings.bfv(14440);
            this.coordinatesCaption.Size = new Size(47, 13);
            this.coordinatesCaption.TabIndex = 6;
            this.coordinatesCaption.Text = ResourceStrings.bfv(14456);
            // 
            // coordinatesLabel
            // 
            this.coordinatesLabel.AutoSize = true;
            this.coordinatesLabel.Location = new Point(52, 3);
            this.coordinatesLabel.Name = ResourceStrings.bfv(14478);
            this.coordinatesLabel.Size = new Size(60, 13);
            this.coordinatesLabel.TabIndex = 7;
            this.coordinatesLabel.Text = ResourceStrings.bfv(14508);
            // 
            // layoutTable
            // 
            this.layoutTable.ColumnCount = 1;
            this.layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.layoutTable.Controls.Add(this.statusPanel, 0, 2);
            this.layoutTable.Controls.Add(this.viewPanel, 0, 1);
            this.layoutTable.Controls.Add(this.toolStrip, 0, 0);
            this.layoutTable.Dock = DockStyle.Fill;
            this.layoutTable.Location = new Point(0, 0);
            this.layoutTable.Margin = new Padding(0);
            this.layoutTable.Name = ResourceStrings.bfv(14532);
            this.layoutTable.RowCount = 3;
            this.layoutTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
            this.layoutTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.layoutTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
            this.layoutTable.Size = new Size(1022, 766);
            this.layoutTable.TabIndex = 8;
            // 
            // statusPanel
            // 
            this.statusPanel.Controls.Add(this.imageSizeLabel);
            this.statusPanel.Controls.Add(this.imageSizeCaption);
            this.statusPanel.Controls.Add(this.zoomLabel);
            this.statusPanel.Controls.Add(this.zoomCaption);
            this.statusPanel.Controls.Add(this.coordinatesCaption);
            this.statusPanel.Controls.Add(this.coordinatesLabel);
            this.statusPanel.Location = new Point(3, 744);
            this.statusPanel.Name = ResourceStrings.bfv(14570);
            this.statusPanel.Size = new Size(1016, 19);
            this.statusPanel.TabIndex = 6;
            // 
            // imageSizeLabel
            // 
            this.imageSizeLabel.AutoSize = true;
            this.imageSizeLabel.Location = new Point(398, 3);
            this.imageSizeLabel.Name = ResourceStrings.bfv(14586);
            this.imageSizeLabel.Size = new Size(0, 13);
            this.imageSizeLabel.TabIndex = 11;
            // 
            // imageSizeCaption
            // 
            this.imageSizeCaption.AutoSize = true;
            this.imageSizeCaption.Location = new Point(330, 3);
            this.imageSizeCaption.Name = ResourceStrings.bfv(14622);
            this.imageSizeCaption.Size = new Size(66, 13);
            this.imageSizeCaption.TabIndex = 10;
            this.imageSizeCaption.Text = ResourceStrings.bfv(14638);
            // 
            // zoomLabel
            // 
            this.zoomLabel.AutoSize = true;
            this.zoomLabel.Location = new Point(217, 3);
            this.zoomLabel.Name = ResourceStrings.bfv(14670);
            this.zoomLabel.Size = new Size(33, 13);
            this.zoomLabel.TabIndex = 9;
            this.zoomLabel.Text = ResourceStrings.bfv(14692);
            // 
            // zoomCaption
            // 
            this.zoomCaption.AutoSize = true;
            this.zoomCaption.Location = new Point(174, 3);
            this.zoomCaption.Name = ResourceStrings.bfv(14704);
            this.zoomCaption.Size = new Size(37, 13);
            this.zoomCaption.TabIndex = 8;
            this.zoomCaption.Text = ResourceStrings.bfv(14720);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.btnShift,
                this.btnDistance,
                this.unitsDropDown,
                this.btnPixelSize,
                this.btnCalibration,
                this.calibrationLabel});
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = ResourceStrings.bfv(14734);
            this.toolStrip.Size = new Size(1022, 25);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 7;
            this.toolStrip.Text = ResourceStrings.bfv(14734);
            // 
            // btnShift
            // 
            this.btnShift.Checked = true;
            this.btnShift.CheckState = CheckState.Checked;
            this.btnShift.Image = (Image)resources.GetObject(ResourceStrings.bfv(14758));
            this.btnShift.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnShift.ImageTransparentColor = Color.Magenta;
            this.btnShift.Name = ResourceStrings.bfv(14810);
            this.btnShift.Size = new Size(47, 22);
            this.btnShift.Text = ResourceStrings.bfv(14850);
            this.btnShift.Click += new EventHandler(this.btnShift_Click);
            // 
            // btnDistance
            // 
            this.btnDistance.Image = (Image)resources.GetObject(ResourceStrings.bfv(14860));
            this.btnDistance.ImageTransparentColor = Color.Magenta;
            this.btnDistance.Name = ResourceStrings.bfv(14920);
            this.btnDistance.Size = new Size(72, 22);
            this.btnDistance.Text = ResourceStrings.bfv(14968);
            this.btnDistance.Click += new EventHandler(this.btnDistance_Click);
            // 
            // unitsDropDown
            // 
            this.unitsDropDown.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.unitsDropDown.DropDownItems.AddRange(new ToolStripItem[] {
                this.micronItem,
                this.millimeterItem,
                this.inchItem,
                this.pixelItem});
            this.unitsDropDown.Image = (Image)resources.GetObject(ResourceStrings.bfv(14986));
            this.unitsDropDown.ImageTransparentColor = Color.Magenta;
            this.unitsDropDown.Name = ResourceStrings.bfv(15050);
            this.unitsDropDown.Size = new Size(93, 22);
            this.unitsDropDown.Text = ResourceStrings.bfv(15102);
            this.unitsDropDown.TextAlign = ContentAlignment.MiddleLeft;
            this.unitsDropDown.TextImageRelation = TextImageRelation.TextBeforeImage;
            // 
            // micronItem
            // 
            this.micronItem.Name = ResourceStrings.bfv(15132);
            this.micronItem.Size = new Size(125, 22);
            this.micronItem.Text = ResourceStrings.bfv(15182);
            this.micronItem.Click += new EventHandler(this.micronItem_Click);
            // 
            // millimeterItem
            // 
            this.millimeterItem.Name = ResourceStrings.bfv(15198);
            this.millimeterItem.Size = new Size(125, 22);
            this.millimeterItem.Text = ResourceStrings.bfv(15254);
            this.millimeterItem.Click += new EventHandler(this.millimeterItem_Click);
            // 
            // inchItem
            // 
            this.inchItem.Name = ResourceStrings.bfv(15276);
            this.inchItem.Size = new Size(125, 22);
            this.inchItem.Text = ResourceStrings.bfv(15322);
            this.inchItem.Click += new EventHandler(this.inchItem_Click);
            // 
            // pixelItem
            // 
            this.pixelItem.Checked = true;
            this.pixelItem.CheckState = CheckState.Checked;
            this.pixelItem.Name = ResourceStrings.bfv(15334);
            this.pixelItem.Size = new Size(125, 22);
            this.pixelItem.Text = ResourceStrings.bfv(15382);
            this.pixelItem.Click += new EventHandler(this.pixelItem_Click);
            // 
            // btnPixelSize
            // 
            this.btnPixelSize.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnPixelSize.Image = (Image)resources.GetObject(ResourceStrings.bfv(15396));
            this.btnPixelSize.ImageTransparentColor = Color.Magenta;
            this.btnPixelSize.Name = ResourceStrings.bfv(15460);
            this.btnPixelSize.Size = new Size(124, 22);
            this.btnPixelSize.Text = ResourceStrings.bfv(15512);
            this.btnPixelSize.Click += new EventHandler(this.btnPixelSize_Click);
            // 
            // btnCalibration
            // 
            this.btnCalibration.Image = (Image)resources.GetObject(ResourceStrings.bfv(15560));
            this.btnCalibration.ImageTransparentColor = Color.Magenta;
            this.btnCalibration.Name = ResourceStrings.bfv(15624);
            this.btnCalibration.Size = new Size(74, 22);
            this.btnCalibration.Text = ResourceStrings.bfv(15676);
            this.btnCalibration.Click += new EventHandler(this.btnCalibration_Click);
            // 
            // calibrationLabel
            // 
            this.calibrationLabel.ForeColor = Color.Red;
            this.calibrationLabel.Name = ResourceStrings.bfv(15698);
            this.calibrationLabel.Size = new Size(82, 22);
            this.calibrationLabel.Text = ResourceStrings.bfv(15752);
            // 
            // RulerView
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1024, 800);
            this.MaximizeBox = true;
            this.MaximumSize = new Size(0, 0);
            this.MinimizeBox = true;
            this.Name = ResourceStrings.bfv(15784);
            this.ShowIcon = false;
            this.Text = ResourceStrings.bfv(15806);
            this.Load += new EventHandler(this.RulerView_Load);
            this.Resize += new EventHandler(this.RulerView_Resize);
            this.ContainterForm.ResumeLayout(false);
            this.imagePanel.ResumeLayout(false);
            ((ISupportInitialize)this.picBox).EndInit();
            this.viewPanel.ResumeLayout(false);
            this.layoutTable.ResumeLayout(false);
            this.layoutTable.PerformLayout();
            this.statusPanel.ResumeLayout(false);
            this.statusPanel.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Концы измеряемого отрезка в координатах изображения
        /// </summary>
        private class RulerEndpoints
        {
            /// <summary>
            /// Both points are in image pixel coordinates, unzoomed, as produced by ToImagePoint.
            /// </summary>
            private Point startPoint;
            private Point endPoint;

            public Point GetStartPoint()
            {
                return startPoint;
            }

            internal void SetStartPoint(Point point)
            {
                startPoint = point;
            }

            public Point GetEndPoint()
            {
                return endPoint;
            }

            internal void SetEndPoint(Point point)
            {
                endPoint = point;
            }
        }
    }
}
