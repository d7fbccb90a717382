namespace SelreLix.Core.Crypto
{
    /// <summary>
    /// Provides a specification for encrypting and decrypting string values.
    /// </summary>
    public interface ICryptoService
    {
        /// <summary>
        /// Encrypts the specified string value.
        /// </summary>
        /// <param name="clearValue">Clear value to encrypt.</param>
        /// <returns>
        /// A string containing the encrypted value.
        /// </returns>
        string Encrypt(string clearValue);

        /// <summary>
        /// Encrypts the specified string value using using the specified encryption key.
        /// </summary>
        /// <param name="clearValue">The clear text value.</param>
        /// <param name="encryptionKey">The encryption key.</param>
        /// <returns>
        /// An encrypted representation of the value.
        /// </returns>
        string Encrypt(string clearValue, string encryptionKey);

        /// <summary>
        /// Unlike Encrypt, this takes the key and initialization vector as raw bytes and returns
        /// raw cipher bytes rather than a string. Callers handle any text form of the result
        /// themselves; AesDecryptStringFromBytes is the matching reverse step.
        /// </summary>
        byte[] AesEncryptStringToBytes(string plainText, byte[] key, byte[] iv);
        /// <summary>
        /// Decrypts the specified string value.
        /// </summary>
        /// <param name="encryptedValue">Encrypted value to decrypt.</param>
        /// <returns>
        /// A string containing the decrypted value.
        /// </returns>
        string Decrypt(string encryptedValue);

        /// <summary>
        /// Decrypts the specified string value using using the specified encryption key.
        /// </summary>
        /// <param name="encryptedValue">The encrypted value.</param>
        /// <param name="encryptionKey">The encryption key.</param>
        /// <returns>
        /// A string containing the decrypted value.
        /// </returns>
        string Decrypt(string encryptedValue, string encryptionKey);

        /// <summary>
        /// Reverse of AesEncryptStringToBytes. It takes raw cipher bytes plus the byte key and
        /// initialization vector, and returns the plain text. No string key or encoded cipher text
        /// is involved, unlike Decrypt.
        /// </summary>
        string AesDecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv);
        /// <summary>
        /// Determines whether the specified encrypted string is an encrypted representation of the specified plain text id.
        /// </summary>
        /// <param name="encryptedString">The encrypted string to be compared.</param>
        /// <param name="id">The plain text id.</param>
        /// <returns>
        ///   <c>true</c> if the specified encrypted string equals id; otherwise, <c>false</c>.
        /// </returns>
        bool EqualsDecryptId(string encryptedString, string id);

        /// <summary>
        /// Determines whether the specified encrypted string is an encrypted representation of the specified encrypted id.
        /// </summary>
        /// <param name="encryptedString">The encrypted string to be compared.</param>
        /// <param name="encryptedKey">Key with which the string is encrypted.</param>
        /// <param name="id">The plain text id.</param>
        /// <returns>
        ///   <c>true</c> if the specified encrypted string equals id; otherwise, <c>false</c>.
        /// </returns>
        bool EqualsDecryptId(string encryptedString, string encryptedKey, string id);
    }
}
