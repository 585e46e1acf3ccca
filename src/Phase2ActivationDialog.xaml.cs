/*
 * Collects an activation password and an optional email in a modal window and returns them through
 * the public Password and Email fields. The OK handler reads all four boxes and runs its checks in
 * a fixed order. Each failed check shows one warning and leaves the window open for another try.
 * When every check passes, it sets DialogResult to true, which closes the modal window. Cancel
 * closes it with false, and Help tries to open the activation help page in the default browser.
 */
using System;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for Phase2ActivationDialog.xaml
    /// </summary>
    public partial class Phase2ActivationDialog : Window
    {
    // ********************************
    //  Class scope globals
    // ********************************
        public string Password; 
        /// <summary>
        /// Both fields are written at the start of every OK click, before validation, so after a
        /// cancel they may still hold the last rejected entry; read them only when ShowDialog
        /// returned true.
        /// </summary>
        public string Email;
    // ********************************
    //  Intialization
    // ********************************
        public Phase2ActivationDialog()
        {
            InitializeComponent();
            // Gives keyboard focus to the first password box so the user can type at once.
            Password_passwordbox.Focus();
        }
    // ********************************
    //  The class's user interface event code
    // ********************************
        private void OK_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Each entry is trimmed, so spaces at either end are dropped and a box holding only
            // spaces counts as empty in the check below.
            Password = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Password_passwordbox.Password).Trim();
            String Password2 = 
                BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Password2_passwordbox.Password).Trim();
            // Email is optional: two empty email boxes compare equal, so the dialog can succeed
            // with Email set to an empty string.
            Email = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Email_textbox.Text).Trim();
            String Email2 = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Email2_textbox.Text).Trim();
            // Checks run in this order and the first failure wins: an empty password box, then a
            // mismatch, then a format rejected by ValidatePassword, then an email mismatch. For
            // example, "a@1" and "a@2" report a mismatch before the format is looked at.
            if (String.IsNullOrEmpty(Password) | String.IsNullOrEmpty(Password2))
            {
                IndicatePasswordTextBoxesNeedToBeFilled();
            }
            else if (Password != Password2)
            {
                IndicatePasswordAndPassword2ContentsNotTheSame();
            }
            else if (MainWindow.ManageLicense.ValidatePassword(Password) == false)
            {
                IndicatePasswordInvalid();
            }
            else if (Email != Email2)
            {
                IndicateEmailAndEmail2ContentsNotTheSame();
            }
            else DialogResult = true;
        }

        private void IndicatePasswordTextBoxesNeedToBeFilled()
        {
            String Message = "Please enter data into both your password text boxes.";
            // Each warning is a modal CustomMessageBox owned by this window, so the dialog waits
            // until it is dismissed and then keeps the entries for correction.
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this, Message = Message,

                Caption = "Enter Data Into Both Password Text Boxes",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicatePasswordAndPassword2ContentsNotTheSame()
        {
            String Message = "The second password you entered, does not match the first password you entered.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this, Message = Message,

                Caption = "Ensure First And Second Passwords Are The Same",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicateEmailAndEmail2ContentsNotTheSame()
        {
            String Message = "The second email you entered, does not match the first email you entered.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this, Message = Message,

                Caption = "Ensure First And Second Emails Are The Same",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicatePasswordInvalid()
        {
            // This text tells the user the length and character rule but enforces nothing; the
            // decision comes from ValidatePassword in OK_menuitem_Click.
            String Message = "The password you entered is not valid. Please ensure your password is 1 - 16 characters long, and is made up of the following characters: (0-9,a-z,A-Z,-,@).";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "Password Invalid",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning,
                WideWindow = true
            };
            messagebox.ShowDialog();
        }

        private void Cancel_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modally shown window, and ShowDialog then returns
            // false.
            DialogResult = false;
        }

        private void Help_menuitem_Click(object sender, RoutedEventArgs e)
        {
            CallActivatingTheApplicationOnlineHelp();
        }
    // ********************************
    //  Call the required online help website which will deal with activating or reactivating the application
    // ********************************
        public void CallActivatingTheApplicationOnlineHelp()
        {
            // UseShellExecute lets the address open in the default browser; any launch failure is
            // caught and ignored, leaving the dialog as it was.
            try { Process.Start(new ProcessStartInfo("http://docs.example/activating-the-application.html") { UseShellExecute = true }); }
            catch { }
        }
    }
}
