using System;

namespace EnkyLC
{
	/// <summary>
	/// Carries the device's return code of a failed call.
	/// </summary>
	public class EnkyLCException : Exception
	{
		public EnkyLCReturnCode ReturnCode { get; private set; }

		public EnkyLCException( EnkyLCReturnCode returnCode )
			: base( String.Format( "The dongle answered {0}!", returnCode ) )
		{
			ReturnCode = returnCode;
		}

		/// <summary>
		/// Success returns; InvalidPassword and FindDeviceFailed throw their own exception types,
		/// any other code an EnkyLCException.
		/// </summary>
		public static void ThrowOnError( EnkyLCReturnCode returnCode )
		{
			switch( returnCode )
			{
				case EnkyLCReturnCode.Success:
					return;
				case EnkyLCReturnCode.InvalidPassword:
					throw new EnkyLCInvalidPasswordException();
				case EnkyLCReturnCode.FindDeviceFailed:
					throw new EnkyLCFindDeviceFailedException();
				default:
					throw new EnkyLCException( returnCode );
			}
		}
	}

	public class EnkyLCInvalidPasswordException : EnkyLCException
	{
		public EnkyLCInvalidPasswordException()
			: base( EnkyLCReturnCode.InvalidPassword )
		{
		}
	}

	public class EnkyLCFindDeviceFailedException : EnkyLCException
	{
		public EnkyLCFindDeviceFailedException()
			: base( EnkyLCReturnCode.FindDeviceFailed )
		{
		}
	}
}
