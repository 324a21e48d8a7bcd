// Stand-in for the PerpetuumSoft Instrumentation gauge control (see Model.cs): draws each shown
// element plainly, scaled by ZoomScale, finds the element under a point, and turns a knob when a
// Joint is dragged.
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PerpetuumSoft.Instrumentation.Model;

namespace PerpetuumSoft.Instrumentation.Windows.Forms
{
    public class IndicatorWidget : UserControl
    {
        private string instrumentationStream;

        private double zoomScale = 1.0;

        // the slider of the Joint being dragged, and the x where its last step was taken
        private Slider turnedSlider;

        private int turnedX;

        public IndicatorWidget()
        {
            this.DoubleBuffered = true;
        }

        public Instrument Instrument { get; private set; } = new Instrument();

        public string InstrumentationStream
        {
            get => this.instrumentationStream;
            set
            {
                this.instrumentationStream = value;
                this.Instrument = (Instrument)Element.Load(XElement.Parse(value));
                this.Instrument.Redraw = this.Invalidate;
                this.Invalidate();
            }
        }

        public double ZoomScale
        {
            get => this.zoomScale;
            set
            {
                this.zoomScale = value;
                this.Invalidate();
            }
        }

        public bool HideFocusRectangle { get; set; }

        public double Maximum { get; set; }

        public double Minimum { get; set; }

        /// <summary>
        /// The innermost shown element under the point (widget pixels), else the Instrument.
        /// </summary>
        public Element GetElementAt(int x, int y)
        {
            return this.Instrument.HitTest(new System.Drawing.PointF((float)(x / this.zoomScale), (float)(y / this.zoomScale))) ?? this.Instrument;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.ScaleTransform((float)this.zoomScale, (float)this.zoomScale);
            this.Instrument.Paint(e.Graphics, this.Font);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.GetElementAt(e.X, e.Y) is Joint joint)
            {
                this.turnedSlider = joint.Descendants().OfType<Slider>().FirstOrDefault();
                this.turnedX = e.X;
            }
            base.OnMouseDown(e);
        }

        // One step per 10 px of horizontal movement, within 0 and the Maximum of the Scale around
        // the slider: past the Maximum it goes to 0, below 0 to the Maximum.
        protected override void OnMouseMove(MouseEventArgs e)
        {
            while (this.turnedSlider != null && System.Math.Abs(e.X - this.turnedX) >= 10)
            {
                int step = e.X > this.turnedX ? 1 : -1;
                this.turnedX += 10 * step;
                Element scale = this.turnedSlider.Parent;
                while (!(scale is Scale))
                {
                    scale = scale.Parent;
                }
                double maximum = ((Scale)scale).Maximum;
                double value = this.turnedSlider.Value + step;
                this.turnedSlider.Value = value > maximum ? 0 : value < 0 ? maximum : value;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.turnedSlider = null;
            base.OnMouseUp(e);
        }
    }
}
