/*
 * Uses BouncyCastle to build a self-signed RSA certificate for server authentication and to write
 * it, with its private key, to a password-protected PKCS#12 file. GenerateCertificate returns the
 * certificate and passes the key pair out. SaveToFile needs both, so the pair from one call goes
 * into the other.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;

namespace Veldedor.Optimus.Connector
{
    public class CertificateGenerator
    {
        /// <summary>
        /// Makes a 2048-bit key. Subject and issuer are the same CN name, and the private key signs
        /// at the end, which makes the certificate self-signed.
        /// </summary>
        public static X509Certificate GenerateCertificate(string subjectName, out AsymmetricCipherKeyPair kp)
        {
            RsaKeyPairGenerator kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            kp = kpg.GenerateKeyPair();

            X509V3CertificateGenerator cg = new X509V3CertificateGenerator();

            X509Name subjectDN = new X509Name("CN=" + subjectName);
            // The serial is a 120-bit probable prime drawn with System.Random.
            BigInteger serialNumber = BigInteger.ProbablePrime(120, new Random());

            cg.SetSerialNumber(serialNumber);
            cg.SetSubjectDN(subjectDN);
            cg.SetIssuerDN(subjectDN);
            // Validity runs from seven days before now to a hundred years ahead, both in local
            // time.
            cg.SetNotAfter(DateTime.Now.AddYears(100));
            cg.SetNotBefore(DateTime.Now.Subtract(new TimeSpan(7, 0, 0, 0)));
            cg.SetSignatureAlgorithm("SHA256withRSA");
            cg.SetPublicKey(kp.Public);
            // A non-critical authority key identifier built from the certificate's own public key,
            // name and serial, consistent with self-signing.
            cg.AddExtension(
                X509Extensions.AuthorityKeyIdentifier.Id,
                false,
                new AuthorityKeyIdentifier(
                    SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(kp.Public),
                    new GeneralNames(new GeneralName(subjectDN)),
                    serialNumber));

            // The non-critical extended key usage lists only server authentication.
            cg.AddExtension(
                X509Extensions.ExtendedKeyUsage.Id,
                false,
                new ExtendedKeyUsage(new[] { KeyPurposeID.IdKPServerAuth }));

            return cg.Generate(kp.Private);
        }

        /// <summary>
        /// The certificate entry and the key entry share certAlias, and the key's chain is just
        /// this one certificate.
        /// </summary>
        public static void SaveToFile(X509Certificate newCert, AsymmetricCipherKeyPair kp, string filePath, string certAlias, string password)
        {
            //save to file, use same pass
#pragma warning disable CS0618 // Type or member is obsolete
            Pkcs12Store store = new Pkcs12Store();
#pragma warning restore CS0618 // Type or member is obsolete

            var certEntry = new X509CertificateEntry(newCert);
            store.SetCertificateEntry(certAlias, certEntry);
            store.SetKeyEntry(certAlias, new AsymmetricKeyEntry(kp.Private), new[] { certEntry });
            using (FileStream fs = File.Create(filePath))
            {
                // The password string is converted to chars here, so a null password throws before
                // the file is written.
                store.Save(fs, password.ToCharArray(), new SecureRandom());
            }
        }
    }
}
