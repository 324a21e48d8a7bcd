using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace MemoryMap
{
    /// <summary>
    /// One block of simulator data, T, held in a memory-mapped file named after the class that
    /// declares T in the temp folder. A file-backed map is shared between processes, so the
    /// simulator interface writes the same bytes that each instrument reads.
    /// </summary>
    public abstract class SharedMap<T> where T : struct
    {
        public static T data;

        private static readonly int size = Marshal.SizeOf(typeof(T));

        private static MemoryMappedFile file;

        private static MemoryMappedViewAccessor view;

        public static void openOrCreate()
        {
            // Shared for reading and writing, so that the simulator interface can hold it open too.
            FileStream stream = new FileStream(Path.Combine(Path.GetTempPath(), typeof(T).DeclaringType.Name),
                FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            if (stream.Length < size)
            {
                stream.SetLength(size);
            }
            file = MemoryMappedFile.CreateFromFile(stream, null, size, MemoryMappedFileAccess.ReadWrite,
                HandleInheritability.None, false);
        }

        public static void initialize()
        {
            view = file.CreateViewAccessor(0, size);
        }

        public static void read()
        {
            byte[] bytes = new byte[size];
            view.ReadArray(0, bytes, 0, size);
            GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                data = (T)Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                pinned.Free();
            }
        }

        protected static void clear()
        {
            view.WriteArray(0, new byte[size], 0, size);
        }
    }
}
