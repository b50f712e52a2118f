/*
 * Describes one SDO request: a CAN identifier, a dictionary index, a subindex, a 32-bit data value
 * and a service code. The base class stores the values and masks them on read. The two subclasses
 * differ only in the service code they set in their constructors, SDO_DOWNLOAD_SERVICE_CODE or
 * SDO_UPLOAD_SERVICE_CODE.
 */
using System;

namespace SuperSverker.logic.CANOpen
{
    public abstract class SDOObject
    {
        private CanID canid;
        protected UInt32 service;
        private UInt32 index;
        private UInt32 subindex;
        private Int32 data;


        /// <summary>
        /// The service codes are public instance fields; a subclass copies one into service during
        /// construction, so later changes to these fields do not affect that object.
        /// </summary>
        public UInt32 SDO_DOWNLOAD_SERVICE_CODE = 0x22;
        public UInt32 SDO_UPLOAD_SERVICE_CODE = 0x40;

        public SDOObject(CanID codid, UInt32 index, UInt32 subindex, Int32 data)
        {
            canid = codid;
            this.index = index;
            this.subindex = subindex;
            this.data = data;
        }

        /// <summary>
        /// Each getter masks to its field width (identifier 11 bits, service 8, index 16, subindex
        /// 8), so for example an index of 0x12345 reads back as 0x2345.
        /// </summary>
        public UInt32 CANID
        {
            get
            {
                return canid.VALUE & 0x7ff;
            }
        }

        public UInt32 SERVICE
        {
            get
            {
                return this.service & 0xff;
            }
        }

        public UInt32 INDEX
        {
            get
            {
                return this.index & 0xffff;
            }
        }

        public UInt32 SUBINDEX
        {
            get
            {
                return this.subindex & 0xff;
            }
        }

        public Int32 DATA
        {
             get 
            {
                return this.data;
            }
        }
    }
    
    public class SDODownload : SDOObject
    {
        public SDODownload(CanID canid, UInt32 index, UInt32 subindex, Int32 data)
            : base(canid, index, subindex, data)
        {
            this.service = SDO_DOWNLOAD_SERVICE_CODE;
        }
    }
    
    public class SDOUpload : SDOObject
    {
        public SDOUpload(CanID canid, UInt32 index, UInt32 subindex, Int32 data)
            : base(canid, index, subindex, data)
        {
            this.service = SDO_UPLOAD_SERVICE_CODE;
        }
    }
}
