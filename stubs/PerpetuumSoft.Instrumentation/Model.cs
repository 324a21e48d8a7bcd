// Stand-in for the PerpetuumSoft Instrumentation gauge library, a commercial renderer that no
// package registry serves. It holds only the members the instruments call: an instrument read from
// a small XML stream (tags named after the types below, coordinates on the unzoomed 200 x 200
// face), drawn plainly by IndicatorWidget.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PerpetuumSoft.Framework.Model
{
    public delegate void PropertyEventHandler(object sender, EventArgs e);
}

namespace PerpetuumSoft.Instrumentation.Model
{
    using PerpetuumSoft.Framework.Model;

    public class Element
    {
        internal readonly List<Element> Elements = new List<Element>();

        internal Element Parent;

        internal RectangleF Bounds;

        public string Name { get; set; }

        internal virtual string Text => Name;

        internal static Element Load(XElement node)
        {
            Element element;
            switch (node.Name.LocalName)
            {
                case "Instrument": element = new Instrument(); break;
                case "Group": element = new Group { Visible = (bool?)node.Attribute("Visible") ?? true }; break;
                case "Slider": element = new Slider { Value = (double?)node.Attribute("Value") ?? 0 }; break;
                case "Scale": element = new Scale { Maximum = (double?)node.Attribute("Maximum") ?? 0 }; break;
                case "Joint":
                    float[] center = Numbers(node, "Center");
                    element = new Joint { Center = new PointF(center[0], center[1]), Radius = (double)node.Attribute("Radius") };
                    break;
                default: element = new Element(); break;
            }
            element.Name = (string)node.Attribute("Name");
            float[] bounds = Numbers(node, "Bounds");
            if (bounds != null)
            {
                element.Bounds = new RectangleF(bounds[0], bounds[1], bounds[2], bounds[3]);
            }
            foreach (XElement child in node.Elements())
            {
                Element loaded = Load(child);
                loaded.Parent = element;
                element.Elements.Add(loaded);
            }
            return element;
        }

        private static float[] Numbers(XElement node, string attribute)
        {
            return ((string)node.Attribute(attribute))?.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }

        internal IEnumerable<Element> Descendants()
        {
            return this.Elements.SelectMany(child => new[] { child }.Concat(child.Descendants()));
        }

        // A hidden group hides all that it holds.
        internal bool Shown => !(this is Group group) || group.Visible;

        internal virtual bool Contains(PointF point) => this.Bounds.Contains(point);

        // The innermost shown element under the point, later elements lying over earlier ones.
        internal Element HitTest(PointF point)
        {
            if (!this.Shown)
            {
                return null;
            }
            for (int i = this.Elements.Count - 1; i >= 0; i--)
            {
                Element hit = this.Elements[i].HitTest(point);
                if (hit != null)
                {
                    return hit;
                }
            }
            return this.Contains(point) ? this : null;
        }

        internal void Paint(Graphics graphics, Font font)
        {
            if (!this.Shown)
            {
                return;
            }
            this.Draw(graphics, font);
            foreach (Element child in this.Elements)
            {
                child.Paint(graphics, font);
            }
        }

        internal virtual void Draw(Graphics graphics, Font font)
        {
            if (!this.Bounds.IsEmpty)
            {
                graphics.DrawRectangle(Pens.White, this.Bounds.X, this.Bounds.Y, this.Bounds.Width, this.Bounds.Height);
                graphics.DrawString(this.Text, font, Brushes.White, this.Bounds);
            }
        }

        // Asks the widget showing this element's instrument to draw it again.
        protected void Changed()
        {
            Element root = this;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            (root as Instrument)?.Recalculate();
        }
    }

    public class Instrument : Element
    {
        internal Action Redraw;

        public Element GetObject(string name)
        {
            return this.Descendants().FirstOrDefault(element => element.Name == name);
        }

        public void Recalculate()
        {
            this.Redraw?.Invoke();
        }
    }

    public class Group : Element
    {
        private bool visible = true;

        public bool Visible
        {
            get => this.visible;
            set
            {
                this.visible = value;
                this.Changed();
            }
        }
    }

    public class Slider : Element
    {
        private double value;

        public event PropertyEventHandler ValueChanged;

        public double Value
        {
            get => this.value;
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    this.ValueChanged?.Invoke(this, EventArgs.Empty);
                    this.Changed();
                }
            }
        }

        internal override string Text => this.Value.ToString();
    }

    public class Scale : Element
    {
        public double Maximum { get; set; }
    }

    public class Joint : Element
    {
        internal PointF Center;

        public double Radius { get; set; }

        internal override bool Contains(PointF point)
        {
            double x = point.X - this.Center.X, y = point.Y - this.Center.Y;
            return x * x + y * y <= this.Radius * this.Radius;
        }

        internal override void Draw(Graphics graphics, Font font)
        {
            float radius = (float)this.Radius;
            graphics.DrawEllipse(Pens.White, this.Center.X - radius, this.Center.Y - radius, 2 * radius, 2 * radius);
            graphics.DrawString(this.Name, font, Brushes.White, this.Center.X - radius / 2, this.Center.Y - 6);
        }
    }
}
