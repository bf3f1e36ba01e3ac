/*
 * Runs the main window of a subtitle-file tool: buttons choose a processing mode, and dropping
 * files on the grid starts a background thread that runs the main_class routine matching that
 * mode. The dropped paths, the mode, a queue and two flags live in static fields, so every window
 * instance and each main_class (which is handed this window) share them. end_flag acts as a
 * single-run gate: it becomes true on load and on Stop, and it is cleared just before each worker
 * thread starts. prog, prog2 and textbox_add update the progress bars and the log box. The file
 * also declares a COM interface for the Japanese IME's IFELanguage.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using WpfApp5.Properties;

namespace WpfApp5
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created empty in Form1_Load. Nothing in this window reads it; it is reached through the
        /// queue property.
        /// </summary>
        static private Queue<string> _queue;
        static private bool _end_flag;
        static private bool _stop_flag;
        /// <summary>
        /// Selects the worker started on a drop: 0 translate, 1 error check, 2 error fix, 3
        /// hiragana conversion, 4 one-line English fix, 5 ASCII-art and broken-string fix. It is
        /// static, so it is shared by every window.
        /// </summary>
        static int mode;

        /// <summary>
        /// Until Loaded fires, end_flag keeps its default value of false, so no drop or click can
        /// start a worker before Form1_Load has created the queue and opened the gate.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            Loaded += Form1_Load;
            Closed += FormClosing;
        }
        /// <summary>
        /// These instance properties wrap static fields, so a value set through one window is seen
        /// through every other. main_class receives this window and can reach the shared state
        /// through these properties.
        /// </summary>
        public System.Collections.Generic.Queue<string> queue
        {
            set
            {
                _queue = value;
            }
            get
            {
                return _queue;
            }
        }
        public bool end_flag
        {
            set
            {
                _end_flag = value;
            }
            get
            {
                return _end_flag;
            }
        }
        public bool stop_flag
        {
            set
            {
                _stop_flag = value;
            }
            get
            {
                return _stop_flag;
            }
        }

        /// <summary>
        /// Drives prog_a by a selector code: 1 sets Minimum, 2 sets Maximum, and 3 sets Value only
        /// when it does not exceed Maximum. Any other code does nothing. For example, with Maximum
        /// 100, prog(150, 3) is ignored and prog(40, 3) shows 40.
        /// </summary>
        public void prog(int value, int selelct_c)
        {
            try
            {
                //最小値を定義する処理
                if (selelct_c == 1)
                {
                    this.prog_a.Minimum = value;
                }

                //最大値を定義する処理
                if (selelct_c == 2)
                {
                    this.prog_a.Maximum = value;
                }

                //プログレスの値を決める処理
                if (selelct_c == 3 && this.prog_a.Maximum >= value)
                {
                    this.prog_a.Value = value;
                }
            }
            catch (Exception ex)
            {
                // An exception from the progress bar is written to the log box and is not rethrown
                // to the caller.
                textbox_add(ex.Message + ex.StackTrace, 2);
            }
        }
        /// <summary>
        /// Same selector scheme as prog, applied to the second bar, prog_b.
        /// </summary>
        public void prog2(int value, int selelct_c)
        {
            try
            {
                //最小値を定義する処理
                if (selelct_c == 1)
                {
                    this.prog_b.Minimum = value;
                }

                //最大値を定義する処理
                if (selelct_c == 2)
                {
                    this.prog_b.Maximum = value;
                }

                //プログレスの値を決める処理
                if (selelct_c == 3 && this.prog_b.Maximum >= value)
                {
                    this.prog_b.Value = value;
                }
            }
            catch (Exception ex)
            {
                textbox_add(ex.Message + ex.StackTrace, 2);
            }
        }

        public static void window_close()
        {
        }

        /// <summary>
        /// Clears the system clipboard. The clipboard can throw while another process holds it
        /// open, so any failure goes to the console only and does not reach the log box.
        /// </summary>
        public void clipboad_set()
        {
            try
            {
                System.Windows.Clipboard.Clear();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Every message is echoed to the console first. Selector 1 empties the log box and ignores
        /// mes_val there. Selector 2 appends mes_val with a newline and scrolls to the end. Any
        /// other selector writes to the console only.
        /// </summary>
        public void textbox_add(string mes_val, int mes_sel)
        {
            Console.WriteLine(mes_val);
            if (mes_sel == 1)
            {
                this.textbox_main_mes.Text = "";
            }
            if (mes_sel == 2)
            {
                this.textbox_main_mes.AppendText(mes_val + System.Environment.NewLine);
                this.textbox_main_mes.ScrollToEnd();
            }
        }

        private delegate void del_mes(string mes_del, int select);

        /// <summary>
        /// Each start_thread variant builds a fresh main_class bound to this window and runs one
        /// routine on the current worker thread. start_thread serves mode 0, start_thread3 mode 1,
        /// start_thread5 mode 2, start_thread6 mode 3, start_thread7 mode 4, start_thread9 mode 5,
        /// and start_thread2 serves the main button.
        /// </summary>
        private void start_thread()
        {
            main_class mm = new main_class(this);
            mm.main_sub();

        }

        private void start_thread2()
        {
            main_class mm = new main_class(this);
            mm.main_sub2();

        }

        private void start_thread3()
        {
            main_class mm = new main_class(this);
            mm.main_sub3();

        }

        private void start_thread5()
        {
            main_class mm = new main_class(this);
            mm.main_sub5();

        }
        private void start_thread6()
        {
            main_class mm = new main_class(this);
            mm.main_sub6();

        }
        private void start_thread9()
        {
            main_class mm = new main_class(this);
            mm.main_sub9();

        }

        private void start_thread7()
        {
            main_class mm = new main_class(this);
            mm.main_sub7();
        }


        /// <summary>
        /// Resets the mode to translation and opens the run gate by setting end_flag to true.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            mode = 0;

            queue = new Queue<string>();
            end_flag = true;
        }

        private void Button_Click_clear(object sender, EventArgs e)
        {
            this.textbox_input.Clear();
            this.textbox_main_mes.Clear();
        }

        /// <summary>
        /// Starts main_sub2 whatever the mode is, guarded by the same end_flag gate as a drop.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {

            if (end_flag == true)
            {
                Thread t = new Thread(new ThreadStart(start_thread2));
                // The gate is closed before Start, on the UI thread, so a second click that
                // arrives before the thread has begun is already refused.
                end_flag = false;
                t.Start();
            }
            else
            {
                textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
            }
        }

        private void Button_Click_setting_open(object sender, EventArgs e)
        {
            // The window opens modeless, so each click opens one more settings window.
            Window1 ww = new Window1();
            ww.Show();
        }
        public string[] strFileName
        {
            get
            {
                return _strFileName;
            }
            set
            {
                _strFileName = value;
            }
        }
        /// <summary>
        /// Static, so the last drop's paths stay visible through every window's strFileName.
        /// </summary>
        private static string[] _strFileName;
        /// <summary>
        /// Offers Copy only for file drops. Marking the event handled keeps later handlers from
        /// replacing that effect.
        /// </summary>
        private void Grid_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop, true))
            {
                e.Effects = System.Windows.DragDropEffects.Copy;
            }
            else
            {
                e.Effects = System.Windows.DragDropEffects.None;
            }
            e.Handled = true;
        }

        private void Grid_Drop(object sender, System.Windows.DragEventArgs e)
        {
            strFileName = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop, false);
            // Only the first dropped path is checked for emptiness; the whole array stays stored
            // for the worker.
            if (!string.IsNullOrEmpty(strFileName[0]))
            {
                // ファイル名を使った処理
                Console.WriteLine(mode);
                // The branches are mutually exclusive because mode holds a single value. Each one
                // repeats the gate check, so a drop made while a worker runs only logs a refusal.
                if (mode == 0)
                {
                    if (end_flag == true)
                    {
                        Thread t = new Thread(new ThreadStart(start_thread));
                        end_flag = false;
                        t.Start();
                    }
                    else
                    {
                        textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
                    }
                }
                if (mode == 1)
                {
                    if (end_flag == true)
                    {
                        Thread t = new Thread(new ThreadStart(start_thread3));
                        end_flag = false;
                        t.Start();
                    }
                    else
                    {
                        textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
                    }
                }
                if (mode == 2)
                {
                    if (end_flag == true)
                    {
                        Thread t = new Thread(new ThreadStart(start_thread5));
                        end_flag = false;
                        t.Start();
                    }
                    else
                    {
                        textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
                    }
                }
                if (mode == 3)
                {
                    Console.WriteLine(end_flag);
                    if (end_flag == true)
                    {
                        Thread t = new Thread(new ThreadStart(start_thread6));
                        // Threads for modes 3 to 5 are set to a single-threaded apartment, which
                        // COM objects and the WPF Clipboard require. This must happen before
                        // Start; modes 0 to 2 keep the default apartment.
                        t.SetApartmentState(ApartmentState.STA);
                        end_flag = false;
                        t.Start();
                    }
                    else
                    {
                        textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
                    }
                }
                if (mode == 4)
                {
                    Console.WriteLine(end_flag);
                    if (end_flag == true)
                    {
                        Thread t = new Thread(new ThreadStart(start_thread7));
                        t.SetApartmentState(ApartmentState.STA);
                        end_flag = false;
                        t.Start();
                    }
                    else
                    {
                        textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
                    }
                }
                if (mode == 5)
                {
                    Console.WriteLine(end_flag);
                    if (end_flag == true)
                    {
                        Thread t = new Thread(new ThreadStart(start_thread9));
                        t.SetApartmentState(ApartmentState.STA);
                        end_flag = false;
                        t.Start();
                    }
                    else
                    {
                        textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
                    }
                }
            }
        }


        /// <summary>
        /// The mode buttons set mode and the label directly. Mode 5 is reached here only through
        /// Button_check.
        /// </summary>
        private void Button_hiraganaka(object sender, EventArgs e)
        {
            mode = 3;
            this.label2.Content = "ひらがな化";
            textbox_add("ひらがな化したい字幕ファイルをD&Dしてください。", 2);
        }

        private void Button_tangyo(object sender, EventArgs e)
        {
            mode = 4;
            this.label2.Content = "deepl一行英文修正";
            textbox_add("deeplの一行英文修正します。", 2);
            textbox_add("修正したい字幕ファイルをD&Dしてください。", 2);
        }

        private void Button_e_check(object sender, EventArgs e)
        {
            mode = 1;
            this.label2.Content = "エラーチェック";
            textbox_add("字幕ファイルのエラーチェックをします。", 2);
            textbox_add("エラーチェックしたい字幕ファイルをD&Dしてください。", 2);
        }

        private void Button_e_fix(object sender, EventArgs e)
        {
            mode = 2;
            this.label2.Content = "エラー修正";
            textbox_add("字幕ファイルのエラー修復をします。", 2);
            textbox_add("修復したい字幕ファイルをD&Dしてください。", 2);
        }
        private void Button_honyaku(object sender, EventArgs e)
        {
            mode = 0;
            this.label2.Content = "翻訳";
            textbox_add("字幕ファイルの翻訳をします。", 2);
            textbox_add("翻訳したい字幕ファイルをD&Dしてください。", 2);
        }

        private void Button_check(object sender, EventArgs e)
        {
            // Cycles through the six modes and wraps, so mode 5 goes to 6 and is reset to 0,
            // showing translation again.
            mode++;
            if (mode == 6)
            {
                mode = 0;
            }
            if (mode == 0)
            {
                this.label2.Content = "翻訳";
                textbox_add("字幕ファイルの翻訳をします。", 2);
                textbox_add("翻訳したい字幕ファイルをD&Dしてください。", 2);
            }
            if (mode == 1)
            {
                this.label2.Content = "エラーチェック";
                textbox_add("字幕ファイルのエラーチェックをします。", 2);
                textbox_add("エラーチェックしたい字幕ファイルをD&Dしてください。", 2);

            }
            if (mode == 2)
            {
                this.label2.Content = "エラー修正";
                textbox_add("字幕ファイルのエラー修復をします。", 2);
                textbox_add("修復したい字幕ファイルをD&Dしてください。", 2);

            }
            if (mode == 3)
            {
                this.label2.Content = "ひらがな化";
                textbox_add("ひらがな化したい字幕ファイルをD&Dしてください。", 2);

            }
            if (mode == 4)
            {
                this.label2.Content = "deepl一行英文修正";
                textbox_add("deeplの一行英文修正します。", 2);
                textbox_add("修正したい字幕ファイルをD&Dしてください。", 2);
            }
            if (mode == 5)
            {
                this.label2.Content = "deeplのアスキーアート&バグった文字列&ブックライブ修正";
                textbox_add("deeplのアスキーアート＆バグった文字列修正します。", 2);
                textbox_add("修正したい字幕ファイルをD&Dしてください。", 2);
            }
        }

        /// <summary>
        /// Only sets the two flags; no thread is interrupted here. Reopening end_flag lets a new
        /// run start even if the previous thread is still working.
        /// </summary>
        private void Button_stop(object sender, EventArgs e)
        {
            stop_flag = false;
            end_flag = true;
        }

        /// <summary>
        /// Appends one line to after_path as UTF-8 with "\n" line endings, creating the file if it
        /// is absent. Encoding.GetEncoding("utf8") gives the encoder that writes a BOM when the
        /// file starts empty. A failure while opening or writing is shown in the log.
        /// </summary>
        private void write2(string trans_text, string after_path)
        {
            // BOM無しUTF-8を生成
            new System.Text.UTF8Encoding(false);

            // ファイルに取りあえず1行目を書き出す。
            System.IO.StreamWriter wt = null;
            try
            {
                string encode_str = "utf8";
                Encoding enc = Encoding.GetEncoding(encode_str);
                // ファイルが無ければ作る。あればデータを追加します
                wt = new System.IO.StreamWriter(after_path, true, enc);
                //改行コードを\nに指定
                wt.NewLine = "\n";
                wt.WriteLine(trans_text);
            }
            catch (Exception ex)
            {
                textbox_add(ex.Message + ex.StackTrace, 2);
            }
            // Runs whether or not writing failed. wt stays null when the open threw, and errors
            // raised while closing are discarded.
            try
            {
                if (wt != null)
                {
                    wt.Close();
                    wt.Dispose();
                }
            }
            catch
            {

            }
        }
        private void Button_ver(object sender, EventArgs e)
        {
            // Shows the version string from the code in a message box.
            MessageBox.Show("DeepL字幕翻訳ソフト ver1.3.8");
        }
        private void Button_kill(object sender, EventArgs e)
        {
            textbox_add("chromedriver.exeをKILLします。", 2);
            try
            {
                // Kills every process named chromedriver. One try wraps the whole loop, so an
                // exception on one process skips the rest and is reported to the console only.
                foreach (Process p in Process.GetProcessesByName("chromedriver"))
                {
                    p.Kill();
                    p.Close();
                    p.Dispose();
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// Works like write2 but keeps StreamWriter's default NewLine, which is "\r\n" on Windows,
        /// and uses the encoding name "utf-8". It appends to after_path or creates the file, and
        /// logs any failure to open or write.
        /// </summary>
        private void write(string trans_text, string after_path)
        {
            string encode_str = "utf-8";

            // ファイルに取りあえず1行目を書き出す。
#pragma warning disable CA1508 // 利用できない分岐を回避する
            System.IO.StreamWriter wt = null;
#pragma warning restore CA1508 // 利用できない分岐を回避する
            try
            {
                Encoding enc = Encoding.GetEncoding(encode_str);
                // ファイルが無ければ作る。あればデータを追加します
                wt = new System.IO.StreamWriter(after_path, true, enc);
                wt.WriteLine(trans_text);
            }
            catch (Exception ex)
            {
                textbox_add(ex.Message + ex.StackTrace, 2);
            }
            // As in write2, the close is skipped when opening failed, and close errors are
            // swallowed.
            try
            {
                if (wt != null)
                {
                    wt.Close();
                    wt.Dispose();
                }
            }
            catch
            {

            }
        }
        private void FormClosing(object sender, EventArgs e)
        {
        }

    }
    /// <summary>
    /// Declares the IME's IFELanguage COM interface so managed code can call it. Because
    /// InterfaceIsIUnknown binds members by vtable slot, the declaration order must match the
    /// native interface; reordering or removing a method would call the wrong function. Each method
    /// returns an HRESULT as an int.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("019F7152-E6DB-11d0-83C3-00C04FDDB82E")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFELanguage
    {
        int Open();
        int Close();
        int GetJMorphResult(uint dwRequest, uint dwCMode, int cwchInput, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwchInput, IntPtr pfCInfo, out object ppResult);
        int GetConversionModeCaps(ref uint pdwCaps);
        int GetPhonetic([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string @string, int start, int length, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string result);
        int GetConversion([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string @string, int start, int length, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string result);
    }

}
