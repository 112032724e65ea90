/*
 * BufferService spools vehicle or face records to a JSON-lines file in a folder of its own, then
 * later replays them to a SendIoDService in batches and deletes the folder. On write, each image's
 * bytes are saved to a separate .jpeg file in that folder, and only its path stays in the JSON
 * line. On read, the bytes are loaded back before sending. A sign file holds the count of lines
 * already sent and is updated after each successful batch, so an interrupted replay resumes past
 * them. InitSignInfo must run before any stream use, because it lazily opens the one FileStream
 * that the reader and writer share.
 */
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.Core.Service;
using JalnoNor.DAQ.ThriftSDK.Model;
using JalnoNor.DAQ.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace JalnoNor.DAQ.Core.FileBuffer
{
    public class BufferService
    {
        /// <summary>
        /// Null until InitSignInfo opens it, and set back to null by DestroyBuffSignInfo so that
        /// the next write or read reopens the file after the folder has been deleted.
        /// </summary>
        private FileStream fsObj;
        private StreamReader sReadObj;
        private StreamWriter sWriteObj;
        /// <summary>
        /// Cached progress marker, reloaded from the sign file on every InitSignInfo call when that
        /// file has content.
        /// </summary>
        private BufferSignInfo signInfo;

        private string signFilePath;

        private string folderPath;
        private string buffFileName;
        private string signFileName;

        public BufferService(string folderPath,string buffFile,string signFile)
        {
            // Example: folderPath "D:\buf" and buffFile "veh.txt" give "D:\buf\veh/". The trailing
            // "/" lets later plain string concatenation, such as signFilePath here, build paths
            // inside that folder.
            folderPath = Path.Combine(folderPath, Path.GetFileNameWithoutExtension(buffFile) + "/");//每个缓存文件一个文件夹，发送完后整体删除
            this.folderPath = folderPath;
            this.buffFileName = buffFile;
            this.signFileName = signFile;
            signFilePath = folderPath + signFileName;
        }

        /// <summary>
        /// 写缓存文件信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="IoDInfo"></param>
        /// <returns></returns>
        public bool WriteBuffInfo<T>(T IoDInfo)
        {
            try
            {
                InitSignInfo();

                WriteIoDInfo<T>(IoDInfo);

                // The StreamWriter buffers text, so without this flush the line may not reach the
                // file before a later read rewinds the shared stream.
                sWriteObj.Flush();
                return true;
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Any T other than VehicleInfo is cast to FaceInfo, so other types throw here, and the
        /// public callers turn that into a false result. The caller's object is changed in place:
        /// ImgUrl is set and ImgData is cleared.
        /// </summary>
        private void WriteIoDInfo<T>(T obj)
        {
            List<ImageContent> imgList = null;
            if(obj is VehicleInfo)
            {
                imgList = ((VehicleInfo)(object)obj).ImageList;
            }
            else
            {
                imgList = ((FaceInfo)(object)obj).ImageList;
            }
            foreach (ImageContent img in imgList)//将ImageContent的Data获取再写到另一个文件
            {
                // The image file lands inside the buffer folder, so it is removed along with that
                // folder once replay finishes.
                string path = this.folderPath + Guid.NewGuid().ToString("N") + ".jpeg";
                img.ImgUrl = path;
                bool result = ImageHelper.CreateImageFromBytes(img.ImgUrl, img.ImgData);
                if (result)
                {
                    // If the image file could not be written, the bytes stay inline and are
                    // serialized into the JSON line.
                    img.ImgData = null;
                }
            }
            string IoDStr = JsonConvert.SerializeObject(obj);
            // A read leaves the shared stream positioned somewhere inside the file, so seeking to
            // the end keeps new lines appended after existing ones.
            fsObj.Seek(0, SeekOrigin.End);
            sWriteObj.WriteLine(IoDStr);
        }

        /// <summary>
        /// 写缓存文件信息(list形式，用于IPC 或 CSV备份)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="IoDInfoList"></param>
        /// <returns></returns>
        public bool WriteBuffInfo<T>(List<T> IoDInfoList)
        {
            try
            {
                InitSignInfo();

                // Flushed once after the whole list; if one item throws, the items before it may
                // already sit in the writer's buffer.
                foreach (T obj in IoDInfoList)
                {
                    WriteIoDInfo<T>(obj);
                }

                sWriteObj.Flush();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// 读取缓存文件信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="IoDService"></param>
        /// <returns></returns>
        public bool ReadBuffInfo<T>(SendIoDService IoDService)
        {
            bool result = false;
            try
            {
                InitSignInfo();//初始化缓存路径及标记信息

                // Example: 120 pending lines are sent as batches of 50 and 50 inside the loop,
                // then the remaining 20 after it.
                int maxReadLines = 50;//每批最大发送行数
                List<T> IoDList = new List<T>();//读取出来的车辆列表

                fsObj.Position = 0;//设置文件流的当前位置
                // After rewinding, the reader's buffered characters belong to the old position and
                // would be returned first unless they are discarded.
                sReadObj.DiscardBufferedData();
                
                int lineNum = 0;//读取指针，跳过已发送行
                string lineStr = sReadObj.ReadLine();
                while (lineStr != null)
                {
                    lineNum++;
                    if (string.IsNullOrWhiteSpace(lineStr))
                    {
                        lineStr = sReadObj.ReadLine();
                        continue;
                    }

                    if (lineNum > signInfo.SendLines)
                    {
                        try
                        {
                            // A malformed line is swallowed by the empty catch, and a null result
                            // is skipped, so a single bad line never stops the replay.
                            T IoDInfo = JsonConvert.DeserializeObject<T>(lineStr);
                            if (IoDInfo == null)
                            {
                                lineStr = sReadObj.ReadLine();
                                continue;
                            }
                            IoDList.Add(IoDInfo);
                        }
                        catch { }
                    }

                    if (IoDList.Count >= maxReadLines)
                    {
                        // On success SendIoDInfo clears IoDList, which is this same list, so the
                        // next batch starts empty. On failure the sign file still holds the last
                        // successful count, so a later call resumes from there.
                        result = SendIoDInfo(IoDService, IoDList);
                        if (!result)
                        {
                            return false;
                        }
                    }

                    lineStr = sReadObj.ReadLine();
                }

                if (IoDList.Count > 0)
                {
                    result = SendIoDInfo(IoDService, IoDList);
                    if (!result)
                    {
                        return false;
                    }
                }

                // Reached only after every batch has been sent; this closes the stream and deletes
                // the folder together with its sign and image files.
                DestroyBuffSignInfo();

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Opens the buffer file once with OpenOrCreate and ReadWrite. FileShare.Delete lets other
        /// handles delete it but not read or write it.
        /// </summary>
        private void InitSignInfo()
        {
            //创建Buffer文件
            if (!Directory.Exists(this.folderPath))
            {
                Directory.CreateDirectory(this.folderPath);
            }
            if (fsObj == null)
            {
                string buffFilePath = this.folderPath + buffFileName;
                fsObj = new FileStream(buffFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Delete);
                sReadObj = new StreamReader(fsObj);
                sWriteObj = new StreamWriter(fsObj);
            }

            //读取标记文件
            if (File.Exists(signFilePath))
            {
                string signFileStr = FileHelper.ReadFile(signFilePath);
                if (!string.IsNullOrWhiteSpace(signFileStr))
                {
                    signInfo = JsonConvert.DeserializeObject<BufferSignInfo>(signFileStr);
                }
            }

            // With no sign file, or an empty one, progress starts at zero, so the whole buffer
            // file is sent.
            if (signInfo == null)
            {
                signInfo = new BufferSignInfo();
            }
        }

        /// <summary>
        /// The finally block clears the in-memory progress and deletes the folder recursively, even
        /// if closing the stream throws.
        /// </summary>
        private void DestroyBuffSignInfo()
        {
            try
            {
                if (fsObj!=null)
                {
                    fsObj.Close();
                    fsObj.Dispose();
                    fsObj = null;
                }
            }
            finally
            {
                signInfo = null;
                Directory.Delete(folderPath, true);
            }
        }

        /// <summary>
        /// 发送信息到DAQService
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="IoDService"></param>
        /// <param name="IoDList"></param>
        private bool SendIoDInfo<T>(SendIoDService IoDService, List<T> IoDList)
        {
            try
            {
                // For a list of any type other than VehicleInfo or FaceInfo, result stays false
                // and nothing is sent.
                bool result = false;
                //判断泛型是否为vehInfo集合
                if (IoDList is List<VehicleInfo>)
                {
                    //将VehicleInfo对象转为List<VehicleInfo> 传输对象
                    List<VehicleInfo> vehInfoList = new List<VehicleInfo>();
                    foreach (T obj in IoDList)
                    {
                        VehicleInfo vehInfo = obj as VehicleInfo;
                        // Reloads the image bytes from the .jpeg files before the records go to
                        // the service.
                        GetImgData(vehInfo.ImageList);
                        vehInfoList.Add(vehInfo);
                    }
                    //发送成功后 将发送数量写入标志文件
                    result = IoDService.SendVehiclesThrift(vehInfoList);
                }
                else if (IoDList is List<FaceInfo>)
                {
                    List<FaceInfo> FaceInfoList = new List<FaceInfo>();
                    foreach (T obj in IoDList)
                    {
                        FaceInfo FaceInfo = obj as FaceInfo;
                        GetImgData(FaceInfo.ImageList);
                        FaceInfoList.Add(FaceInfo);
                    }
                    //发送成功后 将发送数量写入标志文件
                    result = IoDService.SendFaceInfosThrift(FaceInfoList);
                }
                if (!result)
                {
                    return false;
                }

                //更新打标数据
                signInfo.SendLines = signInfo.SendLines + IoDList.Count;
                string signStr = JsonConvert.SerializeObject(signInfo);
                FileHelper.WriteSignInfo(signFilePath, signStr);
                IoDList.Clear();

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        private void GetImgData(List<ImageContent> imgList)
        {
            for (int i = 0; i < imgList.Count; i++)
            {
                // Entries without a path keep whatever ImgData they already carry.
                if (string.IsNullOrEmpty(imgList[i].ImgUrl))
                {
                    continue;
                }
                else
                {
                    //如果ImageContent的ImgUrl存在，表示图片缓存到本地文件，先将ImgUrl的内容全部读取在ImageContent.Data，在释放文件，防止文件别锁定无法删除
                    imgList[i].ImgData = ImageHelper.ReadImageFile(imgList[i].ImgUrl);
                    // Once emptied, a second pass over the same list will not read the file again.
                    imgList[i].ImgUrl = "";
                }
            }
        }
    }
}
