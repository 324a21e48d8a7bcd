// Stand-in for the flight simulator's interface plug-in, the instruments' host, which is not
// rebuilt here. It creates the five shared-memory map files, sets a field from each standard-input
// line such as RadioData.COM1=11830, listens for UDP on 127.0.0.1 (port 50210, or the first
// argument) and prints every command it receives; a received NAME=whole number whose NAME is a
// RadioData field sets that field, as the simulator would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using MemoryMap;
using Utility;

public static class Program
{
    // each map's view and the MemoryMap data type it holds, by class name
    private static readonly Dictionary<string, KeyValuePair<MemoryMappedViewAccessor, Type>> maps =
        new Dictionary<string, KeyValuePair<MemoryMappedViewAccessor, Type>>();

    public static void Main(string[] args)
    {
        foreach (Type map in new[] { typeof(AcfSystemsData), typeof(EnviroData), typeof(RadioData), typeof(FlightData), typeof(ButtonData) })
        {
            Type fields = map.GetNestedType("Fields");
            int size = Marshal.SizeOf(fields);
            FileStream stream = new FileStream(Path.Combine(Path.GetTempPath(), map.Name),
                FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            if (stream.Length < size)
            {
                stream.SetLength(size);
            }
            MemoryMappedFile file = MemoryMappedFile.CreateFromFile(stream, null, size, MemoryMappedFileAccess.ReadWrite, HandleInheritability.None, false);
            maps[map.Name] = new KeyValuePair<MemoryMappedViewAccessor, Type>(file.CreateViewAccessor(0, size), fields);
        }

        UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : InstrumentSettings.interfacePortNumber));
        new Thread(ReadStandardInput) { IsBackground = true }.Start();
        Console.WriteLine("listening on " + listener.Client.LocalEndPoint);
        while (true)
        {
            IPEndPoint sender = null;
            string command = Encoding.ASCII.GetString(listener.Receive(ref sender));
            Console.WriteLine(command);
            string[] parts = command.Split('=');
            if (parts.Length == 2 && typeof(RadioData.Fields).GetField(parts[0]) != null && int.TryParse(parts[1], out _))
            {
                Set("RadioData", parts[0], parts[1]);
            }
        }
    }

    // lines such as AcfSystemsData.AvionicsPowerOn=1 or ButtonData.ButtonPressed=PushButton_Mode
    private static void ReadStandardInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            int dot = line.IndexOf('.'), equals = line.IndexOf('=');
            try
            {
                Set(line.Substring(0, dot), line.Substring(dot + 1, equals - dot - 1), line.Substring(equals + 1));
            }
            catch (Exception e)
            {
                Console.WriteLine("not set: " + line + " (" + e.Message + ")");
            }
        }
    }

    private static void Set(string map, string field, string value)
    {
        lock (maps)
        {
            MemoryMappedViewAccessor view = maps[map].Key;
            Type fields = maps[map].Value;
            byte[] bytes = new byte[Marshal.SizeOf(fields)];
            view.ReadArray(0, bytes, 0, bytes.Length);
            GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                object data = Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), fields);
                FieldInfo info = fields.GetField(field);
                info.SetValue(data, Convert.ChangeType(value, info.FieldType, CultureInfo.InvariantCulture));
                Marshal.StructureToPtr(data, pinned.AddrOfPinnedObject(), false);
            }
            finally
            {
                pinned.Free();
            }
            view.WriteArray(0, bytes, 0, bytes.Length);
            Console.WriteLine(map + "." + field + " set to " + value);
        }
    }
}
