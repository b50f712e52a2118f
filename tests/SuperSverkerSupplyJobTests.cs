using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;
using SuperSverker.hmi.controls.tab;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Keypad;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// The DC supply output from the program's start (SuperSverkerStart): U4, not a supply on the
/// factory registry, is made one in GENERATOR SETUP (the menu's generator connection setup), then
/// the DC keypad sets and switches the supply, which U4 on the boards' stand-in puts out.
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerSupplyJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerSupplyJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    VDCButton DcButton()
    {
        return All(ss.Form).OfType<VDCButton>().First(b => b.Visible);
    }

    /// <summary>GENERATOR SETUP: the voltage page's U4 supply and AC/DC buttons tapped, confirmed;
    /// then back to MAIN.</summary>
    void SetUpU4AsDcSupply()
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.OfType<GenericToolsForm<TabUserControl>>().FirstOrDefault(f => f.Visible);
            if (form == null)
                return;
            timer.Stop();
            timer.Dispose();
            var page = All(form).OfType<GeneratorSetupConnectionVoltage>().First();
            Release(All(page).OfType<SuperSverker.hmi.controls.buttons.DisableSelection.U4_DC_120x55>().First());
            var acDc = All(page).OfType<SuperSverker.hmi.controls.buttons.DisableSelection.AC_DC_60x55>().First();
            // Selected is DC.
            if (!acDc.Selected)
                Release(acDc);
            Release(All(form).OfType<ConfirmButton>().First());
        };
        timer.Start();
        ss.Menu("ConfigUI");
        ss.Menu("MAIN");
    }

    /// <summary>DC/AC OUTPUT in the menu opens the DC keypad, modal on this thread (the VDC button
    /// opens the same keypad modeless on a thread of its own, a second UI thread that Mono's X11
    /// driver does not bear); the keys given ("ON/OFF" is the supply's power button) are touched
    /// on it, then MAIN is loaded again.</summary>
    void Keypad(params string[] keys)
    {
        int next = 0;
        var timer = new Timer { Interval = 700 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.OfType<GenericToolsForm<KeypadUi>>().FirstOrDefault(f => f.Visible);
            if (form != null && next < keys.Length)
            {
                string key = keys[next++];
                Release(key == "ON/OFF" ? form.Child.VDC_Button : All(form.Child).First(c => c.Text == key));
            }
        };
        timer.Start();
        ss.Menu("DcOutput");
        timer.Stop();
        timer.Dispose();
        Assert.Equal(keys.Length, next);
        ss.Menu("MAIN");
        ss.Pump(500);
    }

    static int Board(uint index, uint subindex)
    {
        int value = -1;
        Assert.True(CanOpenManager.Instance.UploadSdo(ref value, "U4", index, subindex));
        return value;
    }

    const string Device = @"HKEY_LOCAL_MACHINE\SOFTWARE\Sverker900\Devices\U4";
    const string SupplyKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Sverker900\Supply";

    static SUPPLY_SETUP Supply()
    {
        SUPPLY_SETUP supply = new SUPPLY_SETUP();
        supply.Reg2val();
        return supply;
    }

    [Fact]
    public void U4SetUpAsSupplyPutsOutTheVoltageTypedOnTheDcKeypad()
    {
        byte[] deviceSetup = (byte[])Registry.GetValue(Device, "DEVICE_SETUP", null);
        var supplyValues = new[] { "ON_OFF", "VOLTAGE", "IS_DC_SUPPLY" }.ToDictionary(n => n, n => Registry.GetValue(SupplyKey, n, null));
        // U4 is a phase: the DC output is refused.
        Assert.Equal(4u, ss.Controller.GetDeviceStatus("U4"));
        Assert.False(DcButton().Enabled);
        try
        {
            SetUpU4AsDcSupply();
            Assert.Equal(0u, ss.Controller.GetDeviceStatus("U4"));
            Assert.True(DcButton().Enabled);
            Assert.Equal(1, Board(0x6640, 0));

            Keypad("1", "2", "ON/OFF", "Ok");
            Assert.True(Supply().OnOff);
            Assert.Equal(12000u, Supply().Voltage);
            Assert.Equal("12 VDC", DcButton().Text);
            // U4 runs worksheet 1 on its own with the DC setpoint in mV, and measures it.
            Assert.Equal(12000, Board(0x2000, 1));
            Assert.Equal((int)GeneratorControlModes.GenMode_Standalone, Board(0x2101, 0));
            Assert.Equal(1, Board(0x2100, 0));
            Assert.Equal(12000, Board(0x2200, 0));

            Keypad("ON/OFF", "Cancel");
            Assert.False(Supply().OnOff);
            Assert.Equal("0 VDC", DcButton().Text);
            Assert.Equal((int)GeneratorControlModes.GenMode_Inactive, Board(0x2101, 0));
            Assert.Equal(0, Board(0x2200, 0));
        }
        finally
        {
            if (Supply().OnOff)
                Keypad("ON/OFF", "Cancel");
            // U4 back as it was, in the registry, the device database and on its board, as the
            // program's start sets it; MAIN reloaded so that its DC button follows.
            Registry.SetValue(Device, "DEVICE_SETUP", deviceSetup, RegistryValueKind.Binary);
            foreach (var value in supplyValues)
                Registry.SetValue(SupplyKey, value.Key, value.Value, RegistryValueKind.DWord);
            GeneratorBase u4 = DeviceDatabase.Instance.GetGenerator("U4");
            u4.getGeneratorSetup();
            CanOpenManager.Instance.SetSupplyMode("U4", u4.IS_SUPPLY, !u4.IS_AC);
            ss.Menu("MAIN");
        }
        Assert.Equal(4u, ss.Controller.GetDeviceStatus("U4"));
        Assert.False(DcButton().Enabled);
    }
}
