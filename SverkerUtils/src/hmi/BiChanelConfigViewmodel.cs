/*
 * Wraps a binary-input channel's settings for a configuration form. Sense, direction and filter
 * write straight into the settings, while the threshold and on/off flag are held locally until
 * UpdateSource copies them back. The CloseDir, OpenDir and ChangeDir booleans map direction radio
 * buttons onto Direction, and each sense or direction change refreshes the display properties
 * built from them. A direction of No disables the direction and filter controls, and the last
 * other direction is kept so that choosing a sense restores it.
 */
using GardeRix.logic;
using SverkerDLL;
using System.Windows.Forms;
using Languages;

namespace SverkerUtils.hmi
{
    public class BiChanelConfigViewmodel : NotifyPropertyChanged
    {

        bool thresholdAvail;
        bool saveAvail;
        bool onOffAvail;
        bool internalAvail = true;
        int filter = 10;
        double threshold = 2.0;

        BiStdChannelSettings StdSettings;
        BiBaseChannelSettings BaseSettings;
        bool inUse;

        Sense sense;
        Change direction, prevDir;

        public BiChanelConfigViewmodel( BiStdChannelSettings stdSet )
            : this(stdSet as BiBaseChannelSettings){

        }

        public BiChanelConfigViewmodel( BiBaseChannelSettings baseSet ) 
            : this( baseSet, false ){
  

        }

        public BiChanelConfigViewmodel(BiBaseChannelSettings baseSet, bool saveVis)
        {


            BaseSettings = baseSet;
            saveAvail = saveVis;

            // With no stored direction there is nothing to restore, so Change.Change is what a
            // later Sense change falls back to.
            prevDir = (baseSet.Direction == Change.No) ? Change.Change : baseSet.Direction;

            // Only standard settings carry a threshold and in-use flag; for base settings
            // StdSettings stays null, threshold keeps 2.0, inUse stays false and UpdateSource
            // skips them.
            if (baseSet is BiStdChannelSettings)
            {

                BiStdChannelSettings stdSet = baseSet as BiStdChannelSettings;

                thresholdAvail = stdSet.ThresholdAvailable;
                StdSettings = stdSet;
                threshold = StdSettings.Threshold;
                inUse = StdSettings.InUse;
                onOffAvail = true;
                internalAvail = false;
                
                
            }


        }

        #region Modes

        public Sense Sense
        {
            get
            {
                return BaseSettings.SenseMode;
            }

            set
            {
                BaseSettings.SenseMode = value;
                // Choosing a sense re-enables a switched-off direction: with Direction at No and
                // prevDir at Open, the direction becomes Open again.
                if (Direction == Change.No) { Direction = prevDir; }
                PropsChanged();
            }
        }

        public Change Direction
        {
            get
            {
                return BaseSettings.Direction;
            }

            set
            {
                // Remembers the direction being switched off so the Sense setter can bring it
                // back.
                if (value == Change.No) { prevDir = BaseSettings.Direction; }
                BaseSettings.Direction = value;
                PropsChanged();
            }
        }

        /// <summary>
        /// Refreshes the properties derived from Direction and Sense; "Direction" and "Sense"
        /// themselves are not raised here.
        /// </summary>
        private void PropsChanged()
        {
            OnPropertyChanged("DirEnabled");
            OnPropertyChanged("FilterVisible");
            OnPropertyChanged("ThresholdVisible");
            OnPropertyChanged("CloseDir");
            OnPropertyChanged("OpenDir");
            OnPropertyChanged("ChangeDir");
        }


        public bool CloseDir
        {
            get { return Direction == Change.Close; }
            // Radio buttons set one flag true and the others false; only a true value for a
            // direction not already active calls Dir, so the unchecking calls change nothing.
            set { Dir(value && (value != this.CloseDir), Change.Close); }
        }

        public bool OpenDir
        {
            get { return Direction == Change.Open; }
            set { Dir(value && (value != this.OpenDir), Change.Open); }
        }

        public bool ChangeDir
        {
            get { return Direction == Change.Change; }
            set { Dir(value && (value != this.ChangeDir), Change.Change); }
        }

        #endregion

        /// <summary>
        /// Sets the direction on the settings through the Direction property, which raises the
        /// change notifications.
        /// </summary>
        private void Dir(bool updateFlag, Change bd)
        {
            if (updateFlag)
            {
                 Direction = bd;
            }
        }

        #region Display properties

        public bool DirEnabled
        {
            get { return Direction != Change.No; }
        }

        public bool InternalVisible
        {
            get { return internalAvail; }
        }

        public bool SaveVisible
        {
            get { return saveAvail; }
        }

        public bool FilterVisible
        {
            get { return (Direction != Change.No); }
        }

        public bool BiOnOffVisible
        {
            get { return onOffAvail; }
        }

        /// <summary>
        /// Follows the current sense mode of the settings.
        /// </summary>
        public bool ThresholdVisible
        {
            // Shown only when the standard settings allow a threshold and the sense is Flex.
            get { return (thresholdAvail && (Sense == Sense.Flex)); }
        }

        #endregion

        public int Filter
        {
            get { return BaseSettings.Filter; }
            // Unlike Threshold, this writes straight to the settings, and it also raises
            // FilterText because that text is built from Filter.
            set { BaseSettings.Filter = value; OnPropertyChanged("Filter"); OnPropertyChanged("FilterText"); }
        }

        public double Threshold
        {
            get { return threshold; }
            // Only the local field changes; the settings receive it when UpdateSource runs.
            set { threshold = value; OnPropertyChanged("Threshold"); OnPropertyChanged("ThresholdText"); }
        }

        public bool BiOnOff
        {
            get { return inUse; }
            set { inUse = value; OnPropertyChanged("BiOnOff"); }
        }

        public string ThresholdText
        {
            get
            {
                // Uses the current culture's number format, e.g. 2.0 gives "2 V".
                return Threshold.ToString() + " V";
            }
        }

        public string FilterText
        {
            get
            {
                return Filter.ToString() + " ms";
            }
        }

        /// <summary>
        /// Writes the local fields back to the settings. Sense, direction and filter are taken from
        /// the Sense, Direction and Filter properties, so the values set through them are kept.
        /// </summary>
        public void UpdateSource()
        {
            BaseSettings.SenseMode = Sense;
            BaseSettings.Direction = Direction;
            BaseSettings.Filter = Filter;

            // Base-only settings have no in-use or threshold value, so the local ones are
            // discarded.
            if (StdSettings != null)
            {
                StdSettings.InUse = inUse;
                StdSettings.Threshold = threshold;
            }
        }
    }
}
