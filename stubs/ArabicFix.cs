// Stand-in for the ArabicFix plug-in (Unity's Text draws left to right and can't shape Arabic): shapes and reorders Arabic text.
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Turns logical-order Arabic text into display order. Fix(text, width) wraps each
/// newline-separated paragraph by character count: a word goes to a new line once adding it would
/// pass width, and a width below 1 skips wrapping. It then fixes each line. Fix(text) returns text
/// with no Arabic letter unchanged, and handles each line and any trailing carriage return on its
/// own. Shape picks each letter's form from whether its neighbours join, looking past harakat and
/// merging lam with a following alef into one ligature. Reorder keeps each run of left-to-right
/// letters and digits, up to a space, in its own order, and reverses the order of all units.
/// </summary>
public static class ArabicFix
{
    // base letter -> (isolated form in Presentation Forms-B, number of forms); forms run isolated, final, initial, medial
    static readonly Dictionary<char, (int iso, int forms)> Letters = new Dictionary<char, (int, int)>
    {
        { '\u0621', (0xFE80, 1) }, { '\u0622', (0xFE81, 2) }, { '\u0623', (0xFE83, 2) }, { '\u0624', (0xFE85, 2) },
        { '\u0625', (0xFE87, 2) }, { '\u0626', (0xFE89, 4) }, { '\u0627', (0xFE8D, 2) }, { '\u0628', (0xFE8F, 4) },
        { '\u0629', (0xFE93, 2) }, { '\u062A', (0xFE95, 4) }, { '\u062B', (0xFE99, 4) }, { '\u062C', (0xFE9D, 4) },
        { '\u062D', (0xFEA1, 4) }, { '\u062E', (0xFEA5, 4) }, { '\u062F', (0xFEA9, 2) }, { '\u0630', (0xFEAB, 2) },
        { '\u0631', (0xFEAD, 2) }, { '\u0632', (0xFEAF, 2) }, { '\u0633', (0xFEB1, 4) }, { '\u0634', (0xFEB5, 4) },
        { '\u0635', (0xFEB9, 4) }, { '\u0636', (0xFEBD, 4) }, { '\u0637', (0xFEC1, 4) }, { '\u0638', (0xFEC5, 4) },
        { '\u0639', (0xFEC9, 4) }, { '\u063A', (0xFECD, 4) }, { '\u0641', (0xFED1, 4) }, { '\u0642', (0xFED5, 4) },
        { '\u0643', (0xFED9, 4) }, { '\u0644', (0xFEDD, 4) }, { '\u0645', (0xFEE1, 4) }, { '\u0646', (0xFEE5, 4) },
        { '\u0647', (0xFEE9, 4) }, { '\u0648', (0xFEED, 2) }, { '\u0649', (0xFEEF, 2) }, { '\u064A', (0xFEF1, 4) },
    };

    // alef variant -> isolated lam-alef ligature (final is the next code point)
    static readonly Dictionary<char, int> LamAlef = new Dictionary<char, int>
    {
        { '\u0622', 0xFEF5 }, { '\u0623', 0xFEF7 }, { '\u0625', 0xFEF9 }, { '\u0627', 0xFEFB },
    };

    const char Lam = '\u0644';
    const char Tatweel = '\u0640';

    public static string Fix(string text, float width)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        int max = (int)width;
        if (max < 1)
            return Fix(text);
        var lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            var line = new StringBuilder();
            foreach (string word in paragraph.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > max)
                {
                    lines.Add(line.ToString());
                    line.Clear();
                }
                if (line.Length > 0)
                    line.Append(' ');
                line.Append(word);
            }
            lines.Add(line.ToString());
        }
        for (int i = 0; i < lines.Count; i++)
            lines[i] = Fix(lines[i]);
        return string.Join("\n", lines);
    }

    public static string Fix(string text)
    {
        if (string.IsNullOrEmpty(text) || !HasArabicLetter(text))
            return text;
        if (text.IndexOf('\n') >= 0)
        {
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = Fix(lines[i]);
            return string.Join("\n", lines);
        }
        if (text.EndsWith("\r"))
            return Fix(text.Substring(0, text.Length - 1)) + "\r";
        return Reorder(Shape(text));
    }

    static bool HasArabicLetter(string text)
    {
        foreach (char c in text)
            if (c >= '\u0600' && c <= '\u06FF' && char.IsLetter(c))
                return true;
        return false;
    }

    static bool IsHarakah(char c) => c >= '\u064B' && c <= '\u0652';

    static bool JoinsNext(char c) => c == Tatweel || (Letters.TryGetValue(c, out var l) && l.forms == 4);

    static bool JoinsPrev(char c) => c == Tatweel || (Letters.TryGetValue(c, out var l) && l.forms >= 2);

    static int NextBase(string s, int i)
    {
        while (i < s.Length && IsHarakah(s[i]))
            i++;
        return i;
    }

    static string Shape(string s)
    {
        var sb = new StringBuilder(s.Length);
        bool prevJoins = false;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (IsHarakah(c))
            {
                sb.Append(c);
                continue;
            }
            if (!Letters.TryGetValue(c, out var letter))
            {
                sb.Append(c);
                prevJoins = c == Tatweel;
                continue;
            }
            int next = NextBase(s, i + 1);
            bool hasNext = next < s.Length;
            if (c == Lam && hasNext && LamAlef.TryGetValue(s[next], out int ligature))
            {
                sb.Append((char)(ligature + (prevJoins ? 1 : 0)));
                sb.Append(s, i + 1, next - i - 1);
                i = next;
                prevJoins = false;
                continue;
            }
            bool nextJoins = hasNext && JoinsNext(c) && JoinsPrev(s[next]);
            int form = letter.forms == 1 ? 0
                : prevJoins && nextJoins ? 3
                : nextJoins ? 2
                : prevJoins ? 1 : 0;
            sb.Append((char)(letter.iso + form));
            prevJoins = JoinsNext(c);
        }
        return sb.ToString();
    }

    static bool IsLeftToRight(char c) =>
        char.IsLetterOrDigit(c) && (char.IsDigit(c) || c < '\u0590' || (c > '\u08FF' && c < '\uFB1D'));

    static string Reorder(string s)
    {
        var clusters = new List<string>();
        for (int i = 0; i < s.Length;)
        {
            int end = i + 1;
            if (char.IsHighSurrogate(s[i]) && end < s.Length && char.IsLowSurrogate(s[end]))
                end++;
            end = NextBase(s, end);
            clusters.Add(s.Substring(i, end - i));
            i = end;
        }

        var units = new List<string>();
        for (int i = 0; i < clusters.Count;)
        {
            if (!IsLeftToRight(clusters[i][0]))
            {
                units.Add(clusters[i++]);
                continue;
            }
            int last = i;
            for (int j = i + 1; j < clusters.Count; j++)
            {
                char c = clusters[j][0];
                if (IsLeftToRight(c))
                    last = j;
                else if (char.IsWhiteSpace(c) || (c >= '\u0590' && c <= '\u08FF') || c >= '\uFB1D')
                    break;
            }
            units.Add(string.Concat(clusters.GetRange(i, last - i + 1)));
            i = last + 1;
        }

        units.Reverse();
        return string.Concat(units);
    }
}
