/*
 * Exception types for SQLite errors that carry the native result code. Constructors are protected,
 * so instances come from the static New factories. The not-null subclass also reports which mapped
 * columns of the offending object hold null.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace SQLite4Unity3d
{
	public class SQLiteException : Exception
	{
        public SQLite3.Result Result { get; private set; }

        /// <summary>
        /// Protected, so that callers go through New and subclasses can chain to it.
        /// </summary>
        protected SQLiteException(SQLite3.Result r, string message) : base(message)
		{
			Result = r;
		}

		public static SQLiteException New(SQLite3.Result r, String message)
		{
			return new SQLiteException(r, message);
		}
	}

	public class NotNullConstraintViolationException : SQLiteException
	{
        public IEnumerable<TableMapping.Column> Columns { get; protected set; }

		protected NotNullConstraintViolationException(SQLite3.Result r, String message)
            : this(r, message, null, null)
        {
        }

        protected NotNullConstraintViolationException(SQLite3.Result r, String message, TableMapping mapping, object obj)
            : base(r, message)
        {
            if (mapping != null && obj != null)
            {
                // This is a deferred LINQ query: obj's values are read each time Columns is
                // enumerated, not here. Columns stays null when mapping or obj is null.
                this.Columns = from c in mapping.Columns
                               where !c.IsNullable && c.GetValue(obj) == null
                               select c;
            }
        }

		/// <summary>
		/// The new modifier hides the base New, so calling New on this type returns the subclass.
		/// </summary>
		public static new NotNullConstraintViolationException New(SQLite3.Result r, String message)
		{
			return new NotNullConstraintViolationException (r, message);
		}

        public static NotNullConstraintViolationException New(SQLite3.Result r, String message, TableMapping mapping, object obj)
        {
            return new NotNullConstraintViolationException(r, message, mapping, obj);
        }

        /// <summary>
        /// Copies Result and Message from the given exception; that exception is not kept as the
        /// inner exception.
        /// </summary>
        public static NotNullConstraintViolationException New(SQLiteException exception, TableMapping mapping, object obj)
        {
            return new NotNullConstraintViolationException(exception.Result, exception.Message, mapping, obj);
        }
	}
}
