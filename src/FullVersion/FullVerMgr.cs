/*
 * Decides whether the full version is unlocked and unlocks it through a server. On Awake it asks
 * the Android side for device info. That reply arrives in DeviceInfo, which checks a saved key
 * file. If there is no file, it either shows the title's full-version button or goes on to a
 * network check, a version request, an account check and a purchase. Server calls run in the
 * Request coroutine and return to ResponseFromServer, which branches on the shared request_idx, so
 * that field must be set before each RequestToServer call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FullVersion
{
    public class FullVerMgr : BaseObject
    {
        /// <summary>
        /// Given by the caller of CheckSavedFullVerState. After a key file passes, VerifyEncodedKey
        /// uses it to choose between loading the game scenes, showing the next-turn message or
        /// hiding the title's full-version button.
        /// </summary>
        public enum CHECK_STATE
        {
            START_GAME,
            PURCHASE_IN_TITLE,
            LOAD_GAME,
            TURN_OVER,
        }

        /// <summary>
        /// Names the request in flight; both Request and ResponseFromServer branch on it. If
        /// CHECK_VERSION_0 fails, version.php is retried on another server as CHECK_VERSION_1.
        /// </summary>
        private enum REQUEST
        {
            CHECK_VERSION_0,
            CHECK_VERSION_1,
            GENERATE_FULL_VER_CODE,
            VERIFY_RECEIPT,
        }

        private GameObject connecting_vc;

        /// <summary>
        /// device_id and mac_addr are filled by DeviceInfo and go into the request bodies and into
        /// the check in VerifyEncodedKey, which ties a key file to these two values.
        /// </summary>
        private string device_id = string.Empty;
        private string mac_addr = string.Empty;
        /// <summary>
        /// Holds the random id sent with the current server request. SaveServerKey writes it next
        /// to the returned key, so it must still hold the id that this request sent.
        /// </summary>
        private string full_ver_random_id = string.Empty;
        private string file_path;

        /// <summary>
        /// Set after the first look for the key file. From then on, a missing file leads to the
        /// network check instead of only showing the title button.
        /// </summary>
        private bool file_checked;

        /// <summary>
        /// Timeout in seconds for each attempt in Request. It is set to 5 before most requests and
        /// to 15 for receipt verification.
        /// </summary>
        private float www_timeout = 5f;

        // 풀버전키 20자리 + 더미 50자리
        private const int FULL_VER_KEY_LENGTH = 20;
        private const int FULL_VER_KEY_LENGTH_DUMMY = 50;

        // 풀버전키 시작 오프셋
        private const int FULL_VER_KEY_START_OFFSET = 22;

        private const int SERVER_KEY_LENGTH_DUMMY = 46;
        private const int SERVER_KEY_START_OFFSET = 19;

        private REQUEST request_idx;
        private CHECK_STATE check_state;

        public FullVerMgr()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            SceneLoader.fullVerMgr = this;
            file_path = Application.persistentDataPath + "/at4_full_ver.dat";

            CheckSavedFullVerState(CHECK_STATE.START_GAME);
        }

        public void ConsumeFullVerTest()
        {
        }

        /// <summary>
        /// Shared entry point: it remembers why the check runs, shows the connecting overlay and
        /// asks Android for device info. Everything after that continues from DeviceInfo.
        /// </summary>
        public void CheckSavedFullVerState(CHECK_STATE state)
        {
            check_state = state;
            loadConnectingVC();
            GetDeviceInfo();
        }

        private void CheckSavedFullVerFile()
        {
            if (File.Exists(file_path))
            {
                VerifyEncodedKey();
            }
            else
            {
                gl.FullVersion = 0;

                // 타이틀 화면에서 처음 시작했을 경우만
                if (!file_checked && (SceneManager.GetActiveScene().name.Equals("Title") || SceneManager.GetActiveScene().name.Equals("CompanyLogo")))
                {
                    closeConnectingVC();
                    GameObject vcGameObj = GameObject.Find ("TitleVC");
                    if (vcGameObj != null)
                    {
                        vcGameObj.GetComponent<TitleManager>().ShowFullButton(true);
                    }
                }
                else
                {
                    // Any later check, or a first check outside the Title and CompanyLogo scenes,
                    // goes online instead of waiting on the title button.
                    CheckNetworkState();
                }

                file_checked = true;
            }
        }

        private void CheckNetworkState()
        {
            AndroidManager.curActivity.Call("javaNetworkState", 0);
        }

        private void GetDeviceInfo()
        {
            AndroidManager.curActivity.Call("javaGetDeviceInfo");
        }

        private void CheckGoogleAccountFullVer()
        {
            AndroidManager.curActivity.Call("javaCheckFullVerState");
        }

        private void UpgradeFullVer()
        {
            AndroidManager.curActivity.Call("javaUpgradeFullVer");
        }

        /// <summary>
        /// Parses the state as a number. 0 closes the overlay and shows error 80; any other value
        /// starts the version check on the current Global.IP.
        /// </summary>
        public void NetworkState(string _state)
        {
            int state = Int32.Parse(_state);
            if (state == 0)
            {
                closeConnectingVC();
                showMessageBox(2, 80);
            }
            else
            {
                www_timeout = 5f;
                request_idx = REQUEST.CHECK_VERSION_0;
                RequestToServer("version.php", string.Empty);
            }
        }

        /// <summary>
        /// Expects exactly two fields split by a backtick and a space, for example "abc` 01" giving
        /// device id "abc" and MAC "01". Any other count closes the overlay and ends the whole
        /// check.
        /// </summary>
        public void DeviceInfo(string data)
        {
            string[] split_data = Regex.Split(data, "` ");

            if (split_data.Length != 2)
            {
                closeConnectingVC();
                return;
            }

            device_id = split_data[0];
            mac_addr = split_data[1];

            // 저장된 풀버전 파일 체크
            CheckSavedFullVerFile();
        }

        /// <summary>
        /// 0 asks question 206, and a yes to it reaches UpgradeFullVer through closeMessageYes. Any
        /// other value asks the server to generate a code for this device, sending a fresh
        /// 50-character random id.
        /// </summary>
        public void FullVerState(string _state)
        {
            closeConnectingVC();

            int state = Int32.Parse(_state);
            if (state == 0)
            {
                // 구글 계정 정보 없으면 다시 구매 요청
                showMessageBox(3, 206);
            }
            else
            {
                www_timeout = 5f;
                full_ver_random_id = GenerateRandomID(FULL_VER_KEY_LENGTH_DUMMY);
                string body   = string.Format("{0}` {1}` {2}", full_ver_random_id, device_id, mac_addr);
                request_idx = REQUEST.GENERATE_FULL_VER_CODE;
                RequestToServer("in_app/generate_full_ver_code.php", body);
            }
        }

        /// <summary>
        /// Takes package name, product id and token split by backtick-space; a different field
        /// count drops the purchase after closing the overlay. The six-field body starts with a
        /// fresh random id, which SaveServerKey later stores.
        /// </summary>
        public void PurchasedTransaction(string data)
        {
            closeConnectingVC();

            string[] split_data = Regex.Split(data, "` ");
            if (split_data.Length != 3)
            {
                return;
            }

            www_timeout = 15f;
            string package_name = split_data[0];
            string product_id = split_data[1];
            string token = split_data[2];

            full_ver_random_id = GenerateRandomID(FULL_VER_KEY_LENGTH_DUMMY);
            string body = string.Format("{0}` {1}` {2}` {3}` {4}` {5}", full_ver_random_id, device_id, mac_addr, package_name, product_id, token);
            request_idx = REQUEST.VERIFY_RECEIPT;
            RequestToServer("in_app/verify_receipt_full_ver.php", body);
        }

        public void FailedTransaction()
        {
            showDelayMessageBox(2, 84);
            closeConnectingVC();
        }

        public void FailedFullVerState()
        {
            // Only clears the flag; a saved key file is left in place.
            gl.FullVersion = 0;
            closeConnectingVC();
        }

        // 영문자와 숫자로 이루어진 ~ 자리 랜덤키 발생
        private string GenerateRandomID(int length)
        {
            string chars        = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
            StringBuilder build = new StringBuilder();
            int len             = chars.Length;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    rng.GetBytes(buffer);
                    // Each character comes from four random bytes read as an unsigned integer
                    // modulo 36. For example, 40 gives index 4, which is 'E'.
                    build.Append(chars[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)len)]);
                }
            }

            return build.ToString();
        }

        /// <summary>
        /// Stores "random id` server key", encoded with TGEncode, in the framed layout of
        /// WriteKeyString. If creating or writing the file throws, only the overlay closes and
        /// FullVersion keeps its old value. On success the game becomes full version, and on Title
        /// or CompanyLogo the full-version button is hidden and notice 26 is shown.
        /// </summary>
        private void SaveServerKey(string server_key)
        {        
            string serial_data = string.Format("{0}` {1}", full_ver_random_id, server_key);
            string encoded_data = TGlib.TGEncode.Encode(serial_data);

            FileStream file;
            try
            {
                file = File.Create(file_path);
                WriteKeyString(file, encoded_data);
            }
            catch (Exception)
            {
                closeConnectingVC();
                return;
            }

            file.Close();

            closeConnectingVC();
            gl.FullVersion = 1;

            if (SceneManager.GetActiveScene().name.Equals("Title") || SceneManager.GetActiveScene().name.Equals("CompanyLogo"))
            {
                GameObject vcGameObj = GameObject.Find ("TitleVC");
                if (vcGameObj != null)
                {
                    vcGameObj.GetComponent<TitleManager>().ShowFullButton(false);
                }
                showDelayMessageBox(1, 26);
            }

            return;
        }

        /// <summary>
        /// Rebuilds a check string from the stored random id: TGEncode first, then EncodeWithKey
        /// with the device id and again with the MAC address. It must equal the slice of the same
        /// length in the decoded text. A mismatch, a wrong field count or any exception deletes the
        /// file.
        /// </summary>
        private void VerifyEncodedKey()
        {
            string decrypted_data;
            try
            {
                FileStream file = File.Open(file_path, FileMode.Open);
                decrypted_data  = ReadKeyString(file);
                decrypted_data  = TGlib.TGEncode.Decode(decrypted_data);

                file.Close();

                string[] split_data = Regex.Split(decrypted_data, "` ");
                if (split_data.Length != 2)
                {
                    closeConnectingVC();
                    DeleteFullVerFile();
                    return;
                }

                string random_key = split_data[0];
                string server_key = split_data[1];

                // Characters 22 through 41 of the 50-character id. A shorter id throws and ends in
                // the catch below.
                random_key = random_key.Substring(FULL_VER_KEY_START_OFFSET, FULL_VER_KEY_LENGTH);
                string str  = TGlib.TGEncode.Encode(random_key);
                str         = EncodeWithKey(str, device_id);
                str         = EncodeWithKey(str, mac_addr);

                closeConnectingVC();

                // The 50-character random id and the two-character separator take indexes 0 to 51,
                // so index 71 falls 19 characters into the server key, matching
                // SERVER_KEY_START_OFFSET.
                int start   = 71;
                decrypted_data = decrypted_data.Substring(start, str.Length);

                if (!str.Equals(decrypted_data))
                {
                    DeleteFullVerFile();
                    return;
                }

                gl.FullVersion = 1;
                file_checked = true;

                // GameMain replaces the current scenes and Airport is added on top of it.
                if (check_state == CHECK_STATE.LOAD_GAME)
                {
                    SceneManager.LoadScene("GameMain");
                    SceneManager.LoadScene("Airport", LoadSceneMode.Additive);
                }
                else if (check_state == CHECK_STATE.TURN_OVER)
                {
                    if (SceneLoader.MainButtonMgr != null)
                    {
                        SceneLoader.MainButtonMgr.ShowNextTurnMessage();
                    }
                }
                else if (check_state == CHECK_STATE.START_GAME || check_state == CHECK_STATE.PURCHASE_IN_TITLE)
                {
                    // 구매한 후 title에 머물러 있는 경우
                    GameObject vcGameObj = GameObject.Find ("TitleVC");
                    if (vcGameObj != null)
                    {
                        vcGameObj.GetComponent<TitleManager>().ShowFullButton(false);
                    }
                }
            }
            catch (Exception)
            {
                DeleteFullVerFile();
                closeConnectingVC();
                return;
            }
        }

        /// <summary>
        /// Writes a 17-byte header (one byte and four 32-bit integers), the marker byte 6, another
        /// integer, the length-prefixed UTF-8 string and a trailing byte 11. ReadKeyString depends
        /// on this exact layout.
        /// </summary>
        private static void WriteKeyString(Stream stream, string value)
        {
            BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write((byte)0);
            writer.Write(1);
            writer.Write(-1);
            writer.Write(1);
            writer.Write(0);
            writer.Write((byte)6);
            writer.Write(1);
            writer.Write(value);
            writer.Write((byte)11);
            writer.Flush();
        }

        /// <summary>
        /// Skips the 17 header bytes and throws InvalidDataException unless the next byte is 6. It
        /// then skips the following integer and returns the string; the trailing byte is never
        /// read.
        /// </summary>
        private static string ReadKeyString(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
            reader.ReadBytes(17);
            if (reader.ReadByte() != 6)
            {
                throw new InvalidDataException();
            }
            reader.ReadInt32();
            return reader.ReadString();
        }

        /// <summary>
        /// Revokes the full version and removes the file. On GameMain it also saves slot 5, resets
        /// game data and returns to Title. Exceptions are swallowed, and FullVersion is already 0
        /// by then.
        /// </summary>
        private void DeleteFullVerFile()
        {
            try
            {
                gl.FullVersion = 0;
                File.Delete(file_path);

                if (SceneManager.GetActiveScene().name.Equals("GameMain"))
                {
                    TextFileMgr.SaveGameSlot(5);
                    gl.DataReInit();
                    SceneManager.LoadScene("Title");
                }
            }
            catch (Exception) { return; }
        }

        protected override void closeMessageYes ()
        {
            base.closeMessageYes ();

            // Only a yes to question 206 continues to the purchase; the overlay stays up while
            // Android handles it.
            if (gl.MessageIndex == 206)
            {
                loadConnectingVC();
                UpgradeFullVer();
            }
        }

        /// <summary>
        /// A version reply must be exactly "1.0.0" to continue to the account check, otherwise
        /// error 75 is shown. The other replies are split by backtick-space, with the success token
        /// last and the server key first; "KEY` full_ver_code_ok" saves "KEY". A failed code
        /// request shows the raw reply in brackets with error 15.
        /// </summary>
        private void ResponseFromServer(string content)
        {
            if (request_idx == REQUEST.CHECK_VERSION_0 || request_idx == REQUEST.CHECK_VERSION_1)
            {
                if (content.Equals("1.0.0"))
                {
                    loadConnectingVC();
                    CheckGoogleAccountFullVer();
                }
                else
                {
                    showDelayMessageBox(2, 75);
                }
            }
            else if (request_idx == REQUEST.VERIFY_RECEIPT)
            {
                string[] split_data = Regex.Split(content, "` ");
                if (split_data[split_data.Length - 1].Equals("in_app_full_ver_ok"))
                {
                    SaveServerKey(split_data[0]);
                    showDelayMessageBox(1, 82);
                }
                else
                {
                    showDelayMessageBox(2, 85);
                }
            }
            else if (request_idx == REQUEST.GENERATE_FULL_VER_CODE)
            {
                string[] split_data = Regex.Split(content, "` ");
                if (split_data[split_data.Length - 1].Equals("full_ver_code_ok"))
                {
                    SaveServerKey(split_data[0]);
                }
                else
                {
                    gl.MessageAdd = string.Format("[{0}]", content);
                    showDelayMessageBox(2, 15);
                }
            }
        }

        /// <summary>
        /// The two-argument overload always shows the overlay before the coroutine starts.
        /// </summary>
        private void RequestToServer(string php_file, string body, bool showConnectingVC)
        {
            if (showConnectingVC)
            {
                loadConnectingVC();
            }
            StartCoroutine(Request(php_file, body));
        }

        private void RequestToServer(string php_file, string body)
        {
            RequestToServer(php_file, body, true);
        }

        /// <summary>
        /// Keeps at most one overlay; closeConnectingVC sets the field to null so the next load
        /// creates a new one.
        /// </summary>
        private void loadConnectingVC()
        {
            if (connecting_vc == null)
            {
                connecting_vc = Instantiate(Resources.Load("Prefabs/Misc/ConnectingVC")) as GameObject;
            }
        }

        private void closeConnectingVC()
        {
            if (connecting_vc != null)
            {
                Destroy(connecting_vc);
                connecting_vc = null;
            }
        }

        /// <summary>
        /// Posts the TGEncode-encoded body as form field at4 to Global.IP plus the script name. It
        /// makes up to five attempts, each dropped after www_timeout seconds of game time, with 0.1
        /// s between failures. The first success goes to ResponseFromServer.
        /// </summary>
        IEnumerator Request(string php_file, string body)
        {
            string url = Global.IP + php_file;

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
            headers.Add("User-Agent", "AirTycoon4");
      
            string encoded_data = TGlib.TGEncode.Encode(body);
            string data = "at4=" + encoded_data;

            WWW www = null;

            for (int i = 0; i < 5; i++)
            {
                // 타임아웃 체크
                float startTime = Time.time;
                bool  failed = false;
                
                www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);
                while (!failed && !www.isDone)
                {
                    if (Time.time - startTime > www_timeout)
                    {
                        if (www != null)
                        {
                            www.Dispose();
                            // A null www marks a timeout, which is reported below as "The request
                            // timed out" rather than as a server error.
                            www = null;
                        }
                        failed = true;
                        break;
                    }
                    yield return null;
                }

                // 타임아웃 체크 종료

                if (www == null || !String.IsNullOrEmpty(www.error))
                {
                    failed = true;
                }

                if (failed)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    break;
                }
            }

            closeConnectingVC();

            if (www == null || !String.IsNullOrEmpty(www.error))
            {
                string err_msg;
                if (www == null)
                {
                    err_msg = "The request timed out";
                }
                else
                {
                    err_msg = www.error;
                }

                // A failed first version check switches Global.IP and retries once. A failed retry
                // switches it again and shows error 69, with the message in MessageAdd.
                if (request_idx == REQUEST.CHECK_VERSION_0)
                {
                    Global.IP = "http://203.0.113.10:8284/AT4/";
                    www_timeout = 5f;
                    request_idx = REQUEST.CHECK_VERSION_1;
                    RequestToServer("version.php", string.Empty);
                }
                else if (request_idx == REQUEST.CHECK_VERSION_1)
                {
                    Global.IP = "http://fullver-backup.example:8284/AT4/";
                    gl.MessageAdd = string.Format("[{0}]", err_msg);
                    showMessageBox(2, 69);
                }
                else
                {
                    gl.MessageAdd = string.Format("[{0}]", err_msg);
                    showMessageBox(2, 69);
                }
            }
            else
            {
                string r_data = www.text;
                ResponseFromServer(r_data);
            }
        }

        /// <summary>
        /// XORs each UTF-8 byte of param with the key byte at the same index modulo the key length
        /// and with the previous output byte, then Base64-encodes the result. Bytes 0x41, 0x42 with
        /// key "K" (0x4B) give 0x0A, then 0x42^0x4B^0x0A = 0x03.
        /// </summary>
        private static string EncodeWithKey(string param, string key)
        {
            byte[] base64Param = System.Text.Encoding.UTF8.GetBytes(param);
            byte[] base64Key = System.Text.Encoding.UTF8.GetBytes(key);

            byte f = (byte)0;
            byte prev_f = (byte)0;
            int key_len = key.Length;
            byte[] encoded = new byte[base64Param.Length];

            for (int i = 0; i < base64Param.Length; i++)
            {
                f = (byte)(base64Param[i] ^ base64Key[i % key_len] ^ prev_f);
                prev_f = f;
                encoded[i] = f;
            }

            return System.Convert.ToBase64String(encoded);
        }
    }
}
