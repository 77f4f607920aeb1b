/*
 * Wraps the native elite.dll exports behind IEliteBackend for account login, signup, activation,
 * device hashing and identity enrollment. Each wrapper encodes its string arguments as
 * NUL-terminated UTF-8 byte arrays, pins them with fixed, and usually passes a zeroed 4096-byte
 * output buffer that the native call fills with text. A return code of 0 is read as success. Calls
 * that yield an account status go through PrepareStatus, which parses the buffer as JSON or stores
 * it as the last error text. The constructor runs EliteInit and the finalizer runs EliteClean, so
 * the native calls are made between those two points of the object's life.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using DaldaTro.Interfaces.Services;

namespace DaldaTro.Elite
{
    /// <summary>
    /// Holds two pieces of state across calls: the cached device hash and the text of the last
    /// failed status-returning call.
    /// </summary>
    public class EliteBackend : IEliteBackend
    {
        // Declaraciones DllImport para elite.dll
        [DllImport("elite.dll")]
        private static extern int EliteInit();

        /// <summary>
        /// Every import uses the default calling convention and marshalling; the pointer parameters
        /// receive pinned byte arrays cast to char*, so the native side sees raw UTF-8 bytes.
        /// </summary>
        [DllImport("elite.dll")]
        private static extern int EliteClean();

        [DllImport("elite.dll")]
        private static extern unsafe int EliteLogin(char* user, char* pass, char* buff, int buffSz);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteTokenLogin(char* token, char* buff, int buffSz);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteStatus(char* buff, int buffSz);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteSignup(char* email, char* pass, char* buff, int buffSz);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteActivateByLicense(char* license, char* buff, int buffSz);

        /// <summary>
        /// The email and shared-license activations and SetJwtRefresh take no output buffer, so
        /// their wrappers can report only success or failure.
        /// </summary>
        [DllImport("elite.dll")]
        private static extern unsafe int EliteActivateByEmail(char* email);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteActivateBySharedLicense(char* email, char* pass);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteConfirmEmail(char* code, char* buff, int buffSz);

        [DllImport("elite.dll")]
        private static extern int EliteLogout();

        [DllImport("elite.dll")]
        private static extern int EliteActivate();

        [DllImport("elite.dll")]
        private static extern unsafe int EliteHash(char* buff, int buffSz);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteSetJwtRefresh(char* jwtRefresh);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteIdentityStatus(char* buff, int buffSz);

        [DllImport("elite.dll")]
        private static extern unsafe int EliteIdentityEnroll(char* firstName, char* lastName, char* email, char* buff, int buffSz);

        // Helper para convertir string a char* (terminado en nulo)
        private static byte[] cStrBytes(string s)
        {
            // Encoding.UTF8.GetBytes throws ArgumentNullException for a null string, so every
            // wrapper that takes strings fails before reaching native code when given null.
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            // One extra byte holds the terminator: "abc" gives 3 bytes and a 4-byte result 61 62
            // 63 00, while "é" takes 2 UTF-8 bytes and gives a 3-byte result.
            byte[] result = new byte[bytes.Length + 1];
            Buffer.BlockCopy(bytes, 0, result, 0, bytes.Length);
            result[bytes.Length] = 0; // Null terminator
            return result;
        }

        public EliteBackend()
        {
            Console.WriteLine(">>>>> ELITE BACKEND INITIALIZATION");
            // The return code of EliteInit is not checked, so a failed initialisation shows up
            // only when later calls fail.
            EliteInit();
        }

        ~EliteBackend()
        {
            // Runs on the finalizer thread when the garbage collector reclaims the object, not at
            // a predictable point.
            EliteClean();
        }

        public unsafe Tuple<bool, EliteStatus> Status()
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE STATUS");

            int res;
            // The buffer starts all zero, so any text the native side writes is followed by NUL
            // bytes that the decode-and-trim steps later strip.
            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            // fixed pins the array so the collector cannot move it while native code writes into
            // it; the pointer is valid only inside this block.
            fixed (byte* dataPtr = data)
            {
                res = EliteStatus((char*)dataPtr, 4096);
            }

            return PrepareStatus(res, data);
        }

        public unsafe Tuple<bool, EliteStatus> Signup(string User, string Pass)
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE SIGNUP");

            int res;
            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            // Several arrays can be pinned at once by stacking fixed statements; all stay pinned
            // until the shared block ends.
            fixed (byte* userPtr = cStrBytes(User))
            fixed (byte* passPtr = cStrBytes(Pass))
            fixed (byte* dataPtr = data)
            {
                res = EliteSignup((char*)userPtr, (char*)passPtr, (char*)dataPtr, 4096);
            }

            return PrepareStatus(res, data);
        }

        public unsafe Tuple<bool, EliteStatus> Login(string User, string Pass)
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE LOGIN");

            int res;
            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            fixed (byte* userPtr = cStrBytes(User))
            fixed (byte* passPtr = cStrBytes(Pass))
            fixed (byte* dataPtr = data)
            {
                res = EliteLogin((char*)userPtr, (char*)passPtr, (char*)dataPtr, 4096);
            }

            return PrepareStatus(res, data);
        }

        public unsafe Tuple<bool, EliteStatus> TokenRefresh(string Token)
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE TOKEN REFRESH");

            int res;
            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            fixed (byte* tokenPtr = cStrBytes(Token))
            fixed (byte* dataPtr = data)
            {
                res = EliteTokenLogin((char*)tokenPtr, (char*)dataPtr, 4096);
            }

            return PrepareStatus(res, data);
        }

        public unsafe Tuple<bool, EliteStatus> ActivateByLicense(string License)
        {
            Console.WriteLine(">>>>>>>>>> C# ACTIVATE BY LICENSE");

            int res;
            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            fixed (byte* licensePtr = cStrBytes(License))
            fixed (byte* dataPtr = data)
            {
                res = EliteActivateByLicense((char*)licensePtr, (char*)dataPtr, 4096);
            }

            return PrepareStatus(res, data);
        }

        public unsafe bool ActivateBySharedLicense(string Email, string Pass)
        {
            Console.WriteLine(">>>>>>>>>> C# ACTIVATE BY SHARED LICENSE");

            int res;
            fixed (byte* emailPtr = cStrBytes(Email))
            fixed (byte* passPtr = cStrBytes(Pass))
            {
                res = EliteActivateBySharedLicense((char*)emailPtr, (char*)passPtr);
            }

            // These bool-returning wrappers do not touch _lastError, so LastErrorDescription still
            // reports an earlier status failure after they fail.
            return res == 0;
        }

        public unsafe Tuple<bool, EliteStatus> ConfirmEmail(string Code)
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE CONFIRM EMAIL");

            int res;
            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            fixed (byte* codePtr = cStrBytes(Code))
            fixed (byte* dataPtr = data)
            {
                res = EliteConfirmEmail((char*)codePtr, (char*)dataPtr, 4096);
            }

            return PrepareStatus(res, data);
        }

        public unsafe bool ActivateByEmail(string Email)
        {
            Console.WriteLine(">>>>>>>>>> C# ACTIVATE BY EMAIL");

            int res;
            fixed (byte* emailPtr = cStrBytes(Email))
            {
                res = EliteActivateByEmail((char*)emailPtr);
            }

            return res == 0;
        }

        public bool Logout()
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE LOGOUT");
            return EliteLogout() == 0;
        }

        public unsafe string DeviceHash()
        {
            // The hash is fetched from native code only while the cache is empty; after one
            // successful call every later call returns the cached value.
            if (_hash == "")
            {
                byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

                int res;
                fixed (byte* dataPtr = data)
                {
                    res = EliteHash((char*)dataPtr, 4096);
                }

                if (res == 0)
                {
                    // Decoding all 4096 bytes and trimming NULs yields just the written text: if
                    // native code writes 40 bytes, the remaining 4056 decode to NUL characters and
                    // are removed.
                    _hash = Encoding.UTF8.GetString(data).TrimEnd('\0');
                }
                else
                {
                    // On failure the cache stays empty, so the method returns an empty string and
                    // the next call tries the native function again.
                    Console.WriteLine("ERROR: CANNOT GET ELITE HASH");
                }
            }

            return _hash;
        }

        public string LastErrorDescription()
        {
            // Returns the text captured by the most recent PrepareStatus failure; it is replaced
            // only by another such failure, not cleared on success.
            return _lastError;
        }

        public unsafe bool SetJwtRefresh(string Token)
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE SET JWT REFRESH");

            int res;
            fixed (byte* tokenPtr = cStrBytes(Token))
            {
                res = EliteSetJwtRefresh((char*)tokenPtr);
            }

            return res == 0;
        }

        public unsafe Tuple<bool, string> IdentityStatus()
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE IDENTITY STATUS");

            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            int res;
            fixed (byte* dataPtr = data)
            {
                res = EliteIdentityStatus((char*)dataPtr, 4096);
            }

            if (res == 0)
            {
                // Unlike the status calls, identity results are returned as raw text, with no JSON
                // parsing and no _lastError update.
                string result = Encoding.UTF8.GetString(data).TrimEnd('\0');
                return new Tuple<bool, string>(true, result);
            }
            else
            {
                Console.WriteLine("ERROR: IDENTITY STATUS FAILED");
                // Failure gives an empty string with false, and the buffer contents are discarded.
                return new Tuple<bool, string>(false, string.Empty);
            }
        }

        public unsafe Tuple<bool, string> IdentityEnroll(string firstName, string lastName, string email)
        {
            Console.WriteLine(">>>>>>>>>> C# ELITE IDENTITY ENROLL");

            byte[] data = Enumerable.Repeat<byte>(0, 4096).ToArray();

            int res;
            fixed (byte* firstNamePtr = cStrBytes(firstName))
            fixed (byte* lastNamePtr = cStrBytes(lastName))
            fixed (byte* emailPtr = cStrBytes(email))
            fixed (byte* dataPtr = data)
            {
                res = EliteIdentityEnroll((char*)firstNamePtr, (char*)lastNamePtr, (char*)emailPtr, (char*)dataPtr, 4096);
            }

            if (res == 0)
            {
                string result = Encoding.UTF8.GetString(data).TrimEnd('\0');
                return new Tuple<bool, string>(true, result);
            }
            else
            {
                Console.WriteLine("ERROR: IDENTITY ENROLL FAILED");
                return new Tuple<bool, string>(false, string.Empty);
            }
        }

        // Métodos privados de ayuda
        private Tuple<bool, EliteStatus> PrepareStatus(int res, byte[] data)
        {
            // This default instance is what callers receive alongside false when the native call
            // fails.
            EliteStatus status = new EliteStatus();

            if (res != 0)
            {
                // On a nonzero code the buffer is read as a message rather than JSON, so the
                // native side is expected to write its error text into the same buffer.
                _lastError = Encoding.UTF8.GetString(data).TrimEnd('\0');
                return new Tuple<bool, EliteStatus>(false, status);
            }

            string response = Encoding.UTF8.GetString(data).TrimEnd('\0');
            // JsonSerializer.Deserialize throws JsonException on malformed JSON, and nothing here
            // catches it; a literal null in the response makes the returned status null.
            status = JsonSerializer.Deserialize<EliteStatus>(response);

            Console.WriteLine(response);

            return new Tuple<bool, EliteStatus>(true, status);
        }

        /// <summary>
        /// Cache for DeviceHash; empty means not yet fetched.
        /// </summary>
        private string _hash = "";
        private string _lastError = "";
    }
}
