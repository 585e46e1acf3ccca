/*
 * A modal dialog that checks a user against the user list of the data file the owner window is
 * opening. Initialize reads the user names from the owner MainWindow's DataManager, lists them in
 * the combo box, preselects the current user and clears the password box. The OK handler first
 * checks the password's length, then calls AuthenticateUser. On success it sets UserAuthenticated
 * and DialogResult to true, which closes the dialog; any other outcome shows a warning and leaves
 * the dialog open for another try. Owner must be a MainWindow before Initialize runs or OK is
 * clicked, since both cast it.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using BusinessLogic;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for PasswordDialog.xaml
    /// Asks for a user name and password of the data file being opened, when the current user's password does not open it.
    /// </summary>
    public partial class PasswordDialog : Window
    {
    // ********************************
    //  Class scope globals
    // ********************************
        public bool UserAuthenticated = false;
    // ********************************
    //  Intialization
    // ********************************
        public PasswordDialog()
        {
            InitializeComponent();
        }

        // Call after setting Owner (the main window): loads the user names of the data file being opened
        public void Initialize()
        {
            // A null Owner gives null here and fails on the next use; an Owner of any other window
            // type throws InvalidCastException.
            MainWindow OwnerWindow = (MainWindow)Owner;
            bool ErrorAccessingData;

            UserAccountInfoRecords Records = OwnerWindow.DataManager.UserAccounts.GetUserAccountsData(out ErrorAccessingData);

            // As at the start, a user list that cannot be read is reported before the names that could be read are shown
            if (ErrorAccessingData && OwnerWindow.TryingToAccessIncompatibleVersionOfDataMessagePrompt(true) == CustomMessageBox.Selection.OnlineHelp) OwnerWindow.CallDataConflictOnlineHelp();

            // Clearing first means a second call to Initialize does not list each name twice.
            UserName_combobox.Items.Clear();

            ComboBoxItem item;
            foreach (var record in Records)
            {
                item = new ComboBoxItem();
                item.Content = record.UserName;
                UserName_combobox.Items.Add(item);

                // Items.Count - 1 is the index of the item just added. If several names match
                // without regard to case, the last one found stays selected.
                if (string.Equals(OwnerWindow.DataManager.CurrentUser.UserName, record.UserName, StringComparison.OrdinalIgnoreCase))
                    UserName_combobox.SelectedIndex = UserName_combobox.Items.Count - 1;
            }

            // When no name matches the current user, the first name is selected instead; an empty
            // list leaves SelectedIndex at -1.
            if (UserName_combobox.Items.Count > 0 && UserName_combobox.SelectedIndex < 0)
                UserName_combobox.SelectedIndex = 0;

            // Resets the password and the result so a reused dialog keeps no earlier password or
            // success.
            Password_passwordbox.Password = "";
            UserAuthenticated = false;

            // The user name is normally already selected, so the caret goes straight to the
            // password.
            Password_passwordbox.Focus();
        }
    // ********************************
    //  The class's user interface event code
    // ********************************
        private void OK_menuitem_Click(object sender, RoutedEventArgs e)
        {
            MainWindow OwnerWindow = (MainWindow)Owner;

            // SelectedItem is null only when the list is empty, and then the user name sent to
            // AuthenticateUser is "".
            var item = (ComboBoxItem)UserName_combobox.SelectedItem;
            string userName = (item == null) ? "" : item.Content.ToString();

            // The empty check comes first so that an empty field gets its own message. Length
            // counts UTF-16 characters, so "abc" (3) fails the second check and "twelve chars"
            // (12) passes it.
            if (string.IsNullOrEmpty(Password_passwordbox.Password))
            {
                IndicatePasswordFieldMustBePopulated();
            }
            else if (Password_passwordbox.Password.Length < 12)
            {
                IndicatePasswordFieldValueMustBeTwelveOrMoreCharactersLong();
            }
            else
            {
                // As the login screen does; on success AuthenticateUser has set the current user (name, password, id, roles)
                var authenticate = OwnerWindow.DataManager.UserAccounts.AuthenticateUser(userName, Password_passwordbox.Password);

                // There are three outcomes: success, no way to check this user on this computer,
                // and everything else, which is reported as a wrong password.
                if (authenticate == ManageData.ManageUserAccountsData.Authentication.UserAuthenticated)
                {
                    UserAuthenticated = true;
                    // Setting DialogResult on a window shown with ShowDialog closes it and makes
                    // ShowDialog return true.
                    DialogResult = true;
                }
                else if (authenticate == ManageData.ManageUserAccountsData.Authentication.MeansNotAvailableToAuthenticateUser)
                {
                    IndicateUserCannotBeAuthenticatedOnThisComputer();
                }
                else
                {
                    IndicatePasswordInvalid();
                }
            }
        }

        /// <summary>
        /// Cancel clears the flag as well, so the caller sees false however the dialog was closed.
        /// </summary>
        private void Cancel_menuitem_Click(object sender, RoutedEventArgs e)
        {
            UserAuthenticated = false;
            DialogResult = false;
        }

        /// <summary>
        /// Each Indicate helper shows a modal warning owned by this dialog and then returns, so the
        /// dialog stays open for a retry.
        /// </summary>
        private void IndicatePasswordFieldMustBePopulated()
        {
            CustomMessageBox message_box = new CustomMessageBox();

            message_box.Owner = this;
            message_box.Message = "Please enter a value into the password field.";
            message_box.Caption = "Must Enter Value In Password Field";
            message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
            message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

            message_box.ShowDialog();
        }

        private void IndicatePasswordFieldValueMustBeTwelveOrMoreCharactersLong()
        {
            CustomMessageBox message_box = new CustomMessageBox();

            message_box.Owner = this;
            message_box.Message = "Please enter a value into the password field, that is 12 or more characters long.";
            message_box.Caption = "Value In Password Field Must Be 12 Or More Characters Long";
            message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
            message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
            // The wide window is used only for the two longer messages.
            message_box.WideWindow = true;

            message_box.ShowDialog();
        }

        private void IndicatePasswordInvalid()
        {
            CustomMessageBox message_box = new CustomMessageBox();

            message_box.Owner = this;
            message_box.Message = "The value you entered for your password is invalid. Please try again.";
            message_box.Caption = "Invalid Password";
            message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
            message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

            message_box.ShowDialog();
        }

        private void IndicateUserCannotBeAuthenticatedOnThisComputer()
        {
            CustomMessageBox message_box = new CustomMessageBox();

            message_box.Owner = this;
            message_box.Message = "The user you selected has not yet logged into this data file on this computer, and so cannot be authenticated for it here.";
            message_box.Caption = "User Has Not Yet Logged Into This Data File";
            message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
            message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
            message_box.WideWindow = true;

            message_box.ShowDialog();
        }
    }
}
