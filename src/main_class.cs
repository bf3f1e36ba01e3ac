using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;

namespace WpfApp5
{
    /// <summary>
    /// Keeps no state besides the window reference: the flags, file list, queue and controls all
    /// belong to MainWindow. Every UI access is marshalled with Dispatcher.Invoke, so the public
    /// methods can be run on a worker thread.
    /// </summary>
    public class main_class
    {
        /// <summary>
        /// Shared by every method. Settings helpers, loops and log calls all go through it, and its
        /// stop_flag is the only cancellation signal the loops here read.
        /// </summary>
        private MainWindow _Form1;
        /// <summary>
        /// Only stores the window; no work starts until one of the main_sub methods is called.
        /// </summary>
        public main_class(MainWindow Window)
        {
            _Form1 = Window;

        }
        /// <summary>
        /// Runs tangyo_fix on each selected path that IsBinaryFile does not reject; rejected paths
        /// only get a log line. stop_flag is set true first because tangyo_fix stops at once when
        /// it is false. The loop itself never tests the flag, so after a stop each remaining file
        /// still gets its empty output file created before tangyo_fix returns.
        /// </summary>
        public void main_sub7()
        {
            _Form1.stop_flag = true;
            _Form1.end_flag = false;
            foreach (string strFile in _Form1.strFileName)
            {
                if (IsBinaryFile(strFile))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { strFile + ":テキストファイルじゃないです。", 2 });
                }
                else
                {
                    tangyo_fix(strFile);
                }
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "終わりました。", 2 });
            _Form1.end_flag = true;
        }
        /// <summary>
        /// Same driver as main_sub7 but with hiragana_ka as the per-file pass, so after a stop each
        /// remaining file likewise gets only an empty _hiragana output.
        /// </summary>
        public void main_sub6()
        {
            _Form1.stop_flag = true;
            _Form1.end_flag = false;
            foreach (string strFile in _Form1.strFileName)
            {
                if (IsBinaryFile(strFile))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { strFile + ":テキストファイルじゃないです。", 2 });
                }
                else
                {
                    hiragana_ka(strFile);
                }
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "終わりました。", 2 });
            _Form1.end_flag = true;
        }
        /// <summary>
        /// Same driver with tangyo_bug_as_fix as the per-file pass. That pass finds the English
        /// source from the selected path by turning _deep.srt into .srt, so the translated file is
        /// the one to select.
        /// </summary>
        public void main_sub9()
        {
            _Form1.stop_flag = true;
            _Form1.end_flag = false;
            foreach (string strFile in _Form1.strFileName)
            {
                if (IsBinaryFile(strFile))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { strFile + ":テキストファイルじゃないです。", 2 });
                }
                else
                {
                    tangyo_bug_as_fix(strFile);
                }
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "終わりました。", 2 });
            _Form1.end_flag = true;
        }
        /// <summary>
        /// Same driver with e_fix as the per-file pass. Neither this loop nor e_fix tests
        /// stop_flag, so once started every selected file is processed even after a stop.
        /// </summary>
        public void main_sub5()
        {
            _Form1.stop_flag = true;
            _Form1.end_flag = false;
            foreach (string strFile in _Form1.strFileName)
            {
                if (IsBinaryFile(strFile))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { strFile + ":テキストファイルじゃないです。", 2 });
                }
                else
                {
                    e_fix(strFile);
                }
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "終わりました。", 2 });
            _Form1.end_flag = true;
        }
        /// <summary>
        /// Repairs a DeepL output file line by line against its English source. The source is
        /// parsed into a table of cues keyed by cue number. Each dialogue line of the translation
        /// is then tested by bug_check, houga_check, as_check (only with the emoji setting on) and
        /// book_live_check in that order, and the first match replaces the line with a fresh
        /// translation of the English cue with the same number. Cue numbers, timelines, blank lines
        /// and lines that pass every check are copied, and the whole result is appended to a
        /// _bug_fix file in one write.
        /// </summary>
        private void tangyo_bug_as_fix(string path)
        {
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { path + ":deeplのバグ&ブックライブを修正します。", 2 });
            int NUMBER = 0;
            // Gets columns only when the English file exists. Without them the later lookup finds
            // no rows, the English text for a replacement is empty, and a flagged line is replaced
            // by an empty string, because trans_g hands back empty input unchanged.
            System.Data.DataTable worksheet = new System.Data.DataTable("table1");
            string text_path = path;
            // Replace changes only a name containing _deep.srt, so for "movie_deep.srt" the source
            // is "movie.srt". For any other name text_path equals path, and the translated file is
            // parsed as its own source.
            text_path = text_path.Replace("_deep.srt", ".srt");
            if (!File.Exists(text_path))
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { text_path + "deeplの翻訳文に対応した英文ファイルが無いのでこの機能は使えません。", 2 });
            }
            if (File.Exists(text_path))
            {
                // An empty or unknown encoding name makes GetEncoding throw. The catch logs it and
                // txt stays empty, which leaves the table with columns but no rows.
                string encode = config_text_read("読み込み文字コード");
                string txt = "";
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(text_path, System.Text.Encoding.GetEncoding(encode));
                    txt = sr.ReadToEnd();
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                finally
                {
                    try
                    {
                        if (sr != null)
                        {
                            sr.Close();
                            sr.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }

                // Strips tags from the English text before parsing, so the cue text later handed
                // to trans_g carries no markup. The eight Replace calls cover i and b in both
                // cases, and the two patterns then remove any other tag made only of letters, such
                // as <u> or </font>; a tag with attributes, such as <font color=...>, is left in
                // place.
                if (config_bool_read("タグは自働除去する", _Form1))
                {
                    txt = txt.Replace("<i>", "");
                    txt = txt.Replace("</i>", "");
                    txt = txt.Replace("<b>", "");
                    txt = txt.Replace("</b>", "");
                    txt = txt.Replace("<I>", "");
                    txt = txt.Replace("</I>", "");
                    txt = txt.Replace("<B>", "");
                    txt = txt.Replace("</B>", "");
                    txt = Regex.Replace(txt, "<[a-zA-Z]+>", "");
                    txt = Regex.Replace(txt, "</[a-zA-Z]+>", "");
                }
                // 音符除去するかの処理
                if (config_bool_read("音符を除去", _Form1))
                {
                    // Removes the listed note characters anywhere. Because of
                    // RegexOptions.Multiline, the last call also removes a '?' at the start of
                    // every line; without Multiline only a '?' at the very start of the text would
                    // go.
                    txt = txt.Replace("#", "");
                    txt = txt.Replace("♪", "");
                    txt = txt.Replace("𪚥", "");
                    txt = txt.Replace("𪛔", "");
                    txt = Regex.Replace(txt, "^\\?", "", RegexOptions.Multiline);
                }
                try
                {
                    // One row per cue: the number parsed from the cue-number line, the raw
                    // timeline line, and the dialogue, whose lines are joined with '\n'.
                    worksheet.Columns.Add("number", typeof(int));
                    worksheet.Columns.Add("timeline", typeof(string));
                    worksheet.Columns.Add("word", typeof(string));
                    DataRow myRow = null;
                    int count = 0;
                    string before_timeline = "";
                    string before_word = "";
                    try
                    {
                        // Splitting on '\n' alone leaves a trailing '\r' on each piece of a CRLF
                        // file. The patterns below allow \s or \r after the cue number, and the
                        // stored timeline and dialogue keep that '\r'.
                        string[] eng_lines = txt.Split('\n');
                        if (eng_lines != null)
                        {
                            // 一番近い上の行が数字という条件なら切り替えて正規表現で番号を入れる。
                            foreach (var test in eng_lines)
                            {
                                if (!string.IsNullOrEmpty(test))
                                {
                                    // A cue-number line closes the previous cue and opens a new
                                    // row; rows reach the table only here and after the loop, once
                                    // their cue is complete. Trace for "1", "00:00:01,000 -->
                                    // 00:00:02,000", "Hello", "there", "2": "1" opens row 1, the
                                    // timeline fills timeline, "Hello" sets word, "there" extends
                                    // it to "Hello\nthere", and "2" adds row 1 and opens row 2. A
                                    // dialogue line that starts with digits and a space, such as
                                    // "10 minutes", also matches here and opens a row.
                                    if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                                    {
                                        count++;
                                        // count > 1 skips the add on the first cue-number line,
                                        // when myRow is still null.
                                        if (count > 1)
                                        {
                                            try
                                            {
                                                worksheet.Rows.Add(myRow);
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine(e.Message + e.StackTrace);
                                                // エラー処理
                                            }
                                        }
                                        try
                                        {
                                            myRow = worksheet.NewRow();
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                        before_word = "";
                                        before_timeline = "";
                                        // 数値の場合は番号が入るのでnumber列に入れる。
                                        try
                                        {
                                            // If the number cannot be parsed, the error goes to
                                            // the console, the number column stays DBNull, and
                                            // parsing goes on with that row.
                                            NUMBER = int.Parse(regexp_class.reg_chu_mline(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1));
                                            myRow["number"] = NUMBER;
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                    }
                                    // 前一行が数字でその行がpart1.5の正規表現の場合はカラムのtimelineに入れる
                                    if (Regex.IsMatch(test, @"^[\.,0-9:]+[\s\->]+[\s\.,0-9:]+"))
                                    {
                                        // A timeline line such as "00:00:01,000 --> 00:00:02,000"
                                        // is stored on the open row, and both trackers are
                                        // cleared, so the next dialogue line starts a fresh word
                                        // value instead of extending an older one.
                                        before_timeline = "";
                                        before_word = "";
                                        myRow["timeline"] = test;
                                    }
                                    // 文字列は番号が最終行、タイムラインが最終行有の場合
                                    if (Regex.IsMatch(test, @"^[\.,0-9:]+[\s\->]+[\s\.,0-9:]+") || Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                                    {
                                        // Number and timeline lines never count as dialogue.
                                        // continue keeps them out of the word column and leaves
                                        // before_timeline empty for the first dialogue line of the
                                        // cue.
                                        before_word = "";
                                        before_timeline = "";
                                        continue;
                                    }
                                    // 文字の挿入処理
                                    if (!string.IsNullOrEmpty(test) && test.Length > 1)
                                    {
                                        // カラムのword空でタイムラインの場合は単行
                                        if (!string.IsNullOrEmpty(before_timeline))
                                        {
                                            // before_timeline holds the previous non-empty line
                                            // when that line was dialogue, so a second dialogue
                                            // line in the same cue is appended after a '\n'
                                            // instead of overwriting word.
                                            if (before_timeline.Length > 0)
                                            {
                                                before_word += "\n" + test;
                                                // カラムのwordに入れる。
                                                try
                                                {
                                                    myRow["word"] = before_word;
                                                    continue;
                                                }
                                                catch (Exception e)
                                                {
                                                    Console.WriteLine(e.Message + e.StackTrace);
                                                    // エラー処理
                                                    continue;
                                                }
                                            }
                                        }
                                        try
                                        {
                                            // First dialogue line of the cue. A one-character line
                                            // never gets here, because the test above requires at
                                            // least two characters.
                                            myRow["word"] = test;
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                        before_word = test;
                                    }
                                    // 文字列を残しておく（2行以上あるかの判定で使う）
                                    before_timeline = test;
                                }
                            }
                            // The last cue has no following number line to close it, so it is
                            // added here. If the text had no cue number at all, myRow is null,
                            // Rows.Add throws, and the catch leaves the table empty.
                            try
                            {
                                worksheet.Rows.Add(myRow);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + e.StackTrace);
                                // エラー処理
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message + e.StackTrace);
                        // エラー処理
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message + e.StackTrace);
                    // エラー処理
                }
            }
            // The translated file itself is read with the same encoding setting. On failure text1
            // stays empty, and the pass writes only blank lines.
            string encode1 = config_text_read("読み込み文字コード");
            string text1 = "";
            StreamReader sr1 = null;
            try
            {
                sr1 = new StreamReader(path, System.Text.Encoding.GetEncoding(encode1));
                text1 = sr1.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr1 != null)
                    {
                        sr1.Close();
                        sr1.Dispose();
                    }
                }
                catch (Exception e)
                {
                }
            }

            // 出力ファイル名を作る
            string after_path = path;
            // Output naming, traced: "movie_deep.srt" becomes "movie_deep_bug_fix.srt". Replace
            // changes every occurrence. A path without .srt, .vtt or .txt is left unchanged, so it
            // always exists and takes the fallback below.
            after_path = after_path.Replace(".srt", "_bug_fix.srt");
            after_path = after_path.Replace(".vtt", "_bug_fix.vtt");
            after_path = after_path.Replace(".txt", "_bug_fix.txt");
            // 存在してたら
            if (File.Exists(after_path))
            {
                // When the name is taken, "_bug_fix.txt" is added once, giving
                // "movie_deep_bug_fix.srt_bug_fix.txt". If that also exists it is reused, and
                // write appends to what is already there.
                after_path = after_path + "_bug_fix.txt";
            }

            if (!File.Exists(after_path))
            {
                // Creating the file here makes it exist even when the run is stopped just below;
                // write later opens it in append mode.
                FileStream fs = null;
                try
                {
                    fs = File.Create(after_path);
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                finally
                {
                    try
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                    }
                }
            }
            // The stop test comes after the output file is created, so a stopped run still leaves
            // an empty output file.
            if (!_Form1.stop_flag)
            {
                return;
            }
            string txt_tra = "";
            string txt_tr = "";
            string[] lines = null;
            int size = 0;
            try
            {
                // Splits on '\n' first. When that yields one piece the text has no '\n', and it is
                // tried again with '\r' to handle files with bare carriage returns. An empty text
                // gives one empty piece either way.
                lines = text1.Split('\n');
                size = lines.Length;
                if (size == 1)
                {
                    lines = text1.Split('\r');
                }
                size = lines.Length;
                // Progress is set up only for more than one line; the per-line updates below use
                // the same guard.
                if (size > 1)
                {
                    _Form1.Dispatcher.Invoke(() =>
                    {
                        _Form1.prog2(size, 2);
                        _Form1.prog2(0, 1);
                    });
                }
                // number holds the value of the most recent cue-number line and selects the
                // English row for every dialogue line after it. before_text keeps that line's raw
                // text for the log messages.
                int number = 0;
                string before_text = "";
                int prog_count = 0;
                if (lines != null)
                {
                    foreach (string text in lines)
                    {
                        Console.WriteLine(text);
                        prog_count++;
                        if (!_Form1.stop_flag)
                        {
                            break;
                        }
                        try
                        {
                            _Form1.Dispatcher.Invoke(() =>
                            {
                                size = lines.Length;
                                if (size > 1)
                                {
                                    if (lines.Length >= prog_count)
                                    {
                                        _Form1.prog2(prog_count, 3);
                                    }

                                }
                            });
                        }
                        catch (Exception e)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                        }
                        txt_tr = text;
                        // 文字列 空白
                        if (string.IsNullOrEmpty(text))
                        {
                            txt_tra = txt_tra + txt_tr + "\n";
                        }
                        // 番号
                        else if (Regex.IsMatch(text, @"^[0-9]+(\s|\r|\n|$)"))
                        {
                            txt_tra = txt_tra + txt_tr + "\n";
                            before_text = text;
                            try
                            {
                                number = int.Parse(text);
                                continue;
                            }
                            catch (Exception e)
                            {
                                Console.Write(e.Message + e.StackTrace);
                            }

                        }
                        // タイムライン
                        else if (Regex.IsMatch(text, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            txt_tra = txt_tra + txt_tr + "\n";
                        }
                        // 文字列
                        else
                        {
                            // Looks up the English row with the current cue number. When several
                            // rows share it, the foreach keeps the word of the last one, and with
                            // no match tmp_txt stays empty.
                            DataRow[] myDataRows = null;
                            try
                            {
                                myDataRows = (worksheet.AsEnumerable().Where(x => (int)x["number"] == number)).ToArray<DataRow>();
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + e.StackTrace);
                            }

                                string tmp_txt = "";
                            foreach (var Row in myDataRows)
                            {
                                try
                                {
                                    tmp_txt = Row["word"].ToString();
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message + e.StackTrace);
                                }
                            }
                            // The checks form an else-if chain, so at most one replacement is made
                            // per line and the order decides which log message appears. Each
                            // replacement is the translation of the whole English cue for this
                            // number, whichever line of the cue was flagged.
                            if (bug_check(txt_tr))
                            { // 邦画、ブックライブのチェックを複数かけるのは重そうだからif elseで。
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + before_text + " 無意味な文字列なので修正します:" + txt_tr, 2 });
                                txt_tr = trans_g(tmp_txt, 0, "");
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文:" + tmp_txt + " 翻訳文：" + txt_tr, 2 });

                                txt_tra = txt_tra + txt_tr + "\n";
                            }
                            else if (houga_check(txt_tr))
                            { // 邦画、ブックライブのチェックを複数かけるのは重そうだからif elseで。
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + before_text + ":邦画のワードがあるので修正します:" + txt_tr, 2 });
                                txt_tr = trans_g(tmp_txt, 0, "");
                                txt_tr = trans_deep(tmp_txt, 0, "");
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文:" + tmp_txt + " 翻訳文：" + txt_tr, 2 });
                                txt_tra = txt_tra + txt_tr + "\n";
                            }
                            else if (config_bool_read("DeepL絵文字修正", _Form1) && as_check(txt_tr))
                            { // 邦画、ブックライブのチェックを複数かけるのは重そうだからif elseで。
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + before_text + "アスキーアートで修正します:" + txt_tr, 2 });
                                txt_tr = trans_g(tmp_txt, 0, "");
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文:" + tmp_txt + " 翻訳文：" + txt_tr, 2 });
                                txt_tra = txt_tra + txt_tr + "\n";
                            }
                            else if (book_live_check(txt_tr))
                            { // 邦画、ブックライブのチェックを複数かけるのは重そうだからif elseで。
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + before_text + "ブックライブの宣伝なので修正します:" + txt_tr, 2 });
                                txt_tr = trans_g(tmp_txt, 0, "");
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文:" + tmp_txt + " 翻訳文：" + txt_tr, 2 });
                                txt_tra = txt_tra + txt_tr + "\n";
                            }
                            else
                            {
                                if (config_bool_read("DeepL絵文字修正", _Form1))
                                {
                                    bool as_flag = as_check(txt_tr);
                                    Console.WriteLine(as_flag);
                                    if (as_flag)
                                    { // 邦画、ブックライブのチェックを複数かけるのは重そうだからif elseで。
                                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + before_text + "アスキーアートで修正します:" + txt_tr, 2 });
                                        txt_tr = trans_g(tmp_txt, 0, "");
                                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文:" + tmp_txt + " 翻訳文：" + txt_tr, 2 });
                                        txt_tra = txt_tra + txt_tr + "\n";
                                        continue;
                                    }
                                }
                                txt_tra = txt_tra + txt_tr + "\n";
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                // エラー処理
            }
            // Final progress update with the full line count. It also runs when the loop stopped
            // early.
            try
            {
                _Form1.Dispatcher.Invoke(() =>
                {
                    _Form1.prog2(lines.Length, 3);
                });

            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }

            // The rebuilt text goes out in one append. A stop breaks out of the loop above, and
            // the lines gathered so far are still written.
            write(txt_tra, after_path);
        }
        /// <summary>
        /// Returns true when any dialogue line contains 'ω', '(' or ')'. Lines that are empty,
        /// whitespace only, one character long, bare digits or timelines are skipped. Example:
        /// "やった(^ω^)" gives true, and "やった" gives false.
        /// </summary>
        private bool as_check(string text)
        {
            bool flag = false;
            if (string.IsNullOrEmpty(text))
            {
                return flag; 
            }
            try
            {
                string[] lines = text.Split('\n');
                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                        if (!string.IsNullOrEmpty(text1) && !Regex.IsMatch(text1, @"^[\s]+$") && text1.Length >= 2 && !Regex.IsMatch(text1, @"^[0-9]+$") && !Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            if (Regex.IsMatch(text1, @"(ω|\(|\))"))
                            {
                                flag = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Re-translates lines that are still in English. Every dialogue line is first stripped of
        /// letter-only tags and note characters. When english_check then finds no Japanese and only
        /// Latin letters and simple punctuation, the line is replaced with trans_g's translation
        /// and both texts are logged. All other lines are copied, and the result is appended to a
        /// _tangyo_fix file in one write.
        /// </summary>
        private void tangyo_fix(string path)
        {
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { path + ":deeplの単行英文を修正します。", 2 });
            string encode = config_text_read("読み込み文字コード");
            string text = "";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(path, System.Text.Encoding.GetEncoding(encode));
                text = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (Exception e)
                {

                }
            }

            // 出力ファイル名を作る
            string after_path = path;
            // Same naming rule as the other passes: "movie.srt" becomes "movie_tangyo_fix.srt",
            // and "_tangyo_fix.txt" is added once if that file already exists.
            after_path = after_path.Replace(".srt", "_tangyo_fix.srt");
            after_path = after_path.Replace(".vtt", "_tangyo_fix.vtt");
            after_path = after_path.Replace(".txt", "_tangyo_fix.txt");
            // 存在してたら
            if (File.Exists(after_path))
            {
                after_path = after_path + "_tangyo_fix.txt";
            }

            if (!File.Exists(after_path))
            {
                FileStream fs = null;
                try
                {
                    fs = File.Create(after_path);
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                finally
                {
                    try
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                    }
                }
            }
            if (!_Form1.stop_flag)
            {
                return;
            }
            string txt_tra = "";
            string txt_tr = "";
            string[] lines = null;
            int size = 0;
            try
            {
                // 改行込みの場合一気に翻訳にかけると重いので複数に分ける。
                lines = text.Split('\n');
                size = lines.Length;
                if (size == 1)
                {
                    lines = text.Split('\r');
                }
                size = lines.Length;
                if (size > 1)
                {
                    _Form1.Dispatcher.Invoke(() =>
                    {
                        _Form1.prog2(size, 2);
                        _Form1.prog2(0, 1);
                    });
                }
                int prog_count = 0;
                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                       
                        Console.WriteLine(text1);
                        prog_count++;
                        if (!_Form1.stop_flag)
                        {
                            break;
                        }
                        try
                        {
                            _Form1.Dispatcher.Invoke(() =>
                            {
                                size = lines.Length;
                                if (size > 1)
                                {
                                    if (lines.Length >= prog_count)
                                    {
                                        _Form1.prog2(prog_count, 3);
                                    }
                                }
                            });
                        }
                        catch (Exception e)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                        }
                        txt_tr = text1;
                        // 文字列 空白
                        if (string.IsNullOrEmpty(text1))
                        {
                            txt_tra = txt_tra + txt_tr + "\n";
                        }
                        // 番号
                        else if (Regex.IsMatch(text1, @"^[0-9]+\s"))
                        {
                            // This pattern needs whitespace after the digits, so "12\r" from a
                            // CRLF file matches but a bare "12" from an LF file does not. That
                            // line falls through to the else branch, where english_check skips
                            // pure digits, so it is still copied unchanged.
                            txt_tra = txt_tra + txt_tr + "\n";
                        }
                        // タイムライン
                        else if (Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            txt_tra = txt_tra + txt_tr + "\n";
                        }
                        else
                        {
                            // 判定に漏れた可能性がある文字列を修正しておく。
                            txt_tr = txt_tr.Replace("<i>", "");
                            txt_tr = txt_tr.Replace("</i>", "");
                            txt_tr = txt_tr.Replace("<b>", "");
                            txt_tr = txt_tr.Replace("</b>", "");
                            txt_tr = Regex.Replace(txt_tr, "<[a-zA-Z]+>", "");
                            txt_tr = Regex.Replace(txt_tr, "</[a-zA-Z]+>", "");
                            // 音符除去
                            txt_tr = txt_tr.Replace("♪", "");
                            // The '$266B' and '$266C' strings are removed as literal text; Replace
                            // does not treat them as escapes.
                            txt_tr = txt_tr.Replace("$266B", "");
                            txt_tr = txt_tr.Replace("$266C", "");
                            txt_tr = txt_tr.Replace("#", ""); // 音符除去
                            txt_tr = Regex.Replace(txt_tr, "^\\?", ""); // 歌詞の？除去
                            // Stripping happens before the check and stays in the output even when
                            // the line is not translated, so Japanese lines also lose their tags
                            // and notes in this pass.
                            if (english_check(txt_tr))
                            {
                                string org_txt = txt_tr;
                                // org_txt keeps the stripped English for the log line, since
                                // txt_tr is overwritten. trans_g hands back anything shorter than
                                // two characters unchanged.
                                txt_tr = trans_g(txt_tr, 0, "");
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文:" + org_txt + " 翻訳文：" + txt_tr, 2 });
                                txt_tra = txt_tra + txt_tr + "\n";
                            }
                            else
                            {
                                txt_tra = txt_tra + txt_tr + "\n";
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                // エラー処理
            }
            try
            {
                _Form1.Dispatcher.Invoke(() =>
                {
                    _Form1.prog2(lines.Length, 3);
                });
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            write(txt_tra, after_path);
        }
        /// <summary>
        /// Adds readings. Every dialogue line containing a CJK ideograph in U+4E00–U+9FFF is
        /// replaced by KanjiToHiragana's phonetic reading, with full-width letters and digits
        /// narrowed; other lines are copied. The result goes to a _hiragana file in one write.
        /// </summary>
        private void hiragana_ka(string path)
        {
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { path + "をひらがな化します。", 2 });
            string encode = config_text_read("読み込み文字コード");
            string text = "";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(path, System.Text.Encoding.GetEncoding(encode));
                text = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (Exception e)
                {

                }
            }

            // 出力ファイル名を作る
            string after_path = path;
            after_path = after_path.Replace(".srt", "_hiragana.srt");
            after_path = after_path.Replace(".vtt", "_hiragana.vtt");
            after_path = after_path.Replace(".txt", "_hiragana.txt");
            // 存在してたら
            if (File.Exists(after_path))
            {
                after_path = after_path + "_hiragana.txt";
            }

            if (!File.Exists(after_path))
            {
                FileStream fs = null;
                try
                {
                    fs = File.Create(after_path);
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                finally
                {
                    try
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                    }
                }
            }
            if (!_Form1.stop_flag)
            {
                return;
            }
            string txt_tra = "";
            string txt_tr = "";
            string[] lines = null;
            int size = 0;
            try
            {
                lines = text.Split('\n');
                size = lines.Length;
                if (size == 1)
                {
                    lines = text.Split('\r');
                }
                size = lines.Length;
                if (size > 1)
                {
                    _Form1.Dispatcher.Invoke(() =>
                    {
                        _Form1.prog2(size, 2);
                        _Form1.prog2(0, 1);
                    });
                }
                int prog_count = 0;
                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                        prog_count++;
                        if (!_Form1.stop_flag)
                        {
                            // return rather than break: a stop here skips the final write, so the
                            // output file created above stays empty.
                            return;
                        }
                        try
                        {
                            _Form1.Dispatcher.Invoke(() =>
                            {
                                size = lines.Length;
                                if (size > 1)
                                {
                                    if (lines.Length >= prog_count)
                                    {
                                        _Form1.prog2(prog_count, 3);
                                    }
                                }
                            });
                        }
                        catch (Exception e)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                        }
                        txt_tr = text1;
                        // 文字列 空白
                        if (string.IsNullOrEmpty(text1))
                        {
                            txt_tra += txt_tr + "\n";
                        }
                        // 番号
                        else if (Regex.IsMatch(text1, @"^[0-9]+\s"))
                        {
                            txt_tra += txt_tr + "\n";
                        }
                        // タイムライン
                        else if (Regex.IsMatch(text1, @"^[,\.0-9:]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            txt_tra += txt_tr + "\n";
                        }
                        // 文字列
                        else
                        {
                            // Only lines with at least one ideograph in that range reach the IME.
                            // Kana-only and Latin lines are copied as read, tags included, because
                            // tag stripping happens inside KanjiToHiragana.
                            if (Regex.IsMatch(text1, @"[\u4E00-\u9FFF]+"))
                            {
                                try
                                {
                                    // KanjiToHiragana catches its own errors and then returns
                                    // the line without a reading.
                                    txt_tr = KanjiToHiragana(text1);
                                    txt_tra += txt_tr + "\n";
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message + e.StackTrace);
                                }
                            }
                            txt_tra += txt_tr + "\n";
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                // エラー処理
            }
            try
            {
                _Form1.Dispatcher.Invoke(() =>
                {
                    _Form1.prog2(lines.Length, 3);
                });
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            write(txt_tra, after_path);

        }
        /// <summary>
        /// Gets the reading of text from the MSIME.Japan COM object. Shows the error and returns
        /// text without a reading when the object cannot be created or a call fails.
        /// </summary>
        private string KanjiToHiragana(string text)
        {
            // Tag stripping is repeated here because hiragana_ka passes raw lines; it follows the
            // same setting as the whole-file stripping in the other passes.
            if (config_bool_read("タグは自働除去する", _Form1))
            { 
                text = text.Replace("<i>", "");
                text = text.Replace("</i>", "");
                text = text.Replace("<b>", "");
                text = text.Replace("</b>", "");
                text = Regex.Replace(text, "<[a-zA-Z]+>", "");
                text = Regex.Replace(text, "</[a-zA-Z]+>", "");
            }
            string strConv = "";
            IFELanguage ifeLang = null;

            try
            {
                // GetTypeFromProgID returns null when the IME is not registered. CreateInstance
                // then throws, and the general catch returns the text as it is.
                ifeLang = Activator.CreateInstance(Type.GetTypeFromProgID("MSIME.Japan")) as IFELanguage;
                // Open and GetPhonetic report failure through their int result. A nonzero value is
                // turned into an exception with Marshal.GetExceptionForHR, so one of the catches
                // below logs it and returns the text unchanged.
                int ret = ifeLang.Open();
                if (ret != 0)
                    throw Marshal.GetExceptionForHR(ret);
                ret = ifeLang.GetPhonetic(text, 1, -1, out strConv);
                if (ret != 0)
                    throw Marshal.GetExceptionForHR(ret);
                ifeLang.Close();
            }
            catch (COMException ex)
            {
                if (ifeLang != null)
                {
                    ifeLang.Close();
                }
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { ex.Message + ex.StackTrace, 2 });
                return text;
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                return text;
            }
            // Full-width digits, letters, colon, hyphen and ideographic space in the reading are
            // narrowed; for example "１２：３０" becomes "12:30".
            strConv = abc123ToHankaku(strConv);
            return strConv;
        }
        private string abc123ToHankaku(string s)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(
                "[０-９Ａ-Ｚａ-ｚ：－　]+");
            return re.Replace(s, new System.Text.RegularExpressions.MatchEvaluator(myReplacer));
        }
        /// <summary>
        /// MatchEvaluator for abc123ToHankaku. It converts one matched run with VbStrConv.Narrow
        /// and returns the result as the replacement.
        /// </summary>
        private string myReplacer(System.Text.RegularExpressions.Match m)
        {
            return Microsoft.VisualBasic.Strings.StrConv(
                m.Value, Microsoft.VisualBasic.VbStrConv.Narrow, 0);
        }
        /// <summary>
        /// Cleans a DeepL output file. error_fix first rewrites cue-number lines that carry a
        /// timeline or repeat the previous number; then, by setting, error_word_fix drops repeated
        /// dialogue lines that the English source does not repeat, and 俺 and 僕 become 私. The result
        /// is written to a _fix file. All of this sits in the finally block, so it runs even when
        /// reading failed and text is empty.
        /// </summary>
        private void e_fix(string path)
        {

            string encode = config_text_read("読み込み文字コード");
            string text = "";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(path, System.Text.Encoding.GetEncoding(encode));
                text = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (Exception e)
                {

                }
                // 表示エラー修正
                string afteratext = error_fix(text);
                // Runs on error_fix's output, so repeats are compared after the cue-number lines
                // have been rewritten.
                if(config_bool_read("DeepLで重複セリフを除去する", _Form1))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "重複セリフを除去します。", 2 });
                    // The English source is found by turning _deep.srt into .srt. For any other
                    // name text_path equals path, error_word_fix skips the source comparison, and
                    // every repeated line is dropped.
                    string text_path = path;
                    text_path = text_path.Replace("_deep.srt", ".srt");
                    afteratext = error_word_fix(afteratext, path, text_path);
                }
                if (config_bool_read("DeepLで俺や僕を私に修正する", _Form1))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "俺や僕を私に修正します。", 2 });
                    // Compounds that contain 僕 or 俺 but must survive are swapped to ASCII
                    // placeholders first and restored afterwards. Trace: "俺様と僕" becomes
                    // "ORESAMAと僕", then "ORESAMAと私", then "俺様と私". Placeholder text already present
                    // in a subtitle, such as "GEBOKU", is also turned into the compound on the way
                    // back.
                    afteratext = afteratext.Replace("下僕", "GEBOKU");
                    afteratext = afteratext.Replace("公僕", "KOUBOKU");
                    afteratext = afteratext.Replace("俺様", "ORESAMA");
                    afteratext = afteratext.Replace("僕", "私");
                    afteratext = afteratext.Replace("俺", "私");
                    afteratext = afteratext.Replace("GEBOKU", "下僕");
                    afteratext = afteratext.Replace("KOUBOKU", "公僕");
                    afteratext = afteratext.Replace("ORESAMA", "俺様");
                }
                // 出力ファイル名を作る
                string after_path = path;
                // Naming rule: "movie_deep.srt" becomes "movie_deep_fix.srt", and "_fix.txt" is
                // added once when that file exists.
                after_path = after_path.Replace(".srt", "_fix.srt");
                after_path = after_path.Replace(".vtt", "_fix.vtt");
                after_path = after_path.Replace(".txt", "_fix.txt");
                // 存在してたら
                if (File.Exists(after_path))
                {
                    after_path += "_fix.txt";
                }

                if (!File.Exists(after_path))
                {
                    FileStream fs = null;
                    try
                    {
                        fs = File.Create(after_path);
                    }
                    catch (Exception e)
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                    }
                    finally
                    {
                        try
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                        }
                    }
                }
                // Writes only when the output file exists, that is, when it was already there or
                // File.Create succeeded.
                if (File.Exists(after_path))
                {
                    write(afteratext, after_path);
                }
            }
        }
        /// <summary>
        /// Runs e_check on each non-binary selected file and discards its result; the findings
        /// reach the user only as log lines. Neither this loop nor e_check tests stop_flag.
        /// </summary>
        public void main_sub3()
        {
            _Form1.stop_flag = true;
            _Form1.end_flag = false;
            foreach (string strFile in _Form1.strFileName)
            {
                if (IsBinaryFile(strFile))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { strFile + ":テキストファイルじゃないです。", 2 });
                }
                else
                {
                    e_check(strFile);
                }
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "終わりました。", 2 });
            _Form1.end_flag = true;
        }
        /// <summary>
        /// Translates the contents of textbox_input with trans_g, puts the result back in the same
        /// box, and logs the elapsed time. An empty box skips translation but still logs the time.
        /// </summary>
        public void main_sub2()
        {
            _Form1.stop_flag = true;
            _Form1.end_flag = false;
            // ストップウォッチの作成
            Stopwatch sw = new Stopwatch();
            // 計測開始
            sw.Start();
            // UI入力からGoogle翻訳する
            string InputText = "";
            // Dispatcher.Invoke blocks until the lambda has run, so InputText already holds the
            // box text when it is tested below.
            _Form1.Dispatcher.Invoke(() =>
            {
                InputText = _Form1.textbox_input.Text;
            });
            if (!string.IsNullOrEmpty(InputText))
            {
                string trans_text = "";
                trans_text = trans_g(InputText, 0, "");
                // An empty result is logged but still written back, which clears the box.
                if (string.IsNullOrEmpty(trans_text))
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "翻訳された文字列が空です。取得に失敗しました。", 2 });
                }
                _Form1.Dispatcher.Invoke(() =>
                { _Form1.textbox_input.Text = trans_text; });
            }
            // 計測停止
            try
            {
                sw.Stop();
                // かかった時間を取得
                TimeSpan ts = sw.Elapsed;

                string result = "";
                // Builds the elapsed time from the TimeSpan parts, leaving out zero hours and
                // minutes; milliseconds appear only when the seconds part is zero. Traces: 75.3 s
                // gives "1分15秒", 60.5 s gives "1分500ミリ秒", and Days is never read, so exactly 25
                // hours reads as "1時間0ミリ秒".
                if (ts.Hours != 0)
                {
                    result = result + ts.Hours.ToString() + "時間";
                }
                if (ts.Minutes != 0)
                {
                    result = result + ts.Minutes.ToString() + "分";
                }
                if (ts.Seconds != 0)
                {
                    result = result + ts.Seconds.ToString() + "秒";
                }
                else
                {
                    result = result + ts.Milliseconds.ToString() + "ミリ秒";
                }
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { result, 2 });
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "終わりました。", 2 });
            _Form1.end_flag = true;
        }
        /// <summary>
        /// Tells whether the English cue with the given number repeats a line back to back. The
        /// word text of the last row with that number is split on '\n', and consecutive pieces are
        /// compared: "Go!\nGo!" gives true, "Go!\nNow!" false. When no row has the number, text1
        /// stays empty, its single empty piece equals the initial empty text, and the result is
        /// true.
        /// </summary>
        private bool word_dup_check(System.Data.DataTable data_table, int number)
        {
            DataRow[] myDataRows = null;
            try
            {
                myDataRows = (data_table.AsEnumerable().Where(x => (int)x["number"] == number)).ToArray<DataRow>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
             string text = "";
            bool flag = false;
            string text1 = "";
            foreach (var Row in myDataRows)
            {
                try
                {
                    text1 = Row["word"].ToString();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            }
            try
            {
                string[] lines = text1.Split('\n');
                if (lines != null)
                {
                    foreach (string txt1 in lines)
                    {

                        if (txt1.Equals(text))
                        {
                            flag = true;
                        }
                        text = txt1;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;

        }
        /// <summary>
        /// Reports problems in a translated subtitle file without changing it: repeated or
        /// decreasing cue numbers, a cue number followed by its timeline on the same line, a line
        /// repeated verbatim, and a dialogue line repeated back to back within a cue. For the last
        /// case the English source, when found, is parsed into a cue table, and a repeat that also
        /// occurs there is accepted. Returns true when anything was reported.
        /// </summary>
        private bool e_check(string path)
        {
            string encode = config_text_read("読み込み文字コード");
            string text = "";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(path, System.Text.Encoding.GetEncoding(encode));
                text = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (Exception e)
                {

                }

            }

            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "セリフの重複チェックをします。", 2 });

            // 翻訳前の字幕を取得
            
            string jikan_text = "";
            StreamReader srj = null;

            string jikan_path = path;
            // The English source has the same name with _deep.srt turned into .srt. When the name
            // has no _deep.srt the two paths are equal, and the source comparison is skipped
            // instead of comparing the file with itself.
            jikan_path = jikan_path.Replace("_deep.srt", ".srt");
            if (!File.Exists(jikan_path)|| jikan_path.Equals(path))
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { jikan_path + "翻訳前の字幕ファイルが無いです。セリフの重複で原文のチェックはしません。", 2 });
            }
            if (File.Exists(jikan_path) && !jikan_path.Equals(path))
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { jikan_path + "翻訳前の字幕ファイルがあります。セリフの重複で原文のチェックをします。", 2 });
                try
                {
                    srj = new StreamReader(jikan_path, System.Text.Encoding.GetEncoding(encode));
                    jikan_text = srj.ReadToEnd();
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                finally
                {
                    try
                    {
                        if (srj != null)
                        {
                            srj.Close();
                            srj.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            int NUMBER = 0;
            // エラーが有ったか
            bool error_flag = false;
            System.Data.DataTable worksheet = new System.Data.DataTable("table1");
            if (File.Exists(jikan_path) && !jikan_path.Equals(path))
            {
                try
                {
                    // Same cue parsing as in tangyo_bug_as_fix: one row per cue number, with its
                    // timeline and its dialogue lines joined by '\n'.
                    worksheet.Columns.Add("number", typeof(int));
                    worksheet.Columns.Add("timeline", typeof(string));
                    worksheet.Columns.Add("word", typeof(string));
                    DataRow myRow = null;
                    int count = 0;
                    string before_timeline = "";
                    string before_word = "";
                    try
                    {
                        string[] lines = jikan_text.Split('\n');
                        if (lines != null)
                        {
                            // 一番近い上の行が数字という条件なら切り替えて正規表現で番号を入れる。
                            foreach (var test in lines)
                            {
                                if (!string.IsNullOrEmpty(test))
                                {
                                    if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                                    {
                                        count++;
                                        if (count > 1)
                                        {
                                            try
                                            {
                                                worksheet.Rows.Add(myRow);
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine(e.Message + e.StackTrace);
                                                // エラー処理
                                            }
                                        }
                                        try
                                        {
                                            myRow = worksheet.NewRow();
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                        before_word = "";
                                        before_timeline = "";
                                        // 数値の場合は番号が入るのでnumber列に入れる。
                                        try
                                        {
                                            NUMBER = int.Parse(regexp_class.reg_chu_mline(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1));
                                            myRow["number"] = NUMBER;
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                    }
                                    // 前一行が数字でその行がpart1.5の正規表現の場合はカラムのtimelineに入れる
                                    if (Regex.IsMatch(test, @"^[\.,0-9:]+[\s\->]+[\s\.,0-9:]+"))
                                    {
                                        before_timeline = "";
                                        before_word = "";
                                        myRow["timeline"] = test;
                                    }
                                    // 文字列は番号が最終行、タイムラインが最終行有の場合
                                    if (Regex.IsMatch(test, @"^[\.,0-9:]+[\s\->]+[\s\.,0-9:]+") || Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                                    {
                                        before_word = "";
                                        before_timeline = "";
                                        continue;
                                    }
                                    // 文字の挿入処理
                                    if (!string.IsNullOrEmpty(test) && test.Length > 1)
                                    {
                                        // カラムのword空でタイムラインの場合は単行
                                        if (!string.IsNullOrEmpty(before_timeline))
                                        {
                                            if (before_timeline.Length > 0)
                                            {
                                                before_word += "\n" + test;
                                                // カラムのwordに入れる。
                                                try
                                                {
                                                    myRow["word"] = before_word;
                                                    continue;
                                                }
                                                catch (Exception e)
                                                {
                                                    Console.WriteLine(e.Message + e.StackTrace);
                                                    // エラー処理
                                                    continue;
                                                }
                                            }
                                        }
                                        try
                                        {
                                            myRow["word"] = test;
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                        before_word = test;
                                    }
                                    // 文字列を残しておく（2行以上あるかの判定で使う）
                                    before_timeline = test;
                                }
                            }
                            try
                            {
                                worksheet.Rows.Add(myRow);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + e.StackTrace);
                                // エラー処理
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message + e.StackTrace);
                        // エラー処理
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message + e.StackTrace);
                    // エラー処理
                }
            }
            try
            {
                // The translated text is split like in the other passes, '\n' first and '\r' when
                // that gives one piece. Empty pieces are skipped entirely, so they never reset
                // befare_text or befare_word.
                string[] lines = text.Split('\n');
                if (lines.Length == 1)
                {
                    lines = text.Split('\r');
                }
                NUMBER = 0;
                // coutn holds the cue number in force at the previous non-empty line. befare_text
                // holds the previous non-empty line, and befare_word the previous dialogue line of
                // the current cue.
                int coutn = 0;
                string befare_text = "";
                string befare_word = "";
                if (lines != null)
                {
                    foreach (string test in lines)
                    {
                        if (!string.IsNullOrEmpty(test))
                        {
                            string sub_txt = "";
                            // 番号が数字の時
                            if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                            {
                                // 数値化
                                try
                                {
                                    sub_txt = regexp_class.reg_chu_mline(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1);
                                    NUMBER = int.Parse(sub_txt);
                                    // 上の番号と同じならエラー、上の番号より小さい場合もエラー
                                    if (coutn == NUMBER)
                                    {
                                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー発見:番号の重複 該当番号" + sub_txt, 2 });
                                        error_flag = true;
                                    }
                                    else if (coutn > NUMBER - 1)
                                    {
                                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー発見:番号の順序の異常 該当文字列" + test + "　該当番号" + NUMBER.ToString(), 2 });
                                        error_flag = true;
                                    }
                                    // 改行が無く番号とタイムラインが並ぶ場合
                                    if (Regex.IsMatch(test, @"^[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+[、\u4E00-\u9FFF\u30A0-\u30FF\u3040-\u309F]+\n"))
                                    {
                                        error_flag = true;
                                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー発見:番号の後に改行無しでタイムライン 該当文字列：" + test + " 該当番号" + NUMBER.ToString(), 2 });
                                    }
                                    else if (Regex.IsMatch(test, @"^" + sub_txt + " [\\s\\.,0-9:]+[\\s\\->]+[\\s\\.,0-9:]+"))
                                    {
                                        error_flag = true;
                                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー発見:番号の後に改行無しでタイムライン 該当行" + NUMBER.ToString(), 2 });
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message + e.StackTrace);
                                }
                                // 直前文字列が同じでタイムラインがある＆番号が数字の場合はエラー
                                if (test.Equals(befare_text) && Regex.IsMatch(test, @"^[0-9]+ [\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+"))
                                {
                                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー発見:同一タイムラインの繰り返し 該当文字列：" + test + " 該当番号:" + NUMBER.ToString(), 2 });
                                    error_flag = true;
                                }
                            }
                            // 直前文字列が同じ＆番号が空の場合はエラー
                            if (test.Equals(befare_text) && Regex.IsMatch(test, @"^[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+[、\u4E00-\u9FFF\u30A0-\u30FF\u3040-\u309F]+"))
                            {
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー疑惑:同一文字列の繰り返し 該当番号：" + NUMBER.ToString() + "　該当文字列：" + test, 2 });
                                error_flag = true;
                            }
                            // 文字列の処理
                            if (!string.IsNullOrEmpty(test) && test.Length > 1)
                            {
                                // タイムラインの時かつ一番近い上の行が数字は処理をしない
                                if (Regex.IsMatch(test, @"^[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+") || Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                                {
                                    // Number and timeline lines end the current run of dialogue,
                                    // so identical lines in two different cues are never compared.
                                    befare_word = "";
                                }
                                else
                                {
                                    // 文字列の直列チェック
                                    if (test.Equals(befare_word))
                                    {
                                        // A repeated dialogue line is accepted when word_dup_check
                                        // finds the same back-to-back repeat in the English cue
                                        // with the current number. That check also answers true
                                        // when the table has no such cue.
                                        bool jikan_flag = false;
                                        if (File.Exists(jikan_path) && !jikan_path.Equals(path))
                                        {
                                            jikan_flag = word_dup_check(worksheet, NUMBER);
                                        }
                                        if (jikan_flag)
                                        {
                                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー疑惑:同一セリフの繰り返し。原文チェックにより原文もセリフを繰り返してると判明したので問題無し。 該当文字列：" + test + "　該当番号：" + NUMBER.ToString(), 2 });
                                        }
                                        // フラグがtrueの場合は原文でも繰り返してるので問題無しとみなす。
                                        if (!jikan_flag)
                                        {
                                            error_flag = true;
                                            if (File.Exists(jikan_path))
                                            {
                                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー疑惑:同一セリフの繰り返し(原文チェック済み） 該当文字列：" + test + "　該当番号：" + NUMBER.ToString(), 2 });
                                            }
                                            else
                                            {
                                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー疑惑:同一セリフの繰り返し(原文チェック無し） 該当文字列：" + test + "　該当番号：" + NUMBER.ToString(), 2 });
                                            }
                                        }
                                    }
                                    befare_word = test;
                                }
                            }
                            // Copied after every non-empty line. NUMBER changes only on cue-number
                            // lines, so coutn still ends up as the last cue number seen.
                            coutn = NUMBER;
                            befare_text = test;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                // エラー処理
            }
            if (!error_flag)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラーは無いです。", 2 });
            }
            return error_flag;
        }
        /// <summary>
        /// Translation driver. Each selected path is handled as a file through file_get or a folder
        /// through folder_get, which recurses; then every path waiting in the window's queue is
        /// taken out and handled the same way, and the elapsed time is logged. prog tracks files
        /// while file_get drives prog2 for lines. A stop ends the file loop and the queue loop, but
        /// the timing and the final message still run.
        /// </summary>
        public void main_sub()
        {
            _Form1.stop_flag = true;
            _Form1.end_flag = false;
            // ストップウォッチの作成
            Stopwatch sw = new Stopwatch();
            // 計測開始
            sw.Start();
            try
            {
                int size = _Form1.strFileName.Length;
                // With a single selected path the file progress bar is left alone; the per-file
                // updates below use the same guard.
                if (size > 1)
                {
                    _Form1.Dispatcher.Invoke(() =>
                    {
                        _Form1.prog(size, 2);
                        _Form1.prog(0, 1);
                    });
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }

            int prog_count = 0;
            foreach (string s in _Form1.strFileName)
            {
                prog_count++;
                if (File.Exists(s))
                {
                    file_get(s);
                }
                // A path is tested both as a file and as a directory; a path that is neither is
                // passed over silently.
                if (Directory.Exists(s))
                {
                    folder_get(s);
                }
                // The stop test follows the path just handled, so a stop inside file_get ends that
                // file early and then this loop.
                if (!_Form1.stop_flag)
                {
                    break;
                }
                try
                {
                    _Form1.Dispatcher.Invoke(() =>
                    {
                        if (_Form1.strFileName.Length > 1)
                        {
                            if (_Form1.strFileName.Length >= prog_count)
                            {
                                _Form1.prog(prog_count, 3);
                            }
                        }
                    });
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
            }
            try
            {
                _Form1.Dispatcher.Invoke(() =>
                {
                    if (_Form1.strFileName.Length > 1)
                    {
                        if (_Form1.strFileName.Length >= prog_count)
                        {
                            _Form1.prog(_Form1.strFileName.Length, 3);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            // キューに貯めたものを取得
            try
            {
                // Queued paths are removed with Dequeue only when handled, so a stopped run leaves
                // the rest in the queue. The loop runs while the queue has items, so paths
                // enqueued during the loop are handled too, while progress counts only up to
                // q_max, the size taken at the start.
                if (_Form1.queue != null)
                {
                    if (_Form1.queue.Count > 0)
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "キューに入れた動画をダウンロードを開始します。処理数：" + _Form1.queue.Count.ToString(), 2 });
                        try
                        {
                            _Form1.Dispatcher.Invoke(() =>
                            {
                                _Form1.prog(0, 1);
                                _Form1.prog(_Form1.queue.Count, 2);
                            });
                        }
                        catch (Exception e)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                        }
                        int count2 = 0;
                        int q_max = _Form1.queue.Count();
                        // queueからアイテムを一つずつ取得する
                        while (0 < _Form1.queue.Count)
                        {
                            count2++;
                            // ストップボタンが押下されたらその時点でループを止める
                            if (!_Form1.stop_flag)
                            {
                                break;
                            }
                            try
                            {
                                _Form1.Dispatcher.Invoke(() =>
                                {
                                    if (q_max >= count2)
                                    {
                                        _Form1.prog(count2, 3);
                                    }
                                });
                            }
                            catch (Exception e)
                            {
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                            }
                            // A queued path that is neither a file nor a folder is removed and
                            // dropped.
                            string s = _Form1.queue.Dequeue();
                            if (File.Exists(s))
                            {
                                file_get(s);
                            }
                            else
                            {
                                if (Directory.Exists(s))
                                {
                                    folder_get(s);
                                }
                                if (!_Form1.stop_flag)
                                {
                                    break;
                                }
                            }
                        }
                        try
                        {
                            _Form1.Dispatcher.Invoke(() =>
                            {
                                _Form1.prog(q_max, 3);
                            });
                        }
                        catch (Exception e)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            // 計測停止
            try
            {
                sw.Stop();
                // かかった時間を取得
                TimeSpan ts = sw.Elapsed;

                string result = "";
                if (ts.Hours != 0)
                {
                    result = result + ts.Hours.ToString() + "時間";
                }
                if (ts.Minutes != 0)
                {
                    result = result + ts.Minutes.ToString() + "分";
                }
                if (ts.Seconds != 0)
                {
                    result = result + ts.Seconds.ToString() + "秒";
                }
                else
                {
                    result = result + ts.Milliseconds.ToString() + "ミリ秒";
                }
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { result, 2 });
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "終わりました。", 2 });
            _Form1.end_flag = true;
        }
        /// <summary>
        /// Treats a file as binary when it contains four zero bytes in a row. UTF-16 text in the
        /// ASCII range, such as 41 00 42 00, never has four in a row and passes as text. The whole
        /// file is read into one array, and only the bytes returned by the single Read call are
        /// scanned. A read failure, or a file too large for Convert.ToInt32, is logged and treated
        /// as text.
        /// </summary>
        private bool IsBinaryFile(string filePath)
        {
            try
            {
                using (FileStream fsSource = File.OpenRead(filePath))
                {
                    Int32 iBytes = Convert.ToInt32(fsSource.Length);
                    Int32 bytesRead = 0;
                    Byte[] bytes = new Byte[iBytes];
                    Int32 n = fsSource.Read(bytes, 0, iBytes);
                    for (int index = 0; index < n; index++)
                    {
                        if (bytes[index] == 0)
                        {
                            bytesRead++;
                            if (bytesRead == 4)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            bytesRead = 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            return false;
        }
        /// <summary>
        /// Reads the first value of the appSettings key and converts it with bool_to_text.to_bool.
        /// A missing key makes GetValues return null, the indexing throws, and the key and error
        /// are logged before false is returned. The window parameter shadows the field of the same
        /// name; every caller passes the field itself.
        /// </summary>
        private bool config_bool_read(string keyword, MainWindow _Form1)
        {
            bool bl = false;
            try
            {
                bl = bool_to_text.to_bool(System.Configuration.ConfigurationManager.AppSettings.GetValues(keyword)[0].ToString());
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { keyword + ":" + e.Message + e.StackTrace, 2 });
            }
            return bl;
        }
        /// <summary>
        /// Translates one subtitle file. After the binary check, optional tag and note removal and
        /// optional joining of wrapped lines, lines are gathered into chunks, and each chunk is
        /// sent whole to trans_deep or trans_g according to the engine setting (1 or 2). Each
        /// translated chunk is appended to the output file. When an earlier output exists, its last
        /// cue is cut off and the source is skipped up to that cue before translation resumes.
        /// </summary>
        private void file_get(string file_path)
        {
            // ファイルを全て読み込んで１行ずつ取得
            if (IsBinaryFile(file_path))
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { file_path + ":テキストファイルじゃないです。", 2 });
                return;
            }
            string encode = config_text_read("読み込み文字コード");
            string text = "";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(file_path, System.Text.Encoding.GetEncoding(encode));
                text = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (Exception e)
                {

                }
            }
            // 出力ファイル名を作る
            string after_path = file_path;
            // Output name by engine: "movie.srt" becomes "movie_deep.srt" for 1 and
            // "movie_google.srt" for 2. Replace changes every occurrence of the extension text in
            // the full path.
            string ext = Path.GetExtension(after_path);
            if (config_int_read("翻訳エンジン", _Form1) == 1)
            {
                after_path = after_path.Replace(ext, "_deep" + ext);
            }
            if (config_int_read("翻訳エンジン", _Form1) == 2)
            {
                after_path = after_path.Replace(ext, "_google" + ext);
            }
            
            if (!File.Exists(file_path))
            {
                return;
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { file_path + "を翻訳します。", 2 });

            if (config_bool_read("タグは自働除去する", _Form1))
            {
                text = text.Replace("<i>", "");
                text = text.Replace("</i>", "");
                text = text.Replace("<b>", "");
                text = text.Replace("</b>", "");
                text = text.Replace("<I>", "");
                text = text.Replace("</I>", "");
                text = text.Replace("<B>", "");
                text = text.Replace("</B>", "");
                text = Regex.Replace(text, "<[a-zA-Z]+>", "");
                text = Regex.Replace(text, "</[a-zA-Z]+>", "");
            }
            // 音符除去するかの処理
            if (config_bool_read("音符を除去", _Form1))
            {
                    text = text.Replace("#", "");
                    text = text.Replace("♪", "");
                    text = text.Replace("$266B", "");
                    text = text.Replace("$266C", "");
                    text = Regex.Replace(text, "^\\?", "", RegexOptions.Multiline);
            }

            // 不要な改行を除去するかの処理
            string[] lines = null;
            int size = 0;
            string[] lines2 = null;
            Console.WriteLine(config_bool_read("不要な改行を除去", _Form1));
            // Without line joining, the text is only split (on '\n', or on '\r' when that gives
            // one piece) and the line progress bar is sized.
            if (!config_bool_read("不要な改行を除去", _Form1))
            {
                try
                {
                    lines = text.Split('\n');
                    size = lines.Length;
                    if (size == 1)
                    {
                        lines = text.Split('\r');
                    }
                    size = lines.Length;
                    _Form1.Dispatcher.Invoke(() =>
                    {
                        _Form1.prog2(size, 2);
                        _Form1.prog2(0, 1);
                    });
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
            }
            // Line joining: a dialogue line that ends without closing punctuation is joined to the
            // next one with a space, so a sentence broken across subtitle lines is sent as one
            // line. Cue numbers and timelines stay on their own lines, and '\r' and '\n' are
            // dropped from every piece.
            if (config_bool_read("不要な改行を除去", _Form1))
            {
                try
                {
                    lines2 = text.Split('\n');
                    size = lines2.Length;
                    if (size == 1)
                    {
                        lines2 = text.Split('\r');
                    }
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                bool before_k_flag = false;   // 直後の改行を削除するフラグ
                string wtext = "";      //　結果を入れる変数

                try
                {
                    if (lines2 != null)
                    {
                        foreach (string textline in lines2)
                        {
                            string BaseStr = textline;
                            BaseStr = BaseStr.Replace("\n", "");
                            BaseStr = BaseStr.Replace("\r", "");
                            if (Regex.IsMatch(textline, @"^[0-9]+(\s|\r|\n|$)"))
                            {
                                wtext = wtext + BaseStr + "\n";
                                continue;
                            }
                            // The timeline pattern needs hours, minutes and seconds with a comma,
                            // as in "00:00:01,000 --> 00:00:02,000"; the \s in the tail also takes
                            // the '\r' of a CRLF piece.
                            if (Regex.IsMatch(textline, @"^[0-9]+:[0-9]+:[,0-9]+[:\s,\->0-9]+($|\n|\r)"))
                            {
                                wtext = wtext + BaseStr + "\n";
                                continue;
                            }
                            // Empty and whitespace-only pieces, "\r" included, are blank lines.
                            // When the line before was left open by a join, an extra '\n' ends it,
                            // so the cue still ends with a blank line.
                            if (Regex.IsMatch(textline, @"^([\s]+|)($|\n|\r)") || string.IsNullOrEmpty(textline))
                            {
                                if (before_k_flag)
                                {
                                    before_k_flag = false;
                                    wtext = wtext + BaseStr + "\n\n";
                                    continue;
                                }
                                if (!before_k_flag)
                                {
                                    wtext = wtext + BaseStr + "\n";
                                    continue;
                                }
                            }
                            if (Regex.IsMatch(textline, @"[\s,'a-zA-Z0-9]+($|,|\.|♪|I>|B>|i>|b>|\]|\""|\?|\!)(\n|\r)"))
                            {
                                before_k_flag = false;
                                wtext = wtext + BaseStr + "\n";
                            }
                            else if (Regex.IsMatch(textline, @"[\s,'a-zA-Z0-9]+($|\n|\r)"))
                            {
                                before_k_flag = true;
                                wtext = wtext + BaseStr + " ";
                            }
                            else
                            {
                                // Reached only by LF pieces ending in some other character, such
                                // as Japanese text or a full stop; they keep their own line.
                                wtext = wtext + BaseStr + "\n";
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                try
                {
                    // The joined text is split again, so the chunking loop counts each joined line
                    // as one line.
                    lines = wtext.Split('\n');
                    size = lines.Length;
                    if (size == 1)
                    {
                        lines = wtext.Split('\r');
                    }
                    size = lines.Length;
                    _Form1.Dispatcher.Invoke(() =>
                    {
                        _Form1.prog2(size, 2);
                        _Form1.prog2(0, 1);
                    });
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
            }

            string txt_tra = "";

            // 一行ずつ取得
            string txt_tr = "";
            int count = 0;
            int prog_count = 0;
            // 翻訳文字数リミット”を取得する。
            int max_count = 2500;
            string max_count_str = config_text_read("入力文字数リミット_deepl");
            if (config_int_read("翻訳エンジン", _Form1) == 2)
            {
                max_count_str = config_text_read("入力文字数リミット_google");
            }
            Console.WriteLine("入力文字数リミット" + max_count_str);
            if (!string.IsNullOrEmpty(max_count_str))
            {
                try
                {
                    max_count = int.Parse(max_count_str);
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message, 2 });
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "分割する入力文字数リミットに数字以外の文字列が入ってると思われます。", 2 });
                }
            }
            if (string.IsNullOrEmpty(max_count_str))
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "分割する入力文字数リミットが空です。", 2 });
            }
            Console.WriteLine("リミット:" + max_count_str);

            // レジューム処理
            string text_path = file_path;
            // The resume target is the engine's output name. For .srt and .vtt sources it equals
            // after_path, so an earlier run's output is found here.
            if (config_int_read("翻訳エンジン", _Form1) == 1)
            {
                text_path = text_path.Replace(".srt", "_deep.srt");
                text_path = text_path.Replace(".vtt", "_deep.vtt");
            }
            if (config_int_read("翻訳エンジン", _Form1) == 2)
            {
                text_path = text_path.Replace(".srt", "_google.srt");
                text_path = text_path.Replace(".vtt", "_google.vtt");
            }
            int line_count = 1;
            bool error_flag = false;
            // Resume, traced: the earlier output ends in cue 57, so rejumu_count gives 57 and
            // skipping is turned on. rejumu_del keeps the text before cue 57, which may be
            // incomplete, and the file is rewritten. line_count drops to 56, and the loop below
            // skips source lines until it meets a cue number above 56, so translation restarts at
            // cue 57 and is appended.
            if (!file_path.Equals(text_path) && File.Exists(text_path) && File.Exists(file_path))
            {
                line_count = rejumu_count(text_path);
                if (line_count > 1)
                {
                    error_flag = true;
                }
                string txt = rejumu_del(text_path, line_count);
                if (!string.IsNullOrEmpty(txt))
                {
                    line_count--;
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { text_path + "の一番下の行を削除します。", 2 });
                    // write appends, so the trimmed text goes to a separate file that then
                    // replaces the old output.
                    write(txt, text_path + "_");
                    try
                    {
                        File.Delete(text_path);
                        File.Move(text_path + "_", text_path);
                    }
                    catch (Exception e)
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message, 2 });
                    }
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { line_count.ToString() + "からレジュームします。", 2 });
                }
            }
            try
            {
                if (lines != null)
                {
                    foreach (string line in lines)
                    {
                        // 途中でストップボタン押されたら飛ばす
                        if (!_Form1.stop_flag)
                        {
                            return;
                        }
                        // レジューム処理
                        if (error_flag)
                        {
                            // 番号処理←顕著に重そうだからリジュームに必要な部分だけチェック
                            if (Regex.IsMatch(line, @"^[0-9]+(\s|\r|\n|$)"))
                            {
                                try
                                {
                                    // 数値化
                                    if (int.Parse(regexp_class.reg_chu_kan(line, @"^([0-9]+)(\s|\r|\n|$)", _Form1)) > line_count)
                                    {
                                        // Skipping ends at the first cue number above line_count;
                                        // that line and all later ones are processed.
                                        error_flag = false;
                                    }
                                }
                                catch (Exception e)
                                {
                                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                                }
                            }
                            if (error_flag)
                            {
                                continue;
                            }
                        }
                        // 文字数を数える
                        int count2 = line.Length;
                        // count sums line lengths without the newline, and a chunk is sent as soon
                        // as the sum passes max_count. With a limit of 2500 and 40-character
                        // lines, 62 lines make 2480 and the 63rd makes 2520, so those 63 lines go
                        // out as one chunk. A chunk can exceed the limit by up to one line, and a
                        // cue may be split across two chunks.
                        count += count2;
                        txt_tra = txt_tra + line + "\n";
                        // 文字数がリミット超えたら翻訳する
                        if (count > max_count)
                        {
                            // 翻訳して書き込み
                            count = 0;
                            if (config_int_read("翻訳エンジン", _Form1) == 1)
                            {
                                txt_tr = trans_deep(txt_tra, 0, file_path);
                            }
                            if (config_int_read("翻訳エンジン", _Form1) == 2)
                            {
                                txt_tr = trans_g(txt_tra, 0, file_path);
                            }
                            // An empty translation is logged, but write still appends it, which
                            // adds a blank line to the output.
                            if (string.IsNullOrEmpty(txt_tr))
                            {
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "翻訳された文字列が空です。取得に失敗しました。", 2 });
                            }
                            // Each translated chunk is appended at once, so a run stopped later
                            // keeps everything written up to here.
                            write(txt_tr, after_path);
                            txt_tra = "";
                        }
                        prog_count++;
                        try
                        {
                            _Form1.Dispatcher.Invoke(() =>
                            {
                                if (size >= prog_count)
                                {
                                    _Form1.prog2(prog_count, 3);
                                }
                            });
                        }
                        catch (Exception e)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            // 上記で書き込まれなかった分の文字列を翻訳して書き込む。
            if (!string.IsNullOrEmpty(txt_tra))
            {
                if (config_int_read("翻訳エンジン", _Form1) == 1)
                {
                    txt_tr = trans_deep(txt_tra, 0, file_path);
                }
                if (config_int_read("翻訳エンジン", _Form1) == 2)
                {
                    txt_tr = trans_g(txt_tra, 0, file_path);
                }
                write(txt_tr, after_path);
            }
            try
            {
                _Form1.Dispatcher.Invoke(() =>
                {
                    _Form1.prog2(size, 3);
                });
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
        }
        /// <summary>
        /// Parses the first value of the key as an int. A missing key or a non-numeric value is
        /// written to the console only and gives 0, which matches neither engine number tested in
        /// this class.
        /// </summary>
        private int config_int_read(string keyword, MainWindow _Form1)
        {
            int i = 0;
            try
            {
                i = System.Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues(keyword)[0].ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return i;
        }
        /// <summary>
        /// Appends trans_text and a line break to after_path, creating the file if needed, with the
        /// encoding named by the output encoding setting. Each call opens and closes the file, so
        /// successive chunk writes land in order. An unknown encoding name makes GetEncoding throw;
        /// the error is logged and nothing is written.
        /// </summary>
        private void write(string trans_text, string after_path)
        {
            string encode = config_text_read("書き出し文字コード");
            StreamWriter sw = null;
            try
            {
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(encode);
                sw = new StreamWriter(after_path, true, enc);
                sw.WriteLine(trans_text);
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            try
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Gets a Google translation by typing text into the translate page in a new Chrome
        /// instance and reading the Japanese result out of the page source. Text shorter than two
        /// characters comes back unchanged, and a stop gives "". When no result is found, trans_g
        /// calls itself with the same text; there is no retry limit, so this repeats until a result
        /// appears or stop_flag turns false. The result is HTML-decoded and, by setting, its
        /// timeline arrows are repaired.
        /// </summary>
        private string trans_g(string text, int select_int, string file_path)
        {
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            if (text.Length < 2)
            {
                return text;
            }
            // count is the wait limit in one-second polls, from the chrome wait setting, and 30
            // when that is not a number. Both loops below also end after 120 polls, so a setting
            // of 200 still waits at most 120.
            int count = 30;
            string count_txt = config_text_read("chrome待機時間");
            try
            {
                count = int.Parse(count_txt);
            }
            catch (Exception e) { _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 }); }
            if (!_Form1.stop_flag)
            {
                return "";
            }
            OpenQA.Selenium.Chrome.ChromeDriver ChromeTest = null;
            OpenQA.Selenium.Chrome.ChromeOptions options = new OpenQA.Selenium.Chrome.ChromeOptions();
            // サイトはGoogle翻訳を利用したもの

            try
            {
                // A configured Chrome path is used only when that file exists.
                string chrome_path = config_text_read("chromeのパス");
                if (!string.IsNullOrEmpty(chrome_path))
                {
                    if (File.Exists(chrome_path))
                    {
                        options.BinaryLocation = chrome_path;
                    }
                }
                OpenQA.Selenium.Chrome.ChromeDriverService service =
                    OpenQA.Selenium.Chrome.ChromeDriverService.CreateDefaultService();
                service.HideCommandPromptWindow = true;
                // 120 s is the command timeout between the Selenium client and chromedriver. A
                // page-load timeout is set only when the timeout setting is on and its value
                // parses.
                ChromeTest = new OpenQA.Selenium.Chrome.ChromeDriver(service, options, TimeSpan.FromSeconds(120));
                string start_url = "https://translate.google.co.jp/?hl=ja";
                if (config_bool_read("seleniumでタイムアウトを設定", _Form1))
                {
                    int sele_count = 60;
                    string sele_count_txt = config_text_read("seleniumタイムアウト");
                    try
                    {
                        sele_count = int.Parse(sele_count_txt);
                        ChromeTest.Manage().Timeouts().PageLoad = TimeSpan.FromSeconds(sele_count);
                    }
                    catch (Exception e) { _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 }); }
                }
                ChromeTest.Url = start_url;
                ChromeTest.Navigate().GoToUrl(start_url);


            }
            catch (Exception e) { _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 }); }
            sleep_sub(ChromeTest);
            string output = "";
            bool text_flag = false;
            for (int k = 1; k <= 120; k++)
            {
                // 翻訳にかかるのに+1
                if (!_Form1.stop_flag)
                {
                    chrome_close(ChromeTest);
                    return "";
                }
                if (!text_flag)
                {
                    try
                    {
                        // Polls once a second for the source textarea by its class and types the
                        // whole text into it with one SendKeys; the break leaves the loop as soon
                        // as typing is done.
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"//textarea[@class='er8xn']")).Displayed)
                        {
                            text_flag = true;
                            ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"//textarea[@class='er8xn']")).SendKeys(text);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        // 取得失敗
                    }
                }
                if (!_Form1.stop_flag)
                {
                    chrome_close(ChromeTest);
                    return "";
                }
                // 1秒待つ
                try
                {
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                }
                // 終了判定
                if (text_flag)
                {
                    chrome_close(ChromeTest);
                    break;
                }
                if (count < k)
                {
                    break; // 待機時間を超えたら止める
                }
            }

            string html = "";
            // Reads the page source once a second and tries three patterns for the Japanese
            // result. output is set only while it is still empty, so a later pattern never
            // overrides an earlier one, and the loop ends at the first non-empty value or the poll
            // limit.
            for (int k = 1; k <= 120; k++)
            {
                // soureに吐き出し
                try
                {
                    html = ChromeTest.PageSource;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // 取得失敗
                }
                Console.WriteLine(html);
                if (string.IsNullOrEmpty(output))
                {
                    output = regexp_class.reg_chu_mline(html, @"lang=.ja. data-is-auto-expanding=.true. style=..>(.+?)</textarea>", _Form1);
                }
                if (string.IsNullOrEmpty(output))
                {
                    output = regexp_class.reg_chu_mline(html, @"data-language-name=.日本語. data-text=.(.+?)data-crosslingual-hint=.[a-z]+. data-location=", _Form1);
                }

                if (string.IsNullOrEmpty(output))
                {
                    output = regexp_class.reg_chu_mline(html, @"lang=.ja. data-is-auto-expanding=.true. type=.text.>(.+?)</textarea>", _Form1);
                }
                // 1秒待って判定
                try
                {
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                }
                // 終了判定で使う
                if (!string.IsNullOrEmpty(output))
                {
                    break;
                }
                if (count < k)
                {
                    break; // 待機時間を超えたら止める
                }
            }
            chrome_close(ChromeTest);
            if (string.IsNullOrEmpty(output))
            {
                // 取得に失敗したらGoogle翻訳で取得し直す。
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "取得に失敗したと思われるのでGoogle翻訳で取得し直します。", 2 });
                output = trans_g(text, 0, file_path);
            }
            // Needed because the result is cut out of raw HTML; "&amp;" becomes "&".
            output = System.Web.HttpUtility.HtmlDecode(output);
            // Google翻訳に対しての補正
            if (config_bool_read("Google翻訳で修正", _Form1))
            {
                // Repairs arrows in timelines. Trace for "00:00:01,000 --> 00:00:02,000":
                // replacing "->" first gives "00:00:01,000 - --> 00:00:02,000", and the pattern
                // after it folds the dashes and spaces before "-->" back into " -->", restoring
                // the original. A split "- ->" is folded the same way, and full-width colons
                // become ':'.
                output = output.Replace("：", ":");
                output = output.Replace("->", " -->");
                output = Regex.Replace(output, "[\\-\\s]+\\-\\->", " -->");
                output = output.Replace("- - - - - -->", " -->");
                output = output.Replace("- - - - -->", " -->");
                output = output.Replace("- - - -->", " -->");
                output = output.Replace("- - -->", " -->");
                output = output.Replace("- -->", " -->");
            }
            return output;
        }
        /// <summary>
        /// Returns the text before the first line whose cue number equals limit_count, or all the
        /// text when no line matches. Each piece gets back the '\n' removed by Split.
        /// </summary>
        private string rejumu_del(string path, int limit_count)
        {
            string txt = "";
            string[] lines = null;
            string encode = config_text_read("読み込み文字コード");
            string text = "";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(path, System.Text.Encoding.GetEncoding(encode));
                text = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (Exception e)
                {

                }
            }
            // Split as elsewhere, '\n' first and '\r' when that gives one piece. Every piece kept
            // gets its own '\n', so with no matching cue "a\nb" comes back as "a\nb\n", and an
            // empty or unreadable file gives "\n" rather than an empty string.
            try
            {
                lines = text.Split('\n');
                if (lines.Length == 1)
                {
                    lines = text.Split('\r');
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            try
            {
                if (lines != null)
                {
                    foreach (string test in lines)
                    {
                        // 番号が数字の時
                        if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                        {
                            // 数値化
                            try
                            {
                                if (int.Parse(regexp_class.reg_chu_kan(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1)) == limit_count)
                                {
                                    return txt;
                                }
                            }
                            catch (Exception e)
                            {
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                            }
                        }
                        // 文字列は文字列用のリストに入れる
                        txt = txt + test + "\n";

                    }
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            return txt;
        }
        private string repeart_fix(string str)
        {
            string text = "";
            int count = 1;
            int old = 0;
            string[] lines = null;
            bool before_k_flag = false;
            try
            {
                lines = str.Split('\n');
                if (lines.Length == 1)
                {
                    lines = str.Split('\r');
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            try
            {
                if (lines != null)
                {
                    foreach (string test in lines)
                    {
                        // 番号処理
                        if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                        {
                            try
                            {
                                // 数値化
                                count = int.Parse(regexp_class.reg_chu_kan(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1));
                                if (count < old)
                                {
                                    before_k_flag = true;
                                }
                                if (count > old)
                                {
                                    before_k_flag = false;
                                }
                                if (!before_k_flag)
                                {
                                    old = count;
                                }
                            }
                            catch (Exception e)
                            {
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                            }
                        }
                        if (!before_k_flag)
                        {
                            text = text + test + "\n";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            return text;
        }
        private string kara_gyo_fix(string str)
        {
            string text = "";
            int kara_gyo_count = 0;
            string[] lines = null;
            try
            {
                lines = str.Split('\n');
                if (lines.Length == 1)
                {
                    lines = str.Split('\r');
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            try
            {
                if (lines != null)
                {
                    foreach (string test in lines)
                    {
                        // 空行の場合はカウンターを足して２以外の場合は出力しないようにする
                        string test1 = test + "\n";
                        if (Regex.IsMatch(test1, @"^[\s]+\n"))
                        {
                            kara_gyo_count++;
                            if (kara_gyo_count > 1)
                            {
                                continue;
                            }
                        }
                        if (!Regex.IsMatch(test1, @"^[\s]+\n"))
                        {
                            kara_gyo_count = 0;
                        }
                        text = text + test + "\n";
                    }
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            return text;
        }
        /// <summary>
        /// Returns the number on the last cue-number line of the file, or 1 when there is none or
        /// the file cannot be read. The text is split on '\n', then on '\r' if that gives one
        /// piece, and on both when fewer than ten pieces result. A number that fails to parse is
        /// logged and the previous value kept.
        /// </summary>
        private int rejumu_count(string path)
        {
            int count = 1;
            string[] lines = null;
            string encode = config_text_read("読み込み文字コード");
            string text = "";
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(path, System.Text.Encoding.GetEncoding(encode));
                text = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            finally
            {
                try
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }
                catch (Exception e)
                {

                }
            }
            try
            {
                lines = text.Split('\n');
                if (lines.Length == 1)
                {
                    lines = text.Split('\r');
                }
                if (lines.Length < 10)
                {
                    lines = text.Split('\n', '\r');
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            try
            {
                if (lines != null)
                {
                    foreach (string test in lines)
                    {
                        // 番号が数字の時
                        if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                        {
                            // 数値化
                            try
                            {
                                count = int.Parse(regexp_class.reg_chu_kan(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1));
                            }
                            catch (Exception e)
                            {
                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            return count;
        }
        /// <summary>
        /// Reads the clipboard text on the window's thread, since WPF's Clipboard class needs an
        /// STA thread; any failure returns "". trans_deep saves the clipboard this way before
        /// clicking the copy button and puts the saved text back once the result is taken.
        /// </summary>
        private string backup_func()
        {
            string backup = "";
            _Form1.Dispatcher.Invoke(() =>
            {
                try
                {
                    backup = System.Windows.Clipboard.GetText();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message + e.StackTrace);
                }
            });
            return backup;
        }
        /// <summary>
        /// Gets a DeepL translation by typing text into the web translator in a new Chrome
        /// instance, clicking its copy button and taking the result from the clipboard, whose
        /// earlier text is restored. The footer sentence is always removed; pronouns, error_fix and
        /// error_word_fix follow by setting. Too much Latin text, no kana, or no Japanese at all
        /// sends text to trans_g instead; a one-line result with several timelines or over 200
        /// characters is fetched again; an empty result is fetched again with no retry limit.
        /// </summary>
        private string trans_deep(string text, int select_int, string path)
        {
            string backup = "";
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            if (text.Length < 2)
            {
                return text;
            }
            // Poll limit in seconds from the same setting as trans_g, default 30. The typing loop
            // ends after count + 1 polls, and the result loop after count + 1 polls or 320,
            // whichever is lower.
            int count = 30;
            string count_txt = config_text_read("chrome待機時間");
            try
            {
                count = int.Parse(count_txt);
            }
            catch (Exception e) { _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 }); }
            if (!_Form1.stop_flag)
            {
                return "";
            }
            OpenQA.Selenium.Chrome.ChromeDriver ChromeTest = null;
            OpenQA.Selenium.Chrome.ChromeOptions options = new OpenQA.Selenium.Chrome.ChromeOptions();
            bool text_flag = false;

            try
            {
                string chrome_path = config_text_read("chromeのパス");
                if (!string.IsNullOrEmpty(chrome_path))
                {
                    if (File.Exists(chrome_path))
                    {
                        options.BinaryLocation = chrome_path;
                    }
                }
                OpenQA.Selenium.Chrome.ChromeDriverService service =
                    OpenQA.Selenium.Chrome.ChromeDriverService.CreateDefaultService();
                service.HideCommandPromptWindow = true;
                ChromeTest = new OpenQA.Selenium.Chrome.ChromeDriver(service, options, TimeSpan.FromSeconds(120));
                string start_url = "https://www.deepl.com/ja/translator";
                if (config_bool_read("seleniumでタイムアウトを設定", _Form1))
                {
                    int sele_count = 60;
                    string sele_count_txt = config_text_read("seleniumタイムアウト");
                    try
                    {
                        sele_count = int.Parse(sele_count_txt);
                        ChromeTest.Manage().Timeouts().PageLoad = TimeSpan.FromSeconds(sele_count);
                    }
                    catch (Exception e) { _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 }); }
                }
                ChromeTest.Url = start_url;
                ChromeTest.Navigate().GoToUrl(start_url);


            }
            catch (Exception e) { _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 }); }
            sleep_sub(ChromeTest);
            for (int k = 1; k <= 120; k++)
            {
                // 翻訳にかかるのに+1
                if (!_Form1.stop_flag)
                {
                    chrome_close(ChromeTest);
                    return "";

                }
                // Each poll first tries to click away overlays: a top banner button, the cookie
                // banner by XPath and by CSS selector, and a 閉じる link. A missing element throws,
                // and the empty catch moves on to the next one.
                try
                {
                    if (ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[1]/div/div/span/button")).Displayed)
                    {
                        ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[1]/div/div/span/button")).Click();
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"//*[@id=""cookieBanner""]/div/span/button")).Displayed)
                    {
                        ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"//*[@id=""cookieBanner""]/div/span/button")).Click();
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"#cookieBanner>div>span>button")).Displayed)
                    {
                        ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"#cookieBanner>div>span>button")).Click();
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (ChromeTest.FindElement(OpenQA.Selenium.By.LinkText(@"閉じる")).Displayed)
                    {
                        ChromeTest.FindElement(OpenQA.Selenium.By.LinkText(@"閉じる")).Click();
                    }
                }
                catch (Exception ex)
                {
                }
                // Three locators for the input box are tried in turn: a CSS selector, a full
                // XPath, and the placeholder text as link text. Whichever is displayed first
                // receives the whole text with one SendKeys, and text_flag stops the later
                // locators.
                try
                {
                    if (ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"d-textarea.min-h-0 > div:nth-child(1) > p:nth-child(1)")).Displayed)
                    {
                        text_flag = true;
                        ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"d-textarea.min-h-0 > div:nth-child(1) > p:nth-child(1)")).SendKeys(text);
                        break;
                    }
                }
                catch (OpenQA.Selenium.NoSuchElementException ex)
                {
                    Console.WriteLine("要素が見つかりませんでした: " + ex.Message);
                }
                if (!text_flag)
                {
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[3]/div/div[1]/div/main/div[2]/nav/div/div[2]/div/div/div[1]/section/div/div[2]/div[1]/section/div/div[1]/d-textarea/div[1]/p")).Displayed)
                        {
                            text_flag = true;
                            ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[3]/div/div[1]/div/main/div[2]/nav/div/div[2]/div/div/div[1]/section/div/div[2]/div[1]/section/div/div[1]/d-textarea/div[1]/p")).SendKeys(text);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // 取得失敗
                    }
                }

                if (!text_flag)
                {
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.LinkText(@"翻訳するにはテキストを入力してください。
文書ファイルを翻訳するには、PDF、Word（.docx）またはPowerPoint（.pptx）のファイルをドラッグ＆ドロップしてください。
音声を翻訳するにはマイクのアイコンをクリックしてください。")).Displayed)
                        {
                            text_flag = true;
                            ChromeTest.FindElement(OpenQA.Selenium.By.LinkText(@"翻訳するにはテキストを入力してください。
文書ファイルを翻訳するには、PDF、Word（.docx）またはPowerPoint（.pptx）のファイルをドラッグ＆ドロップしてください。
音声を翻訳するにはマイクのアイコンをクリックしてください。")).SendKeys(text);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // 取得失敗
                    }
                }

                // 1秒待つ
                try
                {
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                }
                // 終了判定
                if (text_flag)
                {
                    break;
                }
                if (count < k)
                {
                    chrome_close(ChromeTest);
                    break; // 待機時間を超えたら止める
                }
            }
            sleep_sub(ChromeTest);
            if (!_Form1.stop_flag)
            {
                chrome_close(ChromeTest);
                return "";
            }
            string sub_url = "";
            try
            {
                string html2 = ChromeTest.PageSource;
                text_flag = true;
            }
            catch (Exception e)
            {

            }
            // Result loop: each poll clears overlays, saves the clipboard with backup_func, clicks
            // the copy button (found by CSS selector or full XPath), and then looks at the
            // clipboard.
            for (int k = 1; k <= 320; k++)
            {
                try
                {
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[1]/div/div/span/button")).Displayed)
                        {
                            ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[1]/div/div/span/button")).Click();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"//*[@id=""cookieBanner""]/div/span/button")).Displayed)
                        {
                            ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"//*[@id=""cookieBanner""]/div/span/button")).Click();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"#cookieBanner>div>span>button")).Displayed)
                        {
                            ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"#cookieBanner>div>span>button")).Click();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.LinkText(@"閉じる")).Displayed)
                        {
                            ChromeTest.FindElement(OpenQA.Selenium.By.LinkText(@"閉じる")).Click();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"div.h-14:nth-child(3) > div:nth-child(5) > span:nth-child(2) > span:nth-child(1) > span:nth-child(1) > button:nth-child(1) > svg:nth-child(1)")).Displayed)
                        {
                            // The clipboard is saved just before each click, so the text it held
                            // can be put back once the copied result is taken.
                            backup = backup_func();
                            ChromeTest.FindElement(OpenQA.Selenium.By.CssSelector(@"div.h-14:nth-child(3) > div:nth-child(5) > span:nth-child(2) > span:nth-child(1) > span:nth-child(1) > button:nth-child(1) > svg:nth-child(1)")).Click();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        if (ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[2]/div/div[1]/div/main/div[2]/nav/div/div[2]/div/div/div[1]/section/div/div[2]/div[3]/section/div[2]/div[4]/span[2]/span/span/button/svg")).Displayed)
                        {
                            backup = backup_func();
                            ChromeTest.FindElement(OpenQA.Selenium.By.XPath(@"/html/body/div[1]/div[1]/div[2]/div/div[1]/div/main/div[2]/nav/div/div[2]/div/div/div[1]/section/div/div[2]/div[3]/section/div[2]/div[4]/span[2]/span/span/button/svg")).Click();
                        }
                    }
                    catch (Exception ex)
                    {
                        // 取得失敗
                    }
                    // クリップボードからsub_urlをセットする。
                    try
                    {
                        // Clipboard text is taken as the result only when it holds a timeline-like
                        // run or DeepL's free-version footer, and then the saved text is put back.
                        // Any other clipboard content is left alone and polling goes on.
                        if (System.Windows.Clipboard.ContainsText())
                        {
                            _Form1.Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    if (Regex.IsMatch(System.Windows.Clipboard.GetText(), @"[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+"))
                                    {
                                        sub_url = System.Windows.Clipboard.GetText();
                                        System.Windows.Clipboard.SetText(backup);
                                    }
                                    else if (Regex.IsMatch(System.Windows.Clipboard.GetText(), @"DeepL.com.+?無料版.+?で翻訳しました"))
                                    {
                                        sub_url = System.Windows.Clipboard.GetText();
                                        System.Windows.Clipboard.SetText(backup);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message + e.StackTrace);
                                }
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message + ex.StackTrace);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // エラー処理
                }
                // 文字列が存在したら処理を抜ける
                if (!string.IsNullOrEmpty(sub_url))
                {
                    // この判定が無いとサブウィンドウが取れない。
                    if (Regex.IsMatch(sub_url, @"[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+") || Regex.IsMatch(sub_url, @"DeepL.com.+?無料版.+?で翻訳しました"))
                    {
                        break;
                    }
                    else
                    {
                        sub_url = "";
                    }
                }
                // 1秒待つ
                try
                {
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                }
                // 終了判定
                if (count < k)
                {
                    break; // 待機時間を超えたら止める
                }
            }
            chrome_close(ChromeTest);

            Console.WriteLine(sub_url);
            // Removes only the exact free-version footer sentence; a footer with other punctuation
            // stays in the text.
            sub_url = sub_url.Replace("DeepL.com（無料版）で翻訳しました。", "");
            if (config_bool_read("DeepLで俺や僕を私に修正する", _Form1))
            {
                // Same placeholder swap as in e_fix: 下僕, 公僕 and 俺様 stay intact while 僕 and 俺
                // become 私.
                sub_url = sub_url.Replace("下僕", "GEBOKU");
                sub_url = sub_url.Replace("公僕", "KOUBOKU");
                sub_url = sub_url.Replace("俺様", "ORESAMA");
                sub_url = sub_url.Replace("僕", "私");
                sub_url = sub_url.Replace("俺", "私");
                sub_url = sub_url.Replace("GEBOKU", "下僕");
                sub_url = sub_url.Replace("KOUBOKU", "公僕");
                sub_url = sub_url.Replace("ORESAMA", "俺様");
            }
            if (config_bool_read("DeepLでタイムラインが画面に表示されるエラーを修正", _Form1))
            {
                sub_url = error_fix(sub_url);
            }
            if(config_bool_read("DeepLで重複セリフを除去する", _Form1))
            {
                // Here path is the source file and text_path its _deep.srt name, so error_word_fix
                // compares against the source. A name without .srt leaves the two equal, and the
                // comparison is skipped.
                string text_path = path;
                text_path = text_path.Replace(".srt", "_deep.srt");
                sub_url = error_word_fix(sub_url, text_path, path);
            }
            bool google = false;
            if (config_bool_read("DeepLで英文が出力された場合にGoogleで翻訳し直す", _Form1))
            {
                // Latin letters are counted across the whole result, timelines included, and more
                // than the threshold (default 7) counts as untranslated. "これはtest" has 4 and
                // stays; "Hello world" has 10 and is translated again with trans_g, but only when
                // select_int is 0, so a retried call keeps its DeepL result.
                if (Regex.IsMatch(sub_url, @"[a-zA-Z]"))
                {
                    int count1 = 0;
                    foreach (var strVal in sub_url)
                    {
                        if ('a' <= strVal && strVal <= 'z' || 'A' <= strVal && strVal <= 'Z')
                        { 
                            count1++;
                        }
                    }
                    int count2 = 7;
                    string count3 = config_text_read("DeepLで英文判定する文字数");
                    try
                    {
                        count2 = int.Parse(count3);
                    }
                    catch(Exception e)
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                    }
                    if (count1 > count2) {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文字数:" + count1.ToString(), 2 });
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "英文が出力されてるので翻訳できてない可能性があります。", 2 });
                        if (config_bool_read("DeepLで英文と判定された時にその文字列を表示する", _Form1))
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { sub_url, 2 });
                        }
                        if (select_int == 0)
                        {
                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "Google翻訳で翻訳し直します。", 2 });
                            google = true;
                            sub_url = trans_g(text, 1, path);
                        }
                    }
                }
            }
            // 漢字あるのに仮名が無い時はGoogleのほうが良い？
            if (!google && config_bool_read("DeepLで仮名が出力されなかった場合にGoogleで翻訳し直す", _Form1))
            {
                // jp_check_kana is false when no dialogue line has hiragana or katakana, for
                // example a result of only kanji and timelines. That also sends text to trans_g,
                // whatever select_int is.
                if (!jp_check_kana(sub_url))
                {
                    google = true;
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "DeepLで仮名が出力されませんでした。翻訳できてない可能性があります。", 2 });
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "Google翻訳で翻訳し直します。", 2 });
                    if (config_bool_read("DeepLで英文と判定された時にその文字列を表示する", _Form1))
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { sub_url, 2 });
                    }
                    google = true;
                    sub_url = trans_g(text, 1, path);
                }
            }
            // 漢字あるのに仮名が無い時はGoogleのほうが良い？
            if (!google && config_bool_read("DeepLで漢字と仮名が出力されなかった場合にGoogleで翻訳し直す", _Form1))
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "DeepLで仮名か仮名が出力されませんでした。翻訳できてない可能性があります。", 2 });
                // jp_check_kanji turns true as soon as one dialogue line has kana or kanji, so
                // this fallback fires only when no line has any Japanese at all.
                if (!jp_check_kanji(sub_url))
                {
                    google = true;
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "Google翻訳で翻訳し直します。", 2 });
                    if (config_bool_read("DeepLで英文と判定された時にその文字列を表示する", _Form1))
                    {
                        _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { sub_url, 2 });
                    }
                    sub_url = trans_g(text, 1, path);
                }
            }
            // GetLineCount counts '\n'-separated pieces, so 1 means the result has no newline. A
            // single line with more than one "-->" or over 200 characters is fetched again with
            // select_int 1, which turns off the English fallback for that call.
            int line_count = GetLineCount(sub_url);
            Console.WriteLine(line_count);
            if (line_count == 1)
            {
                if (CountOccurrences(sub_url, "-->") > 1 || sub_url.Length > 200)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { sub_url, 2 });
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "deeplで改行が無いバグが発生しました。", 2 });
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "deeplで取得し直します。。", 2 });
                    sub_url = trans_deep(text, 1, path);
                }
            }
            // An empty result is fetched again with select_int 2, and that call can repeat the
            // same way. The chain ends when a call returns text or, after a stop, when the next
            // call returns "" before starting a browser.
            if (string.IsNullOrEmpty(sub_url))
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "deeplで反応が無いので取得を繰り返します。", 2 });
                sub_url = trans_deep(text, 2, path);
            }

            return sub_url;
        }
        /// <summary>
        /// Counts occurrences of target, stepping one character past each match, so overlapping
        /// matches count too; "a --&gt; b --&gt; c" gives 2.
        /// </summary>
        static int CountOccurrences(string input, string target)
        {
            int count = 0;
            int index = input.IndexOf(target);
            while (index != -1)
            {
                count++;
                index = input.IndexOf(target, index + 1);
            }
            return count;
        }
        /// <summary>
        /// Number of '\n'-separated pieces: "a\nb" gives 2, "a\n" also gives 2, and "" gives 1.
        /// </summary>
        static int GetLineCount(string input)
        {
            string[] lines = input.Split('\n');
            return lines.Length;
        }
        private string deep_text_srt(string web_st)
        {
            string txt = "";
            try
            {
                StringReader sr = new StringReader(web_st);
                while (sr.Peek() > -1)
                {
                    string str_rd = sr.ReadLine();
                    if (!string.IsNullOrEmpty(str_rd))
                    {
                        txt = txt + str_rd + System.Environment.NewLine;
                    }

                }
                sr.Close();
            }
            catch { }
            return txt;
        }
        /// <summary>
        /// Drops a dialogue line that repeats the line right before it in the same cue, unless the
        /// English source (eng_path, used only when it exists and differs from path) has the same
        /// back-to-back repeat in the cue with that number. Each decision is logged. Trace: cue 8
        /// with "行こう" twice keeps one copy when English cue 8 is "Go!\nNow!", and keeps both when
        /// it is "Go!\nGo!".
        /// </summary>
        private string error_word_fix(string text, string path, string eng_path)
        {
            string encode = config_text_read("読み込み文字コード");
            string text1 = "";
            StreamReader sr1 = null;
            // The English source is read only when it exists and is a different file. Otherwise
            // worksheet gets no columns, word_dup_check is never called, and every repeat is
            // dropped.
            if (File.Exists(eng_path) && !eng_path.Equals(path))
            {
                try
                {
                    sr1 = new StreamReader(eng_path, System.Text.Encoding.GetEncoding(encode));
                    text1 = sr1.ReadToEnd();
                }
                catch (Exception e)
                {
                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
                }
                finally
                {
                    try
                    {
                        if (sr1 != null)
                        {
                            sr1.Close();
                            sr1.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            
            int NUMBER = 0;
            System.Data.DataTable worksheet = new System.Data.DataTable("table1");
            // 英文ファイルの処理
            if (File.Exists(eng_path) && !eng_path.Equals(path))
            {
                    // Builds the English cue table the same way as tangyo_bug_as_fix and e_check,
                    // so word_dup_check can look up cues by number.
                    worksheet.Columns.Add("number", typeof(int));
                    worksheet.Columns.Add("timeline", typeof(string));
                    worksheet.Columns.Add("word", typeof(string));
                    DataRow myRow = null;
                    int count = 0;
                    string before_timeline = "";
                    string before_word = "";
                    try
                    {
                        string[] lines = text1.Split('\n');
                        if (lines != null)
                        {
                            // 一番近い上の行が数字という条件なら切り替えて正規表現で番号を入れる。
                            foreach (var test in lines)
                            {
                                if (!string.IsNullOrEmpty(test))
                                {
                                    if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                                    {
                                        count++;
                                        if (count > 1)
                                        {
                                            try
                                            {
                                                worksheet.Rows.Add(myRow);
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine(e.Message + e.StackTrace);
                                                // エラー処理
                                            }
                                        }
                                        try
                                        {
                                            myRow = worksheet.NewRow();
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                        before_word = "";
                                        before_timeline = "";
                                        // 数値の場合は番号が入るのでnumber列に入れる。
                                        try
                                        {
                                            NUMBER = int.Parse(regexp_class.reg_chu_mline(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1));
                                            myRow["number"] = NUMBER;
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                    }
                                    // 前一行が数字でその行がpart1.5の正規表現の場合はカラムのtimelineに入れる
                                    if (Regex.IsMatch(test, @"^[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+"))
                                    {
                                        before_word = "";
                                        before_timeline = "";
                                        try
                                        {
                                            myRow["timeline"] = test;
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                    }
                                    // 文字列は番号が最終行、タイムラインが最終行有の場合
                                    if (Regex.IsMatch(test, @"^[\.,0-9:]+[\s\->]+[\s\.,0-9:]+") || Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                                    {
                                        before_word = "";
                                        before_timeline = "";
                                        continue;
                                    }
                                    // 文字の挿入処理
                                    if (!string.IsNullOrEmpty(test) && test.Length > 1)
                                    {
                                        // カラムのword空でタイムラインの場合は単行
                                        if (!string.IsNullOrEmpty(before_timeline))
                                        {
                                            if (before_timeline.Length > 0)
                                            {
                                                before_word += "\n" + test;
                                                // カラムのwordに入れる。
                                                try
                                                {
                                                    myRow["word"] = before_word;
                                                    continue;
                                                }
                                                catch (Exception e)
                                                {
                                                    Console.WriteLine(e.Message + e.StackTrace);
                                                    // エラー処理
                                                    continue;
                                                }
                                            }
                                        }
                                        try
                                        {
                                            myRow["word"] = test;
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message + e.StackTrace);
                                            // エラー処理
                                        }
                                        before_word = test;
                                    }
                                    // 文字列を残しておく（2行以上あるかの判定で使う）
                                    before_timeline = test;
                                }
                            }
                            try
                            {
                                worksheet.Rows.Add(myRow);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + e.StackTrace);
                                // エラー処理
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message + e.StackTrace);
                        // エラー処理
                    }
            }
            string txt_tra = "";
            NUMBER = 0;
            try
            {
                string[] lines = text.Split('\n');
                txt_tra = "";
                string before_word = "";
                if (lines != null)
                {
                    // 一番近い上の行が数字という条件なら切り替えて正規表現で番号を入れる。
                    foreach (var test in lines)
                    {
                        // new_word starts as the piece and goes to the result unless it is dropped
                        // below. NUMBER follows the cue-number lines of the translated text, and
                        // the English lookup is keyed on it.
                        string new_word = test;
                        if (!string.IsNullOrEmpty(new_word))
                        {
                            if (Regex.IsMatch(new_word, @"^[0-9]+(\s|\r|\n|$)"))
                            {
                                // 数値の場合は番号が入るのでnumber列に入れる。
                                try
                                {
                                    NUMBER = int.Parse(regexp_class.reg_chu_mline(new_word, @"^([0-9]+)(\s|\r|\n|$)", _Form1));
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message + e.StackTrace);
                                    // エラー処理
                                }
                            }
                            // 文字の挿入処理
                            if (!string.IsNullOrEmpty(new_word) && new_word.Length > 1)
                            {
                                // タイムラインの時かつ一番近い上の行が数字は処理をしない
                                if (Regex.IsMatch(new_word, @"^[\.,0-9:]+[\s\->]+[\s\.,0-9:]+") || Regex.IsMatch(new_word, @"^[0-9]+(\s|\r|\n|$)"))
                                {

                                    // Number and timeline lines reset the comparison, so only
                                    // lines inside one cue are compared.
                                    before_word = "";
                                }
                                else
                                {
                                    // 文字列の直列チェック
                                    if (new_word.Equals(before_word))
                                    {
                                        bool jikan_flag = false;
                                        if (File.Exists(eng_path) && !eng_path.Equals(path))
                                        {
                                            jikan_flag = word_dup_check(worksheet, NUMBER);
                                        }
                                        if (jikan_flag)
                                        {
                                            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー疑惑:同一セリフの繰り返し。原文チェックにより原文もセリフを繰り返してると判明したので修正しません。 該当文字列：" + new_word + "　該当番号：" + NUMBER.ToString(), 2 });
                                        }
                                        // フラグがfalseの場合は原文の方で繰り返しがされていないので繰り返してる部分を削除する。
                                        if (!jikan_flag)
                                        {
                                            if (File.Exists(eng_path))
                                            {
                                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー修正:同一セリフの繰り返し(原文チェック済み） 該当文字列：" + new_word + "　該当番号：" + NUMBER.ToString(), 2 });
                                                new_word = "";
                                                continue;
                                            }
                                            else
                                            {
                                                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "エラー修正:同一セリフの繰り返し(原文チェック無し） 該当文字列：" + new_word + "　該当番号：" + NUMBER.ToString(), 2 });
                                                new_word = "";
                                                continue;
                                            }
                                        }
                                    }
                                    // before_word is not updated after a drop, but it already
                                    // holds the same text, so a run of three equal lines loses
                                    // two.
                                    before_word = test;
                                }
                            }
                            txt_tra += new_word + "\n";
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                // エラー処理
            }
            return txt_tra;
        }
        /// <summary>
        /// Rewrites cue-number lines that carry their timeline, in two passes over '\n'-split
        /// pieces. Pass one strips the number and timeline from a line like "12 00:00:05,000 --&gt;
        /// 00:00:06,000 こんにちは" when the previous cue number was 11 or 12, leaving "こんにちは". Pass two
        /// clears the timeline and leading number from a cue-number line whose number equals the
        /// one before it. Each pass adds '\n' after every piece, so "a\nb" comes back as
        /// "a\nb\n\n".
        /// </summary>
        private string error_fix(string text)
        {
            string fix = "";
            if (string.IsNullOrEmpty(text))
            {
                fix = text;
                return fix;
            }
            // kazu starts at 0, so a first line such as "1 00:00:01,000 --> 00:00:02,000 text"
            // counts as following 0 and is stripped.
            int kazu = 0;
            int number = 0;
            // １行毎に処理して数字が+2されてる行がある時は+1して文字列も修正。
            try
            {
                string[] lines = text.Split('\n');
                if (lines != null)
                {
                    // 一番近い上の行が数字という条件なら切り替えて
                    foreach (var test in lines)
                    {
                        string new_word = test;
                        // 番号だったら不正な数字となる文字列チェック
                        if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                        {
                            try
                            {
                                // 数値の場合は番号が入るのでnumber列に入れる。
                                string tmp_number = regexp_class.reg_chu_mline(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1);
                                number = int.Parse(tmp_number);
                                // 前の数字より１つ大きいかつ番号＋タイムラインの時
                                if (kazu == number - 1 && Regex.IsMatch(test, @"^" + tmp_number + " [\\s\\.,0-9:]+[\\s\\->]+[\\s\\.,0-9:]+"))
                                {
                                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + tmp_number + " エラー修正 " + "修正前の文字列:" + new_word, 2 });
                                    new_word = Regex.Replace(new_word, "^" + tmp_number + @"[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+", ""); _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + tmp_number + "エラー修正 " + "修正後の文字列:" + new_word, 2 });
                                }
                                // 前の数字と同じかつ番号＋タイムラインの時
                                if (kazu == number && Regex.IsMatch(test, @"^" + tmp_number + " [\\s\\.,0-9:]+[\\s\\->]+[\\s\\.,0-9:]+"))
                                {
                                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + tmp_number + " エラー修正 " + "修正前の文字列:" + new_word, 2 });
                                    new_word = Regex.Replace(new_word, @"^[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+", ""); _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + tmp_number + "エラー修正 " + "修正後の文字列:" + new_word, 2 });
                                }
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + e.StackTrace);
                            }
                        }
                        // Copied on every piece, so kazu always holds the last cue number seen
                        // rather than a value from the piece before.
                        kazu = number;
                        fix = fix + new_word + "\n";
                    }
                }

            }
            catch (Exception e) { Console.WriteLine(e.Message + e.StackTrace); }

            // 同じ文字列が2つ以上続いていた場合は上記の操作で空の文字列が数字の上の列に出来上がる。
            // これの対処
            try
            {
                string[] lines = fix.Split('\n');
                fix = "";
                if (lines != null)
                {
                    // 一番近い上の行が数字という条件なら切り替えて
                    foreach (var test in lines)
                    {
                        string new_word = test;
                        // 番号だったら不正な数字となる文字列チェック
                        if (Regex.IsMatch(test, @"^[0-9]+(\s|\r|\n|$)"))
                        {
                            try
                            {
                                // 数値の場合は番号が入るのでnumber列に入れる。
                                string tmp_number = regexp_class.reg_chu_mline(test, @"^([0-9]+)(\s|\r|\n|$)", _Form1);
                                number = int.Parse(tmp_number);

                                // 前の数字と同じかつ番号＋タイムラインの時
                                if (kazu == number)
                                {
                                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + tmp_number + " エラー修正 " + "修正前の文字列:" + new_word, 2 });
                                    new_word = Regex.Replace(new_word, @"[\s\.,0-9:]+[\s\->]+[\s\.,0-9:]+", "");
                                    new_word = Regex.Replace(new_word, @"^" + tmp_number + @"\s", "");
                                    _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { "行数:" + tmp_number + " エラー修正 " + "修正後の文字列:" + new_word, 2 });
                                }
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + e.StackTrace);
                            }
                        }
                        kazu = number;
                        fix = fix + new_word + "\n";
                    }
                }

            }
            catch (Exception e) { Console.WriteLine(e.Message + e.StackTrace); }
            return fix;
        }
        /// <summary>
        /// True at the first dialogue line with hiragana (U+3040–U+309F) or katakana
        /// (U+30A0–U+30FF). Empty text, bare numbers and timeline lines give false. The katakana
        /// range includes the long-vowel mark, so "ー" alone counts.
        /// </summary>
        private bool jp_check_kana(string text)
        {
            bool flag = false;
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return flag;
            }
            try
            {
                string[] lines = text.Split('\n');

                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                        if (!string.IsNullOrEmpty(text1) && !Regex.IsMatch(text1, @"^[0-9]+$") && !Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            if (Regex.IsMatch(text1, @"[\u3040-\u309F]+")) // ひらがな
                            {
                                flag = true;
                                return flag;
                            }
                            else if (Regex.IsMatch(text1, @"[\u30A0-\u30FF]+")) // カタカナ
                            {
                                flag = true;
                                return flag;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Like jp_check_kana but also accepts a CJK ideograph in U+4E00–U+9FFF, so it is false
        /// only when no dialogue line has any kana or kanji, as with a Latin-only result.
        /// </summary>
        private bool jp_check_kanji(string text)
        {
            bool flag = false;
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return flag;
            }
            try
            {
                string[] lines = text.Split('\n');
                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                        if (!string.IsNullOrEmpty(text1) && !Regex.IsMatch(text1, @"^[0-9]+$") && !Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            if (Regex.IsMatch(text1, @"[\u3040-\u309F]+")) // ひらがな
                            {
                                flag = true;
                                return flag;
                            }
                            else if (Regex.IsMatch(text1, @"[\u30A0-\u30FF]+")) // カタカナ
                            {
                                flag = true;
                                return flag;
                            }
                            else if (Regex.IsMatch(text1, @"[\u4E00-\u9FFF]+")) // 漢字
                            {
                                flag = true;
                                return flag;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// True when a dialogue line of at least two characters contains 邦画. Empty, whitespace-only
        /// and one-character lines, bare numbers and timelines are not examined.
        /// </summary>
        private bool houga_check(string text)
        {
            bool flag = false;
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return flag;
            }
            try
            {
                string[] lines = text.Split('\n');
                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                        if (!string.IsNullOrEmpty(text1) && !Regex.IsMatch(text1, @"^[\s]+$") && text1.Length >= 2 && !Regex.IsMatch(text1, @"^[0-9]+$") && !Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            if (Regex.IsMatch(text1, @"邦画"))
                            {
                                flag = true;
                                return flag;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// True when a dialogue line contains the parenthesized word in its pattern. The pattern
        /// uses ASCII parentheses, so full-width parentheses do not match.
        /// </summary>
        private bool book_live_check(string text)
        {
            bool flag = false;
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return flag;
            }
            try
            {
                string[] lines = text.Split('\n');
                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                        if (!string.IsNullOrEmpty(text1) && !Regex.IsMatch(text1, @"^[\s]+$") && text1.Length >= 2 && !Regex.IsMatch(text1, @"^[0-9]+$") && !Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            if (Regex.IsMatch(text1, @"\(ブックライブ\)"))
                            {
                                flag = true;
                                return flag;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// True when a dialogue line holds a parenthesized run made only of digits, capital
        /// letters, apostrophes, '$' or '｀', or contains 仝. "(OK)" and "(12)" match; "(ok)" and
        /// "()" do not.
        /// </summary>
        private bool bug_check(string text)
        {
            bool flag = false;
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return flag;
            }
            try
            {
                string[] lines = text.Split('\n');

                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {

                        if (!string.IsNullOrEmpty(text1) && !Regex.IsMatch(text1, @"^[\s]+$") && text1.Length >= 2 && !Regex.IsMatch(text1, @"^[0-9]+$") && !Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            if (Regex.IsMatch(text1, @"\(['0-9A-Z$｀]+\)"))
                            {
                                flag = true;
                            }
                            else if (Regex.IsMatch(text1, @"仝"))
                            {
                                flag = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;
        }
        private bool english_check(string text)
        {
            bool flag = false;
            //nullなら空欄で返す。
            if (string.IsNullOrEmpty(text))
            {
                return flag;
            }
            try
            {
                // 日本語が入ってなかったらtrue
                // aからzとAからZの文字が入ってたら。
                string[] lines = text.Split('\n');

                if (lines != null)
                {
                    foreach (string text1 in lines)
                    {
                        if (!string.IsNullOrEmpty(text1) && !Regex.IsMatch(text1, @"^[\s]+$") && text1.Length >= 2 && !Regex.IsMatch(text1, @"^[0-9]+$") && !Regex.IsMatch(text1, @"^[\.0-9:,]+[\s\->]+[\s\.,0-9:]+"))
                        {
                            if (!Regex.IsMatch(text1, @"[\u3040-\u309F]+") && !Regex.IsMatch(text1, @"[\u30A0-\u30FF]+") && !Regex.IsMatch(text1, @"[\u4E00-\u9FFF]+"))
                            {
                                if (Regex.IsMatch(text1, @"^[#♪\/<>\-\s'a-zA-Z\?\!\.,]+$"))
                                {
                                    flag = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Quits the browser and driver and swallows every exception, including the
        /// NullReferenceException for a driver that was never created, so any path can call it.
        /// </summary>
        private void chrome_close(OpenQA.Selenium.Chrome.ChromeDriver chrome)
        {
            try
            {
                chrome.Quit();
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Waits for &lt;body&gt;, probing every 300 ms. After 31 failed probes, about 9 s, the
        /// driver is quit and the last exception is rethrown. trans_g and trans_deep do not catch
        /// it, so it reaches their caller.
        /// </summary>
        private static void sleep_sub(OpenQA.Selenium.IWebDriver chrome)
        {
            int loop = 0;
            while (true)
            {
                try
                {
                    chrome.FindElement(OpenQA.Selenium.By.XPath(@"/html/body"));
                    break; // 読み込めたら終了
                }
                catch (Exception e)
                {
                    // The limit is tested before loop is incremented, so the throw comes at the
                    // probe made with loop at 31. When the driver is null, each probe throws
                    // NullReferenceException, Quit fails silently, and that exception is the one
                    // rethrown.
                    if (loop > 30)
                    {
                        try
                        {
                            chrome.Quit();
                        }
                        catch (Exception ex)
                        {
                        }
                        throw e;
                    }
                }
                // bodyが読み込めてない場合は待つ（300msec毎）
                try
                {
                    System.Threading.Thread.Sleep(300);
                }
                catch (Exception e)
                {

                }
                loop++;
            }
        }
        /// <summary>
        /// Translates every file under the folder, subfolders included, through file_get, which
        /// skips binary files. GetFiles returns the whole list before the loop starts, so output
        /// files written during the loop are not picked up in this run.
        /// </summary>
        private void folder_get(string folder_path)
        {
            // フォルダがあるか
            if (!Directory.Exists(folder_path))
            {
                return;
            }
            _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { folder_path + "を取得します。", 2 });
            foreach (var str in Directory.GetFiles(folder_path, "*", System.IO.SearchOption.AllDirectories))
            {
                if (File.Exists(str))
                {
                    file_get(str);
                }
                // ストップボタンが押下されたらその時点でループを止める
                if (!_Form1.stop_flag)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Returns the first value of the appSettings key, or "" with a logged error when the key
        /// is missing. Callers fall back to their defaults when "" fails to parse or to name an
        /// encoding.
        /// </summary>
        private string config_text_read(string keyword)
        {
            String value = "";
            try
            {
                value = System.Configuration.ConfigurationManager.AppSettings.GetValues(keyword)[0].ToString();
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), new object[] { e.Message + e.StackTrace, 2 });
            }
            return value;
        }
        /// <summary>
        /// Matches MainWindow.textbox_add so it can be posted through Dispatcher.Invoke; every call
        /// here passes 2 as the second argument.
        /// </summary>
        private delegate void del_mes(string mes_del, int select);
    }
}
