/*
 * Declares read-only contracts for a timer reading and for voltage, current, frequency and phase
 * readings; both raise property-change notifications and expose freeze flags.
 */
using GardeRix.logic;
using SverkerDLL;

namespace SverkerUtils.hmi
{
	public interface XTimer : System.ComponentModel.INotifyPropertyChanged
	{
		double Time { get; }
		bool Freezed { get; }
	}

	public interface XVAM :  System.ComponentModel.INotifyPropertyChanged {
		double VoltageAC { get; }
		double VoltageDC { get; }
		double VoltageFreq { get; }
		double CurrentAC { get; }
		double CurrentDC { get; }
		double CurrentFreq { get; }
		double Phase { get; }

		bool VoltageFreezed { get; }
		bool CurrentFreezed { get; }
	}
}
