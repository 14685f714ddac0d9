// Stand-in for the LumenWorks fast CSV reader (LumenWorks.Framework.IO.Csv.CsvReader): only the members the game calls; the parsing is done by the CsvHelper package.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
	public class CsvReader : IDisposable
	{
		private readonly CsvParser parser;
		private readonly string[] headers;
		private string[] record;

		public CsvReader(TextReader reader, bool hasHeaders)
		{
			CsvConfiguration config = new CsvConfiguration(CultureInfo.InvariantCulture)
			{
				AllowComments = true,
				BadDataFound = null,
				DetectColumnCountChanges = false,
			};
			parser = new CsvParser(reader, config);
			if (hasHeaders)
			{
				headers = parser.Read() ? parser.Record : new string[0];
			}
		}

		// Number of columns: the header count, or the width of the current row without headers.
		public int FieldCount
		{
			get
			{
				if (headers != null)
				{
					return headers.Length;
				}
				return record != null ? record.Length : 0;
			}
		}

		// A cell of the current row; a cell missing from a short row reads as empty.
		public string this[int field]
		{
			get
			{
				if (field < 0 || field >= FieldCount)
				{
					throw new ArgumentOutOfRangeException("field");
				}
				if (record == null || field >= record.Length)
				{
					return string.Empty;
				}
				return record[field];
			}
		}

		public string[] GetFieldHeaders()
		{
			return headers != null ? (string[])headers.Clone() : new string[0];
		}

		public bool ReadNextRecord()
		{
			if (parser.Read())
			{
				record = parser.Record;
				return true;
			}
			record = null;
			return false;
		}

		public void Dispose()
		{
			parser.Dispose();
		}
	}
}
