/*
 * Encrypts and decrypts strings with a shared Rijndael instance whose key and IV come from the
 * ASCII strings passed to Initialize, which must run first. The plain text is UTF-8 and the
 * ciphertext is carried as Base64 text.
 */
using UnityEngine;

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class AyCrypt {

	static byte[] keybytes;
	static Rijndael rijn;

	public AyCrypt() { }

	static byte[] rgbIVbytes = null;

	public static void Initialize(string key, string rbgIV) {
		rgbIVbytes = Encoding.ASCII.GetBytes(rbgIV);
		keybytes = Encoding.ASCII.GetBytes(key);
		rijn = Rijndael.Create();
	}

	public static bool IsInitialized() {
		// Only the IV is checked, so both EncryptString and DecryptString return an empty string
		// until Initialize has run.
		return rgbIVbytes != null;
	}

	public static string EncryptString(string ClearText) {
		if (rgbIVbytes == null)
			return string.Empty;
		
		byte[] clearTextBytes = Encoding.UTF8.GetBytes(ClearText);
		MemoryStream ms = new MemoryStream();
		ICryptoTransform encryptor = rijn.CreateEncryptor(keybytes,rgbIVbytes);
		CryptoStream cs = new CryptoStream(ms,encryptor, CryptoStreamMode.Write);
		cs.Write(clearTextBytes,0,clearTextBytes.Length);
		// Closing the CryptoStream flushes the final padded block into the MemoryStream, so it
		// must come before ToArray.
		cs.Close();
		return Convert.ToBase64String(ms.ToArray());
	}

	public static string DecryptString(string EncryptedText) {
		if (rgbIVbytes == null || EncryptedText == string.Empty)
			return string.Empty;
		byte[] encryptedTextBytes = Convert.FromBase64String(EncryptedText);
		MemoryStream ms = new MemoryStream();
		ICryptoTransform decryptor = rijn.CreateDecryptor(keybytes, rgbIVbytes);
		CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write);
		cs.Write(encryptedTextBytes,0,encryptedTextBytes.Length);
		cs.Close();
		return Encoding.UTF8.GetString(ms.ToArray());
	}
}
