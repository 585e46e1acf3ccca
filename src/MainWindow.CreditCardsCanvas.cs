/*
 * Drives the credit-card view of a WPF ribbon window: it shows and hides control rows, locks and
 * unlocks ribbon commands, tracks edits field by field, and moves the form canvas when the window
 * is resized or scrolled. CreditCardsCanvas is the hub. Its constructor builds the scroller, the
 * record store, ManageRecords, UpdateRecordService and two toggle-button setting services, then
 * hooks the record indicator's layout event. UpdateRecordService reads ManageRecords' adding flag
 * and the names list box, and the first accepted edit flips ManageRecords.RecordBeingUpdated and
 * the canvas edit lock. The scroll methods turn the canvas top margin, capped at 138, into a
 * scrollbar value, and ScrollElements.MoveCanvas turns it back.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Threading;


namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        
        public partial class PasswordsCanvas
        {
            public partial class ScrollElements
            {
                //SIXTH CONTROL ROW
                public partial class SixthControlRow
                {
                    /// <summary>
                    /// Always stores the new value, but only touches the controls when the label's
                    /// current visibility differs from it. The label stands in for the whole row,
                    /// so the textbox is updated only when the label needs a change.
                    /// </summary>
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set 
                        {
                            row_visibility = value;

                            // Comparing with the label's live Visibility, not the stored field,
                            // means repeated assignments of the same value cost nothing. A row
                            // whose label was changed elsewhere is still brought back in line.
                            if (row_visibility != Categories_label.Visibility)
                            {
                                // Label and textbox are set together so the row never shows a
                                // caption without its input, or the reverse.
                                this.Categories_label.Visibility = row_visibility;
                                this.Categories_textbox.Visibility = row_visibility; 
                            }
                        }
                    }
                }


                //SEVENTH CONTROL ROW
                public class SeventhControlRow
                {
                    #region FIELDS & CONTROLS DEFINITION

                    /// <summary>
                    /// Must be assigned before RowVisibiliy is set, because the setter reads this
                    /// label's Visibility to decide whether anything needs to change.
                    /// </summary>
                    public Label Note_label;

                    /// <summary>
                    /// Shown and hidden together with Note_label by RowVisibiliy; the setter never
                    /// reads its own visibility.
                    /// </summary>
                    public TextBox Note_textbox;

                    /// <summary>
                    /// Visibility's default enum value is Visible, so the getter reports Visible
                    /// until the first assignment, whatever the controls actually show.
                    /// </summary>
                    private Visibility row_visibility;
                    #endregion

                    /// <summary>
                    /// Same rule as the sixth row: the value is always stored, and Note_label's
                    /// current visibility decides whether both controls are rewritten.
                    /// </summary>
                    public Visibility RowVisibiliy
                    {
                        get { return row_visibility; }
                        set 
                        {
                            row_visibility = value;

                            // When the label already matches, the textbox is left as it is, so the
                            // two stay paired only while they are changed through this property.
                            if (row_visibility != Note_label.Visibility)
                            {
                                this.Note_label.Visibility = row_visibility;
                                this.Note_textbox.Visibility = row_visibility; 
                            }
                        }
                    }
                }
            }
        }

        public partial class CreditCardsCanvas
        {
            /// <summary>
            /// The owning window; every control this class enables, positions or fills is reached
            /// through it by name.
            /// </summary>
            public MainWindow Parent;

            #region FIELDS & CONTROLS DEFINITION

            /// <summary>
            /// Receives this canvas in its constructor; AutoPositionCanvas and
            /// MoveCanvasViaMouseWheelInput hand it the new top position or scrollbar value so it
            /// can shift and show or hide the rows.
            /// </summary>
            public ScrollElements Scroller;

            /// <summary>
            /// Stays 0 until AutoPositionCanvas first runs, and AutoPositionCanvas treats 0 as "no
            /// earlier height", so the first resize only records the height.
            /// </summary>
            private double PreviousWindowHeight;

            public BusinessLogic.CreditCardInfoRecords Records;
            /// <summary>
            /// Holds the RecordBeingAdded and RecordBeingUpdated flags that UpdateRecordService
            /// checks and sets when deciding whether a keystroke starts an edit.
            /// </summary>
            public ManageRecords RecordsManager;
            /// <summary>
            /// Each setting service wraps one ribbon toggle button of the parent window: this one
            /// the PIN show toggle, the next the note hide toggle.
            /// </summary>
            public ShowButtonSettingService ShowPINSetting;
            public ShowButtonSettingService HideNoteSetting;

            /// <summary>
            /// Backing fields for the two lock properties. Each setter drives the ribbon on its own
            /// and ignores the other flag, so setting either one to false unlocks the ribbon even
            /// if the other is still true.
            /// </summary>
            private bool disable_controls_for_updating_record = false;
            private bool disable_controls_for_adding_record = false;
            /// <summary>
            /// Created once in the constructor and exposed read-only through UpdateRecord, so every
            /// caller shares the same focus and change flags.
            /// </summary>
            private UpdateRecordService update_record;
            /// <summary>
            /// False from construction; DisableAndClearControls sets it and EnableControls resets
            /// it, so it reports which of the two was called last.
            /// </summary>
            private bool controls_disabled_and_cleared;
#endregion


            /// <summary>
            /// Order matters here. Parent is assigned first because ManageRecords' constructor
            /// reads Parent.Parent to fill the payment type combo box, and both setting services
            /// need the window's toggle buttons.
            /// </summary>
            public CreditCardsCanvas(MainWindow PARENT)
            {
                Parent = PARENT;
                Scroller = new ScrollElements(this);
                Records = new BusinessLogic.CreditCardInfoRecords();
                RecordsManager = new ManageRecords(this);
                update_record = new UpdateRecordService(this);
                ShowPINSetting = new ShowButtonSettingService(Parent.ShowPINValue_ribbontogglebutton);
                HideNoteSetting = new ShowButtonSettingService(Parent.HideNote_ribbontogglebutton);

                // WPF raises LayoutUpdated after any layout pass, not only the label's own, so the
                // centring handler reruns often and always uses the label's latest ActualWidth.
                Parent.CreditCardsCanvas_RecordIndicator_label.LayoutUpdated += new EventHandler(CurrentRecordNumberIndicator_LayoutUpdated);
            }

            #region PROPERTIES

            /// <summary>
            /// Setting true switches the status bar to Edit and disables sort, add, delete,
            /// save-sync, hide-data, login and the application menu, leaving the user only the
            /// record's own commands. Setting false restores Browse and re-enables those seven
            /// items. Save and Clear are not touched in either case.
            /// </summary>
            public bool DisableControlsForUpdatingRecord
            {
                get { return disable_controls_for_updating_record; }
                set
                {
                    disable_controls_for_updating_record = value;

                    // The branch is taken on every assignment, even when the value did not change,
                    // so assigning false also forces Browse mode and enabled buttons.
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
            /// Has the same effect on the status bar and ribbon as
            /// DisableControlsForUpdatingRecord. The separate flag only records that the lock came
            /// from adding rather than updating.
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
            /// Gives outside code the single service built in the constructor; there is no setter,
            /// so the instance cannot be replaced.
            /// </summary>
            public UpdateRecordService UpdateRecord
            {
                get { return update_record; }
            }

            /// <summary>
            /// Puts the view into its empty state. It sets the cleared flag, has RecordsManager
            /// blank the fields, optionally empties the names list, then disables every record
            /// command and input except Add, and finally resets the payment type to Visa. Pass
            /// false when the list box contents must survive, for example when it is filled
            /// separately.
            /// </summary>
            public void DisableAndClearControls(bool ClearNamesListBox)
            {
                controls_disabled_and_cleared = true;

                // Blanks the fields before the list box is emptied and before the controls are
                // disabled.
                RecordsManager.ClearControls();

                // When the flag is false the names stay in the list box, but the list box is still
                // disabled further down.
                if (ClearNamesListBox) Parent.CreditCardsCanvas_Names_listbox.Items.Clear();

                Parent.SortRecords_ribbonbutton.IsEnabled = false;
                Parent.HideNote_ribbontogglebutton.IsEnabled = false;
                Parent.ShowPINValue_ribbontogglebutton.IsEnabled = false;
                Parent.Save_ribbonbutton.IsEnabled = false;
                Parent.Clear_ribbonbutton.IsEnabled = false;
                Parent.Delete_ribbonbutton.IsEnabled = false;
                // Add is set to enabled on purpose; it is the one action left for creating a
                // record from the empty state.
                Parent.Add_ribbonbutton.IsEnabled = true;
                Parent.CreditCardsCanvas_Names_listbox.IsEnabled = false;
                Parent.CreditCardsCanvas_Name_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_CreditCardNumber_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_PaymentType_combobox.IsEnabled = false;
                Parent.CreditCardsCanvas_PaymentTypeOther_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_ExpirationDate_Month_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_ExpirationDate_Year_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_CSC_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_CardholderName_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_BillingAddressLine1_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_BillingAddressLine2_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_BillingAddressLine3_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_City_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_State_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_Zip_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_TelephoneNumber_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_Email_textbox.IsEnabled = false;
                Parent.CreditCardsCanvas_PIN_textbox.IsEnabled = false;
                // The PIN and note inputs are wrapper objects, so their inner TextBoxControl is
                // disabled. The plain PIN textbox above is disabled as well.
                Parent.CreditCardsPINTextBox.TextBoxControl.IsEnabled = false;
                Parent.CreditCardsNoteTextBox.TextBoxControl.IsEnabled = false;
                Parent.CreditCardsCanvas_Back_button.IsEnabled = false;
                Parent.CreditCardsCanvas_Forward_button.IsEnabled = false;

                // Runs last, after the inputs are disabled, so the combo box shows the first
                // option (Visa) instead of keeping the last record's choice.
                RecordsManager.SetPaymentTypeValue(BusinessLogic.CreditCardInfo.PaymentTypeOptions.Visa);
            }

            /// <summary>
            /// Re-enables exactly the controls DisableAndClearControls switched off and clears its
            /// flag. It does not reload field contents or change the payment type, so callers must
            /// fill the form themselves.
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
                Parent.CreditCardsCanvas_Names_listbox.IsEnabled = true;
                Parent.CreditCardsCanvas_Name_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_CreditCardNumber_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_PaymentType_combobox.IsEnabled = true;
                Parent.CreditCardsCanvas_PaymentTypeOther_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_ExpirationDate_Month_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_ExpirationDate_Year_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_CSC_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_CardholderName_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_BillingAddressLine1_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_BillingAddressLine2_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_BillingAddressLine3_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_City_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_State_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_Zip_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_TelephoneNumber_textbox.IsEnabled = true;
                Parent.CreditCardsCanvas_Email_textbox.IsEnabled = true;
                Parent.CreditCardsPINTextBox.TextBoxControl.IsEnabled = true;
                Parent.CreditCardsNoteTextBox.TextBoxControl.IsEnabled = true;
                Parent.CreditCardsCanvas_Back_button.IsEnabled = true;
                Parent.CreditCardsCanvas_Forward_button.IsEnabled = true;
            }

            /// <summary>
            /// Lets callers tell whether the form is in the empty, disabled state without checking
            /// each control's IsEnabled.
            /// </summary>
            public bool ControlsDisabledAndCleared
            {
                get { return controls_disabled_and_cleared; }
            }
            #endregion

            /// <summary>
            /// Used when the list is empty, since UpdateCurrentRecordNumberIndicator would report
            /// position 1 for any index 0.
            /// </summary>
            public void UpdateCurrentRecordNumberIndicatorForZeroRecords()
            {
                string NewContent = "[0 of 0]";

                Parent.CreditCardsCanvas_RecordIndicator_label.Content = NewContent;
                // Forces a synchronous layout so ActualWidth reflects the new text before the
                // LayoutUpdated handler centres the label.
                Parent.CreditCardsCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// RecordIndex is zero-based and the total is read from the names list box, so the list
            /// must already hold the current names. For example, index 2 with five items shows "[3
            /// of 5]".
            /// </summary>
            public void UpdateCurrentRecordNumberIndicator(int RecordIndex)
            {
                string NewContent = "[" + (RecordIndex + 1).ToString() + " of " + Parent.CreditCardsCanvas_Names_listbox.Items.Count.ToString() + "]";

                Parent.CreditCardsCanvas_RecordIndicator_label.Content = NewContent;
                // Forces layout right away so the centring handler sees the width of the new text
                // and not the old one.
                Parent.CreditCardsCanvas_RecordIndicator_label.UpdateLayout();
            }

            /// <summary>
            /// Centres the label inside a 120-unit span that starts at left 0. A 60-wide label gets
            /// left 30. A label wider than 120, say 140, gets a negative left of -10 and hangs over
            /// both sides equally.
            /// </summary>
            private void CurrentRecordNumberIndicator_LayoutUpdated(object sender, EventArgs e)
            {
                double NewLeft;
                double label_width = Parent.CreditCardsCanvas_RecordIndicator_label.ActualWidth;

                NewLeft = 0 + (120 - label_width) / 2;

                Canvas.SetLeft(Parent.CreditCardsCanvas_RecordIndicator_label, NewLeft);
            }

            /// <summary>
            /// Follows window resizes while the canvas is scrolled up, that is while its top margin
            /// is below 138. It only acts if at least 138 + 52 = 190 units of window remain below
            /// the current top, and it shifts the top by the change in window height. Example: top
            /// 100, height going from 700 to 730 gives top 130; going to 760 gives 160, which is
            /// capped at 138. A shrinking window moves the canvas further up, with no lower limit.
            /// </summary>
            public void AutoPositionCanvas(double WindowHeight)
            {
                double NewCanvasTopPosition;

                if (Parent.CreditCards_canvas.Margin.Top < 138 && (WindowHeight - Parent.CreditCards_canvas.Margin.Top) >= (138 + 52))
                {
                    // Skips the move on the first call, when there is no earlier height to take a
                    // difference from.
                    if (PreviousWindowHeight > 0)
                    {
                        NewCanvasTopPosition = Parent.CreditCards_canvas.Margin.Top + (WindowHeight - PreviousWindowHeight);

                        if (NewCanvasTopPosition > 138) NewCanvasTopPosition = 138;

                        // Left stays at 187 and right and bottom at 0; only the top margin moves,
                        // and the same value is passed to the scroller so it can update the row
                        // visibility for the new position.
                        Parent.CreditCards_canvas.Margin = new Thickness(187, NewCanvasTopPosition, 0, 0);
                        Scroller.AutoSetCanvasControlsVisibility(NewCanvasTopPosition);
                    }
                }

                // Recorded on every call, even when the canvas did not move, so the next delta is
                // always measured from the last call and not from the last move.
                PreviousWindowHeight = WindowHeight;
            }

            /// <summary>
            /// Turns the canvas offset into a scrollbar value: (138 - top) * 100 / (500 - (Height -
            /// 550)). At window height 800 with top 88 this is 50 * 100 / 250 = 20. At height 1050
            /// the denominator becomes 0. The empty catch swallows any exception from the
            /// assignment, leaving the thumb where it was.
            /// </summary>
            public void AutoPositionScrollBarThumb()
            {
                try
                {

                    Parent.MainVertical_scrollbar.Value = (138 - Parent.CreditCards_canvas.Margin.Top) * 100 / (500 - (Parent.Height - (540 + 10)));
                }
                catch { }
            }

            /// <summary>
            /// The threshold is 138 + 823 + 50 = 1011. At that height or more the scrollbar is
            /// collapsed, and below it the scrollbar is shown. Each branch changes visibility only
            /// from the opposite state, so a scrollbar set to Hidden is left as it is.
            /// </summary>
            public void AutoHideScrollBar(double WindowHeight)
            {
                if (WindowHeight >= (138 + 823 + 50))
                {
                    if (Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                        Parent.MainVertical_scrollbar.Visibility = Visibility.Collapsed;
                }
                else if (WindowHeight < (138 + 823 + 50))
                {
                    if (Parent.MainVertical_scrollbar.Visibility == Visibility.Collapsed)
                        Parent.MainVertical_scrollbar.Visibility = Visibility.Visible;
                }
            }

            /// <summary>
            /// Sizes the thumb in proportion to the visible part of the form: ViewportSize = 500 *
            /// (Height - 378) / 343. At height 721 this gives 500 * 343 / 343 = 500. At height 378
            /// it drops to 0, and lower heights give negative values. Any exception thrown by the
            /// assignment is swallowed.
            /// </summary>
            public void AdjustScrollBarThumbSize()
            {
                double _viewable_area;
                double _not_viewable_area;

                _viewable_area = Parent.Height - 138 - 240;
                _not_viewable_area = 343;

                try { Parent.MainVertical_scrollbar.ViewportSize = (500 * _viewable_area) / _not_viewable_area; }
                catch { }
            }

            /// <summary>
            /// Wheel scrolling only works while the scrollbar is visible. Each notch works out the
            /// scrollbar value the canvas would have 10 units further down (wheel up) or up (wheel
            /// down). The scrollbar is set to that value, and the canvas is then moved to match.
            /// </summary>
            public void MoveCanvasViaMouseWheelInput(MouseWheelEventArgs e)
            {
                if (Parent.MainVertical_scrollbar.Visibility == Visibility.Visible)
                {
                    // A positive Delta is wheel up. A Delta of 0 falls into the else branch and is
                    // treated as down.
                    if (e.Delta > 0) /***UP***/
                    {
                        try
                        {
                            // Adds 10 to the top before converting, which lowers the value. At
                            // height 800 with top 88: (138 - 98) * 100 / (500 - 366) = 4000 / 134,
                            // about 29.85.
                            Parent.MainVertical_scrollbar.Value = (138 - (Parent.CreditCards_canvas.Margin.Top + 10)) * 100 / (500 - (Parent.Height - 434));
                        }
                        catch { return; }
                    }
                    else /***DOWN***/
                    {
                        try
                        {
                            // Subtracts 10 from the top, which raises the value. With the same
                            // height 800 and top 88: 6000 / 134, about 44.78.
                            Parent.MainVertical_scrollbar.Value = (138 - (Parent.CreditCards_canvas.Margin.Top - 10)) * 100 / (500 - (Parent.Height - 434));
                        }
                        catch { return; }
                    }

                    // Reads back the value the scrollbar actually accepted, which WPF clamps to
                    // the scrollbar's Minimum and Maximum, so the canvas never moves past the
                    // scrollbar's limits.
                    Scroller.MoveCanvas(Parent.MainVertical_scrollbar.Value);
                }
            }


            #region MANAGE UPDATE RECORD SERVICE
            /// <summary>
            /// Decides when typing in a field turns browsing into editing. For each of 18 fields it
            /// keeps a public focus flag, set by outside code, and a private change flag that can
            /// only be changed through its gated property. The first accepted change locks the
            /// window for updating. ResetFlags is the only way to clear the change flags again.
            /// </summary>
            public class UpdateRecordService
            {
                /// <summary>
                /// The canvas; Parent.Parent is the window that owns the names list box.
                /// </summary>
                public MainWindow.CreditCardsCanvas Parent;

                #region FIELDS & CONTROLS DEFINITION

                /// <summary>
                /// Public and unguarded, so the gated properties below trust whatever value callers
                /// have left here.
                /// </summary>
                public bool NameFieldHasFocus = false;
                public bool CreditCardNumberFieldHasFocus = false;
                public bool PaymentTypeFieldHasFocus = false;
                public bool PaymentTypeOtherFieldHasFocus = false;
                public bool ExpirationDateMonthFieldHasFocus = false;
                public bool ExpirationDateYearFieldHasFocus = false;
                public bool CSCFieldHasFocus = false;
                public bool CardholderNameFieldHasFocus = false;
                public bool BillingAddressLine1FieldHasFocus = false;
                public bool BillingAddressLine2FieldHasFocus = false;
                public bool BillingAddressLine3FieldHasFocus = false;
                public bool CityFieldHasFocus = false;
                public bool StateFieldHasFocus = false;
                public bool ZipCodeFieldHasFocus = false;
                public bool TelephoneNumberFieldHasFocus = false;
                public bool EmailFieldHasFocus = false;
                public bool PINFieldHasFocus = false;
                public bool NoteFieldHasFocus = false;

                /// <summary>
                /// Once a property accepts true, assigning false is ignored, so these stay set
                /// until ResetFlags clears them.
                /// </summary>
                private bool name_field_text_has_changed = false;
                private bool credit_card_number_field_text_has_changed = false;
                private bool payment_type_field_text_has_changed = false;
                private bool payment_type_other_field_text_has_changed = false;
                private bool expiration_date_month_field_text_has_changed = false;
                private bool expiration_date_year_field_text_has_changed = false;
                private bool csc_field_text_has_changed = false;
                private bool cardholder_name_field_text_has_changed = false;
                private bool billing_address_line1_field_text_has_changed = false;
                private bool billing_address_line2_field_text_has_changed = false;
                private bool billing_address_line3_field_text_has_changed = false;
                private bool city_field_text_has_changed = false;
                private bool state_field_text_has_changed = false;
                private bool zip_code_field_text_has_changed = false;
                private bool telephone_number_field_text_has_changed = false;
                private bool email_field_text_has_changed = false;
                private bool pin_field_text_has_changed = false;
                private bool note_field_text_has_changed = false;
                #endregion


                public UpdateRecordService(CreditCardsCanvas ParentReference)
                {
                    Parent = ParentReference;
                }

                /// <summary>
                /// Clears all 18 focus flags and all 18 change flags, and can move focus back to
                /// the names list. It does not reset RecordBeingUpdated or unlock the ribbon;
                /// callers must do that separately.
                /// </summary>
                public void ResetFlags(bool SetFocusOnListBox)
                {
                    NameFieldHasFocus = false;
                    CreditCardNumberFieldHasFocus = false;
                    PaymentTypeFieldHasFocus = false;
                    PaymentTypeOtherFieldHasFocus = false;
                    ExpirationDateMonthFieldHasFocus = false;
                    ExpirationDateYearFieldHasFocus = false;
                    CSCFieldHasFocus = false;
                    CardholderNameFieldHasFocus = false;
                    BillingAddressLine1FieldHasFocus = false;
                    BillingAddressLine2FieldHasFocus = false;
                    BillingAddressLine3FieldHasFocus = false;
                    CityFieldHasFocus = false;
                    StateFieldHasFocus = false;
                    ZipCodeFieldHasFocus = false;
                    TelephoneNumberFieldHasFocus = false;
                    EmailFieldHasFocus = false;
                    PINFieldHasFocus = false;
                    NoteFieldHasFocus = false;

                    name_field_text_has_changed = false;
                    credit_card_number_field_text_has_changed = false;
                    payment_type_field_text_has_changed = false;
                    payment_type_other_field_text_has_changed = false;
                    expiration_date_month_field_text_has_changed = false;
                    expiration_date_year_field_text_has_changed = false;
                    csc_field_text_has_changed = false;
                    cardholder_name_field_text_has_changed = false;
                    billing_address_line1_field_text_has_changed = false;
                    billing_address_line2_field_text_has_changed = false;
                    billing_address_line3_field_text_has_changed = false;
                    city_field_text_has_changed = false;
                    state_field_text_has_changed = false;
                    zip_code_field_text_has_changed = false;
                    telephone_number_field_text_has_changed = false;
                    email_field_text_has_changed = false;
                    pin_field_text_has_changed = false;
                    note_field_text_has_changed = false;

                    // Runs after the flags are cleared; focusing the list box is not recorded as a
                    // field gaining focus.
                    if (SetFocusOnListBox) Parent.Parent.CreditCardsCanvas_Names_listbox.Focus();
                }

                #region PROPERTIES
                /// <summary>
                /// Accepts only a switch from false to true, and only while the name field's focus
                /// flag is set, no record is being added, and the names list is not empty. Text
                /// written while the focus flag is false is therefore not taken as an edit. When
                /// accepted, it marks the record as being updated and locks the ribbon before
                /// storing the flag, so the lock is applied only once per reset.
                /// </summary>
                public bool NameFieldTextHasChanged 
                {
                    get { return name_field_text_has_changed; }
                    set 
                    {
                        if (name_field_text_has_changed != value)
                        {
                            // All four conditions must hold; if any fails the assignment is
                            // dropped silently and the flag keeps its old value.
                            if (NameFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                name_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate as NameFieldTextHasChanged, keyed on CreditCardNumberFieldHasFocus.
                /// </summary>
                public bool CreditCardNumberFieldTextHasChanged
                {
                    get { return credit_card_number_field_text_has_changed; }
                    set
                    {
                        if (credit_card_number_field_text_has_changed != value)
                        {
                            if (CreditCardNumberFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                credit_card_number_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on PaymentTypeFieldHasFocus, so a payment type change counts as
                /// an edit only while that flag is set.
                /// </summary>
                public bool PaymentTypeFieldTextHasChanged
                {
                    get { return payment_type_field_text_has_changed; }
                    set
                    {
                        if (payment_type_field_text_has_changed != value)
                        {
                            if (PaymentTypeFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                payment_type_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on PaymentTypeOtherFieldHasFocus.
                /// </summary>
                public bool PaymentTypeOtherFieldTextHasChanged
                {
                    get { return payment_type_other_field_text_has_changed; }
                    set
                    {
                        if (payment_type_other_field_text_has_changed != value)
                        {
                            if (PaymentTypeOtherFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                payment_type_other_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on ExpirationDateMonthFieldHasFocus. Month and year keep
                /// separate flags, so either one alone starts an update.
                /// </summary>
                public bool ExpirationDateMonthFieldTextHasChanged
                {
                    get { return expiration_date_month_field_text_has_changed; }
                    set
                    {
                        if (expiration_date_month_field_text_has_changed != value)
                        {
                            if (ExpirationDateMonthFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                expiration_date_month_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on ExpirationDateYearFieldHasFocus.
                /// </summary>
                public bool ExpirationDateYearFieldTextHasChanged
                {
                    get { return expiration_date_year_field_text_has_changed; }
                    set
                    {
                        if (expiration_date_year_field_text_has_changed != value)
                        {
                            if (ExpirationDateYearFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                expiration_date_year_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on CSCFieldHasFocus.
                /// </summary>
                public bool CSCFieldTextHasChanged
                {
                    get { return csc_field_text_has_changed; }
                    set
                    {
                        if (csc_field_text_has_changed != value)
                        {
                            if (CSCFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                csc_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on CardholderNameFieldHasFocus.
                /// </summary>
                public bool CardholderNameFieldTextHasChanged
                {
                    get { return cardholder_name_field_text_has_changed; }
                    set
                    {
                        if (cardholder_name_field_text_has_changed != value)
                        {
                            if (CardholderNameFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                cardholder_name_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on BillingAddressLine1FieldHasFocus. Each of the three address
                /// lines has its own pair of flags.
                /// </summary>
                public bool BillingAddressLine1FieldTextHasChanged
                {
                    get { return billing_address_line1_field_text_has_changed; }
                    set
                    {
                        if (billing_address_line1_field_text_has_changed != value)
                        {
                            if (BillingAddressLine1FieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                billing_address_line1_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on BillingAddressLine2FieldHasFocus.
                /// </summary>
                public bool BillingAddressLine2FieldTextHasChanged
                {
                    get { return billing_address_line2_field_text_has_changed; }
                    set
                    {
                        if (billing_address_line2_field_text_has_changed != value)
                        {
                            if (BillingAddressLine2FieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                billing_address_line2_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on BillingAddressLine3FieldHasFocus.
                /// </summary>
                public bool BillingAddressLine3FieldTextHasChanged
                {
                    get { return billing_address_line3_field_text_has_changed; }
                    set
                    {
                        if (billing_address_line3_field_text_has_changed != value)
                        {
                            if (BillingAddressLine3FieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                billing_address_line3_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on CityFieldHasFocus.
                /// </summary>
                public bool CityFieldTextHasChanged
                {
                    get { return city_field_text_has_changed; }
                    set
                    {
                        if (city_field_text_has_changed != value)
                        {
                            if (CityFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                city_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on StateFieldHasFocus.
                /// </summary>
                public bool StateFieldTextHasChanged
                {
                    get { return state_field_text_has_changed; }
                    set
                    {
                        if (state_field_text_has_changed != value)
                        {
                            if (StateFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                state_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on ZipCodeFieldHasFocus.
                /// </summary>
                public bool ZipCodeFieldTextHasChanged
                {
                    get { return zip_code_field_text_has_changed; }
                    set
                    {
                        if (zip_code_field_text_has_changed != value)
                        {
                            if (ZipCodeFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                zip_code_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on TelephoneNumberFieldHasFocus.
                /// </summary>
                public bool TelephoneNumberFieldTextHasChanged
                {
                    get { return telephone_number_field_text_has_changed; }
                    set
                    {
                        if (telephone_number_field_text_has_changed != value)
                        {
                            if (TelephoneNumberFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                telephone_number_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on EmailFieldHasFocus.
                /// </summary>
                public bool EmailFieldTextHasChanged
                {
                    get { return email_field_text_has_changed; }
                    set
                    {
                        if (email_field_text_has_changed != value)
                        {
                            if (EmailFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                email_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on PINFieldHasFocus. A single pair of flags serves the PIN,
                /// however many controls show it.
                /// </summary>
                public bool PINFieldTextHasChanged
                {
                    get { return pin_field_text_has_changed; }
                    set
                    {
                        if (pin_field_text_has_changed != value)
                        {
                            if (PINFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
                            {
                                Parent.RecordsManager.RecordBeingUpdated = true;
                                Parent.DisableControlsForUpdatingRecord = true;
                                pin_field_text_has_changed = value;
                            }
                        }
                    }
                }

                /// <summary>
                /// Same gate, keyed on NoteFieldHasFocus; it is the last of the 18 field
                /// properties, and all of them are cleared together by ResetFlags.
                /// </summary>
                public bool NoteFieldTextHasChanged
                {
                    get { return note_field_text_has_changed; }
                    set
                    {
                        if (note_field_text_has_changed != value)
                        {
                            if (NoteFieldHasFocus == true && value != false && Parent.RecordsManager.RecordBeingAdded == false &&
                                Parent.Parent.CreditCardsCanvas_Names_listbox.Items.Count > 0)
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
            #endregion


            #region MANAGE RECORDS
            public partial class ManageRecords
            {
                /// <summary>
                /// The canvas; the window's controls are reached one level further up, through
                /// Parent.Parent.
                /// </summary>
                public MainWindow.CreditCardsCanvas Parent;

                #region FIELDS
                /// <summary>
                /// RecordBeingAdded blocks UpdateRecordService from starting an update, and
                /// RecordBeingUpdated is set by it. The deleted and just-added flags are plain
                /// public fields with no checks of their own.
                /// </summary>
                public bool RecordBeingAdded;
                public bool RecordBeingUpdated;
                public bool RecordBeingDeleted;
                /// <summary>
                /// Starts false; the other two state flags also start false, as the default value
                /// for bool.
                /// </summary>
                public bool RecordJustAdded = false;
                private bool display_pin_value = false;
                private bool hide_note_value = false;
                #endregion


                /// <summary>
                /// Appends five items each time it runs, so only one instance should be built per
                /// window. The CreditCardsCanvas constructor does this once. Parent must be
                /// assigned before the combo box is reached through Parent.Parent.
                /// </summary>
                public ManageRecords(CreditCardsCanvas PARENT)
                {
                    Parent = PARENT;

                    // the payment type options, in the order of BusinessLogic.CreditCardInfo.PaymentTypeOptions (the combo box index is the option's value)
                    Parent.Parent.CreditCardsCanvas_PaymentType_combobox.Items.Add(new ComboBoxItem() { Content = "Visa" });
                    Parent.Parent.CreditCardsCanvas_PaymentType_combobox.Items.Add(new ComboBoxItem() { Content = "MasterCard" });
                    Parent.Parent.CreditCardsCanvas_PaymentType_combobox.Items.Add(new ComboBoxItem() { Content = "American Express" });
                    Parent.Parent.CreditCardsCanvas_PaymentType_combobox.Items.Add(new ComboBoxItem() { Content = "Discover" });
                    Parent.Parent.CreditCardsCanvas_PaymentType_combobox.Items.Add(new ComboBoxItem() { Content = "Other" });
                }
            }
            #endregion
        }
    }
}
