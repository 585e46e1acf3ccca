using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using SharpAESCrypt;

namespace DC_Password_Saver
{
    public partial class MainWindow : RibbonWindow
    {
 
        /// <summary>
        /// Static, so one path is shared by all MainWindow instances.
        /// </summary>
        public static string DBPath = String.Empty;

        public class ManageLicense
        {
            /// <summary>
            /// Kept in the encoded form that BusinessLogic.StringFunctions.Decoder accepts.
            /// CheckMD5 decodes it and compares it with the hash of dna.dll, so any change must
            /// keep that round trip exact.
            /// </summary>
            public const string ShuffledMD5 = "+$44.586++$495++$8467.4++$495++$8467.4++$77.283++$77.283++$77.283++$82++$4.596++$77.283++$4.596++$22.486++$77.283++$44.586++$82++$85++$8467.4++$4.596++$4.596++$8467.4++$4.596++$0.005++$89.6686++$44.586++$3.832++$3.832++$55++$85++$77.283++$22.486++$85+";

            private MainWindow Parent;
            public string ProductKey = "YOUR-DNA-PRODUCT-KEY";

            public ManageLicense(MainWindow ParentReference)
            {
                Parent = ParentReference;
            }

            public static bool ValidatePassword(String Password)
            {
                // According to Stackoverflow.com, it's faster to use String.Contains than a Regular Expression search. See, "http://stackoverflow.com/questions/2647337/why-is-this-regex-time-exponential-on-this-input".

                int Size;
                string ValidChars = "0123456789" + "abcdefghijklmnopqrstuvwxyz" + "ABCDEFGHIJKLMNOPQRSTUVWXYZ" + "-@"; // Characters  '-' and '@' are just possibilities.
                char[] Key;

                // Null or empty input fails here, before the character loop.
                if (String.IsNullOrEmpty(Password)) return false;
                else if (Password.Length < 1 || Password.Length > 16) return false;
                else
                {
                    Size = Password.Length;

                    Key = Password.ToCharArray();

                    for (int j = 0; j < Size; j++)
                    {
                        // Any character outside ASCII letters, digits, '-' and '@' rejects the
                        // whole password. Matching is case-sensitive, but both cases are listed.
                        if (!ValidChars.Contains(Key[j].ToString())) return false;
                    }

                    return true;
                }
            }

            public bool CheckMD5()
            {
                CustomMessageBox.Selection Selection;

                string Calculated;

                // Hashes dna.dll in the directory of the running executable, not the working
                // directory. An empty result is treated as the file being absent.
                Calculated = softworkz.DNA.MD5File(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "dna.dll");

                // After the warning and optional help, execution still goes on to the comparison
                // below, whose result is returned.
                if (String.IsNullOrEmpty(Calculated))
                {
                    Selection = IndicateDNADLLFileNotFound();

                    if (Selection == CustomMessageBox.Selection.OnlineHelp) Parent.CallActivatingTheApplicationOnlineHelp();
                }

                if (Calculated != BusinessLogic.StringFunctions.Decoder(ShuffledMD5))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            private CustomMessageBox.Selection IndicateDNADLLFileNotFound()
            {
                string Message;
                CustomMessageBox Output;

                Message = "The file, dna.dll, cannot be found." +
                "\n\n" +
                "See Online Help for more information.";


                // Centered on screen and shown in the taskbar, because this can appear before the
                // main window exists.
                Output = new CustomMessageBox() { ShowInTaskbar = true, WindowStartupLocation = WindowStartupLocation.CenterScreen, Message = Message, Caption = "File Not Found", Buttons = CustomMessageBox.MessageBoxButton.OnlineHelpOK, Image = CustomMessageBox.MessageBoxImage.Warning, WideWindow = true };

                Output.ShowDialog();

                return Output.SelectionResult;
            }

            public int DNA_ProtectionOK_API()
            {
                int DNAReturnCode;

                // We won't check against effective period.
                int EffPeriod = 1;

                // We won't check against serial number. We'll use this variable to track multiple users of this application.
                int SerialNumber = 0;

                // EffPeriod and SerialNumber are passed as the fixed values set above.
                DNAReturnCode =
                softworkz.DNA.DNA_ProtectionOK(ProductKey, EffPeriod, SerialNumber);

                return DNAReturnCode;
            }

            public void RenameCDMFile()
            {
                // Rename the same file so that it cannot be decompressed. This is to stop the user from just deleting the dna.dll file and thereafter having access to this software.

                string OldName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver.cdm";
                string NewName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver - store.cdm";

                // File.Move throws if the destination already exists, so a leftover target from an
                // earlier run is deleted first. The two names here must match those in
                // RestoreCDMFileName exactly.
                if (File.Exists(OldName))
                {
                    if (File.Exists(NewName)) File.Delete(NewName);

                    // If there is an error here - possibly due to a virus protection mechanism such as Ashampoo WinOptimizer or a mechanism included in Win 7 that is similar - then the user will stay activated, unless a Windows Date/Time change is made. The Save function may have to be used to save data after a Windows Date/Time change is made, due to Phase 1 erasing data.

                    File.Move(OldName, NewName);
                }
            }

            public void RestoreCDMFileName()
            {
                string OldName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver.cdm";
                string NewName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver - store.cdm";

                // This mirrors RenameCDMFile in reverse. The original name is cleared first so the
                // move back cannot fail on an existing file.
                if (File.Exists(NewName))
                {
                    if (File.Exists(OldName)) File.Delete(OldName);

                    // If there is an error here - possibly due to a virus protection mechanism such as Ashampoo WinOptimizer or a mechanism included in Win 7 that is similar - then the user will stay activated, unless a Windows Date/Time change is made. The Save function may have to be used to save data after a Windows Date/Time change is made, due to Phase 1 erasing data.

                    File.Move(NewName, OldName);
                }
            }

            /// <summary>
            /// Same steps as RenameCDMFile, but for the ".vshost" file names, which belong to a
            /// process started under the Visual Studio hosting process.
            /// </summary>
            public void RenameCDMFileDebugMode()
            {
                // Rename the same file so that it cannot be decompressed. This is to stop the user from just deleting the dna.dll file and thereafter having access to this software.

                string OldName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver.vshost.cdm";
                string NewName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver - store.vshost.cdm";

                if (File.Exists(OldName))
                {
                    if (File.Exists(NewName)) File.Delete(NewName);

                    // If there is an error here - possibly due to a virus protection mechanism such as Ashampoo WinOptimizer or a mechanism included in Win 7 that is similar - then the user will stay activated, unless a Windows Date/Time change is made. The Save function may have to be used to save data after a Windows Date/Time change is made, due to Phase 1 erasing data.

                    File.Move(OldName, NewName);
                }
            }

            /// <summary>
            /// Reverses RenameCDMFileDebugMode. It must use the same two ".vshost" names.
            /// </summary>
            public void RestoreCDMFileNameDebugMode()
            {
                string OldName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver.vshost.cdm";
                string NewName = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)
                + "\\" + "RALNEZO Password Saver - store.vshost.cdm";

                if (File.Exists(NewName))
                {
                    if (File.Exists(OldName)) File.Delete(OldName);

                    // If there is an error here - possibly due to a virus protection mechanism such as Ashampoo WinOptimizer or a mechanism included in Win 7 that is similar - then the user will stay activated, unless a Windows Date/Time change is made. The Save function may have to be used to save data after a Windows Date/Time change is made, due to Phase 1 erasing data.

                    File.Move(NewName, OldName);
                }
            }

            public int DNA_ProtectionOK_SOURCE(bool CenterDialogBoxesWithRespectToMainWindow)
            {
                string DNAActivationCode = "";
                string OldPassword = "";
                string NewPassword = "";
                string Email = "";

                int DNAReturnCode;

                CustomMessageBox.Selection Selection;

                // Set only when the dialogs are owned by the main window and the rename has run.
                // Every cancel or failure path below checks it, so the rename is undone only if it
                // actually happened.
                bool boolRenameCDMFile = false;

                Phase1ActivationDialog P1Dialog = new Phase1ActivationDialog();

                // With the main window as owner the dialog centers on it and stays out of the
                // taskbar. Otherwise it centers on screen and gets its own taskbar entry, since
                // there is no owner to reach it through.
                if (CenterDialogBoxesWithRespectToMainWindow)
                {
                    P1Dialog.Owner = Parent;
                    P1Dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    P1Dialog.ShowInTaskbar = false;
                }
                else
                {
                    P1Dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    P1Dialog.ShowInTaskbar = true;
                }

                // The same ProductKey is passed to every DNA call and dialog in this class.
                P1Dialog.DNAProductKey = ProductKey;


                // Show the dialog box for the first time.
                P1Dialog.ShowDialog();

                // If the user clicked OK in the dialog box, the result will have been set to "True", OTHERWISE, IF THE USER CLICKED CANCEL, THEN SUBSEQUENT STATEMENTS QUERYING "Phase1ActivationDialog.DNAActivationCode" WILL HAVE BEEN CLEARED. THIS MUST BE AVOIDED, SINCE IT IS VALID CODE (contrary to the suggestions in the DNA PDF).
                try
                {
                    // Note: Sometimes, after the user clicks "Cancel", the system throws an exception that they The Variable 'Nullable<bool>' is of Type 'System.Nullable<bool>'. See, http://stackoverflow.com/questions/9569168/the-variable-nullablebool-is-of-type-systemnullablebool. Hence, the "try".

                    if (P1Dialog.DialogResult == true)
                    {
                        // The activation code is read only when OK was clicked. If the result
                        // check throws, the code stays empty and the query below runs with it.
                        DNAActivationCode = P1Dialog.DNAActivationCode;

                        if (CenterDialogBoxesWithRespectToMainWindow)
                        {
                            // The user clicked "OK" and, as such, will either get through the Phase 1 screen, or will be denied. In neither case would the examining of the installation directory establish something for malicious intent. As such, we are renaming the CDM file name to prevent the user from Deleting the dna.dll file from this directory and thereafter they would have access to the program.

                            RenameCDMFile();

                            // Since the Center Dialog Boxes With Respect to the Main Window was set, this indicates that the Main Window was used. As such, we must avoid displaying the Main Window until we have processed the subsequent Phase 1 or Phase 2 Activation screens.
                            boolRenameCDMFile = true;
                        }
                    }
                    else
                    {
                        // 98 is this method's own code for a cancelled dialog and is never
                        // produced by a DNA call here. Callers must keep it distinct from the DNA
                        // return codes.
                        return 98;
                    }
                }
                catch
                {

                }


                // A query result of 9 routes to the reactivation dialog. Every other value,
                // including errors, falls through to the Phase 2 dialog and a fresh activation.
                DNAReturnCode = softworkz.DNA.DNA_Query(ProductKey, DNAActivationCode);

                if (DNAReturnCode == 9)
                {
                    ReactivationDialog RA_Dialog = new ReactivationDialog();

                    if (CenterDialogBoxesWithRespectToMainWindow)
                    {
                        RA_Dialog.Owner = Parent;
                        RA_Dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        RA_Dialog.ShowInTaskbar = false;
                    }
                    else
                    {
                        RA_Dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        RA_Dialog.ShowInTaskbar = true;
                    }


                    // The reactivation dialog needs both the code entered in Phase 1 and the
                    // product key.
                    RA_Dialog.DNAActivationCode = DNAActivationCode;
                    RA_Dialog.DNAProductKey = ProductKey;

                    RA_Dialog.ShowDialog();

                    // NOTE: Sometimes, after the user clicks "Cancel", the system throws an exception that they The Variable 'Nullable<bool>' is of Type 'System.Nullable<bool>'. See, http://stackoverflow.com/questions/9569168/the-variable-nullablebool-is-of-type-systemnullablebool. Hence, the "try".
                    try
                    {
                        if (RA_Dialog.DialogResult == true)
                        {
                            OldPassword = RA_Dialog.OldPassword;
                            NewPassword = RA_Dialog.NewPassword;

                            // On the reactivation path the returned code comes from the dialog's
                            // ErrorCode, not from DNA_Query. The query's 9 is overwritten here
                            // when the user clicks OK.
                            DNAReturnCode = RA_Dialog.ErrorCode;
                        }
                        else
                        {
                            if (boolRenameCDMFile)
                            {
                                // The user clicked "Cancel"

                                // Undo the last file name change
                                RestoreCDMFileName();
                            }

                            return 98;
                        }
                    }
                    catch
                    {
                    }

                }
                else
                {
                    Phase2ActivationDialog P2_Dialog = new Phase2ActivationDialog();

                    if (CenterDialogBoxesWithRespectToMainWindow)
                    {
                        P2_Dialog.Owner = Parent;
                        P2_Dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        P2_Dialog.ShowInTaskbar = false;
                    }
                    else
                    {
                        P2_Dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        P2_Dialog.ShowInTaskbar = true;
                    }

                    P2_Dialog.ShowDialog();

                    // NOTE: Sometimes, after the user clicks "Cancel", the system throws an exception that they The Variable 'Nullable<bool>' is of Type 'System.Nullable<bool>'. See, http://stackoverflow.com/questions/9569168/the-variable-nullablebool-is-of-type-systemnullablebool. Hence, the "try".
                    try
                    {
                        if (P2_Dialog.DialogResult == true)
                        {
                            // The password and e-mail entered here are the values sent to
                            // DNA_Activate below.
                            NewPassword = P2_Dialog.Password;
                            Email = P2_Dialog.Email;
                        }
                        else
                        {
                            if (boolRenameCDMFile)
                            {
                                // The user clicked "Cancel"

                                // Undo the last file name change
                                RestoreCDMFileName();
                            }

                            return 98;
                        }
                    }
                    catch
                    {
                    }


                    // Activate the product.
                    DNAReturnCode = softworkz.DNA.DNA_Activate(ProductKey, DNAActivationCode, NewPassword, Email);

                    // Only these outcomes of DNA_Activate raise a message. A 1 shows the
                    // connection message without undoing the rename. Values above 1 show the
                    // failure message and undo it. Zero or negative values pass through silently.
                    if (DNAReturnCode == 1)
                    {
                        Selection = IndicateNoConnectionToTheInternet();

                        if (Selection == CustomMessageBox.Selection.OnlineHelp) Parent.CallActivatingTheApplicationOnlineHelp();
                    }
                    else if (DNAReturnCode > 0)
                    {
                        Selection = IndicateOperationFailed();

                        if (Selection == CustomMessageBox.Selection.OnlineHelp) Parent.CallActivatingTheApplicationOnlineHelp();

                        if (boolRenameCDMFile)
                        {
                            // The product activation failed.

                            // Undo the last file name change
                            RestoreCDMFileName();
                        }
                    }
                }

                return DNAReturnCode;
            }

            private CustomMessageBox.Selection IndicateOperationFailed()
            {
                string Message;
                CustomMessageBox Output;

                Message = "Your attempt at activating the RALNEZO Password And Encrypted Data Manager, was not successful. The likely cause of the failure was an invalid Activation code that was entered. Please try again, and ensure that you enter a valid activation code." +
                    "\n\n" +
                    "See Online Help for more information.";


                Output = new CustomMessageBox() { ShowInTaskbar = true, WindowStartupLocation = WindowStartupLocation.CenterScreen, Message = Message, Caption = "Enter Valid Activation Code", Buttons = CustomMessageBox.MessageBoxButton.OnlineHelpOK, Image = CustomMessageBox.MessageBoxImage.Warning, WideWindow = true };

                Output.ShowDialog();

                return Output.SelectionResult;
            }

            private CustomMessageBox.Selection IndicateNoConnectionToTheInternet()
            {
                string Message;
                CustomMessageBox Output;

                Message = "Your Internet connection is not working, or there is a personal firewall (e.g. Norton Internet Security, Zone Alarm), or a router, or a proxy server, blocking the access to the application's activation Server." +
                    "\n\n" +
                    "See Online Help for more information.";


                Output = new CustomMessageBox() { ShowInTaskbar = true, WindowStartupLocation = WindowStartupLocation.CenterScreen, Message = Message, Caption = "Internet Connection Not Working", Buttons = CustomMessageBox.MessageBoxButton.OnlineHelpOK, Image = CustomMessageBox.MessageBoxImage.Warning, WideWindow = true };

                Output.ShowDialog();

                return Output.SelectionResult;
            }

            public int AutoActivateApplication()
            {
                // A return of 1 is treated as a connection failure and shows the connection
                // message. The value is returned unchanged in every case.
                int EvalPeriodInDays = softworkz.DNA.DNA_EvaluateNow(ProductKey);

                if (EvalPeriodInDays == 1)
                {
                    CustomMessageBox.Selection Selection = IndicateNoConnectionToTheInternet();

                    if (Selection == CustomMessageBox.Selection.OnlineHelp) Parent.CallActivatingTheApplicationOnlineHelp();
                }

                return EvalPeriodInDays;
            }

            private CustomMessageBox.Selection IndicateAutoActivateOperationFailed()
            {
                string Message;
                CustomMessageBox Output;

                Message = "An error occurred trying to auto-activate this application." +
                    "\n\n" +
                    "See Online Help for more information.";


                Output = new CustomMessageBox() { ShowInTaskbar = true, WindowStartupLocation = WindowStartupLocation.CenterScreen, Message = Message, Caption = "Error Occurred Trying Auto-Activate Application", Buttons = CustomMessageBox.MessageBoxButton.OnlineHelpOK, Image = CustomMessageBox.MessageBoxImage.Warning, WideWindow = true };

                Output.ShowDialog();

                return Output.SelectionResult;
            }


        }
        //END OF ManageLicense

        public class ClockService
        {
            public MainWindow Parent;
            public System.Windows.Controls.TextBlock ControlToUpdateWithCurrentTime;
            public System.Windows.Controls.TextBlock ControlToUpdateWithCurrentDate;

            DateTime CurrentTime;

            DispatcherTimer Timer = new DispatcherTimer();

            // This is being declared as public due to the fact that using the dop-down 'risk of data loss' timer window, if the user chooses not to save, this
            // gets set to "true" to prevent the system from auto-saving at that same instant that the user doesn't want.
            public Boolean DisableAutoSave = false;

            public ClockService(MainWindow ParentReference)
            {
                // The handler is attached before Start so the first one-second tick already
                // updates the controls.
                Timer.Tick += new EventHandler(Timer_Tick);

                // Based on http://stackoverflow.com/questions/2156601/c-sharp-equivalent-of-timespan-timespan-tryparse-in-net-2-0/2156622#2156622 
                // it seems like thist Microsot-based code doesn't work at times (referring to TimeSpan.TryParse, which is equivalent in this case to our TimeSpan construct).
                // As such, as a workaround, we'll go with the abovesource for a workaround where we'll use the TimeSpan constructor instead.
                // There are reports of this problem in other stackoverflow.com source code, where there was no solution? See, http://stackoverflow.com/questions/185458/what-is-the-correct-format-to-use-for-timespan-tryparse-to-convert-a-timespan
                Timer.Interval = new TimeSpan(0, 0, 1);

                //Start the timer
                Timer.Start();

                Parent = ParentReference;
            }

            private void Timer_Tick(object sender, EventArgs e)
            {
                CurrentTime = DateTime.Now;

                // Controls left null are skipped, so the timer runs with nothing to update while
                // the hide screen is closed. "D" is the long date pattern and "T" the long time
                // pattern of the current culture.
                if (ControlToUpdateWithCurrentDate != null) ControlToUpdateWithCurrentDate.Text = string.Format("{0:D}", CurrentTime);

                if (ControlToUpdateWithCurrentTime != null) ControlToUpdateWithCurrentTime.Text = string.Format("{0:T}", CurrentTime);
            }
        }


        public class DemonstrationService
        {
            public MainWindow Parent;

            public DemonstrationService(MainWindow ParentReference)
            {
                Parent = ParentReference;
            }

            public bool DetermineIfApplicationHasExpired()
            {
                bool HasExpired;
                DateTime CurrentDate;
                DateTime ExpirationDate;

                HasExpired = false;

                CurrentDate = DateTime.Now;

                // 1 Dec 2015
                ExpirationDate = new DateTime(2015, 12, 1);

                // Strictly greater: any moment after midnight at the start of the expiration day
                // counts as expired.
                if (CurrentDate > ExpirationDate)
                {
                    IndicateApplicationHasExpired();
                    HasExpired = true;
                }

                return HasExpired;
            }

            private void IndicateApplicationHasExpired()
            {
                string Message;
                CustomMessageBox Output;

                Message = "I'm sorry, but this demonstration version of the RALNEZO Password And Encrypted Data Manager has expired." +
                    "\n\n" +
                    "Please contact Sample Software, Inc. at \'support@vendor.example\', if you have any questions.";


                // No startup location or taskbar setting is given here, unlike the license
                // messages, so the window's defaults apply.
                Output = new CustomMessageBox() { Message = Message, Caption = "Demonstration Version Of Application Has Expired", Buttons = CustomMessageBox.MessageBoxButton.OK, Image = CustomMessageBox.MessageBoxImage.Warning, WideWindow = true };

                Output.ShowDialog();

            }

        }

        public class CanvasControlsService
        {
            public MainWindow Parent;

            public MainWindow.ResizeTextBoxControlsService PasswordsTextBoxes;
            public MainWindow.ResizeTextBoxControlsService CreditCardsTextBoxes;
            public MainWindow.ResizeTextBoxControlsService BanksTextBoxes;
            public MainWindow.ResizeTextBoxControlsService GeneralNotesTextBoxes;

            public CanvasControlsService(MainWindow ParentReference)
            {
                Parent = ParentReference;
            }

            public void AutoAdjustWidthOfTextBoxes(double WidthOfApplicationWindow)
            {
                // Passed down so each set subtracts the 20-unit scrollbar width only when the
                // scrollbar is actually shown.
                bool VerticalScrollbarPresent = true;

                // The MainVertical_scrollbar is positioned only on the Passwords, Credit Cards, Banks, General Notes, and User Accounts screens.

                // Therefore, this code calls the various AutoAdjust... methods, only when the visibility of the item is visible.

                if (Parent.MainVertical_scrollbar.Visibility == Visibility.Collapsed) VerticalScrollbarPresent = false;

                // Only these four screens resize their text boxes; any other screen leaves widths
                // untouched. The matching service field must be assigned before its screen can be
                // shown, or this call fails on null.
                if (Parent.DataBeingDisplayed == DisplayableData.Passwords) PasswordsTextBoxes.AutoAdjustWidthOfTextBoxes(WidthOfApplicationWindow, VerticalScrollbarPresent);
                else if (Parent.DataBeingDisplayed == DisplayableData.CreditCards) CreditCardsTextBoxes.AutoAdjustWidthOfTextBoxes(WidthOfApplicationWindow, VerticalScrollbarPresent);
                else if (Parent.DataBeingDisplayed == DisplayableData.Banks) BanksTextBoxes.AutoAdjustWidthOfTextBoxes(WidthOfApplicationWindow, VerticalScrollbarPresent);
                else if (Parent.DataBeingDisplayed == DisplayableData.GeneralNotes) GeneralNotesTextBoxes.AutoAdjustWidthOfTextBoxes(WidthOfApplicationWindow, VerticalScrollbarPresent);
            }

        }

        /// <summary>
        /// A collection of TextBox-Control Sets
        /// </summary>
        public class ResizeTextBoxControlsService : List<ResizeTextBoxControlsService.TextBoxControlSet>
        {
            public void AutoAdjustWidthOfTextBoxes(double WidthOfApplicationWindow, bool VerticalScrollBarPresent)
            {
                foreach (TextBoxControlSet EachItem in this)
                {
                    EachItem.AutoAdjustWidthOfTextBoxes(WidthOfApplicationWindow, VerticalScrollBarPresent);

                }
            }

            /// <summary>
            /// The constructor adds the first control set. Further sets can be added through the
            /// inherited List methods.
            /// </summary>
            public ResizeTextBoxControlsService(TextBoxControlSet TextBoxControls)
            {
                this.Add(TextBoxControls);
            }


            /// <summary>
            /// A set of TextBox-Control descriptors
            /// </summary>
            public class TextBoxControlSet : List<TextBox>
            {

                //This is for tuning the positioning of textboxes across the whole screen.
                public const double CanvasLeftPosition = 187;

                // This is the "space" adjustment
                public const double SpaceAdjustment = 7;

                // This is... stated as the vertical scrollbar width
                public const double VerticalScrollBarWidth = 20;

                // This is where the left edge of the textboxes intentionally should begin.
                public const double TextBoxesLeftPosition = 224;

                public double WidthOfTextBoxes;

                public double MinimumWidthOfTextBoxes;

                public void AutoAdjustWidthOfTextBoxes(double WidthOfApplicationWindow, bool VerticalScrollBarPresent)
                {
                    double MaximumWidth;

                    // The 7 is for tuning.
                    MaximumWidth = WidthOfApplicationWindow - TextBoxControlSet.CanvasLeftPosition - TextBoxControlSet.TextBoxesLeftPosition - SpaceAdjustment;

                    // The scrollbar width is only taken off when the caller reports it visible.
                    if (VerticalScrollBarPresent) MaximumWidth = MaximumWidth - TextBoxControlSet.VerticalScrollBarWidth;


                    // We need to constantly check the "Width" of the control as we go through the shrinkage process, because if we had just shrunk the first control in the set from say, 2000 to 1900, then if we exited the TextBoxControlSet loop at that point, the next re-entry into the loop would not fire and no adjustments would be made.


                    // Determine maximum width of textboxes and adjust them as necessary. Remember to account for the vertical scrollbar.

                    if (MaximumWidth >= WidthOfTextBoxes)
                    {
                        if (this[0].Width != WidthOfTextBoxes)
                        {
                            // It's possible that the user had the main window set larger and then sized it down either by via maximizing it and then restoring it down, using <Ctrl> <F5>, or by manually sizing it down.

                            foreach (TextBox EachTextBoxControl in this)
                            {
                                EachTextBoxControl.Width = WidthOfTextBoxes;
                            }
                        }
                    }
                    else
                    {
                        // At or below the minimum, widths are left exactly as they were rather
                        // than clamped, so the boxes stop shrinking at the last width above the
                        // minimum.
                        if (MaximumWidth <= MinimumWidthOfTextBoxes) return;


                        // Seems we are working in the "resizing smaller" mode.

                        foreach (TextBox EachTextBoxControl in this)
                        {
                            EachTextBoxControl.Width = MaximumWidth;
                        }
                    }



                }

            }

        }


        public class AppNavigatorAuxillaryService
        {
            public MainWindow Parent;

            public AppNavigatorAuxillaryService(MainWindow ParentReference)
            {
                Parent = ParentReference;
            }

            public void DeselectAppNavigatorNodePreviouslySelectedByUser()
            {
                DeSelectAllNodes();
            }

            private void DeSelectAllNodes()
            {
                Parent.AppNavigatorNodes.IntroNode.IsSelected = false;
                Parent.AppNavigatorNodes.DataNode.IsSelected = false;
                Parent.AppNavigatorNodes.PasswordsNode.IsSelected = false;
                Parent.AppNavigatorNodes.CreditCardsNode.IsSelected = false;
                Parent.AppNavigatorNodes.BanksNode.IsSelected = false;
                Parent.AppNavigatorNodes.GeneralNotesNode.IsSelected = false;
                Parent.AppNavigatorNodes.GeneralNode.IsSelected = false;
                Parent.AppNavigatorNodes.UserAccountsNode.IsSelected = false;
            }

            public enum AppNavigatorTreeViewNodeValues { IntroNode, DataNode, PasswordsNode, CreditCardsNode, BanksNode, GeneralNotesNode, GeneralNode, UserAccountsNode };

        }

        public class HideDataService
        {
            public MainWindow Parent;

            private bool show_hide_data_screen = false;

            public Size PreviousWindowSize;

            public HideDataService(MainWindow ParentReference)
            {
                Parent = ParentReference;

                // An empty Size until the hide screen is first shown.
                PreviousWindowSize = new Size();

                // Initialization of visibility level.
                Parent.HideDataScreen_stackpanel.Visibility = System.Windows.Visibility.Collapsed;
                Parent.HideDataScreen_stackpanel.IsEnabled = false;
            }

            public bool ShowScreen
            {
                get { return show_hide_data_screen; }

                set
                {
                    // The setter does not skip repeated values. Setting true twice would capture
                    // the fixed 465 x 998 size as the size to restore, so callers should alternate
                    // true and false.
                    show_hide_data_screen = value;

                    if (show_hide_data_screen == false)
                    {
                        Parent.HideDataScreen_stackpanel.Visibility = System.Windows.Visibility.Collapsed;
                        Parent.HideDataScreen_stackpanel.IsEnabled = false;

                        Parent.App_ribbon.Visibility = System.Windows.Visibility.Visible;

                        Parent.Main_window.ResizeMode = System.Windows.ResizeMode.CanResize;

                        Parent.MainVertical_scrollbar.Visibility = Visibility.Visible;

                        Parent.Main_dockpanel.Visibility = Visibility.Visible;

                        Parent.AppNavigator_treeview.IsEnabled = true;

                        Parent.Passwords_canvas.IsEnabled = true;
                        Parent.UserAccounts_canvas.IsEnabled = true;

                        // Restores the size saved when the screen was last shown. Before that,
                        // PreviousWindowSize holds the default Size.
                        Parent.Main_window.Height = PreviousWindowSize.Height;
                        Parent.Main_window.Width = PreviousWindowSize.Width;

                        // If the user account data screen had been up, during the "hiding", this will have set the vertical scrollbar to "Visibility.Collapsed". As such, we need to re-set the vertical scrollbar visibility to "Visibility.Collapsed" for the User-Accounts Screen, since it will be the only screen able to be displayed at this time.
                        if (Parent.DataBeingDisplayed == DisplayableData.UserAccounts) Parent.MainVertical_scrollbar.Visibility = Visibility.Collapsed; 

                        // Cancel the passing of the CurrentTime, and current date display, to the Clock engine.
                        Parent.Clock.ControlToUpdateWithCurrentTime = null;
                        Parent.Clock.ControlToUpdateWithCurrentDate = null;
                    }
                    else if (show_hide_data_screen == true)
                    {
                        Parent.HideDataScreen_stackpanel.Visibility = System.Windows.Visibility.Visible;
                        Parent.HideDataScreen_stackpanel.IsEnabled = true;


                        // Initialize data.

                        Parent.HideDataScreen_UserName_textblock.Text = Parent.DataManager.CurrentUser.UserName;

                        BusinessLogic.UserAccountInfo UserRecord;
                        // Looks up the account by the current user's name. The record must exist
                        // for GetRoles to be called on it.
                        UserRecord = Parent.UserAccounts.Records.GetRecord(Parent.DataManager.CurrentUser.UserName);

                        Parent.HideDataScreen_Roles_textblock.Text = UserRecord.GetRoles(false);

                        Parent.HideDataScreen_NumberOfPasswordRecords_textblock.Text = Parent.Passwords.Records.Count.ToString();

                        Parent.HideDataScreen_NumberOfCreditCardRecords_textblock.Text = Parent.CreditCards.Records.Count.ToString();

                        Parent.HideDataScreen_NumberOfBankRecords_textblock.Text = Parent.Banks.Records.Count.ToString();

                        Parent.HideDataScreen_NumberOfGeneralNoteRecords_textblock.Text = Parent.GeneralNotes.Records.Count.ToString();


                        // Hide various items.


                        Parent.App_ribbon.Visibility = System.Windows.Visibility.Collapsed;

                        // Captured before the fixed hide-screen size is applied, so hiding the
                        // screen later restores the user's own size.
                        PreviousWindowSize.Height = Parent.Main_window.Height;
                        PreviousWindowSize.Width = Parent.Main_window.Width;


                        Parent.Main_window.Height = 465;
                        Parent.Main_window.Width = 998;

                        // Forced to Normal so the fixed Height and Width take effect even if the
                        // window was maximized.
                        Parent.WindowState = WindowState.Normal;

                        Parent.Main_window.ResizeMode = System.Windows.ResizeMode.NoResize;

                        Parent.MainVertical_scrollbar.Visibility = Visibility.Collapsed; ;

                        Parent.Main_dockpanel.Visibility = Visibility.Collapsed;

                        Parent.AppNavigator_treeview.IsEnabled = false;

                        Parent.Passwords_canvas.IsEnabled = false;
                        Parent.UserAccounts_canvas.IsEnabled = false;

                        // From now on the clock writes its time and date into the hide screen on
                        // each one-second tick. The false branch sets both back to null to stop
                        // that.
                        Parent.Clock.ControlToUpdateWithCurrentTime = Parent.HideDataScreen_CurrentTime_textblock;
                        Parent.Clock.ControlToUpdateWithCurrentDate = Parent.HideDataScreen_CurrentDate_textblock;
                    }

                }
            }

        }

        public class ShowButtonSettingService
        {
            public RibbonToggleButton ToggleButton;

            /// <summary>
            /// Records the user's chosen state so RestoreButtonSetting can put it back after code
            /// has changed the button.
            /// </summary>
            public bool ButtonDepressed = false;
            public bool CheckUncheckCommandInitiatedByCode = false;

            public void RestoreButtonSetting()
            {
                // The flag is raised around the IsChecked change so the Checked/Unchecked handlers
                // can tell code-driven changes from user clicks. It must be set before and cleared
                // after, in this order.
                CheckUncheckCommandInitiatedByCode = true;

                // Reapplies the remembered state without changing ButtonDepressed.
                if (ButtonDepressed == true) ToggleButton.IsChecked = true;
                else ToggleButton.IsChecked = false;

                CheckUncheckCommandInitiatedByCode = false;
            }

            public void ResetButton()
            {
                // Unlike RestoreButtonSetting, this also clears the remembered state.
                ButtonDepressed = false;

                CheckUncheckCommandInitiatedByCode = true;
                ToggleButton.IsChecked = false;
                CheckUncheckCommandInitiatedByCode = false;
            }

            public ShowButtonSettingService(RibbonToggleButton ToggleButtonReference)
            {
                ToggleButton = ToggleButtonReference;
            }
        }

        public class ManageStatusBar
        {
            public enum InteractionValues { Browse, Edit };
            public enum DataSavingValues { SavePending, Saving, NotSaving }; 
            public enum DataSyncValues { Synchronizing, SyncHasEnded, NoSyncTakingPlace };

            public MainWindow Parent;

            private InteractionValues interaction_mode;
            private DataSavingValues data_saving_mode;
            private DataSyncValues data_sync_mode;

            private bool interaction_mode_elements_visible;
            private bool data_saving_mode_elements_visible;
            private bool data_sync_mode_elements_visible;

            public DispatcherTimer Timer;

            public void ConfigureTimer()
            {
                // Each call adds another Tick handler. The constructor calls it once, and Timer
                // must already be created.
                Timer.Tick += new EventHandler(Timer_Tick);

                // Based on http://stackoverflow.com/questions/2156601/c-sharp-equivalent-of-timespan-timespan-tryparse-in-net-2-0/2156622#2156622 
                // it seems like thist Microsot-based code doesn't work at times (referring to TimeSpan.TryParse, which is equivalent in this case to our TimeSpan construct).
                // As such, as a workaround, we'll go with the abovesource for a workaround where we'll use the TimeSpan constructor instead.
                // There are reports of this problem in other stackoverflow.com source code, where there was no solution? See, http://stackoverflow.com/questions/185458/what-is-the-correct-format-to-use-for-timespan-tryparse-to-convert-a-timespan
                Timer.Interval = new TimeSpan(0, 0, 5);
            }

            /// <summary>
            /// One-shot use: the first tick after SyncHasEnded hides the sync elements and stops
            /// the timer, so the message stays for about 5 seconds.
            /// </summary>
            private void Timer_Tick(object sender, EventArgs e)
            {
                DataSyncModeElementsVisible = false;

                Timer.Stop();
            }

            public ManageStatusBar(MainWindow PARENT)
            {
                Parent = PARENT;

                // Initialize controls.

                DataSavingModeElementsVisible = false;
                InteractionModeElementsVisible = true;
                Parent.StatusBar_Mode_textblock.Text = "Mode:";

                // Created after the visibility setters above, which do not touch Timer.
                // ConfigureTimer needs it to exist.
                Timer = new DispatcherTimer();
                ConfigureTimer();
            }


            public InteractionValues InteractionMode
            {
                get { return interaction_mode; }
                set 
                {
                    interaction_mode = value;

                    BitmapImage bitmap;

                    if (interaction_mode == InteractionValues.Browse)
                    {
                        Parent.StatusBar_Mode_Value_textblock.Text = "Browse";

                        bitmap = new BitmapImage(new Uri("Images/Reading_Mode_Icon10a1.png", UriKind.Relative));
                    }
                    else
                    {
                        Parent.StatusBar_Mode_Value_textblock.Text = "Edit";

                        bitmap = new BitmapImage(new Uri("Images/Edit_Mode_Icon5a1.png", UriKind.Relative));
                    }

                    Parent.StatusBar_Mode_Icon_image.Source = bitmap;
                
                }
            }



            public DataSavingValues DataSavingMode
            {
                get { return data_saving_mode; }
                set 
                {
                    // Starts null so the NotSaving branch leaves no icon.
                    BitmapImage bitmap = null;
                    data_saving_mode = value;

                    if (data_saving_mode == DataSavingValues.SavePending)
                    {
                        DataSavingModeElementsVisible = true;

                        Parent.StatusBar_DataValue_textblock.Text = "Save Pending";

                        bitmap = new BitmapImage(new Uri("Images/Pending_Icon35B1.png", UriKind.Relative));
                        

                    }
                    else if (data_saving_mode == DataSavingValues.Saving)
                    {
                        DataSavingModeElementsVisible = true;

                        Parent.StatusBar_DataValue_textblock.Text = "Saving";

                        bitmap = new BitmapImage(new Uri("Images/Save_Icon3a.png", UriKind.Relative));

                    }
                    else if (data_saving_mode == DataSavingValues.NotSaving)
                    {
                        DataSavingModeElementsVisible = false;
                    }

                    // For NotSaving, bitmap stays null, so the icon source is cleared.
                    Parent.StatusBar_Data_Icon_image.Source = bitmap;
                
                }
            }

            public DataSyncValues DataSyncMode
            {
                get { return data_sync_mode; }
                set 
                { 
                    data_sync_mode = value;

                    if (data_sync_mode == DataSyncValues.Synchronizing)
                    {
                        DataSyncModeElementsVisible = true;
                    }
                    else if (data_sync_mode == DataSyncValues.SyncHasEnded)
                    {
                        DataSyncModeElementsVisible = true;

                        // Starts the 5-second countdown after which Timer_Tick hides the sync
                        // elements.
                        Timer.Start();
                    }
                    else if (data_sync_mode == DataSyncValues.NoSyncTakingPlace)
                    {
                        // Stopped first so a pending tick from an earlier SyncHasEnded cannot hide
                        // elements afterwards.
                        Timer.Stop();

                        DataSyncModeElementsVisible = false;
                    }
                
                }
            }

            public bool InteractionModeElementsVisible
            {
                get { return interaction_mode_elements_visible; }
                set
                {
                    interaction_mode_elements_visible = value;

                    // The first label's current visibility decides whether to act, so all three
                    // elements switch together and repeated values do nothing.
                    if (interaction_mode_elements_visible == true && Parent.StatusBar_Mode_textblock.Visibility == System.Windows.Visibility.Collapsed)
                    {
                        Parent.StatusBar_Mode_textblock.Visibility = Visibility.Visible;
                        Parent.StatusBar_Mode_Value_textblock.Visibility = Visibility.Visible;
                        Parent.StatusBar_Mode_Icon_image.Visibility = Visibility.Visible;
                    }
                    else if (interaction_mode_elements_visible == false && Parent.StatusBar_Mode_textblock.Visibility == System.Windows.Visibility.Visible)
                    {
                        Parent.StatusBar_Mode_textblock.Visibility = Visibility.Collapsed;
                        Parent.StatusBar_Mode_Value_textblock.Visibility = Visibility.Collapsed;
                        Parent.StatusBar_Mode_Icon_image.Visibility = Visibility.Collapsed;
                
                    }
                
                }
            }

            public bool DataSavingModeElementsVisible
            {
                get { return data_saving_mode_elements_visible; }
                set
                {
                    data_saving_mode_elements_visible = value;

                    // Same rule as InteractionModeElementsVisible: the first text block's
                    // visibility gates the switch for all three elements.
                    if (data_saving_mode_elements_visible == true && Parent.StatusBar_Data_textblock.Visibility == System.Windows.Visibility.Collapsed)
                    {
                        Parent.StatusBar_Data_textblock.Visibility = Visibility.Visible;
                        Parent.StatusBar_DataValue_textblock.Visibility = Visibility.Visible;
                        Parent.StatusBar_Data_Icon_image.Visibility = Visibility.Visible;
                    }
                    else if (data_saving_mode_elements_visible == false && Parent.StatusBar_Data_textblock.Visibility == System.Windows.Visibility.Visible)
                    {
                        Parent.StatusBar_Data_textblock.Visibility = Visibility.Collapsed;
                        Parent.StatusBar_DataValue_textblock.Visibility = Visibility.Collapsed;
                        Parent.StatusBar_Data_Icon_image.Visibility = Visibility.Collapsed;
                
                    }
                
                }
            }
            public bool DataSyncModeElementsVisible
            {
                get { return data_sync_mode_elements_visible; }
                set
                {
                    data_sync_mode_elements_visible = value;

                    // Same rule, keyed on the synchronizing text block, for the two sync elements.
                    if (data_sync_mode_elements_visible == true && Parent.StatusBar_Synchronizing_textblock.Visibility == System.Windows.Visibility.Collapsed)
                    {
                        Parent.StatusBar_Synchronizing_textblock.Visibility = Visibility.Visible;
                        Parent.StatusBar_Synchronizing_Icon_image.Visibility = Visibility.Visible;
                    }
                    else if (data_sync_mode_elements_visible == false && Parent.StatusBar_Synchronizing_textblock.Visibility == System.Windows.Visibility.Visible)
                    {
                        Parent.StatusBar_Synchronizing_textblock.Visibility = Visibility.Collapsed;
                        Parent.StatusBar_Synchronizing_Icon_image.Visibility = Visibility.Collapsed;

                    }

                }
            }

        }

        // END OF 'ManageStatusBar' CLASS


        public partial class ConcealedTextTextBox
        {
            const string BulletCharacter = "●";

            public TextBox TextBoxControl;
            /// <summary>
            /// Null until ActualText is first assigned.
            /// </summary>
            String actual_text;
            /// <summary>
            /// Starts hidden, so text assigned before HideTextValue is changed is shown concealed.
            /// </summary>
            bool hide_text_value = true;

            public bool HideTextValue
            {
                get { return hide_text_value; }

                set
                {
                    // Returns early on an unchanged value so the control is not rewritten
                    // needlessly.
                    if (hide_text_value == value) return;

                    hide_text_value = value;

                    // false means "do not use regular text", so hidden text is written into the
                    // control.
                    if (HideTextValue == true) PopulateControl(false);
                    else PopulateControl(true);
                }
            }

            public bool MultilineTextBox = false;

            public ConcealedTextTextBox(TextBox TextBoxControlReference, bool MultilineTextboxReference)
            {
                TextBoxControl = TextBoxControlReference;
                MultilineTextBox = MultilineTextboxReference;
            }

            public String ActualText
            {
                get { return actual_text; }

                set
                {
                    actual_text = value;

                    // Every assignment refreshes the control in the current mode, so the TextBox
                    // never shows a value other than ActualText or its hidden form.
                    if (HideTextValue == true) PopulateControl(false);
                    else PopulateControl(true);
                }
            }

            private void PopulateControl(bool UseRegularText)
            {
                if (UseRegularText == true)
                {
                    TextBoxControl.Text = actual_text;
                }
                else PopulateControlWithHiddenText();
            }

        }
    }
}
