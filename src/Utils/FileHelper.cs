/*
 * Reads and overwrites whole text files as UTF-8.
 */
using System.IO;
using System.Text;

namespace JalnoNor.DAQ.Utils
{
    public class FileHelper
    {
        /// <summary>
        /// 读取文本文件的全部内容
        /// </summary>
        public static string ReadFile(string filePath)
        {
            // The whole file is loaded into one string.
            return File.ReadAllText(filePath, Encoding.UTF8);
        }

        /// <summary>
        /// 写缓存标记文件（覆盖原内容）
        /// </summary>
        public static void WriteSignInfo(string filePath, string signStr)
        {
            // Creates the file if it is absent.
            File.WriteAllText(filePath, signStr, Encoding.UTF8);
        }
    }
}
