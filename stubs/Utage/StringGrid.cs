// Stands in for Utage's sheet data (StringGrid, StringGridRow) and its cell parsing (ParserUtil).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Utage
{
	public enum CsvType { Csv, Tsv }

	// A sheet: the first row added names the columns, the rows after it are data.
	public class StringGrid
	{
		readonly Dictionary<string, int> m_columnIndex = new Dictionary<string, int>();

		/// <summary>
		/// sheetName is ignored here; Utage's StringGrid keeps it as SheetName.
		/// </summary>
		public StringGrid(string name, string sheetName, CsvType type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; private set; }
		public CsvType Type { get; private set; }
		public List<StringGridRow> Rows { get; } = new List<StringGridRow>();

		public StringGridRow AddRow(List<string> cells)
		{
			var row = new StringGridRow(this, Rows.Count, cells.ToArray());
			Rows.Add(row);
			if (row.RowIndex == 0)
			{
				for (int i = 0; i < cells.Count; i++) m_columnIndex[cells[i]] = i;
			}
			return row;
		}

		public bool TryGetColumnIndex(string columnName, out int index) { return m_columnIndex.TryGetValue(columnName, out index); }
	}

	public class StringGridRow
	{
		public StringGridRow(StringGrid grid, int rowIndex, string[] strings)
		{
			Grid = grid;
			RowIndex = rowIndex;
			Strings = strings;
		}

		public StringGrid Grid { get; private set; }
		public int RowIndex { get; private set; }
		public string[] Strings { get; private set; }

		public bool IsEmpty
		{
			get
			{
				foreach (var s in Strings) if (!string.IsNullOrEmpty(s)) return false;
				return true;
			}
		}

		string Cell(string columnName)
		{
			int index;
			if (!Grid.TryGetColumnIndex(columnName, out index) || index >= Strings.Length) return string.Empty;
			return Strings[index] ?? string.Empty;
		}

		public bool IsEmptyCell(string columnName) { return string.IsNullOrEmpty(Cell(columnName).Trim()); }

		public T ParseCell<T>(string columnName)
		{
			T value;
			if (!TryParseCell(columnName, out value)) throw new FormatException(ToErrorString(columnName + " : [" + Cell(columnName) + "] is not " + typeof(T).Name));
			return value;
		}

		// An empty cell, or one that does not parse as T, gives the default.
		public T ParseCellOptional<T>(string columnName, T defaultValue)
		{
			T value;
			return TryParseCell(columnName, out value) ? value : defaultValue;
		}

		public bool TryParseCell<T>(string columnName, out T value)
		{
			value = default(T);
			if (IsEmptyCell(columnName)) return false;
			return ParserUtil.TryParse(Cell(columnName), out value);
		}

		// Cells holding several values separate them with commas.
		public T[] ParseCellArray<T>(string columnName)
		{
			if (IsEmptyCell(columnName)) throw new FormatException(ToErrorString(columnName + " is empty"));
			string[] cells = Cell(columnName).Split(',');
			var values = new T[cells.Length];
			for (int i = 0; i < cells.Length; i++)
			{
				if (!ParserUtil.TryParse(cells[i].Trim(), out values[i])) throw new FormatException(ToErrorString(columnName + " : [" + cells[i] + "] is not " + typeof(T).Name));
			}
			return values;
		}

		public string ToErrorString(string message)
		{
			return message + " (" + Grid.Name + ":" + (RowIndex + 1) + ")";
		}
	}

	public static class ParserUtil
	{
		public static bool TryParaseEnum<T>(string str, out T value)
		{
			value = default(T);
			try
			{
				value = (T)Enum.Parse(typeof(T), str, true);
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		// Strings, numbers, bools, enums and colors (#RRGGBB[AA] or a color name).
		internal static bool TryParse<T>(string str, out T value)
		{
			value = default(T);
			Type type = typeof(T);
			object result = null;
			if (type == typeof(string))
			{
				result = str;
			}
			else if (type.IsEnum)
			{
				return TryParaseEnum(str, out value);
			}
			else if (type == typeof(Color))
			{
				Color color;
				if (!ColorUtility.TryParseHtmlString(str, out color)) return false;
				result = color;
			}
			else if (type == typeof(bool))
			{
				bool b;
				if (!bool.TryParse(str, out b)) return false;
				result = b;
			}
			else
			{
				try
				{
					result = Convert.ChangeType(str, type, CultureInfo.InvariantCulture);
				}
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
				{
					return false;
				}
			}
			value = (T)result;
			return true;
		}
	}
}
