/*
 * Android helpers for clipboard copying, in-app signals and a natural sort order for strings.
 * SendSignal packs a signal name and JSON-encoded arguments into an intent sent through
 * LocalBroadcastManager, which a SimpleBroadcastReceiver turns back into a callback. NumericSort
 * walks both strings with StringPointer cursors and compares runs of digits by numeric value.
 * Other characters go through CompareChar, which orders punctuation by its position in weightTable
 * before falling back to a case-insensitive ordinal comparison.
 */
namespace Melvibex.PCLController
{
    using Android.App;
    using Android.Content;
    using AndroidX.LocalBroadcastManager.Content;
    using Android.OS;
    using System.Text;
    using Android.Text;

    public class PCLUtilAndroid : IPCLUtil
    {
        [System.Obsolete("deprecated")]
        public void CopyToClipboard(string text)
        {
            // Devices below API level 11 use the older text clipboard service; newer ones receive
            // a plain-text ClipData labelled "text".
            if ((int)Build.VERSION.SdkInt < 11)
            {
                Android.Text.ClipboardManager clipboard = (Android.Text.ClipboardManager)Application.Context.GetSystemService(Context.ClipboardService);
                clipboard.Text = text;
            }
            else
            {
                Android.Content.ClipboardManager clipboard = (Android.Content.ClipboardManager)Application.Context.GetSystemService(Context.ClipboardService);
                ClipData clip = ClipData.NewPlainText("text", text);
                clipboard.PrimaryClip = clip;
            }
        }

        public void SendSignal(string name, params object[] args)
        {
            Intent intent = new Intent(PCLUtil.SignalKey);
            intent.PutExtra(PCLUtil.SignalValue, name);
            // Arguments are attached only when there is at least one, so a signal sent without
            // arguments carries no SignalArgs extra.
            if (args != null && args.Length > 0)
            {
                intent.PutExtra(PCLUtil.SignalArgs, JsonHelper.ToJsonString(args));
            }

            // LocalBroadcastManager delivers the intent only to receivers registered within this
            // app's process.
            LocalBroadcastManager.GetInstance(Application.Context).SendBroadcast(intent);
        }

        public System.Text.Encoding GetEncoding(int codePage)
        {
            return System.Text.Encoding.GetEncoding(codePage);
        }

        /// <summary>
        /// The order here is the sort order for punctuation: WeightOfChar returns a character's
        /// index plus 1, so '_' (weight 23) sorts before '-' (weight 30), although '-' comes first
        /// in plain ordinal order.
        /// </summary>
        private char[] weightTable = new char[] // 符号权重表
        {
            '\'', ' ', '!', '"', '#', '$', '%', '&', '(', ')', '*', ',', '.', '/', ':', ';', '?', '@', '[', '\\', ']', '^', '_', '{', '}', '+', '<', '=', '>', '-'
        };

        /// <summary>
        /// Returns a negative, zero or positive value like a comparer. For "file2" and "file10",
        /// the strings match through "file", then the digit runs "2" and "10" compare as 2 and 10,
        /// so the result is -1 and file2 sorts first.
        /// </summary>
        public int NumericSort(string a, string b)
        {
            StringPointer pa = new StringPointer(a);
            StringPointer pb = new StringPointer(b);

            // Two empty strings compare as equal; an empty string sorts before a non-empty one.
            if (pa || pb)
            {
                while (pa)
                {
                    if (!pb)
                    {
                        // Here b is a prefix of a, so a sorts after b.
                        return 1;
                    }

                    if (char.IsDigit(pa))
                    {
                        // A digit in a against a non-digit in b puts a first; the check after this
                        // block handles the reverse case.
                        if (!char.IsDigit(pb))
                        {
                            return -1;
                        }

                        var na = GetNumberPart(pa);
                        var nb = GetNumberPart(pb);
                        var la = NumberStrToInt64(na);
                        var lb = NumberStrToInt64(nb);

                        if (la < lb)
                        {
                            return -1;
                        }

                        if (la > lb)
                        {
                            return 1;
                        }

                        // Equal values written with equal lengths skip past both runs and continue
                        // with the next characters.
                        if (na.Length == nb.Length)
                        {
                            while (char.IsDigit(pa))
                            {
                                ++pa;
                            }

                            while (char.IsDigit(pb))
                            {
                                ++pb;
                            }

                            continue;
                        }

                        // Equal values of different lengths differ only in leading zeros, and the
                        // longer run sorts first, so "007" comes before "7".
                        if (na.Length > nb.Length)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    if (char.IsDigit(pb))
                    {
                        return 1;
                    }

                    int value = CompareChar(pa, pb);
                    if (value > 0)
                    {
                        return 1;
                    }

                    if (value < 0)
                    {
                        return -1;
                    }

                    ++pa;
                    ++pb;
                }

                if (pb)  // first str is shorted to second str
                {
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Collects the leading digit run of text, or an empty string when text starts with a
        /// non-digit.
        /// </summary>
        private string GetNumberPart(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in text)
            {
                if (!char.IsDigit(ch))
                {
                    break;
                }

                sb.Append(ch);
            }

            return sb.ToString();
        }

        private long NumberStrToInt64(string str)
        {
            long value = 0;
            foreach (char ch in str)
            {
                value *= 10;
                // Subtracting the code of '0' (48) builds the value left to right, so "120" gives
                // 1, then 12, then 120.
                value += ch - 48;
            }

            return value;
        }

        private int WeightOfChar(char ch)
        {
            for (int i = 0; i < weightTable.Length; ++i)
            {
                if (weightTable[i] == ch)
                {
                    return i + 1;
                }
            }

            return 0;
        }

        private int WeightCompareChar(char a, char b)
        {
            // 确定权重，如果字符存在与权重表中返回权重值，否则返回0
            int wa = WeightOfChar(a);
            int wb = WeightOfChar(b);

            // If either character is outside the table, this returns 0, and CompareChar falls back
            // to an ordinal ignore-case comparison even when the other character is punctuation.
            if (wa == 0 || wb == 0)
            {
                return 0;
            }
            else
            {
                return wa - wb;
            }
        }

        private int CompareChar(char a, char b)
        {
            // 比较两个字符，如果相等返回0，小于返回负数，大于返回正数
            int n = WeightCompareChar(a, b);
            if (n != 0)
            {
                return n;
            }
            else
            {
                // Ignoring case makes 'a' and 'A' equal, so strings that differ only in letter
                // case compare as 0.
                return string.Compare(a.ToString(), b.ToString(), System.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// A cursor over a string that NumericSort advances in place; because it is a class, ++
        /// changes the shared instance instead of producing a copy.
        /// </summary>
        public class StringPointer
        {
            private string str;
            private int index;

            public StringPointer(string str)
            {
                this.str = str;
            }

            public int Length => this.str.Length - this.index;

            public static StringPointer operator ++(StringPointer item)
            {
                ++item.index;
                return item;
            }

            /// <summary>
            /// This is true while the cursor still has a character to read, and an empty string
            /// starts as false.
            /// </summary>
            public static implicit operator bool(StringPointer p)
            {
                return p.index < p.str.Length;
            }

            public static implicit operator char(StringPointer p)
            {
                if (p.index < p.str.Length)
                {
                    return p.str[p.index];
                }

                // Past the end the cursor yields '\0', which is not a digit.
                return '\0';
            }

            public static implicit operator string(StringPointer p)
            {
                if (p.index > 0)
                {
                    return p.str.Substring(p.index);
                }

                return p.str;
            }

            public char this[int i]
            {
                get
                {
                    // The offset is relative to the cursor, and reading beyond the string's end
                    // throws IndexOutOfRangeException.
                    return this.str[this.index + i];
                }
            }
        }
    }
}
