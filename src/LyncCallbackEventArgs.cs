namespace Profiles4Lync
{
    /// <summary>
    /// Values are fixed integers, so a cast from an int yields one of these names only for -1
    /// through 8; any other int casts without error to an unnamed value. lcsInvalid (-1) and
    /// lcsUninitialized (0) both mean no known state, while 1 to 8 are the tracked states.
    /// </summary>
    public enum LyncClientState
    {
        /// <summary>
        /// Represents client state that is not yet determined.
        /// The client is not initialized.
        /// </summary>
        lcsInvalid = -1,

        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : Client State prior to initialization
        ///                 Unable to read value even after initialization
        /// </summary>
        lcsUninitialized = 0,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : The State of Lync Client in SignedOut state
        /// </summary>
        lcsSignedOut = 0x1,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : The State of LyncClient when Signing in
        /// </summary>
        lcsSigningIn = 0x2,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : The State of LyncClient after succesful signin
        ///                 Valid values are known after reaching this state
        /// </summary>
        lcsSignedIn = 0x3,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : State of the lync client when application is Signing Out
        /// </summary>
        lcsSigningOut = 0x4,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : State of the lync client when application is shutting down
        /// </summary>
        lcsShuttingDown = 0x5,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : State of the lync client when application is Initializing
        /// </summary>
        lcsInitializing = 0x6,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : State of the Client When Lync Client is not running
        /// </summary>
        lcsNotRunning = 0x7,
        /// <summary>
        ///     Datatype  : LyncClientState
        ///     Meaning   : The lynccilent is in unknown state.
        /// </summary>
        lcsUnknown = 0x8
    };

    /// <summary>
    /// Values are -1, 1 and 2, with no member for 0, so default(LyncControllerState) and an
    /// uninitialised field hold 0, which matches none of these names, not even lcnsUninitialised.
    /// Compare against lcnsInitialised explicitly rather than relying on the default.
    /// </summary>
    public enum LyncControllerState
    {
        /// <summary>
        /// The Controller is not initialized.
        /// </summary>
        lcnsUninitialised = -1,
        /// <summary>
        ///     Datatype  : LyncControllerState
        ///     Meaning   : The Controller is initialized and has not encountered an error.
        /// </summary>
        lcnsInitialised = 1,
        /// <summary>
        ///     Datatype  : LyncControllerState
        ///     Meaning   : The Controller is initialized and has encountered an error.
        /// </summary>
        lcnsError = 2
    };

    /// <summary>
    /// Carries the client state that LyncController.ClientState was set to.
    /// </summary>
    public class LyncClientStateChangeEventArgs : System.EventArgs
    {
        public LyncClientStateChangeEventArgs(LyncClientState state)
        {
            State = state;
        }

        public LyncClientState State { get; private set; }
    }

    /// <summary>
    /// Carries the controller state that LyncController.ControllerState was set to.
    /// </summary>
    public class LyncControllerStateChangeEventArgs : System.EventArgs
    {
        public LyncControllerStateChangeEventArgs(LyncControllerState state)
        {
            State = state;
        }

        public LyncControllerState State { get; private set; }
    }
}
