/*
 * A WinForms user control that draws a grid from Columns and Rows: a header strip of RaisedPanel
 * labels above a scrolling FlowLayoutPanel that holds one cell control per value, with a flow
 * break ending each row. Callers fill Columns and Rows, optionally assign the three callback
 * delegates, and then call DataBind, which disposes every child control and rebuilds the grid.
 * Each cell's control type comes from its column: Label, ComboBox, CheckBox or ColorPicker. The
 * interactive cells carry a "row;column" Tag, which their event handlers parse to report which
 * cell changed.
 */
using ColorSelector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TwitterInAnApp;
using TwitterInAnApp.Extensions;

namespace Controls
{
    public class CheckableTableControl : UserControl
    {
        /// <summary>
        /// The header strip's height is subtracted when the resize handler sizes flowControls.
        /// </summary>
        FlowLayoutPanel flowHeader;
        FlowLayoutPanel flowControls;
        /// <summary>
        /// Both lists must be set before DataBind, because RenderHeaders and RenderRows enumerate
        /// them without null checks.
        /// </summary>
        List<CheckTableColumn> columns;
        List<CheckTableRow> rows;
        /// <summary>
        /// The callbacks are plain delegate fields, not events, so assigning one replaces any
        /// earlier handler. A null field means no notification is sent.
        /// </summary>
        ColumnCheckEvent checkChangedHandler;
        DropdownSelectedIndexChanged selectedIndexChangedHandler;
        ColorSelectionChanged colorSelectionChangedHandler;
        public List<CheckTableColumn> Columns { get => columns; set => columns = value; }
        public List<CheckTableRow> Rows { get => rows; set => rows = value; }
        public ColumnCheckEvent OnCheckChanged { get => checkChangedHandler; set => checkChangedHandler = value; }
        public DropdownSelectedIndexChanged OnSelectedIndexChanged { get => selectedIndexChangedHandler; set => selectedIndexChangedHandler = value; }
        public ColorSelectionChanged OnColorSelectionChanged { get => colorSelectionChangedHandler; set => colorSelectionChangedHandler = value; }

        public CheckableTableControl()
        {
            InitializeComponent();

            Resize += CheckableTableControl_Resize;
        }

        void CheckableTableControl_Resize(object sender, EventArgs e)
        {
            // Keeps the body filling the space below the header, with one pixel spare. For
            // example, a 150 px control with a 28 px header gives a 121 px body.
            this.flowControls.Height = this.Height - this.flowHeader.Height - 1;
        }

        public void DataBind()
        {
            // ToList takes a snapshot first, because disposing a child removes it from the
            // Controls collection that would otherwise be enumerated.
            foreach (Control f in this.flowControls.Controls.Cast<Control>().ToList()) 
                f.Dispose();

            this.flowControls.Controls.Clear();

            foreach (Control f in this.flowHeader.Controls.Cast<Control>().ToList())
                f.Dispose();

            this.flowHeader.Controls.Clear();

            RenderHeaders();
            RenderRows();
        }

        void RenderHeaders()
        {
            RaisedPanel panel = null;
            int i = 0;

            // Header order follows Index, while RenderRows looks cells up by list position, so
            // headers and cells line up only when each Index equals its list position.
            foreach (CheckTableColumn column in Columns.OrderBy(column => column.Index))
            {
                i++;

                panel = new RaisedPanel();
                panel.Padding = new Padding(0);
                panel.Margin = new Padding(0);
                panel.BackColor = System.Drawing.SystemColors.Control;
                panel.Padding = new Padding(0);
                
                // A column with no DefaultWidth gets 100 pixels, the same fallback the row cells
                // use.
                panel.Width = column.DefaultWidth ?? 100;
                
                Label h = new Label();
                                
                h.Text = column.HeaderText;
                h.AutoSize = false;
                h.BackColor = System.Drawing.SystemColors.Control;
                h.ForeColor = this.ForeColor;
                h.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                h.Width = panel.Width;
                panel.Controls.Add(h);

                panel.Height = h.Height;

                flowHeader.Controls.Add(panel);
            }

            // panel holds the last header added, so the flow break follows the final column. It
            // stays null when Columns is empty.
            if (panel != null)
            {
                flowHeader.SetFlowBreak(panel, true);
            }
        }

        void RenderRows()
        {
            // This unused Label only supplies the default height applied to every cell.
            Label label = new Label();
            int height = label.Height;

            foreach (CheckTableRow r in Rows.OrderBy(row => row.RowIndex))
            {
                // Holds the most recent cell created in this row so a flow break can end the row.
                // It stays null if no value matched a column.
                Control rowControl = null;

                foreach (CheckColumnValue value in r.Values.OrderBy(value => value.ColumnIndex))
                {
                    // Values whose ColumnIndex is beyond the end of Columns are skipped. A
                    // negative index passes this test and throws on the indexer.
                    if (Columns.Count - 1 >= value.ColumnIndex)
                    {
                        if (Columns[value.ColumnIndex] != null)
                        {
                            var columnInfo = Columns[value.ColumnIndex];

                            // A null value always becomes an empty Label, whatever the column
                            // type.
                            if (columnInfo.ColumnType == CheckTableColumn.CheckTableColumnType.Label || value.Value == null)
                            {
                                rowControl = new Label();
                                
                                if (value.Value != null)
                                {
                                    rowControl.Text = value.Value.ToString();
                                    (rowControl as Label).TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                                }
                            }
                            else if (columnInfo.ColumnType == CheckTableColumn.CheckTableColumnType.Dropdown)
                            {
                                rowControl = new ComboBox();
                                rowControl.CreateControl();
                                (rowControl as ComboBox).DropDownStyle = ComboBoxStyle.DropDownList;
                                (rowControl as ComboBox).DisplayMember = columnInfo.ColumnSourceDisplayMember;
                                (rowControl as ComboBox).DataSource = columnInfo.ColumnSource.Clone();
                                (rowControl as ComboBox).SelectedItem = value.Value;

                                // If setting SelectedItem found no equal item, the code falls back
                                // to the first item whose ToString text equals the value's text.
                                if ((rowControl as ComboBox).SelectedItem == null)
                                    if (value.Value != null)
                                        foreach (var item in (rowControl as ComboBox).Items)
                                            if (item.ToString().Equals(value.Value.ToString()))
                                            {
                                                (rowControl as ComboBox).SelectedItem = item;

                                                break;
                                            }
                                
                                (rowControl as ComboBox).SelectedIndexChanged += SelectedIndexChanged;
                                // The Tag encodes RowIndex and the column index as "row;column",
                                // which the event handlers split apart.
                                rowControl.Tag = string.Format("{0};{1}", r.RowIndex, value.ColumnIndex);
                            }
                            else if (columnInfo.ColumnType == CheckTableColumn.CheckTableColumnType.Checkbox)
                            {
                                rowControl = new CheckBox();
                                (rowControl as CheckBox).Checked = Convert.ToBoolean(value.Value);
                                (rowControl as CheckBox).CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
                                (rowControl as CheckBox).CheckedChanged += CheckedChanged;
                                rowControl.Tag = string.Format("{0};{1}", r.RowIndex, value.ColumnIndex);
                            }
                            else if (columnInfo.ColumnType == CheckTableColumn.CheckTableColumnType.ColorPicker)
                            {
                                // The value must be a boxed Color, or the unboxing cast on the
                                // next line throws.
                                rowControl = new ColorPicker() { Mode = PickerModes.Palette };
                                (rowControl as ColorPicker).Value = (System.Drawing.Color)value.Value;
                                (rowControl as ColorPicker).Click += CheckableTableControl_Click;
                                rowControl.Tag = string.Format("{0};{1}", r.RowIndex, value.ColumnIndex);
                            }

                            // The same sizing applies to every cell type, so all rows share one
                            // height.
                            rowControl.Width = columnInfo.DefaultWidth ?? 100;
                            rowControl.Padding = new Padding(0);
                            rowControl.Margin = new Padding(0);
                            rowControl.Height = height;

                            flowControls.Controls.Add(rowControl);

                            rowControl.SetControlValue(value.Value);
                        }
                    }
                }

                if (rowControl != null)
                {
                    // A break after the row's last cell starts the next row on a new line.
                    flowControls.SetFlowBreak(rowControl, true);
                }
            }
        }

        void CheckableTableControl_Click(object sender, ColorPickerEventArgs e)
        {
            var colorPicker = sender as ColorPicker;

            if (OnColorSelectionChanged != null && sender != null)
            {
                // First is the row and Last is the column. For example, the Tag "3;1" reports row
                // 3, column 1.
                var tags = (sender as Control).Tag.ToString().Split(';').ToList();
                
                OnColorSelectionChanged(this, colorPicker.Value, int.Parse(tags.First()), int.Parse(tags.Last()));
            }
        }

        /// <summary>
        /// Reports the CheckState rather than the bool Checked, together with the cell's row and
        /// column.
        /// </summary>
        void CheckedChanged(object sender, EventArgs eventArgs)
        {
            var chkBox = sender as CheckBox;

            if (OnCheckChanged != null && chkBox != null)
            {
                var tags = (sender as Control).Tag.ToString().Split(';').ToList();
                OnCheckChanged(this, chkBox.CheckState, int.Parse(tags.First()), int.Parse(tags.Last()));
            }
        }

        /// <summary>
        /// The handler is attached only after the initial selection is made, so building the table
        /// does not raise it. The selected item object itself is passed on.
        /// </summary>
        void SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            var ddl = sender as ComboBox;

            if (OnSelectedIndexChanged != null && ddl != null)
            {
                var tags = (sender as Control).Tag.ToString().Split(';').ToList();                                
                OnSelectedIndexChanged(this, ddl.SelectedItem, int.Parse(tags.First()), int.Parse(tags.Last()));
            }
        }

        /// <summary>
        /// WrapContents is off so the headers stay on one line. The body below is anchored on all
        /// sides and scrolls.
        /// </summary>
        void InitializeComponent()
        {
            this.flowHeader = new FlowLayoutPanel();
            this.flowControls = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            
            // 
            // flowHeader
            // 
            this.flowHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowHeader.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.flowHeader.Location = new System.Drawing.Point(0, 0);
            this.flowHeader.Name = "flowHeader";
            this.flowHeader.Size = new System.Drawing.Size(399, 28);
            this.flowHeader.TabIndex = 0;
            this.flowHeader.WrapContents = false;
            // 
            // flowControls
            // 
            this.flowControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowControls.AutoScroll = true;
            this.flowControls.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.flowControls.Location = new System.Drawing.Point(0, 28);
            this.flowControls.Name = "flowControls";
            this.flowControls.Size = new System.Drawing.Size(399, 122);
            this.flowControls.TabIndex = 1;
            // 
            // CheckableTableControl
            // 
            
            this.Controls.Add(this.flowControls);
            this.Controls.Add(this.flowHeader);
            this.Name = "CheckableTableControl";
            this.Size = new System.Drawing.Size(399, 150);
            this.ResumeLayout(false);
        }

        public class CheckTableColumn
        {
            int index;
            int? defaultWidth;
            bool lockHeader;
            string headerText;
            CheckTableColumnType columnType;
            System.Collections.IList columnSource;
            string columnSourceDisplayMember;

            public CheckTableColumn()
            { 
            }

            public int Index { get => index; set => index = value; }
            public int? DefaultWidth { get => defaultWidth; set => defaultWidth = value; }
            public bool LockHeader { get => lockHeader; set => lockHeader = value; }
            public string HeaderText { get => headerText; set => headerText = value; }
            public CheckTableColumnType ColumnType { get => columnType; set => columnType = value; }
            public System.Collections.IList ColumnSource { get => columnSource; set => columnSource = value; }
            public string ColumnSourceDisplayMember { get => columnSourceDisplayMember; set => columnSourceDisplayMember = value; }

            public enum CheckTableColumnType
            {
                Label,
                Checkbox,
                Dropdown,
                ColorPicker
            }
        }

        /// <summary>
        /// ColumnIndex selects a column by its list position in Columns, and that column's type
        /// decides how Value is shown.
        /// </summary>
        public class CheckColumnValue
        {
            int columnIndex;
            object cellValue;

            public CheckColumnValue()
            {
            }

            public int ColumnIndex { get => columnIndex; set => columnIndex = value; }
            public object Value { get => cellValue; set => cellValue = value; }
        }

        /// <summary>
        /// RowIndex orders the rows and is the row number reported to the callbacks.
        /// </summary>
        public class CheckTableRow
        {
            int rowIndex;
            List<CheckColumnValue> values;

            public CheckTableRow()
            { 
            }

            public int RowIndex { get => rowIndex; set => rowIndex = value; }
            public List<CheckColumnValue> Values { get => values; set => values = value; }
        }

        /// <summary>
        /// All three callbacks receive the control as sender, plus the row and column parsed from
        /// the cell's Tag.
        /// </summary>
        public delegate void ColumnCheckEvent(object sender, System.Windows.Forms.CheckState checkState, int row, int column);
        public delegate void DropdownSelectedIndexChanged(object sender, object selectedValue, int row, int column);
        public delegate void ColorSelectionChanged(object sender, System.Drawing.Color selectedColor, int row, int column);        
    }
}
