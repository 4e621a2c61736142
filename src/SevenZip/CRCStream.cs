using System.IO;

namespace SevenZip
{
	/// <summary>
	/// CRC stream wrapper.
	/// </summary>
	internal class CrcStream : Stream
	{
		protected Stream BaseStream;
		protected CRC CRCVal = new CRC();

		public bool IsNeedCheck;

		public CrcStream(Stream stream)
		{
			BaseStream = stream;
			Init();
		}

		public override bool CanRead
		{
			get { return true; }
		}
		public override bool CanSeek
		{
			get { return true; }
		}
		public override bool CanWrite
		{
			get { return true; }
		}
		public override long Length
		{
			get
			{
				return BaseStream.Length;
			}
		}
		public override long Position
		{
			get
			{
				return BaseStream.Position;
			}
			set
			{
				BaseStream.Position = value; 
			}
		}

		public uint GetDigest()
		{
			return CRCVal.GetDigest();
		}
		public override void Flush()
		{
			BaseStream.Flush();
		}
		public override long Seek(long offset, SeekOrigin origin)
		{
			return BaseStream.Seek(offset, origin);
		}
		public override int Read(byte[] buffer, int offset, int count)
		{
			int realSize = BaseStream.Read(buffer, offset, count);
			if (IsNeedCheck)
				CRCVal.Update(buffer, (uint)offset, (uint)realSize);
			return realSize;
		}
		public override void SetLength(long value)
		{
			BaseStream.SetLength(value);
		}
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (count > 0)
			{
				if (IsNeedCheck)
					CRCVal.Update(buffer, (uint)offset, (uint)count);
				BaseStream.Write(buffer, offset, count);
			}
		}
		
		public virtual void Init()
		{
			IsNeedCheck = true;
			CRCVal.Init();
		}
		//NOTE: The net CF still lacks proper support for handling exceptions raised in Stream descendents so it 
		// is better to not override Dispose() under this build configuration.
#if !NETCF_2_0
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
				BaseStream.Close();
		}
#endif
	}
}
