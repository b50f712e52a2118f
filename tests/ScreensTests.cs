/*
 * Builds each screen directly and drives it through its protected input handlers by reflection,
 * then reads the resulting state from the controls that All collects. Press raises mouse-down then
 * mouse-up at 5,5; Tap raises a button's click only while it is enabled, as a real tap would. Only
 * the error display is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker;
using SuperSverker.hmi;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.tab;
using SuperSverker.hmi.tools;
using SuperSverker.logic;
using Xunit;
using static SuperSverkerStart;

// The screens of SuperSverker's main window, built as MainForm_ApplicationFacade opens them, on
// the boards' stand-in and the registry SverkerDLLFixture lays out (a BASIC instrument with no
// licence file, U1 to U3 in series): the advanced menu, the binary input configuration and the
// generator connection setup, seen in their first state.
[Collection("SverkerDLL")]
public class ScreensTests
{

    // The screens are not shown: another test's window on its own thread can hold the X display.
    static void Press(Control button)
    {
        // Both handlers run, in this order, so a control acting on either half of a press sees a
        // full one.
        foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }
    }

    static void Tap(Button button)
    {
        // OnClick raised directly fires Click even when the button is disabled, so this check
        // keeps a tap on a disabled button from doing anything.
        if (button.Enabled)
        {
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }
    }

    [Fact]
    public void AdvancedMenuOffersOnlyWhatTheLicenceAllowsSoImpedanceStaysRefused()
    {
        using (var menu = new Application_AdvancedMenu(null))
        {
            string choice = null;
            // Records the name the menu passes for a chosen entry, to see which taps reach the
            // action.
            menu.AdvancedMenuAction = name => choice = name;

            // Buttons are found by name: "button" plus the entry.
            Func<string, Button> button = name => (Button)menu.Controls["button" + name];
            Assert.False(menu.Licenced);
            Assert.True(button("MAIN").Enabled && button("PR_F").Enabled);
            foreach (string refused in new[] { "IMPE", "RAMP", "SEQR", "CT_M" })
            {
                Assert.False(button(refused).Enabled);
            }

            // IMPE is disabled, so Tap does nothing and choice stays null; ConfigUI is enabled and
            // reports its name.
            Tap(button("IMPE"));
            Assert.Null(choice);
            Tap(button("ConfigUI"));
            Assert.Equal("ConfigUI", choice);
        }
    }

    [Fact]
    public void BiConfigurationShowsTheChosenInputAndConfirmsWithOk()
    {
        var wrapper = new BiSetupWrapper(@"APP\MAIN\BiSettings");
        using (var form = new GenericToolsForm<BiConfigNew>(new BiConfigNew(new BiConfigLogic(wrapper, BinaryInputType.BinaryInput1, true, false, 0))))
        {
            // One selection button per binary input, in input order.
            var inputs = All(form).OfType<BiSelectionImageButton>().ToList();
            Assert.Equal(new[] { BinaryInputType.BinaryInput1, BinaryInputType.BinaryInput2, BinaryInputType.BinaryInput3, BinaryInputType.BinaryInput4 }, inputs.Select(b => b.Type).ToArray());
            Assert.Equal(new[] { true, false, false, false }, inputs.Select(b => b.Selected).ToArray());
            // Only input 1 has a voltage level, the second settings button.
            Assert.Equal(5, All(form).OfType<UppDownDisableImageButton>().Count());
            // Counts exact Button instances only, not subclasses such as the image buttons.
            Assert.Equal(2, All(form).Count(c => c.GetType() == typeof(Button)));

            // inputs[2] is input 3; pressing it moves the selection there.
            Press(inputs[2]);
            Assert.Equal(new[] { false, false, true, false }, inputs.Select(b => b.Selected).ToArray());
            Assert.Equal(5, All(form).OfType<UppDownDisableImageButton>().Count());
            Assert.Equal(1, All(form).Count(c => c.GetType() == typeof(Button)));

            Press(All(form).OfType<ConfirmationImageButton>().Single());
            // The confirmation button closes the dialog with OK.
            Assert.Equal(DialogResult.OK, form.DialogResult);
        }
    }

    [Fact]
    public void DebounceKeypadCancelKeepsTheValue()
    {
        // As BiConfigPanel's debounce button sets the keypad up; it takes Value whatever the result.
        using (var keypad = new Form_NumericalKeypad { Resolution = 1, Precision = 1, Value = 10 })
        {
            bool changed = false;
            keypad.ValueChanged += delegate { changed = true; };
            // After these presses the keypad must still hold 10 and must not have raised
            // ValueChanged.
            foreach (string name in new[] { "button2", "button5", "button14" })
            {
                Press(keypad.Controls[name]);
            }
            Assert.Equal(10, keypad.Value);
            Assert.False(changed);
        }
    }

    [Fact]
    public void GeneratorConnectionSetupShowsHowTheGeneratorsAreConnected()
    {
        var voltage = new GeneratorSetupConnectionVoltage();
        var current = new GeneratorSetupConnectionCurrent();
        var tabs = new List<TabItemToViewLinker>
        {
            new TabItemToViewLinker(new TabImageButton("U_110x110.bmp"), voltage, true),
            new TabItemToViewLinker(new TabImageButton("I_110x110.bmp"), current, true)
        };
        using (var form = new GenericToolsForm<TabUserControl>(new TabUserControl(tabs, new GeneratorSetupCommon("", "", false)), ScreenPositions.CenterOfScreen))
        {
            // Buttons of both tabs together; Single below needs each button type exactly once.
            var buttons = All(voltage).Concat(All(current)).OfType<DisableSelectionImageButton>().ToList();
            Func<string, bool> selected = name => buttons.Single(b => b.GetType().Name == name).Selected;
            // The selections match the fixture's wiring: voltages in series, currents normal.
            Assert.True(selected("U_series_120x55") && !selected("U_normal_120x55") && !selected("U_parallel_120x55"));
            Assert.True(selected("I_normal_120x55") && !selected("I_series_120x55") && !selected("I_parallel_120x55"));
        }
    }

    [Fact]
    public void GeneratorErrorDisplayScrollsMessagesThatOverflowWithTheKnob()
    {
        var messages = Enumerable.Range(1, 20).Select(i => "Message " + i).ToList();
        // 20 messages, more than the display shows at once, so the text panel can scroll.
        using (var form = new GeneratorErrorWarningDisplay(4, messages, null))
        {
            // The only screen here that is shown, so its panel is laid out before its scroll
            // position is read.
            form.Show();
            Assert.Equal(0, form.panelText.AutoScrollPosition.Y);
            // The knob's turn reaches the dialog as a key, which the form previews.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { new KeyEventArgs(Keys.Down) });
            // AutoScrollPosition is the negated offset, so one Down moves the text 20 pixels.
            Assert.Equal(-20, form.panelText.AutoScrollPosition.Y);
        }
    }
}
