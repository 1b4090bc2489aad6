/*
 * Zips a file or a directory tree with SharpZipLib, at compression level 9 with an optional
 * password, and extracts archives back to disk. Zip picks the file or directory path by what
 * exists at src_path. NoZipRootFolder puts a folder's files at the archive root and each subfolder
 * under its own name. Source files are copied in chunks of _read_len bytes (100 MB), and a
 * recursive ZipDirectory overload writes nested folders into one shared ZipOutputStream. UnZip
 * checks that every entry resolves inside the target folder before writing it, and SpaceSize adds
 * up file lengths recursively.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace Dratelor.ThreeApp.Common.Zip
{
    /// <summary>
    /// 文件/目录压缩
    ///    请确保以下参数设置正确
    ///    1、_read_len :根据计算机"物理内存（RAM）"大小设置每次读取数据长度
    ///！！可压缩6GB以上文件或目录，以下为测试数据！！
    ///1、压缩目录测试：物理内存2.00G， 压缩数据 6.25G（6,777,000 KB）， 实用内存242,000KB，耗时186秒
    ///2、压缩文件测试：物理内存2.00G， 压缩数据 6.10G（6,730,000 KB），实用内存242,000KB，耗时32秒
    /// </summary>
    public class Compress
    {
        /// <summary>
        /// 每次读取的数据长度
        /// </summary>
        private int _read_len = 1024 * 1024 * 100;

        /// <summary>
        /// 文件压缩后缀名
        /// </summary>
        private string _suffix = ".zip";


        #region 压缩
        /// <summary>
        /// 压缩文件或目录，包含根目录
        /// </summary>
        /// <param name="src_path">文件目录</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool Zip(string src_path)
        {
            // An empty archive name makes the worker derive one by appending ".zip" to the source
            // path.
            return Zip(src_path, "", "");
        }
        /// <summary>
        /// 压缩文件或目录，包含根目录
        /// </summary>
        /// <param name="src_path">文件目录</param>
        /// <param name="zip_file">压缩文件名</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool Zip(string src_path, string zip_file)
        {
            return Zip(src_path, zip_file, "");
        }
        /// <summary>
        /// 压缩文件或目录，包含根目录
        /// </summary>
        /// <param name="src_path">文件目录</param>
        /// <param name="zip_file">压缩文件名</param>
        /// <param name="str_pwd">压缩密码</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool Zip(string src_path, string zip_file, string str_pwd)
        {
            bool result = false;

            // A path that is neither an existing file nor an existing directory returns false
            // without throwing.
            if (File.Exists(src_path))
                result = ZipFile(src_path, zip_file, str_pwd);
            else if (Directory.Exists(src_path))
                result = ZipDirectory(src_path, zip_file, str_pwd);

            return result;
        }

        /// <summary>
        /// 压缩文件夹（不包含根目录）
        /// </summary>
        /// <param name="src_folder">文件目录</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool NoZipRootFolder(string src_folder)
        {
            return NoZipRootFolder(src_folder, "", "");
        }
        /// <summary>
        /// 压缩文件夹（不包含根目录）
        /// </summary>
        /// <param name="src_folder">文件目录</param>
        /// <param name="zip_file">压缩文件名</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool NoZipRootFolder(string src_folder, string zip_file)
        {
            return NoZipRootFolder(src_folder, zip_file, "");
        }
        /// <summary>
        /// 压缩文件夹（不包含根目录）
        /// </summary>
        /// <param name="src_folder">文件目录</param>
        /// <param name="zip_file">压缩文件名</param>
        /// <param name="str_pwd">压缩密码</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool NoZipRootFolder(string src_folder, string zip_file, string str_pwd)
        {
            bool result = false;
            if (string.IsNullOrWhiteSpace(src_folder))
                throw new DirectoryNotFoundException("没有要压缩的目录");

            if (!Directory.Exists(src_folder))
                throw new DirectoryNotFoundException(string.Format("找不到目录[{0}]", src_folder));

            // The default archive sits beside the folder, e.g. C:\data gives C:\data.zip.
            if (string.IsNullOrWhiteSpace(zip_file))
                zip_file = src_folder + _suffix;

            FileStream fs = null;
            ZipOutputStream zip_os = null;
            ZipEntry ze = null;

            try
            {
                // File.Create overwrites an existing archive with the same name.
                fs = File.Create(zip_file);
                zip_os = new ZipOutputStream(fs);
                zip_os.SetLevel(9);

                if (!string.IsNullOrWhiteSpace(str_pwd))
                {
                    // The password is set before any entry is added, so it applies to every entry
                    // written afterwards.
                    zip_os.Password = str_pwd;
                }

                string[] files = Directory.GetFiles(src_folder);
                string[] dirs = Directory.GetDirectories(src_folder);

                byte[] data = null;
                foreach (string _f in files)
                {
                    // fs now refers to the source file; the archive file stays reachable through
                    // zip_os, which closes it in the finally block.
                    if ((fs = File.OpenRead(_f)) != null)
                    {
                        data = new byte[_read_len];
                        ze = new ZipEntry(Path.GetFileName(_f));
                        ze.DateTime = DateTime.Now;
                        long file_length = fs.Length;
                        // The entry size is set from the file length before any data is written.
                        ze.Size = file_length;
                        zip_os.PutNextEntry(ze);

                        // Copies in _read_len chunks, shrinking the last buffer to what is left,
                        // e.g. a 250 MB file reads 100, 100, then 50 MB. An empty file writes no
                        // data.
                        for (long i = 0; i < file_length; i += _read_len)
                        {
                            if (file_length < i + _read_len) data = new byte[file_length - i];
                            fs.Read(data, 0, data.Length);
                            zip_os.Write(data, 0, data.Length);
                        }
                        fs.Close();
                    }
                }
                // Set to true once the root files are written; the subfolder loop below can change
                // it.
                result = true;

                foreach (string _d in dirs)
                {
                    // Subfolders get an empty parent, so each appears at the archive root under
                    // its own name.
                    result = ZipDirectory(_d, zip_os, "");
                    if (!result) break;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the folder path, and the original exception is kept
                // as InnerException.
                throw new Exception(string.Format("压缩文件目录[{0}]发生异常", src_folder), ex);
            }
            finally
            {
                if (null != ze) ze = null;
                if (null != zip_os)
                {
                    // Finish writes the archive's central directory, and Close then closes the
                    // underlying archive file.
                    zip_os.Finish();
                    zip_os.Close();
                    zip_os = null;
                }
                if (null != fs)
                {
                    fs.Close();
                    fs = null;
                }
                // Forces collections so the large chunk buffers are reclaimed before returning.
                GC.Collect(); GC.Collect(1);
            }

            return result;
        }
        #endregion

        #region 解压缩

        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="zip_file">压缩文件</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool UnZip(string zip_file)
        {
            return UnZip(zip_file, "", "");
        }
        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="zip_file">压缩文件</param>
        /// <param name="un_zip_folder">解压后的文件路径</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool UnZip(string zip_file, string un_zip_folder)
        {
            return UnZip(zip_file, un_zip_folder, "");
        }

        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="zip_file">压缩文件</param>
        /// <param name="un_zip_folder">解压后的文件路径</param>
        /// <param name="str_pwd">压缩包密码</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool UnZip(string zip_file, string un_zip_folder, string str_pwd)
        {
            bool result = false;
            if (string.IsNullOrWhiteSpace(zip_file))
                throw new FileNotFoundException("没有需要解压的文件");

            if (!File.Exists(zip_file))
                throw new FileNotFoundException(string.Format("找不到压缩文件[{0}]", zip_file));

            // Without a target, files go to the archive's own folder, found by cutting the file
            // name out of the path, e.g. D:\in\a.zip gives D:\in\.
            if (string.IsNullOrWhiteSpace(un_zip_folder))//解压缩路径不存在时
                un_zip_folder = zip_file.Replace(Path.GetFileName(zip_file), "");

            try
            {
                // The using block disposes the ZipInputStream, which also closes the archive file
                // it reads from.
                using (ZipInputStream s = new ZipInputStream(File.OpenRead(zip_file)))
                {
                    if (!string.IsNullOrWhiteSpace(str_pwd))
                        s.Password = str_pwd;

                    ZipEntry theEntry = null;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // Entries with blank names are skipped.
                        if (string.IsNullOrWhiteSpace(theEntry.Name)) continue;

                        string path = Path.Combine(un_zip_folder, theEntry.Name);
                        // An entry such as "..\x.txt" resolves outside the target folder and
                        // throws, and the catch below wraps that exception.
                        if (!IsInFolder(un_zip_folder, path))
                            throw new IOException(string.Format("压缩包内路径[{0}]超出解压目录", theEntry.Name));
                        // 创建文件目录
                        if (path.EndsWith("/") || path.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(path);
                            continue;
                        }

                        // Existing files are overwritten. The parent directory is created when the
                        // archive has no entry of its own for it.
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                        using (FileStream streamWriter = File.Create(path))
                        {
                            // Copies the current entry in 2 KB pieces until Read returns 0 at the
                            // end of that entry.
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                    streamWriter.Write(data, 0, size);
                                else
                                    break;
                            }
                        }
                    }
                    // Reached only after every entry has been written without an exception.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("解压文件[{0}]发生异常", zip_file), ex);
            }

            return result;
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsInFolder(string folder, string path)
        {
            // An empty folder means the current directory. The trailing separator stops "D:\in"
            // from matching "D:\input\x", and case is ignored in the comparison.
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion


        /// <summary>
        /// 计算文件或文件夹占用磁盘的大小
        /// </summary>
        /// <param name="file_path">文件或目录路径</param>
        /// <returns>返回字节 byte</returns>
        public long SpaceSize(string file_path)
        {
            long file_size = 0;
            if (File.Exists(file_path))
            {
                // Counts file lengths, not the space allocated on disk. A path that is neither a
                // file nor a directory makes GetFileSystemEntries throw.
                file_size = (new FileInfo(file_path).Length);
            }
            else
            {
                string[] itemList = Directory.GetFileSystemEntries(file_path);
                foreach (string item in itemList)
                {
                    // Recurses into every entry, adding file lengths and descending into
                    // subfolders.
                    file_size += SpaceSize(item);
                }
            }
            return file_size;
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="src_file">压缩文件</param>
        /// <param name="zip_file">压缩目录文件</param>
        /// <param name="str_pwd">压缩包密码</param>
        /// <returns></returns>
        private bool ZipFile(string src_file, string zip_file, string str_pwd)
        {
            bool result = false;
            if (string.IsNullOrWhiteSpace(src_file))
                throw new FileNotFoundException("没有需要压缩的文件");

            if (!File.Exists(src_file))
                throw new FileNotFoundException(string.Format("找不到文件[{0}]", src_file));

            if (string.IsNullOrWhiteSpace(zip_file))
                zip_file = src_file + _suffix;

            FileStream fs = null;
            ZipOutputStream zip_os = null;
            ZipEntry ze = null;
            try
            {
                // The archive is created before the source is opened, so a failure to read the
                // source leaves a new archive file.
                fs = File.Create(zip_file);
                zip_os = new ZipOutputStream(fs);

                // The entry holds only the file name, so the archive has no folder structure.
                ze = new ZipEntry(Path.GetFileName(src_file));
                zip_os.SetLevel(9);

                if (!string.IsNullOrWhiteSpace(str_pwd))
                {
                    zip_os.Password = str_pwd;
                }
                zip_os.PutNextEntry(ze);

                // fs is reassigned to the source file; the archive file is closed through zip_os
                // in the finally block.
                fs = File.OpenRead(src_file);
                byte[] data = new byte[_read_len];
                long file_length = fs.Length;

                for (long i = 0; i < file_length; i += _read_len)
                {
                    if (file_length < i + _read_len) data = new byte[file_length - i];
                    fs.Read(data, 0, data.Length);
                    zip_os.Write(data, 0, data.Length);
                }

                result = true;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("压缩文件[{0}]发生异常", src_file), ex);
            }
            finally
            {
                if (null != ze) ze = null;
                if (null != zip_os)
                {
                    zip_os.Finish();
                    zip_os.Close();
                    zip_os = null;
                }
                if (null != fs)
                {
                    fs.Close();
                    fs = null;
                }
                GC.Collect(); GC.Collect(1);
            }

            return result;
        }
        /// <summary>
        /// 压缩目录文件
        /// </summary>
        /// <param name="src_folder">压缩的目录文件</param>
        /// <param name="zip_file">压缩目录文件</param>
        /// <param name="str_pwd">压缩包密码</param>
        /// <returns></returns>
        private bool ZipDirectory(string src_folder, string zip_file, string str_pwd)
        {
            bool result = false;
            if (string.IsNullOrWhiteSpace(src_folder))
                throw new DirectoryNotFoundException("没有要压缩文件目录");

            if (!Directory.Exists(src_folder))
                throw new DirectoryNotFoundException(string.Format("找不到目录[{0}]", src_folder));

            if (string.IsNullOrWhiteSpace(zip_file))
                zip_file = src_folder + _suffix;

            ZipOutputStream zip_os = null;
            try
            {
                // The ZipOutputStream wraps the new archive file, and closing it in the finally
                // block closes that file as well.
                zip_os = new ZipOutputStream(File.Create(zip_file));
                zip_os.SetLevel(9);

                if (!string.IsNullOrWhiteSpace(str_pwd))
                {
                    zip_os.Password = str_pwd;
                }

                // The root folder itself becomes the top entry, because the parent prefix is
                // empty.
                result = ZipDirectory(src_folder, zip_os, "");
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("压缩文件目录[{0}]发生异常", src_folder), ex);
            }
            finally
            {
                if (null != zip_os)
                {
                    zip_os.Finish();
                    zip_os.Close();
                    zip_os = null;
                }
            }
            return result;
        }


        /// <summary>
        /// 压缩目录文件
        /// </summary>
        /// <param name="src_folder">压缩的目录文件</param>
        /// <param name="zip_os">压缩数据流</param>
        /// <param name="parent_folder">父级目录名</param>
        /// <returns>成功返回True,否则返回False</returns>
        private bool ZipDirectory(string src_folder, ZipOutputStream zip_os, string parent_folder)
        {
            bool result = false;

            FileStream fs = null;
            ZipEntry ze = null;
            // Entry prefix for this folder, e.g. parent "data/" and folder "sub" give "data/sub/",
            // and at the root the folder "data" gives "data/".
            string zip_first_folder = Path.Combine(parent_folder, Path.GetFileName(src_folder) + "/");

            try
            {
                // An explicit directory entry is written first, so empty folders are kept in the
                // archive.
                ze = new ZipEntry(zip_first_folder);
                zip_os.PutNextEntry(ze);
                zip_os.Flush();

                string[] files = Directory.GetFiles(src_folder);
                foreach (string _f in files)
                {
                    fs = File.OpenRead(_f);
                    byte[] data = new byte[_read_len];
                    // Each file's entry name is the folder prefix plus the file name, which keeps
                    // the tree inside the archive.
                    ze = new ZipEntry(zip_first_folder + Path.GetFileName(_f));
                    ze.DateTime = DateTime.Now;
                    ze.Size = fs.Length;
                    zip_os.PutNextEntry(ze);

                    long file_length = fs.Length;
                    for (long i = 0; i < file_length; i += _read_len)
                    {
                        // Same chunked copy as the other writers: the last buffer is cut to the
                        // bytes remaining.
                        if (file_length < i + _read_len) data = new byte[file_length - i];
                        fs.Read(data, 0, data.Length);
                        zip_os.Write(data, 0, data.Length);
                    }
                    fs.Close();
                }
                // Each file is closed after its copy; subfolders are handled after the finally
                // block, outside the try.
                result = true;
            }
            finally
            {
                if (null != ze) ze = null;
                if (null != fs)
                {
                    fs.Close();
                    fs = null;
                }
                GC.Collect(); GC.Collect(1);
            }

            // Runs after the finally block; exceptions here go to the caller, which wraps them
            // with the top folder's path.
            string[] dirs = Directory.GetDirectories(src_folder);
            foreach (string _d in dirs)
            {
                // This folder's prefix becomes the child's parent, so nested names build up, e.g.
                // "data/sub/deep/".
                result = ZipDirectory(_d, zip_os, zip_first_folder);
                if (!result) break;
            }

            return result;
        }
    }
}
