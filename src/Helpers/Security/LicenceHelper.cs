/*
 * Checks that a licence XML document carries a valid RSA signature over a SHA-1 hash. Verify loads
 * the public key once from the Resources asset Security/PublicKey and reads the Base64 text of the
 * first Signature element. It then removes that element and hashes the rest of the document as
 * UTF-8, so the signature covers everything except itself, and hands the check to VerifyHash. Any
 * exception on the way becomes VerifyResult.Error.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Helpers.Security
{
    public static class LicenceHelper
    {
        private static String _publicKey;

        /// <summary>
        /// Hashes the data with SHA-1 and checks the signature against that hash with RSA PKCS#1
        /// v1.5; only the public parameters are needed.
        /// </summary>
        public static bool VerifyHash(RSAParameters rsaParams, byte[] signedData, byte[] signature)
        {
            var rsaCsp = new RSACryptoServiceProvider();
            var sha1 = new SHA1Managed();
            rsaCsp.ImportParameters(rsaParams);
            var hashData = sha1.ComputeHash(signedData);
            return rsaCsp.VerifyHash(hashData, CryptoConfig.MapNameToOID("SHA1"), signature);
        }

        public static Renvetec.Security.Licence.VerifyResult Verify(String xmlFile)
        {
            var publicKey = GetPublicKey();
            if (String.IsNullOrEmpty(publicKey))
            {
                return Renvetec.Security.Licence.VerifyResult.PublicKeyNotFound;
            }

            try
            {
                using (var rsaCsp = new RSACryptoServiceProvider())
                {
                    rsaCsp.FromXmlString(publicKey);

                    //Split file to extract signed Part
                    XmlDocument myXML = new XmlDocument();
                    // With no resolver, DTDs or external entities referenced by the licence are
                    // not fetched while it loads.
                    myXML.XmlResolver = null;
                    myXML.LoadXml(xmlFile);

                    // If there is no Signature element, indexing gives null and the next line
                    // throws, which the catch turns into Error.
                    var doc = myXML.GetElementsByTagName("Signature")[0];
                    var b = Convert.FromBase64String(doc.InnerText);
                    // RemoveChild needs the Signature element to be a direct child of the root,
                    // otherwise it throws and the result is Error. The OuterXml left after removal
                    // must match byte for byte what the signer hashed.
                    myXML.DocumentElement.RemoveChild(doc);

                    var newXmlFile = myXML.OuterXml;
                    var byteFile = Encoding.UTF8.GetBytes(newXmlFile);

                    if (VerifyHash(rsaCsp.ExportParameters(false), byteFile, b))
                    {
                        return Renvetec.Security.Licence.VerifyResult.Verified;
                    }

                    return Renvetec.Security.Licence.VerifyResult.WrongSignature;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return Renvetec.Security.Licence.VerifyResult.Error;
            }
        }

        static private String GetPublicKey()
        {
            try
            {
                if (_publicKey == null)
                {
                    TextAsset asset = Resources.Load("Security/PublicKey") as TextAsset;
                    // A missing asset is not cached, so every later call tries the load again.
                    if (asset == null)
                    {
                        return null;
                    }
                    _publicKey = asset.text;
                }

                return _publicKey;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return null;
            }
        }
    }
}
