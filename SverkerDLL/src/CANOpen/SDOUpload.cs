namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// This class represents an object used to perform a SDO upload service
  /// </summary>
  public class SDOUpload : SDOObject
  {

    /// <summary>
    /// Constructor setting the upload service code.
    /// </summary>
    /// <param name="canid">CAN Id of the SDO upload service</param>
    /// <param name="index">index in dictionary of the process object</param>
    /// <param name="subindex">the subindex of the process object</param>
    /// <param name="data">data to be processed with process object</param>
    public SDOUpload(CanID canid, uint index, uint subindex, int data)
      : base(canid, index, subindex, data)
    {
      // This runs after the base constructor, so SERVICE reports 0x40, the CANopen client command
      // byte that starts an upload.
      service = SDO_UPLOAD_SERVICE_CODE;
    } // end SDOUpload
  } // end SDOUpload
}
