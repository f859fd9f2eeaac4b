/*
 * Lets the user edit up to 40 site rows and three app-wide options, then checks and saves them.
 * The constructor gathers the named controls of each kind into parallel lists, so one index
 * selects one site row throughout. It then fills the rows from App.SiteList and the option buttons
 * from the user settings. SetupOK runs ValidateAllSites, which calls ValidateSite once per row. If
 * every row passes, it copies the rows back into App.SiteList, turns each site into a string and
 * saves the settings; otherwise it lists the failing row numbers and keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Profiles4Lync
{
    /// <summary>
    /// Interaction logic for SetupDialog.xaml
    /// </summary>
    public partial class SetupDialog : Window
    {
        /// <summary>
        /// Eight parallel lists of 40 controls each. Index n in every list belongs to the same site
        /// row, which the user sees as row n+1, so the order of every initializer below must match.
        /// </summary>
        List<Button> _deleteButtons;
        List<TextBox> _siteTextBox;
        List<TextBox> _addressTextBox;
        List<TextBox> _userNameTextBox;
        List<PasswordBox> _passwordTextBox;
        List<TextBox> _intURLTextBox;
        List<TextBox> _extURLTextBox;
        List<CheckBox> _checkBox;

        /// <summary>
        /// Builds the control lists first, because every later step reaches controls by row index.
        /// Then it loads the stored sites and settings into the form and focuses the first unnamed
        /// row.
        /// </summary>
        public SetupDialog()
        {
            // The named control fields are only assigned by InitializeComponent, so the lists
            // built below would hold nulls if this ran later.
            InitializeComponent();
            _siteTextBox = new List<TextBox>()
            {
                this.txtSite1Name, this.txtSite2Name, this.txtSite3Name, this.txtSite4Name,
                this.txtSite5Name, this.txtSite6Name, this.txtSite7Name, this.txtSite8Name,
                this.txtSite9Name, this.txtSite10Name, this.txtSite11Name, this.txtSite12Name,
                this.txtSite13Name, this.txtSite14Name, this.txtSite15Name, this.txtSite16Name,
                this.txtSite17Name, this.txtSite18Name, this.txtSite19Name, this.txtSite20Name,
                this.txtSite21Name, this.txtSite22Name, this.txtSite23Name, this.txtSite24Name,
                this.txtSite25Name, this.txtSite26Name, this.txtSite27Name, this.txtSite28Name,
                this.txtSite29Name, this.txtSite30Name, this.txtSite31Name, this.txtSite32Name,
                this.txtSite33Name, this.txtSite34Name, this.txtSite35Name, this.txtSite36Name,
                this.txtSite37Name, this.txtSite38Name, this.txtSite39Name, this.txtSite40Name
            };
            _addressTextBox = new List<TextBox>()
            {
                this.txtSite1Address, this.txtSite2Address, this.txtSite3Address, this.txtSite4Address,
                this.txtSite5Address, this.txtSite6Address, this.txtSite7Address, this.txtSite8Address,
                this.txtSite9Address, this.txtSite10Address, this.txtSite11Address, this.txtSite12Address,
                this.txtSite13Address, this.txtSite14Address, this.txtSite15Address, this.txtSite16Address,
                this.txtSite17Address, this.txtSite18Address, this.txtSite19Address, this.txtSite20Address,
                this.txtSite21Address, this.txtSite22Address, this.txtSite23Address, this.txtSite24Address,
                this.txtSite25Address, this.txtSite26Address, this.txtSite27Address, this.txtSite28Address,
                this.txtSite29Address, this.txtSite30Address, this.txtSite31Address, this.txtSite32Address,
                this.txtSite33Address, this.txtSite34Address, this.txtSite35Address, this.txtSite36Address,
                this.txtSite37Address, this.txtSite38Address, this.txtSite39Address, this.txtSite40Address
            };
            _userNameTextBox = new List<TextBox>()
            {
                this.txtSite1UserName, this.txtSite2UserName, this.txtSite3UserName, this.txtSite4UserName,
                this.txtSite5UserName, this.txtSite6UserName, this.txtSite7UserName, this.txtSite8UserName,
                this.txtSite9UserName, this.txtSite10UserName, this.txtSite11UserName, this.txtSite12UserName,
                this.txtSite13UserName, this.txtSite14UserName, this.txtSite15UserName, this.txtSite16UserName,
                this.txtSite17UserName, this.txtSite18UserName, this.txtSite19UserName, this.txtSite20UserName,
                this.txtSite21UserName, this.txtSite22UserName, this.txtSite23UserName, this.txtSite24UserName,
                this.txtSite25UserName, this.txtSite26UserName, this.txtSite27UserName, this.txtSite28UserName,
                this.txtSite29UserName, this.txtSite30UserName, this.txtSite31UserName, this.txtSite32UserName,
                this.txtSite33UserName, this.txtSite34UserName, this.txtSite35UserName, this.txtSite36UserName,
                this.txtSite37UserName, this.txtSite38UserName, this.txtSite39UserName, this.txtSite40UserName
            };
            _passwordTextBox = new List<PasswordBox>()
            {
                this.txtSite1Password, this.txtSite2Password, this.txtSite3Password, this.txtSite4Password,
                this.txtSite5Password, this.txtSite6Password, this.txtSite7Password, this.txtSite8Password,
                this.txtSite9Password, this.txtSite10Password, this.txtSite11Password, this.txtSite12Password,
                this.txtSite13Password, this.txtSite14Password, this.txtSite15Password, this.txtSite16Password,
                this.txtSite17Password, this.txtSite18Password, this.txtSite19Password, this.txtSite20Password,
                this.txtSite21Password, this.txtSite22Password, this.txtSite23Password, this.txtSite24Password,
                this.txtSite25Password, this.txtSite26Password, this.txtSite27Password, this.txtSite28Password,
                this.txtSite29Password, this.txtSite30Password, this.txtSite31Password, this.txtSite32Password,
                this.txtSite33Password, this.txtSite34Password, this.txtSite35Password, this.txtSite36Password,
                this.txtSite37Password, this.txtSite38Password, this.txtSite39Password, this.txtSite40Password
            };
            _checkBox = new List<CheckBox>()
            {
                this.cbxSite1M, this.cbxSite2M, this.cbxSite3M, this.cbxSite4M,
                this.cbxSite5M, this.cbxSite6M, this.cbxSite7M, this.cbxSite8M,
                this.cbxSite9M, this.cbxSite10M, this.cbxSite11M, this.cbxSite12M,
                this.cbxSite13M, this.cbxSite14M, this.cbxSite15M, this.cbxSite16M,
                this.cbxSite17M, this.cbxSite18M, this.cbxSite19M, this.cbxSite20M,
                this.cbxSite21M, this.cbxSite22M, this.cbxSite23M, this.cbxSite24M,
                this.cbxSite25M, this.cbxSite26M, this.cbxSite27M, this.cbxSite28M,
                this.cbxSite29M, this.cbxSite30M, this.cbxSite31M, this.cbxSite32M,
                this.cbxSite33M, this.cbxSite34M, this.cbxSite35M, this.cbxSite36M,
                this.cbxSite37M, this.cbxSite38M, this.cbxSite39M, this.cbxSite40M
            };
            _intURLTextBox = new List<TextBox>()
            {
                this.txtSite1IntURL, this.txtSite2IntURL, this.txtSite3IntURL, this.txtSite4IntURL,
                this.txtSite5IntURL, this.txtSite6IntURL, this.txtSite7IntURL, this.txtSite8IntURL,
                this.txtSite9IntURL, this.txtSite10IntURL, this.txtSite11IntURL, this.txtSite12IntURL,
                this.txtSite13IntURL, this.txtSite14IntURL, this.txtSite15IntURL, this.txtSite16IntURL,
                this.txtSite17IntURL, this.txtSite18IntURL, this.txtSite19IntURL, this.txtSite20IntURL,
                this.txtSite21IntURL, this.txtSite22IntURL, this.txtSite23IntURL, this.txtSite24IntURL,
                this.txtSite25IntURL, this.txtSite26IntURL, this.txtSite27IntURL, this.txtSite28IntURL,
                this.txtSite29IntURL, this.txtSite30IntURL, this.txtSite31IntURL, this.txtSite32IntURL,
                this.txtSite33IntURL, this.txtSite34IntURL, this.txtSite35IntURL, this.txtSite36IntURL,
                this.txtSite37IntURL, this.txtSite38IntURL, this.txtSite39IntURL, this.txtSite40IntURL
            };
            _extURLTextBox = new List<TextBox>()
            {
                this.txtSite1ExtURL, this.txtSite2ExtURL, this.txtSite3ExtURL, this.txtSite4ExtURL,
                this.txtSite5ExtURL, this.txtSite6ExtURL, this.txtSite7ExtURL, this.txtSite8ExtURL,
                this.txtSite9ExtURL, this.txtSite10ExtURL, this.txtSite11ExtURL, this.txtSite12ExtURL,
                this.txtSite13ExtURL, this.txtSite14ExtURL, this.txtSite15ExtURL, this.txtSite16ExtURL,
                this.txtSite17ExtURL, this.txtSite18ExtURL, this.txtSite19ExtURL, this.txtSite20ExtURL,
                this.txtSite21ExtURL, this.txtSite22ExtURL, this.txtSite23ExtURL, this.txtSite24ExtURL,
                this.txtSite25ExtURL, this.txtSite26ExtURL, this.txtSite27ExtURL, this.txtSite28ExtURL,
                this.txtSite29ExtURL, this.txtSite30ExtURL, this.txtSite31ExtURL, this.txtSite32ExtURL,
                this.txtSite33ExtURL, this.txtSite34ExtURL, this.txtSite35ExtURL, this.txtSite36ExtURL,
                this.txtSite37ExtURL, this.txtSite38ExtURL, this.txtSite39ExtURL, this.txtSite40ExtURL
            };
            _deleteButtons = new List<Button>()
            {
                this.Site1Delete, this.Site2Delete, this.Site3Delete, this.Site4Delete,
                this.Site5Delete, this.Site6Delete, this.Site7Delete, this.Site8Delete,
                this.Site9Delete, this.Site10Delete, this.Site11Delete, this.Site12Delete,
                this.Site13Delete, this.Site14Delete, this.Site15Delete, this.Site16Delete,
                this.Site17Delete, this.Site18Delete, this.Site19Delete, this.Site20Delete,
                this.Site21Delete, this.Site22Delete, this.Site23Delete, this.Site24Delete,
                this.Site25Delete, this.Site26Delete, this.Site27Delete, this.Site28Delete,
                this.Site29Delete, this.Site30Delete, this.Site31Delete, this.Site32Delete,
                this.Site33Delete, this.Site34Delete, this.Site35Delete, this.Site36Delete,
                this.Site37Delete, this.Site38Delete, this.Site39Delete, this.Site40Delete
            };
            // Works on a copy of App.SiteList and fills rows 0 to Count-1 by index. Rows past the
            // list's length keep whatever the markup gives them.
            List<Site> siteList = new List<Site>(App.SiteList);
            for (int count = 0; count < siteList.Count; count++)
            {
                Site tempSite = siteList[count];
                _siteTextBox[count].Text = tempSite.Name;
                _addressTextBox[count].Text = tempSite.Address;
                _userNameTextBox[count].Text = tempSite.Username;
                _passwordTextBox[count].Password = tempSite.Password;
                _checkBox[count].IsChecked = tempSite.ManualDNS;
                _intURLTextBox[count].Text = tempSite.IntUrl;
                _extURLTextBox[count].Text = tempSite.ExtUrl;
            }
            // Maps the stored OnLogin code to a button: 1 is Quit, 2 is Minimise, and any other
            // value is Stay. SetupOK writes back 1, 2 or 0, so the mapping must stay in step with
            // it.
            switch (Profiles4Lync.Properties.Settings.Default.OnLogin)
            {
                case 1:
                    Quit.IsChecked = true;
                    break;
                case 2:
                    Minimise.IsChecked = true;
                    break;
                default:
                    Stay.IsChecked = true;
                    break;
            }

            // Exactly one of Tray and TaskBar is checked. SetupOK only reads Tray, so TaskBar
            // counts as the choice whenever Tray is unchecked.
            if (Profiles4Lync.Properties.Settings.Default.MinimiseToTray)
            {
                Tray.IsChecked = true;
            }
            else
            {
                TaskBar.IsChecked = true;
            }
            if (Profiles4Lync.Properties.Settings.Default.StealthMode)
            {
                StealthMode.IsChecked = true;
            }
            else
            {
                StealthMode.IsChecked = false;
            }

            // find the first blank site, and put the focus there

            for (int count = 0; count < siteList.Count; count++)
            {
                // Only rows filled from the site list are searched. If every loaded row has a
                // name, focus stays where the window puts it.
                if (_siteTextBox[count].Text == String.Empty)
                {
                    _siteTextBox[count].Focus();
                    break;
                }
            }


        }

// Validate data entry
        public bool ValidateSite(string name, string address, string username, string password, 
                                 bool manualDNS, string inturl, string exturl)
        {
            // all null
            if ((name == String.Empty) && (address == String.Empty))
            {
                // First accepted shape is a wholly unused row: empty name, address, username and
                // password, with manual DNS off. The URL boxes are not checked in this case, so
                // stray URL text still passes.
                if ((username == String.Empty) &&
                    (password == String.Empty) &&
                    (manualDNS == false))
                {
                    return true; // all blank
                }
            }
            // all null, but manualDNS ticked
            if ((name == String.Empty) && (address == String.Empty))
            {
                // Second accepted shape is an empty row whose manual DNS box is ticked, with both
                // URL boxes also empty.
                if ((username == String.Empty) &&
                    (password == String.Empty) &&
                    (manualDNS == true) &&
                    (inturl == String.Empty))
                {
                    if (exturl == String.Empty)
                    {
                        return true; // all blank except manualDNS
                    }
                }
            }
            if ((name != String.Empty) && (address.Contains("@")))
            {
                if ((username != String.Empty) &&
                    (password != String.Empty) &&
                    (manualDNS == false))
                {
                    return true; // name and address and username and password, but not manualDNS
                }
            }
            // Fourth accepted shape is the same as the third but with manual DNS ticked, which
            // also requires both the internal and the external URL to be non-empty.
            if ((name != String.Empty) && (address.Contains("@")))
            {
                if ((username != String.Empty) &&
                    (password != String.Empty) &&
                    (manualDNS == true) &&
                    (inturl != String.Empty))
                {
                    if (exturl != String.Empty)
                    {
                        return true; // name and address and username and password, but manualDNS with all URL's
                    }
                }
            }
            // Anything else is rejected. That includes a half-filled row, such as one with a name
            // but no "@" in the address, or a blank name with an address present.
            return false;
        }

        /// <summary>
        /// Returns ", n" for each failing row, numbered from 1. For example, rows at index 2 and 6
        /// failing give ", 3, 7". An empty string means every row passed, and SetupOK relies on
        /// that to decide whether to save.
        /// </summary>
        public string ValidateAllSites()
        {
            string validateText = "";
            for (int count = 0; count < _siteTextBox.Count; count++)
            {
                // Reads IsChecked.Value, so each check box must hold true or false rather than
                // null when this runs.
                if (!ValidateSite(_siteTextBox[count].Text, _addressTextBox[count].Text, _userNameTextBox[count].Text, _passwordTextBox[count].Password, _checkBox[count].IsChecked.Value, _intURLTextBox[count].Text, _extURLTextBox[count].Text))
                {
                    validateText += ", " + (count + 1).ToString();
                }
            }
            return validateText;
        }

// respond to any button clicks
        private void SetupOK(object sender, RoutedEventArgs e)
        {
            // The validation string decides both paths. When it is empty, the form is stored and
            // the dialog closes; when it is not, the same text is reshaped into the error message
            // shown below.
            String validateText = "";
            validateText = ValidateAllSites();

            if (validateText == String.Empty)
            {
                // okay, data is clean, transfer it into memory
                for (int count = 0; count < 40; count++)
                {
                    // Writes all 40 rows back into App.SiteList by index, including blank ones, so
                    // that list must have at least 40 entries.
                    App.SiteList[count].Name = _siteTextBox[count].Text;
                    App.SiteList[count].Address = _addressTextBox[count].Text;
                    App.SiteList[count].Username = _userNameTextBox[count].Text;
                    App.SiteList[count].Password = _passwordTextBox[count].Password;
                    App.SiteList[count].IntUrl = _intURLTextBox[count].Text;
                    App.SiteList[count].ExtUrl = _extURLTextBox[count].Text;
                    // Comparing to true makes an unset (null) check box count as false.
                    if (_checkBox[count].IsChecked == true)
                    {
                        App.SiteList[count].ManualDNS = true;
                    }
                    else
                    {
                        App.SiteList[count].ManualDNS = false;
                    }
                }
              
                // Stores the same OnLogin codes the constructor reads: 1 for Quit, 2 for Minimise
                // and 0 for Stay.
                if (Quit.IsChecked == true)
                {
                    Profiles4Lync.Properties.Settings.Default.OnLogin = 1;
                }
                else  if (Minimise.IsChecked == true)
                {
                    Profiles4Lync.Properties.Settings.Default.OnLogin = 2;
                }
                else
                {
                    Profiles4Lync.Properties.Settings.Default.OnLogin = 0;
                }
                if (Tray.IsChecked == true)
                {
                    Profiles4Lync.Properties.Settings.Default.MinimiseToTray = true;
                }
                else
                {
                    Profiles4Lync.Properties.Settings.Default.MinimiseToTray = false;
                }
                if (StealthMode.IsChecked == true)
                {
                    Profiles4Lync.Properties.Settings.Default.StealthMode = true;
                }
                else
                {
                    Profiles4Lync.Properties.Settings.Default.StealthMode = false;
                }
                try
                {
                    // Each site goes into its own setting, Site1 to Site40, as the string produced
                    // by ConvertToString. Index 0 goes to Site1, and so on. Any exception raised
                    // here or by Save goes to the message box below instead of stopping the
                    // dialog.
                    Profiles4Lync.Properties.Settings.Default.Site1 = App.SiteList[0].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site2 = App.SiteList[1].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site3 = App.SiteList[2].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site4 = App.SiteList[3].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site5 = App.SiteList[4].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site6 = App.SiteList[5].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site7 = App.SiteList[6].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site8 = App.SiteList[7].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site9 = App.SiteList[8].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site10 = App.SiteList[9].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site11 = App.SiteList[10].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site12 = App.SiteList[11].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site13 = App.SiteList[12].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site14 = App.SiteList[13].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site15 = App.SiteList[14].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site16 = App.SiteList[15].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site17 = App.SiteList[16].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site18 = App.SiteList[17].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site19 = App.SiteList[18].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site20 = App.SiteList[19].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site21 = App.SiteList[20].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site22 = App.SiteList[21].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site23 = App.SiteList[22].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site24 = App.SiteList[23].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site25 = App.SiteList[24].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site26 = App.SiteList[25].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site27 = App.SiteList[26].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site28 = App.SiteList[27].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site29 = App.SiteList[28].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site30 = App.SiteList[29].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site31 = App.SiteList[30].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site32 = App.SiteList[31].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site33 = App.SiteList[32].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site34 = App.SiteList[33].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site35 = App.SiteList[34].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site36 = App.SiteList[35].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site37 = App.SiteList[36].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site38 = App.SiteList[37].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site39 = App.SiteList[38].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Site40 = App.SiteList[39].ConvertToString();
                    Profiles4Lync.Properties.Settings.Default.Save(); // save user settings to file for next time
                }
                catch (Exception typeEx)
                {
                    MessageBox.Show("Error saving user settings:" + typeEx.Message, "Profiles for Lync"); // should never happen...but if it does, it's a pain, but not fatal!
                }

                // The dialog closes only on this path; if validation failed, it stays open so the
                // user can correct the rows.
                Close();
            }
            else
            {
                // Shapes the row list into a readable phrase. For example, ", 3, 7, 12" loses its
                // leading ", " to become "3, 7, 12". It has two commas, so it becomes "for sites
                // 3, 7, 12". A single failure such as ", 5" becomes "for site 5".
                if (validateText.IndexOf(", ") == 0) { validateText = validateText.Remove(0, 2); };
                if (validateText.Count(c => c == ',') < 1)
                {
                    validateText = "for site " + validateText;
                }
                else
                {
                    validateText = "for sites " + validateText;
                }
                // Replaces only the last comma with " & ". That turns "for sites 3, 7, 12" into
                // "for sites 3, 7 &  12", and the space loop further down removes the doubled
                // space.
                int place = validateText.LastIndexOf(",");
                if (place != -1) validateText = validateText.Remove(place, 1).Insert(place, " & ");
                validateText.Trim();
                // Long lists are cut to 38 characters and then back to the last comma, so no
                // partial row number is shown, and "..." is added. Cutting at that comma can also
                // drop the "&" part and the last whole number before it.
                if (validateText.Length >= 40)
                {
                    validateText = validateText.Substring(0, 38);
                    validateText.Trim();
                    if (validateText.LastIndexOf(",") != -1) validateText = validateText.Substring(0, validateText.LastIndexOf(","));
                    validateText.Trim();
                    validateText = validateText + "...";
                }
                // Repeats the replace until no double space is left, which collapses any run of
                // spaces to one.
                for (; validateText.Contains("  "); validateText = validateText.Replace("  ", " ")) ;
                // Shows the message modally, owned by the main window, and leaves this dialog open
                // afterwards.
                CustomDlgBox customErrMsg = new CustomDlgBox("Setup has incomplete data", validateText, "Error");
                customErrMsg.Owner = App.Current.MainWindow;
                customErrMsg.ShowDialog();
            }
        }

        /// <summary>
        /// Closes without touching App.SiteList or the settings, since only SetupOK writes them, so
        /// all edits made in the form are lost.
        /// </summary>
        private void SetupCancel(object sender, RoutedEventArgs e)
        {
            // get out of here
            this.Close();
        }

        /// <summary>
        /// Finds the row from the clicked button's position in _deleteButtons, then clears all
        /// seven fields of that row. The cleared row matches ValidateSite's all-blank case and
        /// passes, and it is written back as an empty site on OK.
        /// </summary>
        private void btnDelete(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            int which = _deleteButtons.IndexOf(button);
            _checkBox[which].IsChecked = false;
            _extURLTextBox[which].Text = String.Empty;
            _intURLTextBox[which].Text = String.Empty;
            _addressTextBox[which].Text = String.Empty;
            _passwordTextBox[which].Password = String.Empty;
            _siteTextBox[which].Text = String.Empty;
            _userNameTextBox[which].Text = String.Empty;
            _siteTextBox[which].Focus();
        }

        /// <summary>
        /// Finds the row from the sender's position in _addressTextBox. It fills an empty username
        /// from an address containing "@" and never overwrites a username the user has already
        /// entered.
        /// </summary>
        private void AddressLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;

            int which = _addressTextBox.IndexOf(textbox);

// if there isn't an already-specified username, and the address has an "@" in it, then strip out the domain
            if (_userNameTextBox[which].Text == string.Empty)
            {
                if (_addressTextBox[which].Text.IndexOf("@") != -1)
                {
                    _userNameTextBox[which].Text = _addressTextBox[which].Text.Remove(0, _addressTextBox[which].Text.IndexOf("@") + 1);
                    if (_userNameTextBox[which].Text.IndexOf(".") != -1) _userNameTextBox[which].Text = _userNameTextBox[which].Text.Remove(_userNameTextBox[which].Text.IndexOf("."));
                    _userNameTextBox[which].Text += "\\";
                    _userNameTextBox[which].Text += _addressTextBox[which].Text.Substring(0, _addressTextBox[which].Text.IndexOf("@"));
                }
            }
        }


        /// <summary>
        /// Moves the caret to the end of the existing text when a box gains focus, so typing
        /// appends to the text. The handler expects its sender to be a TextBox.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).CaretIndex = (sender as TextBox).Text.Length;
        }
    }
}
