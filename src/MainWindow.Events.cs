/*
 * Event handlers for the ribbon window's credit card and bank fields, plus ribbon commands shared
 * by several sections: copy to clipboard, show PIN, hide note, help, about, new data file and data
 * sync. Most field handlers only raise flags on the section's UpdateRecord object. Other code
 * reads and clears those flags through ResetFlags. The bank PIN and Note boxes edit the wrapper's
 * ActualText themselves and mark each event handled, so the TextBox's own editing never runs for
 * those keys and commands. Toggle handlers return early while any section's
 * CheckUncheckCommandInitiatedByCode flag is set, so a check state set from code is not written
 * back into settings.
 */
using System;

using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

using CR = System.Configuration;

using static BusinessLogic.ManageData;

namespace DC_Password_Saver
{
  public partial class MainWindow : RibbonWindow
  //==================================================================================================================================================================
  {
    /// <summary>
    /// Each GotFocus/TextChanged pair below only raises a flag on CreditCards.UpdateRecord. Nothing
    /// is saved or validated here, and once raised a flag stays raised until other code resets it.
    /// </summary>
    private void CreditCardsCanvas_CardholderName_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.CardholderNameFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_CardholderName_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.CardholderNameFieldTextHasChanged = true ; }

    private void CreditCardsCanvas_BillingAddressLine1_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.BillingAddressLine1FieldHasFocus = true ; }
    
    private void CreditCardsCanvas_BillingAddressLine1_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.BillingAddressLine1FieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_BillingAddressLine2_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.BillingAddressLine2FieldHasFocus = true ; }
    
    private void CreditCardsCanvas_BillingAddressLine2_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.BillingAddressLine2FieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_BillingAddressLine3_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.BillingAddressLine3FieldHasFocus = true ; }
    
    private void CreditCardsCanvas_BillingAddressLine3_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.BillingAddressLine3FieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_City_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.CityFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_City_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.CityFieldTextHasChanged = true ; }

    private void CreditCardsCanvas_State_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.StateFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_State_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.StateFieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_Zip_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.ZipCodeFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_Zip_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.ZipCodeFieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_TelephoneNumber_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.TelephoneNumberFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_TelephoneNumber_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.TelephoneNumberFieldTextHasChanged = true ; }

    private void CreditCardsCanvas_Email_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.EmailFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_Email_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.EmailFieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_ExpirationDate_Month_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.ExpirationDateMonthFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_ExpirationDate_Month_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.ExpirationDateMonthFieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_ExpirationDate_Year_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.ExpirationDateYearFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_ExpirationDate_Year_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.ExpirationDateYearFieldTextHasChanged = true ; }
    
    private void CreditCardsCanvas_CSC_textbox_GotFocus( object sender , RoutedEventArgs e ){ CreditCards.UpdateRecord.CSCFieldHasFocus = true ; }
    
    private void CreditCardsCanvas_CSC_textbox_TextChanged( object sender , TextChangedEventArgs e ){ CreditCards.UpdateRecord.CSCFieldTextHasChanged = true ; }
    
    /// <summary>
    /// The code-initiated guard checks both the credit card and the bank flags. Either one stops
    /// the handler. The chained assignment sets the button state and the records manager's
    /// DisplayPINValue to the same value. If neither credit cards nor banks is on display, nothing
    /// changes.
    /// </summary>
    private void ShowPINValue_ribbontogglebutton_Checked( object sender , RoutedEventArgs e )
    {
      if ( CreditCards.ShowPINSetting.CheckUncheckCommandInitiatedByCode || Banks.ShowPINSetting.CheckUncheckCommandInitiatedByCode ){ return ; }
      
      if ( DataBeingDisplayed == DisplayableData.CreditCards )
      { CreditCards.ShowPINSetting.ButtonDepressed = CreditCards.RecordsManager.DisplayPINValue = true ; }
      else if ( DataBeingDisplayed == DisplayableData.Banks )
      { Banks.ShowPINSetting.ButtonDepressed = Banks.RecordsManager.DisplayPINValue = true ; }
    }
    
    /// <summary>
    /// Mirror of the Checked handler, with the same guard, clearing both values for the displayed
    /// section.
    /// </summary>
    private void ShowPINValue_ribbontogglebutton_Unchecked( object sender , RoutedEventArgs e )
    {
      if ( CreditCards.ShowPINSetting.CheckUncheckCommandInitiatedByCode || Banks.ShowPINSetting.CheckUncheckCommandInitiatedByCode ){ return ; }

      if ( DataBeingDisplayed == DisplayableData.CreditCards )
      { CreditCards.ShowPINSetting.ButtonDepressed = CreditCards.RecordsManager.DisplayPINValue = false ; }
      else if ( DataBeingDisplayed == DisplayableData.Banks )
      { Banks.ShowPINSetting.ButtonDepressed = Banks.RecordsManager.DisplayPINValue = false ; }
    }
    
    /// <summary>
    /// These copy handlers put the control's displayed Text on the clipboard, not a value held by a
    /// records manager.
    /// </summary>
    private void CopyCreditCardNumber_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_CreditCardNumber_textbox.Text ) ; }

    /// <summary>
    /// The payment type comes from the records manager's formal name, not from a text box.
    /// </summary>
    private void CopyPaymentType_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCards.RecordsManager.GetFormalPaymentType() ) ; }
    
    private void CopyPaymentTypeOther_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_PaymentTypeOther_textbox.Text ) ; }

    private void CopyExpirationDateMonth_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_ExpirationDate_Month_textbox.Text ) ; }
    
    private void CopyExpirationDateYear_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_ExpirationDate_Year_textbox.Text ) ; }

    private void CopyCSC_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_CSC_textbox.Text ) ; }
    
    /// <summary>
    /// The PIN is copied from the wrapper's ActualText rather than the control's Text, so the
    /// stored value is copied even if the box displays something else. When neither credit cards
    /// nor banks is displayed, the clipboard is left untouched.
    /// </summary>
    private void CopyPIN_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e )
    {
      if ( DataBeingDisplayed == DisplayableData.CreditCards ){ Clipboard.SetText( CreditCardsPINTextBox.ActualText ) ; }
      else if ( DataBeingDisplayed == DisplayableData.Banks ){ Clipboard.SetText( BanksPINTextBox.ActualText ) ; }
    }

    private void CopyCardholderName_ribbonsplitmenuitemn_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_CardholderName_textbox.Text ) ; }
    
    private void CopyBillingAddressLine1_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_BillingAddressLine1_textbox.Text ) ; }
    
    private void CopyBillingAddressLine2_ribbonsplitmenuitemn_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_BillingAddressLine2_textbox.Text ) ; }
    
    private void CopyBillingAddressLine3_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_BillingAddressLine3_textbox.Text ) ; }
    
    private void CopyCity_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_City_textbox.Text ) ; }
    
    private void CopyState_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_State_textbox.Text ) ; }
    
    private void CopyZip_ribbonsplitmenuitemn_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_Zip_textbox.Text ) ; }
    
    private void CopyTelephoneNumber_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_TelephoneNumber_textbox.Text ) ; }

    private void CopyEmail_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( CreditCardsCanvas_Email_textbox.Text ) ; }
    
    /// <summary>
    /// Nothing happens while a record has just been added or the list is empty. Otherwise the flags
    /// are reset and the record that is still current is saved before MoveToRecord switches to the
    /// new one. The list position is used directly as the record index, so the list order must
    /// match Banks.Records. A cleared selection passes SelectedIndex -1 on unchanged.
    /// </summary>
    private void BanksCanvas_Names_listbox_SelectionChanged( object sender , SelectionChangedEventArgs e )
    {
      if ( Banks.RecordsManager.RecordJustAdded || BanksCanvas_Names_listbox.Items.Count < 1 ){ return ; }
       
      Banks.UpdateRecord.ResetFlags( true ) ;
      
      Banks.RecordsManager.SaveCurrentRecord( true ) ;
  
      int selectedIndex = BanksCanvas_Names_listbox.SelectedIndex ;
      
      Banks.RecordsManager.MoveToRecord( selectedIndex ) ;
      
      Banks.UpdateCurrentRecordNumberIndicator( selectedIndex ) ;
      
      BanksCanvas_Names_listbox.ScrollIntoView( BanksCanvas_Names_listbox.SelectedItem ) ;
    }
    
    private void BanksCanvas_Name_textbox_GotFocus( object sender , RoutedEventArgs e ){ Banks.UpdateRecord.NameFieldHasFocus = true ; }
    
    private void BanksCanvas_Name_textbox_TextChanged( object sender , TextChangedEventArgs e ){ Banks.UpdateRecord.NameFieldTextHasChanged = true ; }
    
    private void BanksCanvas_RoutingNumber_textbox_GotFocus( object sender , RoutedEventArgs e ){ Banks.UpdateRecord.RoutingNumberFieldHasFocus = true ; }
    
    private void BanksCanvas_RoutingNumber_textbox_TextChanged( object sender , TextChangedEventArgs e ){ Banks.UpdateRecord.RoutingNumberFieldTextHasChanged = true ; }
    
    private void BanksCanvas_AccountNumber_textbox_GotFocus( object sender , RoutedEventArgs e ){ Banks.UpdateRecord.AccountNumberFieldHasFocus = true ; }
    
    private void BanksCanvas_AccountNumber_textbox_TextChanged( object sender , TextChangedEventArgs e ){ Banks.UpdateRecord.AccountNumberFieldTextHasChanged = true ; }
    
    private void BanksCanvas_PIN_textbox_GotFocus( object sender , RoutedEventArgs e ){ Banks.UpdateRecord.PINFieldHasFocus = true ; }
    
    private void BanksCanvas_PIN_textbox_TextChanged( object sender , TextChangedEventArgs e ){ Banks.UpdateRecord.PINFieldTextHasChanged = true ; }

    /// <summary>
    /// The handler runs before the TextBox acts on the key. It takes over Space, Backspace and
    /// Delete so that they change ActualText rather than the displayed text.
    /// </summary>
    private void BanksCanvas_PIN_textbox_PreviewKeyDown( object sender , KeyEventArgs e )
    {
      // With an empty ActualText, only Space is processed. Backspace and Delete fall through to
      // the control's default handling.
      if ( BanksPINTextBox.ActualText.Length == 0 && e.Key != Key.Space ){ return ; }

      int selectionStart = BanksPINTextBox.TextBoxControl.SelectionStart ;
      
      int selectionLength = BanksPINTextBox.TextBoxControl.SelectionLength ;
      
      string actualText = BanksPINTextBox.ActualText ;
      
      bool charsDeleted = false ;
      
      // Space is sent through PINPreviewTextInput, the same path typed characters take. The
      // Back/Delete branches below then skip it.
      if ( e.Key == Key.Space )
      { Banks.RecordsManager.PINPreviewTextInput( " " ) ; e.Handled = true ; }
      
      // With a selection, both keys delete the selected range and leave the cursor at
      // selectionStart. charsDeleted then stops the single-character branches from deleting again.
      if ( ( e.Key == Key.Back ) || ( e.Key == Key.Delete ) )
      {
        selectionStart = BanksPINTextBox.TextBoxControl.SelectionStart ;
      
        selectionLength = BanksPINTextBox.TextBoxControl.SelectionLength ;

        if ( selectionLength > 0 ){ actualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString( BanksPINTextBox.ActualText , selectionStart , BanksPINTextBox.TextBoxControl.SelectionLength ) ; charsDeleted = true ; }
      }
      
      // Backspace with no selection removes the character before the cursor. For example, start 3
      // becomes 2, the character at 2 is removed, and the cursor is placed at 2. At start 0
      // nothing is removed, but ActualText is rewritten unchanged.
      if ( e.Key == Key.Back )
      {
        if ( ! charsDeleted )
        { if ( ( selectionStart > 0 ) ){ selectionStart = selectionStart - 1 ; actualText = BusinessLogic.StringFunctions.DeleteTextInString( BanksPINTextBox.ActualText , selectionStart ) ; } }
      }
      
      else if ( e.Key == Key.Delete )
      {
        // Delete with no selection removes the character at the cursor, but only while the cursor
        // is before the last character. With ActualText "1234" and the cursor at 4, nothing is
        // removed.
        if ( ! charsDeleted )
        { if ( ( selectionStart <= ( ( BanksPINTextBox.ActualText.Length - 1 ) ) ) ){ actualText = BusinessLogic.StringFunctions.DeleteTextInString( BanksPINTextBox.ActualText , selectionStart ) ; } }
      }
      
      // Writing back and repositioning happens only for Back and Delete. Handled stops the TextBox
      // from also deleting its own characters.
      if ( ( e.Key == Key.Back ) || ( e.Key == Key.Delete ) )
      { BanksPINTextBox.ActualText = actualText ; BanksPINTextBox.RepositionCursor( selectionStart ) ; e.Handled = true ; }
    }
    
    /// <summary>
    /// All typed text goes through PINPreviewTextInput, and Handled stops the control from
    /// inserting it itself.
    /// </summary>
    private void BanksCanvas_PIN_textbox_PreviewTextInput( object sender , TextCompositionEventArgs e ){ Banks.RecordsManager.PINPreviewTextInput( e.Text ) ; e.Handled = true ; }
    
    /// <summary>
    /// Cut, Copy and Paste are intercepted so the clipboard gets ActualSelectedText and edits land
    /// in ActualText. Any other command, such as Undo, reaches the TextBox unchanged.
    /// </summary>
    private void BanksCanvas_PIN_textbox_PreviewExecuted( object sender , ExecutedRoutedEventArgs e )
    {
      if ( e.Command == ApplicationCommands.Cut )
      {
        Clipboard.SetText( BanksPINTextBox.ActualSelectedText ) ;
      
        int start = BanksPINTextBox.TextBoxControl.SelectionStart ;
        
        string actualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString( BanksPINTextBox.ActualText , start , BanksPINTextBox.TextBoxControl.SelectionLength ) ;
        
        BanksPINTextBox.ActualText = actualText ;
        
        BanksPINTextBox.TextBoxControl.SelectionStart = start ;
        
        e.Handled = true ;
      }
      
      else if ( e.Command == ApplicationCommands.Copy )
      { Clipboard.SetText( BanksPINTextBox.ActualSelectedText ) ; e.Handled = true ; }
      
      else if ( e.Command == ApplicationCommands.Paste )
      {
        // Paste removes any selection, inserts the clipboard text at selectionStart and places the
        // cursor after it. For example, start 2 with "99" pasted leaves the cursor at 4.
        // Clipboard.GetText returns an empty string when the clipboard holds no text, so only the
        // selection is removed.
        string clipboardText = Clipboard.GetText() ;
      
        int selectionStart = BanksPINTextBox.TextBoxControl.SelectionStart ;
        
        BanksPINTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString( BanksPINTextBox.ActualText , selectionStart , BanksPINTextBox.TextBoxControl.SelectionLength ).Insert( selectionStart , clipboardText ) ;
        
        BanksPINTextBox.TextBoxControl.SelectionStart = selectionStart + clipboardText.Length ;
        
        e.Handled = true ;
      }
    }
    
    private void BanksCanvas_Note_textbox_GotFocus( object sender , RoutedEventArgs e ){ Banks.UpdateRecord.NoteFieldHasFocus = true ; }
    
    private void BanksCanvas_Note_textbox_TextChanged( object sender , TextChangedEventArgs e ){ Banks.UpdateRecord.NoteFieldTextHasChanged = true ; }
    
    /// <summary>
    /// The note keeps its line breaks as "\r\n". Return, Space, Delete and Backspace are applied to
    /// ActualText here instead of by the TextBox.
    /// </summary>
    private void BanksCanvas_Note_textbox_PreviewKeyDown( object sender , KeyEventArgs e )
    {
      const string carriageReturnWithNewLine = "\r\n" ;
      
      // Return replaces any selection with a carriage return plus new line and moves the cursor
      // past both characters. For example, start 5 becomes 7.
      if ( e.Key == Key.Return )
      {
        int start = BanksNoteTextBox.TextBoxControl.SelectionStart ;

        string actualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString( BanksNoteTextBox.ActualText , start , BanksNoteTextBox.TextBoxControl.SelectionLength ) ;
        
        BanksNoteTextBox.ActualText = actualText.Insert( start , carriageReturnWithNewLine ) ;
        
        BanksNoteTextBox.TextBoxControl.SelectionStart = start + carriageReturnWithNewLine.Length ;

        BanksNoteTextBox.TextBoxControl.SelectionLength = 0 ;

        e.Handled = true ;
      }

      else if ( e.Key == Key.Space )
      { Banks.RecordsManager.NotePreviewTextInput( " " ) ; e.Handled = true ; }
      
      else if ( e.Key == Key.Delete )
      {
        int start = BanksNoteTextBox.TextBoxControl.SelectionStart ;
        
        int numberOfRetractedCursorPositions = 0 ;

        if ( BanksNoteTextBox.TextBoxControl.SelectionLength > 0 )
        { BanksNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString( BanksNoteTextBox.ActualText , start , BanksNoteTextBox.TextBoxControl.SelectionLength ) ; }
        else if ( BanksNoteTextBox.TextBoxControl.SelectionLength == 0 )
        { BanksNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString( BanksNoteTextBox.ActualText , start , out numberOfRetractedCursorPositions ) ; }
        
        BanksNoteTextBox.TextBoxControl.SelectionStart = start ;

        BanksNoteTextBox.TextBoxControl.SelectionLength = 0 ;

        e.Handled = true ;
      }
      
      else if ( e.Key == Key.Back )
      {
        int start = BanksNoteTextBox.TextBoxControl.SelectionStart ;
        
        int numberOfRetractedCursorPositions = 0 ;
        
        if ( ( ( start - 1 ) < 0 ) && BanksNoteTextBox.TextBoxControl.SelectionLength == 0 ){ }
        else
        {
          if ( BanksNoteTextBox.TextBoxControl.SelectionLength > 0 )
          { BanksNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString( BanksNoteTextBox.ActualText , start , BanksNoteTextBox.TextBoxControl.SelectionLength ) ; numberOfRetractedCursorPositions = 1 ; }
          else if ( BanksNoteTextBox.TextBoxControl.SelectionLength == 0 )
          { BanksNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString( BanksNoteTextBox.ActualText , ( start - 1 ) , out numberOfRetractedCursorPositions ) ; }
          
          BanksNoteTextBox.TextBoxControl.SelectionStart = ( start - 1 + numberOfRetractedCursorPositions ) ;

          BanksNoteTextBox.TextBoxControl.SelectionLength = 0 ;

          e.Handled = true ;
        }
      }
    }
    
    /// <summary>
    /// Cut and Copy pass the selected note text through
    /// ReplaceNewLinesWithCarriageReturnsPlusNewLines before it reaches the clipboard. Paste goes
    /// through NotePreviewTextInput, the same path as typed text.
    /// </summary>
    private void BanksCanvas_Note_textbox_PreviewExecuted( object sender , ExecutedRoutedEventArgs e )
    {
      if ( e.Command == ApplicationCommands.Cut )
      {
        Clipboard.SetText( BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines( BanksNoteTextBox.ActualSelectedText ) ) ;
      
        int start = BanksNoteTextBox.TextBoxControl.SelectionStart ;
        
        string actualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString( BanksNoteTextBox.ActualText , start , BanksNoteTextBox.TextBoxControl.SelectionLength ) ;
        
        BanksNoteTextBox.ActualText = actualText ;
        
        BanksNoteTextBox.TextBoxControl.SelectionStart = start ;
        
        e.Handled = true ;
      }
      
      else if ( e.Command == ApplicationCommands.Copy )
      { Clipboard.SetText( BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines( BanksNoteTextBox.ActualSelectedText ) ) ; e.Handled = true ; }
      
      else if ( e.Command == ApplicationCommands.Paste )
      { Banks.RecordsManager.NotePreviewTextInput( Clipboard.GetText() ) ; e.Handled = true ; }
    }
    
    /// <summary>
    /// The current record is saved first. Changing SelectedIndex then raises SelectionChanged,
    /// which saves again and moves to the record. On the last record the index is not changed, but
    /// the save still happens.
    /// </summary>
    private void BanksCanvas_Forward_button_Click( object sender , RoutedEventArgs e )
    {
      Banks.RecordsManager.SaveCurrentRecord( true ) ;
      
      if ( Banks.Records.CurrentIndex < ( Banks.Records.Count - 1 ) ){ BanksCanvas_Names_listbox.SelectedIndex = Banks.Records.CurrentIndex + 1 ; }
    }
    
    /// <summary>
    /// Same order as Forward. On the first record only the save happens.
    /// </summary>
    private void BanksCanvas_Back_button_Click( object sender , RoutedEventArgs e )
    {
      Banks.RecordsManager.SaveCurrentRecord( true ) ;

      if ( Banks.Records.CurrentIndex > 0 ){ BanksCanvas_Names_listbox.SelectedIndex = Banks.Records.CurrentIndex - 1 ; }
    }
    
    private void CopyRoutingNumber_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( BanksCanvas_RoutingNumber_textbox.Text ) ; }

    private void CopyAccountNumber_ribbonsplitmenuitem_Click( object sender , RoutedEventArgs e ){ Clipboard.SetText( BanksCanvas_AccountNumber_textbox.Text ) ; }

    private void Help_ribbonbutton_Click( object sender , RoutedEventArgs e ){ CallOnlineHelp() ; }
    
    /// <summary>
    /// Any section's code-initiated flag stops the handler. For the displayed section, the
    /// persisted setting, the button state and the records manager's HideNoteValue are set
    /// together. Settings.DataHasBeenChanged is raised even when no section matched.
    /// </summary>
    private void HideNote_ribbontogglebutton_Checked( object sender , RoutedEventArgs e )
    {
      if ( Passwords.HideNoteSetting.CheckUncheckCommandInitiatedByCode || CreditCards.HideNoteSetting.CheckUncheckCommandInitiatedByCode || Banks.HideNoteSetting.CheckUncheckCommandInitiatedByCode || GeneralNotes.HideNoteSetting.CheckUncheckCommandInitiatedByCode ){ return ; }
      
      if ( DataBeingDisplayed == DisplayableData.Passwords )
      {
        Settings.PasswordsData.HideNote = Passwords.HideNoteSetting.ButtonDepressed = Passwords.RecordsManager.HideNoteValue = true ;
        
        Settings.PasswordsData.HideNote = true ;
      }
      else if ( DataBeingDisplayed == DisplayableData.CreditCards )
      {
        Settings.CreditCardsData.HideNote = CreditCards.HideNoteSetting.ButtonDepressed = CreditCards.RecordsManager.HideNoteValue = true ;
      }
      else if ( DataBeingDisplayed == DisplayableData.Banks )
      {
        Settings.BanksData.HideNote = Banks.HideNoteSetting.ButtonDepressed = Banks.RecordsManager.HideNoteValue = true ;
      }
      else if ( DataBeingDisplayed == DisplayableData.GeneralNotes )
      {
        Settings.GeneralNotesData.HideNote = GeneralNotes.HideNoteSetting.ButtonDepressed = GeneralNotes.RecordsManager.HideNoteValue = true ;
      }

      Settings.DataHasBeenChanged = true ;
    }
    
    /// <summary>
    /// Mirror of the Checked handler, clearing the same three values and raising
    /// Settings.DataHasBeenChanged.
    /// </summary>
    private void HideNote_ribbontogglebutton_Unchecked( object sender , RoutedEventArgs e )
    {
      if ( Passwords.HideNoteSetting.CheckUncheckCommandInitiatedByCode || CreditCards.HideNoteSetting.CheckUncheckCommandInitiatedByCode || Banks.HideNoteSetting.CheckUncheckCommandInitiatedByCode || GeneralNotes.HideNoteSetting.CheckUncheckCommandInitiatedByCode ){ return ; }

      if ( DataBeingDisplayed == DisplayableData.Passwords )
      {
        Settings.PasswordsData.HideNote = Passwords.HideNoteSetting.ButtonDepressed = Passwords.RecordsManager.HideNoteValue = false ;
      }
      else if ( DataBeingDisplayed == DisplayableData.CreditCards )
      {
        Settings.CreditCardsData.HideNote = CreditCards.HideNoteSetting.ButtonDepressed = CreditCards.RecordsManager.HideNoteValue = false ;
      }
      else if ( DataBeingDisplayed == DisplayableData.Banks )
      {
        Settings.BanksData.HideNote = Banks.HideNoteSetting.ButtonDepressed = Banks.RecordsManager.HideNoteValue = false ;
      }
      else if ( DataBeingDisplayed == DisplayableData.GeneralNotes )
      {
        Settings.GeneralNotesData.HideNote = GeneralNotes.HideNoteSetting.ButtonDepressed = GeneralNotes.RecordsManager.HideNoteValue = false ;
      }
      
      Settings.DataHasBeenChanged = true ;
    }
    
    /// <summary>
    /// Each section's Note box routes typed text through its own records manager's
    /// NotePreviewTextInput. Handled stops the control from inserting the text directly.
    /// </summary>
    private void BanksCanvas_Note_textbox_PreviewTextInput( object sender , TextCompositionEventArgs e ){ Banks.RecordsManager.NotePreviewTextInput( e.Text ) ; e.Handled = true ; }
    
    private void PasswordsCanvas_Note_textbox_PreviewTextInput( object sender , TextCompositionEventArgs e ){ Passwords.RecordsManager.NotePreviewTextInput( e.Text ) ; e.Handled = true ; }
    
    private void GeneralNotesCanvas_Note_textbox_PreviewTextInput( object sender , TextCompositionEventArgs e ){ GeneralNotes.RecordsManager.NotePreviewTextInput( e.Text ) ; e.Handled = true ; }
    
    private void CreditCardsCanvas_Note_textbox_PreviewTextInput( object sender , TextCompositionEventArgs e ){ CreditCards.RecordsManager.NotePreviewTextInput( e.Text ) ; e.Handled = true ; }
    
    private void Help_Large_ribbonbutton_Click( object sender , RoutedEventArgs e ){ CallOnlineHelp() ; }
    
    /// <summary>
    /// The dialog is owned by this window. Any exception while reading the activation code is
    /// swallowed, and the dialog then opens without ActivationCode set.
    /// </summary>
    private void HelpAbout_ribbonbutton_Click( object sender , RoutedEventArgs e )
    {
      AboutDialog AboutDialog1 = new AboutDialog() { Owner = this } ;
      
      try { AboutDialog1.ActivationCode = softworkz.DNA.DNA_Param( "ACTIVATION_CODE" ) ; }
      catch { }
      
      AboutDialog1.ShowDialog() ;
    }
    
    /// <summary>
    /// UseShellExecute makes Process.Start open the page with the system's default handler for the
    /// address. Any failure is swallowed without a message.
    /// </summary>
    public void CallOnlineHelp()
    {
      try{ System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://help.example/password-and-encrypted-data-manager-doc.html") { UseShellExecute = true }) ; }
      catch{ }
    }
    
    /// <summary>
    /// Same as CallOnlineHelp but opens the data synchronization page.
    /// </summary>
    public void CallDataSyncOnlineHelp()
    {
      try{ System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://help.example/password-and-encrypted-data-manager-doc---data-synchronization.html") { UseShellExecute = true }) ; }
      catch{ }
    }
    
    /// <summary>
    /// StoreData runs before the new data file is created.
    /// </summary>
    private void CreateNewMainDataFile_ribbonapplicationmenuitem_Click( object sender , RoutedEventArgs e ){ StoreData( false , true ) ; DataManager.CreateNewMainDataFile.CreateDatabase() ; }
    
    /// <summary>
    /// A check set from code is ignored. The help prompt is skipped if either the intra-user flag
    /// or the persisted Settings flag suppresses it. Ticking "do not show again" persists that
    /// choice. The sync timer starts whichever button was chosen in the prompt.
    /// </summary>
    private void SynchronizeData_ribboncheckbox_Checked( object sender , RoutedEventArgs e )
    {
      if ( ! IntraUserSettings.CheckUncheckCommandInitiatedByCode )
      {
        if ( ! IntraUserSettings.DoNotShowReferToOnlineHelpMessagePrompt && ! Settings.DataSyncData.DoNotShowReferToOnlineHelpMessageAgain )
        {
          CustomMessageBox.Selection SelectionResult = ReferToDataSyncOnlineHelpMessagePrompt( out bool DoNotShowMessageAgain ) ;
         
          if ( SelectionResult == CustomMessageBox.Selection.OnlineHelp ){ CallDataSyncOnlineHelp() ; }

          if ( DoNotShowMessageAgain ){ Settings.DataSyncData.DoNotShowReferToOnlineHelpMessageAgain = true ; Settings.DataHasBeenChanged = true ; }
        }
        
        DataManager.DataSyncTimer.Start() ; IntraUserSettings.DataHasBeenChanged = IntraUserSettings.DataSyncActivated = true ;
      }
    }
    
    /// <summary>
    /// Unless the change came from code, this stops the sync timer, clears DataSyncActivated and
    /// marks the intra-user settings as changed.
    /// </summary>
    private void SynchronizeData_ribboncheckbox_Unchecked( object sender , RoutedEventArgs e ){ if ( ! IntraUserSettings.CheckUncheckCommandInitiatedByCode ){ DataManager.DataSyncTimer.Stop() ; IntraUserSettings.DataSyncActivated = false ; IntraUserSettings.DataHasBeenChanged = true ; }}
 
    /// <summary>
    /// The message box is modal with Online Help and OK buttons and a do-not-show checkbox. The
    /// checkbox state and the chosen button are read only after ShowDialog returns.
    /// </summary>
    private CustomMessageBox.Selection ReferToDataSyncOnlineHelpMessagePrompt( out bool DoNotShowMessageAgain )
    {
      const string referToOnlineHelpMessage = "Please refer to the Online Help, for steps you should take, to ensure the proper synchronization of your data, among your multiple copies of the RALNEZO Password And Encrypted Data Manager." ;

      CustomMessageBox messageBox = new CustomMessageBox() { Owner = this , Message = referToOnlineHelpMessage , Caption = "Refer To Online Help" , Buttons = CustomMessageBox.MessageBoxButton.OnlineHelpOK , Image = CustomMessageBox.MessageBoxImage.Warning , ShowDoNotShowMessageAgainCheckBox = true } ;
      
      messageBox.ShowDialog() ;
      
      DoNotShowMessageAgain = messageBox.DoNotShowMessageAgain ;
      
      return messageBox.SelectionResult ;
    }
  }
}
