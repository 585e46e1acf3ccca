/*
 * Drives the General Notes section of the main window. GeneralNotesCanvas enables, disables and
 * clears the window's ribbon and field controls, keeps the "[n of m]" record indicator centred,
 * and moves the notes canvas and vertical scroll bar as the window height or the mouse wheel
 * changes. ManageRecords turns the Name, Categories and Note fields into GeneralNotesInfo records,
 * checks names against every record, and fills the Names list box and Category combo box from the
 * current subset. UpdateRecordService tracks which field has focus and whether its text changed;
 * the first change in a focused field puts the window into update mode through ManageRecords and
 * DisableControlsForUpdatingRecord. All three share one GeneralNotesCanvas and, through it, the
 * MainWindow controls, and CurrentRecords must be assigned before records are loaded, added or
 * updated.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BusinessLogic;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        #region GENERAL NOTES SECTION OF APPLICATION
        public partial class GeneralNotesCanvas
        {
            /// <summary>
            /// Owning window; every control read or changed in this class and its nested helpers is
            /// reached through this reference.
            /// </summary>
            public MainWindow Parent;
                
            /// <summary>
            /// Moves the canvas and shows or hides its scroll controls; AutoPositionCanvas and
            /// MoveCanvasViaMouseWheelInput delegate to it.
            /// </summary>
            public ScrollElements Scroller;
            /// <summary>
            /// Height seen on the last AutoPositionCanvas call; it stays 0 until the first call,
            /// and that first call never moves the canvas.
            /// </summary>
            private double PreviousWindowHeight;

            /// <summary>
            /// Full record set; duplicate-name checks and the update timestamp always use this set,
            /// not the displayed subset.
            /// </summary>
            public BusinessLogic.GeneralNotesInfoRecords Records;
            /// <summary>
            /// Records shown in the Names list, possibly a category subset of Records; the
            /// constructor leaves it unassigned, so it must be set before LoadRecords, Add or
            /// Update run.
            /// </summary>
            public BusinessLogic.GeneralNotesInfoRecords CurrentRecords;
            public BusinessLogic.CategoryRecords Categories;
            /// <summary>
            /// Shared with UpdateRecordService, which reads RecordBeingAdded and sets
            /// RecordBeingUpdated on it.
            /// </summary>
            public ManageRecords RecordsManager;
            /// <summary>
            /// Wraps the window's hide-note toggle button passed in the constructor.
            /// </summary>
            public ShowButtonSettingService HideNoteSetting;

            /// <summary>
            /// Backing fields for the two disable properties; their setters change the same
            /// controls, so whichever flag is set last decides whether the controls are enabled.
            /// </summary>
            private bool disable_controls_for_updating_record;
            private bool disable_controls_for_adding_record;

            /// <summary>
            /// Created once in the constructor and exposed read-only through UpdateRecord.
            /// </summary>
            private UpdateRecordService update_record;

            /// <summary>
            /// True from DisableAndClearControls until EnableControls runs.
            /// </summary>
            private bool controls_disabled_and_cleared;

            /// <summary>
            /// The window's named controls must already exist, because the indicator label's
            /// LayoutUpdated event is subscribed and the hide-note toggle button is wrapped here.
            /// </summary>
            public GeneralNotesCanvas(MainWindow PARENT)
            {
                Parent = PARENT;

                // The helpers get this canvas, not the window, so they reach window controls
                // through Parent.Parent.
                Scroller = new ScrollElements(this);

                Records = new BusinessLogic.GeneralNotesInfoRecords();
                Categories = new BusinessLogic.CategoryRecords();
                RecordsManager = new ManageRecords(this);
                update_record = new UpdateRecordService(this);
                HideNoteSetting = new ShowButtonSettingService(Parent.HideNote_ribbontogglebutton);

                // Re-centres the indicator on every layout pass of the label, so changing its text
                // is enough to keep it centred.
                Parent.GeneralNotesCanvas_RecordIndicator_label.LayoutUpdated += CurrentRecordNumberIndicator_LayoutUpdated;
            }

            /// <summary>
            /// Setting true enters Edit mode and disables the ribbon commands and the Category
            /// combo box so the user cannot leave the edited record; setting false returns to
            /// Browse mode and enables them all again, whatever DisableControlsForAddingRecord
            /// holds.
            /// </summary>
            public bool DisableControlsForUpdatingRecord
            {
                get
                {
                    return disable_controls_for_updating_record;
                }
                set
                {
                    disable_controls_for_updating_record = value;

                    if (disable_controls_for_updating_record)
                    {
                        Parent.StatusBarManager.InteractionMode =
                            ManageStatusBar.InteractionValues.Edit;

                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = false;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = false;
                        Parent.SortRecords_ribbonbutton.IsEnabled = false;
                        Parent.Add_ribbonbutton.IsEnabled = false;
                        Parent.Delete_ribbonbutton.IsEnabled = false;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = false;
                        Parent.HideData_ribbonbutton.IsEnabled = false;
                        Parent.Login_ribbonbutton.IsEnabled = false;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = false;

                        Parent.GeneralNotesCanvas_Category_combobox.IsEnabled = false;
                    }
                    else
                    {
                        Parent.StatusBarManager.InteractionMode =
                            ManageStatusBar.InteractionValues.Browse;

                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = true;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = true;
                        Parent.SortRecords_ribbonbutton.IsEnabled = true;
                        Parent.Add_ribbonbutton.IsEnabled = true;
                        Parent.Delete_ribbonbutton.IsEnabled = true;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = true;
                        Parent.HideData_ribbonbutton.IsEnabled = true;
                        Parent.Login_ribbonbutton.IsEnabled = true;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = true;

                        Parent.GeneralNotesCanvas_Category_combobox.IsEnabled = true;
                    }
                }
            }

            /// <summary>
            /// Same control changes as DisableControlsForUpdatingRecord, used while a new record is
            /// being entered; setting it false also re-enables everything, whatever the update flag
            /// holds.
            /// </summary>
            public bool DisableControlsForAddingRecord
            {
                get
                {
                    return disable_controls_for_adding_record;
                }
                set
                {
                    disable_controls_for_adding_record = value;

                    if (disable_controls_for_adding_record)
                    {
                        Parent.StatusBarManager.InteractionMode =
                            ManageStatusBar.InteractionValues.Edit;

                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = false;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = false;
                        Parent.SortRecords_ribbonbutton.IsEnabled = false;
                        Parent.Add_ribbonbutton.IsEnabled = false;
                        Parent.Delete_ribbonbutton.IsEnabled = false;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = false;
                        Parent.HideData_ribbonbutton.IsEnabled = false;
                        Parent.Login_ribbonbutton.IsEnabled = false;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = false;

                        Parent.GeneralNotesCanvas_Category_combobox.IsEnabled = false;
                    }
                    else
                    {
                        Parent.StatusBarManager.InteractionMode =
                            ManageStatusBar.InteractionValues.Browse;

                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = true;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = true;
                        Parent.SortRecords_ribbonbutton.IsEnabled = true;
                        Parent.Add_ribbonbutton.IsEnabled = true;
                        Parent.Delete_ribbonbutton.IsEnabled = true;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = true;
                        Parent.HideData_ribbonbutton.IsEnabled = true;
                        Parent.Login_ribbonbutton.IsEnabled = true;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = true;

                        Parent.GeneralNotesCanvas_Category_combobox.IsEnabled = true;
                    }
                }
            }

            public UpdateRecordService UpdateRecord
            {
                get
                {
                    return update_record;
                }
            }

            /// <summary>
            /// Puts the section into its no-record state: fields emptied, field and navigation
            /// controls disabled, and only Add left enabled among the ribbon commands changed here.
            /// The list box and combo box are emptied only when asked, so LoadRecords can keep the
            /// categories while the list is empty.
            /// </summary>
            public void DisableAndClearControls(bool ClearNamesListBox, bool ClearCategoryComboBox)
            {
                controls_disabled_and_cleared = true;

                // ClearControls also resets the UpdateRecordService focus and change flags, so
                // emptying the fields cannot start an update.
                RecordsManager.ClearControls();

                if (ClearNamesListBox)
                    Parent.GeneralNotesCanvas_Names_listbox.Items.Clear();

                if (ClearCategoryComboBox)
                    Parent.GeneralNotesCanvas_Category_combobox.Items.Clear();

                Parent.LaunchWebSite_ribbonbutton.IsEnabled = false;
                Parent.SortRecords_ribbonbutton.IsEnabled = false;
                Parent.HideNote_ribbontogglebutton.IsEnabled = false;
                Parent.Save_ribbonbutton.IsEnabled = false;
                Parent.Clear_ribbonbutton.IsEnabled = false;
                Parent.Delete_ribbonbutton.IsEnabled = false;
                Parent.EditCategories_ribbonbutton.IsEnabled = false;
                Parent.PasswordGenerator_ribbonbutton.IsEnabled = false;

                // Add stays usable so a first record can still be created when nothing is shown.
                Parent.Add_ribbonbutton.IsEnabled = true;

                Parent.GeneralNotesCanvas_Names_listbox.IsEnabled = false;
                Parent.GeneralNotesCanvas_Name_textbox.IsEnabled = false;
                Parent.GeneralNotesCanvas_Categories_textbox.IsEnabled = false;
                Parent.GeneralNotesNoteTextBox.TextBoxControl.IsEnabled = false;
                Parent.GeneralNotesCanvas_Back_button.IsEnabled = false;
                Parent.GeneralNotesCanvas_Forward_button.IsEnabled = false;
            }

            /// <summary>
            /// Reverses DisableAndClearControls, except that it neither refills the fields nor
            /// restores cleared list or combo box items.
            /// </summary>
            public void EnableControls()
            {
                controls_disabled_and_cleared = false;

                Parent.LaunchWebSite_ribbonbutton.IsEnabled = true;
                Parent.SortRecords_ribbonbutton.IsEnabled = true;
                Parent.HideNote_ribbontogglebutton.IsEnabled = true;
                Parent.Save_ribbonbutton.IsEnabled = true;
                Parent.Clear_ribbonbutton.IsEnabled = true;
                Parent.Delete_ribbonbutton.IsEnabled = true;
                Parent.EditCategories_ribbonbutton.IsEnabled = true;
                Parent.PasswordGenerator_ribbonbutton.IsEnabled = true;

                Parent.Add_ribbonbutton.IsEnabled = true;

                Parent.GeneralNotesCanvas_Names_listbox.IsEnabled = true;
                Parent.GeneralNotesCanvas_Name_textbox.IsEnabled = true;
                Parent.GeneralNotesCanvas_Categories_textbox.IsEnabled = true;
                Parent.GeneralNotesNoteTextBox.TextBoxControl.IsEnabled = true;
                Parent.GeneralNotesCanvas_Back_button.IsEnabled = true;
                Parent.GeneralNotesCanvas_Forward_button.IsEnabled = true;
            }

            public bool ControlsDisabledAndCleared
            {
                get
                {
                    return controls_disabled_and_cleared;
                }
            }

            /// <summary>
            /// Used when CurrentRecords is empty, since UpdateCurrentRecordNumberIndicator would
            /// show "[1 of 0]" for index 0.
            /// </summary>
            public void UpdateCurrentRecordNumberIndicatorForZeroRecords()
            {
                string Indicator = "[0 of 0]";

                Parent.GeneralNotesCanvas_RecordIndicator_label.Content = Indicator;

                // Forces a layout pass so the LayoutUpdated handler re-centres the label for the
                // new text width.
                Parent.GeneralNotesCanvas_RecordIndicator_label.UpdateLayout();
            }

            // RecordIndex is the zero-based index, not the record Id from the SQLite database.
            // Sets the number indicator for the current record being displayed on screen, relative
            // to the total number of records available for display, based upon the Showing
            // parameter.
            public void UpdateCurrentRecordNumberIndicator(int RecordIndex)
            {
                string Indicator;

                // The total is the Names list box item count, not a record count; for example
                // index 2 with five list items gives "[3 of 5]".
                Indicator = "[" + (RecordIndex + 1).ToString() + " of "
                    + Parent.GeneralNotesCanvas_Names_listbox.Items.Count.ToString()
                    + "]";

                Parent.GeneralNotesCanvas_RecordIndicator_label.Content = Indicator;

                Parent.GeneralNotesCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// Centres the indicator label in a 120-unit band that starts at canvas left 0; a label
            /// wider than 120 gets a negative left.
            /// </summary>
            private void CurrentRecordNumberIndicator_LayoutUpdated(object sender, EventArgs e)
            {
                double NewLeft;

                double ActualWidth = Parent.GeneralNotesCanvas_RecordIndicator_label.ActualWidth;

                // For example, an ActualWidth of 60 gives (120 - 60) / 2 = 30.
                NewLeft = 0 + (120 - ActualWidth) / 2;

                System.Windows.Controls.Canvas.SetLeft(Parent.GeneralNotesCanvas_RecordIndicator_label, NewLeft);
            }

            /// <summary>
            /// This method moves the scrollable content based on window height and on how "extensible"
            /// the scrollable content is. It mainly positions the General Notes canvas, the main container
            /// for the visible data fields in the General Notes section. The General Notes canvas has as
            /// a direct ancestor the ScrollViewer, being monitored for vertical scrolling operations
            /// (e.g., the vertical scroll view bar thumb value is being changed here in code). The System
            /// Fields window, the first topmost command-buttons canvas below the General Notes canvas,
            /// does not have a direct ancestor on the ScrollViewer, and is currently positioned to be the
            /// vertical bottom-most control that does not move along with the vertical scroll bar thumb /
            /// scroll viewer canvases. It therefore seems to be a permanent fixture for the purpose of
            /// determining where the scrollable contents of the General Notes should be when the window
            /// height changes, as well as when the scroll bar thumb is dragged to view different parts of
            /// the General Notes canvas.
            /// </summary>
            public void AutoPositionCanvas(double WindowHeight)
            {
                // Worked example with the canvas top at 100: growing the window from 500 to 520
                // moves it to 120, growing to 560 gives 160 clamped to 138, and shrinking to 480
                // gives 80. The left margin is always reset to 187.
                double NewGeneralNotesCanvasTop;

                if (Parent.GeneralNotes_canvas.Margin.Top < 138d // if the top of the general notes canvas is displayed above the top edge of the scroll viewer (can see past the top of the general notes canvas); and
                    && (WindowHeight - Parent.GeneralNotes_canvas.Margin.Top) >= 336d // if the system fields box can be shown within the window with its current top margin, as defined by the general notes canvas top value
                    // ...then:
                )
                {
                    // Skips the move on the first call, when no previous height is known, so the
                    // delta is never the whole window height.
                    if (PreviousWindowHeight > 0)
                    {
                        // Sets the top position of the General Notes canvas scroller to the sum of the
                        // window height delta and the current Top position of the General Notes canvas:
                        NewGeneralNotesCanvasTop = Parent.GeneralNotes_canvas.Margin.Top
                            + (WindowHeight - PreviousWindowHeight);

                        // Ensure it is never more than 138:
                        if (NewGeneralNotesCanvasTop > 138)
                            NewGeneralNotesCanvasTop = 138d;

                        // Move the General Notes records canvas up / down accordingly to fit in view as
                        // much as possible alongside the other (command buttons, system fields) sections
                        // below it:
                        Parent.GeneralNotes_canvas.Margin = new Thickness(187d,
                            NewGeneralNotesCanvasTop, 0, 0);

                        // Show / hide scroll buttons appropriately to the above new top margin setting:
                        Scroller.AutoSetCanvasControlsVisibility(NewGeneralNotesCanvasTop);
                    }
                }

                // Stored even when the canvas was not moved, so the next delta is measured from
                // this call's height.
                PreviousWindowHeight = WindowHeight;
            }

            /// <summary>
            /// Maps the canvas top onto the scroll bar value; with Height 500 the divisor is 213 -
            /// 165 = 48, so a top of 100 gives (139 - 100) * 100 / 48 ≈ 81.25. At Height 548 the
            /// double division gives infinity, and the empty catch discards any exception the
            /// scroll bar raises for such a value.
            /// </summary>
            public void AutoPositionScrollBarThumb()
            {
                try
                {
                    // Per the situation where the General Notes canvas top is currently in view, then
                    // becomes out of view after shortening of window height done by user, the value of
                    // the scroll bar thumb needs to be updated:
                    Parent.MainVertical_scrollbar.Value = (139 - Parent.GeneralNotes_canvas.Margin.Top)
                        * 100 / (213 - (Parent.Height - 335));
                }
                catch
                { }
            }

            /// <summary>
            /// 548 is also the height at which the divisor used by the thumb calculations reaches
            /// zero, so the bar is hidden from there up. Only Visible and Collapsed are switched;
            /// any other visibility is left as it is.
            /// </summary>
            public void AutoHideScrollBar(double WindowHeight)
            {
                if (WindowHeight >= 548 // when the system field box can fit completely in the window height
                    && Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    Parent.MainVertical_scrollbar.Visibility = Visibility.Collapsed;
                }
                else if (WindowHeight < 548 // when some of the command buttons or system fields box are out of view of the window height
                    && Parent.MainVertical_scrollbar.Visibility == Visibility.Collapsed)
                {
                    Parent.MainVertical_scrollbar.Visibility = Visibility.Visible;
                }
            }

            /// <summary>
            /// Sizes the thumb from the window height; for example Height 500 gives a viewport
            /// height of 500 - 138 - 240 = 122 and a ViewportSize of 500 * 122 / 143 ≈ 426.6.
            /// </summary>
            public void AdjustScrollBarThumbSize()
            {
                double ScrollViewerActualHeight =
                    Parent.Height - 138 - 240;

                double General_Notes_canvas_actual_height = 143;

                try
                {
                    // Below Height 378 the result is negative; the empty catch discards any
                    // exception the scroll bar raises when the value is assigned.
                    Parent.MainVertical_scrollbar.ViewportSize = 500 * ScrollViewerActualHeight /
                        General_Notes_canvas_actual_height;
                }
                catch
                { }
            }

            /// <summary>
            /// Does nothing while the scroll bar is collapsed, so the wheel cannot move a canvas
            /// that already fits.
            /// </summary>
            public void MoveCanvasViaMouseWheelInput(MouseWheelEventArgs e)
            {
                if (Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    // Move the General Notes records canvas up / down accordingly to fit in view as
                    // much as possible alongside the other (command buttons, system fields) section
                    // below it, and set the scroll bar thumb accordingly as well:
                    if (e.Delta > 0)
                    {
                        try
                        {
                            // Wheel up computes the value as if the canvas top were 10 higher;
                            // with Height 500 and top 100 that is (138 - 110) * 100 / 48 ≈ 58.3,
                            // so the thumb moves up.
                            Parent.MainVertical_scrollbar.Value = (138 -
                                (Parent.GeneralNotes_canvas.Margin.Top + 10)) * 100 / (213 -
                                (Parent.Height - 335));
                        }
                        catch
                        { return; }
                    }
                    else
                    {
                        // Wheel down uses a top 10 lower; with the same numbers that is (138 - 90)
                        // * 100 / 48 = 100, so the thumb moves down.
                        try
                        {
                            Parent.MainVertical_scrollbar.Value = (138 -
                                (Parent.GeneralNotes_canvas.Margin.Top - 10)) * 100 / (213 -
                                (Parent.Height - 335));
                        }
                        catch
                        { return; }
                    }
                    // Reads Value back after WPF has coerced it into the bar's Minimum to Maximum
                    // range, so the canvas is moved to the clamped position; a failed assignment
                    // returns before this line.
                    Scroller.MoveCanvas(Parent.MainVertical_scrollbar.Value);
                }
            }

            /// <summary>
            /// Starts update mode the first time a focused field's text changes while a listed
            /// record is on screen; ResetFlags ends the tracking.
            /// </summary>
            public class UpdateRecordService
            {
                #region MEMBER FIELDS AND CLASSWIDE FIELDS / PROPERTIES

                public MainWindow.GeneralNotesCanvas Parent;

                /// <summary>
                /// Focus flags are set only by ResetCurrentControlHasFocusFlag here and cleared by
                /// ResetFlags; a change counts only while its field's flag is true.
                /// </summary>
                public bool NameFieldHasFocus = false;
                public bool CategoriesFieldHasFocus = false;
                public bool NoteFieldHasFocus = false;

                /// <summary>
                /// Public backing fields; only ResetFlags or direct writes set them back to false,
                /// since the property setters accept only true.
                /// </summary>
                public bool name_field_text_has_changed = false;
                public bool categories_field_text_has_changed = false;
                public bool note_field_text_has_changed = false;

                #endregion

                #region CONSTRUCTOR

                public UpdateRecordService(GeneralNotesCanvas ParentReference)
                {
                    Parent = ParentReference;
                }

                #endregion

                #region METHODS

                /// <summary>
                /// Clears all six flags; ClearControls calls it without moving focus, while
                /// ClearCurrentRecord and SaveCurrentRecord can return focus to the Names list.
                /// </summary>
                public void ResetFlags(bool SetFocusOnListBox)
                {
                    NameFieldHasFocus = false;
                    CategoriesFieldHasFocus = false;
                    NoteFieldHasFocus = false;

                    name_field_text_has_changed = false;
                    categories_field_text_has_changed = false;
                    note_field_text_has_changed = false;

                    if (SetFocusOnListBox)
                        Parent.Parent.GeneralNotesCanvas_Names_listbox.Focus();
                }

                #endregion

                #region PROPERTIES

                /// <summary>
                /// The setter ignores false and ignores true unless the Name field has focus, no
                /// record is being added and the Names list has items. The first accepted change
                /// marks the record as being updated and locks the other controls.
                /// </summary>
                public bool NameFieldTextHasChanged
                {
                    get
                    {
                        return name_field_text_has_changed;
                    }
                    set
                    {
                        // Repeated changes after the first return here, so update mode and the
                        // control lock are applied only once.
                        if (name_field_text_has_changed == value)
                            return;

                        if (NameFieldHasFocus
                            && value
                            && !Parent.RecordsManager.RecordBeingAdded
                            && Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count > 0)
                        {
                            Parent.RecordsManager.RecordBeingUpdated = true;
                            Parent.DisableControlsForUpdatingRecord = true;

                            // Stored last, so a rejected call leaves the flag unchanged.
                            name_field_text_has_changed = value;
                        }
                    }
                }

                /// <summary>
                /// Same rules as NameFieldTextHasChanged, gated on the Categories field having
                /// focus.
                /// </summary>
                public bool CategoriesFieldTextHasChanged
                {
                    get
                    {
                        return categories_field_text_has_changed;
                    }
                    set
                    {
                        if (categories_field_text_has_changed == value)
                            return;

                        if (CategoriesFieldHasFocus
                            && value
                            && !Parent.RecordsManager.RecordBeingAdded
                            && Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count > 0)
                        {
                            Parent.RecordsManager.RecordBeingUpdated = true;
                            Parent.DisableControlsForUpdatingRecord = true;

                            categories_field_text_has_changed = value;
                        }
                    }
                }

                /// <summary>
                /// Same rules as NameFieldTextHasChanged, gated on the Note field having focus.
                /// </summary>
                public bool NoteFieldTextHasChanged
                {
                    get
                    {
                        return note_field_text_has_changed;
                    }
                    set
                    {
                        if (note_field_text_has_changed == value)
                            return;
                        
                        if (NoteFieldHasFocus
                            && value
                            && !Parent.RecordsManager.RecordBeingAdded
                            && Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count > 0)
                        {
                            Parent.RecordsManager.RecordBeingUpdated = true;
                            Parent.DisableControlsForUpdatingRecord = true;

                            note_field_text_has_changed = value;
                        }
                    }
                }

                #endregion
            }

            public partial class ManageRecords
            {
                #region MEMBER FIELDS AND CLASSWIDE FIELDS / PROPERTIES

                public MainWindow.GeneralNotesCanvas Parent;

                /// <summary>
                /// At most one of adding and updating is expected at a time: SaveCurrentRecord and
                /// ClearCurrentRecord check RecordBeingAdded first.
                /// </summary>
                public bool RecordBeingAdded;
                public bool RecordBeingUpdated;
                public bool RecordBeingDeleted;

                /// <summary>
                /// True only while Add puts the new item into the Names list and selects it, then
                /// reset before Add returns.
                /// </summary>
                public bool RecordJustAdded = false;
                public bool CategoriesFieldToBeUpdated = false;

                private bool show_all_records;
                private bool hide_note_value = false;

                #endregion

                #region CONSTRUCTOR

                public ManageRecords(MainWindow.GeneralNotesCanvas PARENT)
                {
                    Parent = PARENT;
                }

                #endregion

                #region METHODS

                /// <summary>
                /// Builds a record from the fields and appends it to CurrentRecords and the Names
                /// list; returns false after a warning dialog if the trimmed name is already used
                /// or empty, leaving add mode on so the user can correct it.
                /// </summary>
                public bool Add()
                {
                    GeneralNotesInfo NewRecord = new GeneralNotesInfo();

                    string CandidateRecordName = StringFunctions.AutoReturnEmptyStringForNull(
                        Parent.Parent.GeneralNotesCanvas_Name_textbox.Text).Trim();

                    // The duplicate check runs over every record, not just the displayed category,
                    // and ignores case, so "Bank" clashes with "bank" in another category.
                    if (CheckIfRecordAlreadyExistsWithName(CandidateRecordName))
                    {
                        IndicateRecordWithNameAlreadyExists();
                        return false;
                    }

                    if (string.IsNullOrEmpty(CandidateRecordName))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();
                        return false;
                    }

                    NewRecord.Name = CandidateRecordName;

                    // With a category filter active and selected, the record takes that category
                    // and the Categories field is overwritten to match. With Show All on, the
                    // typed Categories text is used; otherwise Categories keeps the new record's
                    // default.
                    if (!ShowAllRecords
                        && Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex >= 0)
                    {
                        ComboBoxItem cbi = (ComboBoxItem)
                            Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedItem;

                        Parent.Parent.GeneralNotesCanvas_Categories_textbox.Text =
                            NewRecord.Categories = cbi.Content.ToString().Trim();
                    }
                    else if (ShowAllRecords)
                        NewRecord.Categories = StringFunctions.AutoReturnEmptyStringForNull(
                            Parent.Parent.GeneralNotesCanvas_Categories_textbox.Text).Trim();

                    NewRecord.Note = StringFunctions.AutoReturnEmptyStringForNull(
                        Parent.Parent.GeneralNotesNoteTextBox.ActualText).Trim();

                    // Added to the displayed subset, while the update time is stamped on the full
                    // set.
                    Parent.CurrentRecords.Add(NewRecord);

                    Parent.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.CurrentRecords.DataHasBeenChanged = true;

                    Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                    RecordBeingAdded = false;

                    // Raised before the item is added and selected, then cleared below, so it
                    // holds only during the list box changes.
                    RecordJustAdded = true;

                    ListBoxItem NewItem = new ListBoxItem();
                    NewItem.Content = NewRecord.Name;

                    Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Add(NewItem);

                    // Selects the new last item and copies that index into CurrentIndex; with four
                    // items before the add, both become 4 and the indicator reads "[5 of 5]".
                    Parent.CurrentRecords.CurrentIndex = Parent.Parent.GeneralNotesCanvas_Names_listbox.SelectedIndex =
                        Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Count - 1;
                    Parent.UpdateCurrentRecordNumberIndicator(Parent.Parent.GeneralNotesCanvas_Names_listbox.SelectedIndex);

                    RecordJustAdded = false;

                    return true;
                }

                /// <summary>
                /// Case-insensitive name search over every record, used when adding.
                /// </summary>
                private bool CheckIfRecordAlreadyExistsWithName(string Name)
                {
                    bool Result = false;

                    foreach (GeneralNotesInfo GeneralNote in Parent.Records)
                    {
                        if (string.Equals(GeneralNote.Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            Result = true;
                            break;
                        }
                    }

                    return Result;
                }

                /// <summary>
                /// Same search but skips the record with the given Id, so an edited record can keep
                /// its own name or change its letter case.
                /// </summary>
                private bool CheckIfRecordAlreadyExistsWithName(string Name, int IdOfRecordToIgnore)
                {
                    bool Result = false;

                    foreach (GeneralNotesInfo GeneralNote in Parent.Records)
                    {
                        if (GeneralNote.Id == IdOfRecordToIgnore)
                            continue;

                        if (string.Equals(GeneralNote.Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            Result = true;
                            break;
                        }
                    }

                    return Result;
                }

                /// <summary>
                /// Modal warning owned by the window; after it closes the caller returns false and
                /// the fields stay as typed.
                /// </summary>
                private void IndicateRecordWithNameAlreadyExists()
                {
                    CustomMessageBox cmb = new CustomMessageBox();
                    cmb.Owner = Parent.Parent;
                    cmb.Message = "A record already exists (possibly under a different Category, or "
                        + "no Category) with the name you are trying to assign to the new record you "
                        + "are creating. Please assign another name to your record, or press the Esc "
                        + "key to undo creating your new record, after you close this dialog.";
                    cmb.Caption = "Record Already Exists With Name";
                    cmb.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    cmb.Image = CustomMessageBox.MessageBoxImage.Warning;
                    cmb.WideWindow = true;
                    cmb.ShowDialog();
                }

                private void IndicateAtLeastNameFieldMustBePopulated()
                {
                    CustomMessageBox cmb = new CustomMessageBox();
                    cmb.Owner = Parent.Parent;
                    cmb.Message = "For your record to be valid, you must assign a value to its Name field.";
                    cmb.Caption = "Must Assign Value To Name Field";
                    cmb.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    cmb.Image = CustomMessageBox.MessageBoxImage.Warning;
                    cmb.ShowDialog();
                }

                /// <summary>
                /// Writes the fields back into the record at CurrentRecords.CurrentIndex and
                /// renames its list item; returns false with no selection or, after a warning, for
                /// a duplicate or empty name.
                /// </summary>
                public bool Update()
                {
                    // With no selection nothing is saved, and the caller sees a failure.
                    if (Parent.Parent.GeneralNotesCanvas_Names_listbox.SelectedIndex < 0)
                        return false;

                    BusinessLogic.GeneralNotesInfo CurrentRecord;

                    // The record is taken by CurrentIndex, not by the list selection, so both must
                    // point to the same entry.
                    CurrentRecord = Parent.CurrentRecords.GetRecord(Parent.CurrentRecords.CurrentIndex);

                    string CandidateRecordName = StringFunctions.AutoReturnEmptyStringForNull(
                        Parent.Parent.GeneralNotesCanvas_Name_textbox.Text).Trim();

                    // Checked against the full set while ignoring this record's own Id.
                    if (CheckIfRecordAlreadyExistsWithName(CandidateRecordName,
                        CurrentRecord.Id))
                    {
                        IndicateRecordWithNameAlreadyExists();
                        return false;
                    }

                    if (string.IsNullOrEmpty(CandidateRecordName))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();
                        return false;
                    }

                    CurrentRecord.Name = CandidateRecordName;
                    // Unlike Add, Categories always comes from the text box, whatever the combo
                    // box shows.
                    CurrentRecord.Categories = StringFunctions.AutoReturnEmptyStringForNull(
                        Parent.Parent.GeneralNotesCanvas_Categories_textbox.Text).Trim();
                    CurrentRecord.Note = StringFunctions.AutoReturnEmptyStringForNull(
                        Parent.Parent.GeneralNotesNoteTextBox.ActualText).Trim();

                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    // The list item at the same index is renamed in place, so the list order and
                    // selection stay unchanged.
                    ListBoxItem ExistingItem = (ListBoxItem)Parent.Parent.GeneralNotesCanvas_Names_listbox.Items[Parent.CurrentRecords.CurrentIndex];
                    ExistingItem.Content = CandidateRecordName;

                    Parent.CurrentRecords.DataHasBeenChanged = true;

                    Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                    return true;
                }

                /// <summary>
                /// An index with no record leaves the fields as they are.
                /// </summary>
                public void MoveToRecord(int RecordIndex)
                {
                    BusinessLogic.GeneralNotesInfo Record;

                    Record = Parent.CurrentRecords.GetRecord(RecordIndex);

                    if (Record != null)
                        DisplayRecord(Record);
                }

                /// <summary>
                /// Replaces the field contents with the record's values; null values become empty
                /// text.
                /// </summary>
                public void DisplayRecord(BusinessLogic.GeneralNotesInfo Record)
                {
                    // Clearing first resets the focus flags, so filling the fields here cannot
                    // start update mode through the change-flag setters.
                    ClearControls();

                    Parent.Parent.GeneralNotesCanvas_Name_textbox.Text =
                        StringFunctions.AutoReturnEmptyStringForNull(
                            Record.Name);

                    Parent.Parent.GeneralNotesCanvas_Categories_textbox.Text =
                        StringFunctions.AutoReturnEmptyStringForNull(
                            Record.Categories);

                    Parent.Parent.GeneralNotesNoteTextBox.ActualText =
                        StringFunctions.AutoReturnEmptyStringForNull(
                            Record.Note);
                }

                /// <summary>
                /// Empties the three fields; the flags are reset first so the text changes cannot
                /// count as edits.
                /// </summary>
                public void ClearControls()
                {
                    Parent.UpdateRecord.ResetFlags(false);

                    Parent.Parent.GeneralNotesCanvas_Name_textbox.Text = "";
                    Parent.Parent.GeneralNotesCanvas_Categories_textbox.Text = "";
                    Parent.Parent.GeneralNotesNoteTextBox.ActualText = "";
                }

                /// <summary>
                /// Rebuilds the Names list from CurrentRecords and selects the first item, or
                /// switches to the no-record state when the subset is empty. Pass true to keep the
                /// current combo box items and selection.
                /// </summary>
                public void LoadRecords(bool DoNotLoadCategoryComboBox)
                {
                    ClearControls();

                    Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Clear();

                    if (!DoNotLoadCategoryComboBox)
                        LoadCategoryComboBox();

                    // Empty subset: the list is cleared again but the combo box is kept so another
                    // category can still be chosen.
                    if (Parent.CurrentRecords.Count == 0)
                    {
                        Parent.DisableAndClearControls(true, false);
                        Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        Parent.EnableControls();

                        // Any add or update in progress is dropped, since the list is rebuilt
                        // under it.
                        RecordBeingAdded = RecordBeingUpdated = false;

                        ListBoxItem NewItem;
                        foreach (BusinessLogic.GeneralNotesInfo record in Parent.CurrentRecords)
                        {
                            NewItem = new ListBoxItem();
                            NewItem.Content = record.Name;
                            Parent.Parent.GeneralNotesCanvas_Names_listbox.Items.Add(NewItem);
                        }

                        // Selects index 0, so the first record of the subset is the one shown
                        // after loading.
                        Parent.Parent.GeneralNotesCanvas_Names_listbox.SelectedIndex = 0;
                    }
                }

                /// <summary>
                /// Fills the combo box from Categories and selects the saved CurrentCategory (first
                /// case-insensitive match), else the first item; for example with "Work" and "Home"
                /// and a saved "home", index 1 is selected.
                /// </summary>
                private void LoadCategoryComboBox()
                {
                    ComboBoxItem NewItem;

                    bool SetFromPreference = false;

                    Parent.Parent.GeneralNotesCanvas_Category_combobox.Items.Clear();

                    // With no categories the box stays empty and disabled, and the code-selection
                    // flag is not touched.
                    if (Parent.Categories.Count <= 0)
                    {
                        Parent.Parent.GeneralNotesCanvas_Category_combobox.IsEnabled = false;
                    }
                    else
                    {
                        Parent.Parent.GeneralNotesCanvas_Category_combobox.IsEnabled = true;

                        // Set for the whole fill so the selection changes made here can be told
                        // apart from the user's; it is cleared once filling ends.
                        Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = true;

                        foreach (String categoryName in Parent.Categories)
                        {
                            NewItem = new ComboBoxItem();
                            NewItem.Content = categoryName;
                            Parent.Parent.GeneralNotesCanvas_Category_combobox.Items.Add(NewItem);

                            // SetFromPreference stops later matches, so only the first matching
                            // item is selected.
                            if (!SetFromPreference
                                && !string.IsNullOrEmpty(Parent.Parent.Settings.GeneralNotesData.CurrentCategory)
                                && string.Equals(Parent.Parent.Settings.GeneralNotesData.CurrentCategory,
                                categoryName, StringComparison.OrdinalIgnoreCase))
                            {
                                Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex =
                                    Parent.Parent.GeneralNotesCanvas_Category_combobox.Items.Count - 1;

                                SetFromPreference = true;
                            }
                        }

                        // Was not set based on preference of last-saved state, so by default
                        // set to the first index in the collection:
                        if (!SetFromPreference
                            && Parent.Parent.GeneralNotesCanvas_Category_combobox.Items.Count > 0)
                        {
                            Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex = 0;
                        }

                        Parent.Parent.Settings.GeneralNotesData.SelectionChangeInitiatedByCode = false;
                    }
                }

                /// <summary>
                /// Commits whichever operation is in progress and returns false only if Add or
                /// Update rejected it. With neither in progress it does nothing and returns true.
                /// </summary>
                public bool SaveCurrentRecord(bool SetFocusOnListBox,
                    bool SuppressDisappearanceOfRecordMessage)
                {
                    bool Success = true;

                    // A successful add unlocks the controls; RecordBeingAdded was already cleared
                    // inside Add.
                    if (RecordBeingAdded)
                    {
                        if (Add())
                        {
                            Parent.DisableControlsForAddingRecord = false;
                            ResetCurrentControlHasFocusFlag();
                        }
                        else
                            Success = false;
                    }
                    else if (RecordBeingUpdated)
                    {
                        // After a successful update: optional disappearance warning, unlock, clear
                        // flags, then refresh the subset if the record left the filtered category.
                        if (Update())
                        {
                            // Shown before the flags are reset, while the Categories field still
                            // holds the saved text the check reads.
                            if (!SuppressDisappearanceOfRecordMessage)
                                AutoNotifyUserOfDisappearanceOfRecord();

                            Parent.DisableControlsForUpdatingRecord = false;
                            RecordBeingUpdated = false;

                            Parent.UpdateRecord.ResetFlags(SetFocusOnListBox);

                            // Refresh the category subset of records that show in view, since
                            // the Category value may have been changed to render this record
                            // no longer part of the current Category:
                            if (!ShowAllRecords
                                && Parent.Categories.Count > 0
                                && Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedIndex >= 0)
                            {
                                // Skipped when UpdatedCategoryToBeDisplayed is set, which leaves
                                // the list as it is.
                                if (string.IsNullOrEmpty(Parent.Categories.UpdatedCategoryToBeDisplayed))
                                {
                                    string selectedCategory;

                                    ComboBoxItem cbi = (ComboBoxItem)Parent.Parent.
                                        GeneralNotesCanvas_Category_combobox.SelectedItem;
                                    selectedCategory = cbi.Content.ToString();

                                    if (!DetermineIfCategoryInString(selectedCategory,
                                        Parent.Parent.GeneralNotesCanvas_Categories_textbox.Text))
                                    {
                                        // The subset is rebuilt from the saved CurrentCategory
                                        // setting, not from the combo box text read above.
                                        Parent.CurrentRecords = Parent.Records.GetSubset(
                                            Parent.Parent.Settings.GeneralNotesData.CurrentCategory);

                                        // true keeps the combo box items and selection while the
                                        // list reloads; the first record is then selected.
                                        LoadRecords(true);
                                    }
                                }
                            }

                            ResetCurrentControlHasFocusFlag();
                        }
                        else
                            Success = false;
                    }

                    // Stays true when neither adding nor updating was in progress.
                    return Success;
                }

                /// <summary>
                /// Modal notice naming the category the record no longer matches; the dialog's
                /// do-not-show-again choice is returned through the out parameter.
                /// </summary>
                private void IndicateRecordWillDisappear(string DeletedCategory,
                    out bool DoNotShowMessageAgain)
                {
                    CustomMessageBox cmb = new CustomMessageBox();
                    cmb.Owner = Parent.Parent;
                    cmb.Message = "Please note you just unassigned this record from the current category ("
                        + DeletedCategory
                        + ") of records being displayed. When this record is saved, it will disappear from "
                        + "view.\n\nIf you would like to view this record, check the Show All Records check box, "
                        + "on the ribbon menu, then click on the record name in the Names list box, at the center "
                        + "of this application.";
                    cmb.Caption = "Record About To Disappear";
                    cmb.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    cmb.Image = CustomMessageBox.MessageBoxImage.Information;
                    cmb.ShowDoNotShowMessageAgainCheckBox = true;
                    cmb.ShowDialog();

                    DoNotShowMessageAgain = cmb.DoNotShowMessageAgain;
                }

                /// <summary>
                /// True when the Categories field holds the category being displayed, compared
                /// case-insensitively. UpdatedCategoryToBeDisplayed takes priority over the combo
                /// box selection, and false is returned when neither gives a category.
                /// </summary>
                private bool DetermineIfRecordIsAssignedToCurrentRecordsCategory()
                {
                    bool RecordIsAssigned = false;

                    string selectedCategory;

                    ComboBoxItem cbi = null;

                    if (!string.IsNullOrEmpty(Parent.Categories.UpdatedCategoryToBeDisplayed))
                    {
                        selectedCategory = Parent.Categories.UpdatedCategoryToBeDisplayed;
                    }
                    else
                    {
                        cbi = (ComboBoxItem)Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedItem;
                        if (cbi == null)
                            return RecordIsAssigned;

                        selectedCategory = cbi.Content.ToString();
                    }

                    // The Categories text is split into individual names by GetCategoriesData
                    // before each is compared.
                    List<string> categories = GetCategoriesData(StringFunctions.AutoReturnEmptyStringForNull(
                    Parent.Parent.GeneralNotesCanvas_Categories_textbox.Text));

                    foreach (string category in categories)
                    {
                        if (string.Equals(category, selectedCategory, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }

                    return RecordIsAssigned;
                }

                /// <summary>
                /// Warns only when the user has not turned the warning off, a category filter is
                /// active, and the saved Categories text no longer holds the displayed category.
                /// </summary>
                private void AutoNotifyUserOfDisappearanceOfRecord()
                {
                    if (!Parent.Parent.Settings.GeneralNotesData.DoNotShowRecordWillDisappearMessageAgain

                        && !ShowAllRecords

                        && !DetermineIfRecordIsAssignedToCurrentRecordsCategory())
                    {
                        ComboBoxItem cbi = (ComboBoxItem)Parent.Parent.GeneralNotesCanvas_Category_combobox.SelectedItem;
                        // The dialog names the combo box selection, so without one no warning is
                        // shown.
                        if (cbi == null) return;

                        bool DoNotShowMessageAgain;
                        IndicateRecordWillDisappear(cbi.Content.ToString(), out DoNotShowMessageAgain);

                        Parent.Parent.Settings.GeneralNotesData.DoNotShowRecordWillDisappearMessageAgain =
                            DoNotShowMessageAgain;
                        
                        // The settings are marked changed only when the user opts out, so they are
                        // saved only if that choice changed.
                        if (DoNotShowMessageAgain)
                        {
                            Parent.Parent.Settings.DataHasBeenChanged = true;
                        }
                    }
                }

                /// <summary>
                /// Abandons the add or update in progress: re-enables the controls, restores the
                /// current record from CurrentRecords, and returns focus to the Names list. With
                /// nothing in progress only the two flags are reset.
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

                    // Both flags are still set at this point and are cleared only at the end, so
                    // this block runs for either operation.
                    if (RecordBeingAdded || RecordBeingUpdated)
                    {
                        ClearControls();

                        // When the subset is empty the fields stay blank after ClearControls.
                        if (Parent.CurrentRecords.Count > 0)
                            DisplayRecord(Parent.CurrentRecords[Parent.CurrentRecords.CurrentIndex]);

                        Parent.Parent.GeneralNotesCanvas_Names_listbox.Focus();

                        ResetCurrentControlHasFocusFlag();
                    }

                    // Cleared after the checks above, since those checks depend on the old values.
                    RecordBeingAdded = false;
                    RecordBeingUpdated = false;
                }

                /// <summary>
                /// Sets the focus flag of whichever tracked field currently holds keyboard focus,
                /// matching by control Name, so typing can keep being detected after a save or
                /// cancel. Other flags are never cleared here, and nothing happens if focus is not
                /// on a FrameworkElement.
                /// </summary>
                private void ResetCurrentControlHasFocusFlag()
                {
                    IInputElement CurrentFocus = Keyboard.FocusedElement;
                    FrameworkElement CurrentControl = CurrentFocus as FrameworkElement;

                    if (CurrentControl == null)
                        return;

                    if (CurrentControl.Name ==
                        Parent.Parent.GeneralNotesCanvas_Name_textbox.Name)
                    {
                        Parent.UpdateRecord.NameFieldHasFocus = true;
                    }

                    else if (CurrentControl.Name ==
                        Parent.Parent.GeneralNotesNoteTextBox.TextBoxControl.Name)
                    {
                        Parent.UpdateRecord.NoteFieldHasFocus = true;
                    }

                    else if (CurrentControl.Name ==
                        Parent.Parent.GeneralNotesCanvas_Categories_textbox.Name)
                    {
                        Parent.UpdateRecord.CategoriesFieldHasFocus = true;
                    }
                }

                /// <summary>
                /// Returns true after showing a modal notice if an add or update is in progress, so
                /// the caller can stay in this section; returns false and shows nothing otherwise.
                /// </summary>
                public bool NotifyUserIfRecordIsBeingAddedOrModified()
                {
                    bool Result = false;

                    if (RecordBeingAdded || RecordBeingUpdated)
                    {
                        CustomMessageBox cmb = new CustomMessageBox();
                        cmb.Owner = Parent.Parent;
                        cmb.Message = "Your current General Notes record is being added or modified. Please "
                            + "complete the operation before trying to exit the General Notes section of the "
                            + "application, or leave the application entirely.\n\nNote: you may alternately "
                            + "press the Esc key after you have exited this dialog, to exit the record addition "
                            + "/ modification you are making.";
                        cmb.Caption = "Record being Added or Modified";
                        cmb.Buttons = CustomMessageBox.MessageBoxButton.OK;
                        cmb.Image = CustomMessageBox.MessageBoxImage.Information;
                        cmb.ShowDialog();

                        // The dialog only has OK, so true means an operation is pending, not that
                        // the user made a choice.
                        Result = true;
                    }

                    return Result;
                }

                #endregion
            }
        }
        #endregion
    }
}
