using System;



namespace SverkerDLL.CANOpen
{
	#region CAN ID
	/**
	*	@brief	CAN ID class represents the hole can id used in CAN communication
	*	
	*	Explanation
	*	-----------------------------------------------------
	*	An CAN ID consists of an FUNCTION CODE followed by a CAN NODE ID
	*	F F F F F F F F F F F 
	*	| FUNCTION CODE  | |
	*	|    _ _ _ _     | |
	*	                 N N N N N N N 
  *	                 | CAN NODE ID |
  *	                 |   _ _ _ _   |            
	*	
	*	CAN ID is the combination of the function code and can node id
	*/
	#endregion



	public class CanID
	{
    #region "Memeber variables"
    private uint canID;
    private uint functionCode;
    private NodeID nodeid;
    #endregion
    

    #region "Constructors"
    /**
    *	Constructor
    */
    public CanID(uint value)
    {
      // Keeps only the 11 bits of a standard CAN id.
      canID = value & 0x7FF;
      functionCode = (canID >> 7) & 0xF;
      nodeid = new NodeID((canID >> 4) & 0x7, canID & 0xF);
    }

    /**
    *	Constructor
    */
    public CanID(uint functioncode, NodeID nodeid)
    {
      functionCode = functioncode;
      this.nodeid = nodeid;
      // The function code goes in bits 7 to 10 above the 7-bit node id: code 0xC with node 0x13
      // gives 0x613.
      canID = ((functionCode << 7) | nodeid.Value) & 0x7FF;
    }
    #endregion


    #region "Functions"
    #region "Setters and Getters"
    public uint VALUE
    {
			// The setter stores the value unmasked and does not update FUNCCODE or NODEID.
			set { canID = value; }
      get { return canID; }
    }

    public uint FUNCCODE
    {
			set { functionCode = value; }
			get { return functionCode; }
    }

    public NodeID NODEID
    {
			set { nodeid = value; }
			get { return nodeid; }
    }
    #endregion
    #endregion
	}
	#region "NODE ID"
	/**
	*	@brief	Node ID is the identity CAN node
	*	
	*	Explanation
	*	-----------------------------------------------------
	*	An NODE ID consists of 3 bits of Module type followed by 4 bits of Instance
	*	F F F F F F F 
	*	| Module Type|
	*	|    _ _ _     |
	*	
	*	N N N N N N N 
	*	| Instance    |
	*	|   _ _ _ _ |
	*	
	*/
	#endregion

	public class NodeID
	{
    #region "Member Variables"
    private uint nodeid;
    private uint periphType;	// module type
    private uint instance;
    #endregion


    #region "Consructors"
    /**
    *	Construtor
    */
    public NodeID(uint periphtype, uint instanceNumber)
    {
      periphType = periphtype;
      instance = instanceNumber;
      // Module type takes bits 4 to 6 and the instance bits 0 to 3, so type 2 with instance 3
      // gives 0x23.
      nodeid = (((periphType & 0x7) << 4 ) | (instance & 0xF)) & 0x7F;
    }
    #endregion

    #region "Functions"
    #region "Setters and Getters"
    public uint Value
    {
      get { return nodeid; }
			// The setter does not update periphType or instance, but INSTANCE and PERIPHTYPE read
			// from this value.
			set { nodeid = value; }
    }
    public uint INSTANCE
    {
      get { return nodeid & 0xF; }
    }
    public uint PERIPHTYPE
    {
      get { return (nodeid >> 4) & 0x7; }
    }
    #endregion  
    #endregion
	}

}
