/*
 * Writes one row per SluisMuisRec into the SluisMuis table of an SQLite file in the given log
 * folder, and creates the table on construction if it is missing. Every statement runs through
 * Voer, which opens a new connection for that one command and closes it afterwards, so no
 * connection is held between calls.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace ZenmeRio
{
    /// <summary>
    /// Het SluisMuis log als SQLite database (SluisMuis.db in de logmap): een rij per samengevoegde dhg.
    /// </summary>
    public class DhLogSQLite
    {
        private readonly string mVerbinding;

        public DhLogSQLite(string LogPath)
        {
            // The connection string names only the file. The default mode of Microsoft.Data.Sqlite
            // creates the file when it is absent, but the folder itself must already exist.
            mVerbinding = new SqliteConnectionStringBuilder { DataSource = Path.Combine(LogPath, "SluisMuis.db") }.ToString();
            Voer("CREATE TABLE IF NOT EXISTS SluisMuis (DhgNaam TEXT, DhgDatumTijd TEXT, RfaNaam TEXT, RfaDatumTijd TEXT, Tekenaar TEXT, " +
                 "Fine INTEGER, Medium INTEGER, Coarse INTEGER, Materialen TEXT, Meldingen TEXT, Gebruiker TEXT, Gelogd TEXT)", null);
        }

        public void DhLogSchrijfSluisMuisRec(SluisMuisRec Rec)
        {
            // The insert has no column list, so the parameters must stay in the column order of
            // the CREATE TABLE in the constructor.
            Voer("INSERT INTO SluisMuis VALUES ($dhg, $dhgtijd, $rfa, $rfatijd, $tekenaar, $fine, $medium, $coarse, $materialen, $meldingen, $gebruiker, $gelogd)", c =>
            {
                c.Parameters.AddWithValue("$dhg", Rec.DhgNaam);
                // Times are stored as text in the sortable "yyyy-MM-ddTHH:mm:ss" pattern, without
                // a time zone.
                c.Parameters.AddWithValue("$dhgtijd", Rec.DhgDatumTijd.ToString("s"));
                c.Parameters.AddWithValue("$rfa", Rec.RfaNaam);
                c.Parameters.AddWithValue("$rfatijd", Rec.RfaDatumTijd.ToString("s"));
                c.Parameters.AddWithValue("$tekenaar", Rec.Tekenaar);
                c.Parameters.AddWithValue("$fine", Rec.Fine);
                c.Parameters.AddWithValue("$medium", Rec.Medium);
                c.Parameters.AddWithValue("$coarse", Rec.Coarse);
                // The lists are joined with '|', so an empty list is stored as an empty string.
                c.Parameters.AddWithValue("$materialen", string.Join("|", Rec.Materialen));
                c.Parameters.AddWithValue("$meldingen", string.Join("|", Rec.Meldingen));
                // The user and the time come from the writing process at the moment of logging,
                // not from the record.
                c.Parameters.AddWithValue("$gebruiker", Environment.UserName);
                c.Parameters.AddWithValue("$gelogd", DateTime.Now.ToString("s"));
            });
        }

        /// <summary>
        /// Parameters may be null for statements that take none. If a statement throws, the
        /// exception propagates, and the using blocks still close the command and the connection.
        /// </summary>
        private void Voer(string Sql, Action<SqliteCommand> Parameters)
        {
            using (var verbinding = new SqliteConnection(mVerbinding))
            {
                verbinding.Open();
                using (SqliteCommand opdracht = verbinding.CreateCommand())
                {
                    opdracht.CommandText = Sql;
                    Parameters?.Invoke(opdracht);
                    opdracht.ExecuteNonQuery();
                }
            }
        }
    }
}
