/*
 * Settings window that shows the application's appSettings configuration in checkboxes, radio
 * buttons and textboxes. The constructor builds the controls and then fills them from
 * ConfigurationManager.AppSettings. Loaded fills both encoding combo boxes from a text file.
 * Closed writes every control back and saves the config, so changes persist only when the window
 * closes. Picking a combo entry or a chrome.exe path only updates a textbox, which the close-time
 * save then stores. Both load and save first require the .exe.Config file in the application
 * folder, and they report errors in a message box instead of throwing.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using static System.Windows.FrameworkElement;
using System.Windows.Interop;
using System.Configuration;
using System.Timers;

namespace WpfApp5
{
    public partial class Window1 : Window
    {
        private MainWindow _Form1;

        public Window1()
        {
            // InitializeComponent must run first because read_config_file below writes into the
            // named controls it creates.
            InitializeComponent();
            
            // Saving is tied to Closed, so closing by the title bar and closing by
            // Button_close_window both persist the settings.
            this.Closed += new EventHandler(formClosing);
            this.Loaded += new RoutedEventHandler(Form1_Load);

            // Runs inside the constructor, before the window is shown. A missing key or a bad
            // value stops the rest of the load, as described at read_config_file.
            read_config_file();
        }

        /// <summary>
        /// Each line of mojicode.txt becomes one encoding name in both combo boxes. The file is
        /// read as Shift-JIS from the exe's folder. If the file is absent or unreadable, the
        /// combo boxes stay empty.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            String[] st = null;
            string moji_path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mojicode.txt");
            if (System.IO.File.Exists(moji_path) == true)
            {
                try
                {
                    System.Text.Encoding s = System.Text.Encoding.GetEncoding("shift_jis");
                    st = System.IO.File.ReadAllLines(moji_path, s);
                }
                catch (Exception ee)
                {
                    // The message is shown but loading carries on. st stays null, so no items are
                    // added.
                    MessageBox.Show(ee.Message);
                }
                if (st != null)
                    foreach (string str in st)
                    {
                        combo1.Items.Add(str);
                        combo2.Items.Add(str);
                    }
            }
        }

        /// <summary>
        /// Stores the caller's window. Unlike the parameterless constructor, it does not build
        /// controls, hook Closed or Loaded, or read the config.
        /// </summary>
        public Window1(MainWindow Window)
        {
            _Form1 = Window;
        }

        /// <summary>
        /// Writes each control's state into existing appSettings entries by key, then saves the
        /// executable's configuration. Settings[key] yields null for an unknown key. The resulting
        /// exception lands in the catch and skips Save, so nothing is written.
        /// </summary>
        private void save_config_file()
        {
            if (System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeepL字幕翻訳ソフト.exe.Config")) == true)
            {
                try
                {
                    Configuration _configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    AppSettingsSection section = _configFile.AppSettings;

                    bool_to_text bt = new bool_to_text();
                    // The engine is stored as a code: 0 when neither radio is checked, 1 for DeepL
                    // and 2 for Google. Google is tested last, so it wins if both were checked.
                    int i = 0;
                    if (honyaku_deep.IsChecked == true)
                    {
                        i = 1;
                    }
                    if (honyaku_google.IsChecked == true)
                    {
                        i = 2;
                    }
                    section.Settings["翻訳エンジン"].Value = i.ToString();

                    i = 0;
                    // The (bool) cast throws if a checkbox is in the indeterminate null state. The
                    // catch then skips Save, so no setting is written.
                    section.Settings["不要な改行を除去"].Value = bool_to_text.to_st((bool)check_kaigyo.IsChecked);
                    section.Settings["seleniumでタイムアウトを設定"].Value = bool_to_text.to_st((bool)check_timeout.IsChecked);
                    section.Settings["Google翻訳で修正"].Value = bool_to_text.to_st((bool)check_google_replace.IsChecked);
                    section.Settings["DeepLで英文が出力された場合にGoogleで翻訳し直す"].Value = bool_to_text.to_st((bool)check_retry.IsChecked);
                    section.Settings["タグは自働除去する"].Value = bool_to_text.to_st((bool)check_tag_del.IsChecked);
                    section.Settings["DeepLで俺や僕を私に修正する"].Value = bool_to_text.to_st((bool)check_ore.IsChecked);
                    section.Settings["DeepL絵文字修正"].Value = bool_to_text.to_st((bool)check_as_fix.IsChecked);
                    section.Settings["DeepLで英文と判定された時にその文字列を表示する"].Value = bool_to_text.to_st((bool)check_deep_eng_view.IsChecked);
                    section.Settings["DeepLで仮名が出力されなかった場合にGoogleで翻訳し直す"].Value = bool_to_text.to_st((bool)check_kana.IsChecked);
                    section.Settings["DeepLで漢字と仮名が出力されなかった場合にGoogleで翻訳し直す"].Value = bool_to_text.to_st((bool)check_kanji.IsChecked);
                    section.Settings["DeepLで漢字と仮名が出力されなかった場合にGoogleで翻訳し直す"].Value = bool_to_text.to_st((bool)check_kanji.IsChecked);
                    section.Settings["DeepLで漢字と仮名が出力されなかった場合にGoogleで翻訳し直す"].Value = bool_to_text.to_st((bool)check_kanji.IsChecked);
                    section.Settings["DeepLでタイムラインが画面に表示されるエラーを修正"].Value = bool_to_text.to_st((bool)check_timline_error.IsChecked);
                    // Text fields are stored verbatim without validation. read_config_file parses
                    // only the engine code, so a non-numeric count or limit here is saved and read
                    // back without error.
                    section.Settings["DeepLで英文判定する文字数"].Value = textbox_deep_eng_mojisu.Text;
                    section.Settings["chromeのパス"].Value = textbox_chrome_path.Text;
                    section.Settings["読み込み文字コード"].Value = textbox_moji_code_read.Text;
                    section.Settings["書き出し文字コード"].Value = textbox_moji_code_out.Text;
                    section.Settings["入力文字数リミット_google"].Value = textbox_limit_google.Text;
                    section.Settings["入力文字数リミット_deepl"].Value = textbox_limit_deepl.Text;
                    section.Settings["DeepLで重複セリフを除去する"].Value = bool_to_text.to_st((bool)check_word_dup.IsChecked);
                    section.Settings["音符を除去"].Value = bool_to_text.to_st((bool)check_onpu.IsChecked);

                    section.Settings["chrome待機時間"].Value = textbox_wait_time.Text;
                    section.Settings["seleniumタイムアウト"].Value = textbox_selenium_timeout.Text;

                    // Modified writes only the entries whose values changed. RefreshSection drops
                    // the cached appSettings, so later ConfigurationManager.AppSettings reads in
                    // this process see the new values.
                    _configFile.Save(System.Configuration.ConfigurationSaveMode.Modified);
                    System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                }
                catch (Exception ee)
                {
                    MessageBox.Show("config書き込みでエラー：" + ee.Message);
                }
            }
            else
            {
                MessageBox.Show("DeepL字幕翻訳ソフト.exe.Configが無いです。");
            }
        }
        private void formClosing(object sender, EventArgs e)
        {
            save_config_file();
        }

        /// <summary>
        /// Fills the controls from appSettings one key at a time. GetValues returns null for a
        /// missing key, so settings[0] throws and the catch shows the error. Every control after
        /// the failing key keeps its XAML default, which is why the order of these reads matters.
        /// </summary>
        private void read_config_file()
        {
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeepL字幕翻訳ソフト.exe.Config")) == true)
            {
                try
                {
                    NameValueCollection sc = ConfigurationManager.AppSettings;
                    String[] settings = null;
                    settings = sc.GetValues("seleniumでタイムアウトを設定");
                    check_timeout.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("chrome待機時間");
                    textbox_wait_time.Text = settings[0].ToString();
                    settings = sc.GetValues("seleniumタイムアウト");
                    textbox_selenium_timeout.Text = settings[0].ToString();

                    settings = sc.GetValues("DeepL絵文字修正");
                    check_as_fix.IsChecked = bool_to_text.to_bool(settings[0].ToString());

                    settings = sc.GetValues("読み込み文字コード");
                    textbox_moji_code_read.Text = settings[0].ToString();

                    settings = sc.GetValues("DeepLで英文が出力された場合にGoogleで翻訳し直す");
                    check_retry.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("DeepLで俺や僕を私に修正する");
                    check_ore.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("DeepLでタイムラインが画面に表示されるエラーを修正");
                    check_timline_error.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("不要な改行を除去");
                    check_kaigyo.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("Google翻訳で修正");
                    check_google_replace.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("DeepLで英文と判定された時にその文字列を表示する");
                    check_deep_eng_view.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("タグは自働除去する");
                    check_tag_del.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("DeepLで仮名が出力されなかった場合にGoogleで翻訳し直す");
                    check_kana.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("DeepLで漢字と仮名が出力されなかった場合にGoogleで翻訳し直す");
                    check_kanji.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("DeepLで重複セリフを除去する");
                    check_word_dup.IsChecked = bool_to_text.to_bool(settings[0].ToString());
                    settings = sc.GetValues("音符を除去");
                    check_onpu.IsChecked = bool_to_text.to_bool(settings[0].ToString());

                    settings = sc.GetValues("書き出し文字コード");
                    textbox_moji_code_out.Text = settings[0].ToString();
                    settings = sc.GetValues("入力文字数リミット_deepl");
                    textbox_limit_deepl.Text = settings[0].ToString();
                    settings = sc.GetValues("入力文字数リミット_google");
                    textbox_limit_google.Text = settings[0].ToString();
                    settings = sc.GetValues("chromeのパス");
                    textbox_chrome_path.Text = settings[0].ToString();
                    settings = sc.GetValues("DeepLで英文判定する文字数");
                    textbox_deep_eng_mojisu.Text = settings[0].ToString();
                    settings = sc.GetValues("翻訳エンジン");
                    // int.Parse throws on empty or non-numeric text. A stored 0, or any value
                    // other than 1 or 2, leaves both engine radios as the XAML set them.
                    int i=int.Parse(settings[0].ToString());
                    if (i == 1)
                    {
                        honyaku_deep.IsChecked = true;
                    }
                    if (i == 2)
                    {
                        honyaku_google.IsChecked = true;
                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show("configファイル読み込みでエラー：" + e.Message);
                }
            }
            else
            {
                MessageBox.Show("DeepL字幕翻訳ソフト.exe.Configが無いです。");
            }
        }
        private void Button_Click_chrome_path(object sender, RoutedEventArgs e)
        {
            // This is a WinForms dialog used from WPF. The chosen path goes only into the textbox
            // and reaches the config when the window closes.
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.InitialDirectory= @"C:\Program Files (x86)\Google\Chrome\Application\";
            dialog.Title = "chrome.exeを選択してください";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textbox_chrome_path.Text = dialog.FileName;
            }
        }
        private void Button_close_window(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, which runs save_config_file.
            this.Close();
        }

        private void combo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the chosen encoding line into the textbox. The textbox, not the combo box, is
            // what gets saved, so a name can also be typed in directly.
            textbox_moji_code_read.Text = combo1.SelectedItem.ToString();
        }

        private void combo2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as combo1, but for the output encoding.
            textbox_moji_code_out.Text = combo2.SelectedItem.ToString();
        }

        private void check_retry_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void check_as_fix_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void textbox_moji_code_readコピー__C__TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
