namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// This class is the base class for upload and download service objects
  /// </summary>
  public abstract class SDOObject
  {

    /// <summary>
    /// The base constructor leaves this at 0. Each shown subclass assigns it after base runs.
    /// </summary>
    protected uint service; // value to be sent as SDO download/upload service code

    public uint SDO_DOWNLOAD_SERVICE_CODE = 0x22;

    public uint SDO_UPLOAD_SERVICE_CODE = 0x40;

    private CanID canid;
    public uint CANID
    {
      get
      {
        // This keeps 11 bits, the standard CAN identifier width. For example, 0x1605 reads back as
        // 0x605.
        return (canid.VALUE & 0x7ff);
      }
    }

    public uint SERVICE
    {
      get
      {
        return (0xff & service);
      }
    }

    private uint index;
    public uint INDEX
    {
      get
      {
        // Stored values are masked when read, not when set. Index 0x12101 reports 0x2101, and
        // subindex 0x1FF reports 0xFF.
        return (0xffff & index);
      }
    }

    private uint subindex;
    public uint SUBINDEX
    {
      get
      {
        return (0xff & subindex);
      }
    }

    private int data;
    public int DATA
    {
      get
      {
        return data;
      }
    }


    /// <summary>
    /// SDOObject constructor
    /// </summary>
    /// <param name="codid">CAN Id of process object</param>
    /// <param name="index">index in dictionary</param>
    /// <param name="subindex">the subindex</param>
    /// <param name="data">data to be processed</param>
    public SDOObject(CanID codid, uint index, uint subindex, int data)
    {
      this.canid = codid;
      this.index = index;
      this.subindex = subindex;
      this.data = data;
    }
  }
}
