namespace SverkerDLL {
	/// <summary>
	/// The members carry no explicit values, so AC is 0 and DC is 1; reordering them changes any
	/// stored or sent number.
	/// </summary>
	public enum AcDcMode {
		AC,		// AC measurements mode, V or A generator
		DC		// DC measurement mode, V or A generator
	};
}
