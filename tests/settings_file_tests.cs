/*
 * Checks two files copied beside the test assembly: the application's exe config and mojicode.txt.
 * Each appSettings value is parsed with the type the settings window uses, so an absent key or a
 * malformed value throws and fails the test without any explicit assertion.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text;
using WpfApp5;
using Xunit;

public class settings_file_tests
{
    static readonly string[] check_box_keys =
    {
        "不要な改行を除去", "seleniumでタイムアウトを設定", "Google翻訳で修正",
        "DeepLで英文が出力された場合にGoogleで翻訳し直す", "タグは自働除去する", "DeepLで俺や僕を私に修正する",
        "DeepL絵文字修正", "DeepLで英文と判定された時にその文字列を表示する",
        "DeepLで仮名が出力されなかった場合にGoogleで翻訳し直す", "DeepLで漢字と仮名が出力されなかった場合にGoogleで翻訳し直す",
        "DeepLでタイムラインが画面に表示されるエラーを修正", "DeepLで重複セリフを除去する", "音符を除去",
    };
    static readonly string[] number_keys =
    {
        "翻訳エンジン", "DeepLで英文判定する文字数", "入力文字数リミット_google", "入力文字数リミット_deepl",
        "chrome待機時間", "seleniumタイムアウト",
    };
    static readonly string[] encoding_keys = { "読み込み文字コード", "書き出し文字コード" };

    [Fact]
    public void exe_config_holds_every_key_the_settings_window_saves()
    {
        var map = new ExeConfigurationFileMap
        {
            ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeepL字幕翻訳ソフト.exe.config"),
        };
        var settings = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings;

        foreach (var key in check_box_keys)
        {
            // A missing key gives a null entry, so reading Value throws.
            bool_to_text.to_bool(settings[key].Value);
        }
        foreach (var key in number_keys)
        {
            int.Parse(settings[key].Value);
        }
        foreach (var key in encoding_keys)
        {
            Encoding.GetEncoding(settings[key].Value);
        }
        Assert.NotNull(settings["chromeのパス"]);
        // Thirteen check-box keys, six number keys, two encoding keys and the chrome path make 22,
        // so any extra key fails here.
        Assert.Equal(22, settings.Count);
    }

    [Fact]
    public void every_line_of_mojicode_txt_is_an_encoding()
    {
        // Read as shift_jis; GetEncoding throws for any line that is not a known encoding name.
        var lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mojicode.txt"), Encoding.GetEncoding("shift_jis"));
        Assert.NotEmpty(lines);
        foreach (var line in lines)
        {
            Encoding.GetEncoding(line);
        }
    }
}
