/*
 * Lets a user move an existing activation to a new password. It first checks the old and new
 * password entries locally. It then asks DNA_Reactivate to make the change, using the product key
 * and activation code the caller put in the public fields. Results come back through OldPassword,
 * NewPassword, ErrorCode and DialogResult. Two results from DNA_Reactivate keep the window open
 * with a specific warning, and any other closes it with true. A separate button asks
 * DNA_SendPassword to email the old password, and Help tries to open the activation help page.
 */
using System;
using System.Linq;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for ReactivationDialog.xaml
    /// </summary>
    public partial class ReactivationDialog : Window
    {
    // ********************************
    //  Class scope globals
    // ********************************
        public String OldPassword;
        public String NewPassword;
        /// <summary>
        /// DNAActivationCode and DNAProductKey are only read in this class, by both the resend and
        /// the reactivate calls, so the creator has to assign them before the window is shown.
        /// </summary>
        public String DNAActivationCode;
        public String DNAProductKey;
        /// <summary>
        /// ErrorCode is assigned only when every local check passes and DNA_Reactivate runs; after
        /// a cancel or a failed local check it keeps its previous value, 0 for a fresh dialog.
        /// </summary>
        public int ErrorCode;
    // ********************************
    //  Intialization
    // ********************************
        public ReactivationDialog()
        {
            InitializeComponent();
            OldPassword_passwordbox.Focus();
        }
    // ********************************
    //  The class's user interface event code
    // ********************************
        private void ResendPassword_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // A result of 0 shows the resent confirmation. Every other result, whatever its value,
            // is reported as no registered email. The dialog stays open either way.
            int result = softworkz.DNA.DNA_SendPassword(DNAProductKey, DNAActivationCode);
            if (result == 0) { IndicatePasswordHasBeenResent(); }
            else { IndicateNoEmailRegisteredToResendPassword(); }
        }

        private void IndicatePasswordHasBeenResent()
        {
            String Message = "Your password has been resent to you via your registered email.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "Password Has Been Resent",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicateNoEmailRegisteredToResendPassword()
        {
            String Message = "No email has been registered, to resend your password.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "No Email Registered To Resend Password",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void OK_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Both password fields are overwritten on every OK click, before validation, so they
            // only reflect an accepted change when ShowDialog returns true; trimming makes a box
            // of only spaces count as empty.
            OldPassword = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(OldPassword_passwordbox.Password).Trim();
            NewPassword = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(NewPassword_passwordbox.Password).Trim();
            String Password2 =
                BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(NewPassword2_passwordbox.Password).Trim();
            // Local checks run in order and the first failure wins: any empty box, then new equal
            // to old, then new and confirmation differing, then new rejected by ValidatePassword.
            // With old "abc", new "abc" and confirmation "abd", the same-password warning shows
            // and the mismatch is never reported.
            if (String.IsNullOrEmpty(OldPassword) | String.IsNullOrEmpty(NewPassword) | String.IsNullOrEmpty(Password2))
            {
                IndicateAllTextBoxesNeedToBeFilled();
            }
            else if (NewPassword == OldPassword)
            {
                IndicateOldPasswordAndNewPasswordAreTheSame();
            }
            else if (NewPassword != Password2)
            {
                IndicateNewPasswordAndNewPassword2ContentsNotTheSame();
            }
            else if (MainWindow.ManageLicense.ValidatePassword(NewPassword) == false)
            {
                IndicateNewPasswordInvalid();
            }
            else
            {
                // Reached only after all four local checks pass; the result is kept in the public
                // ErrorCode field for the caller.
                ErrorCode = softworkz.DNA.DNA_Reactivate(DNAProductKey, DNAActivationCode, OldPassword, NewPassword);
                // A value of 7 shows the old-password warning and keeps the window open for
                // another try or a resend. Any value other than 7 or 17, zero included, closes the
                // dialog with true, so the caller has to inspect ErrorCode to learn how the
                // reactivation went.
                if (ErrorCode == 7) { IndicateOldPasswordInvalid(); }
                // 17 = can't reuse used password
                else if (ErrorCode == 17) { IndicateNewPasswordInvalidBecauseUsedBefore(); }
                else { DialogResult = true; }
            }
        }

        private void IndicateAllTextBoxesNeedToBeFilled()
        {
            String Message = "Please ensure you enter appropriate data into all your text boxes.";
            // Every warning is a modal CustomMessageBox owned by this window; once it is dismissed
            // the dialog stays open with the entries intact for correction.
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this, Message = Message,

                Caption = "Ensure All Text Boxes Are Filled",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicateNewPasswordAndNewPassword2ContentsNotTheSame()
        {
            String Message = "The second new password you entered, does not match the first new password you entered.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this, Message = Message,

                Caption = "Ensure First And Second New Passwords Match",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicateOldPasswordAndNewPasswordAreTheSame()
        {
            String Message = "Your old and new passwords are the same. Ensure that your new password is different from your old password.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "Ensure Old And New Passwords Are Not The Same",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicateOldPasswordInvalid()
        {
            String Message = 
                "The old password you entered is not valid. Please ensure you recall your old password correctly, and provide it.\n\n" +
                "Please note that if you specified an email address when you originally activated this application, you can click on the Resend Password button, to have your old password emailed to you.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "Old Password Invalid",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning,
                WideWindow = true
            };
            messagebox.ShowDialog();
        }

        private void IndicateNewPasswordInvalid()
        {
            // The length and character rule in this text is informational only; the accept or
            // reject decision is made by ValidatePassword.
            String Message = "The new password you entered is not valid. Please ensure your password is 1 - 16 characters long, and is made up of the following characters: (0-9,a-z,A-Z,-,@).";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "New Password Invalid",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning,
                WideWindow = true
            };
            messagebox.ShowDialog();
        }

        private void IndicateNewPasswordInvalidBecauseUsedBefore()
        {
            String Message = "The new password you entered is not valid, because it was used before. Please enter a password you have never used for the activation of this software.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "New Password Invalid",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning,
                WideWindow = true
            };
            messagebox.ShowDialog();
        }

        private void Cancel_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Closes the modal window with a false result; ErrorCode and the password fields are
            // left as they were.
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
            // UseShellExecute lets the help address open in the default browser; a launch failure
            // is swallowed silently and the dialog stays as it was.
            try { Process.Start(new ProcessStartInfo("http://docs.example/activating-the-application.html") { UseShellExecute = true }); }
            catch { }
        }
    }
}
