/*
 * Handles the main window's ribbon commands, the password field's custom clipboard and key
 * handling, user-account navigation, and the login screens' events. Cut works on whichever known
 * text box has keyboard focus, matching it by Name; the copy items choose a field from
 * DataBeingDisplayed. The password field's typing, space, Backspace, Delete, cut, copy and paste
 * are all intercepted and applied to its ActualText, so the visible TextBox never edits the value
 * itself. Account navigation saves the current record and then changes the list box selection,
 * which triggers the record move. Each login-screen handler hands its controls to
 * UserAccounts.Login, and the login menu items save data and stop the sync timer before a login
 * screen is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        #region Ribbon Controls Handlers

        #region Passwords Canvas

        // ==================
        // Home ribbon commands
        // ==================
        private void Cut_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Copy runs first so the clipboard receives the selection before it is removed;
            // swapping the order would leave nothing selected to copy.
            Copy_ribbonbutton_Click(sender, e);

            // Keyboard.FocusedElement can be any element, or something that is not a
            // FrameworkElement, in which case the cast gives null.
            FrameworkElement focusedControl = Keyboard.FocusedElement as FrameworkElement;
            // With no focused FrameworkElement there is nothing to cut from, but the copy above
            // has already run.
            if (focusedControl == null) return;

            // Each branch below fills these from the matched box; if no name matches, nothing is
            // removed and they are never read.
            int SelectionStart;
            // Holds the text returned by DeleteSelectedTextInString, which replaces the box's
            // text.
            string DataString;
            // Focus is matched by comparing Name strings rather than by reference, so each box
            // that should support Cut needs its own branch with a distinct Name.
            if (focusedControl.Name == PasswordsCanvas_Name_textbox.Name)
            {
                // The start is saved before Text is replaced, because assigning Text moves the
                // caret; writing it back afterwards keeps the caret where the cut began.
                SelectionStart = PasswordsCanvas_Name_textbox.SelectionStart;
                // Receives the full text, the selection start and the selection length, and
                // returns the string that is written back to the box.
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_Name_textbox.Text,
                                                                                      SelectionStart,
                                                                                      PasswordsCanvas_Name_textbox.SelectionLength);
                // Assigning Text drops the old selection, so the saved start is restored on the
                // next line.
                PasswordsCanvas_Name_textbox.Text = DataString;
                // For example, with SelectionStart 4 and SelectionLength 3, the caret is put back
                // at index 4 after the text is replaced.
                PasswordsCanvas_Name_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == PasswordsCanvas_URL_textbox.Name)
            {
                // The URL box follows the same save, replace and restore pattern.
                SelectionStart = PasswordsCanvas_URL_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_URL_textbox.Text,
                                                                                      SelectionStart,
                                                                                      PasswordsCanvas_URL_textbox.SelectionLength);
                PasswordsCanvas_URL_textbox.Text = DataString;
                PasswordsCanvas_URL_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == PasswordsCanvas_Username_textbox.Name)
            {
                // The username box follows the same pattern as the name box.
                SelectionStart = PasswordsCanvas_Username_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_Username_textbox.Text,
                                                                                      SelectionStart,
                                                                                      PasswordsCanvas_Username_textbox.SelectionLength);
                PasswordsCanvas_Username_textbox.Text = DataString;
                PasswordsCanvas_Username_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == PasswordTextBox.TextBoxControl.Name)
            {
                // For these composite boxes, positions come from the inner TextBoxControl while
                // the text is read from and written to ActualText, not TextBoxControl.Text.
                SelectionStart = PasswordTextBox.TextBoxControl.SelectionStart;
                // ActualText is passed here instead of the displayed text so the removal applies
                // to the stored value at the displayed selection positions.
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordTextBox.ActualText,
                                                                                      SelectionStart,
                                                                                      PasswordTextBox.TextBoxControl.SelectionLength);
                // The new value is written through ActualText, which leaves updating the inner
                // control's display to the composite box.
                PasswordTextBox.ActualText = DataString;
                // Restores the caret on the inner TextBoxControl, since that is where the
                // selection was read from.
                PasswordTextBox.TextBoxControl.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == PasswordsCanvas_Email_textbox.Name)
            {
                // The email box on the passwords canvas uses the plain Text pattern.
                SelectionStart = PasswordsCanvas_Email_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_Email_textbox.Text,
                                                                                      SelectionStart,
                                                                                      PasswordsCanvas_Email_textbox.SelectionLength);
                PasswordsCanvas_Email_textbox.Text = DataString;
                PasswordsCanvas_Email_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == PasswordsNoteTextBox.TextBoxControl.Name)
            {
                // The note box is composite, so it uses ActualText with the inner control's
                // selection, like the password box.
                SelectionStart = PasswordsNoteTextBox.TextBoxControl.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsNoteTextBox.ActualText,
                                                                                      SelectionStart,
                                                                                      PasswordsNoteTextBox.TextBoxControl.SelectionLength);
                PasswordsNoteTextBox.ActualText = DataString;
                PasswordsNoteTextBox.TextBoxControl.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == UserAccountsCanvas_UserName_textbox.Name)
            {
                // User-account username box; the same pattern applies outside the passwords
                // canvas.
                SelectionStart = UserAccountsCanvas_UserName_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(UserAccountsCanvas_UserName_textbox.Text,
                                                                                      SelectionStart,
                                                                                      UserAccountsCanvas_UserName_textbox.SelectionLength);
                UserAccountsCanvas_UserName_textbox.Text = DataString;
                UserAccountsCanvas_UserName_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == GeneralNotesCanvas_Name_textbox.Name)
            {
                // General-notes name box.
                SelectionStart = GeneralNotesCanvas_Name_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(GeneralNotesCanvas_Name_textbox.Text,
                                                                                      SelectionStart,
                                                                                      GeneralNotesCanvas_Name_textbox.SelectionLength);
                GeneralNotesCanvas_Name_textbox.Text = DataString;
                GeneralNotesCanvas_Name_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == GeneralNotesNoteTextBox.TextBoxControl.Name)
            {
                // General-notes note box, composite, so it uses ActualText.
                SelectionStart = GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(GeneralNotesNoteTextBox.ActualText,
                                                                                      SelectionStart,
                                                                                      GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);
                GeneralNotesNoteTextBox.ActualText = DataString;
                GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_Name_textbox.Name)
            {
                // From here on, the branches cover the credit-card canvas fields.
                SelectionStart = CreditCardsCanvas_Name_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_Name_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_Name_textbox.SelectionLength);
                CreditCardsCanvas_Name_textbox.Text = DataString;
                CreditCardsCanvas_Name_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_CreditCardNumber_textbox.Name)
            {
                // Card number box, plain Text.
                SelectionStart = CreditCardsCanvas_CreditCardNumber_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_CreditCardNumber_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_CreditCardNumber_textbox.SelectionLength);
                CreditCardsCanvas_CreditCardNumber_textbox.Text = DataString;
                CreditCardsCanvas_CreditCardNumber_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_PaymentTypeOther_textbox.Name)
            {
                // Free-text payment type box.
                SelectionStart = CreditCardsCanvas_PaymentTypeOther_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_PaymentTypeOther_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_PaymentTypeOther_textbox.SelectionLength);
                CreditCardsCanvas_PaymentTypeOther_textbox.Text = DataString;
                CreditCardsCanvas_PaymentTypeOther_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_ExpirationDate_Month_textbox.Name)
            {
                // Expiration month box.
                SelectionStart = CreditCardsCanvas_ExpirationDate_Month_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_ExpirationDate_Month_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_ExpirationDate_Month_textbox.SelectionLength);
                CreditCardsCanvas_ExpirationDate_Month_textbox.Text = DataString;
                CreditCardsCanvas_ExpirationDate_Month_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_ExpirationDate_Year_textbox.Name)
            {
                // Expiration year box.
                SelectionStart = CreditCardsCanvas_ExpirationDate_Year_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_ExpirationDate_Year_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_ExpirationDate_Year_textbox.SelectionLength);
                CreditCardsCanvas_ExpirationDate_Year_textbox.Text = DataString;
                CreditCardsCanvas_ExpirationDate_Year_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_CSC_textbox.Name)
            {
                // CSC box.
                SelectionStart = CreditCardsCanvas_CSC_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_CSC_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_CSC_textbox.SelectionLength);
                CreditCardsCanvas_CSC_textbox.Text = DataString;
                CreditCardsCanvas_CSC_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsPINTextBox.TextBoxControl.Name)
            {
                // The PIN box is composite, so it uses ActualText with the inner control's
                // selection.
                SelectionStart = CreditCardsPINTextBox.TextBoxControl.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsPINTextBox.ActualText,
                                                                                      SelectionStart,
                                                                                      CreditCardsPINTextBox.TextBoxControl.SelectionLength);
                CreditCardsPINTextBox.ActualText = DataString;
                CreditCardsPINTextBox.TextBoxControl.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_CardholderName_textbox.Name)
            {
                // Cardholder name box.
                SelectionStart = CreditCardsCanvas_CardholderName_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_CardholderName_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_CardholderName_textbox.SelectionLength);
                CreditCardsCanvas_CardholderName_textbox.Text = DataString;
                CreditCardsCanvas_CardholderName_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_BillingAddressLine1_textbox.Name)
            {
                SelectionStart = CreditCardsCanvas_BillingAddressLine1_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_BillingAddressLine1_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_BillingAddressLine1_textbox.SelectionLength);
                CreditCardsCanvas_BillingAddressLine1_textbox.Text = DataString;
                CreditCardsCanvas_BillingAddressLine1_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_BillingAddressLine2_textbox.Name)
            {
                SelectionStart = CreditCardsCanvas_BillingAddressLine2_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_BillingAddressLine2_textbox.Text,
               
                                                                      SelectionStart,
                                                                       CreditCardsCanvas_BillingAddressLine2_textbox.SelectionLength);
                CreditCardsCanvas_BillingAddressLine2_textbox.Text = DataString;
                CreditCardsCanvas_BillingAddressLine2_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_BillingAddressLine3_textbox.Name)
            {
                SelectionStart = CreditCardsCanvas_BillingAddressLine3_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_BillingAddressLine3_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_BillingAddressLine3_textbox.SelectionLength);
                CreditCardsCanvas_BillingAddressLine3_textbox.Text = DataString;
                CreditCardsCanvas_BillingAddressLine3_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_City_textbox.Name)
            {
                // City box.
                SelectionStart = CreditCardsCanvas_City_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_City_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_City_textbox.SelectionLength);
                CreditCardsCanvas_City_textbox.Text = DataString;
                CreditCardsCanvas_City_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_State_textbox.Name)
            {
                // State box.
                SelectionStart = CreditCardsCanvas_State_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_State_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_State_textbox.SelectionLength);
                CreditCardsCanvas_State_textbox.Text = DataString;
                CreditCardsCanvas_State_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_Zip_textbox.Name)
            {
                // Zip box.
                SelectionStart = CreditCardsCanvas_Zip_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_Zip_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_Zip_textbox.SelectionLength);
                CreditCardsCanvas_Zip_textbox.Text = DataString;
                CreditCardsCanvas_Zip_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_TelephoneNumber_textbox.Name)
            {
                // Telephone box.
                SelectionStart = CreditCardsCanvas_TelephoneNumber_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_TelephoneNumber_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_TelephoneNumber_textbox.SelectionLength);
                CreditCardsCanvas_TelephoneNumber_textbox.Text = DataString;
                CreditCardsCanvas_TelephoneNumber_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsCanvas_Email_textbox.Name)
            {
                // Card email box.
                SelectionStart = CreditCardsCanvas_Email_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_Email_textbox.Text,
                                                                                      SelectionStart,
                                                                                      CreditCardsCanvas_Email_textbox.SelectionLength);
                CreditCardsCanvas_Email_textbox.Text = DataString;
                CreditCardsCanvas_Email_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == CreditCardsNoteTextBox.TextBoxControl.Name)
            {
                // Credit-card note box, composite.
                SelectionStart = CreditCardsNoteTextBox.TextBoxControl.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsNoteTextBox.ActualText,
                                                                                      SelectionStart,
                                                                                      CreditCardsNoteTextBox.TextBoxControl.SelectionLength);
                CreditCardsNoteTextBox.ActualText = DataString;
                CreditCardsNoteTextBox.TextBoxControl.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == BanksCanvas_Name_textbox.Name)
            {
                // From here on, the branches cover the banks canvas fields.
                SelectionStart = BanksCanvas_Name_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(BanksCanvas_Name_textbox.Text,
                                                                                      SelectionStart,
                                                                                      BanksCanvas_Name_textbox.SelectionLength);
                BanksCanvas_Name_textbox.Text = DataString;
                BanksCanvas_Name_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == BanksCanvas_RoutingNumber_textbox.Name)
            {
                // Routing number box.
                SelectionStart = BanksCanvas_RoutingNumber_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(BanksCanvas_RoutingNumber_textbox.Text,
                                                                                      SelectionStart,
                                                                                      BanksCanvas_RoutingNumber_textbox.SelectionLength);
                BanksCanvas_RoutingNumber_textbox.Text = DataString;
                BanksCanvas_RoutingNumber_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == BanksCanvas_AccountNumber_textbox.Name)
            {
                // Account number box.
                SelectionStart = BanksCanvas_AccountNumber_textbox.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(BanksCanvas_AccountNumber_textbox.Text,
                                                                                      SelectionStart,
                                                                                      BanksCanvas_AccountNumber_textbox.SelectionLength);
                BanksCanvas_AccountNumber_textbox.Text = DataString;
                BanksCanvas_AccountNumber_textbox.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == BanksPINTextBox.TextBoxControl.Name)
            {
                // Bank PIN box, composite, so it uses ActualText.
                SelectionStart = BanksPINTextBox.TextBoxControl.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(BanksPINTextBox.ActualText,
                                                                                      SelectionStart,
                                                                                      BanksPINTextBox.TextBoxControl.SelectionLength);
                BanksPINTextBox.ActualText = DataString;
                BanksPINTextBox.TextBoxControl.SelectionStart = SelectionStart;
            }
            else if (focusedControl.Name == BanksNoteTextBox.TextBoxControl.Name)
            {
                // Bank note box, composite; it is the last branch, so focus on any other control
                // only gets the copy.
                SelectionStart = BanksNoteTextBox.TextBoxControl.SelectionStart;
                DataString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(BanksNoteTextBox.ActualText,
                                                                                      SelectionStart,
                                                                                      BanksNoteTextBox.TextBoxControl.SelectionLength);
                BanksNoteTextBox.ActualText = DataString;
                BanksNoteTextBox.TextBoxControl.SelectionStart = SelectionStart;
            }
        }


        /// <summary>
        /// Copies the whole Name field of the canvas currently shown, ignoring any selection; when
        /// DataBeingDisplayed matches none of the four branches, the clipboard is left unchanged.
        /// </summary>
        private void CopyName_ribbonsplitmenuitem_Click(object sender, RoutedEventArgs e)
        {
            // DataBeingDisplayed decides which canvas's Name box is read, because each canvas has
            // its own Name control.
            if (DataBeingDisplayed == DisplayableData.Passwords)
            {
                Clipboard.SetText(PasswordsCanvas_Name_textbox.Text);
            }
            else if (DataBeingDisplayed == DisplayableData.CreditCards)
            {
                Clipboard.SetText(CreditCardsCanvas_Name_textbox.Text);
            }
            else if (DataBeingDisplayed == DisplayableData.Banks)
            {
                Clipboard.SetText(BanksCanvas_Name_textbox.Text);
            }
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes)
            {
                Clipboard.SetText(GeneralNotesCanvas_Name_textbox.Text);
            }
        }

        /// <summary>
        /// Reads the passwords canvas URL box whatever DataBeingDisplayed is, since only that
        /// canvas is handled here.
        /// </summary>
        private void CopyURL_ribbonsplitmenuitem_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(PasswordsCanvas_URL_textbox.Text);
        }

        /// <summary>
        /// Only the passwords and general-notes views are checked for a categories field; for other
        /// views nothing is copied.
        /// </summary>
        private void CopyCategories_ribbonsplitmenuitemn_Click(object sender, RoutedEventArgs e)
        {
            if (DataBeingDisplayed == DisplayableData.Passwords)
            {
                Clipboard.SetText(PasswordsCanvas_Categories_textbox.Text);
            }
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes)
            {
                Clipboard.SetText(GeneralNotesCanvas_Categories_textbox.Text);
            }
        }

        /// <summary>
        /// Copies the full note of the current view, reading ActualText so the stored value is
        /// copied rather than what the inner control shows.
        /// </summary>
        private void CopyNote_ribbonsplitmenuitem_Click(object sender, RoutedEventArgs e)
        {
            // Each branch converts line breaks with ReplaceNewLinesWithCarriageReturnsPlusNewLines
            // before setting the clipboard, so the pasted note keeps its line breaks.
            if (DataBeingDisplayed == DisplayableData.Passwords)
            {
                Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(PasswordsNoteTextBox.ActualText));
            }
            else if (DataBeingDisplayed == DisplayableData.CreditCards)
            {
                Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(CreditCardsNoteTextBox.ActualText));
            }
            else if (DataBeingDisplayed == DisplayableData.Banks)
            {
                Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(BanksNoteTextBox.ActualText));
            }
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes)
            {
                Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(GeneralNotesNoteTextBox.ActualText));
            }
        }

        // =================================================
        // PasswordsCanvas_Password_textbox context menu
        // =================================================
        private void PasswordsCanvas_Password_textbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text is passed to the records manager instead of being inserted by the
            // TextBox.
            Passwords.RecordsManager.PasswordPreviewTextInput(e.Text);
            // Marking the event handled stops the TextBox from inserting the character itself, so
            // the input reaches the field only through the call above.
            e.Handled = true;
        }

        /// <summary>
        /// Intercepts the built-in Cut, Copy and Paste commands (keyboard shortcuts and the default
        /// editing commands) so they act on ActualText and ActualSelectedText instead of the
        /// displayed text. Any other command is not handled and goes through unchanged.
        /// </summary>
        private void PasswordsCanvas_Password_textbox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Cut)
            {
                // The clipboard gets ActualSelectedText, the stored characters under the
                // selection, rather than the displayed selection.
                Clipboard.SetText(PasswordTextBox.ActualSelectedText);
                // Saved before ActualText is reassigned so the caret can be put back at the start
                // of the removed range.
                int SelectionStart = PasswordTextBox.TextBoxControl.SelectionStart;
                string PasswordString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordTextBox.ActualText,
                                                                                                 SelectionStart,
                                                                                                 PasswordTextBox.TextBoxControl.SelectionLength);
                PasswordTextBox.ActualText = PasswordString;
                PasswordTextBox.TextBoxControl.SelectionStart = SelectionStart;
                // Handled stops the TextBox from also running its own Cut on the displayed text.
                e.Handled = true;
            }
            else if (e.Command == ApplicationCommands.Copy)
            {
                // Copy leaves the text unchanged and only sets the clipboard from
                // ActualSelectedText.
                Clipboard.SetText(PasswordTextBox.ActualSelectedText);
                // Without this, the TextBox's own Copy would then replace the clipboard with the
                // displayed characters.
                e.Handled = true;
            }
            else if (e.Command == ApplicationCommands.Paste)
            {
                // Clipboard.GetText returns an empty string when the clipboard holds no text, so
                // the paste then only removes the selection.
                string clipboardText = Clipboard.GetText();
                // The insert point is the selection start, read before ActualText changes.
                int selectionstart = PasswordTextBox.TextBoxControl.SelectionStart;
                // The selection is removed first, then the clipboard text is inserted at the old
                // start. For example, if the removal turns "abcd" with start 1 and length 2 into
                // "ad", inserting "XY" at 1 gives "aXYd".
                PasswordTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordTextBox.ActualText, selectionstart, PasswordTextBox.TextBoxControl.SelectionLength).Insert(selectionstart, clipboardText);
                // Puts the caret just after the pasted text; in the example above that is 1 + 2 =
                // 3.
                PasswordTextBox.TextBoxControl.SelectionStart = selectionstart + clipboardText.Length;
                // Prevents the TextBox from pasting the clipboard into its displayed text as well.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles Space, Backspace and Delete on ActualText; other keys are left to the TextBox.
        /// </summary>
        private void PasswordsCanvas_Password_textbox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // If no passwords at all exist, then leave unless a space is typed; can't delete anything.

            if (PasswordTextBox.ActualText.Length == 0 && e.Key != Key.Space) return;

            // ((TextBox)sender).SelectionStart:
            //     Gets or sets character index of the first character in the current text selection.
            // ((TextBox)sender).SelectionLength:
            //     Gets or sets the number of character positions currently selected in the System.Windows.Controls.TextBox.

            int SelectionStart = PasswordTextBox.TextBoxControl.SelectionStart;
            // Selection length decides below whether a Backspace or Delete removes the selection
            // or a single character.
            int SelectionLength = PasswordTextBox.TextBoxControl.SelectionLength;
            // Defaults to the unchanged text, so a Backspace at position 0 or a Delete at the end
            // writes the same value back.
            string PasswordString = PasswordTextBox.ActualText;
            // Set when a selection was removed, so the same key does not also remove a
            // neighbouring character.
            bool SelectedTextDeleted = false;

            // Only works to prevent a space from being inserted; still doesn't prevent the '*' from being pasted
            if (e.Key == Key.Space)
            {
                // A space is routed through the same manager call used for typed text, so it is
                // applied the same way as other characters.
                Passwords.RecordsManager.PasswordPreviewTextInput(" ");
                // Handled stops the TextBox from inserting the space into its displayed text.
                e.Handled = true;
            }

            // Both removal keys first check for a selection, because with one selected they remove
            // the whole selection and nothing more.
            if ((e.Key == Key.Back) || (e.Key == Key.Delete))
            {
                // The caret values are taken again from the inner TextBoxControl at the point the
                // key is processed.
                SelectionStart = PasswordTextBox.TextBoxControl.SelectionStart;
                SelectionLength = PasswordTextBox.TextBoxControl.SelectionLength;
                // With no selection, the single-character branches below take over.
                if (SelectionLength > 0)
                {
                    // The selection is removed from ActualText using the inner control's start and
                    // length.
                    PasswordString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(
                        PasswordTextBox.ActualText,
                        SelectionStart,
                        PasswordTextBox.TextBoxControl.SelectionLength);
                    // Blocks the single-character removal below for this key press.
                    SelectedTextDeleted = true;
                }
            }

            // Backspace with no selection removes the character before the caret.
            if (e.Key == Key.Back)
            {
                if (!SelectedTextDeleted)
                {
                    // At position 0 there is nothing before the caret, so the text is left as it
                    // is.
                    if (SelectionStart > 0)
                    {
                        // The caret moves back one place and the character at the new index is
                        // removed; for example, with the caret at 3 the character at index 2 goes
                        // and the caret ends at 2.
                        SelectionStart--;
                        PasswordString = BusinessLogic.StringFunctions.DeleteTextInString(
                            PasswordTextBox.ActualText, SelectionStart);
                    }
                }
            }
            else if (e.Key == Key.Delete)
            {
                // Delete with no selection removes the character at the caret and leaves the caret
                // in place.
                if (!SelectedTextDeleted)
                {
                    // The caret must be on an existing character; for example, with length 5,
                    // positions 0 to 4 remove a character and position 5 (the end) does nothing.
                    if (SelectionStart <= (PasswordTextBox.ActualText.Length - 1))
                    {
                        PasswordString = BusinessLogic.StringFunctions.DeleteTextInString(
                            PasswordTextBox.ActualText, SelectionStart);
                    }
                }
            }
            // Every Backspace or Delete ends here, whether or not a character was removed, so the
            // field and caret are always rewritten.
            if ((e.Key == Key.Back) || (e.Key == Key.Delete))
            {
                // Writes back the changed text, or the unchanged text when nothing could be
                // removed.
                PasswordTextBox.ActualText = PasswordString;
                // RepositionCursor is given the start position calculated above, which is where
                // the caret should sit after the removal.
                PasswordTextBox.RepositionCursor(SelectionStart);
                // Stops the TextBox's own Backspace or Delete from changing the displayed text.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The password context menu's Cut reuses the ribbon Cut, which finds the target box
        /// through keyboard focus.
        /// </summary>
        private void PasswordsCanvas_Cut_password_textbox_menuitem_Click(object sender, RoutedEventArgs e)
        {
            Cut_ribbonbutton_Click(sender, e);
        }

        /// <summary>
        /// The context menu's Copy reuses the ribbon Copy handler.
        /// </summary>
        private void PasswordsCanvas_Copy_password_textbox_menuitem_Click(object sender, RoutedEventArgs e)
        {
            Copy_ribbonbutton_Click(sender, e);
        }

        /// <summary>
        /// The context menu's Paste reuses the ribbon Paste handler.
        /// </summary>
        private void PasswordsCanvas_Paste_password_textbox_menuitem_Click(object sender, RoutedEventArgs e)
        {
            Paste_ribbonbutton_Click(sender, e);
        }


        /// <summary>
        /// Opens the same password generator as the ribbon button.
        /// </summary>
        private void PasswordsCanvas_PasswordGenerator_password_textbox_menuitem_Click(object sender, RoutedEventArgs e)
        {
            PasswordGenerator_ribbonbutton_Click(sender, e);
        }


        /// <summary>
        /// After a mouse selection, Cut and Copy in the password context menu are enabled only when
        /// something is selected.
        /// </summary>
        private void PasswordsCanvas_Password_textbox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A selection length of 0 means a caret with no selection, so the menu items are
            // disabled.
            if (PasswordTextBox.TextBoxControl.SelectionLength > 0)
            {
                PasswordsCanvas_Cut_password_textbox_menuitem.IsEnabled = true;
                PasswordsCanvas_Copy_password_textbox_menuitem.IsEnabled = true;
            }
            else
            {
                PasswordsCanvas_Cut_password_textbox_menuitem.IsEnabled = false;
                PasswordsCanvas_Copy_password_textbox_menuitem.IsEnabled = false;
            }
        }


        // =================================================
        // PasswordsCanvas_Categories_textbox context menu
        // =================================================

        private void PasswordsCanvas_Categories_textbox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same rule for the categories box: Copy is enabled only when there is a selection.
            if (PasswordsCanvas_Categories_textbox.SelectionLength > 0)
            {
                PasswordsCanvas_Copy_categories_textbox_menuitem.IsEnabled = true;
            }
            else
            {
                PasswordsCanvas_Copy_categories_textbox_menuitem.IsEnabled = false;
            }
        }

        /// <summary>
        /// Categories Copy reuses the ribbon Copy handler.
        /// </summary>
        private void PasswordsCanvas_Copy_categories_textbox_menuitem_Click(object sender, RoutedEventArgs e)
        {
            Copy_ribbonbutton_Click(sender, e);
        }

        /// <summary>
        /// The categories context menu opens the same category editor as the ribbon button.
        /// </summary>
        private void PasswordsCanvas_EditCategories_categories_textbox_menuitem_Click(object sender, RoutedEventArgs e)
        {
            EditCategories_ribbonbutton_Click(sender, e);
        }

        #endregion

        #region User Accounts Canvas

        // -------------------
        //  Application Ribbon Menu commands
        //
        // Note: Ribbon control does not use ribbongroup items; instead it has its own ApplicationMenu item that has the same
        // functionality as a ribbongroup
        // ------------------

        private void Exit_ribbonapplicationmenuitem_Click(object sender, RoutedEventArgs e)
        {
            // Ends the application directly, with no StoreData call of its own.
            App.Current.Shutdown();
        }

        /// <summary>
        /// Returns to a login screen: data is stored and the sync timer stopped first, so no sync
        /// runs while the login screen is shown.
        /// </summary>
        private void Login_ribbonapplicationmenuitem_Click(object sender, RoutedEventArgs e)
        {
            // Stores current data before the login screen is shown.
            StoreData(false, true);
            // Stopping the timer after storing keeps a scheduled sync from starting once the
            // session is left.
            DataManager.DataSyncTimer.Stop();
            // With no user account records yet, the primary-user setup screen is shown instead of
            // the regular login.
            if (UserAccounts.Records.Count > 0)
                UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.RegularLoginScreen;
            else
                UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.InitialLoginScreenForPrimaryUser;
        }



        // =======================
        // Application popup window ribbon button commands from "LogIn" and "Options" dropdown
        // =======================

        private void Login_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the application menu Login item; the two should be changed
            // together.
            StoreData(false, true);
            DataManager.DataSyncTimer.Stop();
            // Chooses the login screen type in the same way: regular when accounts exist,
            // otherwise the initial screen for the primary user.
            if (UserAccounts.Records.Count > 0)
                UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.RegularLoginScreen;
            else
                UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.InitialLoginScreenForPrimaryUser;
        }


        // =======================
        // UserAccountsCanvas button Click events
        // =======================

        private void UserAccountsCanvas_Forward_button_Click(object sender, RoutedEventArgs e)
        {
            // Saves the record being edited before the list selection moves.
            UserAccounts.RecordsManager.SaveCurrentRecord(true);

            // Moves only if a later record exists; for example, with 3 records and CurrentIndex 2
            // nothing happens. Changing SelectedIndex raises SelectionChanged, which performs the
            // move.
            if (UserAccounts.Records.CurrentIndex < (UserAccounts.Records.Count-1))
                UserAccountsCanvas_UserNames_listbox.SelectedIndex = UserAccounts.Records.CurrentIndex + 1;
        }

        private void UserAccountsCanvas_Back_button_Click(object sender, RoutedEventArgs e)
        {
            // Saves the current record, then moves back one unless already on the first record
            // (index 0).
            UserAccounts.RecordsManager.SaveCurrentRecord(true);
            if (UserAccounts.Records.CurrentIndex > 0)
                UserAccountsCanvas_UserNames_listbox.SelectedIndex = UserAccounts.Records.CurrentIndex - 1;
        }

        /// <summary>
        /// Records that the username field has had focus, as a flag on UpdateRecord.
        /// </summary>
        private void UserAccountsCanvas_UserName_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            UserAccounts.UpdateRecord.UserNameFieldHasFocus = true;
        }

        /// <summary>
        /// Any text change in the username box sets the changed flag on UpdateRecord.
        /// </summary>
        private void UserAccountsCanvas_UserName_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UserAccounts.UpdateRecord.UserNameFieldTextHasChanged = true;
        }
        

        /// <summary>
        /// Runs whenever the list selection changes, including when the Forward and Back buttons
        /// set SelectedIndex.
        /// </summary>
        private void UserAccountsCanvas_UserNames_listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the move while a record has just been added or while the list is empty, so
            // these selection changes do not save or move records.
            if (UserAccounts.RecordsManager.RecordJustAdded || (UserAccountsCanvas_UserNames_listbox.Items.Count <= 0)) return;

            // ResetFlags(true) is called before the save, and then the current record is saved
            // before the move, so edits are written to the record being left.
            UserAccounts.UpdateRecord.ResetFlags(true);
            UserAccounts.RecordsManager.SaveCurrentRecord(true);
            // The list's SelectedIndex is used as the record index, so list order and record order
            // must be the same.
            int index = UserAccountsCanvas_UserNames_listbox.SelectedIndex;
            // Loads the chosen record, then updates the record-number indicator with the same
            // index.
            UserAccounts.RecordsManager.MoveToRecord(index);
            UserAccounts.UpdateCurrentRecordNumberIndicator(index);
            // Keeps the selected entry visible when the selection was changed by code, as Forward
            // and Back do.
            UserAccountsCanvas_UserNames_listbox.ScrollIntoView(UserAccountsCanvas_UserNames_listbox.SelectedItem);
        }


        // =====================
        // UserAccountsCanvas_Administrator_checkbox events
        // =====================

        private void UserAccountsCanvas_Administrator_checkbox_Checked(object sender, RoutedEventArgs e)
        {
            // Checking and unchecking both set the same changed flag, so any toggle counts as a
            // change.
            UserAccounts.UpdateRecord.AdministratorFieldSettingHasChanged = true;
        }

        private void UserAccountsCanvas_Administrator_checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking sets the flag in the same way as checking.
            UserAccounts.UpdateRecord.AdministratorFieldSettingHasChanged = true;
        }

        private void UserAccountsCanvas_Administrator_checkbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records that the administrator checkbox has had focus.
            UserAccounts.UpdateRecord.AdministratorFieldHasFocus = true;
        }

        #endregion

        #endregion

        #region UI Events: Login-related

        // ========================
        // One-Step LoginScreen New LogIn Screen events
        // ========================

        private void LoginScreen_Password_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Each password box passes itself together with its own indicator textblock; the pair
            // must match so the count appears beside the right box.
            UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(LoginScreen_Password_passwordbox, LoginScreen_NumberOfCharactersIndicator_textblock);
        }

        private void LoginScreen_LogIn_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Starts the regular login using the values on the login screen.
            UserAccounts.Login.LoginToApp();
        }

        private void LoginScreen_Exit_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Exit from the login screen closes the application.
            App.Current.Shutdown();
        }

        // ======================
        // InitialLoginScreen events
        // ======================

        private void InitialLoginScreen_Password_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Indicator for the first password box of the initial screen.
            UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(InitialLoginScreen_Password_passwordbox, InitialLoginScreen_NumberOfCharactersIndicator_textblock);
        }

        private void InitialLoginScreen_Password2_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The second box uses its own indicator, so both entries show separate counts.
            UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(InitialLoginScreen_Password2_passwordbox, InitialLoginScreen_NumberOfCharactersIndicator2_textblock);
        }

        private void InitialLoginScreen_LogIn_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Starts the initial, primary-user login.
            UserAccounts.Login.InitialLoginToApp();
        }

        private void InitialLoginScreen_Exit_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Exit from the initial login screen.
            App.Current.Shutdown();
        }

        // ============================
        // SecondaryInitialLoginScreen events
        // ============================

        private void SecondaryInitialLoginScreen_Password2_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Indicator for the second password box on the secondary initial screen.
            UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(SecondaryInitialLoginScreen_Password2_passwordbox, SecondaryInitialLoginScreen_NumberOfCharactersIndicator2_textblock);
        }

        private void SecondaryInitialLoginScreen_Password_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Indicator for the first password box on the secondary initial screen.
            UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(SecondaryInitialLoginScreen_Password_passwordbox, SecondaryInitialLoginScreen_NumberOfCharactersIndicator_textblock);
        }

        private void SecondaryInitialLoginScreen_LogIn_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Starts the initial login for a secondary user.
            UserAccounts.Login.SecondaryUserInitialLoginToApp();
        }

        private void SecondaryInitialLoginScreen_Exit_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Exit from the secondary initial screen.
            App.Current.Shutdown();
        }

        // ======================================
        // ChangePasswordLoginScreen events
        // ======================================

        private void ChangePasswordLoginScreen_OldPassword_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Counts the characters typed in the old-password box of the change-password screen.
            UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(ChangePasswordLoginScreen_OldPassword_passwordbox, ChangePasswordLoginScreen_OldPasswordNumberOfCharactersIndicator_textblock);
        }
        
        #endregion
    }
}
