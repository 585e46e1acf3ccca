/*
 * Implements the ribbon's Paste and Copy buttons for the window's data-entry fields by working out
 * which field has keyboard focus and then reading or rewriting that field directly. Both handlers
 * find their target the same way. They cast Keyboard.FocusedElement to FrameworkElement and
 * compare its Name with each known field's Name in a fixed else-if chain, so the first match wins
 * and an unmatched element is ignored. Plain text boxes are used through Text and SelectedText.
 * Composite controls that expose TextBoxControl are used through ActualText and
 * ActualSelectedText, and only caret and selection positions come from the inner box.
 */
using System;
using System.Windows;
using System.Windows.Input;

using BusinessLogic;
using SA = SharpAESCrypt.SharpAESCrypt;

namespace DC_Password_Saver
{
    public partial class MainWindow
    {
        /// <summary>
        /// Replaces the focused field's selection with the clipboard text and leaves the caret just
        /// after the pasted text. Each branch takes the same four steps: remember the selection
        /// start, pass the text, start and length to StringFunctions.DeleteSelectedTextInString,
        /// insert the clipboard text at the remembered start, then move the caret. The two
        /// Categories boxes that Copy serves have no branch here, so pasting while one of them has
        /// focus leaves every field unchanged.
        /// </summary>
        private void Paste_ribbonbutton_Click(Object sender, RoutedEventArgs e)
        {
            // The clipboard is read once, before focus is checked, so whichever branch runs
            // inserts this string and uses its Length for the caret offset.
            String cbstr = Clipboard.GetText();

            // Focus is the only way the target is chosen, and the sender is not consulted. If
            // nothing has keyboard focus, or the focused element is not a FrameworkElement, the
            // cast yields null and the handler returns before touching any field.
            FrameworkElement fe = Keyboard.FocusedElement as FrameworkElement;
            if (fe == null) return;
            // ssval holds the selection start as it was before the text is rewritten. The final
            // caret position is computed from it, so that position does not depend on what the box
            // reports after its Text is reassigned.
            int ssval;
            // strval is the field text as returned by the delete helper, and it is the string that
            // the clipboard text is inserted into.
            String strval;

            // Fields are matched by Name string, not by reference, so each field needs a distinct
            // Name. If two fields shared a Name, only the earlier branch in this chain would ever
            // run for either of them.
            if (fe.Name == PasswordsCanvas_Name_textbox.Name)
            {
                ssval = PasswordsCanvas_Name_textbox.SelectionStart;
                // With a zero-length selection the caret position is still passed as the start.
                // The Insert and caret arithmetic that follow then treat the paste as a plain
                // insertion at the caret.
                strval = StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_Name_textbox.Text, ssval, PasswordsCanvas_Name_textbox.SelectionLength);
                // The insert index is read from the box before Text is assigned, because the
                // argument is evaluated first, so it equals ssval. String.Insert throws
                // ArgumentOutOfRangeException if that index is greater than the length of strval.
                PasswordsCanvas_Name_textbox.Text = strval.Insert(PasswordsCanvas_Name_textbox.SelectionStart, cbstr);
                // This places the caret right after the pasted run. For example, with the
                // selection starting at 3 and the clipboard holding "abcd", SelectionStart becomes
                // 3 + 4 = 7.
                PasswordsCanvas_Name_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == PasswordsCanvas_URL_textbox.Name)
            {
                // The URL, username and email fields of the passwords view follow the plain text
                // box pattern above, with no extra handling for their content.
                ssval = PasswordsCanvas_URL_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_URL_textbox.Text, ssval, PasswordsCanvas_URL_textbox.SelectionLength);
                PasswordsCanvas_URL_textbox.Text = strval.Insert(PasswordsCanvas_URL_textbox.SelectionStart, cbstr);
                PasswordsCanvas_URL_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == PasswordsCanvas_Username_textbox.Name)
            {
                ssval = PasswordsCanvas_Username_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_Username_textbox.Text, ssval,
                                                                       PasswordsCanvas_Username_textbox.SelectionLength);
                PasswordsCanvas_Username_textbox.Text = strval.Insert(PasswordsCanvas_Username_textbox.SelectionStart, cbstr);
                PasswordsCanvas_Username_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == PasswordTextBox.TextBoxControl.Name)
            {
                // PasswordTextBox is a composite control. The selection start and length come from
                // its inner TextBoxControl, but the text being edited is ActualText. These indices
                // must therefore line up with ActualText character for character, or the Insert
                // below can land in the wrong place or throw.
                ssval = PasswordTextBox.TextBoxControl.SelectionStart;
                // The delete helper is given ActualText here, not the inner box's Text, so what
                // the inner box displays is never used as the source of the edit.
                strval = StringFunctions.DeleteSelectedTextInString(PasswordTextBox.ActualText, ssval,
                                                                       PasswordTextBox.TextBoxControl.SelectionLength);
                // This branch inserts at the captured ssval instead of re-reading SelectionStart.
                // The index is the same, because nothing changes the selection between the capture
                // and the insert.
                PasswordTextBox.ActualText = strval.Insert(ssval, cbstr);
                PasswordTextBox.TextBoxControl.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == PasswordsCanvas_Email_textbox.Name)
            {
                // The Email box sits between the two composite controls in the chain, but it is a
                // plain text box and is edited through Text.
                ssval = PasswordsCanvas_Email_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(PasswordsCanvas_Email_textbox.Text, ssval, PasswordsCanvas_Email_textbox.SelectionLength);
                PasswordsCanvas_Email_textbox.Text = strval.Insert(PasswordsCanvas_Email_textbox.SelectionStart, cbstr);
                PasswordsCanvas_Email_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == PasswordsNoteTextBox.TextBoxControl.Name)
            {
                // The notes control is matched through its inner TextBoxControl's Name, because
                // the inner box, not the wrapper, is the element that receives keyboard focus.
                ssval = PasswordsNoteTextBox.TextBoxControl.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(PasswordsNoteTextBox.ActualText, ssval,
                                                                       PasswordsNoteTextBox.TextBoxControl.SelectionLength);
                // The result is written back through the wrapper's ActualText. The caret is then
                // set on the inner TextBoxControl, which is the element that matched the focused
                // Name.
                PasswordsNoteTextBox.ActualText = strval.Insert(PasswordsNoteTextBox.TextBoxControl.SelectionStart, cbstr);
                PasswordsNoteTextBox.TextBoxControl.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == UserAccountsCanvas_UserName_textbox.Name)
            {
                // The user-accounts and general-notes name fields take the plain text box path,
                // and the general-notes note control takes the composite path with ActualText.
                ssval = UserAccountsCanvas_UserName_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(UserAccountsCanvas_UserName_textbox.Text, ssval,
                                                                       UserAccountsCanvas_UserName_textbox.SelectionLength);
                UserAccountsCanvas_UserName_textbox.Text = strval.Insert(UserAccountsCanvas_UserName_textbox.SelectionStart, cbstr);
                UserAccountsCanvas_UserName_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == GeneralNotesCanvas_Name_textbox.Name)
            {
                ssval = GeneralNotesCanvas_Name_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(GeneralNotesCanvas_Name_textbox.Text, ssval, GeneralNotesCanvas_Name_textbox.SelectionLength);
                GeneralNotesCanvas_Name_textbox.Text = strval.Insert(GeneralNotesCanvas_Name_textbox.SelectionStart, cbstr);
                GeneralNotesCanvas_Name_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == GeneralNotesNoteTextBox.TextBoxControl.Name)
            {
                ssval = GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(GeneralNotesNoteTextBox.ActualText, ssval,
                                                                       GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);
                GeneralNotesNoteTextBox.ActualText = strval.Insert(GeneralNotesNoteTextBox.TextBoxControl.SelectionStart, cbstr);
                GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_Name_textbox.Name)
            {
                // Each credit-card field gets its own branch. No branch filters characters or
                // checks length, so the clipboard string is inserted exactly as read, even into
                // the number, date, CSC and ZIP boxes.
                ssval = CreditCardsCanvas_Name_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_Name_textbox.Text, ssval, CreditCardsCanvas_Name_textbox.SelectionLength);
                CreditCardsCanvas_Name_textbox.Text = strval.Insert(CreditCardsCanvas_Name_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_Name_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_CreditCardNumber_textbox.Name)
            {
                // The card number box is edited through Text like any plain field, and no digit or
                // format check is made on what is pasted.
                ssval = CreditCardsCanvas_CreditCardNumber_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_CreditCardNumber_textbox.Text, ssval,
                                                                       CreditCardsCanvas_CreditCardNumber_textbox.SelectionLength);
                CreditCardsCanvas_CreditCardNumber_textbox.Text = strval.Insert(CreditCardsCanvas_CreditCardNumber_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_CreditCardNumber_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_PaymentTypeOther_textbox.Name)
            {
                ssval = CreditCardsCanvas_PaymentTypeOther_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_PaymentTypeOther_textbox.Text, ssval,
                                                                       CreditCardsCanvas_PaymentTypeOther_textbox.SelectionLength);
                CreditCardsCanvas_PaymentTypeOther_textbox.Text = strval.Insert(CreditCardsCanvas_PaymentTypeOther_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_PaymentTypeOther_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_ExpirationDate_Month_textbox.Name)
            {
                ssval = CreditCardsCanvas_ExpirationDate_Month_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_ExpirationDate_Month_textbox.Text, ssval,
                                                                       CreditCardsCanvas_ExpirationDate_Month_textbox.SelectionLength);
                CreditCardsCanvas_ExpirationDate_Month_textbox.Text = strval.Insert(CreditCardsCanvas_ExpirationDate_Month_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_ExpirationDate_Month_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_ExpirationDate_Year_textbox.Name)
            {
                ssval = CreditCardsCanvas_ExpirationDate_Year_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_ExpirationDate_Year_textbox.Text, ssval,
                                                                       CreditCardsCanvas_ExpirationDate_Year_textbox.SelectionLength);
                CreditCardsCanvas_ExpirationDate_Year_textbox.Text = strval.Insert(CreditCardsCanvas_ExpirationDate_Year_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_ExpirationDate_Year_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_CSC_textbox.Name)
            {
                ssval = CreditCardsCanvas_CSC_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_CSC_textbox.Text, ssval, CreditCardsCanvas_CSC_textbox.SelectionLength);
                CreditCardsCanvas_CSC_textbox.Text = strval.Insert(CreditCardsCanvas_CSC_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_CSC_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsPINTextBox.TextBoxControl.Name)
            {
                // The PIN control uses the same composite path as PasswordTextBox: positions come
                // from TextBoxControl and the text from ActualText.
                ssval = CreditCardsPINTextBox.TextBoxControl.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsPINTextBox.ActualText, ssval,
                                                                       CreditCardsPINTextBox.TextBoxControl.SelectionLength);
                // Like the password branch, this one inserts at ssval directly, and the result
                // matches re-reading SelectionStart.
                CreditCardsPINTextBox.ActualText = strval.Insert(ssval, cbstr);
                CreditCardsPINTextBox.TextBoxControl.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_CardholderName_textbox.Name)
            {
                // The cardholder, billing address, city, state, ZIP, telephone and email boxes
                // repeat the plain pattern, each reading and writing only its own Text and
                // SelectionStart.
                ssval = CreditCardsCanvas_CardholderName_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_CardholderName_textbox.Text, ssval,
                                                                       CreditCardsCanvas_CardholderName_textbox.SelectionLength);
                CreditCardsCanvas_CardholderName_textbox.Text = strval.Insert(CreditCardsCanvas_CardholderName_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_CardholderName_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_BillingAddressLine1_textbox.Name)
            {
                ssval = CreditCardsCanvas_BillingAddressLine1_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_BillingAddressLine1_textbox.Text, ssval,
                                                                    CreditCardsCanvas_BillingAddressLine1_textbox.SelectionLength);
                CreditCardsCanvas_BillingAddressLine1_textbox.Text = strval.Insert(CreditCardsCanvas_BillingAddressLine1_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_BillingAddressLine1_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_BillingAddressLine2_textbox.Name)
            {
                ssval = CreditCardsCanvas_BillingAddressLine2_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_BillingAddressLine2_textbox.Text, ssval,
                                                                    CreditCardsCanvas_BillingAddressLine2_textbox.SelectionLength);
                CreditCardsCanvas_BillingAddressLine2_textbox.Text = strval.Insert(CreditCardsCanvas_BillingAddressLine2_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_BillingAddressLine2_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_BillingAddressLine3_textbox.Name)
            {
                ssval = CreditCardsCanvas_BillingAddressLine3_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_BillingAddressLine3_textbox.Text, ssval,
                                                                    CreditCardsCanvas_BillingAddressLine3_textbox.SelectionLength);
                CreditCardsCanvas_BillingAddressLine3_textbox.Text = strval.Insert(CreditCardsCanvas_BillingAddressLine3_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_BillingAddressLine3_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_City_textbox.Name)
            {
                // Only the focused box is rewritten. Pasting into one address field leaves the
                // neighbouring address fields untouched.
                ssval = CreditCardsCanvas_City_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_City_textbox.Text, ssval, CreditCardsCanvas_City_textbox.SelectionLength);
                CreditCardsCanvas_City_textbox.Text = strval.Insert(CreditCardsCanvas_City_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_City_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_State_textbox.Name)
            {
                ssval = CreditCardsCanvas_State_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_State_textbox.Text, ssval, CreditCardsCanvas_State_textbox.SelectionLength);
                CreditCardsCanvas_State_textbox.Text = strval.Insert(CreditCardsCanvas_State_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_State_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_Zip_textbox.Name)
            {
                ssval = CreditCardsCanvas_Zip_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_Zip_textbox.Text, ssval, CreditCardsCanvas_Zip_textbox.SelectionLength);
                CreditCardsCanvas_Zip_textbox.Text = strval.Insert(CreditCardsCanvas_Zip_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_Zip_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_TelephoneNumber_textbox.Name)
            {
                ssval = CreditCardsCanvas_TelephoneNumber_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_TelephoneNumber_textbox.Text, ssval,
                                                                       CreditCardsCanvas_TelephoneNumber_textbox.SelectionLength);
                CreditCardsCanvas_TelephoneNumber_textbox.Text = strval.Insert(CreditCardsCanvas_TelephoneNumber_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_TelephoneNumber_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsCanvas_Email_textbox.Name)
            {
                ssval = CreditCardsCanvas_Email_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsCanvas_Email_textbox.Text, ssval, CreditCardsCanvas_Email_textbox.SelectionLength);
                CreditCardsCanvas_Email_textbox.Text = strval.Insert(CreditCardsCanvas_Email_textbox.SelectionStart, cbstr);
                CreditCardsCanvas_Email_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == CreditCardsNoteTextBox.TextBoxControl.Name)
            {
                // Pasted note text is inserted without any newline conversion. Only Copy passes
                // note text through ReplaceNewLinesWithCarriageReturnsPlusNewLines.
                ssval = CreditCardsNoteTextBox.TextBoxControl.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(CreditCardsNoteTextBox.ActualText, ssval,
                                                                       CreditCardsNoteTextBox.TextBoxControl.SelectionLength);
                // The insert index is re-read from the inner box's SelectionStart. It still equals
                // ssval, because ActualText has not been assigned yet when the argument is
                // evaluated.
                CreditCardsNoteTextBox.ActualText = strval.Insert(CreditCardsNoteTextBox.TextBoxControl.SelectionStart, cbstr);
                CreditCardsNoteTextBox.TextBoxControl.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == BanksCanvas_Name_textbox.Name)
            {
                // The bank name, routing number and account number boxes are plain text boxes and
                // take the same path as the other plain fields.
                ssval = BanksCanvas_Name_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(BanksCanvas_Name_textbox.Text, ssval, BanksCanvas_Name_textbox.SelectionLength);
                BanksCanvas_Name_textbox.Text = strval.Insert(BanksCanvas_Name_textbox.SelectionStart, cbstr);
                BanksCanvas_Name_textbox.SelectionStart = ssval + cbstr.Length; ;
            }
            else if (fe.Name == BanksCanvas_RoutingNumber_textbox.Name)
            {
                ssval = BanksCanvas_RoutingNumber_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(BanksCanvas_RoutingNumber_textbox.Text, ssval, BanksCanvas_RoutingNumber_textbox.SelectionLength);
                BanksCanvas_RoutingNumber_textbox.Text = strval.Insert(BanksCanvas_RoutingNumber_textbox.SelectionStart, cbstr);
                BanksCanvas_RoutingNumber_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == BanksCanvas_AccountNumber_textbox.Name)
            {
                ssval = BanksCanvas_AccountNumber_textbox.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(BanksCanvas_AccountNumber_textbox.Text, ssval, BanksCanvas_AccountNumber_textbox.SelectionLength);
                BanksCanvas_AccountNumber_textbox.Text = strval.Insert(BanksCanvas_AccountNumber_textbox.SelectionStart, cbstr);
                BanksCanvas_AccountNumber_textbox.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == BanksPINTextBox.TextBoxControl.Name)
            {
                // The bank PIN control takes the composite path, with the selection read from
                // TextBoxControl and the edit applied to ActualText at ssval.
                ssval = BanksPINTextBox.TextBoxControl.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(BanksPINTextBox.ActualText, ssval, BanksPINTextBox.TextBoxControl.SelectionLength);
                BanksPINTextBox.ActualText = strval.Insert(ssval, cbstr);
                BanksPINTextBox.TextBoxControl.SelectionStart = ssval + cbstr.Length;
            }
            else if (fe.Name == BanksNoteTextBox.TextBoxControl.Name)
            {
                // This is the last branch in the chain. A focused element whose Name matches none
                // of the branches above falls through, and every field is left as it was.
                ssval = BanksNoteTextBox.TextBoxControl.SelectionStart;
                strval = StringFunctions.DeleteSelectedTextInString(BanksNoteTextBox.ActualText, ssval, BanksNoteTextBox.TextBoxControl.SelectionLength);
                BanksNoteTextBox.ActualText = strval.Insert(ssval, cbstr);
                BanksNoteTextBox.TextBoxControl.SelectionStart = ssval + cbstr.Length;
            }
        }

        /// <summary>
        /// Copies the focused field's current selection to the clipboard and changes nothing in the
        /// fields. The chain covers the same fields as Paste, plus the passwords and general-notes
        /// Categories boxes. Plain boxes supply SelectedText and composite controls supply
        /// ActualSelectedText. For the four note controls, that value is first passed through
        /// StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines before it reaches the
        /// clipboard.
        /// </summary>
        private void Copy_ribbonbutton_Click(Object sender, RoutedEventArgs e)
        {
            // With no focused FrameworkElement there is no source field, so SetText is never
            // called and the clipboard keeps whatever it held before.
            FrameworkElement fe = Keyboard.FocusedElement as FrameworkElement;
            if (fe == null) return;

            // Only the selection is copied, never the whole field, so a user must select text
            // before pressing Copy. Names are compared in the listed order, and the first match
            // decides which control supplies the text. The PIN and password wrappers are copied
            // from ActualSelectedText unchanged, and only the note wrappers are passed through the
            // newline helper first.
            if (fe.Name == PasswordsCanvas_Name_textbox.Name) Clipboard.SetText(PasswordsCanvas_Name_textbox.SelectedText);
            else if (fe.Name == PasswordsCanvas_URL_textbox.Name) Clipboard.SetText(PasswordsCanvas_URL_textbox.SelectedText);
            else if (fe.Name == PasswordsCanvas_Username_textbox.Name) Clipboard.SetText(PasswordsCanvas_Username_textbox.SelectedText);
            else if (fe.Name == PasswordTextBox.TextBoxControl.Name) Clipboard.SetText(PasswordTextBox.ActualSelectedText);
            else if (fe.Name == PasswordsCanvas_Email_textbox.Name) Clipboard.SetText(PasswordsCanvas_Email_textbox.SelectedText);
            else if (fe.Name == PasswordsCanvas_Categories_textbox.Name) Clipboard.SetText(PasswordsCanvas_Categories_textbox.SelectedText);
            else if (fe.Name == PasswordsNoteTextBox.TextBoxControl.Name) Clipboard.SetText(StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(PasswordsNoteTextBox.ActualSelectedText));
            else if (fe.Name == UserAccountsCanvas_UserName_textbox.Name) Clipboard.SetText(UserAccountsCanvas_UserName_textbox.SelectedText);
            else if (fe.Name == GeneralNotesCanvas_Name_textbox.Name) Clipboard.SetText(GeneralNotesCanvas_Name_textbox.SelectedText);
            else if (fe.Name == GeneralNotesCanvas_Categories_textbox.Name) Clipboard.SetText(GeneralNotesCanvas_Categories_textbox.SelectedText);
            else if (fe.Name == GeneralNotesNoteTextBox.TextBoxControl.Name) Clipboard.SetText(StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(GeneralNotesNoteTextBox.ActualSelectedText));
            else if (fe.Name == CreditCardsCanvas_Name_textbox.Name) Clipboard.SetText(CreditCardsCanvas_Name_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_CreditCardNumber_textbox.Name) Clipboard.SetText(CreditCardsCanvas_CreditCardNumber_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_PaymentTypeOther_textbox.Name) Clipboard.SetText(CreditCardsCanvas_PaymentTypeOther_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_ExpirationDate_Month_textbox.Name) Clipboard.SetText(CreditCardsCanvas_ExpirationDate_Month_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_ExpirationDate_Year_textbox.Name) Clipboard.SetText(CreditCardsCanvas_ExpirationDate_Year_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_CSC_textbox.Name) Clipboard.SetText(CreditCardsCanvas_CSC_textbox.SelectedText);
            else if (fe.Name == CreditCardsPINTextBox.TextBoxControl.Name) Clipboard.SetText(CreditCardsPINTextBox.ActualSelectedText);
            else if (fe.Name == CreditCardsCanvas_CardholderName_textbox.Name) Clipboard.SetText(CreditCardsCanvas_CardholderName_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_BillingAddressLine1_textbox.Name) Clipboard.SetText(CreditCardsCanvas_BillingAddressLine1_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_BillingAddressLine2_textbox.Name) Clipboard.SetText(CreditCardsCanvas_BillingAddressLine2_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_BillingAddressLine3_textbox.Name) Clipboard.SetText(CreditCardsCanvas_BillingAddressLine3_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_City_textbox.Name) Clipboard.SetText(CreditCardsCanvas_City_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_State_textbox.Name) Clipboard.SetText(CreditCardsCanvas_State_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_Zip_textbox.Name) Clipboard.SetText(CreditCardsCanvas_Zip_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_TelephoneNumber_textbox.Name) Clipboard.SetText(CreditCardsCanvas_TelephoneNumber_textbox.SelectedText);
            else if (fe.Name == CreditCardsCanvas_Email_textbox.Name) Clipboard.SetText(CreditCardsCanvas_Email_textbox.SelectedText);
            else if (fe.Name == CreditCardsNoteTextBox.TextBoxControl.Name) Clipboard.SetText(StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(CreditCardsNoteTextBox.ActualSelectedText));
            else if (fe.Name == BanksCanvas_Name_textbox.Name) Clipboard.SetText(BanksCanvas_Name_textbox.SelectedText);
            else if (fe.Name == BanksCanvas_RoutingNumber_textbox.Name) Clipboard.SetText(BanksCanvas_RoutingNumber_textbox.SelectedText);
            else if (fe.Name == BanksCanvas_AccountNumber_textbox.Name) Clipboard.SetText(BanksCanvas_AccountNumber_textbox.SelectedText);
            else if (fe.Name == BanksPINTextBox.TextBoxControl.Name) Clipboard.SetText(BanksPINTextBox.ActualSelectedText);
            else if (fe.Name == BanksNoteTextBox.TextBoxControl.Name) Clipboard.SetText(StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(BanksNoteTextBox.ActualSelectedText));
        }
    }
}
