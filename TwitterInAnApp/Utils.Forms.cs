/*
 * Static WinForms helpers that hit-test controls, walk control trees, pick the widest or tallest
 * control, dispose children and set a control's value. Hit testing starts in FindControlAtCursor.
 * It moves to the form's thread, turns the cursor into client coordinates and hands off to the
 * recursive descent in FindControlAtPoint. The GetControlsRecursive overloads build eager lists
 * with each parent before its descendants, and the widest and tallest pickers use the
 * type-filtered overload. SetControlValue tries typed setters for ComboBox and CheckBox before
 * falling back to the Reflection helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TwitterInAnApp
{
    public static class Forms
    {
        /// <summary>
        /// Returns the deepest visible control under pos, which must be in container's client
        /// coordinates. The first matching child in Controls order wins, and null means no child is
        /// hit.
        /// </summary>
        public static Control FindControlAtPoint(Control container, System.Drawing.Point pos)
        {
            Control child;

            foreach (Control c in container.Controls)
            {
                if (c.Visible && c.Bounds.Contains(pos))
                {
                    // Shifts into the child's coordinates before recursing: for pos (50,30) and a
                    // child at Left 40, Top 20, the child is searched at (10,10).
                    child = FindControlAtPoint(c, new System.Drawing.Point(pos.X - c.Left, pos.Y - c.Top));

                    // No deeper hit means c itself is the answer.
                    if (child == null)
                    {
                        return c;
                    }
                    else
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        public static Control FindControlAtCursor(object formAsObject)
        {
            Control foundControl = null;

            // Any argument that is not a Form yields null.
            if (formAsObject is Form currentForm)
            {
                //  Avoid cross thread exception
                if (currentForm.InvokeRequired)
                {
                    // Re-enters this method on the form's thread and hands its result back to the
                    // calling thread.
                    return (Control)currentForm.Invoke((Func<Control>)delegate ()
                    {
                        return FindControlAtCursor(formAsObject);
                    });
                }

                // Cursor.Position is in screen coordinates. The bounds check skips the search when
                // the cursor is outside the form, and PointToClient gives the point
                // FindControlAtPoint expects.
                System.Drawing.Point pos = System.Windows.Forms.Cursor.Position;
                if (currentForm.Bounds.Contains(pos))
                {
                    foundControl = FindControlAtPoint(currentForm, currentForm.PointToClient(pos));
                }
            }

            return foundControl;
        }

        /// <summary>
        /// Each item is cast to Control, so a non-Control item throws. With scanChildControls true,
        /// each control is listed before its descendants.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(IEnumerable controlList, bool scanChildControls = false)
        {
            List<Control> controls = new List<Control>();

            foreach (Control c in controlList)
            {
                controls.Add(c);

                if (scanChildControls)
                {
                    // c is typed Control, so this recursion uses the Control overload.
                    controls.AddRange(GetControlsRecursive(c, scanChildControls));
                }
            }

            return controls;
        }

        public static IEnumerable<Control> GetControlsRecursive(Control parent, bool scanChildControls = false)
        {
            List<Control> controls = new List<Control>();

            foreach (Control c in parent.Controls)
            {
                controls.Add(c);

                if (scanChildControls)
                {
                    controls.AddRange(GetControlsRecursive(c, scanChildControls));
                }
            }

            return controls;
        }

        /// <summary>
        /// Matches exact runtime types only, so subclasses of a listed type are skipped, and an
        /// empty type list yields an empty result. Recursion still enters non-matching controls, so
        /// matching controls nested inside a non-matching panel are found.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(this Control parent, bool scanChildControls = false, params Type[] controlType)
        {
            List<Control> controls = new List<Control>();

            foreach (Control c in parent.Controls)
            {
                if (controlType.Contains(c.GetType()))
                {
                    controls.Add(c);
                }

                if (scanChildControls)
                {
                    //  Gradually adding the child controls
                    controls.AddRange(GetControlsRecursive(c, scanChildControls, controlType));
                }
            }

            return controls;
        }

        /// <summary>
        /// Same filter and walk as the extension above, starting from any sequence of controls.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(IEnumerable controlList, bool scanChildControls = false, params Type[] controlType)
        {
            List<Control> controls = new List<Control>();

            foreach (Control c in controlList)
            {
                if (controlType.Contains(c.GetType()))
                {
                    controls.Add(c);
                }

                if (scanChildControls)
                {
                    //  Gradually adding the child controls
                    controls.AddRange(GetControlsRecursive(c, scanChildControls, controlType));
                }
            }

            return controls;
        }

        /// <summary>
        /// Same as the Control overload; a Form argument binds here because Form is the more
        /// specific type.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(Form parent, bool scanChildControls = false)
        {
            List<Control> controls = new List<Control>();

            foreach (Control c in parent.Controls)
            {
                controls.Add(c);

                if (scanChildControls)
                {
                    controls.AddRange(GetControlsRecursive(c, scanChildControls));
                }
            }

            return controls;
        }

        /// <summary>
        /// Type-filtered version of the Form overload, with the same exact-type match and walk as
        /// the Control extension.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(Form parent, bool scanChildControls = false, params Type[] controlType)
        {
            List<Control> controls = new List<Control>();

            foreach (Control c in parent.Controls)
            {
                if (controlType.Contains(c.GetType()))
                {
                    controls.Add(c);
                }

                if (scanChildControls)
                {
                    //  Gradually adding the child controls
                    controls.AddRange(GetControlsRecursive(c, scanChildControls, controlType));
                }
            }

            return controls;
        }

        /// <summary>
        /// Measures each control's Text in its own Font and keeps the widest. Ties keep the earlier
        /// control in traversal order, and null is returned when no control of controlType is
        /// found.
        /// </summary>
        public static Control GetControlWithWidestText(this Control parent, Type controlType, bool scanChildControls = false)
        {
            Control widestControl = null;
            foreach (Control c in GetControlsRecursive(parent, scanChildControls, controlType))
            {
                // The first candidate seeds the comparison, and comparing it with itself never
                // replaces it.
                if (widestControl == null)
                {
                    widestControl = c;
                }

                if (TextRenderer.MeasureText(c.Text, c.Font).Width > TextRenderer.MeasureText(widestControl.Text, widestControl.Font).Width)
                {
                    widestControl = c;
                }
            }

            return widestControl;
        }

        /// <summary>
        /// Compares Width in pixels. For example, widths 80, 120, 120 return the first 120-wide
        /// control, and no match returns null.
        /// </summary>
        public static Control GetWidestControl(Control parent, Type controlType, bool scanChildControls = false)
        {
            Control widestControl = null;
            foreach (Control c in GetControlsRecursive(parent, scanChildControls, controlType))
            {
                if (widestControl == null)
                {
                    widestControl = c;
                }

                if (c.Width > widestControl.Width)
                {
                    widestControl = c;
                }
            }

            return widestControl;
        }

        /// <summary>
        /// Same selection as GetWidestControl, comparing Height.
        /// </summary>
        public static Control GetTallestControl(Control parent, Type controlType, bool scanChildControls = false)
        {
            Control tallestControl = null;
            foreach (Control c in GetControlsRecursive(parent, scanChildControls, controlType))
            {
                if (tallestControl == null)
                {
                    tallestControl = c;
                }

                if (c.Height > tallestControl.Height)
                {
                    tallestControl = c;
                }
            }

            return tallestControl;
        }

        public static void ClearControls(Form parent)
        {
            // Layout is suspended so the parent does not re-lay out after each removal.
            parent.SuspendLayout();
            if (parent.Controls.Count > 0)
            {
                // Disposing a control removes it from its parent's Controls, so walking from the
                // last index down keeps the remaining indices valid.
                for (int controlIndex = parent.Controls.Count - 1; controlIndex >= 0; controlIndex--)
                {
                    Control childControl = parent.Controls[controlIndex];
                    childControl.Dispose();
                }

                // Runs only when at least one child was disposed.
                GC.Collect();
            }
            parent.ResumeLayout();
        }

        /// <summary>
        /// Extension form of the Form overload above, with the same steps.
        /// </summary>
        public static void ClearControls(this Control parent)
        {
            parent.SuspendLayout();
            if (parent.Controls.Count > 0)
            {
                for (int controlIndex = parent.Controls.Count - 1; controlIndex >= 0; controlIndex--)
                {
                    Control childControl = parent.Controls[controlIndex];
                    childControl.Dispose();
                }

                GC.Collect();
            }
            parent.ResumeLayout();
        }

        /// <summary>
        /// Sets a ComboBox selection or CheckBox state from value. When neither path succeeds,
        /// including for a null value or any other control type, it tries a Value property and then
        /// Text through Reflection.SetPropertyValue.
        /// </summary>
        public static void SetControlValue(this Control sourceControl, object value)
        {
            bool valueSet = false;

            if (sourceControl is ComboBox && value != null)
            {
                //  This doesn't throw an error if not found
                ((ComboBox)sourceControl).SelectedItem = value;

                // The loop does not stop at a match, so the last item equal to value or with the
                // same ToString text is selected. For example, value 5 selects an item "5". With
                // no match, the reflection fallback runs.
                foreach (object item in ((ComboBox)sourceControl).Items)
                {
                    if (value.Equals(item) || value.ToString().Equals(item.ToString()))
                    {
                        ((ComboBox)sourceControl).SelectedItem = item;
                        valueSet = true;
                    }
                }
            }
            else if (sourceControl is CheckBox && value != null)
            {
                //  Doesn't throw an error if not found
                bool isChecked;
                // bool.TryParse ignores case, so true or "True" checks the box. A value like "yes"
                // fails and falls through to the fallback.
                if (bool.TryParse(value.ToString(), out isChecked))
                {
                    ((CheckBox)sourceControl).Checked = isChecked;
                    valueSet = true;
                }
            }

            if (!valueSet)
            {
                //  Fallback functionality using reflection
                if (!Reflection.SetPropertyValue("Value", sourceControl, value))
                {
                    // Text is tried only when setting Value reports failure.
                    Reflection.SetPropertyValue("Text", sourceControl, value);
                }
            }
        }
    }
}
