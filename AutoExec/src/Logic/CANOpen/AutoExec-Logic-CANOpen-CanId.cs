using System;

namespace AutoExec.Logic.CANOpen
{
  /// <summary>
  /// Builds an 11-bit CAN identifier from function code and node ID; bits above bit 10 are masked
  /// off.
  /// </summary>
  public class CanID
  {
    // The 11-bit CAN ID is built by concatenating 4-bit function code and
    // 7-bit Node_ID, where Node_ID = 3-bit Peripheral type and 4-bit instance number.
    private uint canID;
    private uint functionCode;
    private NodeID nodeid;
    /// <summary>
    /// FUNCCODE and NODEID are taken from the raw identifier.
    /// </summary>
    public CanID(uint value)
    {
      // bit 10-7 FUNCTION_CODE
      // bit 6-4 peripheral
      // bit 3-0 Instance number
      canID = value & 0x7ff;
      functionCode = (canID >> 7) & 0x0f;
      nodeid = new NodeID(canID & 0x7f);
    }

    public CanID(uint functioncode, NodeID nodeid)
    {
      // bit 10-7 FUNCTION_CODE
      // bit 6-4 peripheral
      // bit 3-0 Instance number
      this.functionCode = functioncode;
      this.nodeid = nodeid;
      // Example: function code 0xB and node 0x23 give (0xB << 7) | 0x23 = 0x5A3.
      canID = ((functionCode << 7) | nodeid.Value) & 0x7ff;
    }

    public UInt32 VALUE
    {
      get
      {
        return canID;
      }
      set
      {
        canID = value;
      }
    }

    public UInt32 FUNCCODE
    {
      get
      {
        return functionCode;
      }
      set
      {
        functionCode = value;
      }
    }

    public NodeID NODEID
    {
      get
      {
        return nodeid;
      }
      set
      {
        nodeid = value;
      }
    }

    
  }
  /// <summary>
  /// 7-bit node ID made of a 3-bit peripheral type and 4-bit instance number.
  /// </summary>
  public class NodeID
  {
    // The NODE_ID is 7 bit - 3-bit Peripharal type - 4 bit instance = 7 bit
    private uint nodeid;
    private uint periphType;
    private uint instance;
    private string name;
    public NodeID(uint value)
    {
      nodeid = value & 0x7f;
    }

    public NodeID(uint periphtype, uint instanceNumber, string Name)
    {
      periphType = periphtype;
      instance = instanceNumber;
      name = Name;
      // Example: type 2, instance 5 gives (2 << 4) | 5 = 0x25; larger inputs are truncated to
      // their field widths.
      nodeid = (((periphType & 0x07) << 4) | (instance & 0x0f)) & 0x7f;
    }
    public UInt32 Value
    {
      get
      {
        return nodeid;
      }
      // The setter stores the value unmasked, so INSTANCE and PERIPHTYPE mask it again when read.
      set
      {
        nodeid = value;
      }
    }

    public UInt32 GetPeripheralType(UInt32 id)
    {
      return (id & 0x7f) >> 4;
    }

    public UInt32 GetInstanceNumber(UInt32 id)
    {
      return id & 0x7f & 0xf;
    }

    public UInt32 INSTANCE
    {
      get
      {
        return nodeid & 0x0f;
      }
    }
    public UInt32 PERIPHTYPE
    {
      get
      {
        return (nodeid>>4) & 0x07;
      }
    }

    public string NAME
    {
      get
      {
        return name;
      }
    }
  }
}
