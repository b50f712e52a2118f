using System;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker;
using SuperSverker.hmi.tools;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using SuperSverker.logic.Sessions;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// SuperSverker's reports as its screens drive them: a test file exported to the USB stick
/// ("\Hard Disk") and imported back; the impedance calculation of the impedance screen. On the
/// registry and boards' stand-in that SverkerDLLFixture lays out (the export reads the
/// instrument's serial number from the boards).
/// </summary>
[Collection("SverkerDLL")]
public class SuperSverkerReportsTests
{
    internal static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    /// <summary>A tap on a control: its Click, as the touch screen's mouse-up raises it.</summary>
    internal static void Tap(Control c)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
    }

    internal static AlbumHead NewAlbum(string text)
    {
        Utilities.Set_U_I_DisplayNames();
        AlbumMgr.Initialize();
        Assert.NotNull(AlbumMgr.Collection);
        AlbumHead ah = new AlbumHead();
        ah.IdLabel1 = "Station";
        ah.IdText1 = text;
        AlbumMgr.NewStorageAlbum(ah);
        return ah;
    }

    internal static void DeleteAlbum(AlbumHead ah)
    {
        int ix = AlbumMgr.Collection.FindIndex(h => h.Id == ah.Id);
        if (ix >= 0)
            AlbumMgr.DeleteAlbum(ix);
        if (Directory.Exists(AlbumMgr.AlbumDirectory + "\\~" + ah.Id))
            Directory.Delete(AlbumMgr.AlbumDirectory + "\\~" + ah.Id, true);
    }

    static Recording TripRecording()
    {
        Recording rec = new Recording();
        rec.Instrument = "MAIN";
        rec.Name = "Feeder relay";
        rec.Settings.Mode = "ON+TIME";
        RptGenerator g = rec.Settings.States[0].Generators[0];
        g.Name = "I1";
        g.Amplitude = 3;
        g.Frequency = 50;
        ResultRecord r = rec.Result.Records[0];
        r.Event = ResultRecord.RecordEvent.Trip;
        r.Time = 250;
        r.TrippingBi = "1";
        return rec;
    }

    [Fact]
    public void ReportManagementExportsATestFileToUsbAndImportsItBack()
    {
        string text = "Export " + Guid.NewGuid().ToString("N").Substring(0, 8);
        AlbumHead ah = NewAlbum(text);
        const string usb = "\\Hard Disk";
        bool usbWasThere = Directory.Exists(usb);
        Directory.CreateDirectory(usb);
        AlbumHead imported = null;
        try
        {
            AlbumMgr.AddRecToStorage(TripRecording());
            USBWatcher.Instance.Init();
            Assert.True(USBWatcher.Instance.IsUsbConnected);

            // TEST FILE MANAGEMENT: the album checked, "Save to USB".
            using (var form = new GenericToolsForm<ReportListView>(new ReportListView(ReportListView.Mode.MANAGEMENT, "TEST FILE MANAGEMENT")))
            {
                form.Show();
                ListView list = Field<ListView>(form.Child, "listView");
                ListViewItem row = list.Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == text);
                Assert.Equal("1", row.SubItems[6].Text);
                row.Checked = true;
                Control export = Field<Control>(form.Child, "exportToUsbButton");
                Assert.True(export.Enabled);
                Tap(export);
            }
            string exported = usb + "\\" + text;
            Assert.True(File.Exists(exported + AlbumMgr.AlbumExt));
            string tsv = File.ReadAllText(exported + ".csv");
            Assert.Contains("Station\t" + text, tsv);
            Assert.Contains("Trip time:\t\t250 ms", tsv);

            // The album leaves the instrument and comes back from the stick.
            DeleteAlbum(ah);
            using (var form = new GenericToolsForm<ReportListView>(new ReportListView(ReportListView.Mode.IMPORT, "TEST FILES ON USB")))
            {
                form.Show();
                ListView list = Field<ListView>(form.Child, "listView");
                ListViewItem row = list.Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == text);
                row.Checked = true;
                Tap(Field<Control>(form.Child, "confirmButton"));
            }
            imported = AlbumMgr.Collection.Single(h => h.Id == ah.Id);
            AlbumMgr.Initialize();
            AlbumMgr.SetStorage(new AlbumHead(AlbumMgr.AlbumDirectory + "\\" + ah.Id + "\\Head.s9"));
            Assert.Equal(text, AlbumMgr.Storage.Head.IdText1);
            Assert.Equal(1, AlbumMgr.Storage.StoredRecordings);
            Assert.Equal("Feeder relay", AlbumMgr.Storage[0].Name);
            Assert.Equal(250, AlbumMgr.Storage[0].Result.Records[0].Time);
        }
        finally
        {
            DeleteAlbum(ah);
            foreach (string f in Directory.GetFiles(usb, text + ".*"))
                File.Delete(f);
            if (!usbWasThere)
                Directory.Delete(usb);
        }
    }

    static string Tsv(Recording rec)
    {
        StringWriter tw = new StringWriter();
        Conv.RecordingToTSV(rec, tw);
        return tw.ToString();
    }

    [Fact]
    public void ExportWritesARecordingWithoutInstrumentAsUnknown()
    {
        // A stored test with a result but no INSTRUMENT item, as the preview shows it ("!").
        Recording rec = new Recording();
        rec.Name = "No instrument";
        rec.Result.Records[0].Time = 250;
        string tsv = Tsv(rec);
        Assert.Contains("???", tsv);
        Assert.Contains("No instrument", tsv);
    }

    [Fact]
    public void ExportWritesThePrefaultMttResultsATripEach()
    {
        // As the MTT session stores it: the prefault and fault states, a result record a trip.
        Utilities.Set_U_I_DisplayNames();
        Recording rec = new Recording();
        rec.Instrument = "PR_F";
        rec.Settings.Mode = "MTT";
        for (int s = 0; s < 2; s++)
        {
            rec.Settings.States[s].MaxDuration = 1000;
            RptGenerator g = rec.Settings.States[s].Generators[0];
            g.Name = "I1";
            g.Amplitude = 1 + s;
            g.Frequency = 50;
            g.Phase = 0;
        }
        foreach (int time in new[] { 120, 130 })
        {
            ResultRecord r = new ResultRecord();
            r.TrippingBi = "1";
            r.Time = time;
            rec.Result.Records.Add(r);
        }
        string tsv = Tsv(rec);
        Assert.Contains("Result:", tsv);
        Assert.Contains("\t120 ", tsv);
        Assert.Contains("\t130 ", tsv);
    }

    [Fact]
    public void ExportTotalsASequenceInCyclesLessTheFirstStateInCycles()
    {
        // A sequence of 100, 30 and 20 ms at 50 Hz, no state tripping, the first ignoring its
        // inputs; the system settings show times in cycles.
        Utilities.Set_U_I_DisplayNames();
        Recording rec = new Recording();
        rec.Instrument = "SEQR";
        rec.Settings.Mode = "SEQUENCE";
        rec.MachineConfig.NetFreq = MachineConfig.NETFREQ._50Hz;
        foreach (int time in new[] { 100, 30, 20 })
        {
            State st = new State();
            st.MaxDuration = time;
            st.Bi.BI_Response = BI_Settings.BI_ACTION.None;
            rec.Settings.States.Add(st);
            rec.Result.Records.Add(new ResultRecord());
        }
        // The key is opened anew for each write: the export's registry reads can replace it.
        const string key = "SOFTWARE\\Sverker900", cycles = "SYSTEM_SETTINGS_TIME_IN_CYCLES_ON_OFF";
        object before;
        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key))
        {
            before = k.GetValue(cycles);
            k.SetValue(cycles, 1, Microsoft.Win32.RegistryValueKind.DWord);
        }
        try
        {
            string tsv = Tsv(rec);
            Assert.Contains("\t3)\t1.0 ccs", tsv);
            Assert.Contains("\tΣt -S1)\t3 ccs", tsv);
            Assert.Contains("\tΣt)\t8 ccs", tsv);
        }
        finally
        {
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key))
            {
                if (before == null)
                    k.DeleteValue(cycles);
                else
                    k.SetValue(cycles, before, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }
    }

    [Fact]
    public void ImpedanceSettingsGiveTheFaultFromTheConstantCurrentAndKeepItWithinTheOutputs()
    {
        // The impedance screen's settings (IMPE itself stays refused to the BASIC variant):
        // constant fault current, earth fault L1-E, Zl = 5 ohm, K = 0, Upe = 110/sqrt(3) V.
        ImpedanceSettings s = new ImpedanceSettings();
        double upe = 110.0 / Math.Sqrt(3.0);
        s.If = 2.0;
        Assert.Equal(10.0, s.Uf, 6);
        Assert.Equal((upe - 10.0) / 2.0, s.Zs, 6);
        Assert.Equal(2.0, s.I1f.Magnitude, 6);
        Assert.Equal(10.0, s.U1f.Magnitude, 6);
        Assert.Equal(0.0, s.I2f.Magnitude, 6);
        Assert.Equal(upe, s.U2f.Magnitude, 6);

        // A line impedance the voltage outputs (Umax 300 V) cannot drive at 2 A is cut to 150 ohm.
        s.Zl = 1000.0;
        Assert.Equal(150.0, s.Zl.Magnitude, 6);
        Assert.Equal(300.0, s.Uf, 6);

        // Phase to phase L1-L2: the loop runs through Zl twice, L2 carries the opposite current.
        s.FaultType = ImpedanceFaultType.L1L2;
        s.Zl = 5.0;
        Assert.Equal(20.0, s.Uf, 6);
        Assert.Equal((110.0 - 20.0) / 4.0, s.Zs, 6);
        Assert.Equal(2.0, s.I1f.Magnitude, 6);
        Assert.Equal(0.0, (s.I1f + s.I2f).Magnitude, 6);
        Assert.Equal(0.0, s.I3f.Magnitude, 6);
    }
}

/// <summary>
/// Save test and recall test from the program's start (SuperSverkerStart), in MAIN, with the
/// buttons and dialogs tapped as a user taps them.
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerReportsJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerReportsJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    /// <summary>Acts on the dialog GenericToolsForm&lt;T&gt; once it is shown (modal, on this
    /// thread).</summary>
    static void WhenShown<T>(Action<T> act) where T : UserControl
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.OfType<GenericToolsForm<T>>().FirstOrDefault(f => f.Visible);
            if (form == null)
                return;
            timer.Stop();
            timer.Dispose();
            act(form.Child);
        };
        timer.Start();
    }

    static Recording Settings()
    {
        Recording rec = new Recording();
        MC.Session.BaseSaveSettings(rec);
        return rec;
    }

    static T Field<T>(object o, string name) { return SuperSverkerReportsTests.Field<T>(o, name); }
    static void Tap(Control c) { SuperSverkerReportsTests.Tap(c); }
    static AlbumHead NewAlbum(string text) { return SuperSverkerReportsTests.NewAlbum(text); }
    static void DeleteAlbum(AlbumHead ah) { SuperSverkerReportsTests.DeleteAlbum(ah); }

    [Fact]
    public void SaveTestStoresTheSettingsUnderTheNameGiven()
    {
        AlbumHead ah = NewAlbum("Save " + Guid.NewGuid().ToString("N").Substring(0, 8));
        bool quick = REPORT_SETUP.quickSave;
        REPORT_SETUP.quickSave = false;
        try
        {
            string mode = Settings().Settings.Mode;
            WhenShown<RecordingEditor>(editor =>
            {
                Field<TextBox>(editor, "testNameTextBox").Text = "Relay 7";
                Tap(Field<Control>(editor, "confirm_110x501"));
            });
            Tap(All(ss.Form).OfType<SuperSverker.hmi.controls.buttons.DisableConfirmation.SaveTestButton_94_50>().First(b => b.Visible));

            AlbumMgr.SetStorage(new AlbumHead(AlbumMgr.AlbumDirectory + "\\" + ah.Id + "\\Head.s9"));
            Assert.Equal(1, AlbumMgr.Storage.StoredRecordings);
            Recording rec = AlbumMgr.Storage[0];
            Assert.Equal("Relay 7", rec.Name);
            Assert.Equal("MAIN", rec.Instrument);
            Assert.Equal(mode, rec.Settings.Mode);
        }
        finally
        {
            REPORT_SETUP.quickSave = quick;
            DeleteAlbum(ah);
        }
    }

    [Fact]
    public void RecallTestLoadsTheStoredGeneratorSettings()
    {
        AlbumHead ah = NewAlbum("Recall " + Guid.NewGuid().ToString("N").Substring(0, 8));
        Recording now = Settings();
        RptGenerator i1 = now.Settings.States[0].Generators[0];
        double before = i1.Amplitude.Value;
        try
        {
            i1.Amplitude = 4.32;
            now.Name = "Stored";
            AlbumMgr.AddRecToStorage(now);

            WhenShown<TestManagerView>(view =>
            {
                var storage = Field<Control>(view, "storageReportControl");
                ListView list = Field<ListView>(storage, "testListView");
                Assert.Equal("Stored", list.Items[0].SubItems[2].Text);
                list.Items[0].Selected = true;
                Tap(Field<Control>(storage, "loadTestButton"));
            });
            Tap(All(ss.Form).OfType<SuperSverker.hmi.controls.buttons.DisableConfirmation.OpenTestButton_94_50>().First(b => b.Visible));
            ss.Pump(500);

            Assert.Equal(4.32, Settings().Settings.States[0].Generators[0].Amplitude.Value, 3);
        }
        finally
        {
            // The program is left as it was found: the generator back at its amplitude.
            i1.Amplitude = before;
            MC.Session.LoadRecording(now);
            DeleteAlbum(ah);
        }
    }
}
