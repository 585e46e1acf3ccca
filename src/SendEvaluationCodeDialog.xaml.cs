/*
 * Requests an evaluation activation code by email and then lets the user go on to activation. Send
 * checks the two email boxes. If they match, it calls DNA_SendEvalCode with the product key the
 * caller placed in DNAProductKey, shows a confirmation and keeps the window open. Activate and
 * Cancel only close the window, with true or false.
 */
using System;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for SendEvaluationCodeDialog.xaml
    /// </summary>
    public partial class SendEvaluationCodeDialog : Window
    {
    // ********************************
    //  Class scope globals
    // ********************************
        public String DNAProductKey;
        public String Email; 
        /// <summary>
        /// Email and Email2 are filled only by the send handler, so if Activate is clicked without
        /// a send they keep their default null.
        /// </summary>
        public String Email2;
    // ********************************
    //  Intialization
    // ********************************
        public SendEvaluationCodeDialog()
        {
            InitializeComponent();
        }
    // ********************************
    //  The class's user interface event code
    // ********************************
        private void SendEvaluationCode_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Trimming means spaces at either end are ignored and a box of only spaces fails the
            // emptiness check; addresses are compared exactly, so a difference in letter case
            // counts as a mismatch.
            Email = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Email_textbox.Text).Trim();
            Email2 = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Email2_textbox.Text).Trim();
            if (String.IsNullOrEmpty(Email) | String.IsNullOrEmpty(Email2))
            {
                IndicateEmailTextBoxesNeedToBeFilled();
            }
            else if (Email != Email2)
            {
                IndicateEmailAndEmail2ContentsNotTheSame();
            }
            else
            {
                // The confirmation below follows as soon as this call returns, with no check of
                // what it returned, and the window stays open so the user can click Activate once
                // the code arrives.
                softworkz.DNA.DNA_SendEvalCode(DNAProductKey, Email, 1);
                IndicateEvaluationCodeHasBeenSent();
            }
        }

        private void IndicateEvaluationCodeHasBeenSent()
        {
            String Message = "Your Evaluation Activation Code has been sent to you via the email address you provided.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this,
                Message = Message,
                Caption = "Evaluation Code Has Been Sent",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicateEmailTextBoxesNeedToBeFilled()
        {
            String Message = "Please enter your email address into both your Email text boxes.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this, Message = Message,

                Caption = "Enter Data Into Both Email Text Boxes",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }

        private void IndicateEmailAndEmail2ContentsNotTheSame()
        {
            String Message = "The second email address you entered, does not match the first email address you entered.";
            CustomMessageBox
            messagebox = new CustomMessageBox()
            {
                Owner = this, Message = Message,

                Caption = "Ensure First And Second Email Addresses Are The Same",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };
            messagebox.ShowDialog();
        }
        private void Activate_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Closes with true without checking whether a code was ever sent; the caller decides
            // what to do next from the dialog result.
            DialogResult = true;
        }

        private void Cancel_menuitem_Click(object sender, RoutedEventArgs e)
        {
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
            // UseShellExecute lets the address open in the default browser; a launch failure is
            // caught and ignored.
            try { Process.Start(new ProcessStartInfo("http://docs.example/activating-the-application.html") { UseShellExecute = true }); }
            catch { }
        }
    }
}
