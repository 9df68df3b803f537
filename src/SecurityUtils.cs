using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Hashes credentials the same way on every call so the server can compare hashes.
/// </summary>
public class SecurityUtils
{
	public SecurityUtils ()
	{
	}



	//вычисляем hash login и passwd
	public static string CalcHash(string login, string password)
	{
		//строка для вычисления SHA256 hash
		string toHash = string.Empty;
		//хэш от логина
		toHash += login.ToLower();
		//хэш от пароля
		toHash += (string.IsNullOrEmpty(password)) ? string.Empty : password;
		toHash += "PASSWORD_SALT_PLACEHOLDER";

		SHA256 sha = SHA256.Create();

		//Массив байт от строки
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(toHash);
		//расчитываем SHA256 hash
		byte[] hashBytes = sha.ComputeHash(bytes);
		//преобразуем с 16 систему
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++)
		{
			sb.Append(hashBytes[i].ToString("x2"));
		}

		return sb.ToString();
	}
}
