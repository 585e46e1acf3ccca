namespace DC_Password_Saver
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Main Window Logic for UserAccountsCanvas.
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        /// <summary>
        /// Class for UserAccountsCanvas logic code.
        /// </summary>
        public partial class UserAccountsCanvas
        {
            /// <summary>
            /// Inner class for Managing Records in the UserAccounts Data Type.
            /// </summary>
            public partial class ManageRecords
            {
                /// <summary>
                /// Adds a record to the Records list.
                /// </summary>
                /// <returns>true if no errors occurred adding record.</returns>
                public bool Add()
                {
                    var info = new BusinessLogic.UserAccountInfo(Parent.Records);
                    // A null Text becomes empty and is then trimmed, so a name of only spaces
                    // counts as empty. Surrounding spaces are never stored.
                    var UserName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.UserAccountsCanvas_UserName_textbox.Text).Trim();

                    // The duplicate check runs before the empty check, so an empty name is first
                    // tested against existing names. Either failure shows its dialog and returns
                    // false without changing Records or the listbox.
                    if (this.CheckIfRecordAlreadyExistsWithUserName(UserName))
                    {
                        IndicateRecordWithUserNameAlreadyExists();
                        return false;
                    }
                    else if (string.IsNullOrEmpty(UserName))
                    {
                        IndicateAtLeastUserNameFieldMustBePopulated();
                        return false;
                    }
                    else
                    {
                        info.UserName = UserName;
                        // IsChecked is a nullable bool, and .Value throws if the checkbox is in
                        // the indeterminate state. The checkbox must hold true or false here.
                        info.Administrator = Parent.Parent.UserAccountsCanvas_Administrator_checkbox.IsChecked.Value;
                        // A new record is always created with Owner false and User true, whatever
                        // the checkboxes showed. The checkboxes are set to match.
                        Parent.Parent.UserAccountsCanvas_Owner_checkbox.IsChecked = info.Owner = false;
                        Parent.Parent.UserAccountsCanvas_User_checkbox.IsChecked = info.User = true;
                        info.DataHasBeenChanged = true;
                        Parent.Records.DateTimeOfUpdate = System.DateTime.Now;
                        Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;
                        // The record is appended without sorting. It stays last in both Records
                        // and the listbox until LoadRecords sorts and repopulates them.
                        Parent.Records.Add(info);

                        this.RecordBeingAdded = false;
                        // RecordJustAdded is true only while the selection and the record number
                        // indicator are being updated. It is false again before Add returns.
                        this.RecordJustAdded = true;

                        var item = new ListBoxItem();
                        item.Content = UserName;
                        Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Add(item);

                        // The new listbox item was appended, so its index is Count - 1. For
                        // example, with 3 items before, the new one is at 3. CurrentIndex and
                        // SelectedIndex are given the same value so that Records and the listbox
                        // point at the same record.
                        Parent.Records.CurrentIndex = Parent.Parent.UserAccountsCanvas_UserNames_listbox.SelectedIndex =
                            Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count - 1;

                        Parent.UpdateCurrentRecordNumberIndicator(Parent.Parent.UserAccountsCanvas_UserNames_listbox.SelectedIndex);
                        this.RecordJustAdded = false;
                        return true;
                    }
                }

                /// <summary>
                /// Checks if the record you are attempting to add, already exists in the current list.
                /// </summary>
                /// <param name="UserName">UserName of record to add.</param>
                /// <returns>true if the record already exists.</returns>
                private bool CheckIfRecordAlreadyExistsWithUserName(string UserName)
                {
                    bool RecordExists = false;

                    foreach (var info in Parent.Records)
                    {
                        // The comparison ignores case, so "Bob" and "BOB" count as the same user
                        // name. An existing record with an empty or null name only matches an
                        // empty search value.
                        if (string.Equals(info.UserName, UserName, StringComparison.OrdinalIgnoreCase))
                        {
                            RecordExists = true;
                            break;
                        }
                    }

                    return RecordExists;
                }

                /// <summary>
                /// Checks if the record you are attempting to add, already exists in the current list. Ignores the current listbox position.
                /// </summary>
                /// <param name="UserName">UserName of record to add.</param>
                /// <param name="ItemListPositionToIgnore">current record number.</param>
                /// <returns>true if the record already exists.</returns>
                private bool CheckIfRecordAlreadyExistsWithUserName(string UserName, int ItemListPositionToIgnore)
                {
                    bool RecordExists = false;

                    int i = 0;
                    // This is the same as i < Count. With no records the loop body never runs and
                    // false is returned.
                    while (!(i > Parent.Records.Count - 1))
                    {
                        // The record at the ignored position is passed over without being
                        // compared.
                        if (i == ItemListPositionToIgnore) { }
                        else if (string.Equals(Parent.Records[i].UserName, UserName, StringComparison.OrdinalIgnoreCase))
                        {
                            RecordExists = true;
                            break;
                        }

                        i++;
                    }

                    return RecordExists;
                }

                /// <summary>
                /// Indicates a record already exists with the UserName assigned to the record about to be added.
                /// </summary>
                private void IndicateRecordWithUserNameAlreadyExists()
                {
                    CustomMessageBox messageBox = new CustomMessageBox();
                    messageBox.Owner = Parent.Parent;
                    messageBox.Message = "A record already exists with the Username you are trying to " +
                        "assign to the new record you are creating. Please assign another Username to your " +
                        "record, or press the Esc key to undo creating your new record, after you close this " +
                        "dialog.";
                    messageBox.Caption = "Record Already Exists With Username";
                    messageBox.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    messageBox.Image = CustomMessageBox.MessageBoxImage.Warning;
                    messageBox.WideWindow = true;
                    messageBox.ShowDialog();
                }

                /// <summary>
                /// Indicates at least the UserName field must be populated, or the record will not be created.
                /// </summary>
                private void IndicateAtLeastUserNameFieldMustBePopulated()
                {
                    CustomMessageBox messageBox = new CustomMessageBox();
                    messageBox.Owner = Parent.Parent;
                    messageBox.Message = "For your record to be valid, you must assign a value to its " +
                        "Username field.";
                    messageBox.Caption = "Must Assign Value To Username Field";
                    messageBox.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    messageBox.Image = CustomMessageBox.MessageBoxImage.Warning;
                    messageBox.ShowDialog();
                }

                /// <summary>
                /// Updates the record currently being displayed on the screen.
                /// </summary>
                /// <returns>true if no errors occured saving data in record.</returns>
                public bool Update()
                {
                    var record = Parent.Records.GetRecord(Parent.Records.CurrentIndex);
                    var UserName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.UserAccountsCanvas_UserName_textbox.Text).Trim();

                    // Renames are checked against every other record, skipping the one being
                    // edited at CurrentIndex.
                    if (this.CheckIfRecordAlreadyExistsWithUserName(UserName, Parent.Records.CurrentIndex))
                    {
                        IndicateRecordWithUserNameAlreadyExists();
                        return false;
                    }
                    else if (string.IsNullOrEmpty(UserName))
                    {
                        IndicateAtLeastUserNameFieldMustBePopulated();
                        return false;
                    }
                    else
                    {
                        // PreviousUserName is set only while it is empty. After several renames it
                        // still holds the name the record had before the first rename.
                        if (string.IsNullOrEmpty(record.PreviousUserName)) record.PreviousUserName = record.UserName;
                        record.UserName = UserName;
                        // As in Add, .Value requires each checkbox to hold true or false rather
                        // than the indeterminate state.
                        record.Administrator = Parent.Parent.UserAccountsCanvas_Administrator_checkbox.IsChecked.Value;
                        record.Owner = Parent.Parent.UserAccountsCanvas_Owner_checkbox.IsChecked.Value;
                        record.User = Parent.Parent.UserAccountsCanvas_User_checkbox.IsChecked.Value;
                        record.DataHasBeenChanged = true;
                        Parent.Records.DateTimeOfUpdate = System.DateTime.Now;

                        // The listbox item at CurrentIndex is taken to be this record's item.
                        // Records and the listbox must be in the same order for this to hold.
                        var item = (ListBoxItem)Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items[Parent.Records.CurrentIndex];
                        item.Content = UserName;

                        Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                        return true;
                    }
                }

                /// <summary>
                /// Moves to the record that the user has chosen.
                /// </summary>
                /// <param name="RecordIndex">index of record that user wishes to display.</param>
                public void MoveToRecord(int RecordIndex)
                {
                    // An index with no record shows nothing and leaves the current controls as
                    // they are.
                    var record = Parent.Records.GetRecord(RecordIndex);
                    if (record != null)
                        this.DisplayRecord(record);

                    return;
                }

                /// <summary>
                /// Displays the actual Record passed.
                /// </summary>
                /// <param name="Record">The record to display.</param>
                public void DisplayRecord(BusinessLogic.UserAccountInfo Record)
                {
                    // The controls are cleared first, which also calls
                    // UpdateRecord.ResetFlags(false), before the record's values are written.
                    this.ClearControls();

                    Parent.Parent.UserAccountsCanvas_UserName_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.UserName);
                    Parent.Parent.UserAccountsCanvas_Administrator_checkbox.IsChecked = Record.Administrator;
                    Parent.Parent.UserAccountsCanvas_Owner_checkbox.IsChecked = Record.Owner;

                    // The Administrator checkbox is locked for the owner's record and for the
                    // logged-in user's own record. Neither can have its administrator flag changed
                    // from this screen. Every other record unlocks it again.
                    if (Record.Owner || Record.Id == Parent.Parent.DataManager.CurrentUser.Id)
                        Parent.Parent.UserAccountsCanvas_Administrator_checkbox.IsEnabled = false;
                    else
                        Parent.Parent.UserAccountsCanvas_Administrator_checkbox.IsEnabled = true;

                    Parent.Parent.UserAccountsCanvas_User_checkbox.IsChecked = Record.User;
                }

                /// <summary>
                /// Clears the controls on the screen.
                /// </summary>
                public void ClearControls()
                {
                    Parent.UpdateRecord.ResetFlags(false);

                    Parent.Parent.UserAccountsCanvas_UserName_textbox.Text = "";
                    Parent.Parent.UserAccountsCanvas_Administrator_checkbox.IsChecked = false;
                    Parent.Parent.UserAccountsCanvas_Owner_checkbox.IsChecked = false;
                    Parent.Parent.UserAccountsCanvas_User_checkbox.IsChecked = false;
                }

                /// <summary>
                /// Loads the records in the Records list into the scrollbox.
                /// </summary>
                public void LoadRecords()
                {
                    this.ClearControls();
                    Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Clear();

                    // With no records, the controls are disabled and cleared and the zero-record
                    // indicator is shown. No listbox item is selected.
                    if (Parent.Records.Count == 0)
                    {
                        Parent.DisableAndClearControls(true);
                        Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        Parent.EnableControls();
                        
                        this.RecordBeingAdded = this.RecordBeingUpdated = false;

                        // Sorting comes before the listbox is filled, so item i in the listbox is
                        // record i in Records. Every index-based lookup in this class depends on
                        // that.
                        Parent.Records.Sorter.SortRecords();
                        // The changed flags are reset because the listbox is rebuilt from the
                        // stored records.
                        Parent.Records.ResetDataHasChangedFlagInRecordsAndCollection();

                        // Populate
                        ListBoxItem item;
                        foreach (var info in Parent.Records)
                        {
                            item = new System.Windows.Controls.ListBoxItem();
                            item.Content = info.UserName;
                            Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Add(item);
                        }

                        // The first record is selected after every load.
                        Parent.Parent.UserAccountsCanvas_UserNames_listbox.SelectedIndex = 0;
                    }
                }

                /// <summary>
                /// Tries to save the current record being displayed- either adding a new record or updating an existing record.
                /// </summary>
                /// <param name="SetFocusOnListBox">If true, sets focus on ListBox, upon completion.</param>
                /// <returns>If current record is able to be saved, true is returned. Otherwise, false is returned.</returns>
                public bool SaveCurrentRecord(bool SetFocusOnListBox)
                {
                    bool result = true;

                    // If neither adding nor updating is in progress, nothing is saved and true is
                    // returned. A failed Add or Update returns false and leaves the matching mode
                    // on, so the user can correct the entry.
                    if (this.RecordBeingAdded)
                    {
                        // Add clears RecordBeingAdded itself on success, so only the controls and
                        // focus flags are reset here.
                        if (Add())
                        {
                            Parent.DisableControlsForAddingRecord = false;   // Reenables record selection.
                            ResetCurrentControlHasFocusFlag();
                        }
                        else
                            result = false;
                    }
                    else if (RecordBeingUpdated)
                    {
                        if (Update())
                        {
                            Parent.DisableControlsForUpdatingRecord = false;   // Reenables the record selection.
                            this.RecordBeingUpdated = false;
                            Parent.UpdateRecord.ResetFlags(SetFocusOnListBox);
                            ResetCurrentControlHasFocusFlag();
                        }
                        else
                            result = false;
                    }

                    return result;
                }

                /// <summary>
                /// Attempts to clear the current record.
                /// </summary>
                public void ClearCurrentRecord()
                {
                    // Both flags are still read by the second if below. They must therefore stay
                    // set until that block has cleared the controls.
                    if (this.RecordBeingAdded)
                    {
                        Parent.DisableControlsForAddingRecord = false;   // Reenables the record selection.
                    }
                    else if (this.RecordBeingUpdated)
                    {
                        Parent.DisableControlsForUpdatingRecord = false;   // Reenables the record selection.
                        Parent.UpdateRecord.ResetFlags(true);
                    }

                    if (this.RecordBeingAdded || this.RecordBeingUpdated)
                    {
                        this.ClearControls();
                        // With no records, CurrentIndex has nothing to index, so only the cleared
                        // controls remain.
                        if (Parent.Records.Count > 0)
                            DisplayRecord(Parent.Records[Parent.Records.CurrentIndex]);
                        Parent.Parent.UserAccountsCanvas_UserNames_listbox.Focus();
                        // The mode flags are cleared last, after both blocks have read them.
                        this.RecordBeingAdded = false;
                        this.RecordBeingUpdated = false;
                        ResetCurrentControlHasFocusFlag();
                    }
                }

                /// <summary>
                /// Resets the flag in current control having focus.
                /// </summary>
                private void ResetCurrentControlHasFocusFlag()
                {
                    // FocusedElement may be null or an element that is not a FrameworkElement. In
                    // both cases no flag is set.
                    var control = System.Windows.Input.Keyboard.FocusedElement;
                    var focusedElement = control as FrameworkElement;
                    if (focusedElement == null) return;

                    // Matching is done by control Name. Only the user name textbox and the
                    // Administrator checkbox set a focus flag; focus anywhere else sets none.
                    if (focusedElement.Name == Parent.Parent.UserAccountsCanvas_UserName_textbox.Name)
                    {
                        Parent.UpdateRecord.UserNameFieldHasFocus = true;
                    }
                    else if (focusedElement.Name == Parent.Parent.UserAccountsCanvas_Administrator_checkbox.Name)
                    {
                        Parent.UpdateRecord.AdministratorFieldHasFocus = true;
                    }
                }

                /// <summary>
                /// Notifies the user if the current record is being added or modified, and indicates 
                /// that the operation must be completed, before exiting or leaving the application.
                /// </summary>
                /// <returns>true if record is currently being added or modified.</returns>
                public bool NotifyUserIfRecordIsBeingAddedOrModified()
                {
                    bool result = false;

                    // The dialog appears and true is returned only while an add or update is in
                    // progress. Otherwise nothing is shown.
                    if (this.RecordBeingAdded || this.RecordBeingUpdated)
                    {
                        CustomMessageBox messageBox = new CustomMessageBox();
                        messageBox.Owner = Parent.Parent;
                        messageBox.Message = "Your current UserAccount record is being added or modified. Please " +
                            "complete the operation before trying to exit the UserAccounts section of the application, " +
                            "or leave the application entirely.\n\nNote: you may alternately press the Esc key after " +
                            "you have exited this dialog, to exit the record addition / modification you are making.";
                        messageBox.Caption = "Record being Added or Modified";
                        messageBox.Buttons = CustomMessageBox.MessageBoxButton.OK;
                        messageBox.Image = CustomMessageBox.MessageBoxImage.Information;
                        messageBox.ShowDialog();
                        result = true;
                    }

                    return result;
                }

                /// <summary>
                /// Deletes the current record.
                /// </summary>
                /// <returns>true if current record is deleted.</returns>
                public bool DeleteCurrentRecord()
                {
                    bool result = false;

                    RecordBeingDeleted = true;
                    // DeletedUserInfo is filled in only once the deletion has been confirmed.
                    BusinessLogic.UserAccountInfoRecords.DeletedUserInfo deletedUser = default(BusinessLogic.UserAccountInfoRecords.DeletedUserInfo);

                    var item = (ListBoxItem)Parent.Parent.UserAccountsCanvas_UserNames_listbox.SelectedItem;
                    var record = Parent.Records.GetRecord(item.Content.ToString());

                    // The checks run in this order: the owner, then the logged-in user's own
                    // record, then the confirmation prompt. The Yes/No prompt therefore appears
                    // only when deletion would be allowed. Every early return clears
                    // RecordBeingDeleted before leaving.
                    if (Parent.Records[Parent.Records.CurrentIndex].Owner)
                    {
                        IndicateRecordOfOwnerCannotBeDeleted();
                        RecordBeingDeleted = false;
                        return result;
                    }
                    else if (Parent.Records[Parent.Records.CurrentIndex].Id == Parent.Parent.DataManager.CurrentUser.Id)
                    {
                        IndicateRecordOfCurrentAdministratorCannotBeDeleted();
                        RecordBeingDeleted = false;
                        return result;
                    }
                    else if (this.DeleteRecordMessagePrompt() != CustomMessageBox.Selection.Yes)
                    {
                        RecordBeingDeleted = false;
                        return result;
                    }
                    else
                    {
                        // Track id of user that is being deleted, so that all of its associated data records
                        // can later be deleted.
                        if (Parent.Records[Parent.Records.CurrentIndex].Id > 0)
                        {
                            deletedUser.Id = Parent.Records[Parent.Records.CurrentIndex].Id;
                            deletedUser.UserName = Parent.Records[Parent.Records.CurrentIndex].UserName;
                            Parent.Records.DeletedUsers.Add(deletedUser);
                        }

                        // The record and its listbox item are both removed at the same
                        // CurrentIndex. This keeps Records and the listbox aligned position for
                        // position, which Update and the selection code rely on. CurrentIndex must
                        // not change between these two removals.
                        Parent.Records.RemoveAt(Parent.Records.CurrentIndex);
                        Parent.Records.DateTimeOfUpdate = System.DateTime.Now;
                        Parent.Records.DataHasBeenChanged = true;
                        Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                        Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.RemoveAt(Parent.Records.CurrentIndex);

                        // Checking if this is the last record
                        if (Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count <= 0)
                        {
                            Parent.DisableAndClearControls(true);
                            Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                        }

                        // Lap-around effect for indicatorbox.
                        if (Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count - 1 >= Parent.Records.CurrentIndex)
                            Parent.Parent.UserAccountsCanvas_UserNames_listbox.SelectedIndex = Parent.Records.CurrentIndex;
                        else if (Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count > 0)
                            Parent.Parent.UserAccountsCanvas_UserNames_listbox.SelectedIndex = Parent.Records.CurrentIndex =
                                Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count - 1;

                        this.RecordBeingDeleted = false;
                        result = true;
                        return result;
                    }
                }

                /// <summary>
                /// Indicates that the record of the owner cannot be deleted.
                /// </summary>
                private void IndicateRecordOfOwnerCannotBeDeleted()
                {
                    CustomMessageBox messageBox = new CustomMessageBox();
                    messageBox.Owner = Parent.Parent;
                    messageBox.Message = "I'm sorry, but you cannot delete the user record, of the " +
                        "owner of this application.";
                    messageBox.Caption = "Cannot Delete User Record Of Owner";
                    messageBox.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    messageBox.Image = CustomMessageBox.MessageBoxImage.Warning;
                    messageBox.ShowDialog();
                }

                /// <summary>
                /// Indicates that the record of the current administator cannot be deleted.
                /// </summary>
                private void IndicateRecordOfCurrentAdministratorCannotBeDeleted()
                {
                    CustomMessageBox messageBox = new CustomMessageBox();
                    messageBox.Owner = Parent.Parent;
                    messageBox.Message = "I'm sorry, but an administrator cannot delete his own " +
                        "user record. Only ANOTHER administrator can delete an administrator's " +
                        "user record.";
                    messageBox.Caption = "Current Administrator Cannot Delete His Own User Record";
                    messageBox.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    messageBox.Image = CustomMessageBox.MessageBoxImage.Warning;
                    messageBox.WideWindow = true;
                    messageBox.ShowDialog();
                }
                /// <summary>
                /// Message Prompt for Deleting a record.
                /// </summary>
                /// <returns>Selection variable containing user's choice (i.e. Yes, No, etc.).</returns>
                private CustomMessageBox.Selection DeleteRecordMessagePrompt()
                {
                    CustomMessageBox messageBox = new CustomMessageBox();
                    messageBox.Owner = Parent.Parent;
                    messageBox.Message = "Are you sure you would like to delete this record?";
                    messageBox.Caption = "Delete Record";
                    messageBox.Buttons = CustomMessageBox.MessageBoxButton.YesNo;
                    messageBox.Image = CustomMessageBox.MessageBoxImage.Warning;
                    messageBox.ShowDialog();

                    return messageBox.SelectionResult;
                }

                /// <summary>
                /// Sorts the records: alphabetical: UserName ascending - descending
                /// </summary>
                public void SortRecords()
                {
                    // The records are sorted and the update flags are reset before LoadRecords
                    // rebuilds the listbox from Records.
                    Parent.Parent.UserAccounts.Records.Sorter.SortRecords();
                    Parent.Parent.UserAccounts.UpdateRecord.ResetFlags(true);
                    LoadRecords();
                }
            } // End of ManageRecords inner class

            /// <summary>
            /// Inner class for Scroll Elements.
            /// </summary>
            public class ScrollElements
            {
                /// <summary>
                /// Reference back to the parent class.
                /// </summary>
                public UserAccountsCanvas Parent;

                /// <summary>
                /// Control Row 1.
                /// </summary>
                public FirstControlRow FirstRow;

                /// <summary>
                /// Control Row 2.
                /// </summary>
                public SecondControlRow SecondRow;

                /// <summary>
                /// Control Row 3.
                /// </summary>
                public ThirdControlRow ThirdRow;

                /// <summary>
                /// Constructor for ScrollElements inner class.
                /// </summary>
                /// <param name="PARENT">Reference to parent class MainWindow.UserAccountsCanvas.</param>
                public ScrollElements(UserAccountsCanvas PARENT)
                {
                    // Parent must be set before the rows are built, because
                    // InitializeCanvasControlRows reads its controls through Parent.Parent.
                    Parent = PARENT;
                    // Each row's RowVisibiliy setter dereferences its controls. The rows must
                    // therefore be filled here before MoveCanvas or
                    // AutoSetCanvasControlsVisibility is called.
                    this.InitializeCanvasControlRows();
                }

                /// <summary>
                /// Initializes the canvas control rows.
                /// </summary>
                private void InitializeCanvasControlRows()
                {
                    /////////////////////////////////////////
                    //
                    // Assigning FirstRow Controls
                    //
                    /////////////////////////////////////////
                    this.FirstRow = new FirstControlRow();
                    this.FirstRow.UserNames_label = Parent.Parent.UserAccountsCanvas_UserNames_label;
                    this.FirstRow.UserNames_listbox = Parent.Parent.UserAccountsCanvas_UserNames_listbox;
                    this.FirstRow.UserName_label = Parent.Parent.UserAccountsCanvas_UserName_label;
                    this.FirstRow.UserName_textbox = Parent.Parent.UserAccountsCanvas_UserName_textbox;

                    /////////////////////////////////////////
                    //
                    // Assigning SecondRow Controls
                    //
                    /////////////////////////////////////////
                    this.SecondRow = new SecondControlRow();
                    this.SecondRow.Administrator_checkbox = Parent.Parent.UserAccountsCanvas_Administrator_checkbox;
                    this.SecondRow.Owner_checkbox = Parent.Parent.UserAccountsCanvas_Owner_checkbox;
                    this.SecondRow.User_checkbox = Parent.Parent.UserAccountsCanvas_User_checkbox;

                    /////////////////////////////////////////
                    //
                    // Assigning ThirdRow Controls
                    //
                    /////////////////////////////////////////
                    this.ThirdRow = new ThirdControlRow();
                    this.ThirdRow.RecordIndicator_label = Parent.Parent.UserAccountsCanvas_RecordIndicator_label;
                    this.ThirdRow.Back_button = Parent.Parent.UserAccountsCanvas_Back_button;
                    this.ThirdRow.Forward_button = Parent.Parent.UserAccountsCanvas_Forward_button;
                }

                /// <summary>
                /// Method for actually Setting the Y position of the canvas.
                /// </summary>
                /// <param name="ScrollBarValue">Position value of the scroll bar.</param>
                public void MoveCanvas(double ScrollBarValue)
                {
                    // The top margin falls linearly as the scroll bar moves from 0 to 100. Example
                    // with a window Height of 300: Height - 190 is 110, and 213 - 110 is 103, so
                    // the top is 138 at value 0, 86.5 at 50 and 35 at 100. At a Height of 403 the
                    // bracket is 0 and the canvas does not move at all. Above that height the
                    // bracket goes negative and the canvas moves down as the value rises.
                    var canvasPos = 138 - (213 - (Parent.Parent.Height - 190)) * ScrollBarValue / 100;

                    // Only the top margin follows the scroll bar. The left offset of 187 and the
                    // other margins stay fixed.
                    Parent.Parent.UserAccounts_canvas.Margin = new Thickness(187, canvasPos, 0, 0);
                    this.AutoSetCanvasControlsVisibility(canvasPos);
                }

                /// <summary>
                /// Method for automatically setting the row visibilities of the controls in the canvas.
                /// </summary>
                /// <param name="CanvasPosition">Double value indicating the Y position of the canvas.</param>
                public void AutoSetCanvasControlsVisibility(double CanvasPosition)
                {
                    // 1st control row hidden, 2nd and 3rd rows visible.
                    if (CanvasPosition < 20 && CanvasPosition > (-40))
                    {
                        this.FirstRow.RowVisibiliy = System.Windows.Visibility.Collapsed;
                        this.SecondRow.RowVisibiliy = System.Windows.Visibility.Visible;
                        this.ThirdRow.RowVisibiliy = System.Windows.Visibility.Visible;
                    }
                    else if (CanvasPosition <= (-40) && CanvasPosition > (-80))     // 1st and 2nd control rows hidden, 3rd visible.
                    {
                        this.FirstRow.RowVisibiliy = System.Windows.Visibility.Collapsed;
                        this.SecondRow.RowVisibiliy = System.Windows.Visibility.Collapsed;
                        this.ThirdRow.RowVisibiliy = System.Windows.Visibility.Visible;
                    }
                    else if (CanvasPosition <= (-80))    // All control rows hidden.
                    {
                        this.FirstRow.RowVisibiliy = System.Windows.Visibility.Collapsed;
                        this.SecondRow.RowVisibiliy = System.Windows.Visibility.Collapsed;
                        this.ThirdRow.RowVisibiliy = System.Windows.Visibility.Collapsed;
                    }
                    else if (CanvasPosition >= 20)       // All control rows visible.
                    {
                        this.FirstRow.RowVisibiliy = System.Windows.Visibility.Visible;
                        this.SecondRow.RowVisibiliy = System.Windows.Visibility.Visible;
                        this.ThirdRow.RowVisibiliy = System.Windows.Visibility.Visible;
                    }
                }

                /// <summary>
                /// Inner class for First Control Row.
                /// </summary>
                public class FirstControlRow
                {
                    /// <summary>
                    /// Row Visibility setter/getter.
                    /// </summary>
                    private Visibility row_visibility;

                    /// <summary>
                    /// UserNames Label
                    /// </summary>
                    public Label UserNames_label;

                    /// <summary>
                    /// UserName Label
                    /// </summary>
                    public Label UserName_label;

                    /// <summary>
                    /// UserNames listbox.
                    /// </summary>
                    public ListBox UserNames_listbox;

                    /// <summary>
                    /// UserName TextBox.
                    /// </summary>
                    public TextBox UserName_textbox;

                    /// <summary>
                    /// Sets/gets the First Control Row Visibility.
                    /// </summary>
                    public Visibility RowVisibiliy
                    {
                        get
                        {
                            return this.row_visibility;
                        }

                        set
                        {
                            this.row_visibility = value;
                            // The whole row is compared against the first label's Visibility only.
                            // The backing field is always stored, but the four controls are
                            // written only when that label differs. If another control in the row
                            // was changed on its own, it is not brought back in line.
                            if (this.row_visibility != this.UserNames_label.Visibility)
                            {
                                this.UserNames_label.Visibility = this.row_visibility;
                                this.UserName_label.Visibility = this.row_visibility;
                                this.UserNames_listbox.Visibility = this.row_visibility;
                                this.UserName_textbox.Visibility = this.row_visibility;
                            }
                        }
                    }
                } // End of FirstControlRow inner class

                /// <summary>
                /// Inner class for Second Control Row.
                /// </summary>
                public class SecondControlRow
                {
                    /// <summary>
                    /// Row Visibility setter/getter.
                    /// </summary>
                    private Visibility row_visibility;

                    /// <summary>
                    /// Administrator Checkbox.
                    /// </summary>
                    public CheckBox Administrator_checkbox;

                    /// <summary>
                    /// Owner Checkbox.
                    /// </summary>
                    public CheckBox Owner_checkbox;

                    /// <summary>
                    /// User Checkbox.
                    /// </summary>
                    public CheckBox User_checkbox;

                    /// <summary>
                    /// Sets/gets the Second Control Row Visibility.
                    /// </summary>
                    public Visibility RowVisibiliy
                    {
                        get
                        {
                            return this.row_visibility;
                        }

                        set
                        {
                            this.row_visibility = value;
                            // The row state is read from the Administrator checkbox alone. If it
                            // already matches, Owner and User are not touched even when they
                            // differ.
                            if (this.row_visibility != this.Administrator_checkbox.Visibility)
                            {
                                this.Administrator_checkbox.Visibility = this.row_visibility;
                                this.Owner_checkbox.Visibility = this.row_visibility;
                                this.User_checkbox.Visibility = this.row_visibility;
                            }
                        }
                    }
                } // End of SecondControlRow inner class

                /// <summary>
                /// Inner class for Third Control Row.
                /// </summary>
                public class ThirdControlRow
                {
                    /// <summary>
                    /// Row Visibility setter/getter.
                    /// </summary>
                    /// <remarks>The third row contains the Back and Forward buttons, and the RecordIndicator
                    /// label. The visibility of those three controls is set according to the value the ScrollBar
                    /// is in.</remarks>
                    private Visibility row_visibility;

                    /// <summary>
                    /// Record Indicator label.
                    /// </summary>
                    public Label RecordIndicator_label;

                    /// <summary>
                    /// Back button.
                    /// </summary>
                    public Button Back_button;

                    /// <summary>
                    /// Forward button.
                    /// </summary>
                    public Button Forward_button;

                    /// <summary>
                    /// Row Visibility setter/getter.
                    /// </summary>
                    public Visibility RowVisibiliy
                    {
                        get
                        {
                            return this.row_visibility;
                        }

                        set
                        {
                            this.row_visibility = value;
                            // The record indicator label stands for the whole row. The Back and
                            // Forward buttons are only rewritten when that label's Visibility
                            // differs from the new value.
                            if (this.row_visibility != this.RecordIndicator_label.Visibility)
                            {
                                this.RecordIndicator_label.Visibility = this.row_visibility;
                                this.Back_button.Visibility = this.row_visibility;
                                this.Forward_button.Visibility = this.row_visibility;
                            }
                        }
                    }
                } // End of ThirdControlRow inner class
            } // End of ScrollElements inner class

            /// <summary>
            /// Inner class for LoginService.
            /// </summary>
            public partial class LoginService
            {
                /// <summary>
                /// Reference back to the parent class.
                /// </summary>
                public UserAccountsCanvas Parent;

                /// <summary>
                /// Reference to Login Screen class.
                /// </summary>
                public LoginScreenService LoginScreen;

                /// <summary>
                /// Constructor for LoginService inner class.
                /// </summary>
                /// <param name="ParentReference">Reference to parent class.</param>
                public LoginService(UserAccountsCanvas ParentReference)
                {
                    Parent = ParentReference;
                    // LoginScreenService receives this instance, so Parent is assigned first.
                    this.LoginScreen = new LoginScreenService(this);
                }

                /// <summary>
                /// Loads the user names into the combo box on the login screen.
                /// </summary>
                /// <param name="ComboBoxToLoad">Reference to combobox we are going to fill with user names.</param>
                public void LoadUserNames(ComboBox ComboBoxToLoad)
                {
                    // The old items are cleared first so the box is never filled twice.
                    ComboBoxToLoad.Items.Clear();

                    ComboBoxItem item;
                    foreach (var record in Parent.Records)
                    {
                        item = new ComboBoxItem();
                        item.Content = record.UserName;
                        ComboBoxToLoad.Items.Add(item);

                        // The default user is matched ignoring case. If several names match, the
                        // last match stays selected.
                        if (!string.IsNullOrEmpty(Parent.Parent.IntraUserSettings.DefaultUser) &&
                            string.Equals(Parent.Parent.IntraUserSettings.DefaultUser, record.UserName, StringComparison.OrdinalIgnoreCase))
                            ComboBoxToLoad.SelectedIndex = ComboBoxToLoad.Items.Count - 1;
                    }

                    // With no default user found, the first name is selected. An empty list leaves
                    // SelectedIndex at -1.
                    if (ComboBoxToLoad.Items.Count > 0 && ComboBoxToLoad.SelectedIndex < 0)
                        ComboBoxToLoad.SelectedIndex = 0;
                }

                /// <summary>
                /// Updates the amount of characters that have been typed so far, in the PasswordBox.
                /// </summary>
                /// <param name="PasswordBoxBeingMonitored">PasswordBox we are checking.</param>
                /// <param name="TextBlockBeingUpdated">TextBlock that displays the amount of characters that have been typed so far in the PasswordBox.</param>
                public void UpdateNumberOfCharactersTypedIndicator(PasswordBox PasswordBoxBeingMonitored, TextBlock TextBlockBeingUpdated)
                {
                    // Example: 7 characters shows "7/12" in red, and 15 shows "15/12" in black.
                    // The 12 matches the minimum length the login methods enforce.
                    int amount = PasswordBoxBeingMonitored.Password.Length;
                    TextBlockBeingUpdated.Text = amount.ToString() + "/12";

                    if (amount < 12)
                        TextBlockBeingUpdated.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    else
                        TextBlockBeingUpdated.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }

                /// <summary>
                /// Logs the user into the application.
                /// </summary>
                public void LoginToApp()
                {
                    // Temporarily disabling autosave so all further operations can 
                    // take consistent control over data fields.
                    Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = true;

                    // This cast needs a selected ComboBoxItem. With no selection, item is null and
                    // reading Content throws.
                    var item = (ComboBoxItem)Parent.Parent.LoginScreen_Username_combobox.SelectedItem;
                    string userName = item.Content.ToString();

                    // The checks run in this order: empty password, fewer than 12 characters, a
                    // save in progress, and only then authentication.
                    if (string.IsNullOrEmpty(Parent.Parent.LoginScreen_Password_passwordbox.Password))
                    {
                        this.IndicatePasswordFieldMustBePopulated();
                    }
                    else if (Parent.Parent.LoginScreen_Password_passwordbox.Password.Length < 12)
                    {
                        this.IndicatePasswordFieldValueMustBeTwelveOrMoreCharactersLong();
                    }
                    else if (Parent.Parent.DataManager.DataBeingSaved)     // Checking if Data is in the process of being saved.
                    {
                        Parent.Parent.IndicateDataBeingSavedInBackground();
                        Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = false;
                    }
                    else
                    {

                        // Authentication is tried only once every field check has passed and no
                        // save is running.
                        var authenticate = Parent.Parent.DataManager.UserAccounts.AuthenticateUser(userName,
                            Parent.Parent.LoginScreen_Password_passwordbox.Password);
                        if (authenticate == BusinessLogic.ManageData.ManageUserAccountsData.Authentication.UserNotAuthenticated)
                        {
                            this.IndicatePasswordInvalid();
                        }
                        else if (authenticate == BusinessLogic.ManageData.ManageUserAccountsData.Authentication.
                            MeansNotAvailableToAuthenticateUser)
                        {
                            // User cannot be authenticated on this workstation yet, so the initial login screen
                            // for a secondary user is shown. Save password typed into LoginScreen and pass it on
                            // to our next login screen.
                            Parent.Parent.SecondaryInitialLoginScreen_Password_passwordbox.Password =
                                Parent.Parent.LoginScreen_Password_passwordbox.Password;
                            LoginScreen.Show = LoginScreenType.InitialLoginScreenForSecondaryUser;
                        }
                        else
                        {
                            // The user who just logged in becomes the default selection the next
                            // time the login list is loaded.
                            Parent.Parent.IntraUserSettings.UpdateDefaultUserValue(userName);
                            LoginScreen.Show = LoginScreenType.None;
                            // The data is loaded before the passwords view is selected and before
                            // the roles are read from UserAccounts.Records.
                            Parent.Parent.LoadData();
                            Parent.Parent.Passwords.HideNoteSetting.RestoreButtonSetting();
                            Parent.Parent.DataBeingDisplayed = DisplayableData.Passwords;
                            Parent.Parent.AppNavigatorNodes.PasswordsNode.IsSelected = true;
                            Parent.Parent.UserDataDisplay.UserName = userName;
                            // The roles are read from the record found by userName, the same name
                            // that passed authentication.
                            Parent.Parent.UserDataDisplay.Roles = Parent.Parent.UserAccounts.Records.GetRecord(userName).GetRoles(true);

                            // Reenabling autosave.
                            Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = false;
                        }
                    }
                }

                /// <summary>
                /// Logic to login a secondary user- that is a user that has never initially logged into the application
                /// on the current workstation. This user will need to redefine their master password, and be assigned a new password
                /// encrypted local data file and intra-user settings file specific to their username on the current workstation.
                /// </summary>
                public void SecondaryUserInitialLoginToApp()
                {
                    // Autosave is switched off before any check, as in LoginToApp.
                    Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = true;

                    if (string.IsNullOrEmpty(Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text))
                    {
                        this.IndicateUserNameFieldMustBePopulated();
                    }
                    else if (string.IsNullOrEmpty(Parent.Parent.SecondaryInitialLoginScreen_Password_passwordbox.Password))
                    {
                        this.IndicateFirstPasswordFieldMustBePopulated();
                    }
                    else if (Parent.Parent.SecondaryInitialLoginScreen_Password_passwordbox.Password.Length < 12)
                    {
                        this.IndicateFirstPasswordFieldValueMustBeTwelveOrMoreCharactersLong();
                    }
                    else if (string.IsNullOrEmpty(Parent.Parent.SecondaryInitialLoginScreen_Password2_passwordbox.Password))
                    {
                        this.IndicateSecondPasswordFieldMustBePopulated();
                    }
                    else if (Parent.Parent.SecondaryInitialLoginScreen_Password_passwordbox.Password !=
                        Parent.Parent.SecondaryInitialLoginScreen_Password2_passwordbox.Password)
                    {
                        this.IndicateFirstAndSecondPasswordFieldValuesDoNotMatch();
                    }
                    else if (Parent.Parent.DataManager.DataBeingSaved)     // Checking if Data is in the process of being saved.
                    {
                        Parent.Parent.IndicateDataBeingSavedInBackground();
                        Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = false;
                    }
                    else
                    {
                        // The reminder dialog is shown before the login screen is hidden and
                        // before any data is written.
                        this.IndicateUserMustRememberPasswordToAccessData();
                        LoginScreen.Show = UserAccountsCanvas.LoginService.LoginScreenType.None;

                        // The account is looked up by the name in the text block. Its
                        // Administrator, Owner and Id values are copied into CurrentUser.
                        var item = Parent.Records.GetRecord(Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text);

                        // Set our current user data.

                        Parent.Parent.DataManager.CurrentUser.UserName = Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text;
                        // CurrentUser is fully filled in, including the new password, before
                        // EncryptInitialData and LoadData run.
                        Parent.Parent.DataManager.CurrentUser.Password = Parent.Parent.SecondaryInitialLoginScreen_Password_passwordbox.Password;
                        Parent.Parent.DataManager.CurrentUser.Administrator = item.Administrator;
                        Parent.Parent.DataManager.CurrentUser.Owner = item.Owner;
                        Parent.Parent.DataManager.CurrentUser.Id = item.Id;
                        Parent.Parent.DataManager.EncryptInitialData();

                        // As in LoginToApp, this user becomes the default login name.
                        Parent.Parent.IntraUserSettings.UpdateDefaultUserValue(Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text);
                        Parent.Parent.LoadData();
                        Parent.Parent.Passwords.HideNoteSetting.RestoreButtonSetting();
                        Parent.Parent.DataBeingDisplayed = DisplayableData.Passwords;
                        Parent.Parent.AppNavigatorNodes.PasswordsNode.IsSelected = true;
                        Parent.Parent.UserDataDisplay.UserName = Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text;
                        Parent.Parent.UserDataDisplay.Roles = Parent.Parent.UserAccounts.Records.GetRecord(Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text).GetRoles(true);

                        // Reenabling autosave.
                        Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = false;
                    }
                }
            } // End of LoginService inner class
        } // End of UserAccountsCanvas inner class
    } // End of MainWindow class
} // End of DC_Password_Saver namespace
