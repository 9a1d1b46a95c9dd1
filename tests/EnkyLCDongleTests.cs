/*
 * Drives EnkyLCDongle through its groups of features: opening and login flags, block reads and
 * writes, encryption, passwords with retry limits, hardware information, keys with remote update,
 * and disposal. Passwords, keys and block contents outlive one EnkyLCDongle object, as reopening
 * index 3 shows. That is why the password test sets NewPassword again before it reopens. Failures
 * come as exceptions: ArgumentException for sizes the dongle class refuses itself, EnkyLCException
 * or a subclass carrying the device's return code, and InvalidOperationException after Dispose.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using EnkyLC;
using Xunit;

namespace Tests
{
    // Runs on the dongle stand-in with ENKYLC_DONGLES set by tests/run.sh: six dongles of the default
    // vendor key, serial numbers 1001 to 1006; each test uses its own dongle.
    public class EnkyLCDongleTests
    {
        /// <summary>
        /// Eight characters, the length of every password these tests get accepted; four, five and
        /// nine are refused with ArgumentException.
        /// </summary>
        const string NewPassword = "00000000";

        /// <summary>
        /// xUnit makes a new instance of the class for each test, so this runs before every test
        /// and undoes the static VendorKey change made in OpensByIndexAndFailsPastTheLastDongle.
        /// </summary>
        public EnkyLCDongleTests()
        {
            // WebBrowserWindow sets the vendor key of its own dongles.
            EnkyLCDongle.VendorKey = 0x44454D4F;
        }

        /// <summary>
        /// Throws EnkyLCInvalidPasswordException if the device's administrator password is no
        /// longer NewPassword.
        /// </summary>
        static EnkyLCDongle OpenAsAdministrator(int index)
        {
            var dongle = new EnkyLCDongle(index);
            dongle.AdministratorPassword(NewPassword);
            return dongle;
        }

        [Fact]
        public void OpensByIndexAndFailsPastTheLastDongle()
        {
            // Index 5 is the sixth dongle; opening alone logs in as nobody, so both flags are
            // false.
            using (var dongle = new EnkyLCDongle(5))
                Assert.False(dongle.IsAdministrator || dongle.IsGenericUser);
            // Index 6 is past the last dongle; after that, index 0 fails too, because no dongle
            // carries vendor key 0x1234.
            Assert.Throws<EnkyLCFindDeviceFailedException>(() => new EnkyLCDongle(6));
            EnkyLCDongle.VendorKey = 0x1234;
            Assert.Throws<EnkyLCFindDeviceFailedException>(() => new EnkyLCDongle(0));
        }

        [Fact]
        public void LogsInAndKeepsTheFlagsOnAWrongPassword()
        {
            using (var dongle = new EnkyLCDongle(0))
            {
                dongle.AdministratorPassword(NewPassword);
                Assert.True(dongle.IsAdministrator);
                dongle.GenericUserPassword(Encoding.ASCII.GetBytes(NewPassword));
                // Logging in as generic user drops the administrator flag, so at most one of the
                // two is set.
                Assert.True(dongle.IsGenericUser);
                Assert.False(dongle.IsAdministrator);

                // A failed login leaves the earlier login, and its flag, in place.
                var wrong = Assert.Throws<EnkyLCInvalidPasswordException>(() => dongle.AdministratorPassword("12345678"));
                Assert.Equal(EnkyLCReturnCode.InvalidPassword, wrong.ReturnCode);
                Assert.True(dongle.IsGenericUser);
                // Wrong password lengths, as string or as bytes, are refused by the dongle class
                // as ArgumentException, not as a device code.
                Assert.Throws<ArgumentException>(() => dongle.GenericUserPassword("0000"));
                Assert.Throws<ArgumentException>(() => dongle.AdministratorPassword(new byte[9]));
            }
        }

        [Fact]
        public void ReadsWhatWasWrittenInEachBlockSize()
        {
            using (var dongle = OpenAsAdministrator(1))
            {
                Assert.Equal(512, EnkyLCDongle.GetBlockSizeFor(EnkyLCBlock.Block2));
                Assert.Equal(384, EnkyLCDongle.GetBlockSizeFor(EnkyLCBlock.Block3));
                // The cast keeps the low eight bits: i = 37 gives 259 and stores 3.
                var data = Enumerable.Range(0, 512).Select(i => (byte)(i * 7)).ToArray();
                dongle.Write(EnkyLCBlock.Block2, data);
                // The 512-byte array is accepted for the 384-byte Block3, and reading it back
                // gives only its first 384 bytes.
                dongle.Write(EnkyLCBlock.Block3, data);
                Assert.Equal(data, dongle.Read(EnkyLCBlock.Block2));
                Assert.Equal(data.Take(384), dongle.Read(EnkyLCBlock.Block3));
                var buffer = new byte[512];
                dongle.Read(EnkyLCBlock.Block2, buffer);
                Assert.Equal(data, buffer);
                // A 511-byte array for Block0 is refused by the dongle class before the device
                // sees it.
                Assert.Throws<ArgumentException>(() => dongle.Write(EnkyLCBlock.Block0, new byte[511]));
                // (EnkyLCBlock)4 is no defined block; the device's InvalidBlockNumber arrives as a
                // plain EnkyLCException rather than a subclass.
                Assert.Equal(EnkyLCReturnCode.InvalidBlockNumber, Assert.Throws<EnkyLCException>(() => dongle.Read((EnkyLCBlock)4)).ReturnCode);

                // The generic user may read what the administrator wrote but gets AccessDenied on
                // write.
                dongle.GenericUserPassword(NewPassword);
                Assert.Equal(data, dongle.Read(EnkyLCBlock.Block2));
                Assert.Equal(EnkyLCReturnCode.AccessDenied, Assert.Throws<EnkyLCException>(() => dongle.Write(EnkyLCBlock.Block2, data)).ReturnCode);
            }
            // A fresh object on the same dongle holds no login, so even reading Block0 is denied.
            using (var loggedOut = new EnkyLCDongle(1))
                Assert.Equal(EnkyLCReturnCode.AccessDenied, Assert.Throws<EnkyLCException>(() => loggedOut.Read(EnkyLCBlock.Block0)).ReturnCode);
        }

        [Fact]
        public void DecryptsWhatItEncrypts()
        {
            using (var dongle = new EnkyLCDongle(2))
            {
                dongle.GenericUserPassword(NewPassword);
                // Sixteen ASCII characters give 16 bytes, matching the 16-byte output buffer; a
                // 17-byte output is refused below.
                const string plainText = "sixteen chars ok";
                var plainBytes = Encoding.ASCII.GetBytes(plainText);

                var cypherText = dongle.Encrypt(plainText);
                Assert.NotEqual(plainBytes, cypherText);
                // Encryption is deterministic here: the string and byte overloads, and the
                // returning and filling forms, give the same cypher text for the same input.
                Assert.Equal(cypherText, dongle.Encrypt(plainBytes));
                var output = new byte[16];
                dongle.Encrypt(plainText, output);
                Assert.Equal(cypherText, output);
                dongle.Encrypt(plainBytes, output);
                Assert.Equal(cypherText, output);

                Assert.Equal(plainBytes, dongle.Decrypt(cypherText));
                Assert.Equal(plainText, dongle.Decrypt_String(cypherText));
                dongle.Decrypt(cypherText, output);
                Assert.Equal(plainBytes, output);
                Assert.Throws<ArgumentException>(() => dongle.Encrypt(plainBytes, new byte[17]));
            }
        }

        [Fact]
        public void SetsAndChangesPasswordsWithRetries()
        {
            using (var dongle = OpenAsAdministrator(3))
            {
                // Sets the user password with a retry count of 2; the session itself stays
                // administrator.
                dongle.SetGenericUserPassword("user1234", EnkyLCRetryCount._2);
                Assert.True(dongle.IsAdministrator);
                // The sequence is one wrong try, a good login, then two wrong tries; after those
                // three failures the right password is refused with AccessDenied instead of
                // logging in.
                Assert.Throws<EnkyLCInvalidPasswordException>(() => dongle.GenericUserPassword(NewPassword));
                dongle.GenericUserPassword("user1234");
                Assert.Throws<EnkyLCInvalidPasswordException>(() => dongle.GenericUserPassword(NewPassword));
                Assert.Throws<EnkyLCInvalidPasswordException>(() => dongle.GenericUserPassword(NewPassword));
                Assert.Equal(EnkyLCReturnCode.AccessDenied, Assert.Throws<EnkyLCException>(() => dongle.GenericUserPassword("user1234")).ReturnCode);

                // ChangeAdministratorPassword needs the current password: once it is admin123,
                // NewPassword no longer works as the old one.
                dongle.ChangeAdministratorPassword(NewPassword, "admin123");
                Assert.Throws<EnkyLCInvalidPasswordException>(() => dongle.ChangeAdministratorPassword(NewPassword, "admin456"));
                dongle.AdministratorPassword("admin123");
                // Putting NewPassword back with unlimited retries lets the reopened dongle below
                // log in as before; the user password is left as user5678.
                dongle.SetAdministratorPassword(Encoding.ASCII.GetBytes(NewPassword), EnkyLCRetryCount.Unlimited);
                dongle.ChangeGenericUserPassword(Encoding.ASCII.GetBytes("user1234"), Encoding.ASCII.GetBytes("user5678"));
            }
            // A new object on index 3 sees the passwords set above, so that state lives on the
            // device, not in the object.
            using (var again = new EnkyLCDongle(3))
            {
                again.AdministratorPassword(NewPassword);
                Assert.Throws<ArgumentException>(() => again.SetGenericUserPassword("short", EnkyLCRetryCount._1));
            }
        }

        [Fact]
        public void ReadsTheHardwareInformation()
        {
            using (var dongle = new EnkyLCDongle(4))
            {
                var info = dongle.GetHardwareInfo();
                // Serials count from 1001 by index, so index 4 gives 1005; the vendor key is the
                // one set in the constructor.
                Assert.Equal(1005u, info.SerialNumber);
                Assert.Equal(0x44454D4Fu, info.VendorKey);
            }
        }

        [Fact]
        public void SetsKeysAndAppliesOnlyAnUpdateSignedWithTheRemoteUpdateKey()
        {
            // Twenty bytes, 1 to 20; the nine-character string below is refused as too short.
            var remoteUpdateKey = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
            using (var dongle = OpenAsAdministrator(5))
            {
                var before = dongle.Encrypt("0123456789abcdef");
                // A new authentication key changes the cypher text of the same plaintext, so
                // encryption uses that key.
                dongle.SetAuthenticationKey("authentication key 1");
                Assert.NotEqual(before, dongle.Encrypt("0123456789abcdef"));
                dongle.SetRemoteUpdateKey(remoteUpdateKey);
                Assert.Throws<ArgumentException>(() => dongle.SetRemoteUpdateKey("too short"));

                // The layout, as these writes show it: byte 0 is the block, byte 1 the offset,
                // byte 3 the length, and the data starts at byte 5. The remote update key's 20
                // bytes fill positions 529 to 548, which makes 549 bytes in all.
                var package = new byte[549];
                package[0] = (byte)EnkyLCBlock.Block1;
                package[1] = 10;                  // offset 10
                package[3] = 3;                   // length 3
                package[5] = 7; package[6] = 8; package[7] = 9;
                Array.Copy(remoteUpdateKey, 0, package, 529, 20);
                dongle.Update(package);
                // Bytes 9 to 13 of Block1: only offsets 10, 11 and 12 took the data 7, 8, 9, and
                // the bytes on either side stay 0.
                Assert.Equal(new byte[] { 0, 7, 8, 9, 0 }, dongle.Read(EnkyLCBlock.Block1).Skip(9).Take(5));

                package[548] ^= 1;
                // With one bit of the key bytes flipped, or with a package one byte short at 548,
                // the device rejects the package as InvalidUpdatePackage.
                Assert.Equal(EnkyLCReturnCode.InvalidUpdatePackage, Assert.Throws<EnkyLCException>(() => dongle.Update(package)).ReturnCode);
                Assert.Equal(EnkyLCReturnCode.InvalidUpdatePackage, Assert.Throws<EnkyLCException>(() => dongle.Update(new byte[548])).ReturnCode);
            }
        }

        [Fact]
        public void EveryCallAfterDisposeThrows()
        {
            var dongle = new EnkyLCDongle(0);
            dongle.Dispose();
            // A second Dispose does nothing more and does not throw.
            dongle.Dispose();
            Assert.True(dongle.IsDisposed);
            // Each kind of call (login, block access, hardware information, update) throws
            // InvalidOperationException once disposed.
            Assert.Throws<InvalidOperationException>(() => dongle.AdministratorPassword(NewPassword));
            Assert.Throws<InvalidOperationException>(() => dongle.Read(EnkyLCBlock.Block0));
            Assert.Throws<InvalidOperationException>(() => dongle.GetHardwareInfo());
            Assert.Throws<InvalidOperationException>(() => dongle.Update(new byte[549]));

            // A handle closed beneath the dongle: Dispose reports the failed close, the finalizer
            // ignores it and ends the dongle.
            var closedBeneath = new EnkyLCDongle(0);
            // Reads the private _Handle field and calls the internal EnkyLCAPI.Close directly, so
            // the device closes the handle while the object still holds it. GetMethod finds Close
            // by name alone because EnkyLCAPI declares only one Close.
            var handle = typeof(EnkyLCDongle).GetField("_Handle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(closedBeneath);
            typeof(EnkyLCDongle).Assembly.GetType("EnkyLC.EnkyLCAPI").GetMethod("Close").Invoke(null, new[] { handle });
            Assert.Equal(EnkyLCReturnCode.InvalidParameter, Assert.Throws<EnkyLCException>(() => closedBeneath.Dispose()).ReturnCode);
            // Finalize is protected, so it is reached by reflection; anything it threw would come
            // back wrapped in TargetInvocationException and fail the test.
            typeof(EnkyLCDongle).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(closedBeneath, null);
            Assert.True(closedBeneath.IsDisposed);
        }
    }
}
