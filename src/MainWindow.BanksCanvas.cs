using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Shell;
using Microsoft.Win32;
using System.Xml.Schema;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        public partial class BanksCanvas
        {
            #region Methods

            public void AutoPositionScrollBarThumb()
            {
                // This method auto-positions the scroll bar thumb.
                // It assumes the ScrollBar min and max values are 0 and 100, respectively.
                // The thumb size is set to a minimal number, so max scrollbar value moves canvas far.
                // Auto-position can apply to these situations: 
                //      - tab changes
                //      - window size is changed
                try
                {
                    // This is the inverse of the MoveCanvas formula, so the thumb follows the
                    // margin the canvas already has. Example: at Height 400 the divisor is 151,
                    // and a top margin of 63.5 gives (139 - 63.5) * 100 / 151 = 50. At Height 551
                    // the divisor is zero and the quotient is not finite; any exception from the
                    // assignment is swallowed and Value keeps its old setting.
                    Parent.MainVertical_scrollbar.Value = ((139.0 - Parent.Banks_canvas.Margin.Top) * 100.0) / (213.0 - (Parent.Height - 338));
                }
                catch
                {
                    // ignore exceptions
                }
            }
            /// <summary>
            /// Toggles only between Visible and Collapsed, and only when the state has to change; a
            /// scrollbar set to Hidden elsewhere is left alone.
            /// </summary>
            public void AutoHideScrollBar(double WindowHeight)
            {
                if (WindowHeight >= 548.0 && Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    Parent.MainVertical_scrollbar.Visibility = Visibility.Collapsed;
                }
                else if (WindowHeight < 548.0 && Parent.MainVertical_scrollbar.Visibility == Visibility.Collapsed)
                {
                    Parent.MainVertical_scrollbar.Visibility = Visibility.Visible;
                }
            }
            public void AdjustScrollBarThumbSize()
            {
                // This method adjusts the size of the scrollbar thumb.
                // In the real world, this could be valuable to indicate a scrolling-distance and/or the amout of content.
                // This calculation assumes min and max vertical scrollbar value are 0 and 100, respectively.
                double availableSpace = Parent.Height - 138 - 240;
                double totalHypotheticalCanvasMove = 143;
                try
                {
                    // Sets the thumb size from the height left over after 378 fixed units.
                    // Example: at Height 450 the space is 72, giving 500 * 72 / 143, about 251.7.
                    // Below Height 378 the result is negative; any exception from the assignment
                    // is swallowed and the size stays as it was.
                    Parent.MainVertical_scrollbar.ViewportSize = (500 * availableSpace) / totalHypotheticalCanvasMove;
                }
                catch
                {
                    // ignore exceptions
                }
            }
            public void MoveCanvasViaMouseWheelInput(MouseWheelEventArgs e)
            {
                // The wheel is ignored while the scrollbar is collapsed, which AutoHideScrollBar
                // does when given a height of 548 or more.
                if (Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    if (e.Delta > 0)
                    {
                        // subtracting 10 to account for floating point issue
                        try
                        {
                            // Wheel up asks for the value of a top margin 10 larger, which moves
                            // the canvas back toward its starting position.
                            Parent.MainVertical_scrollbar.Value = ((138.0 - (Parent.Banks_canvas.Margin.Top + 10.0)) * 100.0) / (213.0 - (Parent.Height - 335.0));
                        }
                        catch
                        {
                            return; // use return (canvas is drawn so far up that a scrollbar value setting exceeded max or min)
                        }
                    }
                    else
                    {
                        // adding 10 to account for floating point issue
                        try
                        {
                            // Wheel down asks for a top margin 10 smaller, scrolling the canvas
                            // further up.
                            Parent.MainVertical_scrollbar.Value = ((138.0 - (Parent.Banks_canvas.Margin.Top - 10.0)) * 100.0) / (213.0 - (Parent.Height - 335.0));
                        }
                        catch
                        {
                            return; // use return (canvas is drawn so far up that a scrollbar value setting exceeded max or min)
                        }
                    }
                    // Value is read back from the ScrollBar rather than recomputed, so the canvas
                    // moves to whatever value the ScrollBar actually holds.
                    Scroller.MoveCanvas(Parent.MainVertical_scrollbar.Value);
                }
            }
            #endregion

            #region Control Row Elements

            /// <summary>
            /// Tracks, for each Banks field, whether it holds the user's focus and whether its text
            /// was edited. The TextHasChanged setters can only raise a flag: assigning false, or
            /// the value already held, changes nothing. Only ResetFlags lowers the text-changed
            /// flags.
            /// </summary>
            public class UpdateRecordService
            {
                public BanksCanvas Parent;
                public UpdateRecordService(BanksCanvas ParentReference)
                {
                    Parent = ParentReference;
                }

                #region Flags

                public bool NameFieldHasFocus = false;
                public bool RoutingNumberFieldHasFocus = false;
                public bool AccountNumberFieldHasFocus = false;
                public bool PINFieldHasFocus = false;
                public bool NoteFieldHasFocus = false;

                private bool name_field_text_has_changed = false;
                private bool routing_number_field_text_has_changed = false;
                private bool account_number_field_text_has_changed = false;
                private bool pin_field_text_has_changed = false;
                private bool note_field_text_has_changed = false;

                #endregion

                #region Methods

                /// <summary>
                /// All ten flags drop together. Because the focus flags drop too, text assigned
                /// afterwards cannot count as a user edit until a field is marked focused again.
                /// </summary>
                public void ResetFlags(bool SetFocusOnListBox)
                {
                    // reset flags

                    NameFieldHasFocus 
                        = RoutingNumberFieldHasFocus 
                        = AccountNumberFieldHasFocus
                        = PINFieldHasFocus
                        = NoteFieldHasFocus
                        = name_field_text_has_changed
                        = routing_number_field_text_has_changed 
                        = account_number_field_text_has_changed
                        = pin_field_text_has_changed
                        = note_field_text_has_changed
                        = false;

                    // set program focus on the names listbox
                    if (SetFocusOnListBox)
                        Parent.Parent.BanksCanvas_Names_listbox.Focus();
                }
                #endregion

                #region Properties

                public bool NameFieldTextHasChanged
                {
                    get { return name_field_text_has_changed; }
                    set
                    {
                        if (name_field_text_has_changed != value)
                        {
                            // An edit only counts when this field holds the user's focus, no
                            // record is being added and the list has at least one record. Text set
                            // by code after ClearControls fails the focus test. The first
                            // qualifying change puts the canvas into update mode and disables the
                            // controls for updating.
                            if (NameFieldHasFocus)
                                if (value != false)
                                    if (Parent.RecordsManager.RecordBeingAdded == false)
                                        if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count > 0)
                                        {
                                            Parent.RecordsManager.RecordBeingUpdated = true;
                                            Parent.DisableControlsForUpdatingRecord = true;
                                            name_field_text_has_changed = value;
                                        }
                        }
                    }
                }
                public bool RoutingNumberFieldTextHasChanged
                {
                    get { return routing_number_field_text_has_changed; }
                    set
                    {
                        if (routing_number_field_text_has_changed != value)
                        {
                            if (RoutingNumberFieldHasFocus)
                                if (value != false)
                                    if (Parent.RecordsManager.RecordBeingAdded == false)
                                        if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count > 0)
                                        {
                                            Parent.RecordsManager.RecordBeingUpdated = true;
                                            Parent.DisableControlsForUpdatingRecord = true;
                                            routing_number_field_text_has_changed = value;
                                        }
                        }
                    }
                }
                public bool AccountNumberFieldTextHasChanged
                {
                    get { return account_number_field_text_has_changed; }
                    set
                    {
                        if (account_number_field_text_has_changed != value)
                        {
                            if (AccountNumberFieldHasFocus)
                                if (value != false)
                                    if (Parent.RecordsManager.RecordBeingAdded == false)
                                        if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count > 0)
                                        {
                                            Parent.RecordsManager.RecordBeingUpdated = true;
                                            Parent.DisableControlsForUpdatingRecord = true;
                                            account_number_field_text_has_changed = value;
                                        }
                        }
                    }
                }
                public bool PINFieldTextHasChanged
                {
                    get { return pin_field_text_has_changed; }
                    set
                    {
                        if (pin_field_text_has_changed != value)
                        {
                            if (PINFieldHasFocus)
                                if (value != false)
                                    if (Parent.RecordsManager.RecordBeingAdded == false)
                                        if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count > 0)
                                        {
                                            Parent.RecordsManager.RecordBeingUpdated = true;
                                            Parent.DisableControlsForUpdatingRecord = true;
                                            pin_field_text_has_changed = value;
                                        }
                        }
                    }
                }
                public bool NoteFieldTextHasChanged
                {
                    get { return note_field_text_has_changed; }
                    set
                    {
                        if (note_field_text_has_changed != value)
                        {
                            if (NoteFieldHasFocus)
                                if (value != false)
                                    if (Parent.RecordsManager.RecordBeingAdded == false)
                                        if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count > 0)
                                        {
                                            Parent.RecordsManager.RecordBeingUpdated = true;
                                            Parent.DisableControlsForUpdatingRecord = true;
                                            note_field_text_has_changed = value;
                                        }
                        }
                    }
                }
                #endregion
            }
            /// <summary>
            /// Holds the add, update and delete state of the Banks canvas and moves data between
            /// Records and the controls. List item i always stands for Records[i].
            /// </summary>
            public class ManageRecords
            {
                public BanksCanvas Parent;

                #region Flags

                public bool RecordBeingAdded = false;
                public bool RecordBeingUpdated = false;
                public bool RecordBeingDeleted = false;
                /// <summary>
                /// Raised only while Add inserts the new item into the list and selects it.
                /// </summary>
                public bool RecordJustAdded = false;

                #endregion

                #region Fields

                private bool display_pin_value = false;
                private bool hide_note_value = false;
                #endregion

                public ManageRecords(BanksCanvas PARENT)
                {
                    Parent = PARENT;
                }

                #region CRUD

                /// <summary>
                /// Validates the name, appends a new record to Records and to the list, and selects
                /// it. On false nothing is stored and RecordBeingAdded is left unchanged, so the
                /// user remains in add mode.
                /// </summary>
                public bool Add()
                {
                    BusinessLogic.BankInfo record = new BusinessLogic.BankInfo(Parent.Records);

                    // A null Text becomes empty, and trimming turns a whitespace-only name into an
                    // empty one, which the empty-name check below rejects. Because names are
                    // trimmed, " abc " and "abc" become the same name.
                    string new_record_name = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksCanvas_Name_textbox.Text).Trim();

                    // The duplicate check runs first and compares case-insensitively, so "abc"
                    // clashes with an existing "ABC". An empty name only reaches the next check
                    // when no record already has an empty name.
                    if (CheckIfRecordAlreadyExistsWithName(new_record_name))
                    {
                        IndicateRecordWithNameAlreadyExists();

                        // returning false stops the add to records collection & user interface control of user's entered values
                        return false;
                    }

                    // Do not let an invalid new record entry to be recorded.

                    if (string.IsNullOrEmpty(new_record_name))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();

                        // returning false stops the add to records collection & user interface control of entered values
                        return false;
                    }

                    // proceed to update Record with values entered, then add updated Record to Records

                    record.Name = new_record_name;

                    record.RoutingNumber = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksCanvas_RoutingNumber_textbox.Text).Trim();

                    // using ActualText Property of LabelTextBox
                    record.PIN = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksPINTextBox.ActualText).Trim();

                    record.AccountNumber = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksCanvas_AccountNumber_textbox.Text).Trim();

                    // using ActualText Property of LabelTextBox
                    record.Note = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksNoteTextBox.ActualText).Trim();


                    // time of update is the DateTime only when the Records Collection is changed, NOT merely when an encrypted value used as a NEW input to file had a value change or a crippling exception happened
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    record.DataHasBeenChanged = true;
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    // set data save indicator
                    Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                    // add the Record to Records collection
                    Parent.Records.Add(record);

                    // turn off the record-to-add flag
                    RecordBeingAdded = false;

                    // flag restrains a certain event from doing its thing when silenced
                    RecordJustAdded = true;

                    // add the new record (item) to the BanksCanvas_Names_listbox (names shown on the user interface) & assign the list box's content as the name property of the record
                    ListBoxItem item = new ListBoxItem();
                    item.Content = new_record_name;
                    // List item i must always stand for Records[i]. The record was appended to
                    // Records, so its name is appended here and both share the last index. The
                    // list stays in insertion order until LoadRecords sorts and rebuilds it.
                    Parent.Parent.BanksCanvas_Names_listbox.Items.Add(item);

                    // the newly added item becomes the currently selected item in the list box
                    Parent.Records.CurrentIndex = Parent.Parent.BanksCanvas_Names_listbox.SelectedIndex = Parent.Parent.BanksCanvas_Names_listbox.Items.Count - 1;

                    // update Current Record Index field
                    Parent.UpdateCurrentRecordNumberIndicator(Parent.Parent.BanksCanvas_Names_listbox.SelectedIndex);

                    // flag restrains a certain event from doing its thing when silenced
                    RecordJustAdded = false;

                    // returning true allows the add to records collection & user interface control of entered values
                    return true;
                }
                
                /// <summary>
                /// True when any record's Name equals Name under ordinal, case-insensitive
                /// comparison; an empty Records gives false.
                /// </summary>
                private bool CheckIfRecordAlreadyExistsWithName(string Name)
                {
                    #region Check To Make Sure Duplicate Name Record Does Not Exist In Records Collection

                    bool record_already_exists_with_proposed_name = false;
                    foreach (BusinessLogic.BankInfo record in Parent.Records)
                        if (string.Equals(record.Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            record_already_exists_with_proposed_name = true;
                            break; // preferrable to setting loop counter to Records.Count in the for loop's end-of-iterator condition - which could otherwise be considered a questionable "side effect", and perhaps less simple to logically interpret in code
                        }

                    #endregion

                    return record_already_exists_with_proposed_name;
                }
                /// <summary>
                /// Same check, but skipping the record at ItemListPositionToIgnore, so a record can
                /// keep its own name or change only its case. Example: renaming "abc" to "ABC" at
                /// that position passes. A position outside 0..Count-1 skips nothing.
                /// </summary>
                private bool CheckIfRecordAlreadyExistsWithName(string Name, int ItemListPositionToIgnore)
                {
                    #region Check To Make Sure Duplicate Name Record Does Not Exist In Records Collection

                    bool record_already_exists_with_proposed_name = false;

                    for (int i = 0; i <= Parent.Records.Count - 1; i++)
                    {
                        if (i == ItemListPositionToIgnore)
                            continue;

                        else if (string.Equals(Parent.Records[i].Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            record_already_exists_with_proposed_name = true;
                            break; // preferrable to setting loop counter to Records.Count in the for loop's end-of-iterator condition - which could otherwise be considered a questionable "side effect", and perhaps less simple to logically interpret in code
                        }
                    }

                    #endregion

                    return record_already_exists_with_proposed_name;
                }
                private void IndicateRecordWithNameAlreadyExists()
                {
                    CustomMessageBox dialog = new CustomMessageBox()
                    {
                        Owner = Parent.Parent,
                        Message = "A record already exists with the Name you are trying to assign to the new record you are creating. Please assign another Name to your record, or press the Esc key to undo creating your new record, after you close this dialog.",
                        Caption = "Record Already Exists With Name",
                        Buttons = CustomMessageBox.MessageBoxButton.OK,
                        Image = CustomMessageBox.MessageBoxImage.Warning,
                        WideWindow = true
                    };

                    dialog.ShowDialog();
                }
                private void IndicateAtLeastNameFieldMustBePopulated()
                {
                    CustomMessageBox dialog = new CustomMessageBox()
                    {
                        Owner = Parent.Parent,
                        Message = "For your record to be valid, you must assign a value to its Name field.",
                        Caption = "Must Assign Value To Name Field",
                        Buttons = CustomMessageBox.MessageBoxButton.OK,
                        Image = CustomMessageBox.MessageBoxImage.Warning
                    };

                    dialog.ShowDialog();
                }
                public bool Update()
                {
                    // CurrentIndex must point at the record being shown, since the list item at
                    // the same index is renamed below.
                    BusinessLogic.BankInfo record = Parent.Records.GetRecord(Parent.Records.CurrentIndex);

                    string update_record_name = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksCanvas_Name_textbox.Text).Trim();

                    if (CheckIfRecordAlreadyExistsWithName(update_record_name, Parent.Records.CurrentIndex))
                    {
                        IndicateRecordWithNameAlreadyExists();

                        // returning false stops the add to records collection & user interface control of user's entered values
                        return false;
                    }
                    // do not let an invalid record entry be recorded

                    if (string.IsNullOrEmpty(update_record_name))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();

                        // returning false stops the add to records collection & user interface control of entered values
                        return false;
                    }
                    record.Name = update_record_name;

                    record.RoutingNumber = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksCanvas_RoutingNumber_textbox.Text).Trim();

                    // using ActualText Property of LabelTextBox
                    record.PIN = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksPINTextBox.ActualText).Trim();

                    record.AccountNumber = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksCanvas_AccountNumber_textbox.Text).Trim();

                    // using ActualText Property of LabelTextBox
                    record.Note = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.BanksNoteTextBox.ActualText).Trim();

                    // time of update is the DateTime only when the Records Collection is changed, NOT merely when an encrypted value used as a NEW input to file had a value change or a crippling exception happened
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    record.DataHasBeenChanged = true;
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;
                    // update the list box item (Record.Name property)
                    ListBoxItem item = (ListBoxItem)Parent.Parent.BanksCanvas_Names_listbox.Items[Parent.Records.CurrentIndex];
                    // Only the item's text changes; the list is not re-sorted, so positions in
                    // Records and in the list still line up.
                    item.Content = update_record_name;

                    // set data save indicator
                    Parent.Records.DataHasBeenChanged = true;
                    Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                    // returning true allows the update to records collection & user interface control of entered values
                    return true;
                }
                #endregion

                #region Display

                /// <summary>
                /// When GetRecord yields null, nothing is displayed and the controls keep their
                /// contents.
                /// </summary>
                public void MoveToRecord(int RecordIndex)
                {
                    BusinessLogic.BankInfo record = Parent.Records.GetRecord(RecordIndex); // Records does do index validation on itself

                    if (record != null) // record found
                        DisplayRecord(record);
                }

                /// <summary>
                /// Display a single Record
                /// </summary>
                /// <param name="Record"></param>
                public void DisplayRecord(BusinessLogic.BankInfo Record)
                {
                    // clear screen
                    ClearControls();

                    // ClearControls above lowers the focus flags first, so the text assigned here
                    // cannot pass the focus test in the TextHasChanged setters and put the record
                    // into update mode.
                    Parent.Parent.BanksCanvas_Name_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Name);

                    Parent.Parent.BanksCanvas_RoutingNumber_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.RoutingNumber);

                    Parent.Parent.BanksPINTextBox.ActualText = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.PIN);

                    Parent.Parent.BanksCanvas_AccountNumber_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.AccountNumber);

                    Parent.Parent.BanksNoteTextBox.ActualText = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Note);
                }
                #endregion

                #region Controls

                public void ClearControls()
                {
                    // when not performing specific search, all controls are cleared
                    Parent.UpdateRecord.ResetFlags(false);
                    // ResetFlags(false) runs before the text is cleared, so clearing cannot count
                    // as a user edit, and focus is not moved to the list.
                    Parent.Parent.BanksCanvas_Name_textbox.Text = "";
                    Parent.Parent.BanksCanvas_RoutingNumber_textbox.Text = "";
                    Parent.Parent.BanksCanvas_AccountNumber_textbox.Text = "";
                    Parent.Parent.BanksPINTextBox.ActualText = "";
                    Parent.Parent.BanksNoteTextBox.ActualText = "";
                }
                #endregion

                #region Bulk Records Operations

                /// <summary>
                /// Rebuilds the list from Records. Records are sorted before the items are added,
                /// so list item i matches Records[i]. With no records, the controls are disabled
                /// and cleared and nothing is selected.
                /// </summary>
                public void LoadRecords()
                {
                    // by default, when not performing specific search, all controls are cleared
                    ClearControls();
                    Parent.Parent.BanksCanvas_Names_listbox.Items.Clear();

                    if (Parent.Records.Count == 0)
                    {
                        Parent.DisableAndClearControls(true);
                        Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        Parent.EnableControls();

                        // reset record-specific state
                        RecordBeingAdded = RecordBeingUpdated = false;

                        //show the user the sorted data
                        Parent.Records.Sorter.SortRecords();

                        // Freshly loaded records start out unchanged, so only later edits mark
                        // them.
                        Parent.Records.ResetDataHasChangedFlagInRecordsAndCollection();

                        // refresh the names shown on the user interface
                        ListBoxItem item;
                        foreach (BusinessLogic.BankInfo Record in Parent.Records)
                        {
                            item = new ListBoxItem();
                            item.Content = Record.Name;
                            Parent.Parent.BanksCanvas_Names_listbox.Items.Add(item);
                        }
                        Parent.Parent.BanksCanvas_Names_listbox.SelectedIndex = 0; // cause the first Record to be shown
                    }
                }
                /// <summary>
                /// Saves whichever of add or update is in progress; with neither in progress it
                /// returns true. On failure the flags stay set, so the user stays in add or update
                /// mode to correct the entry.
                /// </summary>
                public bool SaveCurrentRecord(bool SetFocusOnListBox)
                {
                    bool successful_wrap_up = true;
                    if (RecordBeingAdded)
                    {
                        if (Add())
                        {
                            Parent.DisableControlsForAddingRecord = false;
                            // The focused control does not gain focus again after a save, so its
                            // focus flag is set here from the keyboard focus. Without this,
                            // further typing in that field would not start an update.
                            ResetCurrentControlHasFocusFlag(); // various conditions call for setting a record to be dirty, even if no actual change has been made - and even if it is never saved
                        }
                        else
                            successful_wrap_up = false;
                    }
                    else if (RecordBeingUpdated)
                    {
                        if (Update())
                        {
                            Parent.DisableControlsForUpdatingRecord = false;

                            RecordBeingUpdated = false;

                            Parent.UpdateRecord.ResetFlags(SetFocusOnListBox);

                            ResetCurrentControlHasFocusFlag(); // various conditions call for setting a record to be dirty, even if no actual change has been made - and even if it is never saved
                        }
                        else
                            successful_wrap_up = false;
                    }
                    return successful_wrap_up;
                }
                /// <summary>
                /// Cancels an add or update in progress: the controls are cleared and the record at
                /// CurrentIndex is shown again. With neither in progress, nothing happens.
                /// </summary>
                public void ClearCurrentRecord()
                {
                    if (RecordBeingAdded)
                    {
                        Parent.DisableControlsForAddingRecord = false;
                    }
                    else if (RecordBeingUpdated)
                    {
                        Parent.DisableControlsForUpdatingRecord = false;
                        Parent.UpdateRecord.ResetFlags(true);
                    }

                    // The mode flags are read here and only lowered at the end, after the
                    // redisplay. When an add is cancelled, CurrentIndex still points at the record
                    // shown before the add started.
                    if (RecordBeingAdded || RecordBeingUpdated)
                    {
                        ClearControls();

                        // redisplay the current record
                        if (Parent.Records.Count > 0)
                            DisplayRecord(Parent.Records[Parent.Records.CurrentIndex]);

                        // set program focus on the names listbox
                        Parent.Parent.BanksCanvas_Names_listbox.Focus();

                        RecordBeingAdded = false;
                        RecordBeingUpdated = false;

                        ResetCurrentControlHasFocusFlag(); // various conditions call for setting a record to be dirty, even if no actual change has been made - and even if it is never saved
                    }
                }
                /// <summary>
                /// Re-arms the focus flag for whichever Banks field has keyboard focus, matched by
                /// element Name. If focus is elsewhere, or not on a FrameworkElement, no flag
                /// changes.
                /// </summary>
                private void ResetCurrentControlHasFocusFlag()
                {
                    // check to see if current "Save" operation occured when a control had focus
                    IInputElement focusedControl = Keyboard.FocusedElement;

                    FrameworkElement focused_control_element = focusedControl as FrameworkElement;
                    if (focused_control_element == null) return;

                    if (focused_control_element.Name == Parent.Parent.BanksCanvas_Name_textbox.Name) // Name field
                    {
                        Parent.UpdateRecord.NameFieldHasFocus = true;
                    }
                    else if (focused_control_element.Name == Parent.Parent.BanksCanvas_RoutingNumber_textbox.Name) // number field
                    {
                        Parent.UpdateRecord.RoutingNumberFieldHasFocus = true;
                    }
                    else if (focused_control_element.Name == Parent.Parent.BanksCanvas_AccountNumber_textbox.Name) // Account Number field
                    {
                        Parent.UpdateRecord.AccountNumberFieldHasFocus = true;
                    }
                    else if (focused_control_element.Name == Parent.Parent.BanksCanvas_PIN_textbox.Name) // PIN field
                    {
                        Parent.UpdateRecord.PINFieldHasFocus = true;
                    }
                    else if (focused_control_element.Name == Parent.Parent.BanksNoteTextBox.TextBoxControl.Name) // Note field
                    {
                        Parent.UpdateRecord.NoteFieldHasFocus = true;
                    }
                }
                /// <summary>
                /// Returns true only when an add or update is in progress, after the user has
                /// closed the notice.
                /// </summary>
                public bool NotifyUserIfRecordIsBeingAddedOrModified()
                {
                    bool notification_given = false;

                    if (RecordBeingAdded || RecordBeingUpdated)
                    {
                        CustomMessageBox dialog = new CustomMessageBox()
                        {
                            Owner = Parent.Parent,
                            Message = "Your current Bank record is being added or modified. Please complete the operation before trying to exit the Banks section of the application, or leave the application entirely.\n\nNote: you may alternately press the Esc key after you have exited this dialog, to exit the record addition / modification you are making.",
                            Caption = "Record being Added or Modified",
                            Buttons = CustomMessageBox.MessageBoxButton.OK,
                            Image = CustomMessageBox.MessageBoxImage.Information
                        };

                        dialog.ShowDialog();

                        notification_given = true;
                    }

                    return notification_given;
                }
                public bool DeleteCurrentRecord()
                {
                    bool successful_wrap_up = false;
                    // raise deleting record flag

                    RecordBeingDeleted = true;
                    // RecordBeingDeleted stays raised through the prompt and the removal, and is
                    // lowered on both the Yes and the No path. After removing the record, the list
                    // item is removed at the same CurrentIndex, which relies on CurrentIndex not
                    // having moved.
                    if (DeleteRecordMessagePrompt() == CustomMessageBox.Selection.Yes)
                    {
                        // remove record
                        Parent.Records.RemoveAt(Parent.Records.CurrentIndex);

                        // time of update is the DateTime only when the Records Collection is changed, NOT merely when an encrypted value used as a NEW input to file had a value change or a crippling exception happened
                        Parent.Records.DateTimeOfUpdate = DateTime.Now;

                        // update Records collection's DataHasBeenChanged flag
                        Parent.Records.DataHasBeenChanged = true;

                        // set data save indicator
                        Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                        // update list box index & display
                        Parent.Parent.BanksCanvas_Names_listbox.Items.RemoveAt(Parent.Records.CurrentIndex);

                        // clear Record display when Records empty
                        if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count > 0)
                        {
                            // changing the Index events takes care of displaying next/previous Record
                        }
                        else
                        {
                            // set all controls to empty.
                            Parent.DisableAndClearControls(true);
                            Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                        }

                        // If an item still sits at the deleted position, that next record is
                        // selected; otherwise the last item is, and CurrentIndex follows. Example:
                        // with three records, deleting index 0 selects the new index 0, and
                        // deleting index 2 selects index 1. With no items left, neither branch
                        // runs.
                        if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count - 1 >= Parent.Records.CurrentIndex)
                            Parent.Parent.BanksCanvas_Names_listbox.SelectedIndex = Parent.Records.CurrentIndex;
                        else if (Parent.Parent.BanksCanvas_Names_listbox.Items.Count > 0)
                            Parent.Parent.BanksCanvas_Names_listbox.SelectedIndex =  Parent.Records.CurrentIndex = Parent.Parent.BanksCanvas_Names_listbox.Items.Count - 1;

                        RecordBeingDeleted = false;
                        successful_wrap_up = true;

                        return successful_wrap_up;
                    }

                    RecordBeingDeleted = false;
                    return successful_wrap_up;
                }
                /// <summary>
                /// Any selection other than Yes leaves the record in place.
                /// </summary>
                private CustomMessageBox.Selection DeleteRecordMessagePrompt()
                {
                    CustomMessageBox dialog = new CustomMessageBox()
                    {
                        Owner = Parent.Parent,
                        Message = "Are you sure you would like to delete this record?",
                        Caption = "Delete Record",
                        Buttons = CustomMessageBox.MessageBoxButton.YesNo,
                        Image = CustomMessageBox.MessageBoxImage.Warning
                    };

                    dialog.ShowDialog();
                    return dialog.SelectionResult;
                }
                /// <summary>
                /// Sorts, lowers all edit flags with focus going to the list, then rebuilds the
                /// list so item positions again match Records. LoadRecords sorts once more.
                /// </summary>
                public void SortRecords()
                {
                    #region Switch Collection Being Viewed & Call Method To Cause User Interface Update

                    // Must operate against the active tab collection

                    Parent.Parent.Banks.Records.Sorter.SortRecords();

                    // this isn't necessary for character-wise sort, but is for row-wise sort.
                    Parent.Parent.Banks.UpdateRecord.ResetFlags(true);

                    // refresh the user interface from the records
                    LoadRecords();

                    #endregion
                }


                #endregion
                #region Properties

                public bool DisplayPINValue
                {
                    get { return display_pin_value; }
                    set
                    {
                        display_pin_value = value;
                        // Changing HideTextValue can change the text in the box, so while the box
                        // has focus the caret is saved before the switch and put back after it.
                        int pin_caret_position = 0;

                        // archive the text-changed flag, so the value change alone doesn't set it
                        bool pin_field_text_has_changed = Parent.Parent.Banks.UpdateRecord.PINFieldTextHasChanged;
                        // With no prior edit, the focus flag is lowered before HideTextValue
                        // changes, so a text change caused by the switch cannot pass the focus
                        // test and start an update. Assigning false to PINFieldTextHasChanged
                        // itself does nothing; only PINFieldHasFocus actually changes. If an edit
                        // was already made, both flags are left as they are.
                        if (!pin_field_text_has_changed) // the flag was false
                            Parent.Parent.Banks.UpdateRecord.PINFieldHasFocus = Parent.Parent.Banks.UpdateRecord.PINFieldTextHasChanged = false;

                        // keep track of caret position
                        if (Parent.Parent.BanksPINTextBox.TextBoxControl.IsFocused)
                            pin_caret_position = Parent.Parent.BanksPINTextBox.TextBoxControl.SelectionStart;

                        // actual value of the PIN field calculations
                        Parent.Parent.BanksPINTextBox.HideTextValue = !value; // remember the values are opposteds.  invert the value of the passed parameter.

                        // re-set caret position
                        if (Parent.Parent.BanksPINTextBox.TextBoxControl.IsFocused)
                        {
                            // Focus is re-armed only while the PIN box still has keyboard focus,
                            // so later typing there is again seen as an edit.
                            Parent.Parent.Banks.UpdateRecord.PINFieldHasFocus = true;
                            Parent.Parent.BanksPINTextBox.TextBoxControl.SelectionStart = pin_caret_position;
                        }
                        // restore the flag to its former value
                        Parent.Parent.Banks.UpdateRecord.PINFieldTextHasChanged = pin_field_text_has_changed;
                    }
                }
                public bool HideNoteValue
                {
                    get { return hide_note_value; }
                    set
                    {
                        // Unlike DisplayPINValue, this value already means hide and is handed to
                        // HideTextValue without inverting.
                        hide_note_value = value;
                        int note_caret_position = 0;

                        // archive the text-changed flag, so the value change alone doesn't set it
                        bool note_text_has_changed = Parent.Parent.Banks.UpdateRecord.NoteFieldTextHasChanged;
                        // Same guard as for the PIN: without a prior edit, only the Note focus
                        // flag is lowered, so the HideTextValue switch cannot count as an edit.
                        if (!note_text_has_changed) // the flag was false
                            Parent.Parent.Banks.UpdateRecord.NoteFieldHasFocus = Parent.Parent.Banks.UpdateRecord.NoteFieldTextHasChanged = false;

                        // keep track of caret position
                        if (Parent.Parent.BanksNoteTextBox.TextBoxControl.IsFocused)
                            note_caret_position = Parent.Parent.BanksNoteTextBox.TextBoxControl.SelectionStart;

                        // actual value of the Note field calculations
                        Parent.Parent.BanksNoteTextBox.HideTextValue = hide_note_value;

                        // re-set caret position
                        if (Parent.Parent.BanksNoteTextBox.TextBoxControl.IsFocused)
                        {
                            Parent.Parent.Banks.UpdateRecord.NoteFieldHasFocus = true;
                            Parent.Parent.BanksNoteTextBox.TextBoxControl.SelectionStart = note_caret_position;
                        }

                        // restore the flag to its former value
                        Parent.Parent.Banks.UpdateRecord.NoteFieldTextHasChanged = note_text_has_changed;
                    }
                }
                /// <summary>
                /// Edits ActualText directly at the caret. With Insert not toggled, the selection
                /// is removed and the input inserted; with Insert toggled, OverwriteActualText
                /// replaces the text. In both cases the caret ends after the input with no
                /// selection: caret 3 and input "ab" leave it at 5.
                /// </summary>
                public void NotePreviewTextInput(string InputText)
                {
                    int caret_position = Parent.Parent.BanksNoteTextBox.TextBoxControl.SelectionStart;

                    // To implement insert/overwrite functionality.

                    if (!Keyboard.IsKeyToggled(Key.Insert)) // inserting
                    {
                        string tempstr = BusinessLogic.StringFunctions.DeleteSelectedTextInString(Parent.Parent.BanksNoteTextBox.ActualText, caret_position, Parent.Parent.BanksNoteTextBox.TextBoxControl.SelectionLength);

                        Parent.Parent.BanksNoteTextBox.ActualText = tempstr.Insert(caret_position, InputText); // do not use char literal, it's build emphasizes first character in string only
                    }
                    else // overwriting
                        Parent.Parent.BanksNoteTextBox.OverwriteActualText(InputText, caret_position, Parent.Parent.BanksNoteTextBox.TextBoxControl.SelectionLength);

                    // after insertion, the caret goes after the string
                    Parent.Parent.BanksNoteTextBox.TextBoxControl.SelectionStart = caret_position + InputText.Length;
                    // clears any selections made
                    Parent.Parent.BanksNoteTextBox.TextBoxControl.SelectionLength = 0;
                }
                /// <summary>
                /// Same insert and overwrite handling as NotePreviewTextInput, applied to the PIN's
                /// ActualText.
                /// </summary>
                public void PINPreviewTextInput(string InputText)
                {
                    int caret_position = Parent.Parent.BanksPINTextBox.TextBoxControl.SelectionStart;

                    // To implement insert/overwrite functionality.

                    if (!Keyboard.IsKeyToggled(Key.Insert)) // inserting
                    {
                        string tempstr = BusinessLogic.StringFunctions.DeleteSelectedTextInString(Parent.Parent.BanksPINTextBox.ActualText, caret_position, Parent.Parent.BanksPINTextBox.TextBoxControl.SelectionLength);

                        Parent.Parent.BanksPINTextBox.ActualText = tempstr.Insert(caret_position, InputText); // do not use char literal, it's build emphasizes first character in string only
                    }
                    else // overwriting
                        Parent.Parent.BanksPINTextBox.OverwriteActualText(InputText, caret_position, Parent.Parent.BanksPINTextBox.TextBoxControl.SelectionLength);

                    // after insertion, the caret goes after the string
                    Parent.Parent.BanksPINTextBox.TextBoxControl.SelectionStart = caret_position + InputText.Length;
                    // clears any selections made
                    Parent.Parent.BanksPINTextBox.TextBoxControl.SelectionLength = 0;
                }
                #endregion
            }
            /// <summary>
            /// Groups the Banks canvas controls into three rows and collapses the rows as the
            /// canvas scrolls up past them.
            /// </summary>
            public class ScrollElements
            {
                public BanksCanvas Parent;

                public FirstControlRow FirstRow;
                public SecondControlRow SecondRow;
                public ThirdControlRow ThirdRow;

                /// <summary>
                /// Must be built after the window's Banks controls exist. The rows copy the control
                /// references once, so a null captured here makes the RowVisibiliy setters throw
                /// later.
                /// </summary>
                public ScrollElements(BanksCanvas PARENT)
                {
                    Parent = PARENT;

                    // Control Row assembly happens here.

                    InitializeCanvasControlRows();
                }

                private void InitializeCanvasControlRows()
                {
                    // each row references all controls

                    // first row
                    FirstRow = new FirstControlRow();
                    FirstRow.Names_label = Parent.Parent.BanksCanvas_Names_label; // known as "Label" in the designer view
                    FirstRow.Names_listbox = Parent.Parent.BanksCanvas_Names_listbox;

                    FirstRow.Name_label = Parent.Parent.BanksCanvas_Name_label; // known as "Label" in the designer view
                    FirstRow.Name_textbox = Parent.Parent.BanksCanvas_Name_textbox;

                    // second row
                    SecondRow = new SecondControlRow(this);

                    SecondRow.RoutingNumber_label = Parent.Parent.BanksCanvas_RoutingNumber_label; // known as "Label" in the designer view
                    SecondRow.RoutingNumber_textbox = Parent.Parent.BanksCanvas_RoutingNumber_textbox;

                    SecondRow.AccountNumber_label = Parent.Parent.BanksCanvas_AccountNumber_label; // known as "Label" in the designer view
                    SecondRow.AccountNumber_textbox = Parent.Parent.BanksCanvas_AccountNumber_textbox;

                    // third row
                    ThirdRow = new ThirdControlRow();

                    ThirdRow.RecordIndicator_label = Parent.Parent.BanksCanvas_RecordIndicator_label;
                    ThirdRow.Back_button = Parent.Parent.BanksCanvas_Back_button;
                    ThirdRow.Forward_button = Parent.Parent.BanksCanvas_Forward_button;

                    ThirdRow.PIN_label = Parent.Parent.BanksCanvas_PIN_label; // known as "Label" in the designer view
                    ThirdRow.PIN_textbox = Parent.Parent.BanksCanvas_PIN_textbox;

                    ThirdRow.Note_label = Parent.Parent.BanksCanvas_Note_label; // known as "Label" in the designer view
                    ThirdRow.Note_textbox = Parent.Parent.BanksCanvas_Note_textbox;
                }

                #region Methods

                public void MoveCanvas(double ScrollBarValue)
                {
                    // Maps a scroll value of 0 to 100 onto a top margin running from 139 down to
                    // 139 - (213 - (Height - 338)). Example: at Height 400 the travel is 151, so
                    // value 0 gives 139, 50 gives 63.5 and 100 gives -12. At Height 551 the travel
                    // is zero and the canvas stays at 139.
                    double canvas_top = 139 - ((213 - (Parent.Parent.Height - 338)) * ScrollBarValue) / 100.0;

                    // The left margin stays at 187; only the top changes with scrolling.
                    Parent.Parent.Banks_canvas.Margin = new Thickness(187, canvas_top, 0, 0);

                    AutoSetCanvasControlsVisibility(canvas_top);
                }
                public void AutoSetCanvasControlsVisibility(double CanvasPosition)
                {
                    // Hides rows as the canvas rises: from 20 up all rows show; below 20 the first
                    // row goes; at -40 and below the second goes too; at -150 and below the third
                    // goes as well. At -260 or lower no branch matches and the rows keep their
                    // last state. Example: at Height 300 the travel is 251, so value 100 gives a
                    // top of -112 and only the third row shows.
                    if (CanvasPosition < 20 && CanvasPosition > -40)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Visible;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -40 && CanvasPosition > -150)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -150 && CanvasPosition > -260)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                    }
                    else if (CanvasPosition >= 20)
                        
                    {
                        FirstRow.RowVisibiliy = Visibility.Visible;
                        SecondRow.RowVisibiliy = Visibility.Visible;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                    }
                }
                #endregion

                #region Row Elements

                public class FirstControlRow
                {
                    // Cousin elements declared throughout this class are initialized in the InitializeCanvasControlRows() method above.

                    public Label Names_label;
                    public Label Name_label;

                    public ListBox Names_listbox;
                    public TextBox Name_textbox;

                    private Visibility row_visibility;
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            // The field is always stored, but the controls are only touched when
                            // the first control's visibility differs. This assumes every control
                            // in the row shares that visibility.
                            if (row_visibility != this.Names_label.Visibility)
                            {
                                this.Names_label.Visibility = row_visibility;
                                this.Names_listbox.Visibility = row_visibility;
                                this.Name_label.Visibility = row_visibility;
                                this.Name_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }
                public class SecondControlRow
                {
                    public ScrollElements Parent;
                    // Cousin elements declared throughout this class are initialized in the InitializeCanvasControlRows() method above.

                    public Label RoutingNumber_label;
                    public TextBox RoutingNumber_textbox;

                    public Label AccountNumber_label;
                    public TextBox AccountNumber_textbox;

                    private Visibility row_visibility;
                    public SecondControlRow(ScrollElements ParentReference)
                    {
                        Parent = ParentReference;
                    }
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            if (row_visibility != this.RoutingNumber_label.Visibility)
                            {
                                this.RoutingNumber_label.Visibility = row_visibility;
                                this.RoutingNumber_textbox.Visibility = row_visibility;

                                this.AccountNumber_label.Visibility = row_visibility;
                                this.AccountNumber_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }
                public class ThirdControlRow
                {
                    // Cousin elements declared throughout this class are initialized in the InitializeCanvasControlRows() method above.

                    public Label RecordIndicator_label;
                    public Button Back_button;
                    public Button Forward_button;

                    public Label PIN_label;
                    public TextBox PIN_textbox;

                    public Label Note_label;
                    public TextBox Note_textbox;

                    private Visibility row_visibility;
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            if (row_visibility != this.RecordIndicator_label.Visibility)
                            {
                                this.RecordIndicator_label.Visibility = row_visibility;
                                this.Back_button.Visibility = row_visibility;
                                this.Forward_button.Visibility = row_visibility;

                                this.PIN_label.Visibility = row_visibility;
                                this.PIN_textbox.Visibility = row_visibility;

                                this.Note_label.Visibility = row_visibility;
                                this.Note_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
