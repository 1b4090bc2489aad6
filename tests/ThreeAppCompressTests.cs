/*
 * Tests Compress's zipping, unzipping and folder sizing, checking archives with SharpZipLib's
 * ZipFile and ZipOutputStream. Each test gets its own temp folder holding a data folder with a.txt
 * and sub/b.txt (the latter with non-ASCII content), and Dispose deletes the whole folder. The
 * tests zip one file next to itself and zip a folder with and without its root folder. They also
 * password-protect entries, unzip hand-built archives and sum a folder's file sizes.
 */
using System;
using System.IO;
using Dratelor.ThreeApp.Common.Zip;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Tests
{
    /// <summary>part 006: Compress zips files and folders, unzips them and counts folder sizes</summary>
    public class ThreeAppCompressTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder under the
        /// temp path.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "threeapp-zip-" + Guid.NewGuid().ToString("N"));
        readonly string data;

        public ThreeAppCompressTests()
        {
            data = Path.Combine(dir, "data");
            Directory.CreateDirectory(Path.Combine(data, "sub"));
            File.WriteAllText(Path.Combine(data, "a.txt"), "alpha alpha alpha");
            File.WriteAllText(Path.Combine(data, "sub", "b.txt"), "新闻 beta");
        }

        public void Dispose()
        {
            // The recursive delete removes the archives and output folders the test left behind.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ZipsAndUnzipsAFile()
        {
            string file = Path.Combine(data, "a.txt");
            // Zip with one path writes the archive beside the file with .zip appended, as the next
            // assert expects.
            Assert.True(new Compress().Zip(file));
            Assert.True(File.Exists(file + ".zip"));
            // This output folder is given with a trailing '/', while the other tests pass it bare,
            // so UnZip must take both forms.
            string outDir = Path.Combine(dir, "out") + "/";
            Directory.CreateDirectory(outDir);
            Assert.True(new Compress().UnZip(file + ".zip", outDir));
            Assert.Equal("alpha alpha alpha", File.ReadAllText(Path.Combine(outDir, "a.txt")));
        }

        [Fact]
        public void ZipsAFolderWithItsRoot()
        {
            string zip = Path.Combine(dir, "with-root.zip");
            // The two-argument Zip keeps the folder's own name as the root, so files unpack under
            // out/data.
            Assert.True(new Compress().Zip(data, zip));
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            Assert.True(new Compress().UnZip(zip, outDir));
            Assert.Equal("alpha alpha alpha", File.ReadAllText(Path.Combine(outDir, "data", "a.txt")));
            Assert.Equal("新闻 beta", File.ReadAllText(Path.Combine(outDir, "data", "sub", "b.txt")));
        }

        [Fact]
        public void ZipsAFolderWithoutItsRootAndWithAPassword()
        {
            string zip = Path.Combine(dir, "no-root.zip");
            // NoZipRootFolder stores entries relative to the folder, as a.txt and sub/b.txt, and
            // encrypts them with the given password.
            Assert.True(new Compress().NoZipRootFolder(data, zip, "s3cret"));
            using (ZipFile z = new ZipFile(zip))
            {
                Assert.NotNull(z.GetEntry("a.txt"));
                Assert.NotNull(z.GetEntry("sub/b.txt"));
                Assert.True(z.GetEntry("a.txt").IsCrypted);
            }
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            // Assert.Throws matches the exact type, so UnZip must surface a wrong password as a
            // plain Exception and not a subclass.
            Assert.Throws<Exception>(() => new Compress().UnZip(zip, outDir, "wrong"));
            Assert.True(new Compress().UnZip(zip, outDir, "s3cret"));
            Assert.Equal("alpha alpha alpha", File.ReadAllText(Path.Combine(outDir, "a.txt")));
            Assert.Equal("新闻 beta", File.ReadAllText(Path.Combine(outDir, "sub", "b.txt")));
        }

        [Fact]
        public void UnzipsAnEntryWhoseFolderHasNoEntryOfItsOwn()
        {
            string zip = Path.Combine(dir, "plain.zip");
            // The archive holds only a file entry, with no entries for top/ or top/sub/, so UnZip
            // must create those folders itself.
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)))
            {
                zs.PutNextEntry(new ZipEntry("top/sub/c.txt"));
                zs.Write(new byte[] { 67 }, 0, 1);
            }
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            Assert.True(new Compress().UnZip(zip, outDir));
            Assert.Equal("C", File.ReadAllText(Path.Combine(outDir, "top", "sub", "c.txt")));
        }

        [Fact]
        public void UnzipRefusesAnEntryOutsideTheTargetFolder()
        {
            string zip = Path.Combine(dir, "evil.zip");
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)))
            {
                // An entry name starting with ../ would land in dir, one level above the output
                // folder.
                zs.PutNextEntry(new ZipEntry("../evil.txt"));
                zs.Write(new byte[] { 65 }, 0, 1);
            }
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            // The refusal reaches the caller as an Exception whose InnerException is an
            // IOException, and no file may appear outside out.
            Exception e = Assert.Throws<Exception>(() => new Compress().UnZip(zip, outDir));
            Assert.IsType<IOException>(e.InnerException);
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
            // A missing archive must come out as FileNotFoundException itself, not wrapped. This
            // one-argument UnZip is given no output folder.
            Assert.Throws<FileNotFoundException>(() => new Compress().UnZip(Path.Combine(dir, "none.zip")));
        }

        [Fact]
        public void SpaceSizeCountsAFolder()
        {
            // The expected total is the byte length of both files, so SpaceSize must include the
            // subfolder. b.txt's length counts its encoded bytes, not its characters.
            long expected = new FileInfo(Path.Combine(data, "a.txt")).Length + new FileInfo(Path.Combine(data, "sub", "b.txt")).Length;
            Assert.Equal(expected, new Compress().SpaceSize(data));
        }
    }
}
