/*
 * Holds the user-scoped values behind App's profile list and the Setup options, each exposed as a
 * typed property over the ApplicationSettingsBase indexer under the same name. App.OnStartup reads
 * Site1 to Site40 through that indexer by a name it builds, so the property names and App's count
 * of 40 must stay in step. Values change in memory through the setters and reach disk only when
 * Save is called. Reload drops unsaved changes and rereads the stored ones, as SettingsTests
 * shows. Each profile line is later parsed by Site, which splits it on commas.
 */
namespace Profiles4Lync.Properties {

    /// <summary>
    /// The user's settings: the 40 profile lines (Site1 to Site40, "," for an empty one) and the
    /// options of the Setup dialog.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// Synchronized returns an instance whose value access is synchronized across threads. The
        /// field initializer runs once, so every caller shares this one object and sees values set
        /// anywhere else, saved or not.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// App and the tests both come through here. They get the same instance on every call, not
        /// a fresh one, so an unsaved change made through it is visible to every later reader.
        /// </summary>
        public static Settings Default {
            get { return defaultInstance; }
        }

        /// <summary>
        /// UserScoped makes the value writable at run time and saved per Windows user by Save.
        /// Until a user value is saved, the getter returns the default ",". Site reads that as two
        /// empty fields and the rest as missing, so every field ends empty and ManualDNS false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site1 {
            // The indexer returns object, so the cast must match the declared type; App casts the
            // same entry to string when it reads it by name.
            get { return ((string)(this["Site1"])); }
            // The new line is held in memory only and is lost at exit unless Save runs afterwards.
            set { this["Site1"] = value; }
        }

        /// <summary>
        /// Site2 to Site40 follow Site1. A field value must hold no comma, since Site splits the
        /// line on every comma and the text after it moves into the next field: a name "A,B" would
        /// turn B into the Address.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site2 {
            get { return ((string)(this["Site2"])); }
            // Both "," and "" parse to an empty profile: "".Split(',') gives one empty field, and
            // Site reads the other six as missing, hence empty.
            set { this["Site2"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site3 {
            get { return ((string)(this["Site3"])); }
            set { this["Site3"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site4 {
            get { return ((string)(this["Site4"])); }
            set { this["Site4"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site5 {
            get { return ((string)(this["Site5"])); }
            set { this["Site5"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site6 {
            get { return ((string)(this["Site6"])); }
            set { this["Site6"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site7 {
            get { return ((string)(this["Site7"])); }
            set { this["Site7"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site8 {
            get { return ((string)(this["Site8"])); }
            set { this["Site8"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site9 {
            get { return ((string)(this["Site9"])); }
            set { this["Site9"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site10 {
            // Names are matched as strings: App builds "Site" + i, so i = 10 gives "Site10", which
            // lands in SiteList[9].
            get { return ((string)(this["Site10"])); }
            set { this["Site10"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site11 {
            get { return ((string)(this["Site11"])); }
            set { this["Site11"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site12 {
            get { return ((string)(this["Site12"])); }
            set { this["Site12"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site13 {
            get { return ((string)(this["Site13"])); }
            set { this["Site13"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site14 {
            get { return ((string)(this["Site14"])); }
            set { this["Site14"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site15 {
            get { return ((string)(this["Site15"])); }
            set { this["Site15"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site16 {
            get { return ((string)(this["Site16"])); }
            set { this["Site16"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site17 {
            get { return ((string)(this["Site17"])); }
            set { this["Site17"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site18 {
            get { return ((string)(this["Site18"])); }
            set { this["Site18"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site19 {
            get { return ((string)(this["Site19"])); }
            set { this["Site19"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site20 {
            get { return ((string)(this["Site20"])); }
            set { this["Site20"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site21 {
            get { return ((string)(this["Site21"])); }
            set { this["Site21"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site22 {
            get { return ((string)(this["Site22"])); }
            set { this["Site22"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site23 {
            get { return ((string)(this["Site23"])); }
            set { this["Site23"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site24 {
            get { return ((string)(this["Site24"])); }
            set { this["Site24"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site25 {
            get { return ((string)(this["Site25"])); }
            set { this["Site25"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site26 {
            get { return ((string)(this["Site26"])); }
            set { this["Site26"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site27 {
            get { return ((string)(this["Site27"])); }
            set { this["Site27"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site28 {
            get { return ((string)(this["Site28"])); }
            set { this["Site28"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site29 {
            get { return ((string)(this["Site29"])); }
            set { this["Site29"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site30 {
            get { return ((string)(this["Site30"])); }
            set { this["Site30"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site31 {
            get { return ((string)(this["Site31"])); }
            set { this["Site31"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site32 {
            get { return ((string)(this["Site32"])); }
            set { this["Site32"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site33 {
            get { return ((string)(this["Site33"])); }
            set { this["Site33"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site34 {
            get { return ((string)(this["Site34"])); }
            set { this["Site34"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site35 {
            get { return ((string)(this["Site35"])); }
            set { this["Site35"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site36 {
            get { return ((string)(this["Site36"])); }
            set { this["Site36"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site37 {
            get { return ((string)(this["Site37"])); }
            set { this["Site37"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site38 {
            get { return ((string)(this["Site38"])); }
            set { this["Site38"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site39 {
            get { return ((string)(this["Site39"])); }
            set { this["Site39"] = value; }
        }

        /// <summary>
        /// This is the last name App's loop builds, as i runs from 1 to 40. A Site41 added here
        /// would never be read, and removing a property would make App's lookup by that name throw.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string Site40 {
            // SettingsTests writes and then restores this entry, so a test run touches the real
            // stored user settings.
            get { return ((string)(this["Site40"])); }
            set { this["Site40"] = value; }
        }

        /// <summary>
        /// The default text "0" is converted to int when no user value exists. The getter's cast
        /// unboxes, so the stored value must be an int.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int OnLogin {
            get { return ((int)(this["OnLogin"])); }
            set { this["OnLogin"] = value; }
        }

        /// <summary>
        /// The default "False" converts to false, so a new user starts with this option off;
        /// StealthMode below starts off the same way.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MinimiseToTray {
            get { return ((bool)(this["MinimiseToTray"])); }
            set { this["MinimiseToTray"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StealthMode {
            get { return ((bool)(this["StealthMode"])); }
            set { this["StealthMode"] = value; }
        }
    }
}
