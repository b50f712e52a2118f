/*
 * Turns an Intel HEX text file into flash download jobs. parseFile reads the file into lines and
 * then calls ParseFile repeatedly. Each call walks records from the saved line number with a state
 * machine held in the state field, copies data records into the caller's 16-bit buffer, and
 * returns when a block of contiguous data ends. parseFile then emits one DownloadInfo for that
 * block, or several when the block exceeds MaxTransferDataSize. Blocks sit back to back in the
 * buffer, tracked by bufferStartIndex and dataSizeInWords, and addresses count 16-bit words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


namespace AutoExec.Logic
{
    internal class FileParser
    {
        private string fileName;
        /// <summary>
        /// Holds the latest ParseFile result. Its default of 0 equals Response.OK, which lets the
        /// loop in parseFile start.
        /// </summary>
        private UInt32 status;

        private UInt16[] Buffer;
        private UInt32 bufferSize;

        /// <summary>
        /// Static, so all FileParser instances share the lines of the most recently read file.
        /// </summary>
        private static string[] lines;

        /// <summary>
        /// state and lineNumber persist between ParseFile calls, so each call resumes where the
        /// last block ended.
        /// </summary>
        UInt16 state;
        int lineNumber;

        UInt32 flashAddress;

        /// <summary>
        /// bufferIndex is the next slot to write, bufferStartIndex is the first word of the current
        /// block, and dataSizeInWords is that block's length so far.
        /// </summary>
        UInt16 bufferIndex;
        UInt16 bufferStartIndex;
        UInt16 dataSizeInWords;
        public HMIMsg hmiMsg;

        private class RecordTypes
        {
            /// <summary>
            /// Intel HEX record type codes as read from the two type characters. Only data,
            /// end-of-file and extended linear address records are acted on.
            /// </summary>
            public const char DataRecord = (char)0;
            public const char EndOfFile = (char)1;
            public const char ExtSegmAddress = (char)2;
            public const char StartSegAddrRec = (char)3;
            public const char ExtLineAddrRec = (char)4;
            public const char StartLineAddrRec = (char)5;
        }

        public class ParserState
        {
            /// <summary>
            /// INIT lies between blocks; in START_ADDRESS_GET the next data record fixes the block
            /// start; START_READ_DATA collects contiguous records; MORE_DATA means a gap was found
            /// and the current line opens the next block; END means the end-of-file record was
            /// reached.
            /// </summary>
            public const UInt16 PARSE_STATE_INIT = (UInt16)0;
            public const UInt16 PARSE_STATE_START_ADDRESS_GET = (UInt16)1;
            public const UInt16 PARSE_STATE_START_READ_DATA = (UInt16)2;
            public const UInt16 PARSE_STATE_MORE_DATA = (UInt16)3;
            public const UInt16 PARSE_STATE_END = (UInt16)4;
        }

        public FileParser(HMIMsg HMIMsg, String FileName)
        {
            fileName = FileName;
            bufferStartIndex = 0;
            dataSizeInWords = 0;
            hmiMsg = HMIMsg;
        }

        public List<DownloadInfo> parseFile(ref uint retStatus, UInt16[] buffer, uint buffSize, UInt16 MaxTransferDataSize)
        {
            Buffer = buffer;
            bufferSize = buffSize;

            List<DownloadInfo> downloadInfoList = new List<DownloadInfo>();
            downloadInfoList.Clear();

            lines = ReadAllLines(fileName);

            // ReadAllLines returns null when the file holds only empty lines, and parsing then
            // stops here with PARSER_EMPTY_LIST.
            if ((lines == null) || (lines[0] == null) || (lines.Length == 0))
            {
                retStatus = DownloaderResponse.PARSER_EMPTY_LIST; // file could not be read
                return downloadInfoList;
            }

            // Runs until ParseFile returns an error or reaches END; every other OK return marks
            // one finished block.
            while (status == Response.OK)
            {
                status = ParseFile(fileName, ref state, ref lineNumber);

                if (status == Response.OK)
                {
                    if (state == ParserState.PARSE_STATE_END)
                    {
                        break;
                    }

                    // An oversized block is cut into chunks that advance the address and the
                    // buffer index together. With 300 words and a limit of 128, the chunks are 128
                    // at A, 128 at A+128 and 44 at A+256.
                    if (dataSizeInWords > MaxTransferDataSize)
                    {
                        UInt32 DataToTransfer = dataSizeInWords;
                        UInt32 flashAddr = flashAddress;
                        UInt16 startIndex = bufferStartIndex;
                        UInt16 dataTransferSize = MaxTransferDataSize;
                        DownloadInfo downloadInfo;

                        while (DataToTransfer > 0)
                        {
                            downloadInfo = new DownloadInfo(hmiMsg, flashAddr, dataTransferSize, startIndex);
                            downloadInfoList.Add(downloadInfo);

                            DataToTransfer -= dataTransferSize;

                            if (DataToTransfer <= 0)
                            {
                                break;
                            }

                            flashAddr += (uint)dataTransferSize;
                            startIndex += (ushort)dataTransferSize;

                            // Shrinking the last chunk stops DataToTransfer - dataTransferSize
                            // from wrapping below zero, since both values are unsigned.
                            if (DataToTransfer < dataTransferSize)
                            {
                                dataTransferSize = (UInt16)DataToTransfer;
                            }
                        }
                    }
                    else if (dataSizeInWords > 0)
                    {
                        DownloadInfo downloadInfo;
                        // A block that fits is sent whole; a block of size 0 adds no entry.
                        downloadInfo = new DownloadInfo(hmiMsg, flashAddress, dataSizeInWords, bufferStartIndex);
                        downloadInfoList.Add(downloadInfo);
                    }
                }
            }
            // retStatus is OK only when the loop ended at END; otherwise it is the error code that
            // stopped the loop.
            retStatus = status;
            return downloadInfoList;
        }

        /// <summary>
        /// Splits on both CR and LF and drops empty pieces, so CRLF line ends, LF line ends and
        /// blank lines all give one entry per record. StreamReader throws if the file cannot be
        /// opened.
        /// </summary>
        private String[] ReadAllLines(String fileName)
        {
            char[] seperator = { '\r', '\n' };
            List<String> list = new List<string>();

            String newContent;
            using (StreamReader sr = new StreamReader(fileName))
            {
                newContent = sr.ReadToEnd();
            }
            String[] block = newContent.Split(seperator);

            for (int i = 0; i < block.Length; i++)
            {
                if (block[i].Length != 0)
                {
                    list.Add(block[i]);
                }
            }

            if (list.Count == 0)
            {
                return null;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Steps through records from lineNr, checking the start character, the type range and the
        /// checksum of each one. When a block ends, the method returns OK without advancing lineNr,
        /// so the next call rereads the same line in the new state.
        /// </summary>
        private UInt32 ParseFile(String fileName, ref UInt16 State, ref int lineNr)
        {
            UInt16 NewAddress = (UInt16)0;
            bool moreLinesToRead = true;

            while (moreLinesToRead)
            {
                char firstChar = lines[lineNr][0];
                String recordData;

                if (firstChar != ':')
                {
                    return DownloaderResponse.PARSER_ILLEGAL_START_VALUE; // invalid start character
                }

                // Get Record Type
                recordData = lines[lineNr].Substring(7, 2);
                // Records are laid out by character position: 1-2 byte count, 3-6 load offset, 7-8
                // record type, data from 9, and the checksum right after the data.
                byte RecordType = Convert.ToByte(recordData, 16);

                // Types 2, 3 and 5 pass this check, but no branch below handles them, so those
                // lines are stepped over.
                if ((RecordType < 0) || (RecordType > 5))
                {
                    return DownloaderResponse.PARSER_ILLEGAL_RECORD_TYPE; // invalid record type
                }

                //Get the load Offset
                String loadOffset;
                loadOffset = lines[lineNr].Substring(3, 4);
                UInt16 loadOffsetValue = Convert.ToUInt16(loadOffset, 16);

                // Get Record Length
                String recordLength;
                recordLength = lines[lineNr].Substring(1, 2);
                byte RecordLength = Convert.ToByte(recordLength, 16);

                // checkCrc returns 0 only when the checksum byte matches.
                if (checkCrc(lines[lineNr], RecordLength) != 0)
                {
                    return DownloaderResponse.PARSER_ILLEGAL_CRC; // checksum error
                }

                // We have a valid record at this point in time
                if (RecordType == RecordTypes.DataRecord)
                {
                    // Leaving INIT starts a new block right after the previous one in the buffer
                    // and rebuilds the address from zero, which clears any upper address bits.
                    if (State == ParserState.PARSE_STATE_INIT)
                    {
                        State = ParserState.PARSE_STATE_START_ADDRESS_GET;
                        flashAddress = 0;
                        bufferStartIndex += dataSizeInWords;
                        bufferIndex = bufferStartIndex;
                        dataSizeInWords = 0;
                    }

                    if (State == ParserState.PARSE_STATE_START_ADDRESS_GET)
                    {
                        // OR-ing keeps the upper 16 bits set by an extended linear address record:
                        // 0x00010000 | 0x0100 gives 0x00010100.
                        flashAddress |= loadOffsetValue;

                        CopyDataToBuffer(lines[lineNr], RecordLength);
                        // The next contiguous offset advances by one per 16-bit word, so offset
                        // 0x0100 with 16 data bytes gives 0x0108. The UInt16 cast wraps at
                        // 0x10000.
                        NewAddress = (UInt16)(loadOffsetValue + RecordLength / 2);

                        State = ParserState.PARSE_STATE_START_READ_DATA;
                    }
                    else if (State == ParserState.PARSE_STATE_START_READ_DATA)
                    {
                        // A gap ends the block. The state moves to MORE_DATA, and returning here
                        // leaves lineNr on this record so that the next call opens a new block
                        // with it.
                        if (NewAddress != loadOffsetValue)
                        {
                            State = ParserState.PARSE_STATE_MORE_DATA;

                            return Response.OK;
                        }

                        CopyDataToBuffer(lines[lineNr], RecordLength);
                        NewAddress = (UInt16)(loadOffsetValue + RecordLength / 2);
                    }
                    else if (State == ParserState.PARSE_STATE_MORE_DATA)
                    {
                        // Copy the data that is already parsed to the parsed buffer
                        //
                        bufferStartIndex += dataSizeInWords;
                        bufferIndex = bufferStartIndex;
                        dataSizeInWords = 0;

                        // Keeps the current upper 16 address bits and replaces the lower half with
                        // this record's offset.
                        flashAddress = (flashAddress & 0xffff0000) | loadOffsetValue;

                        CopyDataToBuffer(lines[lineNr], RecordLength);
                        NewAddress = (UInt16)(loadOffsetValue + RecordLength / 2);

                        State = ParserState.PARSE_STATE_START_READ_DATA;
                    }
                }
                else if (RecordType == RecordTypes.ExtLineAddrRec)
                {
                    // An extended linear address record must have offset 0 and exactly 2 data
                    // bytes.
                    if (loadOffsetValue != 0)
                    {
                        return DownloaderResponse.PARSER_ILLEGAL_ADDR_FIELD_EXT_ADDR_REC; // header load offset error
                    }

                    if (RecordLength != 2)
                    {
                        return DownloaderResponse.PARSER_ILLEGAL_REC_LENGTH_EXT_ADDR_REC; // header record length error
                    }

                    if (State == ParserState.PARSE_STATE_INIT || State == ParserState.PARSE_STATE_START_ADDRESS_GET)
                    {
                        // The two data bytes become the upper half of the address, so
                        // :020000040001F9 gives 0x00010000.
                        String segmentBaseAddress = lines[lineNr].Substring(9, 4);
                        UInt16 baseAddressValue = Convert.ToUInt16(segmentBaseAddress, 16);
                        flashAddress = baseAddressValue;
                        flashAddress = ((flashAddress << 16) & 0xffff0000);

                        State = ParserState.PARSE_STATE_START_ADDRESS_GET;
                        // Data collected so far is closed off, so the new block starts after it in
                        // the buffer.
                        bufferStartIndex += dataSizeInWords;
                        bufferIndex = bufferStartIndex;
                        dataSizeInWords = 0;
                    }
                    else if (State == ParserState.PARSE_STATE_START_READ_DATA)
                    {
                        // An address change in the middle of a block ends the block. Returning
                        // without advancing lets the next call handle this record again from INIT.
                        State = ParserState.PARSE_STATE_INIT;
                        return Response.OK;
                    }
                }
                else if (RecordType == RecordTypes.EndOfFile)
                {
                    // An end-of-file record during a block first reports that block; the next call
                    // rereads the record in INIT and sets END.
                    if (State == ParserState.PARSE_STATE_START_READ_DATA)
                    {
                        State = ParserState.PARSE_STATE_INIT;
                        return Response.OK;
                    }
                    else if (State == ParserState.PARSE_STATE_INIT)
                    {
                        State = ParserState.PARSE_STATE_END;
                        return Response.OK;
                    }
                    else
                    {
                        return DownloaderResponse.PARSER_ILLEGAL_STATE; // end-of-file record at wrong position
                    }
                }

                lineNr++;

                if (lineNr >= lines.Length)
                {
                    moreLinesToRead = false;
                }
            }

            return Response.OK;
        }

        /// <summary>
        /// Reads recLength / 2 words of four hex characters each, starting at position 9, with the
        /// first pair as the high byte: "12AB" becomes 0x12AB. bufferIndex and dataSizeInWords rise
        /// together, one per word.
        /// </summary>
        private void CopyDataToBuffer(String theString, UInt16 recLength)
        {
            UInt16 UINTValue = 0;
            int Index = 9;	// Start of hardwarecode

            for (int i = 0; i < recLength; i += 2)
            {
                String theDataValue = theString.Substring(Index, 4);
                UINTValue = Convert.ToUInt16(theDataValue, 16);
                Index += 4;

                // Save the data to Buffer
                Buffer[bufferIndex] = UINTValue;
                bufferIndex++;
                dataSizeInWords++;
            }
        }

        /// <summary>
        /// Sums dataLength + 4 bytes (the byte count, the two offset bytes, the type byte and the
        /// data) into a byte that wraps modulo 256. It then compares the two's complement of that
        /// sum with the checksum byte that follows, returning 0 on a match and 1 otherwise.
        /// </summary>
        private static UInt16 checkCrc(string theString, UInt16 dataLength)
        {
            UInt16 Index = 1;
            byte ByteValue = 0;
            byte Checksum = 0;
            UInt16 Endsymbol = (UInt16)(dataLength + 4);
            String theDataValue;

            // This following for statement take care of all the checksum calculations
            for (int i = 0; i < Endsymbol; i++)
            {
                theDataValue = theString.Substring(Index, 2);
                ByteValue = Convert.ToByte(theDataValue, 16);

                Index += 2;
                Checksum += ByteValue;
            }

            // The checksum is 2's complement
            Checksum--;
            Checksum = (byte)(~Checksum);

            theDataValue = theString.Substring(Index, 2);
            ByteValue = Convert.ToByte(theDataValue, 16);

            return (Checksum == ByteValue ? (UInt16)0 : (UInt16)1);
        }
    }
}
