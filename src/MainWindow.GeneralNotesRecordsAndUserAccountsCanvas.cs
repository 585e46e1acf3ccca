/*
 * Manages records and layout for two canvases of the main window. For general notes, it deletes,
 * sorts and filters records by category, rebuilds the category combo box, masks the note text, and
 * shows or hides rows of controls as the canvas scrolls. For user accounts, it enables or locks
 * ribbon and canvas controls for editing, keeps the centred "[n of m]" indicator, ties the canvas
 * position to the window height and the vertical scroll bar, and tracks which fields the user has
 * changed. Each nested helper reaches the window through a chain of Parent references. Flags such
 * as RecordBeingDeleted and SelectionChangeInitiatedByCode are raised before UI changes and
 * lowered after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Documents;
using SharpAESCrypt;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls.Ribbon;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        public partial class GeneralNotesCanvas
        {
            public partial class ManageRecords
            {
                /// <summary>
                /// Asks for confirmation, then removes the record at CurrentIndex from
                /// CurrentRecords and the list box row at the same index, marks the data changed
                /// with a save pending, and picks a new selection. Returns true only when the
                /// record was removed. Returns false, with nothing changed, when the answer is not
                /// Yes. The method relies on the list box rows and CurrentRecords being in the same
                /// order, one row per record.
                /// </summary>
                public bool DeleteCurrentRecord()
                {
                    bool Result = false;
                    // Raised before the prompt and lowered on both exit paths, so it covers the
                    // removal and the selection changes below, which can raise the list box's
                    // selection events.
                    RecordBeingDeleted = true;
                    if (DeleteRecordMessagePrompt() != CustomMessageBox.Selection.Yes)
                    {
                        RecordBeingDeleted = false;
                        return Result;
                    }
                    Parent.CurrentRecords.RemoveAt(Parent.CurrentRecords.CurrentIndex);
                    // The update time is stamped on the full Records collection, even when
                    // CurrentRecords is a category subset.
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.CurrentRecords.DataHasBeenChanged = true;
                    Parent.Parent.StatusBarManager.DataSavingMode = MainWindow.ManageStatusBar.DataSavingValues.SavePending;
                    Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.RemoveAt(Parent.CurrentRecords.CurrentIndex);
                    // When the last row is gone, the fields are cleared and disabled and the
                    // indicator switches to its zero-records form. The selection code below then
                    // selects nothing, because the item count is 0.
                    if (Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count <= 0)
                    {
                        Parent.DisableAndClearControls(true, false);
                        Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    // Keeps the same position where possible. Example: with 5 rows, deleting index
                    // 2 leaves 4 rows; 3 >= 2, so index 2 is selected, and that is the row that
                    // used to be index 3. Deleting index 4 of 5 leaves 4 rows; 3 >= 4 fails, so
                    // the else branch moves to the last row.
                    if (Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count - 1 >= Parent.CurrentRecords.CurrentIndex)
                    {
                        Parent.Parent.GeneralNotesCanvas_Names_listbox.SelectedIndex = Parent.CurrentRecords.CurrentIndex;
                    }
                    else if (Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count > 0)
                    {
                        // The chained assignment sets both CurrentIndex and the list box selection
                        // to the last index. Example: 4 rows remaining gives index 3.
                        Parent.Parent.GeneralNotesCanvas_Names_listbox.SelectedIndex = Parent.CurrentRecords.CurrentIndex = 
                            (Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count - 1);
                    }
                    RecordBeingDeleted = false;
                    Result = true;
                    return Result;
                }

                /// <summary>
                /// Shows a modal Yes/No warning owned by the main window. ShowDialog blocks until
                /// the box closes, and its SelectionResult is returned. DeleteCurrentRecord treats
                /// any result other than Yes as a cancel.
                /// </summary>
                private CustomMessageBox.Selection DeleteRecordMessagePrompt()
                {
                    CustomMessageBox Popup = new CustomMessageBox()
                    {
                        Owner = Parent.Parent,
                        Message = "Are you sure you would like to delete this record?",
                        Caption = "Delete Record",
                        Buttons = CustomMessageBox.MessageBoxButton.YesNo,
                        Image = CustomMessageBox.MessageBoxImage.Warning
                    };
                    Popup.ShowDialog();
                    return Popup.SelectionResult;
                }

                /// <summary>
                /// Switches the view between every record and the subset for the stored current
                /// category. The setter does its full work even when the value is unchanged: it
                /// resets the update flags, moves focus to the list box, replaces CurrentRecords,
                /// reloads the list, and writes the choice to the settings, marked as changed.
                /// </summary>
                public bool ShowAllRecords
                {
                    get { return show_all_records; }
                    set
                    {
                        show_all_records = value;
                        Parent.UpdateRecord.ResetFlags(true);
                        if (show_all_records == true)
                        {
                            // The category picker and its label are collapsed while all records
                            // are shown, and made visible again in category mode.
                            Parent.Parent.GeneralNotesCanvas_Category_combobox.Visibility = Visibility.Collapsed;
                            Parent.Parent.GeneralNotesCanvas_Category_label.Visibility = Visibility.Collapsed;
                            // The full set is sorted before it becomes the current view. The
                            // category subset built below is not sorted here.
                            Parent.Parent.GeneralNotes.Records.Sorter.SortRecords();
                            Parent.Parent.GeneralNotes.CurrentRecords = Parent.Parent.GeneralNotes.Records;
                            LoadRecords(true);
                        }
                        else
                        {
                            Parent.Parent.GeneralNotesCanvas_Category_combobox.Visibility = Visibility.Visible;
                            Parent.Parent.GeneralNotesCanvas_Category_label.Visibility = Visibility.Visible;
                            // The subset is chosen by the category stored in the settings, not by
                            // the combo box's current item.
                            Parent.Parent.GeneralNotes.CurrentRecords = Parent.Parent.GeneralNotes.Records.
                                GetSubset(Parent.Parent.Settings.GeneralNotesData.CurrentCategory);
                            LoadRecords(false);
                        }
                        Parent.Parent.Settings.GeneralNotesData.ShowAllRecords = show_all_records;
                        Parent.Parent.Settings.DataHasBeenChanged = true;
                    }
                }

                /// <summary>
                /// Sorts whichever collection is current, either all records or a category subset.
                /// It then clears the edit flags with focus on the list box, and reloads the list
                /// so the rows follow the new order.
                /// </summary>
                public void SortRecords()
                {
                    Parent.Parent.GeneralNotes.CurrentRecords.Sorter.SortRecords();
                    Parent.Parent.GeneralNotes.UpdateRecord.ResetFlags(true);
                    LoadRecords(true);
                }

                /// <summary>
                /// Does nothing unless Categories.DataJustChanged is set. The flag is cleared
                /// first. The method then sorts the categories, refills the combo box, and
                /// reselects a category. It prefers a pending UpdatedCategoryToBeDisplayed, and
                /// otherwise uses the text of the item that was selected before the rebuild. The
                /// first case-insensitive match wins; if none matches, index 0 is selected.
                /// </summary>
                public void UpdateCategoryComboBox()
                {
                    if (Parent.Categories.DataJustChanged == true)
                    {
                        Parent.Categories.DataJustChanged = false;
                        
                        // Resort the categories.
                        Parent.Categories.Sort();

                        // Get the value of the selected item.
                        string selected;
                        // A pending category is used once, then reset to "" so later rebuilds fall
                        // back to the current selection.
                        if (!String.IsNullOrEmpty(Parent.Categories.UpdatedCategoryToBeDisplayed))
                        {
                            selected = Parent.Categories.UpdatedCategoryToBeDisplayed;
                            Parent.Categories.UpdatedCategoryToBeDisplayed = "";
                        }
                        else
                        {
                            // The selected item is cast to ComboBoxItem, matching the items this
                            // method creates below.
                            ComboBoxItem item = (ComboBoxItem)Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedItem;
                            selected = item.Content.ToString();
                        }

                        // Rebuild the ComboBox.
                        Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = true;
                        // Clearing the items drops the current selection. The flag raised just
                        // before this line marks that change as made by code.
                        Parent.Parent.GeneralNotesCanvas_Category_combobox.Items.Clear();
                        Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = false;
                        bool ItemFound = false;
                        // Every category is added, but only the first that matches is selected.
                        // Example: a previous selection of "work" matches a category "Work",
                        // because the comparison ignores case.
                        for (int c = 0; c <= Parent.Categories.Count - 1; c++)
                        {
                            ComboBoxItem NewItem = new ComboBoxItem();
                            NewItem.Content = Parent.Categories[c];
                            Parent.Parent.GeneralNotesCanvas_Category_combobox.Items.Add(NewItem);
                            if (ItemFound == false)
                            {
                                if (String.Equals(Parent.Categories[c], selected, StringComparison.OrdinalIgnoreCase))
                                {
                                    // In show-all mode the combo box is collapsed, and the
                                    // selection is set inside the code-initiated flag. In category
                                    // mode it is set without the flag, so it counts as an ordinary
                                    // selection change.
                                    if (ShowAllRecords == true)
                                    {
                                        Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = true;
                                        Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex = c;
                                        Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = false;
                                    }
                                    else
                                        Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex = c;
                                    ItemFound = true;
                                }
                            }
                        }

                        // If the previous selected category cannot be found,
                        // select the first category in the list.
                        if (ItemFound == false)
                        {
                            // Falls back to the first category, with the same flag handling by
                            // view mode as the matching case above.
                            if (ShowAllRecords == true)
                            {
                                Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = true;
                                Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex = 0;
                                Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = false;
                            }
                            else
                                Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex = 0;
                        }
                    }
                }

                /// <summary>
                /// Returns true when Category equals one of the items that StringFunctions.GetItems
                /// extracts from ExaminedValue. The comparison is exact and case-sensitive, unlike
                /// the combo box matching above. A null or empty ExaminedValue returns false
                /// without calling GetItems. The loop stops at the first match.
                /// </summary>
                public bool DetermineIfCategoryInString(string Category, string ExaminedValue)
                {
                    bool Result = false;
                    if (String.IsNullOrEmpty(ExaminedValue))
                        return Result;
                    List<string> Items = BusinessLogic.StringFunctions.GetItems(ExaminedValue);
                    foreach (string Item in Items)
                    {
                        if (Item == Category)
                        {
                            return true;
                        }
                    }
                    return Result;
                }

                /// <summary>
                /// Splits a semicolon-separated string into trimmed entries. Example: "Work; Home
                /// ;" splits into "Work", " Home ", "", which become "Work", "Home", "". Empty
                /// pieces are kept, not dropped. Null or empty input gives an empty list.
                /// </summary>
                public List<string> GetCategoriesData(string Data)
                {
                    List<string> Result = new List<string>();
                    if (String.IsNullOrEmpty(Data))
                        return Result;
                    string[] Categories = Data.Split(';');
                    // GetUpperBound(0) equals Length - 1, so the loop visits every piece.
                    for (int c = 0; c <= Categories.GetUpperBound(0); c++)
                    {
                        Result.Add(Categories[c].Trim());
                    }
                    return Result;
                }

                /// <summary>
                /// Switches masking of the note text box while keeping the caret and the
                /// edit-tracking state. NoteFieldTextHasChanged is read before HideTextValue
                /// changes and written back afterwards. That way, whatever the switch does to the
                /// displayed text leaves the "user has edited" flag as it was.
                /// </summary>
                public bool HideNoteValue
                {
                    get { return hide_note_value; }
                    set
                    {
                        hide_note_value = value;
                        int InsertionIndex = 0;
                        bool TextHasChanged = Parent.Parent.GeneralNotes.UpdateRecord.NoteFieldTextHasChanged;
                        // With no pending edit, the focus flag and the changed flag are both
                        // cleared before the switch.
                        if (TextHasChanged == false)
                            Parent.Parent.GeneralNotes.UpdateRecord.NoteFieldHasFocus = Parent.Parent.GeneralNotes.UpdateRecord.NoteFieldTextHasChanged = false;
                        // The caret position is saved only while the box has focus. Otherwise
                        // InsertionIndex stays 0 and is not used.
                        if (Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.IsFocused == true)
                            InsertionIndex = Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;
                        Parent.Parent.GeneralNotesNoteTextBox.HideTextValue = hide_note_value;
                        if (Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.IsFocused == true)
                        {
                            // Restores the focus flag and the caret to where they were before the
                            // masking changed.
                            Parent.Parent.GeneralNotes.UpdateRecord.NoteFieldHasFocus = true;
                            Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = InsertionIndex;
                        }
                        Parent.Parent.GeneralNotes.UpdateRecord.NoteFieldTextHasChanged = TextHasChanged;
                    }
                }

                /// <summary>
                /// Applies typed text to ActualText, the unmasked text, instead of the displayed
                /// text. A toggled Insert key means overwrite mode, handled by OverwriteActualText.
                /// Otherwise the selected range is deleted and the input is inserted at the caret.
                /// Example: ActualText "abcdef", caret 2, selection length 2 and input "X":
                /// removing "cd" gives "abef", and inserting gives "abXef".
                /// </summary>
                public void NotePreviewTextInput(string InputText)
                {
                    int InsertionIndex = Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.SelectionStart;
                    if (Keyboard.IsKeyToggled(Key.Insert) == false)
                    {
                        string TempString = BusinessLogic.StringFunctions.DeleteSelectedTextInString(Parent.Parent.GeneralNotesNoteTextBox.ActualText, InsertionIndex,
                            Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);
                        Parent.Parent.GeneralNotesNoteTextBox.ActualText = TempString.Insert(InsertionIndex, InputText);
                    }
                    else
                        Parent.Parent.GeneralNotesNoteTextBox.OverwriteActualText(InputText, InsertionIndex, Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.SelectionLength);
                    // The caret moves past the inserted text and the selection collapses. In the
                    // example above, the caret ends at 3.
                    Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.SelectionStart = InsertionIndex + InputText.Length;
                    Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.SelectionLength = 0;
                }
            }
            /// <summary>
            /// Groups the general notes canvas controls into four rows. MoveCanvas shifts the
            /// canvas from the scroll bar value, and AutoSetCanvasControlsVisibility collapses rows
            /// from the top down as the canvas's top margin decreases.
            /// </summary>
            public class ScrollElements
            {
                // Instances
                public GeneralNotesCanvas Parent;
                /// <summary>
                /// The row objects hold references to controls on the window. They are filled once
                /// by InitializeCanvasControlRows.
                /// </summary>
                public FirstControlRow FirstRow;
                public SecondControlRow SecondRow;
                public ThirdControlRow ThirdRow;
                public FourthControlRow FourthRow;

                /// <summary>
                /// The rows are wired during construction, so the window's controls must already
                /// exist when this object is created.
                /// </summary>
                public ScrollElements(GeneralNotesCanvas PARENT)
                {
                    Parent = PARENT;
                    InitializeCanvasControlRows();
                }

                // These function deals with the visibility of rows attached to the canvas.
                private void InitializeCanvasControlRows()
                {
                    FirstRow = new FirstControlRow();
                    FirstRow.Names_label = Parent.Parent.GeneralNotesCanvas_Names_label;
                    FirstRow.Names_listbox = Parent.Parent.GeneralNotesCanvas_Names_listbox;
                    FirstRow.Name_label = Parent.Parent.GeneralNotesCanvas_Name_label;
                    FirstRow.Name_textbox = Parent.Parent.GeneralNotesCanvas_Name_textbox;
                    SecondRow = new SecondControlRow();
                    SecondRow.Categories_label = Parent.Parent.GeneralNotesCanvas_Categories_label;
                    SecondRow.Categories_textbox = Parent.Parent.GeneralNotesCanvas_Categories_textbox;
                    ThirdRow = new ThirdControlRow();
                    ThirdRow.Note_label = Parent.Parent.GeneralNotesCanvas_Note_label;
                    ThirdRow.Note_textbox = Parent.Parent.GeneralNotesCanvas_Note_textbox;
                    ThirdRow.RecordIndicator_label = Parent.Parent.GeneralNotesCanvas_RecordIndicator_label;
                    ThirdRow.Back_button = Parent.Parent.GeneralNotesCanvas_Back_button;
                    ThirdRow.Forward_button = Parent.Parent.GeneralNotesCanvas_Forward_button;
                    FourthRow = new FourthControlRow();
                    FourthRow.Category_label = Parent.Parent.GeneralNotesCanvas_Category_label;
                    FourthRow.Category_combobox = Parent.Parent.GeneralNotesCanvas_Category_combobox;
                }

                /// <summary>
                /// Maps a scroll value from 0 to 100 onto the canvas's top margin, then updates row
                /// visibility. Example with a window height of 400: 213 - (400 - 335) = 148, so a
                /// value of 0 gives 139, 50 gives 65, and 100 gives -9. At -9 the first row is
                /// collapsed.
                /// </summary>
                public void MoveCanvas(double ScrollBarValue)
                {
                    // Move the canvas.  We want to keep the canvas within a virtual space
                    // that is visible through the scroll viewer.
                    double YAxisPosition = 139 - ((213 - (Parent.Parent.Height - 335)) * ScrollBarValue / 100);
                    // The left margin stays at 187; only the top margin changes.
                    Parent.Parent.GeneralNotes_canvas.Margin = new Thickness(187, YAxisPosition, 0, 0);
                    AutoSetCanvasControlsVisibility(YAxisPosition);
                }

                /// <summary>
                /// Chooses which rows are visible from the canvas's top margin. At 20 or more, all
                /// rows are visible. Between -40 (exclusive) and 20, the first row is collapsed.
                /// Down to -110 (exclusive), the first two are collapsed. Down to -500 (exclusive),
                /// only the fourth row is visible. At -500 or below, all rows are collapsed. The
                /// branches cover every number; a NaN position matches none and changes nothing.
                /// </summary>
                public void AutoSetCanvasControlsVisibility(double CanvasPosition)
                {
                    if (CanvasPosition < 20 && CanvasPosition > -40)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Visible;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -40 && CanvasPosition > -110)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -110 && CanvasPosition > -500)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -500)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                        FourthRow.RowVisibiliy = Visibility.Collapsed;
                    }
                    else if (CanvasPosition >= 20)
                    {
                        FirstRow.RowVisibiliy = Visibility.Visible;
                        SecondRow.RowVisibiliy = Visibility.Visible;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                    }
                }

                /// <summary>
                /// Holds the list of names and the name field. RowVisibiliy applies one visibility
                /// to all four controls. The getter returns the last value set, which starts as the
                /// enum default, Visible.
                /// </summary>
                public class FirstControlRow
                {
                    // Instances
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
                            // Names_label stands for the whole row. Controls are only touched when
                            // its visibility differs from the requested value, so repeated calls
                            // during scrolling assign nothing.
                            if (row_visibility != Names_label.Visibility)
                            {
                                Names_label.Visibility = row_visibility;
                                Name_label.Visibility = row_visibility;
                                Names_listbox.Visibility = row_visibility;
                                Name_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }
                
                /// <summary>
                /// Holds the categories label and text box. It uses the same compare-then-apply
                /// visibility rule as the first row, with Categories_label as the reference
                /// control.
                /// </summary>
                public class SecondControlRow
                {
                    // Instances
                    public Label Categories_label;
                    public TextBox Categories_textbox;

                    private Visibility row_visibility;

                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;
                            // Categories_label stands for the row; both controls are changed only
                            // when its visibility differs.
                            if (row_visibility != Categories_label.Visibility)
                            {
                                Categories_label.Visibility = row_visibility;
                                Categories_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }
                
                /// <summary>
                /// Holds the note field, the record indicator and the back and forward buttons. All
                /// five switch together, with Note_label as the reference.
                /// </summary>
                public class ThirdControlRow
                {
                    // Instances
                    public Label Note_label;
                    public TextBox Note_textbox;
                    public Label RecordIndicator_label;
                    public Button Back_button;
                    public Button Forward_button;

                    private Visibility row_visibility;

                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;
                            // Note_label stands for the row; all five controls are changed only
                            // when its visibility differs.
                            if (row_visibility != Note_label.Visibility)
                            {
                                Note_label.Visibility = row_visibility;
                                Note_textbox.Visibility = row_visibility;
                                RecordIndicator_label.Visibility = row_visibility;
                                Back_button.Visibility = row_visibility;
                                Forward_button.Visibility = row_visibility;
                            }
                        }
                    }
                }
                /// <summary>
                /// Holds the category picker and its label, with Category_label as the reference
                /// control.
                /// </summary>
                public class FourthControlRow
                {
                    // Instances
                    public Label Category_label;
                    public ComboBox Category_combobox;

                    private Visibility row_visibility;

                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;
                            if (row_visibility != Category_label.Visibility)
                            {
                                Category_label.Visibility = row_visibility;
                                Category_combobox.Visibility = row_visibility;
                            }
                        }
                    }
                }
            }
        }

        public partial class UserAccountsCanvas
        {
            // Instances
            public MainWindow Parent;
            /// <summary>
            /// Scroller moves this canvas and sets which of its rows are visible.
            /// </summary>
            public ScrollElements Scroller;

            /// <summary>
            /// A value of 0 means no earlier height is known. AutoPositionCanvas skips its move on
            /// the first call and only records the height.
            /// </summary>
            private double PreviousWindowHeight = 0;
            public BusinessLogic.UserAccountInfoRecords Records;
            public ManageRecords RecordsManager;
            public LoginService Login;
            

            // Flags
            private bool disable_controls_for_updating_record;
            private bool disable_controls_for_adding_record;
            private UpdateRecordService update_record;
            /// <summary>
            /// Set by DisableAndClearControls and cleared by EnableControls. It is exposed
            /// read-only as ControlsDisabledAndCleared.
            /// </summary>
            private bool controls_disabled_and_cleared;

            /// <summary>
            /// Scroller, Records, RecordsManager, the update service and Login are created in that
            /// order, each given this canvas. The indicator label's LayoutUpdated event is
            /// subscribed so that every layout pass re-centres the label.
            /// </summary>
            public UserAccountsCanvas(MainWindow PARENT)
            {
                Parent = PARENT;
                Scroller = new ScrollElements(this);
                Records = new BusinessLogic.UserAccountInfoRecords();
                RecordsManager = new ManageRecords(this);
                update_record = new UpdateRecordService(this);
                Login = new LoginService(this);
                Parent.UserAccountsCanvas_RecordIndicator_label.LayoutUpdated += CurrentRecordNumberIndicator_LayoutUpdated;
            }

            /// <summary>
            /// True switches the status bar to Edit mode and disables sort, add, delete, save/sync,
            /// hide, login and the application menu. False switches back to Browse mode and
            /// re-enables all of them. Delete and sort are enabled even when there are no records.
            /// </summary>
            public bool DisableControlsForUpdatingRecord
            {
                get { return disable_controls_for_updating_record; }
                set
                {
                    disable_controls_for_updating_record = value;
                    if (disable_controls_for_updating_record == true)
                    {
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Edit;
                        Parent.SortRecords_ribbonbutton.IsEnabled = false;
                        Parent.Add_ribbonbutton.IsEnabled = false;
                        Parent.Delete_ribbonbutton.IsEnabled = false;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = false;
                        Parent.HideData_ribbonbutton.IsEnabled = false;
                        Parent.Login_ribbonbutton.IsEnabled = false;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = false;
                    }
                    else
                    {
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Browse;
                        Parent.SortRecords_ribbonbutton.IsEnabled = true;
                        Parent.Add_ribbonbutton.IsEnabled = true;
                        Parent.Delete_ribbonbutton.IsEnabled = true;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = true;
                        Parent.HideData_ribbonbutton.IsEnabled = true;
                        Parent.Login_ribbonbutton.IsEnabled = true;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = true;
                    }
                }
            }
            /// <summary>
            /// Works like DisableControlsForUpdatingRecord, but setting true also enables the
            /// Administrator checkbox. Setting false leaves that checkbox untouched. Both flags
            /// drive the same ribbon buttons, so clearing either one re-enables the buttons even
            /// while the other flag is still set.
            /// </summary>
            public bool DisableControlsForAddingRecord
            {
                get { return disable_controls_for_adding_record; }
                set
                {
                    disable_controls_for_adding_record = value;
                    if (disable_controls_for_adding_record == true)
                    {
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Edit;
                        Parent.SortRecords_ribbonbutton.IsEnabled = false;
                        Parent.Add_ribbonbutton.IsEnabled = false;
                        Parent.Delete_ribbonbutton.IsEnabled = false;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = false;
                        Parent.HideData_ribbonbutton.IsEnabled = false;
                        Parent.Login_ribbonbutton.IsEnabled = false;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = false;
                        Parent.UserAccountsCanvas_Administrator_checkbox.IsEnabled = true;
                    }
                    else
                    {
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Browse;
                        Parent.SortRecords_ribbonbutton.IsEnabled = true;
                        Parent.Add_ribbonbutton.IsEnabled = true;
                        Parent.Delete_ribbonbutton.IsEnabled = true;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = true;
                        Parent.HideData_ribbonbutton.IsEnabled = true;
                        Parent.Login_ribbonbutton.IsEnabled = true;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = true;
                    }
                }
            }
            public UpdateRecordService UpdateRecord
            {
                get { return update_record; }
            }

            /// <summary>
            /// Clears the field values through RecordsManager and, when asked, empties the user
            /// name list. It then disables the canvas controls and the ribbon buttons that act on a
            /// record. Add is the one ribbon button left enabled.
            /// </summary>
            public void DisableAndClearControls(bool ClearUserNamesListBox)
            {
                controls_disabled_and_cleared = true;
                RecordsManager.ClearControls();
                if (ClearUserNamesListBox == true)
                    Parent.UserAccountsCanvas_UserNames_listbox.Items.Clear();
                Parent.SortRecords_ribbonbutton.IsEnabled = false;
                Parent.Save_ribbonbutton.IsEnabled = false;
                Parent.Clear_ribbonbutton.IsEnabled = false;
                Parent.Delete_ribbonbutton.IsEnabled = false;
                Parent.Add_ribbonbutton.IsEnabled = true;
                Parent.UserAccountsCanvas_UserNames_listbox.IsEnabled = false;
                Parent.UserAccountsCanvas_UserName_textbox.IsEnabled = false;
                Parent.UserAccountsCanvas_Administrator_checkbox.IsEnabled = false;
                Parent.UserAccountsCanvas_Back_button.IsEnabled = false;
                Parent.UserAccountsCanvas_Forward_button.IsEnabled = false;
            }

            /// <summary>
            /// Re-enables the controls that DisableAndClearControls turned off. The Administrator
            /// checkbox then depends on the selection: it is disabled when the selected account is
            /// the owner or the signed-in user's own account. It is enabled for any other account,
            /// or when nothing is selected.
            /// </summary>
            public void EnableControls()
            {
                controls_disabled_and_cleared = false;
                Parent.SortRecords_ribbonbutton.IsEnabled = true;
                Parent.Save_ribbonbutton.IsEnabled = true;
                Parent.Clear_ribbonbutton.IsEnabled = true;
                Parent.Delete_ribbonbutton.IsEnabled = true;
                Parent.Add_ribbonbutton.IsEnabled = true;
                Parent.UserAccountsCanvas_UserNames_listbox.IsEnabled = true;
                Parent.UserAccountsCanvas_UserName_textbox.IsEnabled = true;
                Parent.UserAccountsCanvas_Back_button.IsEnabled = true;
                Parent.UserAccountsCanvas_Forward_button.IsEnabled = true;
                if (Parent.UserAccountsCanvas_UserNames_listbox.SelectedItem != null)
                {
                    ListBoxItem Item = (ListBoxItem)Parent.UserAccountsCanvas_UserNames_listbox.SelectedItem;
                    string UserName = Item.Content.ToString();
                    // The account is looked up by the text shown in the selected list item, so
                    // user names act as the lookup key.
                    BusinessLogic.UserAccountInfo Record = Parent.UserAccounts.Records.GetRecord(UserName);
                    if (Record.Owner == true || Record.Id == Parent.DataManager.CurrentUser.Id)
                        Parent.UserAccountsCanvas_Administrator_checkbox.IsEnabled = false;
                    else
                        Parent.UserAccountsCanvas_Administrator_checkbox.IsEnabled = true;
                }
                else
                    Parent.UserAccountsCanvas_Administrator_checkbox.IsEnabled = true;
            }

            public bool ControlsDisabledAndCleared
            {
                get { return controls_disabled_and_cleared; }
            }

            /// <summary>
            /// UpdateLayout forces a layout pass, so the LayoutUpdated handler re-centres the label
            /// for its new width.
            /// </summary>
            public void UpdateCurrentRecordNumberIndicatorForZeroRecords()
            {
                string Indicator = "[0 of 0]";
                Parent.UserAccountsCanvas_RecordIndicator_label.Content = Indicator;
                Parent.UserAccountsCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// Shows a 1-based position against the list box count. Example: RecordIndex 0 with 5
            /// rows shows "[1 of 5]".
            /// </summary>
            public void UpdateCurrentRecordNumberIndicator(int RecordIndex)
            {
                string Indicator = "[" + (RecordIndex + 1).ToString() + " of " +
                    Parent.UserAccountsCanvas_UserNames_listbox.Items.Count.ToString() + "]";
                Parent.UserAccountsCanvas_RecordIndicator_label.Content = Indicator;
                Parent.UserAccountsCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// Centres the label within a 120-unit span. Example: a label 50 wide gets left = (120
            /// - 50) / 2 = 35. A label wider than 120 gets a negative left.
            /// </summary>
            private void CurrentRecordNumberIndicator_LayoutUpdated(object sender, EventArgs e)
            {
                double NewLeft;
                double ActualLabelWidth = Parent.UserAccountsCanvas_RecordIndicator_label.ActualWidth;
                NewLeft = 0 + ((120 - ActualLabelWidth) / 2);
                Canvas.SetLeft(Parent.UserAccountsCanvas_RecordIndicator_label, NewLeft);
            }

            /// <summary>
            /// When the window is resized, moves the canvas by the height difference, capped at the
            /// resting top of 138. This happens only if the canvas sits above 138 and the window is
            /// at least 190 taller than the canvas's top. Example: top 100, previous height 400,
            /// new height 420 gives 120; a new height of 460 gives 160, which is clamped to 138.
            /// The height is always recorded for the next call.
            /// </summary>
            public void AutoPositionCanvas(double WindowHeight)
            {
                if ((Parent.UserAccounts_canvas.Margin.Top < 138) && ((WindowHeight - Parent.UserAccounts_canvas.Margin.Top) >= 190))
                {
                    if (PreviousWindowHeight > 0)
                    {
                        double YValue = Parent.UserAccounts_canvas.Margin.Top + (WindowHeight - PreviousWindowHeight);
                        if (YValue > 138)
                            YValue = 138;
                        Parent.UserAccounts_canvas.Margin = new Thickness(187, YValue, 0, 0);
                        Scroller.AutoSetCanvasControlsVisibility(YValue);
                    }
                }
                PreviousWindowHeight = WindowHeight;
            }

            /// <summary>
            /// Sets the scroll bar value from the canvas's top margin. Example: window height 300
            /// and top 38 give (138 - 38) * 100 / (213 - 110), about 97.1. Any exception from the
            /// assignment is swallowed, leaving the thumb where it was.
            /// </summary>
            public void AutoPositionScrollBarThumb()
            {
                try
                {
                    Parent.MainVertical_scrollbar.Value = (138 - Parent.UserAccounts_canvas.Margin.Top) * 100 / (213 - (Parent.Height - 190));
                }
                catch { }
            }
            /// <summary>
            /// Hides the scroll bar at window heights of 407 or more and shows it below 407. The
            /// bar is only changed when its current state differs.
            /// </summary>
            public void AutoHideScrollBar(double WindowHeight)
            {
                if (WindowHeight >= 407 && Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    Parent.MainVertical_scrollbar.Visibility = Visibility.Collapsed;
                }
                else if (WindowHeight < 407 && Parent.MainVertical_scrollbar.Visibility == Visibility.Collapsed)
                {
                    Parent.MainVertical_scrollbar.Visibility = Visibility.Visible;
                }
            }
            /// <summary>
            /// Sizes the thumb from the space left below the canvas. Example: a window height of
            /// 400 gives 400 - 378 = 22, and 500 * 22 / 43 is about 255.8. Heights below 378 make
            /// AvailableSpace negative. Exceptions from the assignment are swallowed.
            /// </summary>
            public void AdjustScrollBarThumbSize()
            {
                double AvailableSpace = Parent.Height - 138 - 240;
                double TotalHypotheticalCanvasMove = 43;
                try
                {
                    Parent.MainVertical_scrollbar.ViewportSize = (500 * AvailableSpace / TotalHypotheticalCanvasMove);
                }
                catch { }
            }

            /// <summary>
            /// Works only while the scroll bar is visible. A positive wheel delta aims for a top
            /// margin 10 higher, and any other delta for one 10 lower. The result is converted to a
            /// scroll value and passed to the scroller's MoveCanvas. If setting the value throws,
            /// the method returns without moving the canvas.
            /// </summary>
            public void MoveCanvasViaMouseWheelInput(MouseWheelEventArgs e)
            {
                if (Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    if (e.Delta > 0)
                    {
                        try
                        {
                            Parent.MainVertical_scrollbar.Value = (138 - (Parent.UserAccounts_canvas.Margin.Top + 10)) * 100 / (213 - (Parent.Height - 200));
                        }
                        catch { return; }
                    }
                    else
                    {
                        try
                        {
                            Parent.MainVertical_scrollbar.Value = (138 - (Parent.UserAccounts_canvas.Margin.Top - 10)) * 100 / (213 - (Parent.Height - 200));
                        }
                        catch { return; }
                    }
                    Scroller.MoveCanvas(Parent.MainVertical_scrollbar.Value);
                }
            }

            /// <summary>
            /// Tracks, per field, whether the field has focus and whether its value has changed.
            /// Each changed property only accepts a change from false to true, and only while that
            /// field has focus, no record is being added, and the list has at least one row.
            /// Accepting it also marks the record as being updated and locks the ribbon. Setting
            /// false through the properties is ignored; ResetFlags clears them.
            /// </summary>
            public class UpdateRecordService
            {
                // Instances
                public UserAccountsCanvas Parent;

                // Flags
                public bool UserNameFieldHasFocus = false;
                public bool AdministratorFieldHasFocus = false;
                public bool OwnerFieldHasFocus = false;
                public bool UserFieldHasFocus = false;
                public bool username_field_text_has_changed = false;
                public bool administrator_field_setting_has_changed = false;
                public bool owner_field_setting_has_changed = false;
                public bool user_field_setting_has_changed = false;

                public UpdateRecordService(UserAccountsCanvas ParentReference)
                {
                    Parent = ParentReference;
                }

                /// <summary>
                /// Clears every focus flag and changed flag by writing the fields directly, which
                /// the property setters would refuse. It optionally moves keyboard focus to the
                /// user name list.
                /// </summary>
                public void ResetFlags(bool SetFocusOnListBox)
                {
                    UserNameFieldHasFocus = false;
                    AdministratorFieldHasFocus = false;
                    OwnerFieldHasFocus = false;
                    UserFieldHasFocus = false;
                    username_field_text_has_changed = false;
                    administrator_field_setting_has_changed = false;
                    owner_field_setting_has_changed = false;
                    user_field_setting_has_changed = false;
                    if (SetFocusOnListBox == true)
                        Parent.Parent.UserAccountsCanvas_UserNames_listbox.Focus();
                }

                /// <summary>
                /// Example: typing in the focused user name box with 3 rows listed and no add in
                /// progress sets the flag, sets RecordBeingUpdated and locks the ribbon. The same
                /// typing while adding a record leaves the flag false.
                /// </summary>
                public bool UserNameFieldTextHasChanged
                {
                    get { return username_field_text_has_changed; }
                    set
                    {
                        if (username_field_text_has_changed != value)
                        {
                            if (UserNameFieldHasFocus == true && value != false
                                && Parent.RecordsManager.RecordBeingAdded == false && Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                username_field_text_has_changed = value;
                            }
                        }
                    }
                }
                /// <summary>
                /// The same acceptance rule as UserNameFieldTextHasChanged, tied to
                /// AdministratorFieldHasFocus.
                /// </summary>
                public bool AdministratorFieldSettingHasChanged
                {
                    get { return administrator_field_setting_has_changed; }
                    set
                    {
                        if (administrator_field_setting_has_changed != value)
                        {
                            if (AdministratorFieldHasFocus == true && value != false
                                && Parent.RecordsManager.RecordBeingAdded == false && Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                administrator_field_setting_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// The same acceptance rule, tied to OwnerFieldHasFocus.
                /// </summary>
                public bool OwnerFieldSettingHasChanged
                {
                    get { return owner_field_setting_has_changed; }
                    set
                    {
                        if (owner_field_setting_has_changed != value)
                        {
                            if (OwnerFieldHasFocus == true && value != false
                                && Parent.RecordsManager.RecordBeingAdded == false && Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                owner_field_setting_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// The same acceptance rule, tied to UserFieldHasFocus.
                /// </summary>
                public bool UserFieldSettingHasChanged
                {
                    get { return user_field_setting_has_changed; }
                    set
                    {
                        if (user_field_setting_has_changed != value)
                        {
                            if (UserFieldHasFocus == true && value != false
                                && Parent.RecordsManager.RecordBeingAdded == false && Parent.Parent.UserAccountsCanvas_UserNames_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                user_field_setting_has_changed = value;
                            }
                        }
                    }
                }
            }

            public partial class ManageRecords
            {
                // Instances
                public UserAccountsCanvas Parent;

                // Flags
                public bool RecordBeingAdded;
                /// <summary>
                /// Set true by the UpdateRecordService setters when a field change is accepted.
                /// </summary>
                public bool RecordBeingUpdated;
                public bool RecordBeingDeleted;

                // Flags
                public bool RecordJustAdded = false;

                /// <summary>
                /// Keeps the owning canvas, so record operations can reach the canvas and, through
                /// it, the window.
                /// </summary>
                public ManageRecords(UserAccountsCanvas PARENT)
                {
                    Parent = PARENT;
                }
            }
        }
    }
}
