using System;
using System.Collections.Generic;

namespace SuperSverker.logic.Report
{
    /// <summary>
    /// Process-wide registry of section constructors keyed by instrument name and section type.
    /// Recording asks it for instrument-specific settings and result objects, and falls back to its
    /// Storable types when Create returns null. The registry is a List created lazily on first use.
    /// It does no de-duplication: Create scans in insertion order, so the first matching creator
    /// always wins.
    /// </summary>
    public sealed class RecSectionFactory : List<object>
    {
        // singleton
        private RecSectionFactory()
        { }

        private static RecSectionFactory _instance;
        /// <summary>
        /// Created on first access by either AddCreator or Create. Registrations last for the life
        /// of the process.
        /// </summary>
        private static RecSectionFactory Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new RecSectionFactory();

                return _instance;
            }
        }

        /// <summary>
        /// Creators must be registered before Recording first reads RecSettings, RecResult or
        /// RecEventResult for that instrument. Otherwise the Storable fallback is cached and used
        /// instead.
        /// </summary>
        public static void AddCreator(string instrument, Type t, CreateTransferableSection c)
        {
            Instance.Add(new InstrumentSectionCreator(instrument, t, c));
        }

        /// <summary>
        /// Returns null for a null instrument or when no creator matches. Both the instrument name
        /// and the Type must match exactly, so a derived type does not match its base type.
        /// </summary>
        public static TransferableSection Create(string instrument, Type t)
        {
            if (instrument != null)
            {
                foreach (InstrumentSectionCreator c in Instance)
                    if (c.Instrument.Equals(instrument) && c.SectionType.Equals(t))
                        return c.Create();
            }
            return null;
        }

        private class InstrumentSectionCreator
        {
            public string Instrument { get; private set; }

            public Type SectionType { get; private set; }

            public CreateTransferableSection Create { get; private set; }

            public InstrumentSectionCreator(string instrument, Type sectionType, CreateTransferableSection create)
            {
                Instrument = instrument;
                SectionType = sectionType;
                Create = create;
            }
        }
    }
}
