/*
 * Handles the main window's resize, mouse wheel, scroll bar and key events, the Home ribbon tab's
 * record commands, and the controls of the password section. Most handlers branch on
 * DataBeingDisplayed and forward the event to the object for the section on screen, so one set of
 * ribbon buttons and one scroll bar serve five sections; when no branch matches, such a handler
 * does nothing. Moving between password records first calls SmartSaveCurrentRecord and moves only
 * if it returns true. The password fields report every focus change and text change to
 * Passwords.UpdateRecord.
 */
using System.Diagnostics;
using System.Security.Cryptography;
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
        #region Window

        /// <summary>
        /// Each section runs the same four steps against the new window height. The text box widths
        /// then follow the new width, whatever is displayed.
        /// </summary>
        private void Main_window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DataBeingDisplayed == DisplayableData.Passwords)
            {
                Passwords.AutoHideScrollBar(Main_window.Height);
                Passwords.AutoPositionCanvas(Main_window.Height);
                Passwords.AutoPositionScrollBarThumb();
                Passwords.AdjustScrollBarThumbSize();
            }
            else if (DataBeingDisplayed == DisplayableData.CreditCards)
            {
                CreditCards.AutoHideScrollBar(Main_window.Height);
                CreditCards.AutoPositionCanvas(Main_window.Height);
                CreditCards.AutoPositionScrollBarThumb();
                CreditCards.AdjustScrollBarThumbSize();
            }
            else if (DataBeingDisplayed == DisplayableData.Banks)
            {
                Banks.AutoHideScrollBar(Main_window.Height);
                Banks.AutoPositionCanvas(Main_window.Height);
                Banks.AutoPositionScrollBarThumb();
                Banks.AdjustScrollBarThumbSize();
            }
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes)
            {
                GeneralNotes.AutoHideScrollBar(Main_window.Height);
                GeneralNotes.AutoPositionCanvas(Main_window.Height);
                GeneralNotes.AutoPositionScrollBarThumb();
                GeneralNotes.AdjustScrollBarThumbSize();
            }
            else if (DataBeingDisplayed == DisplayableData.UserAccounts)
            {
                UserAccounts.AutoHideScrollBar(Main_window.Height);
                UserAccounts.AutoPositionCanvas(Main_window.Height);
                UserAccounts.AutoPositionScrollBarThumb();
                UserAccounts.AdjustScrollBarThumbSize();
            }

            ResizeTextBoxControlsManager.AutoAdjustWidthOfTextBoxes(Main_window.Width);
        }

        /// <summary>
        /// Wheel input goes only to the section on screen; if no section matches, it is dropped.
        /// </summary>
        private void Main_window_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.MoveCanvasViaMouseWheelInput(e);
            else if (DataBeingDisplayed == DisplayableData.CreditCards) CreditCards.MoveCanvasViaMouseWheelInput(e);
            else if (DataBeingDisplayed == DisplayableData.Banks) Banks.MoveCanvasViaMouseWheelInput(e);
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.MoveCanvasViaMouseWheelInput(e);
            else if (DataBeingDisplayed == DisplayableData.UserAccounts) UserAccounts.MoveCanvasViaMouseWheelInput(e);
        }

        /// <summary>
        /// The single vertical scroll bar is shared by all sections, so its value moves the
        /// Scroller of whichever section is displayed at the time.
        /// </summary>
        private void MainVertical_scrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.Scroller.MoveCanvas(MainVertical_scrollbar.Value);
            else if (DataBeingDisplayed == DisplayableData.CreditCards) CreditCards.Scroller.MoveCanvas(MainVertical_scrollbar.Value);
            else if (DataBeingDisplayed == DisplayableData.Banks) Banks.Scroller.MoveCanvas(MainVertical_scrollbar.Value);
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.Scroller.MoveCanvas(MainVertical_scrollbar.Value);
            else if (DataBeingDisplayed == DisplayableData.UserAccounts) UserAccounts.Scroller.MoveCanvas(MainVertical_scrollbar.Value);
        }

        /// <summary>
        /// Any other key is ignored. The key event arguments are passed on as the routed event
        /// arguments the click handler takes, so Esc and the Clear button run the same code.
        /// </summary>
        private void Grid_KeyUp(object sender, KeyEventArgs e)
        {
            // Esc undoes the record addition / modification being made
            if (e.Key == Key.Escape) Clear_ribbonbutton_Click(sender, e);
        }

        #endregion Window

        #region Record commands (Home ribbon tab)

        /// <summary>
        /// For every section the steps run in this order: the fields are emptied, the controls are
        /// re-enabled only if they had been disabled and cleared, the add flags are set, and focus
        /// goes to the first field. For user accounts that field is the user name box.
        /// </summary>
        private void Add_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            if (DataBeingDisplayed == DisplayableData.Passwords)
            {
                Passwords.RecordsManager.ClearControls();
                if (Passwords.ControlsDisabledAndCleared) Passwords.EnableControls();
                Passwords.RecordsManager.RecordBeingAdded = true;
                Passwords.DisableControlsForAddingRecord = true;
                PasswordsCanvas_Name_textbox.Focus();
            }
            else if (DataBeingDisplayed == DisplayableData.CreditCards)
            {
                CreditCards.RecordsManager.ClearControls();
                if (CreditCards.ControlsDisabledAndCleared) CreditCards.EnableControls();
                CreditCards.RecordsManager.RecordBeingAdded = true;
                CreditCards.DisableControlsForAddingRecord = true;
                CreditCardsCanvas_Name_textbox.Focus();
            }
            else if (DataBeingDisplayed == DisplayableData.Banks)
            {
                Banks.RecordsManager.ClearControls();
                if (Banks.ControlsDisabledAndCleared) Banks.EnableControls();
                Banks.RecordsManager.RecordBeingAdded = true;
                Banks.DisableControlsForAddingRecord = true;
                BanksCanvas_Name_textbox.Focus();
            }
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes)
            {
                GeneralNotes.RecordsManager.ClearControls();
                if (GeneralNotes.ControlsDisabledAndCleared) GeneralNotes.EnableControls();
                GeneralNotes.RecordsManager.RecordBeingAdded = true;
                GeneralNotes.DisableControlsForAddingRecord = true;
                GeneralNotesCanvas_Name_textbox.Focus();
            }
            else if (DataBeingDisplayed == DisplayableData.UserAccounts)
            {
                UserAccounts.RecordsManager.ClearControls();
                if (UserAccounts.ControlsDisabledAndCleared) UserAccounts.EnableControls();
                UserAccounts.RecordsManager.RecordBeingAdded = true;
                UserAccounts.DisableControlsForAddingRecord = true;
                UserAccountsCanvas_UserName_textbox.Focus();
            }
        }

        private void Save_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Passwords and general notes take a second argument, passed as false; the other
            // sections take one. Every call passes true first.
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.RecordsManager.SaveCurrentRecord(true, false);
            else if (DataBeingDisplayed == DisplayableData.CreditCards) CreditCards.RecordsManager.SaveCurrentRecord(true);
            else if (DataBeingDisplayed == DisplayableData.Banks) Banks.RecordsManager.SaveCurrentRecord(true);
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.RecordsManager.SaveCurrentRecord(true, false);
            else if (DataBeingDisplayed == DisplayableData.UserAccounts) UserAccounts.RecordsManager.SaveCurrentRecord(true);
        }

        private void Clear_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Undoing the addition of a section's first record returns the section to its no-records state
            bool FirstRecordBeingAdded;

            if (DataBeingDisplayed == DisplayableData.Passwords)
            {
                // Taken before ClearCurrentRecord runs, so it describes the add being undone.
                // Passwords count CurrentRecords, the category subset on screen, so undoing an add
                // in an empty category resets the controls even when other categories hold
                // records.
                FirstRecordBeingAdded = Passwords.RecordsManager.RecordBeingAdded && Passwords.CurrentRecords.Count == 0;
                Passwords.RecordsManager.ClearCurrentRecord();
                if (FirstRecordBeingAdded) Passwords.DisableAndClearControls(true, false);
            }
            else if (DataBeingDisplayed == DisplayableData.CreditCards)
            {
                // Credit cards, banks and user accounts have no subsets and count all their
                // Records.
                FirstRecordBeingAdded = CreditCards.RecordsManager.RecordBeingAdded && CreditCards.Records.Count == 0;
                CreditCards.RecordsManager.ClearCurrentRecord();
                if (FirstRecordBeingAdded) CreditCards.DisableAndClearControls(true);
            }
            else if (DataBeingDisplayed == DisplayableData.Banks)
            {
                FirstRecordBeingAdded = Banks.RecordsManager.RecordBeingAdded && Banks.Records.Count == 0;
                Banks.RecordsManager.ClearCurrentRecord();
                if (FirstRecordBeingAdded) Banks.DisableAndClearControls(true);
            }
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes)
            {
                FirstRecordBeingAdded = GeneralNotes.RecordsManager.RecordBeingAdded && GeneralNotes.CurrentRecords.Count == 0;
                GeneralNotes.RecordsManager.ClearCurrentRecord();
                if (FirstRecordBeingAdded) GeneralNotes.DisableAndClearControls(true, false);
            }
            else if (DataBeingDisplayed == DisplayableData.UserAccounts)
            {
                FirstRecordBeingAdded = UserAccounts.RecordsManager.RecordBeingAdded && UserAccounts.Records.Count == 0;
                UserAccounts.RecordsManager.ClearCurrentRecord();
                if (FirstRecordBeingAdded) UserAccounts.DisableAndClearControls(true);
            }
        }

        private void Delete_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Deletion acts only on the displayed section's current record.
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.RecordsManager.DeleteCurrentRecord();
            else if (DataBeingDisplayed == DisplayableData.CreditCards) CreditCards.RecordsManager.DeleteCurrentRecord();
            else if (DataBeingDisplayed == DisplayableData.Banks) Banks.RecordsManager.DeleteCurrentRecord();
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.RecordsManager.DeleteCurrentRecord();
            else if (DataBeingDisplayed == DisplayableData.UserAccounts) UserAccounts.RecordsManager.DeleteCurrentRecord();
        }

        private void SortRecords_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Sorting reloads the list, which clears the changed flags: store the changed data first, as switching screens does
            StoreData(true, false);

            // Only the displayed section is sorted.
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.RecordsManager.SortRecords();
            else if (DataBeingDisplayed == DisplayableData.CreditCards) CreditCards.RecordsManager.SortRecords();
            else if (DataBeingDisplayed == DisplayableData.Banks) Banks.RecordsManager.SortRecords();
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.RecordsManager.SortRecords();
            else if (DataBeingDisplayed == DisplayableData.UserAccounts) UserAccounts.RecordsManager.SortRecords();
        }

        private void ShowAllRecords_ribboncheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Only the password and general note sections keep this setting; in other sections the
            // check box change has no effect.
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.RecordsManager.ShowAllRecords = true;
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.RecordsManager.ShowAllRecords = true;
        }

        private void ShowAllRecords_ribboncheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirror of the Checked handler, clearing the setting instead.
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.RecordsManager.ShowAllRecords = false;
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.RecordsManager.ShowAllRecords = false;
        }

        private void EditCategories_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner keeps the dialog above the main window while it is open.
            EditCategories EditCategoriesDialog = new EditCategories { Owner = this };

            EditCategoriesDialog.Initialize();

            // As if typed into the categories box: a displayed record becomes a record being modified
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.UpdateRecord.CategoriesFieldHasFocus = true;
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.UpdateRecord.CategoriesFieldHasFocus = true;

            // ShowDialog blocks until the dialog closes, so the combo box update below sees the
            // final category list.
            EditCategoriesDialog.ShowDialog();

            // The dialog marks a changed category list with DataJustChanged; the combo box is rebuilt from it
            if (DataBeingDisplayed == DisplayableData.Passwords) Passwords.RecordsManager.UpdateCategoryComboBox();
            else if (DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotes.RecordsManager.UpdateCategoryComboBox();
        }

        private void PasswordGenerator_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Each of the 16 characters is picked by an index from RandomNumberGenerator.GetInt32,
            // which draws uniformly from 0 up to Characters.Length - 1.
            const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!#$%&()*+-./:;<=>?@[]^_{|}~";

            string GeneratedPassword = "";
            for (int i = 0; i < 16; i++)
                GeneratedPassword = GeneratedPassword + Characters[RandomNumberGenerator.GetInt32(Characters.Length)];

            // As if typed into the password box: a displayed record becomes a record being modified
            Passwords.UpdateRecord.PasswordFieldHasFocus = true;
            // Writing ActualText replaces any password already in the box, and the flag set next
            // marks the field as changed. No branch checks DataBeingDisplayed: the password always
            // goes to the password section.
            PasswordTextBox.ActualText = GeneratedPassword;
            Passwords.UpdateRecord.PasswordFieldTextHasChanged = true;
        }

        private void LaunchWebSite_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute lets the shell open the address with its default handler. Any
            // exception, such as for an empty or malformed address, is caught, and the click then
            // does nothing.
            try { Process.Start(new ProcessStartInfo(PasswordsCanvas_URL_textbox.Text) { UseShellExecute = true }); }
            catch { }
        }

        private void CopyUserName_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(PasswordsCanvas_Username_textbox.Text);
        }

        private void CopyPassword_ribbonbutton_Click(object sender, RoutedEventArgs e)
        {
            // Copies ActualText, the same property the password generator writes.
            Clipboard.SetText(PasswordTextBox.ActualText);
        }

        #endregion Record commands (Home ribbon tab)

        #region PasswordsCanvas

        private void PasswordsCanvas_Names_listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes the displayed item when a different name is selected

            if (Passwords.RecordsManager.RecordJustAdded == true || PasswordsCanvas_Names_listbox.Items.Count <= 0)
                return;

            Passwords.UpdateRecord.ResetFlags(true);  // Flags are set if the user has finished editing all fields (loses name focus)

            if (Passwords.RecordsManager.RecordBeingAdded == true ||
                Passwords.RecordsManager.RecordBeingUpdated == true)
            {
                // We can't change to a different record until we deal with the one in the works

                if (SmartSaveCurrentRecord() == false)
                {
                    // Focus goes back to the name box, so the user stays on the record that was
                    // not saved.
                    PasswordsCanvas_Name_textbox.Focus();
                    return;
                }
            }

            // Reached only when no record was being added or changed, or when
            // SmartSaveCurrentRecord settled it. The list index serves as the record index, as the
            // Forward and Back buttons also assume.
            int iCurrentNameIndex = PasswordsCanvas_Names_listbox.SelectedIndex;

            Passwords.RecordsManager.MoveToRecord(iCurrentNameIndex);

            Passwords.UpdateCurrentRecordNumberIndicator(iCurrentNameIndex);

            PasswordsCanvas_Names_listbox.ScrollIntoView(PasswordsCanvas_Names_listbox.SelectedItem);
        }

        private void PasswordsCanvas_Forward_button_Click(object sender, RoutedEventArgs e)
        {
            // Setting SelectedIndex raises the SelectionChanged handler above, which does the
            // move. Example: with 3 records and CurrentIndex 2 nothing changes; with CurrentIndex
            // 0 the list selects index 1.
            if (SmartSaveCurrentRecord() == false) return;

            // Move down the Passwords list if possible
            if (Passwords.CurrentRecords.CurrentIndex < Passwords.CurrentRecords.Count - 1)
                PasswordsCanvas_Names_listbox.SelectedIndex = Passwords.CurrentRecords.CurrentIndex + 1;
        }

        private void PasswordsCanvas_Back_button_Click(object sender, RoutedEventArgs e)
        {
            // Same as Forward in the other direction; at index 0 nothing changes.
            if (SmartSaveCurrentRecord() == false) return;

            // Move up the Passwords list if possible
            if (Passwords.CurrentRecords.CurrentIndex > 0)
                PasswordsCanvas_Names_listbox.SelectedIndex = Passwords.CurrentRecords.CurrentIndex - 1;
        }

        private void PasswordsCanvas_Category_combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections made by code are skipped, so only a user's choice reloads the list.
            if (Settings.PasswordsData.SelectionChangeInitiatedByCode == false)
            {
                ComboBoxItem cbi = (ComboBoxItem)PasswordsCanvas_Category_combobox.SelectedItem;
                if (cbi == null)
                    return;

                Settings.PasswordsData.CurrentCategory = cbi.Content.ToString();

                // CurrentRecords becomes a subset linked to Records, so records added or removed
                // through it also change the full collection.
                Passwords.CurrentRecords = Passwords.Records.GetSubset(Settings.PasswordsData.CurrentCategory);

                Passwords.RecordsManager.LoadRecords(true);

                // CurrentCategory has changed, so the settings are marked as changed.
                Settings.DataHasBeenChanged = true;
            }
        }

        /// <summary>
        /// Each field reports two events, gaining focus and changed text. Every field below follows
        /// this pattern with its own pair of UpdateRecord flags.
        /// </summary>
        private void PasswordsCanvas_Name_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Passwords.UpdateRecord.NameFieldHasFocus = true;
        }

        /// <summary>
        /// TextChanged also fires when code sets the box's text, not only when the user types.
        /// </summary>
        private void PasswordsCanvas_Name_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Passwords.UpdateRecord.NameFieldTextHasChanged = true;
        }

        private void PasswordsCanvas_URL_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Passwords.UpdateRecord.URLFieldHasFocus = true;
        }

        private void PasswordsCanvas_URL_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Passwords.UpdateRecord.URLFieldTextHasChanged = true;
        }

        private void PasswordsCanvas_Username_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Passwords.UpdateRecord.UserNameFieldHasFocus = true;
        }

        private void PasswordsCanvas_Username_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Passwords.UpdateRecord.UserNameFieldTextHasChanged = true;
        }

        private void PasswordsCanvas_Password_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Passwords.UpdateRecord.PasswordFieldHasFocus = true;
        }

        private void PasswordsCanvas_Password_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The password generator also sets this flag directly after writing ActualText.
            Passwords.UpdateRecord.PasswordFieldTextHasChanged = true;
        }

        private void PasswordsCanvas_Email_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Passwords.UpdateRecord.EmailFieldHasFocus = true;
        }

        private void PasswordsCanvas_Email_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Passwords.UpdateRecord.EmailFieldTextHasChanged = true;
        }

        private void PasswordsCanvas_Categories_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Passwords.UpdateRecord.CategoriesFieldHasFocus = true;
        }

        private void PasswordsCanvas_Categories_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Passwords.UpdateRecord.CategoriesFieldTextHasChanged = true;
        }

        private void PasswordsCanvas_Note_textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Passwords.UpdateRecord.NoteFieldHasFocus = true;
        }

        private void PasswordsCanvas_Note_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Passwords.UpdateRecord.NoteFieldTextHasChanged = true;
        }

        #endregion PasswordsCanvas
    }
}
