namespace Controls
{
    /// <summary>
    /// Panel drawn with a raised, double border, added through an extended window style when the
    /// window handle is created.
    /// </summary>
    public class RaisedPanel : System.Windows.Forms.Panel
    {
        const int WS_EX_DLGMODALFRAME = 0x0001;
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams Params = base.CreateParams;
                Params.ExStyle |= WS_EX_DLGMODALFRAME;
                return Params;
            }
        }

        private System.ComponentModel.IContainer components = null;

        public RaisedPanel()
        {
            InitializeComponent();
        }

        #region Designer
        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Panel and 
        /// its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        ///  true to release both managed and unmanaged resources; false 
        ///  to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container only on an explicit Dispose, not from the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
