/*
 * Collects an activation code from the user. The caller sets DNAProductKey before showing the
 * dialog. OK stores the trimmed entry in DNAActivationCode and ends the dialog with true, and
 * Cancel ends it with false. The product key is also passed to a separate evaluation-code dialog,
 * and Help opens an online help page in the default browser.
 */
using System;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for Phase1ActivationDialog.xaml
    /// </summary>
    public partial class Phase1ActivationDialog : Window
    {
    // ********************************
    //  Class scope globals
    // ********************************
        public String DNAProductKey;
        public String DNAActivationCode;
    // ********************************
    //  Intialization
    // ********************************
        public Phase1ActivationDialog()
        {
            InitializeComponent();
            // Focus goes to the code box so the user can type straight away.
            ActivationCode_textbox.Focus();
        }
    // ********************************
    //  The class's user interface event code
    // ********************************
        private void SendEvaluationCode_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // The owned child dialog gets the product key the caller supplied to this dialog.
            SendEvaluationCodeDialog SE_Dialog = new SendEvaluationCodeDialog() { Owner = this, DNAProductKey = DNAProductKey };
            SE_Dialog.ShowDialog();
        }

        private void OK_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // The code is stored before DialogResult is set, because setting it closes a dialog
            // shown with ShowDialog, and callers read DNAActivationCode afterwards.
            DNAActivationCode = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(ActivationCode_textbox.Text).Trim();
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
            // UseShellExecute lets the shell open the page in the default browser. Any failure is
            // caught, so the dialog stays open either way.
            try { Process.Start(new ProcessStartInfo("http://docs.example/activating-the-application.html") { UseShellExecute = true }); }
            catch { }
        }
    }
}
