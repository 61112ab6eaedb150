using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Web;


namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for clsDatabaseStuff.
	/// </summary>
	public class clsDatabaseStuff
	{
	
        /// <summary>
        /// Opens a new connection on every call and runs sSQL as given, with no parameters. The
        /// connection stays open until the caller closes the returned reader.
        /// </summary>
        public MySqlDataReader FillDataReader(string sSQL)
        {
            string sCon = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
            MySqlConnection myConn = new MySqlConnection(sCon);
            MySqlCommand myComm = new MySqlCommand(sSQL);
            
            myComm.Connection = myConn;
            myConn.Open();
            // CloseConnection ties the connection to the reader, so closing the reader also closes
            // the connection. It cannot be closed here because the reader still reads through it.
            MySqlDataReader rdr = myComm.ExecuteReader(CommandBehavior.CloseConnection);
            return rdr;

        }

        /// <summary>
        ///  Runs a parameterized query and returns a reader that closes its connection
        /// </summary>
        public MySqlDataReader FillDataReader(string sSQL, params MySqlParameter[] parameters)
        {
            // Same lifetime as the overload above: the caller must close the reader to release the
            // connection.
            string sCon = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
            MySqlConnection myConn = new MySqlConnection(sCon);
            MySqlCommand myComm = new MySqlCommand(sSQL, myConn);
            // Parameters must be attached before execution. With an empty params array the
            // statement runs with no parameters.
            myComm.Parameters.AddRange(parameters);

            myConn.Open();
            return myComm.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Opens a new connection for a single non-query statement and closes it once the statement
        /// has run.
        /// </summary>
        public void ExecuteSQL(string sSQL)
        {
            string sCon = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
            MySqlConnection myConn = new MySqlConnection(sCon);
            MySqlCommand myComm = new MySqlCommand(sSQL);

            myComm.Connection = myConn;
            myConn.Open();
            myComm.CommandText = sSQL;
            myComm.ExecuteNonQuery();
            myConn.Close();

        }

        /// <summary>
        ///  Runs a parameterized statement
        /// </summary>
        public void ExecuteSQL(string sSQL, params MySqlParameter[] parameters)
        {
            // Each call uses its own connection, so two calls never share a transaction.
            string sCon = "Database=intranet; Data Source=localhost;User Id=user1;Password=YOUR_PASSWORD";
            MySqlConnection myConn = new MySqlConnection(sCon);
            MySqlCommand myComm = new MySqlCommand(sSQL, myConn);
            myComm.Parameters.AddRange(parameters);

            myConn.Open();
            myComm.ExecuteNonQuery();
            myConn.Close();
        }

        /// <summary>
        ///  ENCRYPTS A STRING USING RIJYNDAEL
        /// </summary>
        public string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Convert strings into byte arrays.
            // Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8
            // encoding.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            // Decrypt must get the same passPhrase, saltValue, hashAlgorithm, passwordIterations,
            // initVector and keySize, or the key and IV will not match. With Rijndael's default
            // 128-bit block, initVector must give 16 ASCII bytes. keySize is in bits: 256 gives a
            // 32-byte key.
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // The UTF8Encoding encoder transcodes the string into UTF-8 before
            // returning the bytes.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // First, we must create a password, from which the key will be
            // derived. This password will be generated from the specified
            // passphrase and salt value. The password will be created using the
            // specified hash algorithm. Password creation can be done in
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

            // Generate encryptor from the existing key bytes and initialization
            // vector. Key size will be defined based on the number of the key
            // bytes.
            ICryptoTransform Encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream();

            // Define cryptographic stream (always use Write mode for encryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);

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

        /// <summary>
        /// RETURNS A DATASET CREATED FROM THE GIVEN SQL STATEMENT
        /// </summary>
        public DataSet FillDatasetSqlServer(string sSQL, string DataSource, string DB, string UID, string PWD)
        {
            // Each value is inserted as it stands into the keyword=value connection string.
            string sCon = "Database=" + DB + "; Data Source=" + DataSource + ";User Id=" + UID + ";Password=" + PWD;
            SqlConnection myConn = new SqlConnection(sCon);
            SqlDataAdapter DataAdapter = new
            SqlDataAdapter(sSQL, myConn);
            DataSet ds = new DataSet();

            try
            {
                // Fill opens the connection itself and closes it again afterwards, so the finally
                // block usually finds it already closed. The result goes into a table named
                // "tmpDS".
                DataAdapter.Fill(ds, "tmpDS");

            }
            catch (Exception e)
            {

                throw e;

            }
            finally
            {
                if (myConn.State == ConnectionState.Open)
                    myConn.Close();
            }
            return ds;

        }

        /// <summary>
        /// DECRYPTS A RIJNDAEL ENCRYPTED STRING
        /// </summary>
        public string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Convert strings defining encryption key characteristics into byte
            // arrays. Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8
            // encoding.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            // cipherText must be the Base64 output of Encrypt. Text that is not Base64 makes
            // FromBase64String throw a FormatException before any key is derived.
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
            ICryptoTransform Decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            // Define cryptographic stream (use Read mode for decryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);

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

        /// <summary>
        ///  Maps a path of the portal application (/Intranet/...) to its folder. Where the server maps no
        ///  path across applications (Mono), the setting IntranetPath names the portal's folder, relative
        ///  to this application's folder; without it Server.MapPath maps the path.
        /// </summary>
        public static string MapPortalPath(string virtualPath)
        {
            // Without the IntranetPath setting the current HttpContext is required, because
            // Server.MapPath maps the path.
            string portalDir = System.Web.Configuration.WebConfigurationManager.AppSettings["IntranetPath"];
            if (portalDir == null)
                return HttpContext.Current.Server.MapPath(virtualPath);
            // virtualPath must start with "/Intranet". For "/Intranet//Documents/a.pdf",
            // Substring(9) gives "//Documents/a.pdf" and TrimStart makes it "Documents/a.pdf".
            // With app path "/srv/admin/" and IntranetPath "../Intranet", GetFullPath resolves the
            // result to "/srv/Intranet/Documents/a.pdf".
            return Path.GetFullPath(Path.Combine(Path.Combine(HttpRuntime.AppDomainAppPath, portalDir), virtualPath.Substring("/Intranet".Length).TrimStart('/')));
        }

    }
}
