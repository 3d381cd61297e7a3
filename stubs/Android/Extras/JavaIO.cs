// Stand-in for Mono.Android's Java.IO and Java.Nio.Channels: files and file channels over System.IO.
using System;
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private static readonly Random sRandom = new Random();

        public File(string pathname)
        {
            // Java throws NullPointerException here instead.
            Path = pathname ?? throw new ArgumentNullException(nameof(pathname));
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child))
        {
        }

        public static string Separator => "/";

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        /// <summary>
        /// Creates a new empty file named prefix + random number + suffix in the directory.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            Directory.CreateDirectory(directory.Path);
            while (true)
            {
                // Java throws IllegalArgumentException when prefix has fewer than three
                // characters; this stub makes no such check.
                var path = System.IO.Path.Combine(directory.Path, prefix + sRandom.NextInt64(long.MaxValue) + (suffix ?? ".tmp"));
                try
                {
                    new FileStream(path, FileMode.CreateNew).Dispose();
                    return new File(path);
                }
                catch (IOException) when (System.IO.File.Exists(path))
                {
                }
            }
        }
    }

    public class IOException : Java.Lang.Exception
    {
    }

    public class FileInputStream : Java.Lang.Object
    {
        public FileInputStream(File file)
        {
            Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.Path, FileMode.Open, FileAccess.Read));
        }

        public Java.Nio.Channels.FileChannel Channel { get; }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        public FileOutputStream(File file)
        {
            Channel = new Java.Nio.Channels.FileChannel(new FileStream(file.Path, FileMode.Create, FileAccess.Write));
        }

        public Java.Nio.Channels.FileChannel Channel { get; }
    }
}

namespace Java.Nio.Channels
{
    public interface IReadableByteChannel
    {
    }

    public class FileChannel : Java.Lang.Object, IReadableByteChannel
    {
        private readonly Stream mStream;

        internal FileChannel(Stream stream)
        {
            mStream = stream;
        }

        public long Size()
        {
            return mStream.Length;
        }

        /// <summary>
        /// Copies up to count bytes from the source channel's position into this file at position.
        /// </summary>
        public long TransferFrom(IReadableByteChannel src, long position, long count)
        {
            var source = ((FileChannel)src).mStream;
            // Unlike Java's transferFrom, which leaves this channel's position unchanged, this
            // moves the file's position to position plus the number of bytes written.
            mStream.Position = position;
            var buffer = new byte[81920];
            long done = 0;
            int read;
            while (done < count && (read = source.Read(buffer, 0, (int)Math.Min(buffer.Length, count - done))) > 0)
            {
                mStream.Write(buffer, 0, read);
                done += read;
            }
            return done;
        }

        public void Close()
        {
            mStream.Dispose();
        }
    }
}
