using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using MySql.Data.MySqlClient;

namespace Intranet
{
    public class clsDatabaseStuff
    {
        public clsDatabaseStuff()
        {
        }

        public MySqlDataReader FillDataReader(string sSQL)
        {
            return FillDataReader(sSQL, null);
        }

        public MySqlDataReader FillDataReader(string sSQL, params MySqlParameter[] Params)
        {
            string sConnInfo;
            MySqlConnection Conn;
            MySqlCommand Cmd;
            MySqlDataReader DR;

            sConnInfo = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
            Conn = new MySqlConnection(sConnInfo);

            Cmd = new MySqlCommand(sSQL);
            if (Params != null)
                foreach (MySqlParameter Param in Params)
                    Cmd.Parameters.Add(Param);
            bool bTryConnection = true;
            System.DateTime Start_Time = System.DateTime.Now;

            while (bTryConnection)
            {
                Conn = GetDBConnection();
                if (Conn != null) break;

                System.DateTime End_Time = System.DateTime.Now;
                System.TimeSpan difference = End_Time.Subtract(Start_Time);
                System.TimeSpan span = End_Time - Start_Time;

                if (difference.Seconds > 5) throw new ArgumentException("Database is down, contact your administrator", "original");
            }

            Cmd.Connection = Conn;
            DR = Cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

            return DR;
        }

        // The user's level in the PM application, as the PM dialogs work it out: admin is a Power User, a user not in pm_users is Read Only.
        public string PMUserLevel(string userID)
        {
            if (userID.ToLower() == "admin") return "Power User";
            MySqlDataReader DR = FillDataReader("select userlevel from user_info,pm_users where user_info.userid = pm_users.userid and user_info.userid = @UserID", new MySqlParameter("@UserID", userID));
            string level = DR.Read() ? DR["userlevel"].ToString() : "Read Only";
            DR.Close();
            return level;
        }

        public MySqlConnection GetDBConnection()
        {
            string sConnInfo;
            MySqlConnection Conn;
            sConnInfo = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
            Conn = new MySqlConnection(sConnInfo);
            try
            {
                Conn.Open();
            }
            catch (Exception wE)
            {
                return null;
            }

            return Conn;
        }

        public void ExecuteSQL(string sSQL)
        {
            ExecuteSQL(sSQL, null);
        }

        public void ExecuteSQL(string sSQL, params MySqlParameter[] Params)
        {
            string sConnInfo;
            MySqlConnection Conn;
            MySqlCommand Cmd;

            sConnInfo = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD;charset=utf8";
            Conn = new MySqlConnection(sConnInfo);

            Cmd = new MySqlCommand(sSQL);
            Cmd.Connection = Conn;
            if (Params != null)
                foreach (MySqlParameter Param in Params)
                    Cmd.Parameters.Add(Param);

            Conn.Open();
            Cmd.CommandText = sSQL;
            Cmd.ExecuteNonQuery();

            Conn.Close();
        }

        public string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Convert strings into byte arrays.
            // Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8 
            // encoding.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // Convert our plaintext into a byte array.
            // Let us assume that plaintext contains UTF8-encoded characters.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // First, we must create a password, from which the key will be derived.
            // This password will be generated from the specified passphrase and 
            // salt value. The password will be created using the specified hash 
            // algorithm. Password creation can be done in several iterations.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // Use the password to generate pseudo-random bytes for the encryption key.
            // Specify the size of the key in bytes (instead of bits).
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other symmetric key parameters.
            symmetricKey.Mode = CipherMode.CBC;

            // Generate encryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream();

            // Define cryptographic stream (always use Write mode for encryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            // Start encrypting.
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

            // Finish encrypting.
            cryptoStream.FlushFinalBlock();

            // Convert our encrypted data from a memory stream into a byte array.
            byte[] cipherTextBytes = memoryStream.ToArray();

            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            // Convert encrypted data into a base64-encoded string.
            string cipherText = Convert.ToBase64String(cipherTextBytes);

            // Return encrypted string.
            return cipherText;
        }


        // The user a frame page's Key (fr_default) was made for, as intranet_top and content_myviews read it; "" for no Key or a bad one.
        public string KeyUser(string key)
        {
            try
            {
                return Decrypt(key.Replace(" ", "+"), "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", "SHA1", 2, "IV_PLACEHOLDER16", 256);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Convert strings defining encryption key characteristics into byte
            // arrays. Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8
            // encoding.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // Convert our ciphertext into a byte array.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            // First, we must create a password, from which the key will be 
            // derived. This password will be generated from the specified 
            // passphrase and salt value. The password will be created using
            // the specified hash algorithm. Password creation can be done in
            // several iterations.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other symmetric key parameters.
            symmetricKey.Mode = CipherMode.CBC;

            // Generate decryptor from the existing key bytes and initialization
            // vector. Key size will be defined based on the number of the key
            // bytes.
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            // Define cryptographic stream (always use Read mode for decryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // Since at this point we don't know what the size of decrypted data
            // will be, allocate the buffer long enough to hold ciphertext;
            // plaintext is never longer than ciphertext.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            // Start decrypting.
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            // Convert decrypted data into a string. 
            // Let us assume that the original plaintext string was UTF8-encoded.
            string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

            // Return decrypted string.   
            return plainText;
        }

    }
}
