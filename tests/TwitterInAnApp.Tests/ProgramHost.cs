/*
 * Runs the whole program inside the test process and drives it. ProgramHost starts the
 * executable's entry point on an STA thread of its own, waits for the main form and its extended
 * alert, then passes calls to the form's thread through Invoke. ResetState puts the settings file,
 * the static state and the browser origin back to first-run values. Private reaches non-public
 * members by reflection, Wait polls every 100 ms until a probe gives non-null or time runs out,
 * and LocalServer answers HTTP requests from an in-memory table of paths while logging each path
 * asked for. Tests run one at a time because they share this process's statics, environment and
 * settings file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TwitterInAnApp.Tests
{
    /// <summary>
    /// Starts the program as its executable starts (Program.Main on a UI thread of its own) and
    /// works its main form from the test. HOME is the tests' own folder (test.runsettings).
    /// </summary>
    internal sealed class ProgramHost : IDisposable
    {
        private readonly Thread _thread;
        private Exception _failure;

        public static string SettingsFolder
        {
            // Personal resolves from HOME under Mono, so the settings file lands in the tests'
            // folder rather than the user's home.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "TwitterInAnApp"); }
        }

        public static string SettingsFile
        {
            get { return Path.Combine(SettingsFolder, "settings.ini"); }
        }

        /// <summary>
        /// Back to a first run: no settings file and the program's static state as it starts,
        /// with the browser stand-in reading the dashboard from the given server, if any.
        /// </summary>
        public static void ResetState(LocalServer dashboardServer = null)
        {
            if (dashboardServer != null)
            {
                Environment.SetEnvironmentVariable("CEFSHARP_STANDIN_ORIGIN", dashboardServer.Origin);
            }

            if (File.Exists(SettingsFile))
            {
                File.Delete(SettingsFile);
            }

            foreach (var type in new[] { typeof(Configuration), typeof(NotificationParser), typeof(VideoAnalyzer) })
            {
                // Reruns each static constructor, which also holds the static field initialisers,
                // so these fields return to their starting values; a type with no type initializer
                // would give null here and throw.
                type.TypeInitializer.Invoke(null, null);
            }

            ConfigurationReader.ConfigurationReader.Initialize("TwitterInAnApp");
        }

        public ProgramHost()
        {
            // ExecuteAssembly calls this executable's entry point in the current AppDomain, so the
            // test and the program share the same statics and types.
            var exe = typeof(TwitterInAnApp).Assembly.Location;
            _thread = new Thread(() =>
            {
                // Mono posts every await continuation through one control, made on the first UI
                // thread of the process; each run of the program here has a UI thread of its own.
                var invokeControl = new Control();
                invokeControl.CreateControl();
                // Must happen before the program's code runs; if the runtime has no such field,
                // GetField gives null and SetValue throws.
                typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic)
                    .SetValue(null, invokeControl);

                try
                {
                    // Blocks until Main returns; an exception is kept in _failure so the waiting
                    // constructor can report it instead of waiting out its time.
                    AppDomain.CurrentDomain.ExecuteAssembly(exe);
                }
                catch (Exception exception)
                {
                    _failure = exception;
                }
            });
            // An [STAThread] on Main has no effect on a thread that already exists, so the
            // apartment is set here, which has to come before Start.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();

            Form = Wait.For(() =>
            {
                if (_failure != null)
                {
                    throw new InvalidOperationException("The program stopped.", _failure);
                }

                // Only a form with a handle is taken, since Form.Invoke needs one.
                return Application.OpenForms.OfType<TwitterInAnApp>().FirstOrDefault(form => form.IsHandleCreated);
            }, 20);
            // The form is shown from inside its constructor, which sets up the extended alert
            // near its end.
            Wait.For(() => Private.Get<ExtendedAlert>(Form, "_extendedAlertWindow"));
            // An empty call round-trips through the UI thread's message queue, so it returns only
            // once that thread is pumping messages.
            Invoke(() => { });
        }

        public TwitterInAnApp Form { get; private set; }

        public bool HasEnded
        {
            get { return !_thread.IsAlive; }
        }

        public T Invoke<T>(Func<T> function)
        {
            // Runs on the UI thread and blocks until done; the boxed result is cast back to T.
            return (T)Form.Invoke(function);
        }

        public void Invoke(Action action)
        {
            Form.Invoke(action);
        }

        public bool WaitForEnd()
        {
            // False when the program is still running after 20 seconds.
            return _thread.Join(TimeSpan.FromSeconds(20));
        }

        public void Dispose()
        {
            // Skipped once the program has ended, because Invoke on a form whose handle is gone
            // would throw.
            if (_thread.IsAlive)
            {
                Invoke(() => Form.CloseApp());
                WaitForEnd();
            }
        }
    }

    internal static class Private
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(object instance, string field)
        {
            // Looks only at the object's own runtime type, so a private field declared in a base
            // class is not found; an unknown name throws a NullReferenceException.
            return (T)instance.GetType().GetField(field, Flags).GetValue(instance);
        }

        public static object Call(object instance, string method, params object[] arguments)
        {
            // Passing a Type calls a static method of that type; among methods with the same name
            // and argument count, the first one found is used.
            var type = instance as Type ?? instance.GetType();
            return type.GetMethods(Flags).First(item => item.Name == method && item.GetParameters().Length == arguments.Length)
                .Invoke(instance is Type ? null : instance, arguments);
        }
    }

    internal static class Wait
    {
        public static T For<T>(Func<T> probe, int seconds = 15) where T : class
        {
            // With the default of 15 seconds and 100 ms sleeps the probe runs about 150 times; a
            // limit of 0 or less runs it never and throws at once.
            var until = DateTime.Now.AddSeconds(seconds);

            while (DateTime.Now < until)
            {
                var value = probe();

                if (value != null)
                {
                    return value;
                }

                Thread.Sleep(100);
            }

            throw new TimeoutException("The program did not get there in time.");
        }

        public static void Until(Func<bool> condition, int seconds = 15)
        {
            // Turns true into a non-null value, because For treats null as not yet and needs a
            // class type.
            For(() => condition() ? string.Empty : null, seconds);
        }
    }

    /// <summary>
    /// Serves pages from 127.0.0.1 on a free port, as the dashboard's hosts would, and records the
    /// paths asked for.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// The port of the update and image addresses in the tests' App.config.
        /// </summary>
        public const int UpdatePort = 48765;

        public LocalServer(int port = 0)
        {
            if (port == 0)
            {
                // Port 0 makes the system pick a free port; it is released again so HttpListener
                // can bind it.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Origin = string.Format("http://127.0.0.1:{0}", port);
            // HttpListener prefixes have to end with a slash.
            _listener.Prefixes.Add(Origin + "/");
            _listener.Start();
            // A background thread, so it does not keep the process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Origin { get; private set; }
        /// <summary>
        /// Keyed by the path alone, so a request for /a.css?123 is answered from the entry /a.css.
        /// </summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        public List<string> Requests { get; } = new List<string>();

        public void Set(string path, string text)
        {
            lock (Files)
            {
                Files[path] = Encoding.UTF8.GetBytes(text);
            }
        }

        public bool WasAskedFor(string path)
        {
            // Requests shares the lock on Files with Serve, which writes both.
            lock (Files)
            {
                return Requests.Contains(path);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;

                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once Dispose has closed the listener, and returning ends
                    // the thread.
                    return;
                }

                byte[] body;

                lock (Files)
                {
                    Requests.Add(context.Request.Url.AbsolutePath);
                    Files.TryGetValue(context.Request.Url.AbsolutePath, out body);
                }

                // A path with no entry gets a 404 with an empty body.
                context.Response.StatusCode = body == null ? 404 : 200;
                body = body ?? new byte[0];
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Stops listening, which makes the pending GetContext in Serve throw and ends that
            // thread.
            _listener.Close();
        }
    }
}
