using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using Mono.Data.Sqlite;

namespace EvreTix.Common
{
    /// <summary>
    /// Runs SQL on the forum's SQLite database (connection string "Forum"). The values bind in
    /// order to @p0, @p1, ...; a DateTime binds as "yyyy-MM-dd HH:mm:ss", the form the schema stores.
    /// </summary>
    public static class SqlHelper
    {
        private static SqliteCommand CreateCommand(string sql, object[] values)
        {
            SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["Forum"].ConnectionString);
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i] is DateTime ? ((DateTime)values[i]).ToString("yyyy-MM-dd HH:mm:ss") : values[i];
                cmd.Parameters.AddWithValue("@p" + i, value);
            }
            return cmd;
        }

        public static DataTable ExecuteTable(string sql, params object[] values)
        {
            using (SqliteCommand cmd = CreateCommand(sql, values))
            using (cmd.Connection)
            {
                DataTable dt = new DataTable();
                dt.Load(cmd.ExecuteReader());
                return dt;
            }
        }

        /// <summary>
        /// Runs the SQL and returns the first value it selects, 0 when it selects nothing.
        /// </summary>
        public static int ExecuteInt(string sql, params object[] values)
        {
            using (SqliteCommand cmd = CreateCommand(sql, values))
            using (cmd.Connection)
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// The first row as a model, or an empty model when there is none. Each writable property
        /// takes the column of its name; NULL leaves the model's default.
        /// </summary>
        public static T ToModel<T>(DataTable dt) where T : new()
        {
            IList<T> list = ToList<T>(dt);
            return list.Count > 0 ? list[0] : new T();
        }

        public static IList<T> ToList<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T model = new T();
                foreach (PropertyInfo p in typeof(T).GetProperties())
                {
                    if (p.CanWrite && dt.Columns.Contains(p.Name) && dr[p.Name] != DBNull.Value)
                    {
                        p.SetValue(model, Convert.ChangeType(dr[p.Name], p.PropertyType), null);
                    }
                }
                list.Add(model);
            }
            return list;
        }
    }
}
