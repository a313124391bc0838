using System;
using System.Data;

namespace PolkIT.Extensions.DataReader
{
    public static class DataReaderExtensions
    {
        /// <summary>
        /// Reads the named column as T; a DBNull gives default(T), so null for nullable and
        /// reference types.
        /// </summary>
        public static T GetValue<T>(this IDataRecord reader, string name)
        {
            object value = reader[name];
            if (value == DBNull.Value)
            {
                return default(T);
            }

            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }
}
