/*
 * Stand-in for the dongle's native library (EnkyLC_API), which EnkyLCAPI imports. The dongle is a
 * USB device and is not rebuilt here: this library keeps plain in-memory dongles instead.
 *
 * - The attached dongles come from the environment variable ENKYLC_DONGLES: "vendorkey:serial"
 *   pairs, the vendor key in hex and the serial number in decimal, separated by commas, in index
 *   order; unset means none.
 * - Each dongle's state lives for the life of the process and is shared by every handle opened on
 *   it. A new dongle's two passwords are "00000000", its keys 20 zero bytes, its blocks zero, and
 *   its passwords have unlimited retries.
 * - Encrypt and Decrypt use this transform of the 16 bytes, with k the 20-byte authentication key:
 *   c[i] = (p[i] ^ k[i] ^ k[i + 4]) + 0x5A + 7 * i (mod 256), and its inverse.
 * - An update package is 549 bytes: byte 0 the block, bytes 1-2 the offset and bytes 3-4 the length
 *   (little-endian), then the data; its last 20 bytes are the dongle's remote update key.
 *
 * The return codes are those of EnkyLCReturnCode.
 */
#include <stdlib.h>
#include <string.h>

enum
{
	Success = 0,
	FindDeviceFailed = 2,
	InvalidParameter = 3,
	InvalidBlockNumber = 4,
	InvalidPassword = 6,
	AccessDenied = 7,
	AllocateMemoryFailed = 9,
	InvalidUpdatePackage = 10
};

enum { Administrator = 0, GenericUser = 1, LoggedOut = -1 };
enum { RemoteUpdate = 0, Authentication = 1 };

#define PASSWORD_LENGTH 8
#define KEY_LENGTH 20
#define CRYPT_LENGTH 16
#define BLOCK_COUNT 4
#define UPDATE_LENGTH 549
#define UPDATE_HEADER 5
#define MAX_DONGLES 16
#define MAX_HANDLES 64

static const int BlockSizes[BLOCK_COUNT] = { 512, 512, 512, 384 };

typedef struct
{
	unsigned int VendorKey;
	unsigned int SerialNumber;
} HardwareInfo;

typedef struct
{
	HardwareInfo Info;
	unsigned char Passwords[2][PASSWORD_LENGTH];
	int Retries[2];
	int RetriesLeft[2];
	unsigned char Keys[2][KEY_LENGTH];
	unsigned char Blocks[BLOCK_COUNT][512];
} Dongle;

typedef struct
{
	Dongle *Dongle;
	int Login;
} Session;

static Dongle Dongles[MAX_DONGLES];
static int DongleCount = -1;
static Session Sessions[MAX_HANDLES];

static void LoadDongles(void)
{
	const char *list = getenv("ENKYLC_DONGLES");
	DongleCount = 0;
	while (list != NULL && *list != '\0' && DongleCount < MAX_DONGLES)
	{
		char *end;
		Dongle *dongle = &Dongles[DongleCount];
		memset(dongle, 0, sizeof(Dongle));
		dongle->Info.VendorKey = (unsigned int)strtoul(list, &end, 16);
		dongle->Info.SerialNumber = *end == ':' ? (unsigned int)strtoul(end + 1, &end, 10) : 0;
		memset(dongle->Passwords, '0', sizeof(dongle->Passwords));
		dongle->Retries[Administrator] = dongle->Retries[GenericUser] = -1;
		DongleCount++;
		list = strchr(end, ',');
		if (list != NULL)
		{
			list++;
		}
	}
}

static Session *GetSession(int handle)
{
	if (handle < 1 || handle > MAX_HANDLES || Sessions[handle - 1].Dongle == NULL)
	{
		return NULL;
	}
	return &Sessions[handle - 1];
}

int EnkyLC_Open(unsigned int vendorKey, int index, int *handle)
{
	int i, found = 0;
	if (DongleCount < 0)
	{
		LoadDongles();
	}
	for (i = 0; i < DongleCount; i++)
	{
		if (Dongles[i].Info.VendorKey == vendorKey && found++ == index)
		{
			int slot;
			for (slot = 0; slot < MAX_HANDLES; slot++)
			{
				if (Sessions[slot].Dongle == NULL)
				{
					Sessions[slot].Dongle = &Dongles[i];
					Sessions[slot].Login = LoggedOut;
					*handle = slot + 1;
					return Success;
				}
			}
			return AllocateMemoryFailed;
		}
	}
	return FindDeviceFailed;
}

int EnkyLC_Close(int handle)
{
	Session *session = GetSession(handle);
	if (session == NULL)
	{
		return InvalidParameter;
	}
	session->Dongle = NULL;
	return Success;
}

int EnkyLC_Password(int handle, int type, const unsigned char *password)
{
	Session *session = GetSession(handle);
	Dongle *dongle;
	if (session == NULL || (type != Administrator && type != GenericUser))
	{
		return InvalidParameter;
	}
	dongle = session->Dongle;
	if (dongle->Retries[type] >= 0 && dongle->RetriesLeft[type] <= 0)
	{
		return AccessDenied;
	}
	if (memcmp(dongle->Passwords[type], password, PASSWORD_LENGTH) != 0)
	{
		if (dongle->Retries[type] >= 0)
		{
			dongle->RetriesLeft[type]--;
		}
		return InvalidPassword;
	}
	dongle->RetriesLeft[type] = dongle->Retries[type];
	session->Login = type;
	return Success;
}

/* A call that needs a login, or the administrator's where administratorOnly is set. */
static int CheckLogin(Session *session, int administratorOnly)
{
	if (session == NULL)
	{
		return InvalidParameter;
	}
	if (session->Login == LoggedOut || (administratorOnly && session->Login != Administrator))
	{
		return AccessDenied;
	}
	return Success;
}

int EnkyLC_SetPassword(int handle, int type, const unsigned char *password, int retries)
{
	Session *session = GetSession(handle);
	int result = CheckLogin(session, 1);
	if (result != Success)
	{
		return result;
	}
	if (type != Administrator && type != GenericUser)
	{
		return InvalidParameter;
	}
	memcpy(session->Dongle->Passwords[type], password, PASSWORD_LENGTH);
	session->Dongle->Retries[type] = session->Dongle->RetriesLeft[type] = retries;
	return Success;
}

int EnkyLC_ChangePassword(int handle, int type, const unsigned char *oldPassword, const unsigned char *newPassword)
{
	Session *session = GetSession(handle);
	if (session == NULL || (type != Administrator && type != GenericUser))
	{
		return InvalidParameter;
	}
	if (memcmp(session->Dongle->Passwords[type], oldPassword, PASSWORD_LENGTH) != 0)
	{
		return InvalidPassword;
	}
	memcpy(session->Dongle->Passwords[type], newPassword, PASSWORD_LENGTH);
	return Success;
}

int EnkyLC_Read(int handle, int block, unsigned char *buffer)
{
	Session *session = GetSession(handle);
	int result = CheckLogin(session, 0);
	if (result != Success)
	{
		return result;
	}
	if (block < 0 || block >= BLOCK_COUNT)
	{
		return InvalidBlockNumber;
	}
	memcpy(buffer, session->Dongle->Blocks[block], BlockSizes[block]);
	return Success;
}

int EnkyLC_Write(int handle, int block, const unsigned char *buffer)
{
	Session *session = GetSession(handle);
	int result = CheckLogin(session, 1);
	if (result != Success)
	{
		return result;
	}
	if (block < 0 || block >= BLOCK_COUNT)
	{
		return InvalidBlockNumber;
	}
	memcpy(session->Dongle->Blocks[block], buffer, BlockSizes[block]);
	return Success;
}

static int Transform(int handle, const unsigned char *input, unsigned char *output, int decrypt)
{
	Session *session = GetSession(handle);
	int i, result = CheckLogin(session, 0);
	const unsigned char *key;
	if (result != Success)
	{
		return result;
	}
	key = session->Dongle->Keys[Authentication];
	for (i = 0; i < CRYPT_LENGTH; i++)
	{
		unsigned char mask = key[i] ^ key[i + 4], shift = (unsigned char)(0x5A + 7 * i);
		output[i] = decrypt ? (unsigned char)((input[i] - shift) ^ mask) : (unsigned char)((input[i] ^ mask) + shift);
	}
	return Success;
}

int EnkyLC_Encrypt(int handle, const unsigned char *plainText, unsigned char *cypherText)
{
	return Transform(handle, plainText, cypherText, 0);
}

int EnkyLC_Decrypt(int handle, const unsigned char *cypherText, unsigned char *plainText)
{
	return Transform(handle, cypherText, plainText, 1);
}

int EnkyLC_GetHardwareInfo(int handle, HardwareInfo *hardwareInfo)
{
	Session *session = GetSession(handle);
	if (session == NULL)
	{
		return InvalidParameter;
	}
	*hardwareInfo = session->Dongle->Info;
	return Success;
}

int EnkyLC_SetKey(int handle, int type, const unsigned char *key)
{
	Session *session = GetSession(handle);
	int result = CheckLogin(session, 1);
	if (result != Success)
	{
		return result;
	}
	if (type != RemoteUpdate && type != Authentication)
	{
		return InvalidParameter;
	}
	memcpy(session->Dongle->Keys[type], key, KEY_LENGTH);
	return Success;
}

int EnkyLC_Update(int handle, const unsigned char *package, int length)
{
	Session *session = GetSession(handle);
	int block, offset, size;
	if (session == NULL)
	{
		return InvalidParameter;
	}
	if (length != UPDATE_LENGTH)
	{
		return InvalidUpdatePackage;
	}
	block = package[0];
	offset = package[1] | package[2] << 8;
	size = package[3] | package[4] << 8;
	if (block >= BLOCK_COUNT || offset + size > BlockSizes[block] || UPDATE_HEADER + size > UPDATE_LENGTH - KEY_LENGTH
		|| memcmp(package + UPDATE_LENGTH - KEY_LENGTH, session->Dongle->Keys[RemoteUpdate], KEY_LENGTH) != 0)
	{
		return InvalidUpdatePackage;
	}
	memcpy(session->Dongle->Blocks[block] + offset, package + UPDATE_HEADER, size);
	return Success;
}
