/*
 * Declares channel setting contracts: a base with sense mode, direction and filter, an extended
 * one adding an in-use flag and a threshold with an availability flag, and the two-value BiType.
 */
using SverkerDLL;
using System;

namespace SverkerUtils.hmi
{
	public interface BiBaseChannelSettings
	{
		Sense SenseMode { get; set; }
		Change Direction { get; set; }
		int Filter { get; set; }
	}

	public interface BiStdChannelSettings : BiBaseChannelSettings
	{
		bool InUse { get; set; }
		bool ThresholdAvailable { get; }
		Double Threshold { get; set; }
	}


	public enum BiType
	{
		BI,
		ExtTimer
	}
}
