/*
 * Exposes a lazy SQLite-net table query as a read-only collection. The query is run against the
 * database again on every count and every enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SQLite;

namespace FeedWellSqlData
{
    public class ReadOnlyCollectionTable<T> : IReadOnlyCollection<T>
    {
        private TableQuery<T> table;


        public Int32 Count
        {
            // Each read of Count runs a separate COUNT query, so rows added between Count and
            // enumeration can make the two disagree.
            get { return table.Count(); }
        }


        public ReadOnlyCollectionTable(TableQuery<T> tableQuery)
        {
            // A null query is rejected when the wrapper is built, so later Count and enumeration
            // calls can use the table without checks.
            if (tableQuery == null)
            {
                throw new ArgumentException("Value cannot be null", nameof(tableQuery));
            }

            table = tableQuery;
        }


        public IEnumerator<T> GetEnumerator()
        {
            return table.GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return table.GetEnumerator();
        }
    }
}
