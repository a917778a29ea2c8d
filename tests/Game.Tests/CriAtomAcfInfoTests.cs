/*
 * Builds two temporary folders and runs GetCueInfo on each. One folder holds an .acf file beside a
 * text file; the other holds only a file ending in upper-case ".ACF". For the first folder the
 * test expects true and a static acfInfo holding the base name and bare file name. For the second
 * it expects false.
 */
using System.IO;
using Xunit;

public class CriAtomAcfInfoTests
{
    [Fact]
    public void GetCueInfo_FindsTheAcfFileInAFolder_AndReportsFalseForAFolderWithNone()
    {
        string root = Path.Combine(Path.GetTempPath(), "acf-" + Path.GetRandomFileName());
        string withAcf = Directory.CreateDirectory(Path.Combine(root, "with")).FullName;
        string without = Directory.CreateDirectory(Path.Combine(root, "without")).FullName;
        File.WriteAllText(Path.Combine(withAcf, "readme.txt"), "");
        File.WriteAllText(Path.Combine(withAcf, "sound_proj.acf"), "");
        File.WriteAllText(Path.Combine(without, "other.ACF"), "");
        try
        {
            // acfInfo is shared static state, so it is cleared here and again in finally. This
            // keeps other runs from leaking into this one and this one into others.
            CriAtomAcfInfo.acfInfo = null;
            Assert.False(CriAtomAcfInfo.GetCueInfo(false, without));

            Assert.True(CriAtomAcfInfo.GetCueInfo(false, withAcf));
            Assert.Equal("sound_proj", CriAtomAcfInfo.acfInfo.name);
            Assert.Equal("sound_proj.acf", CriAtomAcfInfo.acfInfo.acfPath);
        }
        finally
        {
            CriAtomAcfInfo.acfInfo = null;
            Directory.Delete(root, true);
        }
    }
}
