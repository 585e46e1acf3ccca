/*
 * Backs the password-record panel of the main window. ConcealedTextTextBox keeps the real text of
 * a masked box apart from the bullets it shows, and maps selections and edits in the control back
 * onto that real text. PasswordsCanvas moves the panel and its scrollbar as the window is resized
 * or the wheel turns, and locks the ribbon while a record is being edited or added. Through
 * ManageRecords it copies records from the business-logic collections into the form fields, and
 * back again on Add or Update, which check the name, store trimmed values, mark the data changed
 * and set the status bar to save pending. CurrentRecords is not created by the constructor, so it
 * must be assigned before any record method runs.
 */
using System;

using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

namespace DC_Password_Saver
{
    public partial class MainWindow: RibbonWindow
    {
        #region Concealed text (actual character replacement) class
        public partial class ConcealedTextTextBox
        {
            // Class has methods designed to preserve the password
            // in the application, even when showing asterisks (*)
            // in the password box.
            //
            // You don't WANT to set the values for the password
            // textbox by using asterisks, because that's not
            // what gets stored in the database.

            private void PopulateControlWithHiddenText()
            {
                // The control is only ever given bullets or kept whitespace, while actual_text
                // keeps the real characters that are stored.
                string AsteriskString = "";
                int length_of_chars = this.actual_text.Length;

                // Single-line mode writes one bullet per character, so the masked text is as long
                // as the real text; "abc" becomes three bullets.
                if (!MultilineTextBox)
                {
                    for (int i = 0; (i <= length_of_chars - 1); i++)
                        AsteriskString = AsteriskString + BulletCharacter;
                }
                else
                {
                    // Multiline mode keeps newline, carriage return and space as they are, so the
                    // masked note keeps its line breaks and word gaps. For example, "ab c"
                    // followed by CR LF and "d" shows two bullets, a space, the CR LF and one
                    // bullet.
                    foreach (char c in this.actual_text)
                    {
                        if ((c == '\n') || (c == '\r') || (c == ' '))
                            AsteriskString = (AsteriskString + c.ToString());
                        else
                            AsteriskString = (AsteriskString + BulletCharacter);
                    }
                }

                // Replaces whatever the control showed before, so any selection in it refers to
                // the new masked string.
                TextBoxControl.Text = AsteriskString;
            }

            /// <summary>
            /// Returns the real characters under the control's current selection, since the
            /// control's own selected text would only be bullets. This relies on the masked and
            /// real text having equal length, which holds character for character in both modes of
            /// PopulateControlWithHiddenText, and the selection must lie inside ActualText.
            /// </summary>
            public string ActualSelectedText
            {
                get
                {
                    int start = this.TextBoxControl.SelectionStart;
                    int length = this.TextBoxControl.SelectionLength;

                    string text = "";

                    // Splits the text into one-character strings so the copy loop below can index
                    // them.
                    List<string> chars = new List<string>();
                    for (int i = 0; (i <= (this.ActualText.Length - 1));i++)
                        chars.Add(this.ActualText.Substring(i, 1));

                    // End is the inclusive last index. Start 2 with length 3 gives end 4 and
                    // copies characters 2, 3 and 4; a length of 0 gives end start-1, so nothing is
                    // copied and "" is returned.
                    int end = (start + length) - 1;
                    for (int i = start; (i <= end); i++)
                        text = (text + chars[i]);

                    return text;
                }
            }

            /// <summary>
            /// Replaces a range of the real text with OverWritingText, stores the result in
            /// actual_text, redraws the control and returns the new text. For example, "abcdef"
            /// with start 2, length 2 and "X" keeps the prefix "ab", drops "abcd" from the list
            /// leaving "ef", and gives "abXef".
            /// </summary>
            public string OverwriteActualText(string OverWritingText, int SelectionStart, int SelectionLength)
            {
                string new_text = "";

                List<string> chars = new List<string>();
                for (int i = 0; (i <= (this.ActualText.Length - 1)); i++)
                    chars.Add(this.ActualText.Substring(i, 1));
                
                // Before the selection.
                for (int i = 0; (i < SelectionStart); i++)
                    new_text = (new_text + chars[i]);

                // Remove selection.
                int end = (SelectionStart + SelectionLength) - 1;
                // This drops the prefix and the selection together from the front of the list,
                // because the prefix was already copied into new_text above; what is left is the
                // text after the selection.
                for (int i = 0; (i <= end); i++)
                    chars.RemoveAt(0);

                // With an empty selection, one more character is taken from the front. So "abcdef"
                // with start 2, length 0 and "X" gives "abXdef", and at least one character must
                // follow the caret or RemoveAt fails.
                if (SelectionLength == 0)
                    chars.RemoveAt(0);
                
                new_text = (new_text + OverWritingText);
                
                // After the selection + all of SelectedText
                for (int i = 0; (i <= (chars.Count - 1)); i++)
                    new_text = (new_text + chars[i]);

                // The real text is stored before redrawing so that PopulateControl works from the
                // updated value; the argument passed is the inverse of HideTextValue.
                actual_text = new_text;

                if (this.HideTextValue)
                    PopulateControl(false);
                else
                    PopulateControl(true);

                return new_text;
            }

            /// <summary>
            /// Places the caret at SelectionIndex, clamped to the end of the text; with a
            /// 5-character text, index 9 becomes 5, just after the last character. The selection is
            /// then collapsed so no masked characters stay highlighted.
            /// </summary>
            public void RepositionCursor(int SelectionIndex)
            {
                if ((SelectionIndex <= (actual_text.Length - 1)))
                    this.TextBoxControl.SelectionStart = SelectionIndex;
                else
                    this.TextBoxControl.SelectionStart = actual_text.Length;

                this.TextBoxControl.SelectionLength = 0;
            }
        }
        #endregion

        #region Wrapper for canvas component and its contained controls
        public partial class PasswordsCanvas
        {
            /// <summary>
            /// Owning window; every control this class reads or changes is reached through it.
            /// </summary>
            public MainWindow Parent;
            public ScrollElements Scroller;
            /// <summary>
            /// Window height from the previous AutoPositionCanvas call; it stays 0 until the first
            /// call, so that call only records the height.
            /// </summary>
            double PreviousWindowHeight;

            /// <summary>
            /// Full record set, used for duplicate-name checks and for the update timestamp.
            /// </summary>
            public BusinessLogic.PasswordInfoRecords Records;
            /// <summary>
            /// Records currently listed in the names list box; its CurrentIndex and order must
            /// match the list, since Add, Update and MoveToRecord index it by list position.
            /// </summary>
            public BusinessLogic.PasswordInfoRecords CurrentRecords;
            public BusinessLogic.CategoryRecords Categories;

            public ManageRecords RecordsManager;

            public ShowButtonSettingService HideNoteSetting;

            /// <summary>
            /// Scroller and RecordsManager receive this instance, so they share its fields;
            /// update_record is created here because the UpdateRecord property only returns it.
            /// </summary>
            public PasswordsCanvas(MainWindow PARENT)
            {
                Parent = PARENT;
                Scroller = new ScrollElements(this);

                Records = new BusinessLogic.PasswordInfoRecords();
                Categories = new BusinessLogic.CategoryRecords();

                RecordsManager = new ManageRecords(this);
                update_record = new UpdateRecordService(this);

                // Binds the hide-note setting to the ribbon toggle button of the parent window.
                HideNoteSetting = new ShowButtonSettingService(Parent.HideNote_ribbontogglebutton);

                // Subscribes the centring handler, so the record indicator is recentred whenever
                // its layout changes.
                Parent.PasswordsCanvas_RecordIndicator_label.LayoutUpdated += new EventHandler(CurrentRecordNumberIndicator_LayoutUpdated);
            }

            #region Code for automatically keeping current record indicator centered
            /// <summary>
            /// Centres the indicator label in a 120-unit strip that starts at left 0. A 40-wide
            /// label gets left (120 - 40) / 2 = 40; a label wider than 120 gets a negative left.
            /// </summary>
            void CurrentRecordNumberIndicator_LayoutUpdated(object sender, EventArgs e)
            {
                double ProposedNewLeftCoordinate;

                double ActualWidthOfLabel = Parent.PasswordsCanvas_RecordIndicator_label.ActualWidth;

                ProposedNewLeftCoordinate = 0 + ((120 - ActualWidthOfLabel) / 2);

                Canvas.SetLeft(Parent.PasswordsCanvas_RecordIndicator_label, ProposedNewLeftCoordinate);
            }
            #endregion

            #region CANVAS POSITIONING AND AUTOHIDING, AND SCROLLBAR POSITIONING AND AUTOHIDING CODE

            /// <summary>
            /// Slides the canvas down or up by the change in window height, only while its top
            /// margin is under 138 and at least 460 units of window lie below that top. For
            /// example, top 100 with the previous height 600 and a new height 650 gives 150, which
            /// is capped at 138.
            /// </summary>
            public void AutoPositionCanvas(double WindowHeight)
            {
                double newtop;
                if (((Parent.Passwords_canvas.Margin.Top < 138) && ((WindowHeight - Parent.Passwords_canvas.Margin.Top) >= 460)))
                {
                    if (PreviousWindowHeight > 0)
                    {
                        newtop = Parent.Passwords_canvas.Margin.Top + (WindowHeight - PreviousWindowHeight);
                        if ((newtop > 138))
                            newtop = 138;

                        // The left margin is always reset to 187; only the top moves.
                        Parent.Passwords_canvas.Margin = new Thickness(187, newtop, 0, 0);
                        // Control visibility is recalculated from the new top, so controls that
                        // scrolled out of view can be hidden.
                        Scroller.AutoSetCanvasControlsVisibility(newtop);
                    }
                }

                // Recorded even when the canvas did not move, so the next change is measured from
                // this call's height.
                PreviousWindowHeight = WindowHeight;
            }

            /// <summary>
            /// Maps the canvas top margin to a scrollbar value using (140 - top) * 100 / (213 -
            /// (height - 459)). With top 138 and height 600 this gives 200 / 72, about 2.78. Any
            /// exception from setting Value is ignored, which leaves the previous value.
            /// </summary>
            public void AutoPositionScrollBarThumb()
            {
                try
                {
                    Parent.MainVertical_scrollbar.Value = ((140 - Parent.Passwords_canvas.Margin.Top) * 100) / (213 - (Parent.Height - 459));
                }
                catch
                { }
            }

            /// <summary>
            /// Uses one threshold of 668: at or above it the scrollbar is collapsed, and below it
            /// the scrollbar is shown. The visibility is only changed when it differs, so repeated
            /// calls with similar heights do nothing.
            /// </summary>
            public void AutoHideScrollBar(double WindowHeight)
            {
                if ((WindowHeight >= 668) && (Parent.MainVertical_scrollbar.Visibility == Visibility.Visible))
                {
                    Parent.MainVertical_scrollbar.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if ((WindowHeight < 668) && (Parent.MainVertical_scrollbar.Visibility == Visibility.Collapsed))
                {
                    Parent.MainVertical_scrollbar.Visibility = System.Windows.Visibility.Visible;
                }
            }
            #endregion

            #region Scollbar thumb size adjustment
            /// <summary>
            /// Scales the thumb by the visible controls area, which is the window height minus 378,
            /// against a fixed canvas height of 143. A height of 600 gives 222, and 500 * 222 / 143
            /// is about 776.2.
            /// </summary>
            public void AdjustScrollBarThumbSize()
            {
                double ControlsArea = (Parent.Height - 138) - (160 + 80);
                double CanvasHeight = 143;
                try
                {
                    Parent.MainVertical_scrollbar.ViewportSize = (500 * ControlsArea) / CanvasHeight;
                }
                catch
                { }
            }
            #endregion

            /// <summary>
            /// Only acts while the scrollbar is visible. Wheel up computes the value as if the
            /// canvas top were 10 units lower in number, and wheel down as if it were 10 higher;
            /// for example, top 128, height 600 and wheel up give (138 - 138) * 100 / 69 = 0.
            /// </summary>
            public void MoveCanvasViaMouseWheelInput(MouseWheelEventArgs e)
            {
                if (Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    if ((e.Delta > 0))
                    {
                        try
                        {
                            Parent.MainVertical_scrollbar.Value = ((138 - (Parent.Passwords_canvas.Margin.Top + 10)) * 100) / (213 - (Parent.Height - (160 + 296)));
                        }
                        catch
                        {
                            // If the value cannot be set, the method returns before moving the
                            // canvas, so the canvas and scrollbar stay in step.
                            return;
                        }
                    }
                    else
                    {
                        try
                        {
                            Parent.MainVertical_scrollbar.Value = ((138 - (Parent.Passwords_canvas.Margin.Top - 10)) * 100) / (213 - (Parent.Height - (160 + 296)));
                        }
                        catch
                        {
                            return;
                        }
                    }

                    // The canvas is moved from the value read back, which WPF has coerced into the
                    // scrollbar's minimum to maximum range.
                    Scroller.MoveCanvas(Parent.MainVertical_scrollbar.Value);
                }
            }

            #region Properties for controlling/disabling controls
            /// <summary>
            /// True puts the status bar into Edit mode and disables the ribbon commands and the
            /// category combo box, so the user cannot leave or reload the record being edited;
            /// false restores Browse mode and enables them all. The setter applies these effects
            /// even when the value is unchanged.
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
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Edit;

                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = false;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = false;
                        Parent.SortRecords_ribbonbutton.IsEnabled = false;
                        Parent.Add_ribbonbutton.IsEnabled = false;
                        Parent.Delete_ribbonbutton.IsEnabled = false;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = false;
                        Parent.HideData_ribbonbutton.IsEnabled = false;
                        Parent.Login_ribbonbutton.IsEnabled = false;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = false;

                        Parent.PasswordsCanvas_Category_combobox.IsEnabled = false;
                    }
                    else
                    {
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Browse;

                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = true;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = true;
                        Parent.SortRecords_ribbonbutton.IsEnabled = true;
                        Parent.Add_ribbonbutton.IsEnabled = true;
                        Parent.Delete_ribbonbutton.IsEnabled = true;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = true;
                        Parent.HideData_ribbonbutton.IsEnabled = true;
                        Parent.Login_ribbonbutton.IsEnabled = true;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = true;

                        Parent.PasswordsCanvas_Category_combobox.IsEnabled = true;
                    }
                }
            }
            private bool disable_controls_for_updating_record = false;

            /// <summary>
            /// Has the same effects as DisableControlsForUpdatingRecord but its own flag; setting
            /// either one to false re-enables the controls, whatever the other flag holds.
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
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Edit;
                        
                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = false;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = false;
                        Parent.SortRecords_ribbonbutton.IsEnabled = false;
                        Parent.Add_ribbonbutton.IsEnabled = false;
                        Parent.Delete_ribbonbutton.IsEnabled = false;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = false;
                        Parent.HideData_ribbonbutton.IsEnabled = false;
                        Parent.Login_ribbonbutton.IsEnabled = false;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = false;

                        Parent.PasswordsCanvas_Category_combobox.IsEnabled = false;
                    }
                    else
                    {
                        Parent.StatusBarManager.InteractionMode = ManageStatusBar.InteractionValues.Browse;

                        Parent.ShowAllRecords_ribboncheckbox.IsEnabled = true;
                        Parent.LaunchWebSite_ribbonbutton.IsEnabled = true;
                        Parent.SortRecords_ribbonbutton.IsEnabled = true;
                        Parent.Add_ribbonbutton.IsEnabled = true;
                        Parent.Delete_ribbonbutton.IsEnabled = true;
                        Parent.SaveSyncData_ribbonbutton.IsEnabled = true;
                        Parent.HideData_ribbonbutton.IsEnabled = true;
                        Parent.Login_ribbonbutton.IsEnabled = true;
                        Parent.Main_ribbonapplicationmenu.IsEnabled = true;

                        Parent.PasswordsCanvas_Category_combobox.IsEnabled = true;
                    }
                }
            }
            private bool disable_controls_for_adding_record = false;
            #endregion

            #region Class encapsulating flags for noting when a given record member has been updated
            // The intention of this class is to avoid prompting the user to update a record,
            // when the user selectes a new record, which causes the current record to be updated,
            // when the new record may not actually have any change to it. Just because the user
            // clicks into a field doesn't mean that the user actually changed the data in the field
            // for purposes of needing to update a record.

            public UpdateRecordService UpdateRecord
            {
                get
                {
                    return update_record; 
                }
            }
            /// <summary>
            /// Created in the constructor and exposed through the read-only UpdateRecord property.
            /// </summary>
            private UpdateRecordService update_record;

            /// <summary>
            /// Tracks for each field whether it has focus and whether its text changed, so a record
            /// only enters update mode on a real edit in the focused field.
            /// </summary>
            public class UpdateRecordService
            {
                /// <summary>
                /// Canvas that owns this service; the gates below read its RecordsManager and,
                /// through its Parent, the names list box.
                /// </summary>
                public PasswordsCanvas Parent;

                public UpdateRecordService(PasswordsCanvas ParentReference)
                {
                    Parent = ParentReference;
                }

                /// <summary>
                /// Focus flags are public fields; they are cleared only by ResetFlags or by direct
                /// assignment.
                /// </summary>
                public bool NameFieldHasFocus = false;
                public bool URLFieldHasFocus = false;
                public bool UserNameFieldHasFocus = false;
                public bool PasswordFieldHasFocus = false;
                public bool EmailFieldHasFocus = false;
                public bool CategoriesFieldHasFocus = false;
                public bool NoteFieldHasFocus = false;

                /// <summary>
                /// Backing fields for the change properties; writing them directly bypasses the
                /// focus and mode checks in the setters.
                /// </summary>
                public bool name_field_text_has_changed = false;
                public bool URL_field_text_has_changed = false;
                public bool username_field_text_has_changed = false;
                public bool password_field_text_has_changed = false;
                public bool email_field_text_has_changed = false;
                public bool categories_field_text_has_changed = false;
                public bool note_field_text_has_changed = false;

                /// <summary>
                /// Clears all fourteen flags. Because ClearControls calls this before fields are
                /// refilled, a change setter run during refilling finds no focus flag set and
                /// changes nothing.
                /// </summary>
                public void ResetFlags(bool SetFocusOnListBox)
                {
                    NameFieldHasFocus = URLFieldHasFocus = UserNameFieldHasFocus = PasswordFieldHasFocus = EmailFieldHasFocus = CategoriesFieldHasFocus = NoteFieldHasFocus = false;
                    name_field_text_has_changed = URL_field_text_has_changed = username_field_text_has_changed = password_field_text_has_changed = email_field_text_has_changed = categories_field_text_has_changed = note_field_text_has_changed = false;
                    // Focusing the list box moves focus away from the edit fields once the flags
                    // no longer track them.
                    if (SetFocusOnListBox)
                        Parent.Parent.PasswordsCanvas_Names_listbox.Focus();
                }

                /// <summary>
                /// The setter ignores an unchanged value. It only stores true when the name field
                /// has focus, no record is being added and the list has at least one item; it then
                /// marks the record as being updated and locks the ribbon. Setting false never
                /// takes effect here, because value must be true, so reset through ResetFlags
                /// instead.
                /// </summary>
                public bool NameFieldTextHasChanged
                {
                    get
                    {
                        return name_field_text_has_changed;
                    }
                    set
                    {
                        if (!(name_field_text_has_changed == value))
                        {
                            if ((NameFieldHasFocus && value && (!Parent.RecordsManager.RecordBeingAdded)) && (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0))
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;

                                name_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Uses the same gate as NameFieldTextHasChanged, keyed to URLFieldHasFocus.
                /// </summary>
                public bool URLFieldTextHasChanged
                {
                    get
                    {
                        return URL_field_text_has_changed;
                    }
                    set
                    {
                        if (!(URL_field_text_has_changed == value))
                        {
                            if ((URLFieldHasFocus && value && (!Parent.RecordsManager.RecordBeingAdded)) && (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0))
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;

                                URL_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Uses the same gate as NameFieldTextHasChanged, keyed to UserNameFieldHasFocus.
                /// </summary>
                public bool UserNameFieldTextHasChanged
                {
                    get
                    {
                        return username_field_text_has_changed;
                    }
                    set
                    {
                        if (!(username_field_text_has_changed == value))
                        {
                            if ((UserNameFieldHasFocus && value && (!Parent.RecordsManager.RecordBeingAdded)) && (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0))
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;

                                username_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Uses the same gate as NameFieldTextHasChanged, keyed to PasswordFieldHasFocus.
                /// </summary>
                public bool PasswordFieldTextHasChanged
                {
                    get
                    {
                        return password_field_text_has_changed;
                    }
                    set
                    {
                        if (!(password_field_text_has_changed == value))
                        {
                            if ((PasswordFieldHasFocus && value && (!Parent.RecordsManager.RecordBeingAdded)) && (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0))
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;

                                password_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Uses the same gate as NameFieldTextHasChanged, keyed to EmailFieldHasFocus.
                /// </summary>
                public bool EmailFieldTextHasChanged
                {
                    get
                    {
                        return email_field_text_has_changed;
                    }
                    set
                    {
                        if (!(email_field_text_has_changed == value))
                        {
                            if ((EmailFieldHasFocus && value && (!Parent.RecordsManager.RecordBeingAdded)) && (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0))
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;

                                email_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Uses the same gate as NameFieldTextHasChanged, keyed to CategoriesFieldHasFocus.
                /// </summary>
                public bool CategoriesFieldTextHasChanged
                {
                    get
                    {
                        return categories_field_text_has_changed;
                    }
                    set
                    {
                        if (!(categories_field_text_has_changed == value))
                        {
                            if ((CategoriesFieldHasFocus && value && (!Parent.RecordsManager.RecordBeingAdded)) && (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0))
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;

                                categories_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Uses the same gate as NameFieldTextHasChanged, keyed to NoteFieldHasFocus.
                /// </summary>
                public bool NoteFieldTextHasChanged
                {
                    get
                    {
                        return note_field_text_has_changed;
                    }
                    set
                    {
                        if (!(note_field_text_has_changed == value))
                        {
                            if ((NoteFieldHasFocus && value && (!Parent.RecordsManager.RecordBeingAdded)) && (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0))
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;

                                note_field_text_has_changed = value;
                            }
                        }
                    }
                }
            }
            #endregion

            #region Class encapsulating and automating handling of controls
            public partial class ManageRecords
            {
                public PasswordsCanvas Parent;

                /// <summary>
                /// RecordBeingAdded blocks the change flags above from starting an update while a
                /// new record is being typed.
                /// </summary>
                public bool RecordBeingAdded;
                public bool RecordBeingUpdated;
                public bool RecordBeingDeleted;
                /// <summary>
                /// Set true only while Add selects the new list item and refreshes the indicator,
                /// so code run during that selection can tell it apart from a user selection.
                /// </summary>
                public bool RecordJustAdded = false;

                private bool show_all_records;

                public bool CategoriesFieldToBeUpdated = false;

                private bool hide_note_value = false;

                public ManageRecords(PasswordsCanvas PARENT)
                {
                    Parent = PARENT;
                }

                /// <summary>
                /// Builds a new record from the form fields and returns false without changing
                /// anything if the name is a duplicate or empty. The duplicate check runs first,
                /// against Records and ignoring case, so "bank" is rejected when "Bank" exists.
                /// </summary>
                public bool Add()
                {
                    BusinessLogic.PasswordInfo NewRecord = new BusinessLogic.PasswordInfo();

                    string UserProvidedName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Name_textbox.Text).Trim();

                    if (CheckIfRecordAlreadyExistsWithName(UserProvidedName))
                    {
                        IndicateRecordWithNameAlreadyExists();
                        return false;
                    }
                    if (String.IsNullOrEmpty(UserProvidedName))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();
                        return false;
                    }

                    NewRecord.Name = UserProvidedName;

                    NewRecord.URL = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_URL_textbox.Text).Trim();
                    NewRecord.UserName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Username_textbox.Text).Trim();
                    // The password and note are read from ActualText, not the displayed bullets.
                    NewRecord.Password = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordTextBox.ActualText).Trim();
                    NewRecord.Email = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Email_textbox.Text).Trim();

                    // When not showing all records and a category is selected in the combo box,
                    // that category is used and also written into the categories text box. When
                    // showing all records, the text box value is used; otherwise Categories keeps
                    // the new record's default.
                    if ((!ShowAllRecords) && (Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex >= 0))
                    {
                        ComboBoxItem CategoryComboBoxItem = (ComboBoxItem)Parent.Parent.PasswordsCanvas_Category_combobox.SelectedItem;
                        Parent.Parent.PasswordsCanvas_Categories_textbox.Text = NewRecord.Categories = CategoryComboBoxItem.Content.ToString().Trim();
                    }
                    else if (ShowAllRecords) NewRecord.Categories = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Categories_textbox.Text).Trim();

                    NewRecord.Note = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsNoteTextBox.ActualText).Trim();

                    // The timestamp is set on Records, while the new record itself goes into
                    // CurrentRecords.
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    Parent.CurrentRecords.Add(NewRecord);

                    Parent.CurrentRecords.DataHasBeenChanged = true;
                    Parent.Parent.StatusBarManager.DataSavingMode = MainWindow.ManageStatusBar.DataSavingValues.SavePending;

                    RecordBeingAdded = false;
                    RecordJustAdded = true;

                    // The list item is appended last, matching the record appended to
                    // CurrentRecords, so the same index is then set on both the list and
                    // CurrentIndex.
                    ListBoxItem NewItem = new ListBoxItem();
                    NewItem.Content = UserProvidedName;
                    Parent.Parent.PasswordsCanvas_Names_listbox.Items.Add(NewItem);

                    Parent.CurrentRecords.CurrentIndex = Parent.Parent.PasswordsCanvas_Names_listbox.SelectedIndex = Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count - 1;

                    Parent.UpdateCurrentRecordNumberIndicator(Parent.Parent.PasswordsCanvas_Names_listbox.SelectedIndex);

                    // Cleared once the selection and indicator are updated, so the flag covers
                    // only that window.
                    RecordJustAdded = false;

                    return true;
                }

                /// <summary>
                /// Returns at the first case-insensitive name match in Records, not only in the
                /// listed subset.
                /// </summary>
                bool CheckIfRecordAlreadyExistsWithName(string Name)
                {
                    bool result = false;

                    foreach (BusinessLogic.PasswordInfo ExistingRecord in Parent.Records)
                    {
                        if (String.Equals(ExistingRecord.Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            result = true;
                            break;
                        }
                    }
                    return result;
                }

                /// <summary>
                /// Skips the record with the given Id, so a record being updated may keep its own
                /// name.
                /// </summary>
                bool CheckIfRecordAlreadyExistsWithName(string Name, int IdOfRecordToIgnore)
                {
                    bool result = false;

                    foreach (BusinessLogic.PasswordInfo ExistingRecord in Parent.Records)
                    {
                        if (ExistingRecord.Id == IdOfRecordToIgnore)
                        {
                            continue;
                        }

                        if (String.Equals(ExistingRecord.Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            result = true;
                            break;
                        }
                    }
                    return result;
                }

                /// <summary>
                /// Shows a modal warning; the call blocks until the dialog is closed.
                /// </summary>
                void IndicateRecordWithNameAlreadyExists()
                {
                    CustomMessageBox MessageBox = new CustomMessageBox();

                    MessageBox.Owner = Parent.Parent;

                    MessageBox.Message = "A record already exists (possibly under a different Category, "
                                            + "or no Category) with the name you are trying to assign to the new record you are creating. "
                                            + "Please assign another name to your record, or press the Esc key to undo creating your"
                                            + " new record, after you close this dialog.";
                    MessageBox.Caption = "Record Already Exists With Name";
                    MessageBox.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    MessageBox.Image = CustomMessageBox.MessageBoxImage.Warning;
                    MessageBox.WideWindow = true;

                    MessageBox.ShowDialog();
                }

                void IndicateAtLeastNameFieldMustBePopulated()
                {
                    CustomMessageBox MessageBox = new CustomMessageBox();

                    MessageBox.Owner = Parent.Parent;

                    MessageBox.Message = "For your record to be valid, you must assign a value to its Name field.";
                    MessageBox.Caption = "Must Assign Value To Name Field";
                    MessageBox.Buttons = CustomMessageBox.MessageBoxButton.OK;
                    MessageBox.Image = CustomMessageBox.MessageBoxImage.Warning;

                    MessageBox.ShowDialog();
                }

                /// <summary>
                /// Writes the form fields back into the record at CurrentRecords.CurrentIndex and
                /// renames its list item. It returns false when nothing is selected, or with no
                /// changes when the name is a duplicate of another record or empty. Unlike Add,
                /// Categories always comes from the text box.
                /// </summary>
                public bool Update()
                {
                    if (Parent.Parent.PasswordsCanvas_Names_listbox.SelectedIndex < 0)
                        return false;

                    BusinessLogic.PasswordInfo CurrentRecord = Parent.CurrentRecords.GetRecord(Parent.CurrentRecords.CurrentIndex);

                    string UserProvidedName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Name_textbox.Text).Trim();

                    if (CheckIfRecordAlreadyExistsWithName(UserProvidedName, CurrentRecord.Id))
                    {
                        IndicateRecordWithNameAlreadyExists();
                        return false;
                    }
                    if (String.IsNullOrEmpty(UserProvidedName))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();
                        return false;
                    }

                    CurrentRecord.Name = UserProvidedName;

                    CurrentRecord.URL = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_URL_textbox.Text).Trim();
                    CurrentRecord.UserName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Username_textbox.Text).Trim();
                    CurrentRecord.Password = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordTextBox.ActualText).Trim();
                    CurrentRecord.Email = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Email_textbox.Text).Trim();
                    CurrentRecord.Categories = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Categories_textbox.Text).Trim();
                    CurrentRecord.Note = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsNoteTextBox.ActualText).Trim();

                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    // The list item is found by CurrentIndex, which must agree with the list's
                    // selected index for the right entry to be renamed.
                    ListBoxItem UpdatableRecord = (ListBoxItem)Parent.Parent.PasswordsCanvas_Names_listbox.Items[Parent.CurrentRecords.CurrentIndex];

                    UpdatableRecord.Content = UserProvidedName;

                    Parent.CurrentRecords.DataHasBeenChanged = true;
                    Parent.Parent.StatusBarManager.DataSavingMode = MainWindow.ManageStatusBar.DataSavingValues.SavePending;

                    return true;
                }

                /// <summary>
                /// A null from GetRecord leaves the displayed fields as they were.
                /// </summary>
                public void MoveToRecord(int RecordIndex)
                {
                    BusinessLogic.PasswordInfo Record = Parent.CurrentRecords.GetRecord(RecordIndex);
                    if (Record != null)
                        DisplayRecord(Record);
                }

                /// <summary>
                /// Clearing first resets the change flags, so loading a record does not count as an
                /// edit.
                /// </summary>
                public void DisplayRecord(BusinessLogic.PasswordInfo Record)
                {
                    ClearControls();

                    Parent.Parent.PasswordsCanvas_Name_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Name);
                    Parent.Parent.PasswordsCanvas_URL_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.URL);
                    Parent.Parent.PasswordsCanvas_Username_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.UserName);
                    Parent.Parent.PasswordTextBox.ActualText = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Password);
                    Parent.Parent.PasswordsCanvas_Email_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Email);
                    Parent.Parent.PasswordsCanvas_Categories_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Categories);
                    Parent.Parent.PasswordsNoteTextBox.ActualText = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Note);
                }

                /// <summary>
                /// The masked boxes are cleared through ActualText so that their real text is reset
                /// too, not only the bullets.
                /// </summary>
                public void ClearControls()
                {
                    Parent.UpdateRecord.ResetFlags(false);
                    
                    Parent.Parent.PasswordsCanvas_Name_textbox.Text = "";
                    Parent.Parent.PasswordsCanvas_URL_textbox.Text = "";
                    Parent.Parent.PasswordsCanvas_Username_textbox.Text = "";
                    Parent.Parent.PasswordTextBox.ActualText = "";
                    Parent.Parent.PasswordsCanvas_Email_textbox.Text = "";
                    Parent.Parent.PasswordsCanvas_Categories_textbox.Text = "";
                    Parent.Parent.PasswordsNoteTextBox.ActualText = "";
                }

                /// <summary>
                /// Rebuilds the names list from CurrentRecords, optionally reloading the category
                /// combo box first. With zero records, it disables the fields and shows "[0 of 0]";
                /// otherwise it enables them, clears the add and update modes, adds one item per
                /// record in order and selects the first.
                /// </summary>
                public void LoadRecords(bool DoNotLoadCategoryComboBox)
                {
                    ClearControls();

                    Parent.Parent.PasswordsCanvas_Names_listbox.Items.Clear();

                    if (!DoNotLoadCategoryComboBox)
                        LoadCategoryComboBox();

                    if (Parent.CurrentRecords.Count == 0)
                    {
                        Parent.DisableAndClearControls(true, false);
                        Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        Parent.EnableControls();

                        RecordBeingAdded = RecordBeingUpdated = false;

                        foreach (BusinessLogic.PasswordInfo PasswordInfoObject in Parent.CurrentRecords)
                        {
                            ListBoxItem Item = new ListBoxItem();

                            Item.Content = PasswordInfoObject.Name;

                            Parent.Parent.PasswordsCanvas_Names_listbox.Items.Add(Item);
                        }

                        Parent.Parent.PasswordsCanvas_Names_listbox.SelectedIndex = 0;
                    }
                }
            }
            #endregion
            

            /// <summary>
            /// Sets the flag first, then clears the fields and optionally the list and combo box.
            /// Every ribbon command handled here is disabled except Add, which stays enabled so a
            /// first record can still be created.
            /// </summary>
            public void DisableAndClearControls(bool ClearNamesListBox, bool ClearCategoryComboBox)
            {
                controls_disabled_and_cleared = true;

                RecordsManager.ClearControls();
                
                if (ClearNamesListBox)
                    Parent.PasswordsCanvas_Names_listbox.Items.Clear();
                if (ClearCategoryComboBox)
                    Parent.PasswordsCanvas_Category_combobox.Items.Clear();
                
                Parent.LaunchWebSite_ribbonbutton.IsEnabled = false;
                Parent.SortRecords_ribbonbutton.IsEnabled = false;
                Parent.HideNote_ribbontogglebutton.IsEnabled = false;
                Parent.Save_ribbonbutton.IsEnabled = false;
                Parent.Clear_ribbonbutton.IsEnabled = false;
                Parent.Delete_ribbonbutton.IsEnabled = false;
                Parent.EditCategories_ribbonbutton.IsEnabled = false;
                Parent.PasswordGenerator_ribbonbutton.IsEnabled = false;
                Parent.Add_ribbonbutton.IsEnabled = true;

                Parent.PasswordsCanvas_Names_listbox.IsEnabled = false;
                Parent.PasswordsCanvas_Name_textbox.IsEnabled = false;
                Parent.PasswordsCanvas_URL_textbox.IsEnabled = false;
                Parent.PasswordsCanvas_Username_textbox.IsEnabled = false;

                Parent.PasswordTextBox.TextBoxControl.IsEnabled = false;

                Parent.PasswordsCanvas_Email_textbox.IsEnabled = false;
                Parent.PasswordsCanvas_Categories_textbox.IsEnabled = false;
                Parent.PasswordsNoteTextBox.TextBoxControl.IsEnabled = false;
                Parent.PasswordsCanvas_Back_button.IsEnabled = false;
                Parent.PasswordsCanvas_Forward_button.IsEnabled = false;
            }

            /// <summary>
            /// Mirrors DisableAndClearControls, enabling each control it disables; fields are not
            /// refilled here.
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

                Parent.PasswordsCanvas_Names_listbox.IsEnabled = true;
                Parent.PasswordsCanvas_Name_textbox.IsEnabled = true;
                Parent.PasswordsCanvas_URL_textbox.IsEnabled = true;
                Parent.PasswordsCanvas_Username_textbox.IsEnabled = true;

                Parent.PasswordTextBox.TextBoxControl.IsEnabled = true;

                Parent.PasswordsCanvas_Email_textbox.IsEnabled = true;
                Parent.PasswordsCanvas_Categories_textbox.IsEnabled = true;
                Parent.PasswordsNoteTextBox.TextBoxControl.IsEnabled = true;
                Parent.PasswordsCanvas_Back_button.IsEnabled = true;
                Parent.PasswordsCanvas_Forward_button.IsEnabled = true;
            }

            public bool ControlsDisabledAndCleared
            {
                get 
                {
                    return controls_disabled_and_cleared; 
                }
            }
            /// <summary>
            /// Tracks whether the panel was last disabled by DisableAndClearControls or enabled by
            /// EnableControls.
            /// </summary>
            bool controls_disabled_and_cleared = false;

            #region Current record indicator handling
            /// <summary>
            /// UpdateLayout forces a layout pass, which fires the LayoutUpdated handler and
            /// recentres the label for the new text.
            /// </summary>
            public void UpdateCurrentRecordNumberIndicatorForZeroRecords()
            {
                String RecordCountStr = "[0 of 0]";
                Parent.PasswordsCanvas_RecordIndicator_label.Content = RecordCountStr;
                Parent.PasswordsCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// Shows a one-based position against the list box count; index 2 with 5 items shows
            /// "[3 of 5]".
            /// </summary>
            public void UpdateCurrentRecordNumberIndicator(int RecordIndex)
            {
                String RecordCountStr = "[" + (RecordIndex + 1).ToString()
                            + " of " + Parent.PasswordsCanvas_Names_listbox.Items.Count.ToString() + "]";
                Parent.PasswordsCanvas_RecordIndicator_label.Content = RecordCountStr;
                Parent.PasswordsCanvas_RecordIndicator_label.UpdateLayout();
            }
            #endregion
        }
        #endregion
    }
}
