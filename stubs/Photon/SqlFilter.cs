// Stand-in for Photon PUN 1 (the server's SQL lobby filter: a WHERE clause over the room's lobby properties).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

/// Evaluates filters such as "C0 = 1 AND C1 < 5", "C0 BETWEEN 1 AND 3", OR, NOT, IN (...), IS [NOT] NULL and
/// parentheses, with SQL's unknown for missing properties. A malformed filter throws FormatException.
static class SqlFilter
{
    internal static bool Matches(string filter, RoomInfo room)
    {
        if (string.IsNullOrWhiteSpace(filter)) return true;
        var p = new Parser(filter, room);
        bool? r = p.Or();
        if (p.Peek() != null) throw new FormatException("unexpected '" + p.Peek() + "'");
        return r == true;
    }

    internal static bool Same(object a, object b)
    {
        int? c = Compare(a, b);
        return c.HasValue ? c == 0 : Equals(a, b);
    }

    static int? Compare(object a, object b)
    {
        if (a == null || b == null) return null;
        if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
        if (a is string sa && b is string sb) return string.CompareOrdinal(sa, sb);
        if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
        return null;
    }

    static bool IsNumber(object o) { return o is byte || o is sbyte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal; }

    sealed class Parser
    {
        static readonly Regex Token = new Regex(@"\s*('(?:[^']|'')*'|-?\d+(?:\.\d+)?|[A-Za-z_][A-Za-z0-9_]*|<=|>=|<>|!=|==|[=<>(),])");
        readonly List<string> tokens = new List<string>();
        readonly RoomInfo room;
        int pos;

        internal Parser(string text, RoomInfo room)
        {
            this.room = room;
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i])) { i++; continue; }
                Match m = Token.Match(text, i);
                if (!m.Success || m.Index != i) throw new FormatException("cannot read '" + text.Substring(i) + "'");
                tokens.Add(m.Groups[1].Value);
                i = m.Index + m.Length;
            }
        }

        internal string Peek() { return pos < tokens.Count ? tokens[pos] : null; }
        bool Is(string word) { return string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase); }
        string Next() { if (pos >= tokens.Count) throw new FormatException("unexpected end"); return tokens[pos++]; }
        void Expect(string word) { if (!Is(word)) throw new FormatException("expected " + word + " at '" + Peek() + "'"); pos++; }

        internal bool? Or()
        {
            bool? r = And();
            while (Is("OR")) { pos++; bool? b = And(); r = r == true || b == true ? true : r == false && b == false ? false : (bool?)null; }
            return r;
        }

        bool? And()
        {
            bool? r = Not();
            while (Is("AND")) { pos++; bool? b = Not(); r = r == false || b == false ? false : r == true && b == true ? true : (bool?)null; }
            return r;
        }

        bool? Not()
        {
            if (Is("NOT")) { pos++; bool? r = Not(); return r.HasValue ? !r.Value : (bool?)null; }
            if (Is("(")) { pos++; bool? r = Or(); Expect(")"); return r; }
            return Comparison();
        }

        bool? Comparison()
        {
            object left = Operand();
            if (Is("IS"))
            {
                pos++;
                bool negate = Is("NOT");
                if (negate) pos++;
                Expect("NULL");
                return (left == null) != negate;
            }
            bool not = Is("NOT");
            if (not) pos++;
            if (Is("BETWEEN"))
            {
                pos++;
                object low = Operand(); Expect("AND"); object high = Operand();
                int? a = Compare(left, low), b = Compare(left, high);
                if (!a.HasValue || !b.HasValue) return null;
                return (a >= 0 && b <= 0) != not;
            }
            if (Is("IN"))
            {
                pos++; Expect("(");
                var values = new List<object> { Operand() };
                while (Is(",")) { pos++; values.Add(Operand()); }
                Expect(")");
                if (left == null) return null;
                return values.Any(v => Compare(left, v) == 0) != not;
            }
            if (not) throw new FormatException("expected BETWEEN or IN after NOT");
            string op = Next();
            object right = Operand();
            int? c = Compare(left, right);
            if (!c.HasValue) return null;
            switch (op)
            {
                case "=": case "==": return c == 0;
                case "<>": case "!=": return c != 0;
                case "<": return c < 0;
                case "<=": return c <= 0;
                case ">": return c > 0;
                case ">=": return c >= 0;
                default: throw new FormatException("unknown operator '" + op + "'");
            }
        }

        object Operand()
        {
            string t = Next();
            if (t.StartsWith("'")) return t.Substring(1, t.Length - 2).Replace("''", "'");
            if (char.IsDigit(t[0]) || t[0] == '-') return double.Parse(t, CultureInfo.InvariantCulture);
            if (string.Equals(t, "NULL", StringComparison.OrdinalIgnoreCase)) return null;
            if (string.Equals(t, "TRUE", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(t, "FALSE", StringComparison.OrdinalIgnoreCase)) return false;
            if (!char.IsLetter(t[0]) && t[0] != '_') throw new FormatException("unexpected '" + t + "'");
            // Any name starting with a letter or underscore is looked up as a lobby property here,
            // while Photon's SQL lobby filters only on the columns C0 to C9.
            return room.LobbyValue(t);
        }
    }
}
