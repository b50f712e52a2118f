namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// This class represents an object used to perform a SDO download service
  /// </summary>
  public class SDODownload : SDOObject
  {

    /// <summary>
    /// Constructor setting the download service code.
    /// </summary>
    /// <param name="canid">CAN Id of the SDO download service</param>
    /// <param name="index">index in dictionary of the process object</param>
    /// <param name="subindex">the subindex of the process object</param>
    /// <param name="data">data to be processed with process object</param>
    public SDODownload(CanID canid, uint index, uint subindex, int data)
      : base(canid, index, subindex, data)
    {
      // This runs after the base constructor, so SERVICE reports 0x22, the CANopen client command
      // byte that starts an expedited download without size indication.
      service = SDO_DOWNLOAD_SERVICE_CODE;
    } // end SDODownload
  }
}
