// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which runs on Windows only and which
// no package registry serves. It holds only the members that PelroVel calls, and hands the work
// on to SQLite through Microsoft.Data.Sqlite. The project's SQL is carried over as SQL Server
// Compact reads it: @@IDENTITY, TOP(n), '+' between strings, cast('mm/dd/yyyy' as DateTime),
// IDENTITY (seed,1) columns, SET IDENTITY_INSERT, case-insensitive nvarchar comparison, and
// reader values typed by the declared column type.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        private static bool o_providerSet;
        internal SqliteConnection o_sqlite;
        internal string o_path;

        public SqlCeConnection(string p_connectionString)
        {
            o_path = DataSource(p_connectionString);
        }

        /// <summary>
        /// Reads the Data Source of a SQL Server Compact connection string as a path of this
        /// platform. LCID, Password and Encrypt are accepted and not used.
        /// </summary>
        internal static string DataSource(string p_connectionString)
        {
            Match m = Regex.Match(p_connectionString, @"Data Source\s*=\s*(?:'([^']*)'|([^;]*))", RegexOptions.IgnoreCase);
            string path = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value.Trim();
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        internal static SqliteConnection OpenFile(string p_path, SqliteOpenMode p_mode)
        {
            if (!o_providerSet)
            {
                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
                o_providerSet = true;
            }
            SqliteConnection conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = p_path, Mode = p_mode, Pooling = false }.ToString());
            conn.Open();
            return conn;
        }

        public ConnectionState State
        {
            get { return o_sqlite == null ? ConnectionState.Closed : o_sqlite.State; }
        }

        public void Open()
        {
            if (!File.Exists(o_path))
                throw new SqlCeException("The database file cannot be found. [ Data Source = " + o_path + " ]");
            o_sqlite = OpenFile(o_path, SqliteOpenMode.ReadWrite);
        }

        public void Close()
        {
            if (o_sqlite != null) o_sqlite.Dispose();
            o_sqlite = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class SqlCeEngine
    {
        private string o_path;

        public SqlCeEngine(string p_connectionString)
        {
            o_path = SqlCeConnection.DataSource(p_connectionString);
        }

        /// <summary>
        /// The Password and Encrypt settings are not applied here, so the file created is a plain
        /// SQLite database, whereas SQL Server Compact would create an encrypted .sdf file
        /// protected by that password.
        /// </summary>
        public void CreateDatabase()
        {
            if (File.Exists(o_path))
                throw new SqlCeException("File already exists. [ " + o_path + " ]");
            SqlCeConnection.OpenFile(o_path, SqliteOpenMode.ReadWriteCreate).Dispose();
        }
    }

    public class SqlCeException : Exception
    {
        public SqlCeException(string p_message) : base(p_message) { }
    }

    public class SqlCeParameter
    {
        public string ParameterName;
        /// <summary>
        /// The type given to Add is stored, but Build never reads it, so each value reaches SQLite
        /// as its CLR type. SQL Server Compact instead converts the value to the declared
        /// SqlDbType.
        /// </summary>
        public SqlDbType SqlDbType;
        public object Value;
    }

    public class SqlCeParameterCollection : List<SqlCeParameter>
    {
        public SqlCeParameter Add(string p_name, SqlDbType p_type)
        {
            SqlCeParameter p = new SqlCeParameter { ParameterName = p_name, SqlDbType = p_type };
            Add(p);
            return p;
        }

        public SqlCeParameter Add(string p_name, object p_value)
        {
            SqlCeParameter p = new SqlCeParameter { ParameterName = p_name, Value = p_value };
            Add(p);
            return p;
        }
    }

    public class SqlCeCommand
    {
        private string o_sql;
        private SqlCeConnection o_connection;
        public SqlCeParameterCollection Parameters = new SqlCeParameterCollection();

        public SqlCeCommand(string p_sql, SqlCeConnection p_connection)
        {
            o_sql = p_sql;
            o_connection = p_connection;
        }

        /// <summary>
        /// Builds the SQLite command for the SQL Server Compact text. Returns null for
        /// SET IDENTITY_INSERT: SQLite inserts explicit ids as given anyway.
        /// </summary>
        private SqliteCommand Build()
        {
            if (o_connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");
            string sql = o_sql.Trim();
            if (Regex.IsMatch(sql, @"^SET\s+IDENTITY_INSERT\b", RegexOptions.IgnoreCase))
                return null;

            sql = sql.Replace("@@IDENTITY", "last_insert_rowid()");
            sql = Regex.Replace(sql, @"'\s*\+", "' ||");
            sql = Regex.Replace(sql, @"\+\s*'", "|| '");
            sql = Regex.Replace(sql, @"cast\s*\(\s*'(\d{1,2})/(\d{1,2})/(\d{4})'\s+as\s+DateTime\s*\)",
                m => "'" + new DateTime(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'",
                RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"\bTOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = sql.Remove(top.Index, top.Length).TrimEnd(' ', ';') + " LIMIT " + top.Groups[1].Value;
            if (Regex.IsMatch(sql, @"^(CREATE|ALTER)\s+TABLE\b", RegexOptions.IgnoreCase))
            {
                sql = Regex.Replace(sql, @"(nvarchar\s*\(\s*\d+\s*\))", "$1 COLLATE NOCASE", RegexOptions.IgnoreCase);
                Match identity = Regex.Match(sql, @"\bint\s+IDENTITY\s*\(\s*(\d+)\s*,\s*1\s*\)\s*PRIMARY\s+KEY", RegexOptions.IgnoreCase);
                if (identity.Success)
                {
                    // The seed is kept in sqlite_sequence, so the first id given is the seed.
                    string table = Regex.Match(sql, @"^CREATE\s+TABLE\s+\[?(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
                    sql = sql.Remove(identity.Index, identity.Length).Insert(identity.Index, "INTEGER PRIMARY KEY AUTOINCREMENT").TrimEnd(' ', ';')
                        + "; INSERT INTO sqlite_sequence (name, seq) VALUES ('" + table + "', " + (long.Parse(identity.Groups[1].Value) - 1) + ");";
                }
            }

            SqliteCommand cmd = o_connection.o_sqlite.CreateCommand();
            cmd.CommandText = sql;
            foreach (SqlCeParameter p in Parameters)
            {
                object value = p.Value ?? DBNull.Value;
                if (value is DateTime)
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                cmd.Parameters.AddWithValue(p.ParameterName, value);
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            SqliteCommand cmd = Build();
            if (cmd == null) return 0;
            using (cmd) return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            SqliteCommand cmd = Build();
            if (cmd == null) return null;
            using (cmd) return cmd.ExecuteScalar();
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(Build().ExecuteReader());
        }
    }

    /// <summary>
    /// Unlike the library's data reader, this one does not implement IDisposable and offers only
    /// Read, Close and the name indexer.
    /// </summary>
    public class SqlCeDataReader
    {
        private SqliteDataReader o_reader;

        internal SqlCeDataReader(SqliteDataReader p_reader)
        {
            o_reader = p_reader;
        }

        public bool Read()
        {
            return o_reader.Read();
        }

        public void Close()
        {
            o_reader.Dispose();
        }

        /// <summary>
        /// The value of a column, as the CLR type of its declared SQL type.
        /// </summary>
        public object this[string p_name]
        {
            get
            {
                int i = o_reader.GetOrdinal(p_name);
                if (o_reader.IsDBNull(i)) return DBNull.Value;
                string type = o_reader.GetDataTypeName(i).ToLowerInvariant();
                // Any declared type whose name contains "int", bigint and smallint included, is
                // read here as Int32. SQL Server Compact returns Int64 for bigint and Int16 for
                // smallint.
                if (type.Contains("int")) return o_reader.GetInt32(i);
                if (type.Contains("date")) return o_reader.GetDateTime(i);
                if (type.Contains("float")) return o_reader.GetDouble(i);
                return o_reader.GetValue(i);
            }
        }
    }
}
