/// <summary>
/// A panel that ORs an extra extended window style bit into its creation parameters and never
/// paints a background.
/// </summary>
public class TransparentPanel : System.Windows.Forms.Panel
{
    protected override System.Windows.Forms.CreateParams CreateParams
    {
        get
        {
            System.Windows.Forms.CreateParams cp = base.CreateParams;
            cp.ExStyle = cp.ExStyle | 0x20;

            return cp;
        }
    }

    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
    {
        //Just don't draw the Background
    }
}
