using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace DC_Password_Saver
{
     /// <summary>

     /// Interaction logic for MainWindow.xaml

     /// </summary>

     public partial class MainWindow : RibbonWindow
     {

          #region MenuItems and most events

          #region Common

          private void ChangePasswordLoginScreen_Password_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
          {
               // Each password box updates its own indicator; the second box has a separate one.
               UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(
                    ChangePasswordLoginScreen_Password_passwordbox,
                    ChangePasswordLoginScreen_NumberOfCharactersIndicator_textblock);
          }

          private void ChangePasswordLoginScreen_Password2_passwordbox_PasswordChanged(object sender, RoutedEventArgs e)
          {
               UserAccounts.Login.UpdateNumberOfCharactersTypedIndicator(
                    ChangePasswordLoginScreen_Password2_passwordbox,
                    ChangePasswordLoginScreen_NumberOfCharactersIndicator2_textblock);
          }

          private void ChangePasswordLoginScreen_Back_menuitem_Click(object sender, RoutedEventArgs e)
          {
               UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.RegularLoginScreen;
          }

          private void ChangePasswordLoginScreen_LogIn_menuitem_Click(object sender, RoutedEventArgs e)
          {
               UserAccounts.Login.ChangePasswordAndLoginToApp();
          }

          private void ChangePasswordLoginScreen_Exit_menuitem_Click(object sender, RoutedEventArgs e)
          {
               // Ends the whole application rather than going back to the login screen.
               Application.Current.Shutdown();
          }


          // Regular

          private void LoginScreen_ChangePassword_menuitem_Click(object sender, RoutedEventArgs e)
          {
               // The warning always appears. Choosing Online Help only adds the help; the
               // change-password screen opens either way.
               CustomMessageBox.Selection msgBoxResult = ChangingPasswordWarning();

               // Initiate online help if selected
               if (msgBoxResult == CustomMessageBox.Selection.OnlineHelp)
                    CallChangingPasswordWhileUsingACloudServiceOnlineHelp();

               // Next go to the Change Password screen
               UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.ChangePasswordLoginScreen;
          }


          private CustomMessageBox.Selection ChangingPasswordWarning()
          {
               string explanation = "If you have set up copies of the RALNEZO Password And Encrypted Data Manager on several PCs to synchronize data, it is IMPORTANT THAT YOU NOTE CRITICAL ISSUES that you should be aware of, and that you take necessary steps to avoid compromising your data.\n\nSee Online Help for more information.";

               var messageBox = new CustomMessageBox
               {
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Message = explanation,
                    Caption = "Note Possible Critical Issues",
                    Buttons = CustomMessageBox.MessageBoxButton.OnlineHelpOK,
                    Image = CustomMessageBox.MessageBoxImage.Warning,
                    WideWindow = true
               };

               // ShowDialog blocks until the box closes, so SelectionResult is final when read.
               messageBox.ShowDialog();

               return messageBox.SelectionResult;
          }



          // Secondary Initial Login Screen

          private void SecondaryInitialLoginScreen_Back_menuitem_Click(object sender, RoutedEventArgs e)
          {
               UserAccounts.Login.LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.RegularLoginScreen;
          }

          #endregion Common


          #region File, Edit, Help

          // *** Ribbon FILE tab (Application Menu): ***

          private void SaveAs_ribbonapplicationmenuitem_Click(object sender, RoutedEventArgs e)
          {
               #region Clean Up - Necessary to Save First and Store Data First

               // Pending edits are stored before Save As, so the new file gets the current data.
               StoreData();

               #endregion Clean Up - Necessary to Save First and Store Data First

               DataManager.SaveAs.Save();
          }

          private void SaveSyncData_ribbonbutton_Click(object sender, RoutedEventArgs e)
          {
               // Saves and Synchronizes data; used by user if e.g. a different user is using the app on the PC

               StoreData(true);
          }

          /// <summary>
          /// Passes true, unlike the store-first calls before Open, Save As and Hide Data.
          /// </summary>
          private void Save_ribbonapplicationmenuitem_Click(object sender, RoutedEventArgs e)
          {
               // Just store data in the app; this is explicitly requested by the user
               StoreData(true);
          }

          private void Open_ribbonapplicationmenuitem_Click(object sender, RoutedEventArgs e)
          {
               #region Clean Up - Necessary to Save First and Store Data First

               // Pending edits are stored before another file replaces the current one.
               StoreData();
               #endregion Clean Up - Necessary to Save First and Store Data First

               DataManager.OpenFile.Open();
          }

          private void OpenCurrentFileLocation_ribbonapplicationmenuitem_Click(object sender, RoutedEventArgs e)
          {
               // Stores first so the file in the opened folder holds the current data.
               StoreData();
               // UseShellExecute must be true for a folder path to open in the shell; without it
               // the directory would be started as an executable.
               Process.Start(new ProcessStartInfo(Path.GetDirectoryName(DataManager.MainDataFileName.FullName)) { UseShellExecute = true });
          }

          #endregion FILE tab


          #region Hide Data

          // ribbon Menu  Ribbon Edit (in Welcome Tab):

          private void PasswordsCanvas_Note_textbox_PreviewKeyDown(object sender, KeyEventArgs e)
          {
               // SEE GeneralNotesCanvas_Note_textbox_PreviewExecuted() FOR CUT/COPY/PASTE HANDLING

               string sLF = "\r\n"; // lines are split by <CR> <LF> in .NET

               // Each key handled here edits ActualText directly and sets e.Handled, so the
               // TextBox does not apply the same key a second time. Cut, Copy and Paste arrive as
               // commands instead and are handled in the PreviewExecuted handlers.
               if (e.Key == Key.Return)
               {
                    //  *******  If the user started a selection with the mouse, and then presses Return....

                    int iPosition = PasswordsNoteTextBox.TextBoxControl.SelectionStart;

                    // remove selected text
                    string sNoteTemp = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsNoteTextBox.ActualText, iPosition, PasswordsNoteTextBox.TextBoxControl.SelectionLength);

                    // insert CR/LF at the position
                    PasswordsNoteTextBox.ActualText = sNoteTemp.Insert(iPosition, sLF);

                    // Example: the cursor at 3 with 4 characters selected removes those 4, inserts
                    // "\r\n" at 3 and leaves the cursor at 5, just past both characters.
                    PasswordsNoteTextBox.TextBoxControl.SelectionStart = iPosition + sLF.Length; // Advance past the <CR> <LF>
                    PasswordsNoteTextBox.TextBoxControl.SelectionLength = 0;

                    e.Handled = true;
               }
               else if (e.Key == Key.Space)
               {
                    // Handle translation of spaces in the note field

                    Passwords.RecordsManager.NotePreviewTextInput(" ");

                    // Space goes through NotePreviewTextInput like other typed text, so the
                    // records manager inserts it and the TextBox must not.
                    e.Handled = true;
               }

               else if (e.Key == Key.Delete)
               {
                    // Deletes forward when Delete key pressed

                    int iPosition = PasswordsNoteTextBox.TextBoxControl.SelectionStart;

                    // Only the no-selection branch can change this count. A selection delete keeps
                    // it at 0, so the cursor lands on the selection start.
                    int iNumberOfRetractedCursorPositions = 0;

                    if (PasswordsNoteTextBox.TextBoxControl.SelectionLength > 0)
                    {
                         // There is selected text to DELETE

                         PasswordsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsNoteTextBox.ActualText, iPosition, PasswordsNoteTextBox.TextBoxControl.SelectionLength);
                    }
                    else if (PasswordsNoteTextBox.TextBoxControl.SelectionLength == 0)
                    {
                         // No selected text to DELETE: since Delete is pressed, delete the character to the **right** of the cursor position
                         iPosition = PasswordsNoteTextBox.TextBoxControl.SelectionStart;

                         // Deletes forward from the cursor. The cursor is set back to iPosition
                         // below whatever count comes back, so forward deletion never moves it.
                         PasswordsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString(PasswordsNoteTextBox.ActualText, iPosition, out iNumberOfRetractedCursorPositions);
                    }

                    if (iNumberOfRetractedCursorPositions == 0)
                         PasswordsNoteTextBox.TextBoxControl.SelectionStart = iPosition;  // Restore position
                    else
                         PasswordsNoteTextBox.TextBoxControl.SelectionStart = iPosition; // nothing to restore when backspacing!

                    PasswordsNoteTextBox.TextBoxControl.SelectionLength = 0;

                    e.Handled = true;
               }

               else if (e.Key == Key.Back)
               {
                    // Deletes backward when Back key pressed

                    int iPosition = PasswordsNoteTextBox.TextBoxControl.SelectionStart;

                    int iNumberOfRetractedCursorPositions = 0;

                    // A selection that starts at 0 still passes this guard, so Backspace can
                    // remove a selection at the very start of the note. Only a bare cursor at 0
                    // does nothing, and the key is then left unhandled.
                    if (iPosition - 1 < 0 && PasswordsNoteTextBox.TextBoxControl.SelectionLength == 0) // Backspacing past the beginning of the string?
                    {
                         // Backspacing
                         // Nothing to backspace on!
                    }
                    else
                    {
                         // Position is at least 1
                         // Backspacing: We need to remove the character to the left of the current position


                         if (PasswordsNoteTextBox.TextBoxControl.SelectionLength > 0)
                         {
                              // There is selected text to DELETE

                              PasswordsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsNoteTextBox.ActualText, iPosition, PasswordsNoteTextBox.TextBoxControl.SelectionLength);
                              // Setting 1 cancels the "- 1" below, so the cursor ends at the
                              // selection start. Example: a selection starting at 5 gives 5 - 1 +
                              // 1 = 5.
                              iNumberOfRetractedCursorPositions = 1; // The cursor stays where the selection began
                         }
                         else if (PasswordsNoteTextBox.TextBoxControl.SelectionLength == 0)
                         {
                              // No selected text to DELETE: since Backspace is pressed, delete the **preceding** character

                              PasswordsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString(PasswordsNoteTextBox.ActualText, iPosition - 1, out iNumberOfRetractedCursorPositions);
                         }

                         // Both branches compute the same value. Example with no selection: the
                         // cursor at 5 and a returned count of 0 deletes index 4 and puts the
                         // cursor at 4; a returned count of 1 leaves it at 5.
                         if (iNumberOfRetractedCursorPositions == 0)
                              PasswordsNoteTextBox.TextBoxControl.SelectionStart = iPosition - 1 + iNumberOfRetractedCursorPositions;  // Restore position but account for characters deleted
                         else
                              PasswordsNoteTextBox.TextBoxControl.SelectionStart = iPosition - 1 + iNumberOfRetractedCursorPositions;  // Restore position but account for characters deleted

                         PasswordsNoteTextBox.TextBoxControl.SelectionLength = 0;

                         // Set only inside the else branch, so a Backspace with nothing to remove
                         // is not marked handled.
                         e.Handled = true;
                    }
               }
          }

          private void HideData_ribbonbutton_Click(object sender, RoutedEventArgs e)
          {
               // Hide Data button is on the Main Screen Ribbon

               // First save if necessary

               StoreData();

               // Data is stored before the Hide Data screen replaces the current view.
               HideData.ShowScreen = true;
          }

          private void HideData_ribbonapplicationmenuitem_Click(object sender, RoutedEventArgs e)
          {
               // Hide Data button is on the File tab Application menu

               // First save if necessary

               StoreData();

               HideData.ShowScreen = true;
          }

          // Canvas back button

          private void HideDataScreen_Back_menuitem_Click(object sender, RoutedEventArgs e)
          {
               HideData.ShowScreen = false;
          }

          #endregion Hide Data


          #region View Menu

          private void DefaultWindowSize_ribbontogglebutton_Checked(object sender, RoutedEventArgs e)
          {
               // The current size is kept first so Unchecked can restore it after the fixed 998 x
               // 465 size is applied.
               PreviousWindowSize.Height = Main_window.Height;
               PreviousWindowSize.Width = Main_window.Width;

               Main_window.Height = 465;
               Main_window.Width = 998;
          }

          private void DefaultWindowSize_ribbontogglebutton_Unchecked(object sender, RoutedEventArgs e)
          {
               // Restores the size saved by Checked.
               Main_window.Height = PreviousWindowSize.Height;
               Main_window.Width = PreviousWindowSize.Width;
          }

          #endregion View Menu


          #region Copy Tab

          // Ribbon Copy Commands Tab

          // Email

          private void CopyEmail_ribbonbutton_Click(object sender, RoutedEventArgs e)
          {
               // Copies the box's current Text, including edits that are not yet saved.
               Clipboard.SetText(PasswordsCanvas_Email_textbox.Text);
          }


          private void ClearClipboard_ribbonbutton_Click(object sender, RoutedEventArgs e)
          {
               Clipboard.SetText("");
          }
          #endregion Copy Tab


          #endregion MenuItems and most events

          #region Handlers NoteTextBox F1, Home, End, PgUp, PgDwn and "Space" and "Delete" and "Cut" and "Copy" and "Paste"

          #region GeneralNotes Tab

          // GENERAL NOTE CANVAS: NoteTextBox needs special handling in MVVM apps

          // NoteTextBox: special events

          private void GeneralNotesCanvas_Note_textbox_PreviewKeyDown(object sender, KeyEventArgs e)
          {
               // SEE GeneralNotesCanvas_Note_textbox_PreviewExecuted() FOR CUT/COPY/PASTE HANDLING

               string sLF = "\r\n"; // lines are split by <CR> <LF> in .NET

               // Same key rules as PasswordsCanvas_Note_textbox_PreviewKeyDown, applied to
               // GeneralNotesNoteTextBox and GeneralNotes.RecordsManager. Handled keys are not
               // applied by the TextBox itself.
               if (e.Key == Key.Return)
               {
                    //  *******  If the user started a selection with the mouse, and then presses Return....

                    int iPosition = GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;

                    // remove selected text
                    string sNoteTemp = BusinessLogic.StringFunctions.DeleteSelectedTextInString(GeneralNotesNoteTextBox.ActualText, iPosition, GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);

                    // insert CR/LF at the position
                    GeneralNotesNoteTextBox.ActualText = sNoteTemp.Insert(iPosition, sLF);

                    // Example: the cursor at 3 becomes 5 after the two-character "\r\n".
                    GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = iPosition + sLF.Length; // Advance past the <CR> <LF>
                    GeneralNotesNoteTextBox.TextBoxControl.SelectionLength = 0;

                    e.Handled = true;
               }
               else if (e.Key == Key.Space)
               {
                    // Handle translation of spaces in the note field

                    GeneralNotes.RecordsManager.NotePreviewTextInput(" ");

                    e.Handled = true;
               }

               else if (e.Key == Key.Delete)
               {
                    // Deletes forward when Delete key pressed

                    int iPosition = GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;

                    int iNumberOfRetractedCursorPositions = 0;

                    if (GeneralNotesNoteTextBox.TextBoxControl.SelectionLength > 0)
                    {
                         // There is selected text to DELETE

                         GeneralNotesNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(GeneralNotesNoteTextBox.ActualText, iPosition, GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);
                    }
                    else if (GeneralNotesNoteTextBox.TextBoxControl.SelectionLength == 0)
                    {
                         // No selected text to DELETE: since Delete is pressed, delete the character to the **right** of the cursor position
                         iPosition = GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;

                         GeneralNotesNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString(GeneralNotesNoteTextBox.ActualText, iPosition, out iNumberOfRetractedCursorPositions);
                    }

                    if (iNumberOfRetractedCursorPositions == 0)
                         GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = iPosition;  // Restore position
                    else
                         GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = iPosition; // nothing to restore when backspacing!

                    GeneralNotesNoteTextBox.TextBoxControl.SelectionLength = 0;

                    e.Handled = true;
               }

               else if (e.Key == Key.Back)
               {
                    // Deletes backward when Back key pressed

                    int iPosition = GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;

                    int iNumberOfRetractedCursorPositions = 0;

                    // A selection starting at 0 is still deleted; only a bare cursor at 0 is
                    // ignored and left unhandled.
                    if (iPosition - 1 < 0 && GeneralNotesNoteTextBox.TextBoxControl.SelectionLength == 0) // Backspacing past the beginning of the string?
                    {
                         // Backspacing
                         // Nothing to backspace on!
                    }
                    else
                    {
                         // Position is at least 1
                         // Backspacing: We need to remove the character to the left of the current position

                         if (GeneralNotesNoteTextBox.TextBoxControl.SelectionLength > 0)
                         {
                              // There is selected text to DELETE

                              GeneralNotesNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(GeneralNotesNoteTextBox.ActualText, iPosition, GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);
                              // Cancels the "- 1" below so the cursor stays on the selection
                              // start.
                              iNumberOfRetractedCursorPositions = 1; // The cursor stays where the selection began
                         }
                         else if (GeneralNotesNoteTextBox.TextBoxControl.SelectionLength == 0)
                         {
                              // No selected text to DELETE: since Backspace is pressed, delete the **preceding** character

                              GeneralNotesNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString(GeneralNotesNoteTextBox.ActualText, iPosition - 1, out iNumberOfRetractedCursorPositions);
                         }

                         // Example without a selection: the cursor at 5 and a returned count of 0
                         // gives 4.
                         if (iNumberOfRetractedCursorPositions == 0)
                              GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = iPosition - 1 + iNumberOfRetractedCursorPositions;  // Restore position but account for characters deleted
                         else
                              GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = iPosition - 1 + iNumberOfRetractedCursorPositions;  // Restore position but account for characters deleted

                         GeneralNotesNoteTextBox.TextBoxControl.SelectionLength = 0;

                         e.Handled = true;
                    }
               }

          }

          #endregion


          #region GeneralNotesCanvas


          private void GeneralNotesCanvas_Note_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               // These focus and text-changed flags are what UpdateRecord works with; ResetFlags
               // clears them when another record is selected.
               GeneralNotes.UpdateRecord.NoteFieldHasFocus = true;
          }

          private void GeneralNotesCanvas_Note_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               GeneralNotes.UpdateRecord.NoteFieldTextHasChanged = true;
          }

          private void GeneralNotesCanvas_Forward_button_Click(object sender, RoutedEventArgs e)
          {
               // Returns without moving when the smart save fails. Otherwise setting SelectedIndex
               // raises the list's SelectionChanged handler, which loads the record.
               if (SmartSaveCurrentRecord() == false) return;

               // Move down the GeneralNotes list if possible
               if (GeneralNotes.CurrentRecords.CurrentIndex < GeneralNotes.CurrentRecords.Count - 1)
                    GeneralNotesCanvas_Names_listbox.SelectedIndex = GeneralNotes.CurrentRecords.CurrentIndex + 1;
          }

          private void GeneralNotesCanvas_Back_button_Click(object sender, RoutedEventArgs e)
          {
               // Same save check as Forward; at index 0 nothing changes.
               if (SmartSaveCurrentRecord() == false) return;

               // Move up the GeneralNotes list if possible
               if (GeneralNotes.CurrentRecords.CurrentIndex > 0)
                    GeneralNotesCanvas_Names_listbox.SelectedIndex = GeneralNotes.CurrentRecords.CurrentIndex - 1;
          }



          private void GeneralNotesCanvas_Category_combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
          {
               // Changes made by code are ignored, so that filling or resetting the combo box
               // neither reloads the records nor marks the data as changed.
               if (Settings.GeneralNotesData.SelectionChangeInitiatedByCode == false)
               {
                    ComboBoxItem cbi = (ComboBoxItem)GeneralNotesCanvas_Category_combobox.SelectedItem;
                    // No item is selected, for example while the items are being cleared; there is
                    // no category to switch to.
                    if (cbi == null)
                         return;

                    Settings.GeneralNotesData.CurrentCategory = cbi.Content.ToString();

                    // The subset must be rebuilt before LoadRecords, which shows CurrentRecords.
                    GeneralNotes.CurrentRecords = GeneralNotes.Records.GetSubset(Settings.GeneralNotesData.CurrentCategory);

                    GeneralNotes.RecordsManager.LoadRecords(true);

                    Settings.DataHasBeenChanged = true;
               }
          }

          /// <summary>
          /// Moves the display to the record chosen in the list. It is skipped while a record has
          /// just been added and when the list is empty.
          /// </summary>
          private void GeneralNotesCanvas_Names_listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
          {
               // Changes the displayed item when a different name is selected


               if (GeneralNotes.RecordsManager.RecordJustAdded == true || GeneralNotesCanvas_Names_listbox.Items.Count <= 0)
                    return;

               // The edit flags are cleared before the smart save decides whether the current
               // record still needs handling.
               GeneralNotes.UpdateRecord.ResetFlags(true);  // Flags are set if the user has finished editing all fields (loses name focus)

               if (GeneralNotes.RecordsManager.RecordBeingAdded == true ||
                   GeneralNotes.RecordsManager.RecordBeingUpdated == true)
               {
                    // We can't change to a different record until we deal with the one in the works; ask user what to do if the smart save doesn't work

                    if (SmartSaveCurrentRecord() == false)
                    {
                         // The smart save failed, so the list moves without the record following
                         // it. Focus returns to the name field and the open record stays shown.
                         GeneralNotesCanvas_Name_textbox.Focus();
                         return;
                    }
               }

               // Read after the save, so the move goes to the list's current selection.
               int iCurrentNameIndex = GeneralNotesCanvas_Names_listbox.SelectedIndex;

               GeneralNotes.RecordsManager.MoveToRecord(iCurrentNameIndex);

               GeneralNotes.UpdateCurrentRecordNumberIndicator(iCurrentNameIndex);


               GeneralNotesCanvas_Names_listbox.ScrollIntoView(GeneralNotesCanvas_Names_listbox.SelectedItem);
          }

          private void GeneralNotesCanvas_Name_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               GeneralNotes.UpdateRecord.NameFieldHasFocus = true;
          }

          private void GeneralNotesCanvas_Name_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               GeneralNotes.UpdateRecord.NameFieldTextHasChanged = true;
          }


          private void GeneralNotesCanvas_Categories_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               GeneralNotes.UpdateRecord.CategoriesFieldHasFocus = true;
          }

          private void GeneralNotesCanvas_Categories_textbox_MouseUp(object sender, MouseButtonEventArgs e)
          {
               // The Copy menu item is enabled only while text is selected in the categories box.
               if (GeneralNotesCanvas_Categories_textbox.SelectionLength > 0)
               {
                    GeneralNotesCanvas_Copy_categories_textbox_menuitem.IsEnabled = true;
               }
               else
               {
                    GeneralNotesCanvas_Copy_categories_textbox_menuitem.IsEnabled = false;
               }
          }

          private void GeneralNotesCanvas_Categories_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               GeneralNotes.UpdateRecord.CategoriesFieldTextHasChanged = true;
          }

          private void GeneralNotesCanvas_Copy_categories_textbox_menuitem_Click(object sender, RoutedEventArgs e)
          {
               Copy_ribbonbutton_Click(sender, e);
          }

          private void GeneralNotesCanvas_EditCategories_categories_textbox_menuitem_Click(object sender, RoutedEventArgs e)
          {
               EditCategories_ribbonbutton_Click(sender, e);
          }





          private void CopyNote_ribbonbutton_Click(object sender, RoutedEventArgs e)
          {
               // The note goes to the clipboard in full, converted by
               // ReplaceNewLinesWithCarriageReturnsPlusNewLines, whatever is selected.
               Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(GeneralNotesNoteTextBox.ActualText));
          }



          #endregion



          #region PasswordsCanvas

          private void PasswordsCanvas_Note_textbox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
          {
               if (e.Command == ApplicationCommands.Cut)
               {
                    #region Cut

                    //  *******  If the user started a selection with the mouse, and then presses Delete:  delete the selected text.
                    Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(PasswordsNoteTextBox.ActualSelectedText));

                    // remove selected text

                    int iPosition = PasswordsNoteTextBox.TextBoxControl.SelectionStart;

                    // The selection is copied to the clipboard before this delete, while
                    // ActualSelectedText still reflects it.
                    string noteTemp = BusinessLogic.StringFunctions.DeleteSelectedTextInString(PasswordsNoteTextBox.ActualText, iPosition, PasswordsNoteTextBox.TextBoxControl.SelectionLength);

                    PasswordsNoteTextBox.ActualText = noteTemp;

                    // The selection start is also where the removed text began, so the cursor
                    // stays at the cut point.
                    PasswordsNoteTextBox.TextBoxControl.SelectionStart = iPosition;  // Restore position

                    e.Handled = true;

                    #endregion Cut
               }
               else if (e.Command == ApplicationCommands.Copy)
               {
                    #region Copy

                    Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(PasswordsNoteTextBox.ActualSelectedText));

                    e.Handled = true;

                    #endregion Copy
               }
               else if (e.Command == ApplicationCommands.Paste)
               {
                    // Let the Records Manager handle the preview text input event

                    Passwords.RecordsManager.NotePreviewTextInput(Clipboard.GetText());

                    e.Handled = true;
               }
          }

          #endregion

          #endregion Handlers NoteTextTox F1, Home, End, PgUp, PgDwn and "Space" and "Delete" and "Cut" and "Copy" and "Paste"

          #region Handlers NoteTextBox Cut/Copy/Paste

          #region GeneralNotes Tab


          private void GeneralNotesCanvas_Note_textbox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
          {
               if (e.Command == ApplicationCommands.Cut)
               {
                    #region Cut

                    //  *******  If the user started a selection with the mouse, and then presses Delete:  delete the selected text.
                    Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(GeneralNotesNoteTextBox.ActualSelectedText));

                    // remove selected text

                    int iPosition = GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;

                    string noteTemp = BusinessLogic.StringFunctions.DeleteSelectedTextInString(GeneralNotesNoteTextBox.ActualText, iPosition, GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);

                    GeneralNotesNoteTextBox.ActualText = noteTemp;

                    GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = iPosition;  // Restore position

                    e.Handled = true;

                    #endregion Cut
               }
               else if (e.Command == ApplicationCommands.Copy)
               {
                    #region Copy

                    Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(GeneralNotesNoteTextBox.ActualSelectedText));

                    e.Handled = true;

                    #endregion Copy
               }
               else if (e.Command == ApplicationCommands.Paste)
               {
                    // Let the Records Manager handle the preview text input event

                    GeneralNotes.RecordsManager.NotePreviewTextInput(Clipboard.GetText());

                    e.Handled = true;
               }
          }

          #endregion

          #endregion Handlers NoteTextBox Cut/Copy/Paste


          #region CreditCardsCanvas



          /// <summary>
          /// Unlike the GeneralNotes list, the save result is not checked here, so the move always
          /// goes ahead.
          /// </summary>
          private void CreditCardsCanvas_Names_listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
          {
               // Changes the displayed item when a different name is selected; used when the item is selected directly in the interface


               if (CreditCards.RecordsManager.RecordJustAdded == true || CreditCardsCanvas_Names_listbox.Items.Count <= 0)
                    return;

               CreditCards.UpdateRecord.ResetFlags(true);  // Flags are set if the user has finished editing all fields (loses name focus)

               // Optionally save the current record if it has been changed
               CreditCards.RecordsManager.SaveCurrentRecord(true);  // This does a "smart save" - only saves record if it has been changed

               int iCurrentNameIndex = CreditCardsCanvas_Names_listbox.SelectedIndex;

               CreditCards.RecordsManager.MoveToRecord(iCurrentNameIndex);

               CreditCards.UpdateCurrentRecordNumberIndicator(iCurrentNameIndex);


               CreditCardsCanvas_Names_listbox.ScrollIntoView(CreditCardsCanvas_Names_listbox.SelectedItem);
          }

          private void CreditCardsCanvas_Name_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               CreditCards.UpdateRecord.NameFieldHasFocus = true;
          }

          private void CreditCardsCanvas_Name_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               CreditCards.UpdateRecord.NameFieldTextHasChanged = true;
          }

          /// <summary>
          /// SelectedIndex is used so the move goes through
          /// CreditCardsCanvas_Names_listbox_SelectionChanged. That handler saves again, which the
          /// smart save turns into no work when nothing changed.
          /// </summary>
          private void CreditCardsCanvas_Forward_button_Click(object sender, RoutedEventArgs e)
          {
               // Optionally save the current record if it has been changed
               CreditCards.RecordsManager.SaveCurrentRecord(true);  // This does a "smart save" - only saves record if it has been changed

               // Move down the CreditCards list if possible
               if (CreditCards.Records.CurrentIndex < CreditCards.Records.Count - 1)
                    CreditCardsCanvas_Names_listbox.SelectedIndex = CreditCards.Records.CurrentIndex + 1;

          }

          private void CreditCardsCanvas_Back_button_Click(object sender, RoutedEventArgs e)
          {
               // Optionally save the current record if it has been changed
               CreditCards.RecordsManager.SaveCurrentRecord(true);  // This does a "smart save" - only saves record if it has been changed

               // Move up the CreditCards list if possible
               if (CreditCards.Records.CurrentIndex > 0)
                    CreditCardsCanvas_Names_listbox.SelectedIndex = CreditCards.Records.CurrentIndex - 1;
          }

          private void CreditCardsCanvas_Note_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               CreditCards.UpdateRecord.NoteFieldHasFocus = true;
          }


          /// <summary>
          /// Same key rules as the other note PreviewKeyDown handlers, applied to
          /// CreditCardsNoteTextBox and CreditCards.RecordsManager.
          /// </summary>
          private void CreditCardsCanvas_Note_textbox_PreviewKeyDown(object sender, KeyEventArgs e)
          {
               // SEE GeneralNotesCanvas_Note_textbox_PreviewExecuted() FOR CUT/COPY/PASTE HANDLING

               string sLF = "\r\n"; // lines are split by <CR> <LF> in .NET

               if (e.Key == Key.Return)
               {
                    //  *******  If the user started a selection with the mouse, and then presses Return....

                    int iPosition = CreditCardsNoteTextBox.TextBoxControl.SelectionStart;

                    // remove selected text
                    string sNoteTemp = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsNoteTextBox.ActualText, iPosition, CreditCardsNoteTextBox.TextBoxControl.SelectionLength);

                    // insert CR/LF at the position
                    CreditCardsNoteTextBox.ActualText = sNoteTemp.Insert(iPosition, sLF);

                    CreditCardsNoteTextBox.TextBoxControl.SelectionStart = iPosition + sLF.Length; // Advance past the <CR> <LF>
                    CreditCardsNoteTextBox.TextBoxControl.SelectionLength = 0;

                    e.Handled = true;
               }
               else if (e.Key == Key.Space)
               {
                    // Handle translation of spaces in the note field

                    CreditCards.RecordsManager.NotePreviewTextInput(" ");

                    e.Handled = true;
               }

               else if (e.Key == Key.Delete)
               {
                    // Deletes forward when Delete key pressed

                    int iPosition = CreditCardsNoteTextBox.TextBoxControl.SelectionStart;

                    int iNumberOfRetractedCursorPositions = 0;

                    if (CreditCardsNoteTextBox.TextBoxControl.SelectionLength > 0)
                    {
                         // There is selected text to DELETE

                         CreditCardsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsNoteTextBox.ActualText, iPosition, CreditCardsNoteTextBox.TextBoxControl.SelectionLength);
                    }
                    else if (CreditCardsNoteTextBox.TextBoxControl.SelectionLength == 0)
                    {
                         // No selected text to DELETE: since Delete is pressed, delete the character to the **right** of the cursor position
                         iPosition = CreditCardsNoteTextBox.TextBoxControl.SelectionStart;

                         CreditCardsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString(CreditCardsNoteTextBox.ActualText, iPosition, out iNumberOfRetractedCursorPositions);
                    }

                    if (iNumberOfRetractedCursorPositions == 0)
                         CreditCardsNoteTextBox.TextBoxControl.SelectionStart = iPosition;  // Restore position
                    else
                         CreditCardsNoteTextBox.TextBoxControl.SelectionStart = iPosition; // nothing to restore when backspacing!

                    CreditCardsNoteTextBox.TextBoxControl.SelectionLength = 0;

                    e.Handled = true;
               }

               else if (e.Key == Key.Back)
               {
                    // Deletes backward when Back key pressed

                    int iPosition = CreditCardsNoteTextBox.TextBoxControl.SelectionStart;

                    int iNumberOfRetractedCursorPositions = 0;

                    // A selection starting at 0 is still deleted; only a bare cursor at 0 is
                    // ignored.
                    if (iPosition - 1 < 0 && CreditCardsNoteTextBox.TextBoxControl.SelectionLength == 0) // Backspacing past the beginning of the string?
                    {
                         // Backspacing
                         // Nothing to backspace on!
                    }
                    else
                    {
                         // Position is at least 1
                         // Backspacing: We need to remove the character to the left of the current position

                         if (CreditCardsNoteTextBox.TextBoxControl.SelectionLength > 0)
                         {
                              // There is selected text to DELETE

                              CreditCardsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsNoteTextBox.ActualText, iPosition, CreditCardsNoteTextBox.TextBoxControl.SelectionLength);
                              // Cancels the "- 1" below so the cursor stays on the selection
                              // start.
                              iNumberOfRetractedCursorPositions = 1; // The cursor stays where the selection began
                         }
                         else if (CreditCardsNoteTextBox.TextBoxControl.SelectionLength == 0)
                         {
                              // No selected text to DELETE: since Backspace is pressed, delete the **preceding** character

                              CreditCardsNoteTextBox.ActualText = BusinessLogic.StringFunctions.DeleteTextInString(CreditCardsNoteTextBox.ActualText, iPosition - 1, out iNumberOfRetractedCursorPositions);
                         }

                         if (iNumberOfRetractedCursorPositions == 0)
                              CreditCardsNoteTextBox.TextBoxControl.SelectionStart = iPosition - 1 + iNumberOfRetractedCursorPositions;  // Restore position but account for characters deleted
                         else
                              CreditCardsNoteTextBox.TextBoxControl.SelectionStart = iPosition - 1 + iNumberOfRetractedCursorPositions;  // Restore position but account for characters deleted

                         CreditCardsNoteTextBox.TextBoxControl.SelectionLength = 0;

                         e.Handled = true;
                    }
               }
          }

          private void CreditCardsCanvas_Note_textbox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
          {

               // Same Cut, Copy and Paste rules as the other note PreviewExecuted handlers, for
               // CreditCardsNoteTextBox.
               if (e.Command == ApplicationCommands.Cut)
               {
                    #region Cut

                    //  *******  If the user started a selection with the mouse, and then presses Delete:  delete the selected text.
                    Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(CreditCardsNoteTextBox.ActualSelectedText));

                    // remove selected text

                    int iPosition = CreditCardsNoteTextBox.TextBoxControl.SelectionStart;

                    string noteTemp = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsNoteTextBox.ActualText, iPosition, CreditCardsNoteTextBox.TextBoxControl.SelectionLength);

                    CreditCardsNoteTextBox.ActualText = noteTemp;

                    CreditCardsNoteTextBox.TextBoxControl.SelectionStart = iPosition;  // Restore position

                    e.Handled = true;

                    #endregion Cut
               }
               else if (e.Command == ApplicationCommands.Copy)
               {
                    #region Copy

                    Clipboard.SetText(BusinessLogic.StringFunctions.ReplaceNewLinesWithCarriageReturnsPlusNewLines(CreditCardsNoteTextBox.ActualSelectedText));

                    e.Handled = true;

                    #endregion Copy
               }
               else if (e.Command == ApplicationCommands.Paste)
               {
                    // Let the Records Manager handle the preview text input event

                    CreditCards.RecordsManager.NotePreviewTextInput(Clipboard.GetText());

                    e.Handled = true;
               }
          }

          private void CreditCardsCanvas_Note_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               CreditCards.UpdateRecord.NoteFieldTextHasChanged = true;
          }

          private void CreditCardsCanvas_PaymentType_combobox_GotFocus(object sender, RoutedEventArgs e)
          {
               CreditCards.UpdateRecord.PaymentTypeFieldHasFocus = true;
          }

          private void CreditCardsCanvas_PaymentType_combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
          {
               // SelectionChanged can be raised before CreditCards is assigned; there is then
               // nothing to update.
               if (CreditCards == null)
                    return;

               if (Settings.CreditCardsData.SelectionChangeInitiatedByCode == false)
                    CreditCards.UpdateRecord.PaymentTypeFieldTextHasChanged = true;

               // The visibility updates run for code-driven changes too, so the extra field
               // matches the loaded record.
               CreditCards.RecordsManager.AutoSetPaymentTypeOtherTextBoxVisibility();

               CreditCards.RecordsManager.AutoSetCopyPaymentTypeOtherFieldCommandVisibility();    // Set the command visibility
          }

          private void CreditCardsCanvas_PIN_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               CreditCards.UpdateRecord.PINFieldHasFocus = true;
          }

          /// <summary>
          /// Every typed character goes to PINPreviewTextInput and is marked handled, so the
          /// TextBox never inserts text on its own.
          /// </summary>
          private void CreditCardsCanvas_PIN_textbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
          {
               CreditCards.RecordsManager.PINPreviewTextInput(e.Text);

               e.Handled = true;
          }


          /// <summary>
          /// Edits the PIN text itself for Space, Backspace and Delete, then marks the key handled.
          /// With an empty PIN every key but Space returns at once, since there is nothing to
          /// delete; that also leaves Backspace and Delete unhandled on an empty field.
          /// </summary>
          private void CreditCardsCanvas_PIN_textbox_PreviewKeyDown(object sender, KeyEventArgs e)
          {
               // handle Spaces
               if (CreditCardsPINTextBox.ActualText.Length == 0 && e.Key != Key.Space)
                    return;             // Speeds things up

               // Var declarations are outside the if statementse
               int iSelectionStart = CreditCardsPINTextBox.TextBoxControl.SelectionStart;
               int iSelectionLength = CreditCardsPINTextBox.TextBoxControl.SelectionLength;

               string str = CreditCardsPINTextBox.ActualText;

               bool bTextAlreadyDeleted = false;

               if (e.Key == Key.Space)
               {
                    CreditCards.RecordsManager.PINPreviewTextInput(" ");

                    e.Handled = true;
               }

               // A selection is removed first, for either key. bTextAlreadyDeleted then stops the
               // single-character deletes below from removing a further character.
               if (e.Key == Key.Back || e.Key == Key.Delete)
               {
                    iSelectionStart = CreditCardsPINTextBox.TextBoxControl.SelectionStart;

                    iSelectionLength = CreditCardsPINTextBox.TextBoxControl.SelectionLength;

                    if (iSelectionLength > 0)
                    {
                         // There is selected text to remove
                         str = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsPINTextBox.ActualText, iSelectionStart, CreditCardsPINTextBox.TextBoxControl.SelectionLength);

                         bTextAlreadyDeleted = true;
                    }
               }

               if (e.Key == Key.Back)
               {
                    // Deletes backward when Back key pressed
                    if (bTextAlreadyDeleted == false)
                    {
                         // At position 0 Backspace changes nothing, but str and the cursor are
                         // still written back below.
                         if (iSelectionStart > 0)
                         {
                              iSelectionStart--;

                              // Example: "1234" with the cursor at 2 decrements to 1 and deletes
                              // index 1, giving "134" with the cursor at 1.
                              str = BusinessLogic.StringFunctions.DeleteTextInString(CreditCardsPINTextBox.ActualText, iSelectionStart);
                         }
                    }
               }
               else if (e.Key == Key.Delete)
               {
                    // Deletes forward when Delete key pressed
                    if (bTextAlreadyDeleted == false)
                    {
                         // Example: with "1234" and the cursor at 4, 4 > 3, so nothing is deleted.
                         if (iSelectionStart > CreditCardsPINTextBox.ActualText.Length - 1)
                         {
                              // Do nothing: Can't delete forward past the end!
                         }
                         else
                         {
                              // Position is at least 0 and can be at the last position
                              str = BusinessLogic.StringFunctions.DeleteTextInString(CreditCardsPINTextBox.ActualText, iSelectionStart);
                         }
                    }
               }

               // Writes the text back and repositions the cursor for both keys, even when no
               // character was removed. After a selection delete, iSelectionStart is still the
               // selection start.
               if (e.Key == Key.Back || e.Key == Key.Delete)
               {
                    CreditCardsPINTextBox.ActualText = str;

                    CreditCardsPINTextBox.RepositionCursor(iSelectionStart);

                    e.Handled = true;
               }
          }


          private void CreditCardsCanvas_PIN_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               CreditCards.UpdateRecord.PINFieldTextHasChanged = true;
          }

          private void CreditCardsCanvas_PIN_textbox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
          {
               if (e.Command == ApplicationCommands.Cut)
               {
                    #region Cut

                    //  *******  If the user started a selection with the mouse, and then presses Delete:  delete the selected text.
                    Clipboard.SetText(CreditCardsPINTextBox.ActualSelectedText);

                    // remove selected text

                    int iPosition = CreditCardsPINTextBox.TextBoxControl.SelectionStart;

                    // The clipboard is written before deletion, while ActualSelectedText still
                    // holds the selection.
                    string noteTemp = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsPINTextBox.ActualText, iPosition, CreditCardsPINTextBox.TextBoxControl.SelectionLength);

                    CreditCardsPINTextBox.ActualText = noteTemp;

                    CreditCardsPINTextBox.TextBoxControl.SelectionStart = iPosition;  //  Restore position

                    e.Handled = true;

                    #endregion Cut
               }
               else if (e.Command == ApplicationCommands.Copy)
               {
                    #region Copy

                    // The PIN copy and cut place the selected text as it stands, without the
                    // newline conversion the note fields apply.
                    Clipboard.SetText(CreditCardsPINTextBox.ActualSelectedText);

                    e.Handled = true;

                    #endregion Copy
               }
               else if (e.Command == ApplicationCommands.Paste)
               {
                    #region Paste

                    // Get text from Clipboard and insert it in place of the selected text
                    string clipboardText = Clipboard.GetText();

                    int iPosition = CreditCardsPINTextBox.TextBoxControl.SelectionStart;

                    // Deletes the selection, then inserts at its start. Example: "1234" with "23"
                    // selected (start 1, length 2) and "99" on the clipboard gives "1994".
                    CreditCardsPINTextBox.ActualText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(CreditCardsPINTextBox.ActualText, iPosition, CreditCardsPINTextBox.TextBoxControl.SelectionLength).Insert(iPosition, clipboardText);

                    // Continuing the example: 1 + 2 puts the cursor at 3, just after the pasted
                    // "99".
                    CreditCardsPINTextBox.TextBoxControl.SelectionStart = iPosition + clipboardText.Length;  // Position the cursor at the end of the pasted in text

                    e.Handled = true;

                    #endregion Paste
               }
          }




          private void CreditCardsCanvas_CreditCardNumber_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               CreditCards.UpdateRecord.CreditCardNumberFieldHasFocus = true;
          }

          private void CreditCardsCanvas_CreditCardNumber_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               CreditCards.UpdateRecord.CreditCardNumberFieldTextHasChanged = true;
          }


          private void CreditCardsCanvas_PaymentTypeOther_textbox_GotFocus(object sender, RoutedEventArgs e)
          {
               CreditCards.UpdateRecord.PaymentTypeOtherFieldHasFocus = true;
          }

          private void CreditCardsCanvas_PaymentTypeOther_textbox_TextChanged(object sender, TextChangedEventArgs e)
          {
               CreditCards.UpdateRecord.PaymentTypeOtherFieldTextHasChanged = true;
          }

          #endregion

          #region Templates

          #endregion

     }
}
