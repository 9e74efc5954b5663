/*
 * Reads an encrypted RSA key pair from an XML configuration file and decrypts both halves with a
 * fixed passphrase through EncryptDecrypt.Decrypt. The two getters load the pair lazily, so the
 * file is read only while a cached key is still null or empty. RsaEncrypt, RsaDecrypt and
 * ExportPublicKeyToPem each build a fresh RSACryptoServiceProvider from the cached XML key on
 * every call. Text crosses the RSA boundary as UTF-8 bytes carried in Base64.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Configuration;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
namespace CommonClass
{
    /// <summary>
    /// Reads the RSA key pair from the active RsaKeyPair row of elneNorConfig.xml, caches it in
    /// static fields, and uses it for PKCS#1 v1.5 encryption, decryption and PEM export.
    /// </summary>
    public class ClsRSAOperations
    {
        private static readonly string passValue = "KEY_PAIR_PASSPHRASE_PLACEHOLDER";
        /// <summary>
        /// Both fields hold keys in the RSA XML format that FromXmlString expects, and they are
        /// shared static state for the whole process.
        /// </summary>
        private static string rsaPublicKey;
        private static string rsaPrivateKey;

        public static string GetPrivateKey()
        {
            // LoadKeyPair fills both fields, so calling either getter first also caches the other
            // key.
            if (string.IsNullOrEmpty(rsaPrivateKey))
                LoadKeyPair();

            return rsaPrivateKey;
        }

        public static string GetPublicKey()
        {
            if (string.IsNullOrEmpty(rsaPublicKey))
                LoadKeyPair();

            return rsaPublicKey;
        }
        private static void LoadKeyPair()
        {
            // The parts are joined by plain concatenation, so the configured paths must end in a
            // separator themselves. A missing setting adds nothing, because concatenating a null
            // string yields an empty string.
            string fullFilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "elneNorConfig.xml";
            if (!File.Exists(fullFilePath))
            {
                throw new FileNotFoundException("Elnenor configuration file not found");
            }
            var xDoc = XDocument.Load(fullFilePath);

            // The match is case-sensitive: IsActive must be exactly "true". Every Row must carry
            // both IsActive and Name, because Value is read straight off the result of Attribute.
            var  targetElement = xDoc.Descendants("Row")
                .Where(e => e.Attribute("IsActive").Value.Equals("true")
                && e.Attribute("Name").Value.Equals("RsaKeyPair"))
                .FirstOrDefault();
            if (targetElement == null)
            {
                throw new ArgumentNullException("RSA Key pair value not found.");
            }
            else
            {
                string encryptedPublicKey = targetElement.Attribute("RsaPublicKey").Value;
                string encryptedPrivateKey = targetElement.Attribute("RsaPrivateKey").Value;
                // Both attributes must exist, since Value is read before this check, and both must
                // be non-empty.
                if (string.IsNullOrEmpty(encryptedPublicKey) || string.IsNullOrEmpty(encryptedPrivateKey))
                {
                    throw new ArgumentNullException("RSA Key pair value not found.");
                }
                else
                {
                    //  Decrypt and cache RsaKeys
                    ClsRSAOperations.rsaPublicKey = EncryptDecrypt.Decrypt(encryptedPublicKey, passValue);
                    // If this second decryption throws, the public key stays cached while the
                    // private key stays empty. The next GetPrivateKey call then reloads both keys.
                    ClsRSAOperations.rsaPrivateKey = EncryptDecrypt.Decrypt(encryptedPrivateKey, passValue);
                }

            }
        }
        private static void GenerateAndUpdateKeyPair()
        {
        }
        /// <summary>
        /// Update generated RsaPublicKey and RsaPrivateKey into elneNorConfig.xml
        /// </summary>
        private static void UpdateRsaKeyPair()
        {
            string privateKey = "RSA_PRIVATE_KEY_XML_PLACEHOLDER";

            //PROD PUBLIC KEY
                 string publicKey = "<RSAKeyValue><Modulus>11hmIgmowgiLoHqpSysIZ3wwA18MI+rflG90qb1+REC/vrFrVL5E2E6yU4H+Hya3TyaG1YF/qGTPyqdx08lL8L9/WFav6exE8PS/z1Yt8ii4jcNf9tlR0/9GFK3jj65B0CtSXgccGwR+0F6VZ82t1B4B9lwnCjpMcqVW232cjmyOuqJvZLRUCkPSEm7x5ntAWn40CRijnYB5WVDyfC9DaYuKHc+o0uZFzV1tBY+/EosD5R87GhZf1Y3C24848YrO4mefbu9GVLC+SlaBA0IHdOTae6KnZ8nz7h+ukmKBPVxuSPUHeKJFL9EnwzrBAZjqhT1X+a6B0CwTsMtzWWsEtQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";


            string fullFilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "elneNorConfig.xml";
            if (!File.Exists(fullFilePath))
            {
                throw new FileNotFoundException("Elnenor configuration file not found");
            }
            var xDoc = XDocument.Load(fullFilePath);

            var targetElement = xDoc.Descendants("Row")
                .Where(e => e.Attribute("IsActive").Value.Equals("true")
                && e.Attribute("Name").Value.Equals("RsaKeyPair"))
                .FirstOrDefault();
            if (targetElement != null)
            {
                //Encrypt RSAKeys generated
                string encryptedPrivateKey = EncryptDecrypt.Encrypt(privateKey, passValue);
                string encryptedPublicKey = EncryptDecrypt.Encrypt(publicKey, passValue);

                targetElement.SetAttributeValue("RsaPrivateKey", encryptedPrivateKey);
                targetElement.SetAttributeValue("RsaPublicKey", encryptedPublicKey);
                //update encrypted RSA keys in elneNorConfig.xml
                xDoc.Save(fullFilePath);
            }
        }
        public static string ExportPublicKeyToPem()
        {
            using RSACryptoServiceProvider rsaPublic = new RSACryptoServiceProvider();
            rsaPublic.FromXmlString(GetPublicKey());

            // Passing false exports only the modulus and the exponent.
            RSAParameters parameters = rsaPublic.ExportParameters(false);


            // The modulus and exponent form the PKCS#1 RSAPublicKey sequence. That sequence is
            // then wrapped in a SubjectPublicKeyInfo with the rsaEncryption algorithm identifier,
            // which is the layout a "BEGIN PUBLIC KEY" block expects.
            DerSequence publicKeySequence = new DerSequence(new DerInteger(parameters.Modulus), new DerInteger(parameters.Exponent));

            byte[] publicKeybytes = new SubjectPublicKeyInfo(new
                             AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.113549.1.1.1")),
                             publicKeySequence.GetDerEncoded()).GetEncoded();

            StringBuilder pem = new StringBuilder();
            pem.AppendLine("-----BEGIN PUBLIC KEY-----");
            // The Base64 body is written on a single line, without 64-character wrapping.
            pem.AppendLine(Convert.ToBase64String(publicKeybytes));
            pem.AppendLine("-----END PUBLIC KEY-----");

            return pem.ToString();
        }
        /// <summary>
        /// This function encrypts given message using publicKey stored in ConfigParam its expected to pass message string 
        /// where variable length is 240 and encrypted message is converted to 16 bit string
        /// respectively which is later persiet into XmlFileMetaData table before process get initiated to
        /// save IsEncrypted = true in XmlFileMetaData table -03-03-2023
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string RsaEncrypt(string message)
        {
            using RSACryptoServiceProvider rsaPublic = new RSACryptoServiceProvider();
            rsaPublic.FromXmlString(GetPublicKey());

            byte[] toEncryptedBytes = Encoding.UTF8.GetBytes(message);
            // PKCS#1 v1.5 padding limits the plaintext to the key length minus 11 bytes. For
            // example, a 2048-bit key accepts at most 256 - 11 = 245 UTF-8 bytes, and a longer
            // message makes Encrypt throw.
            byte[] toEncrypted = rsaPublic.Encrypt(toEncryptedBytes, RSAEncryptionPadding.Pkcs1);

            // The ciphertext is always as long as the key, so a 2048-bit key gives 256 bytes, or
            // 344 Base64 characters.
            return Convert.ToBase64String(toEncrypted);

        }
        /// <summary>
        /// This function decrypts given base64 encoded message using privateKey stored in ConfigParam
        /// </summary>
        /// <param name="encryptedMessage"></param>
        /// <returns></returns>
        public static string RsaDecrypt(string encryptedMessage)
        {

            // Callers may strip the trailing '=' padding. For example, a 342-character input
            // leaves remainder 2, so "==" is added and the length becomes 344.
            int remainder = encryptedMessage.Length % 4;
            if(remainder > 0)
            {
                encryptedMessage += new string('=', 4 - remainder);
            }

            using RSACryptoServiceProvider rsaPrivate = new RSACryptoServiceProvider();
            rsaPrivate.FromXmlString(GetPrivateKey());

            // Throws FormatException if the text is not valid Base64 after padding.
            byte[] tempBytes = Convert.FromBase64String(encryptedMessage);
            byte[] decryptedBytes = tempBytes;

            // Throws CryptographicException when the ciphertext was not made with the matching
            // public key or its padding does not check out.
            decryptedBytes = rsaPrivate.Decrypt(tempBytes, RSAEncryptionPadding.Pkcs1); 

            return Encoding.UTF8.GetString(decryptedBytes);
        }
    }

}
