using System;

namespace WpfApp5
{
    /// <summary>
    /// Converts a check box state to the text stored in appSettings and back.
    /// </summary>
    public class bool_to_text
    {
        public static string to_st(bool value)
        {
            return value.ToString();
        }
        public static bool to_bool(string text)
        {
            return bool.Parse(text);
        }
    }
}
