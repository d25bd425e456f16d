using System;
using System.Text;

/// <summary>
/// Text codecs for the server answers: a hex answer is read as bits (Base64Decode) and the bits as
/// characters (FromBinary); DecodeBase64 reads plain Base64.
/// </summary>
public static class Helper
{
    // Each character becomes its index in the alphabet, written as log2(alphabet size) bits.
    public static string Base64Decode(string data, string alphabet)
    {
        int bits = 0;
        while ((1 << bits) < alphabet.Length)
        {
            bits++;
        }
        StringBuilder result = new StringBuilder();
        foreach (char c in data)
        {
            int index = alphabet.IndexOf(c);
            if (index >= 0)
            {
                result.Append(Convert.ToString(index, 2).PadLeft(bits, '0'));
            }
        }
        return result.ToString();
    }

    // Each group of groupBits characters is a number in binary, "one" marking a set bit, and becomes
    // the character of that code.
    public static string FromBinary(string data, string one, int groupBits)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i + groupBits <= data.Length; i += groupBits)
        {
            int code = 0;
            for (int b = 0; b < groupBits; b++)
            {
                code = code * 2 + (data.Substring(i + b, 1) == one ? 1 : 0);
            }
            result.Append((char)code);
        }
        return result.ToString();
    }

    public static string DecodeBase64(string data)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(data));
    }
}
