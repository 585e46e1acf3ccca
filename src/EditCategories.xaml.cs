/*
 * Lets the user edit the category list of whichever section the owning MainWindow is showing
 * (Passwords or General Notes) and choose the categories for the current record. Initialize must
 * run after Owner is set and before the window is used. It binds CategoryList to the section's
 * Categories and fills the two tabs. ManageListCanvas adds, renames, deletes and sorts names, and
 * pushes renames and deletions into every record of the section and into the selection list.
 * SelectCategoriesCanvas builds the record's selection from a combo box fed by the managed names.
 * Closing writes both results back, and flags on the two helpers suppress selection events the
 * code raises itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BusinessLogic;
using static BusinessLogic.ManageData;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for EditCategories.xaml
    /// </summary>
    public partial class EditCategories
    {
        #region Fields

        /// <summary>
        /// Set in Initialize from the displayed section's Categories and refilled from the Manage
        /// List listbox in EditCategories_Closing, so Initialize must have run before the window
        /// closes.
        /// </summary>
        private CategoryRecords CategoryList;

        /// <summary>
        /// Helper behind the Manage List tab; created in the constructor and reaching this window's
        /// controls through its Parent field.
        /// </summary>
        private ManageListCanvas ManageList;

        /// <summary>
        /// The owning MainWindow, cast from Owner in Initialize; used to read the displayed section
        /// and to write the chosen categories back on close.
        /// </summary>
        private MainWindow Parent;

        /// <summary>
        /// Helper behind the Select Categories tab; created in the constructor like ManageList.
        /// </summary>
        private SelectCategoriesCanvas SelectCategories;

        /// <summary>
        /// Copied from the main window in Initialize; ManageListCanvas.Update reads and sets the
        /// per-section "do not show again" flags on it.
        /// </summary>
        public ManageSettingsData.SettingsInfo Settings;

        /// <summary>
        /// Backing field for MenuButtonsDisplay; the property setter, not this field, must be
        /// assigned so the menu items are reconfigured.
        /// </summary>
        private OperationMode menu_buttons_display;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates the helpers before Owner is known; they only store this reference, and all data
        /// loading waits for Initialize.
        /// </summary>
        public EditCategories()
        {
            InitializeComponent();

            // Each helper gets this window so it can reach the named XAML controls and the shared
            // menu items.
            ManageList = new ManageListCanvas(this);
            SelectCategories = new SelectCategoriesCanvas(this);

            // Hooks the write-back logic to every way of closing, including the Close button,
            // which closes by setting DialogResult.
            Closing += new CancelEventHandler(EditCategories_Closing);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Rebuilds CategoryList from the Manage List listbox in its on-screen order, so adds,
        /// renames, deletes and sorts all reach the shared collection. It then joins the Select
        /// Categories listbox with "; " into the parent's categories text box for the displayed
        /// section. Finally it clears the DataBeingAltered flag that Initialize set.
        /// </summary>
        public void EditCategories_Closing(object sender, CancelEventArgs e)
        {
	        // Clearing first makes the collection match the listbox exactly; appending without it
	        // would keep old and renamed names side by side.
	        CategoryList.Clear();
            foreach (ListBoxItem item in ManageListCanvas_Names_listbox.Items)
            {
                CategoryList.Add(item.Content.ToString());
            } // foreach

            // If neither section is displayed, no text box is written, but CategoryList is still
            // refilled and released above and below.
            if (Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
            {
                Parent.PasswordsCanvas_Categories_textbox.Text = GetListBoxItems(SelectCategoriesCanvas_Names_listbox);
            } // if
            else
                if (Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                {
                    Parent.GeneralNotesCanvas_Categories_textbox.Text = GetListBoxItems(SelectCategoriesCanvas_Names_listbox);
                } // else if

            // Ends the editing state set in Initialize, whichever section was shown.
            CategoryList.DataBeingAltered = false;
        } // EditCategories_Closing

        /// <summary>
        /// Joins every item's content with "; ", for example items "Bank" and "Email" give "Bank;
        /// Email". An empty listbox gives "". The Closing handler uses the result to fill the
        /// parent's categories text box.
        /// </summary>
        public string GetListBoxItems(ListBox Listbox)
        {
            // Starts empty so an empty listbox returns "" without entering the loop.
            string Result = "";

            // Do Nothing If Empty

            if (!(Listbox.Items.Count > 0)) return Result;

            // Get Items

            foreach (ListBoxItem item in Listbox.Items)
            {
                // Every item, including the last, is followed by the separator; the trailing one
                // is cut off below.
                Result += item.Content.ToString() + "; ";
            } // foreach

            // Removes the final "; ", so "Bank; Email; " becomes "Bank; Email"; at least one item
            // was appended, so the string always has the two characters to check.
            if (Result.Substring(Result.Length - 2, 2) == "; ") Result = Result.Substring(0, Result.Length - 2);

            return Result;
        } // GetListBoxItems

        /// <summary>
        /// Must be called once Owner is a MainWindow and before the user interacts. For the
        /// displayed section it binds CategoryList, marks it as being altered and copies Settings.
        /// It remembers the category shown in the main window's combo box and loads the Select tab
        /// from the parent's text box and the Manage tab from CategoryList. If the main window
        /// shows neither section, nothing is bound.
        /// </summary>
        public void Initialize()
        {
            // Parent is only valid after this cast; every other member that touches Parent depends
            // on Initialize having run.
            Parent = (MainWindow) Owner;

            ComboBoxItem selectedItem;

            // The Passwords and General Notes branches differ only in which of the parent's
            // collections and controls they read.
            if (Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
            {
                CategoryList = Parent.Passwords.Categories;
                // Reset to false in EditCategories_Closing.
                CategoryList.DataBeingAltered = true;

                Settings = Parent.Settings;

                // The cast and the Content read below need the main window's category combo box to
                // have a selected ComboBoxItem; a null selection would throw.
                selectedItem = (ComboBoxItem) Parent.PasswordsCanvas_Category_combobox.SelectedItem;

                // UpdateCategoryListData compares renamed names against this value, so a rename of
                // the category the main window was showing can be followed.
                CategoryList.OriginallyDisplayedCategory = selectedItem.Content.ToString();

                // Splits the parent's text, such as "Bank; Email", into Select listbox items.
                SelectCategories.GetItems(Parent.PasswordsCanvas_Categories_textbox.Text);
                // Fills the Manage listbox; selecting its first item raises the listbox's
                // SelectionChanged, which copies that name into the name text box.
                ManageList.GetItems(CategoryList);

                // An empty list clears and disables the Manage controls; a non-empty one
                // re-enables them if they were disabled.
                if (CategoryList.Count == 0) ManageList.ControlsDisabledAndCleared = true;
                else ManageList.ControlsDisabledAndCleared = false;
            } // if
            else
                if (Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                {
                    // Same steps as the Passwords branch, using the General Notes collection and
                    // controls.
                    CategoryList = Parent.GeneralNotes.Categories;
                    CategoryList.DataBeingAltered = true;

                    Settings = Parent.Settings;

                    selectedItem = (ComboBoxItem) Parent.GeneralNotesCanvas_Category_combobox.SelectedItem;

                    CategoryList.OriginallyDisplayedCategory = selectedItem.Content.ToString();

                    SelectCategories.GetItems(Parent.GeneralNotesCanvas_Categories_textbox.Text);
                    ManageList.GetItems(CategoryList);

                    // Same empty-list rule as the Passwords branch.
                    if (CategoryList.Count == 0) ManageList.ControlsDisabledAndCleared = true;
                    else ManageList.ControlsDisabledAndCleared = false;
                } // if
        } // Initialize

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        } // Window_ContentRendered

        private void Close_button_Click(object sender, RoutedEventArgs e)
        {
           // On a window opened with ShowDialog this closes it, which raises Closing and so writes
           // the results back.
           DialogResult = true;
        } // Close_button_Click

        /// <summary>
        /// Switches the shared menu between the two tabs. SelectionChanged is a bubbling routed
        /// event, so this handler can also run for selections made in the list boxes and combo box
        /// inside the tabs. The flags checked here tell those bubbled events apart from real tab
        /// changes.
        /// </summary>
        private void Main_tabcontrol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectCategoriesCanvas.Add and Delete set this flag while they change the listbox
            // selection, so their bubbled event does nothing here.
            if (SelectCategories.ListBoxItemJustSelected) return;
                    
            // While an add or rename is pending, the tab control is forced back to index 1, the
            // Manage List tab, until the user saves or clears.
            if (ManageList.ItemBeingAdded || ManageList.ItemBeingUpdated)
            {
                Main_tabcontrol.SelectedIndex = 1;
                return;
            } // if

            // Any other tab selection falls to the else branch and switches the menu to manage
            // mode.
            if (SelectCategories_tabitem.IsSelected)
            {
                // Set before the combo box may be reloaded, so the Add item's state reflects the
                // combo box's contents at this point.
                MenuButtonsDisplay = OperationMode.SelectCategories;

                // A combo box pick bubbles here with ItemInComboboxSelected set. Skipping the
                // reload then keeps the combo box from being cleared under the user's choice.
                if (!(SelectCategories.ItemInComboboxSelected))
                {
                    // Re-Load The Combobox If Necessary

                    if (SelectCategoriesCanvas_Names_combobox.Items.Count == 0 || ManageList.DataHasBeenChanged)
                        SelectCategories.LoadComboBoxNames();

                    // Enables or disables the Select tab's listbox and combo box from their item
                    // counts after any reload.
                    SelectCategories.AutoConfigureControls();
                } // if
                // Consumed once here, so the next tab change is handled normally.
                SelectCategories.ItemInComboboxSelected = false;
            } // if
            else MenuButtonsDisplay = OperationMode.ManageCategoriesList;
        } // Main_tabcontrol_SelectionChanged

        /// <summary>
        /// The menu click handlers read this value to send Add, Delete and Sort to the right
        /// helper. The setter reconfigures the shared menu items for that tab. In select mode, Add
        /// needs combo box names and Delete and Sort need selected categories, while Save and Clear
        /// are hidden. In manage mode, Add is always on, Delete and Sort need managed names, and
        /// Save and Clear are shown but disabled.
        /// </summary>
        public OperationMode MenuButtonsDisplay
        {
            get { return menu_buttons_display; }
            set
            {
                menu_buttons_display = value;

                if (menu_buttons_display == OperationMode.SelectCategories)
                {
                    // Enable/Disable Buttons As Appropriate

                    if (SelectCategoriesCanvas_Names_combobox.Items.Count == 0) AddCategory_menuitem.IsEnabled = false;
                    else AddCategory_menuitem.IsEnabled = true;

                    if (SelectCategoriesCanvas_Names_listbox.Items.Count == 0)
                    {
                        DeleteCategory_menuitem.IsEnabled = false;
                        SortCategories_menuitem.IsEnabled = false;
                    } // if
                    else
                    {
                        DeleteCategory_menuitem.IsEnabled = true;
                        SortCategories_menuitem.IsEnabled = true;
                    } // else

                    // Save and Clear only apply to the Manage List's pending add or rename, so
                    // they are collapsed on the Select tab.
                    SaveCategory_menuitem.Visibility = Visibility.Collapsed;
                    ClearCategoryChanges_menuitem.Visibility = Visibility.Collapsed;
                } // if
                else
                    if (menu_buttons_display == OperationMode.ManageCategoriesList)
                    {
                        // Enable/Disable Buttons As Appropriate

                        AddCategory_menuitem.IsEnabled = true;

                        if (ManageListCanvas_Names_listbox.Items.Count == 0)
                        {
                            DeleteCategory_menuitem.IsEnabled = false;
                            SortCategories_menuitem.IsEnabled = false;
                        } // if
                        else
                        {
                            DeleteCategory_menuitem.IsEnabled = true;
                            SortCategories_menuitem.IsEnabled = true;
                        } // else

                        SaveCategory_menuitem.Visibility = Visibility.Visible;
                        ClearCategoryChanges_menuitem.Visibility = Visibility.Visible;

                        // These two become enabled only when DisableControlsForAddingItem or
                        // DisableControlsForUpdatingItem turns edit mode on.
                        SaveCategory_menuitem.IsEnabled = false;
                        ClearCategoryChanges_menuitem.IsEnabled = false;
                    } // if
            } // set
        } // MenuButtonsDisplay

        /// <summary>
        /// In manage mode this only starts a pending add; the name is appended when Save is
        /// clicked, and Clear or Escape cancels it. In select mode the combo box's current name is
        /// added to the selection at once.
        /// </summary>
        private void AddCategory_menuitem_Click(object sender, RoutedEventArgs e)
        {
            if (MenuButtonsDisplay == OperationMode.ManageCategoriesList)
            {
                // Re-enables the controls first, so an add works on an empty, disabled list and
                // the text box can take focus.
                ManageList.ControlsDisabledAndCleared = false;
                ManageList.DisableControlsForAddingItem = true;

                // Set before the text box is blanked. The resulting TextChanged then only records
                // the text and is not read as a rename of the selected item.
                ManageList.ItemBeingAdded = true;
                ManageListCanvas_Name_textbox.Text = "";
                ManageListCanvas_Name_textbox.Focus();
            } // if
            else SelectCategories.Add();
        } // AddCategory_menuitem_Click

        /// <summary>
        /// Commits a pending add or rename through ManageList.Save. It then records the box's text
        /// as the baseline for the next TextChanged comparison, so a later edit of the saved name
        /// can start a new rename.
        /// </summary>
        private void SaveCategory_menuitem_Click(object sender, RoutedEventArgs e)
        {
            if (MenuButtonsDisplay == OperationMode.ManageCategoriesList)
            {
                ManageList.Save();
                ManageList.PrecedingNameTextboxValue = ManageListCanvas_Name_textbox.Text;
            } // if
        } // SaveCategory_menuitem_Click

        /// <summary>
        /// Shows the chosen name in the text box and remembers its index. Add selects its new item
        /// with ItemJustAdded set, so this handler skips it. A null selection, as after RemoveAt or
        /// Items.Clear, is also skipped.
        /// </summary>
        private void ManageListCanvas_Names_listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ManageList.ItemJustAdded || ManageListCanvas_Names_listbox.SelectedItem == null) return;

            ListBoxItem selectedItem = (ListBoxItem) ManageListCanvas_Names_listbox.SelectedItem;

            // This assignment raises TextChanged. There the baseline is still the previously shown
            // name, which differs from this item, so no rename starts. For example, moving from
            // "Bank" to "Email" leaves the baseline "Bank" and the selected item "Email".
            ManageListCanvas_Name_textbox.Text = (string) selectedItem.Content;
            ManageList.CurrentIndex = ManageListCanvas_Names_listbox.SelectedIndex;
            ManageListCanvas_Names_listbox.ScrollIntoView(ManageListCanvas_Names_listbox.SelectedItem);
        } // ManageListCanvas_Names_listbox_SelectionChanged

        /// <summary>
        /// Strips semicolons, since they separate categories in stored strings, then decides
        /// whether the user has begun renaming the selected item. A rename starts when the baseline
        /// equals the selected name and the new text differs from it, both ignoring case. For
        /// example, with "Bank" selected and shown, typing "Banks" enters edit mode, while typing
        /// "bank" does not.
        /// </summary>
        private void ManageListCanvas_Name_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string textboxText = ManageListCanvas_Name_textbox.Text;

            // Filter Out Semicolons

            if (!(string.IsNullOrEmpty(textboxText)) && textboxText.Contains(";"))
                ManageListCanvas_Name_textbox.Text = textboxText.Replace(";", "");

            // With nothing selected, as during an add into an empty list, there is no item to
            // rename.
            if (ManageListCanvas_Names_listbox.SelectedItem == null) return;

            // While an add or rename is already pending, only the baseline is kept current.
            if (ManageList.ItemBeingUpdated || ManageList.ItemBeingAdded)
            {
                ManageList.PrecedingNameTextboxValue = ManageListCanvas_Name_textbox.Text;
                return;
            } // if

            ListBoxItem selectedItem = (ListBoxItem) ManageListCanvas_Names_listbox.SelectedItem;
            string selectedListboxItemText = (string) selectedItem.Content;

            if (!string.IsNullOrEmpty(ManageList.PrecedingNameTextboxValue) &&
                string.Equals(ManageList.PrecedingNameTextboxValue, selectedListboxItemText,
                              StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(ManageList.PrecedingNameTextboxValue, ManageListCanvas_Name_textbox.Text,
                               StringComparison.OrdinalIgnoreCase))
            {
                ManageList.DisableControlsForUpdatingItem = true;
                ManageList.ItemBeingUpdated = true;
            } // if

            // The baseline is updated on every change, so each check compares against the text
            // just before the current keystroke.
            ManageList.PrecedingNameTextboxValue = ManageListCanvas_Name_textbox.Text;
        } // ManageListCanvas_Name_textbox_TextChanged

        /// <summary>
        /// Cancels a pending add or rename. If the list is empty afterwards, as when an add into an
        /// empty list is abandoned, the Manage controls are disabled again.
        /// </summary>
        private void ClearCategoryChanges_menuitem_Click(object sender, RoutedEventArgs e)
        {
            ManageList.Clear();

            if (ManageListCanvas_Names_listbox.Items.Count == 0)
            {
                ManageList.ControlsDisabledAndCleared = true;
            } // if
        } // ClearCategoryChanges_menuitem_Click

        /// <summary>
        /// Used by both helpers for case-insensitive duplicates. Unlike the helpers' own prompts,
        /// this dialog is owned by this window rather than the main window.
        /// </summary>
        public void TryingToAddDuplicateItemMessagePrompt()
        {
            CustomMessageBox MessageBox = new CustomMessageBox
            {
                Owner = this,
                Message = "The category you are trying to add already exists.",
                Caption = "Duplicate Error",
                Buttons = CustomMessageBox.MessageBoxButton.OK,
                Image = CustomMessageBox.MessageBoxImage.Warning
            };

            MessageBox.ShowDialog();
        } // TryingToAddDuplicateItemMessagePrompt

        private void DeleteCategory_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Manage-mode deletion cascades into records and asks for confirmation; select-mode
            // deletion only drops the name from the selection, after its own prompt.
            if (MenuButtonsDisplay == OperationMode.ManageCategoriesList) ManageList.Delete();
            else SelectCategories.Delete(true);
        } // DeleteCategory_menuitem_Click

        private void SelectCategoriesCanvas_Names_combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only raises the flag; the same SelectionChanged then bubbles to
            // Main_tabcontrol_SelectionChanged, which reads and resets it.
            SelectCategories.ItemInComboboxSelected = true;
        } // SelectCategoriesCanvas_Names_combobox_SelectionChanged

        private void SortCategories_menuitem_Click(object sender, RoutedEventArgs e)
        {
            // Each helper sorts only its own listbox.
            if (MenuButtonsDisplay == OperationMode.ManageCategoriesList) ManageList.Sort();
            else SelectCategories.Sort();
        } // SortCategories_menuitem_Click

        private void SelectCategoriesCanvas_Names_listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectCategoriesCanvas_Names_listbox.ScrollIntoView(SelectCategoriesCanvas_Names_listbox.SelectedItem);
        } // SelectCategoriesCanvas_Names_listbox_SelectionChanged

        private void Grid_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape on the Manage List tab behaves like Clear Category Changes, including
            // disabling the controls when the list is empty.
            if (e.Key == Key.Escape && ManageList_tabitem.IsSelected)
            {
                ManageList.Clear();

                if (ManageListCanvas_Names_listbox.Items.Count == 0)
                {
                    ManageList.ControlsDisabledAndCleared = true;
                } // if
            } // if
        } // Grid_KeyUp
        #endregion Methods

        /// <summary>
        /// Chooses which tab the shared Add, Delete, Sort, Save and Clear menu items act on.
        /// </summary>
        public enum OperationMode
        {
            SelectCategories,
            ManageCategoriesList
        } // OperationMode

        #region Nested Types

        /// <summary>
        /// Drives the Manage List tab. It holds the pending add and rename state, commits it
        /// through Save and undoes it through Clear, and deletes and sorts names. Renames and
        /// deletions are copied into the Categories string of every record in the displayed section
        /// and into the Select listbox. The section's records and the status bar are marked for
        /// saving. It owns no controls and works on the parent window's named controls.
        /// </summary>
        public class ManageListCanvas
        {
            #region Fields

            /// <summary>
            /// The owning EditCategories window; Parent.Parent is therefore the MainWindow holding
            /// the records, settings and status bar.
            /// </summary>
            public EditCategories Parent;

            /// <summary>
            /// True from the Add menu click until a successful Save or a Clear; while true, tab
            /// switches are refused.
            /// </summary>
            public bool ItemBeingAdded;
            /// <summary>
            /// Set by the text box's TextChanged when a rename starts; cleared by a successful
            /// Update or by Clear.
            /// </summary>
            public bool ItemBeingUpdated;

            /// <summary>
            /// Index of the selected Manage listbox item, used by Delete to choose the next
            /// selection.
            /// </summary>
            public int CurrentIndex;
            private bool controls_disabled_and_cleared;
            private bool disable_controls_for_adding_item;
            private bool disable_controls_for_updating_item;

            /// <summary>
            /// True only while Add selects its new item, so the listbox SelectionChanged handler
            /// ignores that selection.
            /// </summary>
            public bool ItemJustAdded = false;
            /// <summary>
            /// Text box value before the latest change, the baseline TextChanged uses to detect the
            /// start of a rename.
            /// </summary>
            public string PrecedingNameTextboxValue = "";

            /// <summary>
            /// Set by Add, Update, Sort and Delete, and cleared by
            /// SelectCategoriesCanvas.LoadComboBoxNames; it tells the Select tab to rebuild its
            /// combo box.
            /// </summary>
            public bool DataHasBeenChanged = false;

            #endregion Fields

            #region Constructors

            public ManageListCanvas(EditCategories ParentReference)
            {
                Parent = ParentReference;
            } // ManageListCanvas

            #endregion Constructors

            #region Methods
            /// <summary>
            /// True clears the listbox and text box and disables both; false re-enables them. Each
            /// branch runs only on a change of the listbox's IsEnabled state, so repeating a value
            /// does nothing. Because true also removes all names, callers set it only once the list
            /// is empty.
            /// </summary>
            public bool ControlsDisabledAndCleared
            {
                get { return controls_disabled_and_cleared; }
                set
                {
                    controls_disabled_and_cleared = value;

                    if (controls_disabled_and_cleared && Parent.ManageListCanvas_Names_listbox.IsEnabled)
                    {
                        // Clear And Disable Controls If Empty And Enabled
                        
                        ClearControls();

                        Parent.ManageListCanvas_Names_listbox.IsEnabled = false;
                        Parent.ManageListCanvas_Name_textbox.IsEnabled = false;
                    } // if
                    else if (!(controls_disabled_and_cleared) && !(Parent.ManageListCanvas_Names_listbox.IsEnabled))
                    {
                        // Enable Controls If Not Empty And Disabled

                        Parent.ManageListCanvas_Names_listbox.IsEnabled = true;
                        Parent.ManageListCanvas_Name_textbox.IsEnabled = true;
                    } // else if
                } // set
            } // ControlsDisabledAndCleared

            public void ClearControls()
            {
                // Removes every Manage listbox item; EditCategories_Closing builds CategoryList
                // from these items.
                Parent.ManageListCanvas_Names_listbox.Items.Clear();
                Parent.ManageListCanvas_Name_textbox.Text = "";
            } // ClearControls

            /// <summary>
            /// True puts the tab into edit mode: the edit image shows, Save and Clear are enabled,
            /// and Add, Delete and Sort are disabled, so the user can only commit or cancel. False
            /// reverses this, with Delete and Sort enabled only when names remain.
            /// </summary>
            public bool DisableControlsForAddingItem
            {
                get { return disable_controls_for_adding_item; }
                set
                {
                    disable_controls_for_adding_item = value;

                    if (disable_controls_for_adding_item)
                    {
                        Parent.EditMode_image.Visibility = Visibility.Visible;

                        Parent.SaveCategory_menuitem.IsEnabled = true;
                        Parent.ClearCategoryChanges_menuitem.IsEnabled = true;

                        Parent.SortCategories_menuitem.IsEnabled = false;

                        Parent.AddCategory_menuitem.IsEnabled = false;
                        Parent.DeleteCategory_menuitem.IsEnabled = false;
                    } // if
                    else
                    {
                        Parent.EditMode_image.Visibility = Visibility.Hidden;

                        Parent.AddCategory_menuitem.IsEnabled = true;

                        if (Parent.ManageListCanvas_Names_listbox.Items.Count > 0)
                        {
                            Parent.DeleteCategory_menuitem.IsEnabled = true;
                            Parent.SortCategories_menuitem.IsEnabled = true;
                        } // if
                        else
                        {
                            Parent.DeleteCategory_menuitem.IsEnabled = false;
                            Parent.SortCategories_menuitem.IsEnabled = false;
                        } // else

                        Parent.SaveCategory_menuitem.IsEnabled = false;
                        Parent.ClearCategoryChanges_menuitem.IsEnabled = false;
                    } // else
                } // set
            } // DisableControlsForAddingItem

            /// <summary>
            /// Same menu effects as DisableControlsForAddingItem, kept in a separate flag for
            /// renames.
            /// </summary>
            public bool DisableControlsForUpdatingItem
            {
                get { return disable_controls_for_updating_item; }
                set
                {
                    disable_controls_for_updating_item = value;

                    if (disable_controls_for_updating_item)
                    {
                        Parent.EditMode_image.Visibility = Visibility.Visible;

                        Parent.SaveCategory_menuitem.IsEnabled = true;
                        Parent.ClearCategoryChanges_menuitem.IsEnabled = true;

                        Parent.SortCategories_menuitem.IsEnabled = false;

                        Parent.AddCategory_menuitem.IsEnabled = false;
                        Parent.DeleteCategory_menuitem.IsEnabled = false;
                    } // if
                    else
                    {
                        Parent.EditMode_image.Visibility = Visibility.Hidden;

                        Parent.AddCategory_menuitem.IsEnabled = true;

                        if (Parent.ManageListCanvas_Names_listbox.Items.Count > 0)
                        {
                            Parent.DeleteCategory_menuitem.IsEnabled = true;
                            Parent.SortCategories_menuitem.IsEnabled = true;
                        } // if
                        else
                        {
                            Parent.DeleteCategory_menuitem.IsEnabled = false;
                            Parent.SortCategories_menuitem.IsEnabled = false;
                        } // else

                        Parent.SaveCategory_menuitem.IsEnabled = false;
                        Parent.ClearCategoryChanges_menuitem.IsEnabled = false;
                    } // else
                } // set
            } // DisableControlsForUpdatingItem

            /// <summary>
            /// Appends the text box's name. It refuses a blank name and any case-insensitive
            /// duplicate; for example "bank" is refused when "Bank" exists. On refusal it returns
            /// false with ItemBeingAdded still true, so the user can correct the name or cancel.
            /// Success selects the new item and marks the category data changed; records are not
            /// touched, since none use the new name yet.
            /// </summary>
            public bool Add()
            {
                string newItem = Parent.ManageListCanvas_Name_textbox.Text;
                ListBoxItem listBoxItem;

                bool Result = false;

                if (string.IsNullOrEmpty(newItem))
                {
                    TryingToAddBlankValuemMessagePrompt();
                    return Result;
                } // if
                
                // No Duplicates
		
		        if (CheckIfItemInListbox(newItem))
		        {
			        Parent.TryingToAddDuplicateItemMessagePrompt();
			        return Result;			
		        } // if

                // Item Does Not Already Exist?

                listBoxItem = new ListBoxItem();

                listBoxItem.Content = newItem;

                Parent.ManageListCanvas_Names_listbox.Items.Add(listBoxItem);
                // Clearing the flag before the selection below lets later text changes on the new
                // item be read as rename attempts.
                ItemBeingAdded = false;

                // Guards the selection below from the listbox SelectionChanged handler, and is
                // reset right after.
                ItemJustAdded = true;
                // The new item is last, so its index is Count - 1; for three existing names it is
                // 3.
                CurrentIndex = Parent.ManageListCanvas_Names_listbox.SelectedIndex = Parent.ManageListCanvas_Names_listbox.Items.Count - 1;
                Parent.ManageListCanvas_Names_listbox.Focus();
                ItemJustAdded = false;

                Result = true;

                // The chained assignment sets this helper's flag, CategoryList.DataHasBeenChanged
                // and CategoryList.DataJustChanged all to true.
                Parent.CategoryList.DataJustChanged = (Parent.CategoryList.DataHasBeenChanged = DataHasBeenChanged = true);
                Parent.CategoryList.DateTimeOfUpdate = DateTime.Now;

                return Result;
            } // Add

            /// <summary>
            /// Renames the selected item to the text box's value. "General Data" may not be
            /// renamed, a name used by another item is refused ignoring case, and a blank name is
            /// refused. Unless the section's "do not show again" setting is on, the user must
            /// confirm. A confirmed rename updates the listbox, every record's Categories string
            /// and the Select listbox, timestamps the category list and records, and sets the
            /// status bar to SavePending.
            /// </summary>
            public bool Update()
            {
                string newItem = Parent.ManageListCanvas_Name_textbox.Text;
                // A selected item is required; TextChanged only starts a rename when one exists.
                ListBoxItem selectedItem = (ListBoxItem) Parent.ManageListCanvas_Names_listbox.SelectedItem;

                bool Result = false;

                // Not The General Data Category?

                if (string.Equals(selectedItem.Content.ToString(), "General Data", StringComparison.OrdinalIgnoreCase))
                {
                    NotAllowedToUpdateItemMessagePrompt();
                    return Result;
                } // if

                // No Duplicates

                if (CheckIfItemInListbox(newItem, Parent.ManageListCanvas_Names_listbox.SelectedIndex))
                {
                    Parent.TryingToAddDuplicateItemMessagePrompt();
                    return Result;
                } // if

                if (string.IsNullOrEmpty(newItem))
                {
                    TryingToAddBlankValuemMessagePrompt();
                    return Result;
                } // if

                bool DoNotShowUpdateCategoryMessageAgain;
                bool Cancel = false;

                if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
                {
                    if (!(Parent.Settings.PasswordsData.DoNotShowUpdateCategoryMessageForManageListAgain))
                    {
                        // The checkbox state is stored even when the user answers No; settings are
                        // only marked changed when it was ticked.
                        if (UpdatingCategoryMessagePrompt(out DoNotShowUpdateCategoryMessageAgain) ==
                            CustomMessageBox.Selection.No) Cancel = true;

                        Parent.Settings.PasswordsData.DoNotShowUpdateCategoryMessageForManageListAgain = DoNotShowUpdateCategoryMessageAgain;
                        if (DoNotShowUpdateCategoryMessageAgain) Parent.Settings.DataHasBeenChanged = true;
                    } // if
                } // if
                else
                    if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                    {
                        if (!(Parent.Settings.GeneralNotesData.DoNotShowUpdateCategoryMessageForManageListAgain))
                        {
                            if (UpdatingCategoryMessagePrompt(out DoNotShowUpdateCategoryMessageAgain) ==
                                CustomMessageBox.Selection.No) Cancel = true;

                            Parent.Settings.GeneralNotesData.DoNotShowUpdateCategoryMessageForManageListAgain =
                                DoNotShowUpdateCategoryMessageAgain;
                            if (DoNotShowUpdateCategoryMessageAgain) Parent.Settings.DataHasBeenChanged = true;
                        } // if
                    } // else

                // A refused rename leaves ItemBeingUpdated true, so the user can save again or
                // cancel with Clear.
                if (Cancel) return Result;

                // The old name must be read before Content is overwritten, because the record and
                // selection updates search for it.
                string OldValue = selectedItem.Content.ToString();

                // Runs before the rename so it can compare the old name with the category the main
                // window showed.
                UpdateCategoryListData(OldValue, newItem);

                selectedItem.Content = newItem;

                UpdateCategoryInAllRecords(OldValue, newItem);
                UpdateCategoryInSelectCategoriesListBox(OldValue, newItem);

                ItemBeingUpdated = false;

                Parent.ManageListCanvas_Names_listbox.Focus();

                Result = true;

                Parent.CategoryList.DataJustChanged = (Parent.CategoryList.DataHasBeenChanged = DataHasBeenChanged = true);

                if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
                {
                    // Both timestamps get the same DateTime.Now through the chained assignment.
                    Parent.CategoryList.DateTimeOfUpdate = Parent.Parent.Passwords.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.Parent.Passwords.Records.DataHasBeenChanged = true;
                } // if
                else
                    if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                    {
                        Parent.CategoryList.DateTimeOfUpdate = Parent.Parent.GeneralNotes.Records.DateTimeOfUpdate = DateTime.Now;
                        Parent.Parent.GeneralNotes.Records.DataHasBeenChanged = true;
                    } // else if

                // Tells the main window that unsaved changes now exist.
                Parent.Parent.StatusBarManager.DataSavingMode = MainWindow.ManageStatusBar.DataSavingValues.SavePending;

                return Result;
            } // Update

            /// <summary>
            /// Tracks the main window's displayed category through renames. For example, with
            /// "Bank" shown at opening, renaming Bank to Banks sets UpdatedCategoryToBeDisplayed to
            /// "Banks". A later rename of Banks to Finance matches that value and changes it to
            /// "Finance". Comparison is exact and case-sensitive.
            /// </summary>
            private void UpdateCategoryListData(string OldCategoryValue, string NewCategoryValue)
            {
                if (Parent.CategoryList.OriginallyDisplayedCategory == OldCategoryValue ||
                    Parent.CategoryList.UpdatedCategoryToBeDisplayed == OldCategoryValue)  Parent.CategoryList.UpdatedCategoryToBeDisplayed = NewCategoryValue;
            }

            /// <summary>
            /// Rewrites the Categories string of every record in the displayed section, passing
            /// each field through AutoReturnEmptyStringForNull before the replacement.
            /// </summary>
            private void UpdateCategoryInAllRecords(string OldValue, string NewValue)
            {
                if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
                {
                    foreach (PasswordInfo PasswordRecord in Parent.Parent.Passwords.Records)
                    {
                        PasswordRecord.Categories =
                            UpdateCategoriesField(PasswordRecord.Categories.AutoReturnEmptyStringForNull(), OldValue,
                                                  NewValue);
                    } // foreach
                } // if
                else
                    if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                    {
                        foreach (GeneralNotesInfo GeneralNotesRecord in Parent.Parent.GeneralNotes.Records)
                        {
                            GeneralNotesRecord.Categories =
                                UpdateCategoriesField(GeneralNotesRecord.Categories.AutoReturnEmptyStringForNull(),
                                                      OldValue, NewValue);
                        } // foreach
                    } // else if
            } // UpdateCategoryInAllRecords

            /// <summary>
            /// Splits the field on ';', trims each part, replaces the last part exactly equal to
            /// the old name, and rejoins with "; ". For example, "Bank; Email" with Bank renamed to
            /// Banks becomes "Banks; Email". Only one occurrence changes, so "Bank; Bank" becomes
            /// "Bank; Banks". The field is rejoined even without a match, so "Bank;Email" comes
            /// back as "Bank; Email".
            /// </summary>
            private string UpdateCategoriesField(string CategoriesField, string OldCategoryValue, string NewCategoryValue)
            {
                string Result = CategoriesField;

                // Do Nothing If Empty

                if (string.IsNullOrEmpty(Result)) return Result;

                // Get Items

                List<string> Categories = GetItems(CategoriesField);

                // Replace Category

                for (int j = Categories.Count - 1; j >= 0; j--)
                {
                    if (Categories[j] == OldCategoryValue)
                    {
                        Categories[j] = NewCategoryValue;
                        break;
                    } // if
                } // for

                // Get Items For Display

                Result = GetListItems(Categories);

                return Result;
            } // UpdateCategoriesField

            /// <summary>
            /// Splits a stored categories string on ';' and trims each part. Empty parts are kept,
            /// so "A;;B" gives "A", "", "B". Null or empty input gives an empty list.
            /// </summary>
            public List<string> GetItems(string Items)
            {
                string[] itemArray;
                char[] splitChars = {';'};

                List<string> result = new List<string>();

                // Do Nothing If Empty

                if (string.IsNullOrEmpty(Items)) return result;

                itemArray = Items.Split(splitChars);

                for (int j = 0; j <= itemArray.GetUpperBound(0); j++)
                {
                    result.Add(itemArray[j].Trim());
                } // for

                return result;
            } // GetItems

            /// <summary>
            /// Joins the list with "; ", the reverse of GetItems; an empty list gives "", and
            /// ["Bank", "Email"] gives "Bank; Email".
            /// </summary>
            public string GetListItems(List<string> ListItems)
            {
                string Result = "";

                // Do Nothing If Empty

                if (!(ListItems.Count > 0)) return Result;

                // Get Items

                foreach (string item in ListItems)
                {
                    Result += item + "; ";
                } // foreach

                // Cuts the separator added after the last item.
                if (Result.Substring(Result.Length - 2, 2) == "; ") Result = Result.Substring(0, Result.Length - 2);

                return Result;
            } // GetListItems

            /// <summary>
            /// Renames the first exactly matching entry in the Select listbox, so the record's
            /// selection written back on close carries the new name.
            /// </summary>
            private void UpdateCategoryInSelectCategoriesListBox(string OldValue, string NewValue)
            {
                ListBoxItem listBoxItem;
               
                for (int j = 0; j <= Parent.SelectCategoriesCanvas_Names_listbox.Items.Count - 1; j++)
                {
                    listBoxItem = (ListBoxItem) Parent.SelectCategoriesCanvas_Names_listbox.Items[j];
                    if (listBoxItem.Content.ToString() == OldValue)
                    {
                        listBoxItem.Content = NewValue;
                        break;
                    } // if
                } // for
            } // UpdateCategoryInSelectCategoriesListBox

            /// <summary>
            /// Cancels a pending add or rename. It turns edit mode off, puts the selected item's
            /// name back into the text box and returns focus to the list. With nothing pending it
            /// does nothing.
            /// </summary>
            public void Clear()
            {
                if (ItemBeingAdded)
                {
                    DisableControlsForAddingItem = false;
                } // if
                else
                    if (ItemBeingUpdated)
                    {
                        DisableControlsForUpdatingItem = false;
                    } // if
                if (ItemBeingAdded || ItemBeingUpdated)
                {
                    // A non-empty list is expected to have a selection here; its name replaces
                    // whatever was typed.
                    if (Parent.ManageListCanvas_Names_listbox.Items.Count > 0)
                    {
                        ListBoxItem selectedItem = (ListBoxItem) Parent.ManageListCanvas_Names_listbox.SelectedItem;
                        Parent.ManageListCanvas_Name_textbox.Text = selectedItem.Content.ToString();
                    } // if

                    Parent.ManageListCanvas_Names_listbox.Focus();
                    // The flags are cleared only after the text is restored. That restore raises
                    // TextChanged while a flag is still set, so it is not taken as a new rename.
                    ItemBeingAdded = false;
                    ItemBeingUpdated = false;
                } // if
            } // Clear

            /// <summary>
            /// Commits whichever operation is pending and leaves edit mode only on success; a
            /// refused add or rename keeps edit mode so the user can retry or cancel.
            /// </summary>
            public void Save()
            {
                if (ItemBeingAdded && Add()) DisableControlsForAddingItem = false;
                else
                    if (ItemBeingUpdated)
                        if (Update()) DisableControlsForUpdatingItem = false;
            } // Save

            /// <summary>
            /// Copies the names into a new CategoryRecords, sorts them with its Sort, rebuilds the
            /// listbox in that order and selects the first name. It marks the category list
            /// changed, but records and timestamps are not touched.
            /// </summary>
            public void Sort()
            {
                CategoryRecords sortCategories = new CategoryRecords();

                foreach (ListBoxItem item in Parent.ManageListCanvas_Names_listbox.Items)
                {
                    sortCategories.Add(item.Content.ToString());
                }
                sortCategories.Sort();

                Parent.ManageListCanvas_Names_listbox.Items.Clear();

                foreach (string item in sortCategories)
                {
                    ListBoxItem listBoxItem = new ListBoxItem {Content = item};
                    Parent.ManageListCanvas_Names_listbox.Items.Add(listBoxItem);
                }
                Parent.ManageListCanvas_Names_listbox.SelectedIndex = 0;

                Parent.CategoryList.DataHasBeenChanged = DataHasBeenChanged = true;
            } // Sort

            /// <summary>
            /// Removes the deleted category from the Categories string of every record in the
            /// displayed section.
            /// </summary>
            private void DeleteCategoryFromAllRecords(string Category)
            {
                if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
                {
                    foreach (PasswordInfo PasswordRecord in Parent.Parent.Passwords.Records)
                    {
                        PasswordRecord.Categories = DeleteCategory(PasswordRecord.Categories.AutoReturnEmptyStringForNull(), Category);
                    } // foreach
                } // if
                else
                    if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                    {
                        foreach (GeneralNotesInfo GeneralNotesRecord in Parent.Parent.GeneralNotes.Records)
                        {
                            GeneralNotesRecord.Categories = DeleteCategory(GeneralNotesRecord.Categories.AutoReturnEmptyStringForNull(), Category);
                        } // foreach
                    } // else if
            } // DeleteCategoryFromAllRecords

            /// <summary>
            /// Splits the field, removes the last part exactly equal to the category, and rejoins
            /// with "; ". For example, "Bank; Email; Work" without "Email" becomes "Bank; Work",
            /// and "Bank" alone becomes "". An empty field is returned unchanged.
            /// </summary>
            private string DeleteCategory(string CategoriesField, string ValueToBeDeleted)
            {
                string Result = CategoriesField;

                // Do Nothing If Empty

                if (string.IsNullOrEmpty(Result)) return Result;

                // Get Current Categories

                List<string> Categories = GetItems(CategoriesField);

                // Delete Value

                for (int j = Categories.Count - 1; j >= 0; j--)
                {
                    if (Categories[j] == ValueToBeDeleted)
                    {
                        Categories.RemoveAt(j);
                        break;
                    } // if
                } // for

                Result = GetListItems(Categories);

                return Result;
            } // DeleteCategory

            /// <summary>
            /// Drops the deleted category from the record's selection. If it is the selected entry,
            /// SelectCategories.Delete(false) removes it without a prompt and moves the selection
            /// on; otherwise it is removed by index.
            /// </summary>
            private void DeleteCategoryFromSelectCategoriesListBox(string Category)
            {
                ListBoxItem listBoxItem;
              
                for (int j = 0; j <= Parent.SelectCategoriesCanvas_Names_listbox.Items.Count - 1; j++)
                {
                    listBoxItem = (ListBoxItem) Parent.SelectCategoriesCanvas_Names_listbox.Items[j];
                    if (listBoxItem.Content.ToString() == Category)
                    {
                        if (Parent.SelectCategoriesCanvas_Names_listbox.SelectedIndex == j)
                            Parent.SelectCategories.Delete(false);
                        else Parent.SelectCategoriesCanvas_Names_listbox.Items.RemoveAt(j);

                        break;
                    } // if
                } // for
            } // DeleteCategoryFromSelectCategoriesListBox

            /// <summary>
            /// Fills the Manage listbox from a category collection, replacing any items, and
            /// selects the first name when there is one.
            /// </summary>
            public void GetItems(CategoryRecords Items)
            {
                Parent.ManageListCanvas_Names_listbox.Items.Clear();

                foreach (string item in Items)
                {
                    ListBoxItem listBoxItem = new ListBoxItem {Content = item};
                    Parent.ManageListCanvas_Names_listbox.Items.Add(listBoxItem);
                }
                if (Parent.ManageListCanvas_Names_listbox.Items.Count > 0) Parent.ManageListCanvas_Names_listbox.SelectedIndex = 0;
            } // GetItems

            /// <summary>
            /// Deletes the selected name after a confirmation prompt, except "General Data", which
            /// is protected. The name is also removed from every record and from the Select
            /// listbox. The selection then stays at the same index or moves to the new last item.
            /// Finally it marks the category list and records changed and sets the status bar to
            /// SavePending.
            /// </summary>
            public void Delete()
            {
                CurrentIndex = Parent.ManageListCanvas_Names_listbox.SelectedIndex;

                ListBoxItem selectedItem = (ListBoxItem) Parent.ManageListCanvas_Names_listbox.SelectedItem;

                // No Item Selected

                if (CurrentIndex < 0) return;

                // No Deleting The General Section Categories

                if (string.Equals(selectedItem.Content.ToString(), "General Data", StringComparison.OrdinalIgnoreCase))
                {
                    NotAllowedToDeleteItemMessagePrompt();
                    return;
                } // if

                // Warn Before Checking

                if (CurrentIndex >= 0 && DeleteItemMessagePrompt() != CustomMessageBox.Selection.Yes) return;

                // Delete Item

                string Category = selectedItem.Content.ToString();

                // Removing the selected item clears the selection; the listbox handler ignores the
                // null selection.
                Parent.ManageListCanvas_Names_listbox.Items.RemoveAt(CurrentIndex);

                DeleteCategoryFromAllRecords(Category);
                DeleteCategoryFromSelectCategoriesListBox(Category);

                if (!(Parent.ManageListCanvas_Names_listbox.Items.Count > 0))
                {
                    // Once the last name is gone, the text box is cleared and both controls are
                    // disabled.
                    ControlsDisabledAndCleared = true;
                } // if

                // Keeps the same index when an item now sits there. For example, deleting index 0
                // of three names selects the new index 0. Deleting index 2 of three leaves two, so
                // the last one, index 1, is selected.
                if (!(Parent.ManageListCanvas_Names_listbox.Items.Count - 1 < CurrentIndex))
                    Parent.ManageListCanvas_Names_listbox.SelectedIndex = CurrentIndex;
                else
                    if (Parent.ManageListCanvas_Names_listbox.Items.Count > 0)
                        Parent.ManageListCanvas_Names_listbox.SelectedIndex = CurrentIndex = Parent.ManageListCanvas_Names_listbox.Items.Count - 1;

                Parent.CategoryList.DataJustChanged = (Parent.CategoryList.DataHasBeenChanged = DataHasBeenChanged = true);

                if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
                {
                    Parent.CategoryList.DateTimeOfUpdate = Parent.Parent.Passwords.Records.DateTimeOfUpdate = DateTime.Now;
                    Parent.Parent.Passwords.Records.DataHasBeenChanged = true;
                } // if
                else
                    if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                    {
                        Parent.CategoryList.DateTimeOfUpdate = Parent.Parent.GeneralNotes.Records.DateTimeOfUpdate = DateTime.Now;
                        Parent.Parent.GeneralNotes.Records.DataHasBeenChanged = true;
                    } // else if

                Parent.Parent.StatusBarManager.DataSavingMode = MainWindow.ManageStatusBar.DataSavingValues.SavePending;
            } // Delete

            /// <summary>
            /// Owned by the main window, as are the other prompts of this helper.
            /// </summary>
            private void NotAllowedToDeleteItemMessagePrompt()
            {
                CustomMessageBox MessageBox = new CustomMessageBox
                {
                    Owner = Parent.Parent,
                    Message = "I'm sorry, but you are not allowed to delete this category.",
                    Caption = "Not Allowed To Delete Category",
                    Buttons = CustomMessageBox.MessageBoxButton.OK,
                    Image = CustomMessageBox.MessageBoxImage.Warning
                };
                MessageBox.ShowDialog();
            } // NotAllowedToDeleteItemMessagePrompt

            private void NotAllowedToUpdateItemMessagePrompt()
            {
                CustomMessageBox MessageBox = new CustomMessageBox
                {
                    Owner = Parent.Parent,
                    Message = "I'm sorry, but you are not allowed to update this category.",
                    Caption = "Not Allowed To Update Category",
                    Buttons = CustomMessageBox.MessageBoxButton.OK,
                    Image = CustomMessageBox.MessageBoxImage.Warning
                };
                MessageBox.ShowDialog();
            } // NotAllowedToUpdateItemMessagePrompt

            /// <summary>
            /// True when any Manage listbox item equals the name ignoring case; used by Add.
            /// </summary>
            private bool CheckIfItemInListbox(string Item)
            {
                bool Result = false;

                foreach (ListBoxItem item in Parent.ManageListCanvas_Names_listbox.Items)
                {
                    if (string.Equals((string) item.Content, Item, StringComparison.OrdinalIgnoreCase))
                    {
                        Result = true;
                        break;
                    } // if
                } // foreach

                return Result;
            } // CheckIfItemInListbox

            /// <summary>
            /// Same test as the other overload, but skips one position; Update passes the selected
            /// item's index so a name is not its own duplicate.
            /// </summary>
            private bool CheckIfItemInListbox(string Item, int ItemListPositionToIgnore)
            {
                bool Result = false;
                ListBoxItem listboxItem;

                for (int j = 0; j <= Parent.ManageListCanvas_Names_listbox.Items.Count - 1; j++)
                {
                    if (j != ItemListPositionToIgnore)
                    {
                        listboxItem = (ListBoxItem) Parent.ManageListCanvas_Names_listbox.Items[j];
                        if (string.Equals((string) listboxItem.Content, Item, StringComparison.OrdinalIgnoreCase))
                        {
                            Result = true;
                            break;
                        } // if
                    } // if
                } // for

                return Result;
            } // CheckIfItemInListbox

            /// <summary>
            /// Shown by Add and Update when the text box is empty.
            /// </summary>
            private void TryingToAddBlankValuemMessagePrompt()
            {
                CustomMessageBox MessageBox = new CustomMessageBox
                {
                    Owner = Parent.Parent,
                    Message = "Please enter a value into the Category text box.",
                    Caption = "No Value Entered Error",
                    Buttons = CustomMessageBox.MessageBoxButton.OK,
                    Image = CustomMessageBox.MessageBoxImage.Warning
                };
                MessageBox.ShowDialog();
            } // TryingToAddBlankValuemMessagePrompt

            /// <summary>
            /// Asks Yes or No before a rename, with wording that names the displayed section, and
            /// returns both the answer and the "do not show again" checkbox state. If neither
            /// section is displayed the message is empty.
            /// </summary>
            private CustomMessageBox.Selection UpdatingCategoryMessagePrompt(out bool DoNotShowMessageAgain)
            {
                string Message = "";

                if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
                {
                    Message = "Are you sure you would like to update this category?\n\nPlease note that updating this category, " +
                            "will result in the value being updated in Password records, if the value is present in them as well.";
                } // if
                else
                    if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                    {
                        Message = "Are you sure you would like to update this category?\n\nPlease note that updating this category, " +
                                "will result in the value being updated in General Notes records, if the value is present in them as well.";
                    } // if

                CustomMessageBox MessageBox = new CustomMessageBox
                {
                    Owner = Parent.Parent,
                    Message = Message,
                    Caption = "About To Update Category",
                    Buttons = CustomMessageBox.MessageBoxButton.YesNo,
                    Image = CustomMessageBox.MessageBoxImage.Warning,
                    ShowDoNotShowMessageAgainCheckBox = true
                };

                MessageBox.ShowDialog();

                DoNotShowMessageAgain = MessageBox.DoNotShowMessageAgain;

                return MessageBox.SelectionResult;
            } // UpdatingCategoryMessagePrompt

            /// <summary>
            /// Asks for confirmation before a deletion that also changes records; Delete proceeds
            /// only on Yes.
            /// </summary>
            private CustomMessageBox.Selection DeleteItemMessagePrompt()
            {
                string Message = "";

                if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.Passwords)
                {
                    Message = "Are you sure you would like to delete this category?\n\nPlease note that deleting this category, " +
                            "will delete all references to the category in all records in the Passwords section of the application, that include it.";
                } // if
                else
                    if (Parent.Parent.DataBeingDisplayed == MainWindow.DisplayableData.GeneralNotes)
                    {
                        Message = "Are you sure you would like to delete this category?\n\nPlease note that deleting this category, " +
                                "will delete all references to the category in all records in the General Notes section of the application, that include it.";
                    } // if

                CustomMessageBox MessageBox = new CustomMessageBox
                {
                    Owner = Parent.Parent,
                    Message = Message,
                    Caption = "Delete Category",
                    Buttons = CustomMessageBox.MessageBoxButton.YesNo,
                    Image = CustomMessageBox.MessageBoxImage.Warning,
                    WideWindow = true
                };
                MessageBox.ShowDialog();

                return MessageBox.SelectionResult;
            } // DeleteItemMessagePrompt

            #endregion Methods
        } // ManageListCanvas

        /// <summary>
        /// Drives the Select Categories tab. Its listbox holds the categories chosen for the
        /// current record, and its combo box offers the names from the Manage listbox. It changes
        /// neither CategoryList nor records; its listbox reaches the main window only through
        /// EditCategories_Closing.
        /// </summary>
        public class SelectCategoriesCanvas
        {
            #region Fields

            /// <summary>
            /// The owning EditCategories window; Parent.Parent is the MainWindow.
            /// </summary>
            public EditCategories Parent;

            /// <summary>
            /// True only while Add or Delete sets the listbox selection, so the bubbled event is
            /// ignored by Main_tabcontrol_SelectionChanged.
            /// </summary>
            public bool ListBoxItemJustSelected;
            /// <summary>
            /// Index of the selected entry, used by Delete to pick the next selection.
            /// </summary>
            public int CurrentIndex;
            /// <summary>
            /// Set when the combo box selection changes, and read and reset by
            /// Main_tabcontrol_SelectionChanged.
            /// </summary>
            public bool ItemInComboboxSelected = false;

            #endregion Fields

            #region Constructors

            public SelectCategoriesCanvas(EditCategories ParentReference)
            {
                Parent = ParentReference;
            } // SelectCategoriesCanvas

            #endregion Constructors

            #region Methods
            /// <summary>
            /// Rebuilds the combo box from the Manage listbox's current names and selects the first
            /// one. It clears ManageList.DataHasBeenChanged, so the next visit to the tab reloads
            /// only after another edit. It returns false, with the combo box left empty, when there
            /// are no names.
            /// </summary>
            public bool LoadComboBoxNames()
            {
                Parent.SelectCategoriesCanvas_Names_combobox.Items.Clear();

                // Empty List?

                if (Parent.ManageListCanvas_Names_listbox == null ||
                    !(Parent.ManageListCanvas_Names_listbox.Items.Count > 0)) return false;

                ComboBoxItem comboboxItem;

                foreach (ListBoxItem item in Parent.ManageListCanvas_Names_listbox.Items)
                {
                    comboboxItem = new ComboBoxItem { Content = item.Content.ToString() };
                    Parent.SelectCategoriesCanvas_Names_combobox.Items.Add(comboboxItem);
                }
                // This selection raises the combo box's SelectionChanged, which sets
                // ItemInComboboxSelected, so the bubbled call skips reloading again.
                Parent.SelectCategoriesCanvas_Names_combobox.SelectedIndex = 0;

                Parent.ManageList.DataHasBeenChanged = false;

                return true;
            } // LoadComboBoxNames

            /// <summary>
            /// Disables both controls when both are empty. It enables only the listbox when just
            /// the listbox has entries, and enables both whenever the combo box has names.
            /// </summary>
            public void AutoConfigureControls()
            {
                if (Parent.SelectCategoriesCanvas_Names_listbox.Items.Count == 0 &&
                    Parent.SelectCategoriesCanvas_Names_combobox.Items.Count == 0)
                {
                    Parent.SelectCategoriesCanvas_Names_listbox.IsEnabled = false;
                    Parent.SelectCategoriesCanvas_Names_combobox.IsEnabled = false;
                } // if
                else
                    if (Parent.SelectCategoriesCanvas_Names_listbox.Items.Count > 0 &&
                        Parent.SelectCategoriesCanvas_Names_combobox.Items.Count == 0)
                    {
                        Parent.SelectCategoriesCanvas_Names_listbox.IsEnabled = true;
                        Parent.SelectCategoriesCanvas_Names_combobox.IsEnabled = false;
                    } // else if
                    else
                        if (Parent.SelectCategoriesCanvas_Names_combobox.Items.Count > 0)
                        {
                            Parent.SelectCategoriesCanvas_Names_listbox.IsEnabled = true;
                            Parent.SelectCategoriesCanvas_Names_combobox.IsEnabled = true;
                        } // else
            } // AutoConfigureControls

            /// <summary>
            /// Adds the combo box's current text to the selection unless an entry already matches
            /// it ignoring case. It then selects the new entry and enables Delete and Sort.
            /// </summary>
            public bool Add()
            {
                string newItem = Parent.SelectCategoriesCanvas_Names_combobox.Text;
                ListBoxItem listBoxItem;

                bool Result = false;

                // No Duplicates

                if (CheckIfItemInListbox(newItem))
                {
                    Parent.TryingToAddDuplicateItemMessagePrompt();
                    return Result;
                } // if

                // Item Does Not Already Exist?

                listBoxItem = new ListBoxItem {Content = newItem};

                Parent.SelectCategoriesCanvas_Names_listbox.Items.Add(listBoxItem);

                // Guards the selection change below from the tab control handler and is reset
                // right after it.
                ListBoxItemJustSelected = true;
                // The new entry is last, so it is at Count - 1.
                CurrentIndex = Parent.SelectCategoriesCanvas_Names_listbox.SelectedIndex = Parent.SelectCategoriesCanvas_Names_listbox.Items.Count - 1;
                Parent.SelectCategoriesCanvas_Names_listbox.Focus();
                ListBoxItemJustSelected = false;

                // Enable Delete Category Menu Item If Necessary

                if (!(Parent.DeleteCategory_menuitem.IsEnabled))
                {
                    Parent.DeleteCategory_menuitem.IsEnabled = true;
                    Parent.SortCategories_menuitem.IsEnabled = true;
                } // if

                return Result;
            } // Add

            /// <summary>
            /// Sorts the selection the same way ManageListCanvas.Sort sorts names and selects the
            /// first entry; no change flags are set because the selection is only written back on
            /// close.
            /// </summary>
            public void Sort()
            {
                CategoryRecords sortCategories = new CategoryRecords();

                foreach (ListBoxItem item in Parent.SelectCategoriesCanvas_Names_listbox.Items)
                {
                    sortCategories.Add(item.Content.ToString());
                }
                sortCategories.Sort();

                Parent.SelectCategoriesCanvas_Names_listbox.Items.Clear();

                foreach (string item in sortCategories)
                {
                    ListBoxItem listBoxItem = new ListBoxItem {Content = item};
                    Parent.SelectCategoriesCanvas_Names_listbox.Items.Add(listBoxItem);
                }
                Parent.SelectCategoriesCanvas_Names_listbox.SelectedIndex = 0;
            } // Sort

            /// <summary>
            /// Removes the selected entry, asking first only when PromptUser is true; the
            /// manage-list deletion cascade passes false. If the list becomes empty, Delete and
            /// Sort are disabled. The selection stays at the same index or moves to the new last
            /// entry, as in ManageListCanvas.Delete.
            /// </summary>
            public void Delete(bool PromptUser)
            {
                CurrentIndex = Parent.SelectCategoriesCanvas_Names_listbox.SelectedIndex;

                // Nothing is selected, so there is nothing to remove.
                if (CurrentIndex < 0) return; // No Item Selected

                if (PromptUser && DeleteItemMessagePrompt() != CustomMessageBox.Selection.Yes) return;

                Parent.SelectCategoriesCanvas_Names_listbox.Items.RemoveAt(CurrentIndex);

                // Check Enable/Disable Necessity Of Buttons

                if (!(Parent.SelectCategoriesCanvas_Names_listbox.Items.Count > 0))
                {
                    Parent.DeleteCategory_menuitem.IsEnabled = false;
                    Parent.SortCategories_menuitem.IsEnabled = false;
                } // if

                // The reselection below bubbles to the tab control handler; this flag makes that
                // handler ignore it.
                ListBoxItemJustSelected = true;

                if (!(Parent.SelectCategoriesCanvas_Names_listbox.Items.Count - 1 < CurrentIndex))
                    Parent.SelectCategoriesCanvas_Names_listbox.SelectedIndex = CurrentIndex;
                else
                    if (Parent.SelectCategoriesCanvas_Names_listbox.Items.Count > 0)
                        Parent.SelectCategoriesCanvas_Names_listbox.SelectedIndex = CurrentIndex = Parent.SelectCategoriesCanvas_Names_listbox.Items.Count - 1;

                ListBoxItemJustSelected = false;
            } // Delete

            /// <summary>
            /// A simple Yes or No prompt, since removing a name from the selection changes no
            /// stored records.
            /// </summary>
            private CustomMessageBox.Selection DeleteItemMessagePrompt()
            {
                CustomMessageBox MessageBox = new CustomMessageBox
                {
                    Owner = Parent.Parent,
                    Message = "Are you sure you would like to delete this category?",
                    Caption = "Delete Category",
                    Buttons = CustomMessageBox.MessageBoxButton.YesNo,
                    Image = CustomMessageBox.MessageBoxImage.Warning
                };
                MessageBox.ShowDialog();

                return MessageBox.SelectionResult;
            } // DeleteItemMessagePrompt

            /// <summary>
            /// Loads the selection from a stored string, for example "Bank; Email" gives the
            /// entries "Bank" and "Email", trimmed, with the first one selected. A null or empty
            /// string returns before the listbox is cleared, so any existing entries stay.
            /// </summary>
            public void GetItems(string Items)
            {
                ListBoxItem listBoxItem;
                string[] itemArray;
                char[] splitChars = { ';' };

                // Do Nothing If Empty

                if (string.IsNullOrEmpty(Items)) return;

                itemArray = Items.Split(splitChars);

                Parent.SelectCategoriesCanvas_Names_listbox.Items.Clear();

                for (int j = 0; j <= itemArray.GetUpperBound(0); j++)
                {
                    listBoxItem = new ListBoxItem { Content = itemArray[j].Trim() };
                    Parent.SelectCategoriesCanvas_Names_listbox.Items.Add(listBoxItem);
                } // for

                if (Parent.SelectCategoriesCanvas_Names_listbox.Items.Count > 0) Parent.SelectCategoriesCanvas_Names_listbox.SelectedIndex = 0;
            } // GetItems

            /// <summary>
            /// True when any Select listbox entry equals the name ignoring case; Add uses it to
            /// block duplicates.
            /// </summary>
            private bool CheckIfItemInListbox(string Item)
            {
                bool Result = false;

                foreach (ListBoxItem item in Parent.SelectCategoriesCanvas_Names_listbox.Items)
                {
                    if (string.Equals((string) item.Content, Item, StringComparison.OrdinalIgnoreCase))
                    {
                        Result = true;
                        break;
                    } // if
                } // foreach

                return Result;
            } // CheckIfItemInListbox

            #endregion Methods
        } // SelectCategoriesCanvas

        #endregion Nested Types
    } // EditCategories
} // namespace
