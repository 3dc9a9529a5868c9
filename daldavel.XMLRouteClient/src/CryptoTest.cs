/*
 * Round-trip tests for Crypto, run by the console test suite. The tests cover symmetric encryption
 * with a password, RSA encryption with a key pair whose private half is kept password-encrypted,
 * and signing followed by verification. Each test makes its own keys, so no state carries from one
 * test to the next.
 */
using System;
using dotUnit.Framework;
using System.Text;
using System.Security.Cryptography;

namespace daldavel.XMLRouteClient
{
	public class CryptoTest : TestCase
	{
		public CryptoTest(string name) : base(name) {}

	   public void TestSimple() 
	   {
		  Assertion.AssertTrue(true);
	   }

		public void testSymCrypt()
		{
			Crypto c = new Crypto();
			String init_value = "asdgfdsag sdg sdgd sfgdf sgdf @@ w4234";
			String password = "password";
			
			// encryptSym draws a new random salt and IV on each call, so the printed text differs
			// between runs; decryption still works because both are stored at the front of the
			// output.
			String encrypted = c.encryptSym(init_value,password);
			Console.WriteLine(encrypted);
			String decrypted = c.decryptSym(encrypted,password);
			Assertion.AssertTrue(decrypted.Equals(init_value));
		}
		
		public void testAssymCrypt()
		{
		RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			String password = "password";
			Crypto c = new Crypto();
			String pub = rsa.ToXmlString(false);
			// The private key XML is kept only in password-encrypted form and is decrypted just
			// before each use.
			String encryptedPriv = c.encryptSym(rsa.ToXmlString(true), password);
			String init_value = "1111111111111111111111sgdfg gh hfd  hf h3343 12!! #2134\t4 ";
			String encValue = c.encryptAssym(init_value, pub);
			Console.WriteLine(encValue);
			
			// The private key needed here is recovered by decrypting encryptedPriv with the same
			// password, which proves the symmetric layer keeps the XML key intact.
			String decValue = c.decryptAssym (encValue, c.decryptSym(encryptedPriv, password));
			
			Assertion.AssertTrue(decValue.Equals(init_value));
			// Encrypting with the private key and decrypting with the public key is expected to
			// fail, so a CryptographicException here counts as a pass; a wrong value does not.
			try {
			encValue = c.encryptAssym(init_value, c.decryptSym(encryptedPriv, password));
			Console.WriteLine(encValue);
			
			decValue = c.decryptAssym (encValue, pub);
			
			Assertion.AssertTrue(decValue.Equals(init_value));
			}
			catch (CryptographicException e) {Console.WriteLine ("good exception");}
		}
		public void TestSign() 
		{
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			String password = "password";
			Crypto c = new Crypto();
			String pub = rsa.ToXmlString(false);
			String encryptedPriv = c.encryptSym(rsa.ToXmlString(true), password);
			String init_value = "asdfgdg gds gdfs ##$#$$$ 35 32524 345zxfdsfds ed";
			String signature = c.sign(init_value,c.decryptSym(encryptedPriv, password));
			Console.WriteLine("sig:"+signature);
			Assertion.AssertTrue(c.verify(init_value,signature,pub));
			// The base64 of arbitrary bytes decodes fine but is not a signature made by this key,
			// so verify is expected to return false.
			Assertion.AssertTrue(!c.verify(init_value,Convert.ToBase64String(Encoding.Unicode.GetBytes("wrong sig")),pub));
		}
	}
}
