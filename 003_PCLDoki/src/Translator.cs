/*
 * Translates text into the device language by loading Google Translate's mobile page through the
 * controller and scraping the result. Outcomes are cached in three static dictionaries, so repeat
 * calls make no request. ToggleTranslate works as a toggle: given a translation it produced
 * earlier, it returns the original text, and given source text it has already translated, it
 * returns the cached translation. Text whose translation failed is returned unchanged without
 * retrying, unless the failure came from a cancelled wait.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using HtmlAgilityPack;

using Melvibex.PCLController;


namespace PCLDoki
{
    public static class Translator
    {
        static Dictionary<string, string> table = new Dictionary<string, string>();
        static Dictionary<string, string> reverseTable = new Dictionary<string, string>();
        static Dictionary<string, bool> failedTable = new Dictionary<string, bool>();

        /// <summary>
        /// Maps "zh-Hans" to "zh-CN" and "zh-Hant" to "zh-TW" before use as the tl parameter. Other
        /// language values pass through unchanged.
        /// </summary>
        static string target
        {
            get
            {
                string language = PCLDevice.GetDeviceLanguage();
                if (language == "zh-Hans") language = "zh-CN";
                else if (language == "zh-Hant") language = "zh-TW";
                return language;
            }
        }

        /// <summary>
        /// Takes the first div whose class attribute is exactly "result-container", decoding its
        /// HTML entities. Returns an empty string when no such div exists, which the caller treats
        /// as a failure.
        /// </summary>
        static string ParseTranslated(string html)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(html);

            var node = doc.DocumentNode.SelectSingleNode("//div[@class='result-container']");
            if (node != null)
            {
                return HtmlEntity.DeEntitize(node.InnerText);
            }
            return string.Empty;
        }

        public static async Task<string> ToggleTranslate(IPCLController controller, string text)
        {
            if (failedTable.ContainsKey(text))
            {
                // 翻訳できないときは翻訳しない Auto 翻訳時に頻繁にアクセスしないように
                return text;
            }

            // Checked before table, so passing an earlier translation back in returns its source
            // text.
            if (reverseTable.ContainsKey(text))
            {
                return reverseTable[text];
            }

            if (table.ContainsKey(text))
            {
                return table[text];
            }
            bool success = false;
            // The returned token source cancels the page load, and the finally block reads it to
            // tell a user cancel from a failure.
            var cts = controller.ShowWaiting(true);
            try
            {
                string url = $"https://translate.google.com/m?sl=auto&tl={target}&q={Uri.EscapeDataString(text)}";

                var result = await controller.LoadHtmlAsync(url, cts);
                // The page HTML is read from index 1 of the loader's result.
                if (result != null && !string.IsNullOrWhiteSpace(result[1]))
                {
                    var translated = ParseTranslated(result[1]);
                    if (!string.IsNullOrWhiteSpace(translated))
                    {
                        success = true;
                        table[text] = translated;
                        reverseTable[translated] = text;
                        return translated;
                    }

                }
                return text;
            }
            catch(Exception e)
            {
                PCLLogger.WriteLog(e.ToString());
                return text;

            }
            finally
            {
                // A cancelled wait is not cached as a failure, so the text can be tried again
                // later. HideWaiting runs on every path.
                if (!success && !cts.IsCancellationRequested)
                {
                    failedTable[text] = true;
                }
                controller.HideWaiting();
            }

        }
    }
}
