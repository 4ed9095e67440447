using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 (CBC, PKCS7) of a text: the key text is hashed with SHA-256 into the AES key, a fresh
/// random IV goes in front of the cipher bytes and the whole is sent as Base64. The game server
/// links this same file, so both ends agree.
/// </summary>
public class SIXCrypt
{
	public static string AES_encrypt(string strPlain, string strKey)
	{
		using (Aes aes = _Create(strKey))
		{
			aes.GenerateIV();
			byte[] szPlain	= Encoding.UTF8.GetBytes(strPlain);
			byte[] szCipher	= aes.CreateEncryptor().TransformFinalBlock(szPlain, 0, szPlain.Length);

			byte[] szOut	= new byte[aes.IV.Length + szCipher.Length];
			Buffer.BlockCopy(aes.IV, 0, szOut, 0, aes.IV.Length);
			Buffer.BlockCopy(szCipher, 0, szOut, aes.IV.Length, szCipher.Length);
			return Convert.ToBase64String(szOut);
		}
	}

	/// <summary>
	/// An empty text gives an empty text (nothing saved yet); a wrong key throws a
	/// CryptographicException or, rarely, returns other text.
	/// </summary>
	public static string AES_decrypt(string strCipher, string strKey)
	{
		if (string.IsNullOrEmpty(strCipher))
		{
			return string.Empty;
		}

		byte[] szIn = Convert.FromBase64String(strCipher);
		using (Aes aes = _Create(strKey))
		{
			byte[] szIV = new byte[16];
			Buffer.BlockCopy(szIn, 0, szIV, 0, szIV.Length);
			aes.IV = szIV;

			byte[] szPlain = aes.CreateDecryptor().TransformFinalBlock(szIn, szIV.Length, szIn.Length - szIV.Length);
			return Encoding.UTF8.GetString(szPlain);
		}
	}

	// The session key is still null before the first token reply (iddupcheck), so null counts as "".
	static Aes _Create(string strKey)
	{
		Aes aes		= Aes.Create();
		aes.Mode	= CipherMode.CBC;
		aes.Padding	= PaddingMode.PKCS7;
		aes.Key		= SHA256.HashData(Encoding.UTF8.GetBytes(strKey ?? string.Empty));
		return aes;
	}
}
