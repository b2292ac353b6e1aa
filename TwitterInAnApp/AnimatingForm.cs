/*
 * Shows a topmost notification window that slides up or down from a chosen corner of the parent
 * window's screen, and later slides back out. ResizeWindow is the entry point: it sets the height,
 * optionally rounds the corners, then either calls AnimateIn or moves the window. AnimateIn parks
 * the window off-screen with MoveWindow, shows it and animates Top toward the working area's edge,
 * then starts a 50 ms mouse poll. AnimateOut animates Top back out and hides the window when the
 * transition ends. The poll and the auto-hide timer share the IsAnimatingIn and IsAnimatingOut
 * flags: hovering stops the countdown, moving away restarts it, and expiry calls AnimateOut.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Transitions;

namespace TwitterInAnApp
{
    /// <summary>
    /// Classe base per Notifiche
    /// </summary>
    public class AnimatingForm : Form
    {
        /// <summary>
        /// Corner the window slides toward. Only Top is animated, so left or right picks the fixed
        /// horizontal place, and top or bottom picks the direction of the slide.
        /// </summary>
        public enum AnimationPosition
        {
            TopLeft = 0,
            TopRight = 1,
            BottomLeft = 2,
            BottomRight = 3
        }

        /// <summary>
        /// Temporizzatore che controlla se il mouse si trova sopra la finestra
        /// Il timer viene avviato quando la finestra viene animata in entrata
        /// </summary>
        private Timer _mouseTracker = new Timer();

        /// <summary>
        /// Parametro che indica l'animazione corrente
        /// </summary>
        private Transition _currentAnimation = null;
        /// <summary>
        /// Win32 extended window style that keeps the window above all non-topmost windows.
        /// CreateParams adds it when the handle is created.
        /// </summary>
        private const int WS_EX_TOPMOST = 0x8;

        /// <summary>
        /// Imposta i parametri di creazione per attivare la finestra Topmost
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // OR-ing the flag in keeps the extended styles the base form already asked for.
                createParams.ExStyle |= WS_EX_TOPMOST;
                return createParams;
            }
        }

        /// <summary>
        /// Builds a native rounded-rectangle region. ResizeWindow turns it into the form's Region,
        /// so the corners outside the ellipses are clipped.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect, // x-coordinate of upper-left corner
            int nTopRect, // y-coordinate of upper-left corner
            int nRightRect, // x-coordinate of lower-right corner
            int nBottomRect, // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );

        /// <summary>
        /// Frees the native region handle once Region.FromHrgn has copied it.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Supplies the screen for every position and animation target, and its BeginInvoke carries
        /// ResizeWindow's work. Only the two-argument constructor sets it.
        /// </summary>
        private Form _parentWindow = null;        

        public AnimationPosition AnimationLocation
        {
            get { return _animationLocation; }
            set { _animationLocation = value; }
        }

        /// <summary>
        /// Returning true lets Show display the notification without taking focus from the window
        /// the user is working in.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        private AnimationPosition _animationLocation = AnimationPosition.BottomLeft;
        private Timer _autoHideTimer = new Timer();
        /// <summary>
        /// These flags gate AnimateIn, AnimateOut and MoveWindow. Each is set when its transition
        /// starts and cleared in its completion handler or when the other direction starts.
        /// </summary>
        private bool _isAnimatingIn = false;
        private bool _isAnimatingOut = false;
        private bool _useRoundedRectangle = false;

        public bool IsAnimatingIn
        {
            get
            {
                return _isAnimatingIn;
            }
            set
            {
                _isAnimatingIn = value;
            }
        }

        public bool IsAnimatingOut
        {
            get
            {
                return _isAnimatingOut;
            }
            set
            {
                _isAnimatingOut = value;
            }
        }

        /// <summary>
        /// Hooks no timers or handlers and leaves the parent window null.
        /// </summary>
        public AnimatingForm()
        {

        }

        public AnimatingForm(Form parentWindow, bool useRoundedRectangle)
        {
            _useRoundedRectangle = useRoundedRectangle;
            _parentWindow = parentWindow;
            // Only the auto-hide timer is hooked here. The mouse poll is hooked in
            // ResetMouseTracker each time the window animates in.
            _autoHideTimer.Tick += new EventHandler(_autoHideTimer_Tick);
            this.BringToFront();
            // The window is not yet visible and not animating here, so MoveWindow parks it
            // off-screen at the default BottomLeft corner.
            MoveWindow();
            FormClosing += new FormClosingEventHandler(AnimatingForm_FormClosing);
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        private void ResetMouseTracker()
        {
            _mouseTracker.Interval = 50;
            // Removing the handler before adding it keeps exactly one subscription however many
            // times AnimateIn runs. Removing a handler that is not attached does nothing.
            _mouseTracker.Tick -= new EventHandler(_mouseTracker_Tick);
            _mouseTracker.Tick += new EventHandler(_mouseTracker_Tick);
            _mouseTracker.Start();
        }

        /// <summary>
        /// Stops both timers so that neither fires for a closing window.
        /// </summary>
        private void AnimatingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(_mouseTracker.Enabled)
            {
                _mouseTracker.Stop();
            }

            if(_autoHideTimer.Enabled)
            {
                _autoHideTimer.Stop();
            }
        }

        /// <summary>
        /// Virtual method for derived classes - called when the mouse enters the window area
        /// </summary>
        public virtual void OnMouseOver()
        {
        }

        /// <summary>
        /// Virtual method for derived classes - called when the mouse leaves the window area
        /// </summary>
        public virtual void OnMouseLeft()
        {
        }

        /// <summary>
        /// Metodo chiamato a ogni scatto del temporizzatore del mouse
        /// </summary>
        private void _mouseTracker_Tick(object sender, EventArgs e)
        {
            // The checks are skipped while sliding in. During a slide out they still run, but they
            // only touch the auto-hide timer and the two virtual hooks.
            if (Visible && !IsAnimatingIn)
            {
                // PointToClient turns the screen cursor position into client coordinates, so the
                // test follows the window as it moves.
                if (ClientRectangle.Contains(PointToClient(Control.MousePosition)))
                {
                    // Hovering stops the countdown without restarting it, so the notification
                    // stays up while the cursor is over it.
                    ResetTimer(false);
                    OnMouseOver();
                    return;
                }
                else if (Configuration.AutoHideNotifications && !_autoHideTimer.Enabled)
                {
                    // The cursor is outside and no countdown is running, so a fresh countdown
                    // starts with the full configured delay.
                    ResetTimer(true);
                }
                else
                {
                    // Reached when auto-hide is off or a countdown is already running. OnMouseLeft
                    // is then called on every tick while the cursor stays outside.
                    OnMouseLeft();
                }
            }
            else if (!Visible)
            {
                // Once AnimationOutComplete has hidden the window, the poll stops until the next
                // AnimateIn restarts it.
                _mouseTracker.Stop();
            }
        }

        /// <summary>
        /// Metodo chiamato quando scade il conto alla rovescia nascondi notifiche
        /// </summary>  
        private void _autoHideTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each start of the countdown fire once.
            _autoHideTimer.Stop();
            AnimateOut();
        }

        /// <summary>
        /// Places the window by Visible and the animation flags. A visible, idle window goes to its
        /// resting place. A hidden, idle window is parked off-screen where AnimateIn starts
        /// sliding. While a transition runs, the location is left to the transition.
        /// </summary>
        private void MoveWindow()
        {
            // Destination X and Y are the working area's right and bottom edges, so the
            // positions hold on a screen whose origin is not at 0,0.
            Screen currentScreen = Screen.FromControl(_parentWindow);
            int destinationX = currentScreen.WorkingArea.Right;
            int destinationY = currentScreen.WorkingArea.Bottom;

            if (!IsAnimatingIn && !IsAnimatingOut && Visible)
            {
                switch (_animationLocation)
                {
                    case AnimationPosition.BottomRight:
                        // Example for a window 100 pixels high on a working area ending at 1040: a
                        // visible bottom corner rests with Top at 940, flush with the working
                        // area's bottom.
                        Location = new Point(currentScreen.Bounds.Right - Width - 5, destinationY - Height);
                        break;
                    case AnimationPosition.TopRight:
                        Location = new Point(currentScreen.Bounds.Right - Width - 5, currentScreen.Bounds.Top + 5);
                        break;
                    case AnimationPosition.TopLeft:
                        Location = new Point(currentScreen.Bounds.Left + 5, currentScreen.Bounds.Top + 5);
                        break;
                    case AnimationPosition.BottomLeft:
                        Location = new Point(currentScreen.Bounds.Left + 5, destinationY - Height);
                        break;
                }
            }
            else if (!IsAnimatingIn && !IsAnimatingOut)
            {
                switch (_animationLocation)
                {
                    case AnimationPosition.BottomRight:
                        // A hidden bottom corner parks one full height below the working area.
                        // With the same numbers Top is 1140, which is also AnimateOut's target.
                        Location = new Point(destinationX - Width - 5, destinationY + Height);
                        break;
                    case AnimationPosition.TopRight:
                        // A hidden top corner parks one height above the screen's top edge, where
                        // AnimateOut's top target also lies.
                        Location = new Point(destinationX - Width - 5, currentScreen.Bounds.Top - Height);
                        break;
                    case AnimationPosition.TopLeft:
                        Location = new Point(currentScreen.Bounds.Left + 5, currentScreen.Bounds.Top - Height);
                        break;
                    case AnimationPosition.BottomLeft:
                        Location = new Point(currentScreen.Bounds.Left + 5, destinationY + Height);
                        break;
                }
            }

            // Raises Move in every case, even when a running transition left the location
            // unchanged.
            OnMove(new EventArgs());
        }

        private void AnimationInComplete(object sender, Transition.Args args)
        {
            // Clearing the reference tells AnimateIn and AnimateOut there is no transition left to
            // stop.
            _currentAnimation = null;
            IsAnimatingIn = false;

            if (Configuration.AutoHideNotifications)
            {
                // The countdown starts only once the window is fully in view.
                ResetTimer(true);
            }
        }

        private void AnimationOutComplete(object sender, Transition.Args args)
        {
            _currentAnimation = null;
            // Hiding before clearing the flag means the next mouse poll sees Visible false and
            // stops itself. It also lets AnimateIn's !Visible guard allow a new slide in.
            Hide();
            IsAnimatingOut = false;
        }

        /// <summary>
        /// Detaches both completion handlers from the current transition before its caller attaches
        /// the one it needs.
        /// </summary>
        private void ResetAnimationCompletionBindings()
        {
            _currentAnimation.TransitionCompletedEvent -= new System.EventHandler<Transition.Args>(AnimationInComplete);
            _currentAnimation.TransitionCompletedEvent -= new System.EventHandler<Transition.Args>(AnimationOutComplete);
        }

        public void AnimateIn()
        {
            // AnimateIn runs only from the hidden state, and is ignored while already sliding in.
            if (!IsAnimatingIn && !Visible)
            {
                // Runs before the flags are set, so MoveWindow takes its hidden-and-idle branch
                // and parks the window at the start of the slide.
                MoveWindow();

                //If currently doing animation chain in then stop it and finish it off
                if (_currentAnimation != null)
                {
                    // A transition still running is stopped so that two transitions do not drive
                    // Top at once.
                    _currentAnimation.Stop();
                }

                IsAnimatingIn = true;
                IsAnimatingOut = false;

                Screen currentScreen = Screen.FromControl(_parentWindow);
                // Starts a new 1000 ms transition using the library's acceleration curve.
                _currentAnimation = new Transition(new TransitionType_Acceleration(1000));
                ResetAnimationCompletionBindings();
                _currentAnimation.TransitionCompletedEvent += new System.EventHandler<Transition.Args>(AnimationInComplete);

                // Shown before the transition runs, so the slide is seen from its off-screen
                // start.
                Show();

                if (_animationLocation == AnimationPosition.BottomRight ||
                    _animationLocation == AnimationPosition.BottomLeft)
                {
                    // Bottom corners slide up until the window's bottom meets the working area's
                    // bottom. Top corners slide down to 5 pixels below the screen top.
                    _currentAnimation.add(this, "Top", currentScreen.WorkingArea.Bottom - Height);
                }
                else if (_animationLocation == AnimationPosition.TopRight ||
                    _animationLocation == AnimationPosition.TopLeft)
                {
                    _currentAnimation.add(this, "Top", currentScreen.Bounds.Top + 5);
                }

                _currentAnimation.run();
                // The mouse poll starts now, but its checks wait until AnimationInComplete clears
                // IsAnimatingIn.
                ResetMouseTracker();
            }
        }

        public void AnimateOut()
        {
            // Ignored while already sliding out or when hidden.
            if (!IsAnimatingOut && Visible)
            {
                IsAnimatingIn = false;
                IsAnimatingOut = true;
                // Stops the countdown without restarting it, so it cannot fire during the slide
                // out.
                ResetTimer(false);

                //If currently doing animation chain in then stop it and finish it off
                if (_currentAnimation != null)
                {
                    _currentAnimation.Stop();
                }

                Screen currentScreen = Screen.FromControl(_parentWindow);
                _currentAnimation = new Transition(new TransitionType_Acceleration(1000));
                ResetAnimationCompletionBindings();
                _currentAnimation.TransitionCompletedEvent += new System.EventHandler<Transition.Args>(AnimationOutComplete);

                if (_animationLocation == AnimationPosition.BottomRight ||
                    _animationLocation == AnimationPosition.BottomLeft)
                {
                    // Targets mirror MoveWindow's hidden positions: one height below the working
                    // area, or one height above the screen's top edge.
                    _currentAnimation.add(this, "Top", currentScreen.WorkingArea.Bottom + Height);
                }
                else if (_animationLocation == AnimationPosition.TopRight ||
                    _animationLocation == AnimationPosition.TopLeft)
                {
                    _currentAnimation.add(this, "Top", currentScreen.Bounds.Top - Height);
                }

                _currentAnimation.run();
            }
        }

        /// <summary>
        /// Stops the auto-hide countdown and, when restartTimer is true, restarts it from the full
        /// delay. Each call therefore throws away time already elapsed.
        /// </summary>
        private void ResetTimer(bool restartTimer)
        {
            _autoHideTimer.Stop();
            // Converts seconds to milliseconds, so 5 gives 5000. The Timer's Interval setter
            // throws ArgumentOutOfRangeException for values below 1.
            _autoHideTimer.Interval = (Configuration.AutoHideNotificationSeconds * 1000);

            if (restartTimer)
            {
                _autoHideTimer.Start();
            }
        }

        /// <summary>
        /// Shows or refreshes the window. It restarts or stops the countdown at once, then queues
        /// the resize and placement on the parent window's thread with BeginInvoke. This call
        /// returns before the window changes.
        /// </summary>
        public void ResizeWindow(int newWindowHeight)
        {
            ResetTimer(Configuration.AutoHideNotifications);

            _parentWindow.BeginInvoke((MethodInvoker)delegate ()
            {
                // Only the height changes; the width is kept.
                Size = new Size(Width, newWindowHeight);

                if (_useRoundedRectangle)
                {
                    // Any failure while building the region is swallowed, and the previous Region
                    // stays in place.
                    try
                    {
                        // The 20 by 20 ellipse rounds each corner; the region is rebuilt after
                        // every resize because it is fixed to the old size. FromHrgn copies the
                        // native region, so its handle is deleted after.
                        IntPtr regionHandle = CreateRoundRectRgn(0, 0, Width, Height, 20, 20);
                        Region = Region.FromHrgn(regionHandle);
                        DeleteObject(regionHandle);
                    }
                    catch (Exception)
                    {
                    }
                    
                    // Repaints at once so the newly clipped shape is drawn.
                    Invalidate();
                    Update();
                }

                // A hidden, idle window slides in. Otherwise the window is moved to suit its new
                // height, a step MoveWindow skips while a transition runs.
                if (!IsAnimatingIn && !IsAnimatingOut && !Visible)
                {
                    AnimateIn();
                }
                else
                {
                    MoveWindow();
                }
            });
        }
    }
}
