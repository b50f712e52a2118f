/*
 * Holds the outcome of an impedance test as two XML-serialisable point lists, sequences and
 * pulses, along with the trip record and binary-input settings types. Deletion takes the per-row
 * check flags of a view that lists a single fault type and maps them back to positions in the full
 * list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SuperSverker.logic.Sessions
{
	public class Trip
	{
		public double Time;
		public int Source;

		public Trip() : this(0.0, 0) { }

		/// <summary>
		/// Constructor for Trip
		/// </summary>
		/// <param name="time">Trip time. If trip time is negative 4294967295 is added for rollover</param>
		/// <param name="source">Bit mask for BI that has tripped and cause something that ends in Trip.Time</param>
		public Trip(double time, int source)
		{
			if (time < 0) time += 4294967295;
			this.Time = time;
			this.Source = source;
		}
	}

	public class ImpedanceResults
	{
		private BindingList<ImpedancePoint> sequences = new BindingList<ImpedancePoint>();
		private BindingList<ImpedancePoint> pulses = new BindingList<ImpedancePoint>();

		[XmlArray, XmlArrayItem("Sequence", typeof(ImpedancePoint))]
		public BindingList<ImpedancePoint> Sequences
		{
			get { return this.sequences; }
			set { this.sequences = value; }
		}

		[XmlArray, XmlArrayItem("Pulse", typeof(ImpedancePoint))]
		public BindingList<ImpedancePoint> Pulses
		{
			get { return this.pulses; }
			set { this.pulses = value; }
		}

		public void Clear()
		{
			Sequences.Clear();
			Pulses.Clear();
		}

		public void DeleteSequence(ImpedanceFaultType faultType, List<int> chkBLst)
		{
			List<int> pointIndexLst = new List<int>();

			for (int i = 0; i < Sequences.Count; i++)
			{
				if (Sequences[i].FaultType == faultType) pointIndexLst.Add(i);
			}
			for (int i = chkBLst.Count - 1; i > -1; i--)
			{
				// Flags are walked from the end so each removal sits above every index still to be
				// used. Example: fault types [A, B, A, A] give indices [0, 2, 3]; flags [1, 0, 1]
				// remove index 3, then 0. chkBLst must be no longer than the matching points.
				if (chkBLst[i] == 1) Sequences.RemoveAt(pointIndexLst[i]);
			}
		}

		public void DeletePulse(ImpedanceFaultType faultType, List<int> chkBLst)
		{
			List<int> pointIndexLst = new List<int>();

			for (int i = 0; i < Pulses.Count; i++)
			{
				if (Pulses[i].FaultType == faultType) pointIndexLst.Add(i);
			}
			for (int i = chkBLst.Count - 1; i > -1; i--)
			{
				// Same mapping as DeleteSequence, applied to Pulses.
				if (chkBLst[i] == 1) Pulses.RemoveAt(pointIndexLst[i]);
			}
		}
	}

	public class BinaryInput
	{
		[XmlAttribute]
		public int Number = 1;
		public bool On = true;
		public bool Trip = true;
		public SverkerDLL.Sense Sense;
		public SverkerDLL.Change Change = SverkerDLL.Change.Both;
		public double Threshold = 10.0;
		public double Hysteresis = 5.0;
		public double Time = 0.010;

		public BinaryInput() { }
		public BinaryInput(int number)
		{
			this.Number = number;
		}

		public static List<BinaryInput> NewList()
		{
			List<BinaryInput> list = new List<BinaryInput>(4);
			// Four inputs, numbered 1 to 4.
			for (int i = 1; i < 5; i++) list.Add(new BinaryInput(i));

			return (list);
		}
	}
}
