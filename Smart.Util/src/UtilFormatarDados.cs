/*
 * Static helpers for data handling: SQL date literals chosen by database name, reading files into
 * byte arrays and writing them back, a password transform run through an external console process,
 * and a reversible Base64 encoding framed by timestamps with TryDecode as a tolerant front end.
 * Encrypt and Decrypt share the static PrefixWord, SuffixWord and Delimiter fields, and each call
 * rewrites them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Smart.Util;

public static class UtilFormatarDados
{
	/// <summary>
	/// dbms is matched by case-sensitive substring, tested in the order ORACLE, ODBC, SAP.
	/// </summary>
	public static string Format(DateTime dateTime, string dbms)
	{
		var param = "";
		if (dbms.Contains("ORACLE"))
		{
			// The parts are not zero-padded, so minute 5 appears as "5".
			param = $"to_date('{dateTime.Year}-{dateTime.Month}-{dateTime.Day} {dateTime.Hour}:{dateTime.Minute}:{dateTime.Second}', 'yyyy-mm-dd hh24:mi:ss')";
		}
		else if (dbms.Contains("ODBC"))
		{
			param = "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
		}
		else if (dbms.Contains("SAP"))
		{
			param = "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
		}
		else
		{
			// Unlike the ODBC and SAP branches, this form puts a colon before the milliseconds.
			param = "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss:fff") + "'";
		}

		return param;
	}

	public static byte[] ObterImagemComoByteArrayPorChunks(string path)
	{
		using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			using (var reader = new BinaryReader(stream))
			{
				// The whole file is read in one call, with its length cast to int.
				return reader.ReadBytes((int)stream.Length);
			}
		}
	}

	public static byte[] ReadPathFile(string sPath)
	{
		try
		{
			var fInfo = new FileInfo(sPath);
			var numBytes = fInfo.Length;
			using var fStream = new FileStream(sPath, FileMode.Open, FileAccess.Read);
			using var br = new BinaryReader(fStream);
			// The size comes from FileInfo, read before the stream opens; any failure is rethrown
			// as a plain Exception carrying only the original message.
			return br.ReadBytes((int)numBytes);
		}
		catch (Exception ex)
		{
			throw new Exception(ex.Message);
		}
	}

	public static bool SaveToFile(byte[] bytes, string filePath)
	{
		try
		{
			File.WriteAllBytes(filePath, bytes);
			// A failure throws, so this method never returns false.
			return true;
		}
		catch (Exception ex)
		{
			throw new Exception("Erro ao gravar o arquivo: " + ex.Message);
		}
	}

	public static string CriptografarSenha(string usr_login, string usr_senha)
	{
		try
		{
			var bin_path = AppContext.BaseDirectory ;
			var strSaida = "";
			// The executable path is the base directory plus this backslash-separated relative
			// path.
			var sFile = "\\libs\\CryptoConsole\\PartogramaDllPB.exe";

			var info = new ProcessStartInfo(bin_path + sFile)
			{
				CreateNoWindow = true,
				UseShellExecute = false,
				RedirectStandardError = true,
				RedirectStandardOutput = true
			};

			// Login and password are trimmed and passed as separate arguments, so spaces inside
			// them need no quoting.
			info.ArgumentList.Add(usr_login.Trim());
			info.ArgumentList.Add(usr_senha.Trim());

			var proc = Process.Start(info);
			// Only the first line of standard output is returned; ReadLine gives null if the
			// process writes nothing.
			strSaida = proc.StandardOutput.ReadLine();
			proc.Close();

			return strSaida;
		}
		catch (Exception ex)
		{
			throw new Exception("Problemas CriptografarSenha: " + ex.Message);
		}
	}
	/// <summary>
	/// Encrypt replaces all three fields with Base64 forms, and Decrypt resets Delimiter to "|"
	/// before use.
	/// </summary>
	private static string PrefixWord = "PREFIX"; // Palavra prefixo
	private static string SuffixWord = "SUFFIX"; // Palavra sufixo
	private static string Delimiter = "|"; // Delimitador

	public static string Encrypt(string input)
	{
		DateTime utcNow = DateTime.UtcNow;
		var dateTimeOffset = new DateTimeOffset(utcNow);
		long phpTimestamp = dateTimeOffset.ToUnixTimeSeconds();
		// The prefix is the current Unix time in seconds, turned into text and then Base64.
		PrefixWord = Convert.ToBase64String(Encoding.UTF8.GetBytes(phpTimestamp.ToString()));
		Delimiter = "|";
		Delimiter = Convert.ToBase64String(Encoding.UTF8.GetBytes(Delimiter));
		string base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
		// Keeps every fourth index, cutting the Base64 text into 4-character groups; Base64 length
		// is always a multiple of 4, so each group is full.
		var groups = base64.Select((c, i) => i % 4 == 0 ? base64.Substring(i, Math.Min(4, base64.Length - i)) : null)
					.Where(s => s != null)
					.ToArray(); // Converter o IEnumerable<string> para string[]

		// Rotates left by one: groups g1 g2 g3 become g2 g3 g1.
		var rotatedGroups = groups.Skip(1)
									.Concat(groups.Take(1))
									.ToArray(); // Converter o IEnumerable<string> para string[]
		utcNow = DateTime.UtcNow;
		dateTimeOffset = new DateTimeOffset(utcNow);
		phpTimestamp = dateTimeOffset.ToUnixTimeSeconds();
		// The suffix timestamp is taken after the prefix timestamp, so it is never earlier, which
		// Decrypt checks.
		SuffixWord = Convert.ToBase64String(Encoding.UTF8.GetBytes(phpTimestamp.ToString()));
		var final_str = $"{PrefixWord}{Delimiter}{string.Join(Delimiter, rotatedGroups)}{Delimiter}{SuffixWord}";
		// The layout is prefix, delimiter, the groups joined by the delimiter, delimiter, suffix,
		// and the whole string is Base64-encoded once more.
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(final_str));
	}

	public static bool IsBase64String(string value)
	{
		// Accepts only non-blank text whose length is a multiple of 4, using the Base64 alphabet
		// with at most two trailing '='.
		if (string.IsNullOrWhiteSpace(value))
			return false;

		// Verifica o comprimento para garantir que é múltiplo de 4
		if (value.Length % 4 != 0)
			return false;

		// Verifica se contém apenas caracteres válidos do Base64
		return Regex.IsMatch(value, @"^[a-zA-Z0-9\+/]*={0,2}$", RegexOptions.None);
	}
	public static string Decrypt(string encrypted)
	{
		Delimiter = "|";
		if (string.IsNullOrEmpty(encrypted))
		{
			throw new Exception("O valor a ser descriptografado não pode ser nulo ou vazio.");
		}
		var base64_delimiter = Convert.ToBase64String(Encoding.UTF8.GetBytes(Delimiter));
		// Input that does not look like Base64 is returned unchanged instead of rejected.
		if (!IsBase64String(encrypted))
			return encrypted;
		// This removes the outer Base64 layer; the split then uses the Base64 form of the
		// delimiter, matching Encrypt.
		encrypted = Encoding.UTF8.GetString(Convert.FromBase64String(encrypted));

		// Dividir a string com base no delimitador
		var strings = encrypted.Split(new[] { base64_delimiter }, StringSplitOptions.RemoveEmptyEntries);

		// Verificar se o número de partes é pelo menos 3 (para prefixo, dados e sufixo)
		if (strings.Length < 3)
		{
			throw new Exception("Formato inválido[1]!");
		}

		var prefix = strings[0];
		var prefixTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(prefix)))).UtcDateTime;

		// Extrair o sufixo
		var suffix = strings[strings.Length - 1];
		var suffixTime = DateTimeOffset.FromUnixTimeSeconds(long.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(suffix)))).UtcDateTime;

		// Only the order of the two timestamps is checked, never their distance from the current
		// time.
		if (prefixTime > suffixTime)
			throw new Exception("Formato inválido[4]!");
		var newArray = strings.Skip(1).Take(strings.Length - 2).ToArray();
		// Rotates right by one, undoing Encrypt: g2 g3 g1 becomes g1 g2 g3.
		var rotatedGroups = newArray.Skip(newArray.Length - 1).Concat(newArray.Take(newArray.Length - 1)).ToArray();
		string base64 = string.Join("", rotatedGroups);

		// The rejoined groups form the inner Base64, which decodes to the original UTF-8 text.
		return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
	}

	public static bool IsBase64StringReceita(string input)
	{
		if (string.IsNullOrWhiteSpace(input))
			return false;

		// verificar se o tamanho é múltiplo de 4
		if (input.Length % 4 != 0)
			return false;

		// verificar se contém apenas caracteres válidos em base64
		var buffer = new Span<byte>(new byte[input.Length]);

		// A buffer as long as the input is enough, since decoding yields fewer bytes than
		// characters; TryFromBase64String performs the real validity check.
		return Convert.TryFromBase64String(input, buffer, out _);
	}

	public static string TryDecode(string input)
	{
		if (string.IsNullOrWhiteSpace(input))
			return input;

		try
		{
			// The input is URL-unescaped and trimmed. If Decrypt then throws, the unescaped text
			// is returned, and non-Base64 text passes through Decrypt unchanged.
			var decodedPath = Uri.UnescapeDataString(input);
			decodedPath = decodedPath.Trim();

			input = decodedPath;

			try
			{
				input = UtilFormatarDados.Decrypt(decodedPath);
			}
			catch
			{
			}

			return input;
		}
		catch
		{
			// If unescaping fails, the original input is returned as it was.
			return input;
		}
	}
}
