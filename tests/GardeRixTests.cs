using System.Windows.Forms;
using GardeRix.logic;
using Xunit;

public class GardeRixTests
{
    [Fact]
    public void FastKnobTurnsAccelerateAndADirectionChangeResets()
    {
        KnobConv knob = new KnobConv();
        int tick = 1000;
        Assert.Equal(1, knob.Value(Keys.Right, tick));
        // The first click of a direction and the one after it restart the count.
        for (int i = 0; i < 5; i++) Assert.Equal(1, knob.Value((Keys)146, tick += 30));
        // The fifth fast gap of 30 ms: 1000 / 150 + 1 steps.
        Assert.Equal(7, knob.Value(Keys.Down, tick += 30));
        Assert.Equal(-1, knob.Value(Keys.Left, tick += 30));
        Assert.Equal(0, knob.Value(Keys.A, tick += 30));
        // A slow click after fast ones counts one step.
        Assert.Equal(-1, knob.Value(Keys.Up, tick += 30));
        Assert.Equal(-1, knob.Value(Keys.Up, tick += 500));
    }
}
