// Stand-in for the game server's database: SQLite made from schema.sql. Rows come back as SFSObjects typed by the
// declared column type (BIGINT -> long, INT/INTEGER -> int, REAL -> double, anything else -> string, NULL text "").
using System;
using System.Globalization;
using Microsoft.Data.Sqlite;
using Sfs2X.Entities.Data;

namespace FishServer
{
    public class Db
    {
        public SqliteConnection Connection { get; }

        public Db(string path, string schema)
        {
            Connection = new SqliteConnection("Data Source=" + path);
            Connection.Open();
            Execute(schema);
        }

        SqliteCommand Command(string sql, object[] args)
        {
            SqliteCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            }
            return cmd;
        }

        // args: name, value, name, value...
        public SFSArray Query(string sql, params object[] args)
        {
            lock (this)
            {
                SFSArray rows = new SFSArray();
                using SqliteDataReader r = Command(sql, args).ExecuteReader();
                while (r.Read())
                {
                    SFSObject row = new SFSObject();
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        string type = r.GetDataTypeName(i).ToUpperInvariant();
                        object v = r.IsDBNull(i) ? null : r.GetValue(i);
                        string name = r.GetName(i);
                        if (type.Contains("BIGINT"))
                        {
                            row.PutLong(name, Convert.ToInt64(v));
                        }
                        else if (type.Contains("INT"))
                        {
                            row.PutInt(name, Convert.ToInt32(v));
                        }
                        else if (type.Contains("REAL"))
                        {
                            row.PutDouble(name, Convert.ToDouble(v));
                        }
                        else
                        {
                            row.PutUtfString(name, Convert.ToString(v, CultureInfo.InvariantCulture) ?? "");
                        }
                    }
                    rows.AddSFSObject(row);
                }
                return rows;
            }
        }

        public SFSObject Row(string sql, params object[] args)
        {
            SFSArray rows = Query(sql, args);
            return rows.Count > 0 ? (SFSObject)rows.GetSFSObject(0) : null;
        }

        // Rows affected.
        public int Execute(string sql, params object[] args)
        {
            lock (this)
            {
                return Command(sql, args).ExecuteNonQuery();
            }
        }

        public long Insert(string sql, params object[] args)
        {
            lock (this)
            {
                Command(sql, args).ExecuteNonQuery();
                return (long)Command("SELECT last_insert_rowid()", new object[0]).ExecuteScalar();
            }
        }
    }
}
