using System;
using System.Text;
using System.Security.Cryptography;

namespace daldavel.XMLRouteClient
{
	/// <summary>
	/// Symmetric and RSA helpers; every string is converted with UTF-16 bytes, so peers must use
	/// the same encoding.
	/// </summary>
	public class Crypto
	{
		public Crypto()
		{
		}
		
		//TripleDES of a string that is base64 encoded after encoding.
		public string encryptSym(string value, string password) {
			byte[] salt = new byte[8];
			new RNGCryptoServiceProvider().GetBytes(salt);
			// The key is derived with 10000 iterations into 24 bytes, the three-key TripleDES
			// size; decryptSym must use identical parameters.
			byte[] key = new Rfc2898DeriveBytes(Encoding.Unicode.GetBytes(password), salt, 10000).GetBytes(24);
			TripleDESCryptoServiceProvider crypto=new TripleDESCryptoServiceProvider();
			crypto.Key = key;
			crypto.Mode=CipherMode.CBC;
			crypto.GenerateIV();
			byte[] input = Encoding.Unicode.GetBytes(value);
			byte[] encrypted = crypto.CreateEncryptor().TransformFinalBlock(input,0,input.Length);
			byte[] iv = crypto.IV;
			// Output layout is an 8-byte salt, then an 8-byte IV, then ciphertext; for example a
			// 16-byte input gives 8 + 8 + 24 = 40 bytes before base64.
			byte[] output = new byte[salt.Length + iv.Length + encrypted.Length];
			Buffer.BlockCopy(salt, 0, output, 0, salt.Length);
			Buffer.BlockCopy(iv, 0, output, salt.Length, iv.Length);
			Buffer.BlockCopy(encrypted, 0, output, salt.Length + iv.Length, encrypted.Length);
			return Convert.ToBase64String(output);
		}

		//TripleDES of a base64 decoded string that results in a string.
		public string decryptSym(string value, string password) {

			// The input must hold at least the 16-byte salt and IV header, otherwise the block
			// copies below throw.
			byte[] input = Convert.FromBase64String(value);
			byte[] salt = new byte[8];
			byte[] iv = new byte[8];
			Buffer.BlockCopy(input, 0, salt, 0, salt.Length);
			Buffer.BlockCopy(input, salt.Length, iv, 0, iv.Length);
			byte[] key = new Rfc2898DeriveBytes(Encoding.Unicode.GetBytes(password), salt, 10000).GetBytes(24);
			TripleDESCryptoServiceProvider crypto=new TripleDESCryptoServiceProvider();
			crypto.Key = key;
			crypto.IV = iv;
			crypto.Mode=CipherMode.CBC;
			// Ciphertext starts after the salt and IV, at offset 16.
			int offset = salt.Length + iv.Length;
			return System.Text.Encoding.Unicode.GetString(crypto.CreateDecryptor().TransformFinalBlock (input,offset,input.Length - offset)); 
		}
		
		//RSA encryption with a key in xml string format,  result is a bas64 encoded string.
		public String encryptAssym(String value, String pubkey) {
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(pubkey);
			byte[] cleartxt = Encoding.Unicode.GetBytes(value);
			Console.WriteLine("clear bytes:"+cleartxt.Length);
			// Uses PKCS#1 v1.5 padding, so the UTF-16 input must stay well under the key size;
			// long strings make Encrypt throw.
			byte[] output = rsa.Encrypt(cleartxt,false);
			
			return Convert.ToBase64String(output);
		}
		
		//RSA decryption where the value passed in has been base64 encoded in addition to being encrypted, 
		//result is a string.
		public String decryptAssym(String value, String privkey) {
			byte[] input = Convert.FromBase64String(value);
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(privkey);
			
			// The padding mode must match encryptAssym, which passes false as well.
			byte[] output = rsa.Decrypt(input,false);
			return Encoding.Unicode.GetString(output);
		}
		
		//RSA signature of a string value, resulting in a base 64 encoded signature.
		public String sign(String value, String privkey) {
			byte[] value_bytes = Encoding.Unicode.GetBytes(value);
			
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			
			rsa.FromXmlString(privkey);
			// Signs with SHA-1; verify must use the same hash and text encoding.
			byte[] signed = rsa.SignData (value_bytes, new SHA1CryptoServiceProvider());
			return System.Convert.ToBase64String(signed);
		}
		
		//RSA verification of signature of a string value, where the
		//signature is a base 64 encoded string.
		public Boolean verify(String value, String signature, String pubkey) {
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(pubkey);
			byte[] signature_bytes = Convert.FromBase64String(signature);
			byte[] cleartxt = Encoding.Unicode.GetBytes(value);
			return rsa.VerifyData(cleartxt,new SHA1CryptoServiceProvider(), signature_bytes);
		}
	}
}
