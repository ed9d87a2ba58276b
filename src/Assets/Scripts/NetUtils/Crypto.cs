/*
 * Returns the SHA-1 hash of a string's UTF-8 bytes as lowercase hexadecimal.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Obderex.NetUtils {

	public class Crypto {
		public static string Sha1(string text) {
			return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
		}
	}
}
