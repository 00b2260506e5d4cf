/*
 * Encrypts and decrypts text with Triple DES, using a 16-byte key made by hashing the passphrase's
 * UTF-8 bytes with MD5. EncryptString and DecryptString use the same key derivation, ECB mode and
 * PKCS7 padding, so text encrypted by one is read back by the other when the same passphrase is
 * given. Ciphertext travels as Base64 text. Both methods clear their crypto providers in a finally
 * block. DecryptString reports any failure as null, while a failure in EncryptString surfaces as
 * an exception from its final Base64 step.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

namespace NS_PelroVel
{
    /// <summary>
    /// This is Triple DES Encryption class. It contains methods for encrypting / decrypting
    /// message with a passphrase
    /// </summary>
    public class EncryptionManager
    {
        /// <summary>
        /// Both methods are static, so an instance holds no state and is not needed to call them.
        /// </summary>
        public EncryptionManager()
        {

        }

        /// <summary>
        /// This is to Decrypt an encrypted string for a givven passphrase
        /// </summary>
        /// <param name="Message">Encrypted string</param>
        /// <param name="Passphrase">Encryption key</param>
        /// <returns>Decrypted string, or null when the message cannot be decrypted</returns>
        public static string DecryptString(string Message, string Passphrase)
        {
            string Results = "";
            // Stays null unless TransformFinalBlock succeeds.
            byte[] Results1 = null;
            System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();

            // A null argument, bad Base64 or a padding error during decryption is caught below and
            // turned into a null result.
            try
            {
                // Step 1. We hash the passphrase using MD5
                // We use the MD5 hash generator as the result is a 128 bit byte array
                // which is a valid length for the TripleDES encoder we use below
                MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
                byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

                // Step 2. Create a new TripleDESCryptoServiceProvider object
                TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

                // Step 3. Setup the decoder
                TDESAlgorithm.Key = TDESKey;
                // ECB needs no IV, so only the key has to match, and equal plaintext with an equal
                // passphrase always gives equal ciphertext.
                TDESAlgorithm.Mode = CipherMode.ECB;
                // PKCS7 always adds 1 to 8 bytes, so a 5-byte message becomes 8 bytes and an
                // 8-byte message becomes 16.
                TDESAlgorithm.Padding = PaddingMode.PKCS7;

                // Step 4. Convert the input string to a byte[]
                try
                {
                    // Throws FormatException for text that is not valid Base64, and the outer
                    // catch turns that into null.
                    byte[] DataToDecrypt = Convert.FromBase64String(Message);

                    // Step 5. Attempt to decrypt the string
                    ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
                    // A wrong passphrase typically fails here, in the padding check, with a
                    // CryptographicException.
                    Results1 = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
                }
                finally
                {
                    // Clear the TripleDes and Hashprovider services of any sensitive information
                    TDESAlgorithm.Clear();
                    HashProvider.Clear();
                }

                // Step 6. Return the decrypted string in UTF8 format
                Results = UTF8.GetString(Results1);
            }
            catch (Exception)
            {
                // Null lets callers tell a failure apart from an encrypted empty string, which
                // decrypts to an empty string.
                Results = null;
                try
                {
                    Message.ToString();
                }
                catch(Exception ex)
                {
                    ex.Message.ToString();
                }
            }

            return Results;
        }

        /// <summary>
        /// This is to Encrypt a string using a givven passphrase
        /// </summary>
        /// <param name="Message">String to Encrypt</param>
        /// <param name="Passphrase">Encryption Key</param>
        /// <returns>An encrypted string</returns>
        public static string EncryptString(string Message, string Passphrase)
        {
            // A failure before encryption completes leaves this null, and Convert.ToBase64String
            // then throws ArgumentNullException to the caller.
            byte[] Results = null;

            try
            {
                System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();

                // Step 1. We hash the passphrase using MD5
                // We use the MD5 hash generator as the result is a 128 bit byte array
                // which is a valid length for the TripleDES encoder we use below
                MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
                byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

                // Step 2. Create a new TripleDESCryptoServiceProvider object
                TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

                // Step 3. Setup the encoder
                TDESAlgorithm.Key = TDESKey;
                // These settings must match those in DecryptString for its output to be read back.
                TDESAlgorithm.Mode = CipherMode.ECB;
                TDESAlgorithm.Padding = PaddingMode.PKCS7;

                // Step 4. Convert the input string to a byte[]
                byte[] DataToEncrypt = UTF8.GetBytes(Message);

                // Step 5. Attempt to encrypt the string
                try
                {
                    ICryptoTransform Encryptor = TDESAlgorithm.CreateEncryptor();
                    Results = Encryptor.TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
                }
                finally
                {
                    // Clear the TripleDes and Hashprovider services of any sensitive information
                    TDESAlgorithm.Clear();
                    HashProvider.Clear();
                }
            }
            catch (Exception)
            {

            }

            // Step 6. Return the encrypted string as a base64 encoded string
            return Convert.ToBase64String(Results);
        }
    }
}
