namespace EnkyLC
{
	/// <summary>
	///  The length of each block is different and you may obtain the correct block length
	///  with the EnkyLC.EnkyLCDongle.GetBlockSizeFor static method
	/// </summary>
	public enum EnkyLCBlock
	{
		/// <summary>
		/// Length: 512 byte
		/// </summary>
		[BlockInformation( 512 )]
		Block0 = 0,

		/// <summary>
		/// Length: 512 byte
		/// </summary>
		[BlockInformation( 512 )]
		Block1 = 1,

		/// <summary>
		/// Length: 512 byte
		/// </summary>
		[BlockInformation( 512 )]
		Block2 = 2,

		/// <summary>
		/// Length: 384 byte
		/// </summary>
		[BlockInformation( 384 )]
		Block3 = 3
	};

	/// <summary>
	/// The max. number of tries for entering a wrong short password on this device
	/// </summary>
	public enum EnkyLCRetryCount
	{
		/// <summary>
		/// No limitation
		/// </summary>
		Unlimited = -1,

		/// <summary>
		/// One try
		/// </summary>
		_1 = 1,

		/// <summary>
		/// Two tries
		/// </summary>
		_2 = 2,

		/// <summary>
		/// Three tries
		/// </summary>
		_3 = 3,

		/// <summary>
		/// Four tries
		/// </summary>
		_4 = 4,

		/// <summary>
		/// Five tries
		/// </summary>
		_5 = 5,

		/// <summary>
		/// Six tries
		/// </summary>
		_6 = 6,

		/// <summary>
		/// Seven tries
		/// </summary>
		_7 = 7,

		/// <summary>
		/// Eight tries
		/// </summary>
		_8 = 8,

		/// <summary>
		/// Nine tries
		/// </summary>
		_9 = 9,

		/// <summary>
		/// Ten tries
		/// </summary>
		_10 = 10,

		/// <summary>
		/// Eleven tries
		/// </summary>
		_11 = 11,

		/// <summary>
		/// Twelve tries
		/// </summary>
		_12 = 12,

		/// <summary>
		/// Thirteen tries
		/// </summary>
		_13 = 13,

		/// <summary>
		/// Fourteen tries
		/// </summary>
		_14 = 14,

		/// <summary>
		/// Fifteen tries
		/// </summary>
		_15 = 15
	};

	/// <summary>
	/// Each member names a numeric status code, so the numbers must stay fixed: Success is 0 and
	/// the errors run from 1 to 12 without gaps. Renumbering or inserting a member would make a
	/// code returned by EnkyLCAPI and passed to EnkyLCException.ThrowOnError map to the wrong name.
	/// OpenDeviceFailed and HardwareCommunicateError both cover an unplugged key, while
	/// InvalidPassword and AccessDenied report login and permission problems separately.
	/// </summary>
	public enum EnkyLCReturnCode
	{
		/// <summary>
		/// Everything is OK.
		/// </summary>
		Success = 0,

		/// <summary>
		/// Opening the device has failed, maybe caused by USB was unplugged.
		/// </summary>
		OpenDeviceFailed = 1,

		/// <summary>
		/// Can't find the dongle device.
		/// </summary>
		FindDeviceFailed = 2,

		/// <summary>
		/// An invalid parameter has been ultilized in the operation.
		/// </summary>
		InvalidParameter = 3,

		/// <summary>
		/// The block number is invalid. 
		/// </summary>
		InvalidBlockNumber = 4,

		/// <summary>
		/// Communication between the device and API has broken, maybe caused by that the USB is unplugged.
		/// </summary>
		HardwareCommunicateError = 5,

		/// <summary>
		/// The password provided is not correct.
		/// </summary>
		InvalidPassword = 6,

		/// <summary>
		/// Access denied.
		/// </summary>
		AccessDenied = 7,

		/// <summary>
		/// The device is already opened. 
		/// </summary>
		AlreadyOpened = 8,

		/// <summary>
		/// Failed in allocating memory space. 
		/// </summary>
		AllocateMemoryFailed = 9,

		/// <summary>
		/// The update package is invalid. 
		/// </summary>
		InvalidUpdatePackage = 10,

		/// <summary>
		///  Date and time has become out of sync.
		/// </summary>
		SyncError = 11,

		/// <summary>
		/// Other error.
		/// </summary>
		OtherError = 12
	}
}
