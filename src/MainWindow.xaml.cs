/*
 * Lets the user sign the Lync client into one of 40 configured sites, either by clicking a site
 * button or by pressing a digit key, and shows the client's connection state. The constructor
 * pairs 40 buttons with 40 name text boxes by index, sets up a tray icon, subscribes to the
 * controller's two state events, wires three one-shot dispatcher timers and installs process-wide
 * exception handlers. On load it stops if another copy is running. Otherwise it initialises the
 * controller, copies App.SiteList into the controls, and refreshes which buttons are enabled and
 * which one is highlighted. Client state events feed UpdateConnectionStatus, which restarts the
 * timers so that status or client availability is polled again until it settles. Import and export
 * move the Site1 to Site40 settings to and from a file of one line per site, and import also
 * rebuilds App.SiteList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;
using Control = System.Windows.Controls.Control;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace Profiles4Lync
{
    /// <summary>
    /// Main window of application
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {

        #region Delegates

        /// <summary>
        /// Lets the client state handler queue MinimiseOnSignIn onto the window's dispatcher
        /// through BeginInvoke instead of calling it directly.
        /// </summary>
        private delegate void MinimiseOnSignInDelegate();
        /// <summary>
        /// UpdateConnectionStatus uses this to re-post itself, with the same status string, onto
        /// the status label's dispatcher when it is called from a thread that does not own the
        /// label.
        /// </summary>
        private delegate void UpdateConnectionStatusDelegate(string s);


        #endregion

        #region Fields

        /// <summary>
        /// Created in the constructor, then disposed and set to null by Cleanup. Every later use
        /// checks for null, because Cleanup can run before the window finishes closing.
        /// </summary>
        private NotifyIcon _notifyIcon;
        /// <summary>
        /// The one controller for the window's lifetime. Reconnect and the client re-test timer
        /// call DeInit and Init on this same instance instead of creating a new one.
        /// </summary>
        private readonly LyncController _controller = new LyncController();
        /// <summary>
        /// Set just before each sign-in started from this window, by button or by key.
        /// MinimiseOnSignIn acts only while this is true and clears it, so sign-ins started
        /// elsewhere never close or minimise the window.
        /// </summary>
        private bool _signedInByCode = false;
        /// <summary>
        /// Index i here, index i in _SiteList and index i in App.SiteList all describe the same
        /// site. The loops below rely on the three lists sharing that order and holding at least 40
        /// entries.
        /// </summary>
        private List<Button> _ButtonList;
        private List<TextBox> _SiteList;
        /// <summary>
        /// One-shot poll of the client state: its tick stops the timer first, and
        /// UpdateConnectionStatus restarts it while the status is Signed Out, Unknown or Signing
        /// Out.
        /// </summary>
        private DispatcherTimer _DispatcherTimer_ReTestStatus = new DispatcherTimer();
        private DispatcherTimer _DispatcherTimer_ReTestButtons = new DispatcherTimer();
        /// <summary>
        /// Keeps firing every 5 seconds until reading WhoAmI succeeds. UpdateConnectionStatus
        /// starts it whenever the client is reported as invalid or not running.
        /// </summary>
        private DispatcherTimer _DispatcherTimer_ReTestClient = new DispatcherTimer();

        /// <summary>
        /// Holds the last window state other than Minimized, so a click on the tray icon restores a
        /// normal or maximised window rather than leaving it minimised.
        /// </summary>
        private WindowState _storedWindowState = WindowState.Normal;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Builds the control lists, tray icon, timers and event subscriptions. Work that needs the
        /// controller to be running waits for the Loaded event.
        /// </summary>
        public MainWindow()
        {
            // Must run first: btn1..btn40 and txtSite1Name..txtSite40Name are only assigned here,
            // and the two lists below would otherwise hold nulls.
            InitializeComponent();
            // Instance checking, controller Init and loading of values happen in
            // MainWindow_Loaded, once the window and its controls exist.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);

            //Declare a list of the 40 buttons in order to iterate through them
            _ButtonList = new List<Button>()
                {   btn1,
                    btn2,
                    btn3,
                    btn4,
                    btn5,
                    btn6,
                    btn7,
                    btn8,
                    btn9,
                    btn10,
                    btn11,
                    btn12,
                    btn13,
                    btn14,
                    btn15,
                    btn16,
                    btn17,
                    btn18,
                    btn19,
                    btn20,
                    btn21,
                    btn22,
                    btn23,
                    btn24,
                    btn25,
                    btn26,
                    btn27,
                    btn28,
                    btn29,
                    btn30,
                    btn31,
                    btn32,
                    btn33,
                    btn34,
                    btn35,
                    btn36,
                    btn37,
                    btn38,
                    btn39,
                    btn40
                };

            //Declare a list of the 40 text boxes in order to iterate through them
            _SiteList = new List<TextBox>()
                    {
                        txtSite1Name,
                        txtSite2Name,
                        txtSite3Name,
                        txtSite4Name,
                        txtSite5Name,
                        txtSite6Name,
                        txtSite7Name,
                        txtSite8Name,
                        txtSite9Name,
                        txtSite10Name,
                        txtSite11Name,
                        txtSite12Name,
                        txtSite13Name,
                        txtSite14Name,
                        txtSite15Name,
                        txtSite16Name,
                        txtSite17Name,
                        txtSite18Name,
                        txtSite19Name,
                        txtSite20Name,
                        txtSite21Name,
                        txtSite22Name,
                        txtSite23Name,
                        txtSite24Name,
                        txtSite25Name,
                        txtSite26Name,
                        txtSite27Name,
                        txtSite28Name,
                        txtSite29Name,
                        txtSite30Name,
                        txtSite31Name,
                        txtSite32Name,
                        txtSite33Name,
                        txtSite34Name,
                        txtSite35Name,
                        txtSite36Name,
                        txtSite37Name,
                        txtSite38Name,
                        txtSite39Name,
                        txtSite40Name
                    };

            // The tray icon stays invisible until the window is hidden. CheckTrayIcon then sets
            // Visible from the window's visibility.
            _notifyIcon = new NotifyIcon();
            _notifyIcon.BalloonTipText = "Click the tray icon to restore.";
            _notifyIcon.BalloonTipTitle = "Profiles for Lync";
            _notifyIcon.Text = "Profiles for Lync";
            _notifyIcon.Click += new EventHandler(m_notifyIcon_Click);
            // The icon comes from the project's embedded resources.
            _notifyIcon.Icon = Profiles4Lync.Properties.Resources.profile4lync_new;


            // Client state changes update the status label and may trigger MinimiseOnSignIn after
            // a sign-in.
            _controller.ClientStateChanged += new EventHandler<LyncClientStateChangeEventArgs>(_controller_ClientStateChanged);
            // Controller state changes decide which site buttons are enabled and which one is
            // highlighted.
            _controller.ControllerStateChanged += new EventHandler<LyncControllerStateChangeEventArgs>(_controller_ControllerStateChanged);

            _DispatcherTimer_ReTestStatus.Tick += new EventHandler(_DispatcherTimer_ReTestStatus_Tick);
            // 3-second interval between re-reads of the client state.
            _DispatcherTimer_ReTestStatus.Interval = new TimeSpan(0, 0, 3);

            _DispatcherTimer_ReTestButtons.Tick += new EventHandler(_DispatcherTimer_ReTestButtons_Tick);
            // 1-second interval before the next refresh of the highlighted button.
            _DispatcherTimer_ReTestButtons.Interval = new TimeSpan(0, 0, 1);

            _DispatcherTimer_ReTestClient.Tick += new EventHandler(_DispatcherTimer_ReTestClient_Tick);
            // 5-second interval between checks of whether the Lync client is reachable again.
            _DispatcherTimer_ReTestClient.Interval = new TimeSpan(0, 0, 5);

            // Add the event handler for handling UI thread exceptions to the event.
            System.Windows.Forms.Application.ThreadException +=
                new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            // Set the unhandled exception mode to force all Windows Forms errors to go through
            // our handler.
            System.Windows.Forms.Application.SetUnhandledExceptionMode(
                UnhandledExceptionMode.CatchException);

            // Add the event handler for handling non-UI thread exceptions to the event. 
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Recomputes the enabled buttons from ControllerState first, then the highlight from
        /// ClientState and WhoAmI. The two steps read different state, so each one is needed.
        /// </summary>
        void _controller_ControllerStateChanged(object sender, LyncControllerStateChangeEventArgs e)
        {
            UpdateButtons();

            UpdateActiveSite();
        }

        /// <summary>
        /// Reacts to client state changes. Only the signed-in state has an action of its own, and
        /// every state updates the status label.
        /// </summary>
        void _controller_ClientStateChanged(object sender, LyncClientStateChangeEventArgs e)
        {
            switch (e.State)
            {
                // A client that is not running needs nothing extra here: UpdateConnectionStatus
                // starts the client re-test timer for that state.
                case LyncClientState.lcsNotRunning:
                    break;

                case LyncClientState.lcsSignedIn:
                    // Queued with BeginInvoke because MinimiseOnSignIn may close the window or
                    // change WindowState, which must happen on the window's dispatcher.
                    this.Dispatcher.BeginInvoke(new MinimiseOnSignInDelegate(MinimiseOnSignIn));
                    break;
            }

            // Converts the enum to display text such as "Signed In". UpdateConnectionStatus
            // matches on that text and moves to the UI thread by itself if needed.
            UpdateConnectionStatus(LyncController.GetHumanReadableState(e.State));
        }

        /// <summary>
        /// Runs once the window is shown. It refuses a second running copy, starts the controller,
        /// fills the controls and, if every site name is empty, tells the user how to add sites.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Is the app already running?
            string processName = Process.GetCurrentProcess().ProcessName;
            // The returned list includes this process. For example, a count of 2 means one other
            // copy with the same process name is already running.
            Process[] processes = Process.GetProcessesByName(processName);

            if (processes.Length > 1)
            {
                // Display a message and exits
                CustomDlgBox cdb = new CustomDlgBox("Another instance of "
                    + "Profiles for Lync"
                    , "is already running", "Warn");
                cdb.Owner = System.Windows.Application.Current.MainWindow;
                // Close, then return, so this copy never calls _controller.Init or loads any
                // values.
                cdb.ShowDialog(); Close(); return;
            }

            // Init must come before UpdateButtons, because UpdateButtons enables buttons only when
            // the controller reports the initialised state.
            _controller.Init();

            // LoadValues must come before UpdateButtons, because the enabling rule reads the text
            // boxes that LoadValues fills.
            LoadValues();

            UpdateButtons();

            UpdateActiveSite();
            //Is every site text empty?
            bool allblank = true;
            // Stops at the first non-empty name. Only when all 40 names are empty does the setup
            // hint appear.
            for (int i = 0; i < _SiteList.Count; i++)
            {   if (_SiteList[i].Text != string.Empty)
                { allblank = false; break;}
            }
            if (allblank)
            {
                CustomDlgBox cdb = new CustomDlgBox("You have no accounts setup."
                    , "Click File/Setup (Ctrl+S) to add some.", "Info");
                cdb.Owner = System.Windows.Application.Current.MainWindow;
                cdb.ShowDialog();
            }
        }

        /// <summary>
        /// Method to load the values into the Site list and thence the 
        /// textboxes of the settings (and everything else)
        /// </summary>
        private void LoadValues()
        {
            //Relies on the fact that the _ButtonList array and the _SiteList will
            //contain 40 items each.
            for (int i = 0; i < _ButtonList.Count; i++)
            {
                // The Site object rides on the button's Tag, and SiteClicked casts it back.
                // App.SiteList needs at least 40 entries, or this index throws.
                _ButtonList[i].Tag = App.SiteList[i];
                // UpdateButtons enables a button only when this name text is not empty.
                _SiteList[i].Text = App.SiteList[i].Name;
            }
        }

        /// <summary>
        /// Subroutine to set the Buttons to the appropriate state
        /// in accordance with the state of the Lync Client
        /// </summary>
        private void UpdateButtons()
        {

            // Only the initialised controller state can enable any button. Every other state
            // disables all 40.
            switch (_controller.ControllerState)
            {
                case LyncControllerState.lcnsInitialised:
                    // For each site, the button is enabled only when its name box is non-empty.
                    // For example, if txtSite3Name is empty, btn3 stays disabled.
                    for (int i = 0; i < _SiteList.Count; i++)
                {
                    _ButtonList[i].IsEnabled = false;
                    if (_SiteList[i].Text == "")
                    {
                        _ButtonList[i].IsEnabled = false;
                        continue;
                    }
                        _ButtonList[i].IsEnabled = true;
                       }
                    break;

                default:
                    // Covers every controller state other than lcnsInitialised, so no sign-in can
                    // start from a button while the controller is not ready.
                    for (int i = 0; i < _ButtonList.Count; i++)
                    {
                        _ButtonList[i].IsEnabled = false;
                    }
                    break;
                }
        }

        /// <summary>
        /// Keydown anywhere in the window
        /// Shift-click will move up into the second pane
        /// Ctrl-click will move up 
        /// into the third pane
        /// Alt-click will move up into the fourth pane
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            // Unwrapping it lets Alt plus a digit select a site in the fourth tab.
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            // The modifiers must match exactly: Shift alone picks tab 1, Ctrl alone tab 2, Alt
            // alone tab 3. A combination such as Ctrl+Shift matches none and leaves the tab as it
            // was.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                Tabby.SelectedIndex = 1;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                Tabby.SelectedIndex = 2;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                Tabby.SelectedIndex = 3;
            }

            // Keys not listed in this switch, and Select, Print, Execute and PrintScreen, leave the
            // key unchanged, so only the listed keys are remapped to a digit key.
            switch (key)
            {
                // These are the keys the numeric keypad sends with Num Lock off, each mapped to
                // the digit printed on it: End is 1, Down 2, PageDown 3, Left 4, Clear 5, Right 6,
                // Home 7, Up 8, PageUp 9, Insert 0.
                case Key.End:
                    key = Key.D1;
                    break;
                case Key.Down:
                    key = Key.D2;
                    break;
                case Key.PageDown:
                    key = Key.D3;
                    break;
                case Key.Left:
                    key = Key.D4;
                    break;
                case Key.Clear:
                    key = Key.D5;
                    break;
                case Key.Right:
                    key = Key.D6;
                    break;
                case Key.Home:
                    key = Key.D7;
                    break;
                case Key.Up:
                    key = Key.D8;
                    break;
                case Key.PageUp:
                    key = Key.D9;
                    break;
                case Key.Insert:
                    key = Key.D0;
                    break;
                case Key.Select:
                    break;
                case Key.Print:
                    break;
                case Key.Execute:
                    break;
                case Key.PrintScreen:
                    break;
            }

            // Only top-row or keypad digits start a sign-in. Any other key is left unhandled so it
            // reaches the focused control as usual.
            if (key >= Key.D0 &&
                key <= Key.D9 ||
                key >= Key.NumPad0 &&
                key <= Key.NumPad9)
            {
                int i = (int)key;

                // WPF numbers Key.D0 to Key.D9 in order, so subtracting Key.D0 gives the typed
                // digit. For example, D3 becomes 3.
                if (key >= Key.D0 &&
                    key <= Key.D9) i -= (int)Key.D0;
                // The same holds for Key.NumPad0 to Key.NumPad9. For example, NumPad7 becomes 7.
                if (key >= Key.NumPad0 &&
                    key <= Key.NumPad9)
                {
                    i -= (int)Key.NumPad0;
                }

                // The 0 key stands for the tenth button, so the keys 1 to 9 and then 0 cover the
                // ten buttons of one tab.
                if (i == 0) i = 10;
                // Adds 10 for each tab after the first. For example, Ctrl+3 selects tab 2, so i
                // becomes 3 + 20 = 23, then 22 after the decrement, which is the 23rd site.
                if (Tabby.SelectedIndex == 1) i += 10;
                if (Tabby.SelectedIndex == 2) i += 20;
                if (Tabby.SelectedIndex == 3) i += 30;
                // Set before BeginSignin so that the resulting signed-in event lets
                // MinimiseOnSignIn apply the OnLogin setting.
                _signedInByCode = true;
                // Turns the 1-based slot number into a 0-based index into App.SiteList.
                i--;
                // Reads the site straight from App.SiteList by index, so this path does not look
                // at the button's IsEnabled state.
                Site site = App.SiteList[i];
                _controller.BeginSignin(site);
                // Marking the key handled stops the digit from also being typed into a focused
                // text box.
                e.Handled = true;
            }
            else
                e.Handled = false;
        }

        /// <summary>
        /// Releasing Ctrl or Alt returns to the first tab, undoing the tab switch made on key down.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {

            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            switch (key)
            {
                // Releasing Shift is consumed but does not reset the tab, so the Shift tab stays
                // selected.
                case Key.LeftShift:
                case Key.RightShift:
                    e.Handled = true;
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    Tabby.SelectedIndex = 0;
                    e.Handled = true;
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// One-shot: it stops itself first, so it fires again only if UpdateConnectionStatus
        /// restarts it for a status that still needs polling.
        /// </summary>
        private void _DispatcherTimer_ReTestStatus_Tick(object sender, EventArgs e)
        {
            _DispatcherTimer_ReTestStatus.Stop();
            try
            {
                // Feeds the current state back through UpdateConnectionStatus. While that state
                // stays Signed Out or Unknown, the timer is restarted, which polls about every 3
                // seconds.
                UpdateConnectionStatus(LyncController.GetHumanReadableState(_controller.ClientState));
            }
            catch { System.Windows.MessageBox.Show("Yeah - didn't like that"); }
            try
            {
                // Asks the controller to Probe. A failure here is caught and reported apart from a
                // failure of the status update above.
                _controller.Probe();
            }
            catch { System.Windows.MessageBox.Show("Yeah - didn't like that 2"); }
        }

        /// <summary>
        /// Update the connection status indicator
        /// </summary>
        /// <param name="s">Connection status</param>
        private void UpdateConnectionStatus(string s)
        {
            // Placeholders only: the second switch always assigns both values before they are
            // used.
            SolidColorBrush brush = new SolidColorBrush();
            FontWeight weight = new FontWeight();

            // The first switch starts timers and queues highlight refreshes for the given status.
            // The second switch picks the colour and weight.
            switch (s)
            {
                case "Signed Out":
                case "Unknown":
                    // Signed Out or Unknown restarts the 3-second status poll.
                    _DispatcherTimer_ReTestStatus.Start();
                    break;
                // Each not-running state is listed both by its raw enum name and by its
                // human-readable name (from GetHumanReadableState).
                case "lcsInvalid":
                // Each not-running state appears under both its enum name and its human-readable
                // name.
                case "lcsNotRunning":
                case "Invalid":
                case "Not Running":
                    // Starts the 5-second client re-test, and changes s to "Not Running" so every
                    // variant shows the same text.
                    _DispatcherTimer_ReTestClient.Start();
                    s = "Not Running";
                    break;
                case "Signed In":
                    // Queued at Input priority so the highlight is refreshed after the current
                    // work on the dispatcher.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                                        new Action(() => { UpdateActiveSite(); }));
                    break;
                case "Signing Out":
                    // Signing Out keeps polling status until it settles, and also refreshes the
                    // highlight so the previous site's button can turn gray.
                    _DispatcherTimer_ReTestStatus.Start();
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                        new Action(() => { UpdateActiveSite(); }));
                    break;
            }
            // After the first switch, all four not-running variants arrive here as "Not Running",
            // which is shown bold crimson. Every other status is shown normal and black.
            switch (s)
            {
                case "lcsInvalid":
                case "lcsNotRunning":
                case "Invalid":
                case "Not Running":
                    weight = FontWeights.Bold;
                    brush = Brushes.Crimson;
                    break;
                default:
                    weight = FontWeights.Normal;
                    brush = Brushes.Black;
                    break;
            }

            // When called off the label's thread, the whole method is queued again with the same s
            // and runs on that thread, both switches included.
            if (connectionStatus.Dispatcher.CheckAccess())
            {
                connectionStatus.Text = s;
                connectionStatus.Foreground = brush;
                connectionStatus.FontWeight = weight;
            }
            else
                try
                {
                    // Errors while queuing are swallowed, so a failed status update leaves the
                    // label as it was.
                    connectionStatus.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new UpdateConnectionStatusDelegate(UpdateConnectionStatus), s);
                }
                catch { }
        }

        /// <summary>
        /// When minimised with the MinimiseToTray setting on, the window hides, and the
        /// IsVisibleChanged handler then shows the tray icon. Any other state is remembered for
        /// restoring later.
        /// </summary>
        private void OnStateChanged(object sender, System.EventArgs args)
        {
            // Only the Minimized state is skipped, which is why _storedWindowState never holds
            // Minimized.
            if (WindowState == WindowState.Minimized)
            {
                if (Profiles4Lync.Properties.Settings.Default.MinimiseToTray)
                {
                    Hide();
                    // The 2000 passed below is the balloon timeout in milliseconds.
                    if (_notifyIcon != null)
                        _notifyIcon.ShowBalloonTip(2000);
                }
            }
            else
                _storedWindowState = WindowState;
        }

        /// <summary>
        /// Keeps the tray icon visible exactly while the window is hidden.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            CheckTrayIcon();
        }

        /// <summary>
        /// Brings the window back from the tray. Show raises IsVisibleChanged, which hides the tray
        /// icon again.
        /// </summary>
        void m_notifyIcon_Click(object sender, EventArgs e)
        {
            Show();
            // Restores Normal or Maximized, whichever was last in effect before minimising.
            WindowState = _storedWindowState;
        }

        private void CheckTrayIcon()
        {
            ShowTrayIcon(!this.IsVisible);
        }

        private void ShowTrayIcon(bool show)
        {
            if (_notifyIcon != null)
                _notifyIcon.Visible = show;
        }

        /// <summary>
        /// After a sign-in started from this window, applies the OnLogin setting: 1 closes the app,
        /// 2 minimises it, anything else does nothing. The flag is cleared first, so each request
        /// acts only once.
        /// </summary>
        private void MinimiseOnSignIn()
        {
            if (_signedInByCode == true)
            {
                _signedInByCode = false;
                switch (Profiles4Lync.Properties.Settings.Default.OnLogin)
                {
                    case 1: //close
                        // Disposes the tray icon before closing. The Closing handler calls Cleanup
                        // again, and its null checks make that second call do nothing.
                        Cleanup();
                        Close();
                        break;

                    case 2: //minimise
                        // Minimising raises StateChanged, so OnStateChanged may then hide the
                        // window to the tray.
                        WindowState = WindowState.Minimized;
                        break;

                    default: //do nothing
                        break;
                }
            }
        }

        /// <summary>
        /// Every close path, including the title bar, disposes the tray icon through Cleanup.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Cleanup();
        }

        /// <summary>
        /// Function called if the LyncClient is Not Running and a menu command is called that is
        /// dependent on the client being up and running
        /// </summary>
        private void LyncIsNotRunning()
        {
            CustomDlgBox cdb = new CustomDlgBox(
                    "Lync is not running."
                    , "Restart it and click File/Reconnect (F5)."
                    , "Error");
            cdb.Owner = System.Windows.Application.Current.MainWindow;
            cdb.ShowDialog();
        }

        private void _DispatcherTimer_ReTestButtons_Tick(object sender, EventArgs e)
        {
            // One-shot: stops itself, then refreshes the highlighted button once.
            _DispatcherTimer_ReTestButtons.Stop();
            UpdateActiveSite();
        }

        /// <summary>
        /// Method to change the color of the button for the currently logged in site
        /// </summary>
        private void UpdateActiveSite()
        {
            // Paints the button of the site the client is signed into with a highlight brush and
            // switches to its tab. Every other button is painted light gray.
            string whoami;
            BrushConverter bc;
            SolidColorBrush mySolidColorBrush;
            // Reading WhoAmI can throw when the client is unreachable. An empty string then
            // matches no site address, so no button is highlighted.
            try
            { whoami = _controller.WhoAmI; }
            catch
            { whoami = string.Empty; }
            try
            {
                if (_controller != null)
                {
                    if (_controller.ClientState == LyncClientState.lcsSignedIn)
                    {
                        // Removes the "sip:" prefix so the URI compares with Site.Address. For
                        // example, "sip:user@host" becomes "user@host".
                        whoami = whoami.Replace("sip:", string.Empty);
                        for (int i = 0; i < _SiteList.Count; i++)
                        {
                            // An address match alone is not enough: the client's configuration
                            // mode must also agree with the site's ManualDNS flag.
                            if (whoami == App.SiteList[i].Address)
                            { 
                                // Manual mode needs ManualDNS true, and Automatic mode needs
                                // ManualDNS false. A site with the same address but the other mode
                                // stays gray.
                                if (
                                    ( _controller.AutoManual == Microsoft.Lync.Model.LyncClientConfigurationMode.Manual
                                       && App.SiteList[i].ManualDNS == true)
                                   ||
                                   (_controller.AutoManual == Microsoft.Lync.Model.LyncClientConfigurationMode.Automatic
                                       && App.SiteList[i].ManualDNS == false)
                                    )
                                {

                                    bc = new BrushConverter();
                                    // Parses the highlight colour from an ARGB hex string. It is
                                    // the only colour used to mark the signed-in site.
                                    mySolidColorBrush = bc.ConvertFrom("#FFA9D1F4") as SolidColorBrush;
                                    _ButtonList[i].Background = mySolidColorBrush;
                                    // Each tab holds ten buttons, so integer division gives the
                                    // tab. For example, index 23 gives 23 / 10 = 2, the third tab.
                                    Tabby.SelectedIndex = i / 10;
                                }
                                else
                                {
                                    _ButtonList[i].Background = Brushes.LightGray;
                                }
                            }
                            else
                            {
                                _ButtonList[i].Background = Brushes.LightGray;
                            }
                        }
                    }
                    else
                    {
                        // Whenever the client is not signed in, no site is marked and all buttons
                        // return to light gray.
                        for (int i = 0; i <= _SiteList.Count-1; i++)
                        {
                            _ButtonList[i].Background = Brushes.LightGray;
                        }
                    }
                }else
                {
                    for (int i = 0; i <= _SiteList.Count-1; i++)
                    {
                        _ButtonList[i].Background = Brushes.LightGray;
                    }
                }
            }
            catch { for (int i = 0; i <= _SiteList.Count-1; i++)
                    {
                        _ButtonList[i].Background = Brushes.LightGray;
                    }
            }
        }

        /// <summary>
        /// Checks whether the Lync client is reachable again. On success the timer stops; on
        /// failure the controller is re-initialised and the timer keeps firing every 5 seconds.
        /// </summary>
        private void _DispatcherTimer_ReTestClient_Tick(object sender, EventArgs e)
        {
            try
            {
                //If this succeeds, the Lync client is running again; otherwise re-init
                string whoami = _controller.WhoAmI;

                _DispatcherTimer_ReTestClient.Stop();
            }
            catch
            {
                try
                {
                    // DeInit and then Init rebuild the controller's link to the client. The
                    // controller's events then report the new client state.
                    _controller.DeInit();
                    _controller.Init();

                }
                catch { System.Windows.MessageBox.Show("Re-Test Client failed"); }
            }
        }
        #endregion


        /// <summary>
        /// handles closing of app via file menu
        /// </summary>
        private void mnuFileExit_Click(object sender, RoutedEventArgs e)
        {
            // Cleanup runs before Close, and the Closing handler runs Cleanup again. The null
            // checks in Cleanup make the repeat harmless.
            Cleanup();
            this.Close();
        }

        /// <summary>
        /// handles Reconnct of app via file menu
        /// </summary>
        private void mnuFileReconnect_Click(object sender, RoutedEventArgs e)
        {
            // A failed DeInit is reported but does not stop the reconnect: Init still runs
            // afterwards.
            try
            {
                _controller.DeInit();
            }
            catch
            {
                System.Windows.MessageBox.Show("_controller.DeInit failed");
            }

            _controller.Init();

            // Queued at Input priority so the buttons are recomputed after Init has returned and
            // pending input has been handled.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                new System.Action(() =>
                {
                    UpdateButtons();
                }));
        }

        /// <summary>
        /// handles setup control of app via file menu.
        /// </summary>
        private void mnuFileSetup_Click(object sender, RoutedEventArgs e)
        {
            // The setup dialog is modal. Once it closes, LoadValues and UpdateButtons are queued
            // to refresh the buttons' Tags, names and enabled state from App.SiteList.
            SetupDialog wind = new SetupDialog();
            wind.Owner = System.Windows.Application.Current.MainWindow;
            wind.ShowDialog();
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input,
                    new System.Action(() =>
                        {
                            LoadValues();
                            UpdateButtons();
                        }));

        }

        private void mnuHelpAbout_Click(object sender, RoutedEventArgs e)
        {
            // Opens the about window modally, owned by this window.
            Window2 wind = new Window2();
            wind.Owner = this;
            wind.ShowDialog();
        }

        private void mnuHelpReadme_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start resolves the relative name against the current working directory and
            // opens it with the program associated with .html. Any failure shows an error dialog
            // instead.
            try
            { System.Diagnostics.Process.Start("readme.html"); }
            catch
            {
                CustomDlgBox cdb = new CustomDlgBox("Sorry - the readme file isn't"
                    , "where it's meant to be.", "Error");
                cdb.Owner = System.Windows.Application.Current.MainWindow;
                cdb.ShowDialog();
            }
        }

        /// <summary>
        /// Export the Default connection settings to csv (comma-separated values)
        /// File is formatted as 40 lines, one per site, 
        /// each line terminated by CR+LF
        /// </summary>
        private void mnuFileExport_Click(object sender, RoutedEventArgs e)
        {
            // Both import and export start their file dialogs in the user's Personal (Documents)
            // folder.
            String appDataFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog1.InitialDirectory = appDataFolder;
            saveFileDialog1.Title = "Export to...";
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.DefaultExt = "csv";
            saveFileDialog1.Filter = "CSV text (*.csv)|*.csv|All Files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;

            // Writes only after OK with a non-empty file name. Cancelling leaves everything
            // unchanged.
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                if (saveFileDialog1.FileName != "")
                {
                    // Writes the stored Site1 to Site40 setting strings in slot order, each
                    // followed by AppendLine's Environment.NewLine. The file therefore always has
                    // 40 lines, in the same format that import reads.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(Properties.Settings.Default.Site1);
                    sb.AppendLine(Properties.Settings.Default.Site2);
                    sb.AppendLine(Properties.Settings.Default.Site3);
                    sb.AppendLine(Properties.Settings.Default.Site4);
                    sb.AppendLine(Properties.Settings.Default.Site5);
                    sb.AppendLine(Properties.Settings.Default.Site6);
                    sb.AppendLine(Properties.Settings.Default.Site7);
                    sb.AppendLine(Properties.Settings.Default.Site8);
                    sb.AppendLine(Properties.Settings.Default.Site9);
                    sb.AppendLine(Properties.Settings.Default.Site10);
                    sb.AppendLine(Properties.Settings.Default.Site11);
                    sb.AppendLine(Properties.Settings.Default.Site12);
                    sb.AppendLine(Properties.Settings.Default.Site13);
                    sb.AppendLine(Properties.Settings.Default.Site14);
                    sb.AppendLine(Properties.Settings.Default.Site15);
                    sb.AppendLine(Properties.Settings.Default.Site16);
                    sb.AppendLine(Properties.Settings.Default.Site17);
                    sb.AppendLine(Properties.Settings.Default.Site18);
                    sb.AppendLine(Properties.Settings.Default.Site19);
                    sb.AppendLine(Properties.Settings.Default.Site20);
                    sb.AppendLine(Properties.Settings.Default.Site21);
                    sb.AppendLine(Properties.Settings.Default.Site22);
                    sb.AppendLine(Properties.Settings.Default.Site23);
                    sb.AppendLine(Properties.Settings.Default.Site24);
                    sb.AppendLine(Properties.Settings.Default.Site25);
                    sb.AppendLine(Properties.Settings.Default.Site26);
                    sb.AppendLine(Properties.Settings.Default.Site27);
                    sb.AppendLine(Properties.Settings.Default.Site28);
                    sb.AppendLine(Properties.Settings.Default.Site29);
                    sb.AppendLine(Properties.Settings.Default.Site30);
                    sb.AppendLine(Properties.Settings.Default.Site31);
                    sb.AppendLine(Properties.Settings.Default.Site32);
                    sb.AppendLine(Properties.Settings.Default.Site33);
                    sb.AppendLine(Properties.Settings.Default.Site34);
                    sb.AppendLine(Properties.Settings.Default.Site35);
                    sb.AppendLine(Properties.Settings.Default.Site36);
                    sb.AppendLine(Properties.Settings.Default.Site37);
                    sb.AppendLine(Properties.Settings.Default.Site38);
                    sb.AppendLine(Properties.Settings.Default.Site39);
                    sb.AppendLine(Properties.Settings.Default.Site40);

                    // WriteAllText creates the file or overwrites an existing one completely.
                    File.WriteAllText(saveFileDialog1.FileName, sb.ToString());
                }
        }

        /// <summary>
        /// Import the Default connection settings from csv (comma-separated values)
        /// File is formatted as 40 lines, one per site, 
        /// each line terminated by CR+LF
        /// </summary>
        private void mnuFileImport_Click(object sender, RoutedEventArgs e)
        {
            // Import mirrors export: it starts in the same folder and uses the same CSV filter.
            String appDataFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.InitialDirectory = appDataFolder;
            openFileDialog1.Title = "Import from...";
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.DefaultExt = "csv";
            openFileDialog1.Filter = "CSV text (*.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                if (openFileDialog1.FileName != "")
                {
                    // count is the next slot, from 1 to 40, to receive a line from the file.
                    int count = 1;
                    String line = "";
                    using (StreamReader file = File.OpenText(openFileDialog1.FileName))
                    {
                        // App.SiteList is emptied before reading. From here on it holds only the
                        // lines read plus the padding added below.
                        App.SiteList.Clear();
                        while ((line = file.ReadLine()) != null)
                        {
                            // Blank lines and lines without a comma are skipped and use no slot.
                            // For example, a file with three valid lines fills slots 1 to 3, and
                            // the padding loop fills slots 4 to 40.
                            if (line.Trim() != "" && line.Contains(","))
                            {
                                // Once count passes 40, no case matches and no setting changes,
                                // yet the line is still added to App.SiteList. LoadValues uses
                                // only the first 40 entries.
                                switch (count)
                                {
                                    case 1:
                                        Properties.Settings.Default.Site1 = line;
                                        break;
                                    case 2:
                                        Properties.Settings.Default.Site2 = line;
                                        break;
                                    case 3:
                                        Properties.Settings.Default.Site3 = line;
                                        break;
                                    case 4:
                                        Properties.Settings.Default.Site4 = line;
                                        break;
                                    case 5:
                                        Properties.Settings.Default.Site5 = line;
                                        break;
                                    case 6:
                                        Properties.Settings.Default.Site6 = line;
                                        break;
                                    case 7:
                                        Properties.Settings.Default.Site7 = line;
                                        break;
                                    case 8:
                                        Properties.Settings.Default.Site8 = line;
                                        break;
                                    case 9:
                                        Properties.Settings.Default.Site9 = line;
                                        break;
                                    case 10:
                                        Properties.Settings.Default.Site10 = line;
                                        break;
                                    case 11:
                                        Properties.Settings.Default.Site11 = line;
                                        break;
                                    case 12:
                                        Properties.Settings.Default.Site12 = line;
                                        break;
                                    case 13:
                                        Properties.Settings.Default.Site13 = line;
                                        break;
                                    case 14:
                                        Properties.Settings.Default.Site14 = line;
                                        break;
                                    case 15:
                                        Properties.Settings.Default.Site15 = line;
                                        break;
                                    case 16:
                                        Properties.Settings.Default.Site16 = line;
                                        break;
                                    case 17:
                                        Properties.Settings.Default.Site17 = line;
                                        break;
                                    case 18:
                                        Properties.Settings.Default.Site18 = line;
                                        break;
                                    case 19:
                                        Properties.Settings.Default.Site19 = line;
                                        break;
                                    case 20:
                                        Properties.Settings.Default.Site20 = line;
                                        break;
                                    case 21:
                                        Properties.Settings.Default.Site21 = line;
                                        break;
                                    case 22:
                                        Properties.Settings.Default.Site22 = line;
                                        break;
                                    case 23:
                                        Properties.Settings.Default.Site23 = line;
                                        break;
                                    case 24:
                                        Properties.Settings.Default.Site24 = line;
                                        break;
                                    case 25:
                                        Properties.Settings.Default.Site25 = line;
                                        break;
                                    case 26:
                                        Properties.Settings.Default.Site26 = line;
                                        break;
                                    case 27:
                                        Properties.Settings.Default.Site27 = line;
                                        break;
                                    case 28:
                                        Properties.Settings.Default.Site28 = line;
                                        break;
                                    case 29:
                                        Properties.Settings.Default.Site29 = line;
                                        break;
                                    case 30:
                                        Properties.Settings.Default.Site30 = line;
                                        break;
                                    case 31:
                                        Properties.Settings.Default.Site31 = line;
                                        break;
                                    case 32:
                                        Properties.Settings.Default.Site32 = line;
                                        break;
                                    case 33:
                                        Properties.Settings.Default.Site33 = line;
                                        break;
                                    case 34:
                                        Properties.Settings.Default.Site34 = line;
                                        break;
                                    case 35:
                                        Properties.Settings.Default.Site35 = line;
                                        break;
                                    case 36:
                                        Properties.Settings.Default.Site36 = line;
                                        break;
                                    case 37:
                                        Properties.Settings.Default.Site37 = line;
                                        break;
                                    case 38:
                                        Properties.Settings.Default.Site38 = line;
                                        break;
                                    case 39:
                                        Properties.Settings.Default.Site39 = line;
                                        break;
                                    case 40:
                                        Properties.Settings.Default.Site40 = line;
                                        break;

                                }
                                // Moves on to the next slot, then adds a Site built from the same
                                // line, so settings and list stay in the same order.
                                count++;
                                App.SiteList.Add(new Site(line));
                            }
                        }
                        // Pads every slot the file did not fill with a lone comma, the smallest
                        // content that passes the comma check above. This keeps all 40 settings
                        // and list entries present.
                        while (count <= 40)
                        {
                            switch (count)
                            {
                                case 1:
                                    Properties.Settings.Default.Site1 = ",";
                                    break;
                                case 2:
                                    Properties.Settings.Default.Site2 = ",";
                                    break;
                                case 3:
                                    Properties.Settings.Default.Site3 = ",";
                                    break;
                                case 4:
                                    Properties.Settings.Default.Site4 = ",";
                                    break;
                                case 5:
                                    Properties.Settings.Default.Site5 = ",";
                                    break;
                                case 6:
                                    Properties.Settings.Default.Site6 = ",";
                                    break;
                                case 7:
                                    Properties.Settings.Default.Site7 = ",";
                                    break;
                                case 8:
                                    Properties.Settings.Default.Site8 = ",";
                                    break;
                                case 9:
                                    Properties.Settings.Default.Site9 = ",";
                                    break;
                                case 10:
                                    Properties.Settings.Default.Site10 = ",";
                                    break;
                                case 11:
                                    Properties.Settings.Default.Site11 = ",";
                                    break;
                                case 12:
                                    Properties.Settings.Default.Site12 = ",";
                                    break;
                                case 13:
                                    Properties.Settings.Default.Site13 = ",";
                                    break;
                                case 14:
                                    Properties.Settings.Default.Site14 = ",";
                                    break;
                                case 15:
                                    Properties.Settings.Default.Site15 = ",";
                                    break;
                                case 16:
                                    Properties.Settings.Default.Site16 = ",";
                                    break;
                                case 17:
                                    Properties.Settings.Default.Site17 = ",";
                                    break;
                                case 18:
                                    Properties.Settings.Default.Site18 = ",";
                                    break;
                                case 19:
                                    Properties.Settings.Default.Site19 = ",";
                                    break;
                                case 20:
                                    Properties.Settings.Default.Site20 = ",";
                                    break;
                                case 21:
                                    Properties.Settings.Default.Site21 = ",";
                                    break;
                                case 22:
                                    Properties.Settings.Default.Site22 = ",";
                                    break;
                                case 23:
                                    Properties.Settings.Default.Site23 = ",";
                                    break;
                                case 24:
                                    Properties.Settings.Default.Site24 = ",";
                                    break;
                                case 25:
                                    Properties.Settings.Default.Site25 = ",";
                                    break;
                                case 26:
                                    Properties.Settings.Default.Site26 = ",";
                                    break;
                                case 27:
                                    Properties.Settings.Default.Site27 = ",";
                                    break;
                                case 28:
                                    Properties.Settings.Default.Site28 = ",";
                                    break;
                                case 29:
                                    Properties.Settings.Default.Site29 = ",";
                                    break;
                                case 30:
                                    Properties.Settings.Default.Site30 = ",";
                                    break;
                                case 31:
                                    Properties.Settings.Default.Site31 = ",";
                                    break;
                                case 32:
                                    Properties.Settings.Default.Site32 = ",";
                                    break;
                                case 33:
                                    Properties.Settings.Default.Site33 = ",";
                                    break;
                                case 34:
                                    Properties.Settings.Default.Site34 = ",";
                                    break;
                                case 35:
                                    Properties.Settings.Default.Site35 = ",";
                                    break;
                                case 36:
                                    Properties.Settings.Default.Site36 = ",";
                                    break;
                                case 37:
                                    Properties.Settings.Default.Site37 = ",";
                                    break;
                                case 38:
                                    Properties.Settings.Default.Site38 = ",";
                                    break;
                                case 39:
                                    Properties.Settings.Default.Site39 = ",";
                                    break;
                                case 40:
                                    Properties.Settings.Default.Site40 = ",";
                                    break;
                            }
                            // Without this padding App.SiteList could hold fewer than 40 entries,
                            // and LoadValues and UpdateActiveSite index it up to 39.
                            App.SiteList.Add(new Site(","));
                            count++;
                        }
                        // Saves the changed settings so the imported sites remain after a restart.
                        Properties.Settings.Default.Save();
                    }
                    // Runs after the file is closed: it copies the rebuilt App.SiteList into the
                    // buttons and text boxes, then recomputes enabled state and highlight.
                    LoadValues();
                    UpdateButtons();
                    UpdateActiveSite();

                }

        }

        /// <summary>
        /// Disposes the tray icon and drops the reference. A repeated call finds null and does
        /// nothing, so any number of close paths can call it.
        /// </summary>
        private void Cleanup()
        {
            if (_notifyIcon != null)
                _notifyIcon.Dispose();
            if (_notifyIcon != null)
                _notifyIcon = null;
        }

        /// <summary>
        /// Generic click handler for one of 40 buttons
        /// (1 per configured site)
        /// Attempts to sign into the Lync server at the 
        /// designated URI or server name
        /// </summary>
        private void SiteClicked(object sender, RoutedEventArgs e)
        {
            // Set before BeginSignin so the resulting signed-in event applies the OnLogin setting.
            _signedInByCode = true;
            Site site = (Site)((Control)sender).Tag;
            _controller.BeginSignin(site);
        }


        /// <summary>
        /// Handles exceptions on Windows Forms threads, which SetUnhandledExceptionMode in the
        /// constructor routes here. It shows the message and stack trace, then ends the process.
        /// </summary>
        private static void Application_ThreadException(object sender,
        System.Threading.ThreadExceptionEventArgs e)
        {
            try
            {
                // exit the application so it doesn't remain
                // in an "unstable" state
                System.Windows.Forms.MessageBox.Show(
                    "Whoops! Please contact Pelneria with the following information:"
                    + "\n\n" + e.Exception.Message + e.Exception.StackTrace
                    , "Application Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // In finally, so the process is killed even if showing the message box throws.
                // Kill skips the Closing handler and Cleanup.
                Process.GetCurrentProcess().Kill();

            }
        }

        /// <summary>
        /// Handles Application exception when it doesn't belong to an instantiated
        /// controller.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender,
            UnhandledExceptionEventArgs e)
        {
            try
            {
                // If ExceptionObject is not an Exception, this cast throws, and the finally block
                // still kills the process.
                Exception ex = (Exception)e.ExceptionObject;
                System.Windows.Forms.MessageBox.Show(
                    "Whoops! Please contact Pelneria with the following information:"
                    + "\n\n" + ex.Message + ex.StackTrace
                    , "Fatal Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Ends the process at once, whether or not the message box could be shown.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
