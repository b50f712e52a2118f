/*
 * Downloads a parsed firmware image to a board over CANopen and reports progress and status text
 * through an HMIMsg. A FileParser fills the shared word Buffer and returns DownloadInfo entries,
 * each a flash address plus a window (StartIndex, NoOfWords) into that buffer. Start records one
 * board and runs thread_downloadFile on the caller's thread. It parses once, reads the boot loader
 * version to choose the response mode, calls DownLoadDataToBoard, which sends each entry as a
 * segmented block transfer through TransferBlocks, and then resets the board. Result codes come
 * from DownloaderResponse and become text through responseStringDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoExec.Logic.CANOpen;
using System.Threading;

namespace AutoExec.Logic
{
  /// <summary>
  /// One download block: the flash address it is written to and the run of NoOfWords 16-bit words
  /// that starts at StartIndex in AppDownload's Buffer.
  /// </summary>
  public class DownloadInfo
  {
    private uint flashAddress;
    private ushort noOfWords;
    private ushort startIndex;

    public DownloadInfo(HMIMsg hmiMsg, uint flashAddress, ushort noOfWords, ushort startIndex)
    {
      this.flashAddress = flashAddress;
      this.noOfWords = noOfWords;
      this.startIndex = startIndex;
    }

    public uint FlashAddress
    {
        get 
        {
          return flashAddress;
        }
    }

    public ushort NoOfWords
    {
        get
        {
          return noOfWords;
        }
    }

    public ushort StartIndex
    {
        get
        {
          return startIndex;
        }
    }
  }

  public class AppDownload
  {
    private const ushort MAX_NO_OF_ADDRESSES = 8;
    private const uint BUSY = 0x00010002;
    /// <summary>
    /// Capacity of Buffer in 16-bit words, passed to the parser as its limit.
    /// </summary>
    private const ushort BUFFER_SIZE = 48000;
    /// <summary>
    /// Maps DownloaderResponse codes to message text; keys must be distinct, because initDictionary
    /// uses Add, which throws on a duplicate key.
    /// </summary>
    private Dictionary<uint, string> responseStringDictionary = new Dictionary<uint, string>();
    private const ushort MaxTransferDataSize = 16 * 1024;
    private CANOpen.CanOpenManager canopen;
    private FileParser parser;
    private uint appType;
    /// <summary>
    /// Word image filled by the parser; every DownloadInfo indexes into it, and TransferBlocks and
    /// calcCRC both read the same windows from it.
    /// </summary>
    ushort[] Buffer = new ushort[BUFFER_SIZE];
    private Thread dowloadThread; 
    /// <summary>
    /// True only while thread_downloadFile is executing; IsRunning reports it.
    /// </summary>
    private bool threadRunning;
    private uint h_can_q;
    private PdoQmsg pdoMsg;

    private string fileName;
    private SystemDictionary systemDictionary;
    private Dictionary<string, int> instansList;
    private HMIMsg hmiMsg;
    /// <summary>
    /// Null until the first thread_downloadFile call parses the file; later calls reuse this list
    /// and Buffer without parsing again.
    /// </summary>
    private List<DownloadInfo> downLoadInfoList;
  
    
    public AppDownload(HMIMsg hmiMsg, string fileName, uint h_can_q, PdoQmsg pdoMsg)
    {
      this.hmiMsg = hmiMsg;
      instansList = new Dictionary<string, int>();
      this.fileName = fileName;
      canopen = CanOpenManager.Instance;
      // Only stores the file name here; the file is read later, when thread_downloadFile calls
      // parseFile.
      parser = new FileParser(hmiMsg, fileName);
      initDictionary();
      systemDictionary = SystemDictionary.Instance;
      this.h_can_q = h_can_q;
      this.pdoMsg = pdoMsg;
    }


    private void initDictionary()
    {
      responseStringDictionary.Add(DownloaderResponse.PARSER_OK_KEY_VALUE, "File parsed OK");
      responseStringDictionary.Add(DownloaderResponse.PARSER_ERROR, "Parse File failed");
      responseStringDictionary.Add(DownloaderResponse.PARSER_EMPTY_LIST, "Empty parser list returned");
      responseStringDictionary.Add(DownloaderResponse.DOWNLOAD_ERROR, "Failed to download to ");
      responseStringDictionary.Add(DownloaderResponse.DOWNLOAD_START,  "Starting file download to ");
      responseStringDictionary.Add(DownloaderResponse.DOWNLOAD_OK, "File downloaded to ");
      responseStringDictionary.Add(DownloaderResponse.CANCEL_ACTION_USER, "Operation canceled by user");
      responseStringDictionary.Add(DownloaderResponse.CAN_SDO_ABORT, "SDO Abort: ");
      responseStringDictionary.Add(DownloaderResponse.CAN_SDO_RESET, "Reset board response error: ");
      responseStringDictionary.Add(DownloaderResponse.CAN_ADDRESS_ERROR, "No board ID's received for type = ");
      responseStringDictionary.Add(DownloaderResponse.BOARD_STATUS_ERROR, "Failed to get status from = ");
      responseStringDictionary.Add(DownloaderResponse.BOARD_STATUS_OK_SHOW, "Boot loader = OK, Application = OK");
      responseStringDictionary.Add(DownloaderResponse.BOARD_STATUS_APP_NOT_OK, "Boot loader = OK, Application = NOT OK");
      responseStringDictionary.Add(DownloaderResponse.BOARD_STATUS_BL_NOT_OK, "Boot loader = NOT OK, Application = OK");
      responseStringDictionary.Add(DownloaderResponse.BOARD_STATUS_BL_APP_NOT_OK, "Boot loader = NOT OK, Application = NOT OK");
    }

    /// <summary>
    /// Replaces the board list with the single board from statusInfo, keyed by name with its
    /// configuration type, and runs the download synchronously, returning the result code of that
    /// board.
    /// </summary>
    public uint Start(StatusInfo statusInfo, StatusConfInfo confInfo)
    {
      instansList.Clear();
      instansList.Add(statusInfo.nameID, confInfo.confType);
      return StartThreads();
    }

    public bool IsRunning()
    {
      return threadRunning;
    }


    private uint StartThreads()
    {
      
        return thread_downloadFile();
    }

    /// <summary>
    /// Linear search of the message table; a code with no entry, such as OK (0), yields an empty
    /// string.
    /// </summary>
    private string getStatusString(uint dictionaryKey)
    {
      string returnString = "";
      foreach (KeyValuePair<uint, string> kvp in responseStringDictionary)
      {
        if (kvp.Key.Equals(dictionaryKey))
        {
          return kvp.Value;
        }
      }
      return returnString;
    }

    /// <summary>
    /// Sends total words, words sent so far and a third value as one three-element list to the HMI
    /// progress handler; DownLoadDataToBoard passes 3 while transferring and 0 after
    /// DataTransferEnd.
    /// </summary>
    private void sendTransferInfo(uint totalSize, uint wordsSent, uint Compensation)
    {
      List<uint> uintList = new List<uint>();
      uintList.Add(totalSize);
      uintList.Add(wordsSent);
      uintList.Add(Compensation);
      hmiMsg.trxInfo(uintList);
    }


    /// <summary>
    /// Builds "Status = 0x&lt;status&gt;: &lt;text&gt;&lt;extra&gt;"; for example, code
    /// DOWNLOAD_ERROR with status 0x2006 and extra "B1 (App)" gives "Status = 0x2006: Failed to
    /// download to B1 (App)".
    /// </summary>
    private void SendDownloadStatus(uint statusCode, uint status, string additionalString)
    {
      string statusString;
      if (additionalString != "")
      {
        statusString = getStatusString(statusCode) + additionalString;
      }
      else
      {
        statusString = getStatusString(statusCode);
      }
      statusString = "Status = 0x" + status.ToString("X") + ": " + statusString;
      hmiMsg.sendStatus(statusString);
    }

    private void sendFlashStatus(uint statusCode, uint status, string additionalString)
    {
      string statusString = "FlashStatus " + additionalString + ": " + getStatusString(statusCode);
      hmiMsg.sendStatus(statusString);
    }

    /// <summary>
    /// Wraps the table text and extra as "-- text  "; the status argument does not appear in the
    /// message.
    /// </summary>
    private void sendInfo(uint statusCode, uint status, string additionalString)
    {
      string statusString = getStatusString(statusCode) + additionalString;
      statusString = "-- " + statusString + "  ";
      hmiMsg.sendStatus(statusString);

    }

    private void sendStopCommand()
    {
    }

    /// <summary>
    /// Immutable pair of a one-character type and a name.
    /// </summary>
    private class anAddress
    {
      private readonly char type;
      private readonly string name;
      public anAddress(char type, string name)
      {
        this.type = type;
        this.name = name;
      }

      public char Type
      {
        get 
        {
          return type;
        }
      }

      public string Name
      {
        get
        {
          return name;
        }
      }
    }

    


    /// <summary>
    /// Returns the download result of the last board attempted, or a parser or address code on
    /// early exit. funcStatus decides the summary sent at Exit: it is cleared to OK for failures
    /// already reported in the loop, so only an SDO abort, carrying the abort code, or a user
    /// cancel produces a second message.
    /// </summary>
    public uint thread_downloadFile()
    {
      uint funcStatus = DownloaderResponse.OK;
      uint returnStatus = 0;
      string statusString = "";
      uint sendStatusCode = 0;
      uint DATASRec = 0;

      threadRunning = true;

      if (downLoadInfoList == null)
      {
        string infoString = "-- FW-File: " + fileName; 
        hmiMsg.sendStatus(infoString);
 
        // Parses into Buffer; funcStatus comes back by ref and is checked before the returned list
        // is used.
        downLoadInfoList = parser.parseFile(ref funcStatus, Buffer, BUFFER_SIZE, MaxTransferDataSize);
        if (funcStatus != DownloaderResponse.OK)
        {
          returnStatus = DownloaderResponse.PARSER_ERROR;
          statusString = "";
          sendStatusCode = DownloaderResponse.PARSER_ERROR;
          goto Exit;
        }
        if (downLoadInfoList.Count == 0)
        {
          returnStatus = DownloaderResponse.PARSER_EMPTY_LIST;
          funcStatus = DownloaderResponse.PARSER_EMPTY_LIST;
          statusString = "";
          sendStatusCode = DownloaderResponse.PARSER_EMPTY_LIST;
          goto Exit;
        }
        // show success information
        SendDownloadStatus(DownloaderResponse.PARSER_OK_KEY_VALUE, 0, "");
       
        if (instansList.Count() == 0)
        {
          SendDownloadStatus(DownloaderResponse.CAN_ADDRESS_ERROR, DownloaderResponse.CAN_ADDRESS_ERROR, Convert.ToString(appType));
          returnStatus = DownloaderResponse.CAN_ADDRESS_ERROR;
          goto Exit;
        }
      }
      
      // download to all addresses
      int count = instansList.Count();
      for (int instansIndex = 0; instansIndex < count; instansIndex++)
      {
        KeyValuePair<string, int> nameType = instansList.ElementAt(instansIndex);
        string name = nameType.Key;
        // Configuration type 0 is labelled boot loader, any other value application.
        string appending = nameType.Value == 0 ? " (BL)":" (App)";

        funcStatus = DownloaderResponse.OK;
        sendInfo(DownloaderResponse.DOWNLOAD_START, funcStatus, name + appending);
        hmiMsg.enableProgressBar((true));
        uint blVersion = 0;
        bool supportNewDownloadFormat = false;
        // If the version cannot be read, supportNewDownloadFormat stays false and every segment
        // waits for a response.
        if (getBLVersion(name, ref blVersion, true))
        {
          supportNewDownloadFormat = supportNewDownload(blVersion);
        }
        funcStatus = DownLoadDataToBoard(name, ref DATASRec, supportNewDownloadFormat);
        returnStatus = funcStatus;
        if (funcStatus != DownloaderResponse.OK)
        {
          SendDownloadStatus(DownloaderResponse.DOWNLOAD_ERROR, funcStatus, name + appending);
          if (funcStatus == DownloaderResponse.CAN_SDO_ABORT)
          {
            statusString = "0x" + DATASRec.ToString("X");
            sendStatusCode = funcStatus;
          }
          else if (funcStatus == DownloaderResponse.CANCEL_ACTION_USER)
          {
            statusString = "";
            sendStatusCode = funcStatus;
          }
          else
          {
            // These failures were already reported just above, so clearing funcStatus keeps Exit
            // from sending a second message.
            funcStatus = DownloaderResponse.OK;
          }
            // down load whent wrong so send a reset on the board.
          canopen.ResetBoard(name, 0, 1000);
          canopen.ResetBoard(name, 0, 1000);

          
        }
        else
        {
          // On success the reset result only changes the messages; returnStatus already holds the
          // download result.
          bool returnValue = canopen.ResetBoard(name, 0, 1000);
          SendDownloadStatus(DownloaderResponse.DOWNLOAD_OK, funcStatus, name + appending);
          if (!returnValue)
          {
            funcStatus = DownloaderResponse.CAN_SDO_RESET;
            SendDownloadStatus(DownloaderResponse.CAN_SDO_RESET, funcStatus, "");
          }
        }
        Thread.Sleep(1000);
        hmiMsg.enableProgressBar(false);
      }
     // Reached by goto from the parser checks or after the loop, with funcStatus holding the
     // parser failure or the last board's state.
     Exit:
      if (funcStatus != DownloaderResponse.OK)
      {
        SendDownloadStatus(sendStatusCode, funcStatus, statusString);
      }
      sendStopCommand();
      threadRunning = false;
      return returnStatus;
    }

    /// <summary>
    /// Reads the boot loader version with GetVersion's last flag false and retries once with it
    /// true; returns whether either read succeeded.
    /// </summary>
    public bool getBLVersion(string name, ref UInt32 boardVersion, bool majorVersion)
    {
      bool bootLoaderVersion = true; // new casIO format
      bool boardVersionOK = canopen.GetVersion(name, 0, ref boardVersion, bootLoaderVersion, majorVersion, false);
      if (!boardVersionOK)
      {
        boardVersionOK = canopen.GetVersion(name, 0, ref boardVersion, bootLoaderVersion, majorVersion, true);
      }      
      return boardVersionOK;
    }

    /// <summary>
    /// Treats the version as four characters, most significant byte first. "R" first (any case)
    /// means the new format. "P" first means new for "PDEV", for a letter as fourth character, or
    /// for a three-digit number at least BORDVERSION.NEW_DOWNLOADER. Any other first character
    /// means old. Example: bytes "P","1","0","3" give 103, below 104, so false; "P","1","0","4"
    /// gives true.
    /// </summary>
    public bool supportNewDownload(uint blVersion)
    {
      // This is for board versions before minor tag was introduced.
      List<char> versionList = new List<char>();
      versionList.Add((Char)(((blVersion >> 24) & 0xFF)));
      versionList.Add((Char)(((blVersion >> 16) & 0xFF)));
      versionList.Add((Char)(((blVersion >> 8) & 0xFF)));
      versionList.Add((Char)((blVersion) & 0xFF));
      if ((versionList.ElementAt(0) == 'r') || (versionList.ElementAt(0) == 'R'))
      {
        return true;
      }
      else if ((versionList.ElementAt(0) == 'P') || (versionList.ElementAt(0) == 'p'))
      {
        if (((versionList.ElementAt(1) == 'D') || 
             (versionList.ElementAt(1) == 'd')) &&
            ((versionList.ElementAt(2) == 'E') ||
             (versionList.ElementAt(2) == 'e')) &&
            ((versionList.ElementAt(3) == 'V') ||
             (versionList.ElementAt(3) == 'v')))
        {
          return true;
        }
        if (((versionList.ElementAt(3) >= 'A') && (versionList.ElementAt(3) <= 'Z')) ||
            ((versionList.ElementAt(3) >= 'a') && (versionList.ElementAt(3) <= 'z')))
        {
          // minor revision is not a digit so its not old
          return true;
        }
        string revString;
        UInt32 version;
        // Convert.ToUInt32 parses decimal text; a non-digit character makes it throw, and the
        // catch then counts the board as new.
        try
        {
          char v1 = versionList.ElementAt(1);
          revString = v1.ToString() + versionList.ElementAt(2).ToString() + versionList.ElementAt(3).ToString();
          version = Convert.ToUInt32(revString);
        }
        catch (Exception)
        {
          return true;
        }
        if (version >= BORDVERSION.NEW_DOWNLOADER)
        {
          return true;
        }
        return false;
      }

      return false;
    }

    /// <summary>
    /// Sends every DownloadInfo block inside one DataTransferInit/DataTransferEnd bracket. For each
    /// block it sets the flash start address, opens a block transfer for NoOfWords*2 bytes, streams
    /// the words and then issues the flash command. abortCode receives the board's abort code from
    /// the step that failed. Returns 1 when there are no blocks.
    /// </summary>
    private uint DownLoadDataToBoard(string boardName, ref UInt32 abortCode, bool supportNewDownloadFormat)
    {
      uint error = DownloaderResponse.OK;
      uint wordsSent = 0;
      UInt32 nrOfSegmentsPerBlock=0;
      uint nrOfSegmentsSent = 0;
      uint totalNrOfWords = 0;
      ushort index;
      ushort noOfDownloadBlocks = (ushort)downLoadInfoList.Count;
      // The total over all blocks is the denominator of every progress report; blocks of 100 and
      // 40 words give 140.
      for (index = 0; index < noOfDownloadBlocks; index++)
      {
        totalNrOfWords += downLoadInfoList.ElementAt(index).NoOfWords;
      } 

      if (noOfDownloadBlocks <= 0)
      {
        return 1;
      }
      
      // If init fails, the block loop is skipped and the error falls through to the cleanup below.
      if ((error = canopen.DataTransferInit(boardName, ref abortCode)) != DownloaderResponse.OK)
      {
        nrOfSegmentsSent++;
      }
      else
      {
        for (index = 0; index < noOfDownloadBlocks; index++)
        {
          sendTransferInfo(totalNrOfWords, wordsSent, 3);
          if ((error = canopen.SetStartAddress(boardName, downLoadInfoList.ElementAt(index).FlashAddress, ref abortCode)) != DownloaderResponse.OK)
          {
            nrOfSegmentsSent++;
            break;
          }
          nrOfSegmentsPerBlock = 0;
          bool CRCSupport = false;
          // The board answers with the number of segments it accepts per block and whether it
          // checks a CRC; a count of zero is treated as a sequence error.
          if ((error = canopen.BlockTransferInit(boardName, (ushort)(downLoadInfoList.ElementAt(index).NoOfWords * 2), ref nrOfSegmentsPerBlock, ref CRCSupport, ref abortCode)) == DownloaderResponse.OK)
          {
            if (nrOfSegmentsPerBlock <= 0)
            {
              error = DownloaderResponse.CAN_SDO_ILLEGAL_SEQUENCE_NUMBER;
            }
            else
            {
              // Promiscuous PDO subscription on h_can_q is enabled only around TransferBlocks,
              // whose response reads use that queue, and is disabled again whatever the result.
              AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_PROMISCIOUS);
              error = TransferBlocks(boardName, nrOfSegmentsPerBlock, CRCSupport, downLoadInfoList.ElementAt(index), ref abortCode, totalNrOfWords, ref wordsSent, supportNewDownloadFormat);
              AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_DISABLED);
              if (error == DownloaderResponse.OK)
              {
                if ((error = canopen.SendFlashCommand(boardName, (uint)20000, ref abortCode)) == DownloaderResponse.OK)
                {
                    // callback keeps flash status (hmi shows bar to 100% flashed) but progress status goes to last downloaded byte
                  sendTransferInfo(totalNrOfWords, wordsSent, 3);
                }               
              }
            }
          }
          if (error != DownloaderResponse.OK)
          {
            break;
          }
        }
      }
      if (error == DownloaderResponse.OK)
      {
        error = canopen.DataTransferEnd(boardName, ref abortCode);
        sendTransferInfo(totalNrOfWords, wordsSent, 0);

      }
      else
      {
        // failed to flash
        uint dummy = 0;
        // DataTransferEnd still closes the transfer, but its abort code goes to a throwaway so
        // abortCode keeps the code from the step that failed.
        canopen.DataTransferEnd(boardName, ref dummy);
      }
      return error;
    }


    /// <summary>
    /// Streams one block's words from Buffer as segments of a sequence word plus three data words,
    /// nrOfSegmentsPerBlock segments per block, waiting for a response after each full block or the
    /// last segment. The last segment has bit 0x80 set in its sequence word and is padded with zero
    /// words. Example: 7 words give segments 1 and 2 with three words each, then 0x83 with one word
    /// and two zeros, leaving filler 4.
    /// </summary>
    private uint TransferBlocks(string boardName, uint nrOfSegmentsPerBlock, bool CRCSupport, DownloadInfo downLoadInfo, ref UInt32 abortCode, uint totalNrOfWords, ref uint nrOfWordsSent, bool supportNewDownloadFormat)
    {
      UInt32 noOfWords = downLoadInfo.NoOfWords;
      UInt16 seqno = 0;
      UInt32 bufferIndex = downLoadInfo.StartIndex;
      UInt32 error = DownloaderResponse.OK;
      UInt16 filler = 0;
      // nrOfSegmentsPerBlock is passed by ref to TransferSegmentResponse, so the board can change
      // the block size between blocks.
      while ((noOfWords > 0) && (error == DownloaderResponse.OK))
      {
        for (seqno = 1; ((seqno <= nrOfSegmentsPerBlock) && (noOfWords > 0)); seqno++)
        {
          List<UInt16> transferBytes = new List<UInt16>();
          // Reset to 6 bytes for each segment and lowered by 2 per word, so after the loops it
          // counts the unused bytes of the final segment only.
          filler = 3 * 2;  // 3 words * 2 = 6 bytes
          UInt32 nrofWordsInSegment;
          if (noOfWords > 3)
          {
            nrofWordsInSegment = 3;
            transferBytes.Add(seqno);
          }
          else
          {
            nrofWordsInSegment = noOfWords;
            transferBytes.Add((UInt16)(seqno|0x80));  
          }
          for (int i = 0; i < (int)nrofWordsInSegment; i++)
          {
            transferBytes.Add(Buffer[bufferIndex++]);
            noOfWords--;
            filler-=2;
            nrOfWordsSent++;
          }
          if ((noOfWords == 0) && (filler > 0))
          {
            for (int i = filler / 2; i > 0; i--)
            {
              transferBytes.Add((UInt16)0); 
            }
          }
          error = canopen.TransferSegment(boardName, transferBytes);
          
          // Mid-block check. In the new format it polls with timeout 0 and expects
          // CAN_SDO_RESPONSE_NO_RESPONSE; an early OK ends the block so numbering restarts at 1,
          // and any other error ends the transfer. In the old format each segment must be answered
          // OK within timeout 2000.
          if ((seqno < nrOfSegmentsPerBlock) && (noOfWords > 0))
          {
            UInt32 timeout = supportNewDownloadFormat ? 0u : 2000u;
            error = canopen.TransferSegmentResponse(ref nrOfSegmentsPerBlock, seqno, timeout, ref abortCode, h_can_q, pdoMsg);
            if (supportNewDownloadFormat)
            {
              if (error != DownloaderResponse.CAN_SDO_RESPONSE_NO_RESPONSE)// Out op sync condition
              {
                  break;
              }
            }
            else
            {
              if (error != DownloaderResponse.OK)
              {
                break;
              }
            }
          }
          // Progress is reported after each segment; a break in the checks above skips it.
          sendTransferInfo(totalNrOfWords, nrOfWordsSent, 3);
        }
        if (error == DownloaderResponse.OK)
        {
          // After a full block the for loop leaves seqno one past the last segment sent, hence the
          // decrement; with 4 segments per block seqno is 5 and 4 is confirmed. A block cut short
          // by an early OK skips this wait.
          if ((seqno >= nrOfSegmentsPerBlock) || (noOfWords == 0))
          {
            seqno--;
            if ((error = canopen.TransferSegmentResponse(ref nrOfSegmentsPerBlock, seqno, 2000, ref abortCode, h_can_q, pdoMsg)) != DownloaderResponse.OK)
            {
              break;
            }
          }

        }
      }
      if (error == DownloaderResponse.OK)
      {
        UInt16 CRC = 0;
        if (CRCSupport == true)
        {
          // The CRC is computed only if BlockTransferInit reported support; otherwise 0 is sent.
          CRC = calcCRC(Buffer, downLoadInfo.StartIndex, downLoadInfo.NoOfWords);
        }
        // The end message carries filler and CRC; success is judged by BlockTransferEndResponse,
        // which waits with timeout 2000.
        canopen.BlockTransferEnd(boardName, filler, CRC, ref abortCode);
        error = canopen.BlockTransferEndResponse(2000, ref abortCode, h_can_q, pdoMsg);
      }
      return error;
    }

    /// <summary>
    /// Sums the words modulo 65536 and returns ~(sum - 1), the two's-complement negation of the
    /// sum, so sum plus result wraps to 0. Example: words 1 and 2 give sum 3, then 2, then 0xFFFD.
    /// </summary>
    private UInt16 calcCRC(UInt16[] Buffer, ushort StartIndex, ushort NoOfWords)
    {
      UInt16 bufferIndex = StartIndex;
      UInt16 CRC = 0;
      UInt16 word;

      for (int index = 0; index < NoOfWords; index++)
      {
        word = Buffer[bufferIndex++];
        CRC += word;
      }
      CRC -= 1; 
      CRC = (UInt16)~CRC;
      return CRC;
    }
  }
}
