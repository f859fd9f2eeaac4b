/*
 * Wraps a running Lync client. Init attaches to it, subscribes to its state and disconnect events,
 * and publishes two values through events: the mirrored client state and the controller's own
 * lifecycle state. WhoAmI, AutoManual, BeginSignout and the later steps of BeginSignin read the
 * stored client, so Init has to succeed before they are used. BeginSignin applies a Site's
 * credentials and optional manual server URLs, brings the Lync window forward, signs out
 * synchronously if needed, then starts an asynchronous sign-in. DeInit and the disconnect handler
 * drop the client reference, and after that Init has to run again.
 */
using System;
using System.Runtime.InteropServices;

// Microsoft Lync SDK
using Microsoft.Lync.Model;

namespace Profiles4Lync
{
    /// <summary>
    /// Keeps two separate states: ClientState mirrors what the Lync client reports, and
    /// ControllerState tracks whether this wrapper is attached.
    /// </summary>
    public class LyncController
    {
        /// <summary>
        /// Win32 show command that restores a minimised or maximised window to its normal size and
        /// position; PopLync passes it to ShowWindowAsync.
        /// </summary>
        private const int SW_SHOWNORMAL = 1; 
        /// <summary>
        /// Null until Init obtains a client. DeInit sets it back to null, and so does the
        /// disconnect handler.
        /// </summary>
        private Microsoft.Lync.Model.LyncClient _lyncClient;
        private LyncClientState _clientState = LyncClientState.lcsNotRunning;
        private LyncControllerState _controllerState = LyncControllerState.lcnsUninitialised;

        /// <summary>
        /// Win32 imports that PopLync uses to find the Lync main window and bring it to the front.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Raised every time ClientState is assigned, even when the value has not changed.
        /// </summary>
        public event EventHandler<LyncClientStateChangeEventArgs> ClientStateChanged;
        /// <summary>
        /// Raised every time ControllerState is assigned, but queued rather than run straight away.
        /// </summary>
        public event EventHandler<LyncControllerStateChangeEventArgs> ControllerStateChanged;

        public LyncClientState ClientState
        {
            get { return _clientState; }
            // The value is stored before handlers run, so a handler that reads ClientState sees
            // the new value.
            protected set {
                _clientState = value;

                if (ClientStateChanged != null)
                {
                    try
                    {
                        // Dispatcher.CurrentDispatcher belongs to the thread doing the assignment,
                        // so Invoke runs the handlers synchronously on that thread; exceptions
                        // they throw are caught below and shown.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(ClientStateChanged, this, new LyncClientStateChangeEventArgs(value));
                    }
                    catch (Exception exc)
                    {
                        System.Windows.MessageBox.Show("ClientState exception caught: " + exc);
                    }
                }
            }
        }
        public LyncControllerState ControllerState
        {
            get { return _controllerState; }
            protected set {
                _controllerState = value;

                if (ControllerStateChanged != null)
                {
                    try
                    {
                        // BeginInvoke only queues the handlers at Input priority on this thread's
                        // dispatcher, so they run later, and exceptions they throw surface in the
                        // dispatcher rather than in this catch.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(ControllerStateChanged,
                                                                                   System.Windows.Threading.DispatcherPriority.Input,
                                                                                   this, new LyncControllerStateChangeEventArgs(value));
                    }
                    catch (Exception exc)
                    {
                        System.Windows.MessageBox.Show("ControllerState exception caught: " + exc);
                    }
                }
            }
        }
        /// <summary>
        /// Reads through _lyncClient, so it throws a NullReferenceException before Init or after
        /// DeInit.
        /// </summary>
        public string WhoAmI
        {
            get { return _lyncClient.Self.Contact.Uri; }
        }
        /// <summary>
        /// Reports the sign-in configuration mode, which BeginSignin switches between Manual and
        /// None.
        /// </summary>
        public LyncClientConfigurationMode AutoManual
        {
            get { return _lyncClient.SignInConfiguration.Mode; }
        }

        /// <summary>
        /// These are similar to the class methods for a typical ActiveX COM control like MSCOMM32.OCX
        /// </summary>
        public void Init()
        {
            try
            {
                // GetClient throws ClientNotFoundException when no Lync process is available; that
                // case is handled by the first catch.
                _lyncClient = Microsoft.Lync.Model.LyncClient.GetClient();

                if (_lyncClient != null)
                { 
                    // SetupLyncClient fetches a client only when the field is null, so here it
                    // adds nothing after a successful GetClient.
                    SetupLyncClient();
                    WireUpEvents();
                    // The cast relies on LyncClientState using the same numeric values as the
                    // SDK's ClientState.
                    this.ClientState = (LyncClientState)_lyncClient.State;
                    // Set last, so listeners are told about the client state before the controller
                    // reports that it is initialised.
                    this.ControllerState = LyncControllerState.lcnsInitialised;
                }
            }
            catch (Microsoft.Lync.Model.ClientNotFoundException)
            {
                this.ClientState = LyncClientState.lcsNotRunning;       // Lync.exe may not be in the task list, if not then you land here
                this.ControllerState = LyncControllerState.lcnsError;
            }
            catch (System.NullReferenceException ex)
            {
                // A null reference counts as "not running" only when no client was obtained;
                // otherwise the exception is rethrown to the caller.
                if (_lyncClient==null)
                {
                    this.ClientState = LyncClientState.lcsNotRunning;
                    this.ControllerState = LyncControllerState.lcnsError;
                }
                else
                    throw ex;   
            }
            catch (Exception exc)
            {
                // Other failures flag an error but leave ClientState as it was.
                System.Windows.MessageBox.Show("LyncController.Init caught: " + exc);
                this.ControllerState = LyncControllerState.lcnsError;
            }
        }
        /// <summary>
        /// Handlers are detached before the reference is dropped so the client stops calling back.
        /// When no client is held, nothing happens and ControllerState does not change.
        /// </summary>
        public void DeInit()
        {
            if (_lyncClient != null)
            {
                _lyncClient.StateChanged -= LyncClient_StateChanged;
                _lyncClient.ClientDisconnected -= LyncClient_ClientDisconnected;
                _lyncClient = null;
                ControllerState = LyncControllerState.lcnsUninitialised;
            }
        }
        /// <summary>
        /// Re-reads the client's state and republishes it. Any failure marks the client as not
        /// running and the controller as errored.
        /// </summary>
        public void Probe()
        {
            try
            {
                if (_lyncClient != null)
                {
                    this.ClientState = (LyncClientState)_lyncClient.State;
                }
            }
            catch (Exception exc)
            {
                System.Windows.MessageBox.Show("LyncController.Probe caught: " + exc);
                this.ClientState = LyncClientState.lcsNotRunning;
                this.ControllerState = LyncControllerState.lcnsError;
            }
        }
        public void BeginSignin(Site site)
        {
            string address = "";
            string user = "";
            string password = "";
            string extUrl = "";
            string intUrl = "";
            bool manualDNS = false;

            try
            {
                if (Profiles4Lync.Properties.Settings.Default.StealthMode)
                {
                    // undocumented availability value
                    this._lyncClient.SignInConfiguration.SignInAsAvailability = (ContactAvailability)18500;
                }
                else
                {
                    this._lyncClient.SignInConfiguration.SignInAsAvailability = ContactAvailability.None;
                }
            }
            catch { }                   // don't care if policy says no stealth mode and throws an exception

            // If the address, username or password is an empty string, nothing further happens: no
            // configuration change, no sign-in and no state change.
            if (site.Address == string.Empty || site.Username == string.Empty || site.Password == string.Empty)
            {
            }
            else
            {
                address = "sip:" + site.Address;
                user = site.Username;
                password = site.Password;
                manualDNS = site.ManualDNS;
                // Server URLs are copied only for manual DNS; otherwise they stay empty and are
                // not used.
                if (manualDNS)
                {
                    intUrl = site.IntUrl;
                    extUrl = site.ExtUrl;
                }

                try
                {
                    if (this._lyncClient != null)
                    {
                        if (this._lyncClient.State == Microsoft.Lync.Model.ClientState.SignedIn)
                        {

                        }
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show("Exception 2 caught: " + exc);
                }

                if (_lyncClient != null)
                {
                    try
                    {
                        // Manual DNS moves the mode from None to Manual (other modes are left
                        // alone) and writes each URL only when it differs. Otherwise Manual is
                        // switched back to None.
                        if (manualDNS)
                        {
                            if (_lyncClient.SignInConfiguration.Mode == LyncClientConfigurationMode.None)
                            {
                                _lyncClient.SignInConfiguration.Mode = LyncClientConfigurationMode.Manual;
                            }
                            if (_lyncClient.SignInConfiguration.ExternalServerUrl != extUrl)
                            {
                                _lyncClient.SignInConfiguration.ExternalServerUrl = extUrl;
                            }
                            if (_lyncClient.SignInConfiguration.InternalServerUrl != intUrl)
                            {
                                _lyncClient.SignInConfiguration.InternalServerUrl = intUrl;
                            }
                        }
                        else
                        {
                            if (_lyncClient.SignInConfiguration.Mode == LyncClientConfigurationMode.Manual)
                            {
                                _lyncClient.SignInConfiguration.Mode = LyncClientConfigurationMode.None;
                            }
                        }
                    }
                    catch
                    {
                        // Shown without blocking, so the sign-in attempt continues even if policy
                        // rejected the configuration.
                        var dialog = new CustomDlgBox("Client exception: Some settings", "may be locked by Group Policy", "Warn");
                        dialog.Owner = System.Windows.Application.Current.MainWindow;
                        dialog.Show(); 
                    }

                    // The Lync window is brought forward before the sign-out and sign-in steps
                    // run.
                    PopLync();

                    // BeginSignout waits for the sign-out to finish, so the state check that
                    // follows normally sees SignedOut.
                    if (_lyncClient.State == Microsoft.Lync.Model.ClientState.SignedIn || _lyncClient.State == Microsoft.Lync.Model.ClientState.SigningIn)
                    {
                        BeginSignout();
                    }

                    // The state is read again here. Any state other than signed out or signing
                    // out, such as Invalid, is reported as a controller error and no sign-in is
                    // attempted.
                    if (_lyncClient.State == Microsoft.Lync.Model.ClientState.SignedOut || _lyncClient.State == Microsoft.Lync.Model.ClientState.SigningOut)
                    {
                        if (address == string.Empty || address == null)
                        {
                            System.Windows.MessageBox.Show("You've found a bug. There are no credentials!!");
                        }
                        else
                        {
                            try
                            {
                                // Completion is handled in SignInCallback, and progress reaches
                                // ClientState through the StateChanged event.
                                _lyncClient.BeginSignIn(address, user, password, new AsyncCallback(SignInCallback), null);
                            }
                            catch 
                            { 
                                // Modal dialog, so the caller is blocked until the user closes it.
                                var dialog = new CustomDlgBox("Sign-in fail. \"Value does not", "fall within the expected range\"", "Error");
                                dialog.Owner = System.Windows.Application.Current.MainWindow;
                                dialog.ShowDialog(); 
                            }
                        }
                    }
                    else
                    {
                        ControllerState = LyncControllerState.lcnsError;
                    }
                }
                else
                {
                    // Without a client, the controller goes back to uninitialised rather than to
                    // an error.
                    this.ClientState = LyncClientState.lcsNotRunning;          // if no Lync
                    this.ControllerState = LyncControllerState.lcnsUninitialised;
                }
            }
        }
        /// <summary>
        /// Finishes the asynchronous sign-in. A failure is shown in a message box but does not
        /// change ControllerState.
        /// </summary>
        private void SignInCallback(IAsyncResult result)
        {
            try
            {
                _lyncClient.EndSignIn(result);
            }
            catch (Exception exc)
            {
                System.Windows.MessageBox.Show("SignInCallback exception caught: " + exc);
            }
        }
        /// <summary>
        /// WaitOne blocks the calling thread until the sign-out operation completes; BeginSignin
        /// relies on this ordering.
        /// </summary>
        public void BeginSignout()
        {
            try
            {
                object[] args = new object[] { _lyncClient, "" };

                // The args array is passed as the async state, but SignOutCallback does not read
                // it.
                IAsyncResult asyncResult = this._lyncClient.BeginSignOut(new AsyncCallback(SignOutCallback), args);
                asyncResult.AsyncWaitHandle.WaitOne();
            }
            catch (Exception exc)
            {
                System.Windows.MessageBox.Show("LyncController.BeginSignout caught: " + exc);
            }
        }
        /// <summary>
        /// Completes the sign-out with EndSignOut; exceptions from EndSignOut are not caught here.
        /// </summary>
        private void SignOutCallback(IAsyncResult ar)
        {
            if (ar.IsCompleted)
            {
                if(ar.IsCompleted)
                    this._lyncClient.EndSignOut(ar);
                else
                    System.Windows.MessageBox.Show("LyncController.SignoutCallback caught");
            }
        }
        private void PopLync()
        {
            // Looks up the Lync main window by its window class name, matching any title.
            IntPtr wHandle = FindWindow("CommunicatorMainWindowClass", null);

            ShowWindowAsync(wHandle, SW_SHOWNORMAL);
            SetForegroundWindow(wHandle);

        }
        /// <summary>
        /// Maps each state to display text. Values outside the listed cases also come back as
        /// "Unknown".
        /// </summary>
        public static string GetHumanReadableState(LyncClientState lcs)
        {
            switch (lcs)
            {
                case LyncClientState.lcsInitializing:
                    return "Initialising";
                case LyncClientState.lcsInvalid:
                    return "Invalid";
                case LyncClientState.lcsShuttingDown:
                    return "Shutting Down";
                case LyncClientState.lcsSignedIn:
                    return "Signed In";
                case LyncClientState.lcsSignedOut:
                    return "Signed Out";
                case LyncClientState.lcsSigningIn:
                    return "Signing In";
                case LyncClientState.lcsSigningOut:
                    return "Signing Out";
                case LyncClientState.lcsUninitialized:
                    return "Uninitialised";
                case LyncClientState.lcsUnknown:
                    return "Unknown";
                case LyncClientState.lcsNotRunning:
                    return "Not Running";
                default:
                    return "Unknown";
            }
        }
        /// <summary>
        /// Subscriptions made here are removed in DeInit.
        /// </summary>
        private void WireUpEvents()
        {
            _lyncClient.StateChanged += LyncClient_StateChanged;
            _lyncClient.ClientDisconnected += LyncClient_ClientDisconnected;
        }
        /// <summary>
        /// Fetches a client only when none is held yet.
        /// </summary>
        private void SetupLyncClient()
        {
            if (_lyncClient == null)
                _lyncClient = Microsoft.Lync.Model.LyncClient.GetClient();
        }
        //
        // Lync event handlers
        //
        public void LyncClient_StateChanged(object sender, ClientStateChangedEventArgs e)
        {
            // Mirrors the client's new state, which raises ClientStateChanged on the thread that
            // delivered this event.
            this.ClientState = (LyncClientState)e.NewState;
        }
        public void LyncClient_ClientDisconnected(object sender, EventArgs e)
        {
            // The reference is dropped without detaching handlers. ControllerState keeps its old
            // value, so callers must run Init again before using members that read the client.
            if (_lyncClient != null)
                _lyncClient = null;
            ClientState = LyncClientState.lcsUnknown;
        }
    }
}
