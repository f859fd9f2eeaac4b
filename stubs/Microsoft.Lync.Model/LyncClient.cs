// Stand-in for the Lync client SDK (Microsoft.Lync.Model). It drives no real Lync client: it keeps
// the members that Profiles4Lync calls, with a client that signs in and out in this process.
using System;
using System.Threading;

namespace Microsoft.Lync.Model
{
    public enum ClientState
    {
        Invalid = -1,
        Uninitialized = 0,
        SignedOut = 1,
        SigningIn = 2,
        SignedIn = 3,
        SigningOut = 4,
        ShuttingDown = 5,
        Initializing = 6
    }

    public enum LyncClientConfigurationMode
    {
        None,
        // The client's automatic discovery: a client set to None reports Automatic.
        Automatic = None,
        Manual
    }

    public enum ContactAvailability
    {
        None
    }

    public class ClientNotFoundException : Exception
    {
    }

    public class ClientStateChangedEventArgs : EventArgs
    {
        public ClientStateChangedEventArgs(ClientState newState)
        {
            NewState = newState;
        }

        public ClientState NewState { get; private set; }
    }

    public class Contact
    {
        public string Uri { get; internal set; }
    }

    public class Self
    {
        private readonly Contact _contact = new Contact();

        public Contact Contact
        {
            get { return _contact; }
        }
    }

    public class SignInConfiguration
    {
        public LyncClientConfigurationMode Mode { get; set; }
        public string InternalServerUrl { get; set; }
        public string ExternalServerUrl { get; set; }
        public ContactAvailability SignInAsAvailability { get; set; }
    }

    public class LyncClient
    {
        private static readonly LyncClient _client = new LyncClient();
        private readonly Self _self = new Self();
        private readonly SignInConfiguration _signInConfiguration = new SignInConfiguration();
        private ClientState _state = ClientState.SignedOut;

        public event EventHandler<ClientStateChangedEventArgs> StateChanged;
        public event EventHandler ClientDisconnected;

        private LyncClient()
        {
        }

        /// <summary>
        /// Returns the same in-process object on every call, unlike the SDK's GetClient, which
        /// attaches to the running Lync client and throws ClientNotFoundException when none is
        /// running.
        /// </summary>
        public static LyncClient GetClient()
        {
            return _client;
        }

        public ClientState State
        {
            get { return _state; }
        }

        public Self Self
        {
            get { return _self; }
        }

        public SignInConfiguration SignInConfiguration
        {
            get { return _signInConfiguration; }
        }

        /// <summary>
        /// Finishes at once on the calling thread, firing StateChanged and then the callback before
        /// returning, and never fails. In the SDK, sign-in runs asynchronously and EndSignIn throws
        /// on failure.
        /// </summary>
        public IAsyncResult BeginSignIn(string uri, string user, string password, AsyncCallback callback, object state)
        {
            MoveTo(ClientState.SigningIn);
            _self.Contact.Uri = uri;
            MoveTo(ClientState.SignedIn);
            return Complete(callback, state);
        }

        public void EndSignIn(IAsyncResult result)
        {
        }

        public IAsyncResult BeginSignOut(AsyncCallback callback, object state)
        {
            MoveTo(ClientState.SigningOut);
            MoveTo(ClientState.SignedOut);
            return Complete(callback, state);
        }

        public void EndSignOut(IAsyncResult result)
        {
        }

        private void MoveTo(ClientState state)
        {
            _state = state;
            if (StateChanged != null)
                StateChanged(this, new ClientStateChangedEventArgs(state));
        }

        private static IAsyncResult Complete(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        private class CompletedResult : IAsyncResult
        {
            private readonly object _state;
            private readonly ManualResetEvent _waitHandle = new ManualResetEvent(true);

            public CompletedResult(object state)
            {
                _state = state;
            }

            public object AsyncState { get { return _state; } }
            public WaitHandle AsyncWaitHandle { get { return _waitHandle; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
