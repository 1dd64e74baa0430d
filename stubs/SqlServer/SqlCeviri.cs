// Part of the SQL Server stand-in: turns the T-SQL shapes that the library's own SQL sends into
// PostgreSQL, and carries out BACKUP DATABASE with pg_dump. Only those shapes are handled.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace System.Data.SqlClient
{
    internal static class SqlCeviri
    {
        private const RegexOptions B = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        public static string Cevir(string sql, NpgsqlParameterCollection parametreler)
        {
            // String literals are set aside so that nothing below changes their text.
            var parcalar = new List<string>();
            string Sakla(string s) { parcalar.Add(s); return "\u0001" + (parcalar.Count - 1) + "\u0002"; }
            string Ac(string s) => Regex.Replace(s, "\u0001(\\d+)\u0002", m => parcalar[int.Parse(m.Groups[1].Value)]);
            string Metin(string s) => Ac(s).Trim('\'').Replace("''", "'");

            sql = Regex.Replace(sql, "'(?:[^']|'')*'", m => Sakla(m.Value));
            // N'...' is a plain literal here: PostgreSQL reads N'...' as character, which the
            // text columns compare with case.
            sql = Regex.Replace(sql, "\\bN(?=\u0001)", "");

            // OPENROWSET(BULK 'file', SINGLE_BLOB) gives the file's bytes.
            sql = Regex.Replace(sql, @"BulkColumn\s+FROM\s+Openrowset\s*\(\s*Bulk\s+(\u0001\d+\u0002)\s*,\s*Single_Blob\s*\)(\s*as\s+\w+)?", m =>
            {
                string ad = "bulk" + parametreler.Count;
                parametreler.AddWithValue(ad, File.ReadAllBytes(Metin(m.Groups[1].Value)));
                return "@" + ad;
            }, B);

            sql = Regex.Replace(sql, @"\[([^\]]*)\]", "$1");
            // SQL Server reads "1and" as "1 and".
            sql = Regex.Replace(sql, @"(?<![\w.])(\d+(?:\.\d+)?)(?=[A-Za-z_])", "$1 ");
            sql = Regex.Replace(sql, @"\bdbo\.", "", B);
            // SQL Server's case-insensitive collation reads a dotted capital I as I.
            sql = sql.Replace('İ', 'I');
            sql = Regex.Replace(sql, @"ALTER\s+INDEX\s+(\w+)\s+ON\s+[\w.]+\s+REBUILD\b[^;]*", "REINDEX INDEX $1", B);
            sql = Regex.Replace(sql, @"SCOPE_IDENTITY\s*\(\s*\)", "lastval()", B);
            sql = Regex.Replace(sql, @"\bLIKE\b", "ILIKE", B);
            sql = Regex.Replace(sql, @"\bDELETE\s+(?!FROM\b)", "DELETE FROM ", B);

            // SELECT TOP n ... becomes SELECT ... LIMIT n at the end of that statement.
            Match top;
            while ((top = Regex.Match(sql, @"\bSELECT\s+TOP\s+(\d+)\s", B)).Success)
            {
                int son = sql.IndexOf(';', top.Index);
                if (son < 0) son = sql.Length;
                string govde = sql.Substring(top.Index + top.Length, son - top.Index - top.Length).TrimEnd();
                sql = sql.Substring(0, top.Index) + "SELECT " + govde + " LIMIT " + top.Groups[1].Value + sql.Substring(son);
            }

            // IF EXISTS (...) BEGIN ... END [ELSE BEGIN ... END] becomes a DO block.
            Match ifm;
            while ((ifm = Regex.Match(sql, @"\bIF\s+EXISTS\s*\(", B)).Success)
            {
                int i = ifm.Index + ifm.Length, derinlik = 1;
                while (derinlik > 0) { if (sql[i] == '(') derinlik++; else if (sql[i] == ')') derinlik--; i++; }
                string kosul = sql.Substring(ifm.Index + 3, i - ifm.Index - 3);
                var govde = new Regex(@"\G\s*BEGIN\b(.*?)\bEND\b(\s*ELSE\s*BEGIN\b(.*?)\bEND\b)?", B).Match(sql, i);
                string blok = "DO $$BEGIN IF " + kosul + " THEN " + Govde(govde.Groups[1].Value);
                if (govde.Groups[2].Success) blok += " ELSE " + Govde(govde.Groups[3].Value);
                blok += " END IF; END$$";
                sql = sql.Substring(0, ifm.Index) + Sakla(Ac(blok)) + ";" + sql.Substring(govde.Index + govde.Length);
            }

            // Statements run together without ';' are separated.
            sql = Regex.Replace(sql, @"(?<=[^\s;(])(\s+)(?=(INSERT|UPDATE|DELETE)\b)", ";$1", B);
            sql = Regex.Replace(sql, @"(?<=[^\s;])(\s*)(?=select\s+lastval\(\))", ";$1", B);
            return Ac(sql);
        }

        private static string Govde(string s)
        {
            s = s.Trim();
            return s.EndsWith(";") ? s : s + ";";
        }

        /// <summary>
        /// BACKUP DATABASE name TO DISK = file: a real dump of the database into that file.
        /// </summary>
        public static bool Yedek(string sql, SqlConnection con, NpgsqlParameterCollection parametreler)
        {
            var m = Regex.Match(sql, @"^\s*BACKUP\s+DATABASE\s+(\S+)\s+TO\s+DISK\s*=\s*(\S+)", B);
            if (!m.Success) return false;
            string Deger(string s)
            {
                if (s.StartsWith("@")) return Convert.ToString(parametreler[s.Substring(1)].Value);
                return s.Trim('[', ']', '\'').Replace("]]", "]").Replace("''", "'");
            }
            string veritabani = Deger(m.Groups[1].Value), dosya = Deger(m.Groups[2].Value).Replace('\\', Path.DirectorySeparatorChar);
            try
            {
                using (File.Open(dosya, FileMode.Create, FileAccess.Write)) { }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Cannot open backup device '" + dosya + "'. " + ex.Message, ex);
            }
            var bilgi = new ProcessStartInfo("pg_dump", string.Format("-h {0} -p {1} -U \"{2}\" -f \"{3}\" \"{4}\"", con.Sunucu, con.Port, con.Kullanici, Path.GetFullPath(dosya), veritabani))
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            bilgi.EnvironmentVariables["PGPASSWORD"] = con.Parola;
            using (var p = Process.Start(bilgi))
            {
                string hata = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("BACKUP DATABASE failed: " + hata);
            }
            return true;
        }
    }
}
