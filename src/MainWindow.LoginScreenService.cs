/*
 * Drives the login screens of a WPF ribbon window. The Show setter switches between four login
 * panels and the normal data view, and two handlers check password entries and then log the user
 * in. Setting Show to any login screen hides the ribbon, fixes the window at 465 by 998, disables
 * the data canvases and records the window's earlier size; setting it to None reverses all of
 * that. InitialLoginToApp creates the first account as owner and administrator.
 * ChangePasswordAndLoginToApp authenticates with the old password, loads data, then switches the
 * current user to the new password and flags the encrypted collections for saving. Each failed
 * check shows a modal warning and returns before any login step runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SharpAESCrypt;
using BusinessLogic;
using static BusinessLogic.ManageData;

namespace DC_Password_Saver
{
	public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
	{
		/// <summary>
		/// Thin wrapper that lets other code read and write the user name and roles shown in the
		/// ribbon application menu without touching those controls directly.
		/// </summary>
		public class ManageUserDataDisplay
		{
			/// <summary>
			/// The window whose menu controls the two properties read and write.
			/// </summary>
			public MainWindow Parent;

			public ManageUserDataDisplay(MainWindow ParentReference)
			{
				Parent = ParentReference;
			}

			public string UserName
			{
				get
				{
					return Parent.RibbonApplicationMenu_UserName_textblock.Text;
				}
				set
				{
					Parent.RibbonApplicationMenu_UserName_textblock.Text = value;
				}
			}

			/// <summary>
			/// The getter calls ToString on the label's Content, so it throws if Content is null;
			/// the setter stores a plain string there.
			/// </summary>
			public string Roles
			{
				get
				{
					return Parent.RibbonApplicationMenu_Roles_label.Content.ToString();
				}
				set
				{
					Parent.RibbonApplicationMenu_Roles_label.Content = value;
				}
			}
		}

		public partial class UserAccountsCanvas
		{
			public partial class LoginService
			{
				/// <summary>
				/// Owns which login panel is visible. Its Parent is the LoginService, Parent.Parent
				/// is the object that holds Records, and Parent.Parent.Parent is the window that
				/// holds the panels and canvases.
				/// </summary>
				public class LoginScreenService
				{
					public LoginService Parent;

					/// <summary>
					/// This is a struct field, so the writes in Show change this instance's own
					/// copy in place rather than a shared object.
					/// </summary>
					public LoginScreenService.PreviousWindowSizeService PreviousWindowSize;

					private bool disable_non_login_screens;
					/// <summary>
					/// Both fields start at None explicitly, because the default value of
					/// LoginScreenType is its first member, InitialLoginScreenForPrimaryUser.
					/// </summary>
					private LoginScreenType previous_screen_shown = LoginScreenType.None;
					private LoginScreenType show_login_screen = LoginScreenType.None;

					public LoginScreenService(LoginService ParentReference)
					{
						Parent = ParentReference;

						PreviousWindowSize.PropertiesSet = false;
					}

					public LoginScreenType PreviousScreenShown
					{
						get
						{
							return previous_screen_shown;
						}
					}

					/// <summary>
					/// Assigning a value does all the screen switching. Each login branch shows and
					/// enables one panel, hides and disables the other three, moves focus, and then
					/// records itself in previous_screen_shown. The two blocks after the branches
					/// then capture the window size and apply the fixed login layout.
					/// </summary>
					public LoginScreenType Show
					{
						get
						{
							return show_login_screen;
						}
						set
						{
							show_login_screen = value;

							// Used when no account exists yet: the user name textbox gets focus so
							// the first account can be typed in.
							if (show_login_screen == LoginScreenType.InitialLoginScreenForPrimaryUser)
							{
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Visible;
								Parent.Parent.Parent.InitialLoginScreen_UserName_textbox.Focus();
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.LoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.LoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.IsEnabled = false;

								previous_screen_shown = LoginScreenType.InitialLoginScreenForPrimaryUser;
							}
							else if (show_login_screen == LoginScreenType.RegularLoginScreen)
							{
								// The check below reads previous_screen_shown before this branch
								// overwrites it at its end, so it tests the screen that was
								// showing before this assignment.
								Parent.Parent.Parent.LoginScreen_stackpanel.Visibility = System.Windows.Visibility.Visible;

								// Coming from the normal data view: records are sorted and their
								// changed flags reset before the combobox is refilled, and the
								// password box is cleared. Moving back here from another login
								// panel skips all of this, so the list and the box keep their
								// current contents.
								if (PreviousScreenShown == LoginScreenType.None)
								{
									Parent.Parent.Records.Sorter.SortRecords();
									Parent.Parent.Records.ResetDataHasChangedFlagInRecordsAndCollection();
									Parent.LoadUserNames(Parent.Parent.Parent.LoginScreen_Username_combobox);
									ClearTexBoxInLoginScreen();
								}

								Parent.Parent.Parent.LoginScreen_Username_combobox.Focus();
								Parent.Parent.Parent.LoginScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.IsEnabled = false;

								previous_screen_shown = LoginScreenType.RegularLoginScreen;
							}
							else if (show_login_screen == LoginScreenType.InitialLoginScreenForSecondaryUser)
							{
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Visible;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_Password2_passwordbox.Focus();
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.LoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.LoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.IsEnabled = false;

								// Precondition: a user must be selected in the regular login
								// combobox. With no selection, item is null and reading Content
								// throws. The selected name is then used to look up the record
								// whose roles are shown.
								ComboBoxItem item = (ComboBoxItem)Parent.Parent.Parent.LoginScreen_Username_combobox.SelectedItem;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text = item.Content.ToString();
								UserAccountInfo info = Parent.Parent.Records.GetRecord(Parent.Parent.Parent.SecondaryInitialLoginScreen_UserName_textblock.Text);
								Parent.Parent.Parent.SecondaryInitialLoginScreen_Roles_label.Content = info.GetRoles(true);

								previous_screen_shown = LoginScreenType.InitialLoginScreenForSecondaryUser;
							}
							else if (show_login_screen == LoginScreenType.ChangePasswordLoginScreen)
							{
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Visible;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.ChangePasswordLoginScreen_OldPassword_passwordbox.Focus();
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.LoginScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.LoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.IsEnabled = false;

								// The three password boxes are cleared on every entry to this
								// screen, so no text typed earlier remains in the old or new
								// password fields.
								ClearTexBoxesInChangePasswordLoginScreen();

								// Has the same precondition as the secondary screen: the regular
								// combobox must have a selected ComboBoxItem.
								ComboBoxItem item = (ComboBoxItem)Parent.Parent.Parent.LoginScreen_Username_combobox.SelectedItem;
								Parent.Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text = item.Content.ToString();
								UserAccountInfo info = Parent.Parent.Records.GetRecord(Parent.Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text);
								Parent.Parent.Parent.ChangePasswordLoginScreen_Roles_label.Content = info.GetRoles(true);

								previous_screen_shown = LoginScreenType.ChangePasswordLoginScreen;
							}
							else if (show_login_screen == LoginScreenType.None)
							{
								// Leaving the login screens: all four panels are hidden but left
								// enabled, and the ribbon, dock panel, scrollbar and navigator are
								// restored along with resizing.
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.InitialLoginScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.LoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.LoginScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.SecondaryInitialLoginScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.ChangePasswordLoginScreen_stackpanel.IsEnabled = true;

								Parent.Parent.Parent.App_ribbon.Visibility = System.Windows.Visibility.Visible;
								Parent.Parent.Parent.Main_window.ResizeMode = ResizeMode.CanResize;
								Parent.Parent.Parent.MainVertical_scrollbar.Visibility = System.Windows.Visibility.Visible;
								Parent.Parent.Parent.Main_dockpanel.Visibility = System.Windows.Visibility.Visible;
								Parent.Parent.Parent.AppNavigator_treeview.IsEnabled = true;
								Parent.Parent.Parent.Passwords_canvas.IsEnabled = true;
								Parent.Parent.Parent.UserAccounts_canvas.IsEnabled = true;

								// Restores the size captured when the login screens were first
								// entered, then clears PropertiesSet so the next entry captures a
								// fresh size.
								Parent.Parent.Parent.Main_window.Height = PreviousWindowSize.Height;
								Parent.Parent.Parent.Main_window.Width = PreviousWindowSize.Width;
								PreviousWindowSize.PropertiesSet = false;

								previous_screen_shown = LoginScreenType.None;

								// The scrollbar was made visible above; it is hidden again when
								// the user accounts view is the one being displayed.
								if (Parent.Parent.Parent.DataBeingDisplayed == DisplayableData.UserAccounts)
									Parent.Parent.Parent.MainVertical_scrollbar.Visibility = System.Windows.Visibility.Hidden;

								// Re-enables every data canvas, including the ones the lines above
								// already enabled.
								DisableNonLoginScreens = false;
							}

							// The size is captured only once per visit to the login screens. For
							// example, if the window is 800 by 1200 when the regular screen is
							// shown, 800 by 1200 is saved and PropertiesSet becomes true. A later
							// switch to the change password screen finds PropertiesSet already set
							// and keeps 800 by 1200 instead of the forced 465 by 998. This block
							// must run before the resize below, or the fixed size would be saved
							// in place of the user's size.
							if (PreviousScreenShown != LoginScreenType.None)
								if (!PreviousWindowSize.PropertiesSet)
								{
									PreviousWindowSize.Height = Parent.Parent.Parent.Main_window.Height;
									PreviousWindowSize.Width = Parent.Parent.Parent.Main_window.Width;
									PreviousWindowSize.PropertiesSet = true;
								}

							// Applied for every login screen. The state is first set to Normal so
							// the fixed 465 by 998 size takes effect on a maximized window, and
							// NoResize keeps the user from changing it while a login panel is up.
							if (!(show_login_screen == LoginScreenType.None))
							{
								Parent.Parent.Parent.App_ribbon.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.Main_window.Height = 465;
								Parent.Parent.Parent.Main_window.Width = 998;
								Parent.Parent.Parent.WindowState = System.Windows.WindowState.Normal;
								Parent.Parent.Parent.Main_window.ResizeMode = ResizeMode.NoResize;
								Parent.Parent.Parent.MainVertical_scrollbar.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.Main_dockpanel.Visibility = System.Windows.Visibility.Hidden;
								Parent.Parent.Parent.AppNavigator_treeview.IsEnabled = false;
								Parent.Parent.Parent.Passwords_canvas.IsEnabled = false;
								Parent.Parent.Parent.UserAccounts_canvas.IsEnabled = false;
								DisableNonLoginScreens = true;
							}
						}
					}

					/// <summary>
					/// A single switch over six elements: the hide data panel and the five data
					/// canvases are all enabled or all disabled together.
					/// </summary>
					public bool DisableNonLoginScreens
					{
						get
						{
							return disable_non_login_screens;
						}
						set
						{
							disable_non_login_screens = value;
							if (disable_non_login_screens)
							{
								Parent.Parent.Parent.HideDataScreen_stackpanel.IsEnabled = false;
								Parent.Parent.Parent.Passwords_canvas.IsEnabled = false;
								Parent.Parent.Parent.CreditCards_canvas.IsEnabled = false;
								Parent.Parent.Parent.Banks_canvas.IsEnabled = false;
								Parent.Parent.Parent.GeneralNotes_canvas.IsEnabled = false;
								Parent.Parent.Parent.UserAccounts_canvas.IsEnabled = false;
							}
							else
							{
								Parent.Parent.Parent.HideDataScreen_stackpanel.IsEnabled = true;
								Parent.Parent.Parent.Passwords_canvas.IsEnabled = true;
								Parent.Parent.Parent.CreditCards_canvas.IsEnabled = true;
								Parent.Parent.Parent.Banks_canvas.IsEnabled = true;
								Parent.Parent.Parent.GeneralNotes_canvas.IsEnabled = true;
								Parent.Parent.Parent.UserAccounts_canvas.IsEnabled = true;
							}
						}
					}

					/// <summary>
					/// Holds the window size from before the login layout was applied.
					/// PropertiesSet tells whether Height and Width currently hold a captured
					/// value.
					/// </summary>
					public struct PreviousWindowSizeService
					{
						public double Height;
						public double Width;
						public bool PropertiesSet;
					}

					private void ClearTexBoxesInSecondaryInitialLoginScreen()
					{
						Parent.Parent.Parent.SecondaryInitialLoginScreen_Password_passwordbox.Password = "";
						Parent.Parent.Parent.SecondaryInitialLoginScreen_Password2_passwordbox.Password = "";
					}

					/// <summary>
					/// Empties the old password box and both new password boxes on the change
					/// password panel.
					/// </summary>
					private void ClearTexBoxesInChangePasswordLoginScreen()
					{
						Parent.Parent.Parent.ChangePasswordLoginScreen_OldPassword_passwordbox.Password = "";
						Parent.Parent.Parent.ChangePasswordLoginScreen_Password_passwordbox.Password = "";
						Parent.Parent.Parent.ChangePasswordLoginScreen_Password2_passwordbox.Password = "";
					}

					/// <summary>
					/// Empties the single password box on the regular login panel.
					/// </summary>
					private void ClearTexBoxInLoginScreen()
					{
						Parent.Parent.Parent.LoginScreen_Password_passwordbox.Password = "";
					}
				}


				/// <summary>
				/// The order of the members sets their numeric values, so None is not the default
				/// value of this type.
				/// </summary>
				public enum LoginScreenType
				{
					InitialLoginScreenForPrimaryUser,
					RegularLoginScreen,
					None,
					InitialLoginScreenForSecondaryUser,
					ChangePasswordLoginScreen
				}

				/// <summary>
				/// Auto save is switched off first, so no save can start while credentials change.
				/// After that the method runs a chain of checks: old password present and at least
				/// 12 characters, no save in progress, authentication, then the new password rules.
				/// Only the innermost branch performs the login.
				/// </summary>
				public void ChangePasswordAndLoginToApp()
				{
					Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = true;

					bool is_user_authenticated_successfully = false;

					// Check that an entry was provided for the old password
					if (string.IsNullOrEmpty(Parent.Parent.ChangePasswordLoginScreen_OldPassword_passwordbox.Password))
					{
						IndicateOldPasswordFieldMustBePopulated();
					}
					else
						// Check that the old password is not too short
						if (Parent.Parent.ChangePasswordLoginScreen_OldPassword_passwordbox.Password.Length < 12)
						{
							IndicateOldPasswordFieldValueMustBeTwelveOrMoreCharactersLong();
						}
						else
						{
							// If data is currently being saved to disk, ask user to wait a moment, and then re-enter password, and return from here
							if (Parent.Parent.DataManager.DataBeingSaved)
							{
								// Auto save is switched back on on this path. The user has to
								// submit again once the save has finished.
								Parent.Parent.IndicateDataBeingSavedInBackground();
								Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = false;
							}
							else
							{
								// Using the algorithm in the real authentication function, authenticate the user, using the data in the old password box
								ManageUserAccountsData.Authentication authentication_result = Parent.Parent.DataManager.UserAccounts.AuthenticateUser(Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text, Parent.Parent.ChangePasswordLoginScreen_OldPassword_passwordbox.Password);
								// If the user cannot be authenticated at this point, probably because of the User Accounts user has not yet logged in, and data from primary file was not decrypted, provide a message from that point of view
								if (authentication_result == ManageUserAccountsData.Authentication.MeansNotAvailableToAuthenticateUser)
									IndicateUserHasNotYetLoggedIntoSystem();
								else
								// Else, If the user could not be authenticated at this point, provide a message from that point of view
									if (authentication_result == ManageUserAccountsData.Authentication.UserNotAuthenticated)
									{
										IndicatePasswordInvalid();
									}
									else
									{
										is_user_authenticated_successfully = true;
									}

								// If the user has been authenticated, proceed with checking the new password and confirmation password
								if (is_user_authenticated_successfully)
								{
									// Check that an entry was provided for the first new password box
									if (string.IsNullOrEmpty(Parent.Parent.ChangePasswordLoginScreen_Password_passwordbox.Password))
									{
										IndicateFirstNewPasswordFieldMustBePopulated();
									}
									else
										// Check that there is at least 12 characters in the first new password box
										if (Parent.Parent.ChangePasswordLoginScreen_Password_passwordbox.Password.Length < 12)
										{
											IndicateFirstNewPasswordFieldValueMustBeTwelveOrMoreCharactersLong();
										}
										else
											// Check that the first new password box isn't the same as the old password
											if (Parent.Parent.ChangePasswordLoginScreen_Password_passwordbox.Password == Parent.Parent.ChangePasswordLoginScreen_OldPassword_passwordbox.Password)
											{
												IndicateNewPasswordIsSameAsOldPassword();
											}
											else
												// Check that an entry was provided for the second new password box
												if (string.IsNullOrEmpty(Parent.Parent.ChangePasswordLoginScreen_Password2_passwordbox.Password))
												{
													IndicateSecondNewPasswordFieldMustBePopulated();
												}
												else
													// Check that the first and second new password boxes contain the same value
													if (Parent.Parent.ChangePasswordLoginScreen_Password_passwordbox.Password != Parent.Parent.ChangePasswordLoginScreen_Password2_passwordbox.Password)
													{
														IndicateFirstAndSecondNewPasswordFieldValuesDoNotMatch();
													}
													else
													{
														// The login panels are dismissed and the window size
														// is restored before data is loaded.
														LoginScreen.Show = LoginScreenType.None;

														//Perform real login to application, and start saving data
														UserAccountInfo user = Parent.Records.GetRecord(Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text);

														Parent.Parent.DataManager.CurrentUser.UserName = Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text;
														// Order matters: CurrentUser holds the old password
														// while LoadData runs. It holds the new password
														// only when EncryptInitialData runs.
														Parent.Parent.DataManager.CurrentUser.Password = Parent.Parent.ChangePasswordLoginScreen_OldPassword_passwordbox.Password;
														
														Parent.Parent.DataManager.CurrentUser.Administrator = user.Administrator;
														Parent.Parent.DataManager.CurrentUser.Owner = user.Owner;
														Parent.Parent.DataManager.CurrentUser.Id = user.Id;

														Parent.Parent.LoadData();
														Parent.Parent.Passwords.HideNoteSetting.RestoreButtonSetting();

														//Re-encrypt current user's user accounts data, with new password supplied by user
														Parent.Parent.DataManager.CurrentUser.Password = Parent.Parent.ChangePasswordLoginScreen_Password_passwordbox.Password;
														Parent.Parent.DataManager.EncryptInitialData();

														// Stores this user name as the default user through
														// IntraUserSettings.
														Parent.Parent.IntraUserSettings.UpdateDefaultUserValue(Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text);

														Parent.Parent.DataBeingDisplayed = DisplayableData.Passwords;
														Parent.Parent.AppNavigatorNodes.PasswordsNode.IsSelected = true;

														Parent.Parent.UserDataDisplay.UserName = Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text;
														Parent.Parent.UserDataDisplay.Roles = Parent.Parent.UserAccounts.Records.GetRecord(Parent.Parent.ChangePasswordLoginScreen_UserName_textblock.Text).GetRoles(true);

														// Called only after CurrentUser.Password has been
														// set to the new value.
														SetFlagsToSaveAllDataThatIsEncrypted();

														// Auto save is switched back on only after every
														// step above has run.
														Parent.Parent.DataManager.AutoSaveTimer.DisableAutoSave = false;
													}
								}
							}
						}
				}

				/// <summary>
				/// Marks the passwords, credit cards, banks and general notes collections as
				/// changed and puts the status bar into SavePending. The user accounts collection
				/// is not included in this list.
				/// </summary>
				public void SetFlagsToSaveAllDataThatIsEncrypted()
				{
					Parent.Parent.Passwords.Records.DataHasBeenChanged = true;
					Parent.Parent.CreditCards.Records.DataHasBeenChanged = true;
					Parent.Parent.Banks.Records.DataHasBeenChanged = true;
					Parent.Parent.GeneralNotes.Records.DataHasBeenChanged = true;

					Parent.Parent.StatusBarManager.DataSavingMode = ManageStatusBar.DataSavingValues.SavePending;
				}

				/// <summary>
				/// Handles the first login when no account exists. The checks run in order: user
				/// name present, first password present and at least 12 characters, second password
				/// present and equal to the first. The first failing check shows its warning and
				/// ends the method. On success the typed user becomes the owner and administrator.
				/// </summary>
				public void InitialLoginToApp()
				{
					// Check that an entry was provided for the user name
					if (string.IsNullOrEmpty(Parent.Parent.InitialLoginScreen_UserName_textbox.Text))
					{
						IndicateUserNameFieldMustBePopulated();
					}
					else
						// Check that an entry was provided for the first password box
						if (string.IsNullOrEmpty(Parent.Parent.InitialLoginScreen_Password_passwordbox.Password))
						{
							IndicateFirstPasswordFieldMustBePopulated();
						}
						else
							// Check that the first password is not too short
							if (Parent.Parent.InitialLoginScreen_Password_passwordbox.Password.Length < 12)
							{
								IndicateFirstPasswordFieldValueMustBeTwelveOrMoreCharactersLong();
							}
							else
								// Check that an entry was provided for the second password box
								if (string.IsNullOrEmpty(Parent.Parent.InitialLoginScreen_Password2_passwordbox.Password))
								{
									IndicateSecondPasswordFieldMustBePopulated();
								}
								else
									// Check that the first and second password boxes contain the same value
									if (Parent.Parent.InitialLoginScreen_Password_passwordbox.Password != Parent.Parent.InitialLoginScreen_Password2_passwordbox.Password)
									{
										IndicateFirstAndSecondPasswordFieldValuesDoNotMatch();
									}
									else
									{
										// The warning is modal, so it is shown and closed before
										// the login panels are dismissed and any data is
										// encrypted.
										IndicateUserMustRememberPasswordToAccessData();
										
										LoginScreen.Show = LoginScreenType.None;

										//Perform real login to application, and start saving data
										//Encrypt all data with the password supplied
										Parent.Parent.DataManager.CurrentUser.UserName = Parent.Parent.InitialLoginScreen_UserName_textbox.Text;
										Parent.Parent.DataManager.CurrentUser.Password = Parent.Parent.InitialLoginScreen_Password_passwordbox.Password;
										Parent.Parent.DataManager.CurrentUser.Administrator = true;
										Parent.Parent.DataManager.CurrentUser.Owner = true;

										CreateUserAccountRecord();
										Parent.Parent.DataManager.EncryptInitialData();
										
										Parent.Parent.LoadData();
										// The new account record is marked changed with the
										// current time, so the user accounts collection is stored
										// as updated.
										Parent.Parent.UserAccounts.Records.DataHasBeenChanged = true;
										Parent.Parent.UserAccounts.Records.DateTimeOfUpdate = DateTime.Now;

										Parent.Parent.Passwords.HideNoteSetting.RestoreButtonSetting();

										Parent.Parent.DataBeingDisplayed = DisplayableData.Passwords;
										Parent.Parent.AppNavigatorNodes.PasswordsNode.IsSelected = true;

										Parent.Parent.UserDataDisplay.UserName = Parent.Parent.InitialLoginScreen_UserName_textbox.Text;
										// Reads the roles back from the record that
										// CreateUserAccountRecord has just added.
										Parent.Parent.UserDataDisplay.Roles = Parent.Parent.UserAccounts.Records.GetRecord(Parent.Parent.InitialLoginScreen_UserName_textbox.Text).GetRoles(true);
									}
				}

				/// <summary>
				/// Builds the first account record with all three role flags set and adds it to the
				/// user accounts collection. The record's Id is read only after Add, and that value
				/// is copied to CurrentUser.
				/// </summary>
				private void CreateUserAccountRecord()
				{
					UserAccountInfo info = new UserAccountInfo(Parent.Parent.UserAccounts.Records);

					info.UserName = Parent.Parent.DataManager.CurrentUser.UserName;
					info.Administrator = true;
					info.Owner = true;
					info.User = true;
					Parent.Parent.UserAccounts.Records.Add(info);
					Parent.Parent.DataManager.CurrentUser.Id = info.Id;
				}

				/// <summary>
				/// Each Indicate method follows one pattern: it builds a CustomMessageBox owned by
				/// the main window with a warning image and a single OK button. ShowDialog blocks
				/// until the user closes the box, so the calling check finishes only after that.
				/// WideWindow is set for the longer messages.
				/// </summary>
				private void IndicateUserNameFieldMustBePopulated()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value for your Username.";
					message_box.Caption = "Must Enter Value In Username Field";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}

				private void IndicateFirstPasswordFieldMustBePopulated()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the first password field.";
					message_box.Caption = "Must Enter Value In First Password Field";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}

				private void IndicateFirstPasswordFieldValueMustBeTwelveOrMoreCharactersLong()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the first password field, that is 12 or more characters long.";
					message_box.Caption = "Value In First Password Field Must Be 12 Or More Characters Long";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				private void IndicateSecondPasswordFieldMustBePopulated()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please retype your password, in the second password field.";
					message_box.Caption = "Must Retype Password In Second Password Field";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}

				private void IndicateFirstAndSecondPasswordFieldValuesDoNotMatch()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "The first and second passwords you entered are not the same. " +
						"Please ensure you type the same password in the first and second password boxes.";
					message_box.Caption = "First And Second Passwords Are Not The Same";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				private void IndicatePasswordFieldMustBePopulated()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the password field.";
					message_box.Caption = "Must Enter Value In Password Field";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}

				private void IndicatePasswordFieldValueMustBeTwelveOrMoreCharactersLong()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the password field, that is 12 or more characters long.";
					message_box.Caption = "Value In Password Field Must Be 12 Or More Characters Long";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				/// <summary>
				/// Shown when AuthenticateUser reports UserNotAuthenticated for the name and old
				/// password on the change password panel.
				/// </summary>
				private void IndicatePasswordInvalid()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "The value you entered for your password is invalid. Please try again.";
					message_box.Caption = "Invalid Passord";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}
				
				private void IndicateOldPasswordFieldMustBePopulated()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the old password field.";
					message_box.Caption = "Must Enter Value In Old Password Field";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}

				private void IndicateOldPasswordFieldValueMustBeTwelveOrMoreCharactersLong()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the old password field, that is 12 or more characters long.";
					message_box.Caption = "Value In Old Password Field Must Be 12 Or More Characters Long";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				/// <summary>
				/// Shown when AuthenticateUser reports MeansNotAvailableToAuthenticateUser. The
				/// message sends the user back to the earlier screen to log in.
				/// </summary>
				private void IndicateUserHasNotYetLoggedIntoSystem()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please close this message, and click on the Back button, to go back to the previous screen, to initially enter the application. "
											+ "You may supply the password you wish to use, during that process.";
					message_box.Caption = "User Has Not Yet Logged Into System";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				private void IndicateFirstNewPasswordFieldMustBePopulated()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the first new password field.";
					message_box.Caption = "Must Enter Value In First New Password Field";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}

				private void IndicateFirstNewPasswordFieldValueMustBeTwelveOrMoreCharactersLong()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please enter a value into the first new password field, that is 12 or more characters long.";
					message_box.Caption = "Value In First New Password Field Must Be 12 Or More Characters Long";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				private void IndicateSecondNewPasswordFieldMustBePopulated()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please retype your password, in the second new password field.";
					message_box.Caption = "Must Retype Password In Second New Password Field";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;

					message_box.ShowDialog();
				}

				private void IndicateFirstAndSecondNewPasswordFieldValuesDoNotMatch()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "The first and second new passwords you entered are not the same. " +
						"Please ensure you type the same password in the first and second new password boxes.";
					message_box.Caption = "First And Second New Passwords Are Not The Same";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				/// <summary>
				/// Shown when the first new password is the same string as the old one. The
				/// comparison is exact, so a change only in letter case counts as different.
				/// </summary>
				private void IndicateNewPasswordIsSameAsOldPassword()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "The new password you submitted, is the same as your old password. " +
						"Please type in a new password that is different from your old password.";
					message_box.Caption = "New Password Same As Old Password.";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}

				/// <summary>
				/// The last step before InitialLoginToApp commits the new account. Nothing has been
				/// encrypted or created while this box is open.
				/// </summary>
				private void IndicateUserMustRememberPasswordToAccessData()
				{
					CustomMessageBox message_box = new CustomMessageBox();

					message_box.Owner = Parent.Parent;
					message_box.Message = "Please note that IT IS CRUCIAL THAT YOU REMEMBER YOUR PASSWORD, in order to access your data later on. If you are unable to remember your password, " +
											"YOU WILL NEVER BE ABLE TO ACCESS YOUR DATA AGAIN, because of the military grade encryption that has been applied to it.";
					message_box.Caption = "It Is Crucial That You Remember Your Password";
					message_box.Buttons = CustomMessageBox.MessageBoxButton.OK;
					message_box.Image = CustomMessageBox.MessageBoxImage.Warning;
					message_box.WideWindow = true;

					message_box.ShowDialog();
				}
			}
		}
	}
}
