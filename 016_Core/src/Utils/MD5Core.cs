using System;
using System.Security.Cryptography;
using System.Text;

namespace Core.Utils
{
	/// <summary>
	/// MD5 of a string's UTF-8 bytes as dash-separated hex, 47 characters long.
	/// </summary>
	public static class MD5Core
	{
		public static string GetHashString(string input)
		{
			using (var md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input)));
			}
		}
	}
}
