// Stand-in for the two classes of the Sharpen Java-compatibility library that the Sharpen
// streams in MeltaTor/MeltaTor.cs build on; only what those streams call.
using System;
using System.IO;

namespace Sharpen
{
	/// <summary>
	/// Base of the input streams: holds the .NET stream they read from.
	/// </summary>
	public class InputStream
	{
		protected Stream Wrapped;

		/// <summary>
		/// Bytes readable without blocking; as in Java, 0 unless a subclass knows better.
		/// </summary>
		public virtual int Available()
		{
			return 0;
		}

		public static implicit operator Stream(InputStream s)
		{
			return s.Wrapped;
		}
	}

	/// <summary>
	/// A .NET stream that writes into an OutputStream.
	/// </summary>
	internal class WrappedSystemStream : Stream
	{
		public OutputStream OutputStream { get; private set; }

		public WrappedSystemStream(OutputStream os)
		{
			OutputStream = os;
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		public override void Write(byte[] buffer, int offset, int count)
		{
			OutputStream.Write(buffer, offset, count);
		}

		public override void Flush()
		{
			OutputStream.Flush();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				OutputStream.Close();
			base.Dispose(disposing);
		}

		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
