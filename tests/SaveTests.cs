/*
 * Writes a quest log through DataSave_LogNew.Save, checks that the raw log.dat text does not show
 * the key names, and reads both counts back. The assembly attribute runs all test classes one at a
 * time, since they share Manager_File.Path, the singletons and environment variables.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void QuestLogIsWrittenEncryptedAndReadBack()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        Manager_File.Path = dir;
        DataSave_LogNew log = new DataSave_LogNew();
        log.PlusPlus("StageClearCount");
        log.Append("GetHintCount", 3);
        DataSave_LogNew.Save(log);

        string raw = File.ReadAllText(Path.Combine(dir, "log.dat"));
        Assert.DoesNotContain("StageClearCount", raw);

        DataSave_LogNew read = DataSave_LogNew.Load();
        Assert.Equal(1, read.Get("StageClearCount"));
        Assert.Equal(3, read.Get("GetHintCount"));
    }
}
