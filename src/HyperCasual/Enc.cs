/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV derived once in the constructor
 * from a password and salt. Encryption turns UTF-8 bytes into Base64 ciphertext, and decryption
 * reverses those steps, so only an instance built with the same password and salt recovers the
 * text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 暗号化簡易クラス
/// AES
/// </summary>
namespace HyperCasual{
	public class Enc {
		private RijndaelManaged rijndael;
		private String pass = "PLACEHOLDER_PASSWORD";
		private String salt = "PLACEHOLDER_SALT";
		public Enc(String pass,String salt){
			this.pass = pass;
			this.salt = salt;
			this.rijndael = new RijndaelManaged();
			byte[] bKey,bIV;
			// Sizes come from the cipher's defaults: a 256-bit key and a 128-bit block ask for 32
			// and 16 bytes.
			this.GenerateKeyFromPassword(this.rijndael.KeySize,out bKey,this.rijndael.BlockSize,out bIV);
			this.rijndael.Key = bKey;
			this.rijndael.IV = bIV;
		}
		
		public String EncryptString(String sourceString,String salt=null){
			var sourceValue = Encoding.UTF8.GetBytes(sourceString);
			byte[] encryptedValue;
			using (var encryptor = rijndael.CreateEncryptor()) {
				encryptedValue = encryptor.TransformFinalBlock(sourceValue, 0, sourceValue.Length);
			}
			
			return Convert.ToBase64String(encryptedValue);
		}
		
		public string DecryptString(String sourceString) {
			var sourceValue = Convert.FromBase64String(sourceString);
			byte[] decryptedValue;
			using (var decryptor = rijndael.CreateDecryptor()) {
				decryptedValue = decryptor.TransformFinalBlock(sourceValue, 0, sourceValue.Length);
			}
			return Encoding.UTF8.GetString(decryptedValue);
		}
		
		private void GenerateKeyFromPassword(int keySize,out byte[] key,int blockSize,out byte[] iv){
			var saltValue = Encoding.UTF8.GetBytes(this.salt);
			
			var rfc = new Rfc2898DeriveBytes(this.pass,saltValue);
			rfc.IterationCount = 1000;
			key = rfc.GetBytes(keySize / 8);
			// Read after the key from the same derived stream, so the IV differs from the key but
			// is the same for every message.
			iv = rfc.GetBytes(blockSize / 8);
		}
	}

}
