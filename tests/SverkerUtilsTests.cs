/*
 * Tests for SverkerUtils' BI group and channel screens, volt/amp meter settings, external meter
 * and external timer, run through their own code. The HAL and machine configuration are replaced
 * by Fake<T>, a RealProxy that stores what is set, keeps event handlers, answers methods from
 * delegates and logs each call as a string. Screen tests put controls on a shown Form, press image
 * buttons through their protected mouse handlers and read private fields by reflection. Meter
 * tests seed a fake's Values and Answers before building a view model, call Update and compare its
 * formatted strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using GardeRix.hmi;
using SverkerDLL;
using SverkerUtils.hmi;
using Xunit;

// SverkerUtils' screens and meters driven through their own code: the BI group and channel
// configuration, the volt/amp meter settings, the external meter and timer.
public class SverkerUtilsTests
{
    // The HAL and the machine configuration of a test: properties keep what is set, events keep
    // their handlers, methods answer from Answers and are logged in Calls.
    class Fake<T> : RealProxy
    {
        /// <summary>
        /// Property values are keyed by property name, without "set_" or "get_"; event handlers are
        /// keyed by "add_" plus the event name.
        /// </summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        /// <summary>
        /// Keyed by method name; each delegate gets the call's argument array and may write into
        /// it, which is how out parameters are filled.
        /// </summary>
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Each member call on the returned proxy is routed to Invoke below.
        /// </summary>
        public T Object { get { return (T)GetTransparentProxy(); } }

        /// <summary>
        /// RealProxy needs an interface or MarshalByRefObject type here; the tests use interfaces.
        /// </summary>
        public Fake() : base(typeof(T)) { }

        // Enums are logged by value, as their names have aliases.
        public static string Call(string name, params object[] args)
        {
            // Tests build expected entries with this same method, so both sides format alike. For
            // example, Call("SetBiSense", "STOP", Sense.Voltage) gives "SetBiSense(STOP,n)", where
            // n is the enum's integer value.
            return name + "(" + string.Join(",", args.Select(a => a is Enum ? Convert.ToInt32(a).ToString() : a)) + ")";
        }

        /// <summary>
        /// Calls the handlers added so far with a null sender. It throws KeyNotFoundException if
        /// the code under test never subscribed.
        /// </summary>
        public void Raise(string evt, EventArgs args)
        {
            ((Delegate)Values["add_" + evt]).DynamicInvoke(null, args);
        }

        /// <summary>
        /// Setters and event adders store values, getters return stored values, and other methods
        /// use Answers. A getter with no stored value and a method with no answer fall through to a
        /// null or default return.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object[] args = call.Args;
            object ret = null;
            // A setter stores args[0] under the property name. A second add_ for the same event is
            // combined with the handler already stored rather than replacing it.
            if (method.Name.StartsWith("set_") || method.Name.StartsWith("add_"))
                Values[method.Name.StartsWith("add_") ? method.Name : method.Name.Substring(4)] =
                    method.Name.StartsWith("add_") && Values.ContainsKey(method.Name)
                        ? Delegate.Combine((Delegate)Values[method.Name], (Delegate)args[0]) : args[0];
            else if (method.Name.StartsWith("get_") && Values.ContainsKey(method.Name.Substring(4)))
                ret = Values[method.Name.Substring(4)];
            else if (Answers.ContainsKey(method.Name))
                ret = Answers[method.Name](args);
            // Property reads and writes are logged too, not only method calls.
            Calls.Add(Call(method.Name, args));
            // A null return cannot be unboxed into a value-type result, so such calls return the
            // type's default, such as 0 or false.
            if (ret == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                ret = Activator.CreateInstance(method.ReturnType);
            // The args go back as out arguments, so values an answer writes into them reach the
            // caller's ref or out parameters.
            return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
        }
    }

    static T Field<T>(object owner, string name)
    {
        // Finds only fields declared on the runtime type itself, because private fields of a base
        // class are not returned by this lookup.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    static IEnumerable<Control> All(Control c)
    {
        // Depth-first: each child is followed by all of its descendants.
        return c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
    }

    static void Click(Control c)
    {
        // A tap is mouse down then mouse up, left button at (5,5). The overload taking
        // MouseEventArgs is looked up on the control's runtime type.
        foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
            c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
    }

    static Image ImageOf(ImageButtonBase button)
    {
        // Looked up on ImageButtonBase, which declares the private field, so that derived button
        // types work too.
        return (Image)typeof(ImageButtonBase).GetField("Image", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button);
    }

    [Fact]
    public void BiGroupShowsTheChosenChannelWhoseButtonsAndKeypadSetThatChannel()
    {
        // All four channels start as Voltage, Close and 10, so a change to BI2 shows as a
        // difference from BI1.
        var settings = Enumerable.Range(0, 4).Select(i => new BiSettings(Sense.Voltage, Change.Close, 10, true, false, 5.0)).ToList();
        var group = new BiGroupConfig(settings.Cast<BiBaseChannelSettings>().ToList());
        using (var form = new Form())
        {
            form.Controls.Add(group);
            // Showing the form matters, because Visible is false for controls whose parent is not
            // shown.
            form.Show();
            // The selector buttons behave as one group: choosing BI2 shows its view alone.
            Click(Field<SverkerUtils.hmi.ImageButton>(group, "BI2Button"));
            Assert.False(Field<SverkerUtils.hmi.ImageButton>(group, "BI1Button").Checked);
            var views = group.Controls.OfType<BiChannelConfig>().Where(c => c.Visible).ToList();
            Assert.Single(views);
            BiChannelConfig view = views[0];

            Click(Field<SverkerUtils.hmi.ImageButton>(view, "ContactButton"));
            Click(Field<SverkerUtils.hmi.ImageButton>(view, "OpenButton"));
            // The debounce filter is typed on GardeRix's keypad, which shows its button images.
            var keypadImages = new List<Image>();
            Exception failure = null;
            // PerformClick below opens the keypad modally and returns only when it closes. This
            // timer ticks inside that modal loop, finds the keypad by its title, stops itself so
            // it does not act twice, and types the value.
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form keypad = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Text == "Debounce filter");
                if (keypad == null || !keypad.Visible) return;
                timer.Stop();
                try
                {
                    var buttons = All(keypad).OfType<ImageButtonBase>().ToDictionary(b => b.Name);
                    keypadImages.Add(ImageOf(buttons["Button2"]));
                    keypadImages.Add(ImageOf(buttons["ButtonOk"]));
                    // 2, then 5, then OK gives the 25 asserted for BI2's filter.
                    Click(buttons["Button2"]);
                    Click(buttons["Button5"]);
                    Click(buttons["ButtonOk"]);
                }
                catch (Exception e) { failure = e; keypad.Close(); } // a failure must not hang the modal keypad
            };
            timer.Start();
            Field<Button>(view, "FilterButton").PerformClick();
            if (failure != null) throw failure;

            Assert.Equal(Sense.Contact, settings[1].SenseMode);
            Assert.Equal(Change.Open, settings[1].Direction);
            Assert.Equal(25, settings[1].Filter);
            Assert.Equal(Sense.Voltage, settings[0].SenseMode);
            Assert.Equal(Change.Close, settings[0].Direction);
            Assert.Equal(new[] { new Size(3 * 65, 55), new Size(3 * 89, 55) }, keypadImages.Select(i => i.Size));
            Assert.NotNull(ImageOf(Field<SverkerUtils.hmi.ImageButton>(view, "ContactButton")));
        }
    }

    [Fact]
    public void TimerChannelsOfTheExternalTimerGroupWriteToTheHal()
    {
        var hal = new Fake<ISverkerHal>();
        // The inputs are plain strings, so they appear as "START" and "STOP" in the logged calls.
        hal.Values["START"] = "START";
        hal.Values["STOP"] = "STOP";
        // BI changes start as Close; the assertion below expects one press of ChangeButton to give
        // Toggle.
        hal.Answers["GetBiChange"] = a => Change.Close;
        var channels = new List<BiBaseChannelSettings> {
            new TimerChannelSettings(hal.Object, hal.Object.START), new TimerChannelSettings(hal.Object, hal.Object.STOP) };
        var group = new BiGroupConfig(channels);
        using (var form = new Form())
        {
            form.Controls.Add(group);
            form.Show();
            Click(Field<SverkerUtils.hmi.ImageButton>(group, "ExtStopButton"));
            BiChannelConfig view = group.Controls.OfType<BiChannelConfig>().Single(c => c.Visible);
            Click(Field<SverkerUtils.hmi.ImageButton>(view, "VoltageButton"));
            Click(Field<SverkerUtils.hmi.ImageButton>(view, "ChangeButton"));
        }
        // The log outlives the disposed form, so it is checked afterwards.
        Assert.Contains(Fake<ISverkerHal>.Call("SetBiSense", "STOP", Sense.Voltage), hal.Calls);
        Assert.Contains(Fake<ISverkerHal>.Call("SetBiChange", "STOP", Change.Toggle), hal.Calls);
        // Only the stop channel's view was used, so no BI setter may name START.
        Assert.DoesNotContain(hal.Calls, c => c.StartsWith("SetBi") && c.Contains("START"));
    }

    [Fact]
    public void MeterSettingsAreSavedInTheMachineConfigAndReadBack()
    {
        var hal = new Fake<ISverkerHal>();
        var config = new Fake<IMachineConfig>();
        config.Values["VoltmeterAcMode"] = true;
        config.Values["VoltmeterRange"] = VamRange.Auto;
        var volt = new VAMConfigViewModel(new VAMSettings(VAMSettings.Meter.Voltmeter, hal.Object, config.Object));
        Assert.Equal("AC", volt.TypeText);
        volt.TypeButtonClick();
        volt.RangeButtonClick();
        volt.RangeButtonClick();
        volt.AutoCalib = true;
        Assert.Contains(Fake<ISverkerHal>.Call("SetVoltMeterRange", VamRange.R1), hal.Calls);

        // This view model reads the same fake config, so it sees what the first one wrote through
        // its setters.
        var again = new VAMConfigViewModel(new VAMSettings(VAMSettings.Meter.Voltmeter, hal.Object, config.Object));
        Assert.Equal(new object[] { "DC", "1-9V", true }, new object[] { again.TypeText, again.RangeText, again.AutoCalib });
        // Past the last range the voltmeter comes back to AUTO.
        for (int i = 0; i < 3; i++) again.RangeButtonClick();
        Assert.Equal("AUTO", again.RangeText);

        // The ammeter has AUTO and 0-1A; the low range reads with four decimals.
        var amp = new VAMConfigViewModel(new VAMSettings(VAMSettings.Meter.Ampmeter, hal.Object, config.Object));
        amp.RangeButtonClick();
        Assert.Equal(new[] { "0-1A", "F4" }, new[] { amp.RangeText, config.Object.AmFormat });
        amp.RangeButtonClick();
        Assert.Equal(new[] { "AUTO", "F3" }, new[] { amp.RangeText, config.Object.AmFormat });
        // Never set, so the getter falls through to the default, false.
        Assert.False(config.Object.AmpmeterAutoCalib);
    }

    static ExtMeterViewModel Meter(Fake<ISverkerHal> hal, bool ac, params double[] amVm)
    {
        var config = new Fake<IMachineConfig>();
        config.Values["VoltmeterAcMode"] = config.Values["AmpmeterAcMode"] = ac;
        config.Values["VoltmeterRange"] = VamRange.Auto;
        config.Values["AmFormat"] = "F3";
        // Copies the readings, boxed, into the call's argument slots in order; ReturnMessage hands
        // them back as the out values.
        hal.Answers["GetAmVm"] = a => { Array.Copy(amVm, a, amVm.Length); return null; };
        return new ExtMeterViewModel(hal.Object, config.Object, 0);
    }

    [Fact]
    public void ExternalMeterDerivesPowerAndImpedanceFromTheReadings()
    {
        // am rms, am mean, am freq, vm rms, vm mean, vm freq, phase
        ExtMeterViewModel dc = Meter(new Fake<ISverkerHal>(), false, 0, 2, 0, 0, 10, 0, double.NaN);
        dc.Update();
        Assert.Equal(new[] { "10.00 V DC", "2.000 A DC", "P 20.0 W", "R 5.0 Ohm", "--- Hz", "Z --- Ohm" },
            new[] { dc.VoltageValue, dc.CurrentValue, dc.P, dc.R, dc.VoltageFreq, dc.Z });

        // 100 V and 2 A give S = 200 VA and Z = 50 Ohm. A phase of -π/3 gives cosφ 0.5, P = 200 *
        // 0.5 = 100 W and R = 50 * 0.5 = 25 Ohm. The angle of -60° is shown as 300°.
        ExtMeterViewModel ac = Meter(new Fake<ISverkerHal>(), true, 2, 0, 50, 100, 0, 50, -Math.PI / 3);
        ac.Update();
        Assert.Equal(new[] { "100.0 V AC", "cosφ 0.50 c", "Ø 300.0 °", "P 100.0 W", "S 200.0 VA", "Z 50.0 Ohm", "R 25.0 Ohm", "50.000 Hz" },
            new[] { ac.VoltageValue, ac.CosPhi, ac.Phi, ac.P, ac.S, ac.Z, ac.R, ac.CurrentFreq });

        // Without current there is no impedance to show.
        ExtMeterViewModel open = Meter(new Fake<ISverkerHal>(), true, 0, 0, 50, 100, 0, 50, 0);
        open.Update();
        Assert.Equal(new[] { "R --- Ohm", "X --- Ohm", "Z +OL Ohm" }, new[] { open.R, open.X, open.Z });
    }

    [Fact]
    public void IoErrorTurnsTheMeterBackgroundRedAndBlinks()
    {
        var hal = new Fake<ISverkerHal>();
        int error = 0x200;
        // The error code is returned through the first out argument.
        hal.Answers["GetIOError"] = a => { a[0] = error; return null; };
        ExtMeterViewModel meter = Meter(hal, true, 0, 0, 0, 0, 0, 0, 0);
        var colours = new List<Color>();
        meter.colorEvent += (s, e) => colours.Add(e.bgColor);
        // Eighteen updates yield only the three asserted colour events: red, white, white.
        for (int i = 0; i < 12; i++) meter.Update();
        error = 0;
        for (int i = 0; i < 6; i++) meter.Update();
        Assert.Equal(new[] { Color.Red, Color.White, Color.White }, colours);
    }

    [Fact]
    public void ExternalTimerTimesFromTheFirstStartToTheStopInput()
    {
        var hal = new Fake<ISverkerHal>();
        ExtMeterViewModel meter = Meter(hal, true, 0, 0, 0, 0, 0, 0, 0);
        // Inputs 5 and 6 start and stop the timer; a second start while running is ignored.
        hal.Raise("Clocked", new TripEventArgs(1.25, 5));
        hal.Raise("Clocked", new TripEventArgs(2.0, 5));
        hal.Raise("Clocked", new TripEventArgs(3.0, 1));
        hal.Raise("Clocked", new TripEventArgs(3.75, 6));
        meter.Update();
        Assert.Equal("2.500 s", meter.TimeValue);
    }

    [Fact]
    public void ImagesAreFoundUnderTheNamesTheCodeAsksFor()
    {
        Assert.Equal(new Size(2 * 110, 50), ImageContainer.ImageFactory.GetImage("Close_110x50.bmp").Size);
        // A name with a leading dot matches only its own file, not BI-ON-OFF_120x55.bmp.
        Assert.Equal(new Size(2 * 120, 55), ImageContainer.ImageFactory.GetImage(".ON-OFF_120x55.bmp").Size);
        var vam = new BaseVAMConfig();
        // The settings control is built without a form, and its button image is read directly.
        Assert.Equal(new Size(3 * 64, 64), ImageOf(Field<SverkerUtils.hmi.ImageButton>(vam, "imageButton1")).Size);
    }
}
