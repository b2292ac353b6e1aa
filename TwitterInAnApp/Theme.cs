/*
 * Applies a light or dark colour scheme to Windows Forms controls, choosing between them by
 * Configuration.EnableDarkTheme. The GetControlsRecursive overloads flatten a form's or control's
 * child tree into a list, optionally keeping only exact runtime types. ApplyTheme(Form) walks that
 * list and sets each control's BackColor and ForeColor through a Reflection helper. A
 * ToolStripProfessionalRenderer subclass paints a blue highlight behind selected tool strip
 * buttons. Colours are read from configuration at each call, so running ApplyTheme again after the
 * setting changes repaints with the new scheme.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;

namespace TwitterInAnApp
{
    public static class Theme
    {
        /// <summary>
        /// Every item in the sequence must be a Control, or the foreach cast throws
        /// InvalidCastException; descendants are gathered through the Control overload.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(IEnumerable controlList, bool scanChildControls = false)
        {
            List<Control> returnList = new List<Control>();

            foreach (Control c in controlList)
            {
                returnList.Add(c);

                if (scanChildControls)
                {
                    // Run this method again on the child control
                    returnList.AddRange(GetControlsRecursive(c, scanChildControls));
                }
            }
            return returnList;
        }

        /// <summary>
        /// Builds a depth-first, parent-before-children list. For example, a parent holding a
        /// button and a group box with a label yields button, group box, label. The parent itself
        /// is not included.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(Control parent, bool scanChildControls = false)
        {
            List<Control> returnList = new List<Control>();

            foreach (Control c in parent.Controls)
            {
                returnList.Add(c);

                if (scanChildControls)
                {
                    // Run this method again on the child control
                    returnList.AddRange(GetControlsRecursive(c, scanChildControls));
                }
            }
            return returnList;
        }

        /// <summary>
        /// Filtering compares exact runtime types, so subclasses of a listed type are not matched.
        /// Children of excluded controls are still scanned. An empty controlType returns an empty
        /// list after walking the whole tree.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(Control parent, bool scanChildControls = false, params Type[] controlType)
        {
            List<Control> returnList = new List<Control>();

            foreach (Control c in parent.Controls)
            {
                if (controlType.Contains(c.GetType()))
                    returnList.Add(c);

                if (scanChildControls)
                    returnList.AddRange(GetControlsRecursive(c, scanChildControls, controlType));
            }
            return returnList;
        }

        public static IEnumerable<Control> GetControlsRecursive(IEnumerable controlList, bool scanChildControls = false, params Type[] controlType)
        {
            List<Control> returnList = new List<Control>();

            foreach (Control c in controlList)
            {

                if (controlType.Contains(c.GetType()))
                    returnList.Add(c);

                if (scanChildControls)
                    returnList.AddRange(GetControlsRecursive(c, scanChildControls, controlType));
            }
            return returnList;
        }

        /// <summary>
        /// This overload is picked when the argument is statically a Form and behaves like the
        /// Control overload, leaving the form itself out.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(Form parent, bool scanChildControls = false)
        {
            List<Control> returnList = new List<Control>();

            foreach (Control c in parent.Controls)
            {
                returnList.Add(c);

                if (scanChildControls)
                {
                    // Run this method again on the child control
                    returnList.AddRange(GetControlsRecursive(c, scanChildControls));
                }
            }
            return returnList;
        }

        public static IEnumerable<Control> GetControlsRecursive(Form parent, bool scanChildControls = false, params Type[] controlType)
        {
            List<Control> returnList = new List<Control>();

            foreach (Control c in parent.Controls)
            {

                if (controlType.Contains(c.GetType()))
                    returnList.Add(c);

                if (scanChildControls)
                    returnList.AddRange(GetControlsRecursive(c, scanChildControls, controlType));
            }
            return returnList;
        }

        /// <summary>
        /// Evaluated on every access, so it follows the current setting; light mode uses the system
        /// control colour.
        /// </summary>
        public static Color DefaultBackgroundColour
        {
            get
            {
                var value = Configuration.EnableDarkTheme ? ColorTranslator.FromHtml("#222426") : SystemColors.Control;
                return value;
            }
        }

        public static Color DefaultForegroundColour
        {
            get
            {
                var value = Configuration.EnableDarkTheme ? ColorTranslator.FromHtml("#e1e8ed") : SystemColors.ControlText;
                return value;
            }
        }

        public static void ApplyTheme(Form formInstance)
        {
            // The colours are read once so that every control in a single pass gets the same pair.
            var backgroundColour = DefaultBackgroundColour;
            var foregroundColour = DefaultForegroundColour;

            // The form is set directly because the walk returns only its descendants.
            formInstance.BackColor = backgroundColour;

            foreach (Control c in GetControlsRecursive(formInstance, true))
            {
                var componentType = c.GetType();
                var backColorMemberInfo = Reflection.GetProperty(componentType, "BackColor");

                // A null lookup skips the control entirely, so its ForeColor is left untouched
                // too.
                if (backColorMemberInfo == null)
                    continue;

                var foreColorMemberInfo = Reflection.GetProperty(componentType, "ForeColor");

                // EXTRA HANDLING FOR SPLITCONTAINER!!
                if (componentType == typeof(SplitContainer))
                {
                    // For a SplitContainer the pair is swapped, so the container's own surface
                    // contrasts with its panels. The panels appear separately in the walk and
                    // receive the normal pair.
                    Reflection.SetPropertyValue(c, backColorMemberInfo, foregroundColour);
                    Reflection.SetPropertyValue(c, foreColorMemberInfo, backgroundColour);
                }
                else
                {
                    Reflection.SetPropertyValue(c, backColorMemberInfo, backgroundColour);
                    Reflection.SetPropertyValue(c, foreColorMemberInfo, foregroundColour);
                }
            }
        }

        /// <summary>
        /// All three link colours are set to the foreground colour, so a link label looks the same
        /// whether it is unvisited, active or visited.
        /// </summary>
        public static void ApplyTheme(ToolStripLabel label)
        {
            var color = DefaultForegroundColour;
            label.ActiveLinkColor = color;
            label.VisitedLinkColor = color;
            label.LinkColor = color;
        }
    }

    internal class ToolstripRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Unselected buttons keep the default rendering; only selected ones get the custom
            // fill.
            if (!e.Item.Selected)
            {
                base.OnRenderButtonBackground(e);
                return;
            }

            var myBrush = new SolidBrush(Color.FromArgb(43, 123, 185));
            // The rectangle is in item coordinates and one pixel smaller each way so that
            // DrawRectangle's right and bottom border stays inside the item. For example, a 23x22
            // button gives a 22x21 rectangle.
            var rectangle = new Rectangle(0, 0, e.Item.Size.Width - 1, e.Item.Size.Height - 1);
            e.Graphics.FillRectangle(myBrush, rectangle);
            e.Graphics.DrawRectangle(Pens.Silver, rectangle);
            // The brush is created on every paint, so it is disposed here; Pens.Silver is a shared
            // system pen and is left alone.
            myBrush.Dispose();
        }
    }

}
