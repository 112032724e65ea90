/*
 * Writes raw image bytes to a file and reads them back whole, without decoding any image data.
 */
using System;
using System.IO;

namespace JalnoNor.DAQ.Utils
{
    public class ImageHelper
    {
        /// <summary>
        /// 将图片数据写成文件
        /// </summary>
        public static bool CreateImageFromBytes(string filePath, byte[] imgData)
        {
            // Any write error is printed to the console and returned as false instead of thrown.
            try
            {
                File.WriteAllBytes(filePath, imgData);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// 读取图片文件的全部数据，读完即释放文件
        /// </summary>
        public static byte[] ReadImageFile(string filePath)
        {
            // Read errors reach the caller, unlike write errors.
            return File.ReadAllBytes(filePath);
        }
    }
}
