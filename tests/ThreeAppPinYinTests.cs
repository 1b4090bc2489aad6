using System.Text;
using Dratelor.ThreeApp.Common.PinYin;
using Xunit;

namespace Tests
{
    /// <summary>part 006: PinYin codes (NPinyin's reading comes from ICU through the stand-in)</summary>
    public class ThreeAppPinYinTests
    {
        [Fact]
        public void CodesForChineseMixedAndLatinText()
        {
            Assert.Equal(";中国;zg", PinYin.GetJianPinCode("中 国"));
            // mixed text: the text, its initials with the Latin kept, then the initials of the Chinese alone
            Assert.Equal(";重庆a1;cqa1;cq", PinYin.GetJianPinCode("重庆A1"));
            Assert.Equal(";abcdef;x2", PinYin.GetJianPinCode("abc def", null, " ", "X2"));
            Assert.Equal("", PinYin.GetJianPinCode(null));
        }

        [Fact]
        public void FullPinyinAndInitials()
        {
            Assert.Equal("zhongguochongqing", PinYin.GetPinyin("中国 重庆"));
            Assert.Equal("zhongguo", PinYin.GetPinyin("中国", Encoding.UTF8));
            Assert.Equal("bj2008", PinYin.GetInitials("北京2008"));
            Assert.Equal("bj", PinYin.GetInitials("北京", Encoding.UTF8));
            // characters the source encoding cannot hold are lost in the conversion
            Assert.Equal("abc??", PinYin.ConvertEncoding("abc北京 ", Encoding.ASCII, Encoding.UTF8));
        }
    }
}
