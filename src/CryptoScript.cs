/*
 * Applies a repeating-key XOR to text or bytes and returns the result decoded as a string. The key
 * is assembled inside each Crypt overload. The overloads without an Encoding use UTF-8 for the
 * input, the key and the result, and the others use the given encoding for all three.
 */
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using System.IO.Compression;

	public static class CryptoScript
	{         
		public static string Crypt(string text)
		{ 
			//уровень защиты можно увеличить используя несколько шифрующих кодов
			int textLength = text.Length;
			string numOne = "very";
			string numTwo = "very_";
			string numThree = "hard";
			string numFour = "password";
			string c_20 = (60).ToString(CultureInfo.InvariantCulture);
			// Every overload assembles the same key, so changing it in one overload and not the
			// others makes their outputs disagree.
			string pass = numOne + numTwo + numTwo + numOne + c_20 + numThree;
			return Algorithm(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(pass), pass.Length, Encoding.UTF8);
		}

		public static string Crypt(byte[] bytes)
		{ 
			//уровень защиты можно увеличить используя несколько шифрующих кодов
			int textLength = bytes.Length;
			string numOne = "very";
			string numTwo = "very_";
			string numThree = "hard";
			string numFour = "password";
			string c_20 = (60).ToString(CultureInfo.InvariantCulture);
			string pass = numOne + numTwo + numTwo + numOne + c_20 + numThree;
			return Algorithm(bytes, Encoding.UTF8.GetBytes(pass), pass.Length, Encoding.UTF8);
		}

		//Шифрующий код
		static string Algorithm(byte[] text, byte[] password, int passworLength, Encoding encoding)
		{
			int c = 1;
			byte[] encrypted = new byte[text.Length];
			for (int i = 0; i != text.Length; i++)
			{
				// With a 10-byte key, data byte 23 pairs with key byte 3. The length passed in is
				// the key's character count, so with a multibyte encoding only that many leading
				// bytes of the encoded key are cycled.
				encrypted[i] = (byte)(text[i] ^ password[i % passworLength]);
			}
			return encoding.GetString(encrypted, 0, encrypted.Length);
		}

		public static string Crypt(string text, Encoding encoding)
		{ 
			//уровень защиты можно увеличить используя несколько шифрующих кодов
			int textLength = text.Length;
			string numOne = "very";
			string numTwo = "very_";
			string numThree = "hard";
			string numFour = "password";
			string c_20 = (60).ToString(CultureInfo.InvariantCulture);
			string pass = numOne + numTwo + numTwo + numOne + c_20 + numThree;
			return Algorithm(encoding.GetBytes(text), encoding.GetBytes(pass), pass.Length, encoding);
		}

		public static string Crypt(byte[] bytes, Encoding encoding)
		{ 
			//уровень защиты можно увеличить используя несколько шифрующих кодов
			int textLength = bytes.Length;
			string numOne = "very";
			string numTwo = "very_";
			string numThree = "hard";
			string numFour = "password";
			string c_20 = (60).ToString(CultureInfo.InvariantCulture);
			string pass = numOne + numTwo + numTwo + numOne + c_20 + numThree;
			return Algorithm(bytes, encoding.GetBytes(pass), pass.Length, encoding);
		}
	}
