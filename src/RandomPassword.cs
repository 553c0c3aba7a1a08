/*
 * Builds random strings of letters and digits from cryptographically random bytes, one byte per
 * character.
 */
using System.Security.Cryptography;

namespace Torvitor
{
    /// <summary>
    /// Random codes of letters and digits, such as the e-mailed verification code.
    /// </summary>
    public static class RandomPassword
    {
        private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static string Generate(int length)
        {
            var randomBytes = new byte[length];
            using (var generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(randomBytes);
            }

            var password = new char[length];
            for (int i = 0; i < length; i++)
            {
                // Each byte is reduced modulo the 62 characters, e.g. byte 200 gives 200 % 62 =
                // 14, the character 'O'.
                password[i] = Characters[randomBytes[i] % Characters.Length];
            }
            return new string(password);
        }
    }
}
