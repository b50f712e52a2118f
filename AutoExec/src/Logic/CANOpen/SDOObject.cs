using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Base for SDO requests; each getter masks to the field width: CAN id 11 bits, service and
    /// subindex 8 bits, index 16 bits. MDL and MDH are the raw data words of a block segment,
    /// CRC and BYTES_LEFT the fields of a block end.
    /// </summary>
    public abstract class SDOObject
    {
        private CanID canid;
        protected UInt32 service;
        private UInt32 index;
        private UInt32 subindex;
        private Int32 data;
        protected UInt32 mdl, mdh;
        protected UInt16 crc, bytesLeft;

        public UInt32 SDO_DOWNLOAD_SERVICE_CODE = 0x22;
        public UInt32 SDO_UPLOAD_SERVICE_CODE = 0x40;
        public UInt32 SDO_BLOCK_INIT_SERVICE_CODE = 0xC6;   // block download, CRC and size
        public UInt32 SDO_BLOCK_END_SERVICE_CODE = 0xC1;

        public SDOObject(CanID codid, UInt32 index, UInt32 subindex, Int32 data)
        {
            canid = codid;
            this.index = index;
            this.subindex = subindex;
            this.data = data;
        }

        public UInt32 CANID { get { return canid.VALUE & 0x7ff; } }
        public UInt32 SERVICE { get { return this.service & 0xff; } }
        public UInt32 INDEX { get { return this.index & 0xffff; } }
        public UInt32 SUBINDEX { get { return this.subindex & 0xff; } }
        public Int32 DATA { get { return this.data; } }
        public UInt32 MDL { get { return this.mdl; } }
        public UInt32 MDH { get { return this.mdh; } }
        public UInt16 CRC { get { return this.crc; } }
        public UInt16 BYTES_LEFT { get { return this.bytesLeft; } }
    }

    /// <summary>
    /// An expedited download (0x22), or with block set the initiation of a block download of data
    /// bytes (0xC6). The three-argument form is a block segment (its two data words) and, sent as
    /// a block end, the unused byte count and the CRC.
    /// </summary>
    public class SDODownload : SDOObject
    {
        public SDODownload(CanID canid, UInt32 index, UInt32 subindex, Int32 data, bool block)
            : base(canid, index, subindex, data)
        {
            this.service = block ? SDO_BLOCK_INIT_SERVICE_CODE : SDO_DOWNLOAD_SERVICE_CODE;
        }

        public SDODownload(CanID canid, UInt32 first, UInt32 second)
            : base(canid, 0, 0, 0)
        {
            this.service = SDO_BLOCK_END_SERVICE_CODE;
            this.mdl = first;
            this.mdh = second;
            this.bytesLeft = (UInt16)first;
            this.crc = (UInt16)second;
        }
    }

    /// <summary>
    /// Sets the service code to 0x40 for an upload request.
    /// </summary>
    public class SDOUpload : SDOObject
    {
        public SDOUpload(CanID canid, UInt32 index, UInt32 subindex, Int32 data)
            : base(canid, index, subindex, data)
        {
            this.service = SDO_UPLOAD_SERVICE_CODE;
        }
    }
}
