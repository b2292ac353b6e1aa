// Small working replacement for the ColorSelector colour picker: a swatch of its Value; a click
// opens a colour dialog, and OK sets Value and raises Click.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ColorSelector
{
    public enum PickerModes
    {
        Palette
    }

    public class ColorPickerEventArgs : EventArgs
    {
    }

    public class ColorPicker : Control
    {
        private Color _value = Color.Black;

        public PickerModes Mode { get; set; }

        public Color Value
        {
            get { return _value; }
            set
            {
                _value = value;
                Invalidate();
            }
        }

        public new event EventHandler<ColorPickerEventArgs> Click;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (var brush = new SolidBrush(_value))
            {
                var swatch = new Rectangle(2, 2, Width - 5, Height - 5);
                e.Graphics.FillRectangle(brush, swatch);
                e.Graphics.DrawRectangle(Pens.Gray, swatch);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            using (var dialog = new ColorDialog { Color = _value })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Value = dialog.Color;
                    Click?.Invoke(this, new ColorPickerEventArgs());
                }
            }
        }
    }
}
