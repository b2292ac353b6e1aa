/*
 * Checks the helper extensions the program relies on. These are reading and writing properties by
 * dotted path, finding nested controls by type, copying objects and cloning a column list, and
 * putting a time limit on tasks. Each test builds its own objects and shares no state with the
 * others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TwitterInAnApp.Extensions;
using Xunit;

namespace TwitterInAnApp.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ReflectionReadsAndWritesPropertiesByDottedName()
        {
            var label = new Label { Text = "before", Font = new Font("Verdana", 9F) };

            // The path is walked one name at a time: Font, then its Size. The result is the float
            // 9, boxed.
            Assert.Equal(9F, Reflection.GetPropertyValue("Font.Size", label));
            // The lower-case name still sets Text, so property names are matched without regard to
            // case.
            Assert.True(Reflection.SetPropertyValue("text", label, "after"));
            Assert.Equal("after", label.Text);
            // The string "120" is converted to the int type of Width. A name that matches no
            // property gives false instead of throwing.
            Assert.True(Reflection.SetPropertyValue("Width", label, "120"));
            Assert.Equal(120, label.Width);
            Assert.False(Reflection.SetPropertyValue("NoSuchProperty", label, "x"));

            var panel = new Panel { Text = "panel" };
            label.Parent = panel;
            // Only the last name in the path is set. Parent.Text changes the panel's text and
            // leaves the label's own text as it was.
            Assert.True(Reflection.SetPropertyValue("Parent.Text", label, "nested"));
            Assert.Equal("nested", panel.Text);
            Assert.Equal("after", label.Text);

            label.Tag = "tagged";
            // A null value is accepted and stored, and it still counts as success.
            Assert.True(Reflection.SetPropertyValue("Tag", label, null));
            Assert.Null(label.Tag);
        }

        [Fact]
        public void FormControlsAreFoundAtEveryDepth()
        {
            var form = new Form();
            var outer = new Panel();
            var inner = new Panel();
            var deep = new Label();
            inner.Controls.Add(deep);
            outer.Controls.Add(inner);
            form.Controls.Add(outer);

            // The label sits two panels down. The type filter returns it alone and leaves out the
            // form's panels.
            Assert.Equal(new Control[] { deep }, Forms.GetControlsRecursive(form, true, typeof(Label)));
        }

        [Fact]
        public void CopiesAreDeepAndOfTheSameType()
        {
            var column = new TweetColumn { ColumnName = "Home", TextColor = Color.Red };

            var copy = (TweetColumn)column.Copy();
            object target = null;
            column.Copy(ref target);
            // The original is renamed only after both copies are made. Both copies keep "Home", so
            // they do not share the column object.
            column.ColumnName = "changed";

            Assert.Equal("Home", copy.ColumnName);
            Assert.Equal("Home", ((TweetColumn)target).ColumnName);
            Assert.Null(SerializationHelper.Copy(null));
        }

        [Fact]
        public void ListCloneCopiesColumnsEvenWithPendingNotifications()
        {
            var columns = new List<TweetColumn>
            {
                new TweetColumn
                {
                    ColumnName = "Home",
                    Notifications = new List<NotificationParser.Notification> { new NotificationParser.Notification() }
                }
            };

            // A renamed copy leaves the original's name unchanged, and the original still holds
            // its single pending notification.
            var copy = (List<TweetColumn>)((IList)columns).Clone();
            copy[0].ColumnName = "changed";

            Assert.Equal("Home", columns[0].ColumnName);
            Assert.Single(columns[0].Notifications);
        }

        [Fact]
        public async Task TimeoutAfterPassesResultsAndErrorsOrTimesOut()
        {
            // TimeoutAfter hands back a completed result, and a faulted task rethrows its own
            // exception type. A task that never completes, because the TaskCompletionSource is
            // never set, ends in TimeoutException after 50 ms.
            Assert.Equal(5, await Task.FromResult(5).TimeoutAfter(TimeSpan.FromSeconds(1)));
            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                Task.FromException<int>(new InvalidOperationException()).TimeoutAfter(TimeSpan.FromSeconds(1)));
            await Assert.ThrowsAsync<TimeoutException>(() =>
                new TaskCompletionSource<int>().Task.TimeoutAfter(TimeSpan.FromMilliseconds(50)));
        }
    }
}
