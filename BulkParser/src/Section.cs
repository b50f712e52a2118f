/*
 * Holds a tree of named sections whose ordered content mixes LineData lines and child sections,
 * and reads or writes typed values in it by slash-separated paths such as a/b[1]/label, where [n]
 * picks the zero-based nth same-named entry. Reading walks sections with GetSubSection and finds
 * lines with GetLineData. Writing through SetParamValue creates missing sections and appends
 * missing lines. The TransferItem and LoadItem methods use one call for both directions: under
 * AccessMode.Append they write the given value, otherwise they read and return the stored one.
 * FileSection is its own Configuration, so every section created beneath it shares its mode, and
 * it saves the tree as nested BEGIN and END blocks and parses such a file back.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

namespace BulkParser
{
	#region Section

	public class Section
	{
		/// <summary>
		/// These are parallel arrays. CreateStorableString replaces each entry of charsToMask with
		/// the entry at the same index in maskingChars, so a double quote inside a value is written
		/// as two single quotes, and ExtractStorableSstring reverses this on reading.
		/// </summary>
		private string[] charsToMask= {"\""};
		private string[] maskingChars= {"''"};
		private bool _writeMode;

		/// <summary>
		/// Delete only sets this flag. The section stays in its parent's content and can still be
		/// found, but SaveSection skips it and everything under it.
		/// </summary>
		public bool Deleted;
		#region constructors
		public Section() { Init(); }
		public Section(string name) { _name = name; Init(); }
		public Section(Configuration config) { _config = config; Init(); }
		public Section(string name, Configuration config) { _name = name; _config = config; Init(); }
		public void Delete ()
		{
			Deleted = true;
		}
		/// <summary>
		/// Every constructor ends here. The two without a Configuration leave _config null, so
		/// methods that read the access mode or the error flag need a section built with one.
		/// </summary>
		private void Init()
		{
			Deleted = false;
			_content = new List<object>();
		}	
		#endregion
		private List<object> _content;

		private string _name;
		public string Name { get { return _name; } }

		/// <summary>
		/// Builds a new list on each call, in content order. Adding to or removing from the
		/// returned list does not change this section, and Lines works the same way.
		/// </summary>
		public List<Section> SubSection
		{
			get
			{
				List<Section> ss = new List<Section>();
				foreach (object o in Content)
					if (o is Section)
						ss.Add(o as Section);
				return ss;
			}
		}
		public void ClearSubSections()
		{
			// Runs backwards so RemoveAt does not shift entries not yet visited. Lines stay in
			// place.
			for (int i = _content.Count-1; i >=0 ; i--)
				if (_content[i] is Section)
					_content.RemoveAt(i);
		}
		public Section LoadSubSection(string name)
		{
			return LoadSubSection(name, true);
		}
		/// <summary>
		/// In Append mode this creates a new child instead of looking one up, named by the text
		/// before the first '[', so item[2] adds another item. With validForWrite false it returns
		/// null. In other modes the name is a full path for GetSection.
		/// </summary>
		public Section LoadSubSection(string name, bool validForWrite)
		{
			if (_config.ExDirection == AccessMode.Append )
			{
				if (!validForWrite)
					return null;
				string[] splitName = name.Split("[".ToCharArray());
				name = splitName[0];
				return CreateSubSection(name);
			}
			else
				return GetSection(name);
		}
		/// <summary>
		/// The child is appended at the end of the content and shares this section's Configuration.
		/// A name already in use is allowed and becomes the next occurrence.
		/// </summary>
		public Section CreateSubSection(string name)
		{
			Section s= new Section(name, _config); 
			_content.Add(s);
			return s;
		}

		/// <summary>
		/// occurence is zero-based, so with occurence 1 the second child with this name is
		/// returned, or null when fewer exist. Names compare case-sensitively.
		/// </summary>
		private Section GetSubSection(string name, int occurence)
		{
			Section section = null;
			int count = 0;
			foreach (Section s in SubSection)
			{
				if (s.Name.Equals(name))
				{
					count++;
					if (count > occurence)			//we found it
					{
						section = s;					//grab it now so that we will exit directly from the loop
						break;
					}
				}
			}
			return section;
		}
		public List<object> Content { get { return _content; } }
		public List<LineData> Lines 
		{
			get 
			{
				List<LineData> lines = new List<LineData>();
				foreach (object o in Content)
					if (o is LineData)
						lines.Add(o as LineData);
				return lines;
			}
		}

		protected Configuration _config;
		public Configuration Config 
		{
			get {return _config;}
		}

		#region Reading 

		#region GetSection
		public Section GetSection(string path)
		{
			return GetSection(path, false);
		}
		/// <summary>
		/// Every part, including the last, names a section. Splitting item[2] on the brackets gives
		/// item, 2 and an empty string, so f[1] is the index, and a non-numeric index makes
		/// Convert.ToInt32 throw. A missing part returns null.
		/// </summary>
		public Section GetSection(string path, bool addNonExisting)
		{
			string[] pathStrings = path.Split('/');		//PATH MUST USE / NOT \ !!!!
		
			Section currentSec = this;
		
			for (int j=0; j<pathStrings.Length; j++)
			{
				string s = pathStrings[j];
				string[] f = s.Split('[',']');			//"section[1]" means that we should skip the first one and start parsing from second occurance - this is done for descendtions from a list
				int occurence = 0;
				if (f.Length > 1)
					occurence = Convert.ToInt32(f[1]);
				Section newSec = currentSec.GetSubSection(f[0], occurence);
				
				if (newSec == null)
					return null;

				currentSec = newSec;
			}
			return currentSec;
		}
		#endregion
		#region GetSectionList
		public List<Section> GetSectionList(string path)
		{
			// return all sections with the same path
			// This is used when it looks, like
			// A
			//	A.1
			// A
			//  A.2
			//	A.3
			// Therefre all two instances of two A's should be recived in a list
			List<Section> list = new List<Section>();
			string[] pathStrings = path.Split('/');		//PATH MUST USE / NOT \ !!!!
		
			Section currentSec = this;
		
			// The parts before the last are resolved with their indexes. Every child of the final
			// parent whose name equals the last part is then collected, and an index on the last
			// part is compared as literal text. A missing parent gives an empty list, not null.
			for (int j=0; j<pathStrings.Length-1; j++)
			{
				string s = pathStrings[j];
				string[] f = s.Split('[',']');			//"section[1]" means that we should skip the first one and start parsing from second occurance - this is done for descendtions from a list
				int occurence = 0;
				if (f.Length > 1)
					occurence = Convert.ToInt32(f[1]);
				currentSec = currentSec.GetSubSection(f[0], occurence);
				
				if (currentSec == null)
					return list;
			}
			//Now we're at the last instance
			foreach (Section section in currentSec.SubSection)
			{
				if (section.Name.Equals(pathStrings[pathStrings.Length-1]))
				{
					list.Add(section);
				}
			}
			return list;
		}
		#endregion

		#region GetNullableXXXXXXXX
		/// <summary>
		/// A missing parameter gives null. A value Convert.ToInt32 rejects also gives null, unless
		/// ExceptionOnConversionError is set, in which case an Exception naming the path is thrown.
		/// GetULong and GetDouble follow the same pattern, so a negative value read by GetULong
		/// overflows and is handled the same way.
		/// </summary>
		public int? GetInt(string path)
		{
            int? i = null;
			string s = GetParamValue(path);
            if (s != null)
            {
                try
                { 
                    i = Convert.ToInt32(s); 
                }
                catch (Exception e)
                {
                    if (_config.ExceptionOnConversionError)
                        throw new Exception("The parameter: " + path + " is invalid! " + e.Message);
                }
            }
			return i;
		}

        public UInt64? GetULong(string path)
        {
            UInt64? i = null;
            string s = GetParamValue(path);
            if (s != null)
            {
                try
                {
                    i = Convert.ToUInt64(s);
                }
                catch (Exception e)
                  {
                    if (_config.ExceptionOnConversionError)
                        throw new Exception("The parameter: " + path + " is invalid! " + e.Message);
                }
            }
            return i;
        }

        public bool? GetBool(string path)
        {
            bool? b = null;
            string s = GetParamValue(path); ;
            if (s != null)
            {
                // Accepts 0 and 1, or true and false in any letter case. This covers both the
                // SetParam(bool) output and the True and False written by TransferItem(ref bool?).
                if (s.Equals("0") || s.ToUpper().Equals("FALSE"))
                    b = false;
                else if (s.Equals("1") || s.ToUpper().Equals("TRUE"))
                    b = true;
                else if (_config.ExceptionOnConversionError)
                    throw new Exception("The parameter: " + path + " (" + s + ") is invalid! It's expected to be 0 or 1");
            }
            return b;
        }

        /// <summary>
        /// falseTrueStr[0] means false and falseTrueStr[1] means true, matched case-sensitively, as
        /// SetParam(path, bool, falseTrueStr) writes them.
        /// </summary>
        public bool? GetBool(string path, string[] falseTrueStr)
        {
            bool? b = null;
            string s = GetParamValue(path); ;
            if (s != null)
            {
                if (s.Equals(falseTrueStr[0]))
                    b = false;
                else if (s.Equals(falseTrueStr[1]))
                    b = true;
                else if (_config.ExceptionOnConversionError)
                    throw new Exception("The parameter: " + path + " (" + s + ") is invalid! It's expected to be " + falseTrueStr[0] + " or " + falseTrueStr[1]);
            }
            return b;
        }
 
		public double? GetDouble(string path) 
		{ 
            double? d = null;
            string s = GetParamValue(path); ;
            if (s != null)
            {
                try
                { 
                    // The invariant culture makes "1.5" read the same on every machine.
                    // SetParam(double) writes with the invariant culture as well.
                    d = Convert.ToDouble(s, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    if (_config.ExceptionOnConversionError)
                        throw new Exception("The parameter: " + path + " is invalid! " + e.Message);
                }
            }
            return d;
        }

		/// <summary>
		/// Returns the stored text as is, without turning two single quotes back into a double
		/// quote. LoadItem and TransferItem(ref string) do that conversion.
		/// </summary>
		public string GetString(string path) 
		{ 
			return GetParamValue(path);
		}
		public string[] GetStringArray(string path) 
		{ 
			return GetParamArr(path);
		}
		#endregion



		/// <summary>
		/// Only acts in Append mode and dispatches on the runtime type name, so only int, UInt64,
		/// double, bool and string are written and other types are ignored. val must not be null
		/// here, since its type is read.
		/// </summary>
		public void SaveItem(string label, object val)
		{
			if (_config.ExDirection == AccessMode.Append)
			{
				switch (val.GetType().Name)
				{
					case "Int32":
						SetParam(label, (int)val);
						break;
					case "UInt64":
						SetParam(label, (UInt64)val);
						break;
					case "Double":
						SetParam(label, (double)val);
						break;
					case "Boolean":
						SetParam(label, (bool)val);
						break;
					case "String":
						SetParam(label, (string)val);
						break;
				}
			}
		}

		/// <summary>
		/// In Append mode a value is written only when present and is returned unchanged. In any
		/// other mode the stored value replaces it, or null when the label is missing. The LoadItem
		/// and TransferItem overloads below share this pattern.
		/// </summary>
		public int? TransferItem(string label, int? val)
		{			
			if (_config.ExDirection == AccessMode.Append)
			{
				if (val.HasValue)
					SetParam(label, val.Value);
			}
			else
				val = GetInt(label);
			return val;
		}
		public double? LoadItem(string label, double? val)
		{
			if (_config.ExDirection == AccessMode.Append)
			{
				if (val.HasValue)
					SetParam(label, val.Value);
			}
			else
				val = GetDouble(label);

			return val;
		}

		public string LoadItem(string label, string val)
		{
				if (_config.ExDirection == AccessMode.Append)
				{
					if (val != null)
						SetParam(label, val);
				}
				else
				{
					val = GetString(label);
					if (val != null)
						val = ExtractStorableSstring(val);
				}
			return val;
		}
		/// <summary>
		/// Meant for enum types. The value is written unquoted through its ToString unless it
		/// equals undefined, and read back with a case-insensitive Enum.Parse. Reading starts from
		/// undefined, so a missing label or any parse failure leaves val at undefined, and the
		/// exception is swallowed.
		/// </summary>
		public void TransferItem<T>(string label, ref T val, T undefined)
		{
			Type tType = typeof(T);

			if (_config.ExDirection == AccessMode.Append)
			{
				if (!val.Equals(undefined))
					SetParam(label, val.ToString(), ' ');
			}
			else
			{
				string s = GetString(label);
				val = undefined;
				if (s != null)
				{
					try
					{
						val = (T)System.Enum.Parse(tType, s.ToString(), true);
					}
					catch (Exception e)
					{
						string err = e.Message;            //remove warning
				          err += e.ToString();
					}
				}
			}
			return;
		}

		string CreateStorableString(string s)
		{
			string r = s;
			for (int i=0; i<charsToMask.Length; i++)
			{
				r = r.Replace(charsToMask[i], maskingChars[i]);
			}
			return r;
		}

		string ExtractStorableSstring(string s)
		{
			string r = s;
			for (int i=0; i<charsToMask.Length; i++)
			{
				r = r.Replace(maskingChars[i], charsToMask[i]);
			}
			return r;
		}

		public void TransferItem(string label, ref string val)
		{			
			if (_config.ExDirection == AccessMode.Append)
			{
				if (val != null)
				{
					// The value is masked and wrapped in double quotes, so spaces survive. For
					// example, He said "hi" is stored as "He said ''hi''".
					string r = CreateStorableString(val.ToString());

					SetParam(label, r, '"');
				}
			}
			else
			{
				string s = GetString(label);
				val = s;
				if (s != null)
				{
					val = ExtractStorableSstring(s);
				}
			}
			return;

		}


		public void TransferItem(string label, ref int? val)
		{			
			if (_config.ExDirection == AccessMode.Append)
			{
				if (val.HasValue)
					SetParam(label, val.ToString(), ' '); 
			}
			else
			{
				val = GetInt(label);
			}
			return;
		}

		public void TransferItem(string label, ref double? val)
		{			
			if (_config.ExDirection == AccessMode.Append)
			{
				if (val.HasValue)
					SetParam(label, val.Value.ToString(CultureInfo.InvariantCulture), ' '); 
			}
			else
			{
				val = GetDouble(label);
			}
			return;
		}
		/// <summary>
		/// Writes exactly precision decimals with the invariant culture, so 3.14159 with precision
		/// 2 becomes 3.14. Reading ignores precision.
		/// </summary>
		public void TransferItem(string label, ref double? val, int precision)
		{			
			if (_config.ExDirection == AccessMode.Append)
			{
				if (val.HasValue)
					SetParam(label, val.Value.ToString("F"+precision, CultureInfo.InvariantCulture), ' '); 
			}
			else
			{
				val = GetDouble(label);
			}
			return;
		}

		public void TransferItem(string label, ref bool? val)
		{			
			if (_config.ExDirection == AccessMode.Append)
			{
				if (val.HasValue)
					SetParam(label, val.ToString(), ' '); 
			}
			else
			{
				val = GetBool(label);
			}
			return;
		}

		#endregion Writing
		#region SetParam
		public void SetParam(string path, int i) { SetParamValue(path, i.ToString()); }
		public void SetParam(string path, UInt64 i) { SetParamValue(path, i.ToString()); }
		public void SetParam(string path, bool b)
		{ 
			string s = "0";
			if (b == true)
				s="1";
			SetParamValue(path, s); 
		}
		public void SetParam(string path, bool b, string[] falseTrueStr)
		{ 
			string s = falseTrueStr[0];
			if (b == true)
				s=falseTrueStr[1];
			SetParamValue(path, s, ""); 
		}
		public void SetParam(string path, double d) { SetParamValue(path, d.ToString(CultureInfo.InvariantCulture)); }
		public void SetParam(string path, string text) 
		{ 
				SetParamValue(path, CreateStorableString(text), "\""); 
		}
		/// <summary>
		/// Joins the items unquoted with a space after each, so {"a","b"} becomes a b. A new line
		/// splits into separate tokens for GetStringArray at once. Replacing an existing value
		/// stores the joined text as one token until the line is parsed again.
		/// </summary>
		public void SetParam(string path, string[] args) 
		{ 
			string s = "";
			for (int i=0; i<args.Length; i++)
				s += args[i] + " ";

			SetParamValue(path, s); 
		}
		public void SetParam(string path, string text, char qouteChar) 
		{ 
				SetParamValue(path, text, qouteChar.ToString()); 
		}
		
		#endregion SetParam
		#region  GetParam
		private string GetParamValue(string path)
		{
			LineData ld = getLineDataFromPath(path);
			if (ld != null)
			{
				return ld.GetValue();
			}
			return null;
		}

		private string[] GetParamArr(string path)
		{
			LineData ld = getLineDataFromPath(path);
			if (ld != null)
			{
				// The value tokens start after label =, or right after the label when the second
				// token is not "=". For example, size = 3 4 and size 3 4 both give 3 and 4. A
				// label alone or label = gives null.
				if (ld.Element.Count > 1 && (!ld.Element[1].Equals("=")) || (ld.Element.Count > 2) )
				{

					int offset = 2;
					if (!ld.Element[1].Equals("="))
						offset = 1;

					string[] e = new string[ld.Element.Count - offset];
					for (int i=offset; i<ld.Element.Count;i++)
					{
						e[i-offset] = ld.Element[i];
					}
					return e;
                }
			}
            return null;
		}
		#endregion GetParam
		/// <summary>
		/// Changes the first line with this label. LineData.SetValue only replaces an existing
		/// third token, so a matching line with fewer tokens is left as is. A new line is quoted
		/// only for QuotedString, and the value is not masked.
		/// </summary>
		public void SetTextLine(string label, string value, elementType valueType)
		{
			foreach (LineData ld in Lines)
			{
				if (ld.Label != null && ld.Label.Equals(label ) )
				{
					ld.SetValue(value, valueType);
					return;
				}
			}
			string str = label + " = ";
			if (valueType == elementType.QuotedString)
				str += "\"" + value + "\"";
			else
				str += value;
			AddLineData(new LineData(str));
		}
		/// <summary>
		/// The first line whose label matches the label of rawText is re-tokenized from rawText. A
		/// blank rawText has no label and is appended.
		/// </summary>
		public void SetTextLine(string rawText)
		{
			LineData r = new LineData(rawText);
			string s = r.Label;
			foreach (LineData ld in Lines)
			{
				if (ld.Label != null && ld.Label.Equals(s ) )
				{
					ld.SetData(rawText);
					return;
				}
			}
			AddLineData(r);
		}
		public void AddTextLine(string rawText)
		{
			AddLineData(new LineData(rawText));
		}
		public void AddLineData(LineData ld)
		{
			_content.Add(ld);
		}
		/// <summary>
		/// Probes label[0], label[1] and so on until one is missing, so three lines labelled x give
		/// 3. Each probe rescans the lines from the start.
		/// </summary>
		public int GetLabelCount(string path)
		{
			int count = 0;
			while (getLineDataFromPath(path + "[" + count.ToString() + "]") != null)
			{
				count ++;
			}
			return count;

		}
		private LineData GetLineData(string label)
		{
			int i= 0;
			int index = 0;

			string[] s1 = label.Split('[',']');			//"section[1]" means that we should skip the first one and start parsing from second occurance - this is done for descendtions from a list
			if (s1.Length > 1)
			{
				index = Convert.ToInt32(s1[1]);
				label = s1[0];
			}


			foreach (LineData sd in Lines)
			{

				if (sd.Label != null)
				{
					if (sd.Label.Equals(label))
					{
						i++;			//counting and the searched occurance moved into if to save a few cpu ticks
						if (i > index)
							return sd;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// All parts but the last are sections resolved with their indexes. The last part names a
		/// line, optionally indexed the same zero-based way, and lines without tokens have no label
		/// and are skipped.
		/// </summary>
		private LineData getLineDataFromPath(string path)
		{
			string[] pathStrings = path.Split('/');		//PATH MUST USE / NOT \ !!!!
	
			Section currentSec = this;
			for (int j=0; j<(pathStrings.Length-1); j++)
			{
				string s = pathStrings[j];
				string[] f = s.Split('[',']');			//"section[1]" means that we should skip the first one and start parsing from second occurance - this is done for descendtions from a list
				int occurence = 0;
				if (f.Length > 1)
					occurence = Convert.ToInt32(f[1]);
				currentSec = currentSec.GetSubSection(f[0], occurence);
				
				if (currentSec == null)
					return null;
			}
			return currentSec.GetLineData(pathStrings[pathStrings.Length-1]);
		}

		public bool ParamExists(string path)
		{
			LineData ld = getLineDataFromPath(path);
			return (ld!=null);
		}

		private void SetParamValue(string path, string value) 
		{ 
			SetParamValue(path, value, ""); 
		}

		private void SetParamValue(string path, string value, string quoteChar) 
		{
			string[] pathStrings = path.Split('/');		//PATH MUST USE / NOT \ !!!!
	
			Section currentSec = this;
			
			for (int j=0; j<(pathStrings.Length-1); j++)
			{
				string s = pathStrings[j];
				string[] f = s.Split('[',']');			//"section[1]" means that we should skip the first one and start parsing from second occurance - this is done for descendtions from a list
				int occurence = 0;
				if (f.Length > 1)
					occurence = Convert.ToInt32(f[1]);
				// Creates same-named sections until the requested occurrence exists. For example,
				// a[2]/x with no a present adds three a sections and continues in the third.
				for (int i=0; i<=occurence; i++)
				{
					Section newSec = currentSec.GetSubSection(f[0], i);
					if (newSec == null)
						currentSec.CreateSubSection(f[0]);
				}
				currentSec = currentSec.GetSubSection(f[0], occurence);
				
				if (currentSec == null)
					return;
			}
			int count = 0;
			int index = 0;

			string search = pathStrings[pathStrings.Length - 1];
			string[] s1 = search.Split('[',']');			//"section[1]" means that we should skip the first one and start parsing from second occurance - this is done for descendtions from a list
			if (s1.Length > 1)
			{
				index = Convert.ToInt32(s1[1]);
				search = s1[0];
			}

			for (int i = 0; i < currentSec.Lines.Count; i++ )
			{
				if (currentSec.Lines[i].Label != null)
				{
					if (currentSec.Lines[i].Label.Equals(search))
					{
						
						count++;			//counting and the searched occurance moved into if to save a few cpu ticks
						if (count > index)
						{
							// The quote characters become part of the token, so LineData.ToString
							// writes them when it rebuilds the changed line.
							currentSec.Lines[i].SetValue(quoteChar + value + quoteChar);
							return;
						}
					}
				}
			}
			//key was not found
			string str = search + " = " + quoteChar + value + quoteChar;
			currentSec.AddLineData(new LineData(str));
		}
		public void SetIntParamValue(string path, int value)
		{
			SetParamValue(path, value.ToString());
		}
	}
	#endregion Section

	#region FileSection
	/// <summary>
	/// Acts as its own Configuration, so every section created below it reads ExDirection and
	/// ExceptionOnConversionError from this object, and a change here affects the whole tree.
	/// </summary>
	public class FileSection: Section, Configuration
	{
		public enum READ_FORMATING
		{
			None = 0,
			Compact = 1,
		}

		private string FilePath;

		/// <summary>
		/// Without a path the tree starts empty in Append mode for building new content.
		/// Save(string) supplies the file name.
		/// </summary>
		public FileSection()
		{
			_config = this;
			ExDirection = AccessMode.Append;
		}
		bool _loadedFromFile;
		bool _compactMode;
		public FileSection(string filePath): this(filePath, FileSection.READ_FORMATING.None)
		{}

		int _linesParsed;
		/// <summary>
		/// Opens in Read mode and loads at once, and a missing file throws FileNotFoundException.
		/// Compact formatting skips blank lines and trims each line before parsing.
		/// </summary>
		public FileSection(string filePath, FileSection.READ_FORMATING rf)
		{
			FilePath = filePath;
			_config = this;
			ExDirection = AccessMode.Read;
			_compactMode = rf == READ_FORMATING.Compact;
			if (System.IO.File.Exists(FilePath))
			{
				Load();
			}
			else throw new System.IO.FileNotFoundException(filePath);
		}

		public bool ExceptionOnConversionError { get; set; }
		public AccessMode ExDirection { get; set; }
		#region save
		public void Save(string filePath)
		{
			FilePath = filePath;
			Save();
		}
		public void Save()
		{
			if (FilePath == null || FilePath.Length < 3)
			{
				throw new Exception("INTERNAL ERROR! Save() is called but no FilePath is specified!");
			}

			SaveSec(true);
		}
		enum DELETE_FILE_RES
		{
			NOTHING_TO_DELETE = 0,
			DELETED = 1,
			FAILED = 2
		}

		/// <summary>
		/// Writes the whole tree to a .tmp file first, then moves the current file to .old, moves
		/// the .tmp file into place and deletes .old. The existing file is never overwritten in
		/// place, and it stays under its own name, or as .old, if a move fails.
		/// </summary>
		public void SaveSec (bool force)
		{
			string tmpPath = FilePath + ".tmp";
			DELETE_FILE_RES res = DeleteFileIfExisting(tmpPath);
			try
			{
				System.IO.TextWriter r = new System.IO.StreamWriter(tmpPath, false, System.Text.Encoding.UTF8);
				SaveSection(r, this, 0);
				r.Close();

				string oldPath = FilePath + ".old";
				res = DeleteFileIfExisting(oldPath);

				if (System.IO.File.Exists (FilePath))
				{
					try
					{
						System.IO.File.Move (FilePath, oldPath);
					}
					catch (Exception e)
					{
						throw e;
					}
				}
				try 
				{
					System.IO.File.Move (tmpPath, FilePath);
				}
				catch (Exception e)
				{
					throw e;
				}
				res = DeleteFileIfExisting (tmpPath);
				res = DeleteFileIfExisting (oldPath);
			}
			catch (Exception)
			{
				throw;
			}
		}

		private DELETE_FILE_RES DeleteFileIfExisting(string filePath)
		{
			DELETE_FILE_RES dfr;

			if (System.IO.File.Exists(filePath))
			{
				try
				{
					System.IO.File.Delete(filePath);
					dfr = DELETE_FILE_RES.DELETED;
				}
				catch (Exception e)
				{
					throw e;
				}
			}
			else
				return DELETE_FILE_RES.NOTHING_TO_DELETE;
			return dfr;
		}

		/// <summary>
		/// Each level adds two spaces of indent, and lines get two more than their section's
		/// header. The root, whose name is null, writes no BEGIN or END. For a root holding section
		/// a with line x = 1, the output is "  a BEGIN", "    x = 1" and "  a END".
		/// </summary>
		protected void SaveSection (System.IO.TextWriter dst, Section sec, int indentLevel)
		{
			if (!sec.Deleted)
			{
				string indent = "";
				for (int i=0; i<indentLevel; i++)
					indent += "  ";

				if(sec.Name != null)
					dst.WriteLine(indent + sec.Name + " BEGIN");
				foreach (object o in sec.Content)
				{
					if (o is LineData)
						dst.WriteLine(indent + "  " + (o as LineData).ToString().Trim());
					else if (o is Section)
						SaveSection(dst, o as Section, indentLevel + 1);
										
				}
				if(sec.Name != null)
					dst.WriteLine(indent + sec.Name + " END");
			}
		}
		#endregion

		#region load
		/// <summary>
		/// A FileSection may load only once, and a missing file is skipped without error here. The
		/// reader detects a byte order mark and otherwise uses the system default encoding.
		/// </summary>
		public void Load()
		{
			if (_loadedFromFile)
				throw new Exception("This FileSection has allready been loaded from file. A FileSection in the Bulk parser can only be loaded once!");

			if (System.IO.File.Exists(FilePath))
			{
				try
				{
					System.IO.TextReader r = new System.IO.StreamReader(FilePath, System.Text.Encoding.Default, true);
					ParseSection(r, this);
					r.Close();
					_loadedFromFile = true;
				}
				catch (Exception e)
				{
					throw e;
				}
			}
		}

		public bool LoadedFromFile { get { return _loadedFromFile; } }

		/// <summary>
		/// Reads lines until the END of sec or the end of input, and the end of input closes every
		/// open level without error. A line whose second token is BEGIN, in any letter case, starts
		/// a child named by its first token and recurses. Inside a named section, an END naming a
		/// different section throws an Exception citing _linesParsed, the count of physical lines
		/// read from the whole file. Lines whose first or second token starts with ';' are stored
		/// without this check, and BEGIN and END lines are never stored.
		/// </summary>
		protected void ParseSection (System.IO.TextReader src, Section sec)
		{
			string line;
			while ((line = src.ReadLine()) != null)
			{
				_linesParsed ++;
				string trimLine = line.Trim();
				if (_compactMode && trimLine.Length == 0)
					continue;
				if (_compactMode)
					line = trimLine;
				LineData ld = new LineData(line);
				//Check for begin and end
				if (ld.Element.Count >=2 && ld.Element[0][0] != ';' && ld.Element[1][0] != ';')
				{
					string v = ld.Element[1].ToUpper();
					if (v.Equals("BEGIN"))
					{
						Section newSec = sec.CreateSubSection(ld.Element[0]);
						ParseSection(src, newSec);
					}
					else if (v.Equals("END"))
					{
						if (ld.Element[0].ToUpper().Equals(sec.Name.ToUpper()))
							return;
						else
							throw new Exception("Corrupted file: " + FilePath + " , Missing END tag near line: " + _linesParsed.ToString());
					}
					else
						sec.AddLineData(ld);
				}
				else
					sec.AddLineData(ld);
			}
			return;
		}
		#endregion
	}
	#endregion FileSection
}
