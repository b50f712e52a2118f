/*
 * Keeps an impedance test's settings and results together and tracks whether it has unsaved
 * changes and whether it may still be edited. Handlers on the settings and on both result lists
 * set Dirty, and most settings changes also clear the results. Saving writes XML and makes the
 * test read-only and clean; loading builds a test from XML and sets both flags from the caller's
 * choice and whether results exist.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using SuperSverker.logic.Sessions;
using SuperLanledex.logic.Sessions;

namespace SuperSverker.logic.Sessions
{
	public class ImpedanceTest : NotifyPropertyChanged
	{
		private ImpedanceSettings settings;
		private ImpedanceResults results;
		private bool readOnly;
		private bool dirty;

		public ImpedanceTest(bool dirty)
			: this()
		{
			// Replaces the binary inputs of the new settings with four default ones.
			Settings.BinaryInputs = BinaryInput.NewList();
			
			this.Dirty = dirty;
		}

		public ImpedanceTest(ImpedanceSettings settings)
		{
			this.Settings = settings;
			this.Results = new ImpedanceResults();
		}

		public ImpedanceTest()
		{
			this.Settings = new ImpedanceSettings();
			this.Results = new ImpedanceResults();
		}

		public ImpedanceSettings Settings
		{
			get { return this.settings; }
			set
			{
				System.Diagnostics.Trace.Assert(!this.ReadOnly);

				if (this.settings != null)
					this.settings.PropertyChanged -= settings_PropertyChanged;
				this.settings = value;
				// The handler is taken off an older settings object, so that object can no
				// longer clear results.
				this.settings.PropertyChanged += settings_PropertyChanged;

				OnPropertyChanged("Settings");
			}
		}

		void settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			System.Diagnostics.Trace.Assert(!this.ReadOnly);

			switch (e.PropertyName)
			{
				// Zs, Uf and If clear results only when they match the active test method; the
				// names listed below keep results, and any other property clears them.
				case "Zs":
					if (Settings.TestMethod == ImpedanceTestMethod.Zs)
						Results.Clear();
					break;
				case "Uf":
					if (Settings.TestMethod == ImpedanceTestMethod.Uf)
						Results.Clear();
					break;
				case "If":
					if (Settings.TestMethod == ImpedanceTestMethod.If)
						Results.Clear();
                    break;
				case "FaultType":
				case "I1f":
				case "I2f":
				case "I3f":
				case "U1f":
				case "U2f":
				case "U3f":
				case "Zl":
					break;
				default:
					Results.Clear();
					break;
			}

			// Every settings change marks the test dirty, whether or not results were cleared.
			this.Dirty = true;
		}

		public ImpedanceResults Results
		{
			get { return this.results; }
			set
			{
				this.results = value;
				// Any change in either list marks the test dirty.
				this.results.Sequences.ListChanged += Points_ListChanged;
				this.results.Pulses.ListChanged += Points_ListChanged;
			}
		}

		void Points_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			System.Diagnostics.Trace.Assert(!this.ReadOnly);

			this.Dirty = true;
		}

		public void SaveXml(string path)
		{
			// Example: 'run' becomes 'run.xml', while 'RUN.XML' is kept as is.
			if (!path.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase)) path += ".xml";

			using (StreamWriter stream = File.CreateText(path))
			{
				new XmlSerializer(GetType()).Serialize(stream, this);

				// A saved test becomes read-only, which also unhooks it from its settings, and
				// clean.
				ReadOnly = true;
				Dirty = false;
			}
		}

		public static ImpedanceTest LoadXml(string path, bool readOnly)
		{
			using (var stream = File.OpenText(path))
			{
				var s = new XmlSerializer(typeof(ImpedanceTest));
				var impedanceTest = s.Deserialize(stream) as ImpedanceTest;
				impedanceTest.ReadOnly = readOnly;
				// An editable test that already holds results counts as unsaved, while read-only
				// and empty tests load clean; this overrides whatever the change handlers recorded
				// while the serializer filled the object.
				impedanceTest.Dirty = !readOnly && (impedanceTest.Results.Sequences.Count > 0 || impedanceTest.Results.Pulses.Count > 0);
				
				return impedanceTest;
			}
		}

		[XmlIgnore]
		public bool ReadOnly
		{
			get { return this.readOnly; }
			set
			{
				if (value == this.readOnly) return;
				// The flag only goes from false to true; setting it back fails this assertion.
				System.Diagnostics.Trace.Assert(!this.readOnly);

				this.readOnly = value;
				// A read-only test stops listening to settings it may share with a newer test.
				if (this.readOnly && this.settings != null)
					this.settings.PropertyChanged -= settings_PropertyChanged;
				OnPropertyChanged("ReadOnly");
			}
		}

		[XmlIgnore]
		public bool Dirty
		{
			get { return this.dirty; }
			set
			{
				if (value == this.dirty) return;
				this.dirty = value;

				OnPropertyChanged("Dirty");
			}
		}
	}
}
