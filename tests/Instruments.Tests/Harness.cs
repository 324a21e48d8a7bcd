using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MemoryMap;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the instruments as the program joins them: real forms under Xvfb, the map files in the
/// temp folder, UDP on a loopback port and the ini in a data folder of each test's own.
/// </summary>
public abstract class Harness : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "instruments-tests", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

    private readonly UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

    private readonly List<Action> cleanup = new List<Action>();

    protected Harness()
    {
        Directory.CreateDirectory(this.folder);
        ApplicationSettings.dataFilePath = this.folder;
        UdpCommandSender.address = IPAddress.Loopback;
        UdpCommandSender.port = this.Port;
        InstrumentSettings.lockInstrument = false;
        InstrumentSettings.showBezel = true;
        InstrumentSettings.valueReadInterval = 100;
        InstrumentSettings.instrumentLighting = "";
        InstrumentSettings.enableNightMode = false;
        Map(new AcfSystemsData.Fields());
        Map(new EnviroData.Fields());
        Map(new RadioData.Fields());
        Map(new FlightData.Fields());
        Map(new ButtonData.Fields { ButtonPressed = "" });
    }

    protected int Port => ((IPEndPoint)this.listener.Client.LocalEndPoint).Port;

    public void Dispose()
    {
        this.cleanup.ForEach(action => action());
        this.listener.Dispose();
    }

    protected T Show<T>(T form) where T : Form
    {
        this.cleanup.Add(form.Dispose);
        form.Show();
        Pump();
        return form;
    }

    // lets the form's timers tick
    protected static void Pump(int milliseconds = 400)
    {
        for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(10))
        {
            Application.DoEvents();
        }
    }

    protected static IndicatorWidget Widget(Form form) => form.Controls.OfType<IndicatorWidget>().Single();

    protected static T Part<T>(Form form, string name) where T : Element => (T)Widget(form).Instrument.GetObject(name);

    protected static ToolStripItem Item(Form form, string name) => Widget(form).ContextMenuStrip.Items[name];

    // raises a protected WinForms event method, as a click, a key or the wheel would
    protected static void Raise(Control control, string method, EventArgs e)
    {
        control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
    }

    protected static void Click(Form form, int x, int y)
    {
        Raise(Widget(form), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        Raise(Widget(form), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    // the private handler a timer would call
    protected static void Call(Form form, string handler)
    {
        form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
    }

    // Opens a modal dialog; this test's own timer finds it and uses it.
    protected static void Modal(Action open, Action<Form> use)
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (sender, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
            if (dialog != null)
            {
                timer.Stop();
                use(dialog);
            }
        };
        timer.Start();
        open();
        timer.Dispose();
    }

    // the wheel and + resize and save the scale, the reset item sets 1.0, and the lock item stops
    // the wheel and disables the reset item
    protected static void AssertResizing(Form form, string reset, string lockItem, string[] scaleKey, string[] lockKey)
    {
        Raise(Widget(form), "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
        Assert.Equal(202, form.Width);
        Assert.Equal("1.0075", IniFiles.ReadInstrumentIni(scaleKey[0], scaleKey[1]));
        Raise(form, "OnKeyDown", new KeyEventArgs(Keys.Add));
        Assert.Equal(203, Widget(form).Width);
        Item(form, reset).PerformClick();
        Assert.Equal(200, form.Width);

        Item(form, lockItem).PerformClick();
        Assert.False(Item(form, reset).Enabled);
        Assert.Equal("True", IniFiles.ReadInstrumentIni(lockKey[0], lockKey[1]));
        Raise(Widget(form), "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
        Assert.Equal(200, form.Width);
    }

    // the position is saved relative to the screen on deactivate and restored by the next start
    protected static void AssertPositionKept(Func<Form> start, string section, string key)
    {
        Form form = start();
        form.Location = new Point(120, 80);
        Raise(form, "OnDeactivate", EventArgs.Empty);
        Assert.Equal("120", IniFiles.ReadInstrumentIni(section, key));
        Assert.Equal(new Point(120, 80), start().Location);
    }

    // the first click hides the group through an ini override, the second clears the override;
    // the item reads hide in each state
    protected static void AssertOverrideToggles(Form form, string item, string hide, string group, string section, string key)
    {
        Assert.Equal(hide, Item(form, item).Text);
        Item(form, item).PerformClick();
        Assert.False(Part<Group>(form, group).Visible);
        Assert.Equal("False", IniFiles.ReadInstrumentIni(section, key));
        Assert.Equal(hide, Item(form, item).Text);

        Item(form, item).PerformClick();
        Assert.True(Part<Group>(form, group).Visible);
        Assert.Null(IniFiles.ReadInstrumentIni(section, key));
        Assert.Equal(hide, Item(form, item).Text);
    }

    protected static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();

    protected static void Press(Form form, string button) => ((Button)Find(form, button)).PerformClick();

    // writes a map file in the layout of its MemoryMap class
    protected static void Map<T>(T data) where T : struct
    {
        byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
        GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        Marshal.StructureToPtr(data, pinned.AddrOfPinnedObject(), false);
        pinned.Free();
        using (FileStream file = new FileStream(Path.Combine(Path.GetTempPath(), typeof(T).DeclaringType.Name), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
        {
            file.Write(bytes, 0, bytes.Length);
        }
    }

    protected static string Pressed() => Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(Path.GetTempPath(), "ButtonData"))).TrimEnd('\0');

    // the UDP commands received while the forms run for the given time
    protected List<string> Received(int milliseconds = 400)
    {
        Pump(milliseconds);
        List<string> commands = new List<string>();
        while (this.listener.Available > 0)
        {
            IPEndPoint sender = null;
            commands.Add(Encoding.ASCII.GetString(this.listener.Receive(ref sender)));
        }
        return commands;
    }

    // Starts a program as a panel manager does, with the eleven arguments, and types + into it.
    protected void StartInPanel(string program, string press, string expected)
    {
        program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program);
        Process child = Process.Start(new ProcessStartInfo("mono", $"{program} Panel 3 127.0.0.1 {this.Port} 50 False True v3 False {this.folder} True") { UseShellExecute = false });
        this.cleanup.Add(child.Kill);
        Map(new AcfSystemsData.Fields { AvionicsPowerOn = 1 });
        List<string> commands = new List<string>();
        for (int i = 0; i < 40 && !commands.Contains(expected); i++)
        {
            Map(new ButtonData.Fields { ButtonPressed = press });
            commands.AddRange(this.Received(250));
        }
        Assert.Contains(expected, commands);
        Process.Start("xdotool", "mousemove 100 20 key KP_Add").WaitForExit();
        Thread.Sleep(1000);
    }
}
