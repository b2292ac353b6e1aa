/*
 * Tests how NotificationParser turns a dashboard page into notifications. It keeps columns and
 * their last seen keys between calls, and saves settings through ConfigurationReader. Because that
 * state is static, the constructor resets it before every test. Read parses one page and returns
 * the kind of each notification raised. ReadAfterBaseline first records a page holding one item
 * and then reads a page with new items placed above it. Within one test, each Read builds on the
 * keys recorded by the calls before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Method = TwitterInAnApp.NotificationParser.Notification.Method;

namespace TwitterInAnApp.Tests
{
    public class NotificationParserTests
    {
        private const long Time = 1700000000000;

        public NotificationParserTests()
        {
            // xUnit makes a new instance for every test, so this reset runs before each one and
            // clears the columns, settings and notifications left by earlier tests.
            ProgramHost.ResetState();
        }

        private static Method[] Read(string column)
        {
            // startup is false here, so the call is handled as a normal poll and not as the
            // program's first read.
            var startup = false;
            // Notifications are cleared first, so the result holds only what this page raised,
            // listed in the order it was raised.
            NotificationParser.ClearNotifications();
            NotificationParser.HasNewTwitterNotifications(DashboardPage.Page(column), ref startup);
            return NotificationParser.Notifications.Select(notification => notification.Source).ToArray();
        }

        private static Method[] ReadAfterBaseline(string baselineArticle, params string[] newArticles)
        {
            // Notifications are switched on for the Home column of @me; columns without this
            // setting raise nothing.
            ConfigurationReader.ConfigurationReader.SaveSetting("Home_@me", "EnableNotifications", "True");
            Read(DashboardPage.Column("Home", "@me", baselineArticle));
            // The new articles keep the order given and sit above the baseline item, the way a
            // newer item appears at the top of a real column.
            return Read(DashboardPage.Column("Home", "@me", newArticles.Concat(new[] { baselineArticle }).ToArray()));
        }

        [Fact]
        public void TheFirstReadIsABaselineAndOnlyNewerItemsFollow()
        {
            ConfigurationReader.ConfigurationReader.SaveSetting("Home_@me", "EnableNotifications", "True");
            var startup = true;

            // The startup read raises nothing, clears startup and takes the top key 1002 as the
            // column's last seen key.
            Assert.False(NotificationParser.HasNewTwitterNotifications(DashboardPage.Page(DashboardPage.Column("Home", "@me",
                DashboardPage.Article("1002", Time + 1000), DashboardPage.Article("1001", Time))), ref startup));
            Assert.False(startup);
            Assert.Equal("1002", NotificationParser.TweetColumns.Single().LastDataKey);

            // An item older than the recorded one at the top of the column raises nothing.
            Assert.Empty(Read(DashboardPage.Column("Home", "@me", DashboardPage.Article("0999", Time - 5000), DashboardPage.Article("1002", Time + 1000))));
            // The newer key 1003 raises one Activity and is saved as the column's LastDataKey
            // setting. Reading the same top item again raises nothing.
            Assert.Equal(new[] { Method.Activity }, Read(DashboardPage.Column("Home", "@me", DashboardPage.Article("1003", Time + 2000), DashboardPage.Article("1002", Time + 1000))));
            Assert.Equal("1003", ConfigurationReader.ConfigurationReader.GetSetting("Home_@me", "LastDataKey"));
            Assert.Empty(Read(DashboardPage.Column("Home", "@me", DashboardPage.Article("1003", Time + 2000))));

            // Sections without a class and articles without a key are passed over.
            Assert.Equal(new[] { Method.Activity }, Read("<section></section>" + DashboardPage.Column("Home", "@me",
                "<article></article>", DashboardPage.Article("1004", Time + 3000), DashboardPage.Article("1003", Time + 2000))));
        }

        [Fact]
        public void ColumnsWithNotificationsOffAreOnlyRecorded()
        {
            // No EnableNotifications setting is saved after the reset, so even the newer key
            // raises nothing.
            Assert.Empty(Read(DashboardPage.Column("Home", "@me", DashboardPage.Article("1001", Time))));
            Assert.Empty(Read(DashboardPage.Column("Home", "@me", DashboardPage.Article("1002", Time + 1000))));
            // The conditional gives null unless the column's LastDataKey is "1002", so the test
            // passes only when that key was not stored.
            Assert.Null(NotificationParser.TweetColumns.Single().LastDataKey == "1002" ? "recorded" : null);
        }

        [Fact]
        public void OwnActionsStopTheWalk()
        {
            // The top item is by the column's own account @me. Nothing is raised, not even for
            // 1002 below it.
            Assert.Empty(ReadAfterBaseline(DashboardPage.Article("1001", Time),
                DashboardPage.Article("1003", Time + 2000, "@me"), DashboardPage.Article("1002", Time + 1000)));
            // The same kind of newer item by another author raises an Activity.
            Assert.Equal(new[] { Method.Activity }, ReadAfterBaseline(DashboardPage.Article("1001", Time),
                DashboardPage.Article("1004", Time + 3000, "@bob")));
        }

        [Fact]
        public void FavouritesAndRetweetsCountEvenWhenOlder()
        {
            // Keys starting with favorite_ and retweet_ raise notifications even though their
            // times are older than the baseline, and they come in page order.
            Assert.Equal(new[] { Method.Favourite, Method.Retweet }, ReadAfterBaseline(DashboardPage.Article("1001", Time),
                DashboardPage.Article("favorite_7", Time - 9000), DashboardPage.Article("retweet_8", Time - 9000)));
        }

        [Fact]
        public void FavouritesPastTheFirstTwentyItemsAreNotRaised()
        {
            // Twenty retweet items come first, which pushes the favourite to the 21st place on the
            // page.
            var older = Enumerable.Range(0, 20).Select(index => DashboardPage.Article("retweet_" + index, Time - 9000)).ToList();
            older.Add(DashboardPage.Article("favorite_99", Time - 9000));

            var methods = ReadAfterBaseline(DashboardPage.Article("1001", Time), older.ToArray());

            // All twenty retweets are raised and the favourite is not, so these kinds are taken
            // only from the first twenty items.
            Assert.Equal(20, methods.Count(method => method == Method.Retweet));
            Assert.DoesNotContain(Method.Favourite, methods);
        }

        [Fact]
        public void MessagesGetTimedKeysAndReadOnesAreDropped()
        {
            ConfigurationReader.ConfigurationReader.SaveSetting("Messages_@me", "EnableNotifications", "True");
            // A column counts as a Messages column when its header carries the extra messages
            // class, added here by text replacement.
            string Column(params string[] articles) => DashboardPage.Column("Messages", "@me", articles)
                .Replace("class=\"column-header\"", "class=\"column-header messages\"");

            Read(Column(DashboardPage.Article("conversation-1", Time)));
            // Message keys are stored with their time appended: conversation-1 at Time is recorded
            // as "conversation-1-" followed by Time.
            Assert.Equal("conversation-1-" + Time, NotificationParser.TweetColumns.Single().LastDataKey);

            // Both conversation-2 and conversation-3 are newer than the baseline, but only the
            // unread one raises a Message.
            Assert.Equal(new[] { Method.Message }, Read(Column(
                DashboardPage.Article("conversation-2", Time + 2000, extraClass: "is-unread"),
                DashboardPage.Article("conversation-3", Time + 1000),
                DashboardPage.Article("conversation-1", Time))));
        }

        [Fact]
        public void KeyPrefixesAndContextIconsGiveTheKind()
        {
            // This context header with a retweet icon marks the plain key "5" as a Retweet.
            var context = "<div class=\"activity-header tweet-context\"><i class=\"icon icon-retweet\"></i><a>Bob</a></div>";

            // The key prefixes mention_, quoted_ and follow_ give Mention, QuoteTweet and
            // Follower, and other_ falls back to Activity. Results follow page order from the top.
            Assert.Equal(new[] { Method.Mention, Method.QuoteTweet, Method.Follower, Method.Activity, Method.Retweet },
                ReadAfterBaseline(DashboardPage.Article("1001", Time),
                    DashboardPage.Article("mention_1", Time + 6000),
                    DashboardPage.Article("quoted_2", Time + 5000),
                    DashboardPage.Article("follow_3", Time + 4000),
                    DashboardPage.Article("other_4", Time + 3000),
                    DashboardPage.Article("5", Time + 2000).Replace("<time", context + "<time")));
        }

        [Fact]
        public void ColumnsAreMatchedByNameAndAccount()
        {
            // The two Home columns differ only by account, so both are recorded.
            Read(DashboardPage.Column("Home", "@me") + DashboardPage.Column("Home", "@other"));
            Read(DashboardPage.Column("HOME", "@ME"));

            // The page with "HOME" and "@ME" adds no third column, so names and accounts are
            // matched without regard to case. The list keeps the order in which columns were first
            // seen.
            Assert.Equal(new[] { "@me", "@other" }, NotificationParser.TweetColumns.Select(column => column.AccountName));
        }

        [Theory]
        [InlineData(AnimatingForm.AnimationPosition.BottomLeft)]
        [InlineData(AnimatingForm.AnimationPosition.TopRight)]
        public void TheAlertSlidesToItsCornerAndAway(AnimatingForm.AnimationPosition corner)
        {
            // Each read or change of form state goes through program.Invoke, which runs the
            // delegate and returns its result.
            using (var program = new ProgramHost())
            {
                var screen = program.Invoke(() => Screen.FromControl(program.Form));
                var isBottom = corner == AnimatingForm.AnimationPosition.BottomLeft;

                var basic = Private.Get<BasicAlert>(program.Form, "_alertWindow");
                var extended = Private.Get<ExtendedAlert>(program.Form, "_extendedAlertWindow");
                // Each alert is paired with the call that shows it. The extended alert is shown
                // with the parser's current notification list.
                var notices = new Dictionary<AnimatingForm, Action>
                {
                    { basic, () => basic.Show(program.Form) },
                    { extended, () => extended.Show(program.Form, NotificationParser.Notifications) }
                };

                // Each notice is shown for the first time as the program shows it.
                foreach (var notice in notices)
                {
                    var alert = notice.Key;

                    program.Invoke(() =>
                    {
                        // The corner is set before Show, so the slide-in heads for it.
                        alert.AnimationLocation = corner;
                        notice.Value();
                    });
                    Wait.Until(() => program.Invoke(() => alert.Visible && !alert.IsAnimatingIn));
                    // Bottom-left gives x = screen left + 5 and y = working-area height − alert
                    // height. Top-right gives x = screen right − alert width − 5 and y = screen
                    // top + 5. For example, a screen 1920 wide and an alert 300 wide give x =
                    // 1615.
                    Assert.Equal(new System.Drawing.Point(isBottom ? screen.Bounds.Left + 5 : screen.Bounds.Right - alert.Width - 5,
                        isBottom ? screen.WorkingArea.Height - alert.Height : screen.Bounds.Top + 5), program.Invoke(() => alert.Location));

                    program.Invoke(() => alert.AnimateOut());
                    Wait.Until(() => program.Invoke(() => !alert.Visible));
                    // After sliding out, the alert lies fully off screen. A bottom alert ends at
                    // working-area height + its height, for example 1040 + 100 = 1140. A top alert
                    // ends at screen top − its height.
                    Assert.Equal(isBottom ? screen.WorkingArea.Height + alert.Height : screen.Bounds.Top - alert.Height, program.Invoke(() => alert.Top));
                }
            }
        }
    }
}
