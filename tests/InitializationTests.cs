/*
 * Runs Initialization's start-up check against the Devices keys written to the registry, with the
 * class itself acting as the Session's view. Session reports through NotifySystemInitDone, which
 * stores the arguments and sets a ManualResetEvent that Check waits on. Dispose removes the extra
 * DC key and clears SystemDictionary's cached instance, so the next test reads the registry anew.
 */
using System;
using System.Reflection;
using System.Threading;
using Initialization;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// Initialization's start-up check as Program runs it: a Session reports the lamp test and the
/// CAN scan of the registry's Devices (the boards of stubs/boards/Boards.txt) to its view.
/// </summary>
public class InitializationTests : IDisposable, IViewFacade
{
    const string Devices = @"SOFTWARE\Sverker900\Devices\";
    CustomEventArgs result;
    readonly ManualResetEvent done = new ManualResetEvent(false);

    public InitializationTests()
    {
        // The assembly-qualified type name is set for this test only; Dispose clears it again.
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
        string[] names = { "I1", "I2", "I3", "U1", "U2", "U3", "U4", "IO" };
        int[] types = { 2, 2, 2, 1, 1, 1, 1, 3 };
        int[] instances = { 1, 2, 3, 4, 5, 6, 7, 9 };
        // Names, types and instances are matched by index: IO is type 3 at instance 9, and the U
        // boards are type 1 at instances 4 to 7.
        for (int i = 0; i < names.Length; i++)
            AddDevice(names[i], types[i], instances[i]);
    }

    static void AddDevice(string name, int type, int instance)
    {
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Devices + name))
        {
            k.SetValue("ID", name);
            k.SetValue("INSTANCE", instance);
            k.SetValue("TYPE", type);
            k.SetValue("AVAILABLE", 1);
        }
    }

    public void Dispose()
    {
        // The false argument lets the delete pass silently when the test did not add DC.
        Registry.LocalMachine.DeleteSubKeyTree(Devices + "DC", false);
        // The dictionary is read from the registry once per process; the next test reads it anew.
        typeof(SuperSverker.logic.CANOpen.SystemDictionary).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Environment.SetEnvironmentVariable("CAN_BUS", null);
    }

    public void RegisterListener(ISession listener) { }

    /// <summary>
    /// The result is stored before the event is set, so Check reads it only after the Session has
    /// reported.
    /// </summary>
    public void NotifySystemInitDone(CustomEventArgs args)
    {
        result = args;
        done.Set();
    }

    CustomEventArgs Check()
    {
        new Session(this);
        // Waits at most 120000 ms, two minutes, for the report.
        Assert.True(done.WaitOne(120000));
        Assert.True(result.IO_INTERFACE);
        return result;
    }

    [Fact]
    public void AllListedBoardsAnswerTheScan()
    {
        CustomEventArgs args = Check();
        Assert.True(args.CAN_NETWORK);
        Assert.Equal(0u, args.CAN_STATUS);
        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Devices + "IO"))
            Assert.Equal(1, k.GetValue("AVAILABLE"));
    }

    [Fact]
    public void AMissingBoardIsReportedAndDisabled()
    {
        // An extra type 1 device at instance 8 is expected to be missing from the scan.
        AddDevice("DC", 1, 8);
        CustomEventArgs args = Check();
        Assert.False(args.CAN_NETWORK);
        Assert.Equal((uint)CANStatus.BOARD_UNAVAILABLE, args.CAN_STATUS);
        // The report must name DC as the only unavailable board.
        Assert.Equal(new[] { "DC" }, args.BOARD_UNAVAILABLE);
        Assert.Equal(8, ((System.Collections.ICollection)args.ActionValue).Count);
        // The check is expected to write AVAILABLE back as 0 for the missing board.
        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Devices + "DC"))
            Assert.Equal(0, k.GetValue("AVAILABLE"));
    }
}
