/*
 * Splits one text line into whitespace-separated tokens and edits them as a "label = value" line.
 * A token opened by a double or single quote runs to the matching quote, keeps its spaces and
 * loses the quotes. The value sits at index 2, or at index 1 when the second token is not "=".
 * ToString keeps the raw text until the tokens differ from a fresh parse of it.
 */
using System;
using System.Collections.Generic;
namespace BulkParser
{
	public class LineData
	{
		private const char WS_SPACE = ' ';
		private const char WS_TAB = '\t';
		private const char CR = '\r';
		private const char LF = '\n';
		private const char EOF = (char)0xFFFF;
		private const char EQUAL = '=';
		private const char UNDER_SCORE = '_';
		private const char COMMENT = ';';
		private const char QUOTE = '\"';
		private const char NEGATIVE = '-';
		private const string BEGIN_LABEL = "BEGIN";
		private const string END_LABEL = "END";
		
		public LineData(string str)
		{
			SetData(str);
		}

		public void SetData(string str)
		{
			_raw = str;
			_element = new List<string>();
			_type = new List<elementType>();

			char s;
			bool parsingToken = true;
			char quote = WS_SPACE;
			string strBuffer = "";

			// For example, name = "a b" yields name, = and a b, and only the last is marked
			// quoted. A quote still open at the end of the text closes there.
			for (int i=0; i < str.Length; i++)
			{
				s = str[i];
				bool lastChar = false;

				if (parsingToken)
				{
					if (s != WS_SPACE && s != WS_TAB && s != CR && s != LF)
					{
						parsingToken = false;
						//we're looking for a quote?
						if (s == QUOTE)
							quote = QUOTE;
						else if (s == '\'')
							quote = '\'';
						else
						{
							strBuffer += s;
							quote = WS_SPACE;
						}
					}
				}
				else if (quote != WS_SPACE)
				{
					if (s == quote)
						lastChar = true;
					else
						strBuffer += s;
				}
				else if (s == WS_SPACE || s == WS_TAB || s == CR || s == LF)
				{
					lastChar = true;
				}
				else
				{
					strBuffer += s;
				}
				if (lastChar || (i == str.Length - 1 && strBuffer.Length > 0) )	//in this case we're on end of the buffer
				{
					parsingToken = true;
					if (strBuffer.Length > 0)
					{
						// An empty quoted token is never added. A token made of a single tab,
						// which only quoting can produce, is dropped.
						if (strBuffer.Length > 1 || strBuffer[0] != '\t')
						{
							_element.Add(strBuffer);
							strBuffer = "";
							if (quote != WS_SPACE)
								_type.Add(elementType.QuotedString);
							else
								_type.Add(elementType.UnQuotedString);
						}
					}
				}
			}
		}
		public string Label
		{
			get 
			{
				if (_element == null || _element.Count == 0)
					return null;
				return _element[0]; 
			}
		}
		public void SetValue(string value, elementType valueType)
		{
			if (_element.Count > 2)
			{
				_element[2] = value;
				_type[2] = valueType;
			}
		}
		/// <summary>
		/// A bare label is padded with "=" before the value is appended. With two tokens and no
		/// "=", as in size 10, the value is appended as a third token. Tokens after the third are
		/// removed.
		/// </summary>
		public void SetValue(string value)
		{
			if (_element.Count < 2)
			{
				_element.Add("=");
				_type.Add(elementType.UnQuotedString);
			}
			if (_element.Count < 3)
			{
				_element.Add(value);
				_type.Add(elementType.QuotedString);
			}
			else 
			{
				_element[2] = value;
				_type[2] = elementType.QuotedString;

				for (int i=_element.Count - 1; i>2; i--)
				{
					_element.RemoveAt( i );
				}
			}
		}
		public string GetValue()
		{
			string returnValue = null;
			if (_element.Count > 2)
				returnValue = _element[2];
			else if (_element.Count==2 && !_element[1].Equals("="))
				returnValue = _element[1];

			return returnValue;
			
		}
		public IList<string> Element {get { return _element; }}


		/// <summary>
		/// Tokens are joined with a trailing space each and without their original quotes. A
		/// changed line therefore keeps quotes only where they are part of a token, as
		/// SetParamValue writes them.
		/// </summary>
		public override string ToString()					//will be used for saving
		{
			bool changedFromRaw = false;
			LineData original = new LineData(_raw);
			string s="";
			for (int i=0; i<Element.Count; i++)
			{
				string e = Element[i];
				s += e + " ";

				if (Element.Count != original.Element.Count || !Element[i].Equals(original.Element[i]))
				{
					changedFromRaw = true;
				}
			}
			if (changedFromRaw)
				return s;
			return _raw;
		}

		private string _raw;
		private IList<string> _element;
		private IList<elementType> _type;

	}
}
