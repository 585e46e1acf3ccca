/*
 * Drives record editing on the Passwords canvas and scrolls that canvas's control rows.
 * ManageRecords fills the category combo box, saves a record in add or update mode through Add and
 * Update, warns when an edited record will drop out of the category being viewed, cancels edits,
 * deletes the selected record after a Yes/No prompt, switches between all records and one
 * category's subset, and keeps the real text of masked note and password boxes in step with
 * typing. Nearly everything reaches through Parent.Parent to the window's controls and
 * Settings.PasswordsData, and SelectionChangeInitiatedByCode is raised around some programmatic
 * combo box selections and lowered after them. ScrollElements groups the canvas controls into
 * seven rows and, from a scroll bar percentage, moves the canvas and collapses the rows that have
 * scrolled past the top.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BusinessLogic;
using SharpAESCrypt;

namespace DC_Password_Saver
{
	public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
	{
		public partial class PasswordsCanvas
		{
			public partial class ManageRecords
			{
				#region BASIC PRIVATE ROOTINES
				/// <summary>
				/// Rebuilds the category combo box from Parent.Categories and selects the first
				/// entry whose text matches CurrentCategory ignoring case, or index 0 if none
				/// matches. With no categories the box is left empty and disabled, and the
				/// code-driven flag is not touched.
				/// </summary>
				private void LoadCategoryComboBox()
				{
					ComboBoxItem comboboxItem;
					bool initialCategoryAssigned = false;
					Parent.Parent.PasswordsCanvas_Category_combobox.Items.Clear();
					
					if (Parent.Categories.Count <= 0)
					{
						Parent.Parent.PasswordsCanvas_Category_combobox.IsEnabled = false;
						return;
					}
					Parent.Parent.PasswordsCanvas_Category_combobox.IsEnabled = true;
					// Raised before items are added and an index is chosen, so the selections made
					// in this loop are marked as code-driven; it is lowered again once the loop
					// and the fallback are done.
					Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = true;
					foreach (var c in Parent.Categories)
					{
						comboboxItem = new ComboBoxItem();
  					comboboxItem.Content = c;
  					Parent.Parent.PasswordsCanvas_Category_combobox.Items.Add(comboboxItem);
						// Only the first match is chosen: with categories "Work" then "work" and
						// CurrentCategory "WORK", index 0 is selected and the second entry is only
						// added.
						if (initialCategoryAssigned) continue;
						if (string.IsNullOrEmpty(Parent.Parent.Settings.PasswordsData.CurrentCategory)) continue;
						if (!string.Equals(Parent.Parent.Settings.PasswordsData.CurrentCategory, c, StringComparison.OrdinalIgnoreCase)) continue;
						// Items.Count - 1 is the index of the item just added, which is the one
						// that matched.
						Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex = Parent.Parent.PasswordsCanvas_Category_combobox.Items.Count - 1;
						initialCategoryAssigned = true;
					}
					if (!initialCategoryAssigned && Parent.Parent.PasswordsCanvas_Category_combobox.Items.Count > 0) Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex = 0;
					Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = false;
				}
				#endregion
				
				//functions for records: save, delete, notify user if in add / modify mode, clear current record fields, delete record message box
				
        public bool SaveCurrentRecord(bool SetFocusOnListBox, bool SuppressDisappearanceOfRecordMessage)
        {
        	// Returns true when neither add nor update mode is active, because nothing is
        	// attempted then; it is false only when Add or Update reports failure.
        	bool saved = true;
        	
  				if (RecordBeingAdded)
  				{
  					// On a failed Add the add-mode controls stay disabled so the user can correct
  					// the record.
  					if (Add())
  					{
  						Parent.DisableControlsForAddingRecord = false;
  						ResetCurrentControlHasFocusFlag();
  					}
  					else saved = false;
  				}
  				else if (RecordBeingUpdated)
  				{
  					if (Update())
  					{
  						// The warning runs while the combo box selection and the categories
  						// textbox still hold the edited state, because it compares the two to
  						// decide whether the record leaves the view.
  						if (!SuppressDisappearanceOfRecordMessage) AutoNotifyUserOfDisappearanceOfRecord();
  						Parent.DisableControlsForUpdatingRecord = false;
  						RecordBeingUpdated = false;
  						Parent.UpdateRecord.ResetFlags(SetFocusOnListBox);
  						// Only in category view with a selected category and no pending
  						// UpdatedCategoryToBeDisplayed: if the selected category is no longer in
  						// the record's categories textbox, the subset is rebuilt from
  						// CurrentCategory and reloaded, so the saved record drops out of the list.
  						if (!ShowAllRecords && Parent.Categories.Count > 0 && Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex >= 0)
							{
								if (string.IsNullOrEmpty(Parent.Categories.UpdatedCategoryToBeDisplayed))
								{
									string comboItem;
									ComboBoxItem combo = (ComboBoxItem) Parent.Parent.PasswordsCanvas_Category_combobox.SelectedItem;
									comboItem = combo.Content.ToString();

									// This check is case-sensitive, unlike the case-insensitive
									// one used for the warning, so "Work" against a textbox
									// holding "work" counts as missing and forces the reload.
									if (!DetermineIfCategoryInString(comboItem, Parent.Parent.PasswordsCanvas_Categories_textbox.Text))
									{
										Parent.CurrentRecords = Parent.Records.GetSubset(Parent.Parent.Settings.PasswordsData.CurrentCategory);
										LoadRecords(true);
									}
								}
							}
  						// Marks the field that holds keyboard focus after the save.
  						ResetCurrentControlHasFocusFlag();
  					}
  					else saved = false;
  				}
  				return saved;
        }
				/// <summary>
				/// Shows a modal information box owned by the main window that names the category
				/// the record was removed from, and returns the state of its "do not show again"
				/// check box through the out parameter.
				/// </summary>
				private void IndicateRecordWillDisappear(string DeletedCategory, out bool DoNotShowMessageAgain)
				{
					CustomMessageBox customMessage = new CustomMessageBox();
					customMessage.Owner = Parent.Parent;
					customMessage.Message = "Please note you just unassigned this record from the current category (" + DeletedCategory + ") of records being displayed. When this record is saved, it will disappear from view.\n\nIf you would like to view this record, check the Show All Records check box, on the ribbon menu, " +
						"then click on the record name in the Names list box, at the center of this application.";
					customMessage.Caption = "Record About To Disappear";
					customMessage.Buttons = CustomMessageBox.MessageBoxButton.OK;
					customMessage.Image = CustomMessageBox.MessageBoxImage.Information;
					customMessage.ShowDoNotShowMessageAgainCheckBox = true;
					customMessage.ShowDialog();
					DoNotShowMessageAgain = customMessage.DoNotShowMessageAgain;
				}	
				/// <summary>
				/// Decides whether the record being edited still belongs to the category on
				/// display. The target is UpdatedCategoryToBeDisplayed when set, otherwise the
				/// combo box's selected text; with neither, the answer is false.
				/// </summary>
				private bool DetermineIfRecordIsAssignedToCurrentRecordsCategory()
				{
					bool recordBelongs = false;
					string combo;
					ComboBoxItem comboItem = null;
					if (!string.IsNullOrEmpty(Parent.Categories.UpdatedCategoryToBeDisplayed))
					{ 
						 combo = Parent.Categories.UpdatedCategoryToBeDisplayed;
					}
					else
					{
						comboItem = (ComboBoxItem) Parent.Parent.PasswordsCanvas_Category_combobox.SelectedItem;
						if (comboItem == null) return recordBelongs;
						combo = comboItem.Content.ToString();
					}
					
					

					// The categories textbox text is split on ';' and trimmed, then compared
					// ignoring case, so "Banking; Work" against a selected "work" returns true.
					List<string> categoriesList= GetCategoriesData(StringFunctions.AutoReturnEmptyStringForNull(Parent.Parent.PasswordsCanvas_Categories_textbox.Text));
					foreach (string member in categoriesList)
					{
						if (string.Equals(member, combo, StringComparison.OrdinalIgnoreCase))
						{
							return true;
						}
					}
					
					return recordBelongs;
				}
				/// <summary>
				/// Shows the disappearance warning only when the user has not opted out, category
				/// view is active, and the record no longer carries the displayed category. The
				/// message names the combo box's selected category, and nothing is shown if no item
				/// is selected.
				/// </summary>
				private void AutoNotifyUserOfDisappearanceOfRecord()
				{
					if (!Parent.Parent.Settings.PasswordsData.DoNotShowRecordWillDisappearMessageAgain && !ShowAllRecords && 
					    !DetermineIfRecordIsAssignedToCurrentRecordsCategory())
					{
						ComboBoxItem combo = (ComboBoxItem) Parent.Parent.PasswordsCanvas_Category_combobox.SelectedItem;
						if (combo == null) return;
						bool DoNotShowMessageAgain;
						IndicateRecordWillDisappear(combo.Content.ToString(), out DoNotShowMessageAgain);
						Parent.Parent.Settings.PasswordsData.DoNotShowRecordWillDisappearMessageAgain = DoNotShowMessageAgain;
						if (DoNotShowMessageAgain)
						{
							// Settings are marked changed only when the user ticks the box, so the
							// opt-out gets persisted; leaving it unticked writes false to the
							// setting without marking it changed.
							Parent.Parent.Settings.DataHasBeenChanged = true;
						}
					}
				}
				/// <summary>
				/// Cancels an add or update in progress and does nothing otherwise. It re-enables
				/// the controls, clears the fields, shows the record at CurrentIndex again, and
				/// returns focus to the names list.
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
					if (RecordBeingAdded || RecordBeingUpdated)
					{
						ClearControls();
						// Guarded by the count so that with an empty collection the fields stay
						// cleared instead of indexing into nothing.
						if (Parent.CurrentRecords.Count > 0) DisplayRecord(Parent.CurrentRecords[Parent.CurrentRecords.CurrentIndex]);
						Parent.Parent.PasswordsCanvas_Names_listbox.Focus();
						RecordBeingAdded = false;
						RecordBeingUpdated = false;
            ResetCurrentControlHasFocusFlag();
					}
				}
		    /// <summary>
		    /// Sets the matching HasFocus flag on UpdateRecord to true for whichever of the seven
		    /// record fields currently holds keyboard focus, comparing by element Name. Nothing is
		    /// set when focus is not on a FrameworkElement or not on one of those fields.
		    /// </summary>
		    private void ResetCurrentControlHasFocusFlag()
		    {
		    	IInputElement element = Keyboard.FocusedElement;
					FrameworkElement frameworkElement = element as FrameworkElement;
					if (frameworkElement == null) return;
					
					if (frameworkElement.Name == Parent.Parent.PasswordsCanvas_Name_textbox.Name)
					{
						Parent.UpdateRecord.NameFieldHasFocus = true;
					}
					else if (frameworkElement.Name == Parent.Parent.PasswordsCanvas_URL_textbox.Name)
					{
						Parent.UpdateRecord.URLFieldHasFocus = true;
					}
					else if (frameworkElement.Name == Parent.Parent.PasswordsCanvas_Username_textbox.Name)
					{
						Parent.UpdateRecord.UserNameFieldHasFocus = true;
					}
					else if (frameworkElement.Name == Parent.Parent.PasswordTextBox.TextBoxControl.Name)
					{
						Parent.UpdateRecord.PasswordFieldHasFocus = true;
					}
					else if (frameworkElement.Name == Parent.Parent.PasswordsCanvas_Email_textbox.Name)
					{
						Parent.UpdateRecord.EmailFieldHasFocus = true;
					}
					else if (frameworkElement.Name == Parent.Parent.PasswordsNoteTextBox.TextBoxControl.Name)
					{
						Parent.UpdateRecord.NoteFieldHasFocus = true;
					}
					else if (frameworkElement.Name == Parent.Parent.PasswordsCanvas_Categories_textbox.Name)
					{
						Parent.UpdateRecord.CategoriesFieldHasFocus = true;
					}
		    }
		    
				/// <summary>
				/// Returns true, after showing an information box, when a record is being added or
				/// updated, and false without any dialog otherwise; callers can use it to block
				/// leaving the section.
				/// </summary>
				public bool NotifyUserIfRecordIsBeingAddedOrModified()
				{
					bool recordIsBeingAddedOrModified = false;
					
					if (RecordBeingAdded || RecordBeingUpdated)
					{
						CustomMessageBox customMessage = new CustomMessageBox();
						customMessage.Owner = Parent.Parent;
						customMessage.Message = "Your current Password record is being added or modified. Please complete the operation " +
		    			"before trying to exit the Passwords section of the application, or leave the application entirely.\n\nNote: you may alternately " +
		    			"press the Esc key after you have exited this dialog, to exit the record addition / modification you are making.";
						customMessage.Caption = "Record being Added or Modified";
						customMessage.Buttons = CustomMessageBox.MessageBoxButton.OK;
						customMessage.Image = CustomMessageBox.MessageBoxImage.Information;
						customMessage.ShowDialog();
						recordIsBeingAddedOrModified = true;
					}
					return recordIsBeingAddedOrModified;
				}
				/// <summary>
				/// Deletes the selected record after the user confirms with Yes; any other answer,
				/// including closing the box, cancels and returns false. RecordBeingDeleted stays
				/// true from the prompt through the removal.
				/// </summary>
				public bool DeleteCurrentRecord()
				{
					bool recordDeleted = false;
					RecordBeingDeleted = true;
					if (DeleteRecordMessagePrompt() != CustomMessageBox.Selection.Yes)
					{
						RecordBeingDeleted = false;
						return recordDeleted;
					}
				    
					// The record and the list box row are both removed at CurrentIndex, which
					// keeps the two aligned only while the list box items are in the same order as
					// CurrentRecords.
					Parent.CurrentRecords.RemoveAt(Parent.CurrentRecords.CurrentIndex);
					// The full Records set gets the update time while the CurrentRecords
					// collection is flagged as changed, and the status bar shows a save as
					// pending.
					Parent.Records.DateTimeOfUpdate = DateTime.Now;
					Parent.CurrentRecords.DataHasBeenChanged = true;
					Parent.Parent.StatusBarManager.DataSavingMode = MainWindow.ManageStatusBar.DataSavingValues.SavePending;
					Parent.Parent.PasswordsCanvas_Names_listbox.Items.RemoveAt(Parent.CurrentRecords.CurrentIndex);
				    
					// When the last record is deleted the controls are disabled and cleared and
					// the record counter shows zero.
					if (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count <= 0)
					{
						Parent.DisableAndClearControls(true, false);
						Parent.UpdateCurrentRecordNumberIndicatorForZeroRecords();
					}
					// Chooses the next selection: deleting index 2 of 5 leaves 4 items, 3 >= 2, so
					// index 2 (the record that followed) is selected; deleting index 4 of 5 leaves
					// 4 items, 3 >= 4 fails, so both SelectedIndex and CurrentIndex move to 3.
					// With no items left neither branch selects anything.
					if (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count - 1 >= Parent.CurrentRecords.CurrentIndex)
				    	Parent.Parent.PasswordsCanvas_Names_listbox.SelectedIndex = Parent.CurrentRecords.CurrentIndex;
					else if (Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count > 0) 
						Parent.Parent.PasswordsCanvas_Names_listbox.SelectedIndex = Parent.CurrentRecords.CurrentIndex = Parent.Parent.PasswordsCanvas_Names_listbox.Items.Count - 1;
					
					RecordBeingDeleted = false;
					recordDeleted = true;
					return recordDeleted;
				}
				/// <summary>
				/// Shows a modal Yes/No warning owned by the main window and returns the user's
				/// selection.
				/// </summary>
				private CustomMessageBox.Selection DeleteRecordMessagePrompt()
				{
					CustomMessageBox customMessage = new CustomMessageBox();
					customMessage.Owner = Parent.Parent;
					customMessage.Message = "Are you sure you would like to delete this record?";
					customMessage.Caption = "Delete Record";
					customMessage.Buttons = CustomMessageBox.MessageBoxButton.YesNo;
					customMessage.Image = CustomMessageBox.MessageBoxImage.Warning;
					customMessage.ShowDialog();
					return customMessage.SelectionResult;
				}
				#region Category and display records properties
				/// <summary>
				/// The setter does all of its work even when the value is unchanged. It resets
				/// UpdateRecord flags, hides or shows the category combo box and label, sets
				/// CurrentRecords to the sorted full Records set or to the CurrentCategory subset,
				/// reloads the list, and stores the choice in settings marked as changed.
				/// </summary>
				public bool ShowAllRecords
				{
					get { return show_all_records; }
					set
					{
						show_all_records = value;
						Parent.UpdateRecord.ResetFlags(true);
						if (show_all_records)
				    {
				    	Parent.Parent.PasswordsCanvas_Category_combobox.Visibility = Visibility.Collapsed;
				    	Parent.Parent.PasswordsCanvas_Category_label.Visibility = Visibility.Collapsed;
				    	// Only the full set is sorted here, just before it becomes CurrentRecords;
				    	// the subset branch takes whatever order GetSubset produces.
				    	Parent.Parent.Passwords.Records.Sorter.SortRecords();
				    	
				    	Parent.Parent.Passwords.CurrentRecords = Parent.Parent.Passwords.Records;
				    	LoadRecords(true);
				    }
				    else
				    {
				    	Parent.Parent.PasswordsCanvas_Category_combobox.Visibility = Visibility.Visible;
				    	Parent.Parent.PasswordsCanvas_Category_label.Visibility = Visibility.Visible;
				    	Parent.Parent.Passwords.CurrentRecords = Parent.Parent.Passwords.Records.GetSubset(Parent.Parent.Settings.PasswordsData.CurrentCategory);
				    	LoadRecords(false);
				    }

				    Parent.Parent.Settings.PasswordsData.ShowAllRecords = show_all_records;
				    Parent.Parent.Settings.DataHasBeenChanged = true;
					}
				}

				/// <summary>
				/// Sorts the collection on display, resets the update flags, and reloads the list.
				/// </summary>
				public void SortRecords()
				{
					Parent.Parent.Passwords.CurrentRecords.Sorter.SortRecords();
					Parent.Parent.Passwords.UpdateRecord.ResetFlags(true);
					LoadRecords(true);
				}
				#endregion
				/// <summary>
				/// Runs only once per DataJustChanged signal, which it clears first. It sorts the
				/// categories, rebuilds the combo box, and reselects the target category, or index
				/// 0 when the target is gone.
				/// </summary>
				public void UpdateCategoryComboBox()
				{
					if (!Parent.Categories.DataJustChanged) return;
					Parent.Categories.DataJustChanged = false;
					Parent.Categories.Sort();
					string comboItemContent;
					// A pending UpdatedCategoryToBeDisplayed wins and is used up here by being set
					// to an empty string; otherwise the text of the current selection is the
					// target, so a selected item must exist on this path.
					if (!string.IsNullOrEmpty(Parent.Categories.UpdatedCategoryToBeDisplayed))
					{
						comboItemContent = Parent.Categories.UpdatedCategoryToBeDisplayed;
						Parent.Categories.UpdatedCategoryToBeDisplayed = "";
					}
					else
					{
						ComboBoxItem comboItem = (ComboBoxItem) Parent.Parent.PasswordsCanvas_Category_combobox.SelectedItem;
						comboItemContent = comboItem.Content.ToString();
					}
					ComboBoxItem cmboItem;
					// Only the Clear is marked as code-driven; the items added afterwards are not.
					Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = true;
					Parent.Parent.PasswordsCanvas_Category_combobox.Items.Clear();
					Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = false;
					bool categorySet = false;
					for (int i = 0; i <= Parent.Categories.Count - 1; i++)
					{
						cmboItem = new ComboBoxItem();
  					cmboItem.Content = Parent.Categories[i];
  					Parent.Parent.PasswordsCanvas_Category_combobox.Items.Add(cmboItem);

			    	if (categorySet == false && string.Equals(Parent.Categories[i], comboItemContent, StringComparison.OrdinalIgnoreCase))
			    	{
			    		// In all-records mode the reselection is marked as code-driven; in
			    		// category view it is left unmarked, unlike in LoadCategoryComboBox.
			    		if (ShowAllRecords)
			    		{
								Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = true;
								Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex = i;
								Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = false;
			    		}
			    		else Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex = i;
			    		categorySet = true;
			    	}
					}
					// Fallback when the previous or pending category no longer exists: index 0 is
					// selected, using the same marking rule as above.
					if (!categorySet)
					{
						if (ShowAllRecords) 
						{
							Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = true;
							Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex = 0;
							Parent.Parent.Settings.PasswordsData.SelectionChangeInitiatedByCode = false;
						}
						else Parent.Parent.PasswordsCanvas_Category_combobox.SelectedIndex = 0;
					}
				}
				#region Word Parsing Helper Routines
				/// <summary>
				/// Returns true only when an item from StringFunctions.GetItems equals Category
				/// exactly; the == comparison is case-sensitive, and a null or empty ExaminedValue
				/// returns false.
				/// </summary>
				public bool DetermineIfCategoryInString(string Category, string ExaminedValue)
        {
        	bool catFound = false;
        	
        	
        	if (string.IsNullOrEmpty(ExaminedValue)) return catFound;
        	List<string> parsed = StringFunctions.GetItems(ExaminedValue);
        	foreach (string item in parsed)
        	{
        		if (item == Category)
        		{
        			return true;
        		}
        	}	
  				return catFound;
        }
        /// <summary>
        /// Splits on ';' and trims each part while keeping empty entries, so "Bank; Work;" gives
        /// "Bank", "Work" and "". A null or empty input gives an empty list.
        /// </summary>
        public List<string> GetCategoriesData(string Data)
        {
        	List<string> parsedValues = new List<string>();
        	char delimiter = ';';
        	if (string.IsNullOrEmpty(Data)) return parsedValues;
        	String[] substrings = Data.Split(delimiter);
        			
  				// GetUpperBound(0) is Length - 1, so the inclusive loop visits every substring.
  				int i = substrings.GetUpperBound(0);
  				for (int j = 0; j <= i; j++)
  				{
  					parsedValues.Add(substrings[j].Trim());
  				}
  				return parsedValues;
        }
				#endregion				
        /// <summary>
        /// Switches masking of the note box while keeping the caret and the edit-tracking flags.
        /// NoteFieldTextHasChanged is saved first and written back last, so it ends as it was,
        /// whatever changing HideTextValue does to it in between.
        /// </summary>
        public bool HideNoteValue
				{
					get { return hide_note_value; }
					set
					{
						hide_note_value = value;
						int previousCursorPosition = 0;
						bool noteFieldTextHasChanged = Parent.Parent.Passwords.UpdateRecord.NoteFieldTextHasChanged;
						// With no unsaved note edit, both note flags are cleared before masking
						// changes.
						if (!noteFieldTextHasChanged) Parent.Parent.Passwords.UpdateRecord.NoteFieldHasFocus = Parent.Parent.Passwords.UpdateRecord.NoteFieldTextHasChanged = false;
						
						// The caret is captured only when the note box has focus; it is then put
						// back, and the focus flag is set again, after HideTextValue changes.
						if (Parent.Parent.PasswordsNoteTextBox.TextBoxControl.IsFocused) previousCursorPosition = Parent.Parent.PasswordsNoteTextBox.TextBoxControl.SelectionStart;
						Parent.Parent.PasswordsNoteTextBox.HideTextValue = hide_note_value;
						
						if (Parent.Parent.PasswordsNoteTextBox.TextBoxControl.IsFocused) 
						{
							Parent.Parent.Passwords.UpdateRecord.NoteFieldHasFocus = true;
							Parent.Parent.PasswordsNoteTextBox.TextBoxControl.SelectionStart = previousCursorPosition;
						}
						Parent.Parent.Passwords.UpdateRecord.NoteFieldTextHasChanged = noteFieldTextHasChanged;
					}
				}

        /// <summary>
        /// Applies typed text to the note box's ActualText at the caret. When Insert is not
        /// toggled, the selection is deleted and the input inserted at SelectionStart; in overwrite
        /// mode OverwriteActualText is given the same start and length. The caret then lands after
        /// the new text with nothing selected: start 2 and input "XY" leave the caret at 4.
        /// </summary>
        public void NotePreviewTextInput(string InputText)
        {
        	int SaveSelectionStart = Parent.Parent.PasswordsNoteTextBox.TextBoxControl.SelectionStart;
        	if (!Keyboard.IsKeyToggled(Key.Insert))
        	{
        		string ModifiedText = StringFunctions.DeleteSelectedTextInString(Parent.Parent.PasswordsNoteTextBox.ActualText, SaveSelectionStart, Parent.Parent.PasswordsNoteTextBox.TextBoxControl.SelectionLength);
        		Parent.Parent.PasswordsNoteTextBox.ActualText = ModifiedText.Insert(SaveSelectionStart, InputText);
        	}
        	else Parent.Parent.PasswordsNoteTextBox.OverwriteActualText(InputText, SaveSelectionStart, Parent.Parent.PasswordsNoteTextBox.TextBoxControl.SelectionLength);
        	
        	Parent.Parent.PasswordsNoteTextBox.TextBoxControl.SelectionStart = SaveSelectionStart + InputText.Length;
        	Parent.Parent.PasswordsNoteTextBox.TextBoxControl.SelectionLength = 0;
        }
        /// <summary>
        /// Same edit for the password box: ActualText is changed at the caret, insert or overwrite
        /// chosen by the Insert key toggle, and the caret is moved past the input.
        /// </summary>
        public void PasswordPreviewTextInput(string InputText)
        {
        	int SaveSelectionStart = Parent.Parent.PasswordTextBox.TextBoxControl.SelectionStart;
        	if (!Keyboard.IsKeyToggled(Key.Insert))
        	{
        		string ModifiedText = StringFunctions.DeleteSelectedTextInString(Parent.Parent.PasswordTextBox.ActualText, SaveSelectionStart, Parent.Parent.PasswordTextBox.TextBoxControl.SelectionLength);
        		Parent.Parent.PasswordTextBox.ActualText = ModifiedText.Insert(SaveSelectionStart, InputText);
        	}
        	else Parent.Parent.PasswordTextBox.OverwriteActualText(InputText, SaveSelectionStart, Parent.Parent.PasswordTextBox.TextBoxControl.SelectionLength);
        	
        	Parent.Parent.PasswordTextBox.TextBoxControl.SelectionStart = SaveSelectionStart + InputText.Length;
        	Parent.Parent.PasswordTextBox.TextBoxControl.SelectionLength = 0;
        }
			}
      public partial class ScrollElements
      {
      	/// <summary>
      	/// Back-reference to the owning canvas, used to reach the window controls that the rows
      	/// wrap.
      	/// </summary>
      	public PasswordsCanvas Parent;
        public FirstControlRow FirstRow;
        public SecondControlRow SecondRow;
        public ThirdControlRow ThirdRow;
        public FourthControlRow FourthRow;
        public FifthControlRow FifthRow;
        public SixthControlRow SixthRow;
        public SeventhControlRow SeventhRow;
        
        /// <summary>
        /// The window's controls must already exist, because InitializeCanvasControlRows copies
        /// references to them into the rows.
        /// </summary>
        public ScrollElements(PasswordsCanvas PARENT)
        {
        	Parent = PARENT;
        	InitializeCanvasControlRows();
        }
        /// <summary>
        /// Places each window control into the row object whose visibility it follows; the password
        /// row uses the inner TextBoxControl of PasswordTextBox, and the seventh row uses
        /// PasswordsCanvas_Note_textbox.
        /// </summary>
        private void InitializeCanvasControlRows()
        {
        	FirstRow = new FirstControlRow();
        	FirstRow.Names_label = Parent.Parent.PasswordsCanvas_Names_label;
        	FirstRow.Names_listbox = Parent.Parent.PasswordsCanvas_Names_listbox;
        	FirstRow.Name_label = Parent.Parent.PasswordsCanvas_Name_label;
        	FirstRow.Name_textbox = Parent.Parent.PasswordsCanvas_Name_textbox;
        	
        	SecondRow = new SecondControlRow();
        	SecondRow.URL_label = Parent.Parent.PasswordsCanvas_URL_label;
        	SecondRow.URL_textbox = Parent.Parent.PasswordsCanvas_URL_textbox;
        	
        	ThirdRow = new ThirdControlRow();
        	ThirdRow.Username_label = Parent.Parent.PasswordsCanvas_Username_label;
        	ThirdRow.Username_textbox = Parent.Parent.PasswordsCanvas_Username_textbox;
        	ThirdRow.RecordIndicator_label = Parent.Parent.PasswordsCanvas_RecordIndicator_label;
        	ThirdRow.Back_button = Parent.Parent.PasswordsCanvas_Back_button;
        	ThirdRow.Forward_button = Parent.Parent.PasswordsCanvas_Forward_button;
        	
        	FourthRow = new FourthControlRow();
        	FourthRow.Password_label = Parent.Parent.PasswordsCanvas_Password_label;
        	FourthRow.Password_TextBox = Parent.Parent.PasswordTextBox.TextBoxControl;
        	FourthRow.Category_label = Parent.Parent.PasswordsCanvas_Category_label;
        	FourthRow.Category_combobox = Parent.Parent.PasswordsCanvas_Category_combobox;
        	
        	FifthRow = new FifthControlRow();
        	FifthRow.Email_label = Parent.Parent.PasswordsCanvas_Email_label;
        	FifthRow.Email_textbox = Parent.Parent.PasswordsCanvas_Email_textbox;
        	
        	SixthRow = new SixthControlRow();
        	SixthRow.Categories_label = Parent.Parent.PasswordsCanvas_Categories_label;
        	SixthRow.Categories_textbox = Parent.Parent.PasswordsCanvas_Categories_textbox;
        	
        	SeventhRow = new SeventhControlRow();
        	SeventhRow.Note_label = Parent.Parent.PasswordsCanvas_Note_label;
        	SeventhRow.Note_textbox = Parent.Parent.PasswordsCanvas_Note_textbox;
        }	

        /// <summary>
        /// Treats ScrollBarValue as a percentage and moves the canvas top from 140 at 0 toward 140
        /// - (213 - (Height - 459)) at 100, with a fixed left margin of 187. For Height 600, 213 -
        /// 141 = 72, so the top runs from 140 to 68; for Height 459 it reaches -73. Above a height
        /// of 672 the bracket turns negative and scrolling moves the canvas down.
        /// </summary>
        public void MoveCanvas(double ScrollBarValue)
        {
        	double canvasPosition = 140 - (213 - (Parent.Parent.Height - 459)) * ScrollBarValue / 100;
					Parent.Parent.Passwords_canvas.Margin = new Thickness(187, canvasPosition, 0, 0);
					AutoSetCanvasControlsVisibility(canvasPosition);
        }
        /// <summary>
        /// Maps the canvas top to contiguous bands: at 20 or above all rows show, and each lower
        /// band, with bounds at 20, -20, -60, -100, -140, -200 and -380, collapses one more row
        /// from the top until all seven are collapsed. For example, -73 lies in (-100, -60], so
        /// rows one to three collapse.
        /// </summary>
        public void AutoSetCanvasControlsVisibility(double CanvasPosition)
        {
        	if (CanvasPosition < 20 && CanvasPosition > -20)
					{
						FirstRow.RowVisibiliy = Visibility.Collapsed;
						SecondRow.RowVisibiliy = Visibility.Visible;
						ThirdRow.RowVisibiliy = Visibility.Visible;
						FourthRow.RowVisibiliy = Visibility.Visible;
						FifthRow.RowVisibiliy = Visibility.Visible;
						SixthRow.RowVisibiliy = Visibility.Visible;
						SeventhRow.RowVisibiliy = Visibility.Visible;
					}
					else if (CanvasPosition <= -20 && CanvasPosition > -60)
					{
						FirstRow.RowVisibiliy = Visibility.Collapsed;
						SecondRow.RowVisibiliy = Visibility.Collapsed;
						ThirdRow.RowVisibiliy = Visibility.Visible;
						FourthRow.RowVisibiliy = Visibility.Visible;
						FifthRow.RowVisibiliy = Visibility.Visible;
						SixthRow.RowVisibiliy = Visibility.Visible;
						SeventhRow.RowVisibiliy = Visibility.Visible;
					}		
					else if (CanvasPosition <= -60 && CanvasPosition > -100)
					{
						FirstRow.RowVisibiliy = Visibility.Collapsed;
						SecondRow.RowVisibiliy = Visibility.Collapsed;
						ThirdRow.RowVisibiliy = Visibility.Collapsed;
						FourthRow.RowVisibiliy = Visibility.Visible;
						FifthRow.RowVisibiliy = Visibility.Visible;
						SixthRow.RowVisibiliy = Visibility.Visible;
						SeventhRow.RowVisibiliy = Visibility.Visible;
					}			
					else if (CanvasPosition <= -100 && CanvasPosition > -140)
					{
						FirstRow.RowVisibiliy = Visibility.Collapsed;
						SecondRow.RowVisibiliy = Visibility.Collapsed;
						ThirdRow.RowVisibiliy = Visibility.Collapsed;
						FourthRow.RowVisibiliy = Visibility.Collapsed;
						FifthRow.RowVisibiliy = Visibility.Visible;
						SixthRow.RowVisibiliy = Visibility.Visible;
						SeventhRow.RowVisibiliy = Visibility.Visible;
					}		
					else if (CanvasPosition <= -140 && CanvasPosition > -200)
					{
						FirstRow.RowVisibiliy = Visibility.Collapsed;
						SecondRow.RowVisibiliy = Visibility.Collapsed;
						ThirdRow.RowVisibiliy = Visibility.Collapsed;
						FourthRow.RowVisibiliy = Visibility.Collapsed;
						FifthRow.RowVisibiliy = Visibility.Collapsed;
						SixthRow.RowVisibiliy = Visibility.Visible;
						SeventhRow.RowVisibiliy = Visibility.Visible;
					}		
					else if (CanvasPosition <= -200 && CanvasPosition > -380)
					{
						FirstRow.RowVisibiliy = Visibility.Collapsed;
						SecondRow.RowVisibiliy = Visibility.Collapsed;
						ThirdRow.RowVisibiliy = Visibility.Collapsed;
						FourthRow.RowVisibiliy = Visibility.Collapsed;
						FifthRow.RowVisibiliy = Visibility.Collapsed;
						SixthRow.RowVisibiliy = Visibility.Collapsed;
						SeventhRow.RowVisibiliy = Visibility.Visible;
					}		
					else if (CanvasPosition <= -380)
					{
						FirstRow.RowVisibiliy = Visibility.Collapsed;
						SecondRow.RowVisibiliy = Visibility.Collapsed;
						ThirdRow.RowVisibiliy = Visibility.Collapsed;
						FourthRow.RowVisibiliy = Visibility.Collapsed;
						FifthRow.RowVisibiliy = Visibility.Collapsed;
						SixthRow.RowVisibiliy = Visibility.Collapsed;
						SeventhRow.RowVisibiliy = Visibility.Collapsed;
					}		
					else if (CanvasPosition >= 20) //all rows visible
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
        #region Nested classes
        /// <summary>
        /// Controls of the names list and name row, set together through RowVisibiliy.
        /// </summary>
        public class FirstControlRow
        {
        	public System.Windows.Controls.Label Names_label;
        	public System.Windows.Controls.Label Name_label;
        	public System.Windows.Controls.ListBox Names_listbox;
        	public System.Windows.Controls.TextBox Name_textbox;
        	private Visibility row_visibility;
        	public Visibility RowVisibiliy
			{
				get { return row_visibility; }
				set
				{
					row_visibility = value;
					// The first label's current Visibility stands for the whole row: if it already
					// equals the new value, the other controls are not touched.
					if (row_visibility == Names_label.Visibility) return;
					Names_label.Visibility = row_visibility;
					Name_label.Visibility = row_visibility;
					Names_listbox.Visibility = row_visibility;
					Name_textbox.Visibility = row_visibility;
				}
			}
        }
        public class SecondControlRow
        {
        	public System.Windows.Controls.Label URL_label;
        	public System.Windows.Controls.TextBox URL_textbox;
        	private Visibility row_visibility;
        	/// <summary>
        	/// Same rule as the first row, with URL_label standing for the row.
        	/// </summary>
        	public Visibility RowVisibiliy
			{
				get { return row_visibility; }
				set
				{
					row_visibility = value;
					if (row_visibility == URL_label.Visibility) return;
					URL_label.Visibility = row_visibility;
					URL_textbox.Visibility = row_visibility;
				}
			}
        }
        public class ThirdControlRow
        {
        	public System.Windows.Controls.Label Username_label;
        	public System.Windows.Controls.TextBox Username_textbox;
        	public System.Windows.Controls.Label RecordIndicator_label;
        	public System.Windows.Controls.Button Back_button;
        	public System.Windows.Controls.Button Forward_button;
        	private Visibility row_visibility;
        	/// <summary>
        	/// Username_label stands for the row, which also carries the record counter and the
        	/// Back and Forward buttons.
        	/// </summary>
        	public Visibility RowVisibiliy
			{
				get { return row_visibility; }
				set
				{
					row_visibility = value;
					if (row_visibility == Username_label.Visibility) return;
					Username_label.Visibility = row_visibility;
					Username_textbox.Visibility = row_visibility;
					RecordIndicator_label.Visibility = row_visibility;
					Back_button.Visibility = row_visibility;
					Forward_button.Visibility = row_visibility;
				}
			}
        }
        public class FourthControlRow
        {
        	public System.Windows.Controls.Label Password_label;
        	public System.Windows.Controls.TextBox Password_TextBox;
        	public System.Windows.Controls.Label Category_label;
        	public System.Windows.Controls.ComboBox Category_combobox;
        	private Visibility row_visibility;
        	/// <summary>
        	/// Password_label stands for the row; the category combo box and label hidden here are
        	/// the same ones the ShowAllRecords setter collapses.
        	/// </summary>
        	public Visibility RowVisibiliy
			{
				get { return row_visibility; }
				set
				{
					row_visibility = value;
					if (row_visibility == Password_label.Visibility) return;
					Password_label.Visibility = row_visibility;
					Password_TextBox.Visibility = row_visibility;
					Category_label.Visibility = row_visibility;
					Category_combobox.Visibility = row_visibility;
				}
			}
        }
        public class FifthControlRow
        {
        	public System.Windows.Controls.Label Email_label;
        	public System.Windows.Controls.TextBox Email_textbox;
        	private Visibility row_visibility;
        	/// <summary>
        	/// Same rule, with Email_label standing for the row.
        	/// </summary>
        	public Visibility RowVisibiliy
			{
				get { return row_visibility; }
				set
				{
					row_visibility = value;
					if (row_visibility == Email_label.Visibility) return;
					Email_label.Visibility = row_visibility;
					Email_textbox.Visibility = row_visibility;
				}
			}
        }
        public partial class SixthControlRow
        {
        	/// <summary>
        	/// Categories label and textbox, filled in InitializeCanvasControlRows and shown or
        	/// collapsed through SixthRow in AutoSetCanvasControlsVisibility.
        	/// </summary>
        	public System.Windows.Controls.Label Categories_label;
        	public System.Windows.Controls.TextBox Categories_textbox;
        	private Visibility row_visibility;
        }
        #endregion
      }
		}
	}
}
