/*
 * Drives the credit card record screen and part of the bank screen of the main window. It copies
 * records between the record collection and the form controls, checks and commits adds and
 * updates, deletes with a prompt, and shows or hides rows of controls as the form canvas scrolls.
 * ManageRecords keeps the names list box and Parent.Records in the same order, so a single
 * CurrentIndex addresses both, and each commit marks the data as changed and sets the status bar
 * to a pending save. The masked note and PIN boxes are edited through their ActualText, with caret
 * and change flags saved around every mask toggle. ScrollElements sorts the credit card controls
 * into seven rows whose visibility follows the canvas top margin, while BanksCanvas switches the
 * ribbon between browse and edit modes and keeps its record indicator centred.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Animation;


namespace DC_Password_Saver
{
    public partial class MainWindow : RibbonWindow
    {        
        public partial class CreditCardsCanvas
        {
            public partial class ManageRecords
            {
                /// <summary>
                /// Stores the hide choice and passes it to the note box's HideTextValue while
                /// keeping the edit state intact. The note change flag is read first and written
                /// back last, so flipping the mask never by itself leaves the record marked as
                /// edited or unedited. The caret position of a focused note box is read before the
                /// toggle and put back after it, together with its focus flag.
                /// </summary>
                public bool HideNoteValue
                {
                    get { return hide_note_value; }
                    set
                    {
                        hide_note_value = value;

                        int CaretIndex = 0;

                        bool NoteFieldTextHasChanged = Parent.Parent.CreditCards.UpdateRecord.NoteFieldTextHasChanged;

                        // With no pending note edit, the focus flag is cleared along with the
                        // change flag. With a pending edit, both flags are left alone until the
                        // end of the setter.
                        if (NoteFieldTextHasChanged == false)
                        {
                            Parent.Parent.CreditCards.UpdateRecord.NoteFieldHasFocus = Parent.Parent.CreditCards.UpdateRecord.NoteFieldTextHasChanged = false;
                        }

                        // The caret is read before the toggle. The focus test is repeated
                        // afterwards, because only a focused box gets its caret and focus flag
                        // restored; an unfocused box keeps CaretIndex at 0, and that value is
                        // never used.
                        if (Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.IsFocused)
                        {
                            CaretIndex = Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.SelectionStart;
                        }

                        // The note box takes the flag as it is, where true hides the text. The PIN
                        // box below takes the inverse of DisplayPINValue instead.
                        Parent.Parent.CreditCardsNoteTextBox.HideTextValue = hide_note_value;

                        if (Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.IsFocused)
                        {
                            Parent.Parent.CreditCards.UpdateRecord.NoteFieldHasFocus = true;
                            Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.SelectionStart = CaretIndex;
                        }

                        // Puts back the change flag captured at the start, which undoes anything
                        // that happened to it while the mask was being toggled.
                        Parent.Parent.CreditCards.UpdateRecord.NoteFieldTextHasChanged = NoteFieldTextHasChanged;
                    }
                }

                /// <summary>
                /// Applies typed text to the note box's ActualText rather than letting the control
                /// edit its own Text. ActualText is the value that DisplayRecord fills and
                /// SetRecordFieldsFromControls saves. Where the text goes is decided by the
                /// control's selection start and selection length, both read before any change is
                /// made.
                /// </summary>
                public void NotePreviewTextInput(string InputText)
                {
                    int CaretIndex = Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.SelectionStart;

                    // When the Insert key is not toggled, the code is in insert mode: the helper
                    // removes the current selection, and the input is inserted at the caret. When
                    // Insert is toggled, the code is in overwrite mode and the box's
                    // OverwriteActualText does the work, given the same caret and selection
                    // length.
                    if (Keyboard.IsKeyToggled(Key.Insert) == false)
                    {
                        string CurrentText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(Parent.Parent.CreditCardsNoteTextBox.ActualText, CaretIndex, Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.SelectionLength);
                        Parent.Parent.CreditCardsNoteTextBox.ActualText = CurrentText.Insert(CaretIndex, InputText);
                    }
                    else
                    {
                        Parent.Parent.CreditCardsNoteTextBox.OverwriteActualText(InputText, CaretIndex, Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.SelectionLength);
                    }

                    // The caret lands right after the new text and the selection is cleared. For
                    // example, caret 4 with input "ab" ends at 6, whatever was selected before.
                    Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.SelectionStart = CaretIndex + InputText.Length;
                    Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.SelectionLength = 0;
                }

                /// <summary>
                /// Works like NotePreviewTextInput, but for the PIN box. The PIN is kept in
                /// ActualText, so a hidden PIN is edited without ever reading the masked text shown
                /// in the control.
                /// </summary>
                public void PINPreviewTextInput(string InputText)
                {
                    int CaretIndex = Parent.Parent.CreditCardsPINTextBox.TextBoxControl.SelectionStart;

                    // In insert mode the selection is dropped and the input is inserted; with
                    // Insert toggled, the box overwrites from the caret through
                    // OverwriteActualText.
                    if (Keyboard.IsKeyToggled(Key.Insert) == false)
                    {
                        string CurrentText = BusinessLogic.StringFunctions.DeleteSelectedTextInString(Parent.Parent.CreditCardsPINTextBox.ActualText, CaretIndex, Parent.Parent.CreditCardsPINTextBox.TextBoxControl.SelectionLength);
                        Parent.Parent.CreditCardsPINTextBox.ActualText = CurrentText.Insert(CaretIndex, InputText);
                    }
                    else
                    {
                        Parent.Parent.CreditCardsPINTextBox.OverwriteActualText(InputText, CaretIndex, Parent.Parent.CreditCardsPINTextBox.TextBoxControl.SelectionLength);
                    }

                    // The caret ends just past the inserted characters, and any selection is
                    // collapsed to zero length.
                    Parent.Parent.CreditCardsPINTextBox.TextBoxControl.SelectionStart = CaretIndex + InputText.Length;
                    Parent.Parent.CreditCardsPINTextBox.TextBoxControl.SelectionLength = 0;
                }

                /// <summary>
                /// Same pattern as HideNoteValue, but for the PIN box and its PIN flags. Here true
                /// means show, so the box is given the inverse. The PIN change flag is captured
                /// first and restored last, so toggling the mask leaves it as it was, and a focused
                /// box keeps its caret and has its focus flag set again.
                /// </summary>
                public bool DisplayPINValue
                {
                    get { return display_pin_value; }
                    set
                    {
                        display_pin_value = value;

                        int CaretIndex = 0;

                        bool PINFieldTextHasChanged = Parent.Parent.CreditCards.UpdateRecord.PINFieldTextHasChanged;

                        // When no PIN edit is pending, both the focus flag and the change flag are
                        // forced to false before the toggle.
                        if (PINFieldTextHasChanged == false)
                        {
                            Parent.Parent.CreditCards.UpdateRecord.PINFieldHasFocus = Parent.Parent.CreditCards.UpdateRecord.PINFieldTextHasChanged = false;
                        }

                        if (Parent.Parent.CreditCardsPINTextBox.TextBoxControl.IsFocused)
                        {
                            CaretIndex = Parent.Parent.CreditCardsPINTextBox.TextBoxControl.SelectionStart;
                        }

                        // The value is inverted because showing the PIN means not hiding it.
                        Parent.Parent.CreditCardsPINTextBox.HideTextValue = !display_pin_value;

                        // Only a box that still has focus after the toggle gets the saved caret
                        // position back.
                        if (Parent.Parent.CreditCardsPINTextBox.TextBoxControl.IsFocused)
                        {
                            Parent.Parent.CreditCards.UpdateRecord.PINFieldHasFocus = true;
                            Parent.Parent.CreditCardsPINTextBox.TextBoxControl.SelectionStart = CaretIndex;
                        }

                        Parent.Parent.CreditCards.UpdateRecord.PINFieldTextHasChanged = PINFieldTextHasChanged;
                    }
                }

                #region CRUD

                /// <summary>
                /// Commits the form as a new record. It returns false, after showing a warning
                /// dialog, when the trimmed name duplicates an existing one or is empty. On success
                /// the record is appended to Records and to the end of the names list box, then
                /// selected there; the list is not re-sorted at this point.
                /// </summary>
                public bool Add()
                {
                    // The record object is built before validation, but it reaches Records only
                    // after both checks pass. When a check fails it is simply dropped.
                    BusinessLogic.CreditCardInfo Record = new BusinessLogic.CreditCardInfo(Parent.Records);

                    // A null Text becomes an empty string before trimming, so whitespace-only text
                    // and null both end up as an empty name.
                    string NewRecordName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_Name_textbox.Text).Trim();

                    // The duplicate test runs first and compares names ordinally, ignoring case,
                    // so "visa" clashes with an existing "VISA".
                    if (CheckIfRecordAlreadyExistsWithName(NewRecordName))
                    {
                        IndicateRecordWithNameAlreadyExists();

                        return false;
                    }

                    if (string.IsNullOrEmpty(NewRecordName))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();

                        return false;
                    }

                    Record.Name = NewRecordName;
                    SetRecordFieldsFromControls(Record);

                    // Marks the record and the collection's update time and sets the status bar to
                    // a pending save. Nothing is written to storage here.
                    Record.DataHasBeenChanged = true;
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                    Parent.Records.Add(Record);

                    // Adding is over once the record is in Records. RecordJustAdded is true only
                    // across the list box insert and selection below, and it is reset before
                    // returning, so code run by those steps can read it.
                    RecordBeingAdded = false;

                    RecordJustAdded = true;

                    ListBoxItem Item = new ListBoxItem();
                    Item.Content = NewRecordName;
                    Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Add(Item);

                    // The new item is last in the list box, so CurrentIndex and the selection both
                    // become Count - 1, which is 4 after adding a fifth record. This index matches
                    // Records only while the new record also sits last there.
                    Parent.Records.CurrentIndex = Parent.Parent.CreditCardsCanvas_Names_listbox.SelectedIndex = Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count - 1;

                    // The indicator is refreshed from the new selection, so a fifth record reads
                    // as the fifth of five.
                    Parent.UpdateCurrentRecordNumberIndicator(Parent.Parent.CreditCardsCanvas_Names_listbox.SelectedIndex);

                    RecordJustAdded = false;

                    return true;
                }

                /// <summary>
                /// Scans every record, comparing names ordinally and ignoring case, and stops at
                /// the first match. An empty collection gives false.
                /// </summary>
                private bool CheckIfRecordAlreadyExistsWithName(string Name)
                {
                    bool RecordAlreadyExistsWithName = false;

                    foreach (BusinessLogic.CreditCardInfo Record in Parent.Records)
                    {
                        if (string.Equals(Record.Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            RecordAlreadyExistsWithName = true;
                            break;
                        }
                    }

                    return RecordAlreadyExistsWithName;
                }

                /// <summary>
                /// Same scan, but it skips one position, so the record being updated does not clash
                /// with its own name. A case-only rename such as "visa" to "Visa" passes. A
                /// position outside the collection, such as -1, skips nothing.
                /// </summary>
                private bool CheckIfRecordAlreadyExistsWithName(string Name, int ItemListPositionToIgnore)
                {
                    bool RecordAlreadyExistsWithName = false;

                    for (int i = 0; i <= Parent.Records.Count - 1; i++)
                    {
                        if (i == ItemListPositionToIgnore)
                            continue;

                        else if (string.Equals(Parent.Records[i].Name, Name, StringComparison.OrdinalIgnoreCase))
                        {
                            RecordAlreadyExistsWithName = true;
                            break;
                        }
                    }

                    return RecordAlreadyExistsWithName;
                }

                /// <summary>
                /// Shows a modal warning used by both Add and Update. ShowDialog blocks until the
                /// user closes it, and the caller then returns false, leaving the form as typed.
                /// </summary>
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

                /// <summary>
                /// Shows a modal warning for an empty name. Unlike the duplicate-name dialog, it
                /// does not set WideWindow.
                /// </summary>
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

                /// <summary>
                /// Writes the form into the record at CurrentIndex, with the same checks as Add
                /// except that the record's own position is ignored in the duplicate test. The list
                /// box item at the same index is relabelled in place rather than re-created, and
                /// both the record and the collection are flagged as changed.
                /// </summary>
                public bool Update()
                {
                    // The record is fetched before validation. If a check fails it stays
                    // untouched, because its fields are set only after both checks pass.
                    BusinessLogic.CreditCardInfo Record = Parent.Records.GetRecord(Parent.Records.CurrentIndex);

                    string UpdateRecordName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_Name_textbox.Text).Trim();

                    if (CheckIfRecordAlreadyExistsWithName(UpdateRecordName, Parent.Records.CurrentIndex))
                    {
                        IndicateRecordWithNameAlreadyExists();

                        return false;
                    }

                    if (string.IsNullOrEmpty(UpdateRecordName))
                    {
                        IndicateAtLeastNameFieldMustBePopulated();

                        return false;
                    }

                    Record.Name = UpdateRecordName;
                    SetRecordFieldsFromControls(Record);

                    Record.DataHasBeenChanged = true;
                    Parent.Records.DateTimeOfUpdate = DateTime.Now;

                    // Items[CurrentIndex] relies on the list box order matching Records. The cast
                    // holds for entries created by Add and LoadRecords, which both add ListBoxItem
                    // objects.
                    ListBoxItem Item = (ListBoxItem)Parent.Parent.CreditCardsCanvas_Names_listbox.Items[Parent.Records.CurrentIndex];
                    Item.Content = UpdateRecordName;

                    Parent.Records.DataHasBeenChanged = true;
                    Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                    return true;
                }
                #endregion

                #region DISPLAY

                /// <summary>
                /// Shows the record at RecordIndex. When GetRecord returns null, the form is left
                /// unchanged.
                /// </summary>
                public void MoveToRecord(int RecordIndex)
                {
                    BusinessLogic.CreditCardInfo Record = Parent.Records.GetRecord(RecordIndex);

                    if (Record != null)
                        DisplayRecord(Record);
                }

                /// <summary>
                /// Clears the form, which also resets the update flags, then fills every control
                /// from the record. Null fields show as empty text. The payment type goes through
                /// SetPaymentTypeValue so the combobox change is marked as made by code, and the
                /// PIN and note are written to the ActualText of their masked boxes.
                /// </summary>
                public void DisplayRecord(BusinessLogic.CreditCardInfo Record)
                {
                    ClearControls();

                    Parent.Parent.CreditCardsCanvas_Name_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Name);
                    Parent.Parent.CreditCardsCanvas_CreditCardNumber_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.CreditCardNumber);
                    SetPaymentTypeValue(Record.PaymentType);
                    Parent.Parent.CreditCardsCanvas_PaymentTypeOther_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.PaymentTypeOther);
                    Parent.Parent.CreditCardsCanvas_ExpirationDate_Month_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.ExpirationDateMonth);
                    Parent.Parent.CreditCardsCanvas_ExpirationDate_Year_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.ExpirationDateYear);
                    Parent.Parent.CreditCardsCanvas_CSC_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.CSC);
                    Parent.Parent.CreditCardsPINTextBox.ActualText = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.PIN);
                    Parent.Parent.CreditCardsCanvas_CardholderName_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.CardholderName);
                    Parent.Parent.CreditCardsCanvas_BillingAddressLine1_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.BillingAddressLine1);
                    Parent.Parent.CreditCardsCanvas_BillingAddressLine2_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.BillingAddressLine2);
                    Parent.Parent.CreditCardsCanvas_BillingAddressLine3_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.BillingAddressLine3);
                    Parent.Parent.CreditCardsCanvas_City_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.City);
                    Parent.Parent.CreditCardsCanvas_State_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.State);
                    Parent.Parent.CreditCardsCanvas_Zip_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.ZipCode);
                    Parent.Parent.CreditCardsCanvas_TelephoneNumber_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.TelephoneNumber);
                    Parent.Parent.CreditCardsCanvas_Email_textbox.Text = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Email);
                    Parent.Parent.CreditCardsNoteTextBox.ActualText = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Record.Note);
                }
                #endregion

                #region CONTROLS

                // The fields after the name, as the controls show them (Add and Update)
                private void SetRecordFieldsFromControls(BusinessLogic.CreditCardInfo Record)
                {
                    // Every value is made null-safe and trimmed, so stored fields never carry
                    // leading or trailing spaces. The PIN and note are read from ActualText, not
                    // from the control's Text.
                    Record.CreditCardNumber = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_CreditCardNumber_textbox.Text).Trim();
                    // The payment type is taken from the combobox position cast to the enum, not
                    // from any text.
                    Record.PaymentType = GetPaymentTypeValue();
                    Record.PaymentTypeOther = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_PaymentTypeOther_textbox.Text).Trim();
                    Record.ExpirationDateMonth = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_ExpirationDate_Month_textbox.Text).Trim();
                    Record.ExpirationDateYear = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_ExpirationDate_Year_textbox.Text).Trim();
                    Record.CSC = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_CSC_textbox.Text).Trim();
                    Record.PIN = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsPINTextBox.ActualText).Trim();
                    Record.CardholderName = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_CardholderName_textbox.Text).Trim();
                    Record.BillingAddressLine1 = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_BillingAddressLine1_textbox.Text).Trim();
                    Record.BillingAddressLine2 = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_BillingAddressLine2_textbox.Text).Trim();
                    Record.BillingAddressLine3 = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_BillingAddressLine3_textbox.Text).Trim();
                    Record.City = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_City_textbox.Text).Trim();
                    Record.State = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_State_textbox.Text).Trim();
                    Record.ZipCode = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_Zip_textbox.Text).Trim();
                    Record.TelephoneNumber = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_TelephoneNumber_textbox.Text).Trim();
                    Record.Email = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsCanvas_Email_textbox.Text).Trim();
                    Record.Note = BusinessLogic.StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.CreditCardsNoteTextBox.ActualText).Trim();
                }

                /// <summary>
                /// Resets the update-tracking flags with false, as SaveCurrentRecord passes its
                /// SetFocusOnListBox, then blanks every field. The payment type combobox keeps its
                /// current selection. The PIN and note are cleared through ActualText.
                /// </summary>
                public void ClearControls()
                {
                    Parent.UpdateRecord.ResetFlags(false);
                    Parent.Parent.CreditCardsCanvas_Name_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_CreditCardNumber_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_PaymentTypeOther_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_ExpirationDate_Month_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_ExpirationDate_Year_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_CSC_textbox.Text = "";
                    Parent.Parent.CreditCardsPINTextBox.ActualText = "";
                    Parent.Parent.CreditCardsCanvas_CardholderName_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_BillingAddressLine1_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_BillingAddressLine2_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_BillingAddressLine3_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_City_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_State_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_Zip_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_TelephoneNumber_textbox.Text = "";
                    Parent.Parent.CreditCardsCanvas_Email_textbox.Text = "";
                    Parent.Parent.CreditCardsNoteTextBox.ActualText = "";
                }

                /// <summary>
                /// Selects the combobox item whose index equals the enum value, so the enum order
                /// must match the combobox item order. SelectionChangeInitiatedByCode is true only
                /// for the assignment, so anything that runs during the selection change sees it
                /// set.
                /// </summary>
                public void SetPaymentTypeValue(BusinessLogic.CreditCardInfo.PaymentTypeOptions PaymentType)
                {
                    Parent.Parent.Settings.CreditCardsData.SelectionChangeInitiatedByCode = true;
                    Parent.Parent.CreditCardsCanvas_PaymentType_combobox.SelectedIndex = (int)PaymentType;
                    Parent.Parent.Settings.CreditCardsData.SelectionChangeInitiatedByCode = false;
                }

                /// <summary>
                /// The inverse of SetPaymentTypeValue. With no selection, the index -1 becomes an
                /// enum value that has no named member.
                /// </summary>
                private BusinessLogic.CreditCardInfo.PaymentTypeOptions GetPaymentTypeValue()
                {
                    return (BusinessLogic.CreditCardInfo.PaymentTypeOptions)Parent.Parent.CreditCardsCanvas_PaymentType_combobox.SelectedIndex;
                }

                /// <summary>
                /// Maps the selected payment type to a display name. A value outside the five
                /// cases, such as -1 from an empty selection, yields an empty string.
                /// </summary>
                public string GetFormalPaymentType()
                {
                    string FormalPaymentType = "";

                    switch (GetPaymentTypeValue())
                    {
                        case BusinessLogic.CreditCardInfo.PaymentTypeOptions.Visa: FormalPaymentType = "Visa"; break;
                        case BusinessLogic.CreditCardInfo.PaymentTypeOptions.MasterCard: FormalPaymentType = "MasterCard"; break;
                        case BusinessLogic.CreditCardInfo.PaymentTypeOptions.AmericanExpress: FormalPaymentType = "American Express"; break;
                        case BusinessLogic.CreditCardInfo.PaymentTypeOptions.Discover: FormalPaymentType = "Discover"; break;
                        case BusinessLogic.CreditCardInfo.PaymentTypeOptions.Other: FormalPaymentType = "Other"; break;
                    }

                    return FormalPaymentType;
                }

                public void AutoSetPaymentTypeOtherTextBoxVisibility()
                {
                    // The free-text box is shown only when the second row is visible and Other is
                    // selected. Otherwise it is set to Hidden, which keeps its layout space,
                    // rather than Collapsed.
                    if (Parent.Scroller.SecondRow.RowVisibiliy == Visibility.Visible && Parent.Parent.CreditCardsCanvas_PaymentType_combobox.SelectedIndex == (int)BusinessLogic.CreditCardInfo.PaymentTypeOptions.Other) Parent.Parent.CreditCardsCanvas_PaymentTypeOther_textbox.Visibility = Visibility.Visible; else Parent.Parent.CreditCardsCanvas_PaymentTypeOther_textbox.Visibility = Visibility.Hidden;
                }

                public void AutoSetCopyPaymentTypeOtherFieldCommandVisibility()
                {
                    // Does nothing unless the credit card data is on screen, so other screens'
                    // ribbon state is left alone.
                    if (Parent.Parent.DataBeingDisplayed != MainWindow.DisplayableData.CreditCards) return;

                    // The ribbon copy command is Collapsed, which removes it from the menu layout,
                    // whenever Other is not selected.
                    if (Parent.Parent.CreditCardsCanvas_PaymentType_combobox.SelectedIndex == (int)BusinessLogic.CreditCardInfo.PaymentTypeOptions.Other) Parent.Parent.CopyPaymentTypeOther_ribbonsplitmenuitem.Visibility = Visibility.Visible; else Parent.Parent.CopyPaymentTypeOther_ribbonsplitmenuitem.Visibility = Visibility.Collapsed;
                }
                #endregion

                #region BULK RECORDS OPERATIONS

                /// <summary>
                /// Rebuilds the names list box from Records. With no records, the form is disabled
                /// and the indicator shows zero. Otherwise the controls are enabled, pending add or
                /// update state is dropped, the records are sorted and their change flags reset,
                /// and one item per record is added in sorted order before the first is selected.
                /// </summary>
                public void LoadRecords()
                {
                    ClearControls();
                    Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Clear();

                    if (Parent.Records.Count == 0)
                    {
                        Parent.DisableAndClearControls(true);
                        Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                    }
                    else
                    {
                        Parent.EnableControls();

                        // Any add or update in progress is dropped without saving, since the form
                        // is about to be refilled.
                        RecordBeingAdded = RecordBeingUpdated = false;

                        // Sorting before filling the list box keeps list positions equal to
                        // Records positions, which every CurrentIndex-based step in this class
                        // depends on.
                        Parent.Records.Sorter.SortRecords();

                        // Freshly loaded records start out unchanged.
                        Parent.Records.ResetDataHasChangedFlagInRecordsAndCollection();

                        ListBoxItem Item;
                        foreach (BusinessLogic.CreditCardInfo Record in Parent.Records)
                        {
                            Item = new ListBoxItem();
                            Item.Content = Record.Name;
                            Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Add(Item);
                        }

                        // After a load the first record is always selected, whatever was selected
                        // before.
                        Parent.Parent.CreditCardsCanvas_Names_listbox.SelectedIndex = 0;
                    }
                }

                /// <summary>
                /// Commits whichever edit is pending and returns false only when Add or Update
                /// rejected the name. With no pending add or update it does nothing and returns
                /// true. On failure the pending flags stay set, so the form remains in add or
                /// update mode for the name to be corrected.
                /// </summary>
                public bool SaveCurrentRecord(bool SetFocusOnListBox)
                {
                    bool SuccessfulWrapUp = true;

                    if (RecordBeingAdded)
                    {
                        // Add clears RecordBeingAdded itself, so this branch only lifts the ribbon
                        // edit mode and marks the focused field again.
                        if (Add())
                        {
                            Parent.DisableControlsForAddingRecord = false;
                            ResetCurrentControlHasFocusFlag();
                        }
                        else
                            SuccessfulWrapUp = false;
                    }
                    else if (RecordBeingUpdated)
                    {
                        if (Update())
                        {
                            Parent.DisableControlsForUpdatingRecord = false;

                            // Unlike the add path, the update state is cleared here. The update
                            // flags are then reset, with SetFocusOnListBox passed through.
                            RecordBeingUpdated = false;

                            Parent.UpdateRecord.ResetFlags(SetFocusOnListBox);

                            // Runs after the flags are reset, so the field that still holds
                            // keyboard focus is marked again.
                            ResetCurrentControlHasFocusFlag();
                        }
                        else
                            SuccessfulWrapUp = false;
                    }

                    return SuccessfulWrapUp;
                }

                /// <summary>
                /// Abandons a pending add or update. Ribbon commands return to browse mode, the
                /// form is refilled from the record at CurrentIndex when any exist, focus moves to
                /// the list box, and the pending flags are cleared. With nothing pending, it does
                /// nothing.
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
                        // Only the update path resets the update flags at this step, passing true.
                        Parent.UpdateRecord.ResetFlags(true);
                    }

                    if (RecordBeingAdded || RecordBeingUpdated)
                    {
                        ClearControls();

                        // With no records, the form simply stays empty after clearing.
                        if (Parent.Records.Count > 0)
                            DisplayRecord(Parent.Records[Parent.Records.CurrentIndex]);

                        Parent.Parent.CreditCardsCanvas_Names_listbox.Focus();

                        RecordBeingAdded = false;
                        RecordBeingUpdated = false;

                        // Runs last, after focus has moved to the list box, so only a matching
                        // field control would get its flag set.
                        ResetCurrentControlHasFocusFlag();
                    }
                }

                /// <summary>
                /// Finds the control holding keyboard focus and sets the matching has-focus flag on
                /// UpdateRecord, comparing the element's name with each form control's Name in
                /// turn. Only the first match is set, and other flags are left as they are. Nothing
                /// happens when focus is on something that is not a FrameworkElement, or when its
                /// name matches none of the controls.
                /// </summary>
                private void ResetCurrentControlHasFocusFlag()
                {
                    IInputElement FocusedControl = Keyboard.FocusedElement;

                    FrameworkElement FocusedControlElement = FocusedControl as FrameworkElement;
                    if (FocusedControlElement == null) return;

                    // Matching is by Name, so each form control needs a distinct Name for this
                    // chain to pick the right flag.
                    if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_Name_textbox.Name)
                        Parent.UpdateRecord.NameFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_CreditCardNumber_textbox.Name)
                        Parent.UpdateRecord.CreditCardNumberFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_PaymentType_combobox.Name)
                        Parent.UpdateRecord.PaymentTypeFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_PaymentTypeOther_textbox.Name)
                        Parent.UpdateRecord.PaymentTypeOtherFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_ExpirationDate_Month_textbox.Name)
                        Parent.UpdateRecord.ExpirationDateMonthFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_ExpirationDate_Year_textbox.Name)
                        Parent.UpdateRecord.ExpirationDateYearFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_CSC_textbox.Name)
                        Parent.UpdateRecord.CSCFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_PIN_textbox.Name)
                        Parent.UpdateRecord.PINFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_CardholderName_textbox.Name)
                        Parent.UpdateRecord.CardholderNameFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_BillingAddressLine1_textbox.Name)
                        Parent.UpdateRecord.BillingAddressLine1FieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_BillingAddressLine2_textbox.Name)
                        Parent.UpdateRecord.BillingAddressLine2FieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_BillingAddressLine3_textbox.Name)
                        Parent.UpdateRecord.BillingAddressLine3FieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_City_textbox.Name)
                        Parent.UpdateRecord.CityFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_State_textbox.Name)
                        Parent.UpdateRecord.StateFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_Zip_textbox.Name)
                        Parent.UpdateRecord.ZipCodeFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_TelephoneNumber_textbox.Name)
                        Parent.UpdateRecord.TelephoneNumberFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsCanvas_Email_textbox.Name)
                        Parent.UpdateRecord.EmailFieldHasFocus = true;
                    else if (FocusedControlElement.Name == Parent.Parent.CreditCardsNoteTextBox.TextBoxControl.Name)
                        Parent.UpdateRecord.NoteFieldHasFocus = true;
                }

                /// <summary>
                /// Asks for confirmation and, on Yes, removes the record at CurrentIndex from both
                /// Records and the list box, marks a pending save and selects a neighbour. It
                /// returns true only when a record was removed. RecordBeingDeleted is true
                /// throughout and false again on both return paths.
                /// </summary>
                public bool DeleteCurrentRecord()
                {
                    bool SuccessfulWrapUp = false;

                    RecordBeingDeleted = true;

                    if (DeleteRecordMessagePrompt() == CustomMessageBox.Selection.Yes)
                    {
                        // Records and the list box are cut at the same index, which keeps their
                        // positions aligned.
                        Parent.Records.RemoveAt(Parent.Records.CurrentIndex);

                        Parent.Records.DateTimeOfUpdate = DateTime.Now;

                        Parent.Records.DataHasBeenChanged = true;

                        Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;

                        Parent.Parent.CreditCardsCanvas_Names_listbox.Items.RemoveAt(Parent.Records.CurrentIndex);

                        // Deleting the last remaining record disables the form and shows the
                        // zero-record indicator.
                        if (Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count == 0)
                        {
                            Parent.DisableAndClearControls(true);
                            Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
                        }

                        // Keeps the same index when another record has slid into it, and otherwise
                        // picks the new last item. Deleting index 0 of 3 selects index 0. Deleting
                        // index 2 of 3 leaves 2 items and selects index 1, which is also written
                        // to CurrentIndex. With no items left and a non-negative CurrentIndex,
                        // neither branch runs.
                        if (Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count - 1 >= Parent.Records.CurrentIndex)
                            Parent.Parent.CreditCardsCanvas_Names_listbox.SelectedIndex = Parent.Records.CurrentIndex;
                        else if (Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            Parent.Parent.CreditCardsCanvas_Names_listbox.SelectedIndex = Parent.Records.CurrentIndex = Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count - 1;

                        RecordBeingDeleted = false;
                        SuccessfulWrapUp = true;

                        return SuccessfulWrapUp;
                    }

                    RecordBeingDeleted = false;
                    return SuccessfulWrapUp;
                }

                /// <summary>
                /// Shows a modal Yes/No prompt and returns SelectionResult once the dialog closes.
                /// DeleteCurrentRecord compares that result with Yes.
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
                /// Sorts the collection, resets the update flags with true, then reloads.
                /// LoadRecords sorts once more, rebuilds the list box and selects the first record.
                /// </summary>
                public void SortRecords()
                {
                    Parent.Parent.CreditCards.Records.Sorter.SortRecords();

                    Parent.Parent.CreditCards.UpdateRecord.ResetFlags(true);

                    LoadRecords();
                }
                #endregion
            }

            /// <summary>
            /// Groups the credit card form controls into seven rows so that scrolling can hide rows
            /// as the canvas moves up. MoveCanvas shifts the canvas, and
            /// AutoSetCanvasControlsVisibility then chooses the visible rows from the canvas top
            /// margin.
            /// </summary>
            public class ScrollElements
            {
                /// <summary>
                /// The owning canvas. Its Parent is the main window that holds every control
                /// referenced here.
                /// </summary>
                public CreditCardsCanvas Parent;

                /// <summary>
                /// Each row is filled once in the constructor with references to existing window
                /// controls, so changing a row's visibility changes the controls themselves.
                /// </summary>
                public FirstControlRow FirstRow;
                public SecondControlRow SecondRow;
                public ThirdControlRow ThirdRow;
                public FourthControlRow FourthRow;
                public FifthControlRow FifthRow;
                public SixthControlRow SixthRow;
                public SeventhControlRow SeventhRow;

                public ScrollElements(CreditCardsCanvas PARENT)
                {
                    Parent = PARENT;

                    // Must run after Parent is set, since every row reads its controls through it.
                    InitializeCanvasControlRows();
                }

                /// <summary>
                /// Wires each row to its window controls. Only SecondRow gets a back reference,
                /// which its visibility setter needs in order to read the payment type combobox.
                /// </summary>
                private void InitializeCanvasControlRows()
                {
                    FirstRow = new FirstControlRow();
                    FirstRow.Names_label = Parent.Parent.CreditCardsCanvas_Names_label;
                    FirstRow.Names_listbox = Parent.Parent.CreditCardsCanvas_Names_listbox;
                    FirstRow.Name_label = Parent.Parent.CreditCardsCanvas_Name_label;
                    FirstRow.Name_textbox = Parent.Parent.CreditCardsCanvas_Name_textbox;

                    SecondRow = new SecondControlRow(this);
                    SecondRow.CreditCardNumber_label = Parent.Parent.CreditCardsCanvas_CreditCardNumber_label;
                    SecondRow.CreditCardNumber_textbox = Parent.Parent.CreditCardsCanvas_CreditCardNumber_textbox;
                    SecondRow.PaymentType_label = Parent.Parent.CreditCardsCanvas_PaymentType_label;
                    SecondRow.PaymentType_combobox = Parent.Parent.CreditCardsCanvas_PaymentType_combobox;
                    SecondRow.PaymentTypeOther_textbox = Parent.Parent.CreditCardsCanvas_PaymentTypeOther_textbox;

                    ThirdRow = new ThirdControlRow();
                    ThirdRow.RecordIndicator_label = Parent.Parent.CreditCardsCanvas_RecordIndicator_label;
                    ThirdRow.Back_button = Parent.Parent.CreditCardsCanvas_Back_button;
                    ThirdRow.Forward_button = Parent.Parent.CreditCardsCanvas_Forward_button;
                    ThirdRow.ExpirationDate_label = Parent.Parent.CreditCardsCanvas_ExpirationDate_label;
                    ThirdRow.ExpirationDateSlashCharacter_label = Parent.Parent.CreditCardsCanvas_ExpirationDateSlashCharacter_label;
                    ThirdRow.ExpirationDate_Month_textbox = Parent.Parent.CreditCardsCanvas_ExpirationDate_Month_textbox;
                    ThirdRow.ExpirationDate_Year_textbox = Parent.Parent.CreditCardsCanvas_ExpirationDate_Year_textbox;
                    ThirdRow.CSC_label = Parent.Parent.CreditCardsCanvas_CSC_label;
                    ThirdRow.CSC_textbox = Parent.Parent.CreditCardsCanvas_CSC_textbox;
                    ThirdRow.PIN_label = Parent.Parent.CreditCardsCanvas_PIN_label;
                    ThirdRow.PIN_textbox = Parent.Parent.CreditCardsCanvas_PIN_textbox;

                    FourthRow = new FourthControlRow();
                    FourthRow.CardholderName_label = Parent.Parent.CreditCardsCanvas_CardholderName_label;
                    FourthRow.CardholderName_textbox = Parent.Parent.CreditCardsCanvas_CardholderName_textbox;
                    FourthRow.BillingAddressLine1_label = Parent.Parent.CreditCardsCanvas_BillingAddressLine1_label;
                    FourthRow.BillingAddressLine1_textbox = Parent.Parent.CreditCardsCanvas_BillingAddressLine1_textbox;

                    FifthRow = new FifthControlRow();
                    FifthRow.BillingAddressLine2_label = Parent.Parent.CreditCardsCanvas_BillingAddressLine2_label;
                    FifthRow.BillingAddressLine2_textbox = Parent.Parent.CreditCardsCanvas_BillingAddressLine2_textbox;
                    FifthRow.BillingAddressLine3_label = Parent.Parent.CreditCardsCanvas_BillingAddressLine3_label;
                    FifthRow.BillingAddressLine3_textbox = Parent.Parent.CreditCardsCanvas_BillingAddressLine3_textbox;

                    SixthRow = new SixthControlRow();
                    SixthRow.City_label = Parent.Parent.CreditCardsCanvas_City_label;
                    SixthRow.City_textbox = Parent.Parent.CreditCardsCanvas_City_textbox;
                    SixthRow.State_label = Parent.Parent.CreditCardsCanvas_State_label;
                    SixthRow.State_textbox = Parent.Parent.CreditCardsCanvas_State_textbox;
                    SixthRow.Zip_label = Parent.Parent.CreditCardsCanvas_Zip_label;
                    SixthRow.Zip_textbox = Parent.Parent.CreditCardsCanvas_Zip_textbox;
                    SixthRow.TelephoneNumber_label = Parent.Parent.CreditCardsCanvas_TelephoneNumber_label;
                    SixthRow.TelephoneNumber_textbox = Parent.Parent.CreditCardsCanvas_TelephoneNumber_textbox;

                    SeventhRow = new SeventhControlRow();
                    SeventhRow.Email_label = Parent.Parent.CreditCardsCanvas_Email_label;
                    SeventhRow.Email_textbox = Parent.Parent.CreditCardsCanvas_Email_textbox;
                    SeventhRow.Note_label = Parent.Parent.CreditCardsCanvas_Note_label;
                    SeventhRow.Note_textbox = Parent.Parent.CreditCardsCanvas_Note_textbox;
                 }

                /// <summary>
                /// Maps a scroll bar value to the canvas top margin and then updates row visibility
                /// for the new top. The left margin stays at 187.
                /// </summary>
                public void MoveCanvas(double ScrollBarValue)
                {
                    // At value 0 the top is 144. It falls linearly by 213 minus the window's extra
                    // height above 806, spread over value 100. For example, height 806 and value
                    // 100 gives 144 - 213 = -69. Height 906 and value 50 gives 144 - 113 * 0.5 =
                    // 87.5.
                    double NewCanvasPosition = 144.0 - ((213.0 - (Parent.Parent.Height - 806)) * ScrollBarValue / 100.0);
                    Parent.Parent.CreditCards_canvas.Margin = new Thickness(187, NewCanvasPosition, 0, 0);
                    AutoSetCanvasControlsVisibility(NewCanvasPosition);
                }

                /// <summary>
                /// Collapses rows from the top as the canvas top falls. At 20 or more, all seven
                /// rows show. Each lower band, bounded at 20, -40, -150, -260, -370, -480, -610 and
                /// -710, collapses one more row; a top of -69 collapses rows one and two. A top at
                /// or below -710 matches no band and leaves every row as it was.
                /// </summary>
                public void AutoSetCanvasControlsVisibility(double CanvasPosition)
                {
                    if (CanvasPosition < 20.0 && CanvasPosition > -40.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Visible;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                        FifthRow.RowVisibiliy = Visibility.Visible;
                        SixthRow.RowVisibiliy = Visibility.Visible;
                        SeventhRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -40.0 && CanvasPosition > -150.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                        FifthRow.RowVisibiliy = Visibility.Visible;
                        SixthRow.RowVisibiliy = Visibility.Visible;
                        SeventhRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -150.0 && CanvasPosition > -260.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                        FifthRow.RowVisibiliy = Visibility.Visible;
                        SixthRow.RowVisibiliy = Visibility.Visible;
                        SeventhRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -260.0 && CanvasPosition > -370.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                        FourthRow.RowVisibiliy = Visibility.Collapsed;
                        FifthRow.RowVisibiliy = Visibility.Visible;
                        SixthRow.RowVisibiliy = Visibility.Visible;
                        SeventhRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -370.0 && CanvasPosition > -480.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                        FourthRow.RowVisibiliy = Visibility.Collapsed;
                        FifthRow.RowVisibiliy = Visibility.Collapsed;
                        SixthRow.RowVisibiliy = Visibility.Visible;
                        SeventhRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -480.0 && CanvasPosition > -610.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                        FourthRow.RowVisibiliy = Visibility.Collapsed;
                        FifthRow.RowVisibiliy = Visibility.Collapsed;
                        SixthRow.RowVisibiliy = Visibility.Collapsed;
                        SeventhRow.RowVisibiliy = Visibility.Visible;
                    }
                    else if (CanvasPosition <= -610.0 && CanvasPosition > -710.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Collapsed;
                        SecondRow.RowVisibiliy = Visibility.Collapsed;
                        ThirdRow.RowVisibiliy = Visibility.Collapsed;
                        FourthRow.RowVisibiliy = Visibility.Collapsed;
                        FifthRow.RowVisibiliy = Visibility.Collapsed;
                        SixthRow.RowVisibiliy = Visibility.Collapsed;
                        SeventhRow.RowVisibiliy = Visibility.Collapsed;
                    }
                    else if (CanvasPosition >= 20.0)
                    {
                        FirstRow.RowVisibiliy = Visibility.Visible;
                        SecondRow.RowVisibiliy = Visibility.Visible;
                        ThirdRow.RowVisibiliy = Visibility.Visible;
                        FourthRow.RowVisibiliy = Visibility.Visible;
                        FifthRow.RowVisibiliy = Visibility.Visible;
                        SixthRow.RowVisibiliy = Visibility.Visible;
                        SeventhRow.RowVisibiliy = Visibility.Visible;
                    }
                }

                /// <summary>
                /// Holds the names list and its label plus the Name label and box.
                /// </summary>
                public class FirstControlRow
                {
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

                            // Compares only with Names_label. The four controls are written only
                            // when that label's visibility differs, although row_visibility is
                            // always stored.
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
                /// Holds the card number and payment type controls. Its setter also decides the
                /// Other text box.
                /// </summary>
                public class SecondControlRow
                {
                    public ScrollElements Parent;
                    public Label CreditCardNumber_label;
                    public TextBox CreditCardNumber_textbox;
                    public Label PaymentType_label;
                    public ComboBox PaymentType_combobox;
                    public TextBox PaymentTypeOther_textbox;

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

                            // Compares only with the card number box. The Other box is
                            // re-evaluated only when this comparison finds a change.
                            if (row_visibility != CreditCardNumber_textbox.Visibility)
                            {
                                CreditCardNumber_label.Visibility = row_visibility;
                                CreditCardNumber_textbox.Visibility = row_visibility;
                                PaymentType_label.Visibility = row_visibility;
                                PaymentType_combobox.Visibility = row_visibility;

                                // Parent.Parent.Parent runs from ScrollElements through the canvas
                                // to the main window. The Other box turns Visible only when the
                                // row is Visible and Other is selected. Otherwise it is Hidden, so
                                // a collapsed row leaves that box Hidden rather than Collapsed.
                                if (row_visibility == Visibility.Visible && Parent.Parent.Parent.CreditCardsCanvas_PaymentType_combobox.SelectedIndex == (int)BusinessLogic.CreditCardInfo.PaymentTypeOptions.Other) PaymentTypeOther_textbox.Visibility = Visibility.Visible; else PaymentTypeOther_textbox.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }

                /// <summary>
                /// Holds the record navigation, expiry, CSC and PIN controls, switched together.
                /// The record indicator label is the one compared.
                /// </summary>
                public class ThirdControlRow
                {
                    public Label RecordIndicator_label;
                    public Button Back_button;
                    public Button Forward_button;
                    public Label ExpirationDate_label;
                    public Label ExpirationDateSlashCharacter_label;
                    public TextBox ExpirationDate_Month_textbox;
                    public TextBox ExpirationDate_Year_textbox;
                    public Label CSC_label;
                    public TextBox CSC_textbox;
                    public Label PIN_label;
                    public TextBox PIN_textbox;

                    private Visibility row_visibility;
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            // The Back and Forward buttons disappear with this row, so record
                            // navigation is hidden once the canvas scrolls past it.
                            if (row_visibility != RecordIndicator_label.Visibility)
                            {
                                RecordIndicator_label.Visibility = row_visibility;
                                Back_button.Visibility = row_visibility;
                                Forward_button.Visibility = row_visibility;
                                ExpirationDate_label.Visibility = row_visibility;
                                ExpirationDateSlashCharacter_label.Visibility = row_visibility;
                                ExpirationDate_Month_textbox.Visibility = row_visibility;
                                ExpirationDate_Year_textbox.Visibility = row_visibility;
                                CSC_label.Visibility = row_visibility;
                                CSC_textbox.Visibility = row_visibility;
                                PIN_label.Visibility = row_visibility;
                                PIN_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }

                /// <summary>
                /// Holds the cardholder and first billing line controls. CardholderName_label is
                /// the control compared before writing.
                /// </summary>
                public class FourthControlRow
                {
                    public Label CardholderName_label;
                    public TextBox CardholderName_textbox;
                    public Label BillingAddressLine1_label;
                    public TextBox BillingAddressLine1_textbox;

                    private Visibility row_visibility;
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            if (row_visibility != CardholderName_label.Visibility)
                            {
                                CardholderName_label.Visibility = row_visibility;
                                CardholderName_textbox.Visibility = row_visibility;
                                BillingAddressLine1_label.Visibility = row_visibility;
                                BillingAddressLine1_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }

                /// <summary>
                /// Holds the second and third billing lines. BillingAddressLine2_label is the
                /// control compared before writing.
                /// </summary>
                public class FifthControlRow
                {
                    public Label BillingAddressLine2_label;
                    public TextBox BillingAddressLine2_textbox;
                    public Label BillingAddressLine3_label;
                    public TextBox BillingAddressLine3_textbox;

                    private Visibility row_visibility;
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            if (row_visibility != BillingAddressLine2_label.Visibility)
                            {
                                BillingAddressLine2_label.Visibility = row_visibility;
                                BillingAddressLine2_textbox.Visibility = row_visibility;
                                BillingAddressLine3_label.Visibility = row_visibility;
                                BillingAddressLine3_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }

                /// <summary>
                /// Holds the city, state, zip and telephone controls. City_label is the control
                /// compared before writing.
                /// </summary>
                public class SixthControlRow
                {
                    public Label City_label;
                    public TextBox City_textbox;
                    public Label State_label;
                    public TextBox State_textbox;
                    public Label Zip_label;
                    public TextBox Zip_textbox;
                    public Label TelephoneNumber_label;
                    public TextBox TelephoneNumber_textbox;

                    private Visibility row_visibility;
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            if (row_visibility != City_label.Visibility)
                            {
                                City_label.Visibility = row_visibility;
                                City_textbox.Visibility = row_visibility;
                                State_label.Visibility = row_visibility;
                                State_textbox.Visibility = row_visibility;
                                Zip_label.Visibility = row_visibility;
                                Zip_textbox.Visibility = row_visibility;
                                TelephoneNumber_label.Visibility = row_visibility;
                                TelephoneNumber_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }

                /// <summary>
                /// Holds the email and note controls, the last row to collapse. Email_label is the
                /// control compared before writing.
                /// </summary>
                public class SeventhControlRow
                {
                    public Label Email_label;
                    public TextBox Email_textbox;
                    public Label Note_label;
                    public TextBox Note_textbox;

                    private Visibility row_visibility;
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set
                        {
                            row_visibility = value;

                            if (row_visibility != Email_label.Visibility)
                            {
                                Email_label.Visibility = row_visibility;
                                Email_textbox.Visibility = row_visibility;
                                Note_label.Visibility = row_visibility;
                                Note_textbox.Visibility = row_visibility;
                            }
                        }
                    }
                }
            }
        }

        public partial class BanksCanvas
        {
            /// <summary>
            /// The main window that owns every bank control and ribbon button this class switches.
            /// </summary>
            public MainWindow Parent;
            public ScrollElements Scroller;

            /// <summary>
            /// The window height seen by the previous AutoPositionCanvas call. It is 0 until the
            /// first call, which therefore only records the height.
            /// </summary>
            private double PreviousWindowHeight;

            public BusinessLogic.BankInfoRecords Records;
            public ManageRecords RecordsManager;
            public ShowButtonSettingService ShowPINSetting;
            public ShowButtonSettingService HideNoteSetting;

            /// <summary>
            /// Backing fields. Each disable flag drives the ribbon state through its setter.
            /// </summary>
            private bool disable_controls_for_updating_record;
            private bool disable_controls_for_adding_record;
            private UpdateRecordService update_record;
            /// <summary>
            /// True between DisableAndClearControls and EnableControls. It is exposed through
            /// ControlsDisabledAndCleared.
            /// </summary>
            private bool controls_disabled_and_cleared;            

            /// <summary>
            /// Creates Scroller first, then the records, manager and update service. The two
            /// ShowButtonSettingService objects each wrap a ribbon toggle. The record indicator's
            /// LayoutUpdated handler recentres the indicator after layout passes.
            /// </summary>
            public BanksCanvas(MainWindow PARENT)
            {
                Parent = PARENT;

                Scroller = new ScrollElements(this);
                Records = new BusinessLogic.BankInfoRecords();
                RecordsManager = new ManageRecords(this);
                update_record = new UpdateRecordService(this);
                ShowPINSetting = new ShowButtonSettingService(Parent.ShowPINValue_ribbontogglebutton);
                HideNoteSetting = new ShowButtonSettingService(Parent.HideNote_ribbontogglebutton);

                Parent.BanksCanvas_RecordIndicator_label.LayoutUpdated += new EventHandler(CurrentRecordNumberIndicator_LayoutUpdated);
            }

            /// <summary>
            /// When true, this puts the status bar in edit mode and disables sorting, add, delete,
            /// save/sync, hide data, login and the application menu; Save and Clear are left
            /// untouched. When false, it returns to browse mode and re-enables the same commands.
            /// </summary>
            public bool DisableControlsForUpdatingRecord
            {
                get { return disable_controls_for_updating_record; }
                set
                {
                    disable_controls_for_updating_record = value;

                    if (disable_controls_for_updating_record)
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
            /// Does the same ribbon switching as DisableControlsForUpdatingRecord, kept under its
            /// own flag for the add path. Setting either one to false re-enables the commands.
            /// </summary>
            public bool DisableControlsForAddingRecord
            {
                get { return disable_controls_for_adding_record; }
                set
                {
                    disable_controls_for_adding_record = value;

                    if (disable_controls_for_adding_record)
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
            /// Read-only. The service is created once in the constructor and kept for the canvas's
            /// lifetime.
            /// </summary>
            public UpdateRecordService UpdateRecord
            {
                get { return update_record; }
            }

            /// <summary>
            /// Puts the bank form into its no-records state. The flag is set, the fields are
            /// cleared, the names list is optionally emptied, and every edit, navigation and ribbon
            /// command except Add is disabled, so a first record can still be created.
            /// </summary>
            public void DisableAndClearControls(bool ClearNamesListBox)
            {
                controls_disabled_and_cleared = true;
                RecordsManager.ClearControls();
                if (ClearNamesListBox) Parent.BanksCanvas_Names_listbox.Items.Clear();
                Parent.SortRecords_ribbonbutton.IsEnabled = false;
                Parent.HideNote_ribbontogglebutton.IsEnabled = false;
                Parent.ShowPINValue_ribbontogglebutton.IsEnabled = false;
                Parent.Save_ribbonbutton.IsEnabled = false;
                Parent.Clear_ribbonbutton.IsEnabled = false;
                Parent.Delete_ribbonbutton.IsEnabled = false;
                Parent.Add_ribbonbutton.IsEnabled = true;
                Parent.BanksCanvas_Names_listbox.IsEnabled = false;
                Parent.BanksCanvas_Name_textbox.IsEnabled = false;
                Parent.BanksCanvas_RoutingNumber_textbox.IsEnabled = false;
                Parent.BanksCanvas_AccountNumber_textbox.IsEnabled = false;
                Parent.BanksCanvas_PIN_textbox.IsEnabled = false;
                Parent.BanksPINTextBox.TextBoxControl.IsEnabled = false;
                Parent.BanksNoteTextBox.TextBoxControl.IsEnabled = false;
                Parent.BanksCanvas_Back_button.IsEnabled = false;
                Parent.BanksCanvas_Forward_button.IsEnabled = false;
            }

            /// <summary>
            /// Clears the flag and re-enables the ribbon commands, the list, the fields and the
            /// navigation buttons. It does not refill any field.
            /// </summary>
            public void EnableControls()
            {
                controls_disabled_and_cleared = false;
                Parent.SortRecords_ribbonbutton.IsEnabled = true;
                Parent.HideNote_ribbontogglebutton.IsEnabled = true;
                Parent.ShowPINValue_ribbontogglebutton.IsEnabled = true;
                Parent.Save_ribbonbutton.IsEnabled = true;
                Parent.Clear_ribbonbutton.IsEnabled = true;
                Parent.Delete_ribbonbutton.IsEnabled = true;
                Parent.Add_ribbonbutton.IsEnabled = true;
                Parent.BanksCanvas_Names_listbox.IsEnabled = true;
                Parent.BanksCanvas_Name_textbox.IsEnabled = true;
                Parent.BanksCanvas_RoutingNumber_textbox.IsEnabled = true;
                Parent.BanksCanvas_AccountNumber_textbox.IsEnabled = true;
                Parent.BanksPINTextBox.TextBoxControl.IsEnabled = true;
                Parent.BanksNoteTextBox.TextBoxControl.IsEnabled = true;
                Parent.BanksCanvas_Back_button.IsEnabled = true;
                Parent.BanksCanvas_Forward_button.IsEnabled = true;
            }

            public bool ControlsDisabledAndCleared { get { return controls_disabled_and_cleared; } }

            /// <summary>
            /// Used when the list is empty. UpdateLayout runs a layout pass at once, so the
            /// indicator's width reflects the new text when LayoutUpdated recentres it.
            /// </summary>
            public void UpdateCurrentRecordNumberIndicatorForZeroRecords()
            {
                string RecordDisplayText = "[0 of 0]";
                Parent.BanksCanvas_RecordIndicator_label.Content = RecordDisplayText;
                Parent.BanksCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// Shows a one-based position against the list box count; index 0 with 5 items reads [1
            /// of 5]. The total comes from the list box, not from Records.
            /// </summary>
            public void UpdateCurrentRecordNumberIndicator(int RecordIndex)
            {
                string RecordDisplayText = "[" + (RecordIndex + 1).ToString() + " of " + Parent.BanksCanvas_Names_listbox.Items.Count.ToString() + "]";
                Parent.BanksCanvas_RecordIndicator_label.Content = RecordDisplayText;
                Parent.BanksCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// Centres the label within a 120-unit span using its current width. A width of 60
            /// gives a left of 30, and a label wider than 120 gets a negative left.
            /// </summary>
            private void CurrentRecordNumberIndicator_LayoutUpdated(object sender, EventArgs e)
            {
                double NewLeft = 0.0;
                double IndicatorWidth = Parent.BanksCanvas_RecordIndicator_label.ActualWidth;

                NewLeft = 0.0 + ((120.0 - IndicatorWidth) / 2.0);

                Canvas.SetLeft(Parent.BanksCanvas_RecordIndicator_label, NewLeft);
            }

            /// <summary>
            /// Reacts to a window resize while the canvas is scrolled up (top under 138) and at
            /// least 336 units of window remain below the top. In that case the canvas follows the
            /// height change, capped at 138, and row visibility is recalculated.
            /// PreviousWindowHeight is updated on every call.
            /// </summary>
            public void AutoPositionCanvas(double WindowHeight)
            {
                if (Parent.Banks_canvas.Margin.Top < 138.0 && WindowHeight - Parent.Banks_canvas.Margin.Top >= 336.0)
                {
                    if (PreviousWindowHeight > 0)
                    {
                        // For example, top 100 with a previous height of 800 and a new height of
                        // 850 gives 150, which is capped to 138. Shrinking to 780 instead gives
                        // 80, moving the canvas up.
                        double NewCanvasPosition = Parent.Banks_canvas.Margin.Top + (WindowHeight - PreviousWindowHeight);

                        if (NewCanvasPosition > 138.0) NewCanvasPosition = 138.0;

                        Parent.Banks_canvas.Margin = new Thickness(187, NewCanvasPosition, 0, 0);
                        Scroller.AutoSetCanvasControlsVisibility(NewCanvasPosition);
                    }
                }

                PreviousWindowHeight = WindowHeight;
            }
        }
    }
}
