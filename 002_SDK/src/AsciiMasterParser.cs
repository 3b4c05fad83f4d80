/*
 * Splits tab-separated text into rows and fields without copying it: each field is kept as a start
 * offset and length into one char array, and text or numbers are built only when a column is asked
 * for. Callers loop on ReadLine, which finds the next row with at least the configured number of
 * fields and moves past it. String, Integer, Integer64 and Float then read columns of that row
 * until the next ReadLine. processByte is the shared read position in the data, and processParse
 * counts the fields parsed on the current line.
 */
using System;

//
// Game Master in TSV(Tab Separated Values) format Parser
//
public class AsciiMasterParser  {
	// construct
	public AsciiMasterParser(int maxcol,string data)  {
		// The field table has one slot per configured column; processParse is not set here and
		// starts at its default of 0.
		maxFieldCol = maxcol;
		colfields = new ColPosition[maxcol];
		dataImage = data.ToCharArray();
		processByte = 0;
		dataLength = data.Length;
		Column = 0;
	}

	// field columns
	public int Column {
		get;
		private set;
	}

	// release memory
	public void Release()  {
		colfields = null;
		maxFieldCol = 0;
		dataImage = null;
		processByte = 0;
		dataLength = 0;
		Column = 0;
	}

	// return true:not end of data false:end-of-data
	public bool NextLine() {
		if(IsEnd()) return false;

		// Skips the rest of the current line, then every following CR or LF, so CRLF endings and
		// blank lines are passed over in one call; processParse goes back to 0 for the next line.
		int p = processByte;
		char[] image = dataImage;
		for(; p<dataLength; ++p) {
			if(image[p] == '\r' || image[p] == '\n') {
				break;
			}
		}

		while(p < dataLength) {
			if(image[p] == '\r' || image[p] == '\n') {
				p++;
			} else {
				break;
			}
		}
		processByte = p;
		processParse = 0;
		return true;
	}

	// return true:end-of-data false:not end-of-data
	public bool IsEnd() {
		if(processByte >= dataLength) {
			return true;
		}
		return false;
	}

	// return true:read line false:end-of-data
	public bool ReadLine() {
		// Lines with fewer fields than the configured count are skipped: for maxcol 3, "a\tb"
		// gives Column 2 and the loop reads on, while "a\tb\tc" gives 3 and ends it. NextLine runs
		// before returning, so the field offsets still describe the row just read while
		// processByte already points at the next one.
		int   prevcolumn = -1;
		while( (prevcolumn < maxFieldCol) ) {
			if(IsEnd()) {
				// Running out of data before a full row sets Column to 0, so every accessor then
				// reports the column as missing.
				Column = 0;
				return false;
			}
			Read(maxFieldCol);
			Column = processParse;
			if(Column > maxFieldCol) {
				Column = maxFieldCol;
			}
			prevcolumn = Column;
			NextLine();
		}
		return true;
	}

	// return true:success read field false:can't read field
	public bool Read(int maxcol) {
		int p = processByte;
		char[] image = dataImage;
		
		if(processParse >= maxcol) {
			return false;
		}

		// Each tab closes the current field and opens the next; reaching maxcol stops parsing and
		// leaves the rest of the line for NextLine to skip.
		colfields[processParse].start = p;
		while(p<dataLength) {
			if(image[p] == '\t') {
				colfields[processParse].length = p - colfields[processParse].start;
				trimcol(processParse);
				processParse++;
				p++;
				if(processParse == maxcol) {
					processByte = p;
					Column = maxcol;
					return true;
				}
				else
				if(processParse >= maxFieldCol) {
					return true;
				}
				colfields[processParse].start = p;
				continue;
			}
			if(image[p] == '\r' || image[p] == '\n') {
				colfields[processParse].length = p - colfields[processParse].start;
				trimcol(processParse);
				processParse++;
				// processByte stays on the line break so that NextLine consumes it.
				processByte = p;
				return true;
			}
			p++;
		}

		// Data that ends without a line break: the last field runs to the end of the data.
		colfields[processParse].length = p - colfields[processParse].start;
		trimcol(processParse);
		processParse++;
		return true;
	}
	
	// trim
	private void trimcol(int col) {
		// Only plain spaces are trimmed, by moving start forward and shortening length. For " a "
		// the start moves by one and the length drops from 3 to 1; an all-space field ends with
		// length 0, which the accessors treat as empty.
		char[] image = dataImage;
		int len = colfields[processParse].length;
		int chptr = colfields[processParse].start;
	
		for(int x = 0; x<len; ++x) {
			if(image[x + chptr] == ' ') {
				colfields[processParse].start++;
				colfields[processParse].length--;
			}
			else {
				break;
			}
		}
		for( int x = (len-1); x>=0 && colfields[processParse].length > 0; --x) {
			if(image[x + chptr] == ' ') {
				colfields[processParse].length--;
			}
			else {
				break;
			}
		}
	}
	
	// return text column(> "")
	public string String(int col) {
		// A column beyond Column gives null, and an empty field gives an empty string.
		if(col >= Column)
			return null;
		int len = colfields[col].length;
		if(len <= 0) {
			return string.Empty;
		} 
		return new string(dataImage,colfields[col].start,len);
	}
	
	// return integer column(0,1,-1,...)
	public int Integer(int col) {
		// A missing column gives -1, while empty or unparsable text gives 0, so a result of 0 can
		// mean either a real 0 or a bad value.
		if(col >= Column)
			return -1;
		int len = colfields[col].length;
		if(len <= 0) {
			return 0;
		} 
		string str = new string(dataImage,colfields[col].start,len);
		int  num;
		if(!InvariantParse.TryParse(str,out num)) {
			return 0;
		}
		return num;
	}
	
	/// <summary>
	/// Same rules as Integer, but parsed with long.TryParse rather than InvariantParse.
	/// </summary>
	public long Integer64(int col) {
		if(col >= Column)
			return -1;
		int len = colfields[col].length;
		if(len <= 0) {
			return 0;
		} 
		string str = new string(dataImage,colfields[col].start,len);
		long  num;
		if(!long.TryParse(str,out num)) {
			return 0L;
		}
		return num;
	}
	
	// return float column
	public float Float(int col) {
		// -1 for a missing column, 0 for empty or unparsable text.
		if(col >= Column)
			return -1;
		int len = colfields[col].length;
		if(len <= 0) {
			return 0;
		} 
		string str = new string(dataImage,colfields[col].start,len);
		float num;
		if(!InvariantParse.TryParse(str,out num)) {
			return 0;
		}
		return num;
	}

	// local variable
	private struct ColPosition  {
		/// <summary>
		/// Offsets into dataImage, usable only until Release drops the array.
		/// </summary>
		internal int start,length;
	};
	private int dataLength, maxFieldCol;
	private ColPosition[] colfields;
	private char[] dataImage;
	private int processByte,processParse;
} // endclass
