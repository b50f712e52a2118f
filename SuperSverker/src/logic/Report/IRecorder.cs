namespace SuperSverker.logic.Report
{
    /// <summary>
    /// Stores recordings and their settings for the report album.
    /// </summary>
    public interface IRecorder
    {
        void BaseSaveRecording(Recording rec);
        /// <summary>
        /// Informs the recorder that the settings are new 
        /// and should be used when creating new recordings
        /// </summary>
        void BaseSaveSettings(Recording rec);
        void RecordingHasBeenSaved();
        void LoadRecording(Recording rec);
    }

}
