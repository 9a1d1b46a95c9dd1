/*
 * Wraps one opened dongle handle in a disposable object: the constructor opens a device using the
 * static VendorKey and an index, and each instance method passes that handle to the matching
 * EnkyLCAPI call. Every instance method first refuses to run after disposal. It then checks
 * argument lengths against the public constants and turns any non-success EnkyLCReturnCode into an
 * exception through EnkyLCException.ThrowOnError. The two login methods record which role last
 * logged in successfully in IsAdministrator and IsGenericUser. Disposal, whether explicit or
 * through the finalizer, closes the handle and marks the object disposed.
 */
using System;
using System.Text;

namespace EnkyLC
{
	/// <summary>
	/// Use it in a using block so the handle is closed at a known point; otherwise only the
	/// finalizer closes it, and it drops any error from Close.
	/// </summary>
	public class EnkyLCDongle : IDisposable
	{
		/// <summary>
		/// Exact length required of every password: characters for the String overloads, elements
		/// for the Byte[] overloads. The check is equality, so both 7 and 9 throw
		/// ArgumentException.
		/// </summary>
		public const Int32 PasswordLength = 8;
		/// <summary>
		/// Exact length of plaintext and ciphertext in every Encrypt and Decrypt overload, so each
		/// call handles one 16-unit block and longer data has to be split before calling.
		/// </summary>
		public const Int32 EncryptDecryptLength = 16;
		/// <summary>
		/// Exact length required by SetRemoteUpdateKey and SetAuthenticationKey for their key
		/// argument.
		/// </summary>
		public const Int32 KeyLength = 20;
		/// <summary>
		/// Shared message for the InvalidOperationException that every instance method throws once
		/// IsDisposed is true.
		/// </summary>
		private const String _DisposedErrorMessage = "Dongle is disposed!";

		/// <summary>
		/// Runs when Dispose was never called or threw before GC.SuppressFinalize; passing false
		/// makes Dispose(bool) ignore a failed close instead of throwing on the finalizer thread.
		/// </summary>
		~EnkyLCDongle()
		{
			Dispose(false);
		}

		/// <summary>
		/// Set only at the end of Dispose(bool), after any close has succeeded or been ignored;
		/// from then on every instance method throws.
		/// </summary>
		public Boolean IsDisposed { get; private set; }

		public void Dispose()
		{
			// Dispose(true) runs before SuppressFinalize, so if closing throws, finalization stays
			// registered and the finalizer later tries the close again.
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Both the finalizer and Dispose close the handle. If Close reports an error, Dispose
		/// throws and leaves IsDisposed false and the handle set, so a later Dispose tries to close
		/// it again; the finalizer, which must not throw, ignores the error.
		/// </summary>
		protected virtual void Dispose( Boolean disposing )
		{
			// A second call after a successful disposal returns here without calling the API.
			if( IsDisposed )
			{
				return;
			}

			// Empty means there is nothing to close, which is also the case if the constructor's
			// Open left the handle Empty.
			if( _Handle != EnkyLCHandle.Empty )
			{
				EnkyLCReturnCode closeResult = EnkyLCAPI.Close( _Handle );
				// disposing is true only on the path from Dispose(); on the finalizer path the
				// close result is discarded.
				if( disposing )
				{
					EnkyLCException.ThrowOnError( closeResult );
				}
				// The handle is cleared right after a successful close (in the finalizer after any
				// close), so a repeated Dispose cannot close it twice.
				_Handle = EnkyLCHandle.Empty;
			}

			IsDisposed = true;
		}

		/// <summary>
		/// Both flags are false after construction. A successful AdministratorPassword sets this
		/// one and clears IsGenericUser, and GenericUserPassword does the reverse. A failed attempt
		/// leaves both unchanged because ThrowOnError throws before the assignments.
		/// </summary>
		public Boolean IsAdministrator { get; private set; }
		public Boolean IsGenericUser { get; private set; }

		/// <summary>
		/// Public, static and writable, but read only in the constructor, so changing it affects
		/// dongles opened afterwards and not ones already open.
		/// </summary>
		public static UInt32 VendorKey = 0x44454D4F;
		/// <summary>
		/// Starts Empty, is filled through the out argument of Open, and is reset to Empty by
		/// Dispose(bool) after closing.
		/// </summary>
		private EnkyLCHandle _Handle = EnkyLCHandle.Empty;

		/// <summary>
		/// index is passed unchanged to EnkyLCAPI.Open along with the current VendorKey.
		/// </summary>
		public EnkyLCDongle( Int32 index = 0 )
		{
			// If Open fails, ThrowOnError throws out of the constructor; the runtime still
			// finalizes the object, and the finalizer closes _Handle only if Open left it
			// non-Empty.
			EnkyLCException.ThrowOnError( EnkyLCAPI.Open( VendorKey, index, out _Handle ) );
			IsAdministrator = IsGenericUser = false;
		}

		/// <summary>
		/// Logs in as administrator. This overload compares String.Length, so an 8-character string
		/// passes and "abcdefg" throws ArgumentException. A null password throws
		/// NullReferenceException at the Length check, before any API call.
		/// </summary>
		public void AdministratorPassword( String password )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Password( _Handle, EnkyLCAPI.PasswordType.Administrator, password ) );
			IsAdministrator = true;
			IsGenericUser = false;
		}

		/// <summary>
		/// Byte[] form of the same login: exactly 8 elements are required, and on success the role
		/// flags change as in the String overload.
		/// </summary>
		public void AdministratorPassword( Byte[] password )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Password( _Handle, EnkyLCAPI.PasswordType.Administrator, password ) );
			IsAdministrator = true;
			IsGenericUser = false;
		}

		/// <summary>
		/// Logs in as generic user; on success it clears IsAdministrator, so after any successful
		/// login at most one of the two flags is true.
		/// </summary>
		public void GenericUserPassword( String password )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Password( _Handle, EnkyLCAPI.PasswordType.GenericUser, password ) );
			IsAdministrator = false;
			IsGenericUser = true;
		}

		public void GenericUserPassword( Byte[] password )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Password( _Handle, EnkyLCAPI.PasswordType.GenericUser, password ) );
			IsAdministrator = false;
			IsGenericUser = true;
		}

		/// <summary>
		/// Static, so buffers can be sized without an open dongle; it uses no handle and does no
		/// disposal check.
		/// </summary>
		public static Int32 GetBlockSizeFor( EnkyLCBlock block )
		{
			return EnkyLCAPI.GetBlockSizeFor( block );
		}

		/// <summary>
		/// Fills a caller's buffer, and the length check is only a lower bound. If GetBlockSizeFor
		/// returns 384 for Block3, a 512-byte buffer passes and a 300-byte one throws.
		/// </summary>
		public void Read( EnkyLCBlock block, Byte[] buffer )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			Int32 size = GetBlockSizeFor( block );
			if( buffer.Length < size )
			{
				throw new ArgumentException( String.Format( "Buffer must have at least a size of {0} for block {1}!", size, (Int32)block ), "buffer" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Read( _Handle, block, buffer ) );
		}

		/// <summary>
		/// Allocates exactly the block size, so the returned array's Length equals
		/// GetBlockSizeFor(block).
		/// </summary>
		public Byte[] Read( EnkyLCBlock block )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			Int32 size = GetBlockSizeFor( block );

			Byte[] buffer = new Byte[ size ];
			EnkyLCException.ThrowOnError( EnkyLCAPI.Read( _Handle, block, buffer ) );
			return buffer;
		}

		/// <summary>
		/// Same lower-bound rule as Read; a longer buffer is passed to EnkyLCAPI.Write whole.
		/// </summary>
		public void Write( EnkyLCBlock block, Byte[] buffer )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			Int32 size = GetBlockSizeFor( block );
			if( buffer.Length < size )
			{
				throw new ArgumentException( String.Format( "Buffer must have at least a size of {0} for block {1}!", size, (Int32)block ), "buffer" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Write( _Handle, block, buffer ) );
		}

		/// <summary>
		/// Both arguments must be exactly 16 long; plainText is checked first, so when both are
		/// wrong the exception names plainText.
		/// </summary>
		public void Encrypt( String plainText, Byte[] cypherText )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( plainText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "plainText must have a length of {0}!", EncryptDecryptLength ), "plainText" );
			}

			if( cypherText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "cypherText must have a length of {0}!", EncryptDecryptLength ), "cypherText" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Encrypt( _Handle, plainText, cypherText ) );
		}

		public void Encrypt( Byte[] plainText, Byte[] cypherText )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( plainText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "plainText must have a length of {0}!", EncryptDecryptLength ), "plainText" );
			}

			if( cypherText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "cypherText must have a length of {0}!", EncryptDecryptLength ), "cypherText" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Encrypt( _Handle, plainText, cypherText ) );
		}

		/// <summary>
		/// Sizes the output from plainText.Length, which is 16 once the check has passed.
		/// </summary>
		public Byte[] Encrypt( String plainText )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( plainText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "plainText must have a length of {0}!", EncryptDecryptLength ), "plainText" );
			}

			Byte[] cypherText = new Byte[plainText.Length];
			EnkyLCException.ThrowOnError( EnkyLCAPI.Encrypt( _Handle, plainText, cypherText ) );
			return cypherText;
		}

		public Byte[] Encrypt( Byte[] plainText )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( plainText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "plainText must have a length of {0}!", EncryptDecryptLength ), "plainText" );
			}

			Byte[] cypherText = new Byte[plainText.Length];
			EnkyLCException.ThrowOnError( EnkyLCAPI.Encrypt( _Handle, plainText, cypherText ) );
			return cypherText;
		}

		/// <summary>
		/// Takes ciphertext first and output second, the reverse of Encrypt(plainText, cypherText);
		/// validation still checks plainText before cypherText.
		/// </summary>
		public void Decrypt( Byte[] cypherText, Byte[] plainText )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( plainText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "plainText must have a length of {0}!", EncryptDecryptLength ), "plainText" );
			}

			if( cypherText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "cypherText must have a length of {0}!", EncryptDecryptLength ), "cypherText" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Decrypt( _Handle, cypherText, plainText ) );
		}

		/// <summary>
		/// Named separately because Decrypt(Byte[]) already returns Byte[], and C# cannot overload
		/// on return type alone.
		/// </summary>
		public String Decrypt_String( Byte[] cypherText )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( cypherText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "cypherText must have a length of {0}!", EncryptDecryptLength ), "cypherText" );
			}

			Int32 length = cypherText.Length;
			// Insert(0, " ", 16) repeats one space 16 times. That string is handed to
			// EnkyLCAPI.Decrypt and then returned.
			String plainText = new StringBuilder( length ).Insert( 0, " ", length ).ToString();
			EnkyLCException.ThrowOnError( EnkyLCAPI.Decrypt( _Handle, cypherText, plainText ) );
			return plainText;
		}

		/// <summary>
		/// Allocates a 16-byte output for EnkyLCAPI.Decrypt to fill and returns it.
		/// </summary>
		public Byte[] Decrypt( Byte[] cypherText )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( cypherText.Length != EncryptDecryptLength )
			{
				throw new ArgumentException( String.Format( "cypherText must have a length of {0}!", EncryptDecryptLength ), "cypherText" );
			}

			Byte[] plainText = new Byte[cypherText.Length];
			EnkyLCException.ThrowOnError( EnkyLCAPI.Decrypt( _Handle, cypherText, plainText ) );
			return plainText;
		}

		/// <summary>
		/// Stores a new administrator password with a retry limit from EnkyLCRetryCount, where
		/// Unlimited is -1 and the others run from 1 to 15. Unlike AdministratorPassword, it leaves
		/// the role flags alone.
		/// </summary>
		public void SetAdministratorPassword( String password, EnkyLCRetryCount retries )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetPassword( _Handle, EnkyLCAPI.PasswordType.Administrator, password, retries ) );
		}

		public void SetAdministratorPassword( Byte[] password, EnkyLCRetryCount retries )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetPassword( _Handle, EnkyLCAPI.PasswordType.Administrator, password, retries ) );
		}

		/// <summary>
		/// Old and new passwords must each be exactly 8 long, and oldPassword is validated first;
		/// the role flags are not changed.
		/// </summary>
		public void ChangeAdministratorPassword( String oldPassword, String newPassword )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( oldPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "oldPassword" );
			}
			if( newPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "newPassword" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.ChangePassword( _Handle, EnkyLCAPI.PasswordType.Administrator, oldPassword, newPassword ) );
		}

		public void ChangeAdministratorPassword( Byte[] oldPassword, Byte[] newPassword )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( oldPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "oldPassword" );
			}
			if( newPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "newPassword" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.ChangePassword( _Handle, EnkyLCAPI.PasswordType.Administrator, oldPassword, newPassword ) );
		}
		
		/// <summary>
		/// Generic-user counterpart of SetAdministratorPassword, with the same length rule and no
		/// change to the role flags.
		/// </summary>
		public void SetGenericUserPassword( String password, EnkyLCRetryCount retries )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetPassword( _Handle, EnkyLCAPI.PasswordType.GenericUser, password, retries ) );
		}

		public void SetGenericUserPassword( Byte[] password, EnkyLCRetryCount retryCount )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( password.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "password" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetPassword( _Handle, EnkyLCAPI.PasswordType.GenericUser, password, retryCount ) );
		}

		/// <summary>
		/// Same validation order as ChangeAdministratorPassword, passing PasswordType.GenericUser
		/// instead.
		/// </summary>
		public void ChangeGenericUserPassword( String oldPassword, String newPassword )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( oldPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "oldPassword" );
			}
			if( newPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0}!", PasswordLength ), "newPassword" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.ChangePassword( _Handle, EnkyLCAPI.PasswordType.GenericUser, oldPassword, newPassword ) );
		}

		public void ChangeGenericUserPassword( Byte[] oldPassword, Byte[] newPassword )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( oldPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "oldPassword" );
			}
			if( newPassword.Length != PasswordLength )
			{
				throw new ArgumentException( String.Format( "Password must have a length of {0} byte!", PasswordLength ), "newPassword" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.ChangePassword( _Handle, EnkyLCAPI.PasswordType.GenericUser, oldPassword, newPassword ) );
		}

		/// <summary>
		/// Returns the value EnkyLCAPI writes through its out parameter; on a failing return code
		/// ThrowOnError throws and that value is never returned.
		/// </summary>
		public EnkyLCHardwareInfo GetHardwareInfo()
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			EnkyLCHardwareInfo hardwareInfo;
			EnkyLCException.ThrowOnError( EnkyLCAPI.GetHardwareInfo( _Handle, out hardwareInfo ) );
			return hardwareInfo;
		}

		/// <summary>
		/// The String overload compares String.Length, a character count, with KeyLength, so a
		/// 20-character string passes and any other length throws.
		/// </summary>
		public void SetRemoteUpdateKey( String remoteUpdateKey )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( remoteUpdateKey.Length != KeyLength )
			{
				throw new ArgumentException( String.Format( "remoteUpdateKey must have a length of {0} byte!", KeyLength ), "remoteUpdateKey" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetKey( _Handle, EnkyLCAPI.KeyType.RemoteUpdate, remoteUpdateKey ) );
		}

		public void SetRemoteUpdateKey( Byte[] remoteUpdateKey )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( remoteUpdateKey.Length != KeyLength )
			{
				throw new ArgumentException( String.Format( "remoteUpdateKey must have a length of {0} byte!", KeyLength ), "remoteUpdateKey" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetKey( _Handle, EnkyLCAPI.KeyType.RemoteUpdate, remoteUpdateKey ) );
		}

		/// <summary>
		/// Same exact-length rule as SetRemoteUpdateKey; the only difference is the KeyType passed
		/// to EnkyLCAPI.SetKey.
		/// </summary>
		public void SetAuthenticationKey( String authenticationKey )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( authenticationKey.Length != KeyLength )
			{
				throw new ArgumentException( String.Format( "authenticationKey must have a length of {0} byte!", KeyLength ), "authenticationKey" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetKey( _Handle, EnkyLCAPI.KeyType.Authentication, authenticationKey ) );
		}

		public void SetAuthenticationKey( Byte[] authenticationKey )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			if( authenticationKey.Length != KeyLength )
			{
				throw new ArgumentException( String.Format( "authenticationKey must have a length of {0} byte!", KeyLength ), "authenticationKey" );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.SetKey( _Handle, EnkyLCAPI.KeyType.Authentication, authenticationKey ) );
		}

		/// <summary>
		/// Only the disposal check runs here. Buffer length and contents are judged by
		/// EnkyLCAPI.Update, and ThrowOnError turns a failing code, for example
		/// InvalidUpdatePackage, into an exception.
		/// </summary>
		public void Update( Byte[] buffer )
		{
			if( IsDisposed )
			{
				throw new InvalidOperationException( _DisposedErrorMessage );
			}

			EnkyLCException.ThrowOnError( EnkyLCAPI.Update( _Handle, buffer ) );
		}
	}
}
