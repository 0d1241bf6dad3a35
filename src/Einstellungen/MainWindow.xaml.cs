/*
 * Edits the telephony interface settings: one connection URL whose query string carries the
 * interface values, an active flag, the phone software choice and a developer flag. A ConfigObject
 * holds these values. loadConfig fills it from config.ini, splitUrl fills it from the URL text
 * box, getFieldValues copies the rest of the form into it, writeToConfig saves it and
 * setFieldValues pushes it back to the controls. The test button walks a four-step sequence
 * tracked in testStep. Each click saves first, then the steps run the Call, Connected and
 * Disconnected helpers with a fixed test number. With the developer flag set, the window stays
 * open after saving and can open Dev_Mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Einstellungen
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Position in the test sequence: 0 shows instructions, and 1 to 3 run the call, connected
        /// and disconnected helpers. Finishing step 3, or setFieldValues seeing a URL of 10
        /// characters or fewer, resets it to 0.
        /// </summary>
        private int testStep;
        /// <summary>
        /// The single settings instance shared by loading, parsing, saving and display.
        /// </summary>
        ConfigObject configObject = new ConfigObject();

        /// <summary>
        /// Loading must come before setFieldValues so the controls show the stored values rather
        /// than the ConfigObject defaults.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            loadConfig();
            lbl_version.Content = "Version: " + configObject.Version;
            setFieldValues();
        }

        private void btn_store_Click(object sender, RoutedEventArgs e)
        {
            storeConfig();
            // In developer mode the window stays open so btn_dev can still be used after saving.
            if (!configObject.devmode)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Reads config.ini from the getPath folder into configObject. If opening it fails, the
        /// folder, an empty error log and an empty config file are created first.
        /// </summary>
        private void loadConfig()
        {
           
            string path = Util.getPath();

            // create File if not exist
            try
            {
                // Opening the file and reading one line serves only as an existence check; any
                // failure lands in the catch.
                StreamReader ini = new StreamReader(path + "\\config.ini");
                ini.ReadLine();
                ini.Close();
            }
            catch (Exception ex)
            {
                Directory.CreateDirectory(path);
                ErrorHandler.resetErrors();
                StreamWriter writer = new StreamWriter(path + "\\config.ini");
                writer.WriteLine("");
                writer.Close();

            }

            // Holds at most 16 lines, while writeToConfig produces 13 or 14. A longer file makes
            // readed[i] throw; the catch logs it, setConfigObject is never reached and
            // configObject stays unchanged.
            string[] readed = new string[16];
            

            try
            {
                int i = 0;
                StreamReader ini = new StreamReader(path + "\\config.ini");
                while (ini.Peek() > -1)
                {
                    readed[i] = ini.ReadLine();
                    i++;
                }
                ini.Close();
                // Slots left null past the end of the file are skipped by setConfigObject.
                configObject.setConfigObject(readed);
            }
            catch (Exception ex)
            {
                ErrorHandler.writeError(ex.ToString());
            }
            InitializeComponent();
        }

        private void textChangedEventHandler(object sender, TextChangedEventArgs args)
        {
            // Any non-blank edit reparses the URL at once, so configObject follows the text box
            // while the user types. A blank box leaves configObject as it was.
            if (Util.isNotBlank(textBox.Text))
            {
                splitUrl(textBox.Text);
                setFieldValues();
            }
        }

        /// <summary>
        /// Example: after spaces are removed, a?IID=5&amp;PW=x&amp;wid=7 gives URL a? and the parts
        /// IID=5, PW=x and wid=7, each matched to a field by applyData. Without a '?', IndexOf
        /// returns -1, so URL becomes empty and the whole string is split on '&amp;'.
        /// </summary>
        private void splitUrl(String url)
        {
            url = url.Replace(" ", "");
            configObject.complete = url;
            configObject.URL = url.Substring(0, url.IndexOf('?') + 1);
            string[] csvArray = Util.csvToArray(url.Substring(url.IndexOf('?') + 1),'&');
            configObject.setConfigObject(csvArray);
        }

        /// <summary>
        /// The order matters: form values go into configObject before writing, then the controls
        /// and configObject are refreshed from what was just saved.
        /// </summary>
        private void storeConfig()
        {
            getFieldValues();
            configObject.writeToConfig(Util.getPath() + "\\config.ini");
            setFieldValues();
            loadConfig();
        }

        /// <summary>
        /// Also sets button states. Saving and testing need more than 10 characters of URL. An
        /// inactive configuration disables the software box and the test button whatever the URL.
        /// </summary>
        private void setFieldValues()
        {
            this.textBox.Text = configObject.complete;
            this.lbl_test.Content = "";

            this.active.IsChecked = configObject.active;
            // The developer checkbox and button are hidden and the box unchecked whenever
            // configObject.devmode is false.
            if (!configObject.devmode)
            {
                this.lbl_devmode.Content = "";
                this.dev_mode.IsChecked = false;
                this.dev_mode.Visibility = Visibility.Hidden;
                this.btn_dev.Visibility = Visibility.Hidden;
            }
            else
            {
                this.dev_mode.IsChecked = configObject.devmode;
                this.btn_dev.IsEnabled = configObject.devmode;

            }

            // At 10 characters or fewer the test sequence is also reset to its first step.
            if (this.textBox.Text.Length > 10)
            {
                this.btn_store.IsEnabled = true;
                this.btn_test.IsEnabled = true;
                this.lbl_test.Content = "Hier können Sie die Anbindung in Prirafen testen.";
            }
            else
            {
               
                this.btn_store.IsEnabled = false;
                this.btn_test.IsEnabled = false;
                this.lbl_test.Content = "";
                testStep = 0;
            }

            // The software box is filled only once, so later calls keep the user's selection. The
            // first selection comes from configObject.type: 0 selects PhonerLite and any other
            // number selects Standard (see Util.getSoftwareFromIdString).
            if (!this.comboBox.HasItems)
            {
                this.comboBox.Items.Add(Util.Software.Standard);
                this.comboBox.Items.Add(Util.Software.PhonerLite);
                this.comboBox.SelectedValue = Util.getSoftwareFromIdString(configObject.type.ToString());
            }

            if (!configObject.active)
            {
                this.comboBox.IsReadOnly = true;
                this.btn_test.IsEnabled = false;
                this.comboBox.IsEnabled = false;
            }else
            {
                this.comboBox.IsReadOnly = false;
                this.comboBox.IsEnabled = true;
                if (this.textBox.Text.Length > 10)
                {
                    this.btn_test.IsEnabled = true;
                }
            }
            
        }

        private void getFieldValues()
        {
             
            // Reparsing here lets the text box decide the URL fields at save time; keys absent
            // from the text keep their earlier values.
            this.splitUrl(this.textBox.Text);
            // An indeterminate checkbox counts as active.
            configObject.active = this.active.IsChecked ?? true;
            // GetHashCode of a Software value is its underlying number, so PhonerLite stores 0 and
            // Standard stores 1. This relies on setFieldValues having selected an entry.
            configObject.type = this.comboBox.SelectedItem.GetHashCode();
            configObject.devmode = this.dev_mode.IsChecked ?? false;
        }

        
       

        /// <summary>
        /// Opens the help document with the shell's default handler; a failure only writes a line
        /// to the error log.
        /// </summary>
        private void btn_open_url(object sender, RoutedEventArgs e)
        {
            string url = "https://www.vendor.example/media/downloads/Telefonschnittstelle.pdf";
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = url
                }
                   );
            }
            catch (Exception)
            {
                ErrorHandler.writeError("Cant open helpfile in browser");
            }
        }

        /// <summary>
        /// Every click saves first so the helpers see the current settings, then advances one step.
        /// exitCode starts at 1, so step 0, which runs nothing, falls into case 1 and clears the
        /// response labels.
        /// </summary>
        private void btn_test_Click(object sender, RoutedEventArgs e)
        {
            try { 
            storeConfig();

            string path = Util.getPath();
            path = path + "\\files";

            int exitCode = 1;

            if (testStep == 0)
            {
                this.btn_test.Content = "Anruf testen";
                this.lbl_test.Content = "Mit einem Klick auf 'Anruf testen' starten Sie einen Testanruf mit der Nummer: 123456789";
                testStep++;
            }
            else if (testStep == 1)
            {
                //Call
                ProcessStartInfo proStartInfo = new System.Diagnostics.ProcessStartInfo();


                // The fixed test number is passed twice, the same two-argument form Dev_Mode uses
                // with a selected number.
                proStartInfo.Arguments = "123456789 123456789";
                proStartInfo.FileName = path + "\\Call.exe";
                proStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proStartInfo.CreateNoWindow = true;

                using (Process exeProcess = Process.Start(proStartInfo))
                {
                    exeProcess.WaitForExit();
                    exitCode = exeProcess.ExitCode;
                }

                this.lbl_test.Content = "Sie sollten jetzt einen Testanruf in Ihrem System sehen.";
                this.btn_test.Content = "Annehmen testen";
                testStep++;

            } else if (testStep == 2)
            {
                //Connected
                ProcessStartInfo proStartInfo = new System.Diagnostics.ProcessStartInfo();

                proStartInfo.Arguments = "123456789 123456789";
                proStartInfo.FileName = path + "\\Connected.exe";
                proStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proStartInfo.CreateNoWindow = true;


                using (Process exeProcess = Process.Start(proStartInfo))
                {
                    exeProcess.WaitForExit();
                    exitCode = exeProcess.ExitCode;
                }

                this.lbl_test.Content = "Sie sollten jetzt einen angenommenen Testanruf in Ihrem System sehen.";
                this.btn_test.Content = "Auflegen testen";
                testStep++;
            }
            else if (testStep == 3)
            {
                //Disconnected
                ProcessStartInfo proStartInfo = new System.Diagnostics.ProcessStartInfo();

                proStartInfo.Arguments = "123456789 123456789";
                proStartInfo.FileName = path + "\\Disconnected.exe";
                proStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proStartInfo.CreateNoWindow = true;


                using (Process exeProcess = Process.Start(proStartInfo))
                {
                    exeProcess.WaitForExit();
                    exitCode = exeProcess.ExitCode;
                }
                this.lbl_test.Content = "Sie sollten jetzt einen aufgelegten Testanruf in Ihrem System sehen.";
                this.btn_test.Content = "Erneut testen?";
                // After hanging up, the sequence starts over and the button offers a new test.
                testStep = 0;
                
            }
                // Maps the helper's exit code to a short status and a German explanation. 79 is
                // the only code shown in green as success, and unknown codes show Failed.
                switch (exitCode)
                {
                    case 78:
                        this.lblResponse.Content = "Data Error!";
                        this.lblResponeInfo.Content = "Fehlerhafte Daten! Z.B. InterfaceId oder Passwort sind Falsch.";
                        this.lblResponse.Foreground = new SolidColorBrush(Colors.DarkOrange);
                        break;
                    case 0:
                        this.lblResponse.Content = "No Connection";
                        this.lblResponeInfo.Content = "Konnten keine Verbindung zum Server aufbauen! Evtl. ist die URL falsch.";
                        this.lblResponse.Foreground = new SolidColorBrush(Colors.DarkBlue);
                        break;
                    case -1:
                        this.lblResponse.Content = "Programm Exception";
                        this.lblResponeInfo.Content = "Beim Ausführen des Programmes ist ein Fehler aufgetreten!";
                        this.lblResponse.Foreground = new SolidColorBrush(Colors.DarkRed);
                        break;
                    case 1:
                        this.lblResponse.Content = "";
                        this.lblResponeInfo.Content = "";
                        this.lblResponse.Foreground = new SolidColorBrush(Colors.DarkRed);
                        break;
                    case 79:
                        this.lblResponse.Content = "OK";
                        this.lblResponeInfo.Content = "Es hat funktioniert. Sie sollten jetzt in Ihrem System etwas sehen.";
                        this.lblResponse.Foreground = new SolidColorBrush(Colors.Green);
                        break;
                    case 112:
                        this.lblResponse.Content = "Wrong WorkerId";
                        this.lblResponeInfo.Content = "Ungültiger Benutzer angegeben! Überprüfen Sie die WorkerId.";
                        this.lblResponse.Foreground = new SolidColorBrush(Colors.DarkOrange);
                        break;
                    default:
                        this.lblResponse.Content = "Failed";
                        this.lblResponeInfo.Content = "Unbekannter Fehler! Bei Problemen wenden Sie sich bitte an unser Team.";
                        this.lblResponse.Foreground = new SolidColorBrush(Colors.DarkRed);
                        break;
                }
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                ErrorHandler.writeError("During error while testing: " + ex.StackTrace);
            }
        }

        private void btn_dev_Click(object sender, RoutedEventArgs e)
        {
            // Hides this window rather than closing it; Dev_Mode closes it when Dev_Mode itself
            // closes.
            Dev_Mode devMode = new Dev_Mode();
            devMode.Show();
            this.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Settings holder: complete is the full URL, and URL is its part up to and including '?'.
        /// The other fields come from key=value entries in either config.ini or the URL query.
        /// Version defaults to 1.5 and active to true.
        /// </summary>
        public class ConfigObject

        {
            public string complete;
            public string URL;
            public string IID;
            public string PW;
            public string WID;
            public string Version = "1.5";
            public bool active = true;
            public bool devmode;
            public int type;
            public string callType;

            /// <summary>
            /// Keys are matched case-sensitively as substrings anywhere in a line, not only before
            /// the '='.
            /// </summary>
            public string KEY_COMPLETE = "COMPLETE";
            public string KEY_URL = "URL";
            public string KEY_IID = "IID";
            public string KEY_PW = "PW";
            public string KEY_WID = "wid";
            public string KEY_Version = "version";
            public string KEY_active = "active";
            public string KEY_devmode = "devmode";
            public string KEY_type = "type";
            


        
            /// <summary>
            /// Keys absent from the input leave their fields untouched, so loading merges into the
            /// current values rather than replacing them.
            /// </summary>
            public void setConfigObject(String[] readed)
            {
                foreach(string s in readed)
                {
                    if (s != null) {
                        applyData(s);
                    }
                }
            }

            /// <summary>
            /// The first match wins, so COMPLETE is tested first: its value is the whole URL and
            /// can itself contain IID=, PW= or wid=. A line matching no key, such as a section
            /// header, is ignored.
            /// </summary>
            private void applyData(string s)
            {
                if (s.Contains(KEY_COMPLETE))
                {
                    complete = s.Substring(s.IndexOf('=') + 1);
                } else if (s.Contains(KEY_URL))
                {
                    URL = getEntryValue(s);
                }else if (s.Contains(KEY_IID))
                {
                    IID = getEntryValue(s);
                }
                else if (s.Contains(KEY_PW))
                {
                    PW = getEntryValue(s);
                }else if (s.Contains(KEY_WID))
                {
                    WID = getEntryValue(s);
                }
                else if (s.Contains(KEY_active))
                {
                    active = Util.getValueAsBool(getEntryValue(s),true);
                }
                else if (s.Contains(KEY_devmode))
                {
                    devmode = Util.getValueAsBool(getEntryValue(s));
                }
                else if (s.Contains(KEY_type))
                {
                    // int.Parse throws on a non-numeric value. When called from loadConfig, the
                    // catch there logs it, and settings applied from earlier lines stay in place.
                    type = int.Parse(getEntryValue(s));
                }
            }

            private string getEntryValue(string s)
            {
                // Splitting at the first '=' only keeps values that contain '=' intact; a line
                // without '=' yields an empty string.
                string[] csvArray = s.Split('=', 2);
                if (csvArray != null && csvArray.Length == 2)
                {
                    return csvArray[1];
                }
                return "";
            }

            /// <summary>
            /// Writes 13 lines, plus a devmode line only when devmode is true, so false is stored
            /// by omission. On a fresh start a missing line therefore leaves devmode false.
            /// Booleans are lowercased because Util.getValueAsBool accepts only lowercase true.
            /// </summary>
            public void writeToConfig(string path)
            {
                StreamWriter writer = new StreamWriter(path);
                writer.WriteLine("[author]");
                writer.WriteLine("name=Jan Muster");
                writer.WriteLine("company=Muster GmbH");
                writer.WriteLine(this.KEY_Version + "=" + Version);
                writer.WriteLine("[data]");
                writer.WriteLine(KEY_COMPLETE + "=" + this.complete);
                writer.WriteLine(KEY_URL + "=" + this.URL);
                writer.WriteLine(KEY_IID + "=" + this.IID);
                writer.WriteLine(KEY_PW + "=" + this.PW);
                writer.WriteLine(KEY_WID + "=" + this.WID);
                writer.WriteLine("[data]");
                writer.WriteLine(KEY_active + "=" + this.active.ToString().ToLower());
                writer.WriteLine(this.KEY_type + "=" + this.type);
                if (this.devmode)
                {
                    writer.WriteLine(this.KEY_devmode + "=" + this.devmode.ToString().ToLower());
                }
                writer.Close();
            }
        }

        
    }
}
