using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons.DisableSelection;
using SuperSverker.hmi.controls.tab;
using SuperSverker.hmi.tools;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// Generator harmonics and connection from the program's start (SuperSverkerStart): the harmonics
/// setup that a generator's button opens in expert mode, and the connection setup of the advanced
/// menu (ConfigUI), with their screens tapped as a user taps them.
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerHarmonicsJobTests
{
    const string KEY = "SOFTWARE\\Sverker900";
    readonly SuperSverkerStart ss;

    public SuperSverkerHarmonicsJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    static T Field<T>(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return (T)f.GetValue(o);
        }
        throw new MissingFieldException(name);
    }

    /// <summary>A touch on the button: pressed and released.</summary>
    static void Press(Control c)
    {
        foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
    }

    /// <summary>Acts on the tabbed setup dialog once it is shown (modal, on this thread).</summary>
    static Timer WhenShown(Action<TabUserControl> act)
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.OfType<GenericToolsForm<TabUserControl>>().FirstOrDefault(f => f.Visible);
            if (form == null)
                return;
            timer.Stop();
            act(form.Child);
        };
        timer.Start();
        return timer;
    }

    static void Confirm(TabUserControl tab)
    {
        Press(Field<Control>(All(tab).OfType<GeneratorSetupCommon>().Single(), "confirmButton1"));
    }

    static byte ExpertMode(byte on)
    {
        var s = new SYSTEM_SETTINGS();
        s.Reg2val(KEY);
        byte was = s.EXPERT_MODE_ON_OFF;
        s.EXPERT_MODE_ON_OFF = on;
        s.Save2Reg(KEY);
        return was;
    }

    /// <summary>Opens the generator's harmonics setup with its button, enters the second
    /// component's order and percentage on its screen and confirms.</summary>
    void SetHarmonic(Generator gen, string order, string percent)
    {
        using (WhenShown(tab =>
        {
            var h = All(tab).OfType<GeneratorSetupHarmonics>().Single();
            Field<TextBox>(h, "textBox_n2").Text = order;
            Field<TextBox>(h, "textBox_third").Text = percent;
            Confirm(tab);
        }))
        {
            Press(Field<Control>(gen, "selector_button"));
            ss.Pump(500);
        }
    }

    static int Board(string name, uint index, uint subindex)
    {
        int value = 0;
        Assert.True(CanOpenManager.Instance.UploadSdo(ref value, name, index, subindex));
        return value;
    }

    [Fact]
    public void HarmonicSetOnItsScreenIsSavedAndSentToTheGenerator()
    {
        Generator gen = All(ss.Form).OfType<Generator>().First(g => g.Visible && g.GEN_NAME_ID == "I1");
        GeneratorBase i1 = gen.generator;
        uint ws = i1.currentWSNumber;
        List<string> before = gen.HarmonicsStringList.ToList();
        byte expert = ExpertMode(1);
        try
        {
            SetHarmonic(gen, "7", "20");

            WorkSheet_Data data = i1.wsList[ws].WsData;
            Assert.Equal(20, data.harmonicsThirdProcentage);
            Assert.Equal(7000, data.freq_multiply2);
            // The worksheet as saved in the registry.
            var saved = new WorkSheet_Data();
            uint key = RegBinaryAccessGeneratorWS.RegCreateKey(KEY + "\\APP\\MAIN\\Devices\\I1");
            Assert.Equal(0, RegBinaryAccessGeneratorWS.RegReadValue(key, ws.ToString(), saved));
            RegBinaryAccessGeneratorWS.RegCloseKey(key);
            Assert.Equal(20, saved.harmonicsThirdProcentage);
            Assert.Equal(7000, saved.freq_multiply2);
            // The generator's dictionary: the component's peak as 20 % of the amplitude's, and its order.
            Assert.Equal((int)Math.Round(data.amp1 * 1.414 * 0.2), Board("I1", 0x2010, ws));
            Assert.Equal(7, Board("I1", 0x2016, ws));
        }
        finally
        {
            SetHarmonic(gen, before[3], before[1]);
            ExpertMode(expert);
        }
        Assert.Equal(before, gen.HarmonicsStringList);
    }

    /// <summary>Taps the advanced menu's choice and answers the setup dialog it opens.</summary>
    void Choose(string name, Action<TabUserControl> answer)
    {
        // The menu button opens the advanced menu in place of the application.
        var navigate = Field<Control>(ss.Form, "button_navigate");
        if (navigate.Enabled)
        {
            Tap(navigate);
            ss.Pump(500);
        }
        var menu = Field<Control>(ss.Form, "advancedMenu");
        using (answer == null ? null : WhenShown(answer))
        {
            Tap(All(menu).Single(c => c.Name == "button" + name));
            ss.Pump(1000);
        }
    }

    static void Tap(Control c)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
    }

    static void Connect<T>(TabUserControl tab) where T : Control
    {
        // The tab of the view that holds the button, then the button.
        TabItemToViewLinker item = tab.Items.Single(i => All(i.View).OfType<T>().Any());
        Press(item.Tab.Content);
        Press(All(item.View).OfType<T>().Single());
        Confirm(tab);
    }

    /// <summary>The current generators connected in parallel on the connection screen: I3 leads
    /// the group (as DeviceDatabase reads it), and each board puts out a third of the current.</summary>
    [Fact]
    public void CurrentGeneratorsConnectedInParallelShareTheCurrent()
    {
        string[] names = { "I1", "I2", "I3" };
        try
        {
            Choose("ConfigUI", Connect<I_parallel_120x55>);
            List<GeneratorBase> active = DeviceDatabase.Instance.GetActiveGenerators();
            foreach (string name in names)
            {
                var setup = new GENERATOR_SETUP();
                setup.Reg2val(name);
                GeneratorModeEnum mode = name == "I3" ? GeneratorModeEnum.PARALLEL_MASTER : GeneratorModeEnum.PARALLEL_SLAVE;
                Assert.Equal(mode, setup.mode);
                Assert.Equal(3, setup.connectedDevices);
                Assert.True(setup.isActive);
                Assert.Equal(mode, active.Single(g => g.NAME == name).MODE);
            }

            // Back in MAIN the table shows the group as its master, whose current the three share.
            Choose("MAIN", null);
            Generator i3 = All(ss.Form).OfType<Generator>().Single(g => g.Visible && g.TYPE == "Current");
            Assert.Equal("I3", i3.GEN_NAME_ID);
            int peak = (int)Math.Round(i3.generator.wsList[1].WsData.amp1 * 1.414 / 3);
            foreach (string name in names)
                Assert.Equal(peak, Board(name, 0x2008, 1));
        }
        finally
        {
            Choose("ConfigUI", Connect<I_normal_120x55>);
            Choose("MAIN", null);
        }
        Assert.Equal(3, All(ss.Form).OfType<Generator>().Count(g => g.Visible && g.TYPE == "Current"));
    }
}
