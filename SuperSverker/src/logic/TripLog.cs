using System;
using System.Collections.Generic;
using System.Linq;
using SverkerDLL;

namespace SuperSverker.logic
{
	//
	// TripLog: Collection of TripLogEvents
	//
	public class TripLog
	{
		/// <summary>
		/// _trip holds TripLogEvent items and _data holds the displayed rows; both are indexed
		/// separately.
		/// </summary>
		List<TripLogEvent> _trip;
		int _currentItem = -1;
		int _inputIX = -1;
		/// <summary>
		/// Read cursor used by GetRow; _inputIX is the write cursor used by StoreColumnData.
		/// </summary>
		int _outputIX;
		string _firstColLabel = "#";
		bool _displayRowNumber = true;
		List<TripLogColDef> _colDef;
		List<object[]> _data;
		bool _nextRowDif;
		bool _nextRowRatio;
		bool _specialTreatLastRows;
		int _numberOfSpecailTreatmentRows;
		List<string> _col1LabelsLastRows;
		bool _highlightSpecTreatmentRows;
		bool _show3Uo;
		bool _multipleTimingTest;

		/// <summary>
		/// Static, so it is shared by every TripLog, and each constructor taking DisplayRowNumber
		/// resets it to null.
		/// </summary>
		public static List<string> _stateConvertionList;


		private bool _condensedView;

		/// <summary>
		/// Construct a Trip Log.
		/// 
		/// rowName: Label for first column.
		/// DisplayRowNumber: Indicate if the number of the row should be displayed in first column
		/// </summary>
		public TripLog(string rowName, bool DisplayRowNumber)
		{
			_colDef = new List<TripLogColDef>();
			_trip = new List<TripLogEvent>();
			_data = new List<object[]>();
			_firstColLabel = rowName;
			_displayRowNumber = DisplayRowNumber;
			_specialTreatLastRows = false;
			_numberOfSpecailTreatmentRows = 0;
			_col1LabelsLastRows = new List<string>();
			_stateConvertionList = null;
		}

		/// <summary>
		/// Needed when is set to conendensed view, set all collumns to visible.
		/// This is to be prepared to set  collumns to in-visible depending on condensed view and if the collumn is all the same and then they will not be visible
		/// </summary>
		public void SetAllVisible()
		{
			foreach (TripLogColDef tripLogEvent in _colDef)
			{
				tripLogEvent.Visible = true;
			}
		}

		/// <summary>
		/// Needed when is set to not conendensed view, set all collumns to invisible as it should be by default.      
		/// </summary>
		public void SetAllInvisible()
		{
			foreach (TripLogColDef tripLogEvent in _colDef)
			{
				tripLogEvent.Visible = false;
			}
		}

		/// <summary>
		/// Construct a Trip Log.
		/// 
		/// rowName: Label for first column.
		/// </summary>
		public TripLog(string rowName)
		{
			_colDef = new List<TripLogColDef>();
			_trip = new List<TripLogEvent>();
			_data = new List<object[]>();
			_firstColLabel = rowName;
			_col1LabelsLastRows = new List<string>();
		}

		/// <summary>
		/// Define a new column in the log.
		/// </summary>
		public void DefineColumn(TRIP_LOG_FIELD_TYPE type, string label, int width)
		{
			_colDef.Add(new TripLogColDef(type, label, width));
		}


		/// <summary>
		/// Define a new column in the log. (No fixed with.)
		/// </summary>
		public void DefineColumn(TRIP_LOG_FIELD_TYPE type, string label)
		{
			DefineColumn(type, label, -1);
		}

		/// <summary>
		/// Get the zero based indexof the columnthat has the type TIME
		/// </summary>
		/// <returns>Return the index in the collection for Time </returns>
		public int GetTimeColumn() 
		{
			for (int i = 0; i < _colDef.Count; i++)
			{
				TripLogColDef tripLogColDef = _colDef[i];
				if (tripLogColDef.Type == TRIP_LOG_FIELD_TYPE.Time)
					return i;
			}
			return 0;
		}

		/// <summary>
		/// Reaturn true if the row should be highlighted boolean
		/// rowNumber: The number (not zero based) indicating the row to check
		/// LastRow: Pass true to indicate that this is the last row of the table and then the State column will be checked
		/// </summary>
		public bool HighligtRow(int rowNumber, bool LastRow)
		{
			if (LastRow)
			{

				int stateColumn = -1;

				for (int i = 0; i < _colDef.Count; i++)
				{
					TripLogColDef tripLogColDef = _colDef[i];
					if (tripLogColDef.Type == TRIP_LOG_FIELD_TYPE.State)
					{

						stateColumn = i;
						break;
					}

				}

				if (stateColumn != -1)
				{
					// The last ordinary row, just before the special rows, is always highlighted
					// when a State column exists.
					if (rowNumber == _data.Count - (1 + (_specialTreatLastRows ? _numberOfSpecailTreatmentRows : 0)))
					{
						return true;
					}
					else
					{
						if (rowNumber < (_data.Count - 1))
						{
							if (_data[rowNumber][stateColumn] is Int32)
							{
								if (Convert.ToInt32(_data[rowNumber][stateColumn]) < Convert.ToInt32(_data[rowNumber + 1][stateColumn]))
								{
									return true;
								}
							}
							else if (_data[rowNumber][stateColumn] is UInt32)
							{
								if (Convert.ToUInt32(_data[rowNumber][stateColumn]) < Convert.ToUInt32(_data[rowNumber + 1][stateColumn]))
								{
									return true;
								}
							}
						}
					}
				}
				return false;
			}
			else
			{
				return (_highlightSpecTreatmentRows && (_specialTreatLastRows && !(rowNumber < (_data.Count - _numberOfSpecailTreatmentRows))));
			}
		}

		/// <summary>
		/// Highlight
		/// </summary>
		public void HighlightSpecTreatmentRows(bool highlightRows)
		{
			_highlightSpecTreatmentRows = highlightRows;
		}

		/// <summary>
		/// Add label so spceial rows in the end of the list
		/// Like Maximum, Minimum etc 
		/// </summary>
		public void AddLastRowCol1Label(string label)
		{
			_specialTreatLastRows = true;
			_numberOfSpecailTreatmentRows++;
			_col1LabelsLastRows.Add(label);
		}

		/// <summary>
		/// Returns true it there is a conevertion list of states
		/// </summary>
		public bool HAS_STATE_CONVERTION_LIST
		{
			get { return _stateConvertionList != null && _stateConvertionList.Count > 0; }
		}

		/// <summary>
		/// Sets the string list of state text 
		/// </summary>
		public void CreateStateConvertionList(List<string> entryList)
		{
			if (entryList != null && entryList.Count > 0)
			{
				_stateConvertionList = new System.Collections.Generic.List<string>();
				foreach (string entry in entryList)
				{
					_stateConvertionList.Add(entry);
				}
			}
		}
		/// <summary>
		/// Returns the number of columns with visible = true
		/// </summary>
		public int VisibleColumns
		{
			get
			{
				int count = 0;
				foreach (TripLogColDef colDef in _colDef)
				{
					if (colDef.Visible)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Returns the number of columns,
		/// incl first column, that shoiuld be displayed.
		/// </summary>
		public int DisplayedColumns
		{
			get
			{
				return VisibleColumns + 1;
			}
		}

		/// <summary>
		/// Returns the label string for a given column, eg Id, T:SvPhLoop1, etc.
		/// </summary>
		public string ColumnLabel(int zeroBasedIndex)
		{
			// When row numbers are hidden, index 0 falls through and, after the decrement, never
			// matches a visible column, so "" is returned.
			int count = 0;
			if (zeroBasedIndex == 0 && _displayRowNumber)
			{
				return _firstColLabel;
			}
			zeroBasedIndex--;
			foreach (TripLogColDef colDef in _colDef)
			{
				if (colDef.Visible)
				{
					if (count == zeroBasedIndex)
					{
						return colDef.Label;
					}
					count++;
				}
			}
			return "";
		}

		/// <summary>
		/// Add a new row data
		/// </summary>
		public void AddRow()
		{
			// A row is as wide as all defined columns, since readers index it by full column
			// position whatever the visibility.
			object[] temp = new object[_colDef.Count];
			_data.Add(temp);
			_inputIX = _data.Count - 1;
		}

		/// <summary>
		/// Store the data of a column into the latest created row
		/// </summary>
		public void StoreColumnData(int zeroBasedColIndex, object data)
		{
			_data[_inputIX][zeroBasedColIndex] = data;
		}

		/// <summary>
		/// Get or set if rtaio between row shoudl be included
		/// </summary>
		public bool IncludeRatio { set; get; }

		/// <summary>
		/// Get or set if diff between row shoudl be included
		/// </summary>
		public bool IncludeDiff { set; get; }

		/// <summary>
		/// Get or set if special 3Uo triggering test should be displayed, 
		/// </summary>
		public bool Show3Uo
		{
			get
			{
				return this._show3Uo;
			}
			set
			{
				this._show3Uo = value;
			}
		}

		public bool MultipleTimingTest
		{
			get
			{
				return this._multipleTimingTest;
			}
			set
			{
				this._multipleTimingTest = value;
			}
		}
		/// <summary>
		/// Helper Method for CondensedView
		/// </summary>
		void CondensedViewHelper(int c)
		{
			int nCompareRow = _specialTreatLastRows ? (_data.Count - _numberOfSpecailTreatmentRows) : (_data.Count);
			int rowCounter = 0;

			if (!_condensedView)
			{
				rowCounter = nCompareRow;
			}
			else
			{
				for (int i = 0; i < nCompareRow; i++)
				{
					object val = _data[i][c];
					if (!(val is Int32) || Convert.ToInt32(val) != -1)
					{
						rowCounter++;
					}
				}
			}
			// A single value is shown as is, since there is nothing to compare it with.
			if (rowCounter == 1)
			{
				_colDef[c].Visible = true;
			}
			else if (rowCounter > 1)
			{
				int firstRow = 0;
				object fistRowValue = null;
				bool foundRealVal = false;
				if (!_condensedView)
				{
					fistRowValue = _data[0][c];
					if (fistRowValue != null)
					{
						_colDef[c].Visible = true;
					}
				}
				else
				{
					// Rows are checked one after another until one is not -1; rowCounter > 1 makes
					// sure such a row exists.
					do
					{
						fistRowValue = _data[firstRow++][c];
						if (!(fistRowValue is Int32) || Convert.ToInt32(fistRowValue) != -1)
						{
							foundRealVal = true;
						}
					}
					while (foundRealVal == false);

					if (fistRowValue != null)
					{
						for (int i = firstRow; i < nCompareRow; i++)
						{
							object cellValue = _data[i][c];
							if (!(cellValue is Int32) || Convert.ToInt32(cellValue) != -1)
							{
								if (!fistRowValue.Equals(cellValue) || !_condensedView)
								{
									_colDef[c].Visible = true;
									break;
								}
							}
						}
					}
				}
			}
			// A residual-voltage column of type Frequency is always hidden, whatever the checks
			// above found.
			if (_colDef[c].Label.Equals(SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME) &&
				_colDef[c].Type == TRIP_LOG_FIELD_TYPE.Frequency)
			{
				_colDef[c].Visible = false;
			} 
		}

		/// <summary>
		/// Return true if shoud show condensed view
		/// Idf find duplicated columns and set column and column title invisible.
		/// </summary>
		public bool CondensedView
		{
			get
			{
				return this._condensedView;
			}
			// Setting this rebuilds visibility for all columns, so it must run after the rows are
			// stored. With Show3Uo on, only a fixed set of columns is checked.
			set
			{
				this._condensedView = value;
				if (this.Show3Uo && this.CondensedView)
				{
					if (this.MultipleTimingTest)
					{
						for (int collId = 0; collId < _colDef.Count; collId++)
						{
							_colDef[collId].Visible = false;
							if (!_colDef[collId].Label.Equals(SystemSettings.VG1_DISPLAY_NAME)
							    && !_colDef[collId].Label.Equals(SystemSettings.VG2_DISPLAY_NAME)
							    && !_colDef[collId].Label.Equals(SystemSettings.VG3_DISPLAY_NAME))
							{
								this.CondensedViewHelper(collId);
							}
						}

					}
					else
					{
						for (int collId = 0; collId < _colDef.Count; collId++)
						{
							_colDef[collId].Visible = false;
							if (_colDef[collId].Label.Equals(SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME))
							{
								this.CondensedViewHelper(collId);
							}
						}  
					}
					return;
				}
				for (int c = 0; c < _colDef.Count; c++)
				{
					// With fewer than two rows nothing can be compared, so every column is shown.
					if (_data.Count < 2)
					{
						_colDef[c].Visible = true;
						continue;
					}
					_colDef[c].Visible = false;
					CondensedViewHelper(c);
				}
			}
		}

		/// <summary>
		/// Start getting rows fisrt
		/// Retrun true if there is data to get
		/// </summary>
		public bool FirstRow()
		{
			_outputIX = 0;

			return _data.Count > 0;
		}

		/// <summary>
		/// Return true if the next row to get is a special row, as Max, Ovr, Min
		/// </summary>
		public bool RowToTreatSpecially()
		{
			return _outputIX >= (_data.Count - _numberOfSpecailTreatmentRows);

		}

		/// <summary>
		/// Get next row as an array of strings
		/// </summary>
		public string[] GetRow()
		{
			// After the last data row, one more call is still allowed to emit a pending diff or
			// ratio row.
			if (_outputIX > _data.Count || (_outputIX == _data.Count && !_nextRowDif && !_nextRowRatio))
			{
				return null;
			}

			string[] row = new string[DisplayedColumns];

			// Check for row with diff
			if (_nextRowDif)
			{
				_nextRowDif = false;
				return DiffWithPrevRow();
			}

			// Check for row with ratio
			if (_nextRowRatio)
			{
				_nextRowRatio = false;
				return RationBetweenRows();
			}

			// Special rows are handled before row numbering, so they take a text label instead of
			// a number.
			if (_specialTreatLastRows && RowToTreatSpecially())
			{
				return LastRowString();
			}

			int rowIX = 0;

			//
			// Row number
			//
			if (_displayRowNumber)
			{
				row[rowIX++] = (_outputIX + 1).ToString();
			}

			//
			// First row, including row number
			//
			int col;
			for (col = 0; col < _colDef.Count; col++)
			{
				if (_colDef[col].Visible)
				{
					row[rowIX++] = _colDef[col].DataToString(_data[_outputIX][col]);
				}
			}

			_outputIX++;

			// A diff row follows each row from the second on. A ratio row follows rows 2, 4, 6 and
			// so on, and comes after the diff when both are on.
			if (IncludeDiff)
			{
				if (_outputIX > 1)
				{
					_nextRowDif = true;
				}
			}
			if (IncludeRatio)
			{
				if ((_outputIX > 1)
					 && ((_outputIX % 2) == 0))
				{
					_nextRowRatio = true;
				}
			}

			return row;
		}

		/// <summary>
		/// Get the special last row s
		/// </summary>
		string[] LastRowString()
		{
			string[] row = new string[DisplayedColumns];
			int rowIX = 0;

			//
			// Row number
			//

			int ix = _numberOfSpecailTreatmentRows - (_data.Count - _outputIX);
			row[rowIX++] = (_col1LabelsLastRows.ElementAt(ix));

			//
			// First row, including row number
			//

			for (int col = !_displayRowNumber ? rowIX : 0; col < _colDef.Count; col++)
			{
				if (_colDef[col].Visible)
				{
					if (_data[_outputIX][col] != null)
					{
						row[rowIX++] = _colDef[col].DataToString(_data[_outputIX][col]);
					}
					else 
					{
						row[rowIX++] = "";
					}
				}
			}

			_outputIX++;

			return row;
		}

		/// <summary>
		/// Get a row with diff data
		/// </summary>
		string[] DiffWithPrevRow()
		{
			string[] row = new string[DisplayedColumns];
			// Shows the one-based numbers, e.g. "3 - 2" after the third row.
			row[0] = _outputIX.ToString() + " - " + (_outputIX - 1).ToString();
			int rowIX = 0;

			//
			// First row, including row number
			//
			int col;
			for (col = 0; col < _colDef.Count; col++)
			{
				if (_colDef[col].Visible)
				{
					row[rowIX + 1] = _colDef[col].DataToString(_data[_outputIX - 1][col], _data[_outputIX - 2][col], false);
					rowIX++;
				}
			}

			return row;
		}

		/// <summary>
		/// Get a row with ration between the last two rows
		/// </summary>
		string[] RationBetweenRows()
		{
			string[] row = new string[DisplayedColumns];
			row[0] = "(" + _outputIX.ToString() + "/" + (_outputIX - 1).ToString() + ")";
			int rowIX = 0;

			//
			// First row, including row number
			//
			int col;
			for (col = 0; col < _colDef.Count; col++)
			{
				if (_colDef[col].Visible)
				{
					row[rowIX + 1] = _colDef[col].DataToString(_data[_outputIX - 1][col], _data[_outputIX - 2][col], true);
					rowIX++;
				}
			}

			return row;
		}

		/// <summary>
		/// Get the label of a certain column
		/// with the diff between the cols from the last two rows, label not included
		/// </summary>
		public string Label(int ix, bool includeUnit)
		{
			if (ix < 0 || ix > (DisplayedColumns - 1))
			{
				return null;
			}
			if (ix == 0)
			{
				if (_displayRowNumber)
				{
					return _firstColLabel;
				}
				return null;
			}
			int colCounter = 0;
			// Consecutive visible columns with the same label show the label only once, e.g. "U:
			// V", then "V" alone.
			string prevLabel = "~"; // Init to string that cannot be in label
			foreach (TripLogColDef cell in _colDef)
			{
				if (cell.Visible)
				{
					colCounter++;
					if (colCounter == ix)
					{
						string composit = "";
						// Skip label if it is the same as the previous
						if (!prevLabel.Equals(cell.Label))
						{
							// Add the new label if it is not empty
							composit += cell.Label;
							if (cell.Unit.Length > 0)
							{
								composit += ": ";
							}

						}
						if (includeUnit)
						{
							composit += cell.Unit;
						}
						return composit;
					}
					prevLabel = cell.Label;
				}
			}

			// Gone through all SS_LOGCols, get it from the SS_LOG then
			return _trip[_currentItem].Label(ix);
		}

		/// <summary>
		/// Get label, incl unit
		/// </summary>
		public string Label(int ix)
		{
			return Label(ix, true);
		}

		/// <summary>
		/// Get unit only
		/// </summary>
		public string Unit(int ix)
		{
			int colCounter = 0;
			foreach (TripLogColDef cell in _colDef)
			{
				if (cell.Visible)
				{
					colCounter++;
					if (colCounter == ix)
					{
						return cell.Unit;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Get type for a certain column
		/// </summary>
		public TRIP_LOG_FIELD_TYPE Type(int ix)
		{
			int colCounter = 0;
			foreach (TripLogColDef cell in _colDef)
			{
				if (cell.Visible)
				{
					colCounter++;
					if (colCounter == ix)
					{
						return cell.Type;
					}
				}
			}
			return TRIP_LOG_FIELD_TYPE.String;
		}

		/// <summary>
		/// Get the width of a certain column
		/// </summary>
		public int Width(int ix)
		{
			if (ix < 0 || ix > (DisplayedColumns - 1))
			{
				return 0;
			}
			if (ix == 0)
			{
				// The first column has a fixed width of 35.
				return 35;
			}
			int colCounter = 0;
			foreach (TripLogColDef cell in _colDef)
			{
				if (cell.Visible)
				{
					colCounter++;
					if (colCounter == ix)
					{
						return cell.Width;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Add a new row with data
		/// </summary>
		public void AddTrip()
		{
			_trip.Add(new TripLogEvent());
			_currentItem = _trip.Count - 1;
		}

		/// <summary>
		/// Get number of rows
		/// </summary>
		public int Count
		{
			get
			{
				return _data.Count;
			}
		}

		/// <summary>
		/// Set first log entry as current
		/// </summary>
		public bool First()
		{
			_currentItem = 0;
			return _trip.Count > 0;
		}

		/// <summary>
		/// Set next log entry as current
		/// </summary>
		public bool Next()
		{
			if (_currentItem >= _trip.Count - 1)
			{
				return false;
			}
			_currentItem++;
			return true;
		}

		/// <summary>
		/// Number of columns in the current log item
		/// </summary>
		public int Columns
		{
			get
			{
				if (_trip.Count < 1)
				{
					return 0;
				}
				return _trip[_currentItem].Columns;
			}
		}

		/// <summary>
		/// Returns true if the log contains a column with a given label.
		/// </summary>
		/// <param name="label">Label for column.</param>
		/// <returns>True if colum esist, else false.</returns>
		public bool Contains(string label)
		{
			foreach (TripLogEvent le in _trip)
			{
				if (le[label] != null)
				{
					return true;
				}
			}
			return false;
		}

		public bool ChangedCol(int ix)
		{
			// Compares a column across the trip events by position; with fewer than two events
			// there is nothing to compare.
			if (_trip.Count <2)
			{
				return true;
			}
			for (int i = 1; i < _trip.Count; i ++)
			{
				if (!_trip[i][ix].Equals(_trip[i - 1][ix]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Private method to convert data to integer
		/// </summary>
		/// <param name="data"> value to convert</param>
		/// <param name="Type">type of collumn</param>
		private int ConvData(object data, TRIP_LOG_FIELD_TYPE Type)
		{

			if (data == null)
			{
				return 0;
			}
			if (Type == TRIP_LOG_FIELD_TYPE.Current ||
			    Type == TRIP_LOG_FIELD_TYPE.CurrentDC ||
			    Type == TRIP_LOG_FIELD_TYPE.Voltage ||
			    Type == TRIP_LOG_FIELD_TYPE.VoltageDC ||
			    Type == TRIP_LOG_FIELD_TYPE.Frequency)
			{

				if (Type == TRIP_LOG_FIELD_TYPE.Current || Type == TRIP_LOG_FIELD_TYPE.CurrentDC)
				{
					if ((Int32)data == -1)
					{
						return -1;
					}
					return Convert.ToInt32(data);
				}
				else if (Type == TRIP_LOG_FIELD_TYPE.Voltage || Type == TRIP_LOG_FIELD_TYPE.VoltageDC)
				{
					if ((Int32)data == -1)
					{
						return -1;
					}
					return Convert.ToInt32(data);
				}
				else if (Type == TRIP_LOG_FIELD_TYPE.Frequency)
				{
					if ((Int32)data == -1)
					{
						return -1;
					}
					return Convert.ToInt32(data);
				}
            }
			else if (Type == TRIP_LOG_FIELD_TYPE.Time)
			{
				if (data is Int32)
				{
					return Convert.ToInt32(data);
				}
				else if (data is UInt32)
				{
					return Convert.ToInt32(data);
				}
				else if (data is double)
				{
					return Convert.ToInt32(data);
				}
				else if (data is Single)
				{
					return Convert.ToInt32(data);
				}

			}
			else if (Type == TRIP_LOG_FIELD_TYPE.BI)
			{
				if (data is Int32)
				{
					return Convert.ToInt32(data);
				}
				else if (data is UInt32)
				{
					return Convert.ToInt32(data);
				}
				else if (data is double)
				{
					return Convert.ToInt32(data);
				}
				else if (data is Single)
				{
					return Convert.ToInt32(data);
				}
			}
			return -1;
		}

		/// <summary>
		/// To get Values by type for given type
		/// </summary>
		/// <param name="type">Type of collumn</param>
		/// <param name="index">index value needs to be -1</param>
		/// <param name="X">list of values</param>
		public void getValues(TRIP_LOG_FIELD_TYPE type, ref int index, ref List<int> X)
		{
			if (X.Count > 0)
			{
				X.Clear();
			}
			index = -1;
			for (int i = 0; i < _colDef.Count(); i++)
			{
				if (_colDef[i].Type == type)
				{
					index = i;
					break;
				}
			}
			if (index == -1)
			{
				return;
			}
			string temp = null;
			getDataValues(index, ref X, ref temp);
		}

		/// <summary>
		/// To get values by visible index value
		/// </summary>
		/// <param name="visibleIndex">index of the collumn that is displaying</param>
		/// <param name="X">List of values</param>
		/// <param name="label">Collumns label</param>
		public void getValues(int visibleIndex, ref List<int> X, ref string label)
		{
			if (X.Count > 0)
			{
				X.Clear();
			}
			int i = 0;
			int visibleCount = 1;
			for (; i < _colDef.Count(); i++)
			{

				if (_colDef[i].Visible)
				{
					if (visibleCount == visibleIndex)
					{
						break;
					}
					visibleCount++;
				}

			}
			if (i >= _colDef.Count())
			{
				return;
			}
			getDataValues(i, ref X, ref label);
		}

		/// <summary>
		/// Private method to get the data values for x-values 
		/// </summary>
		/// <param name="index">index of the collumn</param>
		/// <param name="X">list of values</param>
		/// <param name="label">collumn label</param>
		void getDataValues(int index, ref List<int> X, ref string label)
		{
			int cellCount = 0;
			label = _colDef[index].Label;

			for (int i = _data.Count(), j = 0; j < i; j++)
			{
				object xi = _data[j][index];

				// Every row adds a value so indexes stay in line with the time list, but only
				// values of 1 or more, or non-Int32 values, count as real.
				if (!(xi is Int32) || Convert.ToInt32(xi) >= 1)
				{
					X.Add(ConvData(xi, _colDef[index].Type));
					cellCount++;
				}
				else
				{
					X.Add(ConvData(xi, _colDef[index].Type));
				}

			}
			// Fewer than two real values are not enough for a curve, so the list is emptied.
			if (cellCount < 2)
			{
				X.Clear();
			}
		}
	}
}
