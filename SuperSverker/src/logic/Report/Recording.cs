/*
 * Models one stored recording: identity and header fields plus optional parts (machine config,
 * settings, results, event results, VAM readings, timer). Parts are created lazily by their
 * property getters. Settings and results come from RecSectionFactory for the current Instrument,
 * with Storable types as fallback. Transfer exchanges the header items first and then each part as
 * a named subsection, creating that subsection only when the part is present. The Has* properties
 * report presence without triggering the lazy creation.
 */
using System;
using System.Windows.Forms;
using BulkParser;
using SuperSverker;
using SuperSverker.hmi.tools;

namespace SuperSverker.logic.Report
{
	public class Recording : TransferableSection, IComparable
	{
		public const Int32 VERSION_START = 2;
        public const Int32 FILE_VERSION = 2;

		public Nullable<Int32> Version = null;
		public String Id;
        public String Created;
		
		private String _instrument = null;
		public Nullable<Int32> Nr = null;
        public String Name = null;
        public String Comment = null; 
        
        #region  members
        private MachineConfig _machineConfig = null;
        private ExtTimer _timer = null;
        private VAM _vam = null;
        private RecSettings _recSettings = null;
        private RecResult _recResult = null;
        private RecEventResult _recEventResult = null;
        #endregion

        #region properties
        /// <summary>
        /// Set this before the first read of RecSettings, RecResult or RecEventResult. The factory
        /// lookup uses it, and the object built then is kept.
        /// </summary>
        public String Instrument
		{
			get { return _instrument; }			
			set { _instrument = value; }
		}

		public MachineConfig MachineConfig
		{
			get
			{
				if (_machineConfig == null)
					_machineConfig = new MachineConfig();

				return _machineConfig;
			}
			set { _machineConfig = value; }
		}

        public RecSettings RecSettings
        {
            get
            {
                // A null from the factory, for example for an unregistered or null instrument,
                // leads to a StorableSettings. RecResult and RecEventResult below follow the same
                // pattern.
                if (_recSettings == null)
                    if ((_recSettings = (RecSettings)RecSectionFactory.Create(Instrument, typeof(RecSettings))) == null)
                        _recSettings = new StorableSettings();
                return _recSettings;
            }
            set { _recSettings = value; }
        }

        public RecResult RecResult
        {
            get
            {
                if (_recResult == null)
                     if ((_recResult = (RecResult)RecSectionFactory.Create(Instrument, typeof(RecResult))) == null)
                        _recResult = new StorableResult();
                return _recResult;
            }
            set { _recResult = value; }
        }

        public RecEventResult RecEventResult
        {
            get
            {
                if (_recEventResult == null)
                    if ((_recEventResult = (RecEventResult)RecSectionFactory.Create(Instrument, typeof(RecEventResult))) == null)
                        _recEventResult = new StorableEventResult();
                return _recEventResult;
            }
            set { _recEventResult = value; }
        }

        // backwards compatibility
        public StorableSettings Settings
        {
            // These casts throw InvalidCastException when the factory supplied a type other than
            // the Storable one.
            get { return (StorableSettings)RecSettings; }
            set { RecSettings = value; }
        }

        public StorableResult Result
        {
            get { return (StorableResult)RecResult; }
            set { RecResult = value; }
        }

        public StorableEventResult Events
        {
            get { return (StorableEventResult)RecEventResult; }
            set { RecEventResult = value; }
        }
        // end backwords compatibility

        public ExtTimer Timer
		{
			get
			{
				if (_timer == null)
					_timer = new ExtTimer();

				return _timer;
			}
			set { _timer = value; }
		}

		public VAM VAM
		{
			get
			{
				if (_vam == null)
					_vam = new VAM();
				return _vam;
			}
			set { _vam = value; }
		}
		#endregion

		#region constructor
		/// <summary>
		/// Each new recording gets a fresh GUID and the local creation time as a string. Transfer
		/// overwrites both when loading.
		/// </summary>
		public Recording()
		{
			Id = Guid.NewGuid().ToString();
			Created = DateTime.Now.ToString();
		}
		#endregion

		#region public methods
		public bool HasMachineConfig
		{
			get { return (_machineConfig != null); }
		}

		public bool HasSettings
		{
			get { return (_recSettings != null); }
		}

		public bool HasResult
		{
			get { return (_recResult != null); }
		}

		public bool HasEventResult
		{
			get { return (_recEventResult != null); }
		}

		public bool HasTimer
		{
			// A timer counts only when both Start and Stop are set, so a timer that was started
			// but never stopped is not written.
			get { return ((_timer != null) && (_timer.Start != null) && (_timer.Stop != null)); }
		}

		/// <summary>
		/// True only if a meter exists and at least one AC or DC reading has a value. Empty meters
		/// are not saved.
		/// </summary>
		public bool HasVAM
		{
			get
			{
				if (_vam != null)
				{
					if (_vam.HasAmpMeter || _vam.HasVoltMeter)
					{
						if (_vam.AmpMeter.AC.HasValue || _vam.AmpMeter.DC.HasValue ||
							_vam.VoltMeter.AC.HasValue || _vam.VoltMeter.DC.HasValue)
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// LoadSubSection receives createCondition. The transfer delegate runs only when a
		/// subsection comes back, and the subsection, or null, is returned to the caller.
		/// </summary>
		public static Section TransferSubSection(Section sec, String name, bool createCondition,
		    TransferMethod transfer)
		{
			Section sub = sec.LoadSubSection(name, createCondition);
			if (sub != null)
				transfer(sub);
			return sub;
		}

        public static Section TransferSubSectionList(Section sec, String name, bool createCondition,
            ListTransferMethod listTransfer, string label)
        {
            Section sub = sec.LoadSubSection(name, createCondition);
            if (sub != null)
                listTransfer(sub, label);
            return sub;
        }

		/// <summary>
		/// Orders recordings by Nr in ascending order. Both recordings must have Nr set, because
		/// Nr.Value throws otherwise. Nr 3 against Nr 5 gives -2, so 3 sorts first.
		/// </summary>
		public int CompareTo(Object r)
		{
			Recording rr = (Recording)r;
			return Nr.Value - rr.Nr.Value;
		}

		/// <summary>
		/// The header items are transferred before the subsections, so when loading, INSTRUMENT is
		/// already known when the SETTINGS and RESULT delegates first call the lazy getters that
		/// consult RecSectionFactory.
		/// </summary>
		public void Transfer(Section sec)
		{
			sec.TransferItem("ID", ref Id);
			sec.TransferItem("VERSION", ref Version);
			sec.TransferItem("NR", ref Nr);
			sec.TransferItem("INSTRUMENT", ref _instrument);
			sec.TransferItem("CREATED", ref Created);
            sec.TransferItem("NAME", ref Name);
			sec.TransferItem("COMMENTS", ref Comment);

			// The create condition checks the backing fields, so saving writes only the parts that
			// exist. The delegates go through the properties, so loading creates a part only when
			// its subsection is found.
			TransferSubSection(sec, "MACHINE_CONFIG",
				(_machineConfig != null), delegate(Section s) { MachineConfig.Transfer(s); });

			TransferSubSection(sec, "SETTINGS",
                (_recSettings != null), delegate(Section s) { RecSettings.Transfer(s); });

			TransferSubSection(sec, "RESULT", 
                (_recResult != null), delegate(Section s) { RecResult.Transfer(s); });

            TransferSubSection(sec, "EVENT_RESULT",
                (_recEventResult != null), delegate(Section s) { RecEventResult.Transfer(s); });

			// VAM and Timer are read through their properties to build the method-group delegate.
			// HasVAM is evaluated first, but both objects then exist after any Transfer call, even
			// when nothing is written.
			TransferSubSection(sec, "VAM",
				HasVAM, VAM.Transfer);

			TransferSubSection(sec, "TIMER",
				HasTimer, Timer.Transfer);
		}         

		#endregion
	}

}
