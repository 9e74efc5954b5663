/*
 * Checks the CommonClass helpers: XML load and save guarded by a mutex per file path, string
 * encryption and hashing, the XorC helper, random passwords, and RSA operations whose keys come
 * from an encrypted config row. Before each RSA check WriteKeyRow resets the class's cached keys
 * and rewrites that config, so every assertion sees the keys of the file it just wrote.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using CommonClass;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Xunit;

namespace Program.Tests
{
    public class SecurityTests
    {
        /// <summary>
        /// Failures come back as values, not exceptions: false for a null document, a blank path or
        /// a missing folder, and null for a null path, an absent file or the unclosed root written
        /// just before the last check.
        /// </summary>
        [Fact]
        public void LockedXmlFilesRoundTripAndReportMissingFiles()
        {
            string file = TestSettings.NewFolder() + "XML_Data.xml";
            var doc = new XDocument(new XElement("Rows", new XElement("Row", new XAttribute("Id", "7"))));

            Assert.True(ClsParallelFileOperations.SaveXDocument(doc, file));
            Assert.Equal("7", ClsParallelFileOperations.GetXDocument(file).Root.Element("Row").Attribute("Id").Value);

            Assert.False(ClsParallelFileOperations.SaveXDocument(null, file));
            Assert.False(ClsParallelFileOperations.SaveXDocument(doc, " "));
            Assert.False(ClsParallelFileOperations.SaveXDocument(doc, TestSettings.NewFolder() + "missing/XML_Data.xml"));
            Assert.Null(ClsParallelFileOperations.GetXDocument(null));
            Assert.Null(ClsParallelFileOperations.GetXDocument(file + ".absent"));
            File.WriteAllText(file, "<Rows>");
            Assert.Null(ClsParallelFileOperations.GetXDocument(file));
        }

        /// <summary>
        /// A second acquire from another thread, made while the lock is held, returns null after
        /// its wait, while a wait that overlaps the release succeeds. Other threads are needed
        /// because a Mutex is re-entrant for the thread that owns it, so a second call here would
        /// succeed.
        /// </summary>
        [Fact]
        public void AquireMutexHoldsTheFileLockUntilReleased()
        {
            string file = TestSettings.NewFolder() + "XML_Locked.xml";
            var held = ClsParallelFileOperations.AquireMutex(file);
            Assert.NotNull(held);

            Assert.Null(OnOtherThread(() => ClsParallelFileOperations.AquireMutex(file)));
            Mutex waited = null;
            // The release happens on the waiter's own thread, since only the thread that owns a
            // Mutex may release it.
            var waiter = new Thread(() => ClsParallelFileOperations.ReleaseMutex(waited = ClsParallelFileOperations.AquireMutex(file)));
            waiter.Start();
            // Lets the waiter start blocking before the held lock is released.
            Thread.Sleep(200);
            ClsParallelFileOperations.ReleaseMutex(held);
            waiter.Join();
            Assert.NotNull(waited);
            ClsParallelFileOperations.ReleaseMutex(null);
        }

        /// <summary>
        /// Runs work on a fresh thread and waits for it, so the lock is tried by a thread other
        /// than the test's own.
        /// </summary>
        private static T OnOtherThread<T>(Func<T> work)
        {
            T result = default(T);
            var thread = new Thread(() => result = work());
            thread.Start();
            thread.Join();
            return result;
        }

        /// <summary>
        /// A pass changes the ciphertext, and a different pass on decryption surfaces as a
        /// CryptographicException or a subtype of it. Null or empty input gives an empty string.
        /// The non-ASCII letter checks that the text encoding survives the round trip, and the hash
        /// is pinned as upper-case hex.
        /// </summary>
        [Fact]
        public void EncryptDecryptRoundTripsWithAndWithoutAPass()
        {
            string cipher = EncryptDecrypt.Encrypt("Secret ü 123");
            string withPass = EncryptDecrypt.Encrypt("Secret ü 123", "extra");

            Assert.Equal("Secret ü 123", EncryptDecrypt.Decrypt(cipher));
            Assert.Equal("Secret ü 123", EncryptDecrypt.Decrypt(withPass, "extra"));
            Assert.NotEqual(cipher, withPass);
            Assert.ThrowsAny<CryptographicException>(() => EncryptDecrypt.Decrypt(withPass, "other"));
            Assert.Equal("", EncryptDecrypt.Encrypt(null));
            Assert.Equal("", EncryptDecrypt.Decrypt("", "extra"));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", EncryptDecrypt.GetMD5Hash("abc"));
        }

        /// <summary>
        /// XorC with the same key undoes itself, text behind the prefix written in front of it
        /// decodes as if it stood alone, and empty input returns a message instead of throwing.
        /// </summary>
        [Fact]
        public void XorCIsItsOwnInverseAndDropsTheMarkedPrefix()
        {
            string hidden = Encrypt.XorC("Report-42", "k3y");

            Assert.NotEqual("Report-42", hidden);
            Assert.Equal("Report-42", Encrypt.XorC(hidden, "k3y"));
            Assert.Equal("Report-42", Encrypt.XorC("xxx123" + hidden, "k3y"));
            Assert.Equal("Q", Encrypt.XorC(Encrypt.XorC("Q", "k3y"), "k3y"));
            Assert.Equal("Invalid argument(s) used", Encrypt.XorC("", "k3y"));
            Assert.Equal("#End#CERT7#End#", new Encrypt().GetCertificateIdentificationString("CERT7"));
        }

        /// <summary>
        /// The output is random, so the pattern is checked over twenty draws. The first digit
        /// excludes 0, so the number part runs from 1000 to 9999.
        /// </summary>
        [Fact]
        public void RandomPasswordIsFourLettersThenFourDigits()
        {
            for (int i = 0; i < 20; i++)
            {
                Assert.Matches(new Regex("^[a-z]{4}[1-9][0-9]{3}$"), new RandomPassword().GetPassword());
            }
        }

        /// <summary>
        /// An inactive row comes first, so the code must choose by IsActive and not by position.
        /// The cached key fields are cleared by reflection so ClsRSAOperations reloads from this
        /// file, and passValue is read so both keys are encrypted with the pass the class decrypts
        /// with. Returns the public parameters for the PEM comparison.
        /// </summary>
        private static RSAParameters WriteKeyRow(string isActive = "true", bool withPrivate = true)
        {
            foreach (string name in new[] { "rsaPublicKey", "rsaPrivateKey" })
            {
                typeof(ClsRSAOperations).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            string pass = (string)typeof(ClsRSAOperations).GetField("passValue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var rsa = new RSACryptoServiceProvider(2048);
            string repository = TestSettings.NewFolder();
            Directory.CreateDirectory(repository + "Xml");
            new XElement("Rows",
                new XElement("Row", new XAttribute("IsActive", "false"), new XAttribute("Name", "RsaKeyPair")),
                new XElement("Row", new XAttribute("IsActive", isActive), new XAttribute("Name", "RsaKeyPair"),
                    new XAttribute("RsaPublicKey", EncryptDecrypt.Encrypt(rsa.ToXmlString(false), pass)),
                    new XAttribute("RsaPrivateKey", withPrivate ? EncryptDecrypt.Encrypt(rsa.ToXmlString(true), pass) : "")))
                .Save(repository + "Xml/elneNorConfig.xml");
            TestSettings.Set("RepositoryPath", repository, "XmlDataBasePath", "Xml/");
            return rsa.ExportParameters(false);
        }

        /// <summary>
        /// A 2048-bit key gives 256 cipher bytes, which Base64 turns into 86 groups of four: 344
        /// characters ending in two '=' pads. Decryption still succeeds with those pads trimmed.
        /// BigInteger with sign 1 reads the big-endian RSAParameters arrays as unsigned values.
        /// </summary>
        [Fact]
        public void RsaKeysFromTheConfigEncryptDecryptAndExportAsPem()
        {
            RSAParameters key = WriteKeyRow();

            string cipher = ClsRSAOperations.RsaEncrypt("account 1234");
            Assert.Equal(344, cipher.Length);
            Assert.Equal("account 1234", ClsRSAOperations.RsaDecrypt(cipher));
            Assert.Equal("account 1234", ClsRSAOperations.RsaDecrypt(cipher.TrimEnd('=')));

            var pem = (RsaKeyParameters)new PemReader(new StringReader(ClsRSAOperations.ExportPublicKeyToPem())).ReadObject();
            Assert.Equal(new Org.BouncyCastle.Math.BigInteger(1, key.Modulus), pem.Modulus);
            Assert.Equal(new Org.BouncyCastle.Math.BigInteger(1, key.Exponent), pem.Exponent);
        }

        /// <summary>
        /// An IsActive of "True" matches no active row, and an empty private key makes GetPublicKey
        /// fail as well. The last WriteKeyRow resets the cache before the path change, so a
        /// database folder that does not exist surfaces as FileNotFoundException.
        /// </summary>
        [Fact]
        public void RsaKeysNeedTheFileAnActiveRowAndBothValues()
        {
            WriteKeyRow("True");
            Assert.Throws<ArgumentNullException>(() => ClsRSAOperations.RsaEncrypt("x"));
            WriteKeyRow(withPrivate: false);
            Assert.Throws<ArgumentNullException>(() => ClsRSAOperations.GetPublicKey());
            WriteKeyRow();
            TestSettings.Set("XmlDataBasePath", "Absent/");
            Assert.Throws<FileNotFoundException>(() => ClsRSAOperations.RsaDecrypt("AAAA"));
        }
    }
}
