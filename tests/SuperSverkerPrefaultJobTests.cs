using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// Prefault/fault (PR_F) from the program's start (SuperSverkerStart), chosen in the advanced menu
/// and driven by its buttons.
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerPrefaultJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerPrefaultJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    static void Click(Control c)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
    }

    void Choose(string name)
    {
        var navigate = (Control)MainForm_ApplicationFacadeAccess.F(ss.Form, "button_navigate");
        if (navigate.Enabled) { Click(navigate); ss.Pump(500); }
        var menu = (Control)MainForm_ApplicationFacadeAccess.F(ss.Form, "advancedMenu");
        Click(All(menu).Single(c => c.Name == "button" + name));
        ss.Pump(1500);
    }

    /// <summary>PR_F from the advanced menu: its MTT mode stays refused without the PR_F_MTT
    /// option.</summary>
    [Fact]
    public void MttModeStaysRefusedWithoutTheOption()
    {
        Choose("PR_F");
        try
        {
            var app = All(ss.Form).OfType<Application_PrefaultMenu>().Single();
            var mtt = All(app).OfType<DisableSelectionImageButton>().Single(b => b.Text == "MTT");
            Assert.False(SverkerDLL.License.CheckOption("PR_F_MTT"));
            Assert.Equal(SuperSverker.hmi.controls.buttons.ButtonState.Disabled, mtt.State);
            Release(mtt);
            ss.Pump(1700);
            Assert.IsType<SuperSverker.hmi.applications.GuiStates.PrefaultPrefaultState>(MainForm_ApplicationFacadeAccess.F(app, "currentState"));
        }
        finally
        {
            Choose("MAIN");
        }
    }

    /// <summary>The MTT log of a stored MTT test (prefault and fault state, BO on) with its BO
    /// column: a row a trip, more trips than states.</summary>
    [Fact]
    public void MttLogShowsTheBoOnEveryTrip()
    {
        Recording rec = new Recording();
        rec.Instrument = "PR_F";
        rec.Settings.Mode = "MTT";
        rec.Settings.States[0].BO = State.BO_STATUS.On;
        rec.Settings.States[1].BO = State.BO_STATUS.On;
        Assert.Equal(new[] { "1", "1", "1", "1" }, SuperSverkerOnTimeHoldJobTests.BoOfEachRow(rec, 100, 110, 120, 130));
        Assert.Equal(2, rec.Settings.States.Count);
    }
}

/// <summary>A private field of the program's screens, declared on the type or a base.</summary>
static class MainForm_ApplicationFacadeAccess
{
    public static object F(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return f.GetValue(o);
        }
        throw new MissingFieldException(name);
    }
}
