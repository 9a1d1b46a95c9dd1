/*
 * Binds each native entry point of the EnkyLC_API library to a static method that hands back the
 * call's EnkyLCReturnCode unchanged, without checking it. Open fills in the EnkyLCHandle that
 * every other call then takes, until Close ends it. Each overload that takes its input as a String
 * turns the text into ASCII bytes through GetBytes and forwards to the Byte[] import of the same
 * name. Update works out the buffer's length itself, and GetBlockSizeFor works from enum metadata
 * without the device.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace EnkyLC
{
	/// <summary>
	/// The P/Invoke layer over the dongle's native library. Every call gives back the device's
	/// return code; a String goes to the device as its bytes.
	/// </summary>
	internal static class EnkyLCAPI
	{
		/// <summary>
		/// Named without a file extension; the runtime's library search adds the platform's own,
		/// such as .dll on Windows.
		/// </summary>
		private const String _Library = "EnkyLC_API";

		/// <summary>
		/// Marshalled as its Int32 value, so these numbers are what the native side receives:
		/// renumbering a member changes which password the device acts on.
		/// </summary>
		public enum PasswordType
		{
			Administrator = 0,
			GenericUser = 1
		}

		/// <summary>
		/// Marshalled as its Int32 value like PasswordType, so 0 selects the remote update key and
		/// 1 the authentication key on the native side.
		/// </summary>
		public enum KeyType
		{
			RemoteUpdate = 0,
			Authentication = 1
		}

		/// <summary>
		/// vendorKey and index pick the dongle, and on Success the native side writes the handle
		/// into the out parameter. The tests show that a vendor key no attached dongle has, or an
		/// index past the last one, both end as FindDeviceFailed.
		/// </summary>
		[DllImport( _Library, EntryPoint = "EnkyLC_Open" )]
		public static extern EnkyLCReturnCode Open( UInt32 vendorKey, Int32 index, out EnkyLCHandle handle );

		[DllImport( _Library, EntryPoint = "EnkyLC_Close" )]
		public static extern EnkyLCReturnCode Close( EnkyLCHandle handle );

		[DllImport( _Library, EntryPoint = "EnkyLC_Password" )]
		public static extern EnkyLCReturnCode Password( EnkyLCHandle handle, PasswordType type, Byte[] password );

		public static EnkyLCReturnCode Password( EnkyLCHandle handle, PasswordType type, String password )
		{
			return Password( handle, type, GetBytes( password ) );
		}

		[DllImport( _Library, EntryPoint = "EnkyLC_SetPassword" )]
		public static extern EnkyLCReturnCode SetPassword( EnkyLCHandle handle, PasswordType type, Byte[] password, EnkyLCRetryCount retries );

		public static EnkyLCReturnCode SetPassword( EnkyLCHandle handle, PasswordType type, String password, EnkyLCRetryCount retries )
		{
			return SetPassword( handle, type, GetBytes( password ), retries );
		}

		[DllImport( _Library, EntryPoint = "EnkyLC_ChangePassword" )]
		public static extern EnkyLCReturnCode ChangePassword( EnkyLCHandle handle, PasswordType type, Byte[] oldPassword, Byte[] newPassword );

		public static EnkyLCReturnCode ChangePassword( EnkyLCHandle handle, PasswordType type, String oldPassword, String newPassword )
		{
			return ChangePassword( handle, type, GetBytes( oldPassword ), GetBytes( newPassword ) );
		}

		/// <summary>
		/// The size comes from the block's BlockInformation attribute; a value that is no block
		/// has none and gives 0, and the device then answers InvalidBlockNumber.
		/// </summary>
		public static Int32 GetBlockSizeFor( EnkyLCBlock block )
		{
			// ToString gives the member's name, such as "Block2", which GetField finds as the
			// enum's static field. An undefined value such as (EnkyLCBlock)4 gives "4", no field
			// matches, and field stays null.
			FieldInfo field = typeof( EnkyLCBlock ).GetField( block.ToString() );
			// A defined member that lacks the attribute also ends at null here, so it too gives
			// size 0.
			BlockInformationAttribute information = field == null ? null : (BlockInformationAttribute)Attribute.GetCustomAttribute( field, typeof( BlockInformationAttribute ) );
			return information == null ? 0 : information.Size;
		}

		[DllImport( _Library, EntryPoint = "EnkyLC_Read" )]
		public static extern EnkyLCReturnCode Read( EnkyLCHandle handle, EnkyLCBlock block, [In, Out] Byte[] buffer );

		[DllImport( _Library, EntryPoint = "EnkyLC_Write" )]
		public static extern EnkyLCReturnCode Write( EnkyLCHandle handle, EnkyLCBlock block, Byte[] buffer );

		[DllImport( _Library, EntryPoint = "EnkyLC_Encrypt" )]
		public static extern EnkyLCReturnCode Encrypt( EnkyLCHandle handle, Byte[] plainText, [In, Out] Byte[] cypherText );

		public static EnkyLCReturnCode Encrypt( EnkyLCHandle handle, String plainText, Byte[] cypherText )
		{
			return Encrypt( handle, GetBytes( plainText ), cypherText );
		}

		[DllImport( _Library, EntryPoint = "EnkyLC_Decrypt" )]
		public static extern EnkyLCReturnCode Decrypt( EnkyLCHandle handle, Byte[] cypherText, [In, Out] Byte[] plainText );

		/// <summary>
		/// The plaintext is left in the given String instance itself, one character a byte.
		/// </summary>
		public static unsafe EnkyLCReturnCode Decrypt( EnkyLCHandle handle, Byte[] cypherText, String plainText )
		{
			Byte[] buffer = new Byte[ plainText.Length ];
			EnkyLCReturnCode returnCode = Decrypt( handle, cypherText, buffer );
			fixed( Char* characters = plainText )
			{
				for( Int32 i = 0; i < buffer.Length; i++ )
				{
					characters[ i ] = (Char)buffer[ i ];
				}
			}
			return returnCode;
		}

		[DllImport( _Library, EntryPoint = "EnkyLC_GetHardwareInfo" )]
		public static extern EnkyLCReturnCode GetHardwareInfo( EnkyLCHandle handle, out EnkyLCHardwareInfo hardwareInfo );

		[DllImport( _Library, EntryPoint = "EnkyLC_SetKey" )]
		public static extern EnkyLCReturnCode SetKey( EnkyLCHandle handle, KeyType type, Byte[] key );

		public static EnkyLCReturnCode SetKey( EnkyLCHandle handle, KeyType type, String key )
		{
			return SetKey( handle, type, GetBytes( key ) );
		}

		[DllImport( _Library, EntryPoint = "EnkyLC_Update" )]
		private static extern EnkyLCReturnCode Update( EnkyLCHandle handle, Byte[] buffer, Int32 length );

		/// <summary>
		/// A null buffer throws NullReferenceException at buffer.Length before any native call.
		/// </summary>
		public static EnkyLCReturnCode Update( EnkyLCHandle handle, Byte[] buffer )
		{
			return Update( handle, buffer, buffer.Length );
		}

		/// <summary>
		/// Encoding.ASCII turns each character above 127 into '?', so passwords that differ only in
		/// such characters give the same bytes; a null text throws ArgumentNullException.
		/// </summary>
		private static Byte[] GetBytes( String text )
		{
			return Encoding.ASCII.GetBytes( text );
		}
	}
}
