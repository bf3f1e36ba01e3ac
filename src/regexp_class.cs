/*
 * Static regex helpers that pull capture group 1 from every match of a pattern the caller
 * supplies. Two helpers return lists, one with all values and one with unique values; two return
 * only the last match's value. reg_chu_mline uses Singleline, so a dot also crosses line breaks;
 * the others use IgnoreCase. Pattern or matching errors are caught and leave an empty result. They
 * are reported to the console or, through the window's Dispatcher, to its textbox_add method.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace WpfApp5
{
    public class regexp_class
    {     

        /// <summary>
        /// Keeps first occurrences in match order. The Contains check is case-sensitive even though
        /// matching ignores case. For example, pattern a=(\w) on "a=x A=X a=x" gives [x, X].
        /// </summary>
        public static List<string> reg_chu_dup_Array(string text, string reg_st, MainWindow _Form1)
        {
            List<string> chu = new List<string>();
            try
            {
                Regex reg_chu = new Regex(reg_st, RegexOptions.IgnoreCase);
                for (Match mc_chu = reg_chu.Match(text); mc_chu.Success; mc_chu = mc_chu.NextMatch())
                {
                    if (chu.Contains(mc_chu.Groups[1].Value) == false)
                    {
                        chu.Add(mc_chu.Groups[1].Value);
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message + e.StackTrace);
            }
            return chu;
        }
        public static List<string> reg_chu_kan_Array(string text, string reg_st, MainWindow _Form1)
        {
            List<string> chu = new List<string>();
            try
            {
                Regex reg_chu = new Regex(reg_st, RegexOptions.IgnoreCase);
                for (Match mc_chu = reg_chu.Match(text); mc_chu.Success; mc_chu = mc_chu.NextMatch())
                {
                    // Duplicates are kept, so the list length equals the match count. If the
                    // pattern has no group 1, each entry is an empty string.
                    chu.Add(mc_chu.Groups[1].Value);
                }
            }
            catch (Exception e)
            {
                // Invoke runs textbox_add on the UI thread and waits for it to finish, so these
                // helpers can be called from worker threads.
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), e.Message + e.StackTrace, 2);
            }
            return chu;
        }
        public static string reg_chu_kan(string text, string reg, MainWindow _Form1)
        {
            string mc_chu0 = "";
            try
            {
                Regex reg_chu = new Regex(reg, RegexOptions.IgnoreCase);
                for (Match mc_chu = reg_chu.Match(text); mc_chu.Success; mc_chu = mc_chu.NextMatch())
                {
                    // Overwritten on each match, so the last match wins. Pattern a=(\d) on "a=1
                    // a=2" returns "2", and no match returns "".
                    mc_chu0 = mc_chu.Groups[1].Value;
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), e.Message + e.StackTrace, 2);
            }
            return mc_chu0;
        }
        public static string reg_chu_mline(string text, string reg, MainWindow _Form1)
        {
            string mc_chu0 = "";
            try
            {
                // Only Singleline is set, so unlike the other helpers this match is
                // case-sensitive.
                Regex reg_chu = new Regex(reg, RegexOptions.Singleline);
                for (Match mc_chu = reg_chu.Match(text); mc_chu.Success; mc_chu = mc_chu.NextMatch())
                {
                    mc_chu0 = mc_chu.Groups[1].Value;
                }
            }
            catch (Exception e)
            {
                _Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), e.Message + e.StackTrace, 2);
            }
            return mc_chu0;
        }
        /// <summary>
        /// Its signature must match textbox_add(string, int) for the Invoke calls above.
        /// </summary>
        private delegate void del_mes(String mes_del, int select);
    }
}
