using System;
using System.Runtime.InteropServices;

namespace EnkyLC
{
	/// <summary>
	/// Gives the length of an EnkyLCBlock member in bytes.
	/// </summary>
	[AttributeUsage( AttributeTargets.Field )]
	public sealed class BlockInformationAttribute : Attribute
	{
		public Int32 Size { get; private set; }

		public BlockInformationAttribute( Int32 size )
		{
			Size = size;
		}
	}

	/// <summary>
	/// The native handle of an opened dongle; the device fills it in, and Empty is no handle.
	/// </summary>
	[StructLayout( LayoutKind.Sequential )]
	internal struct EnkyLCHandle
	{
#pragma warning disable 0649
		private Int32 _Value;
#pragma warning restore 0649

		public static readonly EnkyLCHandle Empty = new EnkyLCHandle();

		public static Boolean operator ==( EnkyLCHandle left, EnkyLCHandle right )
		{
			return left._Value == right._Value;
		}

		public static Boolean operator !=( EnkyLCHandle left, EnkyLCHandle right )
		{
			return left._Value != right._Value;
		}

		public override Boolean Equals( Object obj )
		{
			return obj is EnkyLCHandle && this == (EnkyLCHandle)obj;
		}

		public override Int32 GetHashCode()
		{
			return _Value;
		}
	}

	/// <summary>
	/// What the device tells of itself: its vendor key and its serial number.
	/// </summary>
	[StructLayout( LayoutKind.Sequential )]
	public struct EnkyLCHardwareInfo
	{
		public UInt32 VendorKey;
		public UInt32 SerialNumber;
	}
}
