/*
 * Offers a developer window for running the call, connected and disconnected helper programs by
 * hand against phone numbers the user types in. The numbers live only in the in-memory numbers
 * list. After each add or delete, resetCBO copies the list into both combo boxes, so the call box
 * and the delete box show the same entries. Each action button goes through performPhoneAction,
 * which runs the matching helper executable, waits for it to finish and shows its exit code in
 * lblResponse. Closing this window also closes the main window, which MainWindow hides when it
 * opens this one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Einstellungen
{
    /// <summary>
    /// Interaktionslogik für Dev_Mode.xaml
    /// </summary>
    public partial class Dev_Mode : Window
    {

        /// <summary>
        /// Source of truth for both combo boxes; it holds no duplicates because btn_ADD_Click
        /// checks Contains before adding.
        /// </summary>
        private List<String> numbers = new List<string>();

        public Dev_Mode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MainWindow is hidden rather than closed while this window is open, so closing it here
        /// keeps a hidden window from staying behind once this one is gone.
        /// </summary>
        private void Window_Closing(object sender, EventArgs e)
        {
            App.Current.MainWindow.Close();
        }

        /// <summary>
        /// Builds the helper path from the enum name, e.g. CONNECTED gives getPath() +
        /// \files\CONNECTED.exe, and passes the selected number twice as the two arguments. It then
        /// blocks the UI thread in WaitForExit until the helper returns its exit code.
        /// </summary>
        private void performPhoneAction(Util.Type type)
        {

            // With nothing selected there is no number to pass, so no process is started and the
            // label keeps its previous text.
            if (cbo_Call.SelectedItem == null)
            {
                return;
            }
            int exitCode = 0;
            ProcessStartInfo proStartInfo = new System.Diagnostics.ProcessStartInfo();

            proStartInfo.Arguments = cbo_Call.SelectedItem.ToString() + " " + cbo_Call.SelectedItem.ToString();
            if (Util.Type.CALL.Equals(type))
            {
                proStartInfo.FileName = Util.getPath() + "\\files\\" + Util.Type.CALL + "" + ".exe";
            } else if (Util.Type.CONNECTED.Equals(type))
            {

                proStartInfo.FileName = Util.getPath() + "\\files\\" + Util.Type.CONNECTED + "" + ".exe";
            }
            else
            {
                proStartInfo.FileName = Util.getPath() + "\\files\\" + Util.Type.DISCONNECTED + "" + ".exe";
            }
            proStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proStartInfo.CreateNoWindow = true;

            using (Process exeProcess = Process.Start(proStartInfo))
            {
                exeProcess.WaitForExit();
                exitCode = exeProcess.ExitCode;
            }


            // Exit codes map to the same states as in MainWindow.btn_test_Click, prefixed with the
            // numeric code and followed by the action name. Unknown codes fall to default and show
            // only the code and action, e.g. 5 CALL.
            switch (exitCode)
            {
                case 78:
                    lblResponse.Content = "78 Data Error! " + type;
                    lblResponse.Foreground = new SolidColorBrush(Colors.DarkOrange);
                    break;
                case 0:
                    lblResponse.Content = "0 No Connection " + type;
                    lblResponse.Foreground = new SolidColorBrush(Colors.DarkBlue);
                    break;
                case -1:
                    lblResponse.Content = "-1 Programm Exception " + type;
                    lblResponse.Foreground = new SolidColorBrush(Colors.DarkRed);
                    break;
                case 1:
                    lblResponse.Content = " " + type;
                    lblResponse.Foreground = new SolidColorBrush(Colors.DarkRed);
                    break;
                case 79:
                    lblResponse.Content = "79 OK " + type;
                    lblResponse.Foreground = new SolidColorBrush(Colors.Green);
                    break;
                case 112:
                    lblResponse.Content = "112 Wrong WorkerId " + type;
                    lblResponse.Foreground = new SolidColorBrush(Colors.DarkOrange);
                    break;
                default:
                    lblResponse.Content = exitCode + " " + type;
                    lblResponse.Foreground = new SolidColorBrush(Colors.DarkRed);
                    break;
            }
        }

        private void btn_Call_Click(object sender, RoutedEventArgs e)
        {
             performPhoneAction(Util.Type.CALL);
        }

        /// <summary>
        /// Clears and refills both boxes from numbers, which also drops any current selection in
        /// either box.
        /// </summary>
        private void resetCBO()
        {
            cbo_Call.Items.Clear();
            comboBox.Items.Clear();
            foreach(String n in numbers){
                cbo_Call.Items.Add(n);
                comboBox.Items.Add(n);
            }
        }

        private void btn_ADD_Click(object sender, RoutedEventArgs e)
        {
            // Empty input and numbers already in the list are ignored, keeping the entries unique.
            if(txt_Add.Text.Length > 0 && !numbers.Contains(txt_Add.Text))
                {
                    numbers.Add(txt_Add.Text);
                    resetCBO();
                }

        }

        private void btn_DELETE_Click(object sender, RoutedEventArgs e)
        {
            // Deletion works from comboBox, not cbo_Call. List.Remove drops the first matching
            // entry, which is the only one since entries are unique.
            if (comboBox.SelectedItem != null && comboBox.SelectedItem.ToString().Length > 0)
            {
                numbers.Remove(comboBox.SelectedItem.ToString());
                resetCBO();
            }
        }

        private void btn_CONN_Click(object sender, RoutedEventArgs e)
        {
            performPhoneAction(Util.Type.CONNECTED);
        }

        private void btn_DISS_Click(object sender, RoutedEventArgs e)
        {
            performPhoneAction(Util.Type.DISCONNECTED);
        }
    }
}
